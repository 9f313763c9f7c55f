/*
 * Swaps a label's font, size, colour and effect to match the state of the UIButton on the same
 * object. It checks the state each frame and restyles only when the state changes.
 */
using UnityEngine;

/// <summary>
/// Extends the colour-only widget style with font settings.
/// </summary>
[System.Serializable]
public class NGUIFontStyle : NGUIWidgetStyle
{
    public Font font;
    public int fontPxSize;
    public UILabel.Effect fontEffect;
}

[RequireComponent(typeof(UIButton))]
public class SetLabelStyleBasedOnButtonState : BaseBehaviour {

    public UILabel target;

    public NGUIFontStyle normalStyle;
    public NGUIFontStyle hoverStyle;
    public NGUIFontStyle pressedStyle;
    public NGUIFontStyle disabledStyle;

	UIButton button;
	UIButtonColor.State lastState;

	void Start() {
		button = GetComponentSafe<UIButton>();
		
		// Starts from the button's current state, so nothing is applied until the button first
		// changes state.
		lastState = button.state;
	}
	
	void Update() {
		if(button.state != lastState) {
			switch(button.state) {				
				case UIButtonColor.State.Normal:
                    SetLabelStyle(normalStyle);
					break;
				
				case UIButtonColor.State.Hover:
                    SetLabelStyle(hoverStyle);
					break;
				
				case UIButtonColor.State.Pressed:
                    SetLabelStyle(pressedStyle);
					break;
				
				case UIButtonColor.State.Disabled:
                    SetLabelStyle(disabledStyle);
					break;			
			}
		}
		
		lastState = button.state;
	}

    private void SetLabelStyle(NGUIFontStyle style)
    {
        // A style with no font counts as unset and leaves the label unchanged, including its
        // colour.
        if (style.font != null)
        {
            target.trueTypeFont = style.font;
            target.fontSize = style.fontPxSize;
            target.color = style.color;
            target.effectStyle = style.fontEffect;
            target.SetDirty();
        }
    }

    /// <summary>
    /// Editor helper that copies the label's current look into all four styles, as a starting point
    /// for editing them.
    /// </summary>
    [ContextMenu("Set to All to current state")]
    private void SetAllToCurrent()
    {
        NGUIFontStyle[] styles = new NGUIFontStyle[] { normalStyle, hoverStyle, pressedStyle, disabledStyle };
        foreach (NGUIFontStyle style in styles)
        {
            style.font = target.trueTypeFont;
            style.color = target.color;
            style.fontPxSize = target.fontSize;
            style.fontEffect = target.effectStyle;
        }
    }
}
