/*
 * Scripts every level as a step machine. A caller invokes one Level method repeatedly, and its
 * switch on the shared index runs consecutive steps until one of them returns while waiting on
 * Heros_Progression, a hero state, a camera move or an enemy count. Steps fill two spawn bags
 * through resetbag, addbag and addbagground. The CreateEnemy and CreateEnemyGround calls at the
 * top of each Level method cycle through those bags, pulling enemies from GameController's pool
 * within per-wave caps and budgets. AutoSave copies the step index, bags and scene state into
 * GameController.DataOption at checkpoints, and AutoReload copies them back once when a continued
 * game reaches step 1. All this state is static and shared by every Level method.
 */
using UnityEngine;

public static class GameScript
{
	/// <summary>
	/// Enemy type IDs, numbered 0 to 27 without gaps. They key GameController.GetEnemyFromPool,
	/// fill the spawn bags and choose the boss script in CreateBoss. CreateEnemy also uses the sky
	/// ID as an index into GameController.EnemyTypeDebris.
	/// </summary>
	public const short ID_shark = 0;
	public const short ID_manta = 1;
	public const short ID_crab=2;
	public const short ID_sfship1=3;
	public const short ID_sfship2=4;
	public const short ID_sfship3=5;
	public const short ID_raptor=6;
	public const short ID_trooper=7;
	public const short ID_crawler=8;
	public const short ID_mecha=9;
	public const short ID_raptor2=10;
	public const short ID_trooper2=11;
	public const short ID_boss2=12;
	public const short ID_enemyball=13;
	public const short ID_helico=14;
	public const short ID_dog=15;
	public const short ID_mecha2=16;
	public const short ID_boss1=17;
	public const short ID_lavatroll=18;
	public const short ID_gargoyle=19;
	public const short ID_boss4=20;
	public const short ID_l3ship1=21;
	public const short ID_l3bomber=22;
	public const short ID_l3mecha=23;
	public const short ID_l3worm=24;
	public const short ID_l3worm2=25;
	public const short ID_boss3=26;
	public const short ID_boss5=27;
	
	
	/// <summary>
	/// Current step of the running Level method's switch. Each step that finishes increments it,
	/// and past the last case the default branch just returns. AutoSave stores it and AutoReload
	/// restores it, so a continued game resumes at the saved step instead of replaying the level
	/// from the start.
	/// </summary>
	public static int index = 0;
	
	/// <summary>
	/// Sky spawn bag: entry i of table_enemy is spawned with flight pattern table_pattern[i]. Only
	/// the first bagNB entries are live. Both arrays hold 32 slots, so more than 32 addbag calls
	/// between two resetbag calls would run past the end.
	/// </summary>
	public static short[] table_enemy = new short[32];
	public static int[] table_pattern = new int[32];
	
	/// <summary>
	/// Ground spawn bag, filled by addbagground and read by CreateEnemyGround. Only the first
	/// bagNBGround entries are used, and ground entries carry no pattern.
	/// </summary>
	public static short[] table_enemy_ground = new short[32];
	
	/// <summary>
	/// Read cursor and live length of the sky bag. CreateEnemy keeps indexBag in 0..bagNB-1 by
	/// wrapping with a modulo, so the bag is replayed in order for as long as spawning is allowed.
	/// </summary>
	public static int indexBag = 0;
	public static int bagNB = 0;
	
	/// <summary>
	/// Same cursor and length pair for the ground bag, advanced by CreateEnemyGround.
	/// </summary>
	public static int indexBagGround = 0;
	public static int bagNBGround = 0;
	
	/// <summary>
	/// Remaining spawn budgets. groundMAXtoCome drops by one per ground spawn attempt and
	/// skyMAXtoCome by one per successful sky spawn, and spawning of that kind stops at zero. Steps
	/// set the ground budget to 300 for open-ended spawning during vehicle rides. resetbag gives
	/// the sky budget 5000, and Level3 lowers it to 3 for a counted wave.
	/// </summary>
	public static int groundMAXtoCome = 0;
	public static int skyMAXtoCome = 0;
	
	/// <summary>
	/// Countdown between ground spawns. CreateEnemyGround lowers it by
	/// GameController.DeltaTimeFloat on each call, clamps it at 0 and sets it to 1.0 after each
	/// real spawn.
	/// </summary>
	public static float groundDelayCreation = 0.0f;

	/// <summary>
	/// Number of upcoming Level calls to skip entirely; the Level method decrements it and returns
	/// before spawning or running any step. Landing steps set it and then break, so the next step
	/// still runs in that same call and sets up its wave. The delay therefore only holds back the
	/// first spawns of that wave.
	/// </summary>
	public static int DelayFrame = 0;
	
	/// <summary>
	/// Restores a checkpoint written by AutoSave, but only when the game was started as a continue;
	/// otherwise it returns false and changes nothing. The fields read here mirror those AutoSave
	/// writes, so a value added to one must be added to the other. The Level methods call it from
	/// step 1 and return on true, so the restored index is acted on from the next call.
	/// </summary>
	static bool AutoReload()
	{
		if (!GameController.GameIsAContinueGame)
		{
			return false;
		}
		
		// Hero statistics come back first, so the counters keep accumulating from the checkpoint.
		GameController.Heros_stat_nmi_total = GameController.DataOption.Heros_stat_nmi_total;
		GameController.Heros_stat_nmi_destroyed = GameController.DataOption.Heros_stat_nmi_destroyed;
		GameController.Heros_stat_bonus_total = GameController.DataOption.Heros_stat_bonus_total;
		GameController.Heros_stat_bonus_collected = GameController.DataOption.Heros_stat_bonus_collected;
		GameController.Heros_stat_shoot_total = GameController.DataOption.Heros_stat_shoot_total;
		GameController.Heros_stat_shoot_hit = GameController.DataOption.Heros_stat_shoot_hit;
		GameController.Heros_stat_dodge_total = GameController.DataOption.Heros_stat_dodge_total;
		GameController.Heros_stat_dodge_ok = GameController.DataOption.Heros_stat_dodge_ok;
				
		// The saved step index; the switch resumes there on the next call instead of continuing
		// with step 1.
		index = GameController.DataOption.AutoSaveIndex;
		
		GameController.AttackGround = GameController.DataOption.AutoSaveAttackGround;
		GameController.AttackFly =  GameController.DataOption.AutoSaveAttackFly;
		GameController.AttackLaserFly = GameController.DataOption.AutoSaveAttackLaserFly;
		
		GameController.MainLightIntensityTarget = GameController.DataOption.AutoSaveMainLightIntensityTarget;
		GameController.MainLightColorTarget = GameController.DataOption.AutoSaveMainLightColorTarget;
		GameController.MainLightRotationTarget = GameController.DataOption.AutoSaveMainLightRotationTarget;
		
		// Step 1 writes 275 just before calling this method, so the saved speed wins over that
		// default.
		GameController.TheHeroScript.CurrentMaxSpeedZ = GameController.DataOption.AutoSaveTheHeroScriptCurrentMaxSpeedZ;
		// Spawn caps and the ground budget come back, so an interrupted wave continues under the
		// same limits.
		GameController.Maximum_Nb_Enemy_Ground = GameController.DataOption.AutoSaveMaximum_Nb_Enemy_Ground;
		GameController.Maximum_Nb_Enemy = GameController.DataOption.AutoSaveMaximum_Nb_Enemy;
		
		groundMAXtoCome = GameController.DataOption.AutoSavegroundMAXtoCome;
		
		GameController.SnowAjout = GameController.DataOption.AutoSaveSnowAjout;
		
		GameController.VentFlag = GameController.DataOption.AutoSaveVentFlag;
		GameController.ThunderFlag = GameController.DataOption.AutoSaveThunderFlag;
		
		// Ambient light lives on Unity's RenderSettings, and Level4 rewrites it between phases, so
		// it is part of the checkpoint as well.
		RenderSettings.ambientLight = GameController.DataOption.AutoSaveambientLight;
		
		// All 32 slots of each bag are copied, not just the live ones. Together with the cursors
		// below, this lets CreateEnemy and CreateEnemyGround continue from the exact bag position
		// that was saved.
		for (int i=0;i<32;i=i+1)
		{
			table_enemy[i] = GameController.DataOption.AutoSave_table_enemy[i];
			table_pattern[i] = GameController.DataOption.AutoSave_table_pattern[i];
			table_enemy_ground[i] = GameController.DataOption.AutoSave_table_enemy_ground[i];
		}
		
		indexBag = GameController.DataOption.AutoSaveindexBag;
		bagNB = GameController.DataOption.AutoSavebagNB;
		indexBagGround = GameController.DataOption.AutoSaveindexBagGround;
		bagNBGround = GameController.DataOption.AutoSavebagNBGround;
		skyMAXtoCome = GameController.DataOption.AutoSaveSkyMaxToCome;
		
		GameController.Heros_TimeLeft = GameController.DataOption.AutoSaveHerosTimeLeft;
		
		// Cleared so the restore happens once per continued game; any later call returns false.
		GameController.GameIsAContinueGame = false;
		
		return true;
	}
	
	/// <summary>
	/// Writes a checkpoint into GameController.DataOption and forces a save. ind is the step index
	/// to resume at and progression is the threshold that step waited for; together with the level
	/// number they identify the checkpoint.
	/// </summary>
	static void AutoSave(int ind , int progression)
	{
		// Skips the write when this exact checkpoint is already stored. Several steps call
		// AutoSave before a SetCameraGameWatcher check that may return false and retry over many
		// calls, and this check keeps those retries from saving again. A restored game also
		// re-runs the saved step: Level1 step 2 calls AutoSave(2,123) again after AutoReload,
		// finds the same pair and level, and does nothing.
		if (GameController.DataOption.AutoSaveIndex == ind && GameController.DataOption.AutoSaveProgression == progression && GameController.DataOption.J_Level == GameController.J_Level) 
		{
			return ;
		}
		
		GameController.DataOption.AutoSaveIndex = ind;
		GameController.DataOption.AutoSaveProgression = progression;
		
		GameController.DataOption.Heros_stat_nmi_total = GameController.Heros_stat_nmi_total;
		GameController.DataOption.Heros_stat_nmi_destroyed = GameController.Heros_stat_nmi_destroyed;
		GameController.DataOption.Heros_stat_bonus_total = GameController.Heros_stat_bonus_total;
		GameController.DataOption.Heros_stat_bonus_collected = GameController.Heros_stat_bonus_collected;
		GameController.DataOption.Heros_stat_shoot_total = GameController.Heros_stat_shoot_total;
		GameController.DataOption.Heros_stat_shoot_hit = GameController.Heros_stat_shoot_hit;
		GameController.DataOption.Heros_stat_dodge_total = GameController.Heros_stat_dodge_total;
		GameController.DataOption.Heros_stat_dodge_ok = GameController.Heros_stat_dodge_ok;
		
		GameController.DataOption.AutoSavePosSky = GameController.SkySphere.transform.position;
		
		// Attack delays, light targets, speed, spawn caps, weather flags, ambient light and time
		// left follow. These are the values AutoReload copies back.
		GameController.DataOption.AutoSaveAttackGround = GameController.AttackGround;
		GameController.DataOption.AutoSaveAttackFly = GameController.AttackFly;
		GameController.DataOption.AutoSaveAttackLaserFly = GameController.AttackLaserFly;
		
		GameController.DataOption.AutoSaveMainLightIntensityTarget =GameController.MainLightIntensityTarget;
		GameController.DataOption.AutoSaveMainLightColorTarget=GameController.MainLightColorTarget;
		GameController.DataOption.AutoSaveMainLightRotationTarget=GameController.MainLightRotationTarget;
		
		GameController.DataOption.AutoSaveTheHeroScriptCurrentMaxSpeedZ=GameController.TheHeroScript.CurrentMaxSpeedZ;
		GameController.DataOption.AutoSaveMaximum_Nb_Enemy_Ground=GameController.Maximum_Nb_Enemy_Ground;
		GameController.DataOption.AutoSaveMaximum_Nb_Enemy = GameController.Maximum_Nb_Enemy;
		
		GameController.DataOption.AutoSavegroundMAXtoCome = groundMAXtoCome;
		
		GameController.DataOption.AutoSaveSnowAjout = GameController.SnowAjout;
		
		GameController.DataOption.AutoSaveVentFlag = GameController.VentFlag;
	    GameController.DataOption.AutoSaveThunderFlag = GameController.ThunderFlag;
		
		GameController.DataOption.AutoSaveambientLight = RenderSettings.ambientLight;
		GameController.DataOption.AutoSaveHerosTimeLeft = GameController.Heros_TimeLeft;
		
		// Whole bags plus cursors and budgets are stored, so a reload resumes mid-rotation rather
		// than at the start of a bag.
		for (int i=0;i<32;i=i+1)
		{
			GameController.DataOption.AutoSave_table_enemy[i] = table_enemy[i];
			GameController.DataOption.AutoSave_table_pattern[i] = table_pattern[i];
			GameController.DataOption.AutoSave_table_enemy_ground[i] = table_enemy_ground[i];
		}
		
		GameController.DataOption.AutoSaveindexBag = indexBag;
		GameController.DataOption.AutoSavebagNB = bagNB;
		GameController.DataOption.AutoSaveindexBagGround = indexBagGround;
		GameController.DataOption.AutoSavebagNBGround = bagNBGround;
		GameController.DataOption.AutoSaveSkyMaxToCome = skyMAXtoCome;
		
		GameController.GameToSave(true);//sauvegarde par force
	}	
	
	
	/// <summary>
	/// Turns a base attack delay into the value for the current difficulty. It subtracts one tenth
	/// per DifficultyLevel unit, except at level 3, where the base is ignored and 0.2 is returned.
	/// With a base of 2.0, level 0 gives 2.0, level 1 gives 1.9, level 2 gives 1.8 and level 3
	/// gives 0.2.
	/// </summary>
	static float CoefDif(float delay)
	{
		float dif = GameController.DataOption.DifficultyLevel;
		if (GameController.DataOption.DifficultyLevel == 3)
		{
			delay = 0.2f;
		}
		else
		{
			delay = delay - dif * 0.1f;
		}
		return delay;
	}
	
	/// <summary>
	/// Zeroes the step index, both bag cursors and lengths, the ground budget and DelayFrame, so a
	/// Level method starts at step 0 with both spawners idle because their bag lengths are zero.
	/// Unlike resetbag, it leaves skyMAXtoCome, the enemy counters and the array contents
	/// untouched.
	/// </summary>
	public static void ResetIndex()
	{
		index = 0;
		indexBag = 0;
		bagNB = 0;
		indexBagGround = 0;
		bagNBGround = 0;
		groundMAXtoCome = 0 ; 
		DelayFrame = 0;
	}
	
	
	/// <summary>
	/// Empties both bags, zeroes the enemy counters and the ground budget, and gives the sky budget
	/// 5000. Every wave change calls it first. As a result, a step that sets up a ground wave also
	/// empties the sky bag and stops sky spawns. Any ground wave must also set groundMAXtoCome
	/// after this call, or no ground enemy will come.
	/// </summary>
	static void resetbag()
	{
		bagNB = 0;
		indexBag = 0;
		indexBagGround = 0;
		bagNBGround = 0;
		// EnemyCounted restarts here, so steps that wait on EnemyCounted < 6 or < 10 measure from
		// the last resetbag.
		GameController.EnemyCounted = 0;
		GameController.EnemyCountedGround  = 0 ; 
		groundMAXtoCome = 0 ; 
		skyMAXtoCome = 5000;
	}
	
	/// <summary>
	/// Appends one sky entry at position bagNB; the order of calls is the order of spawns.
	/// </summary>
	static void addbag(short enemy , int pattern)
	{
		table_enemy[bagNB] = enemy;
		table_pattern[bagNB]  = pattern;
		bagNB++;
	}
	
	/// <summary>
	/// Appends one ground type at position bagNBGround; like addbag, it has no bounds check against
	/// the 32 slots.
	/// </summary>
	static void addbagground(short enemy)
	{
		table_enemy_ground[bagNBGround] = enemy;
		bagNBGround++;
	}
	
	
	/// <summary>
	/// True when the hero script is in state s. Steps use it to wait for flight, landing, vehicle
	/// rides and the end of the boss introduction.
	/// </summary>
	static bool heros_state_equal(HeroScript.StateRobot s)
	{
		if (GameController.TheHeroScript.Etat == s)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Progress gate in tens: true once Heros_Progression reaches n*10, so wait_percent(35) needs
	/// 350 and wait_percent(100) needs 1000. Only the Level0 scripts use it.
	/// </summary>
	static bool wait_percent(int n)
	{
		if (GameController.Heros_Progression >= n*10)
		{
		   return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same gate without scaling: wait_percent1000(123) needs a Heros_Progression of at least 123.
	/// Level1 to Level5 use these raw values, which also appear as the progression argument of
	/// AutoSave.
	/// </summary>
	static bool wait_percent1000(int n)
	{
		if (GameController.Heros_Progression >= n)
		{
		   return true;
		}
		return false;
	}
	

	/// <summary>
	/// Spawns at most one sky enemy per call from the sky bag, and does nothing with an empty bag.
	/// While Enemy_Extern_Only is nonzero, each call only counts it down. When it is zero, a spawn
	/// needs room under Maximum_Nb_Enemy, a hero with energy left and sky budget remaining.
	/// </summary>
	static void CreateEnemy()
	{
		if (bagNB == 0)
		{
			return ;
		}
		
		// Enemy_Extern_Only is consumed one unit per call, and only while a bag exists, because
		// the empty-bag return comes first.
		if (GameController.Enemy_Extern_Only == 0 )
		{
			// Steps pause sky spawning by setting Maximum_Nb_Enemy to 0, which fails this test
			// while keeping the bag and its cursor intact.
			if (GameController.Global_Nb_Enemy < GameController.Maximum_Nb_Enemy  && GameController.Heros_Energy > 0 && skyMAXtoCome > 0)
			{
	    			short stype = table_enemy[indexBag];
					GameObject go = GameController.GetEnemyFromPool(stype);
					if (go != null)
					{
						EnemyScript myenemyscript =  go.GetComponent<EnemyScript>();
						// The pooled object is activated before Init receives its type, the
						// pattern from the parallel table and the debris entry for that type.
						go.SetActiveRecursively(true);
						myenemyscript.Init(Vector3.zero, Quaternion.identity, stype , table_pattern[indexBag] , Vector3.zero , GameController.EnemyTypeDebris[stype]);
						// The budget is spent only when the pool returned an object, so a failed
						// fetch costs nothing here.
						skyMAXtoCome--;
					}					
	    			// The cursor moves on even when the pool had nothing, so that entry is skipped
	    			// this turn. Wrap example: with bagNB 3 and indexBag 2, indexBag becomes 3 % 3
	    			// = 0, which is the first entry again.
	    			indexBag++;
	    			indexBag%=bagNB;
			}
		}
		else
		{
			GameController.Enemy_Extern_Only--;
		}
	}
	
	/// <summary>
	/// Takes the boss object for ID from the pool, initialises its matching script at pos, then
	/// activates it. Each Level method from 1 to 5 calls it once, right after
	/// Delete_AllEnemyPoolBut for the same ID.
	/// </summary>
	static void CreateBoss(short ID , Vector3 pos)
	{
		GameObject go =  GameController.GetEnemyFromPool( ID);
		// Only the five boss IDs have a case; for any other ID the pooled object is fetched but
		// neither initialised nor activated.
		switch (ID)
		{
			case ID_boss1:
			{
				Boss1Script myenemyscript =  go.GetComponent<Boss1Script>();
				myenemyscript.Init(pos);
				go.SetActiveRecursively(true);
			}
				break;
			case ID_boss2:
			 {
				 Boss2Script myenemyscript =  go.GetComponent<Boss2Script>();
				 myenemyscript.Init(pos);
				 go.SetActiveRecursively(true);
			 }
				break;
			case ID_boss3:
			{
				Boss3Script myenemyscript =  go.GetComponent<Boss3Script>();
				myenemyscript.Init(pos);
				go.SetActiveRecursively(true);
			}
				break;
			case ID_boss4:
			{
				Boss4Script myenemyscript =  go.GetComponent<Boss4Script>();
				myenemyscript.Init(pos);
				go.SetActiveRecursively(true);
			}
				break;
			case ID_boss5:
			{
				Boss5Script myenemyscript =  go.GetComponent<Boss5Script>();
				myenemyscript.Init(pos);
				go.SetActiveRecursively(true);
			}
				break;
		}
	}
	
	
	
	/// <summary>
	/// Spawns at most one ground enemy per call from the ground bag. The spacing countdown runs
	/// first on every call. A spawn then needs a non-empty bag, GameController.MustBeOnGround set,
	/// the countdown at zero, room under Maximum_Nb_Enemy_Ground, a hero with energy left and
	/// ground budget remaining.
	/// </summary>
	static void CreateEnemyGround()
	{
		// The countdown is lowered and clamped before the early returns, so calls made away from
		// the ground still wear it down.
		groundDelayCreation-=GameController.DeltaTimeFloat;
		if (groundDelayCreation < 0.0f)
		{
			groundDelayCreation = 0.0f;
		}
		
		if (bagNBGround == 0)
		{
			return ;
		}
		
		if (GameController.MustBeOnGround == false)
		{
			return;
		}
		
		if (groundDelayCreation > 0.0f)
		{
			return ;
		}
		// Worked trace: the bag {mecha2, dog, dog, dog, dog} with groundMAXtoCome 7 yields mecha2,
		// dog, dog, dog, dog, mecha2, dog, then stops. Steps then wait for the budget and
		// Global_Nb_Enenmy_Ground both to reach zero.
		if (GameController.Global_Nb_Enenmy_Ground < GameController.Maximum_Nb_Enemy_Ground  && GameController.Heros_Energy > 0 && groundMAXtoCome > 0)
		{
			short stype = table_enemy_ground[indexBagGround];
			GameObject go = GameController.GetEnemyFromPool(stype);
			if (go != null)
			{
				// ID_enemyball uses its own script type; every other ground ID is driven by
				// EnemyGroundScript.
				if (stype ==  ID_enemyball)
				{
					L5EnemyballScript myenemyscript =  go.GetComponent<L5EnemyballScript>();
					myenemyscript.Init();
					go.SetActiveRecursively(true);
				}
				else
				{
					EnemyGroundScript myenemyscript =  go.GetComponent<EnemyGroundScript>();
					myenemyscript.Init();
					go.SetActiveRecursively(true);
				}
				// The 1.0 spacing is imposed only after a real spawn, so a failed pool fetch lets
				// the next entry try on the following call.
				groundDelayCreation = 1.0f;
			}
	    	// Cursor and budget advance even when the pool returned null, so a failed fetch still
	    	// uses one unit of groundMAXtoCome, and the wave ends after the set number of
	    	// attempts.
	    	indexBagGround++;
	    	indexBagGround%=bagNBGround;
		  	groundMAXtoCome--;
		}
	}
	
	
	/// <summary>
	/// First of four Level0 variants: a flying-only script that spawns only sky enemies, gated on
	/// wait_percent steps from 2 to 100, with no checkpoints. It ends by putting the hero into the
	/// win introduction state. Each call runs CreateEnemy with the bag left by the previous call,
	/// then advances through as many steps as are ready.
	/// </summary>
	public static void Level0A()
	{
		// While a delay is pending, the whole call is skipped, spawning included.
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		CreateEnemy();
		
		// A break only leaves the switch, so the loop re-enters it with the new index and several
		// ready steps run in one call. Only a return ends the call, either from a step that is
		// still waiting or from the default case once every step is done.
		while(true)
		{
		    switch (index)
		    {
				case 0:
				    // Written on every call until the hero flies. Through CoefDif, the bases 2.0
				    // and 3.0 become 1.9 and 2.9 at difficulty 1.
				    GameController.AttackGround = CoefDif(2.0f); 
				    GameController.AttackFly = CoefDif(2.0f); 
				    GameController.AttackLaserFly =  CoefDif(3.0f); 
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
				// Step 0 is not passed until the hero is flying. Once it is, index moves first, so
				// the rest of the step runs exactly once.
				if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
				// A ControlType below 2 selects controller mode 1; any other value selects mode 2.
				if (GameController.DataOption.ControlType < 2)
				{
					TheJoyScript.ChangeController(1);//analogique
				}
				else
				{
					TheJoyScript.ChangeController(2);//buttons
				}
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					GameController.Heros_CanShoot = true;
					break;
				// Has no gate, so it runs in the same call that finishes step 0, switching on the
				// overlay, the timer and the starfield light target together.
				case 1:
					GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
				    
                     GameController.myStructManager.StarfieldLightToGo = 1.0f; 
		             GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 , 50 , true);
		     
					index++;
			
					break;
				case 2:
					// wait_percent(2) means progression 20. The first bag is a single shark entry
					// with pattern 9, capped at 3 alive.
					if (wait_percent(2) == false)
					{
						return;
					}
	                    resetbag();
 	                    addbag(ID_shark,9);
		                GameController.Maximum_Nb_Enemy = 3;
                        
			             GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 , 50 , true);
			     
						index++;
				
					break;
				case 3:
					if (wait_percent(10) == false)
					{
						return;
					}
     					// Three entries make sharks two thirds of this wave, because CreateEnemy
     					// cycles shark, shark, manta.
     					resetbag();
			 			addbag(ID_shark,9);
			 
			 			addbag(ID_shark,9);
			 			
			 			addbag(ID_manta,9);
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 ,  50 , true);
					GameController.Maximum_Nb_Enemy = 4;
					
					GameController.InsertCruiser();
					
					
					index++;
			
					break;
				case 4:
					if (wait_percent(20) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					// A cap of 0 stops new sky spawns during the asteroid zone. The bag stays as
					// it was until step 5 replaces it.
					GameController.Maximum_Nb_Enemy = 0;
				
		             GameController.myStructManager.insert_asteroidzone(30,20);
				
					index++;
					
					break;
				case 5:
					
					if (wait_percent(30) == false)
					{
						return;
					}
										
					GameController.Maximum_Nb_Enemy = 4;
					resetbag();
					addbag(ID_manta,9);
					
					index++;
			
					break;
				// An empty step that only advances. It runs in the same call as the end of step 5,
				// and the loop then stops at step 7's gate.
				case 6:
				
				
				
				
									
					index++;
				break;
				
				
				case 7:
					
					if (wait_percent(35) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					resetbag();
					addbag(ID_shark,10);
					
					addbag(ID_shark,11);
					
					index++;
			
					break;
				case 8:
					
					// Two gates in one step. From 40, the light targets are rewritten on every
					// call, and only at 50 are the wave set and the light turned back. Until then,
					// the two-shark bag from step 7 keeps spawning.
					if (wait_percent(40) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(0.78431373f,0.9019608f,1.0f,1.0f);
					
					
					if (wait_percent(50) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_shark,9);
					
					addbag(ID_shark,10);
					
					addbag(ID_manta,9);
					
					addbag(ID_manta,10);
					
					// Four entries, two types with two patterns each, and only 3 alive at once.
					GameController.Maximum_Nb_Enemy = 3;
					
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LIFE , 10 , 50 , true);
		     
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					index++;
			
					break;
				case 9:
					
					if (wait_percent(60) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_shark,9);
					
					addbag(ID_manta,9);
					
					addbag(ID_crab,9);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					 GameController.myStructManager.insert_asteroidzone(70,20);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					index++;
			
					break;
					
				case 10:
				
					if (wait_percent(70) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 4;
					GameController.InsertCruiser();
					
					
					
					index++;
				break;	
					
				
				case 11:
					
					if (wait_percent(80) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 ,  50 , true);
					
					resetbag();
					addbag(ID_crab,9);
					index++;
			
					break;
					
				case 12:
				
					if (wait_percent(90) == false)
					{
						return;
					}
					
					// Spawning stops for the last stretch, so three gold circles at different
					// distances are the only content left.
					GameController.Maximum_Nb_Enemy = 0;
					GameController.InsertBonusCircle(500,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1200,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1900,BonusScript.BonusType.GOLD , 10 , 50 , true);
					index++;
					break;
				
				
				case 13:
				
					// Closing step at 100. It switches off the starfield light, spawning, the
					// timer and the overlay, sets KillBonus and puts the hero in the win
					// introduction state. The increment then sends every later call to the default
					// case.
					if (wait_percent(100) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(21.0f,148.0f,2.4f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.myStructManager.StarfieldLightToGo = 0.0f;
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
					break;
				default:
					return;
		    }
		}		
		
	}
	
	/// <summary>
	/// Same step layout and progress gates as Level0A, with sfship and crab enemies and attack
	/// bases one tenth lower before difficulty is applied.
	/// </summary>
	public static void Level0B()
	{
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		CreateEnemy();
		
		while(true)
		{
		    switch (index)
		    {
				case 0:
				    // With a base of 1.9, CoefDif gives 1.9 - 0.2 = 1.7 at difficulty 2, and 0.2
				    // at difficulty 3.
				    GameController.AttackGround = CoefDif(1.9f); 
				    GameController.AttackFly = CoefDif(1.9f); 
				    GameController.AttackLaserFly = CoefDif(2.9f); 
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
				if (GameController.DataOption.ControlType < 2)
				{
					TheJoyScript.ChangeController(1);//analogique
				}
				else
				{
					TheJoyScript.ChangeController(2);//buttons
				}
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					GameController.Heros_CanShoot = true;
					break;
				case 1:
					GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
				    
                     GameController.myStructManager.StarfieldLightToGo = 1.0f; 
		             GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 , 50 ,true);
		     
					index++;
			
					break;
				case 2:
					if (wait_percent(2) == false)
					{
						return;
					}
	                    resetbag();
 	                    // The opening wave is sfship2 alone, where Level0A used sharks.
 	                    addbag(ID_sfship2,9);
		                GameController.Maximum_Nb_Enemy = 3;
                        
			             GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 , 50 , true);
			     
						index++;
				
					break;
				case 3:
					if (wait_percent(10) == false)
					{
						return;
					}
     					resetbag();
			 			addbag(ID_sfship1,9);
			 
			 			addbag(ID_sfship1,9);
			 			
			 			addbag(ID_crab,9);
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 ,  50 , true);
					GameController.Maximum_Nb_Enemy = 4;
					
					GameController.InsertCruiser();
					
					
					index++;
			
					break;
				case 4:
					if (wait_percent(20) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.Maximum_Nb_Enemy = 0;
				
		             GameController.myStructManager.insert_asteroidzone(30,20);
				
					index++;
					
					break;
				case 5:
					
					if (wait_percent(30) == false)
					{
						return;
					}
										
					GameController.Maximum_Nb_Enemy = 4;
					resetbag();
					addbag(ID_sfship2,9);
					
					index++;
			
					break;
				case 6:
				
				
				
				
									
					index++;
				break;
				
				
				case 7:
					
					if (wait_percent(35) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					resetbag();
					// Two different types with patterns 10 and 11 alternate one for one.
					addbag(ID_sfship1,10);
					
					addbag(ID_crab,11);
					
					index++;
			
					break;
				case 8:
					
					if (wait_percent(40) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(0.78431373f,0.9019608f,1.0f,1.0f);
					
					
					if (wait_percent(50) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_sfship1,9);
					
					addbag(ID_sfship1,10);
					
					addbag(ID_sfship2,9);
					
					addbag(ID_sfship2,10);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LIFE , 10 , 50 , true);
		     
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					index++;
			
					break;
				case 9:
					
					if (wait_percent(60) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_crab,9);
					
					addbag(ID_sfship1,9);
					
					addbag(ID_sfship2,9);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					 GameController.myStructManager.insert_asteroidzone(70,20);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					index++;
			
					break;
					
				case 10:
				
					if (wait_percent(70) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 4;
					GameController.InsertCruiser();
					
					
					
					index++;
				break;	
					
				
				case 11:
					
					if (wait_percent(80) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 , 50 , true);
					
					resetbag();
					addbag(ID_sfship2,9);
					index++;
			
					break;
					
				case 12:
				
					if (wait_percent(90) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.InsertBonusCircle(500,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1200,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1900,BonusScript.BonusType.GOLD , 10 , 50 , true);
					index++;
					break;
				
				
				case 13:
				
					if (wait_percent(100) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(21.0f,148.0f,2.4f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.myStructManager.StarfieldLightToGo = 0.0f;
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
					break;
				default:
					return;
		    }
		}		
		
	}
	
	/// <summary>
	/// Level0A's layout again, with sfship2, sfship3 and shark waves and bases of 1.8 and 2.8.
	/// </summary>
	public static void Level0C()
	{
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		CreateEnemy();
		
		while(true)
		{
		    switch (index)
		    {
				case 0:
				    // CoefDif turns 1.8 into 1.7 at difficulty 1.
				    GameController.AttackGround = CoefDif(1.8f); 
				    GameController.AttackFly = CoefDif(1.8f); 
				    GameController.AttackLaserFly = CoefDif(2.8f); 
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
				if (GameController.DataOption.ControlType < 2)
				{
					TheJoyScript.ChangeController(1);//analogique
				}
				else
				{
					TheJoyScript.ChangeController(2);//buttons
				}
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					GameController.Heros_CanShoot = true;
					break;
				case 1:
					GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
				    
                     GameController.myStructManager.StarfieldLightToGo = 1.0f; 
		             GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 , 50,true);
		     
					index++;
			
					break;
				case 2:
					if (wait_percent(2) == false)
					{
						return;
					}
	                  	resetbag();
 	                  	addbag(ID_sfship2,9);
		              	GameController.Maximum_Nb_Enemy = 3;
                        
			            GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 , 50 , true);
			     
						index++;
				
					break;
				case 3:
					if (wait_percent(10) == false)
					{
						return;
					}
     					resetbag();
			 			addbag(ID_sfship2,9);
			 
			 			addbag(ID_sfship2,9);
			 			
			 			addbag(ID_shark,9);
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 ,  50 , true);
					GameController.Maximum_Nb_Enemy = 4;
					
					GameController.InsertCruiser();
					
					
					index++;
			
					break;
				case 4:
					if (wait_percent(20) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.Maximum_Nb_Enemy = 0;
				
		             GameController.myStructManager.insert_asteroidzone(30,20);
				
					index++;
					
					break;
				case 5:
					
					if (wait_percent(30) == false)
					{
						return;
					}
										
					GameController.Maximum_Nb_Enemy = 4;
					resetbag();
					// sfship3 first appears here, as the only entry of this wave.
					addbag(ID_sfship3,9);
					
					index++;
			
					break;
				case 6:
				
				
				
				
									
					index++;
				break;
				
				
				case 7:
					
					if (wait_percent(35) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					resetbag();
					addbag(ID_sfship2,10);
					
					addbag(ID_shark,11);
					
					index++;
			
					break;
				case 8:
					
					if (wait_percent(40) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(0.78431373f,0.9019608f,1.0f,1.0f);
					
					
					if (wait_percent(50) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_sfship2,9);
					
					addbag(ID_sfship2,10);
					
					addbag(ID_sfship3,9);
					
					addbag(ID_sfship3,10);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LIFE , 10 , 50 , true);
		     
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					index++;
			
					break;
				case 9:
					
					if (wait_percent(60) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_shark,9);
					
					addbag(ID_sfship2,9);
					
					addbag(ID_sfship3,9);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					 GameController.myStructManager.insert_asteroidzone(70,20);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					index++;
			
					break;
					
				case 10:
				
					if (wait_percent(70) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 4;
					GameController.InsertCruiser();
					
					
					
					index++;
				break;	
					
				
				case 11:
					
					if (wait_percent(80) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 , 50 , true);
					
					resetbag();
					addbag(ID_sfship3,9);
					index++;
			
					break;
					
				case 12:
				
					if (wait_percent(90) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.InsertBonusCircle(500,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1200,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1900,BonusScript.BonusType.GOLD , 10 , 50 , true);
					index++;
					break;
				
				
				case 13:
				
					if (wait_percent(100) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(21.0f,148.0f,2.4f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.myStructManager.StarfieldLightToGo = 0.0f;
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
					break;
				default:
					return;
		    }
		}		
		
	}
	
	/// <summary>
	/// Level0A's layout with helico, manta and sfship3 waves and the lowest Level0 bases, 1.7 and
	/// 2.7.
	/// </summary>
	public static void Level0D()
	{
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		CreateEnemy();
		
		while(true)
		{
		    switch (index)
		    {
				case 0:
				    // At difficulty 3, these become 0.2 regardless of the 1.7 base.
				    GameController.AttackGround = CoefDif(1.7f); 
				    GameController.AttackFly = CoefDif(1.7f); 
				    GameController.AttackLaserFly = CoefDif(2.7f); 
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
				if (GameController.DataOption.ControlType < 2)
				{
					TheJoyScript.ChangeController(1);//analogique
				}
				else
				{
					TheJoyScript.ChangeController(2);//buttons
				}
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					GameController.Heros_CanShoot = true;
					break;
				case 1:
					GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
				    
                     GameController.myStructManager.StarfieldLightToGo = 1.0f; 
		             GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 , 50,true);
		     
					index++;
			
					break;
				case 2:
					if (wait_percent(2) == false)
					{
						return;
					}
	                  	resetbag();
 	                  	addbag(ID_manta,9);
		              	GameController.Maximum_Nb_Enemy = 3;
                        
			            GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 , 50 , true);
			     
						index++;
				
					break;
				case 3:
					if (wait_percent(10) == false)
					{
						return;
					}
     					resetbag();
			 			// Two helico entries and one sfship3 give a two-to-one mix in each pass of
			 			// the bag.
			 			addbag(ID_helico,9);
			 
			 			addbag(ID_helico,9);
			 			
			 			addbag(ID_sfship3,9);
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.GOLD , 10 ,  50 , true);
					GameController.Maximum_Nb_Enemy = 4;
					
					GameController.InsertCruiser();
					
					
					index++;
			
					break;
				case 4:
					if (wait_percent(20) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.Maximum_Nb_Enemy = 0;
				
		             GameController.myStructManager.insert_asteroidzone(30,20);
				
					index++;
					
					break;
				case 5:
					
					if (wait_percent(30) == false)
					{
						return;
					}
										
					GameController.Maximum_Nb_Enemy = 4;
					resetbag();
					addbag(ID_sfship3,9);
					
					index++;
			
					break;
				case 6:
				
				
				
				
									
					index++;
				break;
				
				
				case 7:
					
					if (wait_percent(35) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					resetbag();
					addbag(ID_helico,10);
					
					addbag(ID_helico,11);
					
					index++;
			
					break;
				case 8:
					
					if (wait_percent(40) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(0.78431373f,0.9019608f,1.0f,1.0f);
					
					
					if (wait_percent(50) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_sfship3,9);
					
					addbag(ID_sfship3,10);
					
					addbag(ID_manta,9);
					
					addbag(ID_manta,10);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LIFE , 10 , 50 , true);
		     
					GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,-200.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					index++;
			
					break;
				case 9:
					
					if (wait_percent(60) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_helico,9);
					
					addbag(ID_manta,9);
					
					addbag(ID_sfship3,9);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					 GameController.myStructManager.insert_asteroidzone(70,20);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,-100.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					index++;
			
					break;
					
				case 10:
				
					if (wait_percent(70) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 4;
					GameController.InsertCruiser();
					
					
					
					index++;
				break;	
					
				
				case 11:
					
					if (wait_percent(80) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					GameController.InsertBonusCircle(1000,BonusScript.BonusType.LOCK , 10 , 50 , true);
					
					resetbag();
					addbag(ID_manta,9);
					index++;
			
					break;
					
				case 12:
				
					if (wait_percent(90) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.InsertBonusCircle(500,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1200,BonusScript.BonusType.GOLD , 10 , 50 , true);
					GameController.InsertBonusCircle(1900,BonusScript.BonusType.GOLD , 10 , 50 , true);
					index++;
					break;
				
				
				case 13:
				
					if (wait_percent(100) == false)
					{
						return;
					}
					
					GameController.MainLightRotationTarget = Quaternion.Euler(21.0f,148.0f,2.4f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.myStructManager.StarfieldLightToGo = 0.0f;
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
					break;
				default:
					return;
		    }
		}		
		
	}
	
	
	/// <summary>
	/// Full level with air and ground phases. Steps combine progression gates from
	/// wait_percent1000, hero state changes on landing, bike and boss, camera watcher moves, ground
	/// zones and four checkpoints. Both spawners run on every call that is not skipped by
	/// DelayFrame.
	/// </summary>
	public static void Level1()
	{
		// Called before the DelayFrame check, so it runs even on skipped calls.
		level1script.WakeUpStaticLevel();
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		
		CreateEnemy();
		// The ground spawner runs too. With no ground bag, or with MustBeOnGround false, it only
		// lowers its countdown.
		CreateEnemyGround();
		
		while(true)//boucle de specification du niveau 
		{
		    switch (index)
		    {
             	
				case 0:
				    // Same bases as Level0A, 2.0 and 3.0, before difficulty is applied.
				    GameController.AttackGround = CoefDif(2.0f); 
				    GameController.AttackFly = CoefDif(2.0f); 
				    GameController.AttackLaserFly = CoefDif(3.0f); 
					
					
					GameController.MainLightIntensityTarget = 0.7f;
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					
					// The lens flare object and its light are switched off on every call while
					// step 0 waits for flight.
					GameController.LensFlareLight.active = false;
				    GameController.LensFlareLight.light.enabled = false;
				    
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					GameController.Heros_CanShoot = true;
					break;
				
				case 1:
				
				    GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					
					// A continued game is restored here and the call ends. Overlay, timer and
					// speed have already been set, and the restore may overwrite the speed with
					// the saved value. The stargate and first bag are skipped because the restored
					// bag and index replace them.
					if (AutoReload() == true)
					{
						return;
					}
					GameController.InsertStargate(0.05f);
					
					GameController.Maximum_Nb_Enemy_Ground = 3;
					 resetbag();
					
					// Sixteen entries, eight of which are sfship3, whose patterns alternate 5/6
					// and then 3/4.
					addbag(ID_helico,7);
					addbag(ID_sfship2,4);
					addbag(ID_helico,7);
					addbag(ID_helico,7);
					
					addbag(ID_sfship2,3);
					addbag(ID_helico,7);
					addbag(ID_sfship2,3);
					addbag(ID_helico,7);
					
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					
					index++;
				
					break;
				
				
				case 2:
					
					if (wait_percent1000 (123) == false)
					{
						return;
					}
					
					// Checkpoint before the camera move. If SetCameraGameWatcher returns false,
					// the step retries on later calls, and AutoSave's duplicate check keeps those
					// retries from writing again.
					AutoSave(2,123);
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(126,130,new Vector3(-10,-5,0),0)==false)
					{
						return;
					}
					index++;
					// Fake terrain height is switched on for the approach to the ground zone and
					// switched off again in step 7.
					GameController.TheTerrainScript.SetFakeY(true, 1007,7277,811,18854,360);
					break;
					
				case 3:
					
					if (wait_percent1000 (183) == false)
					{
						return;
					}
					
					
		            // Opens the first ground zone and pauses sky spawns; step 4 then waits for the
		            // landing.
		            GameController.SetGroundZone (183,  188 ,  187,1);
					
					GameController.MainLightIntensityTarget = 0.8f;
					GameController.MainLightRotationTarget = Quaternion.Euler(51.0f,130.0f,16.0f);
					GameController.Maximum_Nb_Enemy = 0;
									
					index++;
			
					break;
				
					case 4:
				
						// Waits for the hero to stand. After the increment and the delay, the loop
						// still runs step 5 in this call, so its sky wave is ready and starts once
						// the 60 calls have passed.
						if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
						{
							return;
						}
						
					
						index++;
						
						DelayFrame = 60;
					break;
				case 5:
			
					// Sky enemies attack during the landing zone. No ground bag is set, so
					// CreateEnemyGround returns early.
					resetbag();
					addbag(ID_helico,8);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship1,4);
					GameController.Maximum_Nb_Enemy = 3;
					
					index++;
			
					break;
						
						
				
				case 6:
					
					
					// Ends the zone after six enemies have been counted since the resetbag in step
					// 5 zeroed EnemyCounted.
					if (GameController.EnemyCounted < 6)
					{
						return;
					}
					
					index++;
					
					GameController.UpdateGroundZone (183,  188 , -1);//on supprime toute l'action glroundZone
					
					GameController.Maximum_Nb_Enemy = 0;
				
					
				break;					
				
				case 7:
					
					// Take-off: needs flight and a finished camera move before fake height goes
					// off and the next air wave and stargate are set.
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(194,195,new Vector3(-10,-5,0),0)==false)
					{
						return;
					}
					GameController.TheTerrainScript.SetFakeY(false, -1,0,0,0,0);
					index++;
					GameController.MainLightIntensityTarget = 0.7f;
					resetbag();
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship1,4);
					
					addbag(ID_helico,7);
					addbag(ID_sfship2,4);
					addbag(ID_helico,7);
					addbag(ID_sfship1,3);
					addbag(ID_sfship3,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					
					GameController.InsertStargate(0.22f);
					
		            break;
					
				case 8:
					 
					 // Waits for progression 269 and then for the camera move. The stargate is
					 // inserted only once the watcher call succeeds.
					 if (wait_percent1000 (269) == false)
					{
						return;
					}
				     if (GameController.TheHeroScript.SetCameraGameWatcher(273,277,new Vector3(-25,0,0),0)==false)
				{
					return;
				}
				
					 GameController.InsertStargate(0.3f);
					 
					 index++;
					break;
				case 9:
					 if (wait_percent1000 (280) == false)
					 {
						return;
					 }
					 GameController.InsertBonusCircleCenter(2200,BonusScript.BonusType.LIFE , 10 , 50 , false);
					 index++;
					 break;
				
					
				case 10:
					
						if (wait_percent1000 (332) == false)
					{
						return;
					}
					
				    if (GameController.TheHeroScript.SetCameraGameWatcher(335,338,new Vector3(25,0,0),0)==false)
					{
						return;
					}
					
					index++;
			
					break;
				
					
				case 11:
					
				
					if (wait_percent1000 (339) == false)//demarrage du level design prefabrique
					{
						return;
					}
					
					// Checkpoint at 339 for the prefabricated ground section, with sky spawning
					// paused and zone 2 set.
					AutoSave(11,339);
					
					GameController.Maximum_Nb_Enemy = 0;
					
					GameController.MainLightIntensityTarget = 0.8f;
										
					GameController.SetGroundZone (339,  347 ,  343,2);
					
					index++;
			
					break;
					
				case 12:
					
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)//on atend qu'il pose les pieds
					{
						return;
					}
					
					
						index++;
						
						// After landing, the next 60 calls are skipped and a plasma gun pickup is
						// placed at 340. Step 13 fills the ground bag in this same call.
						DelayFrame = 60;
						
						GameController.InsertBonusPlasmaGun(340,Vector3.zero,100,true);
					
					
			
					break;
				case 13:
						// First ground wave, 3 alive at a time. Its budget of 7 over the five
						// entries gives mecha2, dog, dog, dog, dog, mecha2, dog.
						GameController.Maximum_Nb_Enemy_Ground = 3;
					resetbag();
					addbagground (ID_mecha2);
					addbagground (ID_dog);
					addbagground (ID_dog);
					addbagground (ID_dog);
					addbagground (ID_dog);
					groundMAXtoCome = 7;
					
					index++;
				
					break;
				
				
				
				case 14:
					
					// Waits until the budget is spent and every ground enemy is gone. The zone is
					// then updated on each call until progression 343.
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					
					
					GameController.UpdateGroundZone (339, 347 ,  345);
				
					
					if (wait_percent1000 (343) == false)
					{
						return;
					}
					
					index ++;
					resetbag();
					addbagground (ID_trooper);
					addbagground (ID_trooper2);
					addbagground (ID_dog);
					addbagground (ID_dog);
					addbagground (ID_trooper);
					// Second wave: a budget of 8 over five entries gives trooper, trooper2, dog,
					// dog, trooper, trooper, trooper2, dog, with up to 4 alive.
					groundMAXtoCome = 8;
					GameController.Maximum_Nb_Enemy_Ground = 4;
					
					
					GameController.UpdateGroundZone (339,  347 ,  346);
					break;
				
				case 15:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					// The zone is extended to 602 and a chopper is inserted at 348; step 16 waits
					// for the hero to ride the bike.
					GameController.UpdateGroundZone (339, 602 , 350);
					
					GameController.TheHeroScript.InsertChopper(348);
						
					index++;
					
					break;
					
					
				case 16:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_RIDE_BIKE) == false)
					{
						return;
					}
					
					
					// The bike bag is filled, but resetbag has left groundMAXtoCome at 0, so no
					// ground enemy comes until step 17 raises the budget.
					GameController.UpdateGroundZone (339, 602 , -1);
					
					resetbag();
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_dog);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_dog);
					addbagground (ID_mecha2);
					
					
					GameController.Maximum_Nb_Enemy_Ground = 4;
					
									
					index++;
					
					
					
					
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					 
					break;
					
					
				case 17:
					
					if (wait_percent1000 (370) == false)
					{
						return;
					}
					// From 370, the ground budget is refilled to 300 on every call, which keeps
					// the bike bag spawning without running dry.
					groundMAXtoCome = 300;
					// While the hero is in the bike impact state, the step waits. The slide starts
					// only after that state is left.
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_CHOC_BIKE) == true)
					{
						return;
					}
					
					// The watcher's result is not checked here, unlike in the flying steps, so the
					// slide starts in the same call.
					GameController.TheHeroScript.SetCameraGameWatcher(374,378,new Vector3(10,40,0),1);
					
					GameController.TheHeroScript.choisi_etat_slide_bike(0);
			
					
			
					index++;
			
					break;
					
					
				case 18:
					
					if (wait_percent1000 (432) == false)
					{
						return;
					}
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_CHOC_BIKE) == true)
					{
						return;
					}
					
					GameController.TheHeroScript.SetCameraGameWatcher(436,440,new Vector3(10,40,0),1);
					
					GameController.TheHeroScript.choisi_etat_slide_bike(0);
			
					
			
					index++;
			
					break;
				case 19:
					
					if (wait_percent1000 (540) == false)
					{
						return;
					}
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_CHOC_BIKE) == true)
					{
						return;
					}
					
					// Same pattern as steps 17 and 18, but this slide uses mode 1 instead of 0.
					GameController.TheHeroScript.SetCameraGameWatcher(544,548,new Vector3(0,40,0),1);
					
					GameController.TheHeroScript.choisi_etat_slide_bike(1);
			
					
			
					index++;
			
					break;
				
				
				case 20:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					// Back in the air, the ground budget is zeroed, which ends bike-phase spawns.
					groundMAXtoCome = 0;
					index++;
					GameController.MainLightIntensityTarget = 0.7f;
					resetbag();
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship1,4);
					
					addbag(ID_helico,7);
					addbag(ID_sfship2,4);
					addbag(ID_helico,7);
					addbag(ID_sfship1,3);
					addbag(ID_sfship3,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					
		            break;
				
				case 21:
					
					if (wait_percent1000 (604) == false)
					{
						return;
					}
					
					// Second checkpoint, again placed before a camera move that may retry.
					AutoSave(21,604);
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(608,612,new Vector3(0,-40,0),1)==false)
					{
						return;
					}
					
					index++;
					GameController.TheTerrainScript.SetFakeY(true, 1007,35348,376,27306,809);
					
			
					break;
				
					case 22:
					
					if (wait_percent1000 (612) == false)
					{
						return;
					}
		             // Two life circles at different distances in one step.
		             GameController.InsertBonusCircleCenter(2000,BonusScript.BonusType.LIFE , 10 , 100 , false);
					GameController.InsertBonusCircleCenter(4000,BonusScript.BonusType.LIFE , 10 , 100 , false);
					
			
					index++;
			
					break;
				
				case 23:
					
					if (wait_percent1000 (657) == false)//demarrage du level design prefabrique
					{
						return;
					}
					
					index++;
					
					GameController.SetGroundZone (657,  662 ,  661,3);
					
					GameController.MainLightIntensityTarget = 0.8f;
					GameController.MainLightRotationTarget = Quaternion.Euler(51.0f,130.0f,16.0f);
					GameController.Maximum_Nb_Enemy = 0;
									
					index++;
			
					break;
				
				case 24:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)//on atend qu'il pose les pieds
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
					
					
			
					break;
					
					
				
					
				case 25:
					
					
							
					resetbag();
					addbagground (ID_mecha2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					GameController.Maximum_Nb_Enemy_Ground = 3;
					// Five entries with a budget of 5, so each listed enemy comes once, with at
					// most 3 alive.
					groundMAXtoCome = 5;
					index++;
						
					break;
					
				case 26:
					
				
				
					// Once the ground wave is cleared, a sky wave attacks while the hero is still
					// in the zone.
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					resetbag();
					addbag (ID_sfship2,4);
					addbag (ID_sfship2,3);
					addbag (ID_sfship1,4);
					addbag (ID_helico,8);
					
					addbag (ID_sfship2,4);
					addbag (ID_helico,8);
					addbag (ID_sfship1,3);
					addbag (ID_sfship3,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					index++;
							
					break;
			
					case 27:
						
						
						// Six counted enemies since the resetbag of step 26 end the zone. Both
						// caps then go to zero, so nothing new spawns before take-off.
						if (GameController.EnemyCounted < 6)
						{
							return;
						}
						
						index++;
						
						GameController.UpdateGroundZone (657,  662 , -1);//on supprime toute l'action glroundZone
						
						GameController.Maximum_Nb_Enemy = 0;
						GameController.Maximum_Nb_Enemy_Ground = 0;
					break;					
				
				case 28:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					// Fake height goes off on take-off, matching the SetFakeY(true, ...) of step
					// 21.
					GameController.TheTerrainScript.SetFakeY(false, -1,0,0,0,0);
					index++;
					
					
					GameController.InsertBonusCircleCenter(2200,BonusScript.BonusType.LIFE , 10 , 50 , false);
					
					resetbag();
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship1,4);
					
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship1,3);
					addbag(ID_sfship3,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					GameController.MainLightIntensityTarget = 0.7f;
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					
		            break;
					
				case 29:
					if (wait_percent1000 (700) == false)
					{
						return;
					}
					// Speed is raised to 400 with a gold spiral; step 31 returns it to 275 after
					// its camera move.
					GameController.TheHeroScript.CurrentMaxSpeedZ = 400.0f;
					GameController.InsertBonusSpirale(71.0f,BonusScript.BonusType.GOLD ,10,40,25,false,false,100);
					index++;
					break;
				case 30:
					// A pure progression gate with no action.
					if (wait_percent1000 (740) == false)
                    {
                        return;
                    }
                    index++;
                    break;
				case 31:
					if (wait_percent1000 (750) == false)
					{
						return;
					}
					if (GameController.TheHeroScript.SetCameraGameWatcher(755,760,new Vector3(20,-200,0),1)==false)
					{
						return;
					}
					index++;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					break;
					
					
				case 32:
					
				
					if (wait_percent1000 (779) == false)
					{
						return;
					}
					
					// Checkpoint at 779 for the fourth ground zone.
					AutoSave(32,779);
					
					GameController.Maximum_Nb_Enemy = 0;
					
					GameController.MainLightIntensityTarget = 0.8f;
					
					index++;
					
					GameController.SetGroundZone (779, 784 , 783,4);
			
					break;
				case 33:
						
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
						
					
					
			
					break;
				case 34:
					
						GameController.Maximum_Nb_Enemy_Ground = 4;
					resetbag();
					addbagground (ID_dog);
					// Single-entry bag: a budget of 5 gives five dogs, with up to 4 alive.
					groundMAXtoCome = 5;
					index++;
				
					break;
				
				
				
				case 35:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					
					
					// The zone update is repeated on each call until 783 is reached.
					GameController.UpdateGroundZone (779,  786 , 785);
				
					
					if (wait_percent1000 (783) == false)
					{
						return;
					}
					
					index ++;
					resetbag();
					addbagground (ID_mecha2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper);
					// A bag of three with a budget of 6 plays the sequence twice: mecha2,
					// trooper2, trooper, mecha2, trooper2, trooper.
					groundMAXtoCome = 6;
					GameController.Maximum_Nb_Enemy_Ground = 3;
					
					
					GameController.UpdateGroundZone (782,  787 , 786);
					break;
				
				case 36:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					GameController.UpdateGroundZone (782, 789 , 788);
					
					// A chopper at 787 starts the second bike section.
					GameController.TheHeroScript.InsertChopper(787);
						
					index++;
					
					break;
					
					
				case 37:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_RIDE_BIKE) == false)
					{
						return;
					}
					
					
					GameController.UpdateGroundZone (782, 938 , -1);
					
					resetbag();
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_dog);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_dog);
					addbagground (ID_mecha2);
					
					
					GameController.Maximum_Nb_Enemy_Ground = 4;
					// Budget 0 plus a 120-call delay: the bike bag is ready but idle. The loop
					// still reaches step 38 in this same call.
					groundMAXtoCome = 0;					
					index++;
					
					
					
					
					
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					DelayFrame = 120;
					
					
					 
					break;
				case 38:
					
					// Set before the 850 gate, and first set in the same call as step 37, so
					// bike-phase ground spawning starts as soon as the 120-call delay ends. In
					// step 17, the budget waited for the gate instead.
					groundMAXtoCome = 300;
					if (wait_percent1000 (850) == false)
					{
						return;
					}
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_CHOC_BIKE) == true)
					{
						return;
					}
					
					GameController.TheHeroScript.SetCameraGameWatcher(854,858,new Vector3(10,40,0),1);
					
					GameController.TheHeroScript.choisi_etat_slide_bike(1);
			
					
			
					index++;
			
					break;
					
					
				case 39:
					
					if (wait_percent1000 (895) == false)
					{
						return;
					}
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_CHOC_BIKE) == true)
					{
						return;
					}
					
					GameController.TheHeroScript.SetCameraGameWatcher(899,903,new Vector3(10,40,0),1);
					
					GameController.TheHeroScript.choisi_etat_slide_bike(0);
			
					
			
					index++;
			
					break;
				case 40:
					
					if (wait_percent1000 (920) == false)
					{
						return;
					}
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_CHOC_BIKE) == true)
					{
						return;
					}
					
					GameController.TheHeroScript.SetCameraGameWatcher(923,926,new Vector3(10,40,0),1);
					
					GameController.TheHeroScript.choisi_etat_slide_bike(1);
			
					
			
					index++;
			
					break;
				case 41:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					// Back in the air, the ground budget and both caps go to zero before the bonus
					// run-up to the boss.
					groundMAXtoCome = 0 ;
					GameController.Maximum_Nb_Enemy_Ground = 0;
					GameController.Maximum_Nb_Enemy = 0;
					index++;
		            break;
						
				case 42:
					if (wait_percent1000 (940) == false)
					{
						return;
					}
					// Last checkpoint of the level, followed by a bonus circle every 5 progression
					// points up to 960.
					AutoSave(42,940);
					GameController.MainLightIntensityTarget = 0.7f;
					GameController.MainLightRotationTarget = Quaternion.Euler(58.0f,206.0f,3.0f);
					 GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LIFE , 10 , 70 , false);
			            index++;
					break;
				case 43:
					if (wait_percent1000 (945) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LOCK , 10 , 70 , false);
		             index++;
					break;
				case 44:
					if (wait_percent1000 (950) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LIFE , 10 , 70 , false);
		             index++;
					break;
				case 45:
					if (wait_percent1000 (955) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.SHIELD , 10 , 70 , false);
		             index++;
					break;
				case 46:
					if (wait_percent1000 (960) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LOCK , 10 , 70 , false);
		             index++;
					break;
				
				case 47:
					if (wait_percent1000 (975) == false)
					{
						return;
					}
				
					   // Retries on every call until the hero accepts the boss introduction state.
					   if (GameController.TheHeroScript.choisi_etat_introduction_boss()==false)
					{
						return;
					}
					
					index++;
			
					break;
				case 48:
				
				
					// Waits for the introduction to finish, then clears the pool of everything
					// except boss 1 and creates it at a fixed world position.
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS) == true)
					{
						return;
					}
					
					index++;
					GameController.UpdateAtmosphereSpeed = 0.2f;
					GameController.Delete_AllEnemyPoolBut(ID_boss1);
					CreateBoss (ID_boss1,new Vector3(53968f ,533.62f,57856f));	
					break;
				case 49:
					// Stays on this step until GameController.BossSpr reads -100; only then does
					// the closing sequence run.
					if (GameController.BossSpr != -100)
				{
					return;
				}
				
					    GameController.UpdateAtmosphereSpeed = 0.8f;
				    GameController.MainLightRotationTarget = Quaternion.Euler(21.0f,148.0f,2.4f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
				    break;
				default:
					return;
					
		    }
		}
	}
	
	
	
	/// <summary>
	/// Level 2 follows Level1's pattern, with snow, mines, two hidden-terrain stretches, two ground
	/// zones and boss 2.
	/// </summary>
	public static void Level2()
	{
		// As in Level1, this runs before the DelayFrame check on every call.
		level2script.WakeUpStaticLevel();
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		
		CreateEnemy();
		CreateEnemyGround();
		
		while(true)//boucle de specification du niveau 
		{
		    switch (index)
		    {
             	
				case 0:
				    GameController.AttackGround = CoefDif(1.9f); 
				    GameController.AttackFly = CoefDif(1.9f); 
				    GameController.AttackLaserFly = CoefDif(2.9f); 
					
					GameController.LensFlareLight.active = false;
				    GameController.LensFlareLight.light.enabled = false;
					
					// Snow is turned on from the start. Later steps set it to -1 while the terrain
					// is hidden and to 0.1 when it returns.
					GameController.SnowAjout = 1.0f;
                    
					GameController.MainLightRotationTarget = Quaternion.Euler(50.0f,-30.0f,0.0f);
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
					
					GameController.MainLightColorTarget = new Color(0.8f,1f,1.0f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					GameController.Heros_CanShoot = true;
					break;
				
				case 1:
				
				
					GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					
					
					if (AutoReload() == true)
					{
						return;
					}
					
					 resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					
					
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
					
					// Three mines at progression 120, 130 and 140, each with 1000 as the second
					// argument.
					for(int i=1;i<4;i++)
					{
					    GameController.InsertMine(110+i*10 , 1000);
					}
					
					
				
					break;
				
					
				case 2:
					
					if (wait_percent1000 (160) == false)
					{
						return;
					}
					AutoSave(2,160);
		            GameController.SetGroundZone (160,  183,  170,1);
		            // Besides the zone, a ground generator covers 160 to 180.
		            GameController.myStructManager.insert_generator_ground (160,  180 , 0,5);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(51.0f,130.0f,16.0f);
					GameController.Maximum_Nb_Enemy = 0;
					index++;
			
					break;
				
				case 3:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
					break;
				case 4:
						GameController.Maximum_Nb_Enemy_Ground = 3;
					resetbag();
					
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_crawler);
					addbagground (ID_crawler);
					// A budget of 8 over five entries gives trooper three times, crawler twice,
					// then trooper three more times.
					groundMAXtoCome = 8 ;
					index++;
				
					break;
						
						
				
				case 5:
					
					// After the first wave, the zone is updated on every call until 170.
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					
					
					GameController.UpdateGroundZone (160,  183,  180);
				
					
					if (wait_percent1000 (170) == false)
					{
						return;
					}
					
					index ++;
					resetbag();
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					
					addbagground (ID_crawler);
					addbagground (ID_crawler);
					// Ten entries with a budget of 10, so each raptor, raptor2 and crawler entry
					// comes once.
					groundMAXtoCome = 10 ;
					GameController.Maximum_Nb_Enemy_Ground = 4;
					
					
					GameController.UpdateGroundZone (169,  183,  180);
					break;
					
					case 6:
					// When the second ground wave is done, sky enemies come in while the hero is
					// still down. Step 7 ends the zone after six of them are counted.
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship1,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					index++;
					break;
				
				
				case 7:
					
					if (GameController.EnemyCounted < 6)
					{
						return;
					}
					
					index++;
					
					GameController.UpdateGroundZone (160,  183, -1);//on supprime toute l'action glroundZone
					
					GameController.Maximum_Nb_Enemy = 0;
				
					
				break;					
			
				
				case 8:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					index++;
					
					// A take-off reward and a new air bag, with the light turned back to the
					// level's colours.
					GameController.InsertBonusCircleCenter(1800,BonusScript.BonusType.LIFE , 10 , 50 , false);
					
					resetbag();
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship1,4);
					
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship1,3);
					addbag(ID_sfship3,4);
					GameController.Maximum_Nb_Enemy = 3;
					GameController.MainLightColorTarget = new Color(0.8f,1f,1.0f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
		            break;
					
				case 9:
					 
					 if (wait_percent1000 (330) == false)
					{
						return;
					}
					GameController.Maximum_Nb_Enemy = 0;
					
					index++;
					break;
					
					
				case 10:
					 
					 if (wait_percent1000 (340) == false)
					{
						return;
					}
					
					 if (GameController.TheHeroScript.SetCameraGameWatcher(347,354,new Vector3(20,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
				case 11:
					 if (wait_percent1000 (365) == false)
					{
						return;
					}
					// Hidden-terrain stretch from 365 to 406: no snow, blinking light, speed 400
					// and a gold spiral.
					GameController.TheTerrainScript.Visible = false;
		            GameController.SnowAjout = -1.0f;
                     GameController.MainLightRotationTarget = Quaternion.Euler(80.0f,112.0f,181.0f);
					GameController.MainLightColorTarget = new Color(0.64705884f,0.95686275f,0f,1.0f);
		             GameController.InsertBonusSpirale(37.3f,BonusScript.BonusType.GOLD ,10,40,25,false,false,100);
					GameController.ModeClignoteLight = true;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 400.0f;
					index++;
					break;
				case 12:
					if (wait_percent1000 (406) == false)
                    {
                        return;
                    }
					
					// Terrain, snow, light and speed come back.
					GameController.TheTerrainScript.Visible = true;
					index++;
					GameController.SnowAjout = 0.1f;
					GameController.MainLightColorTarget = new Color(0.8f,1f,1.0f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					GameController.ModeClignoteLight = false;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					break;
				case 13:
					if (wait_percent1000 (413) == false)
					{
						return;
					}
					if (GameController.TheHeroScript.SetCameraGameWatcher(413,430,new Vector3(-5,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
				case 14:
					if (wait_percent1000 (430) == false)
					{
						return;
					}
					// Sixteen entries mixing sfship2 and sfship3, all on patterns 3 and 4.
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					
					
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					
					GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.SHIELD , 10 , 50 , false);
		     
					index++;
					break;
					
				
				case 15:
					if (wait_percent1000 (590) == false)
					{
						return;
					}
					
					// Checkpoint at 590, which opens the second ground zone.
					AutoSave(15,590);
					GameController.Maximum_Nb_Enemy = 0;
					GameController.SetGroundZone (590,  615,  600,2);
					
					GameController.MainLightColorTarget = new Color(0.8f,1f,1.0f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(78.0f,37.0f,241.0f);
					index++;
			
					break;
					
					
				case 16:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
					break;
				case 17:
						GameController.Maximum_Nb_Enemy_Ground = 3;
					resetbag();
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_crawler);
					// A budget of 8 over six entries gives trooper2 three times, trooper twice, a
					// crawler, then trooper2 twice.
					groundMAXtoCome = 8;
					index++;
				
					break;
						
						
				
				case 18:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					
					
					GameController.UpdateGroundZone (590,  615,  613);
				
					
					if (wait_percent1000 (600) == false)
					{
						return;
					}
					// A plasma gun at 607 comes with this wave. A budget of 7 over three entries
					// gives three mechas and four crawlers.
					GameController.InsertBonusPlasmaGun(607,Vector3.zero,100,true);
					index ++;
					resetbag();
					addbagground (ID_mecha);
					addbagground (ID_crawler);
					addbagground (ID_crawler);
					
					groundMAXtoCome = 7;
					GameController.Maximum_Nb_Enemy_Ground = 4;
					
					
					GameController.UpdateGroundZone (599,  615,  613);
				break;
				
				case 19:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					// The zone is removed once the last ground wave is cleared; step 20 then waits
					// for flight.
					GameController.UpdateGroundZone (590,  615 , -1);
					
						
					index++;
					
					break;
					
					
				case 20:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
					resetbag();
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship1,4);
					
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship1,3);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					GameController.Maximum_Nb_Enemy = 3;
					GameController.MainLightColorTarget = new Color(0.8f,1f,1.0f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.GOLD , 10 , 50 , false);
		            break;
					
				case 21:
					
					if (wait_percent1000 (670) == false)
					{
						return;
					}
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(675,677,new Vector3(-20,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
					
				case 22:
					
					if (wait_percent1000 (677) == false)
					{
						return;
					}
					
				
				
					// A gate with no action.
					index++;
			
					break;
				case 23:
					
					if (wait_percent1000 (710) == false)
					{
						return;
					}
					
				    if (GameController.TheHeroScript.SetCameraGameWatcher(727,728,new Vector3(20,-5,0),0)==false)
					{
						return;
					}
					index++;
					// Sky spawns stop before the second hidden stretch.
					GameController.Maximum_Nb_Enemy = 0;
					break;
				case 24: 
				
					if (wait_percent1000 (731) == false)
					{
						return;
					}
					
					index++;
					break;
					
					
				case 25:
					if (wait_percent1000 (733) == false)
					{
						return;
					}
					GameController.TheTerrainScript.Visible = false;
		            GameController.SnowAjout = -1.0f;
                    GameController.MainLightRotationTarget = Quaternion.Euler(62.0f,324.0f,324.0f);
					GameController.MainLightColorTarget = new Color(0.64705884f,0.95686275f,0f,1.0f);
		             
					// Eight mines from 745 to 780, in steps of 5.
					for(int i=1;i<9;i++)
					{
					    GameController.InsertMine(740+i*5 , 1000);
					}
					GameController.ModeClignoteLight = true;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 400.0f;
					index++;
					
					break;
					
				case 26:
					if (wait_percent1000 (781) == false)
					{
						return;
					}
					
					GameController.TheTerrainScript.Visible = true;
					GameController.SnowAjout = 0.1f;
					GameController.MainLightColorTarget = new Color(0.8f,1f,1.0f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(0.0f,100.0f,0.0f);
					GameController.ModeClignoteLight = false;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					index++;
					break;
					
				case 27:
					if (wait_percent1000 (840) == false)
					{
						return;
					}
					// Checkpoint at 840, then bonus circles at 840, 860, 880, 900 and 920 before
					// the boss.
					AutoSave(27,840);
                    GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LIFE , 10 , 100 , false);
					index++;
					break;
					
				case 28:
					if (wait_percent1000 (860) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LOCK , 10 , 100 , false);
		             index++;
					break;
					
				case 29:
					if (wait_percent1000 (880) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LIFE , 10 , 100 , false);
		             index++;
					break;
					
				case 30:
					if (wait_percent1000 (900) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.SHIELD , 10 , 100 , false);
		             index++;
					break;
					
					
					
				case 31:
					if (wait_percent1000 (920) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1300,BonusScript.BonusType.LOCK , 10 , 100 , false);
		             index++;
					break;
				
				case 32:
					if (wait_percent1000 (970) == false)
					{
						return;
					}
								
				   if (GameController.TheHeroScript.choisi_etat_introduction_boss()==false)
					{
						return;
					}
					index++;
			
					break;
				
				
				case 33:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS) == true)
					{
						return;
					}
					index++;
					// Boss 2 replaces everything left in the pool and is placed at its fixed
					// position.
					GameController.Delete_AllEnemyPoolBut(ID_boss2);
					CreateBoss (ID_boss2,new Vector3(34806f ,24f,25621f));	
					break;
				case 34:
					if (GameController.BossSpr != -100)
				{
					return;
				}
				
				
				    GameController.MainLightRotationTarget = Quaternion.Euler(21.0f,148.0f,2.4f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.21960784f,1.0f);
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
				    break;
				default:
					return;
					
		    }
		}
	}
	
	
	
	/// <summary>
	/// Level 3, with wind, a buggy ride, a counted bomber phase and a raylight section before boss
	/// 3.
	/// </summary>
	public static void Level3()
	{
		// Runs on every call, delayed or not, as in the other full levels.
		level3script.WakeUpStaticLevel();
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		
		CreateEnemy();
		CreateEnemyGround();
		
		while(true)//boucle de specification du niveau 
		{
		    switch (index)
		    {
             	
				case 0:
				    GameController.AttackGround = CoefDif(1.8f); 
				    GameController.AttackFly = CoefDif(1.8f); 
				    GameController.AttackLaserFly = CoefDif(2.8f); 
					
					GameController.LensFlareLight.active = false;
				    GameController.LensFlareLight.light.enabled = false;
					
					 GameController.CurrentLevelTintExploded = new Color(0.865f,0.6f,0.32f,1.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					GameController.MainLightRotationTarget = Quaternion.Euler(45.0f,300.0f,190.0f);
										
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
					GameController.Heros_CanShoot = true;
					break;
				
				case 1:
					GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					// Wind is on from step 1; step 27 switches it off and step 31 back on.
					// AutoReload, called just below, can overwrite it with the saved flag.
					GameController.VentFlag = true;
					
					if (AutoReload() == true)
					{
						return;
					}
					
					resetbag();
					// Twelve entries mixing l3ship1, l3bomber and sfship2.
					addbag(ID_l3ship1,3);
					
					addbag(ID_l3ship1,4);
					
					addbag(ID_l3ship1,5);
					
					addbag(ID_l3ship1,4);
					
					addbag(ID_l3bomber,15);
					
					addbag(ID_sfship2,5);
					
					addbag(ID_sfship2,6);
					
					addbag(ID_l3bomber,15);
					
					addbag(ID_sfship2,5);
					
					addbag(ID_l3ship1,6);
					
					addbag(ID_l3ship1,3);
					
					addbag(ID_l3ship1,4);
					
					
					
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
			
					break;
					
				case 2:
					if (wait_percent1000 (145) == false)
					{
						return;
					}
					// Spawning is paused on every call while the camera move retries.
					GameController.Maximum_Nb_Enemy = 0;
					if (GameController.TheHeroScript.SetCameraGameWatcher(150,157,new Vector3(-10,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
				
				case 3:
					if (wait_percent1000 (157) == false)
					{
						return;
					}
					// From 157, the cap is reapplied on every call until 230, when spawning stops
					// again for a life spiral.
					GameController.Maximum_Nb_Enemy = 3;
					if (wait_percent1000 (230) == false)
					{
						return;
					}
					GameController.Maximum_Nb_Enemy = 0;
					GameController.InsertBonusSpirale(25,BonusScript.BonusType.LIFE ,10,50,15,false,false,100);
					index++;
					break;
					
				case 4:
					if (wait_percent1000 (275) == false)
					{
						return;
					}
					if (GameController.TheHeroScript.SetCameraGameWatcher(275,285,new Vector3(20,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
					
				case 5:
					if (wait_percent1000 (285) == false)
					{
						return;
					}
					// A shield circle, and a twelve-entry wave that opens with three l3bombers on
					// patterns 12 to 14, with up to 4 alive.
					GameController.InsertBonusCircleCenter(1500,BonusScript.BonusType.SHIELD , 10 , 100 , false);
					
					resetbag();
					addbag(ID_l3bomber,12);
					
					addbag(ID_l3bomber,13);
					
					addbag(ID_l3bomber,14);
					
					addbag(ID_sfship2,5);
					
					addbag(ID_l3bomber,15);
					
					addbag(ID_sfship2,6);
					
					addbag(ID_sfship2,5);
					
					addbag(ID_l3ship1,6);
		             addbag(ID_sfship2,6);
					 
					 addbag(ID_sfship2,4);
					 
					 addbag(ID_l3ship1,3);
					
					addbag(ID_l3ship1,4);
					
					
					
					
					
					GameController.Maximum_Nb_Enemy = 4;
					index++;
			
					break;
					
				case 6:
				
				
				
				
					if (wait_percent1000 (342) == false)
					{
						return;
					}
					
					// Checkpoint at 342, which opens zone 0.
					AutoSave(6,342);
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.SetGroundZone (341,  349 ,  348,0);
					
		            index++;
					
			
					break;
				
					
				case 7:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
					
					
			
					break;
				
				
				case 8:
						GameController.Maximum_Nb_Enemy_Ground = 3;
					resetbag();
					
					addbagground (ID_l3mecha);
					addbagground (ID_trooper);
					addbagground (ID_trooper2);
					
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm2);
					addbagground (ID_l3worm2);
					addbagground (ID_l3worm2);
					// Eight entries with a budget of 8, so each comes once, with 3 alive at most.
					groundMAXtoCome = 8 ;
					index++;
				
					break;
						
						
				
				case 9:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					GameController.UpdateGroundZone (341,  605 , 352);
					// A buggy is inserted at 350 once the wave is cleared.
					GameController.TheHeroScript.InsertBuggy(350);
					index++;
					break;
					
				case 10:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_RIDE_BUGGY) == false)
					{
						return;
					}
					// On the buggy, the zone is removed and speed drops to 150. A budget of 300
					// keeps the bag spawning until step 11 zeroes it on take-off.
					GameController.UpdateGroundZone (341,  605 , -1);
					GameController.TheHeroScript.CurrentMaxSpeedZ = 150.0f;
					resetbag();
					addbagground (ID_l3worm2);
					addbagground (ID_l3worm2);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_l3mecha);
					GameController.Maximum_Nb_Enemy_Ground = 3;
					groundMAXtoCome = 300;
					index++;
					break;
				case 11:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					groundMAXtoCome = 0;
					index++;
					break;
				case 12:
					
					// No progression gate here; only the camera move must succeed.
					if (GameController.TheHeroScript.SetCameraGameWatcher(613,620,new Vector3(20,-20,0),0)==false)
					{
						return;
					}
					index++;
					
					break;
					
					
					
				case 13:
					if (wait_percent1000 (621) == false)
					{
						return;
					}
					
					 GameController.InsertBonusCircleCenter(1500,BonusScript.BonusType.LIFE , 10 , 100 , false);
					
					resetbag();
					addbag(ID_l3ship1,3);
					addbag(ID_l3ship1,4);
					addbag(ID_l3ship1,3);
					addbag(ID_l3ship1,4);
					addbag(ID_l3bomber,15);
					addbag(ID_l3bomber,16);
					
					addbag(ID_l3bomber,17);
					
					addbag(ID_sfship2,5);
					addbag(ID_sfship2,6);
					addbag(ID_sfship2,5);
					addbag(ID_sfship2,6);
					
					addbag(ID_sfship2,5);
					addbag(ID_l3ship1,6);
					addbag(ID_l3ship1,3);
					addbag(ID_l3ship1,4);
					
					
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
			
					break;
				
				
				case 14:
				
					if (wait_percent1000 (655) == false)
					{
						return;
					}
					
					
					
					// Checkpoint at 655, with a zone reaching 680.
					AutoSave(14,655);
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.SetGroundZone (654,  680 ,  665,1);
					index++;
			
					break;
				case 15:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
					break;
				case 16:
						GameController.Maximum_Nb_Enemy_Ground = 3;
					resetbag();
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_l3worm2);
					addbagground (ID_l3worm2);
					// A budget of 12 over nine entries gives the nine in order, then three more
					// l3worm from the start of the bag.
					groundMAXtoCome = 12;
					index++;
				
					break;
						
						
				
				case 17:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					
					
					GameController.UpdateGroundZone (654,  680,  -1);
				
					index++;
					
					
				break;
				
				case 18:
					
					if (wait_percent1000 (665) == false)
					{
						return;
					}
					
					GameController.UpdateGroundZone (664,  680 , 675);
				
					index++;
					
					
					resetbag();
					addbag(ID_l3bomber,18);
					addbag(ID_l3bomber,19);
					addbag(ID_l3bomber,20);
					
					// Bomber phase: resetbag set the sky budget to 5000, and it is lowered to 3
					// here. Exactly three bombers come, with patterns 18, 19 and 20 and never more
					// than 2 alive, while MinDistanceOffensive is raised to 3000.
					GameController.Maximum_Nb_Enemy = 2;
					GameController.TheHeroScript.MinDistanceOffensive = 3000;
					skyMAXtoCome = 3;
			
					break;
					
				case 19:
					// Waits until all three have spawned and none is alive. skyMAXtoCome drops
					// only on successful spawns, so a failed pool fetch delays this step.
					if (GameController.Global_Nb_Enemy > 0 || skyMAXtoCome > 0)
					{
						return;
					}
					
					// The distance is restored. The following resetbag gives the sky budget 5000
					// again, but the cap stays at 0.
					GameController.TheHeroScript.MinDistanceOffensive = 1000;
					index++;
					GameController.Maximum_Nb_Enemy = 0;
					
					resetbag();
					addbagground (ID_l3mecha);
					addbagground (ID_l3mecha);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					groundMAXtoCome = 8;
									
					
				break;
				
				case 20:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					GameController.UpdateGroundZone (664,  680,  -1);
					// A gold spiral after the zone is closed.
					GameController.InsertBonusSpirale(67.8f,BonusScript.BonusType.GOLD ,10,20,10,false,true,20);
					
					index++;
					
					break;
					
					
					
					
				case 21:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					index++;
					break;
				case 22:
					if (GameController.TheHeroScript.SetCameraGameWatcher(685,690,new Vector3(100,-200,0),0)==false)
					{
						return;
					}
					index++;
					
					break;
				
				
				
				case 23:
					
					
					
					// Sixteen entries. There is no gate, so this runs in the same call in which
					// step 22's camera move succeeds.
					resetbag();
					addbag(ID_l3bomber,13);
					
					addbag(ID_l3bomber,14);
					
					addbag(ID_l3bomber,12);
					
					addbag(ID_l3bomber,13);
					
					addbag(ID_l3ship1,5);
					
					addbag(ID_l3ship1,6);
					
					addbag(ID_l3ship1,5);
					
					addbag(ID_l3ship1,6);
					
					addbag(ID_sfship2,3);
					
					addbag(ID_sfship2,4);
					
					addbag(ID_sfship2,3);
					
					addbag(ID_sfship2,4);
					
					addbag(ID_sfship2,3);
					
					
					addbag(ID_l3ship1,6);
					
					
					addbag(ID_l3ship1,3);
					
					
					addbag(ID_l3ship1,4);
					
					
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
					
					break;
				case 24:
					
					
					if (wait_percent1000 (722) == false)
					{
						return;
					}
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(735,737,new Vector3(-20,0,0),0)==false)
					{
						return;
					}
					index++;
					
					break;
					
					
				case 25:
					if (wait_percent1000 (760) == false)
					{
						return;
					}
					// Checkpoint at 760, with sky spawns off.
					AutoSave(25,760);
					index++;
					GameController.Maximum_Nb_Enemy = 0;
					
					break;
				case 26:
					if (wait_percent1000 (779) == false)
					{
						return;
					}
					// Dark light, hidden terrain and a fake height of 200 for the raylight
					// section, with three raylights ending at 810.
					GameController.MainLightColorTarget = new Color(0.15f,0.15f,0.02f,1.0f);
					GameController.TheTerrainScript.Visible = false;
					GameController.TheTerrainScript.SetFakeY(false, 200f,  0,0,0,0);

		            GameController.InsertRaylight (800,810,600,100,700,250,700,2);
			     	GameController.InsertRaylight (805,810,600,100,700,250,700,2);
					GameController.InsertRaylight (794,810,600,100,700,250,700,2);
					index++;
					break;
				case 27:
					if (wait_percent1000 (789) == false)
					{
						return;
					}
					
					GameController.SetGroundZone (789,  806 ,  800,2);
					// Wind goes off for the ground zone from 789 to 806.
					GameController.VentFlag = false;
					index++;
					
					break;
				
				case 28:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
					index++;
					DelayFrame = 60;
					break;
				
				case 29:
					
					GameController.InsertBonusPlasmaGun(795,Vector3.zero,100,true);
					GameController.Maximum_Nb_Enemy_Ground = 4;
					resetbag();
						
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3mecha);
					addbagground (ID_l3mecha);
					addbagground (ID_l3mecha);
					
				    // A budget of 15 over eleven entries gives all eleven, then four raptor2 from
				    // the start, with 4 alive.
				    groundMAXtoCome = 15 ;
					index++;
				break;
				
				case 30:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					index++;
					
					GameController.UpdateGroundZone (789,  806,  -1);
					GameController.Maximum_Nb_Enemy = 0;
					GameController.InsertBonusSpirale(80.0f,BonusScript.BonusType.GOLD ,10,20,10,false,true,20);
					
				break;
				
				case 31:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					GameController.InsertBonusCircleCenter(2600,BonusScript.BonusType.LIFE , 10 , 100 , false);
					GameController.MainLightColorTarget = new Color(1,1f,1f,1.0f);
					// Wind, light and terrain come back on take-off.
					GameController.VentFlag = true;
					
					GameController.TheTerrainScript.Visible = true;
					resetbag();
					addbag(ID_sfship2,5);
					addbag(ID_sfship2,6);
					addbag(ID_sfship2,5);
					addbag(ID_sfship2,6);
					addbag(ID_sfship2,5);
					
					addbag(ID_l3ship1,6);
					addbag(ID_l3ship1,3);
					addbag(ID_l3ship1,4);
					addbag(ID_l3ship1,3);
					addbag(ID_l3ship1,4);
					addbag(ID_l3ship1,3);
					addbag(ID_l3ship1,4);
					
					addbag(ID_l3bomber,14);
					addbag(ID_l3bomber,12);
					addbag(ID_l3bomber,13);
					addbag(ID_l3bomber,14);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
					break;
				
				case 32:
					
					
					if (wait_percent1000 (910) == false)
					{
						return;
					}
					
					// Checkpoint at 910, then bonus circles every 10 points up to 940.
					AutoSave(32,910);
					
					GameController.Maximum_Nb_Enemy = 0;
					
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 100 , false);
					
					index++;
					
					break;
				case 33:
		             if (wait_percent1000 (920) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LOCK , 10 , 100 , false);
		             index++;
					break;
					
				case 34:
		             if (wait_percent1000 (930) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 100 , false);
		             index++;
					break;
					
				case 35:
		             if (wait_percent1000 (940) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.SHIELD , 10 , 100 , false);
		             index++;
					break;
					
				case 36:
					if (wait_percent1000 (970) == false)
					{
						return;
					
					}
					
				   if (GameController.TheHeroScript.choisi_etat_introduction_boss()==false)
					{
						return;
					}
					
					index++;
					
					break;
					
				case 37:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS) == true)
					{
						return;
					}
					
					index++;
					// Boss 3 replaces everything left in the pool.
					GameController.Delete_AllEnemyPoolBut(ID_boss3);
					CreateBoss(ID_boss3 , new Vector3(-485,142,55026));
					break;
				
				case 38:
					
					if (GameController.BossSpr != -100)
				{
					return;
				}
				
				GameController.Maximum_Nb_Enemy = 0;
				    GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
					
				break;
				default:
					return;
				
		    }
		}
	}
	
	/// <summary>
	/// Level 4, with thunder and lava-lit ground zones that rewrite RenderSettings.ambientLight. It
	/// also has two hidden-terrain zones during which the sky sphere is not rendered, and ends with
	/// boss 4.
	/// </summary>
	public static void Level4()
	{
		level4script.WakeUpStaticLevel();
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		
		CreateEnemy();
		CreateEnemyGround();
		
		while(true)//boucle de specification du niveau 
		{
		    switch (index)
		    {
             	
				case 0:
				    GameController.AttackGround = CoefDif(1.7f); 
				    GameController.AttackFly = CoefDif(1.7f); 
				    GameController.AttackLaserFly = CoefDif(2.7f); 
					
					GameController.LensFlareLight.active = false;
				    GameController.LensFlareLight.light.enabled = false;
					
					// Thunder is on from step 0. Steps 10 and 35 turn it off in the dark zones,
					// and steps 14 and 39 turn it back on.
					GameController.ThunderFlag = true;
					
					
					GameController.CurrentLevelTintExploded = new Color(0.2f,0.2f,0.2f,1.0f);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					GameController.Heros_CanShoot = true;
					break;
				
				case 1:
				    GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					
					if (AutoReload() == true)
					{
						return;
					}
					
					resetbag();
					// The literal IDs 0, 1 and 2 have the values of ID_shark, ID_manta and
					// ID_crab.
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					
					addbag(0,6);
					
					addbag(0,3);
					
					addbag(0,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
					break;
				
				case 2:
					
					if (wait_percent1000 (105) == false)
					{
						return;
					}
					
					AutoSave(2,105);
					
		            // Checkpoint at 105, which opens the first zone.
		            GameController.SetGroundZone (105,  124 , 115,1);
					GameController.Maximum_Nb_Enemy = 0;
						
					index++;
					break;
				
					case 3:
				
						if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
						{
							return;
						}
					
						// Landing switches the light and ambient colours to the ground set; step 7
						// restores the air set on take-off.
						GameController.MainLightColorTarget = new Color(0.98039216f ,0.6666667f ,0.19607843f ,1f);
					    GameController.MainLightRotationTarget = Quaternion.Euler (180,0,0);
				        RenderSettings.ambientLight = new Color(0.5019608f ,0.1254902f ,0.1254902f ,1f);
					
						index++;
						
						DelayFrame = 60;
					break;
				case 4:
						GameController.Maximum_Nb_Enemy_Ground = 4;
					resetbag();
					addbagground (ID_lavatroll);
					
				
					
					// Single-entry bag with a budget of 4: four lavatrolls, with 4 alive at most.
					groundMAXtoCome = 4;
					index++;
				
					break;
				
				
				
				case 5:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					
					
					GameController.UpdateGroundZone (105 ,  124 ,  123);
				
					
					if (wait_percent1000 (115) == false)
					{
						return;
					}
					
					index ++;
					resetbag();
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					
					
					// A budget of 10 over eight raptor entries gives all eight, then two more
					// raptors.
					groundMAXtoCome = 10 ;
					GameController.Maximum_Nb_Enemy_Ground = 4;
					
					
					GameController.UpdateGroundZone (114,  125,  124);
					break;
					
					case 6:
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					
					index++;
					
					GameController.UpdateGroundZone (114,  125 , -1);//on supprime toute l'action glroundZone
					
					GameController.Maximum_Nb_Enemy = 0;
					break;
				
				
				case 7:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					
					// Ambient light is stored in the checkpoint, so a reload after this point
					// keeps the air colour.
					RenderSettings.ambientLight = new Color(0.32f ,0.19f ,0.19f ,1f);
					
					
					GameController.InsertBonusCircleCenter(1800,BonusScript.BonusType.LIFE , 10 , 50 , false);
					
					
					resetbag();
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					
					addbag(0,6);
					
					addbag(0,3);
					
					addbag(0,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
		            break;
				
				case 8:
					 
					 if (wait_percent1000 (285) == false)
					{
						return;
					}
					
					// Checkpoint at 285. The sky cap is zeroed on every retry of the camera move.
					AutoSave(8,285);
					
					GameController.Maximum_Nb_Enemy = 0;
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(290,295,new Vector3(20,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
					
				case 9:
					if (wait_percent1000 (290) == false)
				{
					return;
				}
				// Terrain is hidden with a fake height of 232 for the zone starting at 305.
				GameController.TheTerrainScript.Visible = false;
				
				GameController.TheTerrainScript.SetFakeY(false, 232f,  0,0,0,0);

		     
				
				index++;
				break;
					
				case 10:
					if (wait_percent1000 (305) == false)
				{
					return;
				}
					
					GameController.SetGroundZone (305,326,315,2);
					GameController.Maximum_Nb_Enemy = 0;
					GameController.MainLightColorTarget = new Color(0.19607843f ,0.13333334f ,0.039215688f ,1f);
					GameController.MainLightRotationTarget = Quaternion.Euler (180,0,0);
				RenderSettings.ambientLight = new Color(0.2509804f ,0.1254902f ,0.1254902f ,1f);
					// Thunder is off in this zone; step 14 turns it back on.
					GameController.ThunderFlag = false;
					index++;
				break;
				
				
				case 11:
						if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
					
						// The sky sphere is not rendered while the hero is down here; step 14
						// shows it again.
						GameController.SkySphere.renderer.enabled = false;
					
					break;
				 
				 case 12:
					
						GameController.Maximum_Nb_Enemy_Ground = 4;
					resetbag();
					addbagground (ID_raptor);
					
					addbagground (ID_raptor);
					
					addbagground (ID_raptor2);
					
					addbagground (ID_gargoyle);
					
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					
				    // A budget of 12 over six entries gives two passes: four raptors, six raptor2
				    // and two gargoyles.
				    groundMAXtoCome = 12;
					index++;
				
					break;
				
				
				
				case 13:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					index++;
					
					GameController.UpdateGroundZone (302,  326,-1);//on supprime toute l'action glroundZone
					
					GameController.Maximum_Nb_Enemy = 0;
					
					GameController.InsertBonusSpirale(31.6f,BonusScript.BonusType.GOLD ,10,20,10,false,true,20);
				break;
				
				case 14:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					// Sky sphere and thunder are set on every call until the camera move succeeds.
					GameController.SkySphere.renderer.enabled = true;
					GameController.ThunderFlag = true;
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(334,335,new Vector3(-200,-300,0),0)==false)
					{
						return;
					}
					
					index++;
					GameController.InsertBonusCircleCenter(1800,BonusScript.BonusType.LIFE , 10 , 50 , false);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					
					RenderSettings.ambientLight = new Color(0.32f ,0.19f ,0.19f ,1f);
					GameController.TheTerrainScript.Visible = true;
					
					resetbag();
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(0,6);
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(0,3);
					
					addbag(0,4);
					
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
		            break;
					
				
				case 15:
					 
					 if (wait_percent1000 (460) == false)
					{
						return;
					}
					
					AutoSave(15,460);
					GameController.Maximum_Nb_Enemy = 0;
					if (GameController.TheHeroScript.SetCameraGameWatcher(465,468,new Vector3(100,100,0),0)==false)
					{
						return;
					}
					// Fake height is switched on for the short zone from 470 to 474.
					GameController.TheTerrainScript.SetFakeY(true, 315,3902,220,29135,350);
					
					index++;
					
					break;
				case 16:
					
					if (wait_percent1000 (470) == false)
					{
						return;
					}
					
		            GameController.SetGroundZone (470,474,474,3);
					
					GameController.MainLightColorTarget = new Color(0.98039216f ,0.6666667f ,0.19607843f ,1f);
					GameController.MainLightRotationTarget = Quaternion.Euler (180,0,0);
				    RenderSettings.ambientLight = new Color(0.5019608f ,0.1254902f ,0.1254902f ,1f);
					
					
					
		            index++;
			
					break;
				case 17:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					index++;
						DelayFrame = 60;
				break;
				
				case 18:
					// No ground wave here: the zone is only landed on, then cleared with -1 in the
					// same call as the landing.
					GameController.SetGroundZone (470,474,-1,3);
					
					index++;
					
					
				break;
				
				case 19:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					// Fake height goes off on take-off, before the camera move, so retries repeat
					// it harmlessly.
					GameController.TheTerrainScript.SetFakeY(false, -1,0,0,0,0);
					
				
					if (GameController.TheHeroScript.SetCameraGameWatcher(477,480,new Vector3(50,-400,0),0)==false)
					{
						return;
					}
					
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					
					RenderSettings.ambientLight = new Color(0.32f ,0.19f ,0.19f ,1f);
					resetbag();
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(0,6);
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(0,3);
					
					addbag(0,4);
					
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
		            break;
						
				case 20:
					
					if (wait_percent1000 (550) == false)
					{
						return;
					}
					
					// Checkpoint at 550, with a zone up to 575.
					AutoSave(20,550);
					
		            GameController.SetGroundZone (550,  575 ,  562,4);
					GameController.Maximum_Nb_Enemy = 0;
					index++;
			
					break;
				
				case 21:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					GameController.MainLightColorTarget = new Color(0.98039216f ,0.6666667f ,0.19607843f ,1f);
					GameController.MainLightRotationTarget = Quaternion.Euler (180,0,0);
				RenderSettings.ambientLight = new Color(0.5019608f ,0.1254902f ,0.1254902f ,1f);
					
						index++;
						
						DelayFrame = 60;
					break;
				case 22:
						GameController.Maximum_Nb_Enemy_Ground = 3;
					resetbag();
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					
					addbagground (ID_raptor2);
					
					// A budget of 8 over five entries gives raptor, raptor, raptor2 three times,
					// raptor, raptor, raptor2.
					groundMAXtoCome = 8 ;
					index++;
				
					break;
				
				
				
				case 23:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
			
					
					
					GameController.UpdateGroundZone (550,  575,  568);
				
					
					if (wait_percent1000 (562) == false)
					{
						return;
					}
					
					index ++;
					resetbag();
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					addbagground (ID_raptor2);
					
					addbagground (ID_crawler);
					addbagground (ID_crawler);
					groundMAXtoCome = 10 ;
					GameController.Maximum_Nb_Enemy_Ground = 4;
					
					
					GameController.UpdateGroundZone (561,  575,  569);
					break;
					
					case 24:
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					index++;
					
					GameController.UpdateGroundZone (561, 575 , -1);//on supprime toute l'action glroundZone
					
					GameController.Maximum_Nb_Enemy = 0;
					break;
				
				case 25:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					index++;
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					
					RenderSettings.ambientLight = new Color(0.32f ,0.19f ,0.19f ,1f);
					
					
					resetbag();
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					
					addbag(0,6);
					
					addbag(0,3);
					
					addbag(0,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
		            break;
				
				case 26:
					 
					 if (wait_percent1000 (580) == false)
					{
						return;
					}
					
					// Checkpoint at 580, before a camera move that may retry.
					AutoSave(26,580);
					if (GameController.TheHeroScript.SetCameraGameWatcher(585,590,new Vector3(200,-100,0),0)==false)
					{
						return;
					}
					index++;
					break;
					
				case 27:
					 
				
					// A step with no gate or action; it passes straight on to step 28's gate.
					index++;
					
					break;
				case 28:
					 
					 if (wait_percent1000 (630) == false)
					{
						return;
					}
					GameController.Maximum_Nb_Enemy = 0;
					if (GameController.TheHeroScript.SetCameraGameWatcher(632,634,new Vector3(100,100,0),0)==false)
					{
						return;
					}
					GameController.TheTerrainScript.SetFakeY(true, 327,416,350,40023,220);
					index++;
					
					break;
				case 29:
					
					if (wait_percent1000 (634) == false)
					{
						return;
					}
					
		            // Short zone from 634 to 637.
		            GameController.SetGroundZone (634,  637,  637,5);
					
					GameController.MainLightColorTarget = new Color(0.98039216f ,0.6666667f ,0.19607843f ,1f);
					GameController.MainLightRotationTarget = Quaternion.Euler (180,0,0);
				    RenderSettings.ambientLight = new Color(0.5019608f ,0.1254902f ,0.1254902f ,1f);
					
		            index++;
			
					break;
				case 30:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					index++;
						DelayFrame = 60;
				break;
				
				case 31:
					// The zone is cleared with no ground wave, and four manta entries come with
					// only one alive at a time.
					GameController.SetGroundZone (634,  637,-1,5);
					resetbag();
					addbag(1,3);
					addbag(1,4);
					addbag(1,3);
					addbag(1,4);
					GameController.Maximum_Nb_Enemy = 1;
					index++;
					
				break;
				
				case 32:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					GameController.TheTerrainScript.SetFakeY(false, -1,0,0,0,0);
					
				
					if (GameController.TheHeroScript.SetCameraGameWatcher(640,643,new Vector3(50,-400,0),0)==false)
					{
						return;
					}
					
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					
					RenderSettings.ambientLight = new Color(0.32f ,0.19f ,0.19f ,1f);
					resetbag();
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(0,6);
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(0,3);
					
					addbag(0,4);
					
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
		            break;
					
				 
				case 33:
					 
					 if (wait_percent1000 (660) == false)
					{
						return;
					}
					
					// Checkpoint at 660.
					AutoSave(33,660);
					
					GameController.Maximum_Nb_Enemy = 0;
					if (GameController.TheHeroScript.SetCameraGameWatcher(665,670,new Vector3(20,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
					
				case 34:
					if (wait_percent1000 (670) == false)
				{
					return;
				}
				GameController.TheTerrainScript.Visible = false;
				
				GameController.TheTerrainScript.SetFakeY(false, 232f,  0,0,0,0);

		     
				
				index++;
				break;
					
				case 35:
					if (wait_percent1000 (686) == false)
				{
					return;
				}
					
					GameController.SetGroundZone (686,705,700,6);
					GameController.Maximum_Nb_Enemy = 0;
					GameController.MainLightColorTarget = new Color(0.19607843f ,0.13333334f ,0.039215688f ,1f);
					GameController.MainLightRotationTarget = Quaternion.Euler (180,0,0);
				RenderSettings.ambientLight = new Color(0.2509804f ,0.1254902f ,0.1254902f ,1f);
					GameController.ThunderFlag = false;
					index++;
				break;
				
				
				case 36:
						if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					
						index++;
						
						DelayFrame = 60;
					
						// Same hidden-sky setup as step 11, for the second dark zone; step 39
						// restores the sky sphere.
						GameController.SkySphere.renderer.enabled = false;
					break;
				 
				 case 37:
					
						GameController.Maximum_Nb_Enemy_Ground = 4;
					resetbag();
					addbagground (ID_gargoyle);
					addbagground (ID_raptor);
					
					addbagground (ID_raptor);
					
					addbagground (ID_lavatroll);
					
					addbagground (ID_lavatroll);
					addbagground (ID_lavatroll);
					
				    // A budget of 12 over six entries gives two passes: two gargoyles, four
				    // raptors and six lavatrolls.
				    groundMAXtoCome = 12;
					index++;
				
					break;
				
				
				
				case 38:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					index++;
					
					GameController.UpdateGroundZone (686,705,-1);//on supprime toute l'action glroundZone
					
					GameController.Maximum_Nb_Enemy = 0;
					
					GameController.InsertBonusSpirale(70.0f,BonusScript.BonusType.GOLD ,10,20,10,false,true,20);
				break;
				
				case 39:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					GameController.SkySphere.renderer.enabled = true;
					GameController.ThunderFlag = true;
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(715,717,new Vector3(-200,-300,0),0)==false)
					{
						return;
					}
					
					index++;
					GameController.InsertBonusCircleCenter(1800,BonusScript.BonusType.LIFE , 10 , 50 , false);
					GameController.MainLightColorTarget = new Color(1.0f,0.68235295f,0.22352941f,1.0f);
					
					GameController.MainLightRotationTarget = Quaternion.Euler(279.0f,347.0f,143.0f);
					
					RenderSettings.ambientLight = new Color(0.32f ,0.19f ,0.19f ,1f);
					GameController.TheTerrainScript.Visible = true;
					
					resetbag();
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(2,6);
					
					addbag(2,5);
					
					addbag(0,6);
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(0,3);
					
					addbag(0,4);
					
					
					addbag(0,3);
					
					addbag(0,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					addbag(1,3);
					
					addbag(1,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
		            break;
				
				case 40:
					
					
					if (wait_percent1000 (910) == false)
					{
						return;
					}
					
					// Checkpoint at 910, followed by bonus circles up to 940 and the boss at 970.
					AutoSave(40,910);
					
					GameController.Maximum_Nb_Enemy = 0;
					
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 100 , false);
					
					index++;
					
					break;
				case 41:
		             if (wait_percent1000 (920) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LOCK , 10 , 100 , false);
		             index++;
					break;
					
				case 42:
		             if (wait_percent1000 (930) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 100 , false);
		             index++;
					break;
					
				case 43:
		             if (wait_percent1000 (940) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.SHIELD , 10 , 100 , false);
		             index++;
					break;
					
					
					
				case 44:
					if (wait_percent1000 (970) == false)
					{
						return;
					}
								
				   if (GameController.TheHeroScript.choisi_etat_introduction_boss()==false)
					{
						return;
					}
					index++;
			
					break;
				
				
				case 45:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS) == true)
					{
						return;
					}
					index++;
					GameController.Delete_AllEnemyPoolBut(ID_boss4);
					// Boss 4 replaces everything left in the pool and is placed at its fixed
					// position.
					CreateBoss (ID_boss4,new Vector3(-21353 ,-22f,32449));
		            break;
				case 46:
					if (GameController.BossSpr != -100)
					{
					return;
					}
					GameController.Maximum_Nb_Enemy = 0;
					GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
				    break;
				default:
					return;
					
		    }
		}
	}
	
	/// <summary>
	/// Level 5, with thunder, mines, an enemy-ball wave, a tube section with a skate ride and boss
	/// 5.
	/// </summary>
	public static void Level5()
	{
		level5script.WakeUpStaticLevel();
		if (DelayFrame > 0)
		{
			DelayFrame--;
			return ;
		}
		
		CreateEnemy();
		CreateEnemyGround();
		
		while(true)//boucle de specification du niveau 
		{
		    switch (index)
		    {
             	
				case 0:
				    GameController.AttackGround = CoefDif(1.5f); 
				    GameController.AttackFly = CoefDif(1.5f); 
				    GameController.AttackLaserFly = CoefDif(2.5f); 
					
					GameController.LensFlareLight.active = false;
				    GameController.LensFlareLight.light.enabled = false;
					
					 GameController.CurrentLevelTintExploded = new Color(0.2f,0.2f,0.2f,1.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					
					GameController.MainLightRotationTarget = Quaternion.Euler(45.0f,300.0f,190.0f);
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					index++;
					GameController.Heros_CanShoot = true;
					break;
				
				case 1:
					GameController.Heros_Draw_Overlay = true;
					GameController.Heros_Time_Is_On = true;
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275.0f;
					// Thunder is set before the restore, so a continued game gets the saved flag
					// instead.
					GameController.ThunderFlag = true;
					
					if (AutoReload() == true)
					{
						return;
					}
					
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					
					
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
			
					break;
				
				case 2:
					if (wait_percent1000 (110) == false)
					{
						return;
					}
					if (GameController.TheHeroScript.SetCameraGameWatcher(115,120,new Vector3(20,-5,0),0)==false)
					{
						return;
					}
					index++;
					
					break;
				case 3:
					if (wait_percent1000 (130) == false)
					{
						return;
					}
					// Seven mines from 140 to 200, each with 2000.0f as the second argument.
					for(int i=1;i<8;i++)
					{
					    GameController.InsertMine(130+i*10 , 2000.0f);
					}
					index++;
					
					break;
				
				
				
					 
					
				case 4:
				
					if (wait_percent1000 (217) == false)
					{
						return;
					}
					
					// Checkpoint at 217, which opens zone 0.
					AutoSave(4,217);
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.SetGroundZone (217, 240 ,  227,0);
					index++;
			
					break;
					
				case 5:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					index++;
						DelayFrame = 60;
				break;
				
				case 6:
					
					GameController.InsertBonusPlasmaGun(222,Vector3.zero,100,true);
					GameController.Maximum_Nb_Enemy_Ground = 3;
					resetbag();
					
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					addbagground (ID_l3worm2);
					addbagground (ID_l3worm2);
					// A budget of 12 over nine entries gives the nine in order, then three l3worm.
					groundMAXtoCome = 12 ;
					index++;
					break;
					
				case 7:
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					// The zone is removed, but step 8 opens the next part at 227 with a sky wave
					// while the hero is still down.
					GameController.UpdateGroundZone (217, 240 , -1);
					
					index++;
						
					
					
				
				break;
				
				case 8:
					if (wait_percent1000 (227) == false)
					{
						return;
					}
					
					
					
					
					GameController.UpdateGroundZone (227, 240 , 237);
					
					index++;
					
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship1,4);GameController.Maximum_Nb_Enemy = 3;
					
					break;
				case 9:
					
					// Ten counted sky enemies since step 8's resetbag end this part. The cap then
					// goes to 0 and a ground bag replaces the sky bag.
					if (GameController.EnemyCounted < 10)
					{
						return;
					}
					
					index++;
					
					GameController.Maximum_Nb_Enemy = 0;
					
					resetbag();
					addbagground (ID_l3mecha);
					addbagground (ID_l3mecha);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					groundMAXtoCome = 8;
					
					break;
				
				
				
				case 10:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					index ++;
					
					GameController.UpdateGroundZone (227, 240 , -1);
					
					
					
					// A life spiral after the zone is cleared.
					GameController.InsertBonusSpirale(23.8f,BonusScript.BonusType.LIFE ,10,20,10,false,true,20);
					
					
					break;
					
					
				
				
				
				case 11:
					
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					
					
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					
					GameController.MainLightRotationTarget = Quaternion.Euler(220,0,0);
						GameController.MainLightColorTarget = new Color(0.8f,0.9f,1f,1f);
					
					index++;
					break;
				
				
				case 12:
					
					if (wait_percent1000 (286) == false)
					{
						return;
					}
					
					AutoSave(12,286);
					
					GameController.Maximum_Nb_Enemy = 0;
					// Checkpoint at 286, with a camera watch from 288 to 288.
					if (GameController.TheHeroScript.SetCameraGameWatcher(288,288,new Vector3(100,100,0),0)==false)
					{
						return;
					}
					GameController.TheTerrainScript.SetFakeY(true, 500,-604,1500,23413,1600);
					index++;
			
					break;
				case 13:
					
					if (wait_percent1000 (290) == false)
					{
						return;
					}
					
					GameController.SetGroundZone (289, 296 , 291,0);
					
					index++;
			
					break;
					
					
				case 14:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					index++;
						DelayFrame = 60;
				break;
				
				case 15:
					// The zone is landed on and cleared without a ground wave.
					GameController.SetGroundZone (289, 296 ,-1,0);
					
					index++;
					
				break;
				
				case 16:
				
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					
				
					GameController.MainLightRotationTarget = Quaternion.Euler(45.0f,300.0f,190.0f);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					// Fake height goes off, and the air wave follows once the camera move
					// succeeds.
					GameController.TheTerrainScript.SetFakeY(false, -1,0,0,0,0);
					
				
					if (GameController.TheHeroScript.SetCameraGameWatcher(298,300,new Vector3(50,-400,0),0)==false)
					{
						return;
					}
					
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					index++;
			
					break;
				
				case 17:
					if (wait_percent1000 (390) == false)
					{
						return;
					}
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(400,402,new Vector3(-20,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
					
				
				case 18:
					if (wait_percent1000 (418) == false)
					{
						return;
					}
					
					AutoSave(18,418);
					
					GameController.Maximum_Nb_Enemy = 0;
					GameController.SetGroundZone (418, 440 , 427,1);
					index++;
			
					break;
					
					
				case 19:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					
					index++;
						DelayFrame = 60;
				break;
				
				case 20:
					
						GameController.Maximum_Nb_Enemy_Ground = 4;
					resetbag();
					addbagground (ID_enemyball);
					addbagground (ID_enemyball);
					addbagground (ID_enemyball);
					addbagground (ID_l3mecha);
					
					addbagground (ID_enemyball);
					addbagground (ID_enemyball);
					addbagground (ID_enemyball);
					addbagground (ID_enemyball);
					addbagground (ID_enemyball);
					addbagground (ID_enemyball);
					// Ten entries with a budget of 10: nine enemy balls and one l3mecha, each
					// once, with 4 alive.
					groundMAXtoCome = 10;
					index++;
				
					break;
				
				
				
				case 21:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					
					
					
					GameController.UpdateGroundZone (418, 440 , -1);
					
					index++;
					
					
					break;
				
				case 22:
					if (wait_percent1000 (427) == false)
					{
						return;
					}
					
					
					
					
					// Second part of the zone, from 427, with a sky wave.
					GameController.UpdateGroundZone (427, 440 , 437);
					
					index++;
					
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship1,4);
					
					GameController.Maximum_Nb_Enemy = 3;
					
					break;
				case 23:
					
					if (GameController.EnemyCounted < 10)
					{
						return;
					}
					
					index++;
					
					GameController.Maximum_Nb_Enemy = 0;
					
					resetbag();
					addbagground (ID_l3mecha);
					addbagground (ID_l3mecha);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper2);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					groundMAXtoCome = 8;
					
					break;
				
				
				
				case 24:
					
					if ((groundMAXtoCome > 0 || GameController.Global_Nb_Enenmy_Ground > 0))
					{
						return;
					}
					index ++;
					
					GameController.UpdateGroundZone (427, 440 , -1);
					
					
					
					// A lock spiral after the zone.
					GameController.InsertBonusSpirale(43.8f,BonusScript.BonusType.LOCK ,10,20,10,false,true,20);
					
					
					break;
					
				case 25:
					
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					// Checkpoint keyed to 440, although this step gates on flight rather than
					// progression. Seven mines follow, from 445 to 475.
					AutoSave(25,440);
					for(int i=1;i<8;i++)
					{
					    GameController.InsertMine(440+i*5 , 1000.0f);
					}
					
					
					resetbag();
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					addbag(ID_sfship2,3);
					addbag(ID_sfship2,4);
					
					
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,5);
					addbag(ID_sfship3,6);
					addbag(ID_sfship3,3);
					addbag(ID_sfship3,4);
					
					
					GameController.Maximum_Nb_Enemy = 3;
					
					index++;
					break;
					
				case 26:
					
					if (wait_percent1000 (530) == false)
					{
						return;
					}
					
					// Checkpoint at 530.
					AutoSave(26,530);
					
					GameController.Maximum_Nb_Enemy = 0;
					
					index++;
			
					break;
				case 27:
					if (wait_percent1000 (540) == false)
					{
						return;
					}
					GameController.MainLightRotationTarget = Quaternion.Euler(220,45,0);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					if (GameController.TheHeroScript.SetCameraGameWatcher(541,548,new Vector3(-100,-5,0),0)==false)
					{
						return;
					}
					index++;
					break;
				case 28:
					if (wait_percent1000 (545) == false)
					{
						return;
					}
					GameController.TheTerrainScript.Visible = false;
					// The terrain is replaced by tube mode with arguments 245 and 550; step 39
					// turns tube mode off.
					GameController.TheTerrainScript.ActiveTubeMode (true  ,245f ,550f);
					index++;
					break;
					
				case 29:
					if (wait_percent1000 (548) == false)
					{
						return;
					}
					GameController.SetGroundZone (548, 960 , 553,0);
					
					index++;
			
					break;
				case 30:
					
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_STATIC) == false)
					{
						return;
					}
					GameController.InsertBonusSpirale(55.1f,BonusScript.BonusType.GOLD ,10,20,10,false,true,20);
					
					// A skate is inserted at 552 once the hero stands; step 31 waits for the ride.
					GameController.TheHeroScript.InsertSkate(552);
					index++;
					break;
					
					
					
				case 31:
					
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_RIDE_SKATE) == false)
					{
						return;
					}
				
					GameController.UpdateGroundZone (548,  960 , -1);
					
					
					// Skate phase: speed 500, and a budget of 300 for continuous ground spawning.
					GameController.TheHeroScript.CurrentMaxSpeedZ = 500;
					resetbag();
					addbagground (ID_l3mecha);
					addbagground (ID_l3mecha);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_l3worm);
					addbagground (ID_trooper);
					addbagground (ID_trooper);
					
					groundMAXtoCome = 300;
					index++;
					
					
					break;
				
				
				case 32:
					
					// The ground cap is applied only once the hero's Speed.z has reached 300.
					if (GameController.TheHeroScript.Speed.z < 300)
					{
						return;
					}
					
					
					
					
					GameController.Maximum_Nb_Enemy_Ground = 4;
					
					index++;
					
					
					
				break;
					
					
				
					case 33:
					
					if (wait_percent1000 (700) == false)
					{
						return;
					}
					
					// Life circles offset by (0, -130, 0) at 700, 800 and 900.
					GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 70 , false,new Vector3(0,-130,0));
			
					index++;
		
					break;
					case 34:
					
					if (wait_percent1000 (800) == false)
					{
						return;
					}
					
					GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 70 , false,new Vector3(0,-130,0));
					index++;
		
					break;
					
					case 35:
					
					if (wait_percent1000 (900) == false)
					{
						return;
					}
					
					GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 70 , false,new Vector3(0,-130,0));
					index++;
		
					break;
					
				
				
				
				case 36:
						
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_FLYING) == false)
					{
						return;
					}
					
					// Checkpoint keyed to 960 on take-off. It is written before the speed is put
					// back to 275, so the checkpoint holds the speed value set during the skate
					// phase.
					AutoSave(36,960);
					
					GameController.TheHeroScript.CurrentMaxSpeedZ = 275;
					
					GameController.Maximum_Nb_Enemy = 0;
					
					groundMAXtoCome = 0;
					index++;
					
					GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 100 , false);
			
					break;
				
					
					case 37:
					if (wait_percent1000 (965) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LOCK , 10 , 100 , false);
		             index++;
					break;
					
				case 38:
		             if (wait_percent1000 (970) == false)
					{
						return;
					}
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.LIFE , 10 , 100 , false);
		             index++;
					break;
					
				case 39:
		             if (wait_percent1000 (975) == false)
					{
						return;
					}
		             GameController.TheTerrainScript.Visible = true;
					// Tube mode goes off, terrain and light are restored, and the sky colour
					// target is set to white.
					GameController.TheTerrainScript.ActiveTubeMode (false  ,0,0);
					GameController.MainLightColorTarget = new Color(1.0f,1.0f,1.0f,1.0f);
					
					
					GameController.MainLightRotationTarget = Quaternion.Euler(45.0f,300.0f,190.0f);
					
					GameController.SkyColorDest = new Color(1f,1f,1f,1f);
					
		             GameController.InsertBonusCircleCenter(1600,BonusScript.BonusType.SHIELD , 10 , 100 , false);
		             index++;
					break;
				
				
				
				case 40:
					if (wait_percent1000 (990) == false)
					{
						return;
					}
					
					GameController.Maximum_Nb_Enemy = 0 ; 
					// Thunder goes off and spawning stops while the boss introduction is retried.
					GameController.ThunderFlag = false ;
					
					GameController.MainLightColorTarget = new Color(0.85f,0.9f,1f,1f);
					if (GameController.TheHeroScript.choisi_etat_introduction_boss()==false)
					{
						return;
					}
					index++;
					break;
				case 41:
					if (heros_state_equal (HeroScript.StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS) == true)
					{
						return;
					}
					// Boss 5 replaces everything left in the pool and is created before index
					// moves on.
					GameController.Delete_AllEnemyPoolBut(ID_boss5);
					CreateBoss(ID_boss5 , new Vector3(10961f , 160 ,70758));
					index++;
					break;
				
				case 42:
					// Waits for BossSpr to read -100 before the closing sequence, as in the other
					// levels.
					if (GameController.BossSpr != -100)
					{
						return;
					}
				GameController.Maximum_Nb_Enemy = 0;
				    GameController.KillBonus = true;
					GameController.Heros_Time_Is_On = false;
					GameController.Heros_Draw_Overlay = false;
					GameController.TheHeroScript.choisi_etat_introduction_gagne();
					index++;
					
				break;
				default:
					return;
				
		    }
		}
	}
	
	
	
	
}
