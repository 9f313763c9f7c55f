using System.Linq;
using UnityEngine;

/// <summary>
/// Per-match coordinator. It picks and activates the game-mode component named by the room's Game
/// Mode property and tracks the game state, raising start and end callbacks. It also keeps the list
/// of networked players and counts down to the next level once the match is finished and the map
/// vote has ended. Kill reports go to the master client, which raises onKillEvent, and network
/// serialization is handed to the active game mode.
/// </summary>
public class ServerManager : Singleton<ServerManager>
{
    public enum GameState
    {
        waiting,
        playing,
        finish,
        /// <summary>
        /// These aliases share waiting's value, so idle, loading and waiting compare equal.
        /// </summary>
        idle = waiting,
        loading = waiting
    };

    public delegate void ServerMessageDelegate();
    public delegate void KillEventDelegate(PlayerInfo killer, PlayerInfo dead);

    public float timeToChangeLevel = 20f;

    private GameState gameState = GameState.waiting;

    private GameObject[] playersInGame = new GameObject[0];
    private PlayerInfo[] playersInGameInfo = new PlayerInfo[0];

    public GenericGameMode gameMode;

    public ServerMessageDelegate onGameStarted;
    public ServerMessageDelegate onGameEnded;
    public ServerMessageDelegate onPlayerCountChange;
    public ServerMessageDelegate onLocalPlayerSpawn;
    public KillEventDelegate onKillEvent;

    void Awake()
    {
        // Requires being in a room when Awake runs; a missing or unknown mode name falls back to
        // Deathmatch.
        var gameModeName = PhotonNetwork.room.customProperties["Game Mode"] as string;
        var gameModeContainer = GameObject.FindGameObjectWithTag("Game Mode Logic");

        switch (gameModeName)
        {
            case "Team Deathmatch":
                // Searching inactive children lets the mode object start disabled and be switched
                // on below.
                gameMode = gameModeContainer.GetComponentInChildrenSafe<TeamDeathmatch>(true);
                break;

            default:
                gameMode = gameModeContainer.GetComponentInChildrenSafe<Deathmatch>(true);
                break;
        }

        gameMode.gameObject.SetActive(true);
    }

    public GameState CurrentGameState
    {
        get
        {
            return gameState;
        }
        set
        {
            // Setting the same state again raises nothing. Moving to finish raises onGameEnded,
            // which VoteMap uses to start its vote.
            if (value != gameState)
            {
                gameState = value;

                if (gameState == GameState.playing)
                {
                    TriggerCallback(onGameStarted);
                }
                if (gameState == GameState.finish)
                {
                    TriggerCallback(onGameEnded);
                }
            }
        }
    }

    public GameObject[] Players { get { return playersInGame; } }
    public PlayerInfo[] PlayersInfo { get { return playersInGameInfo; } }
    public GameObject Player { get; private set; }

    private void TriggerCallback(ServerMessageDelegate callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient && CurrentGameState == GameState.finish)
        {
            // Tells a player who joins after the match how much time is left, minus an estimated
            // trip delay. With 20 s left and a 100 ms ping it sends 20 - 0.2 = 19.8.
            photonView.RPC("ChangingLevel", player, (timeToChangeLevel - PhotonNetwork.GetPing() * 2.0f / 1000.0f));
        }
    }

    public void SetLocalPlayer(GameObject localPlayer)
    {
        Player = localPlayer;
        TriggerCallback(onLocalPlayerSpawn);
    }

    public void OnPlayersChange()
    {
        GetAllPlayers();
        TriggerCallback(onPlayerCountChange);
    }

	void Update ()
    {
        // The countdown runs only after VoteMap reports the vote finished, and never in the
        // Tutorial scene.
        if(CurrentGameState == GameState.finish && Application.loadedLevelName != "Tutorial" && VoteMap.instance.votingEnded)
        {
            timeToChangeLevel -= Time.deltaTime;

            // Every client counts down, but only the master client loads the next level.
            if (timeToChangeLevel < 0f && PhotonNetwork.isMasterClient)
            {
                Debug.Log("NEXT LEVEL!!");
                LevelManager.instance.NextLevel(); 
            }
        }
    }

    void GetAllPlayers()
    {
        playersInGame = GameObject.FindGameObjectsWithTag("NetworkedPlayer");
        // Objects without a PlayerInfo give null entries after an error is logged.
        playersInGameInfo = Players.Select(p => p.GetComponentSafe<PlayerInfo>()).ToArray();
    }

    #region RPC

    [RPC]
    void ChangingLevel(float time)
    {
        timeToChangeLevel = time;
        // Moving to finish also raises onGameEnded on this client.
        CurrentGameState = GameState.finish;
    }

    [RPC]
    void ShowKill(int killerId, int deadId, string weapon)
    {
        // The killer or the victim may have left the room before the message arrived.
        if (PhotonView.Find(killerId) == null || PhotonView.Find(deadId) == null)
            return;
        var killer = PhotonView.Find(killerId).gameObject.GetComponentSafe<PlayerInfo>();
        var dead = PhotonView.Find(deadId).gameObject.GetComponentSafe<PlayerInfo>();

        Killzone.instance.AddKill(new KillEvent(killer, dead, weapon));
    }

    [RPC]
    void ShowSuicide(string idiot)
    {
        if (Killzone.instance != null)
        {
            Killzone.instance.AddSuicide(idiot);
        }
    }

    public void RegisterKill(int killerId, int deadId)
    {
        // Kills are counted only on the master client.
        photonView.RPC("RegisterKillRpc", PhotonTargets.MasterClient, killerId, deadId);
    }

    [RPC]
    void RegisterKillRpc(int killerId, int deadId)
    {
        var killer = PhotonView.Find(killerId).gameObject.GetComponentSafe<PlayerInfo>();
        var dead = PhotonView.Find(deadId).gameObject.GetComponentSafe<PlayerInfo>();

        if (onKillEvent != null)
        {
            onKillEvent(killer, dead);
        }
    }

    #endregion

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The game mode's own read and write order defines this view's stream.
        gameMode.OnSerialize(stream, info);
    }
}
