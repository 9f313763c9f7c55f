/*
 * Each test drives a whole match frame by frame through EngineHost. Quickplay enters a match from
 * the lobby, Join and Avatar add and find remote players, EndRound finishes the round, and
 * RunUntil steps frames until its condition holds, with an optional larger limit. Input is
 * simulated by setting keys, axes or buttons, running frames, then releasing them so later frames
 * see nothing held. Assertions read live state: GUI objects found by hierarchy path under Gui,
 * ServerManager's game mode and state, and the Photon room and connection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The match (levels, spawns, movement, both game modes, scoreboard, map vote, menu, kicks), entered from the lobby by Quickplay.
public class MatchTests : GameTest
{
	[Fact]
	public void QuickplayLoadsTheRoomsLevelThroughTheLoadingScreen()
	{
		// Both are filled by the loading screen's animation-finished handler, so they hold the
		// labels shown at that moment, not after the map scene replaces the loading screen.
		string heading = null, mode = null;
		// The user is registered under this device's identifier with the tutorial marked
		// Completed, and the test then expects Bootstrap to end in the connected Lobby.
		Web.State.AddUser("Ace", SystemInfo.deviceUniqueIdentifier, "ace@example.test", "secret1").tutorial_status = "Completed";
		Application.LoadLevel("Bootstrap");
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby" && PhotonNetwork.connected));
		Click("Lobby/Home/Play");
		Assert.True(RunUntil(() => Object.FindObjectOfType<LoadingScreenUI>() != null));
		EngineHost.RunFrames(1);
		Object.FindObjectOfType<LoadingScreenUI>().onLoadingAnimationFinished += () => (heading, mode) = (Text("LoadingScreen/Level/Name"), Text("LoadingScreen/Level/GameMode"));
		Assert.True(RunUntil(() => InMap("HANGAR"), 20));

		// The room property keeps the level name as "Hangar", while the map check and the loading
		// heading use upper case.
		Assert.Equal("Hangar", PhotonNetwork.room.customProperties["Level"]);
		Assert.Equal(("Heading to HANGAR", "DEATHMATCH"), (heading, mode));
		// An exception logged from LoadingScreen.Update fails the test even if the map still
		// loads.
		Assert.DoesNotContain(Logged("Exception"), l => l.text.Contains("LoadingScreen.Update"));
		Assert.IsType<Deathmatch>(ServerManager.instance.gameMode);
		// With only the local player in the room, the round stays in waiting and the waiting label
		// is shown.
		Assert.Equal(ServerManager.GameState.waiting, ServerManager.instance.CurrentGameState);
		Assert.True(PhotonNetwork.isMessageQueueRunning);
		Assert.Equal("WAITING FOR OTHER PLAYERS...", Text(Gui + "WaitingPlayersGUI(Clone)/Label"));
	}

	[Fact]
	public void ThePlayerSpawnsAtASpawnPointAndRespawnsOnClickAfterDying()
	{
		// The color 0xFF0000 passed here must come back on the avatar as Color.red.
		Quickplay(color: 0xFF0000);
		// GetComponentsInChildren returns the Spawn object's own transform first, so Skip(1)
		// leaves only the points; true also includes inactive children.
		var points = GameObject.Find("Spawn").GetComponentsInChildren<Transform>(true).Skip(1).Select(t => t.position).ToList();
		var info = Me.GetComponent<PlayerInfo>();
		Assert.Contains(points, p => Vector3.Distance(p, Me.transform.position) < 0.5f);
		Assert.Equal("Ace", info.playerName);
		Assert.Equal(Color.red, Me.GetComponent<CustomizationColor>().PlayerColor);
		Assert.Equal(Me, GameCamera.instance.player);
		Assert.True(Me.GetComponent<RigidbodyMovement>().enabled);

		// 500 damage is far above the 100 health restored on respawn, so one hit kills.
		Me.GetComponent<PlayerActions>().ApplyEnvironmentalDamage(500);
		EngineHost.RunFrames(2);
		Assert.True(info.IsDead);
		Assert.False(Me.transform.Find("PlayerBody").gameObject.activeSelf);
		// Straight after death the label counts down from 5 seconds; RunUntil then waits for it to
		// turn into the click prompt.
		Assert.Equal("5 SECONDS TO RESPAWN", Text(Gui + "RespawnGUI(Clone)/Label"));
		Assert.True(RunUntil(() => Text(Gui + "RespawnGUI(Clone)/Label") == "CLICK TO RESPAWN!"));
		// The dead body is moved far from every point, so the later position check proves the
		// respawn placed it on a spawn point.
		Me.transform.position = new Vector3(0, 50, 0);
		// Mouse0 stays held until the player is alive and is then released, so the click isn't
		// read again later.
		Input.SetKey(KeyCode.Mouse0, true);
		Assert.True(RunUntil(() => !info.IsDead));
		Input.SetKey(KeyCode.Mouse0, false);
		EngineHost.RunFrames(1);

		Assert.Contains(points, p => Vector3.Distance(p, Me.transform.position) < 0.5f);
		// A fresh respawn is invincible, has full health, counts one death and clears the respawn
		// label.
		Assert.True(info.IsInvencible);
		Assert.Equal(100, info.CurrentHealth);
		Assert.Equal(1, info.CurrentDeaths);
		Assert.Equal("", Text(Gui + "RespawnGUI(Clone)/Label"));
	}

	[Fact]
	public void ThePlayerWalksJumpsAndFlies()
	{
		Quickplay();
		var body = Me.rigidbody;
		var move = Me.GetComponent<RigidbodyMovement>();
		var jetpack = Me.GetComponent<Jetpack>();
		Assert.True(move.isGrounded);
		var start = Me.transform.position;

		// Ten frames of full right input must give at least 5 units/s but never more than
		// maxHorizontalSpeed.
		Input.SetAxis("Horizontal", 1);
		EngineHost.RunFrames(10);
		Assert.InRange(body.velocity.x, 5f, move.maxHorizontalSpeed);
		// Three frames after release the velocity must be near zero, so the robot stops instead of
		// sliding; it must also have moved over one unit right.
		Input.SetAxis("Horizontal", 0);
		EngineHost.RunFrames(3);
		Assert.InRange(body.velocity.x, -0.1f, 0.1f);
		Assert.True(Me.transform.position.x > start.x + 1);

		// The jump takes it up; gravity pulls, and Jump pressed again in the air fires the jetpack.
		Input.SetButton("Jump", true);
		// Jump is held ten frames, then released for ten, so the later press is a fresh one made
		// in the air.
		EngineHost.RunFrames(10);
		Input.SetButton("Jump", false);
		EngineHost.RunFrames(10);
		Assert.False(move.isGrounded);
		Assert.True(Me.transform.position.y > start.y + 3);
		// The fall speed before the second press is the baseline the jetpack must raise; it must
		// also burn fuel.
		float falling = body.velocity.y;
		Input.SetButton("Jump", true);
		EngineHost.RunFrames(10);
		Assert.True(Me.GetComponent<PlayerInfo>().IsJetpackOn);
		Assert.True(body.velocity.y > falling);
		Assert.True(jetpack.fuel < jetpack.maxFuel);
		Input.SetButton("Jump", false);
		// Releasing Jump must switch the jetpack off within two frames.
		EngineHost.RunFrames(2);
		Assert.False(Me.GetComponent<PlayerInfo>().IsJetpackOn);

		// At twice the physics rate, a press in a frame that a frame with no physics step follows is kept for the next step:
		// the robot jumps, and Jump held since the jump doesn't fire the jetpack.
		Assert.True(RunUntil(() => move.isGrounded));
		float ground = Me.transform.position.y;
		// Half the default 0.02 step; finally restores 0.02 even when an assertion throws.
		EngineHost.FrameTime = 0.01f;
		try
		{
			// One frame first shifts where the press falls relative to the physics steps.
			EngineHost.Frame();
			Input.SetButton("Jump", true);
			// Jump stays held all twenty frames: the robot must rise over a unit while the jetpack
			// stays off.
			EngineHost.RunFrames(20);
			Assert.True(Me.transform.position.y > ground + 1);
			Assert.False(Me.GetComponent<PlayerInfo>().IsJetpackOn);
		}
		finally { EngineHost.FrameTime = 0.02f; }
	}

	[Fact]
	public void PlatformsLaunchTeleportsMoveAndTunnelsShowThePlayer()
	{
		Quickplay();
		var body = Me.rigidbody;
		// Walked onto, the jump platform throws the robot high up.
		body.position = GameObject.Find("LevelBase/JumpPlatform").transform.position + new Vector3(-6, 1, 0);
		Input.SetAxis("Horizontal", 1);
		Assert.True(RunUntil(() => body.velocity.y > 50));
		Assert.True(RunUntil(() => Me.transform.position.y > 40));
		Input.SetAxis("Horizontal", 0);

		// Zeroing the velocity keeps the previous launch from carrying into the boost check.
		body.velocity = Vector3.zero;
		body.position = GameObject.Find("LevelBase/BoostPlatform").transform.position + new Vector3(-6, 1, 0);
		Input.SetAxis("Horizontal", 1);
		// The boost platform takes walking away; once input stops, the robot must be moving both
		// right and up.
		Assert.True(RunUntil(() => !Me.GetComponent<RigidbodyMovement>().canWalk));
		Input.SetAxis("Horizontal", 0);
		EngineHost.RunFrames(2);
		Assert.True(body.velocity.x > 0 && body.velocity.y > 0);

		// Walked into and stood in for a while, the teleport takes the robot to the other one.
		body.velocity = Vector3.zero;
		// Eight units right of TeleportA and one below, walking left; passing x < -79 means it
		// stands in the teleport, and input stops there.
		body.position = GameObject.Find("LevelBase/TeleportA").transform.position + new Vector3(8, -1, 0);
		Input.SetAxis("Horizontal", -1);
		Assert.True(RunUntil(() => Me.transform.position.x < -79));
		Input.SetAxis("Horizontal", 0);
		// Reaching x > 70 means the teleport fired; the robot must land within a unit of two units
		// below TeleportB, and TeleportA must then be inactive.
		Assert.True(RunUntil(() => Me.transform.position.x > 70));
		Assert.True(Vector3.Distance(GameObject.Find("LevelBase/TeleportB").transform.position + Vector3.down * 2, Me.transform.position) < 1);
		Assert.False(GameObject.Find("LevelBase/TeleportA").GetComponent<Teleport>().IsActive);

		// Walking left from TeleportB to x < 65 takes the robot into the tunnel, flagged after
		// three frames.
		Input.SetAxis("Horizontal", -1);
		Assert.True(RunUntil(() => Me.transform.position.x < 65));
		Input.SetAxis("Horizontal", 0);
		EngineHost.RunFrames(3);
		Assert.True(Me.GetComponent<PlayerInfo>().isInTunnel);
	}

	[Fact]
	public void ARemotePlayerStartsTheRoundAndTheTimerEndsItWithAWinner()
	{
		Quickplay();
		Assert.Equal(ServerManager.GameState.waiting, ServerManager.instance.CurrentGameState);
		// A second player is enough to start the round: the waiting label clears and the timer has
		// started from 8:00.
		Join("Bob");
		Assert.True(RunUntil(() => ServerManager.instance.CurrentGameState == ServerManager.GameState.playing));
		Assert.Equal("", Text(Gui + "WaitingPlayersGUI(Clone)/Label"));
		Assert.Equal("7:59", Text(Gui + "GameTimer(Clone)/Time"));

		// Two kills make Bob the only scorer, so the round must end with him as winner, the timer
		// at 0:00 and everyone dead and unable to respawn.
		Avatar("Bob").CurrentKills = 2;
		EndRound();
		Assert.True(RunUntil(() => (ServerManager.instance.gameMode as Deathmatch).winner != null));
		Assert.Equal("Bob", (ServerManager.instance.gameMode as Deathmatch).winner.playerName);
		Assert.Equal("0:00", Text(Gui + "GameTimer(Clone)/Time"));
		Assert.All(ServerManager.instance.PlayersInfo, p => Assert.True(p.IsDead && !p.canRespawn));
	}

	[Fact]
	public void TheScoreboardShowsThePlayersByScoreWhileHeldAndAfterTheRound()
	{
		Quickplay();
		Join("Bob", "Carl");
		// The board exists only while ShowScore is held or after the round.
		const string Board = Gui + "ScoreboardGUI(Clone)/DMScoreboard(Clone)";
		Assert.Null(GameObject.Find(Board));
		// Carl 3, Ace 1, Bob 0 give the expected order Carl, Ace, Bob, with the fourth row
		// inactive.
		Avatar("Carl").CurrentKills = 3;
		Me.GetComponent<PlayerInfo>().CurrentKills = 1;
		Input.SetButton("ShowScore", true);
		EngineHost.RunFrames(2);

		var rows = GameObject.Find(Board + "/Grid").transform.Cast<Transform>().ToList();
		// An inactive row yields null, so an unused slot shows up as null in the expected list.
		string Row(int i, string label) => rows[i].gameObject.activeSelf ? rows[i].Find(label).GetComponent<UILabel>().text : null;
		Assert.Equal(new[] { "Carl", "Ace", "Bob", null }, Enumerable.Range(0, 4).Select(i => Row(i, "#2 Name")));
		// Kills are padded to two digits.
		Assert.Equal(new[] { "03", "01", "00" }, Enumerable.Range(0, 3).Select(i => Row(i, "#3 Kills")));
		// Only the local player's row, Ace's second row, shows the Mine marker.
		Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => rows[i].Find("Mine").gameObject.activeSelf));
		Assert.Equal("[00FF00]OK", Row(0, "#7 Connection"));
		Assert.Equal("HANGAR", Text(Board + "/Level"));
		Assert.Equal("PLAYING", Text(Board + "/Status"));

		// Releasing the button removes the board; after EndRound it appears without the button and
		// reads GAME OVER.
		Input.SetButton("ShowScore", false);
		EngineHost.RunFrames(2);
		Assert.Null(GameObject.Find(Board));
		EndRound();
		EngineHost.RunFrames(2);
		Assert.Equal("GAME OVER", Text(Board + "/Status"));
	}

	[Fact]
	public void TheMapVoteChoosesTheNextLevelWhichLoadsAfterTheCountdown()
	{
		Quickplay();
		Join("Bob");
		EndRound();
		const string Vote = Gui + "VoteMapGUI(Clone)/Container/";
		// Waiting for option "2" ensures all three options are built before their labels are read.
		Assert.True(RunUntil(() => GameObject.Find(Vote + "2") != null));
		// Each option becomes a (name, mode) pair; two must be Team Deathmatch and the third
		// Foundry in Deathmatch.
		var maps = Enumerable.Range(0, 3).Select(i => (Text(Vote + i + "/Name"), Text(Vote + i + "/Mode"))).ToList();
		Assert.Equal(2, maps.Count(m => m.Item2 == "Team Deathmatch"));
		Assert.Equal(("Foundry", "Deathmatch"), maps[2]);
		// One frame lets the countdown label show its starting 10.
		EngineHost.RunFrames(1);
		Assert.Equal("10", Text(Vote + "TimeLeft"));

		// Voting for option 1 must count one vote there and none on option 0.
		Click(Vote + "1");
		Assert.True(RunUntil(() => Text(Vote + "1/Votes") == "(1)"));
		Assert.Equal("(0)", Text(Vote + "0/Votes"));
		// When voting ends, one metrics event is sent and the next level is exactly the voted
		// option.
		Assert.True(RunUntil(() => VoteMap.instance.votingEnded));
		Assert.Single(GA.Events, e => e.Name == "Metrics:Vote:Level:VotationCount");
		Assert.Equal(maps[1], (LevelManager.instance.nextLevel.levelName, LevelManager.instance.nextLevel.gameMode));
		Assert.True(RunUntil(() => GameObject.Find(Gui + "NextLevelCountdownGUI(Clone)/Window") != null));
		Assert.Equal("Level " + maps[1].Item1 + " in", Text(Gui + "NextLevelCountdownGUI(Clone)/Window/Level"));
		// The countdown is expected at 10 to 19 seconds when its window first appears.
		Assert.Matches("^1[0-9] Secs$", Text(Gui + "NextLevelCountdownGUI(Clone)/Window/Time"));

		// The next level goes through the LoadingScreen scene; the room's mode property then
		// matches the vote, and both players carry over so the round plays at once.
		Assert.True(RunUntil(() => Application.loadedLevelName == "LoadingScreen", 20));
		Assert.True(RunUntil(() => InMap(maps[1].Item1.ToUpperInvariant()), 20));
		Assert.Equal(maps[1].Item2, PhotonNetwork.room.customProperties["Game Mode"]);
		Assert.Equal(ServerManager.GameState.playing, ServerManager.instance.CurrentGameState);
		Assert.Equal(2, ServerManager.instance.Players.Length);
	}

	[Fact]
	public void TeamDeathmatchAssignsTeamsScoresAndLetsThePlayerChangeTeam()
	{
		Quickplay();
		// NextLevel switches this room to Foundry in Team Deathmatch before anyone else joins.
		NextLevel("Foundry", "Team Deathmatch");
		Assert.IsType<TeamDeathmatch>(ServerManager.instance.gameMode);
		Join("Bob", "Carl");
		// Teams alternate by join order: Ace TeamA, Bob TeamB, Carl TeamA.
		Assert.Equal(new[] { Team.TeamA, Team.TeamB, Team.TeamA }, new[] { "Ace", "Bob", "Carl" }.Select(TeamOf));

		// Two kills registered from Bob's view and one lethal 1000-damage hit from Ace's view on
		// Bob give the expected scores, 1 for TeamA and 2 for TeamB.
		ServerManager.instance.RegisterKill(Avatar("Bob").photonView.viewID, Avatar("Carl").photonView.viewID);
		Avatar("Bob").photonView.RPC("ApplyDamage", Avatar("Bob").photonView.owner, 1000, Me.GetPhotonView().viewID, Vector3.zero, "basic");
		ServerManager.instance.RegisterKill(Avatar("Bob").photonView.viewID, Avatar("Ace").photonView.viewID);
		EngineHost.RunFrames(2);
		Assert.Equal(("1", "2"), (Text(Gui + "TDMTeamScore(Clone)/TeamA"), Text(Gui + "TDMTeamScore(Clone)/TeamB")));

		// From TeamA the widget offers TEAM OVERCLOCK; confirming moves Ace to TeamB, kills him
		// and closes the widget.
		Click(Gui + "ChangeTeamButton(Clone)");
		Assert.Equal("Join TEAM OVERCLOCK?", Text(Gui + "ChangeTeamWidget(Clone)/Label"));
		Click(Gui + "ChangeTeamWidget(Clone)/OK");
		EngineHost.RunFrames(2);
		Assert.Equal(Team.TeamB, TeamOf("Ace"));
		Assert.True(Me.GetComponent<PlayerInfo>().IsDead);
		Assert.Null(GameObject.Find(Gui + "ChangeTeamWidget(Clone)"));

		EndRound();
		// TeamB wins on 2 against 1; on the board TeamA's first entry is Carl, since Ace has left
		// that team.
		Assert.True(RunUntil(() => (ServerManager.instance.gameMode as TeamDeathmatch).winnerTeam == Team.TeamB));
		Input.SetButton("ShowScore", true);
		EngineHost.RunFrames(2);
		const string Board = Gui + "ScoreboardGUI(Clone)/TDMScoreboard(Clone)/";
		Assert.Equal(("1", "2"), (Text(Board + "TeamA/Score"), Text(Board + "TeamB/Score")));
		Assert.Equal("Carl", Text(Board + "TeamA/Grid/#00 - ScoreboardEntry/#2 Name"));
	}

	[Fact]
	public void AnOvercrowdedTeamIsAnnouncedAndADyingPlayerMovedToTheOtherTeam()
	{
		Quickplay();
		NextLevel("Foundry", "Team Deathmatch");
		// Every fired notification's text is collected, so the count tells when each new one
		// arrives.
		var notes = new List<string>();
		InGameNotification.instance.onFiredNotification += n => notes.Add(n.message);
		Join("Bob", "Carl");
		int bob = Avatar("Bob").photonView.viewID;
		// Bob leaving empties TeamB while TeamA keeps Ace and Carl, which makes the game announce
		// TeamA as overcrowded.
		PhotonNetwork.RemovePlayer(PhotonNetwork.otherPlayers.First(p => p.name == "Bob"));
		Assert.True(RunUntil(() => notes.Count == 1));
		Assert.Equal("Your team is overcrowded! You may be allocated to TeamB.", notes[0]);
		// Carl's game tells of his death to Bob, who has left meanwhile.
		ServerManager.instance.photonView.RPC("ShowKill", PhotonTargets.All, bob, Avatar("Carl").photonView.viewID, "basic");

		// Cancel keeps Ace on TeamA; the later death is what moves him, shown by the second
		// notification.
		Click(Gui + "ChangeTeamButton(Clone)");
		Assert.Equal("Join TEAM OVERCLOCK?", Text(Gui + "ChangeTeamWidget(Clone)/Label"));
		Click(Gui + "ChangeTeamWidget(Clone)/Cancel");
		Me.GetComponent<PlayerActions>().ApplyEnvironmentalDamage(500);
		Assert.True(RunUntil(() => notes.Count == 2));
		Assert.Equal("You're now on TEAM OVERCLOCK!", notes[1]);
		Assert.Equal(Team.TeamB, TeamOf("Ace"));

		// With Ace on TeamB and Carl on TeamA, Dan joins TeamA; TeamA then outnumbers TeamB, so a
		// move there is refused and the widget's OK is disabled.
		PhotonNetwork.AddRemotePlayer("Dan");
		Assert.True(RunUntil(() => ServerManager.instance.Players.Length == 3));
		Assert.Equal(Team.TeamA, TeamOf("Dan"));
		Click(Gui + "ChangeTeamButton(Clone)");
		Assert.Equal("TEAM ELECTRIFY\nis too crowded! Sorry :(", Text(Gui + "ChangeTeamWidget(Clone)/Label"));
		Assert.False(GameObject.Find(Gui + "ChangeTeamWidget(Clone)/OK").GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void TheInGameMenuSetsTheGraphicsAndDisconnectsToTheLobby()
	{
		Quickplay();
		Join("Bob");
		const string Menu = Gui + "InGameMenu(Clone)/";
		// The options panel exists only while open.
		Assert.Null(GameObject.Find(Menu + "Options/Panel"));
		Click(Menu + "MenuButton");
		// The sidebar has slid open once its local x reaches 300.
		Assert.True(RunUntil(() => GameObject.Find(Menu + "Sidebar").transform.localPosition.x == 300));
		Click(Menu + "Sidebar/Buttons/Options");
		Assert.NotNull(GameObject.Find(Menu + "Options/Panel"));
		EngineHost.RunFrames(1);
		// High is the selected quality when the panel opens.
		Assert.True(GameObject.Find(Menu + "Options/Panel/3 High").GetComponent<UIToggle>().value);
		// Choosing Low must change the current quality, store 1 under GraphicalQuality and disable
		// the camera's Bloom.
		Click(Menu + "Options/Panel/1 Low");
		Assert.Equal(GraphicalOptions.GraphicQuality.Low, GraphicalOptions.instance.CurrentQuality);
		Assert.Equal(1, PlayerPrefs.GetInt("GraphicalQuality"));
		Assert.False(GameCamera.instance.GetComponent<Bloom>().enabled);
		// Setting the sounds slider must store the value under SFXVolume.
		GameObject.Find(Menu + "Options/Panel/Sounds").GetComponent<UISlider>().value = 0.5f;
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("SFXVolume"));
		// After toggling, the screen is full-screen and the button shows the Windowed sprite.
		Click(Menu + "Options/Panel/FullScreen/Button");
		EngineHost.RunFrames(1);
		Assert.Equal((true, "Windowed"), (Screen.fullScreen, GameObject.Find(Menu + "Options/Panel/FullScreen").GetComponent<UISprite>().spriteName));
		Click(Menu + "Options/Panel/Close");
		Assert.True(RunUntil(() => GameObject.Find(Menu + "Options/Panel") == null));

		Click(Menu + "MenuButton");
		// Confirming the disconnect returns to the lobby outside any room and records
		// PlayerDisconnect as the reason.
		Click(Menu + "Sidebar/Buttons/Disconnect");
		Assert.Equal("Leave the match?", Text(Menu + "Disconnect/Panel/Text"));
		Click(Menu + "Disconnect/Panel/Yes");
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby"));
		Assert.False(PhotonNetwork.inRoom);
		Assert.Equal("PlayerDisconnect", LevelManager.instance.disconnectReason);
		// Bob stays, and his game is now the master's: Play opens the game left behind, and its round runs to its end.
		Click("Lobby/Home/Play");
		// Rejoining the room left behind finds the round playing and the local client no longer
		// master.
		Assert.True(RunUntil(() => InMap("HANGAR") && ServerManager.instance.CurrentGameState == ServerManager.GameState.playing, 20));
		Assert.False(PhotonNetwork.isMasterClient);
		EndRound();
	}

	[Fact]
	public void HighPingIsWarnedInTheChatThenKicked()
	{
		Quickplay();
		var kick = Object.FindObjectOfType<AutoKickController>();
		// The ping is set 100 over the limit, so the controller must react.
		PhotonNetwork.ping = kick.autoKickPingLimit + 100;
		var messages = new List<string>();
		// Chat messages are recorded as "sender: message" to compare with the warnings.
		ChatController.instance.onNewMessageReceived += m => messages.Add(m.sender + ": " + m.message);
		EngineHost.RunFrames(2);
		// Within two frames every warning must arrive in order, sent by SERVER.
		Assert.Equal(kick.autoKickWarningMessages.Select(m => "SERVER: " + m), messages);
		// The kick must come autoKickTimer seconds after the warnings, within half a second either
		// way.
		float warned = Time.time;
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby"));
		Assert.InRange(Time.time - warned, kick.autoKickTimer - 0.5f, kick.autoKickTimer + 0.5f);
		Assert.Equal("AutoKick", LevelManager.instance.disconnectReason);
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void AGameClockFasterThanTheWallClockIsKickedAsASpeedhack()
	{
		// The check runs every checkTime (here 20 s, not the default 10): the third in a row kicks.
		Quickplay();
		// At 20 seconds per check the third falls near 60 seconds, hence the wait of 60 and the 59
		// to 62 range.
		new GameObject("Kick").AddComponent<SpeedhackKick>().checkTime = 20;
		float entered = Time.time;
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby", 60));
		Assert.InRange(Time.time - entered, 59, 62);
		Assert.Equal("SpeedHackKick", LevelManager.instance.disconnectReason);
		// The kicked player must also be reported to the web service as suspicious.
		Assert.True(RunUntil(() => Web.State.SuspiciousPlayers.Count == 1));
	}

	[Fact]
	public void AnotherPlayersJitteredMovementIsReportedAndTheReportedPlayerKicked()
	{
		Quickplay();
		Join("Bob");
		// The check is enabled only on the remote avatar, never on the local one.
		var bob = Avatar("Bob").GetComponent<JitteredMovementKick>();
		Assert.True(bob.enabled);
		Assert.False(Me.GetComponent<JitteredMovementKick>().enabled);
		// Three jumps of 20 units, one per frame, must set the flag to 1.
		for (int i = 0; i < 3; i++)
		{
			bob.rigidbody.position += Vector3.right * 20;
			EngineHost.RunFrames(1);
		}
		Assert.Equal(1f, bob.hasJitteredMovement);

		// The requests the other clients send when they see this player jitter: more than three kick.
		for (int i = 0; i < 3; i++) Me.GetPhotonView().RPC("KickRequest", PhotonNetwork.player);
		EngineHost.RunFrames(2);
		Assert.True(PhotonNetwork.inRoom);
		Me.GetPhotonView().RPC("KickRequest", PhotonNetwork.player);
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby"));
		Assert.Equal("AutoKick", LevelManager.instance.disconnectReason);
	}
}
