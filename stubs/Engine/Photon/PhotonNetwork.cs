// Stand-in of the game server's client library (Photon networking): one process is one client; rooms, players and views live in the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon { public enum PeerState { Uninitialized, Disconnected, ConnectedToMaster, JoinedLobby, Joined } }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }
public enum MatchmakingMode { FillRoom, SerialMatching, RandomMatching }

public class NetworkingPeer
{
    public bool loadingLevelAndPausedNetwork;
    public PeerState State { get { return !PhotonNetwork.connected ? PeerState.Disconnected : PhotonNetwork.room != null ? PeerState.Joined : PhotonNetwork.inLobby ? PeerState.JoinedLobby : PeerState.ConnectedToMaster; } }
    /// <summary>
    /// Derived from this process's game time, not from a server clock as in PUN.
    /// </summary>
    public int ServerTimeInMilliSeconds { get { return (int)(PhotonNetwork.time * 1000); } }

    /// <summary>
    /// synchronizeWithServer is ignored: the master switches in this process at once and
    /// OnMasterClientSwitched is queued for the next tick, whereas PUN can send the switch to the
    /// server.
    /// </summary>
    public bool SetMasterClient(int playerId, bool synchronizeWithServer)
    {
        var p = PhotonPlayer.Find(playerId);
        if (PhotonNetwork.room == null || p == null) return false;
        PhotonNetwork.room.masterId = playerId;
        PhotonNetwork.Later("OnMasterClientSwitched", p);
        return true;
    }
}

/// <summary>Ticks the client on the frame clock: delivers the pending callbacks and serializes owned views.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    void Update() { PhotonNetwork.Tick(); }
    void OnLevelWasLoaded(int level)
    {
        if (!PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork) return;
        PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = false;
        PhotonNetwork.isMessageQueueRunning = true;
    }
}

public static class PhotonNetwork
{
    public static NetworkingPeer networkingPeer = new NetworkingPeer();
    public static bool autoJoinLobby = true;
    public static int sendRateOnSerialize = 10;
    public static List<FriendInfo> Friends;
    public static PhotonPlayer player = new PhotonPlayer(-1, true, "");
    public static Room room { get; private set; }
    internal static bool inLobby;
    static bool online, offline, queueRunning = true;
    static float nextSerialize;
    static int lastViewSub;
    static GameObject driver;
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static readonly Queue<Action> pending = new Queue<Action>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly HashSet<int> allocated = new HashSet<int>();
    static readonly Dictionary<int, List<KeyValuePair<PhotonPlayer, object[]>>> buffered = new Dictionary<int, List<KeyValuePair<PhotonPlayer, object[]>>>();
    static readonly Dictionary<Type, MethodInfo[]> rpcMethods = new Dictionary<Type, MethodInfo[]>();
    static readonly Dictionary<Type, MethodInfo> serializeMethods = new Dictionary<Type, MethodInfo>();

    public static bool connected { get { return online || offline; } }
    public static bool connectedAndReady { get { return connected; } }
    public static bool inRoom { get { return room != null; } }
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && online) { Debug.LogError("Can't start offline mode while connected."); return; }
            if (!value) Leave();
            // Starting offline mode queues no OnConnectedToMaster here, unlike PUN, which sends it
            // when offline mode is switched on.
            offline = value;
        }
    }
    public static bool isMessageQueueRunning { get { return queueRunning; } set { queueRunning = value; EnsureDriver(); } }
    /// <summary>
    /// Time.time is the scaled game time of this process, whereas in PUN this is the synchronized
    /// server time.
    /// </summary>
    public static double time { get { return Time.time; } }
    public static string playerName { get { return player.name; } set { player.name = value; } }
    public static PhotonPlayer masterClient { get { return room == null ? null : PhotonPlayer.Find(room.masterId); } }
    public static bool isMasterClient { get { return offline || (room != null && room.masterId == player.ID); } }
    public static bool isNonMasterClientInRoom { get { return room != null && !isMasterClient; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray(); } }
    public static PhotonPlayer[] otherPlayers { get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => !p.isLocal).ToArray(); } }
    /// <summary>The ping this client answers: a setting (the Player's `ping` command), 0 unless set.</summary>
    public static int ping;
    /// <summary>Set by the Player's RemoteClients: gets the RPCs that reach a stood-in player's game (the view, the method, that player, the arguments).</summary>
    public static Action<PhotonView, string, PhotonPlayer, object[]> remoteClients;
    /// <summary>
    /// Returns the setting, not a measured round trip as in PUN.
    /// </summary>
    public static int GetPing() { return ping; }
    public static void FetchServerTimestamp() { }

    /// <summary>
    /// No regions are pinged here, so this is the same as ConnectUsingSettings.
    /// </summary>
    public static bool ConnectToBestCloudServer(string gameVersion) { return ConnectUsingSettings(gameVersion); }
    /// <summary>
    /// gameVersion is ignored and no server settings are read, so the connection always succeeds
    /// and its callbacks arrive on the next tick.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected) { Debug.LogWarning("ConnectUsingSettings() failed: the client is already connected or in offline mode."); return false; }
        online = true;
        Later("OnConnectedToPhoton");
        JoinLobbyOrMaster();
        return true;
    }

    static void JoinLobbyOrMaster()
    {
        inLobby = autoJoinLobby;
        Later(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
    }

    public static void Disconnect()
    {
        bool was = connected;
        if (room != null) { Leave(); Later("OnLeftRoom"); }
        online = offline = inLobby = false;
        if (was) Later("OnDisconnectedFromPhoton");
    }

    public static RoomInfo[] GetRoomList() { return rooms.Values.Where(r => r.open && r.visible).Select(r => r.Listing()).ToArray(); }

    public static bool CreateRoom(string roomName, bool isVisible = true, bool isOpen = true, int maxPlayers = 0, Hashtable customRoomProperties = null, string[] propsToListInLobby = null)
    {
        if (!CanMatch("CreateRoom")) return false;
        if (!offline) roomName = roomName ?? Guid.NewGuid().ToString();
        if (!offline && rooms.ContainsKey(roomName)) { Later("OnPhotonCreateRoomFailed"); return true; }
        var r = new Room { name = roomName, visible = isVisible, open = isOpen, maxPlayers = maxPlayers, lobbyProps = propsToListInLobby, offline = offline };
        if (customRoomProperties != null) Merge(r.customProperties, customRoomProperties);
        if (!offline) rooms[roomName] = r;
        Enter(r, true);
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (offline) return CreateRoom(roomName);
        if (!CanMatch("JoinRoom")) return false;
        Room r;
        if (roomName != null && rooms.TryGetValue(roomName, out r) && r.open && !Full(r)) Enter(r, false);
        else Later("OnPhotonJoinRoomFailed");
        return true;
    }


    /// <summary>
    /// matchingType, typedLobby and sqlLobbyFilter are ignored, and the first open, visible,
    /// non-full room that fits is taken.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties = null, int expectedMaxPlayers = 0, MatchmakingMode matchingType = MatchmakingMode.FillRoom, object typedLobby = null, string sqlLobbyFilter = null)
    {
        if (offline) return CreateRoom(null);
        if (!CanMatch("JoinRandomRoom")) return false;
        var r = rooms.Values.FirstOrDefault(x => x.open && x.visible && !Full(x) && (expectedMaxPlayers <= 0 || x.maxPlayers == expectedMaxPlayers)
            && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(kv => x.lobbyProps != null && x.lobbyProps.Contains(kv.Key) && Equals(x.customProperties[kv.Key], kv.Value))));
        if (r != null) Enter(r, false); else Later("OnPhotonRandomJoinFailed");
        return true;
    }

    static bool Full(Room r) { return r.maxPlayers > 0 && r.playerCount >= r.maxPlayers; }

    static bool CanMatch(string op)
    {
        if (connected && room == null) return true;
        Debug.LogError(op + " failed: the client must be connected and in no room.");
        return false;
    }

    static void Enter(Room r, bool created)
    {
        room = r;
        inLobby = false;
        player.ID = ++r.lastActor;
        r.players.Add(player);
        if (r.players.Count == 1) r.masterId = player.ID;
        if (created) Later("OnCreatedRoom");
        Later("OnJoinedRoom");
    }

    public static bool LeaveRoom()
    {
        if (room == null) { Debug.LogWarning("LeaveRoom() failed: the client is in no room."); return false; }
        Leave();
        Later("OnLeftRoom");
        if (online) JoinLobbyOrMaster();
        return true;
    }

    static void Leave()
    {
        if (room == null) return;
        var r = room;
        r.players.Remove(player);
        if (r.players.Count == 0) { if (!r.offline) rooms.Remove(r.name); }
        else if (r.masterId == player.ID) r.masterId = r.players.Min(p => p.ID);
        room = null;
        DestroyAll();
    }

    /// <summary>For tests and the Player's `join` command: another client joins the current room.</summary>
    public static PhotonPlayer AddRemotePlayer(string name, Hashtable customProperties = null)
    {
        if (room == null || room.offline) { Debug.LogError("AddRemotePlayer: the client is in no online room."); return null; }
        var p = new PhotonPlayer(++room.lastActor, false, name);
        if (customProperties != null) Merge(p.customProperties, customProperties);
        room.players.Add(p);
        Later("OnPhotonPlayerConnected", p);
        return p;
    }

    /// <summary>For tests: a remote client leaves the current room.</summary>
    public static void RemovePlayer(PhotonPlayer p)
    {
        if (room == null || p == null || p.isLocal || !room.players.Remove(p)) return;
        if (room.masterId == p.ID) { room.masterId = room.players.Min(x => x.ID); Later("OnMasterClientSwitched", masterClient); }
        Later("OnPhotonPlayerDisconnected", p);
    }

    public static bool FindFriends(string[] friendsToFind)
    {
        if (!online) return false;
        var list = friendsToFind.Select(n =>
        {
            var r = rooms.Values.FirstOrDefault(x => x.players.Any(p => p.name == n));
            return new FriendInfo { Name = n, IsOnline = r != null || n == player.name, Room = r != null ? r.name : "" };
        }).ToList();
        Later(() => { Friends = list; EngineHost.SendToAll("OnUpdatedFriendList"); });
        return true;
    }

    public static void LoadLevel(string levelName)
    {
        isMessageQueueRunning = false;
        networkingPeer.loadingLevelAndPausedNetwork = true;
        Application.LoadLevel(levelName);
    }

    public static int AllocateViewID() { return AllocateViewID(player.ID); }
    static int AllocateViewID(int ownerId)
    {
        for (int i = 0; i < 999; i++)
        {
            int id = ownerId * 1000 + 1 + lastViewSub++ % 999;
            if (allocated.Add(id) && !PhotonView.views.ContainsKey(id)) return id;
        }
        throw new Exception("AllocateViewID() failed: all view IDs of player " + ownerId + " are in use.");
    }

    public static void UnAllocateViewID(int viewID) { allocated.Remove(viewID); }

    /// <summary>
    /// group is ignored and no instantiation reaches other clients, so only the local clone is
    /// made.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null) { return InstantiateFor(player, prefabName, position, rotation, data); }

    /// <summary>For tests and the Player: what a client's own Instantiate makes appear in this one, owned by that (remote) player.</summary>
    public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null)
    {
        if (room == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". The client should be in a room."); return null; }
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null || prefab.GetComponentsInChildren<PhotonView>(true).Length == 0) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It is not registered or has no PhotonView."); return null; }
        // owner and view IDs are set on the prefab's views while cloning, so that the clone's Awake already sees them
        var pvs = prefab.GetComponentsInChildren<PhotonView>(true);
        foreach (var v in pvs)
        {
            v.ownerId = owner.ID;
            v.viewID = AllocateViewID(owner.ID);
            v.instantiationId = pvs[0].viewID;
            v.instantiationData = data;
        }
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (var v in pvs) { v.viewID = v.ownerId = v.instantiationId = 0; v.instantiationData = null; }
        var vs = go.GetComponentsInChildren<PhotonView>(true);
        foreach (var v in vs) v.viewID = v.viewID;
        instantiated.Add(go);
        EnsureDriver();
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(owner, time, vs[0]), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    /// <summary>
    /// No owner or master check is made and other clients are not told, unlike PUN's Destroy.
    /// </summary>
    public static void Destroy(GameObject go)
    {
        if (go == null) return;
        foreach (var v in go.GetComponentsInChildren<PhotonView>(true)) { buffered.Remove(v.viewID); allocated.Remove(v.viewID); v.Unregister(); }
        instantiated.Remove(go);
        UnityEngine.Object.Destroy(go);
    }

    public static void DestroyPlayerObjects(PhotonPlayer p)
    {
        foreach (var go in instantiated.ToList())
            if (go == null || go.GetComponentsInChildren<PhotonView>(true)[0].ownerId == p.ID) Destroy(go);
    }

    public static void DestroyAll()
    {
        foreach (var go in instantiated.ToList()) Destroy(go);
        instantiated.Clear();
        buffered.Clear();
    }

    public static void RemoveRPCs(PhotonView view) { buffered.Remove(view.viewID); }
    public static void RemoveRPCs(PhotonPlayer p) { foreach (var l in buffered.Values) l.RemoveAll(e => e.Key == p); }

    public static void RPC(PhotonView view, string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!CanSend(view, methodName)) return;
        // Only one remote player is handed to remoteClients: the master client for MasterClient,
        // otherwise the view's owner. PUN sends to every targeted client.
        var other = target == PhotonTargets.MasterClient ? masterClient : view.owner;
        if (other != null && !other.isLocal && remoteClients != null) remoteClients(view, methodName, other, parameters);
        if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered)
        {
            List<KeyValuePair<PhotonPlayer, object[]>> l;
            if (!buffered.TryGetValue(view.viewID, out l)) buffered[view.viewID] = l = new List<KeyValuePair<PhotonPlayer, object[]>>();
            // Buffered calls are only stored and removed here, and none is replayed to a player
            // who joins later, as the PUN server does.
            l.Add(new KeyValuePair<PhotonPlayer, object[]>(player, new object[] { methodName, parameters }));
        }
        if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient))
            ExecuteRpc(view, methodName, parameters);
    }

    internal static void RPC(PhotonView view, string methodName, PhotonPlayer target, object[] parameters)
    {
        if (!CanSend(view, methodName) || target == null) return;
        if (target.isLocal) ExecuteRpc(view, methodName, parameters);
        else if (remoteClients != null) remoteClients(view, methodName, target, parameters);
    }

    static bool CanSend(PhotonView view, string methodName)
    {
        if (room == null) { Debug.LogWarning("RPC \"" + methodName + "\" dropped: the client is in no room."); return false; }
        if (view.viewID == 0) { Debug.LogError("Illegal view ID 0 for RPC \"" + methodName + "\" on " + view.gameObject.name); return false; }
        return true;
    }

    static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        args = args ?? new object[0];
        var info = new PhotonMessageInfo(player, time, view);
        bool found = false;
        foreach (var mb in view.GetComponents<UnityEngine.MonoBehaviour>())
            foreach (var m in RpcMethods(mb.GetType()))
            {
                if (m.Name != methodName) continue;
                var call = Match(m.GetParameters(), args, info);
                if (call == null) continue;
                found = true;
                try { m.Invoke(mb, call); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                break;
            }
        if (!found) Debug.LogError(string.Format("PhotonView {0} ({1}) has no [RPC] method \"{2}\" that takes {3} argument(s): {4}", view.viewID, view.gameObject.name, methodName, args.Length, string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name))));
    }

    static MethodInfo[] RpcMethods(Type t)
    {
        MethodInfo[] ms;
        if (rpcMethods.TryGetValue(t, out ms)) return ms;
        var l = new List<MethodInfo>();
        for (var x = t; x != null && x != typeof(UnityEngine.MonoBehaviour); x = x.BaseType)
            l.AddRange(x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.IsDefined(typeof(RPCAttribute), true)));
        return rpcMethods[t] = l.ToArray();
    }

    static object[] Match(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
    {
        int n = ps.Length;
        bool withInfo = n > 0 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo);
        int m = withInfo ? n - 1 : n;
        var call = new object[n];
        if (withInfo) call[n - 1] = info;
        // an array passed alone as the params argument arrives as the argument list itself
        if (m == 1 && ps[0].ParameterType.IsInstanceOfType(args) && !(args.Length == 1 && ps[0].ParameterType.IsInstanceOfType(args[0]))) { call[0] = args; return call; }
        if (args.Length != m) return null;
        for (int i = 0; i < m; i++)
        {
            var t = ps[i].ParameterType;
            if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return null;
            call[i] = args[i];
        }
        return call;
    }

    internal static void Merge(Hashtable into, Hashtable props)
    {
        foreach (var kv in props.ToList())
            if (kv.Value == null) into.Remove(kv.Key); else into[kv.Key] = kv.Value;
    }

    internal static void Later(Action a) { pending.Enqueue(a); EnsureDriver(); }
    internal static void Later(string message, params object[] args) { Later(() => EngineHost.SendToAll(message, args)); }

    static void EnsureDriver()
    {
        if (driver != null) return;
        driver = new GameObject("PhotonMono");
        driver.hideFlags = HideFlags.HideInHierarchy;
        UnityEngine.Object.DontDestroyOnLoad(driver);
        driver.AddComponent<PhotonHandler>();
    }

    internal static void Tick()
    {
        if (!queueRunning) return;
        for (int n = pending.Count; n > 0 && pending.Count > 0; n--) pending.Dequeue()();
        float step = 1f / Math.Max(1, sendRateOnSerialize);
        if (room == null || (Time.time < nextSerialize && nextSerialize - Time.time <= step)) return;
        nextSerialize = Time.time + step;
        foreach (var v in PhotonView.views.Values.ToList())
        {
            if (v == null || v.observed == null || !v.isMine || !v.gameObject.activeInHierarchy) continue;
            var m = SerializeMethod(v.observed.GetType());
            // The written stream is dropped: nothing reaches other clients and no reading call is
            // ever made.
            if (m != null) m.Invoke(v.observed, new object[] { new PhotonStream(true, null), new PhotonMessageInfo(player, time, v) });
        }
    }

    static MethodInfo SerializeMethod(Type t)
    {
        MethodInfo m;
        if (serializeMethods.TryGetValue(t, out m)) return m;
        for (var x = t; x != null && m == null; x = x.BaseType)
            m = x.GetMethod("OnPhotonSerializeView", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
        return serializeMethods[t] = m;
    }

    /// <summary>For tests: forgets rooms, connection, players, views and buffered RPCs.</summary>
    public static void Reset()
    {
        rooms.Clear(); pending.Clear(); instantiated.Clear(); allocated.Clear(); buffered.Clear(); PhotonView.views.Clear();
        online = offline = inLobby = false;
        queueRunning = autoJoinLobby = true;
        room = null; Friends = null; remoteClients = null;
        player = new PhotonPlayer(-1, true, "");
        networkingPeer = new NetworkingPeer();
        sendRateOnSerialize = 10; lastViewSub = 0; nextSerialize = 0; ping = 0;
    }
}
