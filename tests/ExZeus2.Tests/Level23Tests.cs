using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Level23Tests
{
	// une partie sauvee au debut du niveau (comme la boutique la sauve), reprise par "continuer" au titre, en tirant
	static void ContinueIntoLevel(int level)
	{
		List<string> script = new List<string>();
		for (int f = 1500; f < 4000; f += 8) script.Add(f + " touch 1000 650");
		Reprise.Continue(Reprise.Save(level, -1, 0), script.ToArray());
		Assert.Equal(level, GameController.J_Level);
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
	public void OnTheGroundOfLevel3TheHeroShootsTheWormsDownFromAfar()
	{
		// la zone au sol du point de reprise 6/342 : un L3Mecha, des soldats, puis les vers
		Reprise.Continue(Reprise.Save(30, 6, 342));
		HeroScript hero = GameController.TheHeroScript;
		HeroScript.StateRobot[] melee = { HeroScript.StateRobot.ETAT_ROBOT_PUNCH, HeroScript.StateRobot.ETAT_ROBOT_PUNCH2, HeroScript.StateRobot.ETAT_ROBOT_KICK, HeroScript.StateRobot.ETAT_ROBOT_RUN_PUNCH };
		bool[] alive = new bool[GameController.PoolEnemy.Length];
		int wormsKilled = 0, calm = 0;
		for (int f = 0; f < 6000 && wormsKilled == 0; f++)
		{
			// tirer (espace) sans frapper : pas d'appui tant qu'un ennemi est a portee de poing (40) ou l'a ete depuis 2 s
			foreach (GameObject e in GameController.PoolEnemy)
				if (e != null && e.active)
				{
					Vector3 d = e.transform.position - hero.transform.position;
					if (new Vector2(d.x, d.z).magnitude < 45f) calm = 130;
				}
			Engine.SetKey(KeyCode.Space, calm-- <= 0 && f % 20 == 0);
			Player.Frame();
			Assert.DoesNotContain(hero.Etat, melee);
			// au sol, un ver ne disparait que mort
			for (int i = 0; i < alive.Length; i++)
			{
				GameObject e = GameController.PoolEnemy[i];
				bool worm = GameController.PoolEnemyType[i] == GameScript.ID_l3worm || GameController.PoolEnemyType[i] == GameScript.ID_l3worm2;
				if (worm && alive[i] && !e.active && GameController.MustBeOnGround) wormsKilled++;
				alive[i] = e != null && e.active;
			}
		}
		Player.Stop();
		Assert.True(wormsKilled > 0);
	}

	[Theory]
	[InlineData(20, 27, 840, 1)]		// Almas, puis le niveau 0B
	[InlineData(30, 32, 910, 2)]		// le boss du desert, puis le niveau 0C
	public void BossComesAtTheLevelEndIsBeatenAndTheShopLeadsToTheNextLevel(int level, int index, int progression, int next)
	{
		// reprise au dernier point de sauvegarde du niveau (GameScript.AutoSave)
		List<string> script = new List<string>();
		for (int f = 1200; f < 20000; f += 50) { script.Add(f + " touch 1190 710"); script.Add((f + 25) + " touch 1190 52"); }	// stats, boutique
		Reprise.Continue(Reprise.Save(level, index, progression), script.ToArray());
		Assert.Equal(level, GameController.J_Level);

		// le boss arrive ; verrouiller (B) et tirer (espace) jusqu'a la fin du niveau
		Reprise.RunUntil(() => GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game, 20000, KeyCode.B, KeyCode.Space);
		Assert.Equal(GameController.PHASE_GAME.PHASE_statrank, GameController.PhaseGame);
		Assert.Equal(-100, GameController.BossSpr);
		Assert.True(GameController.Heros_Energy > 0);

		for (int frame = 0; (frame < 3000) && (GameController.PhaseGame != GameController.PHASE_GAME.PHASE_show_level); frame++) Player.Frame();
		Player.Stop();
		Assert.Equal(GameController.PHASE_GAME.PHASE_show_level, GameController.PhaseGame);
		Assert.Equal(next, GameController.J_Level);
	}
}
