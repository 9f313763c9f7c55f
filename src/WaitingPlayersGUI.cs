/*
 * Shows a waiting message while the game state is loading and clears it when onGameStarted fires.
 */
using UnityEngine;

/// <summary>
/// GUI that shows when the players is waiting other players.
/// </summary>
public class WaitingPlayersGUI : GUIWidget {

    public UILabel label;

    void Start() {
        ServerManager.instance.onGameStarted += HideText;
    }

    void Update() {
        // The text is written every frame, but only while loading, so once the game starts the
        // cleared text is not restored.
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.loading) {
            label.text = "WAITING FOR OTHER PLAYERS...";
        }
    }

    void HideText() {
        label.text = string.Empty;
    }
}
