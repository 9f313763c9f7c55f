using UnityEngine;
using System.Linq;

public class FriendInfoWidget : BaseBehaviour
{
	public float transitionSpeed;
	public UITweener[] tweens;

	protected UIToggle toggle;
	protected FriendInfo info;
	protected RoomInfo room;
	protected bool triedJoining;

	public virtual string Name { get { return info.Name; } }

	
	private void Awake ()
	{
		toggle = this.GetComponentSafe<UIToggle> ();
		// Lets a selected entry be deselected again, so it can collapse.
		toggle.optionCanBeNone = true;

		EventDelegate.Add (toggle.onChange, OnSelectionChange);

		foreach (var item in tweens) {
			item.duration = transitionSpeed;
		}
	}

	public void OnSelectionChange ()
	{
		foreach (var item in tweens) {
			if (toggle.value)
				item.PlayForward ();
			else
				item.PlayReverse ();
		}
	}

	public virtual void SetupWithFriendInfo (FriendInfo info)
	{
		this.info = info;

		// The room list can be null before the lobby has received it. In that case room stays
		// unset.
		if (info.IsInRoom && PhotonNetwork.GetRoomList () != null) {
			// The friend's room is null when it is not in the current list (a hidden or closed room).
			room = PhotonNetwork.GetRoomList ().FirstOrDefault (r => r.name == info.Room);
		}
	}

	public void Join ()
	{
		PhotonController.instance.JoinRoom (info.Room);
		LobbyConnectingWindow.instance.OpenAtManagerLevel ();
		triedJoining = true;
	}

	private void OnPhotonJoinRoomFailed ()
	{
		// Join-failure events may also fire for joins this widget did not start.
		if (triedJoining) {
			// Only warn if the user is clicking to join
			LobbyAlertWindow.instance.OpenCouldntJoinRoomAlert ();
			triedJoining = false;
		}
	}
}
