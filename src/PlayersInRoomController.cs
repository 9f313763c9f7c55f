/*
 * Keeps the room's PlayersInside property equal to the names of everyone in the room. Only the
 * master client updates it: on start and whenever a player joins or leaves.
 * PhotonController.FindPlayerRoomInfo reads it from the lobby list to find which room holds a
 * user.
 */
using System.Linq;

public class PlayersInRoomController : BaseBehaviour
{
    void Start()
    {
        if (PhotonNetwork.isMasterClient)
        {
            UpdatePlayersInsideRoom();
        }
    }

    void OnLeftRoom()
    {
        if(PhotonNetwork.isMasterClient)
        {
            UpdatePlayersInsideRoom();
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            UpdatePlayersInsideRoom();
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            UpdatePlayersInsideRoom();
        }
    }

    void UpdatePlayersInsideRoom()
    {
        // Player names are user ids, set in PhotonController.SetPlayerInformations.
        var players = PhotonNetwork.playerList.Select(p => p.name).ToArray();
        var hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add("PlayersInside", players);
        PhotonNetwork.room.SetCustomProperties(hash);
    }
}
