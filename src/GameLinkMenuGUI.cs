/*
 * Game-link panel that closes itself when the in-game menu changes or the link widget reports an
 * action.
 */
using UnityEngine;

public class GameLinkMenuGUI : ToggleAlpha {
    public GameLinkWidget gameLinkWidget;

    void Start()
    {
        Reset();
        InGameMenu.instance.onMenuChange += CloseWidget;
        gameLinkWidget.onGameLinkAction += CloseWidget;
    }

    /// <summary>
    /// Toggles only when open, so a close request never opens it.
    /// </summary>
    void CloseWidget()
    {
        if (guiState)
        {
            Toggle();
        }
    }
}
