/*
 * Keeps the map and game mode in the Photon room's custom properties under "Level" and "Game
 * Mode". The room creator seeds the first deathmatch map. Joiners and every recipient of the
 * CheckNextLevel RPC wait for the room, load LoadingScreen and read the pair back into
 * currentLevel. ChangeLevel writes nextLevel into the room, clears networked objects and then
 * broadcasts the RPC. Each way of leaving records a reason string, and a logged-in user is sent
 * back to the Lobby scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// A map name and game mode pair, serialized to and from JSON with JsonFx.
/// </summary>
public class Level {
	public string levelName;
	public string gameMode;

	public Level() {}

	public Level(string map, string mode) {
		levelName = map;
		gameMode = mode;
	}

	public string Serialize() {
		return JsonFx.Json.JsonWriter.Serialize(this); 
	}

	public static Level Deserialize(string json) {
		return JsonFx.Json.JsonReader.Deserialize<Level>(json); 
	}

	/// <summary>
	/// Compares both fields by value rather than by reference; both operands must be non-null.
	/// </summary>
	public static bool operator ==(Level a, Level b) {
		return a.levelName == b.levelName && a.gameMode == b.gameMode;
	}

	public static bool operator !=(Level a, Level b) {
		return !(a == b);
	}
}

public class LevelManager : BaseBehaviour {
	public bool isDoingMaintenance;
	
	public List<string> levelsDM = new List<string> ();
	public List<string> levelsTDM = new List<string> ();
	
	public static LevelManager instance = null;

    public Level currentLevel = new Level();
    public Level nextLevel = new Level();

    public string disconnectReason = string.Empty;
	
	void Awake() {
        DontDestroyOnLoad(this);
		instance = this;
	}
	
	void OnJoinedRoom() {
		// During maintenance, joining a room triggers no scene change.
		if (isDoingMaintenance) return;
		// A player in the tutorial goes straight to the Tutorial scene; offline sessions otherwise
		// stay where they are.
		if (TutorialFlow.instance.startedTutorial) {
			LevelLoader.instance.LoadLevel("Tutorial", true);
		} else if (!PhotonNetwork.offlineMode) {
			CheckNextLevel();
		}
	}
	
	void OnCreatedRoom() {	
		if (PhotonNetwork.offlineMode) return;
		
		ExitGames.Client.Photon.Hashtable newLevelProperty = new ExitGames.Client.Photon.Hashtable();

        // The first deathmatch map seeds the room, so levelsDM needs at least one entry.
        newLevelProperty["Level"] = levelsDM[0];
        newLevelProperty["Game Mode"] = "Deathmatch";

        currentLevel = new Level( levelsDM[0] , "Deathmatch" );

        PhotonNetwork.room.SetCustomProperties(newLevelProperty);
	}

	void Update() {
		if (PhotonNetwork.isMasterClient) {
			// Cheat shortcut: Right Ctrl plus Up Arrow advances the level, for the master client
			// only and only with cheats enabled.
			if (Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.UpArrow) && EnableCheats.useCheats) {
				NextLevel();
			}
		}
	}
	
	[RPC]
	void CheckNextLevel() {
		StartCoroutine(MoveToGameScene());
	}
	
	IEnumerator MoveToGameScene() {
		// Waits one frame at a time until the room exists, because the properties below are read
		// from it.
		while (PhotonNetwork.room == null) {
			yield return null;
		}
		
		PhotonNetwork.LoadLevel ("LoadingScreen");
        
        string levelName = PhotonNetwork.room.customProperties["Level"] as string;
        string gameMode = PhotonNetwork.room.customProperties["Game Mode"] as string;

        currentLevel = new Level(levelName, gameMode);
    }
	
	public void ChangeLevel() {
		ExitGames.Client.Photon.Hashtable newLevelProperty = PhotonNetwork.room.customProperties;

        newLevelProperty["Level"] = nextLevel.levelName;
        newLevelProperty["Game Mode"] = nextLevel.gameMode;

        PhotonNetwork.room.SetCustomProperties(newLevelProperty);
		
		// This player's buffered RPCs and networked objects are removed, plus all networked
		// objects on the master, before the change is broadcast.
		PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
		PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
		if (PhotonNetwork.isMasterClient) {
			PhotonNetwork.DestroyAll();
		}
		
		print("CHANGE LEVEL, DELETE OLD!");
		
		// PhotonTargets.All includes the sender, so the caller also moves to the new level.
		photonView.RPC("CheckNextLevel", PhotonTargets.All);
	}
	
	public void NextLevel() {
		ChangeLevel();
	}
	
	public void Disconnect() {
		disconnectReason = "PlayerDisconnect";
		PhotonNetwork.LeaveRoom();
	}
	
	public void AutoKick() {
		disconnectReason = "AutoKick";
		PhotonNetwork.LeaveRoom();
	}
	
	public void SpeedHackKick() {
		disconnectReason = "SpeedHackKick";
		PhotonNetwork.LeaveRoom();
	}
	
	public void KillCurrentRoom() {
		// Sent to others only, so the caller stays in the room while everyone else leaves.
		photonView.RPC("OnRoomKill", PhotonTargets.Others);
	}
	
	[RPC]
	void OnRoomKill() {
		disconnectReason = "RoomKill";
		PhotonNetwork.LeaveRoom();
	}
	
	void OnLeftRoom() {
		// Without a logged-in user, no scene is loaded after leaving.
		if (Singleton<UserManager>.instance.user != null) {
			PhotonNetwork.LoadLevel ("Lobby");
		}
	}
}
