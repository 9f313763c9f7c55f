// Stand-in of the engine's player: starts the web service and the game, runs the frame loop and the input commands read from stdin.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		static string unknownLevel;

		public static void Main()
		{
			var url = PlayerSetup.ReadSettings();
			using var web = url == null ? WebService.WebServiceHost.Start(0) : null;
			Console.WriteLine("Player: the web service stand-in is at " + (url ??= web.Url) + (web == null ? " (already running)" : ""));
			PlayerSetup.Start(url);
			Application.LoadLevel("Bootstrap");
			string line = Console.In.ReadLine();
			if (line == null) Frames(Mathf.CeilToInt(10f / EngineHost.FrameTime));
			for (; line != null && line.Trim() != "quit"; line = Console.In.ReadLine())
			{
				try { Command(line.Trim()); }
				catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine(line + ": " + e.Message); }
			}
			Show();
			PlayerPrefs.Save();
		}

		static void Command(string line)
		{
			var word = line.Split(' ')[0];
			var rest = line.Substring(word.Length).Trim();
			var args = rest.Split(' ');
			switch (word)
			{
				case "": break;
				case "frames": Frames(int.Parse(rest)); break;
				case "click": Find(rest)?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
				case "type":
					// The path may hold spaces: the longest start of the rest that names an object is the path.
					for (int n = args.Length; n > 0; n--)
					{
						var go = Find(string.Join(" ", args.Take(n)), true);
						if (go == null || go.GetComponent<UIInput>() == null) continue;
						go.GetComponent<UIInput>().value = string.Join(" ", args.Skip(n));
						return;
					}
					Console.WriteLine("no input at " + rest);
					break;
				case "hover": // hover <path> on|off: the mouse over the widget, or off it
					var over = Find(string.Join(" ", args.SkipLast(1)));
					over?.SendMessage("OnHover", args[^1] == "on", SendMessageOptions.DontRequireReceiver);
					over?.SendMessage("OnTooltip", args[^1] == "on", SendMessageOptions.DontRequireReceiver);
					break;
				case "slider": // slider <path> <value>: dragged to the value (0 to 1), which runs its onChange
					var bar = Find(string.Join(" ", args.SkipLast(1)))?.GetComponent<UIProgressBar>();
					if (bar != null) bar.value = F(args[^1]); else Console.WriteLine("no slider at " + rest);
					break;
				case "key":
					var key = Enum.Parse<KeyCode>(args[0], true);
					if (args.Length > 1) { Input.SetKey(key, args[1] == "down"); break; }
					Input.SetKey(key, true);
					Frames(1);
					Input.SetKey(key, false);
					break;
				case "axis": Input.SetAxis(args[0], F(args[1])); break;
				case "mouse": Input.mousePosition = new Vector3(F(args[0]), F(args[1]), 0); break;
				case "ping": PhotonNetwork.ping = int.Parse(rest); break;
				case "button": Input.SetButton(args[0], rest.EndsWith(" down")); break;
				case "join": // join <nickname> [<user id>]: a user id is the Photon name, as PhotonController gives each client
					bool withId = args.Length > 1 && int.TryParse(args[^1], out _);
					var nick = withId ? string.Join(" ", args.SkipLast(1)) : rest;
					PhotonNetwork.AddRemotePlayer(withId ? args[^1] : rest, new ExitGames.Client.Photon.Hashtable { { "nickname", nick } });
					break;
				case "show": Show(); break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}

		static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double due;

		// Frames on the fixed step, paced to the wall clock as the engine's player runs them (the game compares the two).
		static void Frames(int n)
		{
			due = Math.Max(due, clock.Elapsed.TotalSeconds);
			for (int i = 0; i < n; i++)
			{
				EngineHost.Frame();
				due += EngineHost.FrameTime;
				if (due > clock.Elapsed.TotalSeconds) Thread.Sleep(TimeSpan.FromSeconds(due - clock.Elapsed.TotalSeconds));
				var loader = LevelLoader.instance;
				if (loader != null && loader.isLoadingLevel && loader.levelCurrentlyLoading != unknownLevel && !Application.CanStreamedLevelBeLoaded(loader.levelCurrentlyLoading))
					Debug.LogWarning("Level '" + (unknownLevel = loader.levelCurrentlyLoading) + "' is asked for, but it is not in the scene registry");
			}
		}

		// The active object at the path; a name ending in [n] is the n-th active object of that name under its parent (from 0),
		// a name alone the first.
		static GameObject Find(string path, bool quiet = false)
		{
			GameObject go = null;
			foreach (var part in path.TrimStart('/').Split('/'))
			{
				var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
				var under = go == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null) : go.transform.Cast<Transform>();
				go = under.Select(t => t.gameObject).Where(g => g.name == (m.Success ? m.Groups[1].Value : part) && g.activeInHierarchy)
					.ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) : 0);
				if (go == null) break;
			}
			if (go == null && !quiet) Console.WriteLine("no active object at " + path);
			return go;
		}

		// The active windows, and the text of every active label, the bars, toggles, part-filled sprites and textures, with their
		// paths; the clipboard's text.
		static void Show()
		{
			Console.WriteLine("--- show (" + Application.loadedLevelName + ", " + Time.time.ToString("0.00") + " s)");
			foreach (var w in UnityEngine.Object.FindObjectsOfType<Window>().Where(w => !w.IsClosed))
				Console.WriteLine("window " + Path(w.transform) + " (" + w.GetType().Name + ")");
			foreach (var l in UnityEngine.Object.FindObjectsOfType<UILabel>())
				Console.WriteLine("label " + Path(l.transform) + ": " + l.text);
			foreach (var b in UnityEngine.Object.FindObjectsOfType<UIProgressBar>())
				Console.WriteLine((b is UISlider ? "slider " : "bar ") + Path(b.transform) + ": " + b.value.ToString("0.00"));
			foreach (var t in UnityEngine.Object.FindObjectsOfType<UIToggle>())
				Console.WriteLine("toggle " + Path(t.transform) + ": " + (t.value ? "on" : "off"));
			foreach (var s in UnityEngine.Object.FindObjectsOfType<UISprite>().Where(s => s.fillAmount < 1f))
				Console.WriteLine("sprite " + Path(s.transform) + ": " + s.fillAmount.ToString("0.00"));
			foreach (var t in UnityEngine.Object.FindObjectsOfType<UITexture>())
				Console.WriteLine("texture " + Path(t.transform) + ": " + (t.mainTexture ? t.mainTexture.width + "x" + t.mainTexture.height : "none"));
			if (GUIUtility.systemCopyBuffer != "") Console.WriteLine("clipboard: " + GUIUtility.systemCopyBuffer);
			// What the screen would show of the world: the robots (where, on screen too, and their colour) and floating texts.
			foreach (var p in UnityEngine.Object.FindObjectsOfType<PlayerInfo>())
			{
				var mesh = p.GetComponent<CustomizationColor>()?.playerMesh;
				Console.WriteLine("robot " + p.playerName + " at " + p.transform.position + ", health " + p.CurrentHealth + (Camera.main ? ", screen " + Camera.main.WorldToScreenPoint(p.transform.position) : "")
					+ (mesh && mesh.renderer.sharedMaterial ? ", colour " + mesh.renderer.sharedMaterial.color : ""));
			}
			foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.text != ""))
				Console.WriteLine("text " + Path(t.transform) + ": " + t.text);
		}

		static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
