/*
 * Drives one enemy craft that Init resets and gives an int-array flight pattern, after which
 * Update runs it each frame through a flying, escape or dead state. While flying, Run_Pattern
 * reads opcodes until it meets a movement, wait or end opcode; calcul_nextdestination turns the
 * current movement opcode into a steering point relative to the hero or the level path;
 * manage_speed_and_orientation and manage_lookat then ease the speed and the two rotations toward
 * it. Opcodes only raise fire-request flags, and Update launches missiles, bullets, bombs or the
 * laser once visibility and hero checks pass. Damage arrives through ApplyDamage and
 * FrontOBJCollisionProcess, is absorbed first by the shield object and then by Life, and is
 * cleared at the end of Update. On escape or death the object gives back its enemy-ID slot,
 * missile lock and shield, then deactivates itself.
 */
using UnityEngine;

//*******************************************************************************
public class EnemyScript : MonoBehaviour {

	//--------------------
	public enum EtatNMI : int { ETAT_flying = 0, ETAT_escape, ETAT_choc,
		ETAT_shoot, ETAT_dead
	};
	//------------
	const int OP_set_world = 0;
	/// <summary>
	/// Opcode values of the flight-pattern bytecode. Each opcode is followed in the array by its
	/// operands: 3 for the set ops, 1 for fly_straight, speed, wait, jump and fly_stationary, 4 for
	/// fly_path and fly_rel, 5 for fly_random_rel, and none for the rest. Run_Pattern advances
	/// FlyingPatternIndex by the operand count plus one, except for jump, whose operand is the new
	/// index.
	/// </summary>
	const int OP_set_hero = 1;
	const int OP_fly_straight = 2;
	const int OP_fly_path = 3;
	const int OP_fly_rel= 4;
	const int OP_fly_random_rel= 5;
	const int OP_target_heros = 6;
	const int OP_target_default = 7;
	const int OP_shoot_on = 8;
	const int OP_shoot_off = 9;
	const int OP_speed = 10;
	const int OP_escape =11;
	const int OP_jump = 12;
	const int OP_fly_stationary = 13;
	const int OP_end = 14;
	const int OP_wait = 15;
	const int OP_bomb = 16;
	//-----------
	GameObject go;
	/// <summary>
	/// The light's color flickers. lightbasecolor keeps the original so that each flicker rescales
	/// the base color instead of compounding.
	/// </summary>
	Light light;
	Color lightbasecolor;
	/// <summary>
	/// Milliseconds accumulated toward the next flicker; Update subtracts 100 each time the count
	/// passes 100.
	/// </summary>
	int cptlightchange;
	//-----------
	GameObject TheShield;
	/// <summary>
	/// Shield object taken in Init. Both references are nulled together whenever the shield is
	/// handed back.
	/// </summary>
	ShieldEffectScript TheShieldScript;
	LaserScript TheLaserScript;
	/// <summary>
	/// Seconds accumulated while bullet fire is allowed; reset to zero whenever a firing condition
	/// fails.
	/// </summary>
	float cptshoot;
	/// <summary>
	/// Seconds into the current laser cycle. The laser only fires when this is exactly zero, and
	/// the count wraps back to zero after 3 seconds.
	/// </summary>
	float cptlaser;
	//---------------
	ChangeShaderCollider cs;
	/// <summary>
	/// Set by the terrain clamp in Update when ModeGround pushes the enemy up. A dead enemy on the
	/// ground explodes on the next frame.
	/// </summary>
	bool OnTheGround;
	/// <summary>
	/// Hit points under the shield. Init sets them to 1, so any positive damage that reaches Life,
	/// or that overflows the shield, ends the enemy.
	/// </summary>
	int Life;

	/// <summary>
	/// Absorbs damage before Life. While it is above zero the enemy's own colliders are off and the
	/// shield object takes the hits.
	/// </summary>
	int Shield_Energy;
	int PointForHit;
	int PointForDead;
	/// <summary>
	/// Frame countdown after death: smoke on every eighth count, then the final explosion and
	/// deactivation at zero.
	/// </summary>
	int DeadExplosion;
	/// <summary>
	/// Spin in degrees per second and drift velocity of the wreck; both ease toward zero while
	/// dead.
	/// </summary>
	Vector3 DeadRotation;
	Vector3 DeadSpeed;

	/// <summary>
	/// Taken from a SphereCollider in Awake; used to size the shield and the death smoke.
	/// </summary>
	float Radius;
	Vector3 CenterCollider;


	/// <summary>
	/// Pattern cruise speed. It is added to the hero's CurrentMaxSpeedZ to form the forward speed
	/// target.
	/// </summary>
	float MaxSpeed;
	/// <summary>
	/// Damage summed by ApplyDamage since the last Update, which consumes it and zeroes it at its
	/// end.
	/// </summary>
	int CurrentDamage;
	bool FrontCollision;
	/// <summary>
	/// Set by ApplyDamage when the force carries the 512 bit; a killing hit then calls
	/// ShowImpactPoint. Only Init clears it.
	/// </summary>
	bool CurrentDamageSlowMotion;
	/// <summary>
	/// Running average of this frame's hit positions, used for the explosion of a non-lethal hit.
	/// </summary>
	Vector3 CurrentDamagePos;
	/// <summary>
	/// -1 means no lock. Update asks MissileLockSystem for a lock while alive, and LockID is passed
	/// back together with it on every lock call.
	/// </summary>
	int LockIndex;
	int LockID;
	/// <summary>
	/// Slot 0 to 31 in GameController.List_Enemy_ID. Init claims it, and it is set back to 0 when
	/// the object deactivates.
	/// </summary>
	ushort Sbire_ID;
	// etat--------------------------
	EtatNMI Etat;
	/// <summary>
	/// Executed as bytecode, an opcode followed by its operands. The pattern arrays are only read
	/// here, never written.
	/// </summary>
	int[]FlyingPattern;// la liste des operations
	int FlyingPatternIndex;// liste de l'index en cours d'analyse
	int FlyingPatternCurrentCommand;// l'instruction en cours
	Vector3 FlyingPatternCurrentParam;// les param de l'instruction en cours d'analyse
	/// <summary>
	/// False while a movement opcode is still steering. calcul_nextdestination or
	/// calcul_nextdestination_escape sets it true on arrival or timeout, and only then does
	/// Run_Pattern read further opcodes.
	/// </summary>
	bool FlyingPatternCurrentCommandExecuted;
	Vector3 Destination; // destination, peut etre un nouvel index de liste, un point absolu ou un line FAB

	/// <summary>
	/// Path frame at the fly_path target. When the opcode starts, its indexToLeftPathPlane is
	/// copied from the hero's.
	/// </summary>
	MovementPathData pathDataDestination; // pour les OP_fly_xxx
	/// <summary>
	/// Filled through the ref argument of CollidePathInfo. Its z and w are multiplied by the radii
	/// of the intermediate path plane to place the next waypoint.
	/// </summary>
	Vector4 pathDestinationRelativeXY; // destination ?
	//---------------------
	Vector3 NextDestination; // ndest courant pour les fly_xxx
	float NextDestinationTimeout; // temps de route possible
	/// <summary>
	/// Offset in the hero's rotation frame chosen by start_escape. EscapeTimeout is its deadline in
	/// seconds.
	/// </summary>
	Vector3 EscapeOffset;
	float EscapeTimeout;
	Vector3 WorkV3;

	//-----------------------
	Vector3 InitialVelocity;//la vitesse de la boite mère au moment de sa désintégration, sera freinée progressivement
	/// <summary>
	/// When true, the rendered rotation tracks the hero instead of the heading. Bullet and
	/// missile-pair fire also require it.
	/// </summary>
	bool TargetIsHero;
	/// <summary>
	/// The enemy's own path frame, refreshed from Position near the end of each Update. Its plane
	/// rotation gives the up vector for aiming and the forward direction of the death and knockback
	/// velocities.
	/// </summary>
	MovementPathData pathData;
	Vector4 pathRelativeXY;
	/// <summary>
	/// RotMovement is the heading that Speed is applied along; RotLookAt is the rendered rotation
	/// written to the transform.
	/// </summary>
	Quaternion RotMovement;
	Quaternion RotLookAt;
	Vector3 Position;
	/// <summary>
	/// Velocity in RotMovement's local frame. Only z is driven; x and y just decay.
	/// </summary>
	Vector3 Speed;


	/// <summary>
	/// Fire requests raised by opcodes. Update clears the missile and bomb flags when it launches
	/// them, and bullets and laser keep firing while their flag stays set.
	/// </summary>
	bool ShootPlease;
	bool LaserPlease;
	bool MissilePlease;
	bool BigMissilePlease;
	bool BombPlease;
	float Delay;//pour wait
	/// <summary>
	/// Ensures Global_Nb_Enemy is decremented only once, whichever of death or escape ends the
	/// enemy.
	/// </summary>
	bool AlreadyCounted;
	/// <summary>
	/// True when a terrain script existed at Init. It enables the terrain clamp and the ground
	/// shadow.
	/// </summary>
	bool ModeGround;
	int DebrisID;
	bool SoundPassingFlag;
	bool HasShowImpactPoint;
	int Optim;
	bool FirstTime;
	LevelPathManager pm;

	/// <summary>
	/// Seconds of red flashing after a missile launch; set to zero in ShootThemUp mode.
	/// </summary>
	float RedWarningCpt;
	int TheType;
	bool SoundPaused;
	/// <summary>
	/// Knockback velocity added when the shield takes a hit; it eases to zero at rate tf.
	/// </summary>
	Vector3 ExtraSpeed;
	//========================
	int [] Pattern_default=
	{	OP_set_hero,-100,-1000,1000,
		OP_speed,400,
		OP_fly_random_rel,500,100,100,800,10,
		OP_fly_random_rel,400,100,100,800,4,
		OP_speed,150,OP_target_heros,OP_shoot_on,
		OP_fly_random_rel,200,100,100,200,5,
		OP_fly_random_rel,200,100,100,200,5,
		OP_shoot_off,OP_target_default,OP_escape,OP_end,OP_jump,12
	};

	/// <summary>
	/// OP_set_hero,-200,-1000,1000 spawns the enemy 200 left, 1000 below and 1000 ahead in the
	/// hero's local frame. The next fly_random_rel 800,200,50,100,10 steers to a point 800 to 899
	/// ahead, within 200 sideways and 50 vertically, for at most 10 s. The enemy then closes in
	/// while firing and escapes.
	/// </summary>
	int [] Pattern_attack1=
	{	OP_set_hero,-200,-1000,1000,
		OP_speed,400,
		OP_fly_random_rel,800,200,50,100,10,
		OP_speed,150,OP_target_heros,OP_shoot_on,
		OP_fly_rel,20,0,-200,20,
		OP_shoot_off,OP_target_default,OP_escape,OP_end
	};

	/// <summary>
	/// Mirror of Pattern_attack1: it spawns on the right and ends by heading 20 left and 200 behind
	/// the hero.
	/// </summary>
	int [] Pattern_attack2=
	{	OP_set_hero,200,-1000,1000,
		OP_speed,400,
		OP_fly_random_rel,800,200,50,100,10,
		OP_speed,150,OP_target_heros,OP_shoot_on,
		OP_fly_rel,-20,0,-200,20,
		OP_shoot_off,OP_target_default,OP_escape,OP_end
	};

	/// <summary>
	/// Has no OP_escape. Its final OP_jump,4 returns to OP_speed,600 at index 4, so the
	/// approach-and-fire cycle repeats until death or one of Update's forced escapes.
	/// </summary>
	int [] Pattern_default_shoot=
	{	OP_set_hero,-100,1000,-300,
		OP_speed,600,
		OP_fly_random_rel,250,100,0,400,10,
		OP_fly_random_rel,200,100,0,400,4,
		OP_speed,150,OP_target_heros,OP_shoot_on,
		OP_fly_random_rel,200,100,0,200,2,
		OP_fly_random_rel,200,100,0,200,2,
		OP_shoot_off,OP_target_default,OP_jump,4
	};

	/// <summary>
	/// Same loop-back to index 4 as Pattern_default_shoot, but the enemy spawns 500 left and 1000
	/// below and ahead of the hero.
	/// </summary>
	int [] Pattern_attack1_shoot=
	{	OP_set_hero,-500,-1000,1000,
		OP_speed,600,
		OP_fly_random_rel,400,200,0,100,10,
		OP_speed,150,OP_target_heros,OP_shoot_on,
		OP_fly_rel,20,0,-200,2,
		OP_shoot_off,OP_target_default,OP_jump,4
	};

	int [] Pattern_attack2_shoot=
	{	OP_set_hero,500,-1000,1000,
		OP_speed,600,
		OP_fly_random_rel,400,200,50,100,10,
		OP_speed,150,OP_target_heros,OP_shoot_on,
		OP_fly_rel,-20,0,-200,2,
		OP_shoot_off,OP_target_default,OP_jump,4
	};


	/// <summary>
	/// Ground variants spawn 500 above and 2000 ahead of the hero and keep a higher speed of 300
	/// while firing.
	/// </summary>
	int [] Pattern_attack1_ground=
	{	OP_set_hero,1000,500,2000,
		OP_speed,400,
		OP_fly_random_rel,700,200,50,100,10,
		OP_speed,300,OP_target_heros,OP_shoot_on,
		OP_fly_random_rel,300,100,0,300,5,
		OP_shoot_off,OP_target_default,OP_escape,OP_end
	};

	int [] Pattern_attack2_ground=
	{	OP_set_hero,-1000,500,2000,
		OP_speed,400,
		OP_fly_random_rel,700,200,50,100,10,
		OP_speed,300,OP_target_heros,OP_shoot_on,
		OP_fly_random_rel,300,100,0,300,5,
		OP_shoot_off,OP_target_default,OP_escape,OP_end
	};

	int [] Pattern_attack3_ground=
	{	OP_set_hero,1000,500,2000,
		OP_speed,400,
		OP_fly_random_rel,600,200,50,100,10,
		OP_speed,200,OP_target_heros,OP_shoot_on,
		OP_fly_random_rel,300,100,0,200,5,
		OP_shoot_off,OP_target_default,OP_escape,OP_end
	};

	int [] Pattern_attack4_ground=
	{	OP_set_hero,-1000,500,2000,
		OP_speed,400,
		OP_fly_random_rel,600,200,50,100,10,
		OP_speed,200,OP_target_heros,OP_shoot_on,
		OP_fly_random_rel,300,100,0,200,5,
		OP_shoot_off,OP_target_default,OP_escape,OP_end
	};


	/// <summary>
	/// OP_fly_stationary,1 holds the current offset from the hero for one second, then firing
	/// starts and the offset is held for two more seconds. The speed-400 repositioning in between
	/// stops aiming at the hero.
	/// </summary>
	int [] Pattern_attack_helico=
	{	OP_set_hero,-1000,500,2000,
		OP_speed,400,
		OP_fly_random_rel,700,100,100,700,10,
		OP_speed,200,OP_target_heros,
		OP_fly_stationary,1,OP_shoot_on,OP_fly_stationary,2,
		OP_speed,400,OP_target_default,
		OP_fly_random_rel,1000,300,300,300,3,
		OP_speed,200,OP_target_heros,
		OP_fly_random_rel,500,100,100,300,3,
		OP_fly_stationary,1,OP_shoot_on,OP_fly_stationary,2,
		OP_escape,OP_end
	};

	int [] Pattern_attack_helico_ground=
	{	OP_set_hero,-1000,500,2000,
		OP_speed,400,
		OP_fly_random_rel,500,100,100,300,10,
		OP_speed,200,OP_target_heros,
		OP_fly_stationary,3,OP_shoot_on,OP_fly_stationary,2,
		OP_target_default,
		OP_fly_random_rel,1000,300,300,300,10,
		OP_speed,400,
		OP_fly_random_rel,500,100,100,300,10,
		OP_speed,200,OP_target_heros,
		OP_fly_stationary,3,OP_shoot_on,OP_fly_stationary,2,
		OP_escape,OP_end
	};


	/// <summary>
	/// Spawns 900 above and 3500 ahead, then flies toward the point 250 below and 2000 ahead of the
	/// hero. It requests fire, waits 0.1 s, then leaves toward 200 above and 200 behind.
	/// </summary>
	int [] Pattern_attack_bomber_center=
	{	OP_set_hero,0,900,3500,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,0,-250,2000,2,
		OP_shoot_on,OP_wait,1,OP_target_default,
		OP_fly_rel,0,200,-200,3,OP_escape,OP_end
	};
	int [] Pattern_attack_bomber_left=
	{	OP_set_hero,-500,1000,4000,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,-200,-250,2000,2,
		OP_shoot_on,OP_wait,1,OP_target_default,
		OP_fly_rel,-200,200,-200,3,OP_escape,OP_end
	};
	int [] Pattern_attack_bomber_right=
	{	OP_set_hero,500,1000,4000,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,200,-250,2000,2,
		OP_shoot_on,OP_wait,1,OP_target_default,
		OP_fly_rel,200,200,-200,3,OP_escape,OP_end
	};

	/// <summary>
	/// Same flight as Pattern_attack_bomber_center, but OP_bomb raises BombPlease instead of the
	/// type-dependent request of OP_shoot_on.
	/// </summary>
	int [] Pattern_attack_bomber_center_fatmama=
	{	OP_set_hero,0,900,3500,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,0,-250,2000,2,
		OP_bomb,OP_wait,1,OP_target_default,
		OP_fly_rel,0,200,-200,3,OP_escape,OP_end
	};
	int [] Pattern_attack_bomber_left_fatmama=
	{	OP_set_hero,-500,1000,4000,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,-200,-250,2000,2,
		OP_bomb,OP_wait,1,OP_target_default,
		OP_fly_rel,-200,200,-200,3,OP_escape,OP_end
	};
	int [] Pattern_attack_bomber_right_fatmama=
	{	OP_set_hero,500,1000,4000,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,200,-250,2000,2,
		OP_bomb,OP_wait,1,OP_target_default,
		OP_fly_rel,200,200,-200,3,OP_escape,OP_end
	};

	/// <summary>
	/// Ground bombers spawn only 400 above the hero and release from 100 above and 500 ahead.
	/// </summary>
	int [] Pattern_attack_bomber_center_fatmama_ground=
	{	OP_set_hero,0,400,3500,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,0,100,500,3,
		OP_bomb,OP_wait,1,OP_target_default,
		OP_fly_rel,0,200,-200,3,OP_escape,OP_end
	};
	int [] Pattern_attack_bomber_left_fatmama_ground=
	{	OP_set_hero,-500,400,3000,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,-200,100,500,3,
		OP_bomb,OP_wait,1,OP_target_default,
		OP_fly_rel,-200,200,-200,3,OP_escape,OP_end
	};
	int [] Pattern_attack_bomber_right_fatmama_ground=
	{	OP_set_hero,500,400,3000,
		OP_speed,200,OP_target_heros,
		OP_fly_rel,200,100,500,3,
		OP_bomb,OP_wait,1,OP_target_default,
		OP_fly_rel,200,200,-200,3,OP_escape,OP_end
	};

	/// <summary>
	/// Has no set opcode, so it starts wherever Init placed it. It flies straight along its initial
	/// forward axis at speed 100 for 2 s before attacking.
	/// </summary>
	int []Pattern_Out_Of_Cruiser = 
	{	OP_speed,100,OP_fly_straight,2,
		OP_target_heros,OP_shoot_on,
		OP_fly_random_rel,200,100,50,100,5,
		OP_escape,OP_end
	};
    //========================
	GameObject [] ArrayGO=new GameObject[OP_speed-6];

	/// <summary>
	/// Tint passed to the mesh explosion of the wreck.
	/// </summary>
	Color TintExplose = new Color(0.2f,0.2f,0.2f,1.0f);

	//-------------------
	//------------------
	void ApplyDamage(ColInfo data)
	{

		int f=data.force;

		GameController.Check_Shoot_Accuracy();

		// Decodes the packed force: bit 512 flags a slow-motion kill, bit 256 is dropped, and only
		// the low 7 bits count as damage. For example, 778 becomes 266, then 10, and gives 10
		// damage with CurrentDamageSlowMotion set.
		if (f>=512)
		{
			f-=512;
			CurrentDamageSlowMotion=true;
		}
		if (f>=256)
		{
			f-=256;
		}
		f&=127;

		// The first hit of a frame sets the position, and each later hit averages with the running
		// value. Hits at 0, 10 and 20 give 5 and then 12.5.
		if (CurrentDamage==0) CurrentDamagePos=data.pos;
		else
		{
			CurrentDamagePos+=data.pos;
			CurrentDamagePos*=0.5f;
		}

		CurrentDamage+=f;// new Force if Massive_Impact
	} //----fin ApplyDamage---------------

	void FrontOBJCollisionProcess(float y)
	{
		// Only a living enemy reacts. The next Update turns the flag into a kill by zeroing Life
		// and calling start_dead.
		if (Life>0)
		{
			FrontCollision=true;

			GameController.myStructManager.insert_explosion(transform.position,0.1f,Vector3.zero);
			GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_explo,1.0f,1.0f+Random.value*0.5f);
		}
	} // fin FrontOBJCollisionProcess

	//---------------------------------------
	void Select_Pattern(int [] pat)
	{
		FlyingPattern=pat;
		FlyingPatternIndex=0;
		// Setting the flag true lets the next Run_Pattern call begin decoding at index 0 at once,
		// instead of waiting on a previous movement command.
		FlyingPatternCurrentCommandExecuted=true;
		
		TargetIsHero=false;
	} //fin Select_Pattern




	//=================================================
	// calcul du mouvement dans espace relatif
	// en cas de déplacement en enfilade à attaque directe (654X et 987X)
	// changer vitesse en des.distance absolue x.distance relative d.vel d.hero.vel
	// avec pos rel x x pos abs
	void Run_Pattern(float tt)
	{

		// A pending OP_wait blocks decoding. The remainder is clamped at zero, so decoding resumes
		// on the next call; OP_wait,1 blocks for 0.1 s.
		if (Delay>0f) 
		{
			Delay-=tt;
			if (Delay<0f) Delay=0f;
			return;
		}

		// While a movement opcode is still steering, no further opcodes are read.
		if (FlyingPatternCurrentCommandExecuted==false) return;

		// Instantaneous opcodes are applied and the loop goes on in the same frame. Movement
		// opcodes, OP_wait and OP_end return.
		while (true)
			{
				FlyingPatternCurrentCommand=FlyingPattern[FlyingPatternIndex];

				float f;
				switch (FlyingPatternCurrentCommand)
				{
					case OP_set_hero:

						FlyingPatternCurrentParam.x=FlyingPattern[FlyingPatternIndex+1];
						FlyingPatternCurrentParam.y=FlyingPattern[FlyingPatternIndex+2];
						FlyingPatternCurrentParam.z=FlyingPattern[FlyingPatternIndex+3];
						// Operands are an offset in the hero's local frame: -100,-1000,1000 puts
						// the enemy 100 left, 1000 below and 1000 ahead. The enemy then faces the
						// hero from a standstill.
						Position=GameController.TheHeros.transform.TransformPoint(FlyingPatternCurrentParam);

						RotLookAt=Quaternion.LookRotation(GameController.TheHeros.transform.position-Position);
						RotMovement=RotLookAt;

						Speed=Vector3.zero;
						
						FlyingPatternIndex+=4;
						break;

					case OP_set_world:

						FlyingPatternCurrentParam.x=FlyingPattern[FlyingPatternIndex+1];
						FlyingPatternCurrentParam.y=FlyingPattern[FlyingPatternIndex+2];
						FlyingPatternCurrentParam.z=FlyingPattern[FlyingPatternIndex+3];
						// Operands are an absolute world position; the enemy faces the hero from a
						// standstill.
						Position=FlyingPatternCurrentParam;

						RotLookAt=Quaternion.LookRotation(GameController.TheHeros.transform.position-Position);
						RotMovement=RotLookAt;

						Speed=Vector3.zero;

						FlyingPatternIndex+=4;
						break;
						
					case OP_fly_straight: // "sDiDj10rkk"; // d.rel
						// The target is a fixed world point 100000 units along the enemy's current
						// forward axis, so the enemy keeps flying straight until only the timeout
						// ends the command.
						FlyingPatternCurrentParam=transform.TransformPoint(0f,0f,100000f);

						NextDestinationTimeout=FlyingPattern[FlyingPatternIndex+1];					

						FlyingPatternIndex+=2;
						FlyingPatternCurrentCommandExecuted=false;
						return;

					case OP_fly_path: // "sX100Y100Z100"; // values d.p. faisceau x,y,z*
						// Operand order is the distance along the path first, then the lateral x
						// and y offsets, then the timeout in seconds.
						FlyingPatternCurrentParam.z=FlyingPattern[FlyingPatternIndex+1];
						FlyingPatternCurrentParam.x=FlyingPattern[FlyingPatternIndex+2];
						FlyingPatternCurrentParam.y=FlyingPattern[FlyingPatternIndex+3];
						
						NextDestinationTimeout=FlyingPattern[FlyingPatternIndex+4];	

						// A negative distance is clamped to 0, so the target is never behind the
						// hero along the path.
						if (FlyingPatternCurrentParam.z < 0f)
							{
								FlyingPatternCurrentParam.z = 0f;
							} //Les Tirs de la command ne peuvent pas être en avant
							
						// The destination path plane is searched from the hero's current path
						// section index.
						pathDataDestination.indexToLeftPathPlane=GameController.TheHeroScript.pathData.indexToLeftPathPlane;

						
						FlyingPatternIndex+=5;
						FlyingPatternCurrentCommandExecuted=false;
						return;


					case OP_fly_rel: // "sA100B100C100"; // values rel static x,y,z
						// Each frame the x,y,z offset is turned by the hero's rotation and added
						// to LaggyHeroPosition, so the target follows the hero.
						FlyingPatternCurrentParam.x=FlyingPattern[FlyingPatternIndex+1];
						FlyingPatternCurrentParam.y=FlyingPattern[FlyingPatternIndex+2];
						FlyingPatternCurrentParam.z=FlyingPattern[FlyingPatternIndex+3];

						NextDestinationTimeout=FlyingPattern[FlyingPatternIndex+4];

						FlyingPatternIndex+=5;
						FlyingPatternCurrentCommandExecuted=false;
						return;


					case OP_fly_random_rel: // "sA100B100C100"; // linenum, values rand 0-A,rand -B,rand -C

						// Operands a,b,c,d,t give z = a + Random.Range(0,d), an integer with d
						// excluded, x between -b and b, and y between -c and c. For example,
						// 500,100,100,800,10 aims 500 to 1299 ahead, within 100 sideways and
						// vertically, for up to 10 s.
						f=FlyingPattern[FlyingPatternIndex+1];

						FlyingPatternCurrentParam.z=f+Random.Range(0,FlyingPattern[FlyingPatternIndex+4]);						
						FlyingPatternCurrentParam.x=FlyingPattern[FlyingPatternIndex+2]*(Random.value-0.5f)*2f;
						FlyingPatternCurrentParam.y=FlyingPattern[FlyingPatternIndex+3]*(Random.value-0.5f)*2f;

						NextDestinationTimeout=FlyingPattern[FlyingPatternIndex+5];

						FlyingPatternIndex+=6;
						FlyingPatternCurrentCommandExecuted=false;
						return;

					case OP_target_heros: // turn on Lookat to Hero
						TargetIsHero=true;					


						FlyingPatternIndex++;
						break;

					case OP_target_default: // turn off
						TargetIsHero=false;

						FlyingPatternIndex++;
						break;

					case OP_shoot_on:// shoot ON		

						// Type 14 requests a missile pair and type 22 a big missile. Any other
						// type fires bullets when it has no LaserScript, and otherwise bullets or
						// laser with even odds.
						if (TheType==OP_end)
						{
							MissilePlease=true;
						}
						else
						if (TheType==22)
						{
							BigMissilePlease=true;
						}
						else
						if (!TheLaserScript || Random.value > 0.5f) 
						{
							ShootPlease=true;
						}
						else LaserPlease=true;
						


						FlyingPatternIndex++;
						break;
					case OP_bomb: // shoot ON		
						
							BombPlease=true;					

						FlyingPatternIndex++;

						break;

					case OP_shoot_off: // shoot OFF
						// Clears every fire request, including a bomb that has not launched yet.
						ShootPlease=false;
						LaserPlease=false;
						MissilePlease=false;
						BigMissilePlease=false;
						BombPlease=false;

						FlyingPatternIndex++;
						break;

					case OP_speed: // "P100"; // vitesse plus 0 100 par ex
						// Example: an operand of 400 loses up to 10% at random, giving 360 to 400,
						// and J_Level 1 scales that by 0.6 to 216–240. J_Level values outside 0–3
						// leave the speed unscaled.
						MaxSpeed=FlyingPattern[FlyingPatternIndex+1];
						MaxSpeed-=MaxSpeed*Random.value*0.1f;

						switch (GameController.J_Level)
						{
							case 0:
								MaxSpeed*=0.5f;
								break;
							case 1:
								MaxSpeed*=0.6f;
								break;
							case 2:
								MaxSpeed*=0.8f;
								break;
							case 3:
								MaxSpeed*=1.0f;
								break;
						}
	
						FlyingPatternIndex+=2;
						break;

					case OP_wait: // wait "W0-25.5"; // en 0.1 sec
						// The operand is in tenths of a second. The index moves past it before
						// returning and the executed flag stays true, so decoding goes on once
						// Delay runs out.
						Delay=(float)FlyingPattern[FlyingPatternIndex+1];
						Delay*=0.1f;
						FlyingPatternIndex+=2;

						return;

					case OP_end: // stop computing
						// The index is not advanced, so every later call stops here again.
						return;

					case OP_escape: //s.X/Y/Z, ESCAPE
						
						// start_escape switches Etat and clears the executed flag, and decoding
						// carries on in this same call. In every pattern here the next opcode is
						// OP_end.
						start_escape();
						FlyingPatternIndex++;

						break;

					case OP_jump: // jump
						// The operand is an absolute array index, not a relative step.
						FlyingPatternIndex=FlyingPattern[FlyingPatternIndex+1];
						break;

					case OP_fly_stationary: // "sA100B100C100"; // values rel but non static
						// Captures the enemy's current position in the hero's local frame.
						// calcul_nextdestination then keeps steering to that offset for the
						// operand's number of seconds.
						FlyingPatternCurrentParam=GameController.TheHeros.transform.InverseTransformPoint(transform.position);
						NextDestinationTimeout=FlyingPattern[FlyingPatternIndex+1];
                        FlyingPatternIndex+=2;
						FlyingPatternCurrentCommandExecuted=false;
						return;
				}

			}


	} // fin Run_Pattern

	//------------------
	void Awake()
	{
		go=gameObject;
		cs=new ChangeShaderCollider(go,"enemy",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSESPECULAR,false);

		CenterCollider=Vector3.zero;
		Radius=1f;
		// Radius and center keep 1 and zero when no SphereCollider is found.
		SphereCollider sc=GetComponentInChildren<SphereCollider>();
		if (sc==null) sc=GetComponent<SphereCollider>();
		if (sc!=null)
		{
			Radius=sc.radius;
			CenterCollider=sc.center;
		}

		light=go.GetComponentInChildren<Light>();
		if (light) lightbasecolor=light.color;

		TheLaserScript=go.GetComponentInChildren<LaserScript>();
		pm=GameController.pathManager;
	} // fin Awake

	//-----------------
	// set Speed en (x,y,z) sur abs,rel ou curve
	void calcul_nextdestination(float tf)
	{
		// All movement opcodes share this countdown in seconds; 10 from a fly_random_rel abandons
		// the command after ten seconds.
		NextDestinationTimeout-=tf;

		if (FlyingPatternCurrentCommand==OP_fly_straight)
		{	// v.abs= "Px/y/z"; // ABS
			NextDestination=FlyingPatternCurrentParam; // l'attaque frontale doit contourner le Player !!!

			if (NextDestinationTimeout<0.0f) FlyingPatternCurrentCommandExecuted=true;

			valid_yground(ref NextDestination);
			return;
		}
		if (FlyingPatternCurrentCommand==OP_fly_stationary)
		{	// v.rel immobile dans repere hero
			// The stored hero-local offset is rebuilt from the live hero transform. It is then
			// shifted by LaggyHeroPosition minus the real hero position, so the enemy follows the
			// lagged hero.
			NextDestination=GameController.TheHeros.transform.TransformPoint(FlyingPatternCurrentParam);

			NextDestination+=GameController.TheHeroScript.LaggyHeroPosition-GameController.TheHeros.transform.position;

			// In ShootThemUp mode the target height is pinned to the hero's, which keeps the enemy
			// in the hero's plane.
			if (GameController.Heros_Mode_ShootThemUp)
				{
					NextDestination.y=GameController.TheHeros.transform.position.y; //ShootThemUp
				}

			if (NextDestinationTimeout<0.0f) FlyingPatternCurrentCommandExecuted=true;
			
			valid_yground(ref NextDestination);
			return;
		}
		else
		if (FlyingPatternCurrentCommand==OP_fly_path)
		{ //v.curve= "Px100Y100Z100D100"; // p.faisc
			
			// Finds the path plane lying FlyingPatternCurrentParam.z ahead of the hero's own
			// distance on the path.
			pm.CalculatePathPlaneAtDistance(ref pathDataDestination,
				GameController.TheHeroScript.pathData.pathPlane.distanceOnPath + FlyingPatternCurrentParam.z,
				pathDataDestination.indexToLeftPathPlane);

			MovementPathData workPathData=new MovementPathData();
			float pathHerosRelativeX=GameController.TheHeroScript.LaggyHeropathRelativeXY.z;
			float pathHerosRelativeY=GameController.TheHeroScript.LaggyHeropathRelativeXY.w;

			Destination=pathDataDestination.pathPlane.planeCenter;
			Vector3 v;
			// The destination keeps the lagged hero's relative position across the section, scaled
			// by this plane's radii, and adds the x,y operands. Relative x 0.5 on a radiusX of 400
			// plus an operand of 100 gives 300 from the plane center.
			v.x=pathHerosRelativeX*pathDataDestination.pathPlane.radiusX;
			v.y=pathHerosRelativeY*pathDataDestination.pathPlane.radiusY;
			v.z=0f;
			v.x+= FlyingPatternCurrentParam.x;
			v.y+= FlyingPatternCurrentParam.y;
			Destination += pathDataDestination.pathPlane.localToWorldRotation * v;

			if (GameController.Heros_Mode_ShootThemUp)
			{
				Destination.y=GameController.TheHeros.transform.position.y; //ShootThemUp
			}

			pm.CollidePathInfo(pathDataDestination, ref Destination, ref pathDestinationRelativeXY,0.9f);
			
			// Path distance from the enemy's own plane to the destination plane, clamped to ±100
			// so that each frame's waypoint is at most 100 along the path.
			float distanceOnPath=pathDataDestination.pathPlane.distanceOnPath-pathData.pathPlane.distanceOnPath;
			int oldpath=pathData.indexToLeftPathPlane;

			if (distanceOnPath>0f) //--calcul ddloc adaptée pour ward on path--
			{
				if (distanceOnPath>100f) distanceOnPath=100f;
			}
			else
			{
				if (distanceOnPath<(-100f)) distanceOnPath=-100f;
			}


			// Arrival when the remaining path distance is within three frames of forward travel;
			// Speed.z 300 at tf 0.02 gives 18 units.
			if (Mathf.Abs(distanceOnPath)<=Speed.z*3f*tf)
			{
				FlyingPatternCurrentCommandExecuted=true; // dest atteinte
				return;
			}
			else if (NextDestinationTimeout<0)
			{
				FlyingPatternCurrentCommandExecuted=true; // dest atteinte
				return;
			}

			//v.dest=d.couloir+avance_en_des.poids3*vitesse*tf*10
			distanceOnPath+=pathData.pathPlane.distanceOnPath;
			workPathData.indexToLeftPathPlane=oldpath;
			pm.CalculatePathPlaneAtDistance(ref workPathData,distanceOnPath,oldpath);

			WorkV3=workPathData.pathPlane.planeCenter;
			float wz1=workPathData.pathPlane.radiusX*pathDestinationRelativeXY.z;
			float wz2=workPathData.pathPlane.radiusY*pathDestinationRelativeXY.w;
			WorkV3 += workPathData.pathPlane.localToWorldRotation*(new Vector3(wz1,wz2,0f));

			NextDestination=WorkV3;

			valid_yground(ref NextDestination);
			return;
		}
		else
		{
			if (FlyingPatternCurrentCommand==OP_fly_rel  || FlyingPatternCurrentCommand== OP_fly_random_rel)
			{ //v.rel= "sA100B100C100"; // d.rel
				// TransformDirection applies only the hero's rotation, so the operands form a
				// rotated offset from LaggyHeroPosition.
				Destination=GameController.TheHeros.transform.TransformDirection(FlyingPatternCurrentParam);
				Destination+=GameController.TheHeroScript.LaggyHeroPosition;
			

				if (GameController.Heros_Mode_ShootThemUp)
				{
					Destination.y=GameController.TheHeros.transform.position.y; //ShootThemUp
				}

				valid_yground(ref Destination);
				NextDestination=Destination;

				float f=Vector3.Distance(Destination,Position);
				// The arrival radius is eight frames of forward travel; Speed.z 300 at tf 0.02
				// gives 48 units.
				if (Mathf.Abs(f)<=Speed.z*tf*8f)FlyingPatternCurrentCommandExecuted=true;
				else if (NextDestinationTimeout<0) FlyingPatternCurrentCommandExecuted=true;
				return;
			}
		}

	} //----------------fin calcul_nextdestination---------
	//----------calcul_nextdestination_escape
	void calcul_nextdestination_escape(float tf)
	{
		EscapeTimeout-=tf;
		// Unlike the flying targets, the escape point is anchored to the real hero position, not
		// the lagged one.
		Destination=GameController.TheHeros.transform.TransformDirection(EscapeOffset);
		Destination+=GameController.TheHeros.transform.position;

		if (GameController.Heros_Mode_ShootThemUp)
		{
			Destination.y=GameController.TheHeros.transform.position.y; //ShootThemUp
		}

		valid_yground(ref Destination);
		NextDestination=Destination;

		float f=Vector3.Distance(Destination,Position);
		// Arrival within two frames of travel, or expiry of the timeout, sets the flag that makes
		// Update deactivate the enemy.
		if (Mathf.Abs(f)<=Speed.z*tf*2f)
			{
				FlyingPatternCurrentCommandExecuted=true;
				return;
			}
		else if (EscapeTimeout<0)
			{
				FlyingPatternCurrentCommandExecuted=true;
				return;
			}
	} // fin calcul_nextdestination_escape
	

	//----------
	void start_escape()
	{
		Etat=EtatNMI.ETAT_escape;

		// Type 14 keeps facing the hero while it leaves; the other types face their heading.
		if (TheType==OP_end) TargetIsHero=true;
		else TargetIsHero=false;

		ShootPlease=false;
		MissilePlease=false;
		BigMissilePlease=false;
		BombPlease=false;
		LaserPlease=false;

		// Range(0,4) yields 0–3, so %3 picks case 0 twice as often as 1 or 2. For type 22, the &1
		// turns case 2 into 0, which leaves case 0 three times in four and case 1 otherwise.
		int rndcase=Random.Range(0,4)%3;
		if (TheType==22) rndcase&=1;

		switch (rndcase)
		{
			case 0:
				EscapeOffset=new Vector3(200f,0f,-500f);
				EscapeTimeout=10f;
				break;

			case 1:
				EscapeOffset=new Vector3(-200f,200f,-500f);
				EscapeTimeout=10f;
				break;

			case 2:
				EscapeOffset=new Vector3(0f,2000f,500f);
				EscapeTimeout=10f;
				break;
		}

		// With the flag cleared, only calcul_nextdestination_escape can end the escape.
		FlyingPatternCurrentCommandExecuted=false;
	} // fin start_escape
	
	//***********************************
	// lisse la vitesse et l'orientation pour s'affranchir
	//                  au parcours de points durs
	private void manage_speed_and_orientation(float tf)
	{
		Vector3 V3Dir;
		Quaternion NewRot;
		V3Dir=NextDestination-Position;

		// Within one unit of the target the heading is kept, which avoids a degenerate
		// LookRotation. The up vector is the hero's up.
		if (V3Dir.magnitude>1f)
		{ //Select rotation
			NewRot=Quaternion.LookRotation(V3Dir,(GameController.TheHeros.transform.rotation*Vector3.up));
		}
		else NewRot=RotMovement;

		//diminue la vitesse si on tourne par rapport aux stress
		float k=Vector3.Distance(NextDestination,Position);
		// k scales speed with distance, from 0.5 at the target up to 1.0 at 500 or more.
		if (k>500f) k=500f;
		k=0.5f+k/1000f;
		// k2 stays 1 up to a 60-degree turn and is 60/angle beyond, so a 120-degree turn halves
		// speed. At 200 away and 120 degrees, the target is 0.7 × 0.5 = 0.35 of the hero's maximum
		// plus MaxSpeed.
		float k2=Mathf.Abs(Quaternion.Angle(NewRot,RotMovement));
		if (k2>0f) k2=60f/k2;
		else k2=1f;
		if (k2>1f) k2=1f;

		// The heading turns at rate 2×tf, while the sideways and vertical speed components bleed
		// off slowly.
		RotMovement=Quaternion.Lerp(RotMovement,NewRot, 2f*tf);
		Speed.x=Mathf.Lerp(Speed.x,0f,0.1f*tf);
		Speed.y=Mathf.Lerp(Speed.y,0f,0.1f*tf);

		// Forward speed eases toward its target at rate 5×tf, so the enemy's speed stays relative
		// to the hero's current maximum.
		Speed.z=Mathf.Lerp(Speed.z,(GameController.TheHeroScript.CurrentMaxSpeedZ+ MaxSpeed)*k2*k,tf*5f);
	} // fin manage_speed_and_orientation
	//---------------
	void manage_lookat(float tf)
	{
		if (TargetIsHero)
		{
			// Aims at a lead point: the hero's Speed scaled by 2.5×tf and treated as a hero-local
			// point. The path plane gives the up vector.
			Vector3 v=GameController.TheHeros.transform.TransformPoint(GameController.TheHeroScript.Speed*tf*2.5f);
			Quaternion Q=Quaternion.LookRotation(v-Position,pathData.pathPlane.localToWorldRotation*Vector3.up);


			float w=1f;
			if (GameController.Heros_Mode_ShootThemUp) w=2f;
			
			// Aiming is faster while the laser is requested, 7 against 5, and ShootThemUp doubles
			// either rate.
			if (LaserPlease) RotLookAt=Quaternion.Lerp(RotLookAt,Q, 7f*tf*w);
			else RotLookAt=Quaternion.Lerp(RotLookAt,Q, 5f*tf*w); // changement look
		}
		else 
		{
			// Without a hero target, the view settles back onto the flight heading.
			RotLookAt=Quaternion.Lerp(RotLookAt,RotMovement, 5f*tf);
		}
	} // fin manage_lookat
	//------------------
	void start_dead()
	{
		// This guard and the one in the dead-state cleanup both test AlreadyCounted, so the enemy
		// is subtracted and counted as destroyed only once.
		if (AlreadyCounted==false)
		{
			GameController.Global_Nb_Enemy--;
			AlreadyCounted=true;
			GameController.EnemyCounted++;

			GameController.Heros_stat_nmi_destroyed++;
		}
		if (TheLaserScript) TheLaserScript.Stop();
		Etat=EtatNMI.ETAT_dead;
		// Random.Range(7,60) gives 7–59 frames before the final explosion.
		DeadExplosion=Random.Range(7,60);

		// The wreck keeps flying forward along the path at twice the hero's forward speed, with a
		// minimum of 200.
		DeadSpeed.z=GameController.TheHeroScript.Speed.z*2f;
		if (DeadSpeed.z<200f) DeadSpeed.z=200f;
		DeadSpeed.x=DeadSpeed.y=0f;
		DeadSpeed=pathData.pathPlane.localToWorldRotation*DeadSpeed;

		DeadRotation=Random.onUnitSphere*1000f;


		GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
		// Below a PowerUp_Delay of 900 the drop is gold 60% of the time and otherwise a random
		// type 0–4. At 900 or more it is always POWER.
		if (GameController.PowerUp_Delay<900)
		{
			if (Random.value > 0.4f)
				{
					GameController.InsertBonus(transform.position,BonusScript.BonusType.GOLD,true);
				}
					else GameController.InsertBonus(transform.position,(BonusScript.BonusType) Random.Range(0,5),true);
		}
		else GameController.InsertBonus(transform.position,BonusScript.BonusType.POWER,true);

		GameController.Add_Score(PointForDead);

	} //----------fin start_dead--------

	//***********************************
	void manage_sound_passing(float tf)
	{
		// Hysteresis: once the sound has played, it re-arms only after the enemy is more than 500
		// from the camera.
		if (SoundPassingFlag)
		{
			Vector3 v=Position-GameController.TheCamera.camera.transform.position;
			if (v.magnitude>500f) SoundPassingFlag=false;
		}
		else
		{
			Vector3 v=Position-GameController.TheCamera.camera.transform.position;

			if (v.magnitude<300f)
			{
				// Projects the enemy's position 3 seconds ahead. If that point is on the other
				// side of the camera's local z = 0 plane while the enemy is within 300 units, the
				// enemy is passing the camera.
				Vector3 p2=Position+(RotMovement*Speed)*3f;
				Vector3 Pcam,P2cam;

				Matrix4x4 m1;
				m1=GameController.TheCamera.camera.transform.worldToLocalMatrix;
				Pcam=m1.MultiplyPoint(Position);
				P2cam=GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(p2);

				if ((Pcam.z>0f && P2cam.z<0f)  || (Pcam.z<0f && P2cam.z>0f))
				{
					SoundPassingFlag=true;
					GameController.PlayExtra3D(Position,GameController.GCO.SOUND_passing,2.0f,1.0f+Random.value*0.5f);
				}
			}
		}
	} // fin manage_sound_passing
	//------------------
	void ShowImpactPoint()
	{
		// Runs at most once per Init, because HasShowImpactPoint is only cleared there.
		if (HasShowImpactPoint==false)
		{
			GameController.TheCameraScript.SetCameraJumper(new Vector3(0f,0f,-150f),new Vector3(0f,20f,0f),-1,transform,0,36f);
			HasShowImpactPoint=true;
		}
		
	}
	// ------------------
	//***********************************
	//***********************************
	void Update() 
	{
		// While paused nothing advances. A playing AudioSource is paused, and SoundPaused records
		// that it must be resumed.
		if (PauseScript.PauseStatus>0) 
			{
				if (audio !=null && audio.isPlaying==true)
					{ // pas de sons quand Pause	
						SoundPaused=true;
						audio.Pause();
					}
				return;
			}
		if (SoundPaused==true)
			{
				SoundPaused=false;
				audio.Play();
			}

		float tf=GameController.DeltaTimeFloat;
		// Frame time in whole milliseconds, used only by the light flicker.
		int t=(int)(tf*1000);
		bool Visible=cs.IsVisible();


		// Gestion de la suppression <<<<<<<<<<<
         if (LockIndex < 0 && Life > 0)
                {
                  	// A living enemy without a lock requests one each frame until it gets a
                  	// non-negative index.
                  	LockIndex=GameController.MissileLockSystem.GetLock(gameObject,2f,0.5f,0f,0f,false);
					LockID=GameController.MissileLockSystem.GetLockID(LockIndex);
                   }


		//-------------------
		if (Life>0) 
		{
			// A front collision kills outright, whatever the shield holds.
			if (FrontCollision)
			{
				Life=0;
				start_dead();
			} //--------------Collision OBJ Frontale-----------

			if (Shield_Energy>0)
			{
				// Shield damage is read from the shield script's own counter, not from
				// CurrentDamage.
				if (TheShieldScript.CurrentDamage>0)
				{

					if (TheLaserScript && TheLaserScript.Busy()) TheLaserScript.Stop();


					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_shield_enemy,0.5f,1f);

                    // Each shield hit pushes the enemy forward along its path at the hero's
                    // forward speed, and the push decays in the integration step.
                    ExtraSpeed.z=GameController.TheHeroScript.Speed.z*1f;
					ExtraSpeed.x=ExtraSpeed.y=0f;
					ExtraSpeed=pathData.pathPlane.localToWorldRotation*ExtraSpeed;

					GameController.record_hit_bonus();

					Shield_Energy-=TheShieldScript.CurrentDamage;
					// Overflow passes into Life: a Shield_Energy of 5 hit for 8 leaves -3, Life 1
					// becomes -2 and the enemy dies.
					if (Shield_Energy<=0)
					{
						Life+=Shield_Energy;
						Shield_Energy=0; // pour visuel de baisse d'énergie
					}
					GameController.Add_Score(PointForHit);

					if (Life<=0)
					{
						start_dead();

						if (TheShieldScript.CurrentDamageSlowMotion)
						{
							ShowImpactPoint();
						}
					}
				}

				// The red warning alternates shaders on even and odd display frames and restores
				// the original shader when it expires.
				if (RedWarningCpt>0f)
				{
					RedWarningCpt-=tf;
					if (RedWarningCpt<=0f)
					{
						RedWarningCpt=0f;
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
					}
					else
					{
						if ((GameController.VblCounter_Display & 1) ==0)
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.red,false);
						}
						else
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
						}
					}	
				}
			}
			else 
			{ // direct shoot if no shield
				if (CurrentDamage>0)
				{
					if (TheLaserScript && TheLaserScript.Busy()) TheLaserScript.Stop();

					cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,true);
					GameController.Add_Score(PointForHit);

					// Without a shield, damage goes straight to Life.
					Life-=CurrentDamage;
					if (Life<=0)
					{
						start_dead();

						if (CurrentDamageSlowMotion)
						{
							ShowImpactPoint();
						}
						// A killing hit plays the praise sound about one time in five.
						if (Random.value > 0.8f)
							GameController.PlayExtra2D(GameController.GCO.SOUND_good_shot,1.0f,1.0f);
					}
					else
					{
                        GameController.myStructManager.insert_explosion(CurrentDamagePos,0.1f,Vector3.zero);
						GameController.PlayExtra3D(CurrentDamagePos,GameController.GCO.SOUND_explo,1.0f,1.0f+Random.value*0.5f);
					}
				}
				else
				{
					RedWarningCpt-=tf;
					if (RedWarningCpt>0f)
					{
						if ((GameController.VblCounter_Display & 1) ==0)
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.red,false);
						}
						else
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
						}
					}	
					else
					{
						RedWarningCpt=0f;
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
					}
				}
			}

			//***********************
			// calcul de la couleur du phare
			if (light && light.enabled)
			{
				// Every 100 ms the light takes a random brightness of its base color.
				cptlightchange+=t;
				if (cptlightchange>100)
				{
					cptlightchange-=100;
					light.color=lightbasecolor*Random.Range(0f,1f);
				}
			}
		}
		int wepn;

	
		switch((int)Etat)
		{
			//---------------------------flying
			case (int) EtatNMI.ETAT_flying:

				// The order matters: opcodes are decoded first, so the steering point, speed and
				// rotations all use this frame's command.
				Run_Pattern(tf);
				calcul_nextdestination(tf);
				manage_speed_and_orientation(tf);
				manage_lookat(tf);

				//test limite nb enemy---------
				if (GameController.Global_Nb_Enemy>GameController.Maximum_Nb_Enemy) start_escape(); // test limite nb enemy
				//test mort du heros
				else if (GameController.TheHeroScript.Etat==HeroScript.StateRobot.ETAT_ROBOT_MORT) start_escape(); // heros mort mode flying

				// Also runs on the frame that a forced escape starts.
				manage_sound_passing(tf);

				break; // fin ETAT_flying


			//----------------------etat escape
			case (int) EtatNMI.ETAT_escape:

				if (audio)
				{
					audio.volume=Mathf.Lerp(audio.volume,0f,tf);
				}

				manage_sound_passing(tf);
				calcul_nextdestination_escape(tf);
				manage_speed_and_orientation(tf);
				manage_lookat(tf);

				
				// The enemy leaves once the escape point is reached or timed out, or as soon as
				// cs.IsVisible() returns false.
				if (FlyingPatternCurrentCommandExecuted || cs.IsVisible()==false)  
				{
					// Frees the enemy-ID slot, the missile lock and the shield, then deactivates.
					// The early return skips the movement, firing and damage reset below.
					GameController.List_Enemy_ID[Sbire_ID]=0;
					GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
					if (audio) audio.Stop();
					gameObject.SetActiveRecursively(false);
					
					if (TheShield!=null)
					{
						TheShieldScript.Owner=null;
						TheShield.SetActiveRecursively(false);
						Shield_Energy=0;
						TheShieldScript=null;
						TheShield=null;
					}

					if (AlreadyCounted==false)
					{
						GameController.Global_Nb_Enemy--;
						AlreadyCounted=true;
					}
					return;
				}


				break; // fin ETAT_escape

				//--------------------ETAT_DEAD
			case (int) EtatNMI.ETAT_dead: 
				
				if (audio)
				{
					audio.volume=Mathf.Lerp(audio.volume,0f,tf);
				}
			
				cs.SetShader(ChangeShaderCollider.ShaderType.DIFFUSECOLOR,new Color(0.1f,0.1f,0.1f,1f), false);
				cs.ActiveNoneCollider();

				cs.SetVisibleEngine(false);
				if (light) light.enabled=false;
				// Pattern speed is dropped. The wreck moves only by DeadSpeed plus the shared
				// velocity terms below, all easing to zero.
				Speed=Vector3.zero;

				Position+=DeadSpeed*tf;
				RotLookAt*=Quaternion.Euler(DeadRotation*tf);
				DeadRotation=Vector3.Lerp(DeadRotation,Vector3.zero,tf*0.1f);
				DeadSpeed=Vector3.Lerp(DeadSpeed,Vector3.zero,tf*0.1f);

				// A wreck touching the ground has its countdown cut to 1, so it explodes on the
				// next decrement.
				if (OnTheGround && DeadExplosion>1) DeadExplosion=1; // stop autre que "1"

				if (DeadExplosion>0)
				{
					DeadExplosion--;
					if (DeadExplosion<0) DeadExplosion=0;

					// Each multiple of 8 emits smoke, and zero triggers the final explosion.
					// Starting from 20, smoke comes at 16 and 8 and the explosion on the 20th
					// frame.
					if ((DeadExplosion & 7)==0)
					{
						if (DeadExplosion==0)
						{

							// Models with more than two MeshFilters explode their meshes. Others
							// use the debris generator when DebrisID is non-negative, with a
							// weaker camera shake.
							if (cs.HowManyMeshFilter()>2)
							{
								if (ModeGround)
								{
									cs.ExplodeAllMeshFilterGROUND(TintExplose);
								}
								else
								{
									cs.ExplodeAllMeshFilter(TintExplose);
								}
				
								GameController.TheCameraScript.SetCameraChoc3D(transform.position, 2.0f,2.0f);
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_explo,1.0f,1.0f+Random.value*0.5f);
								if (Random.value>0.5f)
								{
									GameController.InsertNewExplo(transform.position,1,3.0f);
								}
								else GameController.InsertNewExplo(transform.position,2,3.0f);
		
							}
							else
							{
								if (DebrisID>=0)
								{
									if (ModeGround)
									{
										cs.ExplodeWithDebrisGeneratorGROUND(transform,DebrisID,GameController.CurrentLevelTintExploded);
									}
									else
									{
										cs.ExplodeWithDebrisGenerator(transform,DebrisID,GameController.CurrentLevelTintExploded,20.0f);
									}
								}

								GameController.TheCameraScript.SetCameraChoc3D(transform.position, 1.0f,2.0f);
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_explo,1.0f,1.0f+Random.value*0.5f);
								if (Random.value>0.5f)
								{
									GameController.InsertNewExplo(transform.position,1,3.0f);
								}
								else GameController.InsertNewExplo(transform.position,2,3.0f);
							}
						}
						else
						{

							GameController.myStructManager.insert_smoke(transform.position,Radius*0.008f,Vector3.zero,Radius*2f,2); // DeadExplosionColor=2
						}
					}
				}

				// The countdown reaching zero finishes the enemy in the same frame as the
				// explosion.
				if (DeadExplosion==0)
				{
					GameController.List_Enemy_ID[Sbire_ID]=0;

					if (audio) audio.Stop();
					gameObject.SetActiveRecursively(false);
					
					if (TheShield!=null)
					{
						TheShieldScript.Owner=null;
						Shield_Energy=0;
						TheShield.SetActiveRecursively(false);
						TheShield=null;
						TheShieldScript=null;
					}

					if (AlreadyCounted==false)
					{
						GameController.Global_Nb_Enemy--;
						AlreadyCounted=true;

						GameController.Heros_stat_nmi_destroyed++;
					}

					return;
				}


				break; // fin ETAT_dead
		} // fin switch etat global


		// Velocity integration: pattern speed along RotMovement, plus the inherited parent
		// velocity, which decays slowly at rate 0.1×tf, plus knockback, which decays fast at rate
		// tf.
		Position+=RotMovement*Speed*tf;
		Position+=InitialVelocity*tf;
        Position+=ExtraSpeed*tf;

		ExtraSpeed=Vector3.Lerp(ExtraSpeed,Vector3.zero,tf);
		InitialVelocity=Vector3.Lerp(InitialVelocity,Vector3.zero,tf*0.1f);

		if (ModeGround)
		{
			// Ground mode keeps the body at least 30 above the terrain and records contact for the
			// dead-state countdown.
			float baseY=GameController.TheTerrainScript.GetBaseY(ref Position);
			if (Position.y<=baseY+30f)
			{
				Position.y=baseY+30f;
				OnTheGround=true;
			}
			else
			{
				OnTheGround=false;

			}
		}

		transform.position=Position;
		transform.rotation=RotLookAt;

		//-------anims prim---------------
		switch (TheType)
		{
			case OP_end:
				// Type 14 spins the child in ArrayGO[0] at 720 degrees per second.
				ArrayGO[0].transform.Rotate(0f,720f*tf,0f);
				break;
		} // fin switch TheType

		//--------------------------------------
		if (LockIndex>=0) LockIndex=GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,Visible);

		// Runs after the move, so the next frame's aiming and death speeds use the path frame at
		// the new position.
		pm.UpdatePathData(ref pathData,Position); // calcul du repère couloir actuel


		//gestion du tir missile
		if (MissilePlease)
		{
			// The request is consumed only on launch. A request made while hidden, or while the
			// hero cannot be hit, waits until every condition holds.
			if (Etat==EtatNMI.ETAT_flying)
			{
				if (Visible && GameController.Heros_Energy>0 
								&& TargetIsHero && GameController.TheHeroScript.Touchable //----
								&& GameController.Heros_CanShoot
								)
				{
					MissilePlease=false;/// FIN DE TIR

					RedWarningCpt=1f;
					
					// f and v are passed to the missiles' Init: 1200 and 3.5 by default, 700 and 1
					// when MustBeOnGround is set, and 300 and 12 in ShootThemUp, where the red
					// warning is suppressed.
					float f=1200f;
					float v=3.5f;
					if (GameController.MustBeOnGround)
					{
					f=700f;
					v=1f;
					}

					if (GameController.Heros_Mode_ShootThemUp)
					{
						f=300f;
						v=12f;
						RedWarningCpt=0;
					}


					GameObject GO=GameController.GetMissileEnemyFromPool();
					if (GO!=null)
					{
						MissileEnemyScript ms1=GO.GetComponent<MissileEnemyScript>();
						GO.SetActiveRecursively(true);
						// Two missiles launch from mirrored offsets 23 units to either side. If
						// the pool returns nothing, that side is skipped.
						ms1.Init(new Vector3(-23f,-12f,10f),264,gameObject,v,false, f);
					}

					GO=GameController.GetMissileEnemyFromPool();
					if (GO!=null)
					{
						MissileEnemyScript ms1=GO.GetComponent<MissileEnemyScript>();
						GO.SetActiveRecursively(true);
						ms1.Init(new Vector3(23f,-12f,10f),264,gameObject,v,false, f);
					}
				}
			}
		}

		if (BigMissilePlease)
		{
			// Unlike the missile pair, the big missile does not require TargetIsHero.
			if (Etat==EtatNMI.ETAT_flying)
			{
				if (Visible && GameController.Heros_Energy>0 
								&& GameController.TheHeroScript.Touchable //----
								&& GameController.Heros_CanShoot
								)
				{
					BigMissilePlease=false;/// FIN DE TIR

					GameObject GO=GameController.GetMissileBoss1FromPool();
					if (GO!=null)
					{
						Vector3 P1=transform.TransformPoint(new Vector3(0f,-20f,0f));
						Boss1MissileScript ms1=GO.GetComponent<Boss1MissileScript>();
						GO.SetActiveRecursively(true);
						// Aims from 20 below the enemy toward a point 100 ahead of the hero.
						Quaternion Q=Quaternion.LookRotation(GameController.TheHeros.transform.TransformPoint(new Vector3(0f,0f,100f))-P1);
						ms1.Init(P1,Q,148,2f,2500f,4f,new Vector3(0f,0f,250f));
					}
				}
			}
		}

		if (BombPlease)
		{
			if (Etat==EtatNMI.ETAT_flying)
			{
				if (Visible && GameController.Heros_Energy>0 
								&& GameController.TheHeroScript.Touchable //----
								&& GameController.Heros_CanShoot
								)
				{
					BombPlease=false;/// FIN DE TIR

					GameObject GO=GameController.GetFatMamaFromPool();
					if (GO!=null)
					{
						Vector3 P1=transform.TransformPoint(new Vector3(0f,-20f,0f));
						FatMamaScript ms1=GO.GetComponent<FatMamaScript>();
						GO.SetActiveRecursively(true);
						Quaternion Q=Quaternion.LookRotation(GameController.TheHeros.transform.TransformPoint(new Vector3(0f,0f,100f))-P1,Vector3.up);
						// The bomb starts with the enemy's current speed magnitude.
						ms1.Init(P1,Q,148,Speed.magnitude);
					}
				}
			}
		}


		//gestion du tir laser 
		if (ShootPlease)
		{
			if (Etat==EtatNMI.ETAT_flying && Visible!=false 
								&& GameController.Heros_Energy>0 
								&& TargetIsHero && GameController.TheHeroScript.Touchable //----
								&& GameController.Heros_CanShoot
								)
			{
				// After 0.4 s of allowed fire a muzzle sprite shows. Past 0.5 s a bullet fires and
				// whole 0.5 s periods are removed, so 0.63 becomes 0.13.
				cptshoot+=tf;

 				Vector3 v;
				v.x=0f; v.y=0f;v.z=20f; // c le pt d emission
				// Firing only proceeds while GameController.AttackGroundInProgress is zero. Each
				// shot sets it, so this shared static gates every enemy's fire.
				if (cptshoot>0.4f && GameController.AttackGroundInProgress==0f)
				{
					
					GameController.SpriteEffect.SetRenderingParametersIndex(1);
					GameController.SpriteEffect.Insert3DSprite(transform.TransformPoint(v),new Vector3(0.5f,0.5f,1f),new Color(1f,0.2f,0.2f,1f),(float)((GameController.VblCounter_Display*16) % 360),11);
				}
				if (cptshoot>0.5f && GameController.AttackGroundInProgress==0f 	)
				{
					while (cptshoot>=0.5f)
					{
						cptshoot-=0.5f;
					}

					fire_bullet(0f,v,10);

					GameController.AttackGroundInProgress=GameController.AttackFly;
				}
			}
			else cptshoot=0f;
		}
		else cptshoot=0f;



		//gestion du Laser
		if (LaserPlease)
		{
			if (Etat==EtatNMI.ETAT_flying && Visible!=false 
								&& GameController.Heros_Energy>0 
								&& GameController.TheHeroScript.Touchable //----
								&& GameController.Heros_CanShoot
								)
			{
				GameController.Heros_stat_dodge_bullet_in_progress=1f;
				// A new laser shot starts only at the beginning of a 3 s cycle, with the laser
				// idle and the shared attack gate clear.
				if (cptlaser==0f && TheLaserScript.Busy()==false && GameController.AttackGroundInProgress==0f	)
				{
					wepn=138;
					TheLaserScript.Fire(800f,400f,wepn,false);
					GameController.PlayExtra3D(Position,GameController.GCO.SOUND_loop20,1.0f,1.0f);
					GameController.AttackGroundInProgress=GameController.AttackLaserFly;
				}

				cptlaser+=tf;
				if (cptlaser>3f) cptlaser=0f;
			}
			else
			{
				// Any failed condition resets the cycle and stops a busy laser.
				cptlaser=0f;
				if (TheLaserScript && TheLaserScript.Busy()) TheLaserScript.Stop();
			}

		}
		else
		{
			cptlaser=0f;
			if (TheLaserScript && TheLaserScript.Busy()) TheLaserScript.Stop();
		}

		//---------calcul de l'impacteur-------
		if (Shield_Energy>0)
		{
			// While shielded, the enemy's own colliders are disabled so that hits land on the
			// shield. Once Shield_Energy is spent, the shield is turned off and handed back, and
			// both references are dropped.
			cs.ActiveNoneCollider();
			if (TheShield!=null) TheShieldScript.TurnON();
		}
		else
		{
			cs.ActiveNormalCollider();
			if (TheShield!=null)
			{
				TheShieldScript.TurnOFF();
				TheShieldScript.Owner=null;
				TheShield.SetActiveRecursively(false);
				TheShield=null;
				TheShieldScript=null;
			}
		}

		if (ModeGround)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			// Ground mode draws a shadow sprite at the current position every frame.
			GameController.SpriteEffect.Insert3DSpriteShadow(Position,20f,24,0.5f);
		}


		//--------reset zone---------------
		CurrentDamage=0;
		// Damage and the front-collision flag are per frame; clearing them here means each
		// reported hit is applied only once.
		FrontCollision=false;
	} // fin Update enemy___________________________________________
	
	//*** passage en vue du fire_bullet(float angle, Vector3 offset)*
	void fire_bullet(float angle, Vector3 offset,int force)
	{

		Quaternion Q;
		Q=transform.rotation;

		int wepn;
		// Weapon variant 0 or 1 at even odds. About one bullet in five gets bit 256 set in its
		// force, the same bit that ApplyDamage drops from incoming force.
		if (Random.value >0.5f)	wepn=0;
		else wepn=1;

		GameObject go=GameController.GetRedBulletFromPool();


		if (Random.value > 0.8f)
			force |=256;

		if (go!=null)
		{
			go.SetActiveRecursively(true);
			BulletScript b=go.GetComponent<BulletScript>();

			// Base speed 510 scaled by DifficultyLevel 0–3 gives 357, 408, 459 or 510.
			float bulletspeed=510;
			switch (GameController.DataOption.DifficultyLevel)
			{
				case 0:
					bulletspeed *= 0.7f;
				break;

				case 1:
					bulletspeed *= 0.8f;
				break;

				case 2:
					bulletspeed *= 0.9f;
				break;

				case 3:
					bulletspeed *= 1.0f;
				break;
			}

			// The bullet spawns at the offset in the enemy's frame, turned by angle degrees about
			// the up axis.
			b.Init(transform.TransformPoint(offset),Q*Quaternion.AngleAxis(angle ,Vector3.up),force, bulletspeed,-1,2f,wepn);

		}
	} // fin fire_bullet
	//--------valid_yground---------
	void valid_yground(ref Vector3 v)
	{
		// In ModeGround, or otherwise whenever a terrain script exists, the point is raised to at
		// least 30 above GetBaseYFlying.
		if (ModeGround)
		{
			float baseY=GameController.TheTerrainScript.GetBaseYFlying(ref v);
			if (v.y<baseY+30f)
			{
				v.y=baseY+30f;
			}
		}
		else
		if (GameController.TheTerrainScript!=null)
		{
			float baseY=GameController.TheTerrainScript.GetBaseYFlying(ref v);
			if (v.y<baseY+30f)
			{
				v.y=baseY+30f;
			}
		}
	} // fin valid_yground

	//***************************************
	//-----------INIT-------------
	public void Init(Vector3 pos,Quaternion rot,int type,int type_attack_pattern,Vector3 FatherMovement, int DebrisGen)
	{

		cs.ResetGlobalVar();

		GameController.Heros_stat_nmi_total++;

		RedWarningCpt=0f;

		TheType=type;
		DebrisID=DebrisGen;
		transform.position=pos;
		transform.rotation=rot;
		// FatherMovement becomes InitialVelocity, which is added to the movement and eased out
		// over time.
		InitialVelocity=FatherMovement;

		Position=pos;
		RotLookAt=rot;
		RotMovement=rot;
		
		CurrentDamage=0;
		CurrentDamageSlowMotion=false;
		LockIndex=-1;
		FrontCollision=false;
		
		Life=1;


		// Random.Range(4,30) gives 4–29. It gains 6 per J_Level below 10, or 6 per full ten levels
		// beyond 10: J_Level 3 gives 22–47, and J_Level 25 adds 6.
		Shield_Energy=Random.Range(4,30);

		if (GameController.J_Level < 10)
		{
			Shield_Energy +=6*GameController.J_Level;
		}
		else
		{
			Shield_Energy +=6*((GameController.J_Level-10)/10);
		}

		if (Shield_Energy==0)
		{
			TheShield=null;
			TheShieldScript=null;
		}
		else
		{
			TheShield=null;
			TheShieldScript=null;
			
			// If no shield object is available, the enemy starts unshielded.
			TheShield=GameController.GetShieldEnemy();			

			if (TheShield!=null)
			{
				TheShield.SetActiveRecursively(true);
				TheShield.transform.parent=null;
				TheShieldScript=TheShield.GetComponent<ShieldEffectScript>();
				TheShieldScript.Owner=gameObject;
				TheShieldScript.MaxImpact=1;
				TheShieldScript.Init(CenterCollider,Radius);
			}
			else
			{
				Shield_Energy=0;
			}
		}

		DeadExplosion=0;
		MaxSpeed=150f;
		PointForHit=100;
		PointForDead=350;

		//** cherche Sbire_ID
		Sbire_ID=0;
		// Linear search for a free slot among 32, wrapping with &0x1f. The slot is reserved with 1
		// and freed when the object deactivates.
		while (GameController.List_Enemy_ID[Sbire_ID]!=0)
		{
			Sbire_ID++;
			Sbire_ID&=0x1f;
		}
		GameController.List_Enemy_ID[Sbire_ID]=1;

		// ETAT
		Etat=EtatNMI.ETAT_flying; // Startup mode
		

		ShootPlease=false; 
		LaserPlease=false;
		MissilePlease=false;
		BigMissilePlease=false;
		BombPlease=false;

		TargetIsHero=false;

		OnTheGround=false;

		GameController.Global_Nb_Enemy++;
		AlreadyCounted=false;

		// type_attack_pattern chooses the flight pattern. Values 0–20 map to the field patterns,
		// 13 being written as OP_fly_stationary whose value is 13, and 100 picks
		// Pattern_Out_Of_Cruiser.
		if (type_attack_pattern==0) Select_Pattern(Pattern_default);
		if (type_attack_pattern==1) Select_Pattern(Pattern_attack1);
		if (type_attack_pattern==2) Select_Pattern(Pattern_attack2);
		if (type_attack_pattern==3) Select_Pattern(Pattern_attack1_ground);
		if (type_attack_pattern==4) Select_Pattern(Pattern_attack2_ground);
		if (type_attack_pattern==5) Select_Pattern(Pattern_attack3_ground);
		if (type_attack_pattern==6) Select_Pattern(Pattern_attack4_ground);
		if (type_attack_pattern==7) Select_Pattern(Pattern_attack_helico);
		if (type_attack_pattern==8) Select_Pattern(Pattern_attack_helico_ground);

		if (type_attack_pattern==9) Select_Pattern(Pattern_default_shoot);
		if (type_attack_pattern==10) Select_Pattern(Pattern_attack1_shoot);
		if (type_attack_pattern==11) Select_Pattern(Pattern_attack2_shoot);
		if (type_attack_pattern==12) Select_Pattern(Pattern_attack_bomber_left);
		if (type_attack_pattern==OP_fly_stationary) Select_Pattern(Pattern_attack_bomber_center);
		if (type_attack_pattern==14) Select_Pattern(Pattern_attack_bomber_right);


		if (type_attack_pattern==15) Select_Pattern(Pattern_attack_bomber_center_fatmama);
		if (type_attack_pattern==16) Select_Pattern(Pattern_attack_bomber_right_fatmama);
		if (type_attack_pattern==17) Select_Pattern(Pattern_attack_bomber_left_fatmama);
		if (type_attack_pattern==18) Select_Pattern(Pattern_attack_bomber_center_fatmama_ground);
		if (type_attack_pattern==19) Select_Pattern(Pattern_attack_bomber_right_fatmama_ground);
		if (type_attack_pattern==20) Select_Pattern(Pattern_attack_bomber_left_fatmama_ground);

		if (type_attack_pattern==100) Select_Pattern(Pattern_Out_Of_Cruiser);

		cs.SetVisible(true);
		cs.SetVisibleEngine(true);
		cs.ActiveNormalCollider();

		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
		if (TheLaserScript) TheLaserScript.Stop();

		if (GameController.TheTerrainScript!=null)
		{
			// ModeGround is fixed here for the enemy's whole run.
			ModeGround=true;
		}
		else ModeGround=false;

		SoundPassingFlag=false;
		HasShowImpactPoint=false;

		//computing
		cptshoot=0f;
		cptlaser=0f;
		cptlightchange=0;
		Delay=0f;

		// Runs the pattern's leading instantaneous opcodes now, so OP_set_hero has placed Position
		// before pathData is copied from the hero and updated from it.
		Run_Pattern(0f);

		GameController.TheHeroScript.CopyPathData(ref pathData);
		pm.UpdatePathData(ref pathData,Position);
		FirstTime=true;
		
		Optim=GameController.OptimEnemy & 7;
		GameController.OptimEnemy++;

		//----primitives----
		switch (TheType)
		{
			// Type 14 looks up the child named Heli02Prop for Update to spin, and starts a looping
			// sound at half the SFX volume with pitch 0.5–0.7.
			case OP_end:
				ArrayGO[0]=GameController.GetChild(gameObject,"Heli02Prop");
				audio.clip =GameController.GCO.SOUND_helico;
				audio.loop=true;
				audio.volume=0.5f*GameController.DataOption.SfxVolume;
				audio.pitch= 0.5f+Random.value*0.2f;
				audio.Play();
				break;
		} // fin switch TheType
		SoundPaused=false;

		ExtraSpeed=Vector3.zero;
	} // fin Init
} // fin Classe EnemyScript

//*******************************************************************************
