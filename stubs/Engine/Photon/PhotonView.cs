// Stand-in of the game server's client library (Photon networking): views, the RPC attribute, messages and streams.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class RPCAttribute : Attribute { }

public class PhotonView : Photon.MonoBehaviour
{
    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    int id;
    public int ownerId, instantiationId, prefix; // an allocated view ID (owner's ID * 1000 + n) sets its owner
    public object[] instantiationData;
    public Component observed;

    public int viewID
    {
        get { return id; }
        set { Unregister(); id = value; if (value != 0) views[value] = this; if (value >= 1000) ownerId = value / 1000; }
    }
    public bool isSceneView { get { return ownerId == 0; } }
    public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

    public static PhotonView Find(int viewID)
    {
        PhotonView v;
        return views.TryGetValue(viewID, out v) && v != null ? v : null;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonNetwork.RPC(this, methodName, target, parameters); }
    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) { PhotonNetwork.RPC(this, methodName, targetPlayer, parameters); }

    internal void Unregister()
    {
        PhotonView v;
        if (id != 0 && views.TryGetValue(id, out v) && ReferenceEquals(v, this)) views.Remove(id);
    }

    // A view that wakes with an ID (the clone of a prefab being instantiated) is the one found by it, also by its scripts' Awake.
    void Awake() { if (id != 0) views[id] = this; }
    void OnDestroy() { Unregister(); }
}

public static class PhotonViewExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;
    public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) { this.sender = sender; this.timestamp = timestamp; photonView = view; }
}

public class PhotonStream
{
    readonly List<object> data = new List<object>();
    int read;
    public PhotonStream(bool write, object[] incoming) { isWriting = write; if (incoming != null) data.AddRange(incoming); }
    public bool isWriting { get; private set; }
    public void SendNext(object obj) { data.Add(obj); }
    /// <summary>
    /// Reading past the written items gives null here, while Photon's stream indexes its item list
    /// and fails on a read beyond its end.
    /// </summary>
    public object ReceiveNext() { return read < data.Count ? data[read++] : null; }
    public void Serialize<T>(ref T value) { if (isWriting) data.Add(value); else value = (T)ReceiveNext(); }
}
