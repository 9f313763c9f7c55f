// Stands in for the map scenes' combat parts: the effects manager with its pools (blood, damage numbers), the weapon, power-up
// and health pickups above the ground, an acid pool, the dropped-weapon prefab, and the project's setting that bullets pass
// through each other and the platforms.
using System.Linq;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class MatchScene
	{
		/// <summary>Where the pickups are: a weapon pickup of each kind but the basic one, two power-up and two health pickups.</summary>
		public static Vector3 WeaponPickupAt(int weapon) => new Vector3(-72 + 24 * weapon, 15, 0);
		public static readonly Vector3[] ItemPickups = { new Vector3(-30, 30, 0), new Vector3(30, 30, 0) };
		public static readonly Vector3[] HealthPickups = { new Vector3(-10, 30, 0), new Vector3(10, 30, 0) };
		public static readonly Vector3 AcidAt = new Vector3(90, 1, 0);

		static void Combat()
		{
			var pickups = Root("Pickups");
			var bullets = new[] { "Bullet", "BulletTeamA", "BulletTeamB" }.Select(LayerMask.NameToLayer).ToArray();
			foreach (var a in bullets) foreach (var b in bullets.Append(LayerMask.NameToLayer("Platform"))) Physics.IgnoreLayerCollision(a, b);
			View(Effects());
			if (!Resources.Load("WeaponDropPickup"))
			{
				var drop = Root("WeaponDropPickup", typeof(BoxCollider), typeof(PhotonView), typeof(WeaponDropAutoDestruct));
				drop.GetComponent<PhotonView>().observed = WeaponPickup(drop, 1);
				Resources.Register("WeaponDropPickup", drop);
			}
			for (int i = 1; i < AvatarPrefab.Weapons.Length; i++)
			{
				var pickup = WeaponPickup(Box(pickups, "WeaponPickup" + i, WeaponPickupAt(i), Vector3.zero), i);
				View(pickup.gameObject, pickup);
			}
			foreach (var at in ItemPickups)
			{
				var go = Box(pickups, "ItemPickup" + at.x, at, new Vector3(3, 3, 3), true);
				go.AddComponent<ParticleSystem>();
				go.AddComponent<MeshRenderer>();
				var pickup = go.AddComponent<ItemPickupManager>();
				pickup.breakFx = Add<ParticleSystem>(go, "Break");
				View(go, pickup);
			}
			foreach (var at in HealthPickups)
			{
				var pickup = Box(pickups, "HealthPickup" + at.x, at, new Vector3(3, 3, 3), true).AddComponent<HealthPickupManager>();
				pickup.pickupBody = Child(pickup.gameObject, "Body", typeof(MeshRenderer));
				View(pickup.gameObject, pickup);
			}
			Box(pickups, "Acid", AcidAt, new Vector3(8, 2, 4), true).AddComponent<Acid>();
		}

		// A weapon pickup: its trigger and a model of each weapon it may show (the one chosen shown), with the ammo it gives.
		static WeaponPickupManager WeaponPickup(GameObject go, int shown)
		{
			var box = go.GetComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(3, 3, 3);
			var pickup = go.AddComponent<WeaponPickupManager>();
			for (int i = 1; i < AvatarPrefab.Weapons.Length; i++)
				if (go.name == "WeaponDropPickup" || i == shown) Child(go, AvatarPrefab.Weapons[i], typeof(MeshRenderer));
			pickup.selectedWeapon = go.transform.Find(AvatarPrefab.Weapons[shown]).gameObject;
			pickup.selectedWeaponAmmo = 0; // the weapon's own ammo
			pickup.UpdateWeapon();
			return pickup;
		}

		/// <summary>The effects manager (its view is the scene's to give) with its pools.</summary>
		public static GameObject Effects()
		{
			var go = Root("EffectsManager");
			var effects = go.AddComponent<EffectsManager>();
			var splatter = Root("BloodSplatter", typeof(ParticleSystem)).AddComponent<PoolableParticle>();
			splatter.GetComponent<ParticleSystem>().loop = false;
			effects.bloodSplatterPool = Pool(go, "BloodSplatters", EngineHost.Prefab(splatter.gameObject));
			effects.damageTextPool = Pool(go, "DamageTexts", DamageText("DamageText"));
			effects.selfDamageTextPool = Pool(go, "SelfDamageTexts", DamageText("SelfDamageText"));
			return go;
		}

		static ObjectPool Pool(GameObject parent, string name, GameObject effect)
		{
			var pool = Add<ObjectPool>(parent, name);
			pool.pooledEffect = effect.GetComponent<PoolableInterface>();
			pool.initialPoolSize = 4;
			return pool;
		}

		// A number that shows for the length of its "damageText" clip.
		static GameObject DamageText(string name)
		{
			var go = Root(name, typeof(Animation));
			go.GetComponent<Animation>().clip = new AnimationClip { name = "damageText", length = 1 };
			Child(go, "Pivot/Text", typeof(TextMesh), typeof(MeshRenderer));
			var text = go.AddComponent<PoolableDamage>();
			text.colorLow = Color.yellow;
			text.colorHigh = Color.red;
			return EngineHost.Prefab(go);
		}
	}
}
