/*
 * Friend-list row that combines Photon presence data with the friend record from UserManager,
 * matched by reading the Photon name as an integer id. When the friend is in a listed room, it
 * shows the join button, the level and mode, and a player count that refreshes every frame.
 * Otherwise it shows online or offline status and the friend's level.
 */
using UnityEngine;
using System.Linq;


public class FriendsWidgetEntry : FriendInfoWidget {

	public UILabel nameLabel;
	public UILabel statusLabel;
	public UIButton joinButton;
	public UILabel levelNameLabel;
	public UILabel roomSizeLabel;

	public TweenHeight tweenHeight;

	public FriendInformation databaseInfo;

	private UIScrollView scroll;

	private void Start ()
	{
		scroll = gameObject.GetComponentInParent<UIScrollView> ();
	}

	public void UpdateScrollView ()
	{
		// scroll is only set in Start, so this relies on Start having run.
		scroll.Press (false);
	}

	public override void SetupWithFriendInfo (FriendInfo info)
	{
		base.SetupWithFriendInfo (info);

		// Name is the ID of the user
		var id = int.Parse (info.Name);

		// int.Parse throws on a non-numeric name, and First throws if no entry in
		// UserManager.friends has this id.
		var f = Singleton<UserManager>.instance.friends.First (p => p.id == id);

		Setup (f, info);
	}

	private void Setup (FriendInformation databaseInfo, FriendInfo photonInfo)
	{
		this.databaseInfo = databaseInfo;
		this.info = photonInfo;

		nameLabel.text = databaseInfo.name;

		// Exactly one of the join button and the status label is shown, chosen by whether the
		// friend is in a room.
		joinButton.gameObject.SetActive (photonInfo.IsInRoom);
		statusLabel.gameObject.SetActive (!photonInfo.IsInRoom);

		OnLocalize ();

		// room comes from the base class lookup and is only read when the friend is in a listed room.
		roomSizeLabel.text = photonInfo.IsInRoom && room != null ? string.Format ("{0:00}/{1:00}", room.playerCount, room.maxPlayers) : string.Empty;
	}

	private void OnLocalize ()
	{
		if (info.IsInRoom && room != null) {
			// The room's Level property fills the localized "playing on" template, and the Game
			// Mode property is itself used as a localization key and appended after a space.
			levelNameLabel.text = string.Format ("{0} {1}", 
                                                 string.Format (Localization.Get ("LOBBY_HOME_RECENTLY_MET_PLAYING_ON"), (room.customProperties ["Level"] as string)), 
                                                 Localization.Get (room.customProperties ["Game Mode"] as string));

			statusLabel.text = string.Empty;
		} else {
			// The online flag picks the key LOBBY_HOME_FRIENDS_ONLINE or
			// LOBBY_HOME_FRIENDS_OFFLINE.
			statusLabel.text = Localization.Get ("LOBBY_HOME_FRIENDS_" + (info.IsOnline ? "ONLINE" : "OFFLINE"));
			levelNameLabel.text = string.Format (Localization.Get ("LOBBY_HOME_FRIENDS_LEVEL"), databaseInfo.level);
		}
	}

	private void Update ()
	{
		if (info.IsInRoom && room != null) {
			// {0:00} pads to two digits, so 3 players in a room of 8 shows as 03/08.
			roomSizeLabel.text = string.Format ("{0:00}/{1:00}", room.playerCount, room.maxPlayers);
		}
	}

	public void Message ()
	{
		LobbyAlertWindow.instance.OpenFeatureNotImplementedAlert ();
	}

	public void RemoveFriend ()
	{
		LobbyRemoveFriendWindow.instance.OpenAndSetup (databaseInfo);
	}


	/// <summary>
	/// DontRequireReceiver makes tweens without the method ignore the message instead of logging an
	/// error.
	/// </summary>
	[Button]
	public void SetOpen ()
	{
		foreach (var t in tweens) {
			t.SendMessage ("SetCurrentValueToEnd", SendMessageOptions.DontRequireReceiver);
		}
	}

	[Button]
	public void SetClosed ()
	{
		foreach (var t in tweens) {
			t.SendMessage ("SetCurrentValueToStart", SendMessageOptions.DontRequireReceiver);
		}
	}
}
