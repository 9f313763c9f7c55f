using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The match tests' shared helpers: from the start into a map by the lobby's Quickplay, remote players, rounds, levels.</summary>
public abstract class MatchTest : GameTest
{
	protected const string Gui = "LevelGUI/Widgets/";
	protected static GameObject Me => ServerManager.instance.Player;
	protected static string Text(string path) => GameObject.Find(path)?.GetComponent<UILabel>().text;
	protected static bool InMap(string map) => Application.loadedLevelName == map && Object.FindObjectOfType<ServerManager>() != null && Me != null;
	protected static PlayerInfo Avatar(string name) => ServerManager.instance.PlayersInfo.First(p => p.playerName == name);
	protected static Team TeamOf(string name) => Avatar(name).GetComponent<TeamController>().Team;

	// From the start to the lobby (a known device), then its Quickplay button, until the local avatar has
	// spawned in the map (seed sets up the user's state on the server first). The game clock runs faster than the wall
	// clock here, which SpeedhackKick would punish: it is taken out of the match unless kept.
	protected WebService.WebServiceState.User Quickplay(bool speedhackKick = false, int color = 0, System.Action<WebService.WebServiceState.User> seed = null)
	{
		var ace = Web.State.AddUser("Ace", SystemInfo.deviceUniqueIdentifier, "ace@example.test", "secret1");
		ace.tutorial_status = "Completed";
		ace.customization.color = color;
		seed?.Invoke(ace);
		Application.LoadLevel("Bootstrap");
		Assert.True(RunUntil(() => Application.loadedLevelName == "Lobby" && PhotonNetwork.connected));
		Click("Lobby/Home/Play");
		Assert.True(RunUntil(() => InMap("HANGAR"), 20));
		EngineHost.RunFrames(1);
		if (!speedhackKick) Object.Destroy(Object.FindObjectOfType<SpeedhackKick>());
		return ace;
	}

	// The map vote's result as the master's ServerManager applies it: the next level loads.
	protected void NextLevel(string map, string mode)
	{
		LevelManager.instance.nextLevel = new Level(map, mode);
		LevelManager.instance.NextLevel();
		Assert.True(RunUntil(() => Application.loadedLevelName == "LoadingScreen"));
		Assert.True(RunUntil(() => InMap(map.ToUpperInvariant()), 20));
		Object.Destroy(Object.FindObjectOfType<SpeedhackKick>());
	}

	// Remote players join the room with the nickname their game sets on connecting.
	protected void Join(params string[] names)
	{
		foreach (var name in names) PhotonNetwork.AddRemotePlayer(name, new ExitGames.Client.Photon.Hashtable { { "nickname", name } });
		Assert.True(RunUntil(() => ServerManager.instance.Players.Length == names.Length + 1));
		EngineHost.RunFrames(2);
	}

	protected void EndRound()
	{
		ServerManager.instance.gameMode.timer = 0.5f;
		Assert.True(RunUntil(() => ServerManager.instance.CurrentGameState == ServerManager.GameState.finish));
	}
}
