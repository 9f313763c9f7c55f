/*
 * Keeps ten typing indicator entries. Every frame it pairs entry i with the i-th player from
 * ServerManager.PlayersInfo and passes null to the rest.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This GUI displays all players in the screen using UIFollowTarget.
/// </summary>
public class TypingFeedbackGUI : GUIWidget {

    public GameObject typingFeedbackEntry;

    List<TypingFeedbackEntry> entries;

    void Start() {
        entries = new List<TypingFeedbackEntry>();

        // Fixed at ten, so players beyond the tenth never get an indicator.
        for (int i = 0; i < 10; ++i) {
            TypingFeedbackEntry entry = GameObjectExtensions.GetComponentSafe<TypingFeedbackEntry>(NGUITools.AddChild(gameObject, typingFeedbackEntry));
            entry.name = string.Format("#{0:00} - TypingFeedbackEntry", i);
            // Starting with null hides every indicator until the first Update.
            entry.UpdateTarget(null);
            entries.Add(entry);
        }
    }

    // Update is called once per frame
    void Update() {
        int i = 0;
        PlayerInfo[] playerInfos = ServerManager.instance.PlayersInfo;
        foreach (TypingFeedbackEntry entry in entries) {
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
