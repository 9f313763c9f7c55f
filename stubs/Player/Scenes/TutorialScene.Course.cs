// Stands in for the authored scene "Tutorial": its course from the spawn to the goal (a ledge to jump, the bot that shoots back,
// the steps' triggers with their messages, lights, monitor and metrics, the opening camera pan), the bots' weapons and looks,
// and the tutorial-complete screen with its XP bar.
using System.Collections.Generic;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class TutorialScene
	{
		/// <summary>The course's parts on the level and its HUD; the screen controller's first camera pan.</summary>
		static void Course(GameObject hud, TutorialInitialScreenController screen)
		{
			var ledge = At(Root("Ledge", typeof(BoxCollider)), 12, 1, 0);
			ledge.GetComponent<BoxCollider>().size = new Vector3(2, 3, 10);
			ledge.layer = LayerMask.NameToLayer("Environment");
			if (!Resources.Load("Jetpack/jetpackDefault")) Resources.Register("Jetpack/jetpackDefault", EngineHost.Prefab(new GameObject("jetpackDefault")));

			// Each step: a trigger that the robot's body enters, showing its message, turning its light on and counting the step.
			var center = Child(hud, "Center").transform;
			var monitor = Root("Monitor", typeof(TutorialMonitorAnimator));
			Child(monitor, "Screen", typeof(Animation)).GetComponent<Animation>().clip = new AnimationClip { name = "TutorialMonitor", length = 1 };
			var move = Step("Move", 0, center, "Walk with A and D, or the arrow keys.");
			EventDelegate.Add(move.onEnter, monitor.GetComponent<TutorialMonitorAnimator>().MonitorOn);
			Step("Jump", 8, center, "Jump over the ledge with SPACE.");
			var shoot = Step("Shoot", 18, center, "Aim with the mouse and hold the left button to shoot the bot.");
			var bot = GameObject.Find("Bot");
			EventDelegate.Add(shoot.onEnter, bot.GetComponent<TutorialLight>().DelayedEnable);
			EventDelegate.Add(shoot.onEnter, bot.GetComponent<AnimationEvents>().Play);
			Step("Goal", 45, center, "Reach the goal!");

			// The camera's pan over the course as the player takes over (TutorialCamera returns it to the player).
			var pan = Root("TutorialCamera", typeof(TutorialCamera));
			pan.AddComponent<iTweenPath>().nodes = new List<Vector3> { new Vector3(0, 3, -20), new Vector3(30, 5, -30), new Vector3(60, 5, -40) };
			screen.firstTutorialCamera = pan.GetComponent<TutorialCamera>();
			screen.firstTutorialCamera.tweenDuration = screen.firstTutorialCamera.waitDuration = 0.5f;

			var complete = Gui<TutorialCompleteGUI>(hud, "Complete");
			complete.widget = Widget(complete.gameObject, "Widget");
			Label(complete.widget.gameObject, "Title", "Tutorial complete!");
			var bar = complete.xpBar = new XPBar { container = Widget(complete.widget.gameObject, "XP") };
			bar.foregroundOld = Add<UISprite>(bar.container.gameObject, "Old");
			bar.foregroundNew = Add<UISprite>(bar.container.gameObject, "New");
			bar.lvlLabel = Label(bar.container.gameObject, "Level", "Lvl 1");
			bar.fixedTimeAnimation = true;
			bar.xpIncreaseVelocity = 2;
			Button(complete.widget.gameObject, "Yay", "YAY!", complete.OnYayClick);
		}

		// A step's trigger at x (too tall to jump or fly over), whose entry shows its message (a label under the HUD's center),
		// turns its light on and counts it.
		static ContactTrigger Step(string name, float x, Transform center, string text)
		{
			var step = At(Root("Step" + name, typeof(BoxCollider)), x, 1, 0);
			step.GetComponent<BoxCollider>().size = new Vector3(4, 400, 10);
			step.GetComponent<BoxCollider>().isTrigger = true;
			var trigger = step.AddComponent<ContactTrigger>();
			trigger.runOnceOnEntry = true;
			var message = Root(name + "Message").AddComponent<TutorialMessage>();
			message.centerAnchor = center;
			Label(message.gameObject, "Text", text).gameObject.SetActive(false);
			EventDelegate.Add(trigger.onEnter, message.Show);
			var light = At(Root(name + "Light", typeof(Light)), x, 8, -2).AddComponent<TutorialLight>();
			light.delayTime = 0.5f;
			EventDelegate.Add(trigger.onEnter, light.Enable);
			var metrics = step.AddComponent<TutorialMetrics>();
			metrics.tutorialStepMetrics = name;
			EventDelegate.Add(trigger.onEnter, metrics.RegisterTutorialStep);
			return trigger;
		}

		// A bot's look (the default jetpack on its slot), its aim and IK, and for an enemy its weapon, fired by its shooting
		// animation's event (played from the shooting step on) at the angle it looks to, with an aimed shot's small spread, and
		// the light over it.
		static void Arm(GameObject bot, bool enemy)
		{
			var look = bot.AddComponent<TutorialEnemyCustomization>();
			look.hatSlot = Child(bot, "Body/HatSlot").transform;
			look.jetpackSlot = Child(bot, "Body/JetpackSlot").transform;
			bot.AddComponent<TutorialEnemyAim>().lookToAngle = 180;
			bot.AddComponent<HeadRotationController>().head = Child(bot, "Body/Head");
			bot.AddComponent<TeamController>().bulletTrigger = bot.transform.Find("PlayerBody").gameObject;
			var ik = bot.AddComponent<IK>();
			if (!enemy) return;
			var weapon = BasicWeapon(bot, false);
			weapon.GetComponent<PhotonView>().viewID = bot.GetPhotonView().viewID + 10;
			weapon.spreadPercentage = 0.1f;
			weapon.shakeProperties = new CameraShakeProperties(0, 1);
			var shooter = bot.AddComponent<TutorialEnemyWeapon>();
			shooter.choosenWeapon = weapon;
			shooter.ikScript = ik;
			var animation = bot.AddComponent<TutorialEnemyIKAnimation>();
			animation.weaponScript = shooter;
			animation.bone = Child(bot, "Body/RightHand").transform;
			var events = bot.AddComponent<AnimationEvents>();
			events.message = "Shoot";
			events.every = 1;
			events.enabled = false;
			bot.AddComponent<Light>();
			bot.AddComponent<TutorialLight>().delayTime = 0.5f;
		}

		/// <summary>The match avatar's basic weapon (its parts, fire rate, shake, damage and ammo), active, firing the tutorial's
		/// bullet one at a time; always available with its ammo (which the tutorial makes infinite), or empty.</summary>
		static BulletWeapon BasicWeapon(GameObject parent, bool alwaysAvailable)
		{
			var weapon = AvatarPrefab.Weapon<BulletWeapon>(parent, "#BasicWeapon", GenericWeapon.WeaponType.basic);
			weapon.gameObject.SetActive(true);
			weapon.isAlwaysAvailable = alwaysAvailable;
			weapon.bulletsPerShoot = 1;
			return AvatarPrefab.Arm(weapon, 10, 10, Bullet().GetComponent<GenericBullet>(), 60);
		}

		static GameObject bullet;

		static GameObject Bullet()
		{
			if (bullet) return bullet;
			var go = Root("TutorialBullet", typeof(PhotonView), typeof(Rigidbody), typeof(LineRenderer));
			go.AddComponent<SphereCollider>().radius = 0.25f;
			var b = go.AddComponent<GenericBullet>();
			b.rangeDistance = 100;
			b.destroyFx = Add<ParticleSystem>(go, "DestroyFx");
			return bullet = EngineHost.Prefab(go);
		}
	}
}
