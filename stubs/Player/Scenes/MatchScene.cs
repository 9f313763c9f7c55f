// Stands in for the authored map scenes (one layout, registered under each map name of LevelManager's lists): the game
// mode logic, the match managers, the spawn points, the camera, the level with its platforms and the in-game GUI.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class MatchScene
	{
		/// <summary>The maps of LevelManager's deathmatch and team deathmatch lists; LoadingScreen loads them upper-cased.</summary>
		public static readonly string[] Maps = { "Hangar", "Foundry" };

		static int sceneViews;

		/// <summary>A scene PhotonView (owned by the room, so the master client's) on the object.</summary>
		public static PhotonView View(GameObject go, Component observed = null)
		{
			var view = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
			view.viewID = ++sceneViews;
			view.observed = observed;
			return view;
		}

		public static void Build()
		{
			sceneViews = 0;
			// The mode ServerManager picks by the room's "Game Mode" is activated by it.
			var modes = Root("Game Mode Logic");
			modes.tag = "Game Mode Logic";
			View(Child(modes, "Deathmatch", typeof(Deathmatch)));
			View(Child(modes, "TeamDeathmatch", typeof(TeamDeathmatch)));
			foreach (Transform mode in modes.transform) mode.gameObject.SetActive(false);

			var match = Root("Match", typeof(ServerManager), typeof(GraphicalOptions), typeof(PlayerInput), typeof(RecentlyMetController),
				typeof(SpeedhackKick), typeof(PlayersInRoomController));
			View(match, match.GetComponent<ServerManager>());
			var autoKick = match.AddComponent<AutoKickController>();
			autoKick.autoKickPingLimit = 400;
			autoKick.autoKickTimer = 10f;
			autoKick.autoKickWarningMessages = new[] { "Your connection is too slow.", "You will be disconnected if it does not get better." };
			View(Root("VoteMap", typeof(VoteMap)));
			View(Root("Chat", typeof(ChatController)));
			View(Root("Notifications", typeof(InGameNotification)));

			var camera = Root("GameCamera", typeof(Camera), typeof(AudioListener), typeof(GameCamera), typeof(Glow11.Glow11), typeof(Bloom));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 10, -70);
			var deathCamera = Root("DeathCameraPosition");
			deathCamera.tag = "DeathCameraPosition";
			deathCamera.transform.position = new Vector3(0, 20, -120);

			var avatar = Resources.Load(AvatarPrefab.Name) as GameObject ?? AvatarPrefab.Build();
			var spawn = Root("Spawn", typeof(InstantiatePlayer));
			spawn.tag = "Spawn";
			spawn.GetComponent<InstantiatePlayer>().PlayerAvatar = avatar.transform;
			View(spawn);
			for (int i = 0; i < 6; i++) Child(spawn, "Point" + i).transform.position = new Vector3(-50 + 20 * i, 1.5f, 0);
			Root("RemoteClients", typeof(RemoteClients));
			Announce();

			Level();
			Combat();
			MatchGUI.Build();
		}

		// The ground and platforms: environment colliders under "LevelBase", triggers for the jump and boost platforms and
		// the teleport pair, and a tunnel behind the play plane.
		static void Level()
		{
			var level = Root("LevelBase");
			Box(level, "Ground", new Vector3(0, -5, 0), new Vector3(200, 10, 20)).layer = LayerMask.NameToLayer("Environment");
			Box(level, "Wall", new Vector3(-100, 20, 0), new Vector3(4, 40, 20)).layer = LayerMask.NameToLayer("Environment");
			Box(level, "WallRight", new Vector3(100, 20, 0), new Vector3(4, 40, 20)).layer = LayerMask.NameToLayer("Environment");
			var jump = Box(level, "JumpPlatform", new Vector3(-40, 0.5f, 0), new Vector3(4, 1, 4), true).AddComponent<JumpPlatform>();
			jump.jumpSpeed = 60;
			var boost = Box(level, "BoostPlatform", new Vector3(40, 0.5f, 0), new Vector3(4, 1, 4), true).AddComponent<BoostPlatform>();
			boost.transform.rotation = Quaternion.Euler(0, 0, -45);
			boost.acceleration = 200;
			boost.maxJumpSpeed = 60;
			// On a layer of their own, which the bullets' layers don't touch (Combat).
			jump.gameObject.layer = boost.gameObject.layer = LayerMask.NameToLayer("Platform");
			var a = Box(level, "TeleportA", new Vector3(-80, 2, 0), new Vector3(3, 4, 4), true).AddComponent<Teleport>();
			var b = Box(level, "TeleportB", new Vector3(80, 30, 0), new Vector3(3, 4, 4), true).AddComponent<Teleport>();
			foreach (var t in new[] { a, b })
			{
				View(t.gameObject, t);
				t.entryPoint = true;
				t.timeToTeleport = 0.5f;
				t.cooldownTime = 3f;
				t.teleportSpot = new[] { t == a ? b : a };
				var view = t.gameObject.AddComponent<TeleportView>();
				view.entryTeleportActiveParticle = view.exitTeleportActiveParticle = Add<ParticleSystem>(t.gameObject, "Active");
				view.teleportEffect = Add<ParticleSystem>(t.gameObject, "Leave");
				view.arriveEffect = Add<ParticleSystem>(t.gameObject, "Arrive");
			}
			var tunnel = Box(level, "Tunnel", new Vector3(65, 2, -8), new Vector3(20, 10, 2));
			tunnel.layer = LayerMask.NameToLayer("Tunnel");
			tunnel.AddComponent<MeshRenderer>();
		}

		static GameObject Box(GameObject parent, string name, Vector3 position, Vector3 size, bool trigger = false)
		{
			var go = Child(parent, name);
			go.transform.position = position;
			var box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}
	}

	/// <summary>
	/// Stands in for the other clients in the room: what their own game sends to this one when they are in the match. Each
	/// one's avatar appears (its InstantiatePlayer's PhotonNetwork.Instantiate, owned by that player) at a spawn point, with
	/// the user its PlayerInfo sends (SetUser), the team its game mode gave it, and the player properties its
	/// PhotonController sets on connecting. Its game answers this client's hits on its robot (PlayerActions' owner side:
	/// ApplyDamage, SetDead, the respawn) and moves its robot as its RigidbodyMovement does with no input. When this client
	/// leaves a room that they stay in, the new master's PlayersInRoomController lists the players still in it
	/// ("PlayersInside"); while one of them is the master, its game runs the master's side of the round.
	/// </summary>
	public class RemoteClients : MonoBehaviour
	{
		Room room;
		PhotonPlayer[] staying;
		// The room this client last left with them in it, and when its round ends there (game time; NaN: not started).
		static Room leftRoom;
		static float roundEnds;
		bool answered;
		float voteAt;

		void Start()
		{
			PhotonNetwork.remoteClients = OnRpc;
			Remember();
			foreach (var p in staying) Spawn(p);
		}

		void OnDestroy() { if (PhotonNetwork.remoteClients == OnRpc) PhotonNetwork.remoteClients = null; }
		void OnPhotonPlayerConnected(PhotonPlayer p) { Remember(); Spawn(p); }
		void OnPhotonPlayerDisconnected(PhotonPlayer p) => Remember();
		void Remember() { room = PhotonNetwork.room; staying = PhotonNetwork.otherPlayers; }

		void OnLeftRoom()
		{
			if (staying.Length == 0) return;
			room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "PlayersInside", staying.Select(p => p.name).ToArray() } });
			var server = ServerManager.instance;
			leftRoom = room;
			roundEnds = Time.time + (server.CurrentGameState == ServerManager.GameState.playing ? server.gameMode.timer
				: server.CurrentGameState == ServerManager.GameState.finish ? 0 : float.NaN);
		}

		// An RPC that reaches one of them: the master's scene RPCs run on this copy of the match as on theirs; a robot's owner
		// takes the hits (ApplyDamage, as its own code does) and its death.
		void OnRpc(PhotonView view, string method, PhotonPlayer p, object[] args)
		{
			var info = view.GetComponent<PlayerInfo>();
			if (view.isSceneView && p == PhotonNetwork.masterClient) view.RPC(method, PhotonNetwork.player, args);
			else if (info && method == "ApplyDamage") info.GetComponent<PlayerActions>().ApplyDamage((int)args[0], (int)args[1], (Vector3)args[2], (string)args[3]);
			else if (info && method == "SetDead" && !info.isDead)
			{
				info.rigidbody.velocity = Vector3.zero;
				info.StartCoroutine(Died(info, (int)args[1], args.Length > 2 ? (string)args[2] : ""));
			}
		}

		// Their robots' movement with no input, as their RigidbodyMovement does while they live: in the air its extra
		// gravity and fall cap, on the ground its friction once a push's knockback ends.
		void FixedUpdate()
		{
			foreach (var move in FindObjectsOfType<RigidbodyMovement>())
			{
				var info = move.GetComponent<PlayerInfo>();
				var body = move.rigidbody;
				if (move.photonView.isMine || info.isDead) continue;
				RaycastHit hit;
				if (!Physics.Raycast(move.transform.position, -move.transform.up, out hit, 500f, BaseBehaviour.GetLayerMask("Environment") | BaseBehaviour.GetLayerMask("PlayerBlock"))
					|| hit.distance > move.groundDistance + move.transform.Find("PlayerBody").collider.bounds.extents.y)
					body.AddForce(-Vector3.up * move.gravity, ForceMode.Acceleration);
				else if (!info.isKnockback) body.AddForce(Vector3.right * (-body.velocity.x * 0.8f), ForceMode.VelocityChange);
				if (body.velocity.y < -move.maxVerticalSpeed) body.AddForce(-Physics.gravity, ForceMode.Acceleration);
			}
		}

		// SetDead's owner branch, a frame later as its messages follow the death: the kill to all, to the master and to the
		// killer's owner, the end of its streak (its sync); after its respawn time, the robot back at a spawn point.
		IEnumerator Died(PlayerInfo info, int killerId, string weapon)
		{
			yield return null;
			var view = info.photonView;
			var killer = PhotonView.Find(killerId);
			var server = ServerManager.instance;
			if (killer != view && killer.GetComponent<PlayerInfo>())
			{
				server.photonView.RPC("ShowKill", PhotonTargets.All, killerId, view.viewID, weapon);
				server.RegisterKill(killerId, view.viewID);
				killer.RPC("OnKill", killer.owner, (int)killer.gameObject.GetComponentInChildrenSafe<WeaponChooser>(true).CurrentWeaponScript.weaponType);
			}
			else server.photonView.RPC("ShowSuicide", PhotonTargets.All, info.playerName);
			info.currentKillStreak = 0;
			yield return new WaitForSeconds(info.playerRespawnTime + info.GetComponent<PlayerActions>().spawnDelay);
			if (server.CurrentGameState == ServerManager.GameState.finish) yield break;
			view.RPC("MoveToPosition", PhotonTargets.All, Compressor.CompressPosition(SpawnPoint()));
			info.rigidbody.velocity = Vector3.zero;
			info.CurrentHealth = info.MaxHealth;
			var revive = view.transform.Find("RespawnController").gameObject.GetPhotonView();
			PhotonNetwork.RemoveRPCs(revive);
			revive.RPC("Revive", PhotonTargets.AllBuffered);
		}

		// The master's side of the round while one of them is the master (GenericGameMode, the game mode, VoteMap and
		// ServerManager), on this copy of the match: the answer to this client's join (the time left, or the level change),
		// the start once two are in (the room's saved scores cleared, as its ClearPlayersKD does), the end and winner when
		// the timer runs out, the map vote and the next level.
		void Update()
		{
			if (PhotonNetwork.isMasterClient || !PhotonNetwork.inRoom) return;
			var server = ServerManager.instance;
			var mode = server.gameMode;
			var vote = VoteMap.instance;
			if (!answered)
			{
				answered = true;
				float left = room == leftRoom ? roundEnds - Time.time : float.NaN, ping = PhotonNetwork.GetPing() * 2 / 1000f;
				leftRoom = null;
				if (left > 0) mode.photonView.RPC("ServerStarted", PhotonNetwork.player, left - ping);
				else if (left + server.timeToChangeLevel > 0) server.photonView.RPC("ChangingLevel", PhotonNetwork.player, left + server.timeToChangeLevel - ping);
			}
			else if (server.CurrentGameState == ServerManager.GameState.idle && server.Players.Length > 1)
			{
				var scores = new ExitGames.Client.Photon.Hashtable();
				foreach (string key in room.customProperties.Keys) if (key.StartsWith("[Score]")) scores[key] = 0;
				room.SetCustomProperties(scores);
				mode.photonView.RPC("ServerStarted", PhotonTargets.AllBuffered, mode.timer);
			}
			else if (server.CurrentGameState == ServerManager.GameState.playing && mode.timer <= 0)
			{
				mode.photonView.RPC("EndGame", PhotonTargets.All);
				mode.SendMessage("GetResultOfGame");
			}
			else if (server.CurrentGameState != ServerManager.GameState.finish) voteAt = Time.time + vote.voteDelayTime;
			else if (vote.choosenMaps == null && Time.time >= voteAt)
				vote.photonView.RPC("BeginVoteSync", PhotonTargets.AllBuffered, ((List<Level>)typeof(VoteMap).GetMethod("GetRandomMaps", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vote, null)).Select(l => l.Serialize()).ToArray());
			else if (vote.choosenMaps != null && !vote.votingEnded && vote.votingCounter <= 0) vote.SendMessage("EndVote");
			else if (vote.votingEnded && server.timeToChangeLevel < 0f) LevelManager.instance.NextLevel();
		}

		static Vector3 SpawnPoint()
		{
			var points = GameObject.FindWithTag("Spawn").GetComponentsInChildren<Transform>().Skip(1).ToArray();
			return points[Random.Range(0, points.Length)].position;
		}

		void Spawn(PhotonPlayer p)
		{
			if (ServerManager.instance.CurrentGameState == ServerManager.GameState.finish) return;
			if (p.customProperties["color"] == null)
				p.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "nickname", p.customProperties["nickname"] ?? p.name }, { "color", 0 } });
			var avatar = PhotonNetwork.InstantiateFor(p, AvatarPrefab.Name, SpawnPoint(), Quaternion.identity);
			int id;
			var user = new UserModel { id = int.TryParse(p.name, out id) ? id : 0, name = (string)p.customProperties["nickname"] };
			avatar.GetPhotonView().RPC("SetUser", PhotonTargets.AllBuffered, JsonFx.Json.JsonWriter.Serialize(user));
			avatar.GetComponent<PlayerInfo>().playerName = user.name;
			avatar.GetComponent<TeamController>().Team = ServerManager.instance.gameMode.RequestTeam();
		}
	}
}
