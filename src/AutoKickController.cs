/*
 * Checks the round-trip ping on every physics step. If it stays above autoKickPingLimit for more
 * than autoKickTimer seconds, the local player is kicked through LevelManager. The first step over
 * the limit sends all warning messages once. Any step back under the limit resets both the counter
 * and the warning flag.
 */
using UnityEngine;


public class AutoKickController : BaseBehaviour
{
    public int autoKickPingLimit;
    public float autoKickTimer;
    public string[] autoKickWarningMessages;

    private float autoKickCounter;
    private LevelManager levelManager;
    bool wasWarned = false;

    void Start()
    {
        levelManager = LevelManager.instance;
    }

    void FixedUpdate()
    {

        int ping = PhotonNetwork.GetPing();

        if (ping > autoKickPingLimit)
        {
            if (!wasWarned)
            {
                WarnPlayer();
            }

            autoKickCounter += Time.deltaTime;

            if (autoKickCounter > autoKickTimer)
            {
                levelManager.AutoKick();
            }
        }
        else
        {
            autoKickCounter = 0;
            wasWarned = false;
        }
    }

    private void WarnPlayer()
    {
        foreach (string item in autoKickWarningMessages)
        {
            ChatController.instance.SendServerMessage(item);
        }
        wasWarned = true;
    }
}
