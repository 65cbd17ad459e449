using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Level23Tests
{
	// une partie sauvee au debut du niveau (comme la boutique la sauve), reprise par "continuer" au titre, en tirant
	static void ContinueIntoLevel(int level)
	{
		List<string> script = new List<string>();
		// One touch every 8 frames from frame 1500 to 3999, at (1000, 650): 313 touches.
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
		// Only entries below CurrentProgressionStaticDynamic have been reached along the path so
		// far.
		for (int i = 0; i < GameController.CurrentProgressionStaticDynamic; i++)
			if (GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].active) woken++;
		Assert.True(woken > 0);
		Assert.True(GameScript.index >= 2);
		Assert.True(GameController.Heros_stat_nmi_total >= 3);
	}

	// les fleches vers la cible : tourner, puis marcher ; vrai quand le heros lui fait face a moins de reach
	static bool Steer(Vector3 target, float reach)
	{
		Vector3 f = GameController.TheHeros.transform.rotation * Vector3.forward, d = target - GameController.TheHeros.transform.position;
		// Heights are zeroed so turning and distance are judged on the ground plane only.
		f.y = d.y = 0;
		// A dot product above 0.99 means facing within about 8 degrees.
		bool facing = Vector3.Dot(f.normalized, d.normalized) > 0.99f;
		// f.z * d.x - f.x * d.z is the y of f × d. When positive, the target is on the right.
		Engine.SetKey(KeyCode.RightArrow, !facing && f.z * d.x - f.x * d.z > 0);
		Engine.SetKey(KeyCode.LeftArrow, !facing && f.z * d.x - f.x * d.z <= 0);
		Engine.SetKey(KeyCode.UpArrow, facing && d.magnitude > reach);
		return facing && d.magnitude <= reach;
	}

	static GameObject Closest(IEnumerable<GameObject> objs)
	{
		Vector3 p = GameController.TheHeros.transform.position;
		// Objects more than 50 units above or below the hero are ignored, so a roof and the street
		// beneath it don't mix.
		return objs.Where(g => g != null && g.active && Mathf.Abs(g.transform.position.y - p.y) < 50f).OrderBy(g => (g.transform.position - p).magnitude).FirstOrDefault();
	}

	[Theory]
	[InlineData(20, 15, 590)]		// niveau 2, deuxieme zone au sol
	[InlineData(10, 11, 339)]		// niveau 1, deuxieme zone au sol (la rue)
	public void OnTheGroundTheHeroPicksUpABarrelCarriesItAndThrowsItOnAnEnemy(int level, int index, int progression)
	{
		Reprise.Continue(Reprise.Save(level, index, progression), "1 tilt 0 -0.7 -0.7");
		HeroScript hero = GameController.TheHeroScript;
		GameObject barrel = null;
		bool picked = false;
		int space = 0;
		// au sol : aller au bidon le plus proche, espace (le ramasser), puis vers l'ennemi au sol le plus proche, espace (le lancer)
		for (int f = 0; f < 3000 && hero.Etat != HeroScript.StateRobot.ETAT_ROBOT_LANCE_BIDON; f++)
		{
			picked |= hero.Etat == HeroScript.StateRobot.ETAT_ROBOT_RAMASSE_BIDON;
			if (barrel == null && GameController.MustBeOnGround && hero.OnGround)
				barrel = Closest(GameController.DynamicObject.Where(g => g != null && g.name.StartsWith("BidonPrefab") && g.GetComponent<BidonScript>().LockIndex >= 0));
			GameObject target = picked ? Closest(GameController.PoolEnemy) : barrel;
			// Arriving sets space to 10. Space is then held while the counter is above 5, five
			// frames, and released five frames before steering resumes.
			if (space > 0) space--;
			else if (target != null && Steer(target.transform.position, picked ? 300f : 35f)) space = 10;
			Engine.SetKey(KeyCode.Space, space > 5);
			Player.Frame();
		}
		Assert.True(picked, "pas ramasse : " + hero.Etat);
		Assert.Equal(HeroScript.StateRobot.ETAT_ROBOT_LANCE_BIDON, hero.Etat);

		// sans plus rien toucher : il explose sur l'ennemi (le bidon +50, l'ennemi touche +50) et retourne au pool
		foreach (KeyCode k in new[] { KeyCode.Space, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.RightArrow }) Engine.SetKey(k, false);
		int score = GameController.Heros_Score;
		Reprise.RunUntil(() => GameController.Heros_Score >= score + 100 && !barrel.active, 300);
		Player.Stop();
	}

	[Fact]
	public void OnTheGroundTheHeroWalksOntoTheBonusAKilledEnemyLeftAndTakesIt()
	{
		// la zone au sol du point de reprise 6/342 du niveau 3 : frapper l'ennemi au sol le plus proche, puis marcher sur le bonus qu'il laisse
		Reprise.Continue(Reprise.Save(30, 6, 342), "1 tilt 0 -0.7 -0.7");
		GameObject bonus = null;
		int collected = 0, space = 0;
		for (int f = 0; f < 6000 && collected == 0; f++)
		{
			if (bonus == null && GameController.MustBeOnGround)
				bonus = Closest(GameController.DynamicObject.Where(g => g != null && g.name.StartsWith("Bonus") && !g.name.StartsWith("BonusPlasmaGun")));
			// The stat is read once the chosen bonus goes inactive, that is, once it was taken.
			if (bonus != null && !bonus.active) collected = GameController.Heros_stat_bonus_collected;
			GameObject enemy = Closest(GameController.PoolEnemy);
			if (space > 0) space--;
			else if (bonus != null) Steer(bonus.transform.position, 0f);
			else if (enemy != null && Steer(enemy.transform.position, 30f)) space = 10;
			Engine.SetKey(KeyCode.Space, space > 5);
			Player.Frame();
		}
		Player.Stop();
		Assert.True(bonus != null, "pas de bonus laisse");
		Assert.Equal(1, collected);
	}

	[Fact]
	public void OnTheGroundTheHeroShootsTheCrawlersDownFromAfar()
	{
		// la zone au sol du point de reprise 2/160 du niveau 2 : les crawlers, bas sur pattes (le tir part de la main du heros, vise leur corps)
		Reprise.Continue(Reprise.Save(20, 2, 160));
		HeroScript hero = GameController.TheHeroScript;
		HeroScript.StateRobot[] melee = { HeroScript.StateRobot.ETAT_ROBOT_PUNCH, HeroScript.StateRobot.ETAT_ROBOT_PUNCH2, HeroScript.StateRobot.ETAT_ROBOT_KICK, HeroScript.StateRobot.ETAT_ROBOT_RUN_PUNCH };
		bool[] alive = new bool[GameController.PoolEnemy.Length];
		int killed = 0, calm = 0;
		for (int f = 0; f < 6000 && killed == 0; f++)
		{
			// tirer (espace) sans frapper : pas d'appui tant qu'un ennemi est a portee de poing (40) ou l'a ete depuis 2 s
			foreach (GameObject e in GameController.PoolEnemy)
				if (e != null && e.active)
				{
					Vector3 d = e.transform.position - hero.transform.position;
					// An enemy within 45 units on the ground plane blocks Space for the next 130
					// frames.
					if (new Vector2(d.x, d.z).magnitude < 45f) calm = 130;
				}
			// calm drops every frame. With no enemy near, Space is pressed on every 20th frame
			// only.
			Engine.SetKey(KeyCode.Space, calm-- <= 0 && f % 20 == 0);
			Player.Frame();
			Assert.DoesNotContain(hero.Etat, melee);
			// au sol, un ennemi ne disparait que mort
			for (int i = 0; i < alive.Length; i++)
			{
				GameObject e = GameController.PoolEnemy[i];
				// A crawler slot counts as killed when it was active last frame, is inactive now,
				// and the hero is on the ground.
				if (GameController.PoolEnemyType[i] == GameScript.ID_crawler && alive[i] && !e.active && GameController.MustBeOnGround) killed++;
				alive[i] = e != null && e.active;
			}
		}
		Player.Stop();
		Assert.True(killed > 0);
	}

	[Theory]
	[InlineData(20, 27, 840, 1)]		// Almas, puis le niveau 0B
	[InlineData(30, 32, 910, 2)]		// le boss du desert, puis le niveau 0C
	public void BossComesAtTheLevelEndIsBeatenAndTheShopLeadsToTheNextLevel(int level, int index, int progression, int next)
	{
		// reprise au dernier point de sauvegarde du niveau (GameScript.AutoSave)
		List<string> script = new List<string>();
		// Touches alternate every 25 frames between two points, so the stats screen and then the
		// shop are both passed through.
		for (int f = 1200; f < 20000; f += 50) { script.Add(f + " touch 1190 710"); script.Add((f + 25) + " touch 1190 52"); }	// stats, boutique
		Reprise.Continue(Reprise.Save(level, index, progression), script.ToArray());
		Assert.Equal(level, GameController.J_Level);

		// le boss arrive ; verrouiller (B) et tirer (espace) jusqu'a la fin du niveau
		Reprise.RunUntil(() => GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game, 20000, KeyCode.B, KeyCode.Space);
		Assert.Equal(GameController.PHASE_GAME.PHASE_statrank, GameController.PhaseGame);
		// The test expects BossSpr at -100 once the boss is beaten.
		Assert.Equal(-100, GameController.BossSpr);
		Assert.True(GameController.Heros_Energy > 0);

		for (int frame = 0; (frame < 3000) && (GameController.PhaseGame != GameController.PHASE_GAME.PHASE_show_level); frame++) Player.Frame();
		Player.Stop();
		Assert.Equal(GameController.PHASE_GAME.PHASE_show_level, GameController.PhaseGame);
		Assert.Equal(next, GameController.J_Level);
	}
}
