using System.Linq;
using UnityEngine;
using Xunit;

// The guest account by nickname, and the tutorial played to its goal or skipped, from the start.
public class TutorialTests : GameTest
{
	// A new device starts the game and reaches the nickname window of the tutorial scene.
	static CreateGuestAccountWindow NicknameWindow()
	{
		Application.LoadLevel("Bootstrap");
		Assert.True(RunUntil(() => Object.FindObjectOfType<LandingWindow>() is LandingWindow w && !w.IsClosed));
		Click("TutorialGUI/Landing/Play");
		var window = Object.FindObjectOfType<CreateGuestAccountWindow>();
		Assert.True(RunUntil(() => !window.IsClosed && window.manager.currentWindow == window));
		return window;
	}

	static string Submit(CreateGuestAccountWindow window, string nickname)
	{
		window.nicknameInput.value = nickname;
		Click("TutorialGUI/CreateGuestAccount/Register");
		return window.errorBox.messageLabel.text;
	}

	[Fact]
	public void NicknameCreatesTheGuestAndBeginsTheTutorial()
	{
		var window = NicknameWindow();

		Assert.Equal("Verifying...", Submit(window, "Ace_Pilot"));
		Assert.True(RunUntil(() => TutorialManager.instance.tutorialStarted));

		var user = Web.State.Users.Single();
		Assert.Equal(("Ace_Pilot", SystemInfo.deviceUniqueIdentifier, true), (user.name, user.device, user.is_guest));
		Assert.Equal(user.id, UserManager.instance.user.id);
		// The robot wakes up and the player takes over: the level's HUD shows and the windows go.
		Assert.True(RunUntil(() => GameObject.Find("LevelGUI/HUD/Skip") != null && GameObject.Find("TutorialGUI") == null));
	}

	[Fact]
	public void NicknamesThatBreakTheRuleAreRefused()
	{
		var window = NicknameWindow();

		Assert.Equal("Nickname too short.", Submit(window, "Al"));
		Assert.Equal("The nickname can't start with a number.", Submit(window, "7up"));
		Assert.Equal("Invalid nickname.", Submit(window, "Ace!"));
		Web.State.AddUser("Taken", "another device");
		Submit(window, "taken");
		Assert.True(RunUntil(() => window.errorBox.messageLabel.text == "Nickname taken."));
		Assert.Single(Web.State.Users);
		Assert.False(TutorialManager.instance.tutorialStarted);
	}

	// The new guest's tutorial, from its nickname until the player has the controls.
	static GameObject PlayAsGuest(string nickname)
	{
		Submit(NicknameWindow(), nickname);
		Assert.True(RunUntil(() => GameObject.Find("TutorialGUI") == null && GameCamera.instance.enabled, 20));
		return ServerManager.instance.Player;
	}

	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		EngineHost.Frame();
		Input.SetKey(key, false);
	}

	[Fact]
	public void TheGoalConcludesTheTutorialWithItsRewardAndTheLobbyFollows()
	{
		var player = PlayAsGuest("Ace_Pilot");
		// A guest 1 XP short of the tutorial's maximum; the exit dialog is opened by Skip and left open.
		(UserManager.instance.user.xp, player.GetComponent<XPController>().initialXp) = (999, 999);
		Click("LevelGUI/HUD/Skip/Button");
		// The robot walks, jumps the ledge and stops past it; each step's trigger shows its message and turns its light on.
		Input.SetAxis("Horizontal", 1);
		Assert.True(RunUntil(() => player.transform.position.x > 7));
		Input.SetButton("Jump", true);
		EngineHost.RunFrames(1);
		Input.SetButton("Jump", false);
		Assert.True(RunUntil(() => player.transform.position.x > 20 && player.GetComponent<RigidbodyMovement>().isGrounded));
		Input.SetAxis("Horizontal", 0);
		Assert.True(GameObject.Find("LevelGUI/HUD/Center/ShootMessage/Text").activeInHierarchy);
		Assert.True(GameObject.Find("JumpLight").light.enabled);
		// The bot's shot hurts the robot; the robot's aimed, held fire takes the bot down: its name tag goes and the kill feed names the player.
		var bot = GameObject.Find("Bot");
		Assert.True(RunUntil(() => player.GetComponent<PlayerInfo>().CurrentHealth == 90));
		Input.mousePosition = Camera.main.WorldToScreenPoint(bot.transform.position);
		Input.SetKey(KeyCode.Mouse0, true);
		Assert.True(RunUntil(() => GameObject.Find("Bot") == null && Object.FindObjectsOfType<TutorialBotNameEntry>().Length == 1));
		Input.SetKey(KeyCode.Mouse0, false);
		Assert.Equal("Ace_Pilot", Object.FindObjectOfType<KillzoneEntry>().playerOneName.text);

		// On to the goal: the reward and the tutorial-complete screen show.
		Input.SetAxis("Horizontal", 1);
		var reward = Object.FindObjectOfType<TutorialReward>();
		Assert.True(RunUntil(() => reward.itemRewardScreen.text.text == "You won Antenna Hat!"));
		Input.SetAxis("Horizontal", 0);
		Assert.NotNull(GameObject.Find("LevelGUI/HUD/Complete/Widget/Title"));
		Assert.True(TutorialManager.instance.concludedTutorial);
		var user = Web.State.Users[0];
		Assert.Equal("Completed", user.tutorial_status);
		Assert.Equal(new[] { "antenna_hat" }, user.items.Select(id => Web.State.Items.First(i => i.id == id).name));
		// The 1 XP fills the bar to the next level in the animation's time; the exit after the goal skips nothing.
		Assert.True(RunUntil(() => Text("LevelGUI/HUD/Complete/Widget/XP/Level") == "Lvl 2", 5));
		int errors = Logged("Exception").Count;
		Click("LevelGUI/HUD/Exit/Panel/Yes");
		Assert.Equal(errors, Logged("Exception").Count);
		Assert.DoesNotContain(GA.Events, e => e.Name == "Metrics:Retention:Tutorial:Skipped");

		// Clicks go from the congratulations to the reward, then on: the guest is asked to save the account.
		Assert.True(RunUntil(() => reward.clickToContinue.enabled));
		Press(KeyCode.Mouse0);
		Assert.True(RunUntil(() => reward.clickToContinue.enabled));
		Press(KeyCode.Mouse0);
		var update = Object.FindObjectOfType<AccountUpdateWindow>();
		Assert.True(RunUntil(() => update != null && update.manager.currentWindow == update && !update.IsClosed));
		Assert.Equal("Ace_Pilot, save your account", update.titleLabel.text);

		update.emailInput.value = "ace@example.test";
		update.passwordInput.value = update.confirmPasswordInput.value = "secret1";
		Click("TutorialGUI/AccountUpdate/Update");
		Assert.True(RunUntil(() => LevelLoader.instance.levelCurrentlyLoading == "Lobby" || Application.loadedLevelName == "Lobby"));
		Assert.False(user.is_guest);
		// The XP is raised to the tutorial's maximum (sent after the SetXP of the old XP that the end of the game sends).
		Assert.True(RunUntil(() => user.xp == 1000));
	}

	[Fact]
	public void SkippingTheTutorialGoesToTheLobby()
	{
		// A full account that has not been through the tutorial comes to it with the controls at once.
		var user = Web.State.AddUser("Known", SystemInfo.deviceUniqueIdentifier, "known@example.test", "secret");
		Application.LoadLevel("Bootstrap");
		Assert.True(RunUntil(() => Object.FindObjectOfType<ServerManager>()?.Player != null && GameObject.Find("LevelGUI/HUD/Skip") != null));

		Click("LevelGUI/HUD/Skip/Button");
		Assert.True(RunUntil(() => GameObject.Find("LevelGUI/HUD/Exit/Panel") != null));
		Click("LevelGUI/HUD/Exit/Panel/Yes");
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby"));
		Assert.True(RunUntil(() => user.tutorial_status == "Skipped"));
		Assert.Empty(user.items);
	}
}
