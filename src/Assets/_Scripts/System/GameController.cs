/*
 * Holds the in-game part of a partial GameController: the score and option records, the layer,
 * mask, music and phase enums, and the methods that run each frame while a level is played.
 * Update_game exits early while paused. Otherwise it counts down its timers, runs the flicker
 * sequence and the level script chosen by J_Level, and keeps the snow, ash and sky sphere placed
 * around the camera. It then animates each level's shared materials, wind, lighting and thunder,
 * draws the overlay and applies fog by progression. LateUpdate_game runs missile locking and eases
 * the displayed score toward the real one. On quit, options are saved only when AutoSaveChanged is
 * set.
 */
using UnityEngine;

public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// One high-score entry. Name is always allocated as six bytes, and the other fields are single
	/// values.
	/// </summary>
	public class HighScore_s
	{
    	public uint					Score;
    	public byte					Country;
	    public byte[]				Name = new byte[6];
	    public byte					Level;
	    public bool					Nvidia;
	    public byte					EvolutionRobot;
    	public byte					Ranking;
    
	    public HighScore_s()
	    {
	    }
	};

	/// <summary>
	/// Stored options and saved progress. The arrays are created at fixed sizes (8 remap slots, 32
	/// presentation flags, 32-entry enemy and pattern tables, 3 super-weapon slots), so code
	/// indexing them must stay inside those sizes.
	/// </summary>
	public class Option_s
	{
    	public bool					LocalPlay;
    	public byte					Country;
	    public bool					SkipSplashScreen;
    	public byte					DifficultyLevel;
	    public float				MusicVolume;
    	public float				SfxVolume;
    	public bool					ReverseYAxis;
		public byte					ControlType;
	    public int[]				UsbControllerRemap = new int[8];
		public Quaternion			Calibration;
		public float 				TiltSensivity;
		public byte					Language;
		public byte					ScreenResolution;
		public bool[]		 		NmiPresentation = new bool[32];
		public int					Heros_Score;
		public int			 		Heros_Ranking;
		public int					Heros_Gold;
		public int			 		Heros_Shield;
		public int			 		Heros_Shield_nb;
		public int			 		Heros_Energy;
		public int			 		Heros_Energy_nb;
		public int			 		Heros_Lock;
		public int			 		Heros_Lock_nb;
		public int			 		Heros_stat_nmi_total;
		public int			 		Heros_stat_nmi_destroyed;
		public int			 		Heros_stat_bonus_total;
		public int			 		Heros_stat_bonus_collected;
		public int			 		Heros_stat_shoot_total;
		public int			 		Heros_stat_shoot_hit;
		public int			 		Heros_stat_dodge_total;
		public int			 		Heros_stat_dodge_ok;
		public int      			Heros_Skin_Defense;
		public int      			Heros_Skin_Speed;
		public int      			Heros_Skin_Weapon;
		public int					J_Level;
		public byte					SaveDifficultyLevel;
		/// <summary>
		/// OnApplicationQuit reads this flag to decide whether the options must be written to
		/// storage.
		/// </summary>
		public bool					AutoSaveChanged;
		public int					AutoSaveIndex;
		public int					AutoSaveProgression;
        /// <summary>
        /// Several AutoSave fields share names with runtime state read in Update_game, such as
        /// SnowAjout, VentFlag and ThunderFlag.
        /// </summary>
        public Vector3				AutoSavePosSky;
        public float				AutoSaveAttackGround;
        public float				AutoSaveAttackFly;
        public float				AutoSaveAttackLaserFly;
        public float				AutoSaveMainLightIntensityTarget;
        public Quaternion   		AutoSaveMainLightRotationTarget;
        public Color		   		AutoSaveMainLightColorTarget;
        public float				AutoSaveTheHeroScriptCurrentMaxSpeedZ;
        public int					AutoSaveMaximum_Nb_Enemy_Ground;
        public int					AutoSaveMaximum_Nb_Enemy;
        public int					AutoSavegroundMAXtoCome;
        public float				AutoSaveSnowAjout;
        public bool					AutoSaveVentFlag;
        public bool					AutoSaveThunderFlag;
        public Color				AutoSaveambientLight;
		public short[]				AutoSave_table_enemy = new short[32];
		public int[]				AutoSave_table_pattern = new int[32];
		public short[]				AutoSave_table_enemy_ground = new short[32];
		public int					AutoSaveindexBag;
		public int					AutoSavebagNB;
		public int					AutoSaveindexBagGround;
		public int					AutoSavebagNBGround;
		public int					AutoSaveSkyMaxToCome;
		public int					AutoSaveHerosTimeLeft;
		public int					ColdStart_Heros_Shield_nb;
		public int					ColdStart_Heros_Energy_nb;
		public int					ColdStart_Heros_Lock_nb;
		public int      			ColdStart_Heros_Skin_Defense;
		public int      			ColdStart_Heros_Skin_Speed;
		public int      			ColdStart_Heros_Skin_Weapon;
		public int[]				Heros_Super_Weapon = new int[3];
		public float				TotalSecondPlayed;
		public float				NextTargetPlayed;
    	public bool					HasRated;
    	public Option_s()
    	{
    	}
	};

    /// <summary>
    /// Layer indices. LAYERMASK below holds the matching bit for each one, so a change here must be
    /// made in both enums.
    /// </summary>
    public enum LAYER : int
    {
        WATER = 4,
        SPRITE2D = 8,
        SPRITE3D = 9,
        ENEMY = 10,
        HEROS = 11,
        ENEMY_OFFENSIF = 12,
        HEROS_OFFENSIF = 13,
        LEVEL_OBJ = 14,
        ENEMY_AND_ENENY_OFFENSIF = 15,
        SKYBOX = 16,
        ENEMY_GROUND = 17,
        OFFSENSIVE_ALL = 18,
        LEVEL_OBJNoLight = 19,
        NOBOSSDAMAGE = 20
    }

    /// <summary>
    /// Each value is 1 shifted left by the LAYER number of the same name, e.g. ENEMY is layer 10
    /// and 1 &lt;&lt; 10 = 1024. ALL is int.MaxValue, which sets bits 0 to 30.
    /// </summary>
    public enum LAYERMASK : int
    {
        WATER = 16,
        SPRITE2D = 256,
        SPRITE3D = 512,
        ENEMY = 1024,
        HEROS = 2048,
        ENEMY_OFFENSIF = 4096,
        HEROS_OFFENSIF = 8192,
        LEVEL_OBJ = 16384,
        ENEMY_AND_ENENY_OFFENSIF = 32768,
        SKYBOX = 65536,
        ENEMY_GROUND = 131072,
        OFFSENSIVE_ALL = 262144,
        LEVEL_OBJNoLight = 524288,
        NOBOSSDAMAGE = 1048576,
        ALL = 2147483647
    }

    /// <summary>
    /// The values are implicit and start at 0 in declaration order. Inserting or reordering entries
    /// changes the number of every entry after it.
    /// </summary>
    public enum MUSIC : int
    {
        MUSIC_none, 
        MUSIC_level0, 
        MUSIC_title, 
        MUSIC_level1, 
        MUSIC_level2, 
        MUSIC_level3, 
        MUSIC_level2_battle, 
        MUSIC_level4, 
        MUSIC_level5, 
        MUSIC_boss, 
        MUSIC_intro, 
        MUSIC_introj, 
        MUSIC_gameover, 
        MUSIC_stat, 
        MUSIC_credit, 
        MUSIC_victory
    }

    /// <summary>
    /// The values are also implicit and ordered from 0, so anything that stores or compares these
    /// as numbers depends on this order.
    /// </summary>
    public enum PHASE_GAME : int
    {
        PHASE_boot, 
        PHASE_logo, 
        PHASE_logo_nvidia, 
        PHASE_shader, 
        PHASE_boot_net, 
        PHASE_intro, 
        PHASE_rate, 
        PHASE_title, 
        PHASE_option, 
        PHASE_tutorial1, 
        PHASE_tutorial2, 
        PHASE_tutorial3, 
        PHASE_tutorial4, 
        PHASE_calibration, 
        PHASE_net_net, 
        PHASE_show_level, 
        PHASE_game, 
        PHASE_statrank, 
        PHASE_shop, 
        PHASE_epilogue, 
        PHASE_name, 
        PHASE_score_net, 
        PHASE_entry, 
        PHASE_highscore, 
        PHASE_credit, 
        PHASE_end
    }

 
/// <summary>
/// Runs once per frame of play. The order matters: atmosphere lerps run first, then flicker and
/// thunder overwrite the light color, so the flash wins on that frame.
/// </summary>
void Update_game()
{
    int i;
    // Local copies are taken before the pause branch below sets DeltaTimeFloat to zero.
    float GCODeltaTimeFloat = DeltaTimeFloat;
    float GCODeltaTimeFloatReal = DeltaTimeFloatReal;
    
    // While paused, only the pause menu runs. DeltaTimeFloat is zeroed so any other code reading
    // the field this frame sees no elapsed time.
    if (PauseScript.PauseStatus > 0)
    {
		DeltaTimeFloat = 0.0f;
        PauseScript.ManagePause(DeltaTimeFloatReal);
        return;
    }

    // These three countdowns lose elapsed seconds each frame and are clamped at zero, so a value
    // of 0 means nothing is in progress.
    AttackGroundInProgress -= GCODeltaTimeFloat;
	if (AttackGroundInProgress < 0.0f) AttackGroundInProgress = 0.0f;
	Heros_stat_shoot_in_progress -= GCODeltaTimeFloat;
	if (Heros_stat_shoot_in_progress < 0.0f) Heros_stat_shoot_in_progress = 0.0f;
	Heros_stat_dodge_bullet_in_progress -= GCODeltaTimeFloat;
	if (Heros_stat_dodge_bullet_in_progress < 0.0f) Heros_stat_dodge_bullet_in_progress = 0.0f;

	// Flicker sequence. TableClignote[0] holds a long random wait, and entries 1 to 7 hold short
	// ones. Every wait is counted in frames, not seconds.
	if (ModeClignoteLight)
	{
    	// Index 0 starts a new sequence. The light is set on, the long wait is drawn from 20 to
    	// 119 frames, and seven short waits of 1 or 2 frames follow.
    	if (IndexClignote == 0)
    	{
			IndexClignote = 1;
			StatusClignoteLight = true;
			TableClignote[0] = (short) Random.Range(20, 120);
			for (i = 1; i < 8; i ++)
				TableClignote[i] = (short) Random.Range(1, 3);
			CompteurClignote = 0;
		}
		// When the current wait runs out, the light state toggles. Index 1 to 8 gives eight
		// toggles per sequence, an even number, so the light ends lit before index 9 wraps back to
		// 0.
		if (CompteurClignote >= TableClignote[IndexClignote - 1])
		{
			if (StatusClignoteLight) StatusClignoteLight = false;
			else StatusClignoteLight = true;
			
			// The electric sound plays only on the first toggle, when the light goes dark after
			// the long wait. It is placed at a random point 10 units from the camera.
			if (IndexClignote == 1)
				PlayExtra3D(TheCamera.camera.transform.position +
					Random.onUnitSphere * 10.0f,
					SOUND_electro, 0.5f, 1.0f);
			
    		IndexClignote ++;
			CompteurClignote = 0;
    		if (IndexClignote == 9) IndexClignote = 0;
		}
		else CompteurClignote ++;
	}


    // Levels 0 to 3 are sub-stages of level 0, and the later levels are multiples of 10. Any other
    // J_Level value runs no level script.
    switch(J_Level)
    {
        case 0: GameScript.Level0A(); break;
        case 1: GameScript.Level0B(); break;
        case 2: GameScript.Level0C(); break;
        case 3: GameScript.Level0D(); break;
        case 10: GameScript.Level1(); break;
        case 20: GameScript.Level2(); break;
        case 30: GameScript.Level3(); break;
        case 40: GameScript.Level4(); break;
        case 50: GameScript.Level5(); break;
    }
    
    if (SnowSystem != null)
    {
	    // The snow emitter sits 80 up and 250 ahead in camera space. It is not moved during a
	    // camera jump, so it stays put in the world for that time.
	    Vector3 CameraTransform = TheCamera.camera.transform.TransformPoint(0.0f, 80.0f, 250.0f);
        if (!TheCameraScript.JumpInProgress)
        {
        	SnowSystem.transform.position = CameraTransform;
        	SnowSystem.transform.rotation = TheCamera.camera.transform.rotation;
        }
            
        // SnowAjout is a rate per second. Intensity is clamped to 0 to 0.9/1.7 (about 0.53).
        // Reaching either bound zeroes the rate and writes the color, so the material color is
        // updated only at the bounds.
        if (Mathf.Abs(SnowAjout) > 0.0f)
        {
            SnowIntensity += SnowAjout * GCODeltaTimeFloat;
            if (SnowIntensity > 1.0f * 0.9f / 1.7f)
            {
                SnowIntensity = 1.0f * 0.9f / 1.7f;
                SnowAjout = 0.0f;
                SnowSystem.renderer.sharedMaterial.color = new Color(SnowIntensity, SnowIntensity, SnowIntensity, 1.0f);
            }
            if (SnowIntensity < 0.0f)
            {
                SnowIntensity = 0.0f;
                SnowAjout = 0.0f;
                SnowSystem.renderer.sharedMaterial.color = new Color(SnowIntensity, SnowIntensity, SnowIntensity, 1.0f);
            }
        }
    }
        
    if (CendreSystem != null)
    {
        Vector3 CameraTransform;
        // While airborne, the ash emitter is set 1000 ahead of the camera, and on the ground it is
        // set at the camera. Height is forced to 200 either way.
        if (!TheHeroScript.OnGround)
	        CameraTransform = TheCamera.camera.transform.TransformPoint(0.0f, 80.0f, 1000.0f);
        else CameraTransform = TheCamera.camera.transform.TransformPoint(0.0f, 80.0f, 0.0f);
        CameraTransform.y = 200;
        if (!TheCameraScript.JumpInProgress)
        {
        	CendreSystem.transform.position = CameraTransform;
        	CendreSystem.transform.rotation = TheCamera.camera.transform.rotation;
        }
            
        // Same ramp and clamp as the snow above, using CendreAjout and CendreIntensity.
        if (Mathf.Abs(CendreAjout) > 0.0f)
        {
            CendreIntensity += CendreAjout * GCODeltaTimeFloat;
            if (CendreIntensity > 1.0f * 0.9f / 1.7f)
            {
                CendreIntensity = 1.0f * 0.9f / 1.7f;
                CendreAjout = 0.0f;
                CendreSystem.renderer.sharedMaterial.color = new Color(CendreIntensity, CendreIntensity, CendreIntensity, 1.0f);
            }
            if (CendreIntensity < 0.0f)
            {
                CendreIntensity = 0.0f;
                CendreAjout = 0.0f;
                CendreSystem.renderer.sharedMaterial.color = new Color(CendreIntensity, CendreIntensity, CendreIntensity, 1.0f);
            }
        }
    }
    
    if (SkySphere != null)
    {
   		Vector3 CameraTransform = TheCamera.camera.transform.position;
		// For levels 10 to 50, the sky sphere follows the camera horizontally but stays at a
		// height of -600.
		if (J_Level == 50) CameraTransform.y = -600.0f;
  		if (J_Level == 40) CameraTransform.y = -600.0f;
   		if (J_Level == 20) CameraTransform.y = -600.0f;
   		if (J_Level == 30) CameraTransform.y = -600.0f;
   		if (J_Level == 10) CameraTransform.y = -600.0f;
        // The sphere eases toward the camera using real delta time, then is offset against the
        // camera shock vector times 5.
        SkySphere.transform.position = -TheCameraScript.ActualChoc * 5.0f +
        	Vector3.Lerp(SkySphere.transform.position, CameraTransform, 2.0f * GCODeltaTimeFloatReal);
        
        // renderer.material gives this renderer its own material instance. The shared prefab
        // materials below use sharedMaterial instead, which changes every object using that
        // material.
        SkySphere.renderer.material.SetTextureOffset("_BlendTex", SkySphereUV);
        
        if (J_Level < 10)
        {
        	SkySphere.renderer.material.color = SkySphereAjoutColor +
				(MainLight.light.color * 0.2f + SkyColor) * 0.7f;
			
			// In camera mode 1, the sky pitches with level progress (500 degrees over the whole
			// level). Other modes reset its rotation.
			if (TheCameraScript.CameraMode == 1)
		        SkySphere.transform.rotation = Quaternion.Euler(new Vector3( TheHeroScript.Percent_Progression * 500.0f, 0.0f, 90.0f));
		    else SkySphere.transform.rotation = Quaternion.Euler(new Vector3( 0.0f, 0.0f, 0.0f ));

  			if (TegraMode)
  			{
  				// The UV offset is driven by the hero's forward speed against a fixed drift, so it
  				// scrolls one way or the other. At Speed.z = 100 the two cancel: 0.003 × 0.01 ×
  				// 100 = 0.003.
  				SkySphereUV.x += GCODeltaTimeFloat * 0.003f * 0.01f * TheHeroScript.Speed.z;
  				SkySphereUV.x -= GCODeltaTimeFloat * 0.003f;
  			}
        }
        
		 if (J_Level == 10)
		        	SkySphere.renderer.material.color = SkySphereAjoutColor * 0.25f + SkyColor;

    	 if (J_Level == 40)
    	 {
			SkySphere.transform.RotateAround(Vector3.up, -0.01f * GCODeltaTimeFloat);
			Color AddColor = SkySphereAjoutColor;
			AddColor.r = 0.0f;
        	SkySphere.renderer.material.color = AddColor * 3.0f + SkyColor;
        	
			// LocalGlowCpt wraps every 128 units, at 100 per second, for a period of 1.28 s. It is
			// folded into a triangle wave from 0 to 64, scaled to 0 to 1, then raised by 0.8. For
			// example, 96 folds to 32, then 0.5, then 1.3.
			LocalGlowCpt += GCODeltaTimeFloat * 100.0f;		// 128 steps magma
			if (LocalGlowCpt >= 128.0f) LocalGlowCpt -= 128.0f;
			float value = LocalGlowCpt;
			if (value > 64.0f) value = 128.0f - value;
			value /= 64.0f;
			value += 0.8f;
			
			// A new random lantern target (0.2 to 1.0) is drawn every 0.1 s, and the intensity
			// eases toward it.
			LocalLanterneCpt += GCODeltaTimeFloat;
			if (LocalLanterneCpt > 0.1f)
			{
				LocalLanterneCpt -= 0.1f;
				LocalLanterneIntensityDest = Random.Range(0.2f, 1.0f);
			}
			LocalLanterneIntensity = Mathf.Lerp(LocalLanterneIntensity, LocalLanterneIntensityDest, 4.0f * GCODeltaTimeFloat);


        	CrystalPrefab.renderer.sharedMaterial.color = new Color(value, value, value, 1);
        	// The turret prefab gets a red pulse only while the hero is on a turret.
        	if (TheHeroScript.OnTourelle)
        		DefTurretPrefab.renderer.sharedMaterial.color = new Color(value, 0, 0, 1);
  		}

    	 
    	 if (J_Level == 50)
    	 {
			SkySphere.transform.RotateAround(Vector3.up, -0.01f * GCODeltaTimeFloat);
        	SkySphere.renderer.material.color = SkySphereAjoutColor * 0.25f + SkyColor;
        	
			// Same 0.8 to 1.8 glow pulse as level 40. It is applied to the level 50 shared
			// materials.
			LocalGlowCpt += GCODeltaTimeFloat * 100.0f;		// 128 steps magma
			if (LocalGlowCpt >= 128.0f) LocalGlowCpt -= 128.0f;
			float value = LocalGlowCpt;
			if (value > 64.0f) value = 128.0f - value;
			value /= 64.0f;
			value += 0.8f;

        	BlueStonePrefab.renderer.sharedMaterial.color = new Color(value, value, value, 1);
           	{
        		Color color = new Color(value, value, value, 1);
       			L5CastlePrefab.renderer.sharedMaterial.color = color;
       			AlienDeco01Prefab.renderer.sharedMaterial.color = color;
       			L5Base01Prefab.renderer.sharedMaterial.color = color;
       			L5Base05Prefab.renderer.sharedMaterial.color = color;
       			L5Base07Prefab.renderer.sharedMaterial.color = color;
       			L5Base08Prefab.renderer.sharedMaterial.color = color;
       			
	            // The skate block scrolls only while skating forward, and is otherwise dimmed to a
	            // quarter. Once the offset reaches -1, subtracting its floor brings it back into
	            // range: -1.2 - (-2) = 0.8.
	            if ((TheHeroScript.OnSkate == true) && (TheHeroScript.Speed.z >= 0.0f))
	            {
		        	SkateBlockPrefab.renderer.sharedMaterial.color = color;
	            	SkateBlocUV.x -= GCODeltaTimeFloat * 0.25f;
	            	if (SkateBlocUV.x <= -1.0f) SkateBlocUV.x -= Mathf.Floor(SkateBlocUV.x);
	            }
	            else
		        	SkateBlockPrefab.renderer.sharedMaterial.color = color * 0.25f;
       			SkateRingPrefab.renderer.sharedMaterial.color = color;
	            SkateBlockPrefab.renderer.sharedMaterial.SetTextureOffset("_MainTex", SkateBlocUV);
            }
        	
       		if (TheHeroScript.OnTourelle)
  				DefTurretPrefab.renderer.sharedMaterial.color = new Color(value, 0, 0, 1);
        }

   		if (J_Level == 20)
   		{
        	SkySphere.renderer.material.color = SkySphereAjoutColor * 0.25f + SkyColor;
        	
        	// Same folded counter, but with no +0.8 lift, so the derrick and tanker range from 0
        	// to 1.
        	LocalGlowCpt += GCODeltaTimeFloat * 100.0f;		// 128 steps magma
        	if (LocalGlowCpt >= 128.0f) LocalGlowCpt -= 128.0f;
        	float value = LocalGlowCpt;
        	if (value > 64.0f) value = 128.0f - value;
        	value /= 64.0f;
        	DerrickPrefab.renderer.sharedMaterial.color = new Color(value, value, value, 1);
        	TankerPrefab.renderer.sharedMaterial.color = new Color(value, value, value, 1);
       	}

   		if (J_Level == 30)	// Desert
   		{
        	SkySphere.renderer.material.color = SkySphereAjoutColor * 0.25f + SkyColor;
   			
   			// Wind cycles through rising and falling phases. While rising, speed eases toward a
   			// target of 1.0 to 1.1. Once within 0.1 of it and with the delay expired, the target
   			// becomes 0 and an 8 or 9 s delay starts.
   			if (VentFlag)
   			{
	   			VentDelay -= GCODeltaTimeFloat;
	   			if (VentDelay < 0.0f) VentDelay = 0.0f;
	   			if (VentSpeedDest > 0.0f)
	   			{
	   				VentSpeed = Mathf.Lerp(VentSpeed, VentSpeedDest, GCODeltaTimeFloat * 0.5f);
	   				if ((VentSpeed >= (VentSpeedDest - 0.1f)) && (VentDelay == 0.0f) )
	   				{
	   					VentSpeedDest = 0.0f;
	   					VentDelay = Random.Range(8, 10);
	   				}
	   			}
	   			else
	   			{
	   				// While falling, speed snaps to 0 once it is under 0.1, and the blur strength
	   				// is cleared. After the delay expires, a new target and a 6 to 9 s delay are
	   				// drawn. The integer Random.Range excludes its upper bound.
	   				VentSpeed = Mathf.Lerp(VentSpeed, VentSpeedDest, GCODeltaTimeFloat * 0.5f);
	   				if (VentSpeed < (VentSpeedDest + 0.1f))
	   				{
	   					VentSpeed = 0.0f;
						TheTerrainScript.material[0].SetFloat( "_Mul", 0.0f);
	   					L3Rock1Prefab.renderer.sharedMaterial.SetFloat("_Mul", 0.0f);
	   					if (VentDelay == 0.0f)
	   					{
	   						VentSpeedDest = Random.Range(1.0f, 1.1f);
	   						VentDelay = Random.Range(6, 10);
	   					}
	   				}
	   			}
   			}
   			else
   			{
   				// With wind off, the delay is held at 1 s and the speed decays twice as fast as
   				// the falling phase, snapping to 0 under 0.1.
   				VentDelay = 1.0f;
   				VentSpeedDest = 0.0f;
				VentSpeed = Mathf.Lerp(VentSpeed, VentSpeedDest, GCODeltaTimeFloat);
   				if (VentSpeed < (VentSpeedDest + 0.1f)) VentSpeed = 0.0f;
   			}
   			// Blur strength is 400 times the wind speed. Both UV axes advance together, and both
   			// are shifted back by 1 when x passes 1.
   			if (VentSpeed > 0.0f)
   			{
				TheTerrainScript.material[0].SetTextureOffset( "_MainTexBlur", VentUV);
				TheTerrainScript.material[0].SetFloat( "_Mul", 400.0f * VentSpeed);

      			L3Rock1Prefab.renderer.sharedMaterial.SetTextureOffset("_MainTexBlur", VentUV);
       			L3Rock1Prefab.renderer.sharedMaterial.SetFloat("_Mul", 400.0f * VentSpeed);
			
				VentUV.x += VentSpeed * GCODeltaTimeFloat * 0.05f;
	   			VentUV.y += VentSpeed * GCODeltaTimeFloat * 0.05f;
   				if (VentUV.x >= 1.0f)
   				{
   					VentUV.x -= 1.0f;
   					VentUV.y -= 1.0f;
   				}
   				
	   			// A locked audio channel is acquired once, when the wind starts. A negative result
	   			// means no channel was free, so the request repeats next frame.
	   			if (VentChannel < 0)
	   			{
					VentChannel = GetAudioChannelLocked();
	   				if (VentChannel >= 0)
	   				{
					    PoolAudioSource[VentChannel].audio.clip = GCO.SOUND_wind;
					    PoolAudioSource[VentChannel].audio.pitch = 1.0f;
					    PoolAudioSource[VentChannel].audio.volume = 0.0f;
						PoolAudioSource[VentChannel].audio.loop = true;
					    PoolAudioSource[VentChannel].transform.position = TheCamera.transform.position;
						PoolAudioSource[VentChannel].audio.Play();
					}
	   			}
	   			
   				if (VentChannel >= 0)
   				{
	   				// Volume follows wind speed, and pitch rises up to about 1.55 at a speed of
	   				// 1.1.
	   				PoolAudioSource[VentChannel].audio.volume = VentSpeed * 1.0f;
					PoolAudioSource[VentChannel].audio.pitch = 1.0f + VentSpeed * 0.5f;
				}
			}
	   		else
   			{
	   			// When the wind reaches zero, the looping sound stops and its channel is unlocked
	   			// and released, so another sound can use it.
	   			if (VentChannel >= 0)
	   			{
				    PoolAudioSource[VentChannel].audio.Stop();
					PoolAudioSource[VentChannel].audio.loop = false;
					PoolAudioSourceLocked[VentChannel] = false;
					VentChannel = -1;
				}
		   	}
   		}
   		
		// The additive sky color, set high by a thunder flash, fades toward black. Color.Lerp
		// clamps its factor, so a long frame snaps it straight to black.
		SkySphereAjoutColor = Color.Lerp(SkySphereAjoutColor, Color.black, GCODeltaTimeFloat * 5.0f);
		
		while (SkySphereUV.x >= 1.0f) SkySphereUV.x -= 1.0f;
		while (SkySphereUV.y >= 1.0f) SkySphereUV.y -= 1.0f;
		while (SkySphereUV.x <= -1.0f) SkySphereUV.x += 1.0f;
		while (SkySphereUV.y <= -1.0f) SkySphereUV.y += 1.0f;

 		// The lens flare keeps a fixed offset from the camera, which makes it look infinitely far
 		// away.
 		if (LensFlareLight != null)
 			LensFlareLight.transform.position = TheCamera.camera.transform.position + LensFlarePosition;
    }
    
    if (UpdateAtmosphere)
    {
        // The light rotation, intensity and sky color ease toward their targets at
        // UpdateAtmosphereSpeed per second. MainLightIntensity keeps a copy of the light intensity
        // for the next lerp.
        MainLight.transform.rotation = Quaternion.Lerp(MainLight.transform.rotation, MainLightRotationTarget, GCODeltaTimeFloat * UpdateAtmosphereSpeed);
        MainLight.light.intensity = MainLightIntensity = Mathf.Lerp(MainLightIntensity, MainLightIntensityTarget, GCODeltaTimeFloat * UpdateAtmosphereSpeed);
        SkyColor = Color.Lerp(SkyColor, SkyColorDest, GCODeltaTimeFloat * UpdateAtmosphereSpeed);
    }
    // Flicker overrides the light color directly, with 30 percent brightness when off. Otherwise
    // the color eases to its target only while the atmosphere is updating.
    if (ModeClignoteLight)
    {
		if (StatusClignoteLight == false)
			MainLight.light.color = MainLightColorTarget * 0.3f;
		else
			MainLight.light.color = MainLightColorTarget;
	}
    else
    {
		if (UpdateAtmosphere)
	        MainLight.light.color = Color.Lerp(MainLight.light.color, MainLightColorTarget, GCODeltaTimeFloat * UpdateAtmosphereSpeed);
    }
        
    // While thunder is on, a strike check runs every 8 to 19 s, and each check has a one-in-two
    // chance to flash the sky and light and play the explosion sound. While off, the delay is held
    // at 5 s, so the first check comes 5 s after enabling.
    if (ThunderFlag)
    {
		ThunderDelay -= GCODeltaTimeFloat;
	    if (ThunderDelay < 0.0f)
	    {
    		ThunderDelay = Random.Range(8, 20); 
    		if (Random.value > 0.5f)
    		{
				SkySphereAjoutColor.r = SkySphereAjoutColor.g = SkySphereAjoutColor.b = 4.0f;
    			PlayExtra2D(GCO.SOUND_explo, 2.0f, 0.25f);
    			MainLight.light.color = new Color(3.0f, 3.0f, 3.0f, 1);
    		}
    	}
    }
    else ThunderDelay = 5.0f;


	// PowerUp_Delay counts frames, not time.
	PowerUp_Delay ++;


	// During a camera jump, the cinema flag is forced on for this frame only, so the cinema
	// overlay is used instead of the normal one. The saved value is restored right after drawing.
	bool		MemoDraw = Heros_Draw_Cinema;
	if (TheCameraScript.JumpInProgress)
		Heros_Draw_Cinema = true;
	if ((Heros_Draw_Overlay)&&(!Heros_Draw_Cinema)&&(!Heros_Draw_Weapon)&&(!Heros_Draw_Boss))
	    Affiche_Overlay(GCODeltaTimeFloat);
	else if (Heros_Draw_Weapon)
	    Affiche_BackgroundSuperWeapon();
	else if (!Heros_Draw_Boss)
    	Affiche_Overlay_Cinema(GCODeltaTimeFloat);
	Heros_Draw_Cinema = MemoDraw;
 
	SpriteOverlay.SetRenderingParametersIndex(0);
 
 	// Progression is clamped to 0 to 999 and used as a table index. Fog changes only when
 	// progression passes the last applied index, because the index is never lowered here.
 	if (EnableFog)
 	{
 		int				VarProgress;
 		
 		VarProgress = Heros_Progression;
 		if (VarProgress > 999) VarProgress = 999;
 		if (VarProgress < 0) VarProgress = 0;
 		if (VarProgress > ProgressionFogIndex)
 		{
 			float			Near, Far;
 			
 			ProgressionFogIndex = VarProgress;
 			// The fog color is packed as 0xRRGGBB. Near and far are packed as high bits and low
 			// byte, each scaled by 500. For example, 0x0814 gives near 8 × 500 = 4000 and far 20 ×
 			// 500 = 10000.
 			CurrentColorFog.r = (float) (((ProgressionFogColor[ProgressionFogIndex] >> 16) & 255) / 255.0f);
 			CurrentColorFog.g = (float) (((ProgressionFogColor[ProgressionFogIndex] >> 8) & 255) / 255.0f);
 			CurrentColorFog.b = (float) (((ProgressionFogColor[ProgressionFogIndex] >> 0) & 255) / 255.0f);
 			
 			Near = (float) (ProgressionFogNearFar[ProgressionFogIndex] >> 8) * 500;
 			Far = (float) (ProgressionFogNearFar[ProgressionFogIndex] & 255) * 500;
 		
 			CurrentColorFog.a = 1.0f;	// Unity FIX, les couleur sont pas sature d'origine !!!!
 		
 			RenderSettings.fogColor = CurrentColorFog;
			RenderSettings.fogStartDistance = Near;
			RenderSettings.fogEndDistance = Far;
			
			if (TheTerrainScript != null)
			{
				// Terrain draw depth follows the fog end but is capped at 16000.
				float		Contexte = Far;
				if (Contexte > 16000.0f) Contexte = 16000.0f;
				TheTerrainScript.MaximumZ = Contexte;
			}
		}
		RenderSettings.fog = true;
	}
	else RenderSettings.fog = false;
}

/// <summary>
/// Runs after all Update calls each frame. Missile locking is handled first, then the score
/// display.
/// </summary>
void LateUpdate_game()
{
	MissileLockSystem.ManageLock();
    // The displayed score moves up by a quarter of the gap, and by at least 1, so it never passes
    // the real score. A gap of 10 adds 2, and a gap of 3 adds 1. A lower real score is not
    // followed down.
    int		badgestep = Heros_Score - Heros_Score_Display;
    if (badgestep > 0)
    {
        badgestep >>= 2;
        if (badgestep == 0) badgestep = 1;
        Heros_Score_Display += badgestep;
    }
}

void OnApplicationQuit()
{
	// The flag is cleared before saving, so the save runs once per change.
	if (DataOption.AutoSaveChanged)
	{
		DataOption.AutoSaveChanged = false;
		OptionScript.save_operator_options();
	}
}

}
