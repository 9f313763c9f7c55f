/*
 * Drives a match entered by Quickplay with a second player, Bob, joined, and checks what each
 * event gives: the announcer's lines for a rival, a shutdown, multi-kills, a spree and domination;
 * the XP toast and the XP saved to the web service; the daily mission's HUD, saved progress and
 * coin reward; chat coloured by team and kept in the room's properties across levels; and the
 * shared death screenshot and win. Each test makes kills through Kill and then waits with RunUntil
 * for results that reach the HUD and the web service over later frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Announcements, XP, daily missions, chat and share, in a match entered by Quickplay.
public class AnnounceTests : GameTest
{
	// A kill with the killer's weapon of that type: this player's death to all as the killer's bullet sends it, or this
	// player's hit on a joined robot, whose owner's game credits the kill; then the victim's revival after respawning.
	static void Kill(string victim, GameObject killer, GenericWeapon.WeaponType weapon = GenericWeapon.WeaponType.basic)
	{
		// The name Ace picks this client's own player; any other name is looked up with Avatar.
		var dead = victim == "Ace" ? Me.GetComponent<PlayerInfo>() : Avatar(victim);
		int killerId = killer.GetPhotonView().viewID;
		var chooser = killer.GetComponentInChildren<WeaponChooser>();
		// The killer switches to the first entry of AllWeaponsScript of this type, so the weapon
		// held matches the type named in the RPC; with no such entry FindIndex gives -1.
		chooser.SelectWeapon(System.Array.FindIndex(chooser.AllWeaponsScript, w => w.weaponType == weapon));
		if (dead.photonView.isMine) dead.photonView.RPC("SetDead", PhotonTargets.All, true, killerId, weapon.ToString(), 0);
		else dead.photonView.RPC("ApplyDamage", dead.photonView.owner, 1000, killerId, Vector3.zero, weapon.ToString());
		// One frame runs between the death and the revive, so the death is handled while the
		// victim is still dead.
		EngineHost.RunFrames(1);
		// AllBuffered keeps the revive in the room's buffer, so clients that join later also get
		// it.
		dead.transform.Find("RespawnController").gameObject.GetPhotonView().RPC("Revive", PhotonTargets.AllBuffered);
	}

	[Fact]
	public void RivalsStreaksMultiKillsShutDownsAndDominationAreAnnounced()
	{
		Quickplay();
		Join("Bob");
		var announced = new List<string>();
		Announcer.instance.onNewAnnouncement += e => announced.Add(e.text);
		// Bob kills Ace three times, which makes Bob Ace's rival before Ace strikes back.
		for (int i = 0; i < 3; i++) Kill("Ace", Avatar("Bob").gameObject);
		EngineHost.RunSeconds(0.5f);
		// With a streak of 3 on Bob, Ace's first kill of him is announced as a shutdown and, Bob
		// being the rival, as a kill of the rival too.
		Avatar("Bob").currentKillStreak = 3;
		for (int i = 0; i < 3; i++) Kill("Bob", Me);
		EngineHost.RunFrames(1);
		// Bob's client, where Ace has become his rival, tells this one.
		Avatar("Bob").photonView.RPC("SetDominating", PhotonNetwork.player, true);
		// Seven lines in all: one for the rival, five for Ace's three kills (shutdown and rival
		// kill on the first, double kill on the second, spree and triple kill on the third) and
		// one for domination.
		Assert.True(RunUntil(() => announced.Count == 7));
		Assert.Equal(new[] { "[ff0000]Bob[ffffff] is now your rival!", "Ace SHUT DOWN Bob", "You killed your rival [ff0000]Bob[ffffff]!",
			"Ace GOT A DOUBLE KILL", "Ace IS ON A KILLING SPREE", "Ace GOT A TRIPLE KILL", "You are dominating [ff0000]Bob[ffffff]!" }, announced);
		// The announcer's label keeps the newest line.
		Assert.Equal("You are dominating [ff0000]Bob[ffffff]!", Text(Gui + "AnnouncerGUI(Clone)/Label"));
	}

	[Fact]
	public void KillsGiveXPWithAToastWhichIsSavedAndShownAfterTheGame()
	{
		// Seeded at 990 XP, one kill worth 10 brings Ace to exactly 1000, which the post-game bar
		// shows as level 2.
		var ace = Quickplay(seed: u => u.xp = 990);
		Join("Bob");
		Kill("Bob", Me);
		Assert.True(RunUntil(() => Text(Gui + "ToastGUI(Clone)/XPToast(Clone)/Label") == "+ 10 XP!"));
		// UserManager's user holds the client's copy at once; ace, the web service's record,
		// changes only once the game sends its XP.
		Assert.Equal(1000, UserManager.instance.user.xp);
		Assert.True(RunUntil(() => ace.xp == 1000, 20));

		EndRound();
		Assert.True(RunUntil(() => Text(Gui + "PostGameXPBar(Clone)/Level") == "Lvl 2"));
		Assert.Contains(GA.Events, e => e.Name == "Metrics:Retention:UserLeveledUp:Level_2");
		// The XP of the time played, sent at the end of the game.
		Assert.True(RunUntil(() => ace.xp > 1000));
		Assert.InRange(ace.xp, 1000.5f, 1010);
	}

	[Fact]
	public void TheDailyMissionCountsKillsOfItsWeaponAndIsSavedAndShown()
	{
		// The seeded progress keeps its default day, today, so the web service's Daily keeps it
		// rather than starting a new one: 8 of the 10 kills of Missions[0] are already done.
		var ace = Quickplay(seed: u => u.daily = new WebService.WebServiceState.Progress { user_id = u.id, mission = Web.State.Missions[0], progress_quantity = 8 });
		const string Hud = Gui + "MissionHUD(Clone)/";
		Assert.True(RunUntil(() => Text(Hud + "Description") == "Destroy 10 robots with the basic gun"));
		Assert.Equal(("8", "/10", "50"), (Text(Hud + "Progress"), Text(Hud + "Target"), Text(Hud + "Reward")));
		Assert.Null(GameObject.Find(Hud + "Completed"));
		Join("Bob");
		// The rocket kill leaves the count at 8, since the mission counts only kills with the
		// basic gun; the basic kill after it makes 9.
		Kill("Bob", Me, GenericWeapon.WeaponType.rocket);
		Kill("Bob", Me);
		Assert.True(RunUntil(() => ace.daily.progress_quantity == 9));
		Assert.Equal("9", Text(Hud + "Progress"));
		int coins = ace.p_currency;
		// The tenth kill completes the mission, and the web service adds the reward of 50 coins
		// once, as UpdateProgress pays only on the change to completed.
		Kill("Bob", Me);
		Assert.True(RunUntil(() => ace.daily.completed));
		Assert.Equal(coins + 50, ace.p_currency);
		Assert.NotNull(GameObject.Find(Hud + "Completed"));
		// Once complete, the HUD shows the completed mark in place of the progress count.
		Assert.Null(GameObject.Find(Hud + "Progress"));

		EndRound();
		const string Entry = Gui + "PostGameMissionFeedbackGUI(Clone)/Grid/PostGameMissionEntry(Clone)/";
		Assert.True(RunUntil(() => Text(Entry + "Description") == "Destroy 10 robots with the basic gun"));
		Assert.NotNull(GameObject.Find(Entry + "Completed"));
		Assert.Null(GameObject.Find(Entry + "Progress"));
	}

	[Fact]
	public void ChatMessagesShowInTeamColoursWithTypingFeedbackAndAreKeptForLateJoiners()
	{
		Quickplay();
		// Team Deathmatch gives the players teams, so their names are coloured by team.
		NextLevel("Foundry", "Team Deathmatch");
		Join("Bob");
		var lines = GameObject.Find(Gui + "InGameChat(Clone)/Text").GetComponent<UITextList>().lines;
		Assert.Equal("[00FF00]Bob has joined the room![FFFFFF]", lines.Last());

		Click(Gui + "InGameChat(Clone)/Input");
		EngineHost.RunFrames(1);
		Assert.True(Me.GetComponent<PlayerInfo>().isTyping);
		// The colour tag typed is dropped from the sent line: "hi [ff0000]all" shows as "hi all".
		Type(Gui + "InGameChat(Clone)/Input", "hi [ff0000]all");
		// Return is held for one frame and released, which sends the line and ends typing.
		Input.SetKey(KeyCode.Return, true);
		EngineHost.RunFrames(1);
		Input.SetKey(KeyCode.Return, false);
		EngineHost.RunFrames(1);
		Assert.False(Me.GetComponent<PlayerInfo>().isTyping);
		Assert.Equal("[00FF00][-][0000FF]Ace[-]: hi all[FFFFFF]", lines.Last());
		// Bob's client: he types (his sync tells), then sends.
		Avatar("Bob").isTyping = true;
		EngineHost.RunFrames(1);
		Assert.Single(GameObject.Find(Gui + "TypingFeedbackGUI(Clone)").GetComponentsInChildren<TypingFeedbackEntry>().Where(e => e.container.gameObject.activeSelf));
		// The sender comes as name@team, here TeamB, which gives Bob's name the other team's
		// colour.
		GameObject.Find("Chat").GetPhotonView().RPC("SendChatMessage", PhotonTargets.All, "gg", "Bob@TeamB");
		Assert.Equal("[00FF00][-][FF0000]Bob[-]: gg[FFFFFF]", lines.Last());

		// The room's ChatText property holds each line as name@team$text, and the next level
		// rebuilds the chat from it, colours included.
		Assert.Equal(new[] { "Ace@TeamA$hi all", "Bob@TeamB$gg" }, PhotonNetwork.room.customProperties["ChatText"] as string[]);
		NextLevel("Hangar", "Deathmatch");
		Assert.Equal(new[] { "[00FF00][-][0000FF]Ace[-]: hi all[FFFFFF]", "[00FF00][-][FF0000]Bob[-]: gg[FFFFFF]" },
			GameObject.Find(Gui + "InGameChat(Clone)/Text").GetComponent<UITextList>().lines);
	}

	[Fact]
	public void AWinAndADeathScreenshotAreSharedOnTheSocialService()
	{
		Quickplay();
		Join("Bob");
		var notes = new List<string>();
		InGameNotification.instance.onFiredNotification += n => notes.Add(n.message);
		Avatar("Bob").transform.position = new Vector3(81, 29, 0);
		Kill("Ace", Avatar("Bob").gameObject);
		// The heat map records the kill at 80, 30 though Bob stands at 81, 29.
		Assert.Equal(new Vector3(80, 30, 0), GA.Events.Last(e => e.Name == "HeatMap:Kill").Value);
		const string Shot = Gui + "ShareScreenShotGUI(Clone)/";
		Assert.True(RunUntil(() => GameObject.Find(Shot + "Container/Share") != null));
		// The shot shown is the very texture GameCamera took at the death.
		Assert.Same(GameCamera.instance.DeathScreenshot, GameObject.Find(Shot + "Container/Screenshot").GetComponent<UITexture>().mainTexture);
		// Sharing asks the sign-in service for the publishing permission; once granted, the confirmation opens and uploads the shot.
		Click(Shot + "Container/Share");
		Assert.True(RunUntil(() => GameObject.Find(Shot + "Confirm") != null));
		Click(Shot + "Confirm/Upload");
		Assert.True(RunUntil(() => notes.Contains("Screenshot successfully shared!")));

		// Two kills of Bob against his one of Ace leave Ace ahead when the round ends.
		Kill("Bob", Me);
		Kill("Bob", Me);
		EndRound();
		const string Win = Gui + "ShareWinGUI(Clone)/Container/";
		Assert.True(RunUntil(() => Text(Win + "Result") == "YOU WIN!"));
		Click(Win + "Share");
		Assert.True(RunUntil(() => notes.Contains("Share successful")));

		// The screenshot key posts the screen as a photo.
		Input.SetKey(KeyCode.S, true);
		EngineHost.RunFrames(2);
		// Two photo posts are logged: the death screenshot uploaded above and this one.
		Assert.Equal(2, Logged("Facebook stand-in: API POST me/photos (").Count);
	}
}
