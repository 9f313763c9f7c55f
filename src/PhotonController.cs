/*
 * Persistent Photon connection manager. It connects online with an optional keep-alive, publishes
 * the local user's id, nickname and colour as Photon player data, and matches the player into
 * rooms. Room lookups read the PlayersInside property, which PlayersInRoomController fills with
 * player names; SetPlayerInformations sets those names to user ids. The static helpers pause the
 * Photon message queue for level loads and request a master-client switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonController : BaseBehaviour
{
    public bool connectToNearestRegion;

    public Action onConnectedToPhoton;
    public Action onDisconnectedFromPhoton;

    public int playersInRoomInOrderToBeFun = 6;

    public static PhotonController instance = null;

    private ExitGames.Client.Photon.Hashtable roomProperties;

    void Awake()
    {
        // The last Awake wins the static instance. The object survives scene loads so connection
        // callbacks keep a listener.
        instance = this;
        DontDestroyOnLoad(gameObject);

        roomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    public void Connect(bool keepConnected = false)
    {
        PhotonNetwork.offlineMode = false;
        // Skips connecting when a live connection already exists, so repeated calls only add the
        // keep-alive below.
        if(!PhotonNetwork.connected || PhotonNetwork.networkingPeer.State == ExitGames.Client.Photon.PeerState.Disconnected)
        {
            if (connectToNearestRegion)
            {
                PhotonNetwork.ConnectToBestCloudServer(GameVersion.instance.version);
            }
            else
            {
                PhotonNetwork.ConnectUsingSettings(GameVersion.instance.version);
            }
        }
        if(keepConnected)
        {
            // Each call with keepConnected true adds another 5-second repeat; Disconnect cancels
            // all of them.
            InvokeRepeating("KeepConnected", 5.0f, 5.0f);
        }
    }

    public void Disconnect()
    {
        CancelInvoke("KeepConnected");
        PhotonNetwork.Disconnect();
    }

    void KeepConnected()
    {
        if (!PhotonNetwork.connected || PhotonNetwork.offlineMode)
        {
            // Passes false so the keep-alive never schedules further repeats.
            PhotonController.instance.Connect(false);
        }
    }

    void OnConnectedToPhoton()
    {
        // Player data is set before listeners run, so they already see the nickname and colour.
        SetPlayerInformations();
        if (onConnectedToPhoton != null)
        {
            onConnectedToPhoton();
        }
    }
    void OnDisconnectedFromPhoton()
    {
        if (onDisconnectedFromPhoton != null)
        {
            onDisconnectedFromPhoton();
        }
    }

	void Update ()
    {
	}

    public void SetPlayerInformations()
    {
        if (Singleton<UserManager>.instance.user != null)
        {
            // The Photon player name is the user id as a string; FindPlayerRoomInfo and
            // VoteMap.CastVote compare against it.
            PhotonNetwork.playerName = Singleton<UserManager>.instance.user.id.ToString();
            var hash = new ExitGames.Client.Photon.Hashtable();
            hash["nickname"] = Singleton<UserManager>.instance.user.name;
            hash["color"] = Singleton<UserManager>.instance.user.customization.color;
            PhotonNetwork.player.SetCustomProperties(hash);

            //if we are in a game, update data server side
            if (Singleton<ServerManager>.instance != null && Singleton<ServerManager>.instance.Player != null)
            {
                Singleton<ServerManager>.instance.Player.BroadcastMessage("PlayerInformationReceived");
            }
        }
    }

    public RoomInfo FindPlayerRoomInfo(string id)
    {
        var rooms = PhotonNetwork.GetRoomList();

        foreach (var room in rooms)
        {
            // Rooms without a PlayersInside array are skipped. The first room listing the id is
            // returned, or null if none does.
            var players = room.customProperties["PlayersInside"] as string[];
            if (players != null && Array.Exists<string>(players, pId => pId == id))
            {
                return room;
            }
        }

        return null;
    }

    public bool CheckIfCanConnect()
    {
        var room = FindPlayerRoomInfo(Singleton<UserManager>.instance.user.id.ToString());
        return room == null;
    }

    public void CreateGame()
    {
        var customProperties = new[] { "PlayersInside", "Level", "Game Mode" };
        // A null name lets the server choose one. The room is visible, open and holds 10 players.
        // These three keys are listed in the lobby so RoomInfo readers such as RoomInfoWidget can
        // see them.
        PhotonNetwork.CreateRoom(null, true, true, 10, roomProperties, customProperties);
    }

    public void JoinOrCreateGame()
    {
        var rooms = PhotonNetwork.GetRoomList();

        var filledRoomList = new List<RoomInfo>();
        int notFilledRooms = 0;
        foreach (var room in rooms)
        {
            // Rooms at 10/10, 7/10 and 3/10 give notFilledRooms = 2 and only the 3/10 room in
            // filledRoomList, which is then joined. If only the 7/10 room had space, a random room
            // would be joined instead.
            if (room.playerCount < room.maxPlayers)
            {
                notFilledRooms++;
                if(room.playerCount < playersInRoomInOrderToBeFun)
                {
                    filledRoomList.Add(room);
                }
            }
        }

        if (notFilledRooms == 0)
        {
            CreateGame();
        }
        else if (filledRoomList.Count > 0)
        {
            var room = filledRoomList[UnityEngine.Random.Range(0, filledRoomList.Count)];
            PhotonNetwork.JoinRoom(room.name);
        }
        else
        {
            PhotonNetwork.JoinRandomRoom(null, 10, MatchmakingMode.SerialMatching, null, null);
        }
    }

    public void JoinRoom(string room)
    {
        PhotonNetwork.JoinRoom(room);
    }

    public void JoinRoom(Room r)
    {
        JoinRoom(r.name);
    }

    #region utilility static methods

    public static AsyncOperation LoadLevelAsync(string levelTitle)
    {
        StopQueue();
        return Application.LoadLevelAsync(levelTitle);
    }

    public static bool ForceMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!PhotonNetwork.connected)
        {
            return false;
        }
        return PhotonNetwork.networkingPeer.SetMasterClient(masterClientPlayer.ID, true);
    }

    public static void StopQueue()
    {
        // Stops dispatching incoming messages while a level loads.
        PhotonNetwork.isMessageQueueRunning = false;
        PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = true;
    }

    #endregion
}
