using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// une partie reprise comme le joueur la reprend : la sauvegarde du jeu, puis "continuer" au titre
public static class Reprise
{
	// la sauvegarde que le jeu ecrit au debut du niveau (index < 0) ou a un point de reprise de GameScript (AutoSave)
	public static string Save(int level, int index, int progression)
	{
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-reprise-" + Path.GetRandomFileName());
		Player.Output = TextWriter.Null;
		Player.Start(data, null);
		while (GameController.PhaseGame != GameController.PHASE_GAME.PHASE_logo) Player.Frame();
		GameController.DataOption.SkipSplashScreen = true;
		GameController.DataOption.LocalPlay = true;
		GameController.Init_Debut_Game(false);
		GameController.J_Level = level;
		if (index >= 0)
		{
			GameController.DataOption.AutoSaveIndex = index;
			GameController.DataOption.AutoSaveProgression = progression;
			// These AutoSave values are written only when index >= 0.
			GameController.DataOption.AutoSaveHerosTimeLeft = 1500000;
			GameController.DataOption.AutoSaveTheHeroScriptCurrentMaxSpeedZ = 275.0f;
			GameController.DataOption.AutoSaveMainLightIntensityTarget = 1.0f;
		}
		GameController.GameToSave(true);
		return data;
	}

	// un nouveau lancement : taper "continuer" au titre jusqu'au jeu, plus les evenements donnes
	public static void Continue(string data, params string[] input)
	{
		List<string> lines = new List<string>();
		// Taps every 20 frames from 100 to 780, 35 in all.
		for (int f = 100; f < 800; f += 20) lines.Add(f + " touch 640 400");
		lines.AddRange(input);
		Player.Start(data, lines);
		while (GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game || !GameController.InitPhaseGameDone)
		{
			// InitPhaseGameDone is also awaited, so the game phase has to be fully set up, within
			// 1200 frames.
			Assert.True(Engine.FrameCount < 1200, "pas de jeu apres le titre");
			Player.Frame();
		}
	}

	// keys: tapped every 40 frames, in turn (B : verrouiller la meilleure cible, Space : tirer)
	public static void RunUntil(System.Func<bool> done, int frames, params KeyCode[] keys)
	{
		for (int f = 0; f < frames && !done(); f++)
		{
			// Key 0 goes down on frames 0, 40, 80, key 1 on 20, 60, 100; each press lasts one
			// frame.
			for (int k = 0; k < keys.Length; k++) Engine.SetKey(keys[k], f % 40 == k * 20);
			Player.Frame();
		}
		Assert.True(done(), "frame " + Engine.FrameCount + " " + GameController.PhaseGame + " progression " + GameController.Heros_Progression);
	}

	public static int Active(GameObject[] objs)
	{
		int n = 0;
		// Null entries count as inactive.
		foreach (GameObject g in objs) if (g != null && g.active) n++;
		return n;
	}
}
