// Stands in for the authored in-game GUI of the map scenes (its announcement, XP, mission, chat and share part): the
// announcer, the post-game XP bar, the mission HUD and feedback, the chat with typing feedback, and the win and
// death screenshot shares.
using System.Linq;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static partial class MatchGUI
	{
		/// <summary>Adds this part's widgets (made prefabs here) to the bridge's widgetPrefabs.</summary>
		static void Announce(InGameGUIBridge bridge)
		{
			var widgets = new[] { Announcements(), XPBar(), ShareWin(), ShareScreenShot(), Chat(), Typing() }.Concat(Missions()).ToArray();
			foreach (var w in widgets) EngineHost.Prefab(w.gameObject);
			bridge.widgetPrefabs = bridge.widgetPrefabs.Concat(widgets).ToArray();
		}

		static GUIWidget Announcements()
		{
			var announcer = Prefab<AnnouncerGUI>("AnnouncerGUI");
			announcer.announcerLabel = Label(announcer.gameObject, "Label");
			announcer.alphaTween = Tween<TweenAlpha>(announcer.announcerLabel.gameObject);
			announcer.alphaTween.from = 0f;
			return announcer;
		}

		static GUIWidget XPBar()
		{
			var bar = Prefab<PostGameXPBar>("PostGameXPBar", GUIWidget.Visibility.OnlyInPostGame);
			bar.foregroundOld = Add<UISprite>(bar.gameObject, "Old");
			bar.foregroundNew = Add<UISprite>(bar.gameObject, "New");
			bar.lvlLabel = Label(bar.gameObject, "Level");
			return bar;
		}

		// The mission HUD, the mission under the scoreboard and after the game; they and the entry show the same fields.
		static GUIWidget[] Missions()
		{
			T Fields<T>(T c) where T : Component
			{
				var go = c.gameObject;
				return c.Set("missionIcon", Add<UISprite>(go, "Icon")).Set("missionDescriptionLabel", Label(go, "Description"))
					.Set("missionProgressLabel", Label(go, "Progress")).Set("missionTargetLabel", Label(go, "Target"))
					.Set("missionRewardLabel", Label(go, "Reward")).Set("completedFeedback", Child(go, "Completed"));
			}
			var hud = Fields(Prefab<MissionHUD>("MissionHUD"));
			hud.tweenPosition = Tween<TweenPosition>(hud.gameObject);
			hud.tweenPosition.from = new Vector3(0, 100, 0);
			var entry = EngineHost.Prefab(Fields(Root("PostGameMissionEntry").AddComponent<PostGameMissionEntry>()).gameObject);
			var postGame = Prefab<PostGameMissionFeedbackGUI>("PostGameMissionFeedbackGUI", GUIWidget.Visibility.OnlyInPostGame);
			postGame.missionEntryPrefab = entry;
			postGame.grid = Add<UIGrid>(postGame.gameObject, "Grid");
			var scoreboard = Prefab<ScoreboardMissionFeedback>("ScoreboardMissionFeedback");
			scoreboard.widget = Widget(scoreboard.gameObject, "Panel");
			scoreboard.missionEntryPrefab = entry;
			scoreboard.grid = Add<UIGrid>(scoreboard.gameObject, "Panel/Grid");
			return new GUIWidget[] { hud, postGame, scoreboard };
		}

		// The chat: Enter in the input sends; names in their team's colour; it fades when idle.
		static GUIWidget Chat()
		{
			var chat = Prefab<InGameChat>("InGameChat");
			chat.chatInput = TextInput(chat.gameObject, "Input");
			EventDelegate.Add(chat.chatInput.onSubmit, chat.OnChatSubmit);
			chat.textList = Add<UITextList>(chat.gameObject, "Text");
			chat.textList.textLabel = Label(chat.gameObject, "Text/Label");
			chat.chatAlpha = Tween<TweenAlpha>(chat.textList.gameObject);
			chat.chatAlpha.to = 0f;
			chat.chatAlpha.delay = chat.chatAlpha.duration = 5f;
			var green = new Color(0, 1, 0);
			chat.colors = new InGameChat.ChatMessageColors { normalTextColor = Color.white, devColor = green, playerNameColor = Color.white,
				playerTeamANameColor = Color.blue, playerTeamBNameColor = Color.red, serverMessageColor = Color.yellow,
				roomEnterMessageColor = green, roomLeftMessageColor = Color.gray };
			return chat;
		}

		// A "..." over each player who types.
		static GUIWidget Typing()
		{
			var typing = Prefab<TypingFeedbackGUI>("TypingFeedbackGUI");
			var entry = Root("TypingFeedbackEntry").AddComponent<TypingFeedbackEntry>();
			entry.container = Widget(entry.gameObject, "Container");
			Label(entry.gameObject, "Container/Label", "...");
			typing.typingFeedbackEntry = EngineHost.Prefab(entry.gameObject);
			return typing;
		}

		// The round's result, with rays turning behind a win and its share button.
		static GUIWidget ShareWin()
		{
			var win = Prefab<ShareWinGUI>("ShareWinGUI", GUIWidget.Visibility.OnlyInPostGame);
			win.container = Widget(win.gameObject, "Container");
			win.label = Label(win.gameObject, "Container/Result");
			win.shareButton = Button(win.gameObject, "Container/Share", "SHARE", win.DoShare).gameObject;
			var effect = Root("ShareWinAwesomeEffect").AddComponent<ShareWinAwesomeEffect>();
			effect.awesomeEffectSpritePrefab = EngineHost.Prefab(Root("Ray", typeof(UISprite)));
			effect.container = Child(effect.gameObject, "Rays");
			effect.tweenRotation = effect.container.AddComponent<TweenRotation>();
			effect.tweenRotation.style = UITweener.Style.Loop;
			effect.playForward = true;
			win.shareWinAwesomeEffectPrefab = effect;
			EngineHost.Prefab(effect.gameObject);
			return win;
		}

		// The death screenshot with its share button, and the window that confirms it with a message.
		static GUIWidget ShareScreenShot()
		{
			var shot = Prefab<ShareScreenShotGUI>("ShareScreenShotGUI", GUIWidget.Visibility.OnlyWhenDead);
			var go = shot.gameObject;
			shot.container = Widget(go, "Container");
			shot.screenShotTexture = Add<UITexture>(go, "Container/Screenshot");
			shot.tween = Tween<TweenPosition>(shot.container.gameObject);
			Button(go, "Container/Share", "SHARE", shot.ShareScreenShot);
			shot.confirmationWindow = Add<UIPanel>(go, "Confirm");
			shot.confirmationWindowTexture = Add<UITexture>(go, "Confirm/Screenshot");
			shot.textInput = TextInput(go, "Confirm/Message");
			EventDelegate.Add(shot.textInput.onSubmit, shot.CancelInput);
			Button(go, "Confirm/Upload", "SHARE", shot.UploadImage);
			Button(go, "Confirm/Cancel", "CANCEL", shot.Cancel);
			return shot;
		}
	}
}
