/*
 * Builds and runs level 2. init sets up lighting, terrain, sky, snow, enemy pools, snowballs,
 * mines and fog, then calls WarmUpStaticAndDynamicLevel. That method creates an object for each
 * tagged level entry, gives each item type one debris generator, and leaves the objects inactive.
 * During play, WakeUpStaticLevel walks the same list in order as hero progression passes each
 * entry's threshold, enabling entries with spawnGround 0, while WakeUpGroundLevel enables entries
 * bound to a given ground number. All state is shared through GameController, and the index arrays
 * are built during init, so init must run before either wake-up method.
 */
using UnityEngine;

/// <summary>
/// Holds no state of its own; every value it reads or writes lives in static GameController fields.
/// </summary>
public static class level2script
{
	
	 /// <summary>
	 /// Creates one object per level entry and records where it sits in
	 /// GameController.DynamicObject, so the wake-up methods can later find and enable it.
	 /// </summary>
	 static void WarmUpStaticAndDynamicLevel()
    {
        GameObject theobj;
        int i;
        // The last entry of CurrentStaticAndDynamic gets no object. WakeUpStaticLevel reads that
        // trailing entry's startingPercentage in its loop condition once the cursor equals
        // TotalStaticDynamic, before its equality check returns.
        int count = GameController.CurrentStaticAndDynamic.GetLength(0);
        count--;
        GameController.StaticAndDynamicReferenceIndex = new int[count];
        // One slot per possible item id, with -1 meaning no debris generator has been made for
        // that id yet.
        GameController.DebrisGeneratorIndex = new int[256];
        for (i = 0; i < 256; i++)
            GameController.DebrisGeneratorIndex[i] = -1;
        GameController.TotalStaticDynamic = count;
        for (i = 0; i < count; i++)
        {
            theobj = null;
            // Stays -1 when the item id has no case below, and WakeUpStaticLevel skips such
            // entries.
            GameController.StaticAndDynamicReferenceIndex[i] = -1;
            int nbChildren = 0;
            // nbChildren is passed to GenerateDebris. BigAntenna and Villa leave it at 0, like
            // Bidon, so no generator is made for them and their Init receives -1.
            switch (GameController.CurrentStaticAndDynamic[i].itemId)
            {
                case 0: theobj = GameController.GCO.Antenna1Prefab; nbChildren = 3; break;
                case 1: theobj = GameController.GCO.Antenna2Prefab; nbChildren = 3; break;
                case 2: theobj = GameController.GCO.BidonPrefab; nbChildren = 0; break;
                case 3: theobj = GameController.GCO.BigAntennaPrefab; break;
                case 4: theobj = GameController.GCO.BunketPrefab; nbChildren = 3; break;
                case 5: theobj = GameController.GCO.DerrickPrefab; nbChildren = 4; break;
                case 6: theobj = GameController.GCO.MissileLaunchPrefab; nbChildren = 2; break;
                case 7: theobj = GameController.GCO.Rocks01GPrefab; nbChildren = 3; break;
                case 8: theobj = GameController.GCO.Rocks02GPrefab; nbChildren = 3; break;
                case 9: theobj = GameController.GCO.Rocks06WPrefab; nbChildren = 3; break;
                case 10: theobj = GameController.GCO.TankerPrefab; nbChildren = 4; break;
                case 11: theobj = GameController.GCO.Tree01GPrefab; nbChildren = 6; break;
                case 12: theobj = GameController.GCO.Tree02GPrefab; nbChildren = 6; break;
                case 13: theobj = GameController.GCO.VillaPrefab; break;
            }
            if (theobj != null)
            {
                // Takes the next free DynamicObject slot and advances the shared counter, so these
                // objects sit in a contiguous run.
                GameController.StaticAndDynamicReferenceIndex[i] = GameController.NbDynamicObject++;
                GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]] = (GameObject)GameObject.Instantiate(theobj, GameController.CurrentStaticAndDynamic[i].position, GameController.CurrentStaticAndDynamic[i].rotation);
                GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform.localScale = GameController.CurrentStaticAndDynamic[i].scaling;
                if (nbChildren > 0)
                {
                    // Only the first instance of each item id creates a generator, from its own
                    // transform. Later instances of that id reuse the stored index. For example,
                    // two Tree01G entries share one generator made from the first tree.
                    if (GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId] < 0)
                        GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId] = GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform, nbChildren, null);
                }
                // Objects stay inactive until a wake-up method enables them.
                GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].SetActiveRecursively(false);
            }
        }
    }

	/// <summary>
	/// Advances the shared cursor CurrentProgressionStaticDynamic through the level list. Entries
	/// must be ordered by startingPercentage, because the loop stops at the first entry whose
	/// threshold is still ahead.
	/// </summary>
	public static void WakeUpStaticLevel()
    {
        // The threshold is startingPercentage × 1000. For example, an entry at 0.25 wakes once
        // Heros_Progression reaches 250. A single call can wake several entries if progression
        // jumped past several thresholds.
        while (GameController.Heros_Progression >= GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].startingPercentage * 1000)
        {
            // Stops at the end of the list. Reaching this check needs the trailing entry that
            // WarmUpStaticAndDynamicLevel excluded from the count.
            if (GameController.CurrentProgressionStaticDynamic == GameController.TotalStaticDynamic)
                return;
            // Entries with a nonzero spawnGround are passed over here but still consumed by the
            // cursor; WakeUpGroundLevel handles them.
            if (GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].spawnGround == 0)
            {
                if (GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic] >= 0)
                {
                    GameObject theObj = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic]];
                    switch (GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId)
                    {
                        case 0: //Antenna1Prefab
                        case 1: //Antenna2Prefab
                            {
                                AntennaScript theScript = theObj.GetComponent<AntennaScript>();
                                // The object is activated before Init, so Init runs on an active
                                // hierarchy. The same order is used in every case below.
                                theObj.SetActiveRecursively(true);
                                theScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                            }
                        break;
                        case 6: //MissileLaunchPrefab
                            {
                                MissileLauncherScript theScript = theObj.GetComponent<MissileLauncherScript>();
                                theObj.SetActiveRecursively(true);
                                theScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                            }
                        break;
                        // Bidons are only woken through WakeUpGroundLevel, so nothing happens for
                        // them here.
                        case 2: //BidonPrefab
                        break;
                        case 11: //Tree01GPrefab
                        case 12: //Tree02GPrefab
                            {
                                TreesScript theScript = theObj.GetComponent<TreesScript>();
                                theObj.SetActiveRecursively(true);
                                theScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                            }
                        break;
                        case 3: //BigAntennaPrefab
                        case 13: //VillaPrefab
                            {
                                StaticOBJOnlyScript theScript = theObj.GetComponent<StaticOBJOnlyScript>();
                                theObj.SetActiveRecursively(true);
                                theScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                            }
                        break;
                        case 4: //BunketPrefab
                        case 5: //DerrickPrefab
                        case 7: //Rocks01GPrefab
                        case 8: //Rocks02GPrefab
                        case 9: //Rocks06WPrefab
                        case 10: //TankerPrefab
                            {
                                RockScript theScript = theObj.GetComponent<RockScript>();
                                theObj.SetActiveRecursively(true);
                                theScript.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                            }
                        break;
                    }
                }
            }
            // Advances even for skipped or objectless entries, so each entry is visited at most
            // once.
            GameController.CurrentProgressionStaticDynamic++;
        }
    }

    /// <summary>
    /// Scans the whole list each call, not from a cursor, and acts on every entry whose spawnGround
    /// equals the argument. Only item id 2 (Bidon) has a case, so other item ids with that ground
    /// are left inactive.
    /// </summary>
    public static void WakeUpGroundLevel(int ground)
    {
        int i;
        for (i = 0; i < GameController.TotalStaticDynamic; i++)
        {
            if (GameController.CurrentStaticAndDynamic[i].spawnGround == ground)
            {
                GameObject theObj = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]];
                switch (GameController.CurrentStaticAndDynamic[i].itemId)
                {
                    case 2: //BidonPrefab
                        {
                            BidonScript theScript = theObj.GetComponent<BidonScript>();
                            theObj.SetActiveRecursively(true);
                            // Bidon has no debris generator, because its nbChildren is 0, so this
                            // passes -1.
                            theScript.Init(i, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId]);
                        }
                        break;
                }
            }
        }
    }
	
    /// <summary>
    /// Order matters: CurrentStaticAndDynamic must be assigned before WarmUpStaticAndDynamicLevel,
    /// and IndexSnowBall and IndexMine are read from NbDynamicObject after the warm-up objects and
    /// enemy pools have taken their slots.
    /// </summary>
    public static void init()
    {

        RenderSettings.ambientLight = GameController.OriginalAmbient;
        GameController.MainLightIntensity = GameController.MainLightIntensityTarget = 0.5f;

        GameController.Heros_TimeLeft = 1500000;

        // A 16384-byte buffer that the native call fills for level 2. The same buffer is then
        // handed to LevelPathManager.
        byte[] aa = new byte[16384];
        NativeCalls.InitHeroEnergyFcn(2, ref aa);

        GameController.pathManager = new LevelPathManager(aa,1.0f);

        GameController.TheTerrain = (GameObject)GameObject.Instantiate(GameController.GCO.Level2GeometryPrefab, Vector3.zero, Quaternion.identity);
        GameController.TheTerrainScript = GameController.TheTerrain.GetComponent<TerrainScript>();

        GameController.InsertGroundGate();

        // The 24 and false are passed straight to TerrainScript.SetDetailScale.
        GameController.TheTerrainScript.SetDetailScale(24, false);

        GameController.InsertDynamic(GameController.GCO.Level2TunnelDoorPrefab, Vector3.zero, Quaternion.identity, true);

        GameController.SkySphere = (GameObject)GameObject.Instantiate(GameController.GCO.SkySphereLevel2Prefab, new Vector3(0,0,0), Quaternion.Euler(0,80,0));
        // Only the x offset is overridden; y keeps the material's current "_BlendTex" offset.
        GameController.SkySphereUV = GameController.SkySphere.renderer.material.GetTextureOffset("_BlendTex");
        GameController.SkySphereUV.x = 0.55f;

        // The blue channel is 1.5, above the usual 0–1 range, on purpose of the assignment as
        // written; both the current and destination colors get the same value.
        GameController.SkyColor = GameController.SkyColorDest = new Color(1.0f, 1.0f, 1.5f, 1.0f);

        GameController.SnowSystem = (GameObject)GameObject.Instantiate(GameController.GCO.SnowPrefab, Vector3.zero, Quaternion.identity);
        // This changes sharedMaterial, so it affects every renderer using that material, not only
        // this snow instance.
        GameController.SnowSystem.renderer.sharedMaterial.color = new Color(0, 0, 0, 1);

        GameController.CurrentStaticAndDynamic = level2StaticAndDynamicObjectInfo.taggedObjectInfo;

        WarmUpStaticAndDynamicLevel();
        // Called after the warm-up, so the stargate's dynamic slot comes after all level objects.
        GameController.InsertStargate(0.05f);

        int idOffest = 0;
        // Each Add_EnemyPool call returns the offset the next pool starts from. The pools are
        // therefore chained in this order, and inserting or reordering a call shifts every later
        // pool's ids.
        idOffest = GameController.Add_EnemyPool(idOffest, 3, 8, true);
        idOffest = GameController.Add_EnemyPool(idOffest, 4, 8, true);
        idOffest = GameController.Add_EnemyPool(idOffest, 5, 8, true);
        idOffest = GameController.Add_EnemyPool(idOffest, 6, 4, false);
        idOffest = GameController.Add_EnemyPool(idOffest, 7, 4, false);
        idOffest = GameController.Add_EnemyPool(idOffest, 8, 4, false);
        idOffest = GameController.Add_EnemyPool(idOffest, 9, 4, false);
        idOffest = GameController.Add_EnemyPool(idOffest, 10, 4, false);
        idOffest = GameController.Add_EnemyPool(idOffest, 11, 4, false);
        idOffest = GameController.Add_EnemyPool(idOffest, 12, 1, false);

        // Marks the first of four consecutive snowball slots.
        GameController.IndexSnowBall = GameController.NbDynamicObject;
        int ii;
        for (ii = 0; ii < 4; ii++)
        {
            GameController.InsertDynamic(GameController.GCO.SnowBallPrefab, Vector3.zero, Quaternion.identity, false);
        }

        //Mines
        GameController.IndexMine = GameController.NbDynamicObject;
        for (ii = 0; ii < 16; ii++)
        {
            GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate(GameController.GCO.MinePrefab, Vector3.zero, Quaternion.identity);
            // Only the first mine builds a debris generator, with 3 pieces. All 16 mines share it
            // through MineDebris.
            if (ii == 0)
                GameController.MineDebris = GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.NbDynamicObject].transform, 3, null);
            GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
        }

        GameController.MainLight.light.color = new Color(0.5019608f, 1f, 1f, 1f);
        GameController.MainLight.transform.rotation = Quaternion.Euler(0, 100, 0);

        // Builds the lens flare direction. Forward turned 10° around up is about (0.174, 0,
        // 0.985). Raising y to 0.3 and normalising gives about (0.166, 0.287, 0.943). Scaling by
        // 10000 and then 0.9 places the flare about 9000 units away, near (1497, 2586, 8490).
        Quaternion rotation = Quaternion.AngleAxis(10, Vector3.up);
        Vector3 vDirection = rotation * Vector3.forward;

        vDirection.y = 0.3f;
        vDirection.Normalize();
        vDirection *= 10000;
        GameController.LensFlarePosition = vDirection * 0.9f;

        // Guarded because LensFlareLight may be unset; it is also switched on at both the object
        // and light level.
        if (GameController.LensFlareLight)
        {
            GameController.LensFlareLight.active = true;
            GameController.LensFlareLight.light.enabled = true;
        }
        // The first two arguments of each call are consecutive ranges from 0 to 999. The entries
        // 365–406 and 733–781 use 2000 where the others use 4000 or more, and swap the last two
        // numbers to 255, 225.
        GameController.RegisterFOG(0, 80, 0, 50000, 0, 18000, 175, 225, 255);
        GameController.RegisterFOG(81, 165, 0, 18000, 0, 30000, 175, 225, 255);
        GameController.RegisterFOG(166, 183, 0, 30000, 0, 50000, 175, 225, 255);
        GameController.RegisterFOG(184, 210, 0, 50000, 0, 18000, 175, 225, 255);
        GameController.RegisterFOG(211, 364, 0, 18000, 0, 19000, 175, 225, 255);
        GameController.RegisterFOG(365, 406, 0, 2000, 0, 2000, 175, 255, 225);
        GameController.RegisterFOG(407, 500, 0, 50000, 0, 5000, 175, 225, 255);
        GameController.RegisterFOG(501, 589, 0, 5000, 0, 50000, 175, 225, 255);
        GameController.RegisterFOG(590, 593, 0, 50000, 0, 50000, 175, 225, 255);
        GameController.RegisterFOG(593, 615, 0, 50000, 0, 50000, 175, 225, 255);
        GameController.RegisterFOG(616, 732, 0, 50000, 0, 19000, 175, 225, 255);
        GameController.RegisterFOG(733, 781, 0, 2000, 0, 2000, 175, 255, 225);
        GameController.RegisterFOG(782, 819, 0, 50000, 0, 4000, 175, 225, 255);
        GameController.RegisterFOG(820, 840, 0, 4000, 0, 18000, 175, 225, 255);
        GameController.RegisterFOG(841, 980, 0, 18000, 0, 50000, 175, 225, 255);
        GameController.RegisterFOG(881, 999, 0, 50000, 0, 50000, 175, 225, 255);


        // Fog stays off unless TegraMode is set, even though ranges were registered above.
        GameController.EnableFog = GameController.TegraMode;
		
	}
}
