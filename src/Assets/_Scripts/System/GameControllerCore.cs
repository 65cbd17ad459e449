/*
 * Holds the scene's inspector resources and the whole game's static state, and runs the phase
 * machine that sequences logo, menus, levels, shop and scores. Awake and Start build the cameras,
 * lights and audio sources, then load the options and move from boot to the logo phase. Each
 * Update clamps the frame times, reads input, then calls InitPhase once, as soon as the unload
 * started by the previous free_game has finished. After that it calls UpdatePhase every frame
 * until the phase sets WantExit and the fade reaches full black; then FreePhase runs and NextPhase
 * chooses the successor. GameToSave and SaveToGame copy the hero's progress to and from
 * DataOption, which OptionScript writes to storage.
 */
using UnityEngine;

// Le coeur du GameController : l'etat du jeu, les sons, la sauvegarde et la machine des phases
public partial class GameController : MonoBehaviour
{
	/*****************************************************************************/
	// Les ressources de la scene (prefabs, sons, shaders, textures), posees sur l'objet GameController
	/*****************************************************************************/
	// prefabs
	public GameObject		AerationPrefab;
	public GameObject		AlienDeco01Prefab;
	public GameObject		AlienDeco02Prefab;
	public GameObject		Antenna1Prefab;
	public GameObject		Antenna2Prefab;
	public GameObject		ArcDeTriomphePrefab;
	public GameObject		Asteroid1Prefab;
	public GameObject		Asteroid2Prefab;
	public GameObject		Asteroid3Prefab;
	public GameObject		Asteroid4Prefab;
	public GameObject		BarrierPrefab;
	public GameObject		BidonPrefab;
	public GameObject		BigAntennaPrefab;
	public GameObject		BlueStonePrefab;
	public GameObject		Bone1Prefab;
	public GameObject		Bone2Prefab;
	public GameObject		BonusGoldPrefab;
	public GameObject		BonusLifePrefab;
	public GameObject		BonusLockPrefab;
	public GameObject		BonusPlasmaGunPrefab;
	public GameObject		BonusPowerPrefab;
	public GameObject		BonusShieldPrefab;
	public GameObject		BorderPrefab;
	public GameObject		Boss1MissilePrefab;
	public GameObject		Boss3BallPrefab;
	public GameObject		BuggyPrefab;
	public GameObject		BuildWareHousePrefab;
	public GameObject		Building1APrefab;
	public GameObject		Building2APrefab;
	public GameObject		Building3APrefab;
	public GameObject		Building4APrefab;
	public GameObject		Building5APrefab;
	public GameObject		Building6APrefab;
	public GameObject		BulletRedPrefab;
	public GameObject		BulletWeapon0Prefab;
	public GameObject		BunketPrefab;
	public GameObject		CableAPrefab;
	public GameObject		CableASPrefab;
	public GameObject		CableBPrefab;
	public GameObject		CableBSPrefab;
	public GameObject		CamionPrefab;
	public GameObject		CannonPolePrefab;
	public GameObject		CarPrefab;
	public GameObject		Castle02Prefab;
	public GameObject		CastleBridgePrefab;
	public GameObject		CastleTowerAPrefab;
	public GameObject		CastleTowerBPrefab;
	public GameObject		CastleTowerCPrefab;
	public GameObject		CaveLightPrefab;
	public GameObject		CendrePrefab;
	public GameObject		Chest0Prefab;
	public GameObject		Chest1Prefab;
	public GameObject		Chest2Prefab;
	public GameObject		Chest3Prefab;
	public GameObject		ChopperPrefab;
	public GameObject		CliefDoorSetPrefab;
	public GameObject		CrabPrefab;
	public GameObject		CranePrefab;
	public GameObject		CrawlerPrefab;
	public GameObject		CruiserPrefab;
	public GameObject		Crystal2Prefab;
	public GameObject		CrystalPrefab;
	public GameObject		Curve01Prefab;
	public GameObject		Curve02Prefab;
	public GameObject		Curve03Prefab;
	public GameObject		Curve04Prefab;
	public GameObject		Curve05Prefab;
	public GameObject		Curve06Prefab;
	public GameObject		Curve07Prefab;
	public GameObject		DefTowerPrefab;
	public GameObject		DefTurretPrefab;
	public GameObject		DerrickPrefab;
	public GameObject		DesertPlantPrefab;
	public GameObject		DogPrefab;
	public GameObject		Dome02Prefab;
	public GameObject		DomePrefab;
	public GameObject		DynLightPrefab;
	public GameObject		EboxPrefab;
	public GameObject		EnemyBallPrefab;
	public GameObject		Explosion1Prefab;
	public GameObject		Explosion2BigPrefab;
	public GameObject		Explosion2Prefab;
	public GameObject		Explosion3Prefab;
	public GameObject		Explosion4Prefab;
	public GameObject		FatMamaPrefab;
	public GameObject		FencePrefab;
	public GameObject		FountainAPrefab;
	public GameObject		GargoylePrefab;
	public GameObject		Geyser1Prefab;
	public GameObject		Geyser2Prefab;
	public GameObject		GroundGatePrefab;
	public GameObject		GroundVortexPrefab;
	public GameObject		GuardRailPrefab;
	public GameObject		GuardRailSPrefab;
	public GameObject		HeatWavePrefab;
	public GameObject		HelicoPrefab;
	public GameObject		HeroCannonPrefab;
	public GameObject		HeroIcePrefab;
	public GameObject		HighwayPrefab;
	public GameObject		JeepPrefab;
	public GameObject		Junk1Prefab;
	public GameObject		Junk2Prefab;
	public GameObject		Junk3Prefab;
	public GameObject		L3BomberPrefab;
	public GameObject		L3EnemyBasePrefab;
	public GameObject		L3MechaPrefab;
	public GameObject		L3Rock1Prefab;
	public GameObject		L3Rock2Prefab;
	public GameObject		L3Rock3Prefab;
	public GameObject		L3Rock4Prefab;
	public GameObject		L3Rock5Prefab;
	public GameObject		L3Rock6Prefab;
	public GameObject		L3Ship1Prefab;
	public GameObject		L3ThrowerPrefab;
	public GameObject		L3Turret5Prefab;
	public GameObject		L3Worm2Prefab;
	public GameObject		L3WormPrefab;
	public GameObject		L5Base01Prefab;
	public GameObject		L5Base03Prefab;
	public GameObject		L5Base05Prefab;
	public GameObject		L5Base06Prefab;
	public GameObject		L5Base07Prefab;
	public GameObject		L5Base08Prefab;
	public GameObject		L5CTower01Prefab;
	public GameObject		L5CTower03Prefab;
	public GameObject		L5CastleDecoPrefab;
	public GameObject		L5CastlePrefab;
	public GameObject		L5CastleRingPrefab;
	public GameObject		L5Door1Prefab;
	public GameObject		L5Fthrower01Prefab;
	public GameObject		L5Rocks01Prefab;
	public GameObject		L5Rocks02Prefab;
	public GameObject		L5Rocks03Prefab;
	public GameObject		L5Rocks04Prefab;
	public GameObject		L5Rocks05Prefab;
	public GameObject		L5Rocks06Prefab;
	public GameObject		L5Tower01Prefab;
	public GameObject		L5Tower02Prefab;
	public GameObject		L5Tower03Prefab;
	public GameObject		L5Turret04Prefab;
	public GameObject		L5Turret08Prefab;
	public GameObject		LaserTurretPrefab;
	public GameObject		LavaBallPrefab;
	public GameObject		LavaRock1Prefab;
	public GameObject		LavaRock2Prefab;
	public GameObject		LavaRock6Prefab;
	public GameObject		LavaTrollPrefab;
	public GameObject		Level1GeometryPrefab;
	public GameObject		Level2GeometryPrefab;
	public GameObject		Level2TunnelDoorPrefab;
	public GameObject		Level3GeometryPrefab;
	public GameObject		Level4GeometryPrefab;
	public GameObject		Level4TunnelDoorPrefab;
	public GameObject		Level5GeometryPrefab;
	public GameObject		LightPolePrefab;
	public GameObject		ManHolePrefab;
	public GameObject		MantaPrefab;
	public GameObject		Mecha2Prefab;
	public GameObject		MechaPrefab;
	public GameObject		MinePrefab;
	public GameObject		MissileEnemyPrefab;
	public GameObject		MissileLaunchPrefab;
	public GameObject		MissilePrefab;
	public GameObject		MonsterBonePrefab;
	public GameObject		MonsterHandPrefab;
	public GameObject		MonumentPrefab;
	public GameObject		MountainPrefab;
	public GameObject		PancarteHPrefab;
	public GameObject		PancarteVPrefab;
	public GameObject		PedBridgePrefab;
	public GameObject		PipelinePrefab;
	public GameObject		PlasmaGunPrefab;
	public GameObject		PowerPlantPrefab;
	public GameObject		Raptor2Prefab;
	public GameObject		RaptorPrefab;
	public GameObject		RayStrikePrefab;
	public GameObject		RaylightPrefab;
	public GameObject		Riffle0Prefab;
	public GameObject		Riffle1Prefab;
	public GameObject		Riffle2Prefab;
	public GameObject		Riffle3Prefab;
	public GameObject		Robot0Prefab;
	public GameObject		Robot0ShopPrefab;
	public GameObject		Robot1Prefab;
	public GameObject		Robot1ShopPrefab;
	public GameObject		Robot2Prefab;
	public GameObject		Robot2ShopPrefab;
	public GameObject		Robot3Prefab;
	public GameObject		Robot3ShopPrefab;
	public GameObject		RockBridge1Prefab;
	public GameObject		RockBridge2Prefab;
	public GameObject		Rocks01GPrefab;
	public GameObject		Rocks02GPrefab;
	public GameObject		Rocks06WPrefab;
	public GameObject		RoofFencePrefab;
	public GameObject		RuinBuild1Prefab;
	public GameObject		RuinBuild2Prefab;
	public GameObject		RuinTower1Prefab;
	public GameObject		RuinTower2Prefab;
	public GameObject		SfShip1Prefab;
	public GameObject		SfShip2Prefab;
	public GameObject		SfShip3Prefab;
	public GameObject		SharkPrefab;
	public GameObject		ShieldEnemyGroundPrefab;
	public GameObject		ShieldEnemyPrefab;
	public GameObject		ShieldherosPrefab;
	public GameObject		SkateBlockPrefab;
	public GameObject		SkateEnterPrefab;
	public GameObject		SkatePrefab;
	public GameObject		SkateRingPrefab;
	public GameObject		SkySphereLevel0Prefab;
	public GameObject		SkySphereLevel1Prefab;
	public GameObject		SkySphereLevel2Prefab;
	public GameObject		SkySphereLevel3Prefab;
	public GameObject		SkySphereLevel4Prefab;
	public GameObject		SkySphereLevel5Prefab;
	public GameObject		SmallTowerGrPrefab;
	public GameObject		SnowBallPrefab;
	public GameObject		SnowPrefab;
	public GameObject		StargatePrefab;
	public GameObject		TankVillePrefab;
	public GameObject		TankerPrefab;
	public GameObject		ThunderDomePrefab;
	public GameObject		TrafficLightPrefab;
	public GameObject		Tree01GPrefab;
	public GameObject		Tree02GPrefab;
	public GameObject		Trooper2Prefab;
	public GameObject		TrooperPrefab;
	public GameObject		VillaPrefab;
	public GameObject		VirtualCollisionPrefab;
	// sons
	public AudioClip		IntroVoice1;
	public AudioClip		IntroVoice1j;
	public AudioClip		IntroVoice2;
	public AudioClip		IntroVoice2j;
	public AudioClip		IntroVoice3;
	public AudioClip		IntroVoice3j;
	public AudioClip		IntroVoice4;
	public AudioClip		IntroVoice4j;
	public AudioClip		IntroVoice5;
	public AudioClip		IntroVoice5j;
	public AudioClip		SOUND_awesome;
	public AudioClip		SOUND_booster;
	public AudioClip		SOUND_bullet;
	public AudioClip		SOUND_bullet_enemy;
	public AudioClip		SOUND_button;
	public AudioClip		SOUND_choc;
	public AudioClip		SOUND_choc1;
	public AudioClip		SOUND_choc2;
	public AudioClip		SOUND_choc3;
	public AudioClip		SOUND_choc4;
	public AudioClip		SOUND_coin;
	public AudioClip		SOUND_door;
	public AudioClip		SOUND_electro;
	public AudioClip		SOUND_engine;
	public AudioClip		SOUND_explo;
	public AudioClip		SOUND_fantastic;
	public AudioClip		SOUND_fight;
	public AudioClip		SOUND_flip;
	public AudioClip		SOUND_fouit;
	public AudioClip		SOUND_fouit2;
	public AudioClip		SOUND_get_bonus;
	public AudioClip		SOUND_get_bonus2;
	public AudioClip		SOUND_getready;
	public AudioClip		SOUND_glass;
	public AudioClip		SOUND_go;
	public AudioClip		SOUND_good;
	public AudioClip		SOUND_good_shot;
	public AudioClip		SOUND_gotcha;
	public AudioClip		SOUND_helico;
	public AudioClip		SOUND_hu1;
	public AudioClip		SOUND_hu2;
	public AudioClip		SOUND_humandead;
	public AudioClip		SOUND_laser_shoot;
	public AudioClip		SOUND_lock;
	public AudioClip		SOUND_loop20;
	public AudioClip		SOUND_minosVSalmas;
	public AudioClip		SOUND_minosVSdrakein;
	public AudioClip		SOUND_minosVSexteros;
	public AudioClip		SOUND_minosVSkaliya;
	public AudioClip		SOUND_minosVSorbis;
	public AudioClip		SOUND_missile;
	public AudioClip		SOUND_mission_complete;
	public AudioClip		SOUND_monsterdead;
	public AudioClip		SOUND_monsterdead2;
	public AudioClip		SOUND_monsterpresence;
	public AudioClip		SOUND_ohno;
	public AudioClip		SOUND_passing;
	public AudioClip		SOUND_powerup;
	public AudioClip		SOUND_rlaunch;
	public AudioClip		SOUND_robotpresence;
	public AudioClip		SOUND_rockin;
	public AudioClip		SOUND_shield_enemy;
	public AudioClip		SOUND_shield_hero;
	public AudioClip		SOUND_slide;
	public AudioClip		SOUND_syscheck;
	public AudioClip		SOUND_terrific;
	public AudioClip		SOUND_turbine;
	public AudioClip		SOUND_warningmissile;
	public AudioClip		SOUND_wind;
	// shaders
	public Shader		BlendingNoTextureAdditive_shader;
	public Shader		BlendingNoTextureAlpha_shader;
	public Shader		BossBSImpact_shader;
	public Shader		BossBSRImpact_shader;
	public Shader		BossLDImpact_shader;
	public Shader		CopyOnly_shader;
	public Shader		DiffuseColorAdd_shader;
	public Shader		DiffuseColor_shader;
	public Shader		FlatColorAdd_shader;
	public Shader		FlatColor_shader;
	public Shader		LitedBumpedSpecularReflect_shader;
	public Shader		LitedBumpedSpecular_shader;
	public Shader		LitedBumped_shader;
	public Shader		LitedDiffuseColorBlend_shader;
	public Shader		LitedDiffuseColor_shader;
	public Shader		LitedDiffuseGlow_shader;
	public Shader		LitedDiffuseReflectColor_shader;
	public Shader		LitedDiffuseReflect_shader;
	public Shader		LitedDiffuseSpecular_shader;
	public Shader		LitedDiffuse_shader;
	// textures
	public Texture2D		effectstex0;
	public Texture2D		planetlevel0;
	public Texture2D		stattex0;
	public Texture2D		stattex1;
	public Texture2D		stattex2;

	public float		CurrentBloomIntensity;

	/*****************************************************************************/
	// Enums
	/*****************************************************************************/
	public enum JoyButton : uint		// les bits de runjoy, tels que TheJoyScript les pose
	{
		/// <summary>
		/// Values are the raw TheJoyScript bits, so they can be masked straight against
		/// TheJoyScript.JoyButton or the result of runjoy.
		/// </summary>
		JB_UP = TheJoyScript.JOY_UP,
		JB_DOWN = TheJoyScript.JOY_DOWN,
		/// <summary>
		/// Combines both bits, so masking with it is non-zero when either up or down is pressed.
		/// </summary>
		JB_UPDOWN = TheJoyScript.JOY_UP | TheJoyScript.JOY_DOWN,
		JB_LBUTTON = TheJoyScript.JOY_A
	}

	public enum LanguageType : int
	{
		English = 0,
		French = 1
	}

	/*****************************************************************************/
	// Etat global
	/*****************************************************************************/
	public static GameController	GCO;
	/// <summary>
	/// Stays at boot, where Update skips the phase machine, until Start moves it to the logo phase.
	/// </summary>
	public static PHASE_GAME		PhaseGame = PHASE_GAME.PHASE_boot;
	/// <summary>
	/// False means the current phase's init has not run yet; Update then waits on FreeAsync before
	/// calling InitPhase. Update sets it back to false after FreePhase.
	/// </summary>
	public static bool				InitPhaseGameDone;
	/// <summary>
	/// A phase sets this to leave. The switch only happens once SpeedFade is 0 and ColorFade.a has
	/// reached 1, so the phase must also start a positive fade.
	/// </summary>
	public static bool				WantExit;
	/// <summary>
	/// Change of fade alpha per real second: negative fades in, positive fades out, and Update sets
	/// it to 0 when alpha hits 0 or 1.
	/// </summary>
	public static float				SpeedFade;
	public static Color				ColorFade = new Color(0.0f, 0.0f, 0.0f, 1.0f);
	/// <summary>
	/// The UnloadUnusedAssets operation started at the end of free_game; the next phase's init
	/// waits until its progress reaches 1, then it is cleared.
	/// </summary>
	public static AsyncOperation	FreeAsync;
	/// <summary>
	/// When set at the end of a game, NextPhase sends play to name entry, as it does for zero
	/// energy or time.
	/// </summary>
	public static bool				QuittedGame;
	public static bool				TegraMode = true;
	public static int				ScreenResolutionChanged;

	public static Option_s			DataOption = new Option_s();
	/// <summary>
	/// InitOptions fills 100 default entries with scores from 100000 down to 1000 in steps of 1000.
	/// </summary>
	public static HighScore_s[]		DataHighscore = new HighScore_s[100];
	public static HighScore_s[]		DataHighscoreLocal = new HighScore_s[10];

	// temps
	public static float				DeltaTimeFloat;
	/// <summary>
	/// Wall-clock frame time from realtimeSinceStartup, clamped to 0..0.1 s; it ignores timeScale
	/// and slow motion, which is why fades and the music fade-out use it.
	/// </summary>
	public static float				DeltaTimeFloatReal;
	public static float				DeltaTimeMultiplicateur = 1.0f;
	public static int				VblCounter_Display;
	public static float				VblCounterFloat;
	/// <summary>
	/// Only reaches Time.timeScale on the frame after TimeScaleHasChanged is set; writing TimeSpeed
	/// alone does nothing.
	/// </summary>
	public static float				TimeSpeed = 1.0f;
	public static bool				TimeScaleHasChanged;
	/// <summary>
	/// In the game phase SlowMotion wins over HalfSlowMotion because Update tests it second: with
	/// both set, the factor is 0.1, not 0.5.
	/// </summary>
	public static bool				SlowMotion;
	public static bool				HalfSlowMotion;

	// joystick des menus
	public static uint				Joy;
	/// <summary>
	/// Buttons the menus have already taken; runjoy clears a bit once its button is released, so a
	/// held button is reported only once.
	/// </summary>
	public static uint				JoyRebond;

	// camera, lumieres, sprites
	public static GameObject		TheCamera;
	public static CameraScript		TheCameraScript;
	public static GameObject		TheCamera2D;
	public static GameObject		TheCameraPostEffect;
	public static GameObject		MainLight;
	public static GameObject		LensFlareLight;
	public static Vector3			LensFlarePosition;
	public static SpriteRenderer	SpriteOverlay;
	public static SpriteRenderer	SpriteOverlay2;
	public static SpriteRenderer	SpriteOverlayHexa;
	public static SpriteRenderer	SpriteEffect;
	public static SpriteRenderer	SpritePlanet;
	public static int				maxSpriteDrop = 512;

	// sons
	public static GameObject		AudioSourceMusic;
	public static bool				AudioSourceMusicPaused;
	public static MUSIC				CurrentMusic = MUSIC.MUSIC_none;
	/// <summary>
	/// Sixteen effect sources (1 &lt;&lt; 4); PoolAudioSourceLocked and PoolAudioSourcePaused are
	/// parallel arrays of the same size.
	/// </summary>
	public static GameObject[]		PoolAudioSource = new GameObject[1 << 4];
	public static bool[]			PoolAudioSourceLocked = new bool[1 << 4];
	public static int				CurrentAudioSource;

	// ambiance
	public static Color				OriginalAmbient;
	public static Color				OriginalFog;
	public static Color[]			PaletteSky = new Color[] { new Color(4.5176468f / 15f, 7.451372f / 15f, 14.470589f / 15f, 1f) };
	public static GameObject		SkySphere;
	public static Vector2			SkySphereUV;
	public static Color				SkySphereAjoutColor;
	public static Color				SkyColor;
	public static Color				SkyColorDest;
	public static Color				MainLightColorTarget = Color.white;
	public static float				MainLightIntensity = 1.0f;
	public static float				MainLightIntensityTarget = 1.0f;
	public static Quaternion		MainLightRotationTarget = Quaternion.identity;
	public static bool				UpdateAtmosphere;
	public static float				UpdateAtmosphereSpeed = 1.0f;
	public static Color				CurrentLevelTintExploded;
	public static bool				ModeClignoteLight;
	public static bool				StatusClignoteLight;
	public static short				CompteurClignote;
	public static int				IndexClignote;
	public static short[]			TableClignote = new short[8];
	public static bool				ThunderFlag;
	public static float				ThunderDelay;
	public static bool				VentFlag;
	public static Vector2			VentUV;
	public static float				VentSpeed;
	public static float				VentSpeedDest;
	public static float				VentDelay;
	/// <summary>
	/// -1 means no pool channel is in use; StopAllSFX resets it because it stops every pool source.
	/// </summary>
	public static int				VentChannel = -1;
	public static GameObject		SnowSystem;
	public static float				SnowAjout;
	public static float				SnowIntensity;
	public static GameObject		CendreSystem;
	public static float				CendreAjout;
	public static float				CendreIntensity;
	public static float				LocalGlowCpt;
	public static float				LocalLanterneCpt;
	public static float				LocalLanterneIntensity;
	public static float				LocalLanterneIntensityDest;
	public static Vector2			SkateBlocUV;
	public static bool				EnableFog;
	public static int				ProgressionFogIndex;
	public static int[]				ProgressionFogColor = new int[1000];
	public static int[]				ProgressionFogNearFar = new int[1000];
	public static Color				CurrentColorFog;

	// niveau
	public static int				J_Level = -1;
	public static bool				GameIsAContinueGame;
	public static LevelPathManager	pathManager;
	public static StructManager		myStructManager;
	public static DebrisMeshGenerator	TheDMG;
	public static LockSystem		MissileLockSystem;
	public static GroundGateScript	TheGroundGateScript;
	public static GameObject		TheTerrain;
	public static TerrainScript		TheTerrainScript;
	public static GameObject		TheHeros;
	public static HeroScript		TheHeroScript;
	/// <summary>
	/// Only the first NbDynamicObject slots are in use; free_game destroys exactly those and resets
	/// the count to 0.
	/// </summary>
	public static GameObject[]		DynamicObject = new GameObject[2048];
	public static int				NbDynamicObject;
	/// <summary>
	/// Parallel to PoolEnemyType; free_game destroys every slot and sets its type to -1 to mark it
	/// empty.
	/// </summary>
	public static GameObject[]		PoolEnemy = new GameObject[64];
	public static short[]			PoolEnemyType = new short[64];
	public static GameObject[]		PoolVirtualCollision = new GameObject[64];
	public static int[]				EnemyTypeDebris = new int[64];
	public static int[]				List_Enemy_ID = new int[32];
	public static bool[]			NmiPresentation = new bool[32];
	/// <summary>
	/// The running level's object table, such as level5StaticAndDynamicObjectInfo.taggedObjectInfo;
	/// BigTourelleScript indexes it with its own index to read its progression range.
	/// </summary>
	public static TaggedObjectInfo[]	CurrentStaticAndDynamic;
	public static TaggedSpawnPointInfo[]	CurrentSpawnPoint;
	public static int[]				StaticAndDynamicReferenceIndex;
	public static int[]				DebrisGeneratorIndex;
	public static int				CurrentProgressionStaticDynamic;
	public static int				TotalStaticDynamic;
	public static int				AsteroidDebris;
	public static int				MineDebris;
	public static int				HeroIceDebris;
	/// <summary>
	/// GroundZoneStart and GroundZoneEnd are on the same scale as Heros_Progression;
	/// BigTourelleScript compares them with its table range times 1000.
	/// </summary>
	public static int				GroundZoneStart;
	public static int				GroundZoneEnd;
	/// <summary>
	/// BigTourelleScript only takes the hero while this is -1.
	/// </summary>
	public static int				GroundZoneCheckPoint;
	public static int				GroundNumero;
	/// <summary>
	/// While false, BonusPlasmaGunScript returns to its pool, and BonusScript does so as soon as it
	/// is behind the camera; while true, a bonus left behind stays active.
	/// </summary>
	public static bool				MustBeOnGround;
	public static float				AttackGround;
	public static float				AttackFly;
	public static float				AttackLaserFly;
	public static float				AttackGroundInProgress;
	public static int				Global_Nb_Enemy;
	public static int				Global_Nb_Enenmy_Ground;
	public static int				Maximum_Nb_Enemy;
	public static int				Maximum_Nb_Enemy_Ground;
	public static int				Enemy_Extern_Only;
	public static int				EnemyCounted;
	public static int				EnemyCountedGround;
	public static bool				KillBonus;
	public static int				PowerUp_Delay;
	public static int				OptimEnemy;
	public static int				OptimLightCpt;
	public static int				MultiOptimCpt;
	public static int				WarningMissile;

	// index dans DynamicObject
	public static int				IndexMissile;
	public static int				IndexMissileEnnemy;
	public static int				IndexGreenBullet;
	public static int				IndexRedBullet;
	public static int				IndexBonusGOLD;
	public static int				IndexBonusLIFE;
	public static int				IndexBonusLOCK;
	public static int				IndexBonusSHIELD;
	public static int				IndexBonusPOWER;
	public static int				IndexBonusPlasmaGun;
	public static int				IndexPlasmaGun;
	public static int				IndexShieldEnemy;
	public static int				IndexShieldEnemyGround;
	public static int				IndexLight;
	public static int				IndexExplo1;
	public static int				IndexExplo2;
	public static int				IndexExplo3;
	public static int				IndexExplo4;
	public static int				IndexExplo5;
	public static int				IndexHeatWave;
	public static int				IndexStargate;
	public static int				IndexRayStrike;
	public static int				IndexVirtualCollision;
	public static int				IndexAsteroid;
	public static int				IndexBoss1Missile;
	public static int				IndexFatMama;
	public static int				IndexMine;
	public static int				IndexSnowBall;
	public static int				IndexCruiser;
	public static int				IndexRaylight;
	public static int				IndexBuggy;
	public static int				IndexChopper;
	public static int				IndexHeroIce;

	// le heros
	public static int				Heros_Score;
	public static int				Heros_Score_Display;
	public static int				Heros_Ranking;
	public static int				Heros_Gold;
	/// <summary>
	/// At zero or below, NextPhase ends the game with name entry, and BigTourelleScript no longer
	/// takes the hero.
	/// </summary>
	public static int				Heros_Energy;
	public static int				Heros_Energy_nb;
	public static int				Heros_Shield;
	public static int				Heros_Shield_nb;
	public static int				Heros_Lock;
	public static int				Heros_Lock_nb;
	public static int				Heros_PowerUp;
	public static int				Heros_Skin_Defense;
	public static int				Heros_Skin_Speed;
	public static int				Heros_Skin_Weapon;
	public static int[]				Heros_Super_Weapon = new int[3];
	public static int				Heros_Progression;
	public static int				Heros_TimeLeft;
	public static bool				Heros_Time_Is_On;
	public static bool				Heros_CanShoot;
	/// <summary>
	/// Both bonus scripts ignore contact with the hero while this is false.
	/// </summary>
	public static bool				Heros_CanProcessBonus;
	public static bool				Heros_Mode_ShootThemUp;
	public static bool				Heros_Draw_Overlay;
	public static bool				Heros_Draw_Cinema;
	public static bool				Heros_Draw_Weapon;
	public static bool				Heros_Draw_Boss;
	public static int				Heros_Arrow = -1;
	public static float				Heros_Arrow_Cpt;
	public static int				Heros_stat_nmi_total;
	public static int				Heros_stat_nmi_destroyed;
	public static int				Heros_stat_bonus_total;
	public static int				Heros_stat_bonus_collected;
	public static int				Heros_stat_shoot_total;
	public static int				Heros_stat_shoot_hit;
	public static float				Heros_stat_shoot_in_progress;
	public static int				Heros_stat_dodge_total;
	public static int				Heros_stat_dodge_ok;
	public static float				Heros_stat_dodge_bullet_in_progress;
	public static int				Heros_stat_dodge_last_direction;
	public static bool				Heros_stat_dodge_collision;

	// affichage du HUD
	public static int				LiveRankingPos = 100;
	public static float				CptGO;
	public static bool				GoSoundFlag;
	public static float				WrongWay_Cpt;
	public static float				DisplayCheckpointCpt;
	public static int				PresentationSpriteText = -1;
	public static float				PresentationSlider;
	public static int				BossSpr = -1;
	public static int				BossEnergieCurrent;
	public static int				BossEnergieMax = 1;
	public static float				BossEnergieDisplay;
	public static int				BossEnergieDisplayImpact;
	public static int				Hit_Flag;
	public static int				Hit_Cpt;
	public static int				Hit_Nb;
	public static int				Hit_Bonus;
	public static int				Hit_Bonus_Cpt;
	public static int				Hit_Bonus_Cycle;
	public static int				Commentaire_Flag;
	public static int				Commentaire_Cpt;
	public static int				Commentaire_Phrase;

	/*****************************************************************************/
	// Interne au coeur
	/*****************************************************************************/
	static GameObject		AudioSourceComment;
	static GameObject		AudioSourceBonus;
	static GameObject		AudioSourceUI;
	/// <summary>
	/// Set per source by PauseUnpauseSFX(true) to record which sources were playing, so unpausing
	/// resumes only those.
	/// </summary>
	static bool[]			PoolAudioSourcePaused = new bool[1 << 4];
	static bool				MusicHalfVolume;
	/// <summary>
	/// While set, Update lowers the music volume each frame until StopMusicNow runs.
	/// </summary>
	static bool				MusicFadeOut;
	/// <summary>
	/// -1 matches no resolution index, so the first change-only check always applies.
	/// </summary>
	static int				ScreenResolutionApplied = -1;
	/// <summary>
	/// Previous realtimeSinceStartup reading; Start seeds it so the first frame's real delta stays
	/// small.
	/// </summary>
	static float			LastRealTime;
	/// <summary>
	/// Set while back or pause is held, so ManageBackKey acts once per press, not once per frame.
	/// </summary>
	static bool				BackRebond;

	// La planche de sprites du HUD (couche SpriteOverlay) : la table de la texture interface (interfaceSpriteInfo),
	// completee de sprites vides jusqu'aux numeros que le HUD emploie (l'art manque)
	static SPRSpriteInfo[]	OverlaySpriteInfo = new SPRSpriteInfo[512];

	/*****************************************************************************/
	// Boot
	/*****************************************************************************/
	void Awake()
	{
		// Set in Awake so other scripts can use GCO from their own Start, which Unity runs after
		// every Awake in the scene.
		GCO = this;
		// Keeps Update away from the phase machine until Start has built the audio sources and
		// loaded the options.
		PhaseGame = PHASE_GAME.PHASE_boot;
		InitPhaseGameDone = false;
	}

	void Start()
	{
		int i;

		GCO = this;

		// les cameras
		TheCamera = GameObject.FindWithTag("MainCamera");
		TheCameraScript = TheCamera.GetComponent<CameraScript>();

		TheCameraPostEffect = new GameObject("CameraPostEffect");
		TheCameraPostEffect.AddComponent<Camera>();
		// Copies the main camera's field of view so the post-effect pass frames the scene the same
		// way.
		TheCameraPostEffect.camera.fieldOfView = TheCamera.camera.fieldOfView;
		TheCameraPostEffect.camera.enabled = false;		// rendue a la main par CameraScript

		// HUD camera: orthographicSize 400 makes the view 800 units tall, depth 1 draws it after
		// depth 0 cameras, and clearing only depth keeps the 3D image under the sprites.
		TheCamera2D = new GameObject("Camera2D");
		TheCamera2D.AddComponent<Camera>();
		TheCamera2D.camera.orthographic = true;
		TheCamera2D.camera.orthographicSize = 400.0f;
		TheCamera2D.camera.clearFlags = CameraClearFlags.Depth;
		TheCamera2D.camera.depth = 1.0f;
		// Sees only the SPRITE2D layer, so world objects never show in the HUD pass.
		TheCamera2D.camera.cullingMask = (int)LAYERMASK.SPRITE2D;
		TheCamera2D.layer = (int)LAYER.SPRITE2D;

		// les lumieres
		MainLight = new GameObject("MainLight");
		MainLight.AddComponent<Light>();
		MainLight.light.color = Color.white;
		MainLight.light.intensity = 1.0f;

		// Kept disabled and inactive here and again in free_game, so it only shows while a level
		// turns it on.
		LensFlareLight = new GameObject("LensFlareLight");
		LensFlareLight.AddComponent<Light>();
		LensFlareLight.light.enabled = false;
		LensFlareLight.active = false;

		// Saved so free_game can put the scene's ambient light and fog colour back after a level
		// changes them.
		OriginalAmbient = RenderSettings.ambientLight;
		OriginalFog = RenderSettings.fogColor;

		// les sons : la musique, le pool des effets, les commentaires, les bonus, l'interface
		AudioSourceMusic = NewAudioSource("AudioSourceMusic");
		for (i = 0; i < (1 << 4); i++)
		{
			PoolAudioSource[i] = NewAudioSource("AudioSource" + i);
			PoolAudioSourceLocked[i] = false;
		}
		AudioSourceComment = NewAudioSource("AudioSourceComment");
		AudioSourceBonus = NewAudioSource("AudioSourceBonus");
		AudioSourceUI = NewAudioSource("AudioSourceUI");

		// les options et les scores
		InitOptions();
		if (OptionScript.convert_operator_options_0())
			OptionScript.save_operator_options();		// ancien fichier : on le reecrit au nouveau format
		else
			OptionScript.load_operator_options();

		// Runs after the options load because it reads the saved calibration and control type.
		TheJoyScript.Init();
		TheJoyScript.CalibrationMatrix = DataOption.Calibration;
		TheJoyScript.ChangeController(DataOption.ControlType);

		// Passing false applies the resolution even though nothing has changed yet.
		ApplyScreenResolution(false);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Seeds the real-time clock so the first Update's DeltaTimeFloatReal is the time since
		// Start, not since launch.
		LastRealTime = Time.realtimeSinceStartup;
		VblCounter_Display = 0;
		VblCounterFloat = 0.0f;

		// The screen starts fully black and still; Update then sets SpeedFade to -0.8 when the
		// logo phase starts, a fade-in of 1 / 0.8 = 1.25 s.
		ColorFade.a = 1.0f;
		SpeedFade = 0.0f;
		WantExit = false;
		InitPhaseGameDone = false;
		PhaseGame = PHASE_GAME.PHASE_logo;
	}

	static GameObject NewAudioSource(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<AudioSource>();
		return go;
	}

	// les options par defaut, avant lecture du fichier
	static void InitOptions()
	{
		int i, j;

		DataOption = new Option_s();
		DataOption.LocalPlay = false;
		DataOption.SkipSplashScreen = false;
		DataOption.DifficultyLevel = 1;
		DataOption.MusicVolume = 1.0f;
		DataOption.SfxVolume = 1.0f;
		DataOption.ControlType = 0;
		// Rotation taking the direction (-0.7, 0, -0.7) onto (-1, 0, 0), a 45 degree turn about y,
		// used as the starting tilt calibration.
		DataOption.Calibration = Quaternion.FromToRotation(new Vector3(-0.7f, 0.0f, -0.7f), new Vector3(-1.0f, 0.0f, 0.0f));
		DataOption.TiltSensivity = 0.5f;
		if (Application.systemLanguage == SystemLanguage.Japanese)
			DataOption.Language = (byte)LanguageType.French;
		else
			DataOption.Language = (byte)LanguageType.English;
		DataOption.ScreenResolution = 0;
		// manette USB : A, B, C, pause sur les boutons 0 a 3, les directions sur les axes 0 et 1
		DataOption.UsbControllerRemap[0] = TheJoyScript.TYPE_BUTTON | 0;
		DataOption.UsbControllerRemap[1] = TheJoyScript.TYPE_BUTTON | 1;
		DataOption.UsbControllerRemap[2] = TheJoyScript.TYPE_BUTTON | 2;
		DataOption.UsbControllerRemap[3] = TheJoyScript.TYPE_BUTTON | 3;
		DataOption.UsbControllerRemap[4] = TheJoyScript.TYPE_AXIS | TheJoyScript.NEGATIVE_ACTIVATED | 0;
		DataOption.UsbControllerRemap[5] = TheJoyScript.TYPE_AXIS | TheJoyScript.POSITIVE_ACTIVATED | 0;
		DataOption.UsbControllerRemap[6] = TheJoyScript.TYPE_AXIS | TheJoyScript.NEGATIVE_ACTIVATED | 1;
		DataOption.UsbControllerRemap[7] = TheJoyScript.TYPE_AXIS | TheJoyScript.POSITIVE_ACTIVATED | 1;
		// pas de partie sauvee
		DataOption.J_Level = -1;
		DataOption.AutoSaveIndex = -1;
		DataOption.AutoSaveChanged = false;
		// le robot de depart
		DataOption.ColdStart_Heros_Shield_nb = 160;
		DataOption.ColdStart_Heros_Energy_nb = 160;
		DataOption.ColdStart_Heros_Lock_nb = 160;
		DataOption.ColdStart_Heros_Skin_Defense = 0;
		DataOption.ColdStart_Heros_Skin_Speed = 0;
		DataOption.ColdStart_Heros_Skin_Weapon = 0;
		DataOption.TotalSecondPlayed = 0.0f;
		// 60 × 60 = 3600 seconds, one hour of play.
		DataOption.NextTargetPlayed = 60.0f * 60.0f;
		DataOption.HasRated = false;

		// les tables des scores
		byte[] nom = new byte[] { (byte)'E', (byte)'X', (byte)'Z', (byte)'E', (byte)'U', (byte)'S' };
		for (i = 0; i < DataHighscore.Length; i++)
		{
			DataHighscore[i] = new HighScore_s();
			// Descending defaults: entry 0 gets (100 - 0) × 1000 = 100000 and entry 99 gets 1000.
			DataHighscore[i].Score = (uint)((DataHighscore.Length - i) * 1000);
			for (j = 0; j < 6; j++) DataHighscore[i].Name[j] = nom[j];
			DataHighscore[i].Level = 10;
		}
		for (i = 0; i < DataHighscoreLocal.Length; i++)
		{
			DataHighscoreLocal[i] = new HighScore_s();
			// Same scheme for the local table: (10 - i) × 5000 runs from 50000 down to 5000.
			DataHighscoreLocal[i].Score = (uint)((DataHighscoreLocal.Length - i) * 5000);
			for (j = 0; j < 6; j++) DataHighscoreLocal[i].Name[j] = nom[j];
			DataHighscoreLocal[i].Level = 10;
		}
	}

	/*****************************************************************************/
	// Boucle
	/*****************************************************************************/
	void Update()
	{
		// les temps
		float now = Time.realtimeSinceStartup;
		// A 2 s stall counts as 0.1 s after the clamp, and a backwards clock counts as 0.
		DeltaTimeFloatReal = now - LastRealTime;
		LastRealTime = now;
		if (DeltaTimeFloatReal < 0.0f) DeltaTimeFloatReal = 0.0f;
		if (DeltaTimeFloatReal > 0.1f) DeltaTimeFloatReal = 0.1f;

		// Reset every frame, so slow motion only acts during the game phase, even if a flag stays
		// set in a menu.
		DeltaTimeMultiplicateur = 1.0f;
		if (PhaseGame == PHASE_GAME.PHASE_game)
		{
			if (HalfSlowMotion) DeltaTimeMultiplicateur = 0.5f;
			if (SlowMotion) DeltaTimeMultiplicateur = 0.1f;
		}
		// Example at 60 fps with SlowMotion: 0.0167 × 0.1 = 0.00167 s per frame; the 0.1 s cap
		// still holds when the multiplier is 1.
		DeltaTimeFloat = Time.deltaTime * DeltaTimeMultiplicateur;
		if (DeltaTimeFloat > 0.1f) DeltaTimeFloat = 0.1f;

		if (TimeScaleHasChanged)
		{
			TimeScaleHasChanged = false;
			Time.timeScale = TimeSpeed;
		}

		VblCounter_Display++;
		VblCounterFloat += DeltaTimeFloat;

		// les entrees
		TheJoyScript.Run();
		ManageBackKey();

		// la phase
		if (PhaseGame != PHASE_GAME.PHASE_boot)
		{
			if (!InitPhaseGameDone)
			{
				// Waits for the asset unload begun by free_game; phases freed without starting one
				// leave FreeAsync null and start at once.
				if ((FreeAsync == null) || (FreeAsync.progress >= 1.0f))
				{
					FreeAsync = null;
					WantExit = false;
					ColorFade.a = 1.0f;
					SpeedFade = -0.8f;		// fondu d'entree, la phase peut le changer
					// Runs after the fade defaults are set, so a phase's init can replace them.
					InitPhase();
					InitPhaseGameDone = true;
				}
			}
			else if (WantExit && (SpeedFade == 0.0f) && (ColorFade.a >= 1.0f))
			{
				FreePhase();
				WantExit = false;
				InitPhaseGameDone = false;
				// NextPhase still reads the old PhaseGame, and may itself change J_Level and write
				// the save.
				PhaseGame = NextPhase();
			}
			else UpdatePhase();
		}

		// le fondu
		if (SpeedFade != 0.0f)
		{
			ColorFade.a += SpeedFade * DeltaTimeFloatReal;
			if (ColorFade.a <= 0.0f)
			{
				ColorFade.a = 0.0f;
				SpeedFade = 0.0f;
			}
			if (ColorFade.a >= 1.0f)
			{
				ColorFade.a = 1.0f;
				SpeedFade = 0.0f;
			}
		}

		// la musique qui s'eteint
		if (MusicFadeOut)
		{
			AudioSourceMusic.audio.volume -= DeltaTimeFloatReal * 2.0f * DataOption.MusicVolume;
			if (AudioSourceMusic.audio.volume <= 0.0f) StopMusicNow();
		}

		// sauvegarde differee, hors du jeu
		if (DataOption.AutoSaveChanged && (PhaseGame != PHASE_GAME.PHASE_game))
		{
			DataOption.AutoSaveChanged = false;
			OptionScript.save_operator_options();
		}
	}

	/// <summary>
	/// Skips the frames before init_game has run, when the level does not exist yet.
	/// </summary>
	void LateUpdate()
	{
		if ((PhaseGame == PHASE_GAME.PHASE_game) && InitPhaseGameDone)
			LateUpdate_game();
	}

	// touche retour : pause en jeu, quitter au titre, retour ailleurs
	static void ManageBackKey()
	{
		// Releasing both inputs re-arms the key for the next press.
		if (!Input.GetKey(KeyCode.Escape) && ((TheJoyScript.JoyButton & TheJoyScript.JOY_PAUSE) == 0))		// la touche retour ou le bouton pause de la manette
		{
			BackRebond = false;
			return;
		}
		if (BackRebond) return;
		BackRebond = true;

		// In game the press is always consumed here: it starts a pause only when none is running
		// and no exit is pending, and otherwise does nothing.
		if ((PhaseGame == PHASE_GAME.PHASE_game) && PauseScript.CanPause)
		{
			if ((PauseScript.PauseStatus == 0) && !WantExit)
				PauseScript.StartPause();
			return;
		}
		if (PauseScript.BackIsExit)
		{
			Application.Quit();
			return;
		}
		// Other phases read this flag to go back.
		PauseScript.BackHasBeenPressed = true;
	}

	/*****************************************************************************/
	// Les phases : init_X une fois, update_X chaque frame, free_X a la sortie
	/*****************************************************************************/
	void InitPhase()
	{
		switch (PhaseGame)
		{
			case PHASE_GAME.PHASE_logo:			HyperLogoScript.init_logo("logo.mp4"); break;
			case PHASE_GAME.PHASE_logo_nvidia:	HyperLogoScript.init_logo("nvidia.mp4"); break;
			case PHASE_GAME.PHASE_shader:		WarmShaderScript.init_shader(); break;
			case PHASE_GAME.PHASE_boot_net:		NetScript.init_boot_net(); break;
			case PHASE_GAME.PHASE_intro:		IntroScript.init_intro(); break;
			case PHASE_GAME.PHASE_rate:			RateScript.init_rate(); break;
			case PHASE_GAME.PHASE_title:		TitleScript.init_title(); break;
			case PHASE_GAME.PHASE_option:		OptionScript.init_option(); break;
			case PHASE_GAME.PHASE_tutorial1:	WarningScript.init_warning(100); break;
			case PHASE_GAME.PHASE_tutorial2:	WarningScript.init_warning(101); break;
			case PHASE_GAME.PHASE_tutorial3:	WarningScript.init_warning(102); break;
			case PHASE_GAME.PHASE_tutorial4:	WarningScript.init_warning(103); break;
			case PHASE_GAME.PHASE_calibration:	CalibrationScript.init_calibration(); break;
			case PHASE_GAME.PHASE_net_net:		NetScript.init_net_net(); break;
			case PHASE_GAME.PHASE_show_level:	WarningScript.init_show_level(J_Level); break;
			case PHASE_GAME.PHASE_game:			init_game(); break;
			case PHASE_GAME.PHASE_statrank:		StatRankScript.init_statrank(); break;
			case PHASE_GAME.PHASE_shop:			ShopScript.init_shop(); break;
			case PHASE_GAME.PHASE_epilogue:		EpilogScript.init_epilog(); break;
			case PHASE_GAME.PHASE_name:			NameScript.init_name(); break;
			case PHASE_GAME.PHASE_score_net:	NetScript.init_score_net(); break;
			case PHASE_GAME.PHASE_entry:		EntryScript.init_entry(); break;
			case PHASE_GAME.PHASE_highscore:	HighscoreScript.init_highscore(); break;
			case PHASE_GAME.PHASE_credit:		CreditScript.init_credit(); break;
			case PHASE_GAME.PHASE_end:			Application.Quit(); break;
		}
	}

	/// <summary>
	/// The three network phases share update_net. In the game phase Update_game runs before
	/// myStructManager.Process, so effects that gameplay inserts this frame are processed in the
	/// same frame.
	/// </summary>
	void UpdatePhase()
	{
		switch (PhaseGame)
		{
			case PHASE_GAME.PHASE_logo:
			case PHASE_GAME.PHASE_logo_nvidia:	HyperLogoScript.update_logo(); break;
			case PHASE_GAME.PHASE_shader:		WarmShaderScript.update_shader(); break;
			case PHASE_GAME.PHASE_boot_net:
			case PHASE_GAME.PHASE_net_net:
			case PHASE_GAME.PHASE_score_net:	NetScript.update_net(); break;
			case PHASE_GAME.PHASE_intro:		IntroScript.update_intro(); break;
			case PHASE_GAME.PHASE_rate:			RateScript.update_rate(); break;
			case PHASE_GAME.PHASE_title:		TitleScript.update_title(); break;
			case PHASE_GAME.PHASE_option:		OptionScript.update_option(); break;
			case PHASE_GAME.PHASE_tutorial1:
			case PHASE_GAME.PHASE_tutorial2:
			case PHASE_GAME.PHASE_tutorial3:
			case PHASE_GAME.PHASE_tutorial4:
			case PHASE_GAME.PHASE_show_level:	WarningScript.update_warning(); break;
			case PHASE_GAME.PHASE_calibration:	CalibrationScript.update_calibration(); break;
			case PHASE_GAME.PHASE_game:
				Update_game();
				myStructManager.Process();
				break;
			case PHASE_GAME.PHASE_statrank:		StatRankScript.update_statrank(); break;
			case PHASE_GAME.PHASE_shop:			ShopScript.update_shop(); break;
			case PHASE_GAME.PHASE_epilogue:		EpilogScript.update_epilog(); break;
			case PHASE_GAME.PHASE_name:			NameScript.update_name(); break;
			case PHASE_GAME.PHASE_entry:		EntryScript.update_entry(); break;
			case PHASE_GAME.PHASE_highscore:	HighscoreScript.update_highscore(); break;
			case PHASE_GAME.PHASE_credit:		CreditScript.update_credit(); break;
		}
	}

	/// <summary>
	/// Mirrors InitPhase: each phase's free function runs once when its fade-out has finished,
	/// before NextPhase is chosen.
	/// </summary>
	void FreePhase()
	{
		switch (PhaseGame)
		{
			case PHASE_GAME.PHASE_logo:
			case PHASE_GAME.PHASE_logo_nvidia:	HyperLogoScript.free_logo(); break;
			case PHASE_GAME.PHASE_shader:		WarmShaderScript.free_shader(); break;
			case PHASE_GAME.PHASE_boot_net:
			case PHASE_GAME.PHASE_net_net:
			case PHASE_GAME.PHASE_score_net:	NetScript.free_net(); break;
			case PHASE_GAME.PHASE_intro:		IntroScript.free_intro(); break;
			case PHASE_GAME.PHASE_rate:			RateScript.free_rate(); break;
			case PHASE_GAME.PHASE_title:		TitleScript.free_title(); break;
			case PHASE_GAME.PHASE_option:		OptionScript.free_option(); break;
			case PHASE_GAME.PHASE_tutorial1:
			case PHASE_GAME.PHASE_tutorial2:
			case PHASE_GAME.PHASE_tutorial3:
			case PHASE_GAME.PHASE_tutorial4:
			case PHASE_GAME.PHASE_show_level:	WarningScript.free_warning(); break;
			case PHASE_GAME.PHASE_calibration:	CalibrationScript.free_calibration(); break;
			case PHASE_GAME.PHASE_game:			free_game(); break;
			case PHASE_GAME.PHASE_statrank:		StatRankScript.free_statrank(); break;
			case PHASE_GAME.PHASE_shop:			ShopScript.free_shop(); break;
			case PHASE_GAME.PHASE_epilogue:		EpilogScript.free_epilog(); break;
			case PHASE_GAME.PHASE_name:			NameScript.free_name(); break;
			case PHASE_GAME.PHASE_entry:		EntryScript.free_entry(); break;
			case PHASE_GAME.PHASE_highscore:	HighscoreScript.free_highscore(); break;
			case PHASE_GAME.PHASE_credit:		CreditScript.free_credit(); break;
		}
	}

	// la phase qui suit celle qui se termine
	static PHASE_GAME NextPhase()
	{
		switch (PhaseGame)
		{
			case PHASE_GAME.PHASE_logo:			return PHASE_GAME.PHASE_logo_nvidia;
			case PHASE_GAME.PHASE_logo_nvidia:	return PHASE_GAME.PHASE_shader;
			case PHASE_GAME.PHASE_shader:		return PHASE_GAME.PHASE_boot_net;
			case PHASE_GAME.PHASE_boot_net:		return PHASE_GAME.PHASE_intro;
			case PHASE_GAME.PHASE_intro:		return PHASE_GAME.PHASE_rate;
			case PHASE_GAME.PHASE_rate:			return PHASE_GAME.PHASE_title;
			case PHASE_GAME.PHASE_title:
				// Choice 1 saves the new game at once, before the network phase, so the save
				// starts at the first level; any value outside 0 to 3 goes to the high scores.
				switch (TitleScript.TitleChoix)
				{
					case 0:		return PHASE_GAME.PHASE_net_net;			// continuer
					case 1:											// nouvelle partie : sauvee au debut du premier niveau
						GameToSave(true);
						return PHASE_GAME.PHASE_net_net;
					case 2:		return PHASE_GAME.PHASE_tutorial1;
					case 3:		return PHASE_GAME.PHASE_option;
				}
				return PHASE_GAME.PHASE_highscore;							// la musique est finie : demo
			case PHASE_GAME.PHASE_option:		return PHASE_GAME.PHASE_title;
			case PHASE_GAME.PHASE_tutorial1:	return PHASE_GAME.PHASE_tutorial2;
			case PHASE_GAME.PHASE_tutorial2:	return PHASE_GAME.PHASE_tutorial3;
			case PHASE_GAME.PHASE_tutorial3:	return PHASE_GAME.PHASE_tutorial4;
			case PHASE_GAME.PHASE_tutorial4:	return PHASE_GAME.PHASE_calibration;
			case PHASE_GAME.PHASE_calibration:	return PHASE_GAME.PHASE_title;
			case PHASE_GAME.PHASE_net_net:		return PHASE_GAME.PHASE_show_level;
			case PHASE_GAME.PHASE_show_level:	return PHASE_GAME.PHASE_game;
			case PHASE_GAME.PHASE_game:
				// Tested before the last-level check, so losing on level 50 leads to name entry,
				// not the epilogue.
				if (QuittedGame || (Heros_Energy <= 0) || (Heros_TimeLeft <= 0))
					return PHASE_GAME.PHASE_name;						// perdu ou abandon
				if (J_Level == 50)
				{
					// After level 50 the next code is 100, saved with no restart point before the
					// epilogue.
					J_Level = NextLevel(J_Level);						// 100 : le jeu est fini
					DataOption.AutoSaveIndex = -1;							// sauve fini, sans point de reprise
					GameToSave(true);
					return PHASE_GAME.PHASE_epilogue;
				}
				return PHASE_GAME.PHASE_statrank;
			case PHASE_GAME.PHASE_statrank:		return PHASE_GAME.PHASE_shop;
			case PHASE_GAME.PHASE_shop:
				// The shop is where the level advances: the save records the start of the next
				// level, and AutoSaveIndex -1 clears any restart point inside a level.
				J_Level = NextLevel(J_Level);
				DataOption.AutoSaveIndex = -1;							// sauvegarde au debut du niveau suivant
				GameToSave(true);
				return PHASE_GAME.PHASE_show_level;
			case PHASE_GAME.PHASE_epilogue:		return PHASE_GAME.PHASE_name;
			case PHASE_GAME.PHASE_name:			return PHASE_GAME.PHASE_score_net;
			case PHASE_GAME.PHASE_score_net:	return PHASE_GAME.PHASE_entry;
			case PHASE_GAME.PHASE_entry:		return PHASE_GAME.PHASE_highscore;
			case PHASE_GAME.PHASE_highscore:
				// A broken high-score display returns straight to the title path, skipping the
				// credits.
				if (HighscoreScript.HighScoreBreak) return BackToTitle();
				return PHASE_GAME.PHASE_credit;
			case PHASE_GAME.PHASE_credit:		return BackToTitle();
		}
		return PHASE_GAME.PHASE_title;
	}

	// apres une partie, le titre passe par la demande de note
	static PHASE_GAME BackToTitle()
	{
		if (RateScript.HasPlayed) return PHASE_GAME.PHASE_rate;
		return PHASE_GAME.PHASE_title;
	}

	// l'ordre des niveaux : 10 0 20 1 30 2 40 3 50 100 (NetScript)
	static int NextLevel(int level)
	{
		return NetScript.lineartojlevel(NetScript.jleveltolinear(level) + 1);
	}

	/*****************************************************************************/
	// La phase de jeu
	/*****************************************************************************/
	void init_game()
	{
		PauseScript.PauseStatus = 0;
		PauseScript.BackHasBeenPressed = false;
		PauseScript.BackIsExit = false;
		QuittedGame = false;
		SlowMotion = false;
		HalfSlowMotion = false;

		MaterialManager.ResetMaterialManager();
		PreInstallSpriteOverlay(1000);
		myStructManager = new StructManager();
		TheCameraScript.InitRenderTexture();

		Init_Level();

		// Marks every button as taken, so buttons still held when the game starts stay ignored by
		// runjoy until they are released.
		Joy = 0;
		JoyRebond = 0xFFFFFFFF;
		RateScript.HasPlayed = true;
		// Turned on last, so the back key can only pause once the level is fully built.
		PauseScript.CanPause = true;
	}

	/// <summary>
	/// Undoes init_game: pause is blocked first, sounds stop, then every level object is destroyed
	/// and its static reference cleared, and the render settings are restored.
	/// </summary>
	void free_game()
	{
		int i;

		PauseScript.CanPause = false;
		PauseScript.PauseStatus = 0;
		PauseScript.BackHasBeenPressed = false;
		SlowMotion = false;
		HalfSlowMotion = false;

		StopAllSFX();
		StopComment();
		StopMusicNow();

		myStructManager.FreeAll();
		myStructManager = null;

		if (TheHeroScript != null) TheHeroScript.free_heros();
		if (TheHeros != null) DestroyImmediate(TheHeros);
		TheHeros = null;
		TheHeroScript = null;

		// Only the used slots are visited; a destroyed or missing object still gets its slot
		// nulled.
		for (i = 0; i < NbDynamicObject; i++)
		{
			if (DynamicObject[i] != null) DestroyImmediate(DynamicObject[i]);
			DynamicObject[i] = null;
		}
		NbDynamicObject = 0;
		// 64 is the size of PoolEnemy, PoolEnemyType and PoolVirtualCollision, so each slot is
		// emptied.
		for (i = 0; i < 64; i++)
		{
			if (PoolEnemy[i] != null) DestroyImmediate(PoolEnemy[i]);
			PoolEnemy[i] = null;
			PoolEnemyType[i] = -1;
			if (PoolVirtualCollision[i] != null) DestroyImmediate(PoolVirtualCollision[i]);
			PoolVirtualCollision[i] = null;
		}

		if (TheTerrain != null) DestroyImmediate(TheTerrain);
		TheTerrain = null;
		TheTerrainScript = null;
		if (SkySphere != null) DestroyImmediate(SkySphere);
		SkySphere = null;
		if (SnowSystem != null) DestroyImmediate(SnowSystem);
		SnowSystem = null;
		if (CendreSystem != null) DestroyImmediate(CendreSystem);
		CendreSystem = null;
		TheGroundGateScript = null;

		if (TheDMG != null) TheDMG.DoneWithAllDebris();
		TheDMG = null;

		if (SpriteEffect != null) DestroyImmediate(SpriteEffect);
		SpriteEffect = null;
		if (SpritePlanet != null) DestroyImmediate(SpritePlanet);
		SpritePlanet = null;
		RemoveOverlay2();
		// A negative count removes the HUD layer without building a new one.
		PreInstallSpriteOverlay(-1);
		TheCameraScript.FreeRenderTexture();

		LensFlareLight.light.enabled = false;
		LensFlareLight.active = false;
		RenderSettings.fog = false;
		RenderSettings.ambientLight = OriginalAmbient;
		RenderSettings.fogColor = OriginalFog;
		TheCamera.camera.clearFlags = CameraClearFlags.SolidColor;

		// Started last, once all references are gone so their assets count as unused; the next
		// InitPhase waits for it.
		FreeAsync = Resources.UnloadUnusedAssets();
	}

	// La couche 2D du HUD et des menus (nbquads < 0 : on l'enleve)
	public void PreInstallSpriteOverlay(int nbquads)
	{
		if (SpriteOverlay != null) DestroyImmediate(SpriteOverlay);
		SpriteOverlay = null;
		SpriteOverlayHexa = null;
		if (nbquads < 0) return;

		// Nine drawing layers; by render queue, layer 3 (4009) draws first, then layers 0, 1, 2
		// (4010 to 4012) and layers 4 to 8 (4013 to 4017).
		SpriteRenderer.RenderingParameters[] rp = new SpriteRenderer.RenderingParameters[9];
		rp[0].blending = SpriteRenderer.Blending.Alpha;				rp[0].renderQueue = 4010;	rp[0].autoResetList = true;
		rp[1].blending = SpriteRenderer.Blending.Alpha;				rp[1].renderQueue = 4011;	rp[1].autoResetList = true;
		rp[2].blending = SpriteRenderer.Blending.Alpha;				rp[2].renderQueue = 4012;	rp[2].autoResetList = true;
		rp[3].blending = SpriteRenderer.Blending.NoTextureAlpha;	rp[3].renderQueue = 4009;	rp[3].autoResetList = true;
		rp[4].blending = SpriteRenderer.Blending.NoTextureAdditive;	rp[4].renderQueue = 4013;	rp[4].autoResetList = true;
		rp[5].blending = SpriteRenderer.Blending.Alpha;				rp[5].renderQueue = 4014;	rp[5].autoResetList = true;
		rp[6].blending = SpriteRenderer.Blending.Alpha;				rp[6].renderQueue = 4015;	rp[6].autoResetList = true;
		rp[7].blending = SpriteRenderer.Blending.Additive;			rp[7].renderQueue = 4016;	rp[7].autoResetList = true;
		rp[8].blending = SpriteRenderer.Blending.NoTextureAlpha;	rp[8].renderQueue = 4017;	rp[8].autoResetList = true;

		SpriteOverlay = TheCamera2D.AddComponent<SpriteRenderer>();
		SpriteOverlay.Initialize(SpriteRenderer.CameraType.CameraType2D, nbquads, rp, 2);
		interfaceSpriteInfo.spriteInfo.CopyTo(OverlaySpriteInfo, 0);
		SpriteOverlay.AddInfo(OverlaySpriteInfo, new Texture2D[] { new Texture2D(4, 4) });
		SpriteOverlay.AddInfo();		// pour les boites
		// Both fields point to the same renderer, and both are cleared together at the top of the
		// next call.
		SpriteOverlayHexa = SpriteOverlay;
	}

	/*****************************************************************************/
	// Outils
	/*****************************************************************************/
	// l'enfant de ce nom, n'importe ou sous l'objet
	public static GameObject GetChild(GameObject obj, string name)
	{
		Transform t = obj.transform.Find(name);
		if (t != null) return t.gameObject;
		Transform[] liste = obj.GetComponentsInChildren<Transform>(true);
		foreach (Transform fils in liste)
		{
			if (fils == obj.transform) continue;
			t = fils.Find(name);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	// les boutons du joystick pour les menus : les appuyes que l'appelant n'a pas marques (il marque ce qu'il prend dans JoyRebond)
	public static uint runjoy()
	{
		uint boutons = TheJoyScript.JoyButton;
		JoyRebond &= boutons;			// les boutons relaches sont liberes
		Joy = boutons & ~JoyRebond;
		return Joy;
	}

	/// <summary>
	/// With onlyIfChanged, nothing happens unless DataOption.ScreenResolution differs from the last
	/// one applied.
	/// </summary>
	public static void ApplyScreenResolution(bool onlyIfChanged)
	{
		if (onlyIfChanged && (ScreenResolutionApplied == DataOption.ScreenResolution)) return;
		ScreenResolutionApplied = DataOption.ScreenResolution;
		ScreenResolutionChanged = 2;		// les SpriteRenderer refont leur camera
	}

	/*****************************************************************************/
	// Sauvegarde de la partie (point de reprise) dans les options
	/*****************************************************************************/
	public static void GameToSave(bool force)
	{
		int i;

		DataOption.J_Level = J_Level;
		DataOption.SaveDifficultyLevel = DataOption.DifficultyLevel;
		DataOption.Heros_Score = Heros_Score;
		DataOption.Heros_Ranking = Heros_Ranking;
		DataOption.Heros_Gold = Heros_Gold;
		DataOption.Heros_Shield = Heros_Shield;
		DataOption.Heros_Shield_nb = Heros_Shield_nb;
		DataOption.Heros_Energy = Heros_Energy;
		DataOption.Heros_Energy_nb = Heros_Energy_nb;
		DataOption.Heros_Lock = Heros_Lock;
		DataOption.Heros_Lock_nb = Heros_Lock_nb;
		DataOption.Heros_Skin_Defense = Heros_Skin_Defense;
		DataOption.Heros_Skin_Speed = Heros_Skin_Speed;
		DataOption.Heros_Skin_Weapon = Heros_Skin_Weapon;
		for (i = 0; i < 3; i++)
			DataOption.Heros_Super_Weapon[i] = Heros_Super_Weapon[i];
		for (i = 0; i < 32; i++)
			DataOption.NmiPresentation[i] = NmiPresentation[i];

		DataOption.AutoSaveChanged = true;
		if (force)
		{
			DataOption.AutoSaveChanged = false;
			OptionScript.save_operator_options();
		}
	}

	/// <summary>
	/// Reverse of GameToSave; it also overwrites the current difficulty with the one saved with the
	/// game.
	/// </summary>
	public static void SaveToGame()
	{
		int i;

		J_Level = DataOption.J_Level;
		DataOption.DifficultyLevel = DataOption.SaveDifficultyLevel;
		Heros_Score = DataOption.Heros_Score;
		Heros_Ranking = DataOption.Heros_Ranking;
		Heros_Gold = DataOption.Heros_Gold;
		Heros_Shield = DataOption.Heros_Shield;
		Heros_Shield_nb = DataOption.Heros_Shield_nb;
		Heros_Energy = DataOption.Heros_Energy;
		Heros_Energy_nb = DataOption.Heros_Energy_nb;
		Heros_Lock = DataOption.Heros_Lock;
		Heros_Lock_nb = DataOption.Heros_Lock_nb;
		Heros_Skin_Defense = DataOption.Heros_Skin_Defense;
		Heros_Skin_Speed = DataOption.Heros_Skin_Speed;
		Heros_Skin_Weapon = DataOption.Heros_Skin_Weapon;
		for (i = 0; i < 3; i++)
			Heros_Super_Weapon[i] = DataOption.Heros_Super_Weapon[i];
		for (i = 0; i < 32; i++)
			NmiPresentation[i] = DataOption.NmiPresentation[i];
	}

	/*****************************************************************************/
	// La musique
	/*****************************************************************************/
	public static void PlayMusic(MUSIC music, bool cont = false)
	{
		if (music == MUSIC.MUSIC_none)
		{
			// on laisse s'eteindre la musique
			if (AudioSourceMusic.audio.isPlaying) MusicFadeOut = true;
			else StopMusicNow();
			return;
		}
		if (cont && (CurrentMusic == music) && AudioSourceMusic.audio.isPlaying && !MusicFadeOut) return;

		MusicFadeOut = false;
		AudioSourceMusicPaused = false;
		AudioSourceMusic.audio.Stop();
		AudioSourceMusic.audio.clip = (AudioClip)Resources.Load(music.ToString().Substring(6), typeof(AudioClip));
		// les musiques de niveau et du boss tournent en boucle
		AudioSourceMusic.audio.loop = (music != MUSIC.MUSIC_title) && (music != MUSIC.MUSIC_intro) && (music != MUSIC.MUSIC_introj)
			&& (music != MUSIC.MUSIC_gameover) && (music != MUSIC.MUSIC_credit) && (music != MUSIC.MUSIC_victory);
		AudioSourceMusic.audio.pitch = 1.0f;
		CurrentMusic = music;
		// The volume is set before Play, so a new track starts at the full or half level already
		// chosen.
		UpdateMusicVolume();
		AudioSourceMusic.audio.Play();
	}

	public static void StopMusicNow()
	{
		MusicFadeOut = false;
		AudioSourceMusicPaused = false;
		AudioSourceMusic.audio.Stop();
		CurrentMusic = MUSIC.MUSIC_none;
	}

	public static bool IsMusicPlaying()
	{
		return AudioSourceMusic.audio.isPlaying;
	}

	public static void SetHalfMusicVolume()
	{
		MusicHalfVolume = true;
		UpdateMusicVolume();
	}

	public static void SetNormalMusicVolume()
	{
		MusicHalfVolume = false;
		UpdateMusicVolume();
	}

	/// <summary>
	/// Half volume is half the option value: a MusicVolume of 0.8 plays at 0.4.
	/// </summary>
	public static void UpdateMusicVolume()
	{
		if (MusicHalfVolume) AudioSourceMusic.audio.volume = DataOption.MusicVolume * 0.5f;
		else AudioSourceMusic.audio.volume = DataOption.MusicVolume;
	}

	/*****************************************************************************/
	// Les effets
	/*****************************************************************************/
	public static void StopAllSFX()
	{
		for (int i = 0; i < (1 << 4); i++)
		{
			PoolAudioSource[i].audio.Stop();
			PoolAudioSource[i].audio.loop = false;
			PoolAudioSourceLocked[i] = false;
			PoolAudioSourcePaused[i] = false;
		}
		AudioSourceBonus.audio.Stop();
		VentChannel = -1;
	}

	/// <summary>
	/// Calls must alternate: a second pause in a row reads isPlaying as false for sources already
	/// paused, so the unpause that follows would not resume them. Only the sixteen pool sources are
	/// affected.
	/// </summary>
	public static void PauseUnpauseSFX(bool pause)
	{
		for (int i = 0; i < (1 << 4); i++)
		{
			if (pause)
			{
				PoolAudioSourcePaused[i] = PoolAudioSource[i].audio.isPlaying;
				if (PoolAudioSourcePaused[i]) PoolAudioSource[i].audio.Pause();
			}
			else
			{
				if (PoolAudioSourcePaused[i]) PoolAudioSource[i].audio.Play();
				PoolAudioSourcePaused[i] = false;
			}
		}
	}

	/// <summary>
	/// Stops any comment in progress, so only one plays at a time; its volume is scaled by the
	/// effects volume.
	/// </summary>
	public static void PlayComment(AudioClip n, float volume = 1.0f)
	{
		AudioSourceComment.audio.Stop();
		AudioSourceComment.audio.clip = n;
		AudioSourceComment.audio.volume = volume * DataOption.SfxVolume;
		AudioSourceComment.audio.pitch = 1.0f;
		AudioSourceComment.audio.Play();
	}

	public static void StopComment()
	{
		AudioSourceComment.audio.Stop();
	}

	public static bool IsPlayingComment()
	{
		return AudioSourceComment.audio.isPlaying;
	}

	/// <summary>
	/// One source shared by all bonuses: a new pickup sound cuts off the previous one, at full
	/// effects volume.
	/// </summary>
	public static void PlayBonus(AudioClip n)
	{
		AudioSourceBonus.audio.Stop();
		AudioSourceBonus.audio.clip = n;
		AudioSourceBonus.audio.volume = DataOption.SfxVolume;
		AudioSourceBonus.audio.pitch = 1.0f;
		AudioSourceBonus.audio.Play();
	}

	// les sons de l'interface (jouent aussi pendant la pause)
	public static void PlayUISound(AudioClip n, float volume, float pitch)
	{
		AudioSourceUI.audio.clip = n;
		AudioSourceUI.audio.volume = volume * DataOption.SfxVolume;
		AudioSourceUI.audio.pitch = pitch;
		AudioSourceUI.audio.Play();
	}
}
