// Stands in for the authored player avatar prefab that InstantiatePlayer hands to PhotonNetwork.Instantiate: the robot
// with its state, actions, movement, team, sync and weapons, under the child names the game's code looks up.
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class AvatarPrefab
	{
		public const string Name = "PlayerAvatar";

		/// <summary>Builds the avatar and registers it as the prefab "PlayerAvatar"; call it inside a scene build.
		/// More parts go on the returned object (root scripts) or on its children: "PlayerBody/Weapons" (WeaponChooser,
		/// add weapons with Weapon()), "PlayerBody/Robot" (mesh, animator), "Pivots/...", "BulletTrigger".</summary>
		public static GameObject Build()
		{
			var avatar = Root(Name, typeof(Rigidbody), typeof(PhotonView));
			avatar.tag = "NetworkedPlayer";
			var body = Child(avatar, "PlayerBody", typeof(CapsuleCollider));
			body.tag = "Player";
			var robot = Child(avatar, "PlayerBody/Robot", typeof(MeshRenderer), typeof(Animator));
			var weapons = Child(avatar, "PlayerBody/Weapons", typeof(PhotonView));

			// Owner-only scripts start disabled: PlayerSpawn enables them on the owner's copy.
			var info = avatar.AddComponent<PlayerInfo>();
			info.namePivotSelf = Child(avatar, "Pivots/NameSelf").transform;
			info.namePivotOthers = Child(avatar, "Pivots/NameOthers").transform;
			info.lowerPivot = Child(avatar, "Pivots/Lower").transform;
			info.typingFeedbackPivot = Child(avatar, "Pivots/Typing").transform;
			info.healthRecoverFx = Add<ParticleSystem>(avatar, "Fx/HealthRecover");
			Child(avatar, "Pivots/CameraLocator").transform.localPosition = new Vector3(0, 0, -70);
			Child(avatar, "Pivots/ShowoffCameraLocator").transform.localPosition = new Vector3(0, 2, -20);
			Add<AudioListener>(avatar, "Listener").enabled = false;
			foreach (var t in new[] { typeof(RigidbodyMovement), typeof(Jump), typeof(Jetpack), typeof(Aim) })
				((Behaviour)avatar.AddComponent(t)).enabled = false;
			avatar.AddComponent<HeadRotationController>().head = Child(avatar, "PlayerBody/Robot/Head");
			avatar.AddComponent<SpeedBoost>();

			var actions = avatar.AddComponent<PlayerActions>();
			actions.playerBody = body;
			actions.deathShakeProperties = new CameraShakeProperties(1f, 2f);
			actions.cameraSpawnFx = Add<ParticleSystem>(avatar, "Fx/CameraSpawn");
			avatar.AddComponent<PlayerSpawn>();
			avatar.AddComponent<SaveAndRetrieveScore>();
			// The root's views each observe one synced script (the first one carries the RPCs).
			var movement = avatar.AddComponent<NetworkMovementPrediction>();
			movement.playerCollider = body.GetComponent<CapsuleCollider>();
			avatar.GetComponent<PhotonView>().observed = movement;
			avatar.AddComponent<PhotonView>().observed = avatar.AddComponent<PlayerSync>();
			var team = avatar.AddComponent<TeamController>();
			avatar.AddComponent<PhotonView>().observed = team;
			avatar.AddComponent<DeathController>();
			var customization = avatar.AddComponent<CustomizationController>();
			customization.RobotMesh = robot;
			customization.robotShRoot = robot.transform;
			customization.hatSlot = Child(avatar, "PlayerBody/Robot/Head/HatSlot").transform;
			customization.headSlot = customization.skinnedSlot = robot.transform;
			customization.jetpackSlot = Child(avatar, "PlayerBody/Robot/JetpackSlot").transform;
			avatar.AddComponent<CustomizationColor>().playerMesh = robot;
			avatar.AddComponent<Rival>().rivalFx = Add<ParticleSystem>(avatar, "Fx/Rival");
			avatar.AddComponent<ShutDown>();
			avatar.AddComponent<JitteredMovementKick>();
			avatar.AddComponent<Tunnel>();

			robot.AddComponent<IK>();
			Mortal(avatar, body, weapons, robot);
			var chooser = weapons.AddComponent<WeaponChooser>();
			chooser.ikController = robot.GetComponent<IK>();
			chooser.weapons = new[] { Weapon<BulletWeapon>(weapons, "#BasicWeapon", GenericWeapon.WeaponType.basic).gameObject };
			chooser.weapons[0].GetComponent<GenericWeapon>().isAlwaysAvailable = true;

			// The default robot material and jetpack that CustomizationController puts on.
			if (!Resources.Load("Materials/Robot_01_Default")) Resources.Register("Materials/Robot_01_Default", new Material((Shader)null) { name = "Robot_01_Default" });
			if (!Resources.Load("Jetpack/jetpackDefault")) Resources.Register("Jetpack/jetpackDefault", new GameObject("jetpackDefault"));
			Announce(avatar);
			Combat(avatar);
			Resources.Register(Name, avatar);
			return avatar;
		}

		/// <summary>A weapon under "PlayerBody/Weapons" (disabled and inactive until chosen), with its PhotonView, fire effect,
		/// "Weapon" child and joints; add it to the WeaponChooser's weapons.</summary>
		public static T Weapon<T>(GameObject weapons, string name, GenericWeapon.WeaponType type) where T : GenericWeapon
		{
			var go = Child(weapons, name, typeof(PhotonView), typeof(ParticleSystem));
			var weapon = go.AddComponent<T>();
			weapon.enabled = false;
			weapon.weaponType = type;
			weapon.weaponName = name.TrimStart('#');
			weapon.FireFx = go.GetComponent<ParticleSystem>();
			weapon.baseJoint = Child(go, "Weapon/Base");
			weapon.barrelJoint = Child(go, "Weapon/Base/Barrel");
			weapon.projectileSpot = Child(go, "Weapon/Base/Barrel/Spot");
			weapon.projectileSpot.transform.localPosition = new Vector3(1.5f, 0, 0);
			weapon.shakeProperties = new CameraShakeProperties(0.1f, 1f);
			weapon.fireRate = 5;
			go.SetActive(false);
			return weapon;
		}
	}
}
