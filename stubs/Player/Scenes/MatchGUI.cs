// Stands in for the authored in-game GUI of the map scenes: the "LevelGUI" root with InGameGUIBridge and the widget
// prefabs it instantiates (respawn, scoreboards, vote, next level countdown, timer, waiting, menu with options and
// disconnect; in team deathmatch the team change and team score).
using System.Linq;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class MatchGUI
	{
		/// <summary>Builds "LevelGUI"; more widgets go in the bridge's widgetPrefabs (made with Prefab) or under "LevelGUI".</summary>
		public static InGameGUIBridge Build()
		{
			var gui = Root("LevelGUI", typeof(UIRoot));
			var bridge = gui.AddComponent<InGameGUIBridge>();
			bridge.widgetParent = Child(gui, "Widgets");
			bridge.widgetPrefabs = new GUIWidget[] { Respawn(), Scoreboard(), Vote(), NextLevel(), Timer(), Waiting(), Menu() };
			bridge.tdmWidgetPrefabs = new GUIWidget[] { ChangeTeam(), ChangeTeamButton(), TeamScore() };
			foreach (var w in bridge.widgetPrefabs.Concat(bridge.tdmWidgetPrefabs)) EngineHost.Prefab(w.gameObject);
			Announce(bridge);
			Combat(bridge);
			return bridge;
		}

		/// <summary>A widget's root (to be made a prefab) with its script.</summary>
		public static T Prefab<T>(string name, GUIWidget.Visibility visibility = GUIWidget.Visibility.AlwaysVisible) where T : GUIWidget
		{
			var widget = Root(name).AddComponent<T>();
			widget.widgetPlatforms = new WidgetPlatforms();
			widget.widgetVisibility = visibility;
			return widget;
		}

		static T Tween<T>(GameObject go) where T : UITweener
		{
			var tween = go.AddComponent<T>();
			tween.enabled = false;
			tween.duration = 0.3f;
			return tween;
		}

		static GUIWidget Respawn()
		{
			var respawn = Prefab<RespawnGUI>("RespawnGUI");
			respawn.respawnLabel = Label(respawn.gameObject, "Label");
			return respawn;
		}

		static GUIWidget Timer()
		{
			var timer = Prefab<GameTimer>("GameTimer");
			timer.timerLabel = Label(timer.gameObject, "Time");
			timer.introTween = Tween<TweenPosition>(timer.gameObject);
			timer.tweenLastSeconds = Tween<TweenScale>(timer.timerLabel.gameObject);
			timer.lastSecondsColor = Color.red;
			return timer;
		}

		static GUIWidget Waiting()
		{
			var waiting = Prefab<WaitingPlayersGUI>("WaitingPlayersGUI");
			waiting.label = Label(waiting.gameObject, "Label");
			return waiting;
		}

		static GameStatusMessages Status() => new GameStatusMessages { waiting = "WAITING FOR PLAYERS", playing = "PLAYING", finished = "GAME OVER" };

		// The scoreboard shows the deathmatch or the team deathmatch board, each filled with rows of the entry prefab.
		static GUIWidget Scoreboard()
		{
			var entry = Root("ScoreboardEntry").AddComponent<ScoreboardEntry>();
			var e = entry.gameObject;
			entry.isMineBackground = Add<UISprite>(e, "Mine");
			entry.friendIcon = Add<UISprite>(e, "Friend");
			entry.levelLabel = Label(e, "#1 Level");
			entry.playerName = Label(e, "#2 Name");
			entry.kills = Label(e, "#3 Kills");
			entry.deaths = Label(e, "#4 Deaths");
			entry.damageDealt = Label(e, "#5 Damage");
			entry.connection = Label(e, "#7 Connection");
			entry.pingColors = new PingColor { excellentPingColor = new Color(0, 1, 0), goodPingColor = Color.yellow, badPingColor = Color.red };
			entry.teamColors = new[] { new TeamColor { team = Team.TeamA, color = Color.blue }, new TeamColor { team = Team.TeamB, color = Color.red } };
			EngineHost.Prefab(e);

			var dm = Root("DMScoreboard", typeof(UIWidget)).AddComponent<DMScoreboard>();
			dm.scoreboardEntryPrefab = e;
			dm.levelLabel = Label(dm.gameObject, "Level");
			dm.gameStatusLabel = Label(dm.gameObject, "Status");
			dm.scoreboardGrid = Add<UIGrid>(dm.gameObject, "Grid");
			dm.gameStatusMessages = Status();
			var tdm = Root("TDMScoreboard", typeof(UIWidget)).AddComponent<TDMScoreboard>();
			tdm.scoreboardEntryPrefab = e;
			tdm.levelLabel = Label(tdm.gameObject, "Level");
			tdm.gameStatusLabel = Label(tdm.gameObject, "Status");
			tdm.scoreboardGridTeamA = Add<UIGrid>(tdm.gameObject, "TeamA/Grid");
			tdm.scoreboardGridTeamB = Add<UIGrid>(tdm.gameObject, "TeamB/Grid");
			tdm.teamAScore = Label(tdm.gameObject, "TeamA/Score");
			tdm.teamBScore = Label(tdm.gameObject, "TeamB/Score");
			tdm.gameStatusMessages = Status();

			var scoreboard = Prefab<ScoreboardGUI>("ScoreboardGUI");
			scoreboard.dmScoreboardPrefab = EngineHost.Prefab(dm.gameObject);
			scoreboard.tdmScoreboardPrefab = EngineHost.Prefab(tdm.gameObject);
			return scoreboard;
		}

		// Three maps to vote for: toggles of group 1 named by their index.
		static GUIWidget Vote()
		{
			var vote = Prefab<VoteMapGUI>("VoteMapGUI", GUIWidget.Visibility.OnlyInPostGame);
			vote.container = Widget(vote.gameObject, "Container");
			vote.timeLeftLabel = Label(vote.gameObject, "Container/TimeLeft");
			vote.voteWidgets = Enumerable.Range(0, 3).Select(i =>
			{
				var toggle = Toggle(vote.gameObject, "Container/" + i, false, 1);
				EventDelegate.Add(toggle.onChange, vote.OnVoteClick);
				return new VoteMapEntry { levelNameLabel = Label(toggle.gameObject, "Name"), levelModeLabel = Label(toggle.gameObject, "Mode"), voteCountLabel = Label(toggle.gameObject, "Votes") };
			}).ToArray();
			vote.winnerMapAnimationTime = 2f;
			vote.winnerMapFontSizeIncrease = 4;
			vote.winnerMapFontColor = Color.yellow;
			return vote;
		}

		static GUIWidget NextLevel()
		{
			var next = Prefab<NextLevelCountdownGUI>("NextLevelCountdownGUI", GUIWidget.Visibility.OnlyInPostGame);
			next.widget = Widget(next.gameObject, "Window");
			next.levelLabel = Label(next.gameObject, "Window/Level");
			next.timeLabel = Label(next.gameObject, "Window/Time");
			return next;
		}

		// The menu button opens the sidebar, whose buttons show the options and the disconnect windows.
		static GUIWidget Menu()
		{
			var menu = Prefab<InGameMenu>("InGameMenu");
			var go = menu.gameObject;
			menu.sidebarTween = Tween<TweenPosition>(Child(go, "Sidebar"));
			menu.sidebarTween.to = new Vector3(300, 0, 0);
			EventDelegate.Add(menu.sidebarTween.onFinished, menu.OnMenuTransitionFinish);
			menu.buttonsTween = Tween<TweenAlpha>(Child(go, "Sidebar/Buttons"));
			menu.buttonsTween.from = 0f;
			menu.clickToCloseObject = Button(go, "ClickToClose", null, menu.CloseMenu).gameObject;
			menu.clickToCloseObject.SetActive(false);
			Button(go, "MenuButton", "MENU", menu.ToggleMenuState);

			var options = Window<OptionsGUI>(go, "Options");
			options.graphicalQualityToggles = new[] { "1 Low", "2 Medium", "3 High" }.Select(name =>
			{
				var toggle = Toggle(go, "Options/Panel/" + name, false, 2);
				EventDelegate.Add(toggle.onChange, options.OnGraphicalOptionSelection);
				return toggle;
			}).ToArray();
			Button(go, "Options/Panel/Close", "CLOSE", options.OnClose);
			var disconnect = Window<DisconnectGUI>(go, "Disconnect");
			Label(go, "Disconnect/Panel/Text", "Leave the match?");
			Button(go, "Disconnect/Panel/Yes", "YES", disconnect.HandleDisconnect);
			Button(go, "Disconnect/Panel/No", "NO", disconnect.Hide);
			Button(go, "Sidebar/Buttons/Options", "OPTIONS", options.Show);
			Button(go, "Sidebar/Buttons/Disconnect", "DISCONNECT", disconnect.Show);
			MenuOptions(go);
			return menu;
		}

		// A window that fades its "Panel" in and out.
		static T Window<T>(GameObject parent, string name) where T : ToggleAlpha
		{
			var window = Gui<T>(parent, name);
			window.alphaTween = Tween<TweenAlpha>(Child(parent, name + "/Panel"));
			window.alphaTween.from = 0f;
			return window;
		}

		static GUIWidget ChangeTeam()
		{
			var change = Prefab<ChangeTeamWidget>("ChangeTeamWidget");
			var go = change.gameObject;
			change.teamBadgesTransform = Child(go, "Badges").transform;
			Child(go, "Badges/TeamA");
			Child(go, "Badges/TeamB");
			change.label = Label(go, "Label", "Join {0}?");
			change.okButton = Button(go, "OK", "OK", change.ClickOK);
			Button(go, "Cancel", "CANCEL", change.ClickCancel);
			return change;
		}

		static GUIWidget ChangeTeamButton()
		{
			var button = Prefab<ChangeTeamButton>("ChangeTeamButton");
			Label(button.gameObject, "Label", "CHANGE TEAM");
			return button;
		}

		static GUIWidget TeamScore()
		{
			var score = Prefab<TDMTeamScore>("TDMTeamScore");
			score.teamALabel = Label(score.gameObject, "TeamA");
			score.teamBLabel = Label(score.gameObject, "TeamB");
			score.introTween = Tween<TweenPosition>(score.gameObject);
			return score;
		}
	}
}
