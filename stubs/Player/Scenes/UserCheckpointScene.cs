// Stands in for the authored scene "UserCheckpoint": the managers that live on through later scenes, and the user flow
// that opens the loading screen and sends the player to the tutorial or the lobby.
using System.Collections.Generic;
using UnityEngine;
using static Player.SceneKit;

namespace Player.Scenes
{
	public static class UserCheckpointScene
	{
		public static void Build()
		{
			// PhotonController, GameVersion and TutorialFlow keep this object across level loads.
			var managers = Root("Managers", typeof(Backend), typeof(LocalizationController), typeof(UserManager),
				typeof(FacebookManager), typeof(GA_GameSwitcher), typeof(PhotonController), typeof(LevelLoader),
				typeof(TutorialFlow), typeof(ProjectTiltPiracyProtection));
			// LevelManager's own object, found by name (JitteredMovementKick), with its view for the level change RPCs.
			var levels = Add<LevelManager>(managers, "LevelManager");
			levels.levelsDM = new List<string>(MatchScene.Maps);
			levels.levelsTDM = new List<string>(MatchScene.Maps);
			levels.gameObject.AddComponent<PhotonView>().viewID = 999;
			managers.AddComponent<Platform>().target = PlayerSetup.Target;
			managers.GetComponent<Backend>().Set("urls", new List<string> { PlayerSetup.WebServiceUrl });
			managers.AddComponent<GameVersion>().version = "1.0";
			managers.AddComponent<UserLocator>().sourceJS = new TextAsset("function SendUserLocation(data) { }");

			// The flow controller starts before its GUI, whose loading screen must exist before the first message it shows.
			var flow = Root("UserFlow", typeof(UserFlowController));
			LobbyScene.JoinFriendPanels(flow);
			var gui = flow.AddComponent<UserFlowControllerGUI>();
			gui.informationMessages = new FlowGUIInformationMessages
			{
				facebookInit = Info("LOADING_FACEBOOK_INIT", 0.1f),
				facebookLogin = Info("LOADING_FACEBOOK_LOGIN", 0.2f),
				checkingDatabase = Info("LOADING_CHECKING_DATABASE", 0.4f),
				queryCheck = Info("LOADING_QUERY_CHECK", 0.6f),
				searchingFriendGame = Info("LOADING_SEARCHING_FRIEND_GAME", 0.8f),
			};
			gui.errorMessages = new FlowGUIErrorMessages
			{
				facebookLoginFailed = Error("Login failed", "Could not log in."),
				friendsGameNotFound = Error("Game not found", "Your friend is not in a game."),
				friendsGameFull = Error("Game full", "Your friend's game is full."),
				duplicatedLogin = Error("Already playing", "This account is already in a game."),
			};
		}

		static LoadingScreenUIInformationMessage Info(string key, float progress) =>
			new LoadingScreenUIInformationMessage { title = key, progress = progress };

		static LoadingScreenUIErrorMessage Error(string title, string text) =>
			new LoadingScreenUIErrorMessage { title = title, text = text, buttonText = "OK" };
	}
}
