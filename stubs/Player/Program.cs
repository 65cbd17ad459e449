// Stands in for the Unity player (the host): builds the two scenes, feeds the input script, runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public static class Player
{
	public const int DefaultFrames = 3000;

	// Where the player prints its display (phase changes, the game's counters).
	public static TextWriter Output = Console.Out;

	static Dictionary<int, List<string[]>> s_events = new Dictionary<int, List<string[]>>();
	static List<Vector2> s_tapsEnding = new List<Vector2>();
	static GameController.PHASE_GAME s_lastPhase;
	static bool s_phaseShown;

	// dotnet run --project stubs/Player -- [--frames N] [--input FILE] [--data DIR] [--obb FILE]
	public static int Main(string[] args)
	{
		int frames = DefaultFrames;
		string input = null, data = null, obb = null;
		for (int i = 0; i < args.Length; i++)
		{
			string a = args[i];
			if (a == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (a == "--input" && i + 1 < args.Length) input = args[++i];
			else if (a == "--data" && i + 1 < args.Length) data = args[++i];
			else if (a == "--obb" && i + 1 < args.Length) obb = args[++i];
			else
			{
				Console.Error.WriteLine("usage: Player [--frames N] [--input FILE] [--data DIR] [--obb FILE]");
				return 2;
			}
		}
		try
		{
			Start(data, input != null ? File.ReadAllLines(input) : null, obb);
			for (int f = 0; f < frames; f++)
				if (!Frame()) break;
			Stop();
			return 0;
		}
		catch (Exception e)
		{
			Output.Flush();
			Console.Error.WriteLine("frame " + Engine.FrameCount + ": " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e.StackTrace);
			return 1;
		}
	}

	[DllImport("libc", EntryPoint = "setenv")]
	static extern int setenv(string name, string value, int overwrite);

	// A fresh player: data folder (created; also EXZEUS2_DATA for the native plug-in), input script, scene 0 loaded.
	// obbFile: the store's copy of the expansion data that the plug-in downloads (EXZEUS2_OBB; none: nothing to download).
	public static void Start(string dataDir, IEnumerable<string> inputScript, string obbFile = null)
	{
		Engine.Reset();
		GameController.PhaseGame = GameController.PHASE_GAME.PHASE_boot;	// a fresh process: the game's phase from its start, not a previous run's
		GameController.GCO = null;											// and no game scene yet
		if (string.IsNullOrEmpty(dataDir)) dataDir = Path.Combine(Directory.GetCurrentDirectory(), "data");
		dataDir = Path.GetFullPath(dataDir);
		Directory.CreateDirectory(dataDir);
		Engine.DataPath = dataDir;
		Environment.SetEnvironmentVariable("EXZEUS2_DATA", dataDir);
		if (!OperatingSystem.IsWindows()) setenv("EXZEUS2_DATA", dataDir, 1);	// .NET keeps its own copy: the plug-in's getenv reads the C one
		Environment.SetEnvironmentVariable("EXZEUS2_OBB", obbFile);
		if (!OperatingSystem.IsWindows()) setenv("EXZEUS2_OBB", obbFile ?? "", 1);	// empty: a previous run's file is not downloaded again
		Engine.SceneLoader = BuildScene;
		s_events = ParseInput(inputScript);
		s_tapsEnding.Clear();
		s_phaseShown = false;
		Engine.LoadScene(0);
	}

	// One event a line: "FRAME down KEY", "FRAME up KEY", "FRAME touch X Y", "FRAME tilt X Y Z"; '#' starts a comment.
	public static Dictionary<int, List<string[]>> ParseInput(IEnumerable<string> lines)
	{
		Dictionary<int, List<string[]>> events = new Dictionary<int, List<string[]>>();
		if (lines == null) return events;
		int n = 0;
		foreach (string raw in lines)
		{
			n++;
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			int frame = 0;
			bool ok = w.Length >= 2 && int.TryParse(w[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out frame);
			KeyCode k;
			float f;
			if (ok)
				switch (w[1])
				{
					case "down": case "up": ok = w.Length == 3 && Enum.TryParse(w[2], out k) && Enum.IsDefined(typeof(KeyCode), k); break;
					case "touch": ok = w.Length == 4 && Number(w[2], out f) && Number(w[3], out f); break;
					case "tilt": ok = w.Length == 5 && Number(w[2], out f) && Number(w[3], out f) && Number(w[4], out f); break;
					default: ok = false; break;
				}
			if (!ok) throw new FormatException("input line " + n + ": cannot read \"" + raw + "\"");
			List<string[]> l;
			if (!events.TryGetValue(frame, out l)) events[frame] = l = new List<string[]>();
			l.Add(w);
		}
		return events;
	}

	static bool Number(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }
	static float Num(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

	// Runs the next frame with its input; false once the game has asked to quit.
	public static bool Frame()
	{
		int frame = Engine.FrameCount + 1;
		// a tap touches down on its frame (Began) and lifts on the next one (Ended)
		List<Touch> touches = new List<Touch>();
		int id = 0;
		foreach (Vector2 p in s_tapsEnding) touches.Add(Engine.MakeTouch(id++, p, TouchPhase.Ended));
		s_tapsEnding.Clear();
		List<string[]> evs;
		if (s_events.TryGetValue(frame, out evs))
			foreach (string[] w in evs)
			{
				switch (w[1])
				{
					case "down": Engine.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[2]), true); break;
					case "up": Engine.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[2]), false); break;
					case "touch":
						// script coordinates are the game's: origin top-left; Unity's touches have it bottom-left
						Vector2 p = new Vector2(Num(w[2]), Screen.height - Num(w[3]));
						touches.Add(Engine.MakeTouch(id++, p, TouchPhase.Began));
						s_tapsEnding.Add(p);
						break;
					case "tilt": Engine.SetAcceleration(new Vector3(Num(w[2]), Num(w[3]), Num(w[4]))); break;
				}
			}
		Engine.SetTouches(touches.ToArray());
		Engine.Frame();
		Report();
		return !Engine.QuitRequested;
	}

	// The player closes: the scripts get OnApplicationQuit (the game saves its resume point there).
	public static void Stop()
	{
		if (!Engine.QuitRequested) Application.Quit();
	}

	static void Report()
	{
		int frame = Engine.FrameCount;
		GameController.PHASE_GAME phase = GameController.PhaseGame;
		if (!s_phaseShown || phase != s_lastPhase)
		{
			Output.WriteLine("frame " + frame + ": " + phase);
			s_lastPhase = phase;
			s_phaseShown = true;
		}
		if (phase == GameController.PHASE_GAME.PHASE_game && frame % 600 == 0)
			Output.WriteLine("frame " + frame + ": level " + GameController.J_Level + " progression " + GameController.Heros_Progression
				+ " energy " + GameController.Heros_Energy + " shield " + GameController.Heros_Shield + " lock " + GameController.Heros_Lock
				+ " gold " + GameController.Heros_Gold + " score " + GameController.Heros_Score);
		if (Engine.QuitRequested) Output.WriteLine("frame " + frame + ": Application.Quit");
	}

	// The two scenes: 0, the loader (PongScript); 1, the game (main camera, GameController).
	public static void BuildScene(int n)
	{
		if (n == 0)
		{
			// the loader's camera draws the progress bar and the Pong game (2D sprites)
			GameObject loader = new GameObject("Loader");
			loader.SetActive(false);
			Camera cam2d = loader.AddComponent<Camera>();
			cam2d.orthographic = true;
			cam2d.orthographicSize = Screen.height / 2;
			PongScript pong = loader.AddComponent<PongScript>();
			Engine.FillPlaceholders(pong);
			loader.SetActive(true);
		}
		else if (n == 1)
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.SetActive(false);
			cam.AddComponent<Camera>();
			cam.AddComponent<CameraScript>();
			cam.SetActive(true);
			// the scene's inspector fields are set before Awake, as Unity deserialises the scene first
			GameObject gc = new GameObject("GameController");
			gc.SetActive(false);
			GameController controller = gc.AddComponent<GameController>();
			Engine.FillPlaceholders(controller);
			Prefabs.Apply(controller);
			gc.SetActive(true);
		}
		else throw new ArgumentException("no scene " + n);
	}
}
