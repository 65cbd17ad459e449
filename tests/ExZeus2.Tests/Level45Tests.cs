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

	static void RunUntil(System.Func<bool> done, int frames)
	{
		for (int f = 0; f < frames && !done(); f++) Player.Frame();
		Assert.True(done(), "frame " + Engine.FrameCount + " etat " + GameController.TheHeroScript.Etat + " progression " + GameController.Heros_Progression);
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
	public void LevelStartsAndItsScriptSpawnsObjectsAlongThePath(int level)
	{
		Continue(Save(level, -1, 0));
		Assert.Equal(level, GameController.J_Level);

		RunUntil(() => GameController.Heros_Progression > 10 && Active(GameController.PoolEnemy) > 0, 3000);

		Assert.Equal(HeroScript.StateRobot.ETAT_ROBOT_FLYING, GameController.TheHeroScript.Etat);
		Assert.True(GameController.CurrentProgressionStaticDynamic > 0);
		Assert.True(Active(GameController.DynamicObject) > 0);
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
