/*
 * Runs one ground enemy as a per-frame state machine: Awake binds TheType to clip names, playback
 * speeds and bones, Init places and resets it for each appearance near a destination picked around
 * the hero, and Update advances the current Etat. Hits and contacts reach it between frames
 * through ApplyDamage, OnTriggerStay and LevelOBJCollision, which only fill the CurrentDamage and
 * CurrentOBJCollision fields; Update consumes them and LateUpdate clears them. The choisi_etat_*
 * methods switch Etat, reset the Cpt and VarF scratch counters and start a cross-fade, and the
 * matching case in Update's switch counts those values down or up. After the switch Update moves
 * the body by Speed in the CurrentOrientation frame, applies Gravity, pushes it out of path and
 * object overlaps, rests it on the terrain, then refreshes shader, colliders, shield, missile lock
 * and any shot fired this frame.
 */
using UnityEngine;

public class EnemyGroundScript : MonoBehaviour {
	/// <summary>
	/// States held in Etat and dispatched by the switch in Update; a value with no case there, such
	/// as ETAT_jump, gets no per-state logic that frame, only the shared movement and terrain code
	/// after the switch.
	/// </summary>
	public enum StateEnemy {
		ETAT_static				   = 0,
		ETAT_marche_avant         = 1,
		ETAT_marche_arriere       = 2,
		ETAT_course_avant         = 3,
		ETAT_course_arriere       = 4,
		ETAT_decalage_gauche      = 5,
		ETAT_decalage_droit       = 6,
		ETAT_jump                 = 7,
		ETAT_ejecte               = 8,
		ETAT_ejecte_flamme        = 9,
		ETAT_ejecte_flamme_bike   = 10,
		ETAT_ejecte_arrive        = 11,
		ETAT_impact               = 12,
		ETAT_shoot                = 13,
		ETAT_shoot_rafale         = 14,
		ETAT_shoot_rafale2        = 15,
		ETAT_shoot_missile        = 16,
		ETAT_reload_trooper       = 17,
		ETAT_dead1                = 18,
		ETAT_dead2                = 19,
		ETAT_kick                 = 20,
		ETAT_laser                = 21,
		ETAT_coup_de_boule        = 22,
		ETAT_run_fou              = 23,
		ETAT_disapear_to_undeground = 24,
		ETAT_appear_from_undeground = 25
	};

	/// <summary>
	/// Only the choisi_etat_* methods assign this; before the first of them runs it keeps the
	/// default ETAT_static.
	/// </summary>
	StateEnemy Etat;
	/// <summary>
	/// Helper that swaps shaders, collider modes, visibility and texture scrolling for this object;
	/// Init and Update drive it on every appearance and every frame.
	/// </summary>
	ChangeShaderCollider cs;
	/// <summary>
	/// Velocity in the enemy's own frame: Update rotates it by CurrentOrientation and adds Speed*tf
	/// to the position, so a positive z moves toward the facing and the knock-back states push
	/// backwards with a negative z.
	/// </summary>
	Vector3 Speed;

	/// <summary>
	/// Chooses, in Awake, the clip names, bones, sounds and presentation slot of the model, in
	/// do_offensive the attack pattern, and after the switch in Update the bullet, missile or laser
	/// parameters.
	/// </summary>
	public enum TagType {
		TROOPER = 0 ,
		ALIEN,
		QUADRIPOD,
		MECHA,
		DOG,
		MECHA2,
		LAVATROLL,
		GARGOYLE,
		L3MECHA,
		L3WORM
	};

	public TagType TheType;

	/// <summary>
	/// Baseline that PriorityTarget eases back to each frame after hits lower it; the missile lock
	/// receives half of PriorityTarget when the lock is created.
	/// </summary>
	public float TargetPriority = 0.5f;
	/// <summary>
	/// TargetScale and the two offsets go to the missile lock system; TargetOffsetY also lifts the
	/// flame points, the death explosion, the run_fou hit volume and the point from which the enemy
	/// turns toward the hero.
	/// </summary>
	public float TargetScale = 2.0f;
	public float TargetOffsetZ = 0.0f;
	public float TargetOffsetY = 0.0f;

	/// <summary>
	/// When true, Update reads terrain height with GetBaseYN and uses the returned normal as the up
	/// vector when turning; Init sets it to true whenever the hero is on the skate and no shown
	/// code sets it back.
	/// </summary>
	public bool UseNormalTerrain = false;
	/// <summary>
	/// Added to the death and pain cry pitches before they are capped at 4.
	/// </summary>
	public float SoundPITCH = 0.0f;
	
	/// <summary>
	/// Inspector switch for the underground move; Init copies it into CanTeleportV only when the
	/// hero is on foot, so vehicle sections never dig or pop up.
	/// </summary>
	public bool  CanTeleport;
	bool  		 CanTeleportV;

	/// <summary>
	/// Lets choisi_etat_static take off at random; only the GARGOYLE case in Awake names the flying
	/// clip this needs.
	/// </summary>
	public bool  CanFly;
	/// <summary>
	/// HasSoundPresence turns on managePresence; CptSoundPresence is its timer in seconds.
	/// </summary>
	bool		 HasSoundPresence;
	float		 CptSoundPresence;
	/// <summary>
	/// While true, the walking and running states pull the height toward BaseY + 50 and the kick
	/// toward BaseY + 25 with Gravity held at zero, movement states swap their clip for
	/// ANIME_flying, and running plays no step sounds.
	/// </summary>
	bool		 IsFlyingNow;

	//****************************
	//DEFINITION DES ANIME STATES
	//****************************
	string ANIME_static;
	/// <summary>
	/// Clip names looked up in anime; Awake fills them per TagType, reusing one clip for several
	/// roles when a model lacks one, and ANIME_reload stays null except for TROOPER, which the
	/// shoot and kick states check before queuing it.
	/// </summary>
	string ANIME_static2;
	string ANIME_marche_avant;
	string ANIME_marche_arriere;
	string ANIME_course_avant;
	string ANIME_course_arriere;
	string ANIME_decalage_gauche;
	string ANIME_decalage_droit;
	string ANIME_jump;
	string ANIME_ejecte;
	string ANIME_impact;
	string ANIME_shoot;
	string ANIME_shoot2;
	string ANIME_reload;
	string ANIME_dead1;
	string ANIME_dead2;
	string ANIME_flying;
	string ANIME_takeoff;
	string ANIME_landing;

	/// <summary>
	/// Knock-back settings: ForceEjecteZ becomes a backward Speed.z and the gravity values become
	/// the starting upward Gravity; with Update taking 256 per second, 128 rises for 0.5 s to about
	/// 32 units and 256 rises for 1 s to about 128 units.
	/// </summary>
	public float ForceEjecteGravityKick = 128.0f;
	public float ForceEjecteGravityFlamme = 256.0f;
	public float ForceEjecteZ = 200.0f;
	
	/// <summary>
	/// Heading that Speed is expressed in and that the look-at code turns; the drawn rotation is
	/// CurrentOrientation times ExtraRotation.
	/// </summary>
	Quaternion CurrentOrientation;
	/// <summary>
	/// Added tilt or spin for hits, ejects and digging, eased back to identity by most states; it
	/// changes only the drawn rotation, not the direction Speed moves in.
	/// </summary>
	Quaternion ExtraRotation;

	Animation  anime;
	/// <summary>
	/// Per-clip speeds saved by PauseScript on the first paused frame and given back on the first
	/// frame after; AnimePaused makes each of these happen once.
	/// </summary>
	float[]    AnimeSpeed;
	bool       AnimePaused;

	/// <summary>
	/// Phase or frame counter of the current state; most choisi_etat_* methods reset it to 0.
	/// </summary>
	int       	 Cpt;
	/// <summary>
	/// Milliseconds left before a new destination is drawn; Update subtracts the frame time in ms
	/// and many state exits set it to 0 to force a new pick on the next frame.
	/// </summary>
	int       	 TargetValidCpt;
	/// <summary>
	/// Polar placement of the destination around the hero, read by calcul_destination: distance in
	/// units and angle in degrees from the hero's forward.
	/// </summary>
	float	  	 TargetDistance;
	float	  	 TargetAngle;

	/// <summary>
	/// Bounds of the random TargetDistance; in the static state a hero more than twice
	/// RangeAttackFar away forces an immediate new destination.
	/// </summary>
	public float RangeAttackNear = 50.0f;
	public float RangeAttackFar = 100.0f;
	
	/// <summary>
	/// Target point on the ground, projected on the path and terrain in calcul_destination.
	/// </summary>
	Vector3	  Destination;
	/// <summary>
	/// Horizontal XZ distance to Destination, refreshed at the start of each Update and read by
	/// manage_deplacement.
	/// </summary>
	float     DistanceDestination;
	
	/// <summary>
	/// Kick hit volume settings, the ...1 values for AttackNumber 1 and the ...2 values for 2,
	/// passed to SetVirtualCollision during the kick state.
	/// </summary>
	public int KickAttackRadius1 = 15;
	public int KickAttackRadius2 = 15;
	public int KickAttackSound1  = -1;
	public int KickAttackSound2  = -1;
	public int ForceKick1 = 8;
	public int ForceKick2 = 8;

	/// <summary>
	/// Target speeds given to manage_deplacement for running, walking and strafing; SpeedRun is
	/// also the base of the run_fou dash.
	/// </summary>
	public float SpeedRun = 200.0f;
	public float SpeedWalk = 20.0f;
	public float SpeedDecal = 20.0f;

	/// <summary>
	/// Hit points before the level bonus added in Init.
	/// </summary>
	public int StartLife = 30;
	/// <summary>
	/// Scales how fast overlap with other objects pushes the enemy away: the per-frame blend factor
	/// is tf * average penetration * this value.
	/// </summary>
	public float CoefDifficileABouger = 50.0f;

	/// <summary>
	/// Taken from the first SphereCollider found in Awake, else 1 and the origin; used for object
	/// contacts, the shield, flame points and smoke size.
	/// </summary>
	float	  Radius = 1.0f;
	Vector3   Center = Vector3.zero;

	/// <summary>
	/// Vertical speed in units per second, positive up; Update adds Gravity*tf to the height,
	/// subtracts 256 per second and zeroes it on landing.
	/// </summary>
	float	  Gravity;
	
	/// <summary>
	/// Scratch values whose meaning depends on the state: VarF[0] is usually a wait or progress
	/// timer, VarF[1] and VarF[2] per-attack delays, VarF[3] and VarF[4] kick slide values, VarF[7]
	/// the kick duration or the death fade alpha.
	/// </summary>
	float[] VarF = new float[8];
	int[]   VarI = new int[8];

	/// <summary>
	/// Path tracking for the enemy's position, updated every frame before the path collision;
	/// pathDataDestination does the same for Destination; Init seeds both from the hero.
	/// </summary>
	MovementPathData  pathData = new MovementPathData();
	MovementPathData  pathDataDestination = new MovementPathData();
	
	/// <summary>
	/// HasShield is fixed per type in Awake; TheShield is a pooled object borrowed in Init and
	/// handed back when Shield_Energy runs out or the enemy is removed.
	/// </summary>
	bool	 HasShield;
	GameObject TheShield;
	ShieldEffectScript TheShieldScript;
	
	/// <summary>
	/// Bone whose height sets where the feet rest; when null the root itself rests GuardBaseY above
	/// the terrain.
	/// </summary>
	GameObject   FootStep;

	// 1 = kick1 ,   0 vers bas      1 = kick2 vs haut
	GameObject[] TheBoneKicks = new GameObject[2];
	/// <summary>
	/// Per attack, which TheBoneKicks entry hits: 0 or 1 pick it directly, 2 alternates between
	/// both on every display frame.
	/// </summary>
	int   [] KickBonesType = new int   [2];
	/// <summary>
	/// Seconds after the kick delay during which the hit volume stays active.
	/// </summary>
	float [] KickBonesEndTime = new float[2];
	/// <summary>
	/// Delay value handed to the hit volume when it is first set up.
	/// </summary>
	float [] KickBonesDelay = new float[2];
	/// <summary>
	/// Length of the kick state in seconds, the attack clip's length divided by its playback speed;
	/// for example a 1.2 s clip at speed 2 lasts 0.6 s.
	/// </summary>
	float [] KickBonesDuree = new float[2];
	
	/// <summary>
	/// Muzzle objects picked by AttackNumber - 1 in fire_bullet; TheGun[2] is the missile owner,
	/// set only for MECHA2.
	/// </summary>
	GameObject [] TheGun = new GameObject [4];

	/// <summary>
	/// 1 or 2; selects the attack clip, the gun or kick bone, and which VarF delay slot the attack
	/// state counts.
	/// </summary>
	int       AttackNumber;
	/// <summary>
	/// Hit points; Update clamps them at 0, and 0 sends a landed eject into the death state.
	/// </summary>
	int       Life;
	
	/// <summary>
	/// Shield hit points; while above 0 hits are taken from the shield script instead of
	/// CurrentDamage and the body collider is off.
	/// </summary>
	int   		  Shield_Energy;
	
	/// <summary>
	/// Damage inbox filled between Updates: ApplyDamage adds forces and flags, OnTriggerStay can
	/// add a 1000 flame hit, and LateUpdate clears all of it.
	/// </summary>
	int		  CurrentDamage       = 0;
	bool	  CurrentDamageEject  = false;
	bool	  CurrentDamageFlamme  = false;
	bool	  CurrentDamageSlowMotion  = false;
	Vector3	  CurrentDamagePos = Vector3.zero;
	bool	  CurrentDamageMissile = false;
	/// <summary>
	/// Contacts reported through LevelOBJCollision this frame; at most 16 are kept and later ones
	/// are dropped until the next clear.
	/// </summary>
	int		  CurrentOBJCollision = 0;
	Vector3   []	 CurrentOBJCollisionPos = new Vector3 [16];
	float	  []	 CurrentOBJCollisionPenetration = new float [16];
	
	/// <summary>
	/// Terrain height under the enemy this frame.
	/// </summary>
	float     BaseY;
	/// <summary>
	/// Height above the terrain where the feet rest; the death state sinks it and Init restores it
	/// from CopyGuardBaseY.
	/// </summary>
	public float GuardBaseY;
	/// <summary>
	/// Set by the terrain step when the feet touch down; ejects and drops end only once it is true
	/// and Gravity has reached 0.
	/// </summary>
	bool      FeetOnGround;

	/// <summary>
	/// Sixteen random points inside the body sphere, drawn as flame sprites while burning.
	/// </summary>
	Vector3 []OffsetFlamme = new Vector3[16];
	/// <summary>
	/// Flash colour for this frame; Update sets Flat_R to -1 first, and a negative red keeps the
	/// original shader.
	/// </summary>
	float   Flat_R;
	float   Flat_G;
	float   Flat_B;
	
	/// <summary>
	/// Path percentage times 1000 as an integer, refreshed from pathData.
	/// </summary>
	int   	 Progression;
	/// <summary>
	/// Reset to true at the top of each Update and cleared by the eject, dig and death states;
	/// ApplyDamage ignores hits while it is false and the colliders follow it.
	/// </summary>
	bool  	 Touchable;
	
	/// <summary>
	/// Slot and id in the missile lock system, -1 when no lock is held.
	/// </summary>
	int   	 LockIndex = -1;
	int   	 LockID   = -1;

	/// <summary>
	/// Copied from cs each frame; attacks and several states end early when it turns false.
	/// </summary>
	public bool IsVisible;
	/// <summary>
	/// Up vector for turning; follows the terrain normal only when UseNormalTerrain is set.
	/// </summary>
	Vector3 LastVectorUP = Vector3.up;
	
	Component [] LISTtransforms;

	//COUNTER ENERVE
	float	   Enerve;

	// VARIABLE CYLINDER D'ATTAQUE
	GameObject VC;
	VirtualCollisionScript VCs;
	int 	   VirtualCollisionTimeoutCpt;

	//Gestion LASER
	LaserScript TheLaserScript;


	// GESTION PRESENTATION NMI
	int PresentationSpr = -1;
	float PresentationPosY = 30.0f;
	float PresentationLookY = 20.0f;
	/// <summary>
	/// Pick which landing, step and death sounds play.
	/// </summary>
	bool IsHuman   = false;
	bool IsAnimal  = false;
	bool IsRobot   = false;
	/// <summary>
	/// Step timer for the run sounds; SoundRunValue is the period in seconds and -1 turns the
	/// sounds off.
	/// </summary>
	float CptSoundRun = 0.0f;
	float SoundRunValue = 0.0f;
	
	/// <summary>
	/// Restores GuardBaseY on each Init after the death state sank it.
	/// </summary>
	float CopyGuardBaseY;
	/// <summary>
	/// Seconds during which a gate clamp returned true: grows by tf on such frames, halves on every
	/// other frame, and above 3 starts coup_de_boule.
	/// </summary>
	float CoinceCPT = 0.0f;
	/// <summary>
	/// Current lock priority, lowered by hits and eased back to TargetPriority.
	/// </summary>
	float PriorityTarget = 0.0f;
	
	/// <summary>
	/// Makes DeleteNMI move this enemy from the live count to the counted total only once per
	/// appearance.
	/// </summary>
	bool   AlreadyCounted = false;
	bool   TheOnePresented = false;
	bool   IsHidden;
	
	/// <summary>
	/// Texture offset for LAVATROLL, wrapped into the 0 to 1 range by manageExtra.
	/// </summary>
	Vector2 UVScroll = new Vector2(0,0);	

	/// <summary>
	/// Lets ShowImpactPoint jump the camera once; set again on any frame the enemy is Touchable.
	/// </summary>
	bool  CanBeCameraJumped = false;

	StateEnemy old = StateEnemy.ETAT_coup_de_boule;
	
	//IMPORTANT : a chaque level change ,  les ennemis se reinit
	void Awake()
	{
		// Cached once; calcul_destination and the path collision in Update use it.
		pm = GameController.pathManager;

		Center = Vector3.zero;
		Radius = 1.0f;
		
		// Radius and Center come from the first SphereCollider found; without one the defaults
		// above stay.
		SphereCollider sc = GetComponentInChildren<SphereCollider>();
		if(sc == null)
		{
			sc = GetComponent<SphereCollider>();
		}
		if(sc != null)
		{
			Radius = sc.radius;
			Center = sc.center;
		}
		// Created here so Init and Update can rely on it on every appearance.
		cs = new ChangeShaderCollider(gameObject , "enemy" , GetInstanceID() , ChangeShaderCollider.ShaderType.LITEDDIFFUSESPECULAR , false);

		
		// Only LAVATROLL uses the light, flickering it in manageExtra; lightbasecolor keeps the
		// colour the flicker scales from.
		l = gameObject.GetComponentInChildren<Light>();
		if( l )
		{
			lightbasecolor = l.color;
		}
		lcpt = 0.0f;
	
	
		// Defaults for every type: a 1 s kick hit window and a delay of 1; LAVATROLL and GARGOYLE
		// lower the delay to 0.5.
		KickBonesEndTime[0]=KickBonesEndTime[1]=1.0f;
		KickBonesDelay[0] =  KickBonesDelay[1] = 1.0f;

		anime = GetComponentInChildren<Animation>();
	
		// Cleared so clips a type does not name stay null.
		ANIME_static   = null;
	
		ANIME_marche_avant   = null;
		ANIME_marche_arriere = null;

		ANIME_decalage_gauche = null;
		ANIME_decalage_droit  = null;

		ANIME_jump   = null;
		ANIME_impact = null;
		ANIME_shoot = null;

		ANIME_dead1 = null;
		ANIME_dead2 = null;
		ANIME_reload = null;
		ANIME_shoot2 = null;

		ANIME_takeoff = null;
		ANIME_landing= null;
		ANIME_flying = null;

		TheGun[0] = null;
		TheGun[1] = null;

		TheBoneKicks[0] = null;
		TheBoneKicks[1] = null;
		FootStep     = null;
		
		// Types that set HasShield to false below never get a shield; QUADRIPOD, MECHA, MECHA2 and
		// L3MECHA keep it.
		HasShield = true;
		
		// Each case names its clips, then sets wrap mode and speed through anime[name], which is
		// null for a clip the model lacks, so every name indexed here must exist on the Animation.
		switch(TheType)
		{
			case TagType.TROOPER:
				ANIME_static           = "idle";
				ANIME_course_avant     = "run fw";
				ANIME_course_arriere   = "run bw";
				ANIME_marche_avant     = "walk fw";
				ANIME_marche_arriere   = "walk bw";
				ANIME_decalage_gauche  = "strafe l";
				ANIME_decalage_droit   = "strafe r";
				ANIME_jump             = "jump"; 
				ANIME_impact           = "hit";
				ANIME_shoot            = "shoot";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_reload           = "reload";
				
				ANIME_ejecte = ANIME_jump;
				ANIME_shoot2 = ANIME_shoot;
		
				// Loop keeps idle and movement clips cycling; Once lets anime.isPlaying fall to
				// false so the shoot and death states can see the clip end; ClampForever holds the
				// last frame of the hit pose.
				anime[ANIME_static].wrapMode = WrapMode.Loop;
				anime[ANIME_static].speed = 1.0f;

				ANIME_static2 = ANIME_static;

				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 1.5f;
				anime[ANIME_course_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_course_arriere].speed = 1.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 1.0f;
				anime[ANIME_marche_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_marche_arriere].speed = 1.0f;

				anime[ANIME_decalage_gauche].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_gauche].speed = 1.0f;
				anime[ANIME_decalage_droit].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_droit].speed = 1.0f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;

				anime[ANIME_ejecte].wrapMode           = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.0f;

				anime[ANIME_shoot].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot].speed = 1.0f;

				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;
				
				anime[ANIME_reload].wrapMode              = WrapMode.Once;
				anime[ANIME_reload].speed = 1.0f;
				
				// Both attack numbers fire from the same hand.
				TheGun[0] = GetChild("Bip01 R Hand");
				TheGun[1] = TheGun[0];
				
				IsHuman = true;
				IsAnimal = false;
				IsRobot = false;

				// -1 turns off the run step sounds for this type.
				SoundRunValue = -1;

				PresentationSpr = 1;
			   
				HasShield  = false;
				
				break;
			case TagType.ALIEN:

				ANIME_static           = "idle";
				ANIME_static2          = "idle2";
				ANIME_course_avant     = "run fw";
				ANIME_course_arriere   = "run fw";
				ANIME_marche_avant     = "walk fw";
				ANIME_marche_arriere   = "walk bw";
				ANIME_decalage_gauche  = "walk fw";
				ANIME_decalage_droit   = "walk fw";
				ANIME_jump             = "jump"; 
				ANIME_impact           = "jump";
				ANIME_shoot            = "shoot";
				ANIME_shoot2           = "shoot2";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_ejecte           = ANIME_jump;
				
				anime[ANIME_static].wrapMode = WrapMode.Loop;
				anime[ANIME_static].speed = 1.0f;

				anime[ANIME_static2].wrapMode = WrapMode.Loop;
				anime[ANIME_static2].speed = 1.0f;

				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 1.5f;
				anime[ANIME_course_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_course_arriere].speed = 1.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 1.0f;
				anime[ANIME_marche_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_marche_arriere].speed = 1.0f;

				anime[ANIME_decalage_gauche].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_gauche].speed = 1.0f;
				anime[ANIME_decalage_droit].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_droit].speed = 1.0f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;

				anime[ANIME_ejecte].wrapMode           = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.0f;

				anime[ANIME_shoot].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot].speed = 2.0f;
				// The kick state lasts the clip's real play time, its length divided by the
				// playback speed of 2.
				KickBonesDuree[0] = anime[ANIME_shoot].length/2.0f;
				
				anime[ANIME_shoot2].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot2].speed = 2.0f;
				KickBonesDuree[1] = anime[ANIME_shoot2].length/2.0f;
				
				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;
				
				TheBoneKicks[0] = GetChild("Bip01 L Hand");
				TheBoneKicks[1] = GetChild("Bip01 R Hand");
				
				// Attack 1 hits with the left hand, attack 2 alternates between both hands.
				KickBonesType[0] = 0;
				KickBonesType[1] = 2;
				IsHuman = false;
				IsAnimal = true;
				IsRobot = false;
				
				SoundRunValue = -1;

				
				PresentationSpr = 4;
				PresentationPosY = 20.0f;
				
				HasShield  = false;
				
				break;
			case TagType.QUADRIPOD:
				ANIME_static           = "idle";
				ANIME_static2          = "idle2";
				ANIME_course_avant     = "run fw";
				ANIME_course_arriere   = "run fw";
				ANIME_marche_avant     = "walk fw";
				ANIME_marche_arriere   = "walk bw";
				ANIME_decalage_gauche  = "strafe l";
				ANIME_decalage_droit   = "strafe r";
				ANIME_jump             = "hit2"; 
				ANIME_impact           = "hit3";
				ANIME_shoot            = "shoot";
				ANIME_shoot2           = "shoot2";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_ejecte           = ANIME_jump;
				
				anime[ANIME_static].wrapMode = WrapMode.ClampForever;
				anime[ANIME_static].speed = 1.0f;

				anime[ANIME_static2].wrapMode = WrapMode.ClampForever;
				anime[ANIME_static2].speed = 1.0f;
				
				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 2.0f;
				anime[ANIME_course_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_course_arriere].speed = 2.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 1.0f;
				anime[ANIME_marche_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_marche_arriere].speed = 1.0f;

				anime[ANIME_decalage_gauche].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_gauche].speed = 1.0f;
				anime[ANIME_decalage_droit].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_droit].speed = 1.0f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;

				anime[ANIME_ejecte].wrapMode           = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 0.5f;

				anime[ANIME_shoot].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot].speed = 1.0f;

				anime[ANIME_shoot2].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot2].speed = 1.0f;

				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;

				TheGun[0] = GetChild("Bip01");
				TheGun[1] = TheGun[0];

				IsHuman = false;
				IsAnimal = false;
				IsRobot = true;
				SoundRunValue = 0.5f;
				
				PresentationSpr = 3;
				
				break;
			case TagType.MECHA:
				// The rest clips use a shutdown pose played at quarter speed and held on its last
				// frame.
				ANIME_static           = "shutdown";
				ANIME_static2          = "shutdown";
				ANIME_course_avant     = "run fw";
				ANIME_course_arriere   = "run fw";
				ANIME_marche_avant     = "walk fw";
				ANIME_marche_arriere   = "walk bw";
				ANIME_decalage_gauche  = "strafe l";
				ANIME_decalage_droit   = "strafe r";
				ANIME_jump             = "hit2"; 
				ANIME_impact           = "hit3";
				ANIME_shoot            = "shoot4";
				ANIME_shoot2           = "shoot2";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_ejecte           = "eject";
				
				anime[ANIME_static].wrapMode = WrapMode.ClampForever;
				anime[ANIME_static].speed = 0.25f;
				
				anime[ANIME_static2].wrapMode = WrapMode.ClampForever;
				anime[ANIME_static2].speed = 0.25f;
				
				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 2.0f;
				anime[ANIME_course_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_course_arriere].speed = 2.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 2.0f;
				anime[ANIME_marche_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_marche_arriere].speed = 2.0f;

				anime[ANIME_decalage_gauche].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_gauche].speed = 2.0f;
				anime[ANIME_decalage_droit].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_droit].speed = 2.0f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;

				anime[ANIME_ejecte].wrapMode           = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.5f;

				anime[ANIME_shoot].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot].speed = 0.5f;

				anime[ANIME_shoot2].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot2].speed = 0.5f;

				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;

				// The feet rest by this bone's height, through the terrain step in Update.
				FootStep = GetChild("Bip01 Footsteps");			

				TheGun[0] = GetChild("gun_left");
				TheGun[1] = GetChild("gun_right");

				IsHuman = false;
				IsAnimal = false;
				IsRobot = true;
				
				SoundRunValue = 0.5f;

				PresentationSpr = 2;
				
				HasSoundPresence = true;

				break;
			case TagType.DOG:
				ANIME_static           = "idle";
				ANIME_static2           = "idle";
				ANIME_course_avant     = "run";
				ANIME_course_arriere   = "run";
				ANIME_marche_avant     = "walk";
				ANIME_marche_arriere   = "walk";
				ANIME_decalage_gauche  = "walk";
				ANIME_decalage_droit   = "walk";
				ANIME_jump             = "hit2"; 
				ANIME_impact           = "hit1";
				ANIME_shoot            = "shoot1";
				ANIME_shoot2           = "shoot2";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_ejecte           = ANIME_jump;
				
				anime[ANIME_static].wrapMode = WrapMode.Loop;
				anime[ANIME_static].speed = 1.0f;

				anime[ANIME_static2].wrapMode = WrapMode.Loop;
				anime[ANIME_static2].speed = 1.0f;
				
				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 1.5f;
				anime[ANIME_course_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_course_arriere].speed = 1.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 1.0f;
				anime[ANIME_marche_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_marche_arriere].speed = 1.0f;

				anime[ANIME_decalage_gauche].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_gauche].speed = 1.0f;
				anime[ANIME_decalage_droit].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_droit].speed = 1.0f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;

				anime[ANIME_ejecte].wrapMode           = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.0f;

				anime[ANIME_shoot].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot].speed = 2.0f;
				KickBonesDuree[0] = anime[ANIME_shoot].length/2.0f;
				
				anime[ANIME_shoot2].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot2].speed = 2.0f;
				KickBonesDuree[1] = anime[ANIME_shoot2].length/2.0f;
				
				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;
				
				// Both kick entries use the same bone, so either attack hits from it.
				TheBoneKicks[0] = GetChild("Bip01 L Hand");
				TheBoneKicks[1] = GetChild("Bip01 L Hand");
				
				KickBonesType[0] = 0;
				KickBonesType[1] = 0;
				IsHuman = false;
				IsAnimal = true;
				IsRobot = false;
				
				SoundRunValue = -1;

				PresentationSpr = 8;
				PresentationPosY = 10.0f;
				PresentationLookY = 12.0f;

				FootStep = GetChild("Bip01 Footsteps");	
				
				HasSoundPresence = true;
				HasShield  = false;
				
				break;
			case TagType.MECHA2:
				ANIME_static           = "idle";
				ANIME_static2          = "walk90R";
				ANIME_course_avant     = "run";
				ANIME_course_arriere   = "run";
				ANIME_marche_avant     = "walk";
				ANIME_marche_arriere   = "walkB";
				ANIME_decalage_gauche  = "strafe2";
				ANIME_decalage_droit   = "strafe1";
				ANIME_jump             = "jump"; 
				ANIME_impact           = "hit1";
				ANIME_shoot            = "shoot3";
				ANIME_shoot2           = "shoot2";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_ejecte           = "jump2";
				
				anime[ANIME_static].wrapMode = WrapMode.Loop;
				anime[ANIME_static].speed = 1.0f;
				
				anime[ANIME_static2].wrapMode = WrapMode.ClampForever;
				anime[ANIME_static2].speed = 1.0f;
				
				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 1.0f;
				anime[ANIME_course_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_course_arriere].speed = 1.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 1.0f;
				anime[ANIME_marche_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_marche_arriere].speed = 1.0f;

				anime[ANIME_decalage_gauche].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_gauche].speed = 1.0f;
				anime[ANIME_decalage_droit].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_droit].speed = 1.0f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;

				anime[ANIME_ejecte].wrapMode           = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.5f;

				anime[ANIME_shoot].wrapMode             = WrapMode.Loop;
				anime[ANIME_shoot].speed = 1.0f;

				anime[ANIME_shoot2].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot2].speed = 1.0f;

				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;

				FootStep = GetChild("Bip01 Footsteps");			

				TheGun[0] = GetChild("Object02");
				TheGun[1] = GetChild("Object03");
				// Missiles launch with the whole object as owner.
				TheGun[2] = gameObject;

				IsHuman = false;
				IsAnimal = false;
				IsRobot = true;
				
				SoundRunValue = 0.5f;

				PresentationSpr = 10;
				
				HasSoundPresence = true;

				break;
			case TagType.LAVATROLL:
				ANIME_static           = "idle";
				ANIME_static2          = ANIME_static;
				ANIME_course_avant     = "run";
				ANIME_course_arriere   = ANIME_course_avant;
				ANIME_marche_avant     = "walk";
				ANIME_marche_arriere   = ANIME_marche_avant;
				ANIME_decalage_gauche  = ANIME_marche_avant;
				ANIME_decalage_droit   = ANIME_marche_avant;
				// Roles this model has no clip for reuse the walk clip; only the distinct clips
				// get a wrap mode and speed set.
				ANIME_jump             = ANIME_marche_avant;
				ANIME_impact           = "hit";
				ANIME_shoot            = "shoot1";
				ANIME_shoot2           = "shoot2";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_ejecte = ANIME_impact;
				
				anime[ANIME_static].wrapMode = WrapMode.Loop;
				anime[ANIME_static].speed = 1.0f;

				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 1.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 0.5f;

				anime[ANIME_shoot].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot].speed = 1.0f;
				KickBonesDuree[0] = anime[ANIME_shoot].length/1.0f;
				
				anime[ANIME_shoot2].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot2].speed = 1.0f;
				KickBonesDuree[1] = anime[ANIME_shoot2].length/1.0f;
				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;
				IsHuman = false;
				IsAnimal = true;
				IsRobot = false;
				
				SoundRunValue = -1;

				PresentationSpr = 12;
				
				FootStep = GetChild("Bip01 Footsteps");		
				TheBoneKicks[0] = GetChild("Bip01_L_Hand");
				TheBoneKicks[1] = GetChild("Bip01_R_Hand");
				
				KickBonesType[0] = 0;
				KickBonesType[1] = 2;
				// Shorter delay handed to the hit volume than the default of 1.
				KickBonesDelay[0] = KickBonesDelay[1] = 0.5f;
				HasShield  = false;

				break;
			case TagType.GARGOYLE:
				ANIME_static           = "idle";
				ANIME_static2          = "idle2";
				ANIME_course_avant     = "run4leg";
				ANIME_course_arriere   = ANIME_course_avant;
				ANIME_marche_avant     = "walk";
				ANIME_marche_arriere   = ANIME_marche_avant;
				ANIME_decalage_gauche  = ANIME_marche_avant;
				ANIME_decalage_droit   = ANIME_marche_avant;
				ANIME_jump             = ANIME_marche_avant;
				ANIME_impact           = "scare";
				ANIME_shoot            = "shoot3fly";
				ANIME_shoot2           = "shoot1";
				ANIME_dead1            = "death1";
				ANIME_dead2            = "death2";
				ANIME_ejecte           = "defence";
				// The only type that names take-off, flying and landing clips, the ones CanFly and
				// IsFlyingNow cross-fade to.
				ANIME_takeoff         = "takeOff";
				ANIME_flying           = "flyFast";
				ANIME_landing         = "landing";
				
				anime[ANIME_static].wrapMode = WrapMode.Loop;
				anime[ANIME_static].speed = 1.0f;

				anime[ANIME_static2].wrapMode = WrapMode.Loop;
				anime[ANIME_static2].speed = 1.0f;

				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 1.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.0f;

				anime[ANIME_shoot].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot].speed = 1.0f;
				KickBonesDuree[0] = anime[ANIME_shoot].length/1.0f;
				
				anime[ANIME_shoot2].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot2].speed = 1.0f;
				KickBonesDuree[1] = anime[ANIME_shoot2].length/1.0f;
				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;
				anime[ANIME_ejecte].wrapMode              = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;
				
				anime[ANIME_takeoff].wrapMode              = WrapMode.Once;
				anime[ANIME_takeoff].speed = 1.0f;
				
				anime[ANIME_landing].wrapMode              = WrapMode.Once;
				anime[ANIME_landing].speed = 1.0f;
				
				anime[ANIME_flying].wrapMode              = WrapMode.Loop;
				anime[ANIME_flying].speed = 1.0f;
				
				IsHuman = false;
				IsAnimal = true;
				IsRobot = false;				
				SoundRunValue = 0.5f;

				PresentationSpr = 13;
				
				FootStep = GetChild("Bip01 Footsteps");		
				TheBoneKicks[0] = GetChild("Bip01 L Hand");
				TheBoneKicks[1] = GetChild("Bip01 R Hand");
				
				// Both attacks alternate between the two hands each frame.
				KickBonesType[0] = 2;
				KickBonesType[1] = 2;
				KickBonesDelay[0] = KickBonesDelay[1] = 0.5f;

				HasSoundPresence = true;
				HasShield  = false;
				
				break;
			case TagType.L3MECHA:
				ANIME_static           = "idle";
				ANIME_static2          = "walk90L";
				ANIME_course_avant     = "run";
				ANIME_course_arriere   = "run";
				ANIME_marche_avant     = "walk";
				ANIME_marche_arriere   = "walkB";
				ANIME_decalage_gauche  = "strafeL";
				ANIME_decalage_droit   = "strafeR";
				ANIME_jump             = "jump"; 
				ANIME_impact           = "hit3";
				ANIME_shoot            = "shoot4";
				ANIME_shoot2           = "shoot2";
				ANIME_dead1            = "death3";
				ANIME_dead2            = "death2";
				ANIME_ejecte           = "jump2";
				
				anime[ANIME_static].wrapMode = WrapMode.ClampForever;
				anime[ANIME_static].speed = 0.25f;
				
				anime[ANIME_static2].wrapMode = WrapMode.ClampForever;
				anime[ANIME_static2].speed = 0.25f;
				
				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 2.0f;
				anime[ANIME_course_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_course_arriere].speed = 2.0f;
				anime[ANIME_marche_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_marche_avant].speed = 2.0f;
				anime[ANIME_marche_arriere].wrapMode = WrapMode.Loop;
				anime[ANIME_marche_arriere].speed = 2.0f;

				anime[ANIME_decalage_gauche].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_gauche].speed = 2.0f;
				anime[ANIME_decalage_droit].wrapMode   = WrapMode.Loop;
				anime[ANIME_decalage_droit].speed = 2.0f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;

				anime[ANIME_ejecte].wrapMode           = WrapMode.Once;
				anime[ANIME_ejecte].speed = 1.0f;

				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.5f;

				anime[ANIME_shoot].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot].speed = 0.5f;

				anime[ANIME_shoot2].wrapMode             = WrapMode.Once;
				anime[ANIME_shoot2].speed = 0.5f;

				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				anime[ANIME_dead2].wrapMode              = WrapMode.Once;
				anime[ANIME_dead2].speed = 1.0f;

				FootStep = GetChild("Bip01 Footsteps");			

				TheGun[0] = GetChild("Object05");
				TheGun[1] = GetChild("Object04");

				IsHuman = false;
				IsAnimal = false;
				IsRobot = true;

				SoundRunValue = 0.5f;
				
				PresentationSpr = 15;
				
				HasSoundPresence = true;

				break;
			case TagType.L3WORM:
				ANIME_static           = "idle";
				ANIME_static2           = "idle2";
				ANIME_course_avant     = "walk";
				ANIME_course_arriere   = ANIME_course_avant;
				ANIME_marche_avant     = ANIME_course_avant;
				ANIME_marche_arriere   = ANIME_course_avant;
				ANIME_decalage_gauche  = ANIME_course_avant;
				ANIME_decalage_droit   = ANIME_course_avant;
				// With no jump clip, a shoot clip stands in for jump and eject.
				ANIME_jump             = "shoot3"; 
				ANIME_impact           = "hit1";
				ANIME_shoot            = "shoot";
				ANIME_shoot2            = "shoot2";
				ANIME_dead1            = "death";
				ANIME_dead2            = ANIME_dead1;
				ANIME_ejecte           = ANIME_jump;
				
				anime[ANIME_static].wrapMode = WrapMode.Loop;
				anime[ANIME_static].speed = 0.5f;

				anime[ANIME_static2].wrapMode = WrapMode.Loop;
				anime[ANIME_static2].speed = 0.5f;

				anime[ANIME_course_avant].wrapMode   = WrapMode.Loop;
				anime[ANIME_course_avant].speed = 0.5f;

				anime[ANIME_jump].wrapMode           = WrapMode.Once;
				anime[ANIME_jump].speed = 1.0f;
				anime[ANIME_impact].wrapMode         = WrapMode.ClampForever;
				anime[ANIME_impact].speed = 1.0f;
				anime[ANIME_shoot].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot].speed = 1.0f;
				KickBonesDuree[0] = anime[ANIME_shoot].length/1.0f;
				
				anime[ANIME_shoot2].wrapMode             = WrapMode.ClampForever;
				anime[ANIME_shoot2].speed = 1.0f;
				KickBonesDuree[1] = anime[ANIME_shoot2].length/1.0f;
				anime[ANIME_dead1].wrapMode              = WrapMode.Once;
				anime[ANIME_dead1].speed = 1.0f;
				// A plain bone serves as the foot reference.
				FootStep = GetChild("bone01");		
				TheBoneKicks[0] = GetChild("bone14");
				TheBoneKicks[1] = GetChild("bone14");
				
				KickBonesType[0] = 0;
				KickBonesType[1] = 1;

				IsHuman = false;
				IsAnimal = true;
				IsRobot = false;

				SoundRunValue = -1;
				
				PresentationSpr = 17;
				PresentationPosY = 20.0f;

				HasShield  = false;
				
				break;
		}

		// Starts from the placed rotation; Init resets it to identity on each appearance.
		CurrentOrientation = transform.rotation;
	   
		int i;
		// One offset per flame sprite; draw_flamme draws all 16, and TargetOffsetY lifts them to
		// the body.
		for(i = 0 ; i < 16 ; i++)
		{
			OffsetFlamme[i] = Random.insideUnitSphere * Radius * 1.0f ;
			OffsetFlamme[i].y += TargetOffsetY;
		}

		LISTtransforms = 	GetComponentsInChildren(typeof(Transform),false);
		VC = null;
		VCs = null;
		VirtualCollisionTimeoutCpt = 0;

		// Only laser types have this; Init and the laser-off branch of Update test it for null.
		TheLaserScript = gameObject.GetComponentInChildren<LaserScript>();

		// Kept so Init can undo the sinking done by the death state.
		CopyGuardBaseY = GuardBaseY;
	}
	void OnTriggerStay(Collider other)
	{
		// Contact through a layer 11 collider with a vehicle moving faster than 5 gives a living
		// enemy a flame hit of 1000; a dead one returns without reporting the contact.
		if(GameController.TheHeroScript.OnGround)
		{
			if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
			{
				if(GameController.TheHeroScript.Speed.magnitude>5.0f && other.gameObject.layer == 11)
				{
					if(Life>0)
					{
						CurrentDamage = 1000;
						CurrentDamageFlamme = true;
					}
					else
					{
						return;
					}
				}
			}
		}
		// Reports this body sphere to the root of the touching object; data holds the world
		// centre, the radius and 0, the layout LevelOBJCollision reads, where 0 makes a receiving
		// enemy of this class test its body rather than its shield.
		Transform t = other.transform;
		while(t.parent)
		{
			t=t.parent;
		}

		float [] data = new float[5];
		Vector3 v = transform.TransformPoint(Center);
		data[0] = v.x;
		data[1] = v.y;
		data[2] = v.z;
		data[3] = Radius;
		data[4] = 0;
		
		t.gameObject.SendMessage("LevelOBJCollision" , data, SendMessageOptions.DontRequireReceiver);
	}
	void LevelOBJCollision(float [] data)
	{
		// Sender's sphere: centre in data[0..2], radius in data[3], and data[4] above 0 to test
		// this enemy's shield sphere when it has one.
		Vector3 pos = new Vector3(data[0] , data[1] , data[2]);
		Vector3 v;
		
		Vector3 direction;
		float d;
		float penetration = 0.0f;
		
		if(data[4]>0)
		{
			if(TheShield != null)
			{
				v = TheShield.transform.TransformPoint(TheShieldScript.ShieldCenter);
				d = TheShieldScript.ShieldRadius;
			}
			else
			{
				v = transform.TransformPoint(Center);
				d = Radius;
			}
		}
		else
		{
			v = transform.TransformPoint(Center);
			d = Radius;
		}
		// When the centre distance exceeds the sum of both radii the spheres are apart and nothing
		// is recorded.
		direction = v - pos;
		float l = direction.magnitude;
		
		d +=data[3];
		if(l>d)
		{
			return;
		}
		// Penetration is 0 when the spheres just touch and 1 at coincident centres; for a distance
		// of 15 and radii 10 + 10 it is 1 - 15/20 = 0.25.
		penetration = 1- (l/d);
		if(penetration <0)
		{
			penetration =0;
		}
		
		// Target point lies on the combined radius from the sender along the sender-to-enemy line,
		// where the spheres would just touch; coincident centres leave a zero direction, so the
		// target is the sender's centre.
		direction.Normalize();
		direction *= d;
		direction +=pos;
		
		// Update averages these targets and penetrations and LateUpdate resets the count.
		if(CurrentOBJCollision<16)
		{
			CurrentOBJCollisionPos[CurrentOBJCollision] = direction;
			CurrentOBJCollisionPenetration[CurrentOBJCollision] = penetration;
			CurrentOBJCollision++;
		}
	}
	void ApplyDamage(ColInfo data)
	{
		int force = data.force;
		// Counted even while the enemy is untouchable.
		GameController.Check_Shoot_Accuracy();
		
		if(Touchable)
		{
			CurrentDamageMissile = data.missile;
			// Force carries flags in its high bits, stripped from the top down: 512 slow motion,
			// 256 eject, 128 flame, the rest is damage; 258 gives eject plus 2 damage, 640 gives
			// slow motion, flame and 0 damage.
			if(force>= 512)
			{
				force -=512;
				CurrentDamageSlowMotion = true;
			}
			if(force>= 256)
			{
				force -=256;
				CurrentDamageEject = true;
			}
			if(force>= 128)
			{
				force -=128;
				CurrentDamageFlamme = true;
			}

			// With the hero on the buggy or skate any hit adds at least 1000 damage and a flame
			// eject.
			if(GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
			{
				CurrentDamage = 1000;
				CurrentDamageFlamme = true;
			}
		
			// First hit of the frame sets the position; each later one averages with the running
			// value, so later hits weigh more.
			if(CurrentDamage==0)
			{
				CurrentDamagePos = data.pos;
			}
			else
			{
				CurrentDamagePos += data.pos;
				CurrentDamagePos*=0.5f;
			}
			// Summed over the frame and applied once in the next Update.
			CurrentDamage+=force;
		}
	}
	bool	FirstTime;
	/// <summary>
	/// Slot from 0 to 7 given in Init from a global counter, used to spread per-frame extras over
	/// different frames.
	/// </summary>
	int		Optim;
	
	LevelPathManager pm;
	/// <summary>
	/// World velocity of the vehicle eject, decaying in its state; EjecteRotate is the spin given
	/// to CurrentOrientation, scaled by tf*2.
	/// </summary>
	Vector3 SpeedEject;
	Vector3 EjecteRotate;
	
	/// <summary>
	/// Last clip requested by any cross-fade helper; AnimeCrossFadeDifferent compares against it.
	/// </summary>
	string LastAnimationName = " ";
	
	/// <summary>
	/// Horizontal distance to the hero, refreshed each Update.
	/// </summary>
	float DistanceToHero = 0;
	Light l;
	Color lightbasecolor;
	/// <summary>
	/// Flicker timer for the light, in seconds.
	/// </summary>
	float lcpt;
	
	void draw_flamme(float level)
	{
		// Level is clamped to 0..1; the flame state passes its 2 s timer, so sprites stay full
		// size for the first second, then shrink.
		if(level<0)
		{
			level = 0;
		}
		if(level>1)
		{
			level = 1;
		}
		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		// Sprite 8, 9 or 10, advancing every 32 display frames.
		int prime = (GameController.VblCounter_Display >>5)%3;
		Color c = new Color(level,level,level,1.0f);
		
		for(int i=0;i<16;i++)
		{
			// Radius 0.05 to 0.1 scaled by level; at level 0.5 it is 0.025 to 0.05 and the sprite
			// is twice that wide.
			float r = 0.05f + 0.05f*Random.value;
			r *=level;
			GameController.SpriteEffect.Insert3DSprite(transform.TransformPoint(OffsetFlamme[i]) ,new Vector3(r*2,r*2,1) , c , 8+prime);
		}
	}
	GameObject GetChild(string name)
	{
		// Scans every descendant, inactive ones included, and returns the first with the exact
		// name, or null; the bone and gun lookups in Awake rely on it.
		Component [] LISTtransforms = 	GetComponentsInChildren(typeof(Transform),true);
		Transform t;
		
		foreach(Component lt in LISTtransforms)
		{
			t = (Transform)lt;
			if(t.gameObject.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	public void Init()
	{
		cs.ResetGlobalVar();
		
		// Counts every appearance in the hero's statistics.
		GameController.Heros_stat_nmi_total++;
		if(GameController.TheHeroScript.OnSkate)
		{
			UseNormalTerrain = true;
		}
		LastAnimationName = string.Empty;
		
		GuardBaseY = CopyGuardBaseY;

		// Path data starts from the hero's so the destination and position project onto the same
		// path section.
		GameController.TheHeroScript.CopyPathData(ref pathData);
		GameController.TheHeroScript.CopyPathData(ref pathDataDestination);
	
		Progression = (int) (pathData.pathPlane.percentage      * 1000.0f);

		// Picked before the position because the enemy appears at Destination.
		choose_destination_arrive();
		
		Vector3 pos = Destination;
		
		// Appearing from underground needs CanTeleportV and, for a type with a presentation, that
		// the presentation was already shown; otherwise it drops from the sky, so
		// choisi_etat_static can present it on landing.
		bool IsTeleport = true;
		
		if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
		{
			CanTeleportV = false;
		}
		else
		{
			CanTeleportV = CanTeleport;
		}
		
		if(!CanTeleportV)
		{
			IsTeleport = false;
		}

		if(PresentationSpr >= 0)
		{
			if(!GameController.NmiPresentation[PresentationSpr])
			{
				IsTeleport = false;
			}
		}

		if(!IsTeleport)
		{
			choisi_etat_ejecte_arrive();
			
			if(!GameController.TheHeroScript.OnBike && !GameController.TheHeroScript.OnBuggy && !GameController.TheHeroScript.OnSkate)
			{
				// On foot the drop starts 500 to 600 units up, on a vehicle 100; ejecte_arrive
				// waits for the landing.
				pos.y += (500.0f + Random.value * 100.0f);
			}
			else
			{
				pos.y += (100.0f);
			}

		}
		else
		{
			// Starts 30 below the ground point; the appear state raises it.
			pos.y -= 30.0f;
			choisi_etat_appear_from_undeground();
		}
		transform.position = pos;
		CurrentOrientation = Quaternion.identity;
		
		Speed = Vector3.zero;

		TargetValidCpt = 0;
		
		PriorityTarget = TargetPriority;
		
		Gravity = 0;
		
		CptSoundPresence = 0;
		
		//---------------------
		cs.SetVisible(true);		
		cs.ActiveNormalCollider(0x7fffffff);		
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL , Color.white , true);		
		//---------------------
		CurrentDamage       = 0;
		CurrentDamageEject  = false;
		CurrentOBJCollision = 0;
		CurrentDamageFlamme  = false;
		CurrentDamageSlowMotion = false;
		CurrentDamageMissile = false;
		
		// Random.Range with ints gives 10 to 29; vehicles and shieldless types get 0.
		Shield_Energy = Random.Range(10 , 30);
		if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate || !HasShield)
		{
			Shield_Energy = 0;		
		}

		if(!HasShield || Shield_Energy == 0)
		{
			TheShield = null;
			TheShieldScript = null;
		}
		else
		{
			TheShield = null;
			TheShieldScript = null;
			// Borrows a shield from the pool; an empty pool leaves the enemy unshielded.
			TheShield = GameController.GetShieldEnemyGround();
			if(TheShield!=null)
			{
				TheShield.SetActiveRecursively(true);				
				// Unparented so it is positioned on its own; Owner links it back for cleanup.
				TheShield.transform.parent = null;			
				TheShieldScript = TheShield.GetComponent<ShieldEffectScript>();
				TheShieldScript.Owner = gameObject;
				TheShieldScript.MaxImpact = 1;
				TheShieldScript.Init(Center,Radius);
			}
			else
			{
				Shield_Energy = 0;
		
			}
		}
		
		// Below level 10 each level adds 5, so StartLife 30 at level 4 gives 50; from level 10
		// each full ten levels above 10 adds 5, so level 25 gives 30 + 5 = 35.
		Life = StartLife;
		if(GameController.J_Level<10)
		{
			Life+=5*GameController.J_Level;
		}
		else
		{
			Life+=5*((GameController.J_Level-10)/10);
		}		

		FeetOnGround = false;
	
		// No lock carries over from a previous appearance.
		LockID = -1;
		LockIndex = -1;
	
		ExtraRotation = Quaternion.identity; 

		Enerve = 0;

		FeetOnGround = false;

		if(TheLaserScript)
		{
			TheLaserScript.Stop();
		}
		
		CoinceCPT = 0;
		
		VC = null;
		VCs = null;
		VirtualCollisionTimeoutCpt = 0;
		// Global count of live ground enemies; DeleteNMI takes it back once.
		GameController.Global_Nb_Enenmy_Ground ++;
		AlreadyCounted = false;
		
		TheOnePresented = false;
		IsHidden = false;

		LastVectorUP = Vector3.up;
		
		CanBeCameraJumped = true;
		
		FirstTime = true;

		// Each Init takes the next slot from 0 to 7.
		Optim = GameController.OptimEnemy & 7;
		GameController.OptimEnemy++;

		UVScroll = Random.insideUnitCircle;
		
		IsFlyingNow = false;

	}
	void SetVirtualCollision (Vector3 pos , int force , float radius , float delay , int sound , int typeimpact , float scale)
	{
		// The first call of an attack takes a pooled hit volume and sets its force, radius, delay
		// and sound; later calls only move it, so those settings hold until it is released. An
		// empty pool means no hit this frame.
		if(VC == null)
		{
			VC = GameController.GetVirtualCollisionFromPool();
			if(VC == null) return;
			VCs = VC.GetComponent<VirtualCollisionScript>();
			VC.SetActiveRecursively(true);
			VCs.Init(4096+0 , pos , radius , force , delay , sound , typeimpact , scale);
		}
		VCs.Run(pos , radius , true);
		// Update calls ReleaseVirtualCollision(false) once per frame before the states, so a
		// volume set at 2 lives through the next frame and is freed on the second frame without a
		// new call.
		VirtualCollisionTimeoutCpt = 2;
	}
	void ReleaseVirtualCollision(bool now)
	{
		// With now the counter is forced to 0 and the volume freed at once; otherwise it is freed
		// only when the countdown reaches 0.
		if(VirtualCollisionTimeoutCpt>0 || now)
		{
			VirtualCollisionTimeoutCpt--;
			if(now)
			{
				VirtualCollisionTimeoutCpt = 0;
			}
			if(VC!=null && VirtualCollisionTimeoutCpt==0)
			{
				VCs.Stop();
				VCs = null;
				VC.SetActiveRecursively(false);
				VC = null;		
			}
		}
	}
	void choisi_etat_mort(Vector3 pos)
	{
		// Cpt then counts smoke frames in the death state.
		Cpt  = 0;
		Etat = StateEnemy.ETAT_dead1;
		
		// One of two death clips and one of two explosions, each with even odds.
		if(Random.value>0.5f)
		{
			AnimeCrossFade(ANIME_dead1 , 0.5f);
		}
		else
		{
			AnimeCrossFade(ANIME_dead2 , 0.5f);
		}
		
		pos.y += TargetOffsetY;
		
		if(Random.value>0.5)
		{
			GameController.InsertNewExplo(pos , 0 ,3.0f);
		}
		else
		{
			GameController.InsertNewExplo(pos , 2 ,3.0f);
		}
		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo, 1.0f, 0.5f + Random.value * 0.5f);
		GameController.TheCameraScript.SetCameraChoc3D(pos , 2.0f , 2.0f);
		GameController.myStructManager.insert_light(pos , 1.0f , 0.3f , 0.06f , 4 ,  200.0f , 1.0f);
		// Lowers the resting height by 20 percent before the sink.
		GuardBaseY *= 0.8f;
		// Alpha of the death fade; the death state removes the enemy when it drops below 0.
		VarF[7] = 1.0f;

		// Half the deaths drop a bonus: a random one of types 0 to 4 while PowerUp_Delay is under
		// 900, else POWER.
		if(Random.value>0.5)
		{
			if(GameController.PowerUp_Delay < 900)
			{
				GameController.InsertBonus(transform.position , (BonusScript.BonusType)Random.Range(0,5) ,  false);
			}
			else
			{
				GameController.InsertBonus(transform.position , BonusScript.BonusType.POWER ,  false);			
			}
			
		}
	}
	void AnimeCrossFadeDifferent(string name,float v)
	{
		// Skips the fade when the same clip was last requested, so movement states can call it
		// every frame without restarting a loop.
		if(name!=LastAnimationName)
		{
			anime.CrossFade(name,v);
			LastAnimationName = name;
		}
	}
	void AnimeCrossFade(string name,float v)
	{
		// Restarts the fade even for the same clip; used for one-shot attacks and deaths.
		anime.CrossFade(name,v);
		LastAnimationName = name;
	}
	void AnimeCrossFadeQueued(string name,float v)
	{
		// Records the queued clip as current although it starts only after the playing one ends.
		anime.CrossFadeQueued(name,v);
		LastAnimationName = name;
	}
	void choisi_etat_static(float v)
	{
		Cpt  = 0;
		Etat = StateEnemy.ETAT_static;
		bool fls = CanFly;

		// The first time a type with a presentation stands on the ground, the camera jumps to a
		// point 60 units ahead of it, raised by PresentationPosY, looking at its feet raised by
		// PresentationLookY; flying is suppressed for that call.
		if(FeetOnGround && PresentationSpr>=0 && !GameController.NmiPresentation[PresentationSpr])
		{
			Vector3 pos2,pos1;
			pos2 = transform.position + transform.rotation * new Vector3 (0 , 0 , 60);
			pos1 = transform.position ;
			
			pos2.y = GameController.TheTerrainScript.GetBaseY(ref pos2);
			pos1.y = GameController.TheTerrainScript.GetBaseY(ref pos1);
			
			pos2.y += PresentationPosY;
			pos1.y += PresentationLookY;
			
			GameController.TheCameraScript.SetCameraJumper(pos2 , pos1 , PresentationSpr , null , 0 , 36);
			
			TheOnePresented = true;
			fls = false;
		}
		// Flying types take off half the time; one already flying switches back to the rest clip
		// with a 1 s fade; others pick one of the two rest clips.
		if(fls && Random.value>=0.5)
		{
			AnimeCrossFadeDifferent(ANIME_flying,0.5f);
			IsFlyingNow = true;
		}
		else if(IsFlyingNow)
		{
			AnimeCrossFadeDifferent(ANIME_static,1.0f);
			IsFlyingNow = false;
		}
		else if(Random.value>0.5f)
		{
			AnimeCrossFadeDifferent(ANIME_static , v);
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_static2 , v);
		}
	}
	void choisi_etat_impact(float s)
	{
		// s is the backward knock speed; the impact state eases it to 0.
		Speed.z = -s;
		Cpt  = 0;
		VarF[0] = 0;
		
		// A second hit during an impact stops and samples the animation so the clamped hit clip
		// plays again from the start.
		if(Etat == StateEnemy.ETAT_impact)
		{
			anime.Stop();
			anime.Sample();
		}
	
		Etat = StateEnemy.ETAT_impact;
		anime.Play(ANIME_impact);
		LastAnimationName = ANIME_impact;
		
		int a;
		
		// Twist of 60 degrees left or right, eased out by the impact state.
		if(Random.value>0.5f)
		{
			a = 60;
		}
		else
		{
			a = -60;
		}

		ExtraRotation = Quaternion.Euler(0,a,0);
	}
	/// <summary>
	/// Shield version of the hit: same knock and 1 s timer but a 40 degree twist and no clip
	/// change.
	/// </summary>
	void choisi_etat_impact_shield(float s)
	{
		Speed.z = -s;
		Cpt  = 0;
		VarF[0] = 0;
		Etat = StateEnemy.ETAT_impact;
		
		int a;
		
		if(Random.value>0.5)
		{
			a = 40;
		}
		else
		{
			a = -40;
		}

		ExtraRotation = Quaternion.Euler(0,a,0);
	}
	void choisi_etat_ejecte(float s , float g)
	{								
		// Turns 80 percent of the way toward the hero's heading reversed, so the backward Speed.z
		// carries the body along the hero's forward direction.
		CurrentOrientation = Quaternion.Lerp(CurrentOrientation , GameController.TheHeroScript.CurrentOrientation * Quaternion.Euler(0,180,0)  , 0.8f);
		Speed.z = -s;
		Gravity = g;

		Cpt  = 0;
		VarF[0] = 0;
		// Spin multiplier for ExtraRotation while rising.
		VarF[1] = Random.Range(5.0f , 20.0f);
		Etat = StateEnemy.ETAT_ejecte;
		AnimeCrossFade(ANIME_dead1 , 0.1f);
	}
	void choisi_etat_coup_deboule()
	{		
		// Forward lunge at 300 with an upward Gravity of 100, which rises for about 0.4 s; Enerve
		// and CoinceCPT are cleared so it does not retrigger at once.
		Speed.z    = 300;
		Gravity = 100;
		
		Cpt  = 0;
		VarF[0] = 0;
		Etat = StateEnemy.ETAT_coup_de_boule;
		AnimeCrossFade(ANIME_ejecte , 0.1f);
		CoinceCPT = 0;
		Enerve = 0;
	}
	
	void choisi_etat_run_fou()
	{		
		// Ground dash with the run clip; its state sets Speed.z every frame.
		Gravity = 0;

		Cpt  = 0;
		VarF[0] = 0;
		Etat = StateEnemy.ETAT_run_fou;
		AnimeCrossFade(ANIME_course_avant , 0.1f);
		CoinceCPT = 0;
		Enerve = 0;
	}
	void choisi_etat_ejecte_arrive()
	{	
		// Falls straight down from the spawn height with no drift.
		Speed.x    = Speed.y = Speed.z  = 0;
		Gravity = 0;
		Cpt  = 0;
		VarF[0] = 0;
		Etat = StateEnemy.ETAT_ejecte_arrive;
		AnimeCrossFade(ANIME_ejecte , 0.1f);
	}
	void choisi_etat_ejecte_flamme(Vector3 pos , float s , float g)
	{
		CurrentOrientation = Quaternion.Lerp(CurrentOrientation , GameController.TheHeroScript.CurrentOrientation * Quaternion.Euler(0,180,0)  , 0.5f);
				
		// On a vehicle the enemy is thrown in world space along the hero's velocity times 3,
		// flattened, with Gravity 150 and a random spin of up to 360 either way; on foot it flies
		// back like the kick eject.
		if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
		{
			
			SpeedEject = GameController.TheHeroScript.CurrentOrientation * GameController.TheHeroScript.Speed * 3.0f;
			SpeedEject.y = 0;
			Gravity = 150;
			
			Speed   = Vector3.zero;
			
			EjecteRotate = new Vector3(0,-360+ Random.value*720 , 0);

			Etat = StateEnemy.ETAT_ejecte_flamme_bike;
		}
		else
		{
			Speed.z    = -s;
			Gravity = g;
			Etat = StateEnemy.ETAT_ejecte_flamme;
		}
		
		Cpt  = 0;
		// Burn timer of 2 s read by the flame states.
		VarF[0] = 2;
		VarF[1] = Random.Range(5.0f , 20.0f);
		AnimeCrossFade(ANIME_dead1 , 0.1f);
	}
	void choisi_etat_marche_avant()
	{
		Cpt  = 0;
		Etat = StateEnemy.ETAT_marche_avant;
		if(!IsFlyingNow)
		{
			AnimeCrossFadeDifferent(ANIME_marche_avant , 0.25f);
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_flying , 0.25f);
		}
	}
	void choisi_etat_course_avant()
	{
		Cpt  = 0;
		Etat = StateEnemy.ETAT_course_avant;
		if(!IsFlyingNow)
		{
			AnimeCrossFadeDifferent(ANIME_course_avant , 0.25f);
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_flying , 0.25f);
		}
		// The first step sound comes one SoundRunValue period after the run starts.
		CptSoundRun = 0;
	}
	void choisi_etat_marche_arriere()
	{
		Cpt  = 0;
		Etat = StateEnemy.ETAT_marche_arriere;
		if(!IsFlyingNow)
		{
			AnimeCrossFadeDifferent(ANIME_marche_arriere , 0.25f);
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_flying , 0.25f);
		}
	}
	void choisi_etat_decalage_gauche()
	{
		Cpt  = 0;
		Etat = StateEnemy.ETAT_decalage_gauche;
		if(!IsFlyingNow)
		{
			AnimeCrossFadeDifferent(ANIME_decalage_gauche , 0.25f);
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_flying , 0.25f);
		}
	}
	void choisi_etat_decalage_droit()
	{
		Cpt  = 0;
		Etat = StateEnemy.ETAT_decalage_droit;
		if(!IsFlyingNow)
		{
			AnimeCrossFadeDifferent(ANIME_decalage_droit , 0.25f);
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_flying , 0.25f);
		}
	}
	void choisi_etat_shoot(float delaywait ,float delayshoot1 , float delayshoot2)
	{
		Speed.x = Speed.z = 0;
		// VarF[0] is the wait before the clip; VarF[1] and VarF[2] are the delays from clip start
		// to the shot for attack 1 and 2, read as VarF[AttackNumber].
		VarF[0] = delaywait;
		VarF[1] = delayshoot1;
		VarF[2] = delayshoot2;

		if(Random.value>0.5f)
		{
			AttackNumber = 1;
		}
		else
		{
			AttackNumber = 2;
		}
		
		Cpt  = 0;
		Etat = StateEnemy.ETAT_shoot;
		
		// A rest clip plays during the wait.
		if(Random.value>0.5f)
		{
			AnimeCrossFade(ANIME_static , 0.5f);
		}
		else
		{
			AnimeCrossFade(ANIME_static2 , 0.5f);
		}
	}
	void choisi_etat_shoot_rafale(float delaywait )
	{
		Speed.x = Speed.z = 0;
		// VarF[0] is the wait, then the shot timer; VarF[1] counts the burst's total time.
		VarF[0] = delaywait;
		VarF[1] =  0;
		AttackNumber = 1;
		Cpt  = 0;
		Etat = StateEnemy.ETAT_shoot_rafale;
		AnimeCrossFadeDifferent(ANIME_static , 0.5f);
	}
	void choisi_etat_shoot_rafale2(float delaywait )
	{
		Speed.x = Speed.z = 0;
		VarF[0] = delaywait;
		VarF[1] =  0;
		AttackNumber = 1;
		Cpt  = 0;
		Etat = StateEnemy.ETAT_shoot_rafale2;
		AnimeCrossFadeDifferent(ANIME_static , 0.5f);
	}
	void choisi_etat_shoot_missile(float delaywait , float delaylaunch)
	{
		Speed.x = Speed.z = 0;
		VarF[0] = delaywait;
		// VarF[1] is the delay from clip start to the launch.
		VarF[1] = delaylaunch;
		AttackNumber = 1;
		Cpt  = 0;
		Etat = StateEnemy.ETAT_shoot_missile;
		AnimeCrossFadeDifferent(ANIME_static , 0.5f);
	}
	void choisi_etat_laser(float delaywait , float dureelaser, int nattack)
	{
		Speed.x = Speed.z = 0;
		VarF[0] = delaywait;
		// VarF[1] is how long the laser stays on.
		VarF[1] = dureelaser;
		// nattack 0 picks 1 or 2 at random; any other value is used as given.
		if(nattack == 0)
		{
			if(Random.value>0.5f)
			{
				AttackNumber = 1;
			}
			else
			{
				AttackNumber = 2;
			}
		}
		else
		{
			AttackNumber = nattack;
		}
		Cpt  = 0;
		Etat = StateEnemy.ETAT_laser;
		
		if(Random.value>0.5f)
		{
			AnimeCrossFadeDifferent(ANIME_static , 0.5f);
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_static2 , 0.5f);
		}
	}
	void choisi_etat_kick(float delaywait ,float delayshoot1 , float delayshoot2 , float glissade1,float glissade2)
	{
		Speed.x = Speed.z = 0;
		VarF[0] = delaywait;
		VarF[1] = delayshoot1;
		VarF[2] = delayshoot2;
		// Slide values stored in VarF[3] and VarF[4], read as VarF[2 + AttackNumber] when the clip
		// starts.
		VarF[3] = glissade1;
		VarF[4] = glissade2;
		
		if(Random.value>0.5f)
		{
			AttackNumber = 1;
		}
		else
		{
			AttackNumber = 2;
		}
		
		// Flying types use attack 1 in the air and attack 2 on the ground.
		if(CanFly)
		{
			if(IsFlyingNow)
			{
				AttackNumber = 1;
			}
			else
			{
				AttackNumber = 2;
			}
		}
		
		Cpt  = 0;
		Etat = StateEnemy.ETAT_kick;
		
		if(!IsFlyingNow)
		{
			if(Random.value>0.5f)
			{
				AnimeCrossFadeDifferent(ANIME_static , 0.5f);
			}
			else
			{
				AnimeCrossFadeDifferent(ANIME_static2 , 0.5f);
			}
		}
		else
		{
			AnimeCrossFadeDifferent(ANIME_flying , 0.5f);
		}
	}

	void choisi_etat_disapear_undeground()
	{
		Speed.x = Speed.z = 0;
		// VarF[0] is the dig progress, growing 2 per second in the state.
		VarF[0] = 0;
		Etat = StateEnemy.ETAT_disapear_to_undeground;
		AnimeCrossFadeDifferent(ANIME_static , 0.5f);
		FeetOnGround = false;
	}

	void choisi_etat_appear_from_undeground()
	{
		Speed.x = Speed.z = 0;
		VarF[0] = 0;
		Etat = StateEnemy.ETAT_appear_from_undeground;
		FeetOnGround = false;
		AnimeCrossFadeDifferent(ANIME_static , 0.5f);
	}
	
	void choose_new_destination()
	{
		// Keeps the destination for 4, 5 or 6 s.
		TargetValidCpt = (Random.Range(4,7)*1000);

		TargetDistance = Random.Range(RangeAttackNear , RangeAttackFar);
		float LastAngle = TargetAngle;

		// Redraws an integer angle from -70 to 69 until it differs from the last one by at least
		// 10 degrees, so the enemy visibly shifts.
		do
		{
			TargetAngle = (Random.Range(0,140) - 70); 		
		}
		while(Mathf.Abs(TargetAngle-LastAngle)<10f);
	}
	
	void calcul_destination()
	{
		// Hero's forward flattened to the ground, then turned by TargetAngle about the vertical.
		Vector3 forward = GameController.TheHeros.transform.rotation*new Vector3(0,0,200);
		forward.y = 0;
		Quaternion newq = Quaternion.LookRotation(forward);
		newq *= Quaternion.AngleAxis(TargetAngle , Vector3.up);

		float distmax = TargetDistance;

		Destination = newq*new Vector3(0,0,distmax);
		// Leads a forward-moving hero by twice its forward speed; with TargetDistance 80, angle 0
		// and Speed.z 40 the point lands 160 ahead.
		Vector3 LastSpeedHero = new Vector3(0,0,(GameController.TheHeroScript.Speed.z*2));
		if(LastSpeedHero .z<0)
		{
			LastSpeedHero .z = 0;
		}
		Destination += GameController.TheHeros.transform.position  + GameController.TheHeroScript.CurrentOrientation*LastSpeedHero;
		
		
		// Passed through both gate clamps, then replaced by the corrected point if
		// CollidePathInfoSimpleGROUND reports a hit with stiffness 0.8, then put on the terrain.
		GameController.TheGroundGateScript.ClampGate(ref Destination , 30 , false);
		GameController.TheGroundGateScript.ClampGateStart(ref Destination , 30 , false);

		pm.UpdatePathData(ref pathDataDestination, Destination);
		Vector3 newDestination = Destination;
		
		if(pm.CollidePathInfoSimpleGROUND(pathDataDestination, ref newDestination , 0.8f)>0)
		{
			Destination = newDestination;
		}

		Destination.y = GameController.TheTerrainScript.GetBaseY(ref Destination);

	}

	void choose_destination_arrive()
	{
		// A 30 s hold so the arrival is not redirected mid-drop.
		TargetValidCpt = 30000;
		// On a vehicle the point is 1000 ahead within 5 degrees of straight ahead; on foot twice
		// RangeAttackFar within about 50 degrees.
		if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
		{
			TargetDistance = 1000;
		}
		else
		{
			TargetDistance = RangeAttackFar*2.0f;
		}

		if(!GameController.TheHeroScript.OnBike && !GameController.TheHeroScript.OnBuggy  && !GameController.TheHeroScript.OnSkate)
		{
			TargetAngle    = (Random.Range(0,100) - 50); 	
		}
		else
		{
			TargetAngle    = (Random.Range(0,10) - 5); 
		}
		
		calcul_destination();

	}
	bool do_offensive()
	{
		float wsp = 0;
		// AttackGroundInProgress acts as a global gate: on foot an attack starts only when it is
		// at 0 or below, on a vehicle at 100 or below; every case below refills it from
		// AttackGround.
		if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
		{
			wsp = 100;
		}
			
		if(GameController.TheHeroScript.Touchable && IsVisible  && GameController.AttackGroundInProgress<=wsp)
		{
			// Wait before striking: 0.5 to 1.5 s, 0 when Enerve exceeds 4, minus 0.05 per
			// difficulty level, floored at 0.1; a roll of 0.8 s at difficulty 2 gives 0.7 s. On a
			// vehicle it is (3 - difficulty) * 0.1, from 0.3 s down to 0.
			float delaywait = (0.5f + Random.value*1.0f);
			if(Enerve>4.0f)
			{
				delaywait = 0;
			}
			delaywait -= GameController.DataOption.DifficultyLevel*0.05f ;
			if(delaywait<0.1f)
			{
				delaywait = 0.1f;
			}
			if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
			{
				delaywait = (3-GameController.DataOption.DifficultyLevel)*0.1f;
			}
			switch(TheType)
			{
				case TagType.TROOPER:
					choisi_etat_shoot(delaywait , 0.1f , 0.1f);
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.ALIEN:
					choisi_etat_kick(delaywait ,0.1f , 0.1f , 300 , 300);
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.QUADRIPOD:
					if(Random.value>0.5f)
					{
						choisi_etat_laser(delaywait , 3.0f , 0);
					}
					else
					{
						choisi_etat_shoot(delaywait , 0.1f , 0.1f);
					}
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.MECHA:
					choisi_etat_shoot_rafale(delaywait);
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.DOG:
					choisi_etat_kick(delaywait ,0.5f , 0.5f , 200 , 200);
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.MECHA2:
					if(Random.value>0.5f)
					{
						choisi_etat_shoot_rafale2(delaywait);
					}
					else
					{
						choisi_etat_shoot_missile(delaywait , 0.1f);
					}
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.LAVATROLL:
					choisi_etat_kick(delaywait ,0  , 0 , 300 , 300);
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.GARGOYLE:
					choisi_etat_kick(delaywait ,0.1f  , 0.1f  , 300 , 300);
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.L3MECHA:
						if(Random.value>0.5f)
						{
							choisi_etat_shoot_rafale2(delaywait);
						}
						else
						{
							choisi_etat_laser(delaywait , 3.0f , 2);
						}
						GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
				case TagType.L3WORM:
					choisi_etat_kick(delaywait ,0.1f , 0.1f , 200 , 300);
					GameController.AttackGroundInProgress = GameController.AttackGround;
					break;
			}
			// True tells the caller an attack state was entered.
			return true;
		}
		return false;
	}
	void managePresence(float tf)
	{
		// The caller pre-scales tf, by 2 while running and 4 in run_fou, so the sounds come
		// faster.
		if(HasSoundPresence)
		{
			if(TheType == TagType.GARGOYLE)
			{
				if(IsFlyingNow)
				{
					CptSoundPresence+=tf;
					// Wing sound every 0.8 s, carrying the remainder so the beat stays even.
					if(CptSoundPresence>0.8f)
					{
						CptSoundPresence-=0.8f;
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit2, 0.8f, 1.0f+Random.value*0.5f);
					}
					// Dust on one frame in four, offset by Optim so enemies do not all spawn it on
					// the same frame.
					if((GameController.VblCounter_Display & 3) == (Optim&3))
					{
						Vector3 pos = transform.position;
						pos.y = BaseY;
						Vector2 r = Random.insideUnitCircle * 20.0f;
						pos.x +=r.x;
						pos.z +=r.y;
						Vector3 o = Random.onUnitSphere * 20.0f;
						o.y = 5.0f;
						GameController.myStructManager.insert_smoke_color(pos , 0.2f , 0.07f , o , 0 , 1 ,new Color(0.5f , 0.3f , 0) , new Color(0,0,0,0));
					}
				}
			}
			else
			{
				CptSoundPresence+=tf;
				// Every 2 s a 30 percent chance of a type cry; types not listed stay silent.
				if(CptSoundPresence>2.0f)
				{
					CptSoundPresence=0.00f;
					if(Random.value>0.7)
					{
						switch(TheType)
						{
							case TagType.DOG:
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_monsterpresence, 1.0f, 2.0f+Random.value*0.5f);
								break;
							case TagType.MECHA:
							case TagType.MECHA2:
							case TagType.L3MECHA:
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_robotpresence, 1.0f, 1.5f+Random.value*0.5f);
								break;
						}
					}
				}
			}
		}
	}
	void manageExtra(float tf)
	{
		switch(TheType)
		{
			case TagType.LAVATROLL:
			{
				// Every 0.2 s the light takes 20 to 100 percent of its base colour.
				lcpt += tf;
				if(lcpt>0.2f)
				{
					lcpt-=0.2f;
					l.color = lightbasecolor * Random.Range(0.2f,1.0f);
				}
				// The texture scrolls slowly on both axes and wraps into 0 to 1.
				UVScroll.y -= tf * 0.0025f;
				if(UVScroll.y<0)
				{
					UVScroll.y += 1.0f;
				}
				UVScroll.x -= tf * 0.025f;
				if(UVScroll.x<0)
				{
					UVScroll.x += 1.0f;
				}
				cs.SetUVScroll("_MainTex"  , UVScroll);
				break;
			}
			
		}
	}
	void manage_deplacement(Vector3 p , float maxspeed , float tf)
	{
		// v is the offset to Destination in the enemy's own frame; v2 is its flat unit direction.
		Vector3 v = Destination - p;

		v = Quaternion.Inverse(CurrentOrientation)*v;
		
		Vector3 v2 = v;
		v2.y= 0;
		v2.Normalize();

		// Inside 30 units, or 500 on a vehicle, the enemy tries to attack and otherwise goes
		// static.
		float stopdist = 30;
		if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy|| GameController.TheHeroScript.OnSkate)
		{
			stopdist = 500;
		}
		if(DistanceDestination<stopdist)
		{
			if(do_offensive())
			{
				return;
			}
			else
			{
				choisi_etat_static(0.5f);
			}
		}
		else
		{
			
			// Speed eases toward the target speed at rate tf * 4, including frames where the state
			// then changes.
			Speed    = Vector3.Lerp(Speed , v2*maxspeed  , tf * 4.0f);
			
			// Far from both the destination and the hero it runs; a teleporter instead digs beyond
			// 300 units, and below that digs with a 10 percent chance whenever it is not already
			// running.
			if(DistanceDestination > 60 && DistanceToHero>100)
			{
				if(CanTeleportV)
				{
					if(DistanceDestination > 300 )
					{
						if(Etat != StateEnemy.ETAT_disapear_to_undeground && Etat != StateEnemy.ETAT_appear_from_undeground)
						{
							choisi_etat_disapear_undeground();
						}
					}
					else
					{
						if(Etat != StateEnemy.ETAT_disapear_to_undeground && Etat != StateEnemy.ETAT_appear_from_undeground && Etat != StateEnemy.ETAT_course_avant)
						{
							if(Random.value>0.9f)
							{
								choisi_etat_disapear_undeground();
							}
							else
							{
								choisi_etat_course_avant();
							}
						}
					}
				}
				else
				{
					if(Etat != StateEnemy.ETAT_course_avant)
					{
						choisi_etat_course_avant();
					}
				}
				return;
			}
			
			// Closer in, the dominant local axis picks the gait once the offset on it exceeds
			// SpeedWalk: with SpeedWalk 20, 25 units right and 10 ahead gives a right strafe;
			// offsets within SpeedWalk leave the state as it is.
			if(Mathf.Abs(v.x)>Mathf.Abs(v.z))
			{
				if(v.x>SpeedWalk )
				{
					if(Etat != StateEnemy.ETAT_decalage_droit)
					{
						choisi_etat_decalage_droit();
					}
					return;
				}
				else if(v.x<-SpeedWalk )
				{
					if(Etat != StateEnemy.ETAT_decalage_gauche)
					{
						choisi_etat_decalage_gauche();
					}
					return;
				}
			}
			else
			{
				if(v.z> SpeedWalk)
				{
					if(Etat != StateEnemy.ETAT_marche_avant)
					{
						choisi_etat_marche_avant();
					}
					return;
				}
				else if(v.z< -SpeedWalk )
				{
					if(Etat != StateEnemy.ETAT_marche_arriere)
					{
						choisi_etat_marche_arriere();
					}
					return;
				}
			}
		}
	}
	void fire_bullet(float angle,int force, Vector3 offset , float speed , int type , float pitch)
	{
		Quaternion q = transform.rotation;
		BulletScript bs;
		GameObject g = GameController.GetRedBulletFromPool();
		// Muzzle is the gun object for AttackNumber plus offset in the gun's frame.
		Vector3 pos = TheGun[AttackNumber-1].transform.rotation*offset;
		pos += TheGun[AttackNumber-1].transform.position;

		Vector3 dest = GameController.TheHeros.transform.position;
		
		// Aim point is the hero's position jittered by up to 5 units in x and z.
		dest.x += 10* (Random.value -0.5f);
		dest.z += 10* (Random.value -0.5f);
		
		if(g!=null)
		{
			g.SetActiveRecursively(true);
			bs = g.GetComponent<BulletScript>();
			// Bullet direction is halfway between the enemy's heading and the aim direction,
			// turned by angle.
			bs.Init(pos , Quaternion.Lerp(CurrentOrientation,Quaternion.LookRotation(dest-pos,Vector3.up) * Quaternion.AngleAxis(angle , Vector3.up),0.5f) , force , speed,-1,2.0f , type);
		}
		// The sound plays even when the pool had no bullet.
		GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_bullet_enemy, 0.7f, pitch);
	}
	void fire_missile (int force , Vector3 offset)
	{
		GameObject g = GameController.GetMissileEnemyFromPool();
			

		if(g!=null)
		{
			MissileEnemyScript ms;
			g.SetActiveRecursively(true);
			ms = g.GetComponent<MissileEnemyScript>();
			bool homing_missile = false;
	
			// Starts a non-homing missile from the offset with TheGun[2] as owner.
			ms.Init(offset,384 | force, TheGun[2] , 2.0f, homing_missile , 600.0f);
		}
	
	}

	void ShowImpactPoint()
	{
		if(CanBeCameraJumped)
		{
			// Camera jump behind and above the enemy, following its transform.
			GameController.TheCameraScript.SetCameraJumper( new Vector3(0,PresentationPosY,-100)  , new Vector3(0,PresentationLookY,0) , -1 , transform, 0 , 36);
		}
		CanBeCameraJumped = false;
	}
	
	void DeleteNMI()
	{
		// Releases the lock, hit volume and shield before deactivating, since a deactivated object
		// no longer runs Update to do it.
		if(LockIndex>=0)
		{
			GameController.MissileLockSystem.DeleteLock(LockIndex , LockID);
			LockIndex = -1;
		}
		ReleaseVirtualCollision(true);
		// Counts the removal only once per appearance.
		if(!AlreadyCounted )
		{
			AlreadyCounted = true;
			GameController.Global_Nb_Enenmy_Ground--;
			GameController.EnemyCountedGround++;
		}

		if(TheShield!=null)
		{
			TheShieldScript.Owner = null;
			TheShield.SetActiveRecursively(false);
			TheShieldScript = null;
			TheShield = null;
		}
		gameObject.SetActiveRecursively(false);
	}
	float adjuste_glissade(Vector3 p , float v)
	{
		// Slide speed grows with horizontal distance to the hero, 300 per 125 units, capped at
		// 500: 50 units gives 120, 250 units gives 500.
		p-=GameController.TheHeros.transform.position;
		p.y = 0;
		float d = p.magnitude;
		if(v <1)
		{
			v = 1;
		}
		v = (d*300.0f/125.0f);
		if(v> 500.0f)
		{
			v = 500.0f;
		}
		 
		return v;
	}
	void Update () 
	{
		bool DrawShadow = true;
		// Flags set by the state switch and acted on after movement: ShootBullet, fl and ll fire
		// bullets, missiles or the laser from the new position, fo asks for a missile lock, pj
		// allows resting on the terrain, flat picks the flash shader.
		bool ShootBullet = false;
		bool flat = true;
		bool ll = false;
		bool fl = false;
		
		if(Etat!=old)
		{
			old = Etat;
		}

		// While paused the clip speeds are stored once and the frame returns before anything
		// moves.
		if(PauseScript.PauseStatus>0)
		{
			if(!AnimePaused)
			{
				AnimeSpeed = new float[PauseScript.PauseAnimationGetNb(anime)];
				PauseScript.PauseAnimation(anime , ref AnimeSpeed);
				AnimePaused = true;
			}
			return;
		}
		else
		{
			if(AnimePaused)
			{
				PauseScript.UnPauseAnimation(anime , ref AnimeSpeed);
				AnimePaused   = false;
			}
		}
		
		// tf in seconds; ti is the same in milliseconds for TargetValidCpt.
		float tf = GameController.DeltaTimeFloat;
		int	  ti = (int) (tf*1000);


		Vector3 p = transform.position;
		// Defaults each frame: no flash and touchable, until a state says otherwise.
		Flat_R = -1;
		Touchable = true;
		
		bool LookAtHero = true;
		bool fo = false;
		bool pj = true;
		float DoFlamme = 0.0f;
		
		// Nothing runs without a hero.
		if(GameController.TheHeros == null)
		{
			return;
		}
		manageExtra(tf);
		
		Vector3 hs = GameController.TheHeros.transform.position;

		Vector2 v;
		v.x = p.x - hs.x;
		v.y = p.z - hs.z;
		
		DistanceToHero = v.magnitude;

		IsVisible = cs.IsVisible();
		// Enerve loses 10 percent each frame, so its decay depends on frame rate.
		Enerve *= 0.9f;
		
		if(Enerve<0)
		{
			Enerve = 0;
		}
		
		PriorityTarget = Mathf.Lerp(PriorityTarget ,TargetPriority , tf);
		
		// Removed whenever the game leaves the ground phase.
		if(!GameController.MustBeOnGround)
		{
			DeleteNMI();
			return;
		}
	
		// On a vehicle, once the hero's progress passes the enemy's and the enemy is more than 10
		// units behind the camera, it is removed.
		if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
		{
			if(GameController.Heros_Progression >= pathData.pathPlane.percentage*1000.0f)
			{
				Matrix4x4 WtLC = GameController.TheCamera.transform.worldToLocalMatrix;
				Vector3 c4 = WtLC.MultiplyPoint(p);
				if(c4.z<-10)
				{
					DeleteNMI();
					return;
				}
			}
		}
		
		ReleaseVirtualCollision(false);

		// Redraws the destination when its time runs out.
		TargetValidCpt -= ti;
		if(TargetValidCpt<=0)
		{
			choose_new_destination();
			calcul_destination();
		}
		
		Vector2 d;
		
		d.x = Destination.x - p.x;
		d.y = Destination.z - p.z;
		DistanceDestination= d.magnitude;
		
		Matrix4x4 WorldToLocalHero = GameController.TheHeros.transform.worldToLocalMatrix;
		
		// A destination behind the hero is redrawn next frame.
		Vector3 c3= WorldToLocalHero.MultiplyPoint(Destination);
		if(c3.z<0)
		{
			TargetValidCpt = 0;
		}
		
			// Charging and dashing enemies drop ordinary hits; missile and slow-motion hits still
			// count.
			if(Etat == StateEnemy.ETAT_coup_de_boule )
			{
				if(!CurrentDamageMissile && !CurrentDamageSlowMotion)
				{
					CurrentDamage = 0;
				}
			}
			if(Etat == StateEnemy.ETAT_run_fou )
			{
				if(!CurrentDamageMissile && !CurrentDamageSlowMotion)
				{
					CurrentDamage = 0;
				}
			}
			
			// Pressed against a gate for over 3 s, a living enemy charges.
			if(Life>0 && CoinceCPT>3.0f && Etat != StateEnemy.ETAT_coup_de_boule)
			{
				choisi_etat_coup_deboule();
				CurrentDamage = 0;
				CoinceCPT = 0;
				Enerve = 0;
			}
	
			// Above 3, an enemy more than 200 away dashes, or digs to a new destination if it can;
			// closer in, a teleporter attacks one time in ten and resets, while others keep their
			// count.
			if(Life>0 && Enerve>3.0f && Etat != StateEnemy.ETAT_run_fou)
			{
				if(DistanceToHero>200)
				{
					if(!CanTeleportV)
					{
						choisi_etat_run_fou();
					}
					else
					{
						choose_new_destination();
						calcul_destination();
						choisi_etat_disapear_undeground();
					}
					CurrentDamage = 0;
					CoinceCPT = 0;
					Enerve = 0;
				}
				else
				{
					if(CanTeleportV)
					{
						if(Random.value>0.9f)
						{
							do_offensive();
						}
						CurrentDamage = 0;
						CoinceCPT = 0;
						Enerve = 0;
					}
				}
			}
		
		
		// Shield hits come from the shield script and CurrentDamage is left for LateUpdate to
		// clear; energy 20 hit by 8 drops to 12, and at 0 the shield is handed back further down.
		if(Shield_Energy>0)
		{
			if(TheShieldScript.CurrentDamage>0)
			{

				GameController.record_hit_bonus();
				GameController.Add_Score(50);

				if(TheShieldScript.CurrentDamageSlowMotion)
				{
					ShowImpactPoint();
				}
				// Eject and flame hits knock back at 100, others at 50.
				if(TheShieldScript.CurrentDamageEject || TheShieldScript.CurrentDamageFlamme)
				{
					choisi_etat_impact_shield(100);
				}
				else
				{
					choisi_etat_impact_shield(50);
				}
				Shield_Energy -= TheShieldScript.CurrentDamage;
				if(Shield_Energy<0)
				{
					Shield_Energy = 0;
				}
				GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_shield_enemy, 0.5f, 1.0f);
				
				// Each shield hit halves the lock priority, down to a quarter of TargetPriority.
				PriorityTarget *=0.5f;
				if(PriorityTarget<(TargetPriority*0.25f))
				{
					PriorityTarget=(TargetPriority*0.25f);
				}
			}
		}
		else if(CurrentDamage>0)
		{
			// Each body hit lowers the priority by 20 percent, down to half.
			PriorityTarget *=0.8f;
			if(PriorityTarget<(TargetPriority*0.5f))
			{
				PriorityTarget=(TargetPriority*0.5f);
			}
			
			GameController.record_hit_bonus();
			GameController.Add_Score(50);
		
			// At 60 frames per second an 8-damage hit adds about 6.7, so one such hit passes the
			// run_fou threshold of 3.
			Enerve += CurrentDamage * 50.0f * tf ;
			if(Enerve > 8)
			{
				Enerve = 8;
			}
			Life -= CurrentDamage;
			if(Life<0)
			{
				Life = 0;
			}
			if(Life==0)
			{
				if(IsAnimal)
				{
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_monsterdead, 0.8f, Mathf.Min(1.3f + SoundPITCH + Random.value * 0.5f , 4));
				}
				if(IsHuman)
				{
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_humandead, 0.8f, Mathf.Min(0.8f + SoundPITCH + Random.value * 0.5f , 4));
				}
				// A kill scores 1000 on a vehicle and 200 on foot, on top of the 50 for the hit.
				if(GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
				{
					GameController.Add_Score(1000);
				}
				else
				{
					GameController.Add_Score(200);
				}
				GameController.Heros_stat_nmi_destroyed++;
			}
			
			if(IsAnimal && Life>0)
			{
				GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_monsterdead, 0.5f, Mathf.Min(1.8f + SoundPITCH + Random.value * 0.5f , 4) );
			}
			
			if(CurrentDamageSlowMotion)
			{
				ShowImpactPoint();
			}
			
			// Reaction: flame throws with flame gravity and, on the ground, an explosion; eject
			// throws with kick gravity; a plain hit staggers a living enemy; a plain killing hit
			// throws with half flame gravity, so a kill goes through an eject state before
			// choisi_etat_mort.
			if(CurrentDamageEject || CurrentDamageFlamme)
			{
				if(CurrentDamageFlamme)
				{
					choisi_etat_ejecte_flamme(p , ForceEjecteZ , ForceEjecteGravityFlamme);
					if(FeetOnGround)
					{
						GameController.myStructManager.insert_explosion2(p , 0.6f);
						GameController.PlayExtra3D(p, GameController.GCO.SOUND_explo, 1.0f, 0.5f + Random.value * 0.5f);
						GameController.TheCameraScript.SetCameraChoc3D(p , 2.0f , 2.0f);
						GameController.myStructManager.insert_light(p , 1.0f , 0.3f , 0.06f , 4 ,  200.0f , 1.0f);
					}
				}
				else
				{
					choisi_etat_ejecte(ForceEjecteZ , ForceEjecteGravityKick);
				}
			}
			else if(Life>0)
			{
				choisi_etat_impact(50);
			}
			else
			{
				choisi_etat_ejecte_flamme(p , ForceEjecteZ , ForceEjecteGravityFlamme*0.5f);
			}
			// White flash for this frame.
			Flat_B=Flat_G=Flat_R = 1;
			
			GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc, 0.5f, 1.0f);
		}
		
		switch(Etat)
		{
			case StateEnemy.ETAT_static:
				managePresence(tf);
				// A hero more than twice RangeAttackFar away forces a new destination.
				if(DistanceToHero>2*RangeAttackFar )
				{
					TargetValidCpt = 0;
				}

				ExtraRotation = Quaternion.identity;
				fo = true;
				// Near the destination it slows to a stop; otherwise manage_deplacement may move
				// it on or start an attack.
				if(DistanceDestination<=30.0f)
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*3.0f);
				}
				else
				{
					manage_deplacement(p ,  SpeedWalk , tf);
				}
				
				// Flying enemies hover toward 50 units above the terrain.
				if(IsFlyingNow)
				{
					p.y = Mathf.Lerp(p.y , BaseY + 50 , tf);
					Gravity = 0;
				}
				break;
			case StateEnemy.ETAT_impact:
				fo = true;
				ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*3.0f);
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				VarF[0]+=tf;
				float targetimpact = 1.0f;
				// The stagger lasts 1 s, then a new destination is drawn.
				if(VarF[0]> targetimpact)
				{
					TargetValidCpt = 0;
					choisi_etat_static(0.5f);
				}
				break;
			case StateEnemy.ETAT_course_avant:
				managePresence(tf*2);
				ExtraRotation = Quaternion.identity;
				fo = true;
				// Runners face their destination instead of the hero.
				LookAtHero = false;
				manage_deplacement(p ,  SpeedRun , tf);
				
				if(IsFlyingNow)
				{
					p.y = Mathf.Lerp(p.y , BaseY + 50 , tf);
					Gravity = 0;
				}
				
				// Every SoundRunValue seconds, while the hero has energy, a step sound and a small
				// camera shake.
				if(SoundRunValue>=0 && !IsFlyingNow)
				{
					if(GameController.Heros_Energy>0)
					{
						CptSoundRun+=tf;
						if(CptSoundRun >= SoundRunValue)
						{
							if(IsHuman || IsAnimal)
							{
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc1, 0.5f, 0.8f);
							}
							if(IsRobot)
							{
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc, 0.3f, 0.7f);
							}
							GameController.TheCameraScript.SetCameraChocHautBas(1.0f , 1.0f);
							CptSoundRun -=SoundRunValue;
						}
					}
				}
				break;
			case StateEnemy.ETAT_decalage_gauche:
			case StateEnemy.ETAT_decalage_droit:
				managePresence(tf);
				fo = true;
				ExtraRotation = Quaternion.identity;
				manage_deplacement(p ,  SpeedDecal , tf);
				
				if(IsFlyingNow)
				{
					p.y = Mathf.Lerp(p.y , BaseY + 50 , tf);
					Gravity = 0;
				}
				break;
				
			case StateEnemy.ETAT_marche_avant:
			case StateEnemy.ETAT_marche_arriere:
				managePresence(tf);
				fo = true;
				ExtraRotation = Quaternion.identity;
				manage_deplacement(p ,  SpeedWalk , tf);
				
				if(IsFlyingNow)
				{
					p.y = Mathf.Lerp(p.y , BaseY + 50 , tf);
					Gravity = 0;
				}
				
				break;
			case StateEnemy.ETAT_shoot:
				fo = true;
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				// Phases: Cpt 0 waits VarF[0] and starts the attack clip, Cpt 1 waits the attack's
				// delay and fires with a backward recoil of 50, Cpt 2 waits for the clip to end or
				// the enemy to leave the screen.
				if(Cpt == 0)
				{
					VarF[0] -= tf;
					if(VarF[0] <= 0)
					{
						if(AttackNumber == 1)
						{
							AnimeCrossFade(ANIME_shoot , 0.1f);
						}
						else
						{
							AnimeCrossFade(ANIME_shoot2 , 0.1f);
						}
						Cpt++;
					}
				}
				else if(Cpt == 1)
				{
					VarF[AttackNumber] -= tf;
					if(VarF[AttackNumber]<=0)
					{
						ShootBullet = true;
						Speed.z = -50;
						if(ANIME_reload!=null && Random.value>0.5f)
						{
							AnimeCrossFadeQueued(ANIME_reload,0.2f);
						}
						Cpt++;
					}
				}
				else
				{
					if(!anime.isPlaying || !IsVisible)
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
					}
				}
				
				
				break;
				
			case StateEnemy.ETAT_shoot_missile:
				fo = true;
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				// On foot the missile attack is abandoned as soon as the enemy is off screen.
				if(!GameController.TheHeroScript.OnBike && !GameController.TheHeroScript.OnBuggy && !GameController.TheHeroScript.OnSkate)
				{
					if(
						(GameController.Heros_Progression >= pathDataDestination.pathPlane.percentage*1000.0f && !IsVisible) 
							|| 
						!IsVisible
					   )
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
						break;
					}
				}
				if(Cpt == 0)
				{
					VarF[0] -= tf;
					if(VarF[0] <= 0)
					{
						AnimeCrossFade(ANIME_shoot2 , 0.1f);
						Cpt++;
					}
				}
				else if(Cpt == 1)
				{
					VarF[1] -= tf;
					if(VarF[AttackNumber]<=0)
					{
						fl = true;
						Speed.z = -50;
						Cpt++;
					}
				}
				else
				{
					if(!anime.isPlaying || !IsVisible)
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
					}
				}
				break;
			case StateEnemy.ETAT_shoot_rafale:
				fo = true;
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				// After the wait, a shot every 0.25 s alternates guns through AttackNumber = 1 +
				// (Cpt & 1), Cpt 2 on gun 1 and 3 on gun 2; the burst stops after 3 s, about 12
				// shots.
				if(Cpt == 0)
				{
					VarF[0] -= tf;
					if(VarF[0] <= 0)
					{
						AnimeCrossFade(ANIME_shoot , 0.1f);
						Cpt++;
						VarF[0] = 0;
					}
				}
				else
				{
					VarF[0] += tf;
					VarF[1] += tf;

					if(VarF[0]>= 0.25f)
					{
						VarF[0]-=0.25f;
						Cpt++;
						AttackNumber = 1+(Cpt&1);
						ShootBullet = true;
					}
					if(VarF[1]>3.0f)
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
					}
				}
				break;
			case StateEnemy.ETAT_shoot_rafale2:
				fo = true;
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				// Same burst as above with recoil on each shot, abandoned on foot when off screen.
				if(!GameController.TheHeroScript.OnBike && !GameController.TheHeroScript.OnBuggy && !GameController.TheHeroScript.OnSkate)
				{
					if(
						(GameController.Heros_Progression >= pathDataDestination.pathPlane.percentage*1000.0f && !IsVisible) 
							|| 
						!IsVisible
					   )
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
						break;
					}
				}
				
				if(Cpt == 0)
				{
					VarF[0] -= tf;
					if(VarF[0] <= 0)
					{
						AnimeCrossFade(ANIME_shoot , 0.1f);
						Cpt++;
						VarF[0] = 0;
					}
				}
				else
				{
					VarF[1] += tf;
					VarF[0] += tf;

					if(VarF[0]>= 0.25f)
					{
						VarF[0]-=0.25f;
						Cpt++;
						AttackNumber = 1+(Cpt&1);
						ShootBullet = true;
						Speed.z = -50;
					}
					if(VarF[1]>3.0f)
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
					}
				}
				break;
			case StateEnemy.ETAT_laser:
				fo = true;
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				
				if(!GameController.TheHeroScript.OnBike && !GameController.TheHeroScript.OnBuggy && !GameController.TheHeroScript.OnSkate)
				{
					if(
						(GameController.Heros_Progression >= pathDataDestination.pathPlane.percentage*1000.0f && !IsVisible) 
							|| 
						!IsVisible
					   )
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
						break;
					}
				}
				
				if(Cpt == 0)
				{
					VarF[0] -= tf;
					if(VarF[0] <= 0)
					{
						if(AttackNumber == 1 )
						{
							AnimeCrossFade(ANIME_shoot , 0.1f);
						}
						else
						{
							AnimeCrossFade(ANIME_shoot2 , 0.1f);
						}
						Cpt++;
					}
				}
				else
				{
					// After the clip starts, ll keeps the laser firing every frame until VarF[1]
					// runs out or AllTimeCollided returns true.
					ll = true;
					VarF[1] -= tf;
					if(VarF[1]<=0 || TheLaserScript.AllTimeCollided())
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
					}
				}
				break;
				
			case StateEnemy.ETAT_kick:
				fo = true;
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				
				// Flying kicks hover lower, 25 units above the terrain.
				if(IsFlyingNow)
				{
					p.y = Mathf.Lerp(p.y , BaseY + 25 , tf);
					Gravity = 0;
				}
				
				// Cpt 0 waits, starts the clip, sets VarF[7] to the clip duration and slides
				// toward the hero; Cpt 1 waits the attack delay; Cpt 2 counts VarF[AttackNumber]
				// up again and the hit volume follows the kick bone while it stays within
				// KickBonesEndTime.
				if(Cpt == 0)
				{
					VarF[0] -= tf;
					if(VarF[0] <= 0)
					{
						if(AttackNumber == 1)
						{
							AnimeCrossFade(ANIME_shoot , 0.1f);
							VarF[7] = KickBonesDuree[0];
						}
						else
						{
							AnimeCrossFade(ANIME_shoot2 , 0.1f);
							VarF[7] = KickBonesDuree[1];
						}
						Cpt++;
						Speed.z = adjuste_glissade(p , VarF[2+AttackNumber]);
					}
				}
				else
				{
					VarF[7] -= tf;
					if(Cpt == 1)
					{
						VarF[AttackNumber] -= tf;
						if(VarF[AttackNumber]<=0)
						{
							VarF[AttackNumber]=0;
				
							if(ANIME_reload!=null && Random.value>0.5f)
							{
								AnimeCrossFadeQueued(ANIME_reload,0.2f);
							}
							
							Cpt++;
							
						}
					}
					else
					{
						int BoneType;
						if(KickBonesType[AttackNumber-1]<2)
						{
							BoneType = KickBonesType[AttackNumber-1];
						}
						else
						{
							BoneType = GameController.VblCounter_Display &1;
						}
						if(VarF[AttackNumber]<=KickBonesEndTime[AttackNumber-1] && TheBoneKicks[BoneType]!=null)
						{
							if(AttackNumber == 1)
							{
								SetVirtualCollision(TheBoneKicks[BoneType].transform.position , ForceKick1 , KickAttackRadius1 , KickBonesDelay[0] , KickAttackSound1 , -1 , 1);
							}
							else
							{
								SetVirtualCollision(TheBoneKicks[BoneType].transform.position , ForceKick2 , KickAttackRadius2 , KickBonesDelay[1] , KickAttackSound2 , -1 , 1);
							}
						}
						else
						{
							ReleaseVirtualCollision(true);
						}
						VarF[AttackNumber] +=tf;
					
						// Ends when the clip time in VarF[7] runs out or the enemy leaves the
						// screen, freeing the hit volume.
						if(VarF[7]<=0 || !IsVisible)
						{
							ReleaseVirtualCollision(true);
							choisi_etat_static(0.5f);
							TargetValidCpt = 0;
						}
					}
				}
				break;
			
			case StateEnemy.ETAT_ejecte:
				Touchable = false;
				fo = true;
				// Spins while rising, in proportion to Gravity and the random VarF[1], and
				// straightens once falling.
				if(Gravity>0)
				{
					ExtraRotation *=Quaternion.Euler(new Vector3(0,Gravity*tf*VarF[1],Gravity*tf*VarF[1]*0.4f)); 
				}
				else
				{
					ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				}
				// Ground friction is twice the air friction.
				if(FeetOnGround)
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				}
				else
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*1.0f);
				}
				// On landing a dead enemy dies, a living one returns to rest.
				if(Gravity<=0 && FeetOnGround)
				{
					if(Life == 0)
					{
						choisi_etat_mort(p);
					}
					else
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
					}
				}
					break;
				
			case StateEnemy.ETAT_coup_de_boule:
				Touchable = true;
				fo = true;
				ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				if(FeetOnGround)
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				}
				else
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*1.0f);
				}
				// A hit volume of radius 22 follows the body until it lands.
				SetVirtualCollision(p , 258  , 22 , 1,-1 , -1, 1);
				if(Gravity<=0 && FeetOnGround)
				{
					ReleaseVirtualCollision(true);
					choisi_etat_static(0.5f);
					TargetValidCpt = 0;
				}
				break;
			case StateEnemy.ETAT_run_fou:
				Touchable = true;
				fo = true;
				managePresence( tf*4.0f);
				ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				// Red flash on even display frames.
				if((GameController.VblCounter_Display & 1) == 0)
				{
					Flat_R = 1;
					Flat_G = Flat_B = 0;
				}

				// SpeedRun scaled by difficulty 0 to 3 from 70 to 100 percent, but at least 150:
				// SpeedRun 200 at difficulty 0 gives 140, raised to 150.
				float ss = SpeedRun;
				switch(GameController.DataOption.DifficultyLevel)
				{
					case 0: ss *=0.7f;break;
					case 1: ss *=0.8f;break;
					case 2: ss *=0.9f;break;
					case 3: ss *=1.0f;break;
				}
				Speed.x = 0;
				Speed.y = 0;
				Speed.z = Mathf.Max(ss , 150);
				SetVirtualCollision(p + CurrentOrientation* new Vector3(0,TargetOffsetY,0) , 258  , 22 , 1,-1,-1, 1);
				VarF[0]+=tf;
				// Lasts 2 s or until off screen.
				if(VarF[0]>2.0f || !IsVisible)
				{
					ReleaseVirtualCollision(true);
					choisi_etat_static(0.5f);
					TargetValidCpt = 0;
				}
				if(SoundRunValue>=0)
				{
					CptSoundRun+=tf;
					if(CptSoundRun >= SoundRunValue)
					{
						if(IsHuman || IsAnimal)
						{
							GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc1, 0.5f, 0.8f);
						}
						if(IsRobot)
						{
							GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc, 0.3f, 0.7f);
						}
						GameController.TheCameraScript.SetCameraChocHautBas(1.0f , 1.0f);
						CptSoundRun -=SoundRunValue;
					}
				}
				break;
				
				
			case StateEnemy.ETAT_ejecte_flamme:
				Touchable = false;
				fo  = true;
				VarF[0]-= tf;
				// VarF[0] counts down from 2: the flame is drawn and the body flashes red and
				// yellow on alternate frames, brighter at the start.
				if(VarF[0]>0)
				{
					DoFlamme = VarF[0];
					
					if((GameController.VblCounter_Display & 1) == 0)
					{
						Flat_R = 1+VarF[0];
						Flat_G = Flat_B = 0;
					}
					else
					{
						Flat_R = Flat_G = 1+VarF[0];
						Flat_B = 0;
					}
				}
				if(VarF[0]>0)
				{
					
					// Smoke every eighth frame, counted by Cpt.
					if((Cpt&7)==0)
					{
						Vector2 re = Random.insideUnitCircle * 5.0f;
						GameController.myStructManager.insert_smoke(p + new Vector3(re.x,0,re.y), Radius*0.04f , Vector3.zero , 30.0f , 2);
					}
					Cpt++;
				}
				
				if(Gravity>0)
				{
					ExtraRotation *=Quaternion.Euler(new Vector3(0,Gravity*tf*VarF[1],Gravity*tf*VarF[1]*0.4f)); 
				}
				else
				{
					ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				}
				if(FeetOnGround)
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				}
				else
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*1.0f);
				}

				if(Gravity <= 0 && FeetOnGround)
				{
					if(Life == 0)
					{
						choisi_etat_mort(p);
					}
					else
					{
						choisi_etat_static(0.5f);
						TargetValidCpt = 0;
					}
				}
				break;
				
			case StateEnemy.ETAT_ejecte_flamme_bike:
				Touchable = false;
				fo  = true;
				VarF[0]-= tf;
				if(VarF[0]>0)
				{
					DoFlamme = VarF[0];
					
					if((GameController.VblCounter_Display & 1) == 0)
					{
						Flat_R = 1+VarF[0];
						Flat_G = Flat_B = 0;
					}
					else
					{
						Flat_R = Flat_G = 1+VarF[0];
						Flat_B = 0;
					}
				}
				

				// The throw moves the position directly in world space, decaying at rate tf, while
				// the heading spins.
				p+=SpeedEject*tf;
				SpeedEject = Vector3.Lerp(SpeedEject , Vector3.zero , tf);
				
				if(VarF[0]>0)
				{
					
					if((Cpt&7)==0)
					{
						Vector2 re = Random.insideUnitCircle * 5.0f;
						GameController.myStructManager.insert_smoke(p + new Vector3(re.x,0,re.y), Radius*0.04f , Vector3.zero , 30.0f , 2);
					}
					Cpt++;
				}
				
				ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				CurrentOrientation *= Quaternion.Euler(EjecteRotate*tf*2.0f);

				// A vehicle throw ends in death on landing, whatever Life holds.
				if(Gravity <= 0 && FeetOnGround)
				{
					choisi_etat_mort(p);
				}
				break;
			
			case StateEnemy.ETAT_ejecte_arrive:
				Touchable = false;
				// No missile lock while dropping in.
				fo  = false;
				ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				if(FeetOnGround)
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				}
				else
				{
					Speed = Vector3.Lerp(Speed , Vector3.zero , tf*1.0f);
				}
				if(Gravity<=0 && FeetOnGround)
				{
					choisi_etat_static(0.5f);
					TargetValidCpt = 0;
				}
				break;
			
			case StateEnemy.ETAT_dead1:
				fo = false;
				Touchable = false;
				// Grey body drawn through the colour-blend shader, with VarF[7] as alpha.
				Flat_R = 0.2f;
				Flat_G = 0.2f;
				Flat_B = 0.2f;
				flat = false;
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				// After the death clip ends, or at once when off screen, the body sinks 6 units
				// per second and fades 0.5 per second, so it is removed about 2 s later.
				if(!anime.isPlaying || !IsVisible)
				{
					VarF[0] +=tf * 3.0f;
					GuardBaseY -= tf * 6.0f;
					VarF[7] -=tf*0.5f;
					if(VarF[7]<0)
					{
						VarF[7]=0;
						DeleteNMI();
						return;
					}
					
					// Smoke while VarF[0], growing 3 per second, stays under 4.
					if(VarF[0]<4)
					{
						if((Cpt&7)==0)
						{
							Vector2 re = Random.insideUnitCircle * 5.0f;
							GameController.myStructManager.insert_smoke(p + new Vector3(re.x,0,re.y), Radius*0.04f , Vector3.zero , 30.0f , 2);
						}
						Cpt++;
						
					}
				}
				break;
			
			case StateEnemy.ETAT_appear_from_undeground:
				fo = true;
				// pj off keeps the terrain step from snapping it up; this state sets the height
				// itself.
				pj = false;
				ExtraRotation = Quaternion.Lerp(ExtraRotation , Quaternion.identity , tf*2.0f);
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				VarF[0] +=tf * 2.0f;
				Gravity = 0;
				FeetOnGround = false;
					// Every eighth display frame: camera shake, a 70 percent chance of a rumble,
					// and dust coloured for levels 30, 40 and 50 only.
					if((GameController.VblCounter_Display & 7) == 0)
					{
						GameController.TheCameraScript.SetCameraChoc3D(p , (1.0f + Random.value*2.0f)*0.5f , 1.0f);
						if(Random.value>0.3f)
						{
							GameController.PlayExtra3D(p,GameController.GCO.SOUND_explo, 1.0f, 0.3f + Random.value*0.2f);
						}
						Vector3 pp = p;
						pp.y = (BaseY);
						pp.x += Random.Range(-10,10);
						pp.z += Random.Range(-10,10);
						
						float co = 0.1f+Random.value*0.2f;
						switch(GameController.J_Level)
						{
						    case 50 :	GameController.myStructManager.insert_smoke_color(pp , co , co ,new Vector3(0,20,0),0,1,new Color(0.5f,0.5f,0.5f),new Color(0,0,0));break;
						    case 40 :	GameController.myStructManager.insert_smoke_color(pp , co , co ,new Vector3(0,20,0),0,1,new Color(1,1,0),new Color(1,0,0));break;
						    case 30 :	GameController.myStructManager.insert_smoke_color(pp , co , co ,new Vector3(0,20,0),0,1,new Color(0.6784314f,0.36862746f,0.12156863f),new Color(0.33789062f,0.18359375f,0.060546875f));break;
						}						
						Cpt++;
					}
					
				float FootG;
				
				if(FootStep!=null)
				{
					FootG = GuardBaseY + (p.y - FootStep.transform.position.y);
				}
				else
				{
					FootG = GuardBaseY ;
				}
				// Rises from 30 below the rest height by 10 per VarF unit; VarF[0] grows 2 per
				// second, so after 2 s, at 4, the target is 10 above rest and the enemy lands.
				p.y = Mathf.Lerp(p.y ,  (BaseY + FootG - 30  + VarF[0]*10) , tf*4);

  				if(VarF[0]>4.0f)
				{
					FeetOnGround = true;
					choisi_etat_static(0.5f);
					TargetValidCpt = 0;
				}
				break;
			case StateEnemy.ETAT_disapear_to_undeground:
				fo = true;
				Touchable = false;
				pj = false;
				// Spins 72 degrees per second while sinking 10 units per VarF unit below the
				// terrain.
				ExtraRotation *= Quaternion.Euler(new Vector3(0,360*tf*0.2f,0)); 
				Speed = Vector3.Lerp(Speed , Vector3.zero , tf*2.0f);
				VarF[0] +=tf * 2.0f;
				Gravity = 0;
				FeetOnGround = false;
				
				if((GameController.VblCounter_Display & 7) == 0)
				{
					GameController.TheCameraScript.SetCameraChoc3D(p , (1.0f + Random.value*2.0f)*0.5f , 1.0f);
					if(Random.value>0.3f)
					{
						GameController.PlayExtra3D(p,GameController.GCO.SOUND_explo, 1.0f, 0.3f + Random.value*0.2f);
					}
					Vector3 pp = p;
					pp.y = BaseY;
					pp.x += Random.Range(-10,10);
					pp.z += Random.Range(-10,10);
					
					float co = 0.1f+Random.value*0.2f;
					switch(GameController.J_Level)
					{
					    case 50 :	GameController.myStructManager.insert_smoke_color(pp , co , co ,new Vector3(0,20,0),0,1,new Color(0.5f,0.5f,0.5f),new Color(0,0,0));break;
					    case 40 :	GameController.myStructManager.insert_smoke_color(pp , co , co ,new Vector3(0,20,0),0,1,new Color(1,1,0),new Color(1,0,0));break;
					    case 30 :	GameController.myStructManager.insert_smoke_color(pp , co , co ,new Vector3(0,20,0),0,1,new Color(0.6784314f,0.36862746f,0.12156863f),new Color(0.33789062f,0.18359375f,0.060546875f));break;
					}						
					Cpt++;
				}
				p.y = Mathf.Lerp(p.y , (BaseY - VarF[0]*10 ) , tf*4);
  				// After 1.5 s it moves to a new destination 30 below ground and starts to appear
  				// there.
  				if(VarF[0]>3.0f)
				{
					choose_new_destination();
					calcul_destination();
					p = Destination;
					p.y -= 30;
					choisi_etat_appear_from_undeground();
				}
				break;
		}
		
		// The drawn rotation adds the cosmetic ExtraRotation to the heading.
		transform.rotation = (CurrentOrientation*ExtraRotation);
		
		// Local Speed turned into world motion.
		p += CurrentOrientation*Speed*tf;
		
		// Gravity changes by -256 per second before it is added to the height below.
		Gravity -=256*tf;	
		
		// A true result from either gate clamp adds to CoinceCPT.
		if(GameController.TheGroundGateScript.ClampGate(ref p , 10 , true) || GameController.TheGroundGateScript.ClampGateStart(ref p , 10 , true))
		{
			CoinceCPT += tf;
		}
		else
		{
			CoinceCPT *= 0.5f;
		}

		
		//Gestion envir -->
		pm.UpdatePathData(ref pathData, p);
		
		Vector3 r,res2;
		r = p;
		res2 = Vector3.zero;
			
		float average = 0;
		
		bool dojustpmcol = false;
		bool gotColGROUND = false;
		uint pathresult;
		
		// Stiffness passed to the path collision: 0.9, or 0.3 on the skate.
		float Stiffness = 0.9f;
		if(GameController.TheHeroScript.OnSkate)
		{
			Stiffness = 0.3f;
		}
		
		pathresult = pm.CollidePathInfoSimpleGROUND(pathData, ref r ,Stiffness);
		if(pathresult>0)
		{
			dojustpmcol = true;
		}
		
		// Each contact target is put on the terrain; their mean and mean penetration drive the
		// push.
		for(int i=0 ; i<CurrentOBJCollision;i++)
		{
			Vector3 toto = CurrentOBJCollisionPos[i];
			
			toto.y = GameController.TheTerrainScript.GetBaseY(ref toto);
			
			gotColGROUND = true;
			res2 +=toto;
			average +=CurrentOBJCollisionPenetration[i];
		}
		if(gotColGROUND)
		{
			res2/= CurrentOBJCollision;
			average /=  CurrentOBJCollision;
			
			// With both path and object contacts the path result and the contact mean are mixed,
			// leaning to the contacts as penetration squared grows.
			if(dojustpmcol)
			{
				r = (res2 + r) * 0.5f;
				res2=Vector3.Lerp(r , res2 , average*average);
			}
			
			// Blend rate tf * average * CoefDifficileABouger: average 0.25, coefficient 50 and tf
			// 0.016 move the body 20 percent of the way each frame.
			p = Vector3.Lerp(p , res2 , tf * average*CoefDifficileABouger);
		}
		else if(dojustpmcol)
		{
			// A path push alone eases at rate tf * 3.
			p = Vector3.Lerp(p , r , tf * 3.0f);
		}
		
				
		if(GameController.TheTerrainScript!=null)
		{
			if(!UseNormalTerrain)
			{
				BaseY = GameController.TheTerrainScript.GetBaseY(ref p);
			}
			else
			{
				BaseY = GameController.TheTerrainScript.GetBaseYN(ref p);
				LastVectorUP = GameController.TheTerrainScript.LastNormal;
			}
			// FootG lifts the root so the foot bone, not the root, rests GuardBaseY above BaseY.
			p.y +=Gravity *tf;
			float FootG;
				
			if(FootStep!=null)
			{
				FootG = GuardBaseY + (p.y - FootStep.transform.position.y);
			}
			else
			{
				FootG = GuardBaseY;
			}

			// Landing pulls the body onto the rest height quickly; a fall faster than 64 per
			// second plays an impact sound and shakes the camera.
			if(p.y <= (BaseY + FootG) && pj!=false)
			{
				p.y = Mathf.Lerp(p.y ,BaseY+FootG,tf * 100.0f);
				FeetOnGround = true;
				if(Gravity<0)
				{
					if(Gravity<-64)
					{
						if(IsHuman || IsAnimal)
						{
							GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc1, 0.5f, 0.8f);
						}
						if(IsRobot)
						{
							GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc, 0.3f, 1.0f);
						}
						GameController.TheCameraScript.SetCameraChocHautBas(1.0f , 1.0f);
					}
					Gravity = 0;
				}
			}
			else
			{
				FeetOnGround = false;
			}
		}
	
		transform.position = p;
		
		
		
		//Update Progression
		Progression = (int) (pathData.pathPlane.percentage      * 1000.0f);
			
		if(LookAtHero)
		{
			Vector3 p2 = p;
			p2.y+= TargetOffsetY;
			Vector3 dir = hs - p2;
			
			// Within 30 units the look direction is flattened so the enemy does not pitch toward
			// the hero.
			if(dir.magnitude<30.0f)
			{
				dir.y = 0;
			}
			
			Quaternion q = Quaternion.LookRotation(dir , LastVectorUP);
			CurrentOrientation = Quaternion.Lerp(CurrentOrientation , q , tf*2);
		}
		else
		{
			//Orientation
			Vector3 Forward = Destination-p;
			Forward.y = 0;
			Quaternion q = Quaternion.LookRotation(Forward , LastVectorUP);
			
			if(TargetDistance>3.0f)
			{
				CurrentOrientation = Quaternion.Lerp(CurrentOrientation , q , tf*5);
			}
		}
		
		// Flash colours apply only while the camera is not in a jump.
		if(Flat_R>=0 && !GameController.TheCameraScript.JumpInProgress)
		{
			if(flat)
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR , new Color(Flat_R , Flat_G , Flat_B,1.0f) , true);
			}
			else
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND , new Color(Flat_R , Flat_G , Flat_B, VarF[7]) , true);
			}
		}
		else
		{
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white , false);
		}
		
		// Touchable with a shield: body collider off and shield on; shield empty: body collider on
		// and shield returned to its pool; untouchable: no collider.
		if(Touchable)
		{
			CanBeCameraJumped = true;
			if(Shield_Energy>0)
			{
				cs.ActiveNoneCollider(0x7fffffff);
				if(TheShield!=null)
				{
					TheShieldScript.TurnON();
				}
			}
			else
			{
				cs.ActiveNormalCollider(0x7fffffff);
				if(TheShield!=null)
				{
					TheShieldScript.TurnOFF();
					TheShieldScript.Owner = null;
					TheShield.SetActiveRecursively(false);
					TheShield = null;
					TheShieldScript = null;
				}
			}
		}
		else
		{
			cs.ActiveNoneCollider(0x7fffffff);
			if(TheShield!=null)
			{
				TheShieldScript.TurnOFF();
			}
		}
		
		if(fo && !IsHidden)
		{
			// States with fo request a lock once; other states drop it.
			if(LockIndex<0)
			{
				LockIndex = GameController.MissileLockSystem.GetLock(gameObject , TargetScale , PriorityTarget*0.5f,TargetOffsetY,TargetOffsetZ,false);
				LockID    = GameController.MissileLockSystem.GetLockID(LockIndex);
			}
			if(DistanceToHero<100 && DistanceToHero>GameController.TheHeroScript.EnemyAreClose)
			{
				GameController.TheHeroScript.EnemyAreClose = DistanceToHero;
			}
		}
		else if (LockIndex>=0)
		{
			GameController.MissileLockSystem.DeleteLock(LockIndex , LockID);
			LockIndex = -1;
		}
		
		if(LockIndex>=0)
		{
			// UpdateLock returns the index to keep, which may differ from the one passed.
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex,LockID, IsVisible);
		}
		
		if(DrawShadow)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position ,20,24,0.5f,1) ;
		}
		
		// Bullet settings per type; attack types without a case fire nothing here.
		if(ShootBullet)
		{
			switch(TheType)
			{
				case TagType.TROOPER:
					fire_bullet(0,8,new Vector3(0,0,0),256.0f,0,0.8f);
					break;
				case TagType.QUADRIPOD:
					fire_bullet(0,8,new Vector3(0,0,10),256.0f,0,0.8f);
					break;
				case TagType.MECHA:
					fire_bullet(0,2,new Vector3(0,0,0),300.0f,1,0.8f);
					break;
				case TagType.MECHA2:
					fire_bullet(0,2,new Vector3(0,0,0),300.0f,2,0.8f);
					break;
				case TagType.L3MECHA:
					fire_bullet(0,3,new Vector3(0,0,0),300.0f,3,0.5f);
					break;
			}
	
		}
		
		// Only MECHA2 launches missiles.
		if(fl)
		{
			switch(TheType)
			{
				case TagType.MECHA2:
					fire_missile(4,new Vector3(8,35,0));
					break;
			}
		}

		if(ll)
		{
			switch(TheType)
			{
				case TagType.QUADRIPOD:
					// Fires when the laser is idle; QUADRIPOD adds 256 to the force 20 percent of
					// the time.
					if(!TheLaserScript.Busy())
					{
						int force = 8;
						if(Random.value>0.8f)
						{
							force|=256;
						}						
						TheLaserScript.Fire(800.0f , 300 , force, false);
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_laser_shoot, 1.0f, 0.8f);
					}
					break;
				case TagType.L3MECHA:
					if(!TheLaserScript.Busy())
					{
						int force = 16;
						TheLaserScript.Fire(800.0f , 300 , force, false);
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_laser_shoot, 1.0f, 0.8f);
					}
					break;
			}
		}
		else
		{
			// Any state without ll shuts off a laser still running.
			if(TheLaserScript && TheLaserScript.Busy())
			{
				TheLaserScript.Stop();
			}
		}
		
		// Flame sprites follow the burn timer set in the flame states.
		if(DoFlamme>0 )
		{
			draw_flamme(DoFlamme);
		}
	}
	void LateUpdate()
	{
		// Clears the per-frame inbox after every Update of the frame, so each hit and contact
		// counts for one frame only.
		CurrentDamage       = 0;
		CurrentDamageEject  = false;
		CurrentDamageMissile = false;
		CurrentOBJCollision = 0;
		CurrentDamageFlamme = false;
		CurrentDamageSlowMotion = false;
	}
	
}
