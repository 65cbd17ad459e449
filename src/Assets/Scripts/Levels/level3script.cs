/*
 * Builds and drives level 3 from GameController's shared static state. init sets the look, timer,
 * terrain, sky, stargates, enemy pools and projectile pools, then WarmUpStaticAndDynamicLevel
 * places every scenery row of level3StaticAndDynamicObjectInfo as an inactive instance. As hero
 * progression grows, WakeUpStaticLevel walks the rows in table order with the persistent cursor
 * CurrentProgressionStaticDynamic, activating and initialising each reached row. WakeUpGroundLevel
 * instead scans every row for one spawn ground. Both wake-up methods depend on the DynamicObject
 * slots, StaticAndDynamicReferenceIndex and DebrisGeneratorIndex tables, which only exist after
 * init has run.
 */
using UnityEngine;

public static class level3script {

    /// <summary>
    /// Creates one inactive instance per recognised table row and records the DynamicObject slot
    /// each row got, so the wake-up methods can later find and activate it without instantiating
    /// during play.
    /// </summary>
    static void WarmUpStaticAndDynamicLevel()
    {
        GameObject baseElement;
        int debrisGenKind;
        int totalStaticAndDynamic;

        totalStaticAndDynamic = GameController.CurrentStaticAndDynamic.GetLength(0);
        // The table's last row is an end-of-file marker and gets no object, so a table of 40 rows
        // yields 39 elements.
        totalStaticAndDynamic--; // remove endoffile
        GameController.StaticAndDynamicReferenceIndex = new int[totalStaticAndDynamic];
        // Indexed by itemId rather than by row; -1 means no debris generator exists yet for that
        // kind of item.
        GameController.DebrisGeneratorIndex = new int[256];
        for (int i = 0; i < 256; i++)
        {
            GameController.DebrisGeneratorIndex[i] = -1;
        }
        // Also the value at which the WakeUpStaticLevel cursor stops.
        GameController.TotalStaticDynamic = totalStaticAndDynamic;

        for (int currentElementId = 0; currentElementId < totalStaticAndDynamic; currentElementId++)
        {

            baseElement = null;
            // Stays -1 for any itemId outside 0..28; WakeUpStaticLevel then skips the row.
            GameController.StaticAndDynamicReferenceIndex[currentElementId] = -1; // not referenced
            // 0 means no debris; the cases below pick 3 or 4, which are handed to GenerateDebris
            // as its kind argument.
            debrisGenKind = 0; // none
            switch (GameController.CurrentStaticAndDynamic[currentElementId].itemId)
            {
                /*
                0 BigAntenna
                1 Bone1
                2 Bone2
                3 Castle02
                4 CastleBridge
                5 CastleTowerA
                6 CastleTowerB
                7 CastleTowerC
                8 DesertPlant
                9 Dome02
                10 DomePrism
                11 L3Thrower
                12 L3Rock1
                13 L3Rock2
                14 L3Rock3
                15 L3Rock4
                16 L3Rock5
                17 L3Rock6
                18 L3Turret5
                19 MonsterBone
                20 MonsterHand
                21 Mountain
                22 RockBridge2
                23 RockBridge1
                24 RuinBuild1
                25 RuinBuild2
                26 RuinTower1
                27 RuinTower2
                28 Bidon
                */

                case 0: baseElement = GameController.GCO.BigAntennaPrefab; break;
                case 1: baseElement = GameController.GCO.Bone1Prefab; debrisGenKind = 3; break;
                case 2: baseElement = GameController.GCO.Bone2Prefab; debrisGenKind = 3; break;
                case 3: baseElement = GameController.GCO.Castle02Prefab; break;
                case 4: baseElement = GameController.GCO.CastleBridgePrefab; break;
                case 5: baseElement = GameController.GCO.CastleTowerAPrefab; break;
                case 6: baseElement = GameController.GCO.CastleTowerBPrefab; break;
                case 7: baseElement = GameController.GCO.CastleTowerCPrefab; break;
                case 8: baseElement = GameController.GCO.DesertPlantPrefab; break;
                case 9: baseElement = GameController.GCO.Dome02Prefab; debrisGenKind = 4; break;
                case 10: baseElement = GameController.GCO.L3EnemyBasePrefab; debrisGenKind = 4; break;
                case 11: baseElement = GameController.GCO.L3ThrowerPrefab; debrisGenKind = 3; break;
                case 12: baseElement = GameController.GCO.L3Rock1Prefab; break;
                case 13: baseElement = GameController.GCO.L3Rock2Prefab; break;
                case 14: baseElement = GameController.GCO.L3Rock3Prefab; break;
                case 15: baseElement = GameController.GCO.L3Rock4Prefab; break;
                case 16: baseElement = GameController.GCO.L3Rock5Prefab; break;
                case 17: baseElement = GameController.GCO.L3Rock6Prefab; break;
                case 18: baseElement = GameController.GCO.L3Turret5Prefab; debrisGenKind = 3; break;
                case 19: baseElement = GameController.GCO.MonsterBonePrefab; debrisGenKind = 3; break;
                case 20: baseElement = GameController.GCO.MonsterHandPrefab; debrisGenKind = 3; break;
                case 21: baseElement = GameController.GCO.MountainPrefab; break;
                case 22: baseElement = GameController.GCO.RockBridge2Prefab; break;
                case 23: baseElement = GameController.GCO.RockBridge1Prefab; break;
                case 24: baseElement = GameController.GCO.RuinBuild1Prefab; debrisGenKind = 3; break;
                case 25: baseElement = GameController.GCO.RuinBuild2Prefab; debrisGenKind = 3; break;
                case 26: baseElement = GameController.GCO.RuinTower1Prefab; debrisGenKind = 3; break;
                case 27: baseElement = GameController.GCO.RuinTower2Prefab; debrisGenKind = 3; break;
                case 28: baseElement = GameController.GCO.BidonPrefab; break;
            }

            if (baseElement != null)
            {
                // Post-increment: if NbDynamicObject is 12, this row takes slot 12 and the counter
                // becomes 13 for the next object.
                GameController.StaticAndDynamicReferenceIndex[currentElementId] = GameController.NbDynamicObject++;
                GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[currentElementId]] =
                    (GameObject)GameObject.Instantiate(
                        baseElement,
                       GameController.CurrentStaticAndDynamic[currentElementId].position,
                       GameController.CurrentStaticAndDynamic[currentElementId].rotation);
                // Scale is taken from the table row, since Instantiate only applies position and
                // rotation.
                GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[currentElementId]].transform.localScale = GameController.CurrentStaticAndDynamic[currentElementId].scaling;
                // Only the first instance of each debris-bearing itemId creates a generator; later
                // rows with the same itemId reuse that index, so all Bone1 rows share one
                // generator.
                if ((debrisGenKind > 0) && (GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[currentElementId].itemId]) < 0)
                {
                    GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[currentElementId].itemId]
                        = GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[currentElementId]].transform, debrisGenKind, null);
                }
                // Left inactive until a wake-up method switches it on.
                GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[currentElementId]].SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Activates rows whose threshold, startingPercentage * 1000, has been reached by
    /// Heros_Progression; a row at 0.25 wakes once progression is 250 or more.
    /// </summary>
    public static void WakeUpStaticLevel()
    {
        StaticOBJOnlyScript so; // for BigAntenna, Castle01, Castle02, CastlePart, CastleTowerPart, Mountain
        RockScript to; // for L3Rock1 L3Rock3 Bone1 Bone2 L3Rock2 L3Rock3 L3Rock7 L3Rock5 L3Rock6 Dome02
        BuildingScript bd; // for BridgePart
        L3PlantScript pl; // for Desert Plant
        LaserLauncherScript ll; // for L3Thrower
        L3ShooterScript ls; // for Turret5
        GameObject myObject; // proper object to subject

        // The condition reads the row at the cursor before the end check below; at the end the
        // cursor equals TotalStaticDynamic and points at the end-of-file row, which exists because
        // that row was excluded from the count. The loop also halts at the first unreached row, so
        // later rows wait even if their own threshold is lower.
        while (GameController.Heros_Progression >= (GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].startingPercentage * 1000.0f))
        {
            if (GameController.CurrentProgressionStaticDynamic == GameController.TotalStaticDynamic)
                break; // nothing more to do

            // Rows tied to a ground (non-zero spawnGround) are left to WakeUpGroundLevel, and rows
            // without an instance are skipped; both still advance the cursor.
            if ((GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].spawnGround == 0) && (GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic] >= 0))
            {
                myObject = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic]];
                switch (GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId)
                {
                    case 0: // big antenna
                    case 3: // Castle02
                    case 4: // Castle Bridge Part
                    case 5: // Castle Tower Part A
                    case 6: // Castle Tower Part B
                    case 7: // Castle Tower Part C
                    case 21: // Mountain
                        // Each group activates the object and then calls Init with the row index
                        // and the shared debris generator index for the row's itemId, which is -1
                        // for items given no debris kind, such as the Mountain.
                        so = myObject.GetComponent("StaticOBJOnlyScript") as StaticOBJOnlyScript;
                        myObject.SetActiveRecursively(true);
                        so.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                        break;
                    // Bridge rows go to BuildingScript rather than StaticOBJOnlyScript, with the
                    // same arguments.
                    case 22: // Bridge 2 Part
                    case 23: // Bridge 1 Part
                        bd = myObject.GetComponent("BuildingScript") as BuildingScript;
                        myObject.SetActiveRecursively(true);
                        bd.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                        break;
                    // Item 10 was instantiated from L3EnemyBasePrefab but is driven by RockScript
                    // like the others here.
                    case 1:	// Bone 1
                    case 2:	// Bone 2
                    case 9: // Dome 02
                    case 10: // Dome 01
                    case 12: // rock1
                    case 13: // rock2
                    case 14: // rock3
                    case 15: // rock4
                    case 16: // rock5
                    case 17: // rock6
                    case 19: // Monster Bone
                    case 20: // Monster Hand
                    case 24: // ruin build1
                    case 25: // ruin build2
                    case 26: // ruin tower1
                    case 27: // ruin tower2
                        to= myObject.GetComponent("RockScript") as RockScript;
                        myObject.SetActiveRecursively(true);
                        to.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                        break;
                    case 8: // Desert Plant
                        pl= myObject.GetComponent("L3PlantScript") as L3PlantScript;
                        myObject.SetActiveRecursively(true);
                        // The plant's Init takes only the row index, no debris generator.
                        pl.Init(GameController.CurrentProgressionStaticDynamic);
                        break;
                    case 11: // LaserLauncher
                        ll = myObject.GetComponent("LaserLauncherScript") as LaserLauncherScript;
                        myObject.SetActiveRecursively(true);
                        ll.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                        break;
                    case 18: // L3Turret5
                        ls = myObject.GetComponent("L3ShooterScript") as L3ShooterScript;
                        myObject.SetActiveRecursively(true);
                        ls.Init(GameController.CurrentProgressionStaticDynamic, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
                        break;
                }

            }
            // The cursor survives between calls, so each row is visited once over the whole level,
            // whatever the spawnGround.
            GameController.CurrentProgressionStaticDynamic++;
        } // end while

     }

    /// <summary>
    /// Unlike WakeUpStaticLevel this uses no cursor and rescans all rows each call; only itemId 28
    /// rows on the given ground are acted on, and others are ignored.
    /// </summary>
    public static void WakeUpGroundLevel(int ground)
    {
        BidonScript bs; // rollaway Bidon
        GameObject myObject; // proper object to subject
        int itemId;

        for (int currentElementId = 0; currentElementId < GameController.TotalStaticDynamic; currentElementId++)
        {
            if (GameController.CurrentStaticAndDynamic[currentElementId].spawnGround == ground) // test opn Ground Objects only
            {
                myObject = GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[currentElementId]];
                itemId = GameController.CurrentStaticAndDynamic[currentElementId].itemId;
                switch (itemId)
                {
                    case 28: // rollaway bidon
                        bs = myObject.GetComponent("BidonScript") as BidonScript;
                        myObject.SetActiveRecursively(true);
                        // Same Init pattern as the static items: row index plus the debris
                        // generator index for itemId 28, which is -1 because rows with that itemId
                        // get no debris kind in the warm-up.
                        bs.Init(currentElementId, GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[currentElementId].itemId]);
                        break;
                }
            }
        } // end for
    }

    /// <summary>
    /// Sets up the level in a fixed order: CurrentStaticAndDynamic must be assigned before the
    /// warm-up reads it, and the scenery, enemy pools and projectile objects all take consecutive
    /// DynamicObject slots through NbDynamicObject.
    /// </summary>
    public static void init()
    {
        // Colour channels are scaled to 0..1, so 173/255 gives about 0.68 red.
        RenderSettings.ambientLight = new Color(173.0f / 255.0f, 94.0f / 255.0f, 31.0f / 255.0f); // same as scene settings

        // Milliseconds: 25 * 60 * 1000 = 1,500,000.
        GameController.Heros_TimeLeft = 25 * 60 * 1000; // 25 minutes
        // A 16 KB buffer is filled by the native call for level 3 and then handed to the path
        // manager with factor 1.0.
        byte[] heroEnergyPath = new byte[16 * 1024];
        NativeCalls.InitHeroEnergyFcn(3, ref heroEnergyPath);
        GameController.pathManager = new LevelPathManager(heroEnergyPath, 1.0f);

        GameController.TheTerrain = (GameObject)GameObject.Instantiate(GameController.GCO.Level3GeometryPrefab, Vector3.zero, Quaternion.identity);
        // The terrain script is looked up once and kept for the detail-scale call and later use.
        GameController.TheTerrainScript = (TerrainScript)GameController.TheTerrain.GetComponent("TerrainScript");
        GameController.InsertGroundGate();
        GameController.TheTerrainScript.SetDetailScale(24.0f, false/*level1question*/);
        GameController.InsertDynamic(GameController.GCO.CliefDoorSetPrefab, Vector3.zero, Quaternion.identity, true);

        // Sky sphere
        GameController.SkySphere = (GameObject)GameObject.Instantiate(GameController.GCO.SkySphereLevel3Prefab, new Vector3(0f, 0f, 0f), Quaternion.Euler(0.0f, 80.0f, 0.0f));
        // The current blend-texture offset is read so its y is kept, then x is forced to 0.55.
        GameController.SkySphereUV = GameController.SkySphere.renderer.material.GetTextureOffset("_BlendTex");
        GameController.SkySphereUV.x = 0.55f;
        // Blue above 1.0 tints the sky colour and its target the same way.
        GameController.SkyColor = GameController.SkyColorDest = new Color(1.0f, 1.0f, 1.2f, 1.0f);

        // level 3 StaticAndDynamicElements
        GameController.CurrentStaticAndDynamic = level3StaticAndDynamicObjectInfo.taggedObjectInfo;
        // Must follow the assignment above, since the warm-up sizes its arrays from this table.
        WarmUpStaticAndDynamicLevel();

        // Tries positions 5, 25, 45, 65 and 85; 45 falls inside 34..60.7 and is skipped, so
        // stargates sit at 0.05, 0.25, 0.65 and 0.85.
        for (float position = 5.0f; position < 90.0f; position = position + 20.0f)
        {
            bool avoid = false;
            if ((position >= 34) && (position <= 60.70f))
                avoid = true;
            if (avoid == false)
                GameController.InsertStargate(position / 100.0f);
        }

        // Running pool count: each Add_EnemyPool call takes the current total and returns the
        // updated one, so the calls chain.
        int nbElement = 0;

        // Dynamic enemy pooling

        // raylight
        nbElement = GameController.Add_EnemyPool(nbElement, 21, 8, true); // Level3Enemy01Prefab Raylight

        // heli raylight
        nbElement = GameController.Add_EnemyPool(nbElement, 22, 8, true); // Level3Enemy02Prefab HeliBot

        // fat mama
        nbElement = GameController.Add_EnemyPool(nbElement, 4, 8, true); // Level3Enemy19Prefab FatMama

        // gasP
        nbElement = GameController.Add_EnemyPool(nbElement, 7, 4, false); // Level3Enemy14Prefab GasJarSpinner

        // mortar
        nbElement = GameController.Add_EnemyPool(nbElement, 11, 4, false); // Level3Enemy16Prefab Mortar

        // turret1
        nbElement = GameController.Add_EnemyPool(nbElement, 23, 4, false); // Level3Enemy08Prefab Level3TurretUpDown1

        // turret 2
        nbElement = GameController.Add_EnemyPool(nbElement, 24, 4, false); // Level3Enemy05Prefab Level3TurretUpDown2

        // ufo
        nbElement = GameController.Add_EnemyPool(nbElement, 25, 4, false); // Level3Enemy20Prefab Ufo

        // Drop Turret rideable
        nbElement = GameController.Add_EnemyPool(nbElement, 10, 4, false); // Dome

        // Boss
        nbElement = GameController.Add_EnemyPool(nbElement, 26, 1, false); // Level3Enemy17Prefab beast boss

        // we must create a buggy for the projectgile, with index known before
        GameController.IndexBuggy = GameController.NbDynamicObject;
        // IndexBuggy is recorded before the slot is filled, so projectile code can reach the buggy
        // by a known index.
        GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate(GameController.GCO.BuggyPrefab, Vector3.zero, Quaternion.identity);
        // A single buggy instance is placed, then the counter advances past it.
        GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false); // one entry only , no instances 

        // we must create some raylight objects for the projectgile, with index known before
        GameController.IndexRaylight = GameController.NbDynamicObject;
        for (int i = 0; i < 8; i++)
        {
            GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate(GameController.GCO.RaylightPrefab, Vector3.zero, Quaternion.identity);
            GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
        }
       // boss 1 second phase rush
        GameController.IndexFatMama = GameController.NbDynamicObject;
        for (int i = 0; i < 4; i++)
        {
            GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate(GameController.GCO.FatMamaPrefab, Vector3.zero, Quaternion.identity);
            GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
        }

        // we must create some Boss1MissilePrefab for the projectgile, with index known before
        GameController.IndexBoss1Missile = GameController.NbDynamicObject;
        for (int i = 0; i < 8; i++)
        {
            GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate(GameController.GCO.Boss1MissilePrefab, Vector3.zero, Quaternion.identity);
            GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
        }

        // we must create some Boss3BallPrefab for the projectgile, with index known before
        GameController.IndexAsteroid = GameController.NbDynamicObject;
        for (int i = 0; i < 8; i++)
        {
            GameController.DynamicObject[GameController.NbDynamicObject] = (GameObject)GameObject.Instantiate(GameController.GCO.Boss3BallPrefab, Vector3.zero, Quaternion.identity);
            if (i == 0)
            {
                // Only the first ball creates a debris generator, with kind 3, and all eight balls
                // share AsteroidDebris.
                GameController.AsteroidDebris = GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.NbDynamicObject].transform, 3, null);
            }
            GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
        }

        // lighting
        GameController.MainLight.light.color = new Color(1f, 1f, 1f, 1f);
        // The light colour is plain white, so the rotation and the 0.5 intensity set the lighting.
        GameController.MainLight.transform.rotation = Quaternion.Euler(45.0f, 300.0f, 190.0f);
        // Intensity and its target are set equal so the level starts at 0.5 rather than moving
        // toward it.
        GameController.MainLightIntensity = GameController.MainLightIntensityTarget = 0.5f;

        // Fog
        GameController.RegisterFOG(0 /*fogMode*/, 999/*mainFogLevel*/, 2000/*areastartx*/, 10000/*areaendx*/, 2000/*areastartz*/, 10000/*areaendz*/, 112/*R*/, 192/*G*/, 255 /*B*/);
        // Fog is registered in either case but enabled only when TegraMode is true.
        GameController.EnableFog = GameController.TegraMode;
    }

}
