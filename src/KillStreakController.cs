/*
 * Announces kill streaks. Each enemy kill looks up a name for the current streak and, if one is
 * set, sends text and audio to all players and notifies this object's other components.
 */
using UnityEngine;

public class KillStreakController : BaseBehaviour {

    public string[] killStreakEventNames; 

    PlayerInfo playerInfo;

    void Start() {

        playerInfo = this.GetComponentSafe<PlayerInfo>();
    }

    void OnEnemyKill() {

        // Empty entries in killStreakEventNames mark streak lengths that get no announcement.
        if(KillsToString(playerInfo.currentKillStreak) != string.Empty)
            CreateKillStreakEvent(playerInfo.currentKillStreak);
    }

    void CreateKillStreakEvent(int kills) {

        Announcer.instance.AddEvent
            (KillStreakEventFormatter.Text(Singleton<UserManager>.instance.user.name, KillsToString(kills)), 
             KillStreakEventFormatter.Audio(KillsToString(kills)),
            PhotonTargets.All);

        gameObject.SendMessage("OnKillStreakEvent", kills);
    }

    string KillsToString(int kills) {

        // Streaks past the end reuse the last name, so 5 names and 7 kills give index 4. The array
        // must have at least one entry.
        var lastIndex = killStreakEventNames.Length - 1;

        return killStreakEventNames[Mathf.Min(kills, lastIndex)];
    }
}
