// Stands in for the authored avatar prefab's combat parts: a weapon of each type with its bullets, the power-up items, the
// radar, fear and sound receivers, and the views and sizes of the body and of the bullet trigger around it.
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class AvatarPrefab
	{
		/// <summary>WeaponChooser.weapons, one a weapon type in the types' order (the number keys and the HUD's hotkeys follow it).</summary>
		public static readonly string[] Weapons = { "#BasicWeapon", "#PlasmaGun", "#Shotgun", "#GrenadeLauncher", "#Raygun", "#Bazooka", "#Sniper" };

		static void Combat(GameObject avatar)
		{
			var robot = avatar.transform.Find("PlayerBody/Robot").gameObject;
			avatar.AddComponent<AudioScript>();
			avatar.AddComponent<Radar>();
			avatar.AddComponent<PlayerTracking>().playerRenderer = robot.GetComponent<MeshRenderer>();
			avatar.AddComponent<FearController>().disarmFx = Add<ParticleSystem>(avatar, "Fx/Disarm");
			// Bullets ask the body and the trigger whose they are.
			avatar.transform.Find("PlayerBody").gameObject.AddComponent<PhotonView>();
			Arms(avatar.transform.Find("PlayerBody/Weapons").GetComponent<WeaponChooser>());
			Items(avatar, robot);
		}

		/// <summary>What a robot's hits, death and respawn read, on an avatar with its TeamController, DeathController and Jetpack:
		/// the tagged bullet trigger (a little larger than the body), the parts a death hides, the respawn view, the mesh's
		/// animation parameters (restarted on revive), and the jetpack's rates (a full tank gives 2 s of thrust and refills in 4 s).</summary>
		public static void Mortal(GameObject avatar, GameObject body, GameObject weapons, GameObject robot)
		{
			var trigger = avatar.GetComponent<TeamController>().bulletTrigger = Child(avatar, "BulletTrigger", typeof(PhotonView));
			trigger.tag = "BulletTrigger";
			var capsule = trigger.AddComponent<CapsuleCollider>();
			capsule.isTrigger = true;
			capsule.radius = 1;
			capsule.height = 3;
			var death = avatar.GetComponent<DeathController>();
			death.playerBody = body;
			death.weapons = weapons;
			Add<RespawnController>(avatar, "RespawnController").gameObject.AddComponent<PhotonView>();
			robot.AddComponent<PhotonView>().observed = robot.AddComponent<AnimationParameters>();
			var jetpack = avatar.GetComponent<Jetpack>();
			jetpack.fuelUsageRate = 50;
			jetpack.fuelRecoveryRate = 25;
		}

		static void Arms(WeaponChooser chooser)
		{
			var go = chooser.gameObject;
			var basic = Arm(chooser.weapons[0].GetComponent<BulletWeapon>(), 10, 10, Bullet<GenericBullet>("BasicBullet"), 60);
			basic.enabled = false; // PlayerSpawn enables it on the owner's copy
			basic.isInfinity = true;
			basic.bulletsPerShoot = 1;
			var plasma = Arm(Weapon<BulletWeapon>(go, "#PlasmaGun", GenericWeapon.WeaponType.assault), 8, 40, Bullet<GenericBullet>("PlasmaBullet"), 80);
			plasma.heatable = true;
			plasma.bulletsPerShoot = 1;
			plasma.fireRate = 8;
			var heat = plasma.gameObject.AddComponent<WeaponHeat>();
			heat.weaponMesh = Child(plasma.gameObject, "Weapon/Mesh", typeof(MeshRenderer));
			heat.weaponMesh.renderer.materials = heat.maxHeatWeaponMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
			heat.bulletColors = new[] { Color.white, Color.yellow, Color.red };
			heat.maxGlow = Color.red;
			heat.muzzle = plasma.FireFx;
			var shotgun = Arm(Weapon<BulletWeapon>(go, "#Shotgun", GenericWeapon.WeaponType.shotgun), 12, 6, Bullet<GenericBullet>("Pellet"), 60);
			shotgun.bulletsPerShoot = 5;
			shotgun.fireRate = 1.5f;
			var grenade = Bullet<ExplosiveBullet>("Grenade");
			grenade.timeToExplode = 2;
			grenade.isBounceable = true;
			grenade.rigidbody.useGravity = true; // thrown in an arc; the other bullets fly straight
			var launcher = Arm(Weapon<BulletWeapon>(go, "#GrenadeLauncher", GenericWeapon.WeaponType.launcher), 60, 6, Explosive(grenade), 30);
			var raygun = Arm(Weapon<ContinuousWeapon>(go, "#Raygun", GenericWeapon.WeaponType.continuous), 5, 20, null);
			raygun.fireRate = 10;
			var beam = Child(raygun.gameObject, "Beam", typeof(LineRenderer));
			beam.transform.localRotation = Quaternion.Euler(0, 90, 0); // its forward along the barrel
			raygun.weaponBullet = beam.AddComponent<ContinuousBullet>();
			raygun.weaponBullet.weapon = raygun;
			raygun.weaponBullet.hitFx = Add<ParticleSystem>(beam, "Hit");
			var bazooka = Arm(Weapon<BulletWeapon>(go, "#Bazooka", GenericWeapon.WeaponType.rocket), 80, 4, Explosive(Bullet<ExplosiveBullet>("Rocket")), 40);
			launcher.fireRate = bazooka.fireRate = 1;
			launcher.bulletsPerShoot = bazooka.bulletsPerShoot = 1;
			var sniper = Arm(Weapon<RaycastWeapon>(go, "#Sniper", GenericWeapon.WeaponType.sniper), 70, 5, Bullet<LaserBullet>("SniperLaser", false));
			sniper.fireRate = 1;
			sniper.ChargeFX = Add<ParticleSystem>(sniper.gameObject, "Charge");
			sniper.ChargeCompleteFX = Add<ParticleSystem>(sniper.gameObject, "ChargeComplete");
			var weapons = new GameObject[Weapons.Length];
			// Active in the prefab, so that each weapon's Awake (which encrypts its ammo) runs as the avatar appears; the
			// chooser's Start puts away all but the chosen one.
			foreach (var w in go.GetComponentsInChildren<GenericWeapon>(true)) (weapons[(int)w.weaponType] = w.gameObject).SetActive(true);
			chooser.weapons = weapons;
		}

		// Damage and ammo as the inspector sets them (GenericWeapon's Awake encrypts them); the weapon's icon is named after it.
		public static T Arm<T>(T weapon, int damage, int ammo, GenericBullet bullet, float shootForce = 0) where T : GenericWeapon
		{
			weapon.Set("damage", damage).Set("ammo", ammo).Set("currentAmmo", weapon.isAlwaysAvailable ? ammo : 0);
			weapon.weaponSpriteName = weapon.weaponName;
			weapon.bulletModel = bullet ? bullet.gameObject : null;
			weapon.enabled = true;
			if (weapon is BulletWeapon b) b.shootForce = shootForce;
			return weapon;
		}

		static T Bullet<T>(string name, bool collider = true) where T : GenericBullet
		{
			var go = Root(name, typeof(PhotonView), typeof(Rigidbody), typeof(LineRenderer));
			go.GetComponent<Rigidbody>().useGravity = false;
			if (collider) go.AddComponent<SphereCollider>().radius = 0.25f;
			var bullet = go.AddComponent<T>();
			bullet.rangeDistance = 100;
			bullet.destroyFx = Add<ParticleSystem>(go, "DestroyFx");
			EngineHost.Prefab(go);
			return bullet;
		}

		static ExplosiveBullet Explosive(ExplosiveBullet bullet)
		{
			bullet.innerExplosionRadius = 4;
			bullet.middleExplosionRadius = 8;
			bullet.outerExplosionRadius = 12;
			bullet.shakeProperties = new CameraShakeProperties(1f, 2f);
			return bullet;
		}

		// The power-ups, each with its effects, on one "Items" child with its view (their RPCs go there).
		static void Items(GameObject avatar, GameObject robot)
		{
			var go = Child(avatar, "Items", typeof(PhotonView));
			var items = go.AddComponent<ITM_Items>();
			ParticleSystem Fx(string name) => Add<ParticleSystem>(go, "Fx/" + name);
			items.powerUpParticle = Fx("PowerUp");
			var doubleDamage = Item<ITM_DoubleDamage>(go, "Double Damage", 10);
			(doubleDamage.doubleDamageFx = Fx("DoubleDamage").gameObject).SetActive(false);
			var electrify = Item<ITM_Electrify>(go, "Electrify");
			electrify.electrifyFx = Fx("Electrify");
			electrify.electrifyMat = new Material((Shader)null);
			var fakeGun = Item<ITM_FakeGun>(go, "Fake Gun");
			fakeGun.FakeWeaponDropPickup = FakeWeaponDrop();
			Item<ITM_ForceField>(go, "Force Field", 8).forceFieldFx = Fx("ForceField");
			var ice = Item<ITM_IcePrison>(go, "Ice Prison", 5);
			ice.freezeObject = Child(go, "Fx/Ice");
			ice.breakFx = Fx("IceBreak");
			ice.animator = robot.GetComponent<Animator>();
			var invisibility = Item<ITM_Invisibility>(go, "Invisibility", 10);
			invisibility.invMaterial = new Material((Shader)null) { name = "Invisible" };
			invisibility.invMaterialOutlined = new Material((Shader)null) { name = "InvisibleOutlined" };
			var overclock = Item<ITM_Overclock>(go, "Overclock", 10);
			overclock.overclockFx = Fx("Overclock");
			overclock.overclockFxStopped = Fx("OverclockStopped");
			var secondChance = Item<ITM_SecondChance>(go, "Second Chance");
			secondChance.spiralEffect = Fx("Spiral");
			secondChance.boomEffect = Fx("Boom");
			secondChance.minTeleportDistance = 40;
			var stealer = Item<ITM_Stealer>(go, "Stealer");
			stealer.stealerFxOwner = Fx("StealerOwner");
			stealer.stealerFxStolen = Fx("StealerStolen");
			stealer.stealerFxHealth = Fx("StealerHealth");
			Item<ITM_Terrify>(go, "Terrify").disarmShockwave = Fx("Shockwave");
			Item<ITM_UberWeapon>(go, "Uber Weapon", 10).uberWeaponFx = Fx("Uber").gameObject;
			items.availableItems = go.GetComponents<ITM_BaseItem>();
			items.enabledItems = System.Array.ConvertAll(items.availableItems, i => true);
		}

		static T Item<T>(GameObject go, string name, float seconds = 0) where T : ITM_BaseItem
		{
			var item = go.AddComponent<T>();
			item.itemName = name;
			item.itemSpriteName = name.Replace(" ", "") + "_Icon";
			if (item is ITM_PassiveItem passive) passive.itemTimer = seconds;
			if (item is ITM_ActiveItem active) active.numberOfCharges = 1;
			return item;
		}

		// The fake gun's trap: a weapon model of each kind (one is shown), a trigger and the explosion it leaves.
		static GameObject FakeWeaponDrop()
		{
			var go = Root("FakeWeaponDropPickup", typeof(PhotonView), typeof(BoxCollider));
			go.GetComponent<BoxCollider>().isTrigger = true;
			go.GetComponent<BoxCollider>().size = new Vector3(3, 3, 3);
			var drop = go.AddComponent<ITM_FakeWeaponDrop>();
			drop.itemName = "FakeGun";
			drop.DestroyFx = EngineHost.Prefab(Root("FakeGunExplosion", typeof(ParticleSystem)));
			for (int i = 1; i < Weapons.Length; i++) Child(go, Weapons[i], typeof(MeshRenderer)).SetActive(false);
			return EngineHost.Prefab(go);
		}
	}
}
