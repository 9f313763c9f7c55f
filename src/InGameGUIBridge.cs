/*
 * Creates the in-game widgets from prefabs when the scene starts and relays the local player to
 * subscribers once it spawns. The static instance gives other code access to that player, as
 * PlayerNameEntry does for name colors.
 */
using UnityEngine;


/// <summary>
/// This class is part of the "layer 2" of in game gui.
/// It creates the in game widgets and tells them when the local player joins the game.
/// </summary>
public class InGameGUIBridge : BaseBehaviour {

    public static InGameGUIBridge instance;

    public GameObject widgetParent;
    // prototypes, these are here because the widgets need to be created when the game starts and they aren't created by network
    public GUIWidget[] widgetPrefabs;
    public GUIWidget[] tdmWidgetPrefabs;

    [HideInInspector]
    public GameObject player;

	public SimpleGameObjectDelegate onReceivedLocalPlayer;

    void Awake() {
        // Set in Awake, so a later Awake of another bridge replaces it.
        instance = this;

        // Null slots in the prefab arrays are skipped.
        foreach (GUIWidget wp in widgetPrefabs) {
            if (wp != null) {
                NGUITools.AddChild(widgetParent, wp.gameObject);
            }
        }

		// Team widgets are added only when the game mode is TeamDeathmatch.
		if (ServerManager.instance.gameMode is TeamDeathmatch) {
			foreach (GUIWidget tdmWidget in tdmWidgetPrefabs) {
				if (tdmWidget != null)  {
					NGUITools.AddChild(widgetParent, tdmWidget.gameObject);
				}
			}
		}
    }

    /// <summary>
    /// This method is responsible for telling the in game widgets that the local player spawned.
    /// </summary>
    /// <param name="player">Local player.</param>
    public void setup(GameObject player) {
        // The player is stored before subscribers are notified, so handlers that read
        // InGameGUIBridge.instance.player already see it.
        this.player = player;

        if (onReceivedLocalPlayer != null) {
            onReceivedLocalPlayer(player);
        }
    }
}
