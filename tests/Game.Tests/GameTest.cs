using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WebService;
using Xunit;

// The engine and the Photon stand-in are static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' shared helper: a fresh engine, Photon stand-in and web service (in-process, on a loopback port) for each test,
/// the Player's scenes and settings, the game's log with the game time of each line, frames run until a condition, the
/// widgets' texts, and the way into a match.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly WebServiceHost Web;
	protected readonly List<(float time, string text)> Log = new List<(float, string)>();
	readonly Action<LogType, string> console = Debug.handler;

	// The game's static fields that outlive a test's objects, as a fresh process has them: no instance of its scripts, its
	// flags and settings as before the first test.
	static readonly (FieldInfo field, object value)[] Fresh = typeof(Backend).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly && (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
		.Select(f => (f, typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) ? null : f.GetValue(null))).ToArray();

	protected GameTest()
	{
		EngineHost.Reset();
		PhotonNetwork.Reset();
		foreach (var (field, value) in Fresh) field.SetValue(null, value);
		// The stand-ins' records and answers that tests read or set.
		GA.Events.Clear();
		FB.NextResult = null;
		// The selected language is static, as in the library: each test starts in the first one.
		Localization.language = "ENGLISH";
		Web = WebServiceHost.Start(0);
		Player.PlayerSetup.Start(Web.Url);
		Debug.handler = (type, text) => { lock (Log) Log.Add((Time.time, type == LogType.Log ? text : type + ": " + text)); };
	}

	/// <summary>Runs frames until done; false when it isn't done after that many real seconds.</summary>
	protected static bool RunUntil(Func<bool> done, float realSeconds = 10) => EngineHost.RunUntil(done, realSeconds);

	/// <summary>A click on the active object at the path (NGUI's "OnClick" message).</summary>
	protected static void Click(string path) => GameObject.Find(path).SendMessage("OnClick");

	/// <summary>The log lines that start with the prefix, with it cut off.</summary>
	protected List<(float time, string text)> Logged(string prefix)
	{
		lock (Log) return Log.Where(l => l.text.StartsWith(prefix)).Select(l => (l.time, l.text.Substring(prefix.Length))).ToList();
	}

	/// <summary>The text of the active label at the path (null when none is there).</summary>
	protected static string Text(string path) => GameObject.Find(path)?.GetComponent<UILabel>().text;

	/// <summary>Types the text into the input at the path.</summary>
	protected static void Type(string path, string text) => GameObject.Find(path).GetComponent<UIInput>().value = text;

	protected static bool Opened<T>() where T : Window => UnityEngine.Object.FindObjectOfType<T>() is T w && !w.IsClosed;

	/// <summary>The Lobby's alert, when it is open.</summary>
	protected static string Alert() => Opened<LobbyAlertWindow>() ? Text("Lobby/Popups/Alert/Text") : null;

	// The match: from the start into a map by the lobby's Quickplay, remote players, rounds, levels.
	protected const string Gui = "LevelGUI/Widgets/";
	protected static GameObject Me => ServerManager.instance.Player;
	protected static bool InMap(string map) => Application.loadedLevelName == map && UnityEngine.Object.FindObjectOfType<ServerManager>() != null && Me != null;
	protected static PlayerInfo Avatar(string name) => ServerManager.instance.PlayersInfo.First(p => p.playerName == name);
	protected static Team TeamOf(string name) => Avatar(name).GetComponent<TeamController>().Team;

	// From the start to the lobby (a known device), then its Quickplay button, until the local avatar has
	// spawned in the map (seed sets up the user's state on the server first). The game clock runs faster than the wall
	// clock here, which SpeedhackKick would punish: it is taken out of the match.
	protected WebServiceState.User Quickplay(int color = 0, Action<WebServiceState.User> seed = null)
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
		UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<SpeedhackKick>());
		return ace;
	}

	// The map vote's result as the master's ServerManager applies it: the next level loads.
	protected void NextLevel(string map, string mode)
	{
		LevelManager.instance.nextLevel = new Level(map, mode);
		LevelManager.instance.NextLevel();
		Assert.True(RunUntil(() => Application.loadedLevelName == "LoadingScreen"));
		Assert.True(RunUntil(() => InMap(map.ToUpperInvariant()), 20));
		UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<SpeedhackKick>());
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

	public void Dispose()
	{
		Debug.handler = console;
		EngineHost.Reset();
		PhotonNetwork.Reset();
		Web.Dispose();
	}
}
