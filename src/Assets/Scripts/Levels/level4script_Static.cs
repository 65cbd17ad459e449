using UnityEngine;

public static class level4script
{
	
	/// <summary>
	/// Builds one deactivated instance for each placed-object row of the level table, so that
	/// waking a row later only needs to activate it and call its script's Init. Each instance's
	/// slot in GameController.DynamicObject is taken from the running NbDynamicObject counter, and
	/// the row-to-slot mapping is kept in StaticAndDynamicReferenceIndex.
	/// </summary>
	static void WarmUpStaticAndDynamicLevel()
	{
		GameObject TheObject;
		int NewDebrisIndex;
		// One fewer than the table's row count is used. The final row is never instantiated, but
		// it can still be read by the progression loop in WakeUpStaticLevel, because index
		// TotalStaticDynamic stays inside the array.
		int MaxInList=GameController.CurrentStaticAndDynamic.GetLength(0);
		--MaxInList;
		// A value of -1 marks a row with no prefab. WakeUpStaticLevel uses that mark to skip the
		// row.
		GameController.StaticAndDynamicReferenceIndex=new int[MaxInList];
		// Indexed by itemId rather than by row, so every instance of the same item type shares one
		// debris generator. A value of -1 means none has been created yet; 256 slots cover any
		// byte-sized itemId.
		GameController.DebrisGeneratorIndex=new int[256];
		for(int i=0;i<256;i++)
			GameController.DebrisGeneratorIndex[i]=-1;
		// TotalStaticDynamic is the row count that both wake-up methods iterate up to.
		GameController.TotalStaticDynamic=MaxInList;
		for(int i=0;i<MaxInList;i++)
		{
			TheObject=null; //no object
			GameController.StaticAndDynamicReferenceIndex[i]=-1;
			NewDebrisIndex=0; //no debris
			switch(GameController.CurrentStaticAndDynamic[i].itemId)
			{
			case 0:
				TheObject=GameController.GCO.BigAntennaPrefab;
				break;
			case 1:
				TheObject=GameController.GCO.Crystal2Prefab;
				NewDebrisIndex=3;
				break;
			case 2:
				TheObject=GameController.GCO.CrystalPrefab;
				NewDebrisIndex=3;
				break;
			case 3:
				TheObject=GameController.GCO.DefTowerPrefab;
				break;
			case 4:
				TheObject=GameController.GCO.DefTurretPrefab;
				break;
			case 5:
				TheObject=GameController.GCO.Geyser1Prefab;
				break;
			case 6:
				TheObject=GameController.GCO.Geyser2Prefab;
				break;
			case 7:
				TheObject=GameController.GCO.LaserTurretPrefab;
				NewDebrisIndex=3;
				break;
			case 8:
				TheObject=GameController.GCO.LavaRock1Prefab;
				break;
			case 9:
				TheObject=GameController.GCO.LavaRock2Prefab;
				break;
			case 10:
				TheObject=GameController.GCO.LavaRock6Prefab;
				break;
			case 11:
				TheObject=GameController.GCO.PowerPlantPrefab;
				NewDebrisIndex=3;
				break;
			case 12:
				TheObject=GameController.GCO.SmallTowerGrPrefab;
				NewDebrisIndex=3;
				break;
			case 13:
				TheObject=GameController.GCO.ThunderDomePrefab;
				NewDebrisIndex=3;
				break;
			case 14:
				TheObject=GameController.GCO.CaveLightPrefab;
				break;
			}
			
			if(TheObject!=null)
			{
				GameController.StaticAndDynamicReferenceIndex[i]=GameController.NbDynamicObject++;
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]]=GameObject.Instantiate(TheObject,GameController.CurrentStaticAndDynamic[i].position,GameController.CurrentStaticAndDynamic[i].rotation) as GameObject;
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform.localScale=GameController.CurrentStaticAndDynamic[i].scaling;
				// The generator is created only from the first instance of an itemId that has a
				// nonzero debris index. For example, if rows 4 and 9 are both itemId 2, only row
				// 4's transform is passed to GenerateDebris.
				if((NewDebrisIndex>0)&&(GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId]<0))
					GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[i].itemId]=GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].transform,NewDebrisIndex);
				// Instances stay inactive until progression reaches their row in
				// WakeUpStaticLevel.
				GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]].SetActiveRecursively(false);			
			}
		}
	}

	/// <summary>
	/// Advances the shared cursor CurrentProgressionStaticDynamic through the table in row order,
	/// activating rows as the hero's progression passes them. The cursor persists between calls, so
	/// each row is visited once per level.
	/// </summary>
	public static void WakeUpStaticLevel()
	{
		GameObject TheObject;
		
		// The threshold is startingPercentage times 1000. With startingPercentage 12.5, the row
		// wakes once Heros_Progression reaches 12500. The loop stops at the first row still above
		// the threshold, so a later row with a lower threshold waits for it.
		for(;GameController.Heros_Progression>=GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].startingPercentage*1000.0f;++GameController.CurrentProgressionStaticDynamic)
		{		
			// The condition above has already read row TotalStaticDynamic, which exists because
			// WarmUpStaticAndDynamicLevel excluded the last row from the count.
			if(GameController.CurrentProgressionStaticDynamic==GameController.TotalStaticDynamic)
				break;
			// Rows with a nonzero spawnGround are passed over here and the cursor still moves
			// beyond them. They are only looked up by WakeUpGroundLevel.
			if(GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].spawnGround==0)
			{
				// Rows that got no prefab in WarmUpStaticAndDynamicLevel have -1 here.
				if(GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic]<0)
					continue; //not instantiated
				TheObject=GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[GameController.CurrentProgressionStaticDynamic]];
				switch (GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId)
				{						
				case 0:
				case 3:
					{
						StaticOBJOnlyScript StaticScript=TheObject.GetComponent<StaticOBJOnlyScript>();
						TheObject.SetActiveRecursively(true);
						// Each script receives its row index and the shared debris generator for
						// its itemId, which is -1 for item types that never created one.
						StaticScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						break;
					}
				case 4:
					{
						BigTourelleScript StaticScript=TheObject.GetComponent<BigTourelleScript>();
						TheObject.SetActiveRecursively(true);
						StaticScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						break;
					}
				case 5:
				case 6:
					{
						GeyserScript StaticScript=TheObject.GetComponent<GeyserScript>();
						TheObject.SetActiveRecursively(true);
						StaticScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						break;
					}
					
				case 14:
					{
						CaveLightScript StaticScript=TheObject.GetComponent<CaveLightScript>();
						TheObject.SetActiveRecursively(true);
						StaticScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						break;
					}

				case 7:
					{
						LaserLauncherScript StaticScript=TheObject.GetComponent<LaserLauncherScript>();
						TheObject.SetActiveRecursively(true);
						StaticScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						break;
					}
					
					
				case 1:
				case 2:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
					{
						RockScript StaticScript=TheObject.GetComponent<RockScript>();
						TheObject.SetActiveRecursively(true);
						StaticScript.Init(GameController.CurrentProgressionStaticDynamic,GameController.DebrisGeneratorIndex[GameController.CurrentStaticAndDynamic[GameController.CurrentProgressionStaticDynamic].itemId]);
						break;
					}
				}
			}
		}
	}

	public static void WakeUpGroundLevel(int ground)
	{
		GameObject TheObject;
		
		for(int i=0;i<GameController.TotalStaticDynamic;i++)
		{
			
			if(GameController.CurrentStaticAndDynamic[i].spawnGround==ground)
			{
				TheObject=GameController.DynamicObject[GameController.StaticAndDynamicReferenceIndex[i]];
				
				switch (GameController.CurrentStaticAndDynamic[i].itemId)	
				{
				case 2:
					break;
				}
			}
		}
	}
	
	public static void init()
    {
		RenderSettings.ambientLight=new Color(0.32f,0.19f,0.19f,1.0f);
		// This value is Heros_TimeLeft for this level.
		GameController.Heros_TimeLeft=1500000;
		// The 16384-byte buffer is filled by the native call for level 4 and then handed to
		// LevelPathManager.
		byte[] buff = new byte[16384];
		NativeCalls.InitHeroEnergyFcn(4,ref buff);
		
		GameController.pathManager=new LevelPathManager(buff,1.0f);
		
		GameController.TheTerrain = GameObject.Instantiate(GameController.GCO.Level4GeometryPrefab,Vector3.zero,Quaternion.identity) as GameObject;
		GameController.TheTerrainScript=GameController.TheTerrain.GetComponent("TerrainScript") as TerrainScript;

		GameController.InsertGroundGate();
		GameController.TheTerrainScript.SetDetailScale(24.0f,false);
		
		GameController.InsertDynamic(GameController.GCO.Level4TunnelDoorPrefab,Vector3.zero,Quaternion.identity,true);
		
		
		GameController.SkySphere=GameObject.Instantiate(GameController.GCO.SkySphereLevel4Prefab,new Vector3(0.0f,0.0f,0.0f),Quaternion.Euler(0.0f,80.0f,0.0f)) as GameObject;
		GameController.SkySphereUV=GameController.SkySphere.renderer.material.GetTextureOffset("_BlendTex");
		
		GameController.SkySphereUV.x=0.55f;
		GameController.SkyColor=GameController.SkyColorDest=new Color(0.0f,0.66f,0.885f,1.0f);
		
		// The table must be assigned before WarmUpStaticAndDynamicLevel, which sizes its index
		// arrays from it.
		GameController.CurrentStaticAndDynamic=level4StaticAndDynamicObjectInfo.taggedObjectInfo;
		WarmUpStaticAndDynamicLevel();
		// i takes the values 5, 25, 45, 65 and 85, so five stargates are inserted at 0.05 through
		// 0.85.
		for(float i=5.0f;i<90.0f;i+=20.0f)
			GameController.InsertStargate(i/100.0f);
		
		SpriteRenderer.RenderingParameters[] renderingP= new SpriteRenderer.RenderingParameters[1];	
		renderingP[0].blending = SpriteRenderer.Blending.Alpha;
		renderingP[0].renderQueue = 2002;
		renderingP[0].autoResetList=false;
		GameController.SpritePlanet=GameController.TheCamera.AddComponent<SpriteRenderer>();
		GameController.SpritePlanet.Initialize( SpriteRenderer.CameraType.CameraType3DCameraSpace, 4, renderingP, 2);
		GameController.SpritePlanet.AddInfo(planets0SpriteInfo.spriteInfo, new Texture2D[] { GameController.GCO.planetlevel0 } ); 
		GameController.SpritePlanet.SetRenderingParametersIndex( 0 );
		
		// Places four planet sprites around the camera. The first sits at 30 degrees, and each
		// following one is 40 to 80 degrees further round.
		float angle=30.0f;
		Quaternion Rot;
		Vector3 Pos;
		int l;
		for(l=0;l<4;++l)
		{
			Rot=Quaternion.AngleAxis(angle,Vector3.up);
			Pos=Rot*Vector3.forward;
			Pos.y=Random.value*0.2f;	//up to 20% up
			Pos.y+=0.05f;	//shift north
			// Before normalizing, the height is 0.05 to 0.25 against a unit horizontal direction,
			// so after normalizing it tilts the planet slightly upward.
			Pos.Normalize();
			
			float Coef=Random.value;
			// Random.value in [0,1] becomes [0.5,1], then times 15000 gives a distance of 7500 to
			// 15000.
			Coef=0.5f+Coef*0.5f;		//cameraSpaceSize=[7500,15000]
			Coef*=15000.0f;
			Pos*=Coef;
			angle+=(20.0f+20.0f*Random.value)*2.0f;
			
			// The sprite index 1+(l%3) cycles 1, 2, 3, 1 over the four planets.
			GameController.SpritePlanet.Insert3DSpriteCameraSpace(Pos,new Vector3(8.0f,8.0f,1.0f),new Color(0.5f,1.0f,1.0f,0.5f),1+(l%3));
		}
		
		int enemyIterator=0;
		
		// Each call returns the next free iterator value, so the calls must be chained in this
		// order to keep the pools from overlapping.
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,0,8,true);
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,1,8,true);
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,2,8,true);
		
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,6,4,false);
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,18,4,false);
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,8,4,false);
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,19,4,false);
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,10,4,false);
		enemyIterator=GameController.Add_EnemyPool(enemyIterator,20,1,false);
		

		//INSTANTIATE AND DEACTIVATE the free use dynamic object...
		GameController.IndexMine=GameController.NbDynamicObject;
		// Sixteen mines are reserved starting at IndexMine, in consecutive DynamicObject slots.
		// Users find a mine by offsetting from that index.
		for(int i=0;i<16;i++)
		{
			GameController.DynamicObject[GameController.NbDynamicObject]=GameObject.Instantiate(GameController.GCO.MinePrefab,Vector3.zero,Quaternion.identity) as GameObject;
			
			// Only the first mine creates the debris generator, and MineDebris is shared by all
			// sixteen.
			if(i==0)
				GameController.MineDebris=GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.NbDynamicObject].transform,3);				
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		}
		
		// The lava balls are kept under the IndexAsteroid and AsteroidDebris fields. They take the
		// 16 slots right after the mines.
		GameController.IndexAsteroid=GameController.NbDynamicObject;
		for(int i=0;i<16;i++)
		{
			GameController.DynamicObject[GameController.NbDynamicObject]=GameObject.Instantiate(GameController.GCO.LavaBallPrefab,Vector3.zero,Quaternion.identity) as GameObject;
			
			if(i==0)
				GameController.AsteroidDebris=GameController.TheDMG.GenerateDebris(GameController.DynamicObject[GameController.NbDynamicObject].transform,3);
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		}
		
		// Eight boss missiles follow the lava balls. Unlike mines and lava balls, they get no
		// debris generator here.
		GameController.IndexBoss1Missile=GameController.NbDynamicObject;
		for(int i=0;i<8;i++)
		{
			GameController.DynamicObject[GameController.NbDynamicObject]=GameObject.Instantiate(GameController.GCO.Boss1MissilePrefab,Vector3.zero,Quaternion.identity) as GameObject;			
			GameController.DynamicObject[GameController.NbDynamicObject++].SetActiveRecursively(false);
		}

		GameController.MainLight.light.color=new Color(0.627451f,0.3372549f,0.27058825f,1.0f);
		GameController.MainLight.transform.rotation=Quaternion.Euler(0.0f,100.0f,0.0f);
		GameController.MainLightIntensity=GameController.MainLightIntensityTarget=1.0f;
		
		GameController.CendreSystem=GameObject.Instantiate(GameController.GCO.CendrePrefab,Vector3.zero,Quaternion.identity) as GameObject;	
		GameController.CendreSystem.renderer.sharedMaterial.color=new Color(1.0f,1.0f,1.0f,1.0f);
		
		// The fog parameters are registered, but fog stays switched off for this level through
		// EnableFog.
		GameController.RegisterFOG(0,999,0,30000,0,30000, 16,16,64);
		GameController.EnableFog=false;
			
	}
}
