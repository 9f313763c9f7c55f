/*
 * Base round controller for the game modes. The master client counts idle waiting time, starts a
 * round once more than one player is present, and ends it when the countdown reaches zero. Every
 * client runs its own countdown, and the master corrects it periodically through SetTime RPCs.
 * Start and end both go through RPCs that set ServerManager's game state on all clients.
 * Subclasses supply team assignment, serialization and winner logic, and call GameResultEvent.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GenericGameMode : BaseBehaviour
{

    /// <summary>
    /// This value is replaced by ServerStarted and SetTime, so while a round runs it holds the
    /// remaining seconds.
    /// </summary>
    public float timer = 480;  //this is going to timeout the round. The session ends when the timer runs out.
    public float syncTime = 15f; //interval of time for syncronization of round timer, in seconds.

    public ServerManager.ServerMessageDelegate onGameResult;

    /// <summary>
    /// Grows only on the master while idle and is never reset here. It is reported when a game
    /// starts, when the application quits, or when the player leaves the room.
    /// </summary>
    public float timeWaiting;
    private bool isApplicationQuit;

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient && ServerManager.instance.CurrentGameState == ServerManager.GameState.playing)
        {
            // A late joiner gets the master's remaining time minus twice the ping converted to
            // seconds. Example: 300 s left with a ping of 150 sends 300 − 0.3 = 299.7.
            photonView.RPC("ServerStarted", player, timer - PhotonNetwork.GetPing() * 2 / 1000f);
        }
    }

    private void CheckWaitingTime()
    {
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.idle)
            timeWaiting += Time.deltaTime;
    }

    private void Update()
    {
        if (PhotonNetwork.isMasterClient)
        {
            CheckWaitingTime();

            if (ServerManager.instance.Players.Length > 1 && ServerManager.instance.CurrentGameState == ServerManager.GameState.idle)
            {
                StartGame();
            }

            // With cheats enabled, Pause on the master forces a start when idle or an end when
            // playing.
            if (EnableCheats.useCheats && Input.GetKeyDown(KeyCode.Pause))
            {
                if (ServerManager.instance.CurrentGameState == ServerManager.GameState.idle)
                {
                    StartGame();
                }

                else if (ServerManager.instance.CurrentGameState == ServerManager.GameState.playing)
                {
                    photonView.RPC("EndGame", PhotonTargets.All);
                }
            }

        }

        // Every client counts down locally, but only the master acts when the count reaches zero,
        // so EndGame is sent once.
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.playing)
        {
            timer -= Time.deltaTime;
        }

        if (timer <= 0 && ServerManager.instance.CurrentGameState == ServerManager.GameState.playing && PhotonNetwork.isMasterClient)
        {
            photonView.RPC("EndGame", PhotonTargets.All);
        }
    }

    [RPC]
    protected void EndGame()
    {
        // Runs on every client. The state becomes finish and all players are killed with
        // respawning disabled.
        ServerManager.instance.CurrentGameState = ServerManager.GameState.finish;
        GA.API.Design.NewEvent("Metrics:Retention:Game:Finished");
        KillAllPlayers();
    }



    private void StartGame()
    {
        if (timeWaiting > 0)
        {
            GA.API.Design.NewEvent("Metrics:Retention:Game:Started:WaitingTime", timeWaiting);
        }
        // The starting time is buffered for all, and the sync loop runs on the master.
        photonView.RPC("ServerStarted", PhotonTargets.AllBuffered, timer);
        StartCoroutine("SyncronizeTime");
    }

    /// <summary>
    /// Loops while the state is playing. Every syncTime seconds it sends the master's time minus
    /// its own ping in seconds, and each receiver subtracts its own ping again in SetTime. Example:
    /// 200 s left, master ping 100 and receiver ping 80 gives 200 − 0.1 − 0.08 = 199.82.
    /// </summary>
    private IEnumerator SyncronizeTime()
    {
        while (ServerManager.instance.CurrentGameState == ServerManager.GameState.playing)
        {
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("SetTime", PhotonTargets.Others, timer - (PhotonNetwork.GetPing() / 1000f));
            }
            yield return new WaitForSeconds(syncTime);
        }
    }



    /* ******** TEAM ***********/

    public virtual Team RequestTeam()
    {
        // Default for modes without teams: every player gets NoTeam.
        return Team.NoTeam;
    }

    public virtual void BalanceTeam(TeamController teamController)
    {
    }

    private void KillAllPlayers()
    {
        // SendMessage calls Death and StopRespawnCoroutine on the components of each player
        // object. canRespawn is cleared afterwards to block any further spawn.
        foreach (GameObject player in ServerManager.instance.Players)
        {
            PlayerInfo playerInfo = player.GetComponentSafe<PlayerInfo>();
            playerInfo.IsDead = true;
            player.SendMessage("Death");
            player.SendMessage("StopRespawnCoroutine");
            playerInfo.canRespawn = false;
        }

    }

    protected void ClearPlayersKD()
    {
        // Only the master of an online room rewrites room properties.
        if (PhotonNetwork.offlineMode) { return; }
        if (!PhotonNetwork.isMasterClient) { return; }

        ExitGames.Client.Photon.Hashtable properties = PhotonNetwork.room.customProperties;

        // Matching keys are collected first, so the table is not changed while its keys are being
        // enumerated.
        ArrayList keysCustomPropertyToRemove = new ArrayList();
        foreach (string key in properties.Keys)
        {
            if (key.StartsWith("[Score]"))
                keysCustomPropertyToRemove.Add(key);
        }

        foreach (string key in keysCustomPropertyToRemove)
        {
            properties[key] = 0;
        }

        // The whole table is sent back, so keys that don't start with the prefix are resent
        // unchanged.
        PhotonNetwork.room.SetCustomProperties(properties);
    }

    [RPC]
    protected void ServerStarted(float time)
    {
        GA.API.Design.NewEvent("Metrics:Retention:Game:Started");
        timer = time;
        // Each receiver adopts the time it was sent and switches to playing.
        ServerManager.instance.CurrentGameState = ServerManager.GameState.playing;
    }

    [RPC]
    protected void SetTime(float time)
    {
        // The receiver's own ping in seconds is subtracted on top of the correction the sender
        // already made.
        timer = time - (PhotonNetwork.GetPing() / 1000f);
    }

    void OnApplicationQuit()
    {
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.idle)
        {
            GA.API.Design.NewEvent("Metrics:Retention:Game:ApplicationClose:WaitingForPlayers", timeWaiting);
        }
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.playing)
        {
            // The rage-quit metric fires only when the local player quits mid-round with zero
            // kills.
            if (ServerManager.instance.Player.GetComponentSafe<PlayerInfo>().CurrentKills == 0)
            {
                GA.API.Design.NewEvent("Metrics:Retention:Game:ApplicationClose:RageQuit");
            }
        }
    }

    void OnLeftRoom()
    {
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.idle)
        {
            GA.API.Design.NewEvent("Metrics:Retention:Game:LeaveRoom:WaitingForPlayers", timeWaiting);
        }
        if (ServerManager.instance.CurrentGameState == ServerManager.GameState.playing)
        {
            if (ServerManager.instance.Player.GetComponentSafe<PlayerInfo>().CurrentKills == 0)
            {
                GA.API.Design.NewEvent("Metrics:Retention:Game:LeaveRoom:NoKills");
            }
        }
    }

    public virtual void OnSerialize(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    protected void GameResultEvent()
    {
        // Subclasses call this after setting their winner. Subscribers run first, and then kills
        // and deaths are logged for new users only.
        if (onGameResult != null) onGameResult();

        if (UserManager.instance.isNewUser)
        {
            PlayerInfo player = ServerManager.instance.Player.GetComponentSafe<PlayerInfo>();
            GA.API.Design.NewEvent("Metrics:Retention:FirstExperience:Score:Kills", player.CurrentKills);
            GA.API.Design.NewEvent("Metrics:Retention:FirstExperience:Score:Deaths", player.CurrentDeaths);
            Debug.Log("Metrics:Retention:FirstExperience:Score " + player.CurrentKills + " / " + player.CurrentDeaths);
        }
    }
}
