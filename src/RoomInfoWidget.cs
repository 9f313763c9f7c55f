/*
 * Lobby row for one room. It shows the room's name, level and game mode once, refreshes the player
 * count every frame, and can join the room or close it for maintenance.
 */
using System.Collections;
using UnityEngine;

public class RoomInfoWidget : BaseBehaviour
{
    private RoomInfo room;
    public UILabel roomName;
    public UILabel roomLevel;
    public UILabel roomGameMode;
    public UILabel roomPlayers;

    public void setup(RoomInfo r)
    {
        room = r;
        roomName.text = r.name;
        // A missing property comes back null through as, which leaves the label empty.
        roomLevel.text = r.customProperties["Level"] as string;
        roomGameMode.text = r.customProperties["Game Mode"] as string;
    }

    void Update()
    {
        if (room != null)
        {
            roomPlayers.text = string.Format("{0}/{1}", room.playerCount, room.maxPlayers);
        }
    }

    public void JoinRoom()
    {
        PhotonNetwork.JoinRoom(room.name);
    }

    public void KillRoom()
    {
        StartCoroutine(Kill());
    }

    /// <summary>
    /// Joins the room, waits until inside, asks to become master client and waits for that, then
    /// hides and closes the room. It then calls KillCurrentRoom, leaves a second later and logs a
    /// critical analytics error. isDoingMaintenance stays true for the whole sequence.
    /// </summary>
    private IEnumerator Kill()
    {
        LevelManager.instance.isDoingMaintenance = true;
        PhotonNetwork.JoinRoom(room.name);
        while (PhotonNetwork.room == null)
        {
            yield return null;
        }
        // Both waits poll once per frame.
        PhotonController.ForceMasterClient(PhotonNetwork.player);
        while (!PhotonNetwork.isMasterClient)
        {
            yield return null;
        }

        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;

        LevelManager.instance.KillCurrentRoom();

        yield return new WaitForSeconds(1);
        PhotonNetwork.LeaveRoom();


        // SEND GA EVENT
        var errorMessage = string.Format("Room : {0}\n\nGame Version : {1}\nPUN : {2}", room.name, GameVersion.instance.version, "1.25");
        GA.API.Error.NewEvent(GA_Error.SeverityType.critical, errorMessage);
        LevelManager.instance.isDoingMaintenance = false;
    }
}
