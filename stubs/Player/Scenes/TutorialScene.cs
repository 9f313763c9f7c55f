// Stands in for the authored scene "Tutorial": the account windows over the sleeping robot, the tutorial level (spawn
// point, goal, bots, camera positions), its HUD (skip, exit dialog, reward popup) and the avatar prefab it spawns.
using System;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static class TutorialScene
	{
		public static void Build()
		{
			ItemTextureLoader.baseItemImageUrl = PlayerSetup.WebServiceUrl + "images";
			// The level: game mode (ServerManager reads it in its Awake), camera, positions, spawn point, goal, bots.
			var logic = Root("Game Mode Logic");
			logic.tag = "Game Mode Logic";
			View(Child(logic, "Deathmatch", typeof(Deathmatch)), 1).SetActive(false);
			View(Root("ServerManager", typeof(ServerManager)), 2);
			Root("GraphicalOptions", typeof(GraphicalOptions));
			Root("ItemTextureLoader", typeof(ItemTextureLoader));
			var camera = Root("Main Camera", typeof(Camera), typeof(Glow11.Glow11), typeof(Bloom), typeof(GameCamera));
			camera.tag = "MainCamera";
			Root("DeathCameraPosition").tag = "DeathCameraPosition";
			At(Root("TutorialEndCameraPosition"), 60, 5, -40).tag = "TutorialEndCameraPosition";
			var spawns = View(Root("Spawns"), 3);
			var instantiate = spawns.AddComponent<TutorialInstantiate>();
			instantiate.PlayerAvatar = Avatar().transform;
			Child(spawns, "Spawn");
			var goal = At(Root("Goal", typeof(BoxCollider), typeof(TutorialGoal)), 60, 0, 0);
			goal.GetComponent<BoxCollider>().isTrigger = true;
			Root("TutorialManager", typeof(TutorialManager), typeof(TutorialWeaponScripts), typeof(TutorialRadarRange));
			var creature = Root("Creature", typeof(Animator));
			Bot("Bot", 4, 20, TutorialEnemyName.BotTeam.Enemy);
			Bot("Ally", 5, 10, TutorialEnemyName.BotTeam.Ally);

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
			Button(hud, "Exit/Panel/Yes", "", exit.HandleDisconnect);
			Button(hud, "Exit/Panel/No", "", exit.Hide);
			var skip = Gui<SkipTutorialGUI>(hud, "Skip");
			Button(skip.gameObject, "Button", "", skip.OnSkipTutorialClick);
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

			// The account windows, with the camera's place over the robot and before the account form.
			var gui = Root("TutorialGUI", typeof(UIRoot), typeof(Animator));
			var windows = gui.AddComponent<WindowManager>();
			var screen = gui.AddComponent<TutorialInitialScreenController>();
			screen.tutInstantiate = instantiate;
			screen.tutorialCamera = At(Root("TutorialCameraPosition"), 0, 3, -20).transform;
			screen.createAccountCameraPosition = At(Root("CreateAccountCameraPosition"), -5, 3, -20).transform;
			screen.guiAnimator = gui.GetComponent<Animator>();
			screen.tutorialRobotAnimator = creature.GetComponent<Animator>();
			screen.levelBase = level;

			var landing = Window<LandingWindow>(gui, "Landing");
			Button(landing.gameObject, "Play", "PLAY", landing.OnPlay);
			Button(landing.gameObject, "Login", "LOGIN", landing.OnLogin);

			var create = Window<CreateGuestAccountWindow>(gui, "CreateGuestAccount");
			create.nicknameInput = TextInput(create.gameObject, "Nickname");
			EventDelegate.Add(create.nicknameInput.onSubmit, create.OnNicknameSubmit);
			create.registerButton = Button(create.gameObject, "Register", "OK", create.CreateGuestAccount);
			Button(create.gameObject, "Login", "LOGIN", create.GoToLogin);
			create.errorBox = Error(create.gameObject);

			var login = Window<LoginWindow>(gui, "Login");
			Credentials(login, "Login", login.Login);
			Button(login.gameObject, "Forgot", "FORGOT PASSWORD", login.ForgotPassword);
			Button(login.gameObject, "CreateAccount", "PLAY AS GUEST", login.CreateAcc);

			var forgot = Window<ForgotPasswordWindow>(gui, "ForgotPassword");
			forgot.emailInput = TextInput(forgot.gameObject, "Email");
			forgot.errorBox = Error(forgot.gameObject);
			Button(forgot.gameObject, "OK", "OK", forgot.OnOK);
			Button(forgot.gameObject, "Back", "BACK", forgot.OnBack);

			var update = Window<AccountUpdateWindow>(gui, "AccountUpdate");
			Credentials(update, "Create", update.UpdateAccount);
			update.titleLabel = Label(update.gameObject, "Title");
			update.confirmPasswordInput = TextInput(update.gameObject, "ConfirmPassword");
			EventDelegate.Add(update.emailInput.onChange, update.OnEmailChange);
			update.backButton = Widget(update.gameObject, "Back");
			Button(update.gameObject, "Login", "LOGIN", update.GoToLogin);
			update.emailWarning = Add<GUIStatePopup>(update.gameObject, "EmailWarning");
			update.emailTypoCheck = Add<EmailTypoPopup>(update.gameObject, "EmailTypo");
			update.emailTypoCheck.animator = update.emailTypoCheck.gameObject.AddComponent<Animator>();
			update.emailTypoCheck.label = Label(update.emailTypoCheck.gameObject, "Label");
			Button(update.emailTypoCheck.gameObject, "Fix", "", update.FixEmail);

			windows.windows = new System.Collections.Generic.List<Window> { landing, create, login, forgot, update };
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

		static T Gui<T>(GameObject parent, string path) where T : GUIWidget
		{
			var w = Add<T>(parent, path);
			w.widgetPlatforms = new WidgetPlatforms();
			return w;
		}

		static T Window<T>(GameObject parent, string path) where T : NGUIWindow
		{
			var w = Add<T>(parent, path);
			w.widget = w.gameObject.AddComponent<UIWidget>();
			return w;
		}

		static ErrorBox Error(GameObject window) =>
			new ErrorBox { background = Add<UISprite>(window, "Error"), messageLabel = Label(window, "Error/Message") };

		static void Credentials(CredentialsWindow w, string button, EventDelegate.Callback submit)
		{
			w.emailInput = TextInput(w.gameObject, "Email");
			w.passwordInput = TextInput(w.gameObject, "Password");
			w.createButton = Button(w.gameObject, button, button.ToUpperInvariant(), submit);
			w.errorBox = Error(w.gameObject);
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
			Child(bot, "PlayerBody", typeof(BoxCollider)).tag = "DamageReceiver";
			bot.AddComponent<TutorialEnemyName>().botTeam = team;
			var ragdoll = bot.AddComponent<RagdollScript>();
			ragdoll.playerBody = enemy.body;
			ragdoll.ragdolls = Child(bot, "Ragdolls");
			Child(ragdoll.ragdolls, "Ragdoll", typeof(Rigidbody));
			ragdoll.ragdolls.SetActive(false);
		}

		// The avatar the tutorial spawns ("TutorialPlayer"): what PlayerSpawn switches on for the local player and what
		// the tutorial reads (aim, head, IK, weapons, jetpack, radar, XP, the "PlayerBody" that reaches the goal).
		static GameObject Avatar()
		{
			var player = Root("TutorialPlayer", typeof(PhotonView), typeof(Rigidbody), typeof(Aim), typeof(HeadRotationController),
				typeof(PlayerInfo), typeof(RigidbodyMovement), typeof(Jump), typeof(Jetpack), typeof(Radar), typeof(XPController),
				typeof(TeamController), typeof(PlayerSync), typeof(DeathController), typeof(CustomizationController), typeof(SaveAndRetrieveScore), typeof(PlayerSpawn));
			player.tag = "NetworkedPlayer";
			var body = Child(player, "PlayerBody", typeof(BoxCollider));
			body.tag = "Player";
			player.GetComponent<TeamController>().bulletTrigger = body;
			var mesh = Child(player, "Mesh", typeof(Animator), typeof(IK), typeof(MeshRenderer));
			mesh.tag = "PlayerMesh";
			var weapons = Child(body, "Weapons", typeof(PhotonView), typeof(WeaponChooser));
			var weapon = Child(weapons, "#BasicWeapon", typeof(PhotonView), typeof(ParticleSystem), typeof(BulletWeapon)).GetComponent<BulletWeapon>();
			weapon.FireFx = weapon.GetComponent<ParticleSystem>();
			Child(weapon.gameObject, "Weapon");
			weapon.baseJoint = Child(weapon.gameObject, "BaseJoint");
			weapon.barrelJoint = Child(weapon.gameObject, "BarrelJoint");
			weapon.projectileSpot = Child(weapon.gameObject, "ProjectileSpot/Target");
			weapon.projectileSpot = weapon.projectileSpot.transform.parent.gameObject;
			var chooser = weapons.GetComponent<WeaponChooser>();
			chooser.weapons = new[] { weapon.gameObject };
			chooser.ikController = mesh.GetComponent<IK>();
			Child(body, "Items", typeof(PhotonView), typeof(ITM_Items)).GetComponent<ITM_Items>().availableItems = new ITM_BaseItem[0];
			Child(player, "Audio", typeof(AudioListener));
			Child(player, "Pivots/CameraLocator");
			player.GetComponent<HeadRotationController>().head = Child(mesh, "Head");
			var customization = player.GetComponent<CustomizationController>();
			customization.RobotMesh = mesh;
			customization.robotShRoot = customization.hatSlot = customization.headSlot = customization.jetpackSlot = customization.skinnedSlot = mesh.transform;
			EngineHost.Prefab(player);
			UnityEngine.Resources.Register(player.name, player);
			return player;
		}
	}
}
