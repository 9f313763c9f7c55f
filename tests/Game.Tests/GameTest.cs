using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WebService;

// The engine and the Photon stand-in are static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' shared helper: a fresh engine, Photon stand-in and web service (in-process, on a loopback port) for each test,
/// the Player's scenes and settings, the game's log with the game time of each line, and frames run until a condition.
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

	public void Dispose()
	{
		Debug.handler = console;
		EngineHost.Reset();
		PhotonNetwork.Reset();
		Web.Dispose();
	}
}
