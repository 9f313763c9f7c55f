/*
 * Shows the user's friends with their status from Photon. Once UserManager delivers the friend
 * list, and Photon is connected or the lobby has been joined, the window polls Photon every
 * updateInterval seconds. The reply arrives in OnUpdatedFriendList, which sorts it and fills the
 * table. listRequest means only replies to this window's own requests, received while it is
 * active, update the table.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

[Serializable] public class FriendInformation
{
	public int id;
	public string name;
	public int level;
	public int last_online;
}

public class LobbyFriendsWindow : Window {

	public FriendTableManager table;
	public float updateInterval = 15;
	bool waitForConnection;
	bool listRequest;

	
	void Start() {
		Singleton<UserManager>.instance.onFriendListUpdate += OnReceivedFriendList;
		Singleton<UserManager>.instance.GetFriends();
	}
	
	public override void Open() {
		base.Open();
		if (Singleton<UserManager>.instance.friends != null) {
			// Cancelling first keeps a single repeating poll; the first poll runs immediately.
			CancelInvoke("UpdateFriendsStatus");
			InvokeRepeating("UpdateFriendsStatus", 0, updateInterval);
		}	
	}

	void OnReceivedFriendList() {
		if (PhotonNetwork.connectedAndReady) {
			CancelInvoke("UpdateFriendsStatus");
			InvokeRepeating("UpdateFriendsStatus", 0, updateInterval);
		} else {
			// Not connected yet, so polling starts from OnJoinedLobby instead.
			waitForConnection = true;
		}
	}

	void OnJoinedLobby() {
		if (waitForConnection) {
			CancelInvoke("UpdateFriendsStatus");
			InvokeRepeating("UpdateFriendsStatus", 0, updateInterval);
		}
		waitForConnection = false;
	}
	
	/// <summary>
	/// Find the friends status in Photon.
	/// </summary>
	private void UpdateFriendsStatus()
	{	
		if (gameObject.activeSelf && Singleton<UserManager>.instance.friends != null) {
			// Photon is asked about each friend by their numeric id written as text.
			PhotonNetwork.FindFriends(Singleton<UserManager>.instance.friends.Select(f => f.id.ToString()).ToArray());
			listRequest = true;
		}
	}

	/// <summary>
	/// A positive result sorts f1 later. Friends in a room come last, then online friends, then
	/// offline ones, each group ordered by name. Example: an in-room friend against one who is only
	/// online returns 1, so the in-room friend goes after.
	/// </summary>
	int SortFriendInfo(FriendInfo f1, FriendInfo f2) {
		if (f1.IsInRoom && f2.IsInRoom) {
			return f1.Name.CompareTo(f2.Name);
		} else if (f1.IsInRoom && !f2.IsInRoom) {
			return 1;
		} else if (f2.IsInRoom && !f1.IsInRoom) {
			return -1;
		}

		/// If they are online
		if (f1.IsOnline && f2.IsOnline) {
			return f1.Name.CompareTo(f2.Name);
		} else if (f1.IsOnline && !f2.IsOnline) {
			return 1;
		} else if (f2.IsOnline && !f1.IsOnline) {
			return -1;
		}
		return f1.Name.CompareTo(f2.Name);
	}
	
	void OnUpdatedFriendList() {
		if (gameObject.activeSelf && listRequest) {
			listRequest = false;
			List<FriendInfo> sortedFriends = new List<FriendInfo>(PhotonNetwork.Friends);
			sortedFriends.Sort(SortFriendInfo);
			table.SetContent(sortedFriends);
		}
	}

	public void AddFriend() {
		LobbyAddFriendWindow.instance.OpenAtManagerLevel();
	}
}
