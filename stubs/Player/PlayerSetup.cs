// Stand-in of the engine's player: the setup that Program and the tests share (settings pointing at the web service, the scenes),
// and the settings of a run.
using System;
using System.IO;
using System.Linq;
using Player.Scenes;
using UnityEngine;

namespace Player
{
	public static class PlayerSetup
	{
		/// <summary>The web service's base URL ("http://127.0.0.1:PORT/"), which the scenes give Backend.</summary>
		public static string WebServiceUrl { get; private set; }

		/// <summary>The build that the UserCheckpoint scene sets: Standalone unless a run's settings choose the Facebook canvas or Kongregate.</summary>
		public static Platform.Target Target = Platform.Target.Standalone;

		/// <summary>
		/// The settings of a run, from environment variables (README): PLAYER_DEVICE (the device id, whose PlayerPrefs are loaded from
		/// its file), PLAYER_FACEBOOK ("id,name,email": the Facebook canvas build and its stand-in account), PLAYER_FACEBOOK_LOGGED_IN
		/// (1: the page opens logged in, as once the account has logged in to the app), PLAYER_FACEBOOK_FRIENDS ("id:name,id:name"),
		/// PLAYER_DEEP_LINK (e.g. "JoinFriend=12"), PLAYER_KONGREGATE (1: the Kongregate build).
		/// Answers PLAYER_WEB_SERVICE, the URL of a web service already running (null: start a fresh one).
		/// </summary>
		public static string ReadSettings()
		{
			static string Get(string name) => Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : null;
			if (Get("PLAYER_DEVICE") is string device) SystemInfo.deviceUniqueIdentifier = device;
			PlayerPrefs.File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PlayerPrefs", SystemInfo.deviceUniqueIdentifier + ".json");
			if (Get("PLAYER_KONGREGATE") == "1") Target = Platform.Target.Kongregate;
			if (Get("PLAYER_FACEBOOK") is string account)
			{
				Target = Platform.Target.Facebook;
				var a = account.Split(',').Select(p => p.Trim()).ToArray();
				FB.AccountId = a[0];
				if (a.Length > 1) FB.AccountName = a[1];
				if (a.Length > 2) FB.AccountEmail = a[2];
			}
			FB.OpensLoggedIn = Get("PLAYER_FACEBOOK_LOGGED_IN") == "1";
			if (Get("PLAYER_FACEBOOK_FRIENDS") is string friends)
				FB.Friends = friends.Split(',').Select(f => f.Split(':')).Select(f => (f[0].Trim(), f.Length > 1 ? f[1].Trim() : f[0].Trim())).ToList();
			if (Get("PLAYER_DEEP_LINK") is string link) FB.DeepLink = link.Contains('?') ? link : "?" + link;
			return Get("PLAYER_WEB_SERVICE") is string url ? url.TrimEnd('/') + "/" : null;
		}

		/// <summary>Points the game at the web service and registers the scene builders; then load "Bootstrap" to start.</summary>
		public static void Start(string webServiceUrl)
		{
			WebServiceUrl = webServiceUrl;
			RemotePackageManager.packagesUrl = webServiceUrl + "packages/";
			ItemTextureLoader.baseItemImageUrl = webServiceUrl + "images";
			BitLyController.apiUrl = webServiceUrl + "shorten";
			EngineHost.RegisterScene("Bootstrap", BootstrapScene.Build);
			EngineHost.RegisterScene("UserCheckpoint", UserCheckpointScene.Build);
			EngineHost.RegisterScene("LoadingScene", LoadingScene.Build);
			EngineHost.RegisterScene("Tutorial", TutorialScene.Build);
			EngineHost.RegisterScene("Lobby", LobbyScene.Build);
			EngineHost.RegisterScene("LoadingScreen", LoadingScreenScene.Build);
			foreach (var map in MatchScene.Maps) EngineHost.RegisterScene(map.ToUpperInvariant(), MatchScene.Build);
		}
	}
}
