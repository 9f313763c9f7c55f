// Stands in for the authored scene "Lobby": its play buttons and connecting popup, the friends and recently met lists with
// their add and remove popups, the news, the game link with the notices, the feedback and options popups; and the user flow's JoinFriend panels.
using System.Linq;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class LobbyScene
	{
		const int QualityGroup = 3, LanguageGroup = 4;

		static void Social()
		{
			var lobby = root.GetComponent<LobbyController>();
			root.AddComponent<RecentlyMetController>();
			Button(root, "Home/Play", "PLAY", lobby.Quickplay).gameObject.AddComponent<LobbyPlayButton>();
			Button(root, "Home/Create", "CREATE", lobby.Create);
			Label(Window<LobbyConnectingWindow>(popups, "Connecting").gameObject, "Text", "Connecting...");
			Friends();
			News();
			GameLink();
			var feedback = Window<LobbySubmitFeedbackWindow>(popups, "Feedback");
			feedback.messageInput = TextInput(feedback.gameObject, "Message");
			Button(feedback.gameObject, "Send", "SEND", feedback.Submit);
			Tab("Feedback", feedback, PopupTabs);
			Options(lobby);
		}

		static void Friends()
		{
			var friends = Window<LobbyFriendsWindow>(windows, "Friends");
			friends.table = Table(friends.gameObject, FriendEntry());
			Button(friends.gameObject, "Add", "ADD FRIEND", friends.AddFriend);
			Tab("Friends", friends, MainTabs);
			var met = Window<LobbyRecentlyMetWindow>(windows, "RecentlyMet");
			met.table = Table(met.gameObject, MetEntry());
			Tab("RecentlyMet", met, MainTabs);

			var add = Window<LobbyAddFriendWindow>(popups, "AddFriend");
			add.nameContent = Widget(add.gameObject, "Name");
			add.nameInput = TextInput(add.gameObject, "Name/Input");
			EventDelegate.Add(add.nameInput.onSubmit, add.OnAddFriendSubmit);
			Button(add.gameObject, "Name/Add", "ADD", add.OnAddFriendSubmit);
			add.processingContent = Widget(add.gameObject, "Processing");

			var remove = Window<LobbyRemoveFriendWindow>(popups, "RemoveFriend");
			remove.nameContent = Widget(remove.gameObject, "Question");
			remove.description = Label(remove.gameObject, "Question/Text");
			Button(remove.gameObject, "Question/Remove", "REMOVE", remove.RemoveFriend);
			Button(remove.gameObject, "Question/Cancel", "CANCEL", remove.CloseAtManagerLevel);
			remove.processingContent = Widget(remove.gameObject, "Processing");
		}

		static FriendTableManager Table(GameObject window, GameObject entryPrefab)
		{
			var manager = Add<FriendTableManager>(window, "List");
			manager.table = Add<UITable>(window, "List/Table");
			manager.friendWidgetPrefab = entryPrefab;
			return manager;
		}

		// A friend's entry: name, status or room, join, remove and message buttons.
		static GameObject FriendEntry()
		{
			var go = new GameObject("Friend", typeof(UIToggle));
			var entry = go.AddComponent<FriendsWidgetEntry>();
			entry.tweens = new UITweener[0];
			entry.nameLabel = Label(go, "Name");
			entry.statusLabel = Label(go, "Status");
			entry.levelNameLabel = Label(go, "Level");
			entry.roomSizeLabel = Label(go, "RoomSize");
			entry.joinButton = Button(go, "Join", "JOIN", entry.Join);
			Button(go, "Remove", "REMOVE", entry.RemoveFriend);
			Button(go, "Message", "MESSAGE", entry.Message);
			return EngineHost.Prefab(go);
		}

		// A recently met player's entry (those in a game): name, room, join and add-as-friend buttons.
		static GameObject MetEntry()
		{
			var go = new GameObject("Player", typeof(UIToggle));
			var entry = go.AddComponent<RecentlyMetWidgetEntry>();
			entry.tweens = new UITweener[0];
			entry.nameLabel = Label(go, "Name");
			entry.levelNameLabel = Label(go, "Level");
			entry.roomSizeLabel = Label(go, "RoomSize");
			entry.joinButton = Button(go, "Join", "JOIN", entry.Join);
			Button(go, "AddFriend", "ADD FRIEND", entry.AddAsFriend);
			return EngineHost.Prefab(go);
		}

		// The news images listed by the web service, shown one after another.
		static void News()
		{
			var news = Add<LobbyNews>(root, "Home/News");
			news.baseUrl = PlayerSetup.WebServiceUrl + "news";
			news.newsTexture = Add<UITexture>(news.gameObject, "Image");
			news.changeTime = 8f;
			// The news' authored animator: shown ("On"); "DoFade" hides it ("Off") and "Appear" shows it again.
			news.newsAnimator = TriggerAnimated(news.gameObject, "On", new[] { "DoFade", "Appear" }, new[] { "Off", "On" });
		}

		// The user's game link, shortened by the web service's link shortener; copied, or shared on Facebook.
		static void GameLink()
		{
			root.AddComponent<BitLyController>();
			MatchGUI.LinkWidget(root, "Home/GameLink");
			// The notices (a share's outcome) and their widget, as the match has them.
			Root("Notifications", typeof(InGameNotification));
			MatchGUI.Notifications().transform.SetParent(root.transform, false);
		}

		// Graphics quality (toggles named Q<quality>), language (toggles named after it), volumes, full screen and the version.
		static void Options(LobbyController lobby)
		{
			root.AddComponent<GraphicalOptions>();
			var sound = root.AddComponent<SoundOptions>();
			sound.audioControllerPackage = "AudioController";
			if (ToggleFullScreen.instance == null) Root("FullScreen", typeof(ToggleFullScreen));

			var options = Window<LobbyOptionsWindow>(popups, "Options");
			var go = options.gameObject;
			options.graphicalOptions = new[] { "Q1 Low", "Q2 Medium", "Q3 High" }.Select(n => Choice(go, "Quality/" + n, QualityGroup, options.OnQualityChange)).ToArray();
			options.languageOptions = new[] { "ENGLISH", "PORTUGUESE" }.Select(n => Choice(go, "Language/" + n, LanguageGroup, options.OnLanguageChange)).ToArray();
			void Volume(string name, float value, System.Action<float> set)
			{
				var slider = Add<UISlider>(go, name);
				slider.value = value;
				EventDelegate.Add(slider.onChange, () => set(UIProgressBar.current.value));
			}
			Volume("Music", sound.BGMVolume, v => options.BGMVolume = v);
			Volume("Sounds", sound.SFXVolume, v => options.SFXVolume = v);
			Button(go, "FullScreen", "FULL SCREEN", lobby.Fullscreen);
			Label(go, "Version", options.GameVersionString);
			Tab("Options", options, PopupTabs);
		}

		static UIToggle Choice(GameObject parent, string path, int group, EventDelegate.Callback onChange)
		{
			var toggle = Toggle(parent, path, false, group);
			EventDelegate.Add(toggle.onChange, onChange);
			return toggle;
		}

		/// <summary>The user flow's panels for a JoinFriend link (searching, not found, full, already playing), on its object.</summary>
		public static void JoinFriendPanels(GameObject flow)
		{
			var panels = flow.AddComponent<GameLinkGUIController>();
			panels.searching = Label(flow, "JoinFriend/Searching", "Searching for your friend's game...").gameObject;
			panels.waitingBar = Add<UIProgressBar>(panels.searching, "Bar");
			panels.gameNotFound = Label(flow, "JoinFriend/NotFound", "Your friend is not in a game.").gameObject;
			panels.gameRoomFull = Label(flow, "JoinFriend/RoomFull", "Your friend's game is full.").gameObject;
			panels.alreadyLoggedIn = Label(flow, "JoinFriend/AlreadyPlaying", "This account is already playing.").gameObject;
			foreach (Transform panel in panels.searching.transform.parent) panel.gameObject.SetActive(false);
		}
	}

}
