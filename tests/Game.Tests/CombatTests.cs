using System;
using System.Collections.Generic;
using System.Linq;
using Player.Scenes;
using UnityEngine;
using Xunit;

// Weapons, damage and kills, power-ups, health pickups and the HUD, in a match with remote
// players as targets. A bullet appears 1.5 ahead of the muzzle's owner and flies; a target standing close ahead is hit at
// once; raycast weapons (beam, sniper) reach their target by their own raycasts. What another
// player's client sends to this one (his hits on this player, his item use, his health) is sent as that client would.
public class CombatTests : GameTest
{
	static PlayerInfo Mine => Me.GetComponent<PlayerInfo>();
	static WeaponChooser Chooser => Me.GetComponentInChildren<WeaponChooser>();
	static ITM_Items ItemsOf(PlayerInfo p) => p.GetComponentInChildren<ITM_Items>();
	static string Ammo => Text(Gui + "WeaponHUD(Clone)/Ammo");

	// The numbers shown now by the effects manager's pool ("DamageTexts" over others, "SelfDamageTexts" over this player).
	static string[] Numbers(string pool) => GameObject.Find("EffectsManager/" + pool).GetComponentsInChildren<PoolableDamage>()
		.Where(d => d.animation.isPlaying).Select(d => d.GetComponentInChildren<TextMesh>().text).ToArray();

	// The mouse held on a point of the map (followed as the camera moves), then released.
	static void Fire(Vector3 at, float seconds)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(at);
		EngineHost.RunFrames(2);
		Input.SetKey(KeyCode.Mouse0, true);
		for (float t = 0; t < seconds; t += EngineHost.FrameTime)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(at);
			EngineHost.Frame();
		}
		Input.SetKey(KeyCode.Mouse0, false);
		EngineHost.RunFrames(2);
	}

	static void Press(KeyCode key) { Input.SetKey(key, true); EngineHost.Frame(); Input.SetKey(key, false); EngineHost.Frame(); }
	static void UsePowerUp() { Input.SetButton("ActivatePowerUp", true); EngineHost.Frame(); Input.SetButton("ActivatePowerUp", false); EngineHost.Frame(); }

	// From the ground under a map pickup the player jumps and flies up into it (Jump pressed again fires the jetpack), is
	// back, and is ready to fire again (a swap takes half a second).
	static void Touch(Vector3 pickup, Vector3 back)
	{
		Me.rigidbody.position = new Vector3(pickup.x, back.y, back.z);
		Input.SetButton("Jump", true);
		EngineHost.RunFrames(5);
		Input.SetButton("Jump", false);
		EngineHost.Frame();
		Input.SetButton("Jump", true);
		Assert.True(RunUntil(() => Me.transform.position.y > pickup.y));
		Input.SetButton("Jump", false);
		Me.rigidbody.velocity = Vector3.zero;
		Me.rigidbody.position = back;
		EngineHost.RunSeconds(1);
	}

	// What another player's client sends when his shot hits this player.
	static void HitBy(PlayerInfo shooter, int damage, string weapon) =>
		Me.GetPhotonView().RPC("ApplyDamage", PhotonNetwork.player, damage, shooter.photonView.viewID, Vector3.right, weapon);

	PlayerInfo Start(string mode = null, params string[] others)
	{
		Quickplay();
		if (mode != null) NextLevel("Foundry", mode);
		Join(others.Prepend("Bob").ToArray());
		EngineHost.RunSeconds(1);
		return Avatar("Bob");
	}

	[Fact]
	public void WeaponsArePickedUpSwitchedAndFiredByKind()
	{
		var bob = Start();
		var at = Me.transform.position;
		bob.CurrentHealth = 1000; // as his client reports it: enough for the shots before the sniper
		Assert.Equal("∞", Ammo);
		bob.rigidbody.position = at + Vector3.right * 10;
		Fire(bob.transform.position, 0.1f);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(10, Mine.CurrentDamageDealt);
		Assert.Equal("∞", Ammo);

		// Holding the basic weapon, a pickup's weapon is taken in hand; the raygun's beam hits ten times a second.
		Touch(MatchScene.WeaponPickupAt(4), at);
		Assert.Equal(4, Chooser.CurrentWeaponIndex);
		Assert.Equal("20/40", Ammo);
		Assert.Equal("#Raygun", Text(Gui + "ToastGUI(Clone)/WeaponToast(Clone)/Label"));
		bob.rigidbody.position = at + Vector3.right * 10;
		Fire(bob.transform.position, 1.5f);
		Assert.InRange(Mine.CurrentDamageDealt, 75, 95);
		Assert.Equal("19/40", Ammo);

		// Another weapon's pickup leaves the raygun in hand; its number key takes it. The grenade explodes where it lies after
		// two seconds, hurting by the distance.
		Touch(MatchScene.WeaponPickupAt(3), at);
		Assert.Equal(4, Chooser.CurrentWeaponIndex);
		Press(KeyCode.Alpha4);
		EngineHost.RunSeconds(1);
		Assert.Equal("6/12", Ammo);
		int dealt = Mine.CurrentDamageDealt;
		Fire(bob.transform.position, 0.1f);
		Assert.Equal("5/12", Ammo);
		var grenade = UnityEngine.Object.FindObjectOfType<ExplosiveBullet>();
		Me.rigidbody.position = at + Vector3.left * 20;
		bob.rigidbody.position = grenade.transform.position + Vector3.right * 3;
		Assert.True(RunUntil(() => grenade == null));
		Assert.Equal(dealt + 60, Mine.CurrentDamageDealt);
		Assert.Equal(100, Mine.CurrentHealth);

		// The sniper charges while held and fires on release: a full charge (three seconds) is lethal, though not to an
		// invincible player, whose beam still shows and fades.
		Me.rigidbody.position = at;
		bob.CurrentHealth = 100;
		Touch(MatchScene.WeaponPickupAt(6), at);
		Press(KeyCode.Alpha7);
		EngineHost.RunSeconds(1);
		bob.rigidbody.position = at + Vector3.right * 20;
		dealt = Mine.CurrentDamageDealt;
		Fire(bob.transform.position, 0.1f);
		Assert.InRange(Mine.CurrentDamageDealt - dealt, 70, 72);
		EngineHost.RunSeconds(1);
		bob.IsInvencible = true;
		Fire(bob.transform.position, 3.2f);
		Assert.False(bob.IsDead);
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<LaserBullet>() == null));
		bob.IsInvencible = false;
		Fire(bob.transform.position, 3.2f);
		Assert.True(bob.IsDead);
		Assert.Equal("2/10", Ammo);
	}

	[Fact]
	public void HeatRaisesDamageAnEmptyWeaponIsPutAwayAndTheDeadDropTheirs()
	{
		var bob = Start();
		var at = Me.transform.position;
		bob.rigidbody.position = at + Vector3.right * 2.6f;
		bob.CurrentHealth = 1000; // as his client reports it: enough for every shot below
		Touch(MatchScene.WeaponPickupAt(1), at);
		var heat = Me.GetComponentInChildren<WeaponHeat>();
		Fire(at + Vector3.right * 10, 2f);
		Assert.InRange(heat.CurrentHeat, 0.9f, 1f);
		EngineHost.RunSeconds(0.2f);
		int dealt = Mine.CurrentDamageDealt;
		Fire(at + Vector3.right * 10, 0.1f);
		Assert.Equal(dealt + 12, Mine.CurrentDamageDealt);
		EngineHost.RunSeconds(2);
		Assert.InRange(heat.CurrentHeat, 0.4f, 0.6f);

		// The shotgun's six shells run out: it is put away for the best weapon left.
		Touch(MatchScene.WeaponPickupAt(2), at);
		Press(KeyCode.Alpha3);
		EngineHost.RunSeconds(1);
		Fire(at + Vector3.right * 10, 4f);
		Assert.True(RunUntil(() => Chooser.CurrentWeaponIndex == 1));
		Assert.False(Chooser.AllWeaponsScript[2].isAvailable);

		// Dying with it, the plasma gun is dropped with its ammo left; stepping on the drop after respawning gives it back.
		int ammo = Chooser.CurrentWeaponScript.CurrentAmmo;
		Me.rigidbody.position = at + Vector3.up * 8;
		HitBy(bob, 200, "PlasmaGun");
		Assert.True(RunUntil(() => GameObject.Find("WeaponDropPickup(Clone)") != null));
		var drop = GameObject.Find("WeaponDropPickup(Clone)");
		Assert.Equal(new[] { "#PlasmaGun" }, drop.GetComponentsInChildren<MeshRenderer>().Select(r => r.name));
		Assert.True(RunUntil(() => Mine.canRespawn));
		Input.SetKey(KeyCode.Mouse0, true);
		Assert.True(RunUntil(() => !Mine.IsDead));
		Input.SetKey(KeyCode.Mouse0, false);
		Assert.Equal(0, Chooser.CurrentWeaponIndex);
		Me.rigidbody.position = drop.transform.position;
		EngineHost.RunFrames(3);
		Assert.Equal(1, Chooser.CurrentWeaponIndex);
		Assert.Equal(ammo, Chooser.CurrentWeaponScript.CurrentAmmo);
		Assert.True(RunUntil(() => drop == null, 15));
	}

	[Fact]
	public void AHitHurtsAndALethalHitKillsAndCreditsTheKiller()
	{
		var bob = Start();
		var kills = new List<string>();
		ServerManager.instance.onKillEvent += (killer, dead) => kills.Add(killer.playerName + " killed " + dead.playerName);
		var at = Me.transform.position;

		// This player's lethal hit on Bob shows his death here at once, and his game credits the kill.
		bob.rigidbody.position = at + Vector3.right * 2.6f;
		bob.CurrentHealth = 10;
		Fire(at + Vector3.right * 10, 0.1f);
		Assert.True(bob.IsDead);
		Assert.False(bob.transform.Find("PlayerBody").gameObject.activeSelf);

		// Bob's hits on this player: the first hurts, the second kills; the kill is shown in the feed and registered for Bob.
		HitBy(bob, 30, "PlasmaGun");
		Assert.Equal(70, Mine.CurrentHealth);
		Assert.Equal(new[] { "30" }, Numbers("SelfDamageTexts"));
		HitBy(bob, 80, "Sniper");
		EngineHost.RunFrames(2);
		Assert.True(Mine.IsDead);
		Assert.Equal(1, Mine.CurrentDeaths);
		Assert.Equal(new[] { "Ace killed Bob", "Bob killed Ace" }, kills);
		const string Entry = Gui + "Killzone(Clone)/Grid/9998KillzoneEntry(Clone)/";
		Assert.Equal(("Bob", "Sniper_Icon", "Ace"), (Text(Entry + "Killer"), GameObject.Find(Entry + "Weapon").GetComponent<UISprite>().spriteName, Text(Entry + "Killed")));
		var background = GameObject.Find(Entry + "Background").GetComponent<UISprite>().color;
		Assert.Equal((1f, 0f, 0f), (background.r, background.g, background.b));
		Assert.Equal(GameCamera.State.FollowingKiller, GameCamera.instance.CurrentState);
		Assert.True(RunUntil(() => GameObject.Find(Entry.TrimEnd('/')) == null, 15));
	}

	[Fact]
	public void AcidBurnsToDeathAndSpawnProtectionThenHoldsOffHits()
	{
		var bob = Start();
		var at = Me.transform.position;
		Me.rigidbody.position = MatchScene.AcidAt;
		bob.rigidbody.position = MatchScene.AcidAt + Vector3.right * 3;
		EngineHost.RunFrames(2);
		Assert.Equal(50, Mine.CurrentHealth);
		// Bob steps out: the acid burns on whoever is still in it.
		bob.rigidbody.position = at;
		Assert.True(RunUntil(() => Mine.IsDead));
		Assert.Equal("Suicide_Icon", GameObject.Find(Gui + "Killzone(Clone)/Grid/9999KillzoneEntry(Clone)/Weapon").GetComponent<UISprite>().spriteName);

		Assert.True(RunUntil(() => Mine.canRespawn));
		Input.SetKey(KeyCode.Mouse0, true);
		Assert.True(RunUntil(() => !Mine.IsDead));
		Input.SetKey(KeyCode.Mouse0, false);
		Assert.True(Mine.IsSpawning);
		HitBy(bob, 30, "PlasmaGun");
		Assert.Equal(100, Mine.CurrentHealth);
		Assert.True(RunUntil(() => !Mine.IsSpawning));
		HitBy(bob, 30, "PlasmaGun");
		Assert.Equal(70, Mine.CurrentHealth);
	}

	[Fact]
	public void APowerUpIsPickedUpUsedAndWearsOff()
	{
		var bob = Start();
		var at = Me.transform.position;
		var pickup = GameObject.Find("Pickups/ItemPickup-30").GetComponent<ItemPickupManager>();
		pickup.itemMask = new[] { "Force Field" };
		Touch(MatchScene.ItemPickups[0], at);
		Assert.False(pickup.IsActive);
		var items = ItemsOf(Mine);
		Assert.True(RunUntil(() => items.HasItem));
		Assert.Equal("ForceField_Icon", items.AvailableItem.itemSpriteName);
		Assert.Equal("Force Field", Text(Gui + "ToastGUI(Clone)/PowerUpToast(Clone)/Label"));
		Assert.NotNull(GameObject.Find(Gui + "PowerUPHUD(Clone)/PressF"));

		// The force field: hits do nothing until it wears off (eight seconds).
		UsePowerUp();
		Assert.False(items.HasItem);
		Assert.Equal("ForceField_Icon", GameObject.Find(Gui + "PowerUPHUD(Clone)/Active").GetComponent<UISprite>().spriteName);
		HitBy(bob, 30, "PlasmaGun");
		Assert.Equal(100, Mine.CurrentHealth);
		Assert.True(RunUntil(() => !Mine.IsInvencible));
		EngineHost.RunFrames(1);
		Assert.Null(GameObject.Find(Gui + "PowerUPHUD(Clone)/Active"));
		HitBy(bob, 30, "PlasmaGun");
		Assert.Equal(70, Mine.CurrentHealth);
		Assert.True(RunUntil(() => pickup.IsActive, 15));
	}

	[Fact]
	public void EachPowerUpHasItsEffectAndTheTimedOnesWearOff()
	{
		var bob = Start();
		var at = Me.transform.position;
		var items = ItemsOf(Mine);
		var robot = Me.transform.Find("PlayerBody/Robot").GetComponent<Renderer>();
		var basic = Chooser.AllWeaponsScript[0];
		var headRotation = Me.GetComponent<HeadRotationController>();
		int dealt = 0;
		Vector3 before = default;
		int Spends()
		{
			int ammo = Chooser.CurrentWeaponScript.CurrentAmmo;
			Fire(at + Vector3.right * 10, 0.5f);
			return ammo - Chooser.CurrentWeaponScript.CurrentAmmo;
		}
		// Each: what shows while it is on (or once used), and what shows when a timed one has worn off.
		var effects = new (string item, Action ready, Func<bool> on, Func<bool> off)[]
		{
			("Double Damage", null, () => basic.Damage == 20, () => basic.Damage == 10),
			("Electrify", () => { bob.rigidbody.position = at + Vector3.right * 20; dealt = Mine.CurrentDamageDealt; },
				() => RunUntil(() => Mine.CurrentDamageDealt == dealt + 50) && Numbers("DamageTexts").Contains("50"), null),
			// The trap is left where the player stands (away from here, off the way of the next ones).
			("Fake Gun", () => Me.rigidbody.position = at + Vector3.left * 30, () => GameObject.Find("FakeWeaponDropPickup(Clone)").GetComponentsInChildren<MeshRenderer>().Length == 1, null),
			("Ice Prison", null, () => Me.rigidbody.isKinematic && !headRotation.enabled, () => !Me.rigidbody.isKinematic && headRotation.enabled),
			("Invisibility", null, () => robot.materials[0].name == "InvisibleOutlined", () => robot.materials[0].name != "InvisibleOutlined"),
			("Overclock", null, () => Math.Abs(Me.rigidbody.mass - 1 / 3f) < 1e-3, () => Me.rigidbody.mass == 1),
			("Second Chance", () => before = Me.transform.position, () => RunUntil(() => Vector3.Distance(before, Me.transform.position) >= 40), null),
			// Bob holds a power-up (his client tells every other): it is stolen.
			("Stealer", () => ItemsOf(bob).photonView.RPC("SyncGetItem", PhotonTargets.All, 0),
				() => RunUntil(() => items.HasItem) && !ItemsOf(bob).HasItem && items.AvailableItem.itemName == "Double Damage", null),
			("Terrify", null, () => bob.isFeared && RunUntil(() => !bob.isFeared), null),
			// With the plasma gun in hand, shots spend no ammo.
			("Uber Weapon", () => Touch(MatchScene.WeaponPickupAt(1), at), () => Spends() == 0, () => Spends() > 0),
		};
		foreach (var (item, ready, on, off) in effects)
		{
			Me.rigidbody.position = at;
			items.RemoveAllItems();
			ready?.Invoke();
			items.GetItem(Array.FindIndex(items.availableItems, i => i.itemName == item));
			Assert.True(RunUntil(() => items.HasItem), item);
			UsePowerUp();
			Assert.True(on(), item + " on");
			if (off == null) continue;
			EngineHost.RunSeconds(((ITM_PassiveItem)items.ActiveItem).itemTimer + 0.5f);
			Assert.True(off(), item + " off");
		}

		// Bob's ice prison (his client uses it on every client) isn't broken by this player's button, and his fake gun's trap,
		// set off by this player, counts as his damage.
		ItemsOf(bob).photonView.RPC("EnableItem", PhotonTargets.All, Array.FindIndex(items.availableItems, i => i.itemName == "Ice Prison"));
		bob.GetComponentInChildren<ITM_FakeGun>().photonView.RPC("InstantiateFakeWeapon", PhotonTargets.All, PhotonNetwork.AllocateViewID(), at + Vector3.left * 15, 0);
		EngineHost.RunSeconds(2.5f);
		UsePowerUp();
		Assert.True(bob.rigidbody.isKinematic);
		dealt = bob.CurrentDamageDealt;
		Me.rigidbody.position = at + Vector3.left * 15;
		Assert.True(RunUntil(() => Mine.IsDead));
		Assert.Equal(dealt + 100, bob.CurrentDamageDealt);
	}

	[Fact]
	public void AHealthPickupHealsAWoundedPlayerAndComesBack()
	{
		var bob = Start();
		var at = Me.transform.position;
		var pickup = GameObject.Find("Pickups/HealthPickup10").GetComponent<HealthPickupManager>();
		Touch(MatchScene.HealthPickups[1], at);
		Assert.True(pickup.IsActive);
		HitBy(bob, 60, "PlasmaGun");
		Touch(MatchScene.HealthPickups[1], at);
		Assert.Equal(90, Mine.CurrentHealth);
		Assert.False(pickup.IsActive);
		Assert.False(pickup.pickupBody.renderer.enabled);
		Assert.True(RunUntil(() => pickup.IsActive, 30));
		Assert.True(pickup.pickupBody.renderer.enabled);
	}

	[Fact]
	public void TheHudShowsLifeWeaponRadarNamesHealthBarsNotificationsAndDamage()
	{
		var bob = Start("Team Deathmatch", "Carl");
		var carl = Avatar("Carl");
		var at = Me.transform.position;
		Assert.Equal(new[] { Team.TeamA, Team.TeamB, Team.TeamA }, new[] { Mine, bob, carl }.Select(p => p.GetComponent<TeamController>().Team));

		// Life and fuel gauges, the weapon and its ammo, and the dial of weapons while changing.
		HitBy(bob, 30, "PlasmaGun");
		EngineHost.RunFrames(2);
		Assert.Equal(0.7f, GameObject.Find(Gui + "LifeHUD(Clone)/Gauges/Life").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal(1f, GameObject.Find(Gui + "LifeHUD(Clone)/Gauges/Fuel").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal(new[] { "30" }, Numbers("SelfDamageTexts"));
		Assert.True(GameObject.Find(Gui + "DamageFeedback(Clone)/Flash").GetComponent<TweenAlpha>().enabled);
		Touch(MatchScene.WeaponPickupAt(5), at);
		Assert.Equal(("4/8", "Bazooka_Icon"), (Ammo, GameObject.Find(Gui + "WeaponHUD(Clone)/Weapon").GetComponent<UISprite>().spriteName));
		var dial = GameObject.Find(Gui + "WeaponHUD(Clone)/Dial").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
		Assert.Equal(new[] { "1", "6" }, dial.Select(t => t.Find("Hotkey").GetComponent<UILabel>().text));

		// Names in team colours over the players; the teammate's health bar; the enemy on the radar when 30 to 150 away.
		bob.rigidbody.position = at + Vector3.right * 40;
		carl.CurrentHealth = 40;
		EngineHost.RunFrames(2);
		var names = GameObject.Find(Gui + "PlayerNamesGUI(Clone)").GetComponentsInChildren<UILabel>().Select(l => l.text).ToList();
		Assert.Equal(new[] { "[0000FF]Ace", "[FF0000]Bob", "[0000FF]Carl" }, names.OrderBy(n => n.Substring(8)));
		var bars = GameObject.Find(Gui + "HealthBarsGUI(Clone)").GetComponentsInChildren<UIProgressBar>();
		Assert.Equal(new[] { 0.4f }, bars.Select(b => b.value));
		var radar = GameObject.Find(Gui + "EnemyRadarGUI(Clone)/Container").GetComponentsInChildren<EnemyRadarEntry>().Where(e => e.radarSprite.enabled).ToList();
		Assert.Single(radar);
		Assert.True(Vector3.Distance(radar[0].transform.rotation * Vector3.up, Vector3.right) < 1e-3f);

		// Damage numbers over a hit player, and the crosshair's hit feedback.
		bob.rigidbody.position = at + Vector3.right * 2.6f;
		Press(KeyCode.Alpha1);
		EngineHost.RunSeconds(1);
		Fire(at + Vector3.right * 10, 0.1f);
		Assert.Equal(new[] { "10" }, Numbers("DamageTexts"));
		Assert.True(GameObject.Find(Gui + "CrosshairGUI(Clone)/Crosshair").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hit"));

		// A notification: Bob leaves, and this team is now the larger one.
		PhotonNetwork.RemovePlayer(PhotonNetwork.otherPlayers.First(p => p.name == "Bob"));
		Assert.True(RunUntil(() => Text(Gui + "InGameNotificationGUI(Clone)/Panel/Text") != ""));
		Assert.Equal("Your team is overcrowded! You may be allocated to TeamB.", Text(Gui + "InGameNotificationGUI(Clone)/Panel/Text"));
	}
}
