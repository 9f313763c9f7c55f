/*
 * Row for a recently met player. It clears its labels and looks the person up in
 * RecentlyMetController by the id parsed from the Photon name. It then shows the name, a join
 * button when they are in a room, and the level, mode and a per-frame player count when that room
 * is listed. AddAsFriend sends a friend request and reuses the add-friend window's alert handling.
 */
using UnityEngine;

public class RecentlyMetWidgetEntry : FriendInfoWidget
{
	public UILabel nameLabel;
	public UIButton joinButton;
	public UILabel levelNameLabel;
	public UILabel roomSizeLabel;


	private RecentlyMetController.Friend person;


	public override void SetupWithFriendInfo (FriendInfo info)
	{
		base.SetupWithFriendInfo (info);

		// Name is the ID of the user
		var id = int.Parse (info.Name);

		// Labels are cleared first so a reused row keeps no values from a previous person when
		// this room is not listed.
		nameLabel.text = string.Empty;
		joinButton.gameObject.SetActive (false);
		levelNameLabel.text = string.Empty;
		roomSizeLabel.text = string.Empty;
		person = Singleton<RecentlyMetController>.instance.FindFriend(id);

		OnReceivedUser (person);
	}

	public void OnReceivedUser(RecentlyMetController.Friend friend)
	{
		nameLabel.text = friend.name;
		// The join button follows the in-room flag even when the room itself is not listed.
		joinButton.gameObject.SetActive (info.IsInRoom);

		OnLocalize ();

		// room is null when the person's room is not listed; the size then stays empty.
		if (room != null)
			roomSizeLabel.text = string.Format ("{0:00}/{1:00}", room.playerCount, room.maxPlayers);
	}

	private void OnLocalize ()
	{
		if (room != null)
			levelNameLabel.text = string.Format ("{0} {1}", 
                                             string.Format (Localization.Get ("LOBBY_HOME_RECENTLY_MET_PLAYING_ON"), (room.customProperties ["Level"] as string)), 
                                             Localization.Get (room.customProperties ["Game Mode"] as string));
	}

	private void Update ()
	{
		if (room != null)
			roomSizeLabel.text = string.Format ("{0:00}/{1:00}", room.playerCount, room.maxPlayers);
	}


	public void AddAsFriend ()
	{
		Singleton<UserManager>.instance.user
            .AddFriend.Call (person.id)
            .OnJsonResponse<AddFriendResponse> (LobbyAddFriendWindow.OnAddFriendResponse);
	}
}
