/*
 * Builds level 1 and wakes its placed objects as play advances. init sets lighting, time, the path
 * map, terrain and sky, then points CurrentStaticAndDynamic at the level's object table. It calls
 * WarmUpStaticAndDynamicLevel, which instantiates each recognised entry and hides it, and then
 * reserves enemy pools, boss missiles, mines and a chopper. WakeUpStaticLevel moves a persistent
 * cursor through the table as Heros_Progression grows and activates entries with spawnGround 0.
 * WakeUpGroundLevel activates the entries of one ground. Both read the slot map and the per-item
 * debris indices filled during warm-up, so warm-up must run first.
 */
using UnityEngine;

public static class level1script {

	/// <summary>
	/// Creates every recognised table entry at load time, records the slot of each one and leaves
	/// it inactive until one of the wake functions activates it.
	/// </summary>
	static void WarmUpStaticAndDynamicLevel() {
		GameObject staticOrDynamic;
		int i;

		// nbsecond is the table length minus one, so one extra last entry is never instantiated.
		// WakeUpStaticLevel still reads that entry when its cursor reaches nbsecond.
		int nbsecond = GameController.CurrentStaticAndDynamic.GetLength(0)-1;
		GameController.StaticAndDynamicReferenceIndex = new int[nbsecond];
		GameController.DebrisGeneratorIndex = new int[nbsecond];

		for ( i = 0; i < nbsecond; ++i ) {
			// DebrisGeneratorIndex is looked up by itemId, not by entry. A value of -1 means no
			// generator has been made yet for that item type.
			GameController.DebrisGeneratorIndex[i] = -1;
		}

		GameController.TotalStaticDynamic = nbsecond;
		for ( i = 0; i < nbsecond; ++i ) {
			staticOrDynamic = null;
			// The value stays -1 when itemId matches no case, and WakeUpStaticLevel skips such
			// entries.
			GameController.StaticAndDynamicReferenceIndex[i] = -1;
			// Only items 18, 20, 26, 29, 30 and 31 get debris, with 3 jets each except 2 for item
			// 20.
			int nbDebrisJet = 0;
			switch ( GameController.CurrentStaticAndDynamic[i].itemId ) {
			case 0: staticOrDynamic = GameController.GCO.ArcDeTriomphePrefab; break;
			case 1: staticOrDynamic = GameController.GCO.BidonPrefab; break;
			case 2: staticOrDynamic = GameController.GCO.BorderPrefab; break;
			case 3: staticOrDynamic = GameController.GCO.BuildWareHousePrefab; break;
			case 4: staticOrDynamic = GameController.GCO.Building1APrefab; break;
			case 5: staticOrDynamic = GameController.GCO.Building2APrefab; break;
			case 6: staticOrDynamic = GameController.GCO.Building3APrefab; break;
			case 7: staticOrDynamic = GameController.GCO.Building4APrefab; break;
			case 8: staticOrDynamic = GameController.GCO.Building5APrefab; break;
			case 9: staticOrDynamic = GameController.GCO.Building6APrefab; break;
			case 10: staticOrDynamic = GameController.GCO.CableAPrefab; break;
			case 11: staticOrDynamic = GameController.GCO.CableASPrefab; break;
			case 12: staticOrDynamic = GameController.GCO.CableBPrefab; break;
			case 13: staticOrDynamic = GameController.GCO.CableBSPrefab; break;
			case 14: staticOrDynamic = GameController.GCO.DomePrefab; break;
			case 15: staticOrDynamic = GameController.GCO.EboxPrefab; break;
			case 16: staticOrDynamic = GameController.GCO.FountainAPrefab; break;
			case 17: staticOrDynamic = GameController.GCO.HighwayPrefab; break;
			case 18: staticOrDynamic = GameController.GCO.JeepPrefab; nbDebrisJet = 3; break;
			case 19: staticOrDynamic = GameController.GCO.ManHolePrefab; break;
			case 20: staticOrDynamic = GameController.GCO.MissileLaunchPrefab; nbDebrisJet = 2; break;
			case 21: staticOrDynamic = GameController.GCO.MonumentPrefab; break;
			case 22: staticOrDynamic = GameController.GCO.PancarteHPrefab; break;
			case 23: staticOrDynamic = GameController.GCO.PancarteVPrefab; break;
			case 24: staticOrDynamic = GameController.GCO.PedBridgePrefab; break;
			case 25: staticOrDynamic = GameController.GCO.RoofFencePrefab; break;
			case 26: staticOrDynamic = GameController.GCO.TankVillePrefab; nbDebrisJet = 3; break;
			case 27: staticOrDynamic = GameController.GCO.TrafficLightPrefab; break;
			case 28: staticOrDynamic = GameController.GCO.AerationPrefab; break;
			case 29: staticOrDynamic = GameController.GCO.BarrierPrefab; nbDebrisJet = 3; break;
			case 30: staticOrDynamic = GameController.GCO.CamionPrefab; nbDebrisJet = 3; break;
			case 31: staticOrDynamic = GameController.GCO.CarPrefab; nbDebrisJet = 3; break;
			case 32: staticOrDynamic = GameController.GCO.CranePrefab; break;
			case 33: staticOrDynamic = GameController.GCO.FencePrefab; break;
			case 34: staticOrDynamic = GameController.GCO.GuardRailPrefab; break;
			case 35: staticOrDynamic = GameController.GCO.GuardRailSPrefab; break;
			case 36: staticOrDynamic = GameController.GCO.PipelinePrefab; break;
			}
			if ( staticOrDynamic != null ) {
				// Post-increment gives this entry the current slot and moves NbDynamicObject past
				// it.
				GameController.StaticAndDynamicReferenceIndex[i] = GameController.NbDynamicObject++;
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]] = (GameObject)GameObject.Instantiate( staticOrDynamic, GameController.CurrentStaticAndDynamic[i].position, GameController.CurrentStaticAndDynamic[i].rotation );
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform.localScale = GameController.CurrentStaticAndDynamic[i].scaling;
				// Debris is generated from the first instance of each such item and shared by the
				// rest. For example, ten entries with itemId 31 produce a single generator.
				if ( nbDebrisJet > 0 && GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId] < 0 ) {
					GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId] = GameController.TheDMG.GenerateDebris( GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform, nbDebrisJet, null );
				}
				// The object is hidden only after debris generation, so the generator works on it
				// while it is still active.
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].SetActiveRecursively( false );
			}
		}
	}

	public static void WakeUpStaticLevel() {
		// The cursor lives in GameController and persists between calls, so each entry is handled
		// once. The loop advances over entries whose startingPercentage*1000 is at or below
		// Heros_Progression; for example, startingPercentage 12.5 is reached at progression 12500.
		for ( ; GameController.Heros_Progression >= GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].startingPercentage*1000; ++GameController.CurrentProgressionStaticDynamic ) {
			// By this point the loop condition has already read the entry at TotalStaticDynamic,
			// the table's extra last entry. The break leaves the cursor at TotalStaticDynamic.
			if ( GameController.CurrentProgressionStaticDynamic == GameController.TotalStaticDynamic )
				break;

			// Entries with a nonzero spawnGround are left to WakeUpGroundLevel, and entries that
			// have no instantiated object are passed over.
			if ( GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].spawnGround == 0 && GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic] >= 0 ) {
				GameObject go = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic]];
				switch ( GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId ) {
				// Each branch activates the object before calling Init. It passes the entry index
				// and the shared debris index of its itemId, which is -1 when that item has no
				// debris. itemId 1 has no branch here.
				case 0: case 2:  case 3: case 4: case 5: case 6: case 7: case 8: case 9: 
				case 10: case 11: case 12: case 13: case 14: case 15: case 16: case 17: 
				case 21: case 24: case 25: case 27:
				case 28: case 32: 
				case 33: case 34: case 35: case 36: 
					{
						BuildingScript bs = go.GetComponent<BuildingScript>();
						go.SetActiveRecursively( true );
						bs.Init( GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId] );
					}
					break;

				// These are the debris-carrying vehicle and barrier items, which are driven by
				// RockScript.
				case 18: case 26: case 29: case 30: case 31: 
					{
						RockScript rs = go.GetComponent<RockScript>();
						go.SetActiveRecursively( true );
						rs.Init( GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId] );
					}
					break;

				case 20:
					{
						MissileLauncherScript ms = go.GetComponent<MissileLauncherScript>();
						go.SetActiveRecursively( true );
						ms.Init( GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId] );
					}
					break;

				case 22: case 23:
					{
						PannelScript ms = go.GetComponent<PannelScript>();
						go.SetActiveRecursively( true );
						ms.Init( GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId] );
					}
					break;

				case 19:
					{
						ManHoleScript ms = go.GetComponent<ManHoleScript>();
						go.SetActiveRecursively( true );
						ms.Init( GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId] );
					}
				    break;
				}
			}
		}
	}

	/// <summary>
	/// Scans the whole table on every call and wakes the entries that match the given ground. Only
	/// itemId 1 is handled, so other item types on that ground stay inactive.
	/// </summary>
	public static void WakeUpGroundLevel( int ground ) {

		for ( int i = 0; i < GameController.TotalStaticDynamic; ++i ) {
			if ( GameController.CurrentStaticAndDynamic[i].spawnGround == ground ) {
				GameObject go = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]];
				switch ( GameController.CurrentStaticAndDynamic[i].itemId ) {
				case 1:
					{
						BidonScript bs = go.GetComponent<BidonScript>();
						go.SetActiveRecursively( true );
						bs.Init( i, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId] );
					}
				break;				
				}
			}
		}
	}

	public static void init() {
		RenderSettings.ambientLight = new Color( 0.1254902f, 0.2509804f, 0.5019608f, 1 );
		GameController.MainLightIntensity = GameController.MainLightIntensityTarget = 0.6f;
		// 25*60*1000 = 1500000, compared with 240000 in level 0.
		GameController.Heros_TimeLeft = 25*60*1000;
		// A 16384-byte map is filled natively for level id 1 and handed to the path manager.
		byte[] pMap = new byte[ 16384 ];
		NativeCalls.InitHeroEnergyFcn( 1, ref pMap );
		GameController.pathManager = new LevelPathManager( pMap, 1 );

		GameController.TheTerrain = (GameObject)GameObject.Instantiate( GameController.GCO.Level1GeometryPrefab, Vector3.zero, Quaternion.identity );
		GameController.TheTerrainScript = GameController.TheTerrain.GetComponent<TerrainScript>();

		// The ground gate is inserted only after the terrain and its script are in place.
		GameController.InsertGroundGate();
		GameController.TheTerrainScript.SetDetailScale( 24, false );

		GameController.SkySphere = (GameObject)GameObject.Instantiate( GameController.GCO.SkySphereLevel1Prefab, new Vector3(0, 0, 0), Quaternion.Euler( 0, 80, 0 ) );
		GameController.SkySphereUV = GameController.SkySphere.renderer.material.GetTextureOffset( "_BlendTex" );
		// Only the x offset is overridden, to 0.55; y keeps the value read from the material.
		GameController.SkySphereUV.x = 0.55f;
		GameController.SkyColor = GameController.SkyColorDest = new Color( 1, 1, 1, 1 );

		// This must be assigned before warm-up, because warm-up reads this table.
		GameController.CurrentStaticAndDynamic = Level1StaticAndDynamicObjectInfo.taggedObjectInfo;
		WarmUpStaticAndDynamicLevel();

		int nbpr = 0;
		// nbpr is threaded through each call. The first four pools take 8 each with true; the rest
		// take 4 each with false, and item 17 takes only 1.
		nbpr = GameController.Add_EnemyPool( nbpr, 3, 8, true );
		nbpr = GameController.Add_EnemyPool( nbpr, 4, 8, true );
		nbpr = GameController.Add_EnemyPool( nbpr, 5, 8, true );
		nbpr = GameController.Add_EnemyPool( nbpr, 14, 8, true );

		nbpr = GameController.Add_EnemyPool( nbpr, 6, 4, false );
		nbpr = GameController.Add_EnemyPool( nbpr, 7, 4, false );
		nbpr = GameController.Add_EnemyPool( nbpr, 8, 4, false );
		nbpr = GameController.Add_EnemyPool( nbpr, 16, 4, false );
		nbpr = GameController.Add_EnemyPool( nbpr, 10, 4, false );
		nbpr = GameController.Add_EnemyPool( nbpr, 11, 4, false );
		nbpr = GameController.Add_EnemyPool( nbpr, 15, 4, false );
		nbpr = GameController.Add_EnemyPool( nbpr, 17, 1, false );

		// Each index field marks where a block of reserved slots starts: 4 boss missiles, then 16
		// mines, then one chopper. All of them are created inactive.
		GameController.IndexBoss1Missile = GameController.NbDynamicObject;
		for ( int i = 0; i < 4; ++i ) {
			GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate( GameController.GCO.Boss1MissilePrefab, Vector3.zero, Quaternion.identity );
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively( false );
		}

		GameController.IndexMine = GameController.NbDynamicObject;
		for ( int i = 0; i < 16; ++i ) {
			GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate( GameController.GCO.MinePrefab, Vector3.zero, Quaternion.identity );
			if ( i == 0 ) { // Generate debris once
				// Every mine uses MineDebris, the generator built from the first mine while it is
				// still active.
				GameController.MineDebris = GameController.TheDMG.GenerateDebris( GameController.DynamicObject[GameController.NbDynamicObject].transform, 3, null );
			}
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively( false );
		}

		GameController.IndexChopper = GameController.NbDynamicObject;
		{
			GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate( GameController.GCO.ChopperPrefab, Vector3.zero, Quaternion.identity );
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively( false );
		}

		GameController.MainLight.light.color = new Color( 0.5019608f, 1, 1, 1 );
		GameController.MainLight.transform.rotation = Quaternion.Euler( 0, 100, 0 );

		{
			// Forward is turned 10 degrees about up, giving about (0.174, 0, 0.985). Setting y to
			// 0.3 and normalising gives about (0.166, 0.287, 0.943). Scaling by 10000 and then 0.9
			// places the flare about 9000 units out, near (1500, 2590, 8490).
			Quaternion q = Quaternion.AngleAxis( 10, Vector3.up );
			Vector3 vt = q * Vector3.forward;
			vt.y = 0.3f;
			vt.Normalize();
			vt *= 10000;
			GameController.LensFlarePosition = vt * 0.9f;
			// Unity's implicit bool is false for a missing or destroyed object, so the light is
			// enabled only when one exists.
			if ( GameController.LensFlareLight ) {
				GameController.LensFlareLight.active = true;
				GameController.LensFlareLight.light.enabled = true;
			}
		}

		GameController.RegisterFOG( 0, 999, 0, 30000, 0, 30000, 107+0, 99+0, 224+0 );
		// Fog is registered for every run but enabled only when TegraMode is set.
		GameController.EnableFog = GameController.TegraMode;
	}

}
