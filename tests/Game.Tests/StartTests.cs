using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The boot and the site lock: the start, from the Player's Bootstrap scene.
public class StartTests : GameTest
{
	readonly List<UserFlowController.State> states = new List<UserFlowController.State>();
	string heading;

	// Starts the game and runs until the level is asked for, noting each flow state and the loading screen's heading then.
	void StartUntilLoadOf(string level)
	{
		Application.LoadLevel("Bootstrap");
		Assert.True(RunUntil(() => Object.FindObjectOfType<LoadingScreenUI>() != null));
		var flow = Object.FindObjectOfType<UserFlowController>();
		var label = GameObject.Find("LoadingScreen/Level/Name").GetComponent<UILabel>();
		flow.onStateChange += () => { states.Add(flow.CurrentState); heading = label.text; };
		Assert.True(RunUntil(() => Application.loadedLevelName == level || LevelLoader.instance.levelCurrentlyLoading == level));
	}

	[Fact]
	public void NewDeviceGoesToTheTutorial()
	{
		StartUntilLoadOf("Tutorial");

		Assert.Null(UserManager.instance.user);
		Assert.Equal(new[] { UserFlowController.State.LoadingTutorial }, states);
		Assert.Equal("Heading to TUTORIAL", heading);
	}

	[Fact]
	public void KnownDeviceGoesToTheLobby()
	{
		Web.State.AddUser("Known", SystemInfo.deviceUniqueIdentifier, "known@example.test", "secret").tutorial_status = "Completed";

		StartUntilLoadOf("Lobby");

		Assert.Equal("Known", UserManager.instance.user.name);
		Assert.Equal(new[] { UserFlowController.State.LoadingLobby }, states);
		Assert.Equal("Heading to LOBBY", heading);
	}

	[Fact]
	public void CheckPiracysAnswerAndTheMissingPongRedirect()
	{
		Application.LoadLevel("Bootstrap");
		// The game clock is kept behind the wall clock until the service's answer is in (frames run faster than real time,
		// and the first request of a process may take a while), then runs on.
		var wall = System.Diagnostics.Stopwatch.StartNew();
		Assert.True(RunUntil(() => { while (Time.time > wall.Elapsed.TotalSeconds) System.Threading.Thread.Sleep(1); return Logged("Application.OpenURL ").Count > 0; }));
		Assert.True(RunUntil(() => Time.time > 5.5f));

		var opened = Logged("Application.OpenURL ");
		// The web service's answer (shouldRedirect) comes first, then no Pong in five seconds redirects again.
		Assert.True(opened.Count >= 2);
		Assert.True(opened[0].time < 5f);
		Assert.True(opened[opened.Count - 1].time >= 5f);
		Assert.All(opened, o => Assert.Equal("http://www.game-site.example/", o.text));
	}
}
