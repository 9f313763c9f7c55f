/*
 * Popup that shows an email typo message and can fill in the corrected address. The label text
 * depends on whether a corrected address is known and whether the pointer hovers over the popup.
 * Hovering while a fix is known freezes the animator so the popup holds still, and leaving or
 * applying the fix resumes it. Opening plays the base open trigger first and then shows the
 * non-hover text.
 */
using UnityEngine;
using System;

/// <summary>
/// This popup displays the email typo and provides a mechanism to fix the problem
/// </summary>
public class EmailTypoPopup : AnimatorStatePopup {

    public UILabel label;
    public Color textColor;
    public Color emailColor;

    // Stores the right email
    public string rightEmail = string.Empty;
	
    // Shows the error message with the right email
    void OnHover(bool state) {
        String msg = string.Empty;
        // Without a corrected address only the invalid message is shown, formatted with the text
        // color alone, and the hover state is ignored.
        if (string.IsNullOrEmpty(rightEmail)) {
            msg = Localization.Get("TUTORIAL_UPGRADE_TYPO_INVALID");
            label.text = String.Format(msg, ColorUtil.NGUITaggedEncodedColor(textColor));
            animator.speed = 1;
        }
        else if (state) {
            msg = Localization.Get("TUTORIAL_UPGRADE_TYPO_FIX");
            label.text = String.Format(msg, 
                ColorUtil.NGUITaggedEncodedColor(textColor),
                ColorUtil.NGUITaggedEncodedColor(emailColor),
                rightEmail);
            // Speed 0 pauses the popup animation while the fix is being read.
            animator.speed = 0;
        }
        else {
            msg = Localization.Get("TUTORIAL_UPGRADE_TYPO");
            animator.speed = 1;
            label.text = String.Format(msg,
                ColorUtil.NGUITaggedEncodedColor(textColor),
                ColorUtil.NGUITaggedEncodedColor(emailColor),
                rightEmail);
        }
    }

    // Fixes the email for the user
    public void FixEmail(UIInput input) {
        // Does nothing when no corrected address is known, leaving both the input and the animator
        // speed unchanged.
        if(!string.IsNullOrEmpty(rightEmail)) {
            input.value = rightEmail;
            animator.speed = 1;
        }
    }

    protected override void OnOpen() {
        base.OnOpen();
        // log the user as not hovering
        OnHover(false);
    }
}
