/*
 * Keeps a most-recent-first list of met users as JSON in PlayerPrefs. Every read of recentlyMet
 * deserializes a fresh list, and an empty store gives an empty list. Because of that, changes only
 * persist when the list is assigned back.
 */
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

public class RecentlyMetController : Singleton<RecentlyMetController> {
	public class Friend {
		public int id;
		public string name;
		
		public Friend () {}
		
		public Friend (int id, string name) {
			this.id = id;
			this.name = name;
		}
	}
	
	List<Friend> recentlyMet {
		get {
			// The "[]" default makes a missing key deserialize to an empty array.
			return JsonReader.Deserialize<Friend[]>(UnityEngine.PlayerPrefs.GetString("RecentlyMetFriends", "[]")).ToList();
		}
		
		set {
			UnityEngine.PlayerPrefs.SetString("RecentlyMetFriends", JsonWriter.Serialize(value.ToArray()));
		}
	}
	
	public string[] AllFriendIDs () {
		return recentlyMet.Select(p => p.id.ToString()).ToArray();
	}
	
	public Friend FindFriend (int id) {
		// Returns null when no stored friend has that id.
		return recentlyMet.FirstOrDefault(f => f.id == id);
	}
	
	public void Add (UserModel u) {
		List<Friend> friends = recentlyMet;
		// Removing by id first keeps each user once; adding an existing user moves them to the
		// front, so [3, 5] plus 5 gives [5, 3].
		friends.RemoveAll(p => p.id == u.id);
		friends.Insert(0, new Friend(u.id, u.name));
		recentlyMet = friends;
	}
}
