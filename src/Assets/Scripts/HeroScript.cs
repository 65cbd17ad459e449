/*
 * Drives the hero's state machine and its per-level setup. Each choisi_etat_* method resets the
 * shared counter Cpt and scratch slots in VarF, stores the new StateRobot value in Etat and starts
 * the matching animation; some also switch the engine, camera and sounds. Landing, takeoff and
 * vehicle entry also change ground and vehicle flags and the GameController overlay and timer
 * flags. manage_heros_gravity and the two gearbox methods are stepped with a time factor tf,
 * moving Speed.z and the gear. local_init_debut_level resets per-level fields, places the hero on
 * the path and enters the introduction state, and the cannon helpers move two side cannons through
 * CannonEtat.
 */
using UnityEngine;

public partial class HeroScript : MonoBehaviour
{
	/// <summary>
	/// When StaticFightCpt is positive the hero goes straight to the static punch state instead of
	/// idling. Otherwise one of two idle animations is picked with equal odds, the cut variant when
	/// cut is true, and the engine is switched off.
	/// </summary>
	private void choisi_etat_static_fast(bool cut)
	{
		Cpt = 0;

		if (StaticFightCpt > 0)
		{
			choisi_etat_static_punch();
		}
		else
		{
			Etat = StateRobot.ETAT_ROBOT_STATIC;
		
			if (cut)
			{				
				// Random.value lies in [0, 1], so each of the two animations is chosen about half
				// the time.
				if ((Random.value > 0.5f))
				{
					heros_animation_static1_fast_cut();
				}
				else
				{
					heros_animation_static2_fast_cut();
				}
			}
			else
			{
				if ((Random.value > 0.5f))
				{
					heros_animation_static1_fast();
				}
				else
				{
					heros_animation_static2_fast();
				}
			}
	
			SetEngine(false);
		}
	}

	private void choisi_etat_releve()
	{
		// Cpt and VarF[0] are the per-state counter and scratch value shared by all states; each
		// entry method here resets them so the new state does not start from the previous state's
		// values.
		Cpt = 0;
		VarF[0] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_RELEVE;
		heros_animation_releve();
	}

	private void choisi_etat_static_bidon()
	{
		Cpt = 0;
		
		Etat = StateRobot.ETAT_ROBOT_STATIC_BIDON;
		
		heros_animation_static_bidon();
	}

	private void choisi_etat_marche_bidon()
	{
		Cpt = 0;
		
		Etat = StateRobot.ETAT_ROBOT_MARCHE_BIDON;
		
		heros_animation_marche_bidon();
	}

	private void choisi_etat_lance_bidon()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_LANCE_BIDON;
		heros_animation_lance_bidon();
	}

	/// <summary>
	/// The end-of-run animation starts first, and one of two idle animations, chosen with equal
	/// odds, is queued to follow it.
	/// </summary>
	private void choisi_etat_endrun()
	{
		Cpt = 0;
		
		Etat = StateRobot.ETAT_ROBOT_ENDRUN;
		heros_animation_endrun();
		
		if ((Random.value > 0.5f))
		{
			heros_animation_static1_queued();
		}
		else
		{
			heros_animation_static2_queued();
		}
	}

	private void choisi_etat_run()
	{
		Cpt = 0;
		// Unlike most states, run starts VarF[0] at 0.4 rather than 0 and also clears VarF[7].
		VarF[0] = 0.4f;
		VarF[7] = 0f;
		
		Etat = StateRobot.ETAT_ROBOT_RUN;
		heros_animation_run();
	}
	
	private void choisi_etat_marche_avant()
	{
		Cpt = 0;
		
		Etat = StateRobot.ETAT_ROBOT_MARCHE_AVANT;
				
		heros_animation_marche();
	}
	
	private void choisi_etat_marche_cote()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_MARCHE_COTE;
				
		heros_animation_marche();
	}
						
	/// <summary>
	/// The three decalage states differ only in Etat. Each plays the landing animation, turns the
	/// engine on and layers a flip sound and a missile sound at the hero's position.
	/// </summary>
	private void choisi_etat_decalage_droit()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_DECALAGE_DROIT;
				
		heros_animation_landing();
		SetEngine(true);
		
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_flip, 1, 0.7f);
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_missile, 0.5f, 1.5f);
	}
	
	private void choisi_etat_decalage_gauche()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_DECALAGE_GAUCHE;
				
		heros_animation_landing();
		SetEngine(true);
		
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_flip, 1, 0.7f);
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_missile, 0.5f, 1.5f);
	}
	
	private void choisi_etat_decalage_arriere()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_DECALAGE_ARRIERE;
				
		heros_animation_landing();
		SetEngine(true);
		
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_flip, 1, 0.7f);
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_missile, 0.5f, 1.5f);
	}
	
	private void choisi_etat_marche_arriere()
	{
		Cpt = 0;
		
		Etat = StateRobot.ETAT_ROBOT_MARCHE_ARRIERE;
		
		heros_animation_marche_arriere();
	}
					
	/// <summary>
	/// Enters ground mode: booster energy, gravity, the static fight counter and the whole Speed
	/// vector are cleared, OnGround is set, and ice and the plasma gun are stopped only when
	/// active. VarF[0] starts at 1 here.
	/// </summary>
	private void choisi_etat_landing()
	{
		Booster_Energy = 0;
		
		Touchable = false;
		
		GameController.Heros_CanProcessBonus = false;
		
		OnGround = true;
		HerosGravity = 0;
		
		Speed.y = 0;
		
		StaticFightCpt = 0;
									
		Cpt = 0;
		VarF[0] = 1;
		VarF[1] = 0;
		
		if(HeroFrozen>0)
		{
			StopIce();
		}
		
		if(PlasmaGunEnergy>0)
		{
			SetPlasmaGun(false, 0f);
		}

		Etat = StateRobot.ETAT_ROBOT_LANDING;
		
		Speed = Vector3.zero;
		
		heros_animation_landing();
		// The post-landing idle animation is queued behind the landing animation, so it follows it
		// without another state change.
		heros_animation_static_after_landing_queued();
		
		// The camera fly-by point is taken in the path plane's frame, 30 units to the left and 30
		// ahead of the hero. Its height is then replaced by the terrain base plus 30.
		Quaternion pq = pathData.pathPlane.localToWorldRotation;
		Vector3 v = pq * new Vector3(-30, 0, 30);
		v += transform.position;
		v.y = GameController.TheTerrainScript.GetBaseY(ref v) + 30.0f;
		GameController.TheCameraScript.SetCameraPassingBy(v, Vector3.zero, 5, 7, 36);
		
		// Landing sets the terrain detail scale to 64 with true; takeoff uses 24 with false.
		GameController.TheTerrainScript.SetDetailScale(64, true);
												
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_missile, 0.7f ,1);

		GameController.Heros_Draw_Overlay = false;
		GameController.Heros_Time_Is_On = false;
	}
				
	/// <summary>
	/// Leaves ground mode. It stops ice and the plasma gun when active, turns the engine on, clears
	/// gravity and vertical speed, clears index_RAMASSE, restarts the stage music and destroys any
	/// vehicle being ridden.
	/// </summary>
	private void choisi_etat_takeoff()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		if(HeroFrozen>0)
		{
			StopIce();
		}
		if(PlasmaGunEnergy>0)
		{
			SetPlasmaGun(false, 0f);
		}

		Etat = StateRobot.ETAT_ROBOT_TAKEOFF;

		heros_animation_takeoff();
					
		HerosGravity = 0;
		Speed.y = 0;
		
		ExtraRotation = Vector3.zero;
						
		SetEngine(true);
				
		index_RAMASSE = -1;
		
		Quaternion pq = pathData.pathPlane.localToWorldRotation;
		// The fly-by point is 10 units to the left on the path plane and 200 above the terrain
		// base.
		Vector3 v = pq * new Vector3(-10, 0, 0);
		v += transform.position;
		v.y = GameController.TheTerrainScript.GetBaseY(ref v) + 200.0f;
		GameController.TheCameraScript.SetCameraPassingBy(v, Vector3.zero, 7, 7, 36);
			
		GameController.TheTerrainScript.SetDetailScale(24, false);
	
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_missile, 1 ,1);
		
		// Only control types 0, 1 and 2 reach ChangeController; any other value leaves the current
		// controller in place.
		switch(GameController.DataOption.ControlType)
		{
		case 0:
			TheJoyScript.ChangeController(0);
			break;
		case 1:
			TheJoyScript.ChangeController(1);
			break;
		case 2:
			TheJoyScript.ChangeController(2);
			break;
		}
		
		GameController.GroundZoneCheckPoint = -1;
		
		PlayStageMusic(true);
						
		GameController.Heros_Draw_Overlay = false;
		GameController.Heros_Time_Is_On = false;
										
		// Each vehicle's flag is cleared before its explode call. That call receives the hero's
		// velocity rotated into world space, and it gets the full speed because the halving comes
		// at the end of the method.
		if(OnBike)
		{
			OnBike = false;
			
			TheChopperScript.BikeExplode(CurrentOrientation*Speed, true);
		}
		
		if(OnBuggy)
		{
			OnBuggy = false;
			
			TheBuggyScript.BuggyExplode(CurrentOrientation*Speed, true);
		}
		
		if(OnSkate)
		{
			OnSkate = false;
			
			TheSkateScript.SkateExplode(CurrentOrientation*Speed, true);
		}
		
		if(OnTourelle)
		{
			OnTourelle = false;

			// The turret gets TheEnd before its reference is dropped; the bike, buggy and skate
			// references are kept after they explode.
			TheTourelleScript.TheEnd();
			TheTourelleScript = null;
		}
			
		Speed *= 0.5f;
	}
				
	/// <summary>
	/// Looks up the BigTourelleScript on g and mounts the hero on it. The hero's orientation is
	/// copied from the cannon's current rotation, and rotation about X starts again from 0.
	/// </summary>
	public void choisi_etat_ride_tourrelle(GameObject g)
	{
		TheTourelleScript = null;
		if(g!=null)
		{
			TheTourelleScript = g.GetComponent<BigTourelleScript>();
		}
	
		Booster_Energy = 0;
		
		Touchable = false;
		
		GameController.Heros_CanProcessBonus = false;
		
		if(PlasmaGunEnergy>0)
		{
			SetPlasmaGun(false, 0f);
		}

		HerosGravity = 0;
		OnTourelle = true;
		
		SetEngine(true);
		
		CurrentOrientation = TheTourelleScript.TheCannon.transform.rotation;

		StaticFightCpt = 0;
									
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;

		Etat = StateRobot.ETAT_ROBOT_RIDE_TOURRELLE;
		
		Speed = Vector3.zero;
		
		heros_animation_ride_bike();
		
		SetCameraGameGroundTourrelle();
		
		TourrelRotX = 0;
			
		GameController.Heros_Draw_Overlay = false;
		GameController.Heros_Time_Is_On = false;
	}
	
	private void choisi_etat_static_tourrelle()
	{		
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_STATIC_TOURRELLE;
		heros_animation_static_bike();

	}

	/// <summary>
	/// Mounts the chopper. Gear -1 makes manage_gear_bike hold Speed.z at 0 until the gear is
	/// raised. The hero is moved onto the chopper, and the chopper is turned to match the path
	/// plane.
	/// </summary>
	public void choisi_etat_ride_bike()
	{
		Booster_Energy = 0;
		
		Touchable = false;
		
		GameController.Heros_CanProcessBonus = false;
		
		if(PlasmaGunEnergy>0)
		{
			SetPlasmaGun(false, 0f);
		}
		
		HerosGravity = 0;
		OnBike = true;
		
		BikeGear = -1;
		BikeRoueArriere = 0;
		
		SetEngine(false);
		
		transform.position = TheChopperScript.gameObject.transform.position;
		
		CurrentOrientation = pathData.pathPlane.localToWorldRotation;
		TheChopperScript.gameObject.transform.rotation = CurrentOrientation;

		StaticFightCpt = 0;
									
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_RIDE_BIKE;
		
		Speed = Vector3.zero;
		
		heros_animation_ride_bike();

		SetCameraGameGroundBike();
		
		GameController.Heros_Draw_Overlay = false;
		GameController.Heros_Time_Is_On = false;		
	}
	
	private void choisi_etat_static_bike()
	{		
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_STATIC_BIKE;
		heros_animation_static_bike();
		
		SetCameraGameGroundBike();
	}

	private void choisi_etat_jump_bike()
	{
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_JUMP_BIKE;
		heros_animation_static_bike();

		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_flip, 1, 0.7f);
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_missile, 0.5f, 1.5f);
	}
	
	/// <summary>
	/// Costs 8 energy. At or below zero the hero dies instead of entering the crash state: 10
	/// leaves 2 and crashes, while 8 leaves 0 and dies. VarF[1] starts at 1 here, not 0 as in the
	/// ride states.
	/// </summary>
	private void choisi_etat_choc_bike()
	{
		GameController.Heros_Energy -= 8;

		if(GameController.Heros_Energy <= 0)
		{
			DeadRobot();
		}
		else
		{
			Cpt = 0;
			VarF[0] = 0;
			VarF[1]= 1;
			
			Etat = StateRobot.ETAT_ROBOT_CHOC_BIKE;
			heros_animation_static_bike();
			
			SetEngine(false);
			
			// The explosion plays on the hero's own AudioSource at full volume scaled by
			// SfxVolume, replacing whatever clip it held.
			audio.clip = GameController.GCO.SOUND_explo;
			audio.volume = 1*GameController.DataOption.SfxVolume ;
			audio.pitch = 1;
			audio.Play();
			
			SetCameraGameGroundBikeChoc();
		}
	}
	
	/// <summary>
	/// Does nothing when energy is exactly 0. Cpt stores dir instead of being cleared, and the
	/// slide camera is set only when CameraMode is 1.
	/// </summary>
	public void choisi_etat_slide_bike(int dir)
	{
		if(GameController.Heros_Energy == 0)
		{
			return;
		}
		
		Cpt = dir;
		if(GameController.TheCameraScript.CameraMode == 1)
		{
			SetCameraGameGroundBikeSlide();
		}
				
		VarF[0] = 0;		
		VarF[1]= 0;
		
		Etat = StateRobot.ETAT_ROBOT_SLIDE_BIKE;
		heros_animation_static_bike();
		
		SetEngine(false);
	}
	
	/// <summary>
	/// Mounts the buggy like the bike, and also clears the buggy collision counters, the buggy
	/// rotation and WrongWay_Cpt. It reuses the static bike animation.
	/// </summary>
	public void choisi_etat_ride_buggy()
	{
		
		Booster_Energy = 0;
		
		Touchable = false;
		
		GameController.Heros_CanProcessBonus = false;
		
		if(PlasmaGunEnergy>0)
		{
			SetPlasmaGun(false, 0f);
		}
		
		HerosGravity = 0;
		OnBuggy = true;
		
		BuggyGear = -1;
		BuggyRoueArriere = 0;
		
		BuggyLateralCollision = 0;
		BuggyObjCollision = 0;
		BuggyRotation = Quaternion.identity;
		
		SetEngine(false);
		
		transform.position = TheBuggyScript.gameObject.transform.position;
		
		CurrentOrientation = pathData.pathPlane.localToWorldRotation;
		TheBuggyScript.gameObject.transform.rotation = CurrentOrientation;

		StaticFightCpt = 0;
									
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_RIDE_BUGGY;
		
		Speed = Vector3.zero;
		
		heros_animation_static_bike();

		SetCameraGameGroundBuggy();
		
		GameController.Heros_Draw_Overlay = false;
		GameController.Heros_Time_Is_On = false;
		
		GameController.WrongWay_Cpt = 0;
	}

	private void choisi_etat_static_buggy()
	{		
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
	
		Etat = StateRobot.ETAT_ROBOT_STATIC_BUGGY;
		heros_animation_static_bike();
		
		SetCameraGameGroundBuggy();
	}

	private void choisi_etat_jump_buggy()
	{
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_JUMP_BUGGY;
		heros_animation_static_bike();
		
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_flip, 1, 0.7f);
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_missile, 0.5f, 1.5f);
	}
	
	private void choisi_etat_choc_buggy()
	{
		
		GameController.Heros_Energy -= 8;

		if(GameController.Heros_Energy <= 0)
		{
			DeadRobot();
		}
		else
		{			
			Cpt = 0;
			VarF[0] = 0;
			VarF[1]= 1;
			
			Etat = StateRobot.ETAT_ROBOT_CHOC_BUGGY;
			heros_animation_static_bike();

			SetEngine(false);
			
			audio.clip = GameController.GCO.SOUND_explo;
			audio.volume = 1*GameController.DataOption.SfxVolume ;
			audio.pitch = 1;
			audio.Play();
			
			SetCameraGameGroundBuggyChoc();
		}
	}
	
	/// <summary>
	/// Unlike the other rides, gravity starts at 200. On the skate manage_heros_gravity removes 384
	/// per unit of tf, so it reaches 0 after about 0.52 units of tf.
	/// </summary>
	public void choisi_etat_ride_skate()
	{
		Booster_Energy = 0;
		
		Touchable = false;
		
		GameController.Heros_CanProcessBonus = false;
		
		if(PlasmaGunEnergy>0)
		{
			SetPlasmaGun(false, 0f);
		}
		
		HerosGravity = 200;
		OnSkate = true;
			
		SetEngine(false);
			
		transform.position = TheSkateScript.gameObject.transform.position;
		
		CurrentOrientation = pathData.pathPlane.localToWorldRotation;
		TheSkateScript.gameObject.transform.rotation = CurrentOrientation;
		
		StaticFightCpt = 0;

		BuggyLateralCollision = 0;
									
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_RIDE_SKATE;
		
		Speed = Vector3.zero;
		
		heros_animation_landing();

		SkareRotateZ = 0;
		SkateShootingCpt = 0;
		
		SetCameraGameGroundSkate();
		
		GameController.Heros_Draw_Overlay = false;
		GameController.Heros_Time_Is_On = false;
	}

	private void choisi_etat_static_skate()
	{		
		Cpt = 0;
		VarF[0] = 0;
		VarF[1] = 0;
		
		Etat = StateRobot.ETAT_ROBOT_STATIC_SKATE;
		heros_animation_static_skate();
		
		SetCameraGameGroundSkate();
	}

	private void choisi_etat_choc_skate()
	{
		
		GameController.Heros_Energy -= 8;

		if(GameController.Heros_Energy <= 0)
		{
			DeadRobot();
		}
		else
		{
			Cpt = 0;
			VarF[0] = 0;
			VarF[1]= 1;
			
			Etat = StateRobot.ETAT_ROBOT_CHOC_SKATE;
			heros_animation_choc_skate();

			SetEngine(false);
			
			audio.clip = GameController.GCO.SOUND_explo;
			audio.volume = 1*GameController.DataOption.SfxVolume ;
			audio.pitch = 1;
			audio.Play();
			
			SetCameraGameGroundSkateChoc();
		}
	}
	
	
	/// <summary>
	/// Records the position where the pick-up began and clears the picked index.
	/// </summary>
	private void choisi_etat_ramasse_bidon()
	{
		Cpt = 0;
		VarF[0] = 0;
				
		position_RAMASSE = transform.position;
		index_RAMASSE = -1;
				
		Etat = StateRobot.ETAT_ROBOT_RAMASSE_BIDON;
		
		heros_animation_ramasse_bidon();
	}
	
	/// <summary>
	/// Punch, punch2 and kick differ only in Etat, animation and, for kick, clearing VirtualHasRun.
	/// Each clears the combo flags, sets forward speed to MinDistanceRamasse and releases the
	/// virtual collision.
	/// </summary>
	private void choisi_etat_punch()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		NumeroKick = 0;
		
		WantEnchainement = false;
		EnchainementCollided = false;
		
		HeatWaveFlag = false;
		
		Etat = StateRobot.ETAT_ROBOT_PUNCH;

		Speed.z = MinDistanceRamasse;
		
		heros_animation_punch1();
		
		ReleaseVirtualCollision(true);
	}

	private void choisi_etat_punch2()
	{	
		Cpt = 0;
		VarF[0] = 0;
		
		NumeroKick = 0;
		
		WantEnchainement = false;
		EnchainementCollided = false;
		
		HeatWaveFlag = false;
		
		Etat = StateRobot.ETAT_ROBOT_PUNCH2;
		
		Speed.z = MinDistanceRamasse;
		
		heros_animation_punch1b();
		
		ReleaseVirtualCollision(true);
	}
	
	private void choisi_etat_kick()
	{
		Cpt = 0;
		VarF[0] = 0;
		
		NumeroKick = 0;
		
		WantEnchainement = false;
		EnchainementCollided = false;
		
		HeatWaveFlag = false;
		VirtualHasRun = false;
		
		Etat = StateRobot.ETAT_ROBOT_KICK;

		Speed.z = MinDistanceRamasse;
		
		heros_animation_kick1();

		ReleaseVirtualCollision(true);
	}

	/// <summary>
	/// Cpt is randomly 0 or 1 here instead of a plain reset. Forward speed is fixed at 100, and the
	/// engine starts with a whoosh sound.
	/// </summary>
	private void choisi_etat_run_punch()
	{	
		Cpt = 0;
		if(Random.value > 0.5f)
		{
			Cpt = 1;
		}
		VarF[0] = 0;
		
		NumeroKick = 0;
		
		WantEnchainement = false;
		EnchainementCollided = false;
		
		HeatWaveFlag = false;
		VirtualHasRun = false;
		
		Etat = StateRobot.ETAT_ROBOT_RUN_PUNCH;
		
		Speed.z = 100;
							
		heros_animation_run_punch();
		
		ReleaseVirtualCollision(true);
		
		SetEngine(true);
		
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_fouit, 0.4f, 0.5f);
		
		sound_hu();
	}

	/// <summary>
	/// Gravity drops by 256 per unit of tf, or 384 on the buggy or skate. With tf = 0.02 that is
	/// 5.12 or 7.68 per call.
	/// </summary>
	private void manage_heros_gravity(float tf)
	{
		if(OnBuggy || OnSkate)
		{
			HerosGravity -= 256*1.5f*tf;
		}
		else
		{
			HerosGravity -= 256*tf;
		}
	}
	
	/// <summary>
	/// Each gear covers a slice of ms. With ms = 200, gear 1 spans amin = 100 to amax = 150.
	/// Accelerating at Speed.z &gt;= 149 shifts up, and releasing at Speed.z &lt;= 101 shifts down,
	/// and either shift returns true.
	/// </summary>
	private bool manage_gear_bike(float ms, float tf, bool accelerate)
	{
		float kfmin = 0;
		float kfmax = 0;
		float acc = 0;
		
		bool ret = false;
		
		switch(BikeGear)
		{
		case 0:
			kfmin = 0;
			kfmax = 0.50f;
			acc = 4;
			break;
		case 1:
			kfmin = 0.50f;
			kfmax = 0.75f;
			acc = 3.75f;
			break;
		case 2:
			kfmin = 0.75f;
			kfmax = 0.87f;
			acc = 2.5f;
			break;
		case 3:
			kfmin = 0.87f;
			kfmax = 0.93f;
			acc = 1.25f;
			break;
		case 4:
			kfmin = 0.93f;
			kfmax = 1.0f;
			acc = 1f;
			break;
		}
		
		// A negative gear is neutral: speed is pinned to 0 and neither the shift checks nor the
		// motor pitch run.
		if(BikeGear < 0)
		{
			Speed.z = 0;
		}
		else
		{
			float amin = (float)ms * kfmin;
			float amax = (float)ms * kfmax;
		
			// amin and amax come from the gear before the shift, so a new gear's range only
			// applies on the next call.
			if(Speed.z >= amax-1.0f)
			{
				if(accelerate)
				{
					if(BikeGear < 4)
					{
						BikeGear++;
						ret = true;
					}
				}
			}
			if(Speed.z <= amin+1.0f)
			{
				if(!accelerate)
				{
					if(BikeGear > 0)
					{
						BikeGear--;
						ret = true;
					}
				}
			}
			
			// Speed eases toward the gear's top speed by acc*tf per call, for example 3.75*0.02 =
			// 0.075 of the gap in gear 1. When not accelerating, speed is left unchanged here.
			if(accelerate)
			{
				Speed.z = Mathf.Lerp(Speed.z, amax, acc * tf);
			}
			
			// a is the position within the gear's range, clamped to [0, 1]. At speed 125 in the
			// example a = 0.5, which gives a pitch of 0.95 minus up to 0.1 of random jitter.
			float a = (Speed.z - amin)/(amax-amin);
			
			if(a < 0) a = 0;
			if(a > 1) a = 1;
			
			TheChopperScript.MotorPitch = 0.5f  +0.9f*a - Random.value*0.1f;
		}
		return ret;
	}

	/// <summary>
	/// Same gear table and shifting rules as the bike, applied to BuggyGear.
	/// </summary>
	private bool manage_gear_buggy(float ms, float tf, bool accelerate)
	{
		float kfmin = 0;
		float kfmax = 0;
		float acc = 0;
		
		bool ret = false;
		
		switch(BuggyGear)
		{
		case 0:
			kfmin = 0;
			kfmax = 0.50f;
			acc = 4;
			break;
		case 1:
			kfmin = 0.50f;
			kfmax = 0.75f;
			acc = 3.75f;
			break;
		case 2:
			kfmin = 0.75f;
			kfmax = 0.87f;
			acc = 2.5f;
			break;
		case 3:
			kfmin = 0.87f;
			kfmax = 0.93f;
			acc = 1.25f;
			break;
		case 4:
			kfmin = 0.93f;
			kfmax = 1.0f;
			acc = 1f;
			break;
		}
		
		if(BuggyGear < 0)
		{
			Speed.z = 0;
		}
		else
		{
			float amin = (float)ms * kfmin;
			float amax = (float)ms * kfmax;
		
			if(Speed.z >= amax-1.0f)
			{
				if(accelerate)
				{
					if(BuggyGear < 4)
					{
						BuggyGear++;
						ret = true;
					}
				}
			}
			if(Speed.z <= amin+1.0f)
			{
				if(!accelerate)
				{
					if(BuggyGear > 0)
					{
						BuggyGear--;
						ret = true;
					}
				}
			}
			
			if(accelerate)
			{
				Speed.z = Mathf.Lerp(Speed.z, amax, acc * tf);
			}
			
			float a = (Speed.z - amin)/(amax-amin);
			
			if(a < 0) a = 0;
			if(a > 1) a = 1;
			
			// The buggy motor pitch runs lower than the bike's: 0.25 to 0.75 before jitter.
			TheBuggyScript.MotorPitch = 0.25f  + 0.5f*a - Random.value*0.1f;
		}
		
		return ret;
	}
		
	// Actions
	
	private void PlayStageMusic(bool cont)
	{
		// Only levels below 10 and exactly 10, 20, 30, 40 and 50 select a track. Any other
		// StageLevel, such as 15, starts no music, and cont is passed through unchanged.
		if(StageLevel < 10)
		{
			GameController.PlayMusic(GameController.MUSIC.MUSIC_level0, cont);
		}
		if(StageLevel == 10)
		{
			GameController.PlayMusic(GameController.MUSIC.MUSIC_level1, cont);
		}
		if(StageLevel == 20)
		{
			GameController.PlayMusic(GameController.MUSIC.MUSIC_level2, cont);
		}
		if(StageLevel == 30)
		{
			GameController.PlayMusic(GameController.MUSIC.MUSIC_level3, cont);
		}
		if(StageLevel == 40)
		{
			GameController.PlayMusic(GameController.MUSIC.MUSIC_level4, cont);
		}
		if(StageLevel == 50)
		{
			GameController.PlayMusic(GameController.MUSIC.MUSIC_level5, cont);
		}
	}
	
	
	/// <summary>
	/// Resets every per-level field of the hero, clears the vehicle and turret references and
	/// resets the camera. It then places the hero on the path and enters the introduction state.
	/// </summary>
	public void local_init_debut_level(int n)
	{	
		StageLevel = (short)n;
		
		CameraGameModeType = -1;
				
		EnemyAreClose = 0;
		
		MinDistanceOffensive = 1000;
	
		Speed = Vector3.zero;
		ExtraRotation = Vector3.zero;
		PosExtraRotation = Vector3.zero;
		
		CurrentMaxSpeedZ = 250;

		Invicible = 0;
		
		Action_Offensive = 0;
		
		Percent_Progression = 0;

		Booster_Energy = 0;
		
		CurrentDamage = 0;
		CurrentDamageEject = false;
		CurrentDamageFlamme = false;
		CurrentDamageSlowMotion = false;
		CurrentOBJCollision = 0;
		
		FrontOBJCollision = false;
		
		Time_Out_Cpt = 0;
		Time_Hurry_Cpt = 0;
		Mort_Par_Timeout = false;
		
		Smoke_Cpt = 0;
		
		Powerup_Tir = 0;
		
		ModeBoss = false;

		HeroFrozen = 0;
		TheHeroIceScript = null;
		
		OnGround = false;
			
		OnBike = false;
		OnBuggy = false;
		OnSkate = false;
		BikeGear = -1;
		BikeRoueArriere = 0;
		
		TheChopperScript = null;
		
		BuggyGear = -1;
		BuggyRoueArriere = 0;

		TheBuggyScript = null;

		TheSkateScript = null;
		
		OnTourelle = false;
		TheTourelleScript = null;
		
		UserData = 0;
		
		BaseY = 0;		
		HerosGravity = 0;
		
		CptCourse = 0;
		
		PlasmaGunEnergy = 0;
		
		index_RAMASSE = -1;
		
		FeetOnGround = false;
		
		FlipTriggerCpt = 0;
						
		BoosterText = 0;
		
		VC = null;
		VCs = null;
		VirtualCollisionTimeoutCpt = 0;
		
		Joy = (uint)0;
		// JoyRebond starts with all 32 bits set while Joy starts clear.
		JoyRebond = (uint)0xffffffff;
		
		GameController.TheCameraScript.SetCameraReference(transform);
		GameController.TheCameraScript.CameraMode = 0;
		GameController.TheCameraScript.SetCameraPosRot(Vector3.zero, Quaternion.identity);
		
		GameController.Heros_CanShoot = false;
			
		float w = 0.52f;
		
		w = 0;
		// A continued game starts from the saved progression, with w = (saved - 2) / 1000; for
		// example 252 gives 0.25. A new game starts at 0.
		if(GameController.GameIsAContinueGame)
		{
			w = (GameController.DataOption.AutoSaveProgression);
			w = w - 2;
			w = w/1000f;
		}
		
		// Both path trackers start from plane index 0 at the same w, and the hero is set on the
		// resulting plane's center and rotation.
		pathData.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData, w, pathData.indexToLeftPathPlane);
		
		pathDataInFront.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathDataInFront, w, pathDataInFront.indexToLeftPathPlane);
		
		transform.position = pathData.pathPlane.planeCenter;
		transform.rotation = pathData.pathPlane.localToWorldRotation;
		
		CurrentOrientation = transform.rotation;
		
		pathRelativeXY.x = 0;
		pathRelativeXY.y = 0;
		pathRelativeXY.z = 0;
		pathRelativeXY.w = 0;
		
		LaggyHeropathRelativeXY.x = 0;
		LaggyHeropathRelativeXY.y = 0;
		LaggyHeropathRelativeXY.z = 0;
		LaggyHeropathRelativeXY.w = 0;
		
		LaggyHeroPosition = transform.position;
		
		AutoPilotZ = 0;
		
		choisi_etat_introduction();
		// Sample applies the introduction animation's pose right away, before the next animation
		// update.
		anime.Sample();
		
		// The aim point starts 300 units straight ahead in the hero's local space.
		PosAim = transform.TransformPoint(0, 0, 300);
		
		PlayStageMusic(false);
		
		Valid_GROUND_TARGET = false;
		Valid_GROUND_TARGET_punch = false;
		
		CameraWatcherCpt = 0;
		
		CannonEtat = -1;
		
		AnimePaused = false;
		SoundPaused = false;

		TheTD = 0;
		TheTR = 0;

		// Speed skin 0 to 3 maps to a jet coefficient from 0.85 to 1. Any other value keeps the
		// previous JetCoefSpeed.
		switch(GameController.Heros_Skin_Speed)
		{
		case 3:
			JetCoefSpeed = 1f;
			break;
		case 2:
			JetCoefSpeed = 0.95f;
			break;
		case 1:
			JetCoefSpeed = 0.9f;
			break;
		case 0:
			JetCoefSpeed = 0.85f;
			break;
		}
		
		DoubleRightCpt = DoubleLeftCpt = 0;
		
		DoubleLeft = DoubleRight = false;
		
		DoubleLeftRebond = DoubleRightRebond = false;		

		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);
	}
	
	private void StartCannon()
	{
	    // CannonEtat is -1 when unused, 0 once started and 2 while stopping. A repeated start
	    // while already 0 changes nothing.
	    if(CannonEtat != 0)
	    {
	    	CannonEtat = 0;
	
	    	CannonCpt = 200;
	    	
	    	CannonDuree = 30;
	    	
	    	CannonRotation = 0;
	    	
	    	// The two cannons are placed 500 units to the left and right in the hero's local
	    	// space, facing the hero's direction.
	    	TheCannon[0].transform.position = transform.TransformPoint(-500, 0, 0);
	    	TheCannon[1].transform.position = transform.TransformPoint(500, 0, 0);

	    	TheCannon[0].transform.rotation = transform.rotation;
	    	TheCannon[1].transform.rotation = transform.rotation;

	    	TheCannon[0].SetActiveRecursively(true);
	    	TheCannon[1].SetActiveRecursively(true);
	    }
	}

	private void StopCannon()
	{
	    // A stop is ignored when the cannons were never started (-1) or are already stopping.
	    // Otherwise it switches to state 2 with a countdown of 14.
	    if(CannonEtat >= 0 && CannonEtat != 2)
	    {
	    	CannonEtat = 2;
	    	CannonCpt = 14;
	    }
	}

	private void CannonFire(int force, int sound)
	{
		// Each cannon's default aim is 100 units ahead of it. GetTargetCannon may replace either
		// point through the ref array before the cannons turn toward it.
		Vector3 [] v = new Vector3[2];			

		for(int i=0; i<2; i++)
		{
			v[i] = TheCannon[i].transform.TransformPoint(new Vector3(0, 0, 100));
		}
		
		GameController.MissileLockSystem.GetTargetCannon(TheCannon, ref v, transform.rotation);	
		
		for(int i=0; i<2; i++)
		{
			Quaternion blutch;
			
			TheCannon[i].transform.rotation = blutch = Quaternion.LookRotation(v[i] - TheCannon[i].transform.position);
				
			HeroBulletScript bsc;
			
			GameObject o = GameController.GetGreenBulletFromPool();
			// When the pool returns null, that cannon fires nothing this call, but it has still
			// been turned toward its aim.
			if(o!=null)
			{
				o.SetActiveRecursively(true);

				bsc = o.GetComponent<HeroBulletScript>();

				Vector3 pos = TheCannon[i].transform.TransformPoint(new Vector3(0, 0, 0));
				
				// The bullet's fourth argument is 2000 on the ground and 2000 * 1.524 = 3048 in
				// the air.
				if(OnGround)
				{
					bsc.Init(pos, blutch, force, 2000, sound, 0.5f, GameController.Heros_Skin_Weapon);
				}
				else
				{
					bsc.Init(pos, blutch, force, 2000 *1.524f, sound, 0.5f, GameController.Heros_Skin_Weapon);
				}
			}
		}			
	}	
}
