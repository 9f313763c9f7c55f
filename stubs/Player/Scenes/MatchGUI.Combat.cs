// Stands in for the in-game GUI's combat widgets: life gauges, weapon dial and ammo, enemy and friend radars, player names,
// teammates' health bars, notifications, the damage flash, the crosshair, the kill feed, pickup toasts, the power-up HUD and
// the ice prison's break effect; and the stealer's pickup toast under "LevelGUI".
using System.Linq;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class MatchGUI
	{
		static void Combat(InGameGUIBridge bridge)
		{
			var widgets = new[] { Life(), WeaponDial(), EnemyRadar(), FriendsRadar(), Names(), HealthBars(), Notifications(), DamageFlash(),
				CrosshairWidget(), KillFeed(), PickupToasts(), PowerUps(), IceBreak() };
			foreach (var w in widgets) EngineHost.Prefab(w.gameObject);
			bridge.widgetPrefabs = bridge.widgetPrefabs.Concat(widgets).ToArray();
			var toast = Add<PickupToast>(bridge.gameObject, "PickupToast/Toast");
			Label(toast.gameObject, "Label");
			Add<UISprite>(toast.gameObject, "Sprite");
			Tween<TweenPosition>(toast.gameObject);
		}

		static GUIWidget Life()
		{
			var life = Prefab<LifeHUD>("LifeHUD", GUIWidget.Visibility.OnlyWhenAlive);
			life.lifeHudObject = Child(life.gameObject, "Gauges");
			life.lifeBar = Add<UISprite>(life.lifeHudObject, "Life");
			life.jetpackBar = Add<UISprite>(life.lifeHudObject, "Fuel");
			life.finalAngle = 180;
			return life;
		}

		// The dial shows the available weapons while the player changes weapon, then fades; the current one's ammo and icon stay.
		static GUIWidget WeaponDial()
		{
			var hud = Prefab<WeaponHUD>("WeaponHUD", GUIWidget.Visibility.OnlyWhenAlive);
			hud.hudDialObject = Child(hud.gameObject, "Dial");
			hud.weaponAmmo = Label(hud.gameObject, "Ammo");
			hud.weaponSprite = Add<UISprite>(hud.gameObject, "Weapon");
			hud.bigFontSize = 40;
			hud.normalFontSize = 24;
			hud.settings = new WeaponSpriteSettings { weapons = AvatarPrefab.Weapons.Select(w => new SpriteSettings()).ToArray() };
			var entry = Root("HudDialEntry").AddComponent<HudDialEntry>();
			entry.weaponSprite = Add<UISprite>(entry.gameObject, "Weapon");
			entry.backgroundSprite = Add<UISprite>(entry.gameObject, "Background");
			entry.hotkeyLabel = Label(entry.gameObject, "Hotkey");
			entry.alphaTween = Fade(entry.weaponSprite.gameObject, 1f);
			entry.activeColor = Color.white;
			entry.inactiveColor = Color.gray;
			hud.weaponHudDialPrefab = EngineHost.Prefab(entry.gameObject);
			return hud;
		}

		static TweenAlpha Fade(GameObject go, float seconds)
		{
			var fade = Tween<TweenAlpha>(go);
			fade.to = 0f;
			fade.duration = seconds;
			return fade;
		}

		static GUIWidget EnemyRadar()
		{
			var radar = Prefab<EnemyRadarGUI>("EnemyRadarGUI", GUIWidget.Visibility.OnlyWhenAlive);
			radar.container = Child(radar.gameObject, "Container");
			var entry = Root("EnemyRadarEntry").AddComponent<EnemyRadarEntry>();
			entry.radarSprite = Add<UISprite>(entry.gameObject, "Arrow");
			entry.tweenAlpha = Fade(entry.radarSprite.gameObject, 1f);
			entry.radarGradient = new Gradient();
			radar.radarEntryPrefab = EngineHost.Prefab(entry.gameObject);
			return radar;
		}

		static GUIWidget FriendsRadar()
		{
			var radar = Prefab<FriendsRadarGUI>("FriendsRadarGUI", GUIWidget.Visibility.OnlyWhenAlive);
			radar.container = Child(radar.gameObject, "Container");
			var entry = Root("FriendsRadarEntry").AddComponent<FriendsRadarEntry>();
			entry.arrowContainer = Child(entry.gameObject, "Arrow").transform;
			entry.tweenAlpha = Fade(entry.gameObject, 1f);
			radar.radarEntryPrefab = EngineHost.Prefab(entry.gameObject);
			return radar;
		}

		static GUIWidget Names()
		{
			var names = Prefab<PlayerNamesGUI>("PlayerNamesGUI");
			var entry = Root("PlayerNameEntry").AddComponent<PlayerNameEntry>();
			entry.container = Widget(entry.gameObject, "Container");
			entry.label = Label(entry.gameObject, "Container/Name");
			entry.enemyIcon = Add<UISprite>(entry.gameObject, "Container/Badge");
			entry.teamAInfo = new TeamInformation { color = Color.blue, badge = "TeamA_Badge" };
			entry.teamBInfo = new TeamInformation { color = Color.red, badge = "TeamB_Badge" };
			names.playerNameEntry = EngineHost.Prefab(entry.gameObject);
			return names;
		}

		static GUIWidget HealthBars()
		{
			var bars = Prefab<HealthBarsGUI>("HealthBarsGUI");
			var entry = Root("HealthBarEntry").AddComponent<HealthBarEntry>();
			entry.container = Widget(entry.gameObject, "Container");
			entry.lifeBar = Add<UIProgressBar>(entry.gameObject, "Container/Bar");
			bars.healthBarEntry = EngineHost.Prefab(entry.gameObject);
			return bars;
		}

		public static GUIWidget Notifications()
		{
			var notes = Prefab<InGameNotificationGUI>("InGameNotificationGUI");
			var panel = Child(notes.gameObject, "Panel");
			notes.background = Add<UISprite>(panel, "Background");
			notes.notificationText = Label(panel, "Text");
			notes.tweenPosition = Tween<TweenPosition>(panel);
			notes.tweenPosition.from = new Vector3(0, 100, 0);
			notes.messageBackgroundColor = Color.white;
			notes.errorBackgroundColor = Color.red;
			return notes;
		}

		static GUIWidget DamageFlash()
		{
			var flash = Prefab<DamageFeedback>("DamageFeedback", GUIWidget.Visibility.OnlyWhenAlive);
			flash.tweenAlpha = Fade(Widget(flash.gameObject, "Flash").gameObject, 0.5f);
			return flash;
		}

		static GUIWidget CrosshairWidget()
		{
			var gui = Prefab<CrosshairGUI>("CrosshairGUI");
			gui.currentCrosshair = Gui<Crosshair>(gui.gameObject, "Crosshair");
			gui.currentCrosshair.gameObject.AddComponent<Animator>();
			gui.currentCrosshair.idleRareChance = 5;
			return gui;
		}

		// Kill feed entries fade for the feed's fadeTime and then go.
		static GUIWidget KillFeed()
		{
			var feed = Prefab<Killzone>("Killzone");
			feed.grid = Add<UIGrid>(feed.gameObject, "Grid");
			var entry = Root("KillzoneEntry").AddComponent<KillzoneEntry>();
			entry.background = Add<UISprite>(entry.gameObject, "Background");
			EventDelegate.Add(Fade(entry.background.gameObject, 10f).onFinished, entry.OnTweenFinished);
			entry.playerOneName = Label(entry.gameObject, "Killer");
			entry.weaponSprite = Add<UISprite>(entry.gameObject, "Weapon");
			entry.playerTwoName = Label(entry.gameObject, "Killed");
			entry.onKillColor = new Color(0, 1, 0);
			entry.onDeathColor = Color.red;
			entry.teamAColor = Color.blue;
			entry.teamBColor = Color.red;
			feed.killIndicator = EngineHost.Prefab(entry.gameObject);
			return feed;
		}

		static GUIWidget PickupToasts()
		{
			var toasts = Prefab<ToastGUI>("ToastGUI");
			toasts.weaponPickupToast = Toast<Toast>("WeaponToast");
			toasts.powerUpPickupToast = Toast<Toast>("PowerUpToast");
			toasts.xpToast = Toast<XPToast>("XPToast");
			toasts.xpToast.tweens = new UITweener[] { toasts.xpToast.tweenPosition };
			return toasts;
		}

		// A toast rises over its target and hides when its tween ends.
		static T Toast<T>(string name) where T : Toast
		{
			var toast = Root(name).AddComponent<T>();
			toast.toastLabel = Label(toast.gameObject, "Label");
			toast.toastSprite = Add<UISprite>(toast.gameObject, "Sprite");
			toast.tweenPosition = Tween<TweenPosition>(toast.gameObject);
			toast.tweenPosition.to = new Vector3(0, 60, 0);
			toast.tweenPosition.duration = 1.5f;
			EventDelegate.Add(toast.tweenPosition.onFinished, toast.OnTweenFinished);
			EngineHost.Prefab(toast.gameObject);
			return toast;
		}

		// The held power-up (a reel of the items' icons while it is drawn) and the active one with its time left.
		static GUIWidget PowerUps()
		{
			var hud = Prefab<PowerUPHUD>("PowerUPHUD", GUIWidget.Visibility.OnlyWhenAlive);
			var go = hud.gameObject;
			hud.activePowerUpSprite = Add<UISprite>(go, "Active");
			hud.activePowerUpBackgroundSprite = Add<UISprite>(go, "Active/Background");
			hud.pressFSprite = Add<UISprite>(go, "PressF");
			hud.noItemBackground = Add<UISprite>(go, "NoItem");
			var reel = Child(go, "Reel", typeof(UIScrollView));
			hud.scrollView = reel.AddComponent<MarioKartPowerUPEffect>();
			hud.scrollViewSpriteContainer = Child(reel, "Wrap");
			// The reel centres on the icon that is clicked.
			hud.spritePrefab = EngineHost.Prefab(Root("PowerUpIcon", typeof(UISprite), typeof(UIButton)));
			return hud;
		}

		static GUIWidget IceBreak()
		{
			var ice = Prefab<IcePrisonBreakFXGUI>("IcePrisonBreakFXGUI");
			ice.breakEffect = Add<UISprite>(ice.gameObject, "Break");
			ice.alphaTween = Fade(ice.breakEffect.gameObject, 0.5f);
			return ice;
		}
	}
}
