/*
 * Creates ten name tag entries as children. Every frame it gives entry i the i-th player from
 * ServerManager.PlayersInfo, or null when there are fewer players.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This GUI displays all players in the screen using UIFollowTarget.
/// </summary>
public class PlayerNamesGUI : GUIWidget {

    public GameObject playerNameEntry;

    List<PlayerNameEntry> entries;

    void Start() {
        entries = new List<PlayerNameEntry>();

        // The pool is fixed at ten, so players beyond the tenth in PlayersInfo get no tag.
        for (int i = 0; i < 10; ++i) {
            PlayerNameEntry entry = GameObjectExtensions.GetComponentSafe<PlayerNameEntry>(NGUITools.AddChild(gameObject, playerNameEntry));
            // For example, the fourth entry is named "#03 - PlayerNameEntry".
            entry.name = string.Format("#{0:00} - PlayerNameEntry", i);
            entry.UpdateTarget(null);
            entries.Add(entry);
        }
    }

    // Update is called once per frame
    void Update() {
        int i = 0;
        PlayerInfo[] playerInfos = ServerManager.instance.PlayersInfo;
        foreach (PlayerNameEntry entry in entries) {
            if (i < playerInfos.Length) {
                entry.UpdateTarget(playerInfos[i]);
            }
            else {
                entry.UpdateTarget(null);
            }
            i++;
        }
    }
}
