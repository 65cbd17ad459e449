// Stands in for the missing prefabs' data that the game's scripts rely on (layer, sphere collider, a model) and the project's layer collision matrix.
using System.Reflection;
using UnityEngine;

public static class Prefabs
{
	// One prefab a line: its name (GameController's field, or the Resources name; "/child" for a named child), layer, collider radius and centre height, trigger.
	struct Entry
	{
		public string Name; public int Layer; public float Radius; public float CentreY; public bool Trigger;
		public Entry(string name, GameController.LAYER layer, float radius, float centreY, bool trigger)
		{ Name = name; Layer = (int)layer; Radius = radius; CentreY = centreY; Trigger = trigger; }
	}

	const GameController.LAYER HEROS = GameController.LAYER.HEROS, HEROS_OFF = GameController.LAYER.HEROS_OFFENSIF,
		ENEMY = GameController.LAYER.ENEMY, ENEMY_OFF = GameController.LAYER.ENEMY_OFFENSIF,
		ENEMY_BOTH = GameController.LAYER.ENEMY_AND_ENENY_OFFENSIF, ENEMY_GROUND = GameController.LAYER.ENEMY_GROUND;

	static readonly Entry[] Table =
	{
		// le heros (son collider est active par HeroScript quand il n'a plus de bouclier) et son bouclier
		new Entry("Robot0Prefab", HEROS, 10f, 0f, false),
		new Entry("Robot1Prefab", HEROS, 10f, 0f, false),
		new Entry("Robot2Prefab", HEROS, 10f, 0f, false),
		new Entry("Robot3Prefab", HEROS, 10f, 0f, false),
		new Entry("ShieldherosPrefab", HEROS, 14f, 0f, false),
		// ses tirs
		new Entry("BulletWeapon0Prefab", HEROS_OFF, 6f, 0f, true),
		new Entry("MissilePrefab", HEROS_OFF, 6f, 0f, true),
		// le canon plasma a ramasser (BonusPlasmaGunScript), pose sur le sol (layer Default)
		new Entry("BonusPlasmaGunPrefab", (GameController.LAYER)0, 10f, 10f, true),
		// les bonus a ramasser (BonusScript) : au contact du heros, en vol comme poses sur le sol (le heros a 17 au-dessus) ; sur le layer
		// qui ne touche que le heros (ENEMY_OFFENSIF), les tirs les traversent
		new Entry("BonusGoldPrefab", ENEMY_OFF, 20f, 10f, true),
		new Entry("BonusLifePrefab", ENEMY_OFF, 20f, 10f, true),
		new Entry("BonusLockPrefab", ENEMY_OFF, 20f, 10f, true),
		new Entry("BonusPowerPrefab", ENEMY_OFF, 20f, 10f, true),
		new Entry("BonusShieldPrefab", ENEMY_OFF, 20f, 10f, true),
		// les tirs ennemis (les missiles se detruisent aussi au tir)
		new Entry("BulletRedPrefab", ENEMY_OFF, 4f, 0f, true),
		new Entry("MissileEnemyPrefab", ENEMY_BOTH, 6f, 0f, true),
		new Entry("Boss1MissilePrefab", ENEMY_BOTH, 10f, 0f, true),
		// les bidons des zones au sol (BidonScript, pose a 7.69 au-dessus du sol) : un objet du niveau, que touchent le heros, ses tirs et les ennemis
		new Entry("BidonPrefab", GameController.LAYER.LEVEL_OBJ, 8f, 0f, true),
		// les ennemis volants (EnemyScript active leurs colliders en trigger) et leur bouclier
		new Entry("SharkPrefab", ENEMY, 20f, 0f, false),
		new Entry("MantaPrefab", ENEMY, 20f, 0f, false),
		new Entry("CrabPrefab", ENEMY, 20f, 0f, false),
		new Entry("SfShip1Prefab", ENEMY, 20f, 0f, false),
		new Entry("SfShip2Prefab", ENEMY, 20f, 0f, false),
		new Entry("SfShip3Prefab", ENEMY, 20f, 0f, false),
		new Entry("HelicoPrefab", ENEMY, 20f, 0f, false),
		new Entry("ShieldEnemyPrefab", ENEMY, 20f, 0f, false),
		// les ennemis au sol (EnemyGroundScript), debout sur le sol, et leur bouclier
		new Entry("RaptorPrefab", ENEMY_GROUND, 20f, 20f, false),
		new Entry("Raptor2Prefab", ENEMY_GROUND, 20f, 20f, false),
		new Entry("TrooperPrefab", ENEMY_GROUND, 15f, 15f, false),
		new Entry("Trooper2Prefab", ENEMY_GROUND, 15f, 15f, false),
		new Entry("CrawlerPrefab", ENEMY_GROUND, 15f, 10f, false),
		new Entry("DogPrefab", ENEMY_GROUND, 12f, 10f, false),
		new Entry("Mecha2Prefab", ENEMY_GROUND, 25f, 25f, false),
		new Entry("ShieldEnemyGroundPrefab", ENEMY_GROUND, 20f, 0f, false),
		// le point faible d'Orbis (boss du niveau 1), son oeil
		new Entry("Boss01Prefab/oeil", ENEMY, 60f, 0f, false),
		// niveaux 2 et 3 : les volants du desert, les ennemis au sol (pieds au sol, le heros a 17 au-dessus)
		new Entry("L3Ship1Prefab", ENEMY, 20f, 0f, false),
		new Entry("L3BomberPrefab", ENEMY, 20f, 0f, false),
		new Entry("MechaPrefab", ENEMY_GROUND, 20f, 20f, false),
		new Entry("L3MechaPrefab", ENEMY_GROUND, 20f, 20f, false),
		new Entry("L3WormPrefab", ENEMY_GROUND, 15f, 15f, false),
		new Entry("L3Worm2Prefab", ENEMY_GROUND, 15f, 15f, false),
		// et les points faibles d'Almas et du boss du desert
		new Entry("Boss02Prefab/Head", ENEMY, 60f, 0f, false),
		new Entry("Boss02Prefab/LElbow", ENEMY, 50f, 0f, false),
		new Entry("Boss02Prefab/RElbow", ENEMY, 50f, 0f, false),
		new Entry("Boss3Prefab/tete", ENEMY, 60f, 0f, false),
		new Entry("Boss3Prefab/jambe3 G", ENEMY, 50f, 0f, false),
		new Entry("Boss3Prefab/jambe3 D", ENEMY, 50f, 0f, false),
		// niveaux 4 et 5 : leurs ennemis au sol, et les points faibles (enfants nommes) de Drakein et d'Exteros
		new Entry("LavaTrollPrefab", ENEMY_GROUND, 25f, 25f, false),
		new Entry("GargoylePrefab", ENEMY_GROUND, 20f, 20f, false),
		new Entry("EnemyBallPrefab", ENEMY_GROUND, 20f, 20f, false),
		new Entry("DragonPrefab/Bip01 HeadNub", ENEMY, 80f, 0f, false),
		new Entry("DragonPrefab/Bip01 R Hand", ENEMY, 60f, 0f, false),
		new Entry("DragonPrefab/Bip01 L Hand", ENEMY, 60f, 0f, false),
		new Entry("KnightPrefab/Bip01 Head", ENEMY, 50f, 0f, false),
		new Entry("KnightPrefab/Bip01 Spine1", ENEMY, 80f, 0f, false),
		new Entry("KnightPrefab/Bip01 L Hand", ENEMY, 50f, 0f, false),
	};

	// The ground enemies' script (EnemyGroundScript) as their prefab set it: their kind, the height their lock aims at (their body).
	static readonly object[][] Scripts =
	{
		new object[] { "TrooperPrefab", "TheType", EnemyGroundScript.TagType.TROOPER, "TargetOffsetY", 15f },
		new object[] { "Trooper2Prefab", "TheType", EnemyGroundScript.TagType.ALIEN, "TargetOffsetY", 15f },
		new object[] { "DogPrefab", "TheType", EnemyGroundScript.TagType.DOG, "TargetOffsetY", 10f },
		new object[] { "Mecha2Prefab", "TheType", EnemyGroundScript.TagType.MECHA2, "TargetOffsetY", 25f },
		new object[] { "RaptorPrefab", "TheType", EnemyGroundScript.TagType.ALIEN, "TargetOffsetY", 20f },
		new object[] { "Raptor2Prefab", "TheType", EnemyGroundScript.TagType.ALIEN, "TargetOffsetY", 20f },
		new object[] { "CrawlerPrefab", "TheType", EnemyGroundScript.TagType.QUADRIPOD, "TargetOffsetY", 10f },
		new object[] { "MechaPrefab", "TheType", EnemyGroundScript.TagType.MECHA, "TargetOffsetY", 20f },
		new object[] { "L3MechaPrefab", "TheType", EnemyGroundScript.TagType.L3MECHA, "TargetOffsetY", 20f },
		new object[] { "L3WormPrefab", "TheType", EnemyGroundScript.TagType.L3WORM, "TargetOffsetY", 15f },
		new object[] { "L3Worm2Prefab", "TheType", EnemyGroundScript.TagType.L3WORM, "TargetOffsetY", 15f },
		new object[] { "LavaTrollPrefab", "TheType", EnemyGroundScript.TagType.LAVATROLL, "TargetOffsetY", 25f },
		new object[] { "GargoylePrefab", "TheType", EnemyGroundScript.TagType.GARGOYLE, "TargetOffsetY", 20f },
	};

	// The scene's prefab (GameController's field) or the Resources one of that name.
	static GameObject Prefab(GameController gc, string name)
	{
		FieldInfo f = typeof(GameController).GetField(name, BindingFlags.Instance | BindingFlags.Public);
		return f != null ? (GameObject)f.GetValue(gc) : (GameObject)Resources.Load(name);
	}

	// Sets the prefabs' data on the scene's placeholders (before the GameController wakes) and the layer matrix.
	public static void Apply(GameController gc)
	{
		foreach (Entry e in Table)
		{
			string[] n = e.Name.Split(new char[] { '/' }, 2);		// "prefab/child": a named child of the prefab
			GameObject go = Prefab(gc, n[0]);
			if (n.Length > 1) go = go.transform.Find(n[1]).gameObject;
			go.layer = e.Layer;
			SphereCollider c = go.AddComponent<SphereCollider>();
			c.radius = e.Radius;
			c.center = new Vector3(0f, e.CentreY, 0f);
			c.isTrigger = e.Trigger;
			go.AddComponent<MeshRenderer>();		// its model, seen by the cameras (the lock and the enemies' fire need it seen)
		}
		foreach (object[] row in Scripts)
		{
			EnemyGroundScript script = Prefab(gc, (string)row[0]).AddComponent<EnemyGroundScript>();
			for (int i = 1; i < row.Length; i += 2) script.GetType().GetField((string)row[i]).SetValue(script, row[i + 1]);
		}
		// the robots' "Rifle" bone in the pose of their animation (missing art)
		foreach (string robot in new[] { "Robot0Prefab", "Robot1Prefab", "Robot2Prefab", "Robot3Prefab" }) Prefab(gc, robot).AddComponent<RiflePose>();
		// the hero's plasma gun ray: 20 points (PlasmaGunScript sets them without setting their count)
		Prefab(gc, "PlasmaGunPrefab").GetComponent<LineRenderer>().SetVertexCount(20);
		// the hero's side and the enemies' side never hit their own side
		int[] heros = { (int)HEROS, (int)HEROS_OFF };
		int[] enemies = { (int)ENEMY, (int)ENEMY_OFF, (int)ENEMY_BOTH, (int)ENEMY_GROUND };
		foreach (int[] side in new[] { heros, enemies })
			foreach (int a in side)
				foreach (int b in side) Engine.IgnoreLayerCollision(a, b);
		// the hero's fire passes through the enemies' plain fire (only their missiles, ENEMY_AND_ENENY_OFFENSIF, can be shot down)
		Engine.IgnoreLayerCollision((int)HEROS_OFF, (int)ENEMY_OFF);
	}
}

// The robot's "Rifle" bone as its animation holds it (the animations are missing art): at the hand's height, the weapon that
// HeroScript.Awake hung on it (muzzle at (0, -10.826, 1.54) of the weapon, OffsetFlare) turned barrel forward. Posed once the weapon is on it.
public class RiflePose : MonoBehaviour
{
	void Start()
	{
		Transform rifle = transform.Find("Rifle");
		rifle.localPosition = new Vector3(0f, -3f, 0f);
		rifle.localRotation = Quaternion.Euler(-90f, 0f, 0f);
	}
}
