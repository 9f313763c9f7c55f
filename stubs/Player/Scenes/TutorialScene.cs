// Stands in for the authored scene "Tutorial": the account windows over the sleeping robot (landing, guest nickname, login,
// account update with the email typo hint, forgot password, Facebook connection), the tutorial level (spawn point, goal,
// bots, camera positions), its HUD (skip, exit dialog, reward popup) and the avatar prefab it spawns.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class TutorialScene
	{
		public static void Build()
		{
			// The level: game mode (ServerManager reads it in its Awake), effects, camera, positions, spawn point, goal, bots.
			var logic = Root("Game Mode Logic");
			logic.tag = "Game Mode Logic";
			View(Child(logic, "Deathmatch", typeof(Deathmatch)), 1).SetActive(false);
			View(Root("ServerManager", typeof(ServerManager)), 2);
			Root("GraphicalOptions", typeof(GraphicalOptions));
			Root("ItemTextureLoader", typeof(ItemTextureLoader));
			View(MatchScene.Effects(), 6);
			var camera = Root("Main Camera", typeof(Camera), typeof(Glow11.Glow11), typeof(Bloom), typeof(GameCamera));
			camera.tag = "MainCamera";
			Root("DeathCameraPosition").tag = "DeathCameraPosition";
			At(Root("TutorialEndCameraPosition"), 60, 5, -40).tag = "TutorialEndCameraPosition";
			var spawns = View(Root("Spawns"), 3);
			spawns.tag = "Spawn";
			var instantiate = spawns.AddComponent<TutorialInstantiate>();
			instantiate.PlayerAvatar = Avatar().transform;
			Child(spawns, "Spawn");
			var floor = At(Root("Floor", typeof(BoxCollider)), 30, -1, 0);
			floor.GetComponent<BoxCollider>().size = new Vector3(100, 1, 10);
			floor.layer = LayerMask.NameToLayer("Environment");
			var goal = At(Root("Goal", typeof(BoxCollider), typeof(TutorialGoal)), 60, 0, 0);
			goal.GetComponent<BoxCollider>().isTrigger = true;
			Root("TutorialManager", typeof(TutorialManager), typeof(TutorialWeaponScripts), typeof(TutorialRadarRange));
			var creature = Root("Creature", typeof(Animator));
			Bot("Bot", 4, 30, TutorialEnemyName.BotTeam.Enemy);
			Bot("Ally", 5, 5, TutorialEnemyName.BotTeam.Ally);

			// The level's HUD, hidden while the account windows are up.
			var level = Root("LevelGUI");
			var hud = Child(level, "HUD", typeof(UIRoot));
			var bridge = Add<InGameGUIBridge>(hud, "Bridge");
			bridge.widgetParent = hud;
			bridge.widgetPrefabs = bridge.tdmWidgetPrefabs = new GUIWidget[0];
			var menu = Gui<InGameMenu>(hud, "Menu");
			menu.sidebarTween = Add<TweenPosition>(hud, "Menu/Sidebar");
			menu.buttonsTween = Add<TweenAlpha>(hud, "Menu/Sidebar/Buttons");
			menu.clickToCloseObject = Child(hud, "Menu/ClickToClose");
			var exit = Gui<DisconnectGUI>(hud, "Exit");
			exit.alphaTween = Add<TweenAlpha>(hud, "Exit/Panel");
			Button(hud, "Exit/Panel/Yes", "YES", exit.HandleDisconnect);
			Button(hud, "Exit/Panel/No", "NO", exit.Hide);
			var skip = Gui<SkipTutorialGUI>(hud, "Skip");
			Button(skip.gameObject, "Button", "SKIP", skip.OnSkipTutorialClick);
			var kills = Gui<Killzone>(hud, "Killzone");
			kills.grid = Add<UIGrid>(hud, "Killzone/Grid");
			var entry = Prefab("KillzoneEntry", typeof(KillzoneEntry)).GetComponent<KillzoneEntry>();
			entry.background = Add<UISprite>(entry.gameObject, "Background");
			entry.background.gameObject.AddComponent<TweenAlpha>();
			entry.playerOneName = Label(entry.gameObject, "Killer");
			entry.playerTwoName = Label(entry.gameObject, "Killed");
			entry.weaponSprite = Add<UISprite>(entry.gameObject, "Weapon");
			kills.killIndicator = entry.gameObject;
			var names = Gui<TutorialBotNames>(hud, "BotNames");
			var name = Prefab("BotName", typeof(TutorialBotNameEntry)).GetComponent<TutorialBotNameEntry>();
			name.container = Widget(name.gameObject, "Container");
			name.nameLabel = Label(name.gameObject, "Container/Name");
			name.healthBar = Child(name.gameObject, "Container/Health");
			name.healthBar.SetActive(false);
			names.nameEntryPrefab = name.gameObject;
			var crosshair = Gui<CrosshairGUI>(hud, "Crosshair");
			crosshair.currentCrosshair = Gui<Crosshair>(hud, "Crosshair/Crosshair");
			crosshair.currentCrosshair.gameObject.AddComponent<Animator>();
			var toasts = Gui<ToastGUI>(hud, "Toasts");
			toasts.weaponPickupToast = Toast<Toast>("WeaponToast");
			toasts.powerUpPickupToast = Toast<Toast>("PowerUpToast");
			toasts.xpToast = Toast<XPToast>("XPToast");
			toasts.xpToast.tweens = new UITweener[0];

			var reward = Gui<TutorialReward>(hud, "Reward");
			reward.widget = Child(reward.gameObject, "Widget");
			reward.clickToContinue = Label(reward.widget, "ClickToContinue", "Click to continue");
			reward.dim = Child(reward.widget, "Dim");
			reward.congratzLabel = Child(reward.widget, "Congratulations", typeof(Animation));
			Label(reward.congratzLabel, "Label", "Congratulations!");
			reward.congratzLabel.SetActive(false);
			var popup = reward.itemRewardScreen = Add<TutorialItemRewardPopup>(reward.widget, "ItemReward");
			popup.animator = popup.gameObject.AddComponent<Animator>();
			popup.animator.Play(popup.closedState, 0);
			popup.itemTexture = Add<UITexture>(popup.gameObject, "Item");
			popup.text = Label(popup.gameObject, "Text");

			// The account screen: the account windows over the robot, with the camera's place there and before the account form.
			var gui = Root("TutorialGUI", typeof(UIRoot), typeof(Animator));
			AccountWindows(gui);
			var screen = gui.AddComponent<TutorialInitialScreenController>();
			screen.tutInstantiate = instantiate;
			screen.tutorialCamera = At(Root("TutorialCameraPosition"), 0, 3, -20).transform;
			screen.createAccountCameraPosition = At(Root("CreateAccountCameraPosition"), -5, 3, -20).transform;
			screen.guiAnimator = gui.GetComponent<Animator>();
			screen.tutorialRobotAnimator = creature.GetComponent<Animator>();
			screen.levelBase = level;
			Course(hud, screen);
		}

		/// <summary>
		/// The account windows on `screen`, with their WindowManager on it (the landing window first, opened at Start): where the
		/// start brings new users and guests (TutorialInitialScreenController opens AccountUpdateWindow through this manager), and
		/// where a login or an account update leaves the tutorial for the lobby.
		/// </summary>
		static void AccountWindows(GameObject screen)
		{
			var manager = screen.AddComponent<WindowManager>();
			manager.windows = new List<Window>();
			var landing = Window<LandingWindow>(manager, "Landing");
			Button(landing.gameObject, "Play", "PLAY", landing.OnPlay);
			Button(landing.gameObject, "Login", "LOGIN", landing.OnLogin);

			var guest = Window<CreateGuestAccountWindow>(manager, "CreateGuestAccount");
			guest.nicknameInput = TextInput(guest.gameObject, "Nickname");
			EventDelegate.Add(guest.nicknameInput.onSubmit, guest.OnNicknameSubmit);
			guest.registerButton = Button(guest.gameObject, "Register", "OK", guest.CreateGuestAccount);
			guest.errorBox = Messages(guest.gameObject);
			Button(guest.gameObject, "Login", "LOGIN", guest.GoToLogin);

			var login = Credentials(Window<LoginWindow>(manager, "Login"));
			EventDelegate.Add(login.passwordInput.onSubmit, login.Login);
			Button(login.gameObject, "Login", "LOGIN", login.Login);
			Button(login.gameObject, "ForgotPassword", "FORGOT PASSWORD", login.ForgotPassword);
			Button(login.gameObject, "CreateAccount", "PLAY AS GUEST", login.CreateAcc);

			var update = Credentials(Window<AccountUpdateWindow>(manager, "AccountUpdate"));
			update.titleLabel = Label(update.gameObject, "Title");
			update.confirmPasswordInput = TextInput(update.gameObject, "ConfirmPassword");
			EventDelegate.Add(update.emailInput.onChange, update.OnEmailChange);
			EventDelegate.Add(update.confirmPasswordInput.onSubmit, update.UpdateAccount);
			update.backButton = Button(update.gameObject, "Back", "BACK", update.GoToLogin).gameObject.AddComponent<UIWidget>();
			update.emailWarning = Add<GUIStatePopup>(update.gameObject, "EmailWarning");
			update.emailTypoCheck = Add<EmailTypoPopup>(update.gameObject, "EmailTypo");
			update.emailTypoCheck.animator = update.emailTypoCheck.gameObject.AddComponent<Animator>();
			update.emailTypoCheck.label = Label(update.emailTypoCheck.gameObject, "Label");
			update.emailTypoCheck.textColor = Color.white;
			update.emailTypoCheck.emailColor = Color.yellow;
			Button(update.gameObject, "EmailTypo", null, update.FixEmail);
			Button(update.gameObject, "Update", "SAVE", update.UpdateAccount);

			var forgot = Window<ForgotPasswordWindow>(manager, "ForgotPassword");
			forgot.emailInput = TextInput(forgot.gameObject, "Email");
			forgot.errorBox = Messages(forgot.gameObject);
			Button(forgot.gameObject, "OK", "OK", forgot.OnOK);
			Button(forgot.gameObject, "Back", "BACK", forgot.OnBack);

			var fb = Window<FBConnectionWindow>(manager, "FacebookConnection");
			fb.loadingWidget = Widget(fb.gameObject, "Loading");
			fb.connectWidget = Widget(fb.gameObject, "Connect");
			Button(fb.gameObject, "Connect/Login", "CONNECT", fb.Login);
			Button(fb.gameObject, "Connect/Skip", "SKIP", fb.SkipApp);
			landing.fbWindow = fb;
		}

		/// <summary>An account window at the manager's child `name`, put in its list, with the widget it fades.</summary>
		static T Window<T>(WindowManager manager, string name) where T : NGUIWindow
		{
			var w = Add<T>(manager.gameObject, name);
			w.widget = w.gameObject.AddComponent<UIWidget>();
			manager.windows.Add(w);
			return w;
		}

		static T Credentials<T>(T window) where T : CredentialsWindow
		{
			window.emailInput = TextInput(window.gameObject, "Email");
			window.passwordInput = TextInput(window.gameObject, "Password");
			window.errorBox = Messages(window.gameObject);
			return window;
		}

		/// <summary>The message box of an account window: its background and, on it, the message.</summary>
		static ErrorBox Messages(GameObject window)
		{
			var background = Add<UISprite>(window, "ErrorBox");
			return new ErrorBox { background = background, messageLabel = Label(background.gameObject, "Message"),
				messageColor = Color.white, errorColor = Color.red };
		}

		static GameObject At(GameObject go, float x, float y, float z)
		{
			go.transform.position = new Vector3(x, y, z);
			return go;
		}

		static GameObject View(GameObject go, int id)
		{
			go.AddComponent<PhotonView>().viewID = id;
			return go;
		}

		static GameObject Prefab(string name, params Type[] components) => EngineHost.Prefab(Root(name, components));

		static T Toast<T>(string name) where T : Toast
		{
			var toast = Prefab(name, typeof(T)).GetComponent<T>();
			toast.toastSprite = Add<UISprite>(toast.gameObject, "Sprite");
			toast.toastLabel = Label(toast.gameObject, "Label");
			toast.tweenPosition = toast.gameObject.AddComponent<TweenPosition>();
			return toast;
		}

		// A tutorial bot: a body that bullets damage (its PlayerBody, tagged "DamageReceiver"; an ally's is switched off),
		// its name for the name tags and the kill feed, and the ragdoll it breaks into.
		static void Bot(string name, int view, float x, TutorialEnemyName.BotTeam team)
		{
			var bot = At(View(Root(name, typeof(Animator), typeof(TutorialEnemyAnimation), typeof(DamageReceiver), typeof(TutorialEnemy)), view), x, 0, 0);
			var enemy = bot.GetComponent<TutorialEnemy>();
			enemy.enemyHealth = 100;
			enemy.body = Child(bot, "Body");
			var body = Child(bot, "PlayerBody", typeof(CapsuleCollider));
			body.tag = "DamageReceiver";
			body.GetComponent<CapsuleCollider>().isTrigger = true;
			bot.AddComponent<TutorialEnemyName>().botTeam = team;
			var ragdoll = bot.AddComponent<RagdollScript>();
			ragdoll.playerBody = enemy.body;
			ragdoll.ragdolls = Child(bot, "Ragdolls");
			Child(ragdoll.ragdolls, "Ragdoll", typeof(Rigidbody));
			ragdoll.ragdolls.SetActive(false);
			Arm(bot, team == TutorialEnemyName.BotTeam.Enemy);
		}

		// The avatar the tutorial spawns ("TutorialPlayer"): what PlayerSpawn switches on for the local player, what
		// the tutorial reads (aim, head, IK, weapons, jetpack, radar, XP, the "PlayerBody" that reaches the goal), and what
		// its hits, death and respawn read, as the match avatar has them.
		static GameObject Avatar()
		{
			var player = Root("TutorialPlayer", typeof(PhotonView), typeof(Rigidbody), typeof(Aim), typeof(HeadRotationController),
				typeof(PlayerInfo), typeof(RigidbodyMovement), typeof(Jump), typeof(Jetpack), typeof(Radar), typeof(XPController),
				typeof(TeamController), typeof(PlayerSync), typeof(DeathController), typeof(CustomizationController), typeof(SaveAndRetrieveScore), typeof(PlayerSpawn));
			player.tag = "NetworkedPlayer";
			var body = Child(player, "PlayerBody", typeof(CapsuleCollider));
			body.tag = "Player";
			// Its actions (the ends of its shots go to them).
			var actions = player.AddComponent<PlayerActions>();
			actions.playerBody = body;
			actions.deathShakeProperties = new CameraShakeProperties(1f, 2f);
			actions.cameraSpawnFx = Add<ParticleSystem>(player, "Fx/CameraSpawn");
			var mesh = Child(player, "Mesh", typeof(Animator), typeof(IK), typeof(MeshRenderer));
			mesh.tag = "PlayerMesh";
			var weapons = Child(body, "Weapons", typeof(PhotonView), typeof(WeaponChooser));
			var weapon = BasicWeapon(weapons, true);
			var chooser = weapons.GetComponent<WeaponChooser>();
			chooser.weapons = new[] { weapon.gameObject };
			chooser.ikController = mesh.GetComponent<IK>();
			Child(body, "Items", typeof(PhotonView), typeof(ITM_Items)).GetComponent<ITM_Items>().availableItems = new ITM_BaseItem[0];
			Child(player, "Audio", typeof(AudioListener));
			Child(player, "Pivots/CameraLocator").transform.localPosition = new Vector3(0, 0, -70);
			AvatarPrefab.Mortal(player, body, weapons, mesh);
			player.GetComponent<HeadRotationController>().head = Child(mesh, "Head");
			var customization = player.GetComponent<CustomizationController>();
			customization.RobotMesh = mesh;
			customization.robotShRoot = customization.hatSlot = customization.headSlot = customization.jetpackSlot = customization.skinnedSlot = mesh.transform;
			EngineHost.Prefab(player);
			Resources.Register(player.name, player);
			return player;
		}
	}
}
