using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class Level23Tests
{
	// une partie sauvee au debut du niveau (comme la boutique la sauve), reprise par "continuer" au titre
	static void ContinueIntoLevel(int level)
	{
		List<string> script = new List<string>();
		for (int f = 350; f < 1500; f += 20)
		{
			script.Add(f + " touch 940 600");
			script.Add((f + 10) + " touch 640 400");
		}
		for (int f = 1500; f < 4000; f += 8) script.Add(f + " touch 1000 650");
		Player.Output = TextWriter.Null;
		GameController.PhaseGame = GameController.PHASE_GAME.PHASE_boot;		// celle d'un test precedent
		Player.Start(Path.Combine(Path.GetTempPath(), "exzeus2-lv23-" + Path.GetRandomFileName()), script);
		while (GameController.PhaseGame != GameController.PHASE_GAME.PHASE_boot_net) Player.Frame();
		GameController.Init_Debut_Game(false);
		GameController.J_Level = level;
		GameController.GameToSave(true);

		for (int f = 0; f < 3000 && GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game; f++) Player.Frame();
		Assert.Equal(GameController.PHASE_GAME.PHASE_game, GameController.PhaseGame);
		Assert.Equal(level, GameController.J_Level);
		Player.Frame();		// init_game
	}

	[Theory]
	[InlineData(20)]
	[InlineData(30)]
	public void LevelStartsAndItsScriptSpawnsAlongThePath(int level)
	{
		ContinueIntoLevel(level);
		TaggedObjectInfo[] table = level == 20 ? level2StaticAndDynamicObjectInfo.taggedObjectInfo : level3StaticAndDynamicObjectInfo.taggedObjectInfo;
		Assert.Same(table, GameController.CurrentStaticAndDynamic);

		// chaque objet de la table a son modele (pas d'objet inconnu)
		Assert.Equal(table.Length - 1, GameController.TotalStaticDynamic);
		for (int i = 0; i < GameController.TotalStaticDynamic; i++)
			Assert.True(GameController.StaticAndDynamicReferenceIndex[i] >= 0, "objet " + i + " de type " + table[i].itemId);

		for (int f = 0; f < 1800; f++) Player.Frame();
		Player.Stop();
		Assert.Equal(GameController.PHASE_GAME.PHASE_game, GameController.PhaseGame);
		Assert.True(GameController.Heros_Progression > 50);

		// le decor s'eveille au fil du chemin et la premiere vague arrive
		int woken = 0;
		for (int i = 0; i < GameController.CurrentProgressionStaticDynamic; i++)
			if (GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].active) woken++;
		Assert.True(woken > 0);
		Assert.True(GameScript.index >= 2);
		Assert.True(GameController.Heros_stat_nmi_total >= 3);
	}

	[Fact]
	public void SnowFieldPathLeadsThroughItsGroundZonesToAlmas()
	{
		byte[] buf = new byte[16384];
		NativeCalls.InitHeroEnergyFcn(2, ref buf);
		LevelPathManager path = new LevelPathManager(buf, 1f);
		MovementPathData plane = new MovementPathData();

		// la premiere zone au sol (160-183) passe par ses bidons, le boss (GameScript.Level2) est au bout
		path.CalculatePathPlaneAtPathPercentage(ref plane, 0.17f, 0);
		Vector3 barrels = new Vector3(6551f, 400f, 1948f);
		Assert.True((plane.pathPlane.planeCenter - barrels).magnitude < 600f);
		path.CalculatePathPlaneAtPathPercentage(ref plane, 1f, 0);
		Assert.Equal(34806f, plane.pathPlane.planeCenter.x, 0);
		Assert.Equal(25621f, plane.pathPlane.planeCenter.z, 0);
	}
}
