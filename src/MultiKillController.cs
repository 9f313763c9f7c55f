/*
 * Detects multi-kills: kills made within multiKillTimer seconds of the previous kill chain into
 * one count, and from the second kill on each kill is announced to all players.
 */
using UnityEngine;

public class MultiKillController : BaseBehaviour {

    public string[] multiKillEventNames;
    public float multiKillTimer = 6;

    float multiKillCounter;

    int multiKillCount;

    void Update() {

        // Each kill resets the timer to its full length, so kills at 0s, 5s and 10s with a 6s
        // timer count 1, 2, 3. A 7s gap lets the counter hit zero, and the count resets.
        if (multiKillCounter > 0)
            multiKillCounter -= Time.deltaTime;
        else
            ResetCounter();
    }

    void ResetCounter() {

        multiKillCounter = 0;
        multiKillCount = 0;
    }

    void Death() {

        ResetCounter();
    }

    void OnEnemyKill() {

        multiKillCount++;
        multiKillCounter = multiKillTimer;

        CreateMultiKillEvent(multiKillCount);
    }

    void CreateMultiKillEvent(int kills) {

        // A single kill is never announced; only chains of two or more are.
        if (kills > 1) {

            Announcer.instance.AddEvent
                (MultiKillEventFormatter.Text(Singleton<UserManager>.instance.user.name, KillsToString(kills)), 
                 MultiKillEventFormatter.Audio(KillsToString(kills)), 
                 PhotonTargets.All);

            gameObject.SendMessage("OnMultiKillEvent", kills);
        }
    }

    string KillsToString(int kills) {

        // Counts beyond the array reuse the last name, so the array must not be empty.
        var lastIndex = multiKillEventNames.Length - 1;

        return multiKillEventNames[Mathf.Min(kills, lastIndex)];
    }
}
