/*
 * Full-screen toggle button whose sprite, refreshed each frame, shows the mode a click would
 * switch to; the click itself is handed to ToggleFullScreen.
 */
using UnityEngine;

public class FullScreenGUI : GUIWidget {
    public UISprite button;
    [NGUISprite]
    public string fullscreenSprite;
    [NGUISprite]
    public string windowedSprite;

    void Update()
    {
        // While in full screen the windowed sprite is shown, and the reverse.
        if (Screen.fullScreen)
        {
            button.spriteName = windowedSprite;
        }
        else
        {
            button.spriteName = fullscreenSprite;
        }
    }

    public void HandleFullscreen()
    {
        ToggleFullScreen.instance.ToggleScreenMode();
    }
}
