using UnityEngine;
using Xunit;

// niveaux 4 (volcan, J_Level 40) et 5 (chateau alien, J_Level 50) : atteints par "continuer" au titre
public class Level45Tests
{
	[Theory]
	[InlineData(40)]
	[InlineData(50)]
	public void LevelStartsItsScriptSpawnsAlongThePathAndTheHeroShootsEnemiesDown(int level)
	{
		Reprise.Continue(Reprise.Save(level, -1, 0));
		Assert.Equal(level, GameController.J_Level);

		// Both must hold: the hero has moved past progression 10 and at least one pooled enemy is
		// active.
		Reprise.RunUntil(() => GameController.Heros_Progression > 10 && Reprise.Active(GameController.PoolEnemy) > 0, 3000);
		Assert.True(GameController.CurrentProgressionStaticDynamic > 0);
		Assert.True(Reprise.Active(GameController.DynamicObject) > 0);

		Reprise.RunUntil(() => GameController.Heros_stat_nmi_destroyed > 0, 3000, KeyCode.B, KeyCode.Space);
		Assert.True(GameController.Heros_Score > 0);
	}

	[Theory]
	[InlineData(40, 40, 910, GameController.PHASE_GAME.PHASE_statrank)]	// Drakein, puis les stats
	[InlineData(50, 36, 960, GameController.PHASE_GAME.PHASE_epilogue)]	// Exteros, la fin du jeu : l'epilogue puis le nom
	public void BossComesAtTheLevelEndAndIsBeatenByLockedMissiles(int level, int index, int progression, GameController.PHASE_GAME next)
	{
		string data = Reprise.Save(level, index, progression);
		Reprise.Continue(data);

		// BossSpr turns positive when the boss gauge is shown.
		Reprise.RunUntil(() => GameController.BossSpr > 0, 5000);		// le boss arrive : sa jauge s'affiche, le heros peut tirer
		Reprise.RunUntil(() => GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game, 8000, KeyCode.B, KeyCode.Space);

		Assert.Equal(next, GameController.PhaseGame);
		Assert.True(GameController.Heros_Energy > 0);
		if (next == GameController.PHASE_GAME.PHASE_epilogue)
		{
			// Beating the last boss sets J_Level to 100.
			Assert.Equal(100, GameController.J_Level);
			Reprise.RunUntil(() => GameController.PhaseGame == GameController.PHASE_GAME.PHASE_name, 3000);
			// le jeu gagne est sauve fini : a la relance, "continuer" commence une partie au niveau 1
			Player.Stop();
			// The same data folder is reloaded after the win; "continue" must now start level 10
			// at progression 0.
			Reprise.Continue(data);
			Assert.Equal(10, GameController.J_Level);
			Assert.Equal(0, GameController.Heros_Progression);
		}
	}

	[Fact]
	public void HeroRidesTheVolcanoTurretShootsItsShellsAndFliesOn()
	{
		// reprise au point 460 de GameScript.Level4 : la zone au sol 470-474 est celle d'une tourelle (DefTurret, 420-528)
		Reprise.Continue(Reprise.Save(40, 15, 460));
		HeroScript hero = GameController.TheHeroScript;

		Reprise.RunUntil(() => hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_RIDE_TOURRELLE, 4000);
		Assert.True(hero.OnTourelle);
		// la premiere DefTurret (itemId 4) de la table du niveau
		int t = 0;
		while (GameController.CurrentStaticAndDynamic[t].itemId != 4) t++;
		BigTourelleScript tourelle = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[t]].GetComponent<BigTourelleScript>();
		Assert.Equal(12, tourelle.TotalMissile);
		Reprise.RunUntil(() => hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_STATIC_TOURRELLE, 400);

		// le tir (bouton A) : un obus par appui, le recul fini
		for (int f = 0; f < 1200 && hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_STATIC_TOURRELLE; f++)
		{
			// Space is pressed once every 60 frames, so each press can fire one shell after the
			// recoil. Emptying 12 shells needs 12 presses; 1200 frames allow 20.
			Engine.SetKey(KeyCode.Space, f % 60 == 0);
			Player.Frame();
		}

		Assert.Equal(0, tourelle.TotalMissile);
		Assert.Equal(HeroScript.StateRobot.ETAT_ROBOT_TAKEOFF, hero.Etat);
		Reprise.RunUntil(() => hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_FLYING, 600);
		Assert.False(hero.OnTourelle);
	}
}
