// Stand-in of the game server's client library (Photon networking): players, rooms, friends, the property table and settings.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Property table: a missing key answers null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name;
    public readonly bool isLocal;
    public readonly Hashtable customProperties = new Hashtable();
    public PhotonPlayer(int id, bool isLocal, string name) { ID = id; this.isLocal = isLocal; this.name = name; }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Merge(customProperties, propertiesToSet);
        if (PhotonNetwork.room != null) PhotonNetwork.Later("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, propertiesToSet });
    }

    public static PhotonPlayer Find(int ID)
    {
        return PhotonNetwork.room != null ? PhotonNetwork.room.players.FirstOrDefault(p => p.ID == ID) : PhotonNetwork.player.ID == ID ? PhotonNetwork.player : null;
    }

    public override string ToString() { return string.Format("#{0:00} '{1}'", ID, name); }
}

public class RoomInfo
{
    public string name { get; internal set; }
    public int maxPlayers { get; internal set; }
    public bool open { get; set; }
    public bool visible { get; set; }
    public Hashtable customProperties { get; internal set; }
    internal int count;
    public virtual int playerCount { get { return count; } }
    public RoomInfo() { open = visible = true; customProperties = new Hashtable(); }
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterId, lastActor;
    internal string[] lobbyProps;
    internal bool offline;
    public override int playerCount { get { return players.Count; } }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Merge(customProperties, propertiesToSet);
        PhotonNetwork.Later("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }

    /// <summary>What the lobby's room list shows: the properties listed in the lobby only.</summary>
    internal RoomInfo Listing()
    {
        var ri = new RoomInfo { name = name, maxPlayers = maxPlayers, open = open, visible = visible, count = players.Count };
        foreach (var k in lobbyProps ?? new string[0]) if (customProperties.ContainsKey(k)) ri.customProperties[k] = customProperties[k];
        return ri;
    }
}

public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }
    public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}

/// <summary>
/// Unlike Photon's ServerSettings, which holds the connection settings the client reads when it
/// connects, this class has no members.
/// </summary>
public class ServerSettings { }

public class InputToEvent : MonoBehaviour
{
    /// <summary>
    /// Nothing in this stub sets these two fields, while Photon's InputToEvent script updates them
    /// from its own raycasts on mouse or touch input.
    /// </summary>
    public static GameObject goPointedAt;
    public static Vector3 inputHitPos;
}
