/*
 * Disconnect panel: Awake defaults its exit action to LevelManager's Disconnect, and the panel
 * resets whenever the in-game menu changes.
 */
using UnityEngine;

public class DisconnectGUI : ToggleAlpha {
    public static DisconnectGUI instance = null;
    public System.Action onExitAction;

    void Awake()
    {
        instance = this;
        onExitAction = LevelManager.instance.Disconnect;
    }

    void Start()
    {
        InGameMenu.instance.onMenuChange += Reset;
        Reset();
    }

    /// <summary>
    /// Resets the panel first, then runs the exit action if one is set.
    /// </summary>
    public void HandleDisconnect()
    {
        Reset();

        if (onExitAction != null)
        {
            onExitAction();
        }
    }
}
