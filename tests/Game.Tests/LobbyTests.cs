/*
 * Starts the game from its Bootstrap level with accounts and rooms set up beforehand, then works
 * the lobby through its buttons and popups. The results are checked on both sides: the Photon room
 * joined or created with its properties, and the requests, friends, notifications and feedback in
 * the web service state. Users are made straight in the web service state, and OthersGame builds
 * other clients' rooms before the start. StartInLobby then waits until this device's account is
 * found and connected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ExitGames.Client.Photon;
using UnityEngine;
using WebService;
using Xunit;

// Matchmaking, friends, notifications, feedback, options, news and game links, from the start on the stand-ins.
public class LobbyTests : GameTest
{
	/// <summary>
	/// SendMessage calls OnClick on the child's components, as a click on it would.
	/// </summary>
	static void Click(Component c, string child) => c.transform.Find(child).gameObject.SendMessage("OnClick");
	/// <summary>
	/// Gives the first live component of that type that matches, or null when none is shown.
	/// </summary>
	static T Shown<T>(System.Func<T, bool> which) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(which);

	WebServiceState.User User(string name, bool onThisDevice = false)
	{
		var u = Web.State.AddUser(name, onThisDevice ? SystemInfo.deviceUniqueIdentifier : null, name.ToLower() + "@example.test", "secret1");
		u.tutorial_status = "Completed";
		return u;
	}

	/// <summary>
	/// Both friend lists get the other's id, as a confirmed request leaves them.
	/// </summary>
	static void Befriend(WebServiceState.User a, WebServiceState.User b) { a.friends.Add(b.id); b.friends.Add(a.id); }

	// The user of this device, from the start to the lobby, connected to the game server.
	void StartInLobby(WebServiceState.User me)
	{
		Application.LoadLevel("Bootstrap");
		// A player name equal to the user's id shows that the start found this device's account.
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby" && PhotonNetwork.connected && PhotonNetwork.playerName == me.id.ToString()));
	}

	// Another client's game (listed in the lobby as PhotonController lists its own) with these players in it.
	static void OthersGame(string name, int maxPlayers, params int[] ids)
	{
		// Each room is made on a fresh connection and left again, so this client is out of it and
		// disconnected before its own start; the properties named in the last argument are the
		// ones listed in the lobby.
		PhotonNetwork.ConnectUsingSettings("1.0");
		var inside = ids.Select(i => i.ToString()).ToArray();
		PhotonNetwork.CreateRoom(name, true, true, maxPlayers, new Hashtable { ["PlayersInside"] = inside, ["Level"] = "Foundry", ["Game Mode"] = "Deathmatch" },
			new[] { "PlayersInside", "Level", "Game Mode" });
		foreach (var id in inside) PhotonNetwork.AddRemotePlayer(id);
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		EngineHost.RunFrames(1);
	}

	// The connecting popup opens (the game's level is loaded before its opening animation ends).
	static bool Connecting() => Object.FindObjectOfType<PopupWindowManager>().currentWindow is LobbyConnectingWindow;

	/// <summary>
	/// A null room accepts any room.
	/// </summary>
	static bool LoadsGame(string room) => PhotonNetwork.inRoom && (room == null || PhotonNetwork.room.name == room) && Application.loadedLevelName == "LoadingScreen";

	[Fact]
	public void CreateOpensAGameOnTheFirstMapAndLoadsIt()
	{
		var me = User("Ace", true);
		StartInLobby(me);
		Click("Lobby/Home/Create");
		Assert.True(Connecting());
		Assert.True(RunUntil(() => LoadsGame(null)));
		Assert.Equal(10, PhotonNetwork.room.maxPlayers);
		Assert.Equal("Hangar", PhotonNetwork.room.customProperties["Level"]);
		Assert.Equal("Deathmatch", PhotonNetwork.room.customProperties["Game Mode"]);
		// In the game the room lists who is inside, which the duplicate-login check reads.
		Assert.True(RunUntil(() => PhotonNetwork.room.customProperties["PlayersInside"] is string[] inside && inside.SequenceEqual(new[] { me.id.ToString() })));
	}

	[Fact]
	public void QuickplayJoinsAnOpenGameRatherThanAFullOne()
	{
		var me = User("Ace", true);
		// Full holds 2 of 2 players and Open holds 1 of 10, so Quickplay must pass over the first.
		OthersGame("Full", 2, User("Bob").id, User("Cid").id);
		OthersGame("Open", 10, User("Dan").id);
		StartInLobby(me);
		Click("Lobby/Home/Play");
		Assert.True(Connecting());
		Assert.True(RunUntil(() => LoadsGame("Open")));
		Assert.Contains(GA.Events, e => e.Name == "Metrics:Retention:UserPlayedAGame:Quickplay");
	}

	[Fact]
	public void AnAccountAlreadyPlayingCantQuickplayNorCreate()
	{
		var me = User("Ace", true);
		// Ace's id is already in Elsewhere's PlayersInside, which both Play and Create check.
		OthersGame("Elsewhere", 10, me.id);
		StartInLobby(me);
		Click("Lobby/Home/Play");
		Assert.True(RunUntil(() => Alert() == "This account is already playing."));
		Click("Lobby/Popups/Alert/Button");
		Click("Lobby/Home/Create");
		Assert.True(RunUntil(() => Alert() == "This account is already playing."));
		// Neither button entered a room.
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void FriendsShowTheirStatusAreAddedRemovedAndJoined()
	{
		WebServiceState.User me = User("Ace", true), bob = User("Bob"), cid = User("Cid"), eve = User("Eve");
		User("Dan");
		Befriend(me, bob);
		Befriend(me, cid);
		Befriend(me, eve);
		OthersGame("BobsGame", 10, bob.id);
		// Eve's game is hidden from the lobby's list (as a room being killed is).
		OthersGame("EvesGame", 10, eve.id);
		// Eve's room is joined once more only to turn its visibility off.
		PhotonNetwork.ConnectUsingSettings("1.0"); PhotonNetwork.JoinRoom("EvesGame"); PhotonNetwork.room.visible = false; PhotonNetwork.LeaveRoom(); PhotonNetwork.Disconnect();
		StartInLobby(me);
		Click("Lobby/Menu/Friends");
		FriendsWidgetEntry Friend(string name) => Shown<FriendsWidgetEntry>(e => e.nameLabel.text == name);
		Assert.True(RunUntil(() => Friend("Bob") != null && Friend("Cid") != null && Friend("Eve") != null));
		Assert.Equal("Playing on Foundry Deathmatch", Friend("Bob").levelNameLabel.text);
		// Bob's room shows as one player of ten.
		Assert.Equal("01/10", Friend("Bob").roomSizeLabel.text);
		// The hidden room gives no size, yet Eve's join button stays.
		Assert.Equal(("", true), (Friend("Eve").roomSizeLabel.text, Friend("Eve").joinButton.gameObject.activeSelf));
		// Cid is in no room; with no XP, he is level 1.
		Assert.Equal(("Offline", "Level 1", false), (Friend("Cid").statusLabel.text, Friend("Cid").levelNameLabel.text, Friend("Cid").joinButton.gameObject.activeSelf));

		// Added by name or email: each answer of the web service has its alert.
		foreach (var (name, alert) in new[] { ("Nobody", "Player not found."), ("Dan", "Friend request sent."), ("dan@example.test", "A friend request is already pending."), ("Bob", "You are already friends.") })
		{
			Click("Lobby/Windows/Friends/Add");
			Assert.True(RunUntil(() => Opened<LobbyAddFriendWindow>()));
			Type("Lobby/Popups/AddFriend/Name/Input", name);
			Click("Lobby/Popups/AddFriend/Name/Add");
			Assert.True(RunUntil(() => Alert() == alert));
		}
		// Only Dan's request was stored.
		Assert.Single(Web.State.Requests);

		Click(Friend("Cid"), "Remove");
		Assert.True(RunUntil(() => Opened<LobbyRemoveFriendWindow>()));
		Assert.Equal("Remove Cid from your friends?", Text("Lobby/Popups/RemoveFriend/Question/Text"));
		Click("Lobby/Popups/RemoveFriend/Question/Remove");
		Assert.True(RunUntil(() => Friend("Cid") == null && !Opened<LobbyRemoveFriendWindow>()));
		// The removal drops Cid from Ace's list (and Ace from Cid's), leaving Bob and Eve in their
		// order.
		Assert.Equal(new[] { bob.id, eve.id }, me.friends);

		Click(Friend("Bob"), "Join");
		Assert.True(Connecting());
		Assert.True(RunUntil(() => LoadsGame("BobsGame")));
	}

	[Fact]
	public void RecentlyMetShowsThosePlayingAndAsksThemToBeFriends()
	{
		WebServiceState.User me = User("Ace", true), eve = User("Eve"), fay = User("Fay");
		OthersGame("EvesGame", 10, eve.id);
		StartInLobby(me);
		// As the players of a match are added.
		foreach (var u in new[] { eve, fay }) Singleton<RecentlyMetController>.instance.Add(new UserModel { id = u.id, name = u.name });
		Click("Lobby/Menu/RecentlyMet");
		Assert.True(RunUntil(() => Shown<RecentlyMetWidgetEntry>(e => e.nameLabel.text == "Eve") != null));
		// Only Eve gets an entry; Fay, who is in no game, is not listed.
		var entry = Shown<RecentlyMetWidgetEntry>(e => true);
		Assert.Single(Object.FindObjectsOfType<RecentlyMetWidgetEntry>());
		Assert.Equal(("Playing on Foundry Deathmatch", "01/10"), (entry.levelNameLabel.text, entry.roomSizeLabel.text));
		Click(entry, "AddFriend");
		Assert.True(RunUntil(() => Alert() == "Friend request sent."));
		// The stored request has the asked player as user and the asker as friend, as the web
		// service's AddFriend builds it.
		Assert.Contains(Web.State.Requests, r => r.user == eve.id && r.friend == me.id);
	}

	[Fact]
	public void NotificationsOfEachKindAreShownAnsweredAndDismissed()
	{
		WebServiceState.User me = User("Ace", true), eve = User("Eve"), fay = User("Fay");
		// Eve and Fay each ask Ace through the web service's own action, which gives Ace two
		// requests with a FRIEND_REQUEST notification each.
		foreach (var u in new[] { eve, fay }) Web.State.Call("User/AddFriend", new Dictionary<string, string> { ["id"] = u.id.ToString(), ["id2"] = me.id.ToString() });
		Web.State.Notify(me.id, "MISSION_REWARD", 1);
		Web.State.Notify(me.id, "RECEIVE_ITEM", 1);
		StartInLobby(me);
		var warning = GameObject.Find("Lobby/Menu/Notifications").GetComponent<UIButton>();
		// The menu button shows its warning sprite and particles while notifications wait.
		Assert.True(RunUntil(() => warning.normalSprite == "NotificationsWarning" && GameObject.Find("Lobby/Menu/Notifications/Particles") != null));

		Click("Lobby/Menu/Notifications");
		NotificationWidget Notice(string text) => Shown<NotificationWidget>(w => w.textLabel.text == text);
		Assert.True(RunUntil(() => Opened<LobbyNotificationWindow>() && Notice("Eve wants to be your friend.") != null && Notice("Fay wants to be your friend.") != null
			&& Notice("You earned 50 bits for Basic Weapon Kill.") != null && Notice("You received Chrome Paint.") != null));
		Assert.Equal(("Friend request", "Accept"), (Notice("Eve wants to be your friend.").titleLabel.text, Notice("Eve wants to be your friend.").actionButtonLabel.text));
		Assert.Equal("Mission complete!", Notice("You earned 50 bits for Basic Weapon Kill.").titleLabel.text);
		Assert.False(Notice("You earned 50 bits for Basic Weapon Kill.").actionButton.gameObject.activeSelf);
		Assert.Equal(("New item: Chrome Paint", "Open collection"), (Notice("You received Chrome Paint.").titleLabel.text, Notice("You received Chrome Paint.").actionButtonLabel.text));

		// A notice missing from one answer and back in a later one is shown again, by a widget that then stays.
		const string reward = "You earned 50 bits for Basic Weapon Kill.";
		var gone = Web.State.Notifications.First(n => n.category == "MISSION_REWARD");
		lock (Web.State) Web.State.Notifications.Remove(gone);
		Assert.True(RunUntil(() => Notice(reward) == null, 30));
		lock (Web.State) Web.State.Notifications.Add(gone);
		Assert.True(RunUntil(() => Notice(reward) != null, 30));
		var shown = Notice(reward);
		// Counting two more answers after the notice is back shows that its widget is kept, not
		// rebuilt.
		int answers = 0;
		LobbyNotificationWindow.instance.onNotificationsUpdate += () => answers++;
		Assert.True(RunUntil(() => answers >= 2, 30));
		Assert.Same(shown, Notice(reward));

		// Accept confirms Eve's request, Dismiss refuses Fay's, Close drops the mission notice and
		// Open collection opens the collection.
		Click(Notice("Eve wants to be your friend."), "Content/Action");
		Click(Notice("Fay wants to be your friend."), "Content/Dismiss");
		Click(Notice("You earned 50 bits for Basic Weapon Kill."), "Close");
		Click(Notice("You received Chrome Paint."), "Content/Action");
		Assert.True(RunUntil(() => GameObject.Find("Lobby/Popups/Notifications/Grid/None") != null && warning.normalSprite == "Notifications"
			&& GameObject.Find("Lobby/Menu/Notifications/Particles") == null && Opened<LobbyCollectionWindow>() && !Opened<LobbyNotificationWindow>()));
		// Closing a request also removes the FRIEND_REQUEST notifications whose parameter is its
		// id, so none are left.
		Assert.Empty(Web.State.Notifications);
		Assert.Empty(Web.State.Requests);
		Assert.Equal(new[] { eve.id }, me.friends);
		Assert.Equal(new[] { me.id }, eve.friends);
		Assert.Empty(fay.friends);
	}

	[Fact]
	public void FeedbackIsSentAndAnEmptyOneOnlyThanked()
	{
		var me = User("Ace", true);
		StartInLobby(me);
		Click("Lobby/Menu/Feedback");
		Assert.True(RunUntil(() => Opened<LobbySubmitFeedbackWindow>()));
		Type("Lobby/Popups/Feedback/Message", "More maps, please");
		Click("Lobby/Popups/Feedback/Send");
		Assert.True(RunUntil(() => Alert() == "Thanks for your feedback!" && Web.State.Feedback.Count == 1));
		// The form sends the user id as a string and an empty subject.
		Assert.Equal(new[] { me.id.ToString(), "", "More maps, please" }, Web.State.Feedback[0]);

		Click("Lobby/Popups/Alert/Button");
		Click("Lobby/Menu/Feedback");
		Assert.True(RunUntil(() => Opened<LobbySubmitFeedbackWindow>()));
		// Sent empty, the form only thanks; the one-second wait gives a request time to arrive,
		// and none does.
		Click("Lobby/Popups/Feedback/Send");
		Assert.True(RunUntil(() => Alert() == "Thanks for your feedback!"));
		EngineHost.RunSeconds(1);
		Assert.Single(Web.State.Feedback);
	}

	[Fact]
	public void OptionsSetQualityVolumesFullScreenAndLanguage()
	{
		var me = User("Ace", true);
		// A VERIFY_EMAIL notice gives the inbox a title whose language the test then follows.
		Web.State.Notify(me.id, "VERIFY_EMAIL", null);
		StartInLobby(me);
		Click("Lobby/Menu/Options");
		Assert.True(RunUntil(() => Opened<LobbyOptionsWindow>()));
		const string at = "Lobby/Popups/Options/";
		bool On(string toggle) => GameObject.Find(at + toggle).GetComponent<UIToggle>().value;
		Assert.True(On("Quality/Q3 High") && On("Language/ENGLISH"));

		Click(at + "Quality/Q1 Low");
		Assert.Equal(GraphicalOptions.GraphicQuality.Low, GraphicalOptions.instance.CurrentQuality);
		// Low is stored as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("GraphicalQuality"));
		GameObject.Find(at + "Music").GetComponent<UISlider>().value = 0.25f;
		GameObject.Find(at + "Sounds").GetComponent<UISlider>().value = 0.5f;
		Assert.Equal((0.25f, 0.5f), (PlayerPrefs.GetFloat("BGMVolume"), PlayerPrefs.GetFloat("SFXVolume")));
		Click(at + "FullScreen");
		Assert.True(Screen.fullScreen);
		Click(at + "FullScreen");
		Assert.False(Screen.fullScreen);

		// The texts on show change language (here the inbox's notice).
		Assert.True(RunUntil(() => Text("Lobby/Popups/Notifications/Grid/Notification(Clone)/Content/Title") == "Verify your email"));
		Click(at + "Language/PORTUGUESE");
		Assert.False(On("Language/ENGLISH"));
		// The title on show changes without reopening the inbox.
		Assert.Equal("Verifique seu email", Text("Lobby/Popups/Notifications/Grid/Notification(Clone)/Content/Title"));
		Assert.Equal("PORTUGUESE", PlayerPrefs.GetString("Language"));
		Click(at + "Language/ENGLISH");
		Assert.Equal("Verify your email", Text("Lobby/Popups/Notifications/Grid/Notification(Clone)/Content/Title"));
	}

	[Fact]
	public void NewsShowsTheListedImagesOneAfterAnother()
	{
		StartInLobby(User("Ace", true));
		var news = Object.FindObjectOfType<LobbyNews>().newsTexture;
		Assert.True(RunUntil(() => news.mainTexture != null));
		var first = news.mainTexture;
		// The texture moves to another image and later back to the first, so the news cycles.
		Assert.True(RunUntil(() => news.mainTexture != first));
		Assert.True(RunUntil(() => news.mainTexture == first));
	}

	[Fact]
	public void GameLinkIsShortenedToTheUsersJoinFriendLinkAndCopied()
	{
		var me = User("Ace", true);
		StartInLobby(me);
		Assert.True(RunUntil(() => Text("Lobby/Home/GameLink/Link") != ""));
		var link = Text("Lobby/Home/GameLink/Link");
		Assert.StartsWith(Web.Url, link);
		// Redirects are not followed, so the short link's own answer is read: its Location leads
		// to the app's page with JoinFriend set to the user's id.
		using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
			Assert.Equal(FacebookManager.instance.AppUrl + "?JoinFriend=" + me.id, http.GetAsync(link).Result.Headers.Location.ToString());
		Click("Lobby/Home/GameLink/Copy");
		Assert.Equal(link, GUIUtility.systemCopyBuffer);
		Assert.Null(GameObject.Find("Lobby/Home/GameLink/Share"));
	}

	// The JoinFriend link of a Facebook start (its deep link): the friend's open game is joined, otherwise a panel says why not.
	[Theory]
	[InlineData(10, false, null)]
	[InlineData(1, false, "RoomFull")]
	[InlineData(0, false, "NotFound")]
	[InlineData(10, true, "AlreadyPlaying")]
	public void JoinFriendLinkJoinsTheFriendsGameOrSaysWhyNot(int friendsGameSize, bool alreadyPlaying, string panel)
	{
		WebServiceState.User me = User("Ace", true), bob = User("Bob");
		// Size 0 makes no game for Bob; size 1, with Bob already inside, makes his game full.
		if (friendsGameSize > 0) OthersGame("BobsGame", friendsGameSize, bob.id);
		// Ace's id in another room's players makes him already playing.
		if (alreadyPlaying) OthersGame("Elsewhere", 10, me.id);
		Application.LoadLevel("Bootstrap");
		// Waits only until UserManager exists, so the handler and the result below are set before
		// the user is found.
		Assert.True(RunUntil(() => Object.FindObjectOfType<UserManager>() != null));
		// The device's account is found; the platform is Facebook from then on, and the page's deep link leads to the friend.
		UserManager.instance.onUserUpdate += () => Platform.instance.target = Platform.Target.Facebook;
		FB.NextResult = new FBResult(FacebookManager.instance.AppUrl + "?JoinFriend=" + bob.id);

		// The search goes on for a while when the friend is in no game (it ends at once otherwise).
		if (panel == "NotFound") Assert.True(RunUntil(() => GameObject.Find("UserFlow/JoinFriend/Searching") != null));
		if (panel == null)
		{
			Assert.True(RunUntil(() => LoadsGame("BobsGame")));
			// The invite's tracking is sent as the game is joined: its request may still be on its way.
			Assert.True(RunUntil(() => Web.State.Invites.Any(i => i.SequenceEqual(new[] { bob.id.ToString(), me.id.ToString() }))));
			return;
		}
		Assert.True(RunUntil(() => GameObject.Find("UserFlow/JoinFriend/" + panel) != null));
		// Each failing case ends with the searching panel gone and the game server disconnected.
		Assert.Null(GameObject.Find("UserFlow/JoinFriend/Searching"));
		Assert.False(PhotonNetwork.connected);
	}
}
