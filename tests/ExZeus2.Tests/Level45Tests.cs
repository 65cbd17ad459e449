using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// niveaux 4 (volcan, J_Level 40) et 5 (chateau alien, J_Level 50) : atteints par "continuer" au titre
public class Level45Tests
{
	// la sauvegarde que le jeu ecrit au debut du niveau (index < 0) ou a un point de reprise de GameScript (AutoSave)
	static string Save(int level, int index, int progression)
	{
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-lv45-" + Path.GetRandomFileName());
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
			GameController.DataOption.AutoSaveHerosTimeLeft = 1500000;
			GameController.DataOption.AutoSaveTheHeroScriptCurrentMaxSpeedZ = 275.0f;
			GameController.DataOption.AutoSaveMainLightIntensityTarget = 1.0f;
		}
		GameController.GameToSave(true);
		return data;
	}

	// un nouveau lancement : taper "continuer" au titre jusqu'au jeu, plus les evenements donnes
	static void Continue(string data, params string[] input)
	{
		List<string> lines = new List<string>();
		for (int f = 100; f < 800; f += 20) lines.Add(f + " touch 640 400");
		lines.AddRange(input);
		Player.Start(data, lines);
		while (GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game || !GameController.InitPhaseGameDone)
		{
			Assert.True(Engine.FrameCount < 1200, "pas de jeu apres le titre");
			Player.Frame();
		}
	}

	// keys: tapped every 40 frames, in turn (B : verrouiller la meilleure cible, Space : tirer)
	static void RunUntil(System.Func<bool> done, int frames, params KeyCode[] keys)
	{
		for (int f = 0; f < frames && !done(); f++)
		{
			for (int k = 0; k < keys.Length; k++) Engine.SetKey(keys[k], f % 40 == k * 20);
			Player.Frame();
		}
		Assert.True(done(), "frame " + Engine.FrameCount + " " + GameController.PhaseGame + " progression " + GameController.Heros_Progression);
	}

	static int Active(GameObject[] objs)
	{
		int n = 0;
		foreach (GameObject g in objs) if (g != null && g.active) n++;
		return n;
	}

	[Theory]
	[InlineData(40)]
	[InlineData(50)]
	public void LevelStartsItsScriptSpawnsAlongThePathAndTheHeroShootsEnemiesDown(int level)
	{
		Continue(Save(level, -1, 0));
		Assert.Equal(level, GameController.J_Level);

		RunUntil(() => GameController.Heros_Progression > 10 && Active(GameController.PoolEnemy) > 0, 3000);
		Assert.True(GameController.CurrentProgressionStaticDynamic > 0);
		Assert.True(Active(GameController.DynamicObject) > 0);

		RunUntil(() => GameController.Heros_stat_nmi_destroyed > 0, 3000, KeyCode.B, KeyCode.Space);
		Assert.True(GameController.Heros_Score > 0);
	}

	[Theory]
	[InlineData(40, 40, 910, GameController.PHASE_GAME.PHASE_statrank)]	// Drakein, puis les stats
	[InlineData(50, 36, 960, GameController.PHASE_GAME.PHASE_epilogue)]	// Exteros, la fin du jeu : l'epilogue puis le nom
	public void BossComesAtTheLevelEndAndIsBeatenByLockedMissiles(int level, int index, int progression, GameController.PHASE_GAME next)
	{
		Continue(Save(level, index, progression));

		RunUntil(() => GameController.BossSpr > 0, 5000);		// le boss arrive : sa jauge s'affiche, le heros peut tirer
		RunUntil(() => GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game, 8000, KeyCode.B, KeyCode.Space);

		Assert.Equal(next, GameController.PhaseGame);
		Assert.True(GameController.Heros_Energy > 0);
		if (next == GameController.PHASE_GAME.PHASE_epilogue)
		{
			Assert.Equal(100, GameController.J_Level);
			RunUntil(() => GameController.PhaseGame == GameController.PHASE_GAME.PHASE_name, 3000);
		}
	}

	[Fact]
	public void HeroRidesTheVolcanoTurretShootsItsShellsAndFliesOn()
	{
		// reprise au point 460 de GameScript.Level4 : la zone au sol 470-474 est celle d'une tourelle (DefTurret, 420-528)
		Continue(Save(40, 15, 460));
		HeroScript hero = GameController.TheHeroScript;

		RunUntil(() => hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_RIDE_TOURRELLE, 4000);
		Assert.True(hero.OnTourelle);
		// la premiere DefTurret (itemId 4) de la table du niveau
		int t = 0;
		while (GameController.CurrentStaticAndDynamic[t].itemId != 4) t++;
		BigTourelleScript tourelle = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[t]].GetComponent<BigTourelleScript>();
		Assert.Equal(12, tourelle.TotalMissile);
		RunUntil(() => hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_STATIC_TOURRELLE, 400);

		// le tir (bouton A) : un obus par appui, le recul fini
		for (int f = 0; f < 1200 && hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_STATIC_TOURRELLE; f++)
		{
			Engine.SetKey(KeyCode.Space, f % 60 == 0);
			Player.Frame();
		}

		Assert.Equal(0, tourelle.TotalMissile);
		Assert.Equal(HeroScript.StateRobot.ETAT_ROBOT_TAKEOFF, hero.Etat);
		RunUntil(() => hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_FLYING, 600);
		Assert.False(hero.OnTourelle);
	}
}
