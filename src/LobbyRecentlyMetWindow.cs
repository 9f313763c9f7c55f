/*
 * Lists recently met players who are currently in a room. Opening the window clears the table and
 * asks Photon about the stored IDs, waiting until the lobby is joined when not connected. The
 * reply keeps at most maxRecentlyMet in-room entries, and the table is filled only if at least one
 * is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyRecentlyMetWindow : Window {

	public FriendTableManager table;
	bool hasAskedForFriendList;
	bool waitForConnection;
	public int maxRecentlyMet = 10;

	public override void Open() {
		base.Open();
		table.ClearTables();
		FindRecentlyMet();
	}

	void FindRecentlyMet() {
		if (PhotonNetwork.connectedAndReady) {
			GetRecentlyMet();
		} else {
			waitForConnection = true;
		}
	}
	
	void GetRecentlyMet() {
		string[] friendNameArray = Singleton<RecentlyMetController>.instance.AllFriendIDs();
		PhotonNetwork.FindFriends(friendNameArray);
		hasAskedForFriendList = true;
	}

	void OnJoinedLobby() {
		if (waitForConnection) {
			GetRecentlyMet();
		}
		waitForConnection = false;
	}
	
	void OnUpdatedFriendList() {
		List<FriendInfo> availableFriends = new List<FriendInfo>();
		hasAskedForFriendList = false;
		foreach (var info in PhotonNetwork.Friends) {
			if (info.IsInRoom) {
				availableFriends.Add(info);
				// Stops at the cap, so with the default 10 an eleventh in-room player is dropped.
				if (availableFriends.Count >= maxRecentlyMet) break;
			}
		}
		if (availableFriends.Count > 0) {
			table.SetContent(availableFriends);
		}
	}
}
