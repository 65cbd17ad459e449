/*
 * Builds and resets the state of the game controller for a level, and hands out pooled game
 * objects during play. Init_Level clears the render settings and the dynamic-object counter, runs
 * Init_level_Common, hands off to the level script picked by J_Level, then creates the hero and
 * runs all pending debris generation. Init_level_Common fills the shared DynamicObject array with
 * back-to-back blocks of inactive prefab copies and records where each block starts. FromDynamic
 * and the GetXFromPool wrappers return an inactive object from one of those blocks, and the enemy
 * pool works the same way over PoolEnemy and PoolEnemyType. RegisterFOG and the ground-zone
 * setters fill per-progression tables that are reset here.
 */
using UnityEngine;

public partial class GameController : MonoBehaviour
{
	/*****************************************************************************/

	private void Init_level_Common()
	{
		// Resets all per-level flags and counters and builds the object pools; it appends to
		// DynamicObject from the current NbDynamicObject, so the caller must zero that counter
		// first, as Init_Level does.
		ThunderFlag = false;
		ThunderDelay = 5f;
		
		CurrentLevelTintExploded = new Color (0.7f, 0.7f, 0.7f, 1f);
		
		// A new generator is made on every level init, so debris ids held from an earlier level
		// are dropped with it.
		TheDMG = new DebrisMeshGenerator(500, 64);	// jusqua 500 DEBRIS, 64 points
		
		TheGroundGateScript = null;
		
		// EnemyTypeDebris is indexed by enemy type; -1 means no debris has been generated for that
		// type yet, which Add_EnemyPool checks before generating.
		for(int i=0;i<64;i++)
			EnemyTypeDebris[i] = -1;
			
		ModeClignoteLight = false;
		StatusClignoteLight = false;
		CompteurClignote = 0;
		
		VentFlag = false;
		VentUV = Vector2.zero;
		VentSpeed = 0f;
		VentSpeedDest = 0f;
		VentDelay = 3.0f;
		VentChannel = -1;
		
		WarningMissile = 0;
        CptGO = 2f;
        GoSoundFlag = false;

		PresentationSpriteText = -1;
		BossSpr = -1;
		BossEnergieDisplay = 0f;
		BossEnergieDisplayImpact = 0;
		DisplayCheckpointCpt= 0f;
		
		#region Sprites + Text
		// effect pour le spaceship
		SpriteRenderer.RenderingParameters[] paramtable = new SpriteRenderer.RenderingParameters[4];
		
		// Four sprite layers: alpha at queue 2003 and additive at 2004 draw before subtractive at
		// 2100 and additive at 2101, since a lower render queue draws first.
		paramtable[0].blending = SpriteRenderer.Blending.Alpha;
		paramtable[0].renderQueue = 2003;
		paramtable[0].autoResetList = true;

		paramtable[1].blending = SpriteRenderer.Blending.Additive;
		paramtable[1].renderQueue = 2101;
		paramtable[1].autoResetList = true;
		
		paramtable[2].blending = SpriteRenderer.Blending.Subtractive;
		paramtable[2].renderQueue = 2100;
		paramtable[2].autoResetList = true;
		
		paramtable[3].blending = SpriteRenderer.Blending.Additive;
		paramtable[3].renderQueue = 2004;
		paramtable[3].autoResetList = true;
				
		// A fresh SpriteRenderer component is added to the camera on each call, with the four
		// layers above passed to Initialize.
		SpriteEffect = TheCamera.AddComponent<SpriteRenderer>();
		SpriteEffect.Initialize(SpriteRenderer.CameraType.CameraType3DUniverseSpace, 256, paramtable, 2);	
		SpriteEffect.AddInfo(effectsSpriteInfo.spriteInfo, new Texture2D[] {effectstex0});
		#endregion
		
		AddOverlay2();

		// Each block records its start in an Index field, then instantiates its copies inactive at
		// consecutive slots. Starting from 0 the layout is missiles 0-15, enemy missiles 16-31,
		// green bullets 32-63, red bullets 64-95 and gold bonuses 96-159, and so on. The counts
		// here must match the counts the GetXFromPool wrappers pass to FromDynamic, or a lookup
		// would run into the next block.
		IndexMissile = NbDynamicObject;
		for(int i=0;i<16;i++)
		  {	
		   	DynamicObject[NbDynamicObject] = (GameObject)Instantiate(MissilePrefab, Vector3.zero,Quaternion.identity);
		   	DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		  }
		
		IndexMissileEnnemy = NbDynamicObject;
		for(int i=0;i<16;i++)
	  	 {	 	
		  	DynamicObject[NbDynamicObject] = (GameObject)Instantiate(MissileEnemyPrefab, Vector3.zero,Quaternion.identity);
		   	DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		 }
		
		IndexGreenBullet = NbDynamicObject;
		for(int i=0;i<32;i++)
	  	 {	
		   	DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BulletWeapon0Prefab, Vector3.zero,Quaternion.identity);
		  	DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		 }

		IndexRedBullet = NbDynamicObject;
		for(int i=0;i<32;i++)
	  	 {	
		   	DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BulletRedPrefab, Vector3.zero,Quaternion.identity);
		  	DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		 }	        
		 
		IndexBonusGOLD = NbDynamicObject;
		for(int i=0;i<64;i++)
		{	
		    DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BonusGoldPrefab, Vector3.zero,Quaternion.identity);
		    DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}

		IndexBonusLIFE = NbDynamicObject;
		for(int i=0;i<64;i++)
		{	        
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BonusLifePrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
   		}
       
		IndexBonusLOCK = NbDynamicObject;
		for(int i=0;i<64;i++)
		{	      
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BonusLockPrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}

		IndexBonusSHIELD = NbDynamicObject;
		for(int i=0;i<64;i++)
		{	       
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BonusShieldPrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
   		
		IndexBonusPOWER = NbDynamicObject;
		for(int i=0;i<64;i++)
		{	      	        
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BonusPowerPrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}

		// Plasma gun and its bonus have a single slot each.
		IndexPlasmaGun = NbDynamicObject;		 
		DynamicObject[NbDynamicObject] = (GameObject)Instantiate(PlasmaGunPrefab, Vector3.zero,Quaternion.identity);
		DynamicObject[NbDynamicObject++].SetActiveRecursively(false);

		IndexBonusPlasmaGun = NbDynamicObject;		 
		DynamicObject[NbDynamicObject] = (GameObject)Instantiate(BonusPlasmaGunPrefab, Vector3.zero,Quaternion.identity);
		DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		
		
		// Virtual collision objects live in their own 64-entry array, not in DynamicObject, and
		// are handed out round-robin by GetVirtualCollisionFromPool.
		for(int i=0;i<64;i++)
		{		        
   			PoolVirtualCollision[i] = (GameObject)Instantiate(VirtualCollisionPrefab, Vector3.zero,Quaternion.identity);
   			PoolVirtualCollision[i].SetActiveRecursively(false);
		}
		
		IndexShieldEnemy = NbDynamicObject;
		for(int i=0;i<16;i++)
		{	      
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(ShieldEnemyPrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}

		IndexShieldEnemyGround = NbDynamicObject;
		for(int i=0;i<16;i++)
		{	      
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(ShieldEnemyGroundPrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
		
		IndexLight = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	        
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(DynLightPrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
        		
		IndexExplo1 = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	       
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(Explosion1Prefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
        
		IndexExplo2 = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	       
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(Explosion2Prefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
        
		IndexExplo3 = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	       
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(Explosion3Prefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
		
		IndexExplo4 = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	       
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(Explosion2BigPrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
		
		IndexExplo5 = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	       
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(Explosion4Prefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
		
		/*****************************/
 		IndexHeatWave = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	       
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(HeatWavePrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
		
		/*****************************/
   		IndexStargate = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(StargatePrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}        
   		
		/*****************************/
   		IndexRayStrike = NbDynamicObject;
		for(int i=0;i<8;i++)
		{	
   			DynamicObject[NbDynamicObject] = (GameObject)Instantiate(RayStrikePrefab, Vector3.zero,Quaternion.identity);
   			DynamicObject[NbDynamicObject++].SetActiveRecursively(false);
		}
		
		// Lock state starts empty for the new level.
		MissileLockSystem = new LockSystem();
		MissileLockSystem.ClearAllLock();
		
		for(int i=0;i<32;i++)
			List_Enemy_ID[i] = 0;
			
		// All 64 enemy pool slots are marked free (type -1, no object) so Add_EnemyPool and
		// GetEnemyFromPool start from a clean table.
		for(int i=0;i<64;i++)
		{
			PoolEnemyType[i] = -1;
			PoolEnemy[i] = null;
		}	

		Global_Nb_Enemy = 0;
		Global_Nb_Enenmy_Ground = 0;
		Maximum_Nb_Enemy = 0;
		Maximum_Nb_Enemy_Ground = 0;
		Enemy_Extern_Only = 0;
		
		EnemyCounted = 0;
		EnemyCountedGround = 0;

		KillBonus = false;
		
		Heros_Arrow = -1;
		Heros_Time_Is_On = false;
		Heros_Draw_Overlay = false;
		Heros_Draw_Cinema = false;
		Heros_Draw_Weapon = false;
		Heros_Draw_Boss = false;
		Heros_Mode_ShootThemUp = false;
		
		Heros_Progression = 0;
		Heros_PowerUp = 0;
		// The displayed score starts at the current score rather than at zero.
		Heros_Score_Display = Heros_Score;
		
		/******************************/
		GameScript.ResetIndex();		

		Hit_Flag = 0;
		Commentaire_Flag = 0;
		Commentaire_Cpt = 0;
		
		Hit_Bonus_Cpt = 0;
		Hit_Bonus_Cycle = 0;
		
		PowerUp_Delay = 0;
		
		WantExit = false;
		/******************************/
		
		TheTerrainScript = null;
		TheTerrain = null;
		
		SnowSystem = null;
		CendreSystem = null;
		
		SnowAjout = 0;
		SnowIntensity = 0;
		
		CendreAjout = 0;
		CendreIntensity = 0;

		// Only control types 0, 1 and 2 reach ChangeController; any other value leaves the
		// controller as it was.
		switch(DataOption.ControlType)
		{
			case 0 : TheJoyScript.ChangeController(0);		break;
			case 1 : TheJoyScript.ChangeController(1);		break;
			case 2 : TheJoyScript.ChangeController(2);		break;
		}		
		
		CurrentStaticAndDynamic = null;
		CurrentSpawnPoint = null;
		StaticAndDynamicReferenceIndex = null;
		
		CurrentProgressionStaticDynamic = 0;
		TotalStaticDynamic = 0;
		
		GroundZoneStart = -1;
		GroundZoneCheckPoint = -1;
		GroundZoneEnd = -1;
		
		GroundNumero = -1;
		
		MustBeOnGround = false;
		
		AttackGroundInProgress = 0f;
		
		EnableFog = false;
		ProgressionFogIndex = -1;
		
		// -1 marks a progression step with no fog entry; RegisterFOG later fills these gaps
		// forward when a range ending at 999 is registered.
		for(int i=0;i<1000;i++)
		{
			ProgressionFogColor[i] = -1;
			ProgressionFogNearFar[i] = -1;
		}

		// Restarts the round-robin cursor of the virtual collision pool at slot 0.
		IndexVirtualCollision = 0;
		  
		Heros_stat_nmi_total = 0;				
		Heros_stat_nmi_destroyed = 0;
				
		Heros_stat_bonus_total=0;
		Heros_stat_bonus_collected=0;
				
		Heros_stat_shoot_total=0;
		Heros_stat_shoot_hit=0;
		Heros_stat_shoot_in_progress = 0;
				
		Heros_stat_dodge_total=0;
		Heros_stat_dodge_ok=0;
		Heros_stat_dodge_bullet_in_progress = 0;
		Heros_stat_dodge_last_direction = 0;
		
		SlowMotion = false;
		HalfSlowMotion = false;
		
		LiveRankingPos = 100;
	}
	/*****************************************************************************/
	public static void Delete_AllEnemyPoolBut(short type)
	{ 
		// Destroys every pooled enemy whose type differs from type and which is inactive; active
		// enemies and enemies of the kept type stay in the pool.
		GBCScript.DisplayMemory("all but A");

		for(int i=0;i<64;i++)
		{
			if((PoolEnemy[i] != null)&&(PoolEnemyType[i] != type)&&(!PoolEnemy[i].active))
			{		
				DestroyImmediate(PoolEnemy[i]);
				PoolEnemy[i] = null;

				// The type is read before the slot is reset to -1 below, so the debris of that
				// enemy type can still be released and its entry set back to -1.
				if(EnemyTypeDebris[PoolEnemyType[i]] >= 0)
				{
					TheDMG.DoneWithDebris( EnemyTypeDebris[PoolEnemyType[i]] );
					EnemyTypeDebris[PoolEnemyType[i]] = -1;
				}
				
				PoolEnemyType[i] = -1;
			}
		}
		
		// Runs a collection after the deletions and logs memory before and after, labelled A and
		// B.
		GBCScript.GBC();
		GBCScript.DisplayMemory("all but B");
	}
	
	public static int Add_EnemyPool(int index, short type, int nb, bool withdebris)
	{
		// Fills nb consecutive slots starting at index with new inactive enemies of one type. For
		// example, index 10 and nb 3 fill slots 10, 11 and 12 and return 13, so calls can be
		// chained to lay out several types back to back. nb of zero or less adds nothing and
		// returns index unchanged.
		while(nb-- > 0)
		{
			PoolEnemyType[index] = type;

	    	// Types 0 to 27 map to prefabs; types 12, 17, 20, 26 and 27 are loaded by name through
	    	// Resources.Load rather than taken from a GCO field.
	    	switch(type)
	    	{
	    		case 0	: PoolEnemy[index] = (GameObject)Instantiate(GCO.SharkPrefab, Vector3.zero,Quaternion.identity);		break;
	    		case 1	: PoolEnemy[index] = (GameObject)Instantiate(GCO.MantaPrefab, Vector3.zero,Quaternion.identity);		break;	    						
	    		case 2	: PoolEnemy[index] = (GameObject)Instantiate(GCO.CrabPrefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 3	: PoolEnemy[index] = (GameObject)Instantiate(GCO.SfShip1Prefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 4	: PoolEnemy[index] = (GameObject)Instantiate(GCO.SfShip2Prefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 5	: PoolEnemy[index] = (GameObject)Instantiate(GCO.SfShip3Prefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 6	: PoolEnemy[index] = (GameObject)Instantiate(GCO.RaptorPrefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 7	: PoolEnemy[index] = (GameObject)Instantiate(GCO.TrooperPrefab, Vector3.zero,Quaternion.identity);	    			break;	    					
	    		case 8	: PoolEnemy[index] = (GameObject)Instantiate(GCO.CrawlerPrefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 9	: PoolEnemy[index] = (GameObject)Instantiate(GCO.MechaPrefab, Vector3.zero,Quaternion.identity);	    		break;	    					
	    		case 10	: PoolEnemy[index] = (GameObject)Instantiate(GCO.Raptor2Prefab, Vector3.zero,Quaternion.identity);	    		break;	    					
	    		case 11	: PoolEnemy[index] = (GameObject)Instantiate(GCO.Trooper2Prefab, Vector3.zero,Quaternion.identity);	    		break;
	    		case 12	: PoolEnemy[index] = (GameObject)Instantiate(Resources.Load("Boss02Prefab"), Vector3.zero,Quaternion.identity);	    		break;
	    		case 13 : PoolEnemy[index] = (GameObject)Instantiate(GCO.EnemyBallPrefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 14 : PoolEnemy[index] = (GameObject)Instantiate(GCO.HelicoPrefab, Vector3.zero,Quaternion.identity);			break;	    					
	    		case 15 : PoolEnemy[index] = (GameObject)Instantiate(GCO.DogPrefab, Vector3.zero,Quaternion.identity);				break;	    					
	    		case 16 : PoolEnemy[index] = (GameObject)Instantiate(GCO.Mecha2Prefab, Vector3.zero,Quaternion.identity);			break;	    					
	    		case 17 : PoolEnemy[index] = (GameObject)Instantiate(Resources.Load("Boss01Prefab"), Vector3.zero,Quaternion.identity);			break;
	    		case 18 : PoolEnemy[index] = (GameObject)Instantiate(GCO.LavaTrollPrefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 19 : PoolEnemy[index] = (GameObject)Instantiate(GCO.GargoylePrefab, Vector3.zero,Quaternion.identity);		break;	    					
	    		case 20 : PoolEnemy[index] = (GameObject)Instantiate(Resources.Load("DragonPrefab"), Vector3.zero,Quaternion.identity);			break;
	    		case 21 : PoolEnemy[index] = (GameObject)Instantiate(GCO.L3Ship1Prefab, Vector3.zero,Quaternion.identity);			break;
	    		case 22 : PoolEnemy[index] = (GameObject)Instantiate(GCO.L3BomberPrefab, Vector3.zero,Quaternion.identity);			break;
	    		case 23 : PoolEnemy[index] = (GameObject)Instantiate(GCO.L3MechaPrefab, Vector3.zero,Quaternion.identity);			break;
	    		case 24 : PoolEnemy[index] = (GameObject)Instantiate(GCO.L3WormPrefab, Vector3.zero,Quaternion.identity);			break;
	    		case 25 : PoolEnemy[index] = (GameObject)Instantiate(GCO.L3Worm2Prefab, Vector3.zero,Quaternion.identity);			break;
	    		case 26 : PoolEnemy[index] = (GameObject)Instantiate(Resources.Load("Boss3Prefab"), Vector3.zero,Quaternion.identity);			break;
	    		case 27 : PoolEnemy[index] = (GameObject)Instantiate(Resources.Load("KnightPrefab"), Vector3.zero,Quaternion.identity);			break;
	    	}
	    	
	    	// Debris is generated once per enemy type, from the first instance added with
	    	// withdebris set, and shared by all later instances of that type.
	    	if(EnemyTypeDebris[type] < 0)
	    	{
	    		if(withdebris)
					EnemyTypeDebris[type] = TheDMG.GenerateDebris(PoolEnemy[index].transform, 3, null);		// 3 parties par ships
	    	}

	    	// Instances are stored inactive so GetEnemyFromPool sees them as free.
	    	PoolEnemy[index].SetActiveRecursively(false);
	    	index++;
		}

		// The next unused slot after the ones just filled.
		return index;
	}
	/*****************************************************************************/
	public static void SetGroundZone(int start, int end, int checkpoint, int numero)
	{
		// Enters a ground zone: sets the bounds and checkpoint, raises MustBeOnGround, and wakes
		// the ground section numero in the script of the current level. J_Level values other than
		// 10, 20, 30, 40 and 50 wake nothing.
		MustBeOnGround = true;
		
	    GroundZoneStart = start;
	    GroundZoneEnd = end;
	    GroundZoneCheckPoint = checkpoint;
	    
	    GroundNumero = numero;
	    
  		if(J_Level == 10)	level1script.WakeUpGroundLevel(numero);
  		if(J_Level == 20)	level2script.WakeUpGroundLevel(numero);
  		if(J_Level == 30)	level3script.WakeUpGroundLevel(numero);
  		if(J_Level == 40)	level4script.WakeUpGroundLevel(numero);
  		if(J_Level == 50)	level5script.WakeUpGroundLevel(numero);
  	}
	
	public static void UpdateGroundZone(int start, int end, int checkpoint)
	{
	    // Moves the zone bounds and checkpoint only; unlike SetGroundZone it neither sets
	    // MustBeOnGround nor wakes any level script.
	    GroundZoneStart = start;
	    GroundZoneEnd = end;
	    GroundZoneCheckPoint = checkpoint;
	}
	/*****************************************************************************/
	public static void RegisterFOG(int start, int end, int nearSTART,int farSTART,int nearEND, int farEND, int r, int g, int b)
	{
		// start and end are inclusive progression steps, so start 0 and end 9 give nb 10.
		int nb = 1 + (end - start);
		
		int rangenear = (nearEND - nearSTART);
		int rangefar = (farEND - farSTART);
		
		for(int i=0;i<nb;i++)
		{
			// Color is packed as 0xRRGGBB; r, g and b are expected in 0-255, since larger values
			// would spill into the next channel.
			ProgressionFogColor[start+i] = (r<<16)+(g<<8)+b;
			
			// Near and far are interpolated linearly, then divided by 500 and packed as near in
			// the high byte and far in the low byte. For example, nearSTART 1000, nearEND 6000, nb
			// 10 and i 5 give 1000 + 5000*5/10 = 3500, then 3500/500 = 7. Because i stops at nb-1,
			// the last step reaches 5500 (11), not nearEND.
			int near = nearSTART+((rangenear * i) / nb);
			int far = farSTART+((rangefar * i) / nb);
			near /= 500;
			far /= 500;
			ProgressionFogNearFar[start+i] = (near << 8) + far;
		}
		
		// Registering a range that ends at 999 closes the table; only then are the gaps filled.
		if(end == 999)
		{
			int non = 0;
			int col = 0;
			
			// Each step still at -1 takes the last registered value before it; steps before the
			// first registration get 0.
			for(int i=0;i<1000;i++)
			{
				if(ProgressionFogColor[i] < 0)	ProgressionFogColor[i] = col;
				else							col = ProgressionFogColor[i];
				
				if(ProgressionFogNearFar[i] < 0)ProgressionFogNearFar[i] = non;	
				else							non = ProgressionFogNearFar[i];
			}
		}
	}
	/*****************************************************************************/
	private void Init_Level()
	{
    	// Ambient, fog color and fog flag go back to their saved values before the level script
    	// sets its own.
    	RenderSettings.ambientLight = OriginalAmbient;
    	RenderSettings.fogColor = OriginalFog;
    	RenderSettings.fog = false;

  		// Pools restart at slot 0, so each Index field set by Init_level_Common points at the same
  		// place on every level load.
  		NbDynamicObject = 0;
  		
  		Init_level_Common();
  		
		// J_Level below 10 goes to level0script with the level number; 10, 20, 30, 40 and 50 each
		// have their own script whose init takes no argument.
		if(J_Level < 10)	level0script.init(J_Level);
  		if(J_Level == 10)	level1script.init();
  		if(J_Level == 20)	level2script.init();
  		if(J_Level == 30)	level3script.init();
  		if(J_Level == 40)	level4script.init();
  		if(J_Level == 50)	level5script.init();

		TheHeros = null;
		TheHeroScript = null;
		
		// The hero prefab is chosen by Heros_Skin_Defense, from 0 to 3, and placed at the origin.
		switch(Heros_Skin_Defense)
		{
			case 0 : TheHeros = (GameObject)Instantiate(Robot0Prefab, new Vector3(0f, 0f, 0f),Quaternion.identity);	break;
			case 1 : TheHeros = (GameObject)Instantiate(Robot1Prefab, new Vector3(0f, 0f, 0f),Quaternion.identity);	break;
			case 2 : TheHeros = (GameObject)Instantiate(Robot2Prefab, new Vector3(0f, 0f, 0f),Quaternion.identity);	break;
			case 3 : TheHeros = (GameObject)Instantiate(Robot3Prefab, new Vector3(0f, 0f, 0f),Quaternion.identity);	break;
		}

		TheHeroScript = TheHeros.GetComponent("HeroScript") as HeroScript;
		if(TheHeroScript)
		{
			TheHeroScript.local_init_debut_level(J_Level);
		}
		
		// position du skydome
		if(SkySphere != null)
		{
			// The sky sphere starts centered on the hero; a continued game then moves it to the
			// position saved in DataOption.
			SkySphere.transform.position = TheHeros.transform.position;
			if(GameIsAContinueGame)		SkySphere.transform.position = DataOption.AutoSavePosSky;
		}
			
		// on force la generation des debris                                                                  GROSSE TEMPS DE CHARGEMENT
		if(TheDMG != null)
		while(TheDMG.DoGeneration() != false) ;

		// On s'assure que la camera est bien la camera dans l'espace
		TheCamera.camera.clearFlags = CameraClearFlags.Depth;
      	
  		// The fade starts at full opacity with a negative speed.
  		ColorFade.a = 1;
		SpeedFade = -0.8f;

		// Set last, once every step above has finished.
		InitPhaseGameDone = true;
	}
	/*****************************************************************************/
	// non profond
	public static GameObject FromDynamic(int start,int nb)
	{
		// Scans the block [start, start+nb) and returns the first inactive object, or null if all
		// are active. It does not activate what it returns, so two calls before the caller
		// activates the object return the same one.
		while(nb > 0)
    	{
    		if(!DynamicObject[start].active)
    		{
				return DynamicObject[start];
    		}
    		start ++;
    		nb --;
    	}
    	return null;
  	}
    /*****************************************************************************/
  	/*****************************************************************************/
  	public static GameObject GetVirtualCollisionFromPool()
  	{
    	// Checks at most all 64 slots, starting at the cursor. On a hit the cursor moves one slot
    	// past the returned object, and masking with 0x3F wraps 63 back to 0. For example, cursor
    	// 63 with slot 63 free returns slot 63 and leaves the cursor at 0.
    	for(int i=0;i<0x40;i++)
    	  {
     	   if(!PoolVirtualCollision[IndexVirtualCollision].active)
     	    {
     	     int out_index=IndexVirtualCollision;
	         IndexVirtualCollision++;
	         IndexVirtualCollision &= 0x3F;
	         return PoolVirtualCollision[out_index];
     	    }
     	   IndexVirtualCollision++;
	       IndexVirtualCollision &= 0x3F;
          }
    	return null;
  	}
  	/// <summary>
  	/// Each wrapper passes the start index and the block size used when the pool was built.
  	/// </summary>
  	public static GameObject GetMissileFromPool()	{ return FromDynamic(IndexMissile,16); }
  	public static GameObject GetLightFromPool()		{ return FromDynamic(IndexLight,8); }
  	
  	/*****************************************************************************/  	
  	public static GameObject GetMissileEnemyFromPool()	{ return FromDynamic(IndexMissileEnnemy,16); }
  	public static GameObject GetMissileBoss1FromPool()	{ return FromDynamic(IndexBoss1Missile,4); }
  	public static GameObject GetFatMamaFromPool()		{ return FromDynamic(IndexFatMama,4); }
  	
  	public static GameObject GetGreenBulletFromPool()	{ return FromDynamic(IndexGreenBullet,32); }
  	public static GameObject GetRedBulletFromPool()		{ return FromDynamic(IndexRedBullet,32); }
  	public static GameObject GetAsteroidFromPool()		{ return FromDynamic(IndexAsteroid,32); }
  	public static GameObject GetLavaBallFromPool()		{ return FromDynamic(IndexAsteroid,16); }
  	
  	/*****************************************************************************/
  	public static GameObject GetBonusGOLDFromPool()		{ return FromDynamic(IndexBonusGOLD,64); }
  	public static GameObject GetBonusLIFEFromPool()		{ return FromDynamic(IndexBonusLIFE,64); }  	
	public static GameObject GetBonusLOCKFromPool()		{ return FromDynamic(IndexBonusLOCK,64); }	
  	public static GameObject GetBonusPOWERFromPool()	{ return FromDynamic(IndexBonusPOWER,64); }	
  	public static GameObject GetBonusSHIELDFromPool()	{ return FromDynamic(IndexBonusSHIELD,64); }
	
  	/*****************************************************************************/
  	public static GameObject GetShieldEnemy()       	{ return FromDynamic(IndexShieldEnemy,16); }
  	public static GameObject GetShieldEnemyGround()    	{ return FromDynamic(IndexShieldEnemyGround,16); }
  	
    /*****************************************************************************/
  	public static GameObject GetEnemyFromPool(short type)
  	{
    	// Linear scan over all 64 enemy slots for an inactive instance of the requested type;
    	// returns null when every instance of that type is active.
    	for(int i=0;i<0x40;i++)
    	  {
     	   if((PoolEnemyType[i]==type)&&(!PoolEnemy[i].active))
        	return PoolEnemy[i];
          }

    	return null;
  	}
  	/*****************************************************************************/
  	public static void InsertSnowBall()
  	{
  		// When all four snowballs are in use nothing is inserted; otherwise the script is
  		// initialized before the object is activated.
  		GameObject snowball = (GameObject)FromDynamic(IndexSnowBall,4);
  		if(snowball != null)	
  		{
  			SnowBallScript SBS;
			SBS = snowball.GetComponent("SnowBallScript") as SnowBallScript;
			SBS.Init();

  			snowball.SetActiveRecursively(true);
  		}  		
  	}
  	/*****************************************************************************/
  	public static void InsertMine(int progression, float active)
  	{
  		// Takes a free mine from its 16-slot block, initializes it with its progression step, the
  		// shared mine debris and the active value, and only then activates it; nothing happens
  		// when all mines are in use.
  		GameObject mine = (GameObject)FromDynamic(IndexMine,16);
  		if(mine != null)	
  		{
  			MineScript MS;
			MS = mine.GetComponent("MineScript") as MineScript;
			MS.Init(progression, MineDebris, active);

  			mine.SetActiveRecursively(true);
  		}
  	}
  	/*****************************************************************************/
}
