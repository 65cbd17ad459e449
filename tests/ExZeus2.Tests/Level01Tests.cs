using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Level01Tests
{
	// le jeu demarre (scene du jeu chargee), puis la phase de jeu du niveau donne, comme apres la carte du niveau
	static void StartLevel(int level, string[] input = null, int checkpoint = -1, int progression = 0)
	{
		// Game output is discarded so long runs don't flood the test log.
		Player.Output = TextWriter.Null;
		Player.Start(Path.Combine(Path.GetTempPath(), "exzeus2-lv01-" + Path.GetRandomFileName()), input);
		while (GameController.GCO == null || GameController.PhaseGame == GameController.PHASE_GAME.PHASE_boot) Player.Frame();
		GameController.DataOption.LocalPlay = true;
		GameController.Init_Debut_Game(false);
		GameController.J_Level = level;
		if (checkpoint >= 0)
		{
			// une partie sauvee a ce point de reprise du niveau, reprise par "continuer" (Init_Debut_Game(true) a la sortie du titre)
			GameController.GameToSave(false);
			GameController.DataOption.AutoSaveIndex = checkpoint;
			GameController.DataOption.AutoSaveProgression = progression;
			// 5 * 60 * 1000 = 300000.
			GameController.DataOption.AutoSaveHerosTimeLeft = 5 * 60 * 1000;
			GameController.DataOption.AutoSaveTheHeroScriptCurrentMaxSpeedZ = 275f;
			GameController.Init_Debut_Game(true);
		}
		// The phase is forced and its init flag cleared together, so the next frame sets the game
		// phase up from the start.
		GameController.PhaseGame = GameController.PHASE_GAME.PHASE_game;
		GameController.InitPhaseGameDone = false;
	}

	static void Run(int frames)
	{
		for (int f = 0; f < frames; f++) Player.Frame();
	}

	static GameObject[] FlyingEnemies()
	{
		// Pool slots may be null or hold inactive enemies; only active ones count as flying.
		return GameController.PoolEnemy.Where(e => e != null && e.active).ToArray();
	}

	[Fact]
	public void EachLevelStartsAndItsScriptSendsEnemiesAlongThePath()
	{
		// StartLevel restarts the player with a new data folder for each level, so each level is
		// checked from a fresh start.
		foreach (int level in new[] { 10, 0, 1, 2, 3 })
		{
			StartLevel(level);
			Run(900);
			Assert.Equal(GameController.PHASE_GAME.PHASE_game, GameController.PhaseGame);
			Assert.True(GameController.Heros_Progression > 10, "niveau " + level);
			Assert.True(GameScript.index >= 2, "niveau " + level);
			GameObject[] enemies = FlyingEnemies();
			Assert.NotEmpty(enemies);
			// ils viennent autour du heros, le long du chemin
			Vector3 hero = GameController.TheHeros.transform.position;
			// At least one enemy must be within 3000 units of the hero, not just anywhere on the
			// map.
			Assert.Contains(enemies, e => (e.transform.position - hero).magnitude < 3000f);
		}
	}

	[Fact]
	public void AHeroShotDestroysAnEnemyAndScores()
	{
		StartLevel(10);
		Run(700);
		GameObject enemy = FlyingEnemies()[0];
		int counted = GameController.EnemyCounted, score = GameController.Heros_Score;

		// un tir du heros juste devant l'ennemi, vers lui : le contact lui envoie ApplyDamage
		Vector3 at = enemy.transform.position;
		GameObject bullet = GameController.GetGreenBulletFromPool();
		bullet.SetActiveRecursively(true);
		// The bullet starts 10 units behind the enemy on z with identity rotation, so it reaches
		// the enemy within the two frames run below.
		bullet.GetComponent<HeroBulletScript>().Init(at - Vector3.forward * 10f, Quaternion.identity, 127, 0f, 0, 0.5f, 0);
		Run(2);

		Assert.Equal(counted + 1, GameController.EnemyCounted);
		Assert.True(GameController.Heros_Score > score);
		Assert.False(bullet.active);
	}

	// le joueur tient la tablette droite, tire (espace) et verrouille (B) sans arret
	static string[] FireAndLock(int frames)
	{
		// The tilt is applied at frame 1. From frame 100, every 40 frames, Space is pressed for 4
		// frames and B 20 frames later for 4. For example, Space at 100 to 104 and B at 120 to
		// 124.
		var lines = new System.Collections.Generic.List<string> { "1 tilt 0 -0.7 -0.7" };
		for (int f = 100; f < frames; f += 40)
		{
			lines.Add(f + " down Space"); lines.Add((f + 4) + " up Space");
			lines.Add((f + 20) + " down B"); lines.Add((f + 24) + " up B");
		}
		return lines.ToArray();
	}

	[Fact]
	public void OrbisComesAtTheEndOfLevel1AndIsBeatenThenTheStatsAndShop()
	{
		// The game resumes at checkpoint 42, progression 940, so the boss is reached within the
		// 9000-frame cap.
		StartLevel(10, FireAndLock(9000), 42, 940);		// dernier point de reprise avant le boss
		Assert.True(GameController.GameIsAContinueGame);
		bool bossSeen = false;
		for (int f = 0; f < 9000 && GameController.PhaseGame != GameController.PHASE_GAME.PHASE_shop; f++)
		{
			Player.Frame();
			// Seeing the boss is accumulated across frames, because once beaten it is no longer
			// active when the loop ends.
			bossSeen |= FlyingEnemies().Any(e => e.name.StartsWith("Boss01Prefab"));
		}
		Assert.True(bossSeen);
		Assert.Equal(GameController.PHASE_GAME.PHASE_shop, GameController.PhaseGame);
		Assert.True(GameController.Heros_Score > 0);
	}

	[Fact]
	public void TheLightningChosenInTheChooserStrikesTheEnemies()
	{
		// C ouvre le choix des super armes, deux fois a droite : l'eclair, espace le lance
		string[] input = { "1 tilt 0 -0.7 -0.7", "600 down C", "604 up C", "800 down RightArrow", "804 up RightArrow",
			"820 down RightArrow", "824 up RightArrow", "840 down Space", "844 up Space" };
		// Input frames: C at 600, Right at 800 and 820, Space at 840. Run(1000) covers them all.
		StartLevel(0, input);
		GameController.Heros_Super_Weapon[1] = 2;		// la sauvegarde en tient deux
		Run(1000);
		Assert.Equal(HeroScript.StateRobot.ETAT_ROBOT_SUPER_LIGHTNING, GameController.TheHeroScript.Etat);
		// Launching the lightning uses one of the two held: 2 becomes 1.
		Assert.Equal(1, GameController.Heros_Super_Weapon[1]);
		int counted = GameController.EnemyCounted;
		// The loop waits for the lightning state to end, capped at 1000 frames so a stuck state
		// fails the assertion.
		for (int f = 0; f < 1000 && GameController.TheHeroScript.Etat == HeroScript.StateRobot.ETAT_ROBOT_SUPER_LIGHTNING; f++) Player.Frame();
		Assert.Equal(HeroScript.StateRobot.ETAT_ROBOT_FLYING, GameController.TheHeroScript.Etat);
		Assert.True(GameController.EnemyCounted > counted);		// ses coups ont abattu des ennemis
	}

	[Fact]
	public void APickUpTouchesTheHeroOnly()
	{
		StartLevel(0);
		Run(400);
		int gold = GameController.Heros_Gold;
		GameController.InsertBonus(GameController.TheHeros.transform.position, BonusScript.BonusType.GOLD, false);
		Run(2);
		Assert.True(GameController.Heros_Gold > gold);
	}

	[Fact]
	public void AShieldFromThePoolCarriesNoDamage()
	{
		StartLevel(10);
		Run(2);
		GameObject shield = GameController.GetShieldEnemy();
		shield.SetActiveRecursively(true);
		ShieldEffectScript s = shield.GetComponent<ShieldEffectScript>();
		s.CurrentDamage = 100;		// touche la frame ou son ennemi est mort et l'a rendu
		s.Init(Vector3.zero, 20f);
		Assert.Equal(0, s.CurrentDamage);
	}

	[Fact]
	public void TheHerosDeathLeadsToTheNameEntryWhereATapOnTheWheelPicksA()
	{
		// il tire et verrouille jusqu'a un score qui entre au tableau local (plus de 5000), puis il meurt
		StartLevel(10, FireAndLock(2400));
		Run(2500);
		// With no shield and 1 energy, the 100 damage sent below is lethal.
		GameController.Heros_Shield = 0;
		GameController.Heros_Energy = 1;
		GameController.TheHeros.SendMessage("ApplyDamage", new ColInfo(100, GameController.TheHeros.transform.position, GameController.TheHeros));
		for (int f = 0; f < 3000 && GameController.PhaseGame == GameController.PHASE_GAME.PHASE_game; f++) Player.Frame();
		Assert.Equal(0, GameController.Heros_Energy);
		Assert.Equal(GameController.PHASE_GAME.PHASE_name, GameController.PhaseGame);

		// un doigt pose sur la roue des lettres sans glisser, puis le bouton de validation : la lettre A s'ajoute, la saisie continue
		Run(120);
		Tap(640, 500);
		Tap(640, 675);
		Run(60);
		Assert.Equal(GameController.PHASE_GAME.PHASE_name, GameController.PhaseGame);
	}

	static void Tap(float x, float y)
	{
		// A Began touch for one frame, then a frame with no touches, gives a tap with no drag. The
		// y is counted from the top of the screen.
		Engine.SetTouches(Engine.MakeTouch(0, new Vector2(x, Screen.height - y), TouchPhase.Began));
		Engine.Frame();
		Engine.SetTouches();
		Engine.Frame();
	}

	[Fact]
	public void TheHeroWalkingOnTheRoofOfGroundZone3StaysOnIt()
	{
		var input = FireAndLock(4000).ToList();
		// pose sur le toit (657), il se tourne vers le bord du toit et marche droit devant
		input.Add("1300 down RightArrow"); input.Add("1330 up RightArrow"); input.Add("1340 down UpArrow");
		StartLevel(10, input.ToArray(), 21, 604);
		Run(4000);
		Assert.True(GameController.MustBeOnGround);
		Assert.True(GameController.TheHeros.transform.position.y > 1000f);		// le toit est a 1007, la rue a 0
	}

	[Fact]
	public void TheHeroWalksOntoThePlasmaGunTakesItAndFiresItUntilItIsSpent()
	{
		// pose a 339, le canon plasma tombe pres de lui (340) : il marche vers lui, tourne s'il ne lui fait pas face, puis tire tant qu'il l'a
		Reprise.Continue(Reprise.Save(10, 11, 339), "1 tilt 0 -0.7 -0.7");
		GameObject gun = GameController.DynamicObject[GameController.IndexBonusPlasmaGun];
		HeroScript hero = GameController.TheHeroScript;
		bool taken = false, fired = false;
		// The loop ends once the gun was taken and its energy is back to 0, or after 4000 frames.
		for (int f = 0; f < 4000 && !(taken && hero.PlasmaGunEnergy == 0); f++)
		{
			Vector3 l = GameController.TheHeros.transform.worldToLocalMatrix.MultiplyPoint(gun.transform.position);
			// This is the angle of the gun in the hero's local frame, 0 straight ahead. The ±0.25
			// radian dead zone keeps Left and Right from flickering when nearly aligned.
			double a = System.Math.Atan2(l.x, l.z);
			Engine.SetKey(KeyCode.UpArrow, gun.active);
			Engine.SetKey(KeyCode.RightArrow, gun.active && a > 0.25);
			Engine.SetKey(KeyCode.LeftArrow, gun.active && a < -0.25);
			Engine.SetKey(KeyCode.Space, hero.PlasmaGunEnergy > 0);
			Player.Frame();
			// Energy is exactly 100 on the frame of pickup.
			taken |= hero.PlasmaGunEnergy == 100f;
			fired |= hero.PlasmaGunInUse() > 0;
		}
		Assert.True(taken);
		Assert.True(fired);
		// son energie epuisee, il le lache et reprend son arme
		Assert.Equal(0f, hero.PlasmaGunEnergy);
		Assert.False(hero.PlasmaGun.active);
		Assert.True(hero.Weapon.active);
	}
}
