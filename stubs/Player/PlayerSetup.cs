// Stand-in of the engine's player: the setup that Program and the tests share (settings pointing at the web service, the scenes).
using Player.Scenes;
using UnityEngine;

namespace Player
{
	public static class PlayerSetup
	{
		/// <summary>The web service's base URL ("http://127.0.0.1:PORT/"), which the scenes give Backend.</summary>
		public static string WebServiceUrl { get; private set; }

		/// <summary>Points the game at the web service and registers the scene builders; then load "Bootstrap" to start.</summary>
		public static void Start(string webServiceUrl)
		{
			WebServiceUrl = webServiceUrl;
			RemotePackageManager.packagesUrl = webServiceUrl + "packages/";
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
