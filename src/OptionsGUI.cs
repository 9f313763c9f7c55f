/*
 * Options panel that resets on menu changes and keeps one toggle per graphics quality. A quality
 * value maps to toggle index value minus one, and each toggle's name starts with its value digit.
 */
using UnityEngine;

public class OptionsGUI : ToggleAlpha {
    public UIToggle[] graphicalQualityToggles;

	void Start () {
        InGameMenu.instance.onMenuChange += Reset;
        Reset();
        int graphicalToggleIndex = (int)GraphicalOptions.instance.CurrentQuality - 1;
        graphicalQualityToggles[graphicalToggleIndex].value = true;
	}

    public void OnClose()
    {
        InGameMenu.instance.CloseMenu();
        Hide();
    }

    public void OnGraphicalOptionSelection()
    {
        // Toggles fire when turned off too; only the one being turned on sets the quality.
        if (UIToggle.current.value)
        {
            int selectedOption;
            // A toggle named "2..." gives 2; a non-digit first character leaves 0.
            int.TryParse(UIToggle.current.name.Substring(0, 1), out selectedOption);

            GraphicalOptions.instance.CurrentQuality = (GraphicalOptions.GraphicQuality)selectedOption;
        }
    }
}
