using System.IO;
using UnityEngine;
using Xunit;

public class MissingTypesTests
{
	// le jeu demarre (scene 1) puis entre dans le niveau demande, comme apres la carte du niveau
	static void EnterLevel(int level)
	{
		Engine.Reset();
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-types-" + Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		Engine.DataPath = data;
		Engine.SceneLoader = Player.BuildScene;
		Engine.LoadScene(1);
		Engine.Frame();
		GameController.J_Level = level;
		GameController.PhaseGame = GameController.PHASE_GAME.PHASE_game;
		GameController.InitPhaseGameDone = false;
		Engine.Frame();
		// le robot est dans la couche du heros, comme son prefab
		GameController.TheHeros.layer = (int)GameController.LAYER.HEROS;
	}

	static GameObject InsertShieldBonus()
	{
		GameController.InsertBonus(GameController.TheHeros.transform.position, BonusScript.BonusType.SHIELD, false);
		return GameController.DynamicObject[GameController.IndexBonusSHIELD];
	}

	[Fact]
	public void ShieldBonusTouchedByTheHeroIsAppliedCappedAndGoesBackToItsPool()
	{
		EnterLevel(10);
		GameController.Heros_Shield = GameController.Heros_Shield_nb - 2;
		int collected = GameController.Heros_stat_bonus_collected;
		GameObject bonus = InsertShieldBonus();
		Assert.True(bonus.active);

		GameController.Heros_CanProcessBonus = true;
		bonus.SendMessage("OnTriggerEnter", GameController.TheHeros.collider);

		Assert.Equal(GameController.Heros_Shield_nb, GameController.Heros_Shield);
		Assert.Equal(collected + 1, GameController.Heros_stat_bonus_collected);
		Assert.False(bonus.active);
		Assert.Same(bonus, InsertShieldBonus());
	}

	[Fact]
	public void BonusIsNotTakenWhileTheHeroCannotProcessBonus()
	{
		EnterLevel(10);
		int shield = GameController.Heros_Shield = 0;
		GameObject bonus = InsertShieldBonus();

		GameController.Heros_CanProcessBonus = false;
		bonus.SendMessage("OnTriggerEnter", GameController.TheHeros.collider);

		Assert.Equal(shield, GameController.Heros_Shield);
		Assert.True(bonus.active);
	}

	[Fact]
	public void TurretTakesTheLandedHeroShootsItsShellsAndReleasesHimWhenHeLeaves()
	{
		EnterLevel(50);
		int t = System.Array.FindIndex(GameController.CurrentStaticAndDynamic, o => o.itemId == 11);
		GameController.Heros_Progression = (int)(GameController.CurrentStaticAndDynamic[t].startingPercentage * 1000.0f);
		level5script.WakeUpStaticLevel();
		BigTourelleScript turret = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[t]].GetComponent<BigTourelleScript>();
		HeroScript hero = GameController.TheHeroScript;

		// le heros s'est pose dans la zone au sol de la tourelle (GameScript.Level5) : il monte dessus
		GameController.SetGroundZone(289, 296, -1, 0);
		hero.Etat = HeroScript.StateRobot.ETAT_ROBOT_STATIC;
		turret.SendMessage("Update");
		Assert.True(hero.OnTourelle);
		Assert.Equal(HeroScript.StateRobot.ETAT_ROBOT_RIDE_TOURRELLE, hero.Etat);

		// installe : chaque tir coute un obus et fait reculer le canon, plus d'obus plus de tir
		hero.Etat = HeroScript.StateRobot.ETAT_ROBOT_STATIC_TOURRELLE;
		turret.SetVisibilityTourelle(false, Quaternion.identity);
		int total = turret.TotalMissile;
		turret.Shoot();
		Assert.Equal(total - 1, turret.TotalMissile);
		Assert.Equal(1.0f, turret.recoil);
		while (turret.TotalMissile > 0) turret.Shoot();
		turret.Shoot();
		Assert.Equal(0, turret.TotalMissile);

		// reparti : la tourelle le libere
		hero.Etat = HeroScript.StateRobot.ETAT_ROBOT_TAKEOFF;
		turret.SendMessage("Update");
		Assert.False(hero.OnTourelle);
	}

	[Theory]
	[InlineData(10)]
	[InlineData(50)]
	public void LevelObjectTableSpawnsAnObjectForEveryEntry(int level)
	{
		EnterLevel(level);
		GameController.Heros_Progression = 1000;
		if (level == 10)
		{
			level1script.WakeUpStaticLevel();
			for (int zone = 1; zone <= 4; zone++) level1script.WakeUpGroundLevel(zone);
		}
		else level5script.WakeUpStaticLevel();

		Assert.Equal(GameController.TotalStaticDynamic, GameController.CurrentProgressionStaticDynamic);
		for (int i = 0; i < GameController.TotalStaticDynamic; i++)
		{
			Assert.True(GameController.StaticAndDynamicReferenceIndex[i] >= 0, "itemId inconnu " + GameController.CurrentStaticAndDynamic[i].itemId);
			Assert.True(GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].active);
		}
	}
}
