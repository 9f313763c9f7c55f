/*
 * Builds a fixed pool of enemy radar entries under a container that follows the local player.
 * Every frame it hands the radar's enemies in range to the entries in order and clears the rest.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class represents the radar screen present in every scene.
/// It's just a matter of adding this class to whichever node has a UIAnchor and a child radar prefab.
/// </summary>
public class EnemyRadarGUI : GUIWidget {

    public GameObject radarEntryPrefab;
    public GameObject container;

    private Radar radar;
    private List<EnemyRadarEntry> entries = new List<EnemyRadarEntry>();

    protected override void SetupComponents(GameObject localPlayer) {
        UIFollowTarget follow = container.AddComponent<UIFollowTarget>();
        follow.target = localPlayer.transform;
        SetupRadar(localPlayer);
    }

    void SetupRadar(GameObject localPlayer) {
        radar = GameObjectExtensions.GetComponentSafe<Radar>(localPlayer);

        // The pool size is the room's player limit, or 32 offline, where there is no room.
        int playerCount = PhotonNetwork.offlineMode ? 32 : PhotonNetwork.room.maxPlayers;
        for (int i = 0; i < playerCount; i++) {
            var radarEntry = GameObjectExtensions.GetComponentSafe<EnemyRadarEntry>(NGUITools.AddChild(container, radarEntryPrefab));
            entries.Add(radarEntry);
        }
    }

    void Update() {
        // Also true before SetupComponents has run.
        if (radar == null) {
            // local player died
            return;
        }

        int i = 0;
        foreach (Trackable t in radar.EnemiesInRange()) {
            entries[i].Setup(t);
            i++;
        }

        // Continues from where the enemy loop stopped; with 3 enemies and 8 entries, entries 3 to
        // 7 get a null target and hide their sprite.
        for (; i < entries.Count; ++i) {
            entries[i].Setup(null);
        }
    }
}
