/*
 * Builds level 5 and brings its placed objects to life as the hero advances. `init` sets up
 * lighting, timer, path data, terrain, sky and planet sprites, stargates, enemy pools, light and
 * fog. Along the way it calls `WarmUpStaticAndDynamicLevel`, which instantiates every tagged entry
 * of `CurrentStaticAndDynamic` up front, hidden, in consecutive `DynamicObject` slots, along with
 * pooled objects such as mines. `WakeUpStaticLevel` then walks the same entries in order with the
 * `CurrentProgressionStaticDynamic` cursor, activating and initializing each one once
 * `Heros_Progression` reaches its threshold. All state lives in `GameController` statics, so
 * `CurrentStaticAndDynamic` must be set and warmed up before any wake-up call.
 */
using UnityEngine;

public static class level5script
{
	/// <summary>
	/// Maps each entry's `itemId` to a prefab, instantiates it inactive at its stored position,
	/// rotation and scale, and records the slot it took. It also builds at most one debris
	/// generator per `itemId` for item types that have a debris base.
	/// </summary>
	static void WarmUpStaticAndDynamicLevel()
	{
		GameObject	UsedPrefab;
		int			indexDebBase;
		
		// The last entry of `CurrentStaticAndDynamic` is excluded from the count and never
		// instantiated; `WakeUpStaticLevel` stops its loop when the cursor reaches it.
		GameController.TotalStaticDynamic = GameController.CurrentStaticAndDynamic.GetLength(0) - 1;

		GameController.StaticAndDynamicReferenceIndex = new int[GameController.TotalStaticDynamic];
		// Indexed by `itemId` (0 to 38 here), so 400 slots leave headroom; -1 marks an item type
		// whose debris generator has not been built.
		GameController.DebrisGeneratorIndex = new int [400];

		for (int i=0; i<400; i++)
			GameController.DebrisGeneratorIndex[i] = -1;

		for (int i=0; i< GameController.TotalStaticDynamic; i++)
		{

			UsedPrefab = null;

			// Stays -1 when no prefab matches, which makes `WakeUpStaticLevel` skip this entry.
			GameController.StaticAndDynamicReferenceIndex[i] = -1;
			
			// A value of 0 means no debris generator for this item type; nonzero values (3 or 5)
			// are passed to `GenerateDebris`.
			indexDebBase = 0;
			
			// Any `itemId` outside 0 to 38 leaves `UsedPrefab` null, so no object is created for
			// it.
			switch(GameController.CurrentStaticAndDynamic[i].itemId)
			{
			case	0	:	UsedPrefab = GameController.GCO.AlienDeco01Prefab; indexDebBase = 5; break;
			case	1	:	UsedPrefab = GameController.GCO.AlienDeco02Prefab; indexDebBase = 5; break;
			case	2	:	UsedPrefab = GameController.GCO.BlueStonePrefab; indexDebBase = 5; break;
			case	3	:	UsedPrefab = GameController.GCO.CannonPolePrefab; break;
			case	4	:	UsedPrefab = GameController.GCO.Curve01Prefab; break;
			case	5	:	UsedPrefab = GameController.GCO.Curve02Prefab; break;
			case	6	:	UsedPrefab = GameController.GCO.Curve03Prefab; break;
			case	7	:	UsedPrefab = GameController.GCO.Curve04Prefab; break;
			case	8	:	UsedPrefab = GameController.GCO.Curve05Prefab; break;
			case	9	:	UsedPrefab = GameController.GCO.Curve06Prefab; break;
			case	10	:	UsedPrefab = GameController.GCO.Curve07Prefab; break;
			case	11	:	UsedPrefab = GameController.GCO.DefTurretPrefab; break;
			case	12	:	UsedPrefab = GameController.GCO.L5Base01Prefab; indexDebBase = 5; break;
			case	13	:	UsedPrefab = GameController.GCO.L5Base03Prefab; indexDebBase = 3; break;
			case	14	:	UsedPrefab = GameController.GCO.L5Base05Prefab; indexDebBase = 3; break;
			case	15	:	UsedPrefab = GameController.GCO.L5Base06Prefab; indexDebBase = 3; break;
			case	16	:	UsedPrefab = GameController.GCO.L5Base07Prefab; indexDebBase = 5; break;
			case	17	:	UsedPrefab = GameController.GCO.L5Base08Prefab; indexDebBase = 3; break;
			case	18	:	UsedPrefab = GameController.GCO.L5CTower01Prefab; indexDebBase = 3; break;
			case	19	:	UsedPrefab = GameController.GCO.L5CTower03Prefab; indexDebBase = 3; break;
			case	20	:	UsedPrefab = GameController.GCO.L5CastleDecoPrefab; break;
			case	21	:	UsedPrefab = GameController.GCO.L5CastlePrefab; indexDebBase = 3; break;
			case	22	:	UsedPrefab = GameController.GCO.L5CastleRingPrefab; break;
			case	23	:	UsedPrefab = GameController.GCO.L5Fthrower01Prefab; indexDebBase = 3; break;
			case	24	:	UsedPrefab = GameController.GCO.L5Rocks01Prefab; break;
			case	25	:	UsedPrefab = GameController.GCO.L5Rocks02Prefab; break;
			case	26	:	UsedPrefab = GameController.GCO.L5Rocks03Prefab; break;
			case	27	:	UsedPrefab = GameController.GCO.L5Rocks04Prefab; break;
			case	28	:	UsedPrefab = GameController.GCO.L5Rocks05Prefab; break;
			case	29	:	UsedPrefab = GameController.GCO.L5Rocks06Prefab; break;
			case	30	:	UsedPrefab = GameController.GCO.L5Tower01Prefab; indexDebBase = 5; break;
			case	31	:	UsedPrefab = GameController.GCO.L5Tower02Prefab; indexDebBase = 5; break;
			case	32	:	UsedPrefab = GameController.GCO.L5Tower03Prefab; indexDebBase = 5; break;
			case	33	:	UsedPrefab = GameController.GCO.L5Turret04Prefab; indexDebBase = 3; break;
			case	34	:	UsedPrefab = GameController.GCO.L5Turret08Prefab; indexDebBase = 3; break;
			case	35	:	UsedPrefab = GameController.GCO.LightPolePrefab; break;
			case	36	:	UsedPrefab = GameController.GCO.SkateBlockPrefab; break;
			case	37	:	UsedPrefab = GameController.GCO.SkateEnterPrefab; break;
			case	38	:	UsedPrefab = GameController.GCO.SkateRingPrefab; break;

			}
			
			if (UsedPrefab != null)
			{
				// Post-increment hands this entry the next free `DynamicObject` slot and advances
				// the shared counter that later pools in `init` continue from.
				GameController.StaticAndDynamicReferenceIndex[i] = GameController.NbDynamicObject++;
	
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]] = (GameObject)Object.Instantiate(UsedPrefab, 
																				GameController.CurrentStaticAndDynamic[i].position, 
																				GameController.CurrentStaticAndDynamic[i].rotation);

				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform.localScale = GameController.CurrentStaticAndDynamic[i].scaling;

				// Only the first instance of each debris-bearing item type builds a generator;
				// later instances with the same `itemId` find the index already set and share it.
				if (indexDebBase > 0)
				if (GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[i].itemId] < 0)
				{
					GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[i].itemId] = GameController.TheDMG.GenerateDebris(
					GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform, indexDebBase, null);
				}

				// Objects stay hidden until `WakeUpStaticLevel` reaches their entry.
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Advances the cursor over every entry whose threshold the hero has passed, activating each
	/// one and calling `Init` on its behaviour script. Each entry is visited exactly once across
	/// calls, because the cursor persists in `GameController`.
	/// </summary>
	public static void WakeUpStaticLevel()
	{
		// Thresholds are `startingPercentage` times 1000; for example, 0.25 triggers once
		// `Heros_Progression` reaches 250. Reading index `TotalStaticDynamic` stays in bounds
		// because that count is length - 1.
		while (GameController.Heros_Progression >= GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].startingPercentage*1000.0f)
		{
			// The excluded last entry acts as the end; nothing past it is processed.
			if (GameController.CurrentProgressionStaticDynamic == GameController.TotalStaticDynamic)
				return;
			
			// Entries with a nonzero `spawnGround` are not activated here, but the cursor still
			// moves past them.
			if (GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].spawnGround == 0)
				if (GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic] >=0)
				{
					GameObject	ObjHandle = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic]];
					
					// Each group fetches the script type its prefab carries, activates the object,
					// then calls `Init` with the entry index and the item's debris generator
					// index. That index is -1 for items with no debris base, such as ids 3 to 10.
					switch(GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId)
					{
					case 3 :
					case 4 :
					case 5 :
					case 6 :
					case 7 :
					case 8 :
					case 9 :
					case 10 :
						{
							// `GetComponent` is called before activation; the component is found
							// on the inactive object and initialized only after it is switched on.
							StaticOBJOnlyScript	TheStaticOBJOnlyScript = ObjHandle.GetComponent<StaticOBJOnlyScript>();
							ObjHandle.SetActiveRecursively(true);
							TheStaticOBJOnlyScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						}
						break;
					case 20 :
					case 21 :
					case 22 :
					case 15 :
						{
							StaticOBJOnlyScript	TheStaticOBJOnlyScript = ObjHandle.GetComponent<StaticOBJOnlyScript>();
							ObjHandle.SetActiveRecursively(true);
							TheStaticOBJOnlyScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);	
						}
						break;
					case 36 :
					case 37 :
					case 38 :
						{
						StaticOBJOnlyScript	TheStaticOBJOnlyScript = ObjHandle.GetComponent<StaticOBJOnlyScript>();
							ObjHandle.SetActiveRecursively(true);
							TheStaticOBJOnlyScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);	
						}
						break;
					case	0	:
					case	1	:
					case	2	:
					case	12	:
					case	16	:
					case	17	:
					case 24	:
					case 25	:
					case 26	:
					case 27	:
					case 28	:
					case 29	:
					case 30	:
					case 31	:
					case 32	:
						{
							// Rocks, decorations, bases and towers share the rock behaviour.
							RockScript	TheRockScript = ObjHandle.GetComponent<RockScript>();
							ObjHandle.SetActiveRecursively(true);
							TheRockScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);	
						}
						break;
					case	35	:
						{
							L5LightPoleScript	TheL5LightPoleScript = ObjHandle.GetComponent<L5LightPoleScript>();
							ObjHandle.SetActiveRecursively(true);
							TheL5LightPoleScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);	
						}
						break;
					case	18	:
					case	19	:
						{
							AntennaScript	TheAntennaScript = ObjHandle.GetComponent<AntennaScript>();
							ObjHandle.SetActiveRecursively(true);
							TheAntennaScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);	
						}
						break;
					case	14	:
						{
							BuildingScript	TheBuildingScript = ObjHandle.GetComponent<BuildingScript>();
							ObjHandle.SetActiveRecursively(true);
							TheBuildingScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);	
						}
						break;
					case	33	:
						{
							L5ShooterScript		TheL5ShooterScript = ObjHandle.GetComponent<L5ShooterScript>();
							ObjHandle.SetActiveRecursively(true);
							TheL5ShooterScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						}
						break;
					case	34	:
						{
							LaserLauncherScript	TheLaserLauncherScript = ObjHandle.GetComponent<LaserLauncherScript>();
							ObjHandle.SetActiveRecursively(true);
							TheLaserLauncherScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						}
						break;
					case	23	:
						{
							L5TunnelShooterScript	TheL5TunnelShooterScript = ObjHandle.GetComponent<L5TunnelShooterScript>();
							ObjHandle.SetActiveRecursively(true);
							TheL5TunnelShooterScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						}
						break;
					case	13	:
						{
							ToweLaserScript	TheTowerLaserScript = ObjHandle.GetComponent<ToweLaserScript>();
							ObjHandle.SetActiveRecursively(true);
							TheTowerLaserScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						}
						break;
					case	11	:
						{
							BigTourelleScript	TheBigTourelleScript = ObjHandle.GetComponent<BigTourelleScript>();
							ObjHandle.SetActiveRecursively(true);
							TheBigTourelleScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[(int)GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						}
						break;
					}
				}
			// Increments even when nothing was activated, so skipped or prefab-less entries are
			// not revisited.
			GameController.CurrentProgressionStaticDynamic++;
		}
	}

	/// <summary>
	/// Has no body here, so calling it has no effect for this level.
	/// </summary>
	public static void WakeUpGroundLevel(int ground)
	{
	}
	
	/// <summary>
	/// Builds the whole level. `WarmUpStaticAndDynamicLevel` runs partway through, so its slots
	/// come before the raylight, ice, missile, mine and buggy pools in `DynamicObject`.
	/// </summary>
	public static	void init()
	{
		// Colour channels are given as 0-255-style values divided by 256.
		RenderSettings.ambientLight = new Color(16.0f/256.0f, 19.5f/256.0f, 22.0f/256.0f, 1.0f);
		
		// 150000 * 10 = 1,500,000.
		GameController.Heros_TimeLeft = 150000 * 10;
		
		// A 256 * 64 = 16384-byte buffer that the native call fills by reference before it is
		// handed to `LevelPathManager`.
		byte[]	lDH = new byte[256 * 64];
		
		NativeCalls.InitHeroEnergyFcn(5, ref lDH);
		
		GameController.pathManager = new LevelPathManager(lDH, 1.0f);
		
		// Instantiate the terrain
		GameController.TheTerrain = (GameObject)Object.Instantiate(	GameController.GCO.Level5GeometryPrefab,
																	Vector3.zero,
																	Quaternion.identity);
		
		// Get Terrain script
		GameController.TheTerrainScript = GameController.TheTerrain.GetComponent<TerrainScript>();
		
		// Add big door
		GameController.InsertDynamic(	GameController.GCO.L5Door1Prefab,
										Vector3.zero,
										Quaternion.identity,
										true);
		// Inserted right after the door, so the gate is added once the door occupies its dynamic
		// slot.
		GameController.InsertGroundGate();
			
		// Setup terrain parameters
		GameController.TheTerrainScript.SetDetailScale(24.0f, false);
		
		// Instantiate the skyspheres
		GameController.SkySphere = (GameObject)Object.Instantiate(	GameController.GCO.SkySphereLevel5Prefab, 
																	new Vector3(0, 0, 0), 
																	Quaternion.Euler(0.0f, 80.0f, 0.0f));
		
		// Keeps the texture's current y offset and overrides only x.
		GameController.SkySphereUV = GameController.SkySphere.renderer.material.GetTextureOffset("_BlendTex");
		GameController.SkySphereUV.x = 0.55f;
		
		// Current and target sky colours start equal, so no sky fade begins.
		GameController.SkyColor = GameController.SkyColorDest = new Color(1, 1, 1, 1);
		// Add Planets
		GameController.SpritePlanet = GameController.TheCamera.AddComponent<SpriteRenderer>();

		// A single parameter set with alpha blending; index 0 is selected after the sprite info is
		// added.
		SpriteRenderer.RenderingParameters[]	rp = new SpriteRenderer.RenderingParameters[1];
		
		rp[0].blending			= SpriteRenderer.Blending.Alpha;
		rp[0].renderQueue		= 2002;
		rp[0].autoResetList 	= false;
		
		GameController.SpritePlanet.Initialize(SpriteRenderer.CameraType.CameraType3DCameraSpace, (4), rp, (2)); 
		
		// Set sprite info
		GameController.SpritePlanet.AddInfo(planets0SpriteInfo.spriteInfo, new Texture2D[]{GameController.GCO.planetlevel0});
		
		// Set rendering parameters
		GameController.SpritePlanet.SetRenderingParametersIndex(0);
		
		// Insert	
		float	n = 30.0f;
		
		int		i;
		
		// Scatters four planet sprites around the vertical axis, each at a random height and
		// distance.
		for(i=0;i<4;i++)
		{
			// Rotating forward by `n` degrees about the up axis gives a horizontal unit direction.
			Quaternion q = Quaternion.AngleAxis(n, Vector3.up);
				
			Vector3 v = q * Vector3.forward;
			
			// The y component becomes 0.05 to 0.25 before normalizing, which tilts each planet
			// slightly above the horizon.
			v.y	=	Random.value;
			v.y *= 	0.2f;
			v.y += 	0.05f;
			v.Normalize();

			float d = Random.value;
				
			// The distance falls between 7500 and 15000; with `Random.value` 0.5 it is 0.75 *
			// 15000 = 11250.
			d	=	0.5f + (d * 0.5f);
			d *=	15000.0f;
			
			v	*=	d;
					
			// Each planet sits 40 to 80 degrees past the previous one, e.g. 60 degrees when
			// `Random.value` is 0.5.
			n	+=	(20.0f + (20.0f * Random.value)) * 2.0f;
			
			// Even iterations pass 3 and odd ones pass 1 as the sprite index argument.
			int	de = (i & 1); de = de == 0 ? 3 : 1;
			
			GameController.SpritePlanet.Insert3DSpriteCameraSpace(v, new Vector3(8, 8, 1.0f), new Color(0.6f, 0.6f, 1.0f, 1), de);
		}
		
		// Add sprites		
		GameController.CurrentStaticAndDynamic = level5StaticAndDynamicObjectInfo.taggedObjectInfo;
		
		// Requires `CurrentStaticAndDynamic` to be assigned first; it also advances
		// `NbDynamicObject` before the pools below take their start indices.
		WarmUpStaticAndDynamicLevel();
		
		// Add Stargates

		for (float	rgd = 05.0f; rgd < 90.0f; rgd	+= 20.0f)
		{
			// The loop visits 5, 25, 45, 65 and 85; 65 and 85 fall in the 53 to 100 band, so only
			// stargates at 0.05, 0.25 and 0.45 are inserted.
			bool	ns = false;

			if (rgd >= 53.0f && rgd <= 100.0f)
				ns = true;
		
			if (!ns)
				GameController.InsertStargate(rgd / 100.0f);
		}
		// AddEnemyPools
		
		int	indexEnemyPool = 0;
		
		// `Add_EnemyPool` returns the next pool index, so each call must chain from the previous
		// result.
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool,  3,  8, true);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool,  4,  8, true);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool,  5,  8, true);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool,  7,  4, false);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool, 11,  4, false);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool, 23,  4, false);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool, 24,  4, false);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool, 25,  4, false);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool, 10,  4, false);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool, 13,  4, true);
		indexEnemyPool = GameController.Add_EnemyPool(indexEnemyPool, 27,  1, false);
		
		// Dynamics
		GameController.IndexRaylight = GameController.NbDynamicObject;
		
		// Like each pool below, this records its start index, then fills consecutive slots (8
		// here) and deactivates them.
		for (int i2=0; i2<8; i2++)
		{
			GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)Object.Instantiate(	GameController.GCO.RaylightPrefab, 
																				Vector3.zero, 
																				Quaternion.identity);
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		}
		
		GameController.IndexHeroIce = GameController.NbDynamicObject;
		
		for (int i2=0; i2<1; i2++)
		{
			GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)Object.Instantiate(	GameController.GCO.HeroIcePrefab, 
																				Vector3.zero, 
																				Quaternion.identity);
			
			// Only the first ice instance generates debris, stored in `HeroIceDebris` for later
			// use.
			if (i2 == 0)
				GameController.HeroIceDebris = GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.NbDynamicObject].transform, 5, null);
			
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		}

		
		// Eight missile slots follow the single ice slot.
		GameController.IndexBoss1Missile = GameController.NbDynamicObject;
		
		for (int i2=0; i2<8; i2++)
		{
			GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)Object.Instantiate(	GameController.GCO.Boss1MissilePrefab, 
																				Vector3.zero, 
																				Quaternion.identity);
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		}
		
		// Mine
		GameController.IndexMine = GameController.NbDynamicObject;
		
		// Sixteen mines, whose debris generator is built from the first one only.
		for (int i2=0; i2<16; i2++)
		{
			GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)Object.Instantiate(	GameController.GCO.MinePrefab, 
																				Vector3.zero, 
																				Quaternion.identity);
			
			if (i2==0)
				GameController.MineDebris = GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.NbDynamicObject].transform, 3, null);
			
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		}
		
		// Buggy
		GameController.IndexBuggy = GameController.NbDynamicObject;
		
		// A single slot starting at `IndexBuggy`.
		GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)Object.Instantiate(	GameController.GCO.SkatePrefab, 
			Vector3.zero, 
			Quaternion.identity);
		GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		
		
		// Setup Main light
		
		GameController.MainLight.light.color = new	 Color(1.0f, 1.0f, 1.0f, 1.0f);
		// The light's direction comes entirely from this Euler rotation.
		GameController.MainLight.transform.rotation = Quaternion.Euler(45.0f , 300.0f, 190.0f);
		// Current and target intensity are set together so no intensity transition starts.
		GameController.MainLightIntensity = GameController.MainLightIntensityTarget = 0.8f;
		
		// Setup FOG
		
		GameController.RegisterFOG(	0, 535, 2000, 8000, 2000, 8000, 18, 27, 46);
		// The ranges 0-535, 536-537, 538-939, 940-990 and 991-999 together run without gaps from 0
		// to 999, the same scale as the thousandths used for object thresholds. The two middle
		// ranges pass zero colour values.
		GameController.RegisterFOG(536, 537, 2000, 8000, 2000, 6000, 0, 0, 00);
		GameController.RegisterFOG(538, 939, 2000, 6000, 2000, 6000, 0, 0, 00);
		GameController.RegisterFOG(940, 990, 2000, 6000, 2000, 8000, 18, 27, 46);
		GameController.RegisterFOG(991, 999, 2000, 8000, 2000, 8000, 18, 27, 46);
		
		// Fog is enabled only when `TegraMode` is set.
		GameController.EnableFog = GameController.TegraMode;
		
		// Resets the skate block texture offset to the origin for this level.
		GameController.SkateBlocUV = Vector2.zero;
	}
}
