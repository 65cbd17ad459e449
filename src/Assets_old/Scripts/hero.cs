/*
 * Per-frame helpers for the hero behaviour, covering the side-cannon animation, pooled bullets and
 * virtual collisions, the intro countdown text, ground action choice from joystick bits, steering
 * for several vehicle modes, camera presets, the watcher camera sequence, weapon-selection icons
 * and overlay effects, and turret and bike impacts. The methods share hero fields rather than
 * passing values around: VarF slots, Cpt, Etat, CurrentChoix, RunDirection and the Joy and
 * JoyRebond bit masks. Many of them also read or set GameController flags such as Heros_CanShoot,
 * Heros_Draw_Overlay and Heros_Time_Is_On. SetCameraGameWatcher must run before GereCameraWatcher,
 * which undoes its changes. SetVirtualCollision and ReleaseVirtualCollision share a timeout
 * counter and must be called together.
 */
using UnityEngine;

public partial class HeroScript:MonoBehaviour{

	/// <summary>
	/// State machine on CannonEtat, driven by frame time tf. -1 is idle. In 0, both cannons slide
	/// toward a side offset of 14. In 1, they hold there while CannonDuree runs down. In 2, they
	/// slide out toward 200 and are hidden. On ground both cannons sit 5 units higher.
	/// </summary>
	void ProcessCannon(float tf) {
		float Cpx,Cpy;
		Quaternion Q;
		Vector3 P;
		Cpy=0;
		if (OnGround) Cpy=5;
		switch (CannonEtat) {
			case -1 :
					break;
			case 0 :
					// Mathf.Lerp clamps its factor, so a frame with tf of 0.25 or more puts
					// CannonCpt exactly on 14. Coming from above, the test below only passes once
					// the value is within 1 unit of 14.
					CannonCpt=Mathf.Lerp(CannonCpt,14,tf*4);
					for (int i=0; i<2; i++) {
						// Index 0 goes on the hero's local negative x side, index 1 on the
						// positive side, and TransformPoint turns the offset into world space.
						if (i==0) Cpx=-CannonCpt; else Cpx=CannonCpt;
						P=new Vector3(Cpx,Cpy,0);
						TheCannon[i].transform.position = transform.TransformPoint(P);
						TheCannon[i].transform.rotation=transform.rotation;
					}
			
			
					if (CannonCpt<15) CannonEtat=1;
					break;
			case 1 :
					// StopCannon is called once CannonDuree drops below zero, but the rest of this
					// case still runs in the same frame.
					CannonDuree-=tf;
					CannonRotation-=tf*360;
					if (CannonDuree<0) StopCannon();					
					// With an identity Q the multiplications leave the offsets as they are, so the
					// cannons stay pinned at ±14.
					Q=Quaternion.identity;
					for (int i=0; i<2; i++) {
						if (i==0) P=Q * new Vector3(-14,Cpy,0); else P=Q * new Vector3(14,Cpy,0);
						TheCannon[i].transform.position = transform.TransformPoint(P);
						Quaternion Q1=TheCannon[i].transform.rotation;
						// A factor of tf*0.25 makes the cannons ease toward the hero's rotation,
						// so they lag behind when the hero turns.
						TheCannon[i].transform.rotation = Quaternion.Lerp(Q1,transform.rotation,tf*0.25f);
					}
					break;
			case 2 :
					// Each frame closes a fraction tf of the gap to 200. Starting at 14 with tf
					// 0.016, the gap of 186 drops below 1 after about 324 frames.
					CannonCpt=Mathf.Lerp(CannonCpt,200,tf*1);
					for (int i=0; i<2; i++) {
						if (i==0) Cpx=-CannonCpt; else Cpx=CannonCpt;
						P=new Vector3(Cpx,Cpy,0);
						TheCannon[i].transform.position = transform.TransformPoint(P);
						TheCannon[i].transform.rotation=transform.rotation;
					}
					// Past 199 the machine goes back to idle and both cannons are deactivated, so
					// case -1 no longer moves them.
					if (CannonCpt>199) {
						CannonEtat=-1;
						TheCannon[0].SetActiveRecursively(false);
						TheCannon[1].SetActiveRecursively(false);
					}
					break;

		}
	}
	/// <summary>
	/// If the green bullet pool returns null, nothing is fired. The direction is the hero rotation,
	/// blended halfway toward the path plane when on a skate, then turned by angle degrees about
	/// world up.
	/// </summary>
	void fire_bullet (float angle, int force, int sound) {
		Quaternion Q;
		Q=transform.rotation;
		if (OnSkate)
		{
			Q=Quaternion.Lerp(Q,pathData.pathPlane.localToWorldRotation,0.5f);
		}
		GameObject GO = GameController.GetGreenBulletFromPool();
		if (GO!=null)
		{
			GO.SetActiveRecursively(true);
			HeroBulletScript S=GO.GetComponent<HeroBulletScript >();
			// Muzzle point in the Weapon's local space, moved to world space with its
			// local-to-world matrix.
			Vector3 P=new Vector3(0,-10.826f,1.54f);
			P=Weapon.transform.localToWorldMatrix.MultiplyPoint3x4(P);
			// Speed is 3048 by default and drops to 2000 on ground or in shoot-them-up mode.
			float spd = 3048.0f;
			if (OnGround) spd = 2000.0f;
			if (GameController.Heros_Mode_ShootThemUp) spd = 2000.0f;
			S.Init(P,Q*Quaternion.AngleAxis(angle,Vector3.up),force,spd,sound,0.5f,GameController.Heros_Skin_Weapon);
			
		}
	}
	
	void affiche_intro_text(int ti) {
		int I;
		Vector3 P;
		Vector3 S;
		float f;
		// Each 1000 counts of IntroText_cpt is one phase, and f is the fraction inside it. For
		// example, 1450 gives phase 1 at f 0.45. The counter is advanced only after being read, so
		// this frame shows the state from before adding ti.
		I = IntroText_cpt/1000;
		f = (IntroText_cpt % 1000)/1000.0f;
		IntroText_cpt += ti;
		// IntroText_phase keeps the highest phase reached so far.
		if (I >= IntroText_phase) IntroText_phase = I;
		// Only phases 1, 3 and 5 and above draw anything; phases 0, 2 and 4 are gaps.
		GameController.SpriteOverlay.SetRenderingParametersIndex(1);
		if (I == 1) {
			int SpIndex = 36;
			
			// During the first tenth of the phase the sprite drops in from above. R falls from 1
			// to 0, so y goes from 800 to 400; at f 0.05, y is 600.
			if ((f >= 0.0f) && (f < 0.1f)) {
				float R = (0.1f-f)/0.1f;
				P.x = 640;
				P.z = 0;
				P.y = 400+400*R;
				GameController.SpriteOverlay.Insert2DSprite(P,SpIndex);
			}
			
			if ((f >= 0.1f) && (f < 0.9f)) {
				// IntroText_voice remembers the last cue played, so each voice starts only once
				// even though this branch runs every frame.
				if (IntroText_voice != 0) {
				IntroText_voice = 0;
				audio.clip = GameController.GCO.SOUND_syscheck;
				audio.volume = 1.0f* GameController.DataOption.SfxVolume;
				audio.pitch = 1.0f;
				audio.Play();
				}

				P.x = 640;
				P.z = 0;
				P.y = 400;
				GameController.SpriteOverlay.Insert2DSprite(P,SpIndex);
			}
			
			
			// During the last tenth the sprite slides left, x going from 640 to -160.
			if (f >= 0.9f) {
				float R = (f-0.9f)/0.1f;
				P.x = 640-800*R;
				P.z = 0;
				P.y = 400;
				GameController.SpriteOverlay.Insert2DSprite(P,SpIndex);
			}
		}
		if (I == 3) {
			int SpIndex = 37;

			if ((f >= 0.0f) && (f < 0.1f)) {
				float R = (0.1f-f)/0.1f;
				P.x = 640;
				P.z = 0;
				P.y = 400+400*R;
				GameController.SpriteOverlay.Insert2DSprite(P,SpIndex);
			}

			if ((f >= 0.1f) && (f < 0.9f)) {
				if (IntroText_voice != 1) {
				IntroText_voice = 1;
				audio.clip = GameController.GCO.SOUND_getready;
				audio.volume = 1.0f* GameController.DataOption.SfxVolume;
				audio.pitch = 1.0f;
				audio.Play();
				}
				P.x = 640;
				P.z = 0;
				P.y = 400;
				GameController.SpriteOverlay.Insert2DSprite(P,SpIndex);
			}


			if (f >= 0.9f) {
				float R = (f-0.9f)/0.1f;
				P.x = 640-800*R;
				P.z = 0;
				P.y = 400;
				GameController.SpriteOverlay.Insert2DSprite(P,SpIndex);
			}
		}
		if (I >= 5) {
			int SpIndex = 71;
			float R;
			// Only in the first 0.2 of phase 5 does the sprite zoom in: scale falls from 4 to 1
			// and alpha rises from 0 to 1. At f 0.1, R is 0.5, giving scale 2.5 and alpha 0.5.
			// From then on R is 0, the cue plays once, and the sprite stays at full size in every
			// later phase.
			if ((f >= 0.0f) && (f < 0.2f) && (I == 5)) {
				R = (0.2f-f)/0.2f;
			} else {
				R = 0.0f;
				if (IntroText_voice != 2) {
				IntroText_voice = 2;
					audio.clip = GameController.GCO.SOUND_fight;
					audio.volume = 1.0f* GameController.DataOption.SfxVolume;
					audio.pitch = 1.0f;
					audio.Play();
				}
			}
			Color CL;

			P.x = 640;
			P.z = 0;
			P.y = 400;
			S.x = S.y = 1.0f+R*3;
			S.z = 1.0f;
			CL.r = CL.g = CL.b = 1.0f;
			CL.a = 1.0f-R;
			
			GameController.SpriteOverlay.Insert2DSprite(P,S,CL,SpIndex);
		
		}

	
	}

	
	/// <summary>
	/// Tests Joy bits in the order 2, 4, then 1, and returns true on the first action it starts.
	/// The matching bit is ORed into JoyRebond. Returns false when no bit leads to an action.
	/// </summary>
	bool check_heros_action_ground(Vector3 pos)
	{
		// Bit 2: while running with VarF[7] above 0.5, the current ground target is locked and a
		// run punch starts. Otherwise it tries to lock the closest missile target. If neither
		// happens, control falls through to the other bits.
		if ((Joy & 2) != 0) {

			if ((GameController.Heros_CanShoot)&&(HeroFrozen<=0)) {
				// JoyRebond gets bit 2 as soon as shooting is allowed, even when no action
				// follows.
				JoyRebond|=2;
				
				if ((Etat==HeroScript.StateRobot.ETAT_ROBOT_RUN)&&(VarF[7]>0.5f))
				{
					id_GROUND_TARGET_lock_on=id_GROUND_TARGET;
					index_GROUND_TARGET_lock_on=index_GROUND_TARGET;
					choisi_etat_run_punch();
					Action_Offensive=1000;
					GameController.Start_Shoot_Accuracy(3);
					return true;
					
				}
				else if (GameController.MissileLockSystem.LockClosestLock(pos))
				{
					return true;
				}
			}
		
		}
		
		// Bit 4 opens weapon choice, but not while the camera's jump is in progress.
		if ((Joy & 4) != 0) {
			
			if ((GameController.Heros_CanShoot)&&(HeroFrozen<=0))
				if (GameController.TheCameraScript.JumpInProgress==false) {
					JoyRebond|=4;
					choisi_etat_choose_weapon();
					return true;
				} 
		}
		
		
	
			// Bit 1 priority: missile launch, then picking up a type 0 target within
			// MinDistanceRamasse, then melee, then ground shooting. Once this gate passes, the
			// method always returns true.
			if (((Joy & 1) != 0)&&(GameController.Heros_CanShoot)&&(HeroFrozen<=0)) {
			if (GameController.MissileLockSystem.LaunchMissile(gameObject,this))
			{
				JoyRebond|=1;
				return true;
			}

			if (Valid_GROUND_TARGET)
			{
				// The ref arguments refresh the target index, id and q before the type and
				// distance checks below use them.
				GameController.MissileLockSystem.DoWeHaveTargetGROUNDType(0,MinDistanceRamasse,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET,0);
					int T = GameController.MissileLockSystem.GetWhatType(index_GROUND_TARGET,id_GROUND_TARGET);
					if ((T==0)&&(GameController.MissileLockSystem.GetDistanceHerosGROUND(index_GROUND_TARGET,id_GROUND_TARGET)<MinDistanceRamasse))
					{
					JoyRebond|=1;
					choisi_etat_ramasse_bidon();
					return true;
					}
				
				};
			
				// Melee runs on a valid punch target or while StaticFightCpt is positive. Without
				// a punch target, the lock-on is cleared to -1.
				if ((Valid_GROUND_TARGET_punch)||(StaticFightCpt>0))
				{
					if (Valid_GROUND_TARGET_punch)
					{
				id_GROUND_TARGET_lock_on=id_GROUND_TARGET;
				index_GROUND_TARGET_lock_on=index_GROUND_TARGET;
					}
					else
						{
						id_GROUND_TARGET_lock_on=-1;
						index_GROUND_TARGET_lock_on=-1;	
						}
					// After a kick the next blow is always a punch. After a punch there is a 50%
					// chance of a kick. A punch is choisi_etat_punch with 60% odds and punch2
					// otherwise, so two kicks never come in a row.
					if ((Random.value > 0.5f)||(LastWasKick))
					{
						if (Random.value > 0.4)
						{
							choisi_etat_punch();
							
						}
						else
						{
							choisi_etat_punch2();	
						}
						LastWasKick = false;
					}
					else
					{
						choisi_etat_kick();
						LastWasKick = true;
					}
					Action_Offensive=1000;			
					GameController.Start_Shoot_Accuracy(3);
					JoyRebond|=1;
					return true;
				}
			
				{	
					// JoyRebond bit 1 is set here only when PlasmaGunEnergy is zero. The shoot
					// state below is entered either way.
					if (PlasmaGunEnergy==0) {
						JoyRebond|=1;
					}


				heros_animation_shoot_ground();
				Etat=StateRobot.ETAT_ROBOT_SHOOT_GROUND;
				// Cpt and VarF[0] are reset so the ground-shoot state starts from zero.
				Cpt=0;
				VarF[0]=0;
				
				
				Action_Offensive= 1000;
				
				return true;
				}
			}
	
		
		return false;
	}

	/// <summary>
	/// On the first call, takes a pooled collider and initialises it with all the arguments; if the
	/// pool is empty it returns silently. Later calls only move it with pos and radius, so the
	/// other arguments have no further effect until it is released.
	/// </summary>
	void SetVirtualCollision(Vector3 pos, int force, float radius, float delay, int sound, int typeimpact, float scale)
	{
		if (VC == null)
		{
			VC = GameController.GetVirtualCollisionFromPool();
			if (VC == null) return;
			VCs = VC.GetComponent<VirtualCollisionScript>();
			VC.SetActiveRecursively(true);
			VCs.Init(8192u,pos,radius,force,delay,sound,typeimpact,scale);
		
		}
		VCs.Run(pos,radius,true);
		// The counter is reset to 2 on every call, so the collider lasts until two
		// ReleaseVirtualCollision calls pass with no Set in between.
		VirtualCollisionTimeoutCpt = 2;
	}

	void ReleaseVirtualCollision(bool now)
	{
		// Example: after a Set the counter is 2; the first release makes it 1 and the second makes
		// it 0 and frees the collider. With the counter at 0 and now false, nothing happens.
		// Passing now forces the counter to 0 at once.
		if ((VirtualCollisionTimeoutCpt > 0) || now)
		{
			VirtualCollisionTimeoutCpt--;
			if (now)
			{
				VirtualCollisionTimeoutCpt = 0;
			}
			if ((VC != null) && (VirtualCollisionTimeoutCpt == 0))
			{
				// Stops and deactivates the collider and drops both references, so the next
				// SetVirtualCollision fetches a fresh one and calls Init again.
				VCs.Stop();
				VCs = null;
				VC.SetActiveRecursively(false);
				VC = null;
				VirtualHasRun = false;
			}
		}
	}

	void sound_hu() {
		// Picks one of two grunts at random, played at volume 0.5 with pitch between 0.8 and 0.9.
		if (Random.value >= 0.5f)
			  GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_hu1,0.5f,(0.8f+Random.value*0.1f));
		else
			GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_hu2,0.5f,(0.8f+Random.value*0.1f));
	}
	
	/// <summary>
	/// Only the sign of lat matters. Negative faces the hero's local left, positive its right, and
	/// zero its forward. Zeroing y keeps RunDirection a pure yaw.
	/// </summary>
	void ManageSelfRotation(float lat) {
		Quaternion Q1;
		Q1 = CurrentOrientation;
		
		Vector3 Dir;
		if (lat<0) 
		{
			Dir = Q1*new Vector3(-100,0,0);
			Dir.y=0;
			RunDirection = Quaternion.LookRotation(Dir,Vector3.up);
		}
		else if (lat > 0)
			{
				Dir = Q1 * new Vector3(100, 0, 0);
				Dir.y = 0;
				RunDirection = Quaternion.LookRotation(Dir, Vector3.up);
			
			}
		else
		    {
			Dir = CurrentOrientation*new Vector3(0,0,100);
			Dir.y=0;
			RunDirection = Quaternion.LookRotation(Dir,Vector3.up);
			}
	}
	void ManageSelfRotationBuggy(float lat, float tf) {
		Quaternion Q1, Q2;
		Vector3 Dir;
	

		
		// Both forward vectors are flattened before comparing, so slopes do not count toward the
		// wrong-way angle.
		Dir = pathData.pathPlane.localToWorldRotation * new Vector3(0, 0, 100);
		Dir.y=0;
		Q1 = Quaternion.LookRotation(Dir);
		
		Dir = CurrentOrientation * new Vector3(0, 0, 100);
		Dir.y=0;
		Q2 = Quaternion.LookRotation(Dir);

		// WRONG WAY CHECKER
		if (Quaternion.Angle(Q2, Q1) >= 110.0f)
		{
			GameController.WrongWay_Cpt += tf;
		}
		else
		{
			GameController.WrongWay_Cpt = 0.0f;
		}
		// From here on the steering is based on the hero's own flattened heading; the path
		// direction was only used for the wrong-way test.
		Q1 = Q2;

		// When Speed.z is negative the steering is flipped, so the same input turns the other way
		// while reversing.
		if (Speed.z < 0) {
			lat = -lat;
		}

		if (lat<0) 
		{
			// A side offset of 50 per 100 forward gives a fixed turn of about 26.6 degrees either
			// way.
			Dir = Q1 * new Vector3(-50, 0, 100);
			Dir.y=0;
			RunDirection = Quaternion.LookRotation(Dir,Vector3.up);
		}
		else if (lat > 0)
			{

			Dir = Q1 * new Vector3(50, 0, 100);
			Dir.y=0;
			RunDirection = Quaternion.LookRotation(Dir,Vector3.up);
			
			}
		else
		    {
			Dir = CurrentOrientation*new Vector3(0,0,100);
			Dir.y=0;
			RunDirection = Quaternion.LookRotation(Dir,Vector3.up);
			}

	}
	void ManageSelfRotationTourrelle(float lat, float hautbas) {
		Quaternion Q1;
		Vector3 Dir;
		
		Q1 = CurrentOrientation;
		
		// The yaw angle is atan(lat); for example, lat 1 gives 45 degrees.
		Dir = Q1 * new Vector3(100 * lat, 0, 100);
		Dir.y=0;
		RunDirection = Quaternion.LookRotation(Dir,Vector3.up);

		Q1 = RunDirection;
		// Pitch comes from hautbas scaled by 200 and clamped to -20 to 200. A value of 100 points
		// 45 degrees up, the upper limit about 63 degrees up, and the lower about 11 degrees down.
		// This second direction is not flattened, so RunDirection keeps the pitch.
		TourrelRotX = 200.0f * hautbas;
		if (TourrelRotX < -20)
			TourrelRotX = -20;
		if (TourrelRotX > 200)
			TourrelRotX = 200;
		Dir = Q1 * new Vector3(0, TourrelRotX, 100);
		RunDirection = Quaternion.LookRotation(Dir,Vector3.up);
		
	}

	void SetCameraGameFly(){
		CameraGameModeType = 1; //FLY
		// Shoot-them-up mode uses a high rear view with ModeDirect. In normal and boss flight the
		// arguments differ only in the first vector's z, -50 against -60.
		if ((ModeBoss == false)||(GameController.Heros_Mode_ShootThemUp))
		{
			if (GameController.Heros_Mode_ShootThemUp)
			{
				GameController.TheCameraScript.SetCameraFollow(new Vector3(0,250,-170),new Vector3(0,0,120),50,70,36);
				GameController.TheCameraScript.ModeDirect = true;
			}
			else
			{
				GameController.TheCameraScript.SetCameraFollow(new Vector3(0,8,-50),new Vector3(0,0,5000),5,7,36);				
			}
		}
		else
		{

		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,8,-60),new Vector3(0,0,5000),5,7,36);
		}

	}

	public bool SetCameraGameWatcher(int start, int progressionend, Vector3 offset, int UData) {
		// Kept before offset is overwritten by the path transform.
		float CameraOffsetY = offset.y;

		// Refuses unless CameraMode is 1 or 3 and the hero still has energy.
		if ((GameController.TheCameraScript.CameraMode != 1) && (GameController.TheCameraScript.CameraMode != 3))
			return false;

		if (GameController.Heros_Energy == 0)
			return false;

		UserData = UData;

		MovementPathData PathData;
		PathData = new MovementPathData();
		PathData.indexToLeftPathPlane = 0;
		// The path position is start/1000, so start 250 asks for 0.25.
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref PathData, ((float)start) / 1000.0f, PathData.indexToLeftPathPlane);
		
		offset = PathData.pathPlane.localToWorldRotation * offset;
		offset += PathData.pathPlane.planeCenter;
		if (GameController.TheTerrainScript != null)
		{
			// On ground the point is put on the terrain plus the original offset.y. In the air it
			// is only lifted so it sits at least 20 units above the terrain.
			if (OnGround)
			{
				offset.y=GameController.TheTerrainScript.GetBaseY(ref offset)+CameraOffsetY;
			}
			else
			{
				float TY = GameController.TheTerrainScript.GetBaseY(ref offset);
				if (offset.y<(TY+20))
				offset.y = TY+20;
			}
		}


		GameController.TheCameraScript.SetCameraPassingBy(offset,Vector3.zero,5,7,36);
		CameraWatcherProgressionEnd = progressionend;
		CameraWatcherCpt = 1;
		// Overlay, timer and shooting stay off and AutoPilotZ stays at 400 until GereCameraWatcher
		// restores them.
		GameController.Heros_Draw_Overlay = false;
		GameController.Heros_Time_Is_On = false;
		GameController.Heros_CanShoot = false;
		AutoPilotZ = 400;


		return true;
	}
	
	/// <summary>
	/// Each preset stores CameraGameModeType and hands fixed vectors and values to SetCameraFollow.
	/// </summary>
	void SetCameraGameGround() {
		CameraGameModeType = 2; //GROUND NORMAL
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,13,-50),new Vector3(0,13,100),2.5f,7,36);
	}
	void SetCameraGameGroundBike() {
		CameraGameModeType = 4; //GROUND BIKE
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,30,-40),new Vector3(0,26,25),2.5f,7,36);
		

	}
	void SetCameraGameGroundTourrelle() {
		CameraGameModeType = 5; //GROUND TOURRELLE
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,35,-50),new Vector3(0,35,50),7,14,36);
	}
	void SetCameraGameGroundBikeChoc() {
		CameraGameModeType = 6; //GROUND BIKE CHOC
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,30,-50),new Vector3(0,26,25),1.5f,1.5f,36);		
		
	}
	void SetCameraGameGroundBikeSlide() {
		CameraGameModeType = 7; //GROUND BIKE SLIDE
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,30,-40),new Vector3(0,26,10),2.5f,5,36);

	}
	void SetCameraGameGroundEject() {
		CameraGameModeType = 8; //GROUND EJECT
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,13,-50),new Vector3(0,0,0),5,7,36);
		
	}

	void SetCameraGameGroundBuggy() {
		CameraGameModeType = 9; //GROUND BUGGY
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,50,-120),new Vector3(0,40,150),2.5f,7,36);
		
		
	}
	void SetCameraGameGroundBuggyChoc() {
		CameraGameModeType = 10; //GROUND BUGGY CHOC
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,50,-180),new Vector3(0,20,0),1.5f,0.5f,36);
		
		
	}
	void SetCameraGameGroundBuggySlide() {
		CameraGameModeType = 11; //GROUND BUGGY SLIDE
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,30,-100),new Vector3(0,40,10),2.5f,5,36);
		
	}
	void SetCameraGameGroundSkate() {
		CameraGameModeType = 12; //GROUND SKATE
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,20,-50),new Vector3(0,10,25),2.5f,9,36);
	}
	
	/// <summary>
	/// Same arguments as the plain skate preset; only the mode number differs.
	/// </summary>
	void SetCameraGameGroundSkateChoc() {
		CameraGameModeType = 13; //GROUND SKATE CHOC
		GameController.TheCameraScript.SetCameraFollow(new Vector3(0,20,-50),new Vector3(0,10,25),2.5f,9,36);
		
	}
	void GereCameraWatcher(float tf){
		// Ends the watcher when progression reaches the stored end or energy hits zero, restoring
		// what SetCameraGameWatcher switched off. Until then the camera follows the hero at 0.7 of
		// frame time.
		if ((GameController.Heros_Progression >= CameraWatcherProgressionEnd)||(GameController.Heros_Energy == 0))
		{
			CameraWatcherCpt = 0;
			ForceGameCamera();
			GameController.TheCameraScript.ModeDirect = true;
			GameController.Heros_Draw_Overlay = true;
			GameController.Heros_Time_Is_On = true;
			GameController.Heros_CanShoot = true;
			AutoPilotZ = 0;
			UserData = 0;
		}
		else
		{
			GameController.TheCameraScript.WatcherMove(transform.position,tf*0.7f);
		
		}

	}
	void ForceGameCamera(){
		// Does nothing while CameraMode is 1. Otherwise it picks a ground preset, checking bike,
		// buggy and turret in that order, or the fly preset when airborne.
		if (GameController.TheCameraScript.CameraMode!=1) {
			if (OnGround) {
				if (OnBike) {
					SetCameraGameGroundBike();
				} else if (OnBuggy) {
					SetCameraGameGroundBuggy();
				} else if (OnTourelle) {
					SetCameraGameGroundTourrelle();
				} else
				SetCameraGameGround();
			}
			else {
				SetCameraGameFly();
			}
		}
	}
	
	/// <summary>
	/// With cpt at 1 or below, every icon is drawn and the selected one pulses. With cpt 2, only
	/// the selected one is drawn, centred at x 640 and blinking. Weapons with zero stock are greyed
	/// and shrunk, and are skipped when cpt is 2. Returns true only when a touch lands in the 240
	/// by 240 box and the weapon has stock.
	/// </summary>
	bool draw_icon_weapon(float x, int n, int cpt) {
		Vector3 P;
		P.x = x;
		P.y = 400;
		P.z = 1;

		Color SpColor = Color.white;
		float S = 1.0f;

		
		if (GameController.Heros_Super_Weapon[n] == 0) { // arme pas dispo
			S = 0.8f;
			SpColor.r = SpColor.g = SpColor.b =0.4f;
			if (cpt == 2) return false;
		} else {
			if (cpt <= 1) {
				if (CurrentChoix == n) {
					// Triangle wave: VarF[7]*64 masked to 0 to 63 is folded back into 0 to 31. For
					// example, 0.75 gives 48, folded to 15, so R is about 0.48, the scale about
					// 1.05 and the colour about 0.90.
					int I = (int)((VarF[7] * 64));
					I = I & 63;
					if (I > 31) I = 63-I;
					float R = (float)I;
					R/= 31.0f;
					if (R > 1.0f) R = 1.0f;
					S += 0.1f-R*0.1f;
					SpColor.r -= R * 0.2f;
					SpColor.g -= R * 0.2f;
					SpColor.b -= R * 0.2f;
				} else {
					SpColor.r = SpColor.b = SpColor.g = 0.8f;
				}
			} else {
				if (n != CurrentChoix) return false;
				// The icon is drawn only on odd display counter values, which makes it blink.
				if ((GameController.VblCounter_Display & 1)==0) return false;
				P.x = 640;
			}
		}
		
		Vector3 SSS = new Vector3(S,S,1);
		GameController.SpriteOverlay.SetRenderingParametersIndex(1);
		// A half-transparent black copy offset by 8 pixels acts as a drop shadow; P is moved back
		// before the real icon.
		P.x+=8;
		P.y+=8;
		GameController.SpriteOverlay.Insert2DSprite(P,SSS,new Color(0,0,0,0.5f),109+n);
		P.x-=8;
		P.y-=8;
		GameController.SpriteOverlay.Insert2DSprite(P,SSS,SpColor,109+n);
		bool RET=false;
		
		if (TheJoyScript.TouchZone((int)P.x-120,(int)P.y-120,240,240) && (GameController.Heros_Super_Weapon[n] > 0)) {
			RET = true;
		}

		GameController.SpriteOverlay.SetRenderingParametersIndex(2);
		if (n == 3) { 
			P.x+=80*S; }
		else {
			P.x+=90*S;
		}
		P.y+=80*S;
		// The stock-count sprite sits below right of the icon, drawn at half width; icon 3 uses a
		// smaller x shift.
		GameController.SpriteOverlay.Insert2DSprite(P,new Vector3(0.5f*S,1.0f*S,1),SpColor,61+GameController.Heros_Super_Weapon[n]);


		
		
		return RET;
	}
	
	bool draw_icon_back(float x, float y,int cpt) {
		Vector3 P;
		P.x = x;
		P.y = y;
		P.z = 1;
		Color SpColor = Color.white;
		float S = 1.0f;


		// Choice 3 is this back button, and it pulses the same way as the weapon icons.
		if (CurrentChoix == 3) {
			int I = (int)((VarF[7] * 64));
			I = I & 63;
			if (I > 31) I = 63-I;
			float R = (float)I;
			R/= 31.0f;
			if (R > 1.0f) R = 1.0f;
			S += 0.1f-R*0.1f;
			SpColor.r -= R * 0.2f;
			SpColor.g -= R * 0.2f;
			SpColor.b -= R * 0.2f;
		} else {
			SpColor.r = SpColor.b = SpColor.g = 0.8f;
		}
				
		
		GameController.SpriteOverlay.SetRenderingParametersIndex(1);
		Vector3 SSS = new Vector3(S,S,1);
		GameController.SpriteOverlay.Insert2DSprite(P,SSS,SpColor,112);
		
		bool RET=false;
		
		// The touch area is 276 by 90, centred on the button.
		if (TheJoyScript.TouchZone((int)P.x-138,(int)P.y-45,276,90)) {
			RET = true;
		}
		return RET;
	}
	void draw_icon_time(float x, float y, int n) {
		
		Vector3 P;
		P.x = x - 34;
		P.y = y;
		P.z = 1;
		
		// Negative values show as 00. For example, 47 splits into tens 4 and ones 7.
		if (n < 0) n = 0;
		
		int D=n/10;
		n-=D*10;
		

		GameController.SpriteOverlay.SetRenderingParametersIndex(3);
		GameController.SpriteOverlay.Insert2DBox(-16,-16,1,1280+16,16+y+16,new Color(0.0f,0.0f,0.0f,0.1f));

		GameController.SpriteOverlay.SetRenderingParametersIndex(1);
		P.x += 8;
		P.y += 8;
		
		GameController.SpriteOverlay.Insert2DSprite(P,new Color(0,0,0,0.5f),39+D);
		P.x+=68;
		GameController.SpriteOverlay.Insert2DSprite(P,new Color(0,0,0,0.5f),39+n);
		
		GameController.SpriteOverlay.SetRenderingParametersIndex(2);
		// Subtracting 76 undoes the earlier +68 and +8, so the white digits sit over their
		// shadows.
		P.x-=76;
		P.y-=8;
		GameController.SpriteOverlay.Insert2DSprite(P,Color.white,39+D);
		P.x+=68;
		GameController.SpriteOverlay.Insert2DSprite(P,Color.white,39+n);
	}
	
	

	void next_icon_choice() {
		int T;
		T = CurrentChoix;
		// Cycles 0, 1, 2, 3 and wraps, skipping weapons with no stock. The loop always ends
		// because choice 3, the back entry, is always accepted. A sound plays only if the choice
		// changed.
		do {
			if (CurrentChoix == 3) CurrentChoix = 0; else CurrentChoix++;
			if (CurrentChoix == 3) {
				// VarF[7] at 0.5 folds to R of 1, so the newly chosen icon starts its pulse at its
				// smallest and darkest.
				if (CurrentChoix != T) { GameController.PlayExtra2D(GameController.GCO.SOUND_button,1.0f,1.0f); VarF[7] = 0.5f; }				
				return;
			}
			if (GameController.Heros_Super_Weapon[CurrentChoix] > 0) {
				if (CurrentChoix != T) { GameController.PlayExtra2D(GameController.GCO.SOUND_button,1.0f,1.0f); VarF[7] = 0.5f; }
				return;
			}
		} while (true);
		
	}

	void previous_icon_choice() {
		int T;
		T = CurrentChoix;
		do {
			// Same cycle in reverse, but VarF[7] is left alone here, so the pulse continues from
			// where it was.
			if (CurrentChoix == 0) CurrentChoix = 3; else CurrentChoix--;
			if (CurrentChoix == 3) {
				if (CurrentChoix != T) { GameController.PlayExtra2D(GameController.GCO.SOUND_button,1.0f,1.0f); }
				return;
			}
			if (GameController.Heros_Super_Weapon[CurrentChoix] > 0) {
				if (CurrentChoix != T) { GameController.PlayExtra2D(GameController.GCO.SOUND_button,1.0f,1.0f); }
				return;
			}
		} while (true);
		
	}



	void draw_porte() {
		Vector3 P;
		Color C = Color.white;
		GameController.SpriteOverlay.SetRenderingParametersIndex(1);
		float RX=VarF[2];
		// VarF[2] is a vertical shake whose sign flips every other display frame. VarF[1] pushes
		// the two door halves apart.
		if ((GameController.VblCounter_Display & 1) > 0) RX=-RX;
		// From Cpt 2 onward, the doors turn red as VarF[0] grows, fully red at 5, and flicker
		// between half and full brightness.
		if (Cpt >= 2) {
			float R = VarF[0]/5;
			if (R > 1.0f) R = 1.0f;
			C.g-=R;
			C.b-=R;
			
			R = 0.5f+Random.value*0.5f;
			C.r *= R;
			C.g *= R;
			C.b *= R;
		}
		P.y = -32+RX;
		P.z = 1;
		P.x = 0-VarF[1];
		GameController.SpriteOverlay.InsertSCR(P,C,1.58f,1.65f,322);
		P.x = 640*0.736f + VarF[1];
		GameController.SpriteOverlay.InsertSCR(P,C,1.58f,1.65f,323);
		
		
		// The starting frame of the three-frame sprite cycle changes every 32 display frames. Ten
		// columns spaced 128 pixels apart rise as VarF[0] grows, each with random jitter.
		int j = (GameController.VblCounter_Display >> 5) % 3;
		if (Cpt >= 2) {
			GameController.SpriteOverlay2.SetRenderingParametersIndex(0);
			C  = Color.white;
			float v;
			for (v = 32; v < 1280; v+=128) {
				P.x = v-32+64*Random.value;
				P.y = 1200-VarF[0]*100+256*Random.value;
				GameController.SpriteOverlay2.Insert2DSprite(P,new Vector3(3,10,1),C,8+j);
				j++;
				j %= 3;
			}
		}
		
		
		
	}
	
	void draw_vs() {
		
		Vector3 P;
		if (VarF[3] > 3.0f) return;
		

		P.x = 640;
		P.y = 400;
		P.z = 1;

		// VarF[3] from 1 to 3 maps A from 1 to 0; nothing is drawn past 3. At 2, A is 0.5: the
		// shadow sits at y 544, and the main sprite at y 368 with scale 2 and alpha 0.5.
		float A = (VarF[3]-1)/2;
		A = 1.0f-A;
		if (A < 0.0f) A = 0;
		if (A > 1.0f) A = 1.0f;
		GameController.SpriteOverlay.SetRenderingParametersIndex(1);
		P.y=416+256*(1-A);
		GameController.SpriteOverlay.Insert2DSprite(P,new Color(0,0,0,0.5f),115);
		GameController.SpriteOverlay.SetRenderingParametersIndex(2);
		P.y=400-64*(1-A);
		GameController.SpriteOverlay.Insert2DSprite(P,new Vector3(VarF[3],VarF[3],1),new Color(1,1,1,A),115);
	}

	void doTourrelleCollision(float maxspeed,float tf,bool onshield) {
				GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc ,0.5f,1);
				GameController.TheCameraScript.SetCameraChoc3D(transform.position,2,2);
				// A shield hit gives half recoil and leaves VarF[1] untouched.
				if (!onshield) {
					VarF[1]=1;
					TheTourelleScript.recoilimpact = 1;
				} else {
					TheTourelleScript.recoilimpact = 0.5f;
				}
	}


	void doBikeCollision(float maxspeed,float tf, bool canslide) {
		// Speed is cut by a fifth, and manage_gear_bike is then called with false until it returns
		// false; the empty loop relies on that.
		Speed*=0.8f;
		do {
		} while (manage_gear_bike(maxspeed,tf,false));
		if (FeetOnGround) {
			TheChopperScript.SlideCpt = 0.5f;
		}
		GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc ,0.3f,1);
		GameController.TheCameraScript.SetCameraChocHautBas(3,3);
		// The crash state starts only when sliding is allowed, the hero is in the jump, static or
		// slide bike state, and energy is still above zero.
		if (canslide) {
		if ((Etat == StateRobot.ETAT_ROBOT_JUMP_BIKE)||(Etat == StateRobot.ETAT_ROBOT_STATIC_BIKE)||(Etat == StateRobot.ETAT_ROBOT_SLIDE_BIKE) ) {
			if (GameController.Heros_Energy>0)
				choisi_etat_choc_bike();
				
		}
		}
		
		
	}



}
