/*
 * Builds a pool of friend radar entries, one per possible player. Every frame it assigns the
 * radar's friends to them in order and clears the target of the unused ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsRadarGUI : GUIWidget {

    public GameObject radarEntryPrefab;
    public GameObject container;

    private Radar radar;
    private List<FriendsRadarEntry> entries = new List<FriendsRadarEntry>();

    protected override void SetupComponents(GameObject localPlayer) {
        SetupRadar(localPlayer);
    }

    void SetupRadar(GameObject localPlayer) {
        radar = GameObjectExtensions.GetComponentSafe<Radar>(localPlayer);

        // Ten entries offline, otherwise the room's player limit.
        int playerCount = PhotonNetwork.offlineMode ? 10 : PhotonNetwork.room.maxPlayers;
        for (int i = 0; i < playerCount; i++) {
            var radarEntry = GameObjectExtensions.GetComponentSafe<FriendsRadarEntry>(NGUITools.AddChild(container, radarEntryPrefab));
            entries.Add(radarEntry);
        }
    }

    void Update() {
        // Stays null until SetupComponents runs with the local player.
        if (radar == null) {
            // local player died
            return;
        }

        int i = 0;
        foreach (Trackable t in radar.Friends()) {
            entries[i].Setup(t);
            i++;
        }

        // Entries past the last friend get a null target and stop refreshing.
        for (; i < entries.Count; ++i) {
            entries[i].Setup(null);
        }
    }
}
