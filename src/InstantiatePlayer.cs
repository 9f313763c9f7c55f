using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Spawn points are the children of this object; the master client picks one and the requester
/// waits for the answer or falls back after a timeout.
/// </summary>
public class InstantiatePlayer : BaseBehaviour {
	
	// Description:
	//		PlayerAvatar:		Variable for my projects To The Player Prefab that I want to create
	// 						Drag and drop the Prefab into this slot or select it from the inspector.
	//		hasSpawnPoint:		Indicates if the client received a spawn point from the server
	//		choosenSpawnPoint:	Stores where the player has chosen to spawn


	public Transform PlayerAvatar;
	public bool hasSpawnPoint;
	public Vector3 choosenSpawnPoint;
	[HideInInspector]
	public GameObject player;
	public bool deactivateAfterSpawn;
	public float spawnPointDelay = 3f;

	/// <summary>
	/// A used spawn point is hidden for spawnPointDelay seconds; GetChildrenTransforms still
	/// returns inactive children, so it can still be chosen.
	/// </summary>
	protected IEnumerator DisableSpawnpoint(GameObject go) {
		go.SetActive(false);
		yield return new WaitForSeconds(spawnPointDelay);
		go.SetActive(true);
	}

	
	[RPC]
	protected void ServerChooseSpawnPoint(PhotonPlayer requestingPlayer) {
		Transform[] spawns = GetChildrenTransforms();
		int size = spawns.Length;
		int i = Random.Range(0,size);
		// With fewer spawn points than players nothing is sent, and the requester falls back to
		// its own random pick after the timeout.
		if (size < PhotonNetwork.room.playerCount) {
			Debug.LogError("Tem mais Players do que Spawn Points! Porra Pelbeno!");
			return;
		}

		// Positions travel as compressed ints, so the spawn the client receives may differ
		// slightly from the exact transform position.
		photonView.RPC("ClientGetSpawnPoint", requestingPlayer, Compressor.CompressPosition(spawns[i].position));
		StartCoroutine(DisableSpawnpoint(spawns[i].gameObject));
	}
	
	// Description:
	//		My custom networking spawn logic
	//		Client request a position to the server, the server then randomly allocate a standard position and send the informatino back to the client
	//		The actual position is not calculated (parent position + standard position) until the "WaitForServerResponse" coroutine has finished
	//		The reason for that is that the client's script can potrential suffer the Awake() call before the Position is received
	[RPC]
	protected void ServerChooseSpawnPointAwayFromPosition(PhotonPlayer requestingPlayer, int compressedPosition, float minDistance) {
		
		Vector3 requestingPosition = Compressor.DecompressPosition(compressedPosition);
		
		Transform[] spawns = GetChildrenTransforms();
		
		System.Collections.Generic.List<Transform> validSpawns = new System.Collections.Generic.List<Transform>();
		for (int i = 0; i < spawns.Length; i++) {
			if (Vector3.Distance(requestingPosition, spawns[i].position) >= minDistance) {
				validSpawns.Add(spawns[i]);
			}
		}
		
		// When every spawn is too close, any spawn is used instead of failing.
		if (validSpawns.Count == 0) {
			ServerChooseSpawnPoint(requestingPlayer);
			return;
		}
		
		int size = validSpawns.Count;
		int i2 = Random.Range(0,size);
		
		gameObject.GetPhotonView().RPC("ClientGetSpawnPoint", requestingPlayer, Compressor.CompressPosition(validSpawns[i2].position));
		StartCoroutine(DisableSpawnpoint(validSpawns[i2].gameObject));
	}

	[RPC]
	protected void ClientGetSpawnPoint(int spawnPoint) {
		hasSpawnPoint = true;
		choosenSpawnPoint = Compressor.DecompressPosition(spawnPoint);
	}
	
	/// <summary>
	/// hasSpawnPoint is cleared first so SpawnPlayer waits for this request rather than an older
	/// answer.
	/// </summary>
	public void RequestSpawnPoint() {
		hasSpawnPoint = false;
		gameObject.GetPhotonView().RPC("ServerChooseSpawnPoint", PhotonTargets.MasterClient, PhotonNetwork.player);
		StartCoroutine(WaitForServerResponse());
	}
	
	public void RequestSpawnPointAwayFromPosition(Vector3 position, float minDistance) {
		hasSpawnPoint = false;
		gameObject.GetPhotonView().RPC("ServerChooseSpawnPointAwayFromPosition", PhotonTargets.MasterClient, PhotonNetwork.player, Compressor.CompressPosition(position), minDistance);
		StartCoroutine(WaitForServerResponse());
	}

	public IEnumerator WaitForServerResponse() {
		// After 1.5 s without an answer the client picks a random child locally; a late server
		// answer can still overwrite choosenSpawnPoint.
		yield return new WaitForSeconds(1.5f);

		if (!hasSpawnPoint) {
			// Tivemos timeout... Usa qualquer um que der "bom"
			hasSpawnPoint = true;
			Transform[] spawns = GetChildrenTransforms();
			int size = spawns.Length;
			int i = Random.Range(0,size);
			choosenSpawnPoint = spawns[i].position;
		}
	}

	/// <summary>
	/// Every descendant transform except this object's own counts as a spawn point.
	/// </summary>
	protected Transform[] GetChildrenTransforms() {
		// HACK AHEAD
		// This asumes that no transform inside a script is needed.
		// This seems to be the tendency for my projects
		return GetComponentsInChildren<Transform>().Except(new[] { transform }).ToArray();
	}

	protected void Awake () {
	}

	// Use this for initialization
	void Start () {
		// Resume processing of network messages now that the level is loaded
		PhotonNetwork.isMessageQueueRunning = true;
		// Clients not in a room go back to the previous scene index.
		if( PhotonNetwork.isMasterClient || PhotonNetwork.isNonMasterClientInRoom) {
			OnNetworkLoadedLevel();
		} else {
			Screen.lockCursor = false;
			Application.LoadLevel( Application.loadedLevel -1 );
		}
	}
	
	
	protected IEnumerator SpawnPlayer() {
		RequestSpawnPoint();
		
		while (!hasSpawnPoint) {
			yield return null;
		}

		// Spawns the prefab found by PlayerAvatar's name, which must be loadable by Photon.
		player = PhotonNetwork.Instantiate(PlayerAvatar.name, choosenSpawnPoint, Quaternion.identity, 0);

		if (deactivateAfterSpawn) {
			Deactivate();
		}
		
		// Setting team
		if (Singleton<ServerManager>.instance.gameMode != null) {
			player.GetComponentSafe<TeamController>().Team = Singleton<ServerManager>.instance.gameMode.RequestTeam();
		}
	}

	protected virtual void Deactivate() {
		player.SetActive(false);
	}
	
	
	// In realtime multiplayer games, spawning plays a big factor in player satisfaction
	// As the such the following method will show you a spawning method using PhotonNetwork.instantiate and a preset of random spawn points
	// Is recomended you to test out different spawning techniques so that your game has a "balanced experience" summing up all the skills of your gamers
	protected virtual void OnNetworkLoadedLevel()
	{
		if (Singleton<ServerManager>.instance == null) {
			return;
		}
		
		// No player is spawned once the match has finished.
		if( Singleton<ServerManager>.instance.CurrentGameState != ServerManager.GameState.finish ) {
			StartCoroutine("SpawnPlayer");
		}
	}
	
	
	// Clean up the spawned game objects
	protected void OnPhotonPlayerDisconnected (PhotonPlayer player) {
		// Only the master client removes a leaving player's buffered RPCs and objects, so they are
		// cleaned up once.
		if (PhotonNetwork.isMasterClient) {
			PhotonNetwork.RemoveRPCs( player );
			PhotonNetwork.DestroyPlayerObjects( player );
		}
	}
}
