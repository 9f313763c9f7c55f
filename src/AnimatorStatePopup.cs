/*
 * Drives a popup's open and close through Animator triggers. When the base popup opens or closes,
 * the matching trigger name is set on the animator.
 */
using UnityEngine;

/// <summary>
/// This is a popup that uses a animator for open and close animations
/// </summary>
public class AnimatorStatePopup : GUIStatePopup {

    public Animator animator;
    public string openTrigger = "Open";
    public string closeTrigger = "Close";

	// Use this for initialization
	void Start () {
	    // An animator assigned in the inspector is kept; otherwise one is looked up on this
	    // object.
	    if (animator == null) {
            animator = this.GetComponentSafe<Animator>();
        }
	}

    // Sets trigger to open the popup
    protected override void OnOpen() {
        animator.SetTrigger(openTrigger);
    }

    // Sets trigger to close the popup
    protected override void OnClose() {
        animator.SetTrigger(closeTrigger);
    }
}
