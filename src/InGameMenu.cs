/*
 * Slide-out in-game menu held in a static instance. Each toggle flips the open state, plays the
 * sidebar tween in that direction and raises onMenuChange, which other panels use to reset or
 * close.
 */
using UnityEngine;

public class InGameMenu : GUIWidget {
    public TweenPosition sidebarTween;
    public TweenAlpha buttonsTween;
    public GameObject clickToCloseObject;

    bool menuState;

    public static InGameMenu instance;
    public GUIMessage onMenuChange;

    void Awake()
    {
        instance = this;
        sidebarTween.ResetToBeginning();
        base.Awake();
    }

    public void CloseMenu()
    {
        if (menuState)
        {
            ToggleMenuState();
        }
    }

    public void ToggleMenuState()
    {
        menuState = !menuState;
        // The click-to-close object is active only while the menu is open.
        clickToCloseObject.SetActive(menuState);

        sidebarTween.Play(menuState);
        if (menuState)
        {
            // Rewinds the buttons so they fade in again once the sidebar finishes; see
            // OnMenuTransitionFinish.
            buttonsTween.ResetToBeginning();
        }

        if (onMenuChange != null)
        {
            onMenuChange();
        }
    }

    // Called by tweener notify
    public void OnMenuTransitionFinish()
    {
        if (menuState)
        {
            buttonsTween.PlayForward();
        }
    }
}
