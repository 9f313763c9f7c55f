/*
 * Lobby window that lists the current Photon rooms as RoomInfoWidget rows in an NGUI grid, rebuilt
 * each time the window opens. A developer shortcut opens it at manager level.
 */
using UnityEngine;

public class LobbyCloseRoom : NGUIAnimatedWindow
{
    public UIGrid grid;
    public GameObject roomInfoPrefab;

	void Update ()
    {
	    // Ctrl+M works only for users flagged is_dev.
	    if(Singleton<UserManager>.instance.user.is_dev && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.M))
        {
            OpenAtManagerLevel();
        }
	}

    public override void Open()
    {
        base.Open();
        LoadRooms();
    }

    public void LoadRooms()
    {
        // Old rows are destroyed first so each reload shows every room once.
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        var rooms = PhotonNetwork.GetRoomList();
        foreach (var r in rooms)
        {
            var roomWidget = NGUITools.AddChild(grid.gameObject, roomInfoPrefab).GetComponentSafe<RoomInfoWidget>();
            roomWidget.setup(r);
        }
        grid.Reposition();
    }
}
