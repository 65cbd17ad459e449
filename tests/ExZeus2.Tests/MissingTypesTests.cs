/*
 * Tests pieces of game logic directly on a booted engine instead of through a played level:
 * picking up or refusing a shield bonus, turret shells, and level object tables. Boot resets the
 * static Engine, loads scene 1 into a new temporary data folder and rebuilds the pools that level
 * setup needs, so every test calls it first. The assembly attribute turns off parallel runs
 * because all test classes share that static engine.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// le moteur (Engine) est statique : les classes de tests ne tournent pas en parallele
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MissingTypesTests
{
	// le jeu demarre (scene 1 : GameController et ses sons), puis ce que Init_level_Common prepare
	static void Boot()
	{
		Engine.Reset();
		// A new random folder per boot keeps save files from one test out of the next.
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-types-" + Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		Engine.DataPath = data;
		// The loader has to be set before LoadScene, which uses it to build scene 1.
		Engine.SceneLoader = Player.BuildScene;
		Engine.LoadScene(1);
		Engine.Frame();
		GameController.NbDynamicObject = 0;
		GameController.TheDMG = new DebrisMeshGenerator(500, 64);
		GameController.myStructManager = new StructManager();
		// These 64 inactive objects are the pool that turret shells draw from, and the pool
		// ActiveVirtualCollisions counts.
		for (int i = 0; i < 64; i++)
		{
			GameController.PoolVirtualCollision[i] = (GameObject)Object.Instantiate(GameController.GCO.VirtualCollisionPrefab, Vector3.zero, Quaternion.identity);
			GameController.PoolVirtualCollision[i].SetActiveRecursively(false);
		}
	}

	static GameObject InsertShieldBonus(Vector3 pos)
	{
		GameController.InsertBonus(pos, BonusScript.BonusType.SHIELD, false);
		return GameController.DynamicObject[GameController.IndexBonusSHIELD];
	}

	static Collider Hero(int layer)
	{
		// A bare object on the chosen layer is enough: the bonus decides by the collider's layer.
		GameObject hero = new GameObject("Robot");
		hero.layer = layer;
		return hero.AddComponent<SphereCollider>();
	}

	static int ActiveVirtualCollisions()
	{
		int n = 0;
		foreach (GameObject g in GameController.PoolVirtualCollision) if (g.active) n++;
		return n;
	}

	[Fact]
	public void ShieldBonusTouchedByTheHeroIsAppliedCappedAndGoesBackToItsPool()
	{
		Boot();
		GameController.IndexBonusSHIELD = GameController.InsertDynamic(GameController.GCO.BonusShieldPrefab, Vector3.zero, Quaternion.identity, false);
		// Starting two below the maximum and ending exactly at Heros_Shield_nb shows any larger
		// gain is cut at the cap.
		GameController.Heros_Shield = GameController.Heros_Shield_nb - 2;
		int collected = GameController.Heros_stat_bonus_collected;
		GameObject bonus = InsertShieldBonus(new Vector3(0, 0, 100));
		Collider hero = Hero((int)GameController.LAYER.HEROS);
		hero.transform.position = new Vector3(0, 0, 100);
		GameController.Heros_CanProcessBonus = true;

		// One frame lets the engine report the overlap at (0, 0, 100) to the bonus as a trigger.
		Engine.Frame();

		Assert.Equal(GameController.Heros_Shield_nb, GameController.Heros_Shield);
		Assert.Equal(collected + 1, GameController.Heros_stat_bonus_collected);
		Assert.False(bonus.active);
		// Inserting again returns the same object, so the collected bonus went back to its pool
		// slot.
		Assert.Same(bonus, InsertShieldBonus(Vector3.zero));
	}

	[Fact]
	public void BonusIsLeftWhenTouchedByAnotherLayerOrWhileTheHeroCannotTakeIt()
	{
		Boot();
		GameController.IndexBonusSHIELD = GameController.InsertDynamic(GameController.GCO.BonusShieldPrefab, Vector3.zero, Quaternion.identity, false);
		GameController.Heros_Shield = 0;
		GameObject bonus = InsertShieldBonus(new Vector3(0, 0, 100));

		GameController.Heros_CanProcessBonus = true;
		// SendMessage calls the trigger handler directly, without physics; each call breaks a
		// different condition, so the shield stays at 0 and the bonus stays active.
		bonus.SendMessage("OnTriggerEnter", Hero((int)GameController.LAYER.ENEMY));
		GameController.Heros_CanProcessBonus = false;
		bonus.SendMessage("OnTriggerEnter", Hero((int)GameController.LAYER.HEROS));

		Assert.Equal(0, GameController.Heros_Shield);
		Assert.True(bonus.active);
	}

	[Fact]
	public void TurretShotSpendsAShellUntilNoneIsLeftAndTheEndDropsTheShellInFlight()
	{
		Boot();
		GameController.CurrentStaticAndDynamic = level5StaticAndDynamicObjectInfo.taggedObjectInfo;
		int t = System.Array.FindIndex(GameController.CurrentStaticAndDynamic, o => o.itemId == 11);
		GameObject g = (GameObject)Object.Instantiate(GameController.GCO.DefTurretPrefab, Vector3.zero, Quaternion.identity);
		BigTourelleScript turret = g.GetComponent<BigTourelleScript>();
		turret.Init(t, -1);
		turret.SetVisibilityTourelle(false, Quaternion.identity);

		int total = turret.TotalMissile;
		turret.Shoot();
		Assert.Equal(total - 1, turret.TotalMissile);
		// A shot sets recoil to 1.0 and takes one shell object from the virtual collision pool.
		Assert.Equal(1.0f, turret.recoil);
		Assert.Equal(1, ActiveVirtualCollisions());

		while (turret.TotalMissile > 0) turret.Shoot();
		// With recoil cleared and no shells left, the extra Shoot must change neither the count
		// nor the recoil.
		turret.recoil = 0;
		turret.Shoot();
		Assert.Equal(0, turret.TotalMissile);
		Assert.Equal(0.0f, turret.recoil);

		turret.TheEnd();
		Assert.Equal(0, ActiveVirtualCollisions());
	}

	[Theory]
	[InlineData(10)]
	[InlineData(50)]
	public void LevelObjectTableGivesEveryEntryAnObjectInTheOrderTheLevelWakesThem(int level)
	{
		Boot();
		System.Type script = level == 10 ? typeof(level1script) : typeof(level5script);
		GameController.CurrentStaticAndDynamic = level == 10 ? Level1StaticAndDynamicObjectInfo.taggedObjectInfo : level5StaticAndDynamicObjectInfo.taggedObjectInfo;
		// The warm-up method is private and static, so it is reached by reflection.
		script.GetMethod("WarmUpStaticAndDynamicLevel", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

		// The table carries one more entry than TotalStaticDynamic counts.
		Assert.Equal(GameController.CurrentStaticAndDynamic.Length - 1, GameController.TotalStaticDynamic);
		for (int i = 0; i < GameController.TotalStaticDynamic; i++)
		{
			Assert.True(GameController.StaticAndDynamicReferenceIndex[i] >= 0, "itemId inconnu " + GameController.CurrentStaticAndDynamic[i].itemId);
			// startingPercentage never decreases from one entry to the next, which is the order in
			// which the level wakes objects.
			if (i > 0) Assert.True(GameController.CurrentStaticAndDynamic[i - 1].startingPercentage <= GameController.CurrentStaticAndDynamic[i].startingPercentage);
		}
	}
}
