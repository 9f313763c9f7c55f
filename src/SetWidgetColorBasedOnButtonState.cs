/*
 * Recolours a widget to match the state of the UIButton on the same object, applying a style only
 * when that state changes.
 */
using UnityEngine;

/// <summary>
/// Base type for the button state styles; the font style used by the label component extends it.
/// </summary>
[System.Serializable]
public class NGUIWidgetStyle
{
    public Color color;
}

[RequireComponent(typeof(UIButton))]
public class SetWidgetColorBasedOnButtonState : BaseBehaviour {

    public UIWidget target;

    public NGUIWidgetStyle normalStyle;
    public NGUIWidgetStyle hoverStyle;
    public NGUIWidgetStyle pressedStyle;
    public NGUIWidgetStyle disabledStyle;

    UIButton button;
    NGUIWidgetStyle currentStyle;
    UIButtonColor.State lastState;

    void Start()
    {
        button = GetComponentSafe<UIButton>();

        // Assumes Normal instead of reading the button, so a button that starts in another state
        // gets that style on the first Update. The normal style is recorded here but not applied.
        lastState = UIButtonColor.State.Normal;
        currentStyle = normalStyle;
    }

    void Update()
    {
        if (button.state != lastState)
        {
            switch (button.state)
            {
                case UIButtonColor.State.Normal:
                    SetWidgetStyle(normalStyle);
                    break;

                case UIButtonColor.State.Hover:
                    SetWidgetStyle(hoverStyle);
                    break;

                case UIButtonColor.State.Pressed:
                    SetWidgetStyle(pressedStyle);
                    break;

                case UIButtonColor.State.Disabled:
                    SetWidgetStyle(disabledStyle);
                    break;
            }
        }

        lastState = button.state;
    }

    /// <summary>
    /// Reapplies the last style that was set, so edits to that style's colour take effect without a
    /// state change.
    /// </summary>
    public void UpdateStyle()
    {
        SetWidgetStyle(currentStyle);
    }

    private void SetWidgetStyle(NGUIWidgetStyle style)
    {
        currentStyle = style;
        target.color = style.color;
        target.SetDirty();
    }
}
