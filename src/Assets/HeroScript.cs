/*
 * Runs one frame of the hero. While the game is paused it freezes the hero's animation and sound
 * and returns early. Otherwise it reads tilt, touch zones and buttons into a debounced bit set,
 * applies queued damage and the time-out, and then advances a large switch on Etat whose cases set
 * Speed, ExtraRotation, camera and the scratch values Cpt, VarF and VarI. After the switch it
 * moves PosHeros by Speed in the hero's orientation, resolves path and object collisions, settles
 * on the terrain, checks the ground target and turns CurrentOrientation toward a goal picked by
 * this frame's flags. Shooting, tint, colliders, aim sprite and smoke are emitted last.
 */
using UnityEngine;

public partial class HeroScript : MonoBehaviour
{
	private void Update()
	{
		// A positive pause status ends the frame here after freezing the hero. Nothing below runs,
		// so timers, Speed and position stay exactly as they were until the pause ends.
		if (PauseScript.PauseStatus>0)
		{
			Joy=0;
			// Marking every bit as already held means any button still down when the pause ends is
			// ignored until it is released, so a press used to leave the pause cannot also fire,
			// lock or open the weapon picker.
			JoyRebond=0xFFFFFFFF;
			DoubleRight=DoubleLeft=false;
			DoubleRightCpt=DoubleLeftCpt=0;
			// AnimePaused makes the freeze happen once per pause. The array is sized from the
			// count PauseAnimationGetNb reports for this animation and is filled by PauseAnimation
			// through ref; the same array is handed back when the game resumes.
			if (!AnimePaused)
			{
				AnimeSpeed=new float[PauseScript.PauseAnimationGetNb(anime)];
				PauseScript.PauseAnimation(anime,ref AnimeSpeed);
				AnimePaused=true;
			}
			// Sound is only paused if it was actually playing, and SoundPaused records that, so
			// resuming does not restart a clip that had already finished before the pause.
			if ((!SoundPaused) && (audio.isPlaying))
			{
				audio.Pause();
				SoundPaused=true;
			}
			return;
		}
		// First unpaused frame: restore the animation speeds saved above and resume the paused
		// clip before normal processing starts.
		if (AnimePaused)
		{
			PauseScript.UnPauseAnimation(anime,ref AnimeSpeed);
			AnimePaused=false;
		}
		if (SoundPaused)
		{
			audio.Play();
			SoundPaused=false;
		}
		// NORMAL UPDATE!
		float TD=GameController.DeltaTimeFloat;
		// TR is used instead of TD by the super weapon, weapon picker and boss introduction
		// states, which also switch slow motion off when they end.
		float TR=GameController.DeltaTimeFloatReal;
		// Frame time in whole milliseconds, truncated: TD of 0.0166 gives 16. The millisecond
		// counters below (CptCourse, the double-tap windows, Booster_Energy, Invicible,
		// Action_Offensive and Cpt in several states) all move by this amount.
		int SECONDE=(int)(TD*1000.0f);
		// States set this to 1 to request a shot; the bullets are fired once after the switch, so
		// every shot goes through the same power-up spread and cannon handling.
		int Do_Shoot=0;
		// Local copy of the field, so the frozen halving and the booster multiplier change only
		// this frame's target speed and never build up in the field itself.
		float CurrentMaxSpeedZ=this.CurrentMaxSpeedZ;
		// Defaults for the frame, overridden per state: DistanceToEarth is the height above BaseY
		// that the terrain step keeps, ALTITUDE_ACTION_PERMISE the allowed height gap to a ground
		// target, ProbingDistance the turn rate of the final orientation lerp, and
		// ProbingDirection the up vector for autopilot.
		float DistanceToEarth=100;
		bool Valid_GROUND_TARGET_display=false;
		// DoUpdateLightSaber makes RunDirection the turn goal at the end of the frame;
		// NormalMovement false skips the path collision test for scripted states.
		bool DoUpdateLightSaber=false;
		bool NormalMovement=true;
		float ALTITUDE_ACTION_PERMISE=1000000;
		Vector3 ProbingDirection=Vector3.up;
		float ProbingDistance=2.0f;
		// ChosenJump decides how flips are triggered in flight: true means by holding a strong
		// side tilt, false means by a double tap on left or right. It is recomputed every frame
		// from the controller type below.
		bool ChosenJump=true;
		//
		float MinDistanceKickReel;
		
		// MinDistanceKickReel is written into the camera field of view at the end of the frame;
		// the booster and the three dash states replace it with MinDistanceRamasse.
		if (GameController.Heros_Mode_ShootThemUp)
			MinDistanceKickReel=36.0f;
		else
			MinDistanceKickReel=MinDistanceKick;
		//
		TheTD=TD;
		TheTR=TR;
		// Analog direction scaled by twice the tilt sensitivity, then clamped to [-1,1]. With
		// sensitivity 0.75 the factor is 1.5, so a raw 0.5 becomes 0.75 and a raw 0.9 becomes
		// 1.35, clamped to 1.
		AccLeftRight=TheJoyScript.AnalogDir.y*(GameController.DataOption.TiltSensivity*2.0f);
		AccUpDown=TheJoyScript.AnalogDir.z*(GameController.DataOption.TiltSensivity*2.0f);
		if (AccLeftRight<-1.0f)
			AccLeftRight=-1.0f;
		if (AccLeftRight>1.0f)
			AccLeftRight=1.0f;
		if (AccUpDown<-1.0f)
			AccUpDown=-1.0f;
		if (AccUpDown>1.0f)
			AccUpDown=1.0f;
		//
		ReleaseVirtualCollision(false);
		//
		Joy=0;
		//
		// GESTION DU CLAVIER/VIRTUAL SCREEN
		if (TheJoyScript.TypeController==0)
		{
			// With touch control (TypeController 0), two screen zones stand in for bits 2 and 1
			// while the weapon picker is hidden, and the double-tap counters are kept at zero
			// because touch never uses them.
			if (!GameController.Heros_Draw_Weapon)
			{
				if (TheJoyScript.TouchZone(0, 150,600, 650)) Joy|=2;
				if (TheJoyScript.TouchZone(680,0 ,600, 800)) Joy|=1;
				DoubleRightCpt=DoubleLeftCpt=0;
			}
		}
		// NO MATTER WHICH CONTROLLER!!!
		if (TheJoyScript.TouchZone(0, 0, 600, 150)) Joy|=4;
		//
		uint j=TheJoyScript.JoyButton;
		// Physical buttons are remapped: the three direction masks become bits 1, 2 and 4, and the
		// low four raw bits become bit 8 and the three direction masks. The states only test the
		// remapped values.
		if ((j&BUTTON_DOWN)!=0) Joy|=1;
		if ((j&BUTTON_LEFT)!=0) Joy|=2;
		if ((j&BUTTON_RIGHT)!=0) Joy|=4;
		if ((j&1)!=0) Joy|=8;
		if ((j&2)!=0) Joy|=BUTTON_DOWN;
		if ((j&4)!=0) Joy|=BUTTON_LEFT;
		if ((j&8)!=0) Joy|=BUTTON_RIGHT;
		//
		if (CameraWatcherCpt>0)
		{
			// While the camera watch runs, while the boss autopilot drives, and during a camera
			// jump, all input for the frame is discarded after it has been read.
			GereCameraWatcher(TD);
			AccLeftRight=0;
			AccUpDown=0;
			Joy=0;
		}
		//
		if ((AutoPilotZ>0) && (ModeBoss))
		{
			AccLeftRight=0;
			AccUpDown=0;
			Joy=0;
		}
		// Frozen hero: tilt is scaled to 80%, and to 8% in total on the ground, and the target
		// forward speed halves. In its last unit of freeze the ice shell shakes: with HeroFrozen
		// at 0.4 the offset is 1.8 on x, changing sign every two display frames.
		if (HeroFrozen>0)
		{
			AccUpDown*=0.8f;
			AccLeftRight*=0.8f;
			if (OnGround)
			{
				AccUpDown*=0.1f;
				AccLeftRight*=0.1f;
			}
			CurrentMaxSpeedZ*=0.5f;
			if ((HeroFrozen<1) && (TheHeroIceScript!=null))
			{
				float Heroj=1.0f-HeroFrozen;
				if ((GameController.VblCounter_Display&3)>=2)
				{
					Heroj=-Heroj;
				}
				TheHeroIceScript.Offset=new Vector3(Heroj*3,0,0);
			}
			// HeroFrozen counts down in TD units; when it reaches zero the ice is removed, with an
			// extra heat wave in TegraMode.
			HeroFrozen-=TD;
			if (HeroFrozen<=0)
			{
				StopIce();
				if (GameController.TegraMode)
				{
					GameController.InsertHeatWave(transform.position,CurrentOrientation, 4, 2.0f,MinDistanceRamasse,200.0f,Vector3.zero);
				}
			}
		}
		// A camera jump also clears the double-tap state, so a first tap made before the jump
		// cannot complete after it.
		if (GameController.TheCameraScript.JumpInProgress)
		{
			AccLeftRight=0;
			AccUpDown=0;
			Joy=0;
			DoubleRight=DoubleLeft=false;
			DoubleRightCpt=DoubleLeftCpt=0;
		}
		// Edge detection: Joy keeps only bits that are down and not marked in JoyRebond, and
		// JoyRebond forgets bits that are no longer down. A state that consumes a press sets its
		// bit in JoyRebond, so that press is not reported again until release. Example: raw 5 with
		// JoyRebond 1 gives Joy 4 and JoyRebond stays 1; once bit 1 is released JoyRebond becomes
		// 0.
		uint JoyFull=Joy;
		Joy&=(Joy^JoyRebond);
		JoyRebond&=JoyFull;
		// CptCourse counts down to zero in milliseconds; new_cpt_course in the ground states works
		// with it.
		CptCourse-=SECONDE;
		if (CptCourse<0) CptCourse=0;
		// DoubleRight and DoubleLeft are one-frame pulses: cleared here and set only on the frame
		// a second tap lands.
		DoubleRight=DoubleLeft=false;
		
		if (TheJoyScript.TypeController!=0)
		{
			// For controller type 2, tilt-hold flips stay on only when both remap entries 4 and 5
			// contain the 1048576 bit; every other physical controller type always uses double
			// taps.
			if (TheJoyScript.TypeController==2) // PS3
			{
				if (((GameController.DataOption.UsbControllerRemap[4]&1048576)==0) || ((GameController.DataOption.UsbControllerRemap[5]&1048576)==0))
					ChosenJump=false;
				
			}
			else
			{
				ChosenJump=false;
			}
			// Both double-tap windows shrink by the frame time and stop at zero.
			DoubleLeftCpt-=SECONDE;
			if (DoubleLeftCpt<0) DoubleLeftCpt=0;
			DoubleRightCpt-=SECONDE;
			if (DoubleRightCpt<0) DoubleRightCpt=0;
			// Pressing left cancels any pending right tap. While left is held, DoubleLeftRebond
			// blocks a retrigger and each frame re-arms the 200 ms window, so the window really
			// starts at release: release, press again within 200 ms, and DoubleLeft is set for
			// that single frame.
			if ((Joy&BUTTON_LEFT)!=0)
			{
				DoubleRightCpt=0;
				DoubleRight=false;
				if ((DoubleLeftCpt>0)
				    && (DoubleLeftRebond==false))
				{
					DoubleLeft=true;
					DoubleLeftCpt=0;
					DoubleLeftRebond=true;
				}
				else
				{
					DoubleLeftCpt=200;
					DoubleLeftRebond=true;
				}
			}
			else
			{
				DoubleLeftRebond=false;
			}
			// Mirror of the left handling, with right cancelling any pending left tap.
			if ((Joy&BUTTON_RIGHT)!=0)
			{
				DoubleLeftCpt=0;
				DoubleLeft=false;
				if ((DoubleRightCpt>0)
				    && (DoubleRightRebond==false))
				{
					DoubleRight=true;
					DoubleRightCpt=0;
					DoubleRightRebond=true;               
				}
				else
				{
					DoubleRightCpt=200;
					DoubleRightRebond=true;
				}
			}
			else
			{
				DoubleRightRebond=false;
			}
		}
		else
		{
			// Touch control keeps the double-tap machinery idle and unblocked.
			DoubleLeftCpt=0;
			DoubleRightCpt=0;
			DoubleRightRebond=false;
			DoubleLeftRebond=false;
		}
		//
		Speed.x=Mathf.Lerp(Speed.x,0,0.1f*TD);
		Speed.y=Mathf.Lerp(Speed.y,0,0.1f*TD);
		{
			// Scripted, cinematic and dying states, and any time shooting is disabled, discard
			// both the hero's and the shield's pending damage, so hits taken during them are never
			// applied later. The time-out check inside the else branch is skipped in these states
			// as well.
			if ((Etat==StateRobot.ETAT_ROBOT_INTRODUCTION_GAGNE)||
			    (Etat==StateRobot.ETAT_ROBOT_EXTRA_LASER)||
			    (Etat==StateRobot.ETAT_ROBOT_INTRODUCTION)||
			    (Etat==StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS)||
			    (Etat==StateRobot.ETAT_ROBOT_CHOOSE_WEAPON)||
			    (Etat==StateRobot.ETAT_ROBOT_MEGABOMB)||
			    (Etat==StateRobot.ETAT_ROBOT_SUPER_EM)||
			    (Etat==StateRobot.ETAT_ROBOT_SUPER_LIGHTNING)||
			    (Etat==StateRobot.ETAT_ROBOT_MORT)||
			    (Etat==StateRobot.ETAT_ROBOT_TIME_OUT)||
			    (Etat==StateRobot.ETAT_ROBOT_LANDING)||
			    (Etat==StateRobot.ETAT_ROBOT_TAKEOFF)||
			    (GameController.Heros_CanShoot==false))
			{
				TheShieldScript.CurrentDamage=0;
				CurrentDamage=0;
				CurrentDamageEject=false;
				CurrentDamageFlamme=false; 
				CurrentDamageSlowMotion=false;   
			}
			else
			{
				// GERE LE TEMPS
				if ((GameController.Heros_Time_Is_On)
				    && (GameController.Heros_Energy>0))
				{
					// The hurry counter is armed once, when 30000 or less remains; a non-zero
					// Time_Hurry_Cpt keeps it from being armed again.
					if ((GameController.Heros_TimeLeft<=30000)
					    && (Time_Hurry_Cpt==0))
					{
						Time_Hurry_Cpt=1;
					}
					// Out of time: every ride is ended first (vehicles explode with the current
					// world velocity, the turret is closed), then the hero enters the time-out
					// state with no energy, a falling smoke trail and all pending damage cleared.
					// The switch below runs the time-out case in this same frame.
					if (GameController.Heros_TimeLeft<=0)
					{
						if (OnBike)
						{
							OnBike=false;
							TheChopperScript.BikeExplode(CurrentOrientation*Speed,true);
						}
						if (OnSkate)
						{
							OnSkate=false;
							TheSkateScript.SkateExplode(CurrentOrientation*Speed,true);
						}
						if (OnBuggy)
						{
							OnBuggy=false;
							TheBuggyScript.BuggyExplode(CurrentOrientation*Speed,true);
						}
						if (OnTourelle)
						{
							OnTourelle=false;
							TheTourelleScript.TheEnd();
						}
						
						ForceGameCamera();
						// Time_Out_Cpt starts at 1 and the time-out case increments it each frame,
						// so it reaches 4 and switches to death two frames after this one.
						Time_Out_Cpt=1;
						Mort_Par_Timeout=true;
						GameController.Heros_Energy=0;
						GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
						heros_animation_dead();
						Etat=StateRobot.ETAT_ROBOT_TIME_OUT;
						CurrentDamage=0;
						CurrentDamageEject=false;
						CurrentDamageFlamme=false; 
						CurrentDamageSlowMotion=false;   
						TheShieldScript.CurrentDamage=0;
						Smoke_Cpt=30;
						Smoke_Gravity=40;
						Smoke_Type=1;
					}
				}
				// GERE LES COLLISIONS
				if (GameController.Heros_Shield>0)
				{
					// With a shield up, only the shield's damage counts. Each ride runs its own
					// collision reaction, an unmounted hero outside shoot-them-up mode is pushed
					// back to -10, and one random jolt in [-10,10) is added to both x and y speed.
					if (TheShieldScript.CurrentDamage>0)
					{
						// AIE 
						if (OnBike)
						{
							doBikeCollision(CurrentMaxSpeedZ,TD,false);
						}
						else if (OnBuggy)
						{
							doBuggyCollision(CurrentMaxSpeedZ,TD,false);
						}
						else if (OnSkate)
						{
							doSkateCollision(CurrentMaxSpeedZ,TD,false);
						}
						else if (OnTourelle)
						{
							doTourrelleCollision(CurrentMaxSpeedZ,TD,true);
						}
						else if (GameController.Heros_Mode_ShootThemUp==false)
						{
							Speed.z=-10;						
						}
						float HerosPower=Random.value;
						HerosPower-=0.5f;
						HerosPower*=20;
						Speed.y+=HerosPower;
						Speed.x+=HerosPower;
						// The shield cannot drop below zero; once it is empty, later hits go
						// through CurrentDamage instead.
						GameController.Heros_Shield-=TheShieldScript.CurrentDamage;
						if (GameController.Heros_Shield<=0)	GameController.Heros_Shield=0;
						GameController.TheCameraScript.SetCameraChoc(0.5f,2.0f);
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_shield_hero,0.5f,1.0f);
					}
				}
				else if (CurrentDamage>0)
				{
					ForceGameCamera();
					// v is the hit point relative to the hero, rotated into the hero's local axes,
					// so its x and y tell from which side and height the hit came; it selects the
					// impact animation and push further down.
					Quaternion Rota=Quaternion.Inverse(transform.rotation);
					Vector3 v=(CurrentDamagePos-transform.position);
					v=Rota*v;
					
					// AIEEEEE
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.5f,1.0f);
					
					// Energy drops by the full damage, and each hit also costs one power-up level
					// with the shot counter reset. The voice line has a 30% chance and is skipped
					// if another clip is already playing.
					GameController.Heros_Energy-=CurrentDamage;
					GameController.reset_hit_bonus();
					if (GameController.Heros_PowerUp>0)
					{
						GameController.Heros_PowerUp--;
						Powerup_Tir=0;
						if ((Random.value>0.7f) && (audio.isPlaying==false))
						{
							audio.clip=GameController.GCO.SOUND_ohno;
							audio.volume=1.0f*GameController.DataOption.SfxVolume;
							audio.pitch=1.0f;
							audio.Play();
						}
					}
					// Energy at or below zero goes to DeadRobot and skips all knockback handling.
					if (GameController.Heros_Energy<=0)
					{
						DeadRobot();
					}
					else
					{
						// On foot and outside shoot-them-up mode the push back grows with damage:
						// 5 damage gives a forward speed of -15.
						if (((OnBike==false)
						     && (OnTourelle==false)
						     && (OnBuggy==false)
						     && (OnSkate==false))
						    &&(GameController.Heros_Mode_ShootThemUp==false))
						{
							Speed.z=-10-CurrentDamage;						
						}
						// On the ground, rides handle the hit themselves. On foot, a plain hit
						// becomes a ground shock, while an ejecting hit drops the plasma gun,
						// throws the hero back at -200 with upward gravity 256, plays the big
						// impact and switches to the eject camera.
						if (OnGround)
						{
							if ((OnBike)||(OnBuggy)||(OnSkate))
							{
								if (OnBike)
								{
									doBikeCollision(CurrentMaxSpeedZ,TD,CurrentDamageEject);
								}
								if (OnBuggy)
								{
									doBuggyCollision(CurrentMaxSpeedZ,TD,CurrentDamageEject);
								}
								if (OnSkate)
								{
									doSkateCollision(CurrentMaxSpeedZ,TD,CurrentDamageEject);
								}
							}
							else if (OnTourelle)
							{
								doTourrelleCollision(CurrentMaxSpeedZ,TD,false);
							}
							else if (CurrentDamageEject==false)
							{
								Etat=StateRobot.ETAT_ROBOT_CHOC_GROUND;  
								GameController.TheCameraScript.SetCameraChoc(1.0f,2.0f);
							}
							else
							{  
								if (PlasmaGunEnergy>0)
									SetPlasmaGun(false,PlasmaGunEnergy);
								// AIEEEEE
								if ((Random.value>0.7f) && (audio.isPlaying==false))
								{
									audio.clip=GameController.GCO.SOUND_ohno;
									audio.volume=1.0f*GameController.DataOption.SfxVolume;
									audio.pitch=1.0f;
									audio.Play();
								}
								Etat=StateRobot.ETAT_ROBOT_CHOC_FLAMME_GROUND;
								heros_animation_impactBig_GROUND();
								GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
								Speed.z=-200;
								HerosGravity=256;		
								// VarF[0] becomes the flame timer that the flame shock states
								// count down: 2 when the hit burns, 0 for none.
								if (CurrentDamageFlamme)
									VarF[0]=2;
								else
									VarF[0]=0;
								SetCameraGameGroundEject();
							}
						}
						else
						{
							// In the air the same plain/eject split applies without rides; in boss
							// mode the hero is pushed back harder, -100 for a plain hit and -400
							// for an eject.
							if (CurrentDamageEject==false)
							{
								Etat=StateRobot.ETAT_ROBOT_CHOC;        
								GameController.TheCameraScript.SetCameraChoc(1.0f,1.0f);
								if (ModeBoss)
								{
									Speed.z=-100;
								}
							}
							else
							{
								Etat=StateRobot.ETAT_ROBOT_CHOC_FLAMME;
								heros_animation_impactBig();
								GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
								if (CurrentDamageFlamme)
									VarF[0]=2;
								else
									VarF[0]=0;
								if (ModeBoss)
								{
									Speed.z=-400;
								}
							}
						}
						// POUR LES ANIMATIONS
						if (v.x> 8)		
						{
							if (Etat==StateRobot.ETAT_ROBOT_CHOC)
							{
								heros_animation_impactR();
							}
							if (Etat==StateRobot.ETAT_ROBOT_CHOC_GROUND)
							{
								heros_animation_impactR_GROUND();  
							}
							Speed.x=-v.x;
						}
						else if (v.x<-8) 	
						{
							if (Etat==StateRobot.ETAT_ROBOT_CHOC)
							{
								heros_animation_impactL();
							}
							if (Etat==StateRobot.ETAT_ROBOT_CHOC_GROUND)
							{
								heros_animation_impactL_GROUND(); 
							}
							Speed.x=-v.x;
						}
						else							
						{
							if (Etat==StateRobot.ETAT_ROBOT_CHOC)
							{
								heros_animation_impact();
							}
							if (Etat==StateRobot.ETAT_ROBOT_CHOC_GROUND)
							{
								heros_animation_impact_GROUND(); 
							}
						}
						// Vertical push away uses a ±4 dead zone on v.y.
						if (v.y> 4) 		
							Speed.y=-v.y;
						if (v.y<-4)	
							Speed.y=-v.y;  
					}
				}
			}		
		}
		// GERE LES COLLISIONS FRONTALES
		if ((FrontOBJCollision)
		    &&(Speed.z>0))
		{
			// PROTECTION AUTO.
			if ((Etat==StateRobot.ETAT_ROBOT_FLYING)
			    || (Etat==StateRobot.ETAT_ROBOT_SHOOT)
			    || (Etat==StateRobot.ETAT_ROBOT_FLIP_LEFT)
			    || (Etat==StateRobot.ETAT_ROBOT_FLIP_RIGHT))
			{	
				ForceGameCamera();
				Etat=StateRobot.ETAT_ROBOT_CHOC;        
				GameController.TheCameraScript.SetCameraChoc(1.0f,1.0f);
				
				//
				heros_animation_impact();
				Speed.z=-400;
				//
				Vector3 pa=transform.position;
				float FYu=pa.y;
				if (FYu>FrontOBJCollisionY)
				{
					Speed.y=400;
				}
				else
				{
					Speed.y=-400;
				}
				// AIEEEEE
				GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.5f,1.0f);
				//
				if (GameController.Heros_Shield>0)
				{
					GameController.Heros_Shield-=1;
				}
				else
				{
					if (GameController.Heros_Energy>0)
					{  
						GameController.Heros_Energy-=1;
					}
					if (GameController.Heros_Energy==0)
					{
						CurrentDamage=0;
						DeadRobot();
					}      
				}
			}
			
		}
		// GERE LE MODE LANCE BOMBE
		Flat_R=-1;
		// Countdown in milliseconds, set to 1000 whenever a shot state starts; it stops at zero
		// rather than going negative.
		if (Action_Offensive>=SECONDE)
		{
			Action_Offensive-=SECONDE;
		}
		else
		{
			Action_Offensive=0; 
		}
		// Booster: its energy drains in milliseconds, the field of view becomes
		// MinDistanceRamasse, and the target forward speed is three times the field value, which
		// also leaves out this frame's frozen halving.
		if (Booster_Energy>0)
		{
			MinDistanceKickReel=MinDistanceRamasse;
			Booster_Energy-=SECONDE;
			// ANIMATION OFFSET
			BoosterText+=TD;
			// For the first second a centred overlay grows and fades: at BoosterText 0.5 it is
			// drawn at scale 2 with colour 0.5.
			if (BoosterText<1.0f)
			{
				float a=(1.0f-BoosterText);
				float f=(BoosterText)*2.0f;
				GameController.SpriteOverlay.SetRenderingParametersIndex(6);
				GameController.SpriteOverlay.Insert2DSprite(new Vector3(0.5f*1280f,0.5f*800,1),new Vector3(1+f,1+f,1),new Color(a,a,a,1),33);
			}
			// Blue flash on odd display frames while the hero still has energy.
			if ((GameController.VblCounter_Display&1)!=0)
			{
				if (GameController.Heros_Energy>0)
				{
					Flat_R=0.0f;
					Flat_G=0.0f;
					Flat_B=1.0f;
				}
			}
			CurrentMaxSpeedZ=this.CurrentMaxSpeedZ*3f;
		}
		else
		{
			// Booster off: reset its counter and roll offset, and switch off the foot trails once,
			// guarded by BoosterTrail.
			Booster_Energy= 0;
			PosExtraRotation.z=0;
			if (BoosterTrail)
			{
				if (FootLTrail!=null)
					FootLTrail.enabled=false;
				if (FootRTrail!=null)
					FootRTrail.enabled=false;
				BoosterTrail=false;
			}
		}
		// GERE L'INVICIBILITE
		if (Invicible>SECONDE)
		{
			Invicible-=SECONDE;
		}
		else
		{
			Invicible=0;
		}
		if (Invicible>0)
		{
			Touchable=false;
		}
		else
		{
			Touchable=true;
		}
		// GERE LE RAMASSAGE DE BONUS
		GameController.Heros_CanProcessBonus=true;
		//
		Vector3 PosHeros=transform.position;
		// Ground target search radius around the hero, 2000 normally and 10000 when riding the
		// turret.
		if (OnGround)
		{
			if (OnTourelle==false)
			{
				GameController.MissileLockSystem.CalculTargetGround(PosHeros,2000,CurrentOrientation);
			}
			else
			{
				// CARTE HORIZONTALE EN MODE TOURELLE
				GameController.MissileLockSystem.CalculTargetGround(PosHeros,10000,CurrentOrientation);
			}
		}
		// Each case is one hero state. Cases use Cpt as a phase or millisecond counter and
		// VarF/VarI as timers and scratch values, so any transition made here also sets the ones
		// the next state reads, as the shoot transitions do with Cpt=0 and VarF[0]=0.
		switch(Etat)
		{
		// Scripted opening: no bonuses, untouchable, no path collision, forward speed fading out,
		// for five seconds counted in milliseconds in Cpt.
		case StateRobot.ETAT_ROBOT_INTRODUCTION:
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			NormalMovement=false;
			Speed.z=Mathf.Lerp(Speed.z,0,2.0f*TD);
			//
			ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,1.0f*TD);
			Cpt+=SECONDE;
			// CptS is the current whole second and dz the fraction within it, so the camera value
			// blends VarF[CptS] into VarF[CptS+1]: at Cpt 2500 it is the mean of VarF[2] and
			// VarF[3]. During second 4 this reads VarF[5].
			int CptS=Cpt/1000;
			int CptSm300=(Cpt-300)/1000;
			if (CptS==5)
			{
				choisi_etat_flying();
				SetCameraGameFly();
			}
			else
			{
				float dz=((Cpt%1000)/1000.0f);
				float vc=VarF[(CptS+1)]*dz+ VarF[CptS]*(1-dz);	
				GameController.TheCameraScript.SetCameraCinema(new Vector3(0,0,-24),new Vector3(0,5,0),vc,MinDistanceRamasse,MinDistanceRamasse,36.0f);
			}
			break;
		case StateRobot.ETAT_ROBOT_FLYING:
			// While the ground is required but the hero is not on it, flight hands over to
			// landing.
			if ((GameController.MustBeOnGround)
			    && (OnGround==false))
			{
				choisi_etat_landing();
			}
			else
			{
				// CALCULE DE LA VITESSE EN AVANT
				float LaVitesseEnAvant=AccUpDown;
				if ((TheJoyScript.TypeController!=0)
				    &&(GameController.DataOption.ReverseYAxis==false)) 
					LaVitesseEnAvant=-LaVitesseEnAvant;
				// Forward speed eases toward the jet-scaled maximum, five times faster outside
				// boss mode.
				if (ModeBoss==false)
				{
					Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,5.0f*TD);
				}
				else
				{
					Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,1.0f*TD);
				}
				// CALCULE DE L'INCLINAISON DUE AU VIRAGE
				ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,-AccLeftRight*15,TD*1.0f);
				ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,AccLeftRight*15,TD*1.0f);
				ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,-LaVitesseEnAvant*10,TD*1.0f);
				// SAUT
				// GERE LE TRIGGERING POUR LE SAUT
				if ((Mathf.Abs(AccLeftRight)>0.7f)
				    && (Booster_Energy==0))
					FlipTriggerCpt+=SECONDE;
				else
					FlipTriggerCpt=0;
				bool youFlip=false;
				// Tilt-hold flips apply to touch, shoot-them-up and ChosenJump; otherwise a double
				// tap without booster triggers. Right is tested first, so it wins if both sides
				// qualify, and a frozen hero never flips.
				if ((TheJoyScript.TypeController==0) || (GameController.Heros_Mode_ShootThemUp) || (ChosenJump))
				{
					if ((AccLeftRight>0.7f)
					    && (FlipTriggerCpt>100))
					{
						youFlip=true;
					}
				}
				else
				{
					if ((DoubleRight)
					    && (Booster_Energy==0))
					{
						youFlip=true;
					}
				}
				if ((youFlip)&&(HeroFrozen<=0))
				{
					if (audio.isPlaying==false)
					{
						audio.clip=GameController.GCO.SOUND_flip;
						audio.volume=1.0f*GameController.DataOption.SfxVolume;
						audio.pitch=1.0f;
						audio.Play();
					}
					Etat=StateRobot.ETAT_ROBOT_FLIP_RIGHT;
					heros_animation_flip_right();
					// Dodge statistics: with a bullet dodge in progress, flipping in a direction
					// other than the last one counts as a dodge and clears the collision flag;
					// otherwise the flag is set and the flip will not count when it ends.
					if ((GameController.Heros_stat_dodge_bullet_in_progress>0) && (GameController.Heros_stat_dodge_last_direction!=+1))
					{
						GameController.Heros_stat_dodge_total++;
						GameController.Heros_stat_dodge_collision=false;
					}
					else
						GameController.Heros_stat_dodge_collision=true;
				}
				else
				{
					youFlip=false;
					if ((TheJoyScript.TypeController==0) || (GameController.Heros_Mode_ShootThemUp) || (ChosenJump))
					{
						if ((AccLeftRight<-0.7f)
						    && (FlipTriggerCpt>100))
						{
							youFlip=true;
						}
					}
					else
					{
						if ((DoubleLeft)
						    && (Booster_Energy==0))
						{
							youFlip=true;
						}
					}
					if ((youFlip)&&(HeroFrozen<=0))
					{
						if (audio.isPlaying==false)
						{
							audio.clip=GameController.GCO.SOUND_flip;               
							audio.volume=1.0f*GameController.DataOption.SfxVolume;
							audio.pitch=1.0f;
							audio.Play();
						}
						Etat=StateRobot.ETAT_ROBOT_FLIP_LEFT;        
						heros_animation_flip_left();
						if ((GameController.Heros_stat_dodge_bullet_in_progress>0) && (GameController.Heros_stat_dodge_last_direction!=-1))
						{
							GameController.Heros_stat_dodge_total++;
							GameController.Heros_stat_dodge_collision=false;
						}
						else
							GameController.Heros_stat_dodge_collision=true;
					}
					else
					{
						//
						Speed.x=Mathf.Lerp(Speed.x,160*AccLeftRight*JetCoefSpeed,10.0f*TD);
						Speed.y=Mathf.Lerp(Speed.y,160*LaVitesseEnAvant*JetCoefSpeed,10*TD);
						if (((Joy&4)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0) && (GameController.TheCameraScript.JumpInProgress==false))
						{
							JoyRebond|=4;
							choisi_etat_choose_weapon();
						}
						else if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
						{
							JoyRebond|=1;
							// LaunchMissile returning false means no missile went off, so a gun
							// shot starts instead; Cpt and VarF[0] are zeroed because the shoot
							// state uses them as its phase and timer.
							if (GameController.MissileLockSystem.LaunchMissile(gameObject,this)==false)
							{
								heros_animation_shoot();
								Etat=StateRobot.ETAT_ROBOT_SHOOT;
								Cpt=0;
								VarF[0]=0.0f;
								Action_Offensive=1000;
							}  
						}
						else if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
						{
							JoyRebond|=2;
							GameController.MissileLockSystem.LockeBestLock(PosAim);
						}  
					}
				}
			}
			break;
		// Flips keep forward motion and banking as in flight but slide sideways toward ±256
		// jet-scaled units. Fire and lock still work, and when the flip animation ends the hero
		// returns to flight.
		case StateRobot.ETAT_ROBOT_FLIP_LEFT:
		case StateRobot.ETAT_ROBOT_FLIP_RIGHT:
			//
			if ((GameController.MustBeOnGround)
			    && (OnGround==false))
			{
				choisi_etat_landing();
			}
			else
			{
				
				//
				// CALCULE DE LA VITESSE EN AVANT
				float LaVitesseEnAvant=AccUpDown;
				if ((TheJoyScript.TypeController!=0)&&(GameController.DataOption.ReverseYAxis==false)) LaVitesseEnAvant=-LaVitesseEnAvant;
				
				if (ModeBoss==false)
				{
					Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,5.0f*TD);
				}
				else
				{
					Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,1.0f*TD);
				}
				//  
				// CALCULE DE L'INCLINAISON DUE AU VIRAGE
				ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,-AccLeftRight*15,TD*1.0f);
				ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,AccLeftRight*15,TD*1.0f);
				ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,-LaVitesseEnAvant*10,TD*1.0f);
				//
				if (Etat==StateRobot.ETAT_ROBOT_FLIP_LEFT)
				{
					Speed.x=Mathf.Lerp(Speed.x,-256*JetCoefSpeed,10.0f*TD);
				}
				else
				{
					Speed.x=Mathf.Lerp(Speed.x,256*JetCoefSpeed,10.0f*TD);
				}
				//
				if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
				{
					JoyRebond|=1;
					if (GameController.MissileLockSystem.LaunchMissile(gameObject,this)==false)
					{
						FlipTriggerCpt=0;
						heros_animation_shoot();
						Etat=StateRobot.ETAT_ROBOT_SHOOT;
						Cpt=0;
						VarF[0]=0.0f;
						Action_Offensive=1000;
					}
				}
				else if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
				{
					JoyRebond|=2;
					GameController.MissileLockSystem.LockeBestLock(PosAim);
				}  
				else
				{
					//
					if (anime.isPlaying==false)
					{
						heros_animation_flying();
						Etat=StateRobot.ETAT_ROBOT_FLYING;
						// A flip that began with the collision flag clear counts as a successful
						// dodge.
						if (GameController.Heros_stat_dodge_collision==false)
							GameController.Heros_stat_dodge_ok++;
					}
				}
			}
			break;
		// Flying while shooting: same movement as flight, but a tilt-hold flip needs 300 ms
		// instead of 100, and the shot sequence runs only while no flip starts.
		case StateRobot.ETAT_ROBOT_SHOOT:
			// CALCULE DE LA VITESSE EN AVANT
			float LaVitesseEnAvant_2=AccUpDown;
			if ((TheJoyScript.TypeController!=0)&&(GameController.DataOption.ReverseYAxis==false)) LaVitesseEnAvant_2=-LaVitesseEnAvant_2;
			//
			if (ModeBoss==false)
			{
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,5.0f*TD);
			}
			else
			{
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,1.0f*TD);
			}
			// CALCULE DE L'INCLINAISON DUE AU VIRAGE
			ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,-AccLeftRight*15,TD*1.0f);
			ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,AccLeftRight*15,TD*1.0f);
			ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,-LaVitesseEnAvant_2*10,TD*1.0f);
			// SAUT
			// GERE LE TRIGGERING POUR LE SAUT
			if ((Mathf.Abs(AccLeftRight)>0.7f)
			    && (Booster_Energy==0))
				FlipTriggerCpt+=SECONDE;
			else
				FlipTriggerCpt=0;
			bool youFlip2=false;
			if ((TheJoyScript.TypeController==0) || (GameController.Heros_Mode_ShootThemUp) || (ChosenJump))
			{
				if ((AccLeftRight>0.7f)
				    && (FlipTriggerCpt>300))
				{
					youFlip2=true;
				}
			}
			else
			{
				if ((DoubleRight)
				    && (Booster_Energy==0))
				{
					youFlip2=true;
				}
			}
			if ((youFlip2)&&(HeroFrozen<=0))
			{
				if (audio.isPlaying==false)
				{
					audio.clip=GameController.GCO.SOUND_flip;
					audio.volume=1.0f*GameController.DataOption.SfxVolume;
					audio.pitch=1.0f;
					audio.Play();
				}
				Etat=StateRobot.ETAT_ROBOT_FLIP_RIGHT;  
				heros_animation_flip_right();
				if ((GameController.Heros_stat_dodge_bullet_in_progress>0) && (GameController.Heros_stat_dodge_last_direction!=+1))
				{
					GameController.Heros_stat_dodge_total++;
					GameController.Heros_stat_dodge_collision=false;
				}
				else
					GameController.Heros_stat_dodge_collision=true;
				
			}
			else
			{
				youFlip2=false;
				if ((TheJoyScript.TypeController==0) || (GameController.Heros_Mode_ShootThemUp) || (ChosenJump))
				{
					if ((AccLeftRight<-0.7f)
					    && (FlipTriggerCpt>300))
					{
						youFlip2=true;
					}
				}
				else
				{
					if ((DoubleLeft)
					    && (Booster_Energy==0))
					{
						youFlip2=true;
					}
				}
				if ((youFlip2)&&(HeroFrozen<=0))
				{
					if (audio.isPlaying==false)
					{
						audio.clip=GameController.GCO.SOUND_flip;
						audio.volume=1.0f*GameController.DataOption.SfxVolume;
						audio.pitch=1.0f;
						audio.Play();
					}
					Etat=StateRobot.ETAT_ROBOT_FLIP_LEFT;  
					heros_animation_flip_left();
					if ((GameController.Heros_stat_dodge_bullet_in_progress>0) && (GameController.Heros_stat_dodge_last_direction!=-1))
					{
						GameController.Heros_stat_dodge_total++;
						GameController.Heros_stat_dodge_collision=false;
					}
					else
						GameController.Heros_stat_dodge_collision=true;
				}
				else
				{
					//
					Speed.x=Mathf.Lerp(Speed.x,160*AccLeftRight*JetCoefSpeed,10.0f*TD);
					Speed.y=Mathf.Lerp(Speed.y,160*LaVitesseEnAvant_2*JetCoefSpeed,10*TD);
					//
					if (Cpt==0)
					{
						VarF[0]+=TD;
						if(VarF[0]>0.01f)
						{
							Cpt=1;Do_Shoot=1;
							VarF[1]=0;
							VarI[1]=Random.Range(0,360);
						}
					}
					if (Cpt==1)
					{
						if (VarF[1]<0.1f)
						{
							int Side=0;
							GameController.SpriteEffect.SetRenderingParametersIndex(1);
							// Flare size fades with VarF[1] and grows with the weapon skin: at
							// VarF[1] 0.05 and skin 0, qw is 0.5+0+0.25 = 0.75, drawn at 0.15.
							float qw=(VarF[1]);
							qw*=10;
							qw=1-qw;
							if (qw<0)
								qw=0;
							if (qw>1.0f)
								qw=1.0f;
							qw=0.5f+0.1f*GameController.Heros_Skin_Weapon+0.5f*qw;
							GameController.SpriteEffect.Insert3DSprite(Weapon.transform.TransformPoint(OffsetFlare[GameController.Heros_Skin_Weapon]),new Vector3(0.2f*qw,0.2f*qw,1.0f),ColorFlare[GameController.Heros_Skin_Weapon],VarI[1],11+Side);
						}
						VarF[1]+=TD;
					}
					//
					if (anime.isPlaying==false)
					{
						// If the animation ends while still in phase 0, the bullet is fired now,
						// so a shoot state that runs to its animation's end always yields one
						// shot.
						if (Cpt==0) Do_Shoot=1;
						heros_animation_flying();
						Etat=StateRobot.ETAT_ROBOT_FLYING;
					}
				}
			}
			break;
		// Air shock: steering is weaker (128 by 96 at rate 5) until the impact animation ends and
		// flight resumes.
		case StateRobot.ETAT_ROBOT_CHOC:
			// CALCULE DE LA VITESSE EN AVANT
			float LaVitesseEnAvant_3=AccUpDown;
			if ((TheJoyScript.TypeController!=0)&&(GameController.DataOption.ReverseYAxis==false)) LaVitesseEnAvant_3=-LaVitesseEnAvant_3;
			//
			if (ModeBoss==false)
			{
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,5.0f*TD);
			}
			else
			{
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,1.0f*TD);
			}
			Speed.x=Mathf.Lerp(Speed.x,128*AccLeftRight*JetCoefSpeed,5.0f*TD);
			Speed.y=Mathf.Lerp(Speed.y,96*LaVitesseEnAvant_3*JetCoefSpeed,5*TD);
			
			if (anime.isPlaying==false)
			{
				heros_animation_flying();
				Etat=StateRobot.ETAT_ROBOT_FLYING;
				if (Random.value>0.5f)
				{
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_CHOC_FLAMME:
			// Flame shock: untouchable. VarF[0] counts down from the value set on the hit, drawing
			// fire and alternating red and yellow tint by display frame, with 0.5 added to the
			// timer, so VarF[0] of 1 gives a red of 1.5.
			Touchable=false;
			// CALCULE DE LA VITESSE EN AVANT
			float LaVitesseEnAvant_4=AccUpDown;
			if ((TheJoyScript.TypeController!=0)&&(GameController.DataOption.ReverseYAxis==false)) LaVitesseEnAvant_4=-LaVitesseEnAvant_4;
			//
			VarF[0]-=TD;
			if (VarF[0]>0)
			{
				// ALPHA
				draw_flamme(VarF[0]);    
				if ((GameController.VblCounter_Display&1)==0)
				{
					Flat_R=0.5f+VarF[0];
					Flat_G=0;
					Flat_B=0;
				}
				else
				{
					Flat_R=0.5f+VarF[0];
					Flat_G=0.5f+VarF[0];
					Flat_B=0;
				}
			}
			//
			if (ModeBoss==false)
			{
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,5.0f*TD);
			}
			else
			{
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ*JetCoefSpeed,1.0f*TD);
			}
			// Steering here is five times slower than in a plain shock.
			Speed.x=Mathf.Lerp(Speed.x,128*AccLeftRight*JetCoefSpeed,1*TD);
			Speed.y=Mathf.Lerp(Speed.y,96*LaVitesseEnAvant_4*JetCoefSpeed,1*TD);
			//
			if (anime.isPlaying==false)
			{
				heros_animation_flying();
				Etat=StateRobot.ETAT_ROBOT_FLYING;
				// Leaving a flame shock outside boss mode leaves a 90-frame smoke trail with no
				// gravity.
				if (ModeBoss==false)
				{
					Smoke_Cpt=90;
					Smoke_Gravity=0;
					Smoke_Type=2;
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_INTRODUCTION_GAGNE:
			// Level won. Level 50 asks for the exit fade at once; other levels advance the camera
			// value VarF[0] by 30 per second, play the completion sound when the frame count in
			// VarI[0] hits 20, and fade in two overlay lines between 0.5 and 1.5 s of VarF[1].
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			NormalMovement=false;
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD);
			//
			ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,1.0f*TD);					
			//
			if (GameController.J_Level==50)
			{
				if (GameController.WantExit==false)
				{
					GameController.WantExit=true;
					GameController.SpeedFade=0.8f;
				}
			}
			else
			{
				GameController.TheCameraScript.SetCameraCinema(new Vector3(0,-10,-20),new Vector3(10,10,0),VarF[0],MinDistanceRamasse,MinDistanceRamasse,36.0f);
				VarI[0]++;
				if (VarI[0]==(20))
				{
					audio.clip=GameController.GCO.SOUND_mission_complete;
					audio.volume=1.0f*GameController.DataOption.SfxVolume;
					audio.pitch=1.0f;
					audio.Play();
				}
				VarF[0]+=30.0f*TD;
				VarF[1]+=TD;
				if (VarF[1]>0.5f)
				{
					float giu=VarF[1]-0.5f;
					if (giu>1.0f) giu=1.0f;
					GameController.SpriteOverlay.SetRenderingParametersIndex(1);
					GameController.SpriteOverlay.Insert2DSprite(new Vector3(0.5f*1280f,350,0),new Color(1,1,1,giu),72);
					GameController.SpriteOverlay.Insert2DSprite(new Vector3(0.5f*1280f,450,0),new Color(1,1,1,giu),73);
				}
				// Exit once VarF[0] passes 180, six seconds if it started at 0; WantExit keeps the
				// fade from being requested twice.
				if ((VarF[0]>180) && (GameController.WantExit==false) )
				{
					GameController.WantExit=true;
					GameController.SpeedFade=0.8f;
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_MORT:
			// Death: any carried item is released with action 1, bonuses and hit bonus are off,
			// and VarF[0] measures time since death.
			NormalMovement=false;
			GameController.Heros_Draw_Overlay=false;
			if (OnGround)
			{
				if (index_RAMASSE>=0)
				{
					// ON JETTE REELLEMENT LE BIDON;
					GameController.MissileLockSystem.SetAction(index_RAMASSE,id_RAMASSE,1);
					index_RAMASSE=-1;
				}
			}
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			VarF[0]+=TD;
			GameController.reset_hit_bonus();
			// After one second, an explosion every 0.1 s at a point of the exploded mesh pushed
			// ten times further out from the hero: a point 3 units away ends up 30 away.
			if (VarF[0]>1.0f)
			{
				VarF[1]+=TD;
				if (VarF[1]>0.1f)
				{
					VarF[1]-=0.1f;
					Vector3 TintExploPos=cs.ExplodeMeshFilter(TintExplose);
					// on remonte dans la direction du robot
					TintExploPos-=PosHeros;
					TintExploPos*=10;
					TintExploPos+=PosHeros;
					if (Random.value>0.5f)
						GameController.InsertNewExplo(TintExploPos,0,5);
					else
						GameController.InsertNewExplo(TintExploPos,1,5);
				}
			}
			// From 2 s the death overlay fades in, fully opaque at 3 s.
			if (VarF[0]>2)
			{
				float alpha=VarF[0]-2;
				if (alpha>1.0f)
					alpha=1.0f;
				GameController.SpriteOverlay.SetRenderingParametersIndex(1);
				GameController.SpriteOverlay.Insert2DSprite(new Vector3(0.5f*1280f,0.5f*800,0),new Color(1,1,1,alpha),35);
			}
			//
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD);
			ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,1.0f*TD);					
			//
			GameController.TheCameraScript.SetCameraFollow(new Vector3(0,8,-50-VarF[0]*20),new Vector3(0,0,5000),5,7,36); 
			if (GameController.Heros_Mode_ShootThemUp)
				GameController.TheCameraScript.ModeDirect=true;
			// Exit needs 5 s elapsed and the music to have stopped; WantExit guards against
			// requesting the fade twice.
			if ((VarF[0]>5) && (GameController.WantExit==false) && (GameController.IsMusicPlaying()==false))
			{
				GameController.WantExit=true;
				GameController.SpeedFade=0.8f;
			}
			break;
		case StateRobot.ETAT_ROBOT_TIME_OUT:
			// Frames are counted here, not time. On the fourth the hero switches to death with
			// cannon, ice, plasma gun and engine stopped and both death timers zeroed.
			NormalMovement=false;
			if (OnGround)
			{
				if (index_RAMASSE>=0)
				{
					// ON JETTE REELLEMENT LE BIDON;
					GameController.MissileLockSystem.SetAction(index_RAMASSE,id_RAMASSE,1);
					index_RAMASSE=-1;
				}
			}
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			//
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD);
			ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,1.0f*TD);					
			//
			Time_Out_Cpt++;
			if (Time_Out_Cpt==4)
			{
				Time_Out_Cpt=0;
				Etat=StateRobot.ETAT_ROBOT_MORT;
				StopCannon();
				if (HeroFrozen>0)
					StopIce();
				if (PlasmaGunEnergy>0)
					SetPlasmaGun(false,0);
				Smoke_Cpt=30;
				Smoke_Gravity=40;
				Smoke_Type=1;
				SetEngine(false);
				GameController.PlayMusic(GameController.MUSIC.MUSIC_gameover,false);
				VarF[0]=0;
				VarF[1]=0;
			}
			break;
		case StateRobot.ETAT_ROBOT_LANDING:
			// Descent: VarF[0] counts down and sets the height directly to BaseY plus 17 plus 200
			// per unit left, so 0.5 left puts the hero 117 above BaseY.
			GameController.CptGO=2;
			NormalMovement=false;
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*1.0f);					
			ExtraRotation=Vector3.zero;
			DistanceToEarth=17;
			VarF[0]-=TD;
			if (VarF[0]<=0)
			{
				VarF[0]=0.0f;
				// Touchdown happens once: forward push of 100, shock and sound; Cpt=1 then times a
				// further second in VarF[1].
				if (Cpt==0)
				{
					Speed.z=100;
					GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
					Cpt=1;
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.7f,1.0f);
				}
			}
			if (Cpt==1)
			{
				VarF[1]+=TD;
			}
			PosHeros.y=BaseY+DistanceToEarth+200.0f*VarF[0];
			// After that second the hero stands on the ground: controller 1 is used when
			// ControlType is below 2, otherwise 2, and the overlay, timer and battle music start.
			if ((Cpt==1)&&(VarF[1]>1.0f))
			{
				Etat=StateRobot.ETAT_ROBOT_STATIC;
				SetEngine(false);
				if (GameController.DataOption.ControlType<2)
					TheJoyScript.ChangeController(1);
				else
					TheJoyScript.ChangeController(2);
				// mise en place de la camera
				SetCameraGameGround();
				GameController.Heros_Draw_Overlay=true;
				GameController.Heros_Time_Is_On=true;
				GameController.PlayMusic(GameController.MUSIC.MUSIC_level2_battle,false);
			}
			break;
		case StateRobot.ETAT_ROBOT_RIDE_TOURRELLE:
			// Mounting the turret over 3 s: CptV falls from 1 to 0 as VarF[0] goes from 0 to 3,
			// moving the hero along the cannon from height -9 to 7.5 in cannon space while the
			// camera closes in.
			DistanceToEarth=0;
			NormalMovement=false;
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			Speed=Vector3.zero;
			ExtraRotation=Vector3.zero;
			float CptV=1-(VarF[0]/3.0f);
			if (CptV<0)
				CptV=0;
			
			PosHeros=TheTourelleScript.TheCannon.transform.TransformPoint(0,7.5f-16.5f*CptV,-20);
			
			GameController.TheCameraScript.SetCameraCinema(new Vector3(0,MinDistanceKick-MinDistanceKick*CptV,-50+10f*CptV),new Vector3(0,10+10*(1.0f-CptV),+20),90.0f*CptV,20,20,36);
			VarF[0]+=TD;
			// At 2 s one shake and one sound; at 3 s the turret becomes playable, the intro text
			// jumps to phase 5, and TourelleMissileInProgress gives a 2 s grace before an empty
			// magazine can end the ride.
			if ((VarF[0]>=2.0f)&&(Cpt==0))
			{
				GameController.TheCameraScript.SetCameraChoc(1.0f,2.0f);
				Cpt=1;
				SetEngine(false);
				GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_robotpresence,1.0f,1.0f);
			}
			if ((Cpt==1)&&(VarF[0]>3.0f))
			{
				choisi_etat_static_tourrelle();
				SetCameraGameGroundTourrelle();
				TheTourelleScript.SetVisibilityTourelle(false,pathData.pathPlane.localToWorldRotation);
				GameController.Heros_Draw_Overlay=true;
				GameController.Heros_Time_Is_On=true;
				
				VarI[0]=0;
				VarF[1]=0;
				GameController.TheHeroScript.IntroText_cpt=5000;
				GameController.TheHeroScript.IntroText_phase=5;
				GameController.TheHeroScript.IntroText_voice=-1;
				TourelleMissileInProgress=2.0f;
			}
			break;		
		case StateRobot.ETAT_ROBOT_STATIC_TOURRELLE:
			// VarF[1] is the flame timer for a hit taken on the turret; while it runs the hero is
			// untouchable and burning.
			DistanceToEarth=0;
			Speed=Vector3.zero;
			NormalMovement=false;
			GameController.MissileLockSystem.LockBestLockType(PosHeros,100);
			if (VarF[1]>0)
			{
				Touchable=false;
				VarF[1]-=TD;
				if (VarF[1]<0)
					VarF[1]=0;
				draw_flamme(VarF[1]);    
				if ((GameController.VblCounter_Display&1)==0)
				{
					Flat_R=0.5f+VarF[0];
					Flat_G=0;
					Flat_B=0;
				}
				else
				{
					Flat_R=0.5f+VarF[0];
					Flat_G=0.5f+VarF[0];
					Flat_B=0;
				}
			}
			// Pour faire un peu de bruit, sur les extremites
			int va=0;
			if (AccUpDown<-0.1f) va=1;
			if (AccUpDown>+0.1f) va=3;
			if (AccLeftRight>0.1f) va=2;
			if (AccLeftRight<-0.1f) va=4;
			if (va!=VarI[0])
			{
				if (IntroText_phase>=6)
				{
					VarI[0]=va;
					if (va>0)
					{
						audio.clip=GameController.GCO.SOUND_robotpresence;
						audio.volume=1.0f*GameController.DataOption.SfxVolume;
						audio.pitch=1.2f;
						audio.Play();
					}
				}
			}
			//
			ManageSelfRotationTourrelle(AccLeftRight,AccUpDown);
			// Turn rate follows the larger of the two tilt axes.
			ProbingDistance=1.0f*Mathf.Max(Mathf.Abs(AccLeftRight),Mathf.Abs(AccUpDown));
			DoUpdateLightSaber=true;
			//
			if (TheTourelleScript.recoil>0.1f)
			{
				Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUNDType(0,8000,30,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET,100);
				if (Valid_GROUND_TARGET==true)
				{
					RunDirection=Quaternion.Lerp(RunDirection,q_GROUND_TARGET,0.5f);                  
					ProbingDistance=0.75f;
				}
			}
			// TD*100 exceeds 1 for frames longer than 10 ms; Vector3.Lerp clamps it, so the hero
			// is then placed exactly on the cannon point.
			PosHeros=Vector3.Lerp(PosHeros,TheTourelleScript.TheCannon.transform.TransformPoint(0,5,-20),TD*100); // LE PLUS DOUX POSSIBLE!!!
			//
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0) && (TheTourelleScript.recoil<0.2f))
			{
				JoyRebond|=1;
				TheTourelleScript.Shoot();
			}
			// The turret ride ends once no missiles remain and the grace time set on mounting has
			// run out.
			TourelleMissileInProgress -=TD;
			if ((TheTourelleScript.TotalMissile==0) && (TourelleMissileInProgress<0))
			{
				choisi_etat_takeoff();
			}
			break;
		case StateRobot.ETAT_ROBOT_RIDE_BIKE:
			// Mounting the bike over 3 s. At 2 s the motor starts, and every 8th display frame the
			// pitch toggles between 0.5 and a random 0.7 to 0.9.
			DistanceToEarth=0;
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			Speed=Vector3.zero;
			ExtraRotation=Vector3.zero;
			float CptVb=1-(VarF[0]/3.0f);
			if (CptVb<0)
				CptVb=0;
			GameController.TheCameraScript.SetCameraCinema(new Vector3(0,30,-40),new Vector3(0,10+10*(1.0f-CptVb),+20),270.0f*CptVb,10,10,36);
			VarF[0]+=TD;
			if ((VarF[0]>=2.0f))
			{
				if (Cpt==0)
				{
					GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
					Cpt=1;
					TheChopperScript.StartMotor();  
				}
				if ((GameController.VblCounter_Display&7)==0)
				{
					if (TheChopperScript.MotorPitch>0.5f)
						TheChopperScript.MotorPitch=0.5f;
					else
						TheChopperScript.MotorPitch=0.7f+Random.value*0.2f;
				}
			}
			// At 3 s: gear 0, a slide counter of 4, the ground bike camera, overlay and timer.
			if ((Cpt==1)&&(VarF[0]>3.0f))
			{
				TheChopperScript.SlideCpt=4.0f;
				BikeGear=0;
				choisi_etat_static_bike();
				SetCameraGameGroundBike();
				GameController.Heros_Draw_Overlay=true;
				GameController.Heros_Time_Is_On=true;
			}
			break;		
		case StateRobot.ETAT_ROBOT_STATIC_BIKE:
			// Wheelie: the forward speed gained by manage_gear_bike this frame feeds
			// BikeRoueArriere in gears 0 and 1, minus 16 per second, clamped to [0,1]. At full
			// value the hover height is 10 and the pitch aims at -35; gravity is held at zero
			// while lifted.
			manage_heros_gravity(TD);
			float BikeOldZSpeed=Speed.z;
			manage_gear_bike(CurrentMaxSpeedZ*2,TD,true);
			float BikeSpeedAcc=Speed.z-BikeOldZSpeed;
			if (BikeGear>1)
				BikeSpeedAcc=0;
			//
			BikeSpeedAcc-=16*TD;
			BikeRoueArriere+=BikeSpeedAcc;
			if (BikeRoueArriere<0)
				BikeRoueArriere=0;
			if (BikeRoueArriere>1)
				BikeRoueArriere=1;
			DistanceToEarth=10*BikeRoueArriere;
			if (DistanceToEarth>0)
			{
				HerosGravity=0;
			}
			ProbingDistance=5;
			// Lean and sideways speed scale with the share of twice the max speed reached: at half
			// of it, full right tilt gives a roll target of -15 and a sideways target of 120.
			float CalSpeed=-AccLeftRight*30*Speed.z/(CurrentMaxSpeedZ*2);
			ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,CalSpeed,TD*5);
			ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,-35*BikeRoueArriere,TD*2);
			//
			Speed.x=Mathf.Lerp(Speed.x,240*AccLeftRight*Speed.z/(CurrentMaxSpeedZ*2),20*TD);
			ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,-CalSpeed*0.1f,TD*5);
			// Reaching the ground zone end always takes off first; otherwise bit 2 jumps with
			// upward gravity 200 and the engine on, and bit 1 starts a slide to a random side.
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=2;
				HerosGravity=200;
				choisi_etat_jump_bike();
				SetEngine(true);
			}	
			else if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				int aRight=0;
				if (Random.value>0.5f) aRight=1;
				choisi_etat_slide_bike(aRight);            
			}	
			break;		
		case StateRobot.ETAT_ROBOT_JUMP_BIKE:
			// Bike jump: hover height 0, gravity handled by manage_heros_gravity, and roll and yaw
			// levelled.
			DistanceToEarth=0;
			manage_heros_gravity(TD);
			ProbingDistance=1;
			//
			ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,0,TD*2);
			ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,0,TD*2);
			// Nose up while gravity is still positive, down once it turns; the engine sound stops
			// as soon as gravity is negative.
			if (HerosGravity>0) ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,-30,TD*2);
			else ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,30,TD*2);
			Speed.x=Mathf.Lerp(Speed.x,0,20*TD);
			// sound
			if (HerosGravity<0)
				SetEngine(false);
			TheChopperScript.MotorPitch=1.4f;
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else if (FeetOnGround)
			{
				Speed.z*=0.8f;
				// On va reduire au cas ou, meme si on est en train de voler!
				while(manage_gear_bike(CurrentMaxSpeedZ,TD,false));
				choisi_etat_static_bike();
				TheChopperScript.SlideCpt=0.5f;
			}
			break;		
		case StateRobot.ETAT_ROBOT_SLIDE_BIKE:
			// Height is taken straight from the terrain and gravity cleared. Cpt holds the slide
			// side: 0 leans one way, any other value the other.
			DistanceToEarth=0;
			PosHeros.y=GameController.TheTerrainScript.GetBaseY(ref PosHeros);
			HerosGravity=0;
			manage_heros_gravity(TD);
			ProbingDistance=1;
			TheChopperScript.SlideCpt=1;
			ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,0,TD*6);
			if (Cpt==0)
 			{
				ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,MinDistanceKick,TD*6);
				ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,-40,TD*6);
			}
			else
			{
				ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,-40,TD*6);
				ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,MinDistanceKick,TD*6);
			}
			Speed.x=Mathf.Lerp(Speed.x,0,20*TD);
			Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ,TD*0.5f);
			// Forward speed eases toward max but never drops below a quarter of it.
			if (Speed.z<CurrentMaxSpeedZ*0.25f) Speed.z=CurrentMaxSpeedZ*0.25f;
			// On va reduire au cas ou, meme si on est en train de voler!
			while(manage_gear_bike(CurrentMaxSpeedZ*2,TD,false));
			VarF[0]+=TD;
			// While camera mode 3 is active the slide does not end; otherwise it stops at the zone
			// end, when bit 1 is released, or after 2 s.
			if (GameController.TheCameraScript.CameraMode!=3)
			{
				if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
					choisi_etat_takeoff();
				else
				{
					// On fait des etincelles!
					if ((GameController.VblCounter_Display&7)==0)
						GameController.TheCameraScript.SetCameraChoc3D(PosHeros,2.0f+Random.value*1.0f,3.0f);
					if (((Joy&1)==0) || (VarF[0]>2))
					{
						JoyRebond|=1;
						choisi_etat_static_bike();
					}
				}
			}
			
			break;
		case StateRobot.ETAT_ROBOT_CHOC_BIKE:
			// Bike crash: the hero spins toward 720 of yaw and slows. The first ground contact
			// sets the slide counter to 3 minus the time already spent, and VarF[1] drives the
			// flames.
			DistanceToEarth=0;
			manage_heros_gravity(TD);
			ProbingDistance=1;
			if ((FeetOnGround) && (Cpt==0))
			{
				TheChopperScript.SlideCpt=3-VarF[0];
				Cpt=1;
			}
			ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,0,TD*6);
			ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,720,TD);
			ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,-40,TD*6);
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD);
			while(manage_gear_bike(CurrentMaxSpeedZ*2,TD,false));
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else
			{
				// On fait des etincelles!
				if ((GameController.VblCounter_Display&7)==0)
					GameController.TheCameraScript.SetCameraChoc3D(PosHeros,2.0f+Random.value*1.0f,3.0f);
				//
				VarF[0]+=TD;                
				VarF[1]-=TD*0.5f;
				if (VarF[1]>0)
					draw_flamme(VarF[1]);
				// Back on the bike after 3 s with feet down, with 2000 ms of invincibility.
				if ((FeetOnGround)&&(VarF[0]>3))
				{
					Invicible=2000;
					choisi_etat_static_bike();
					ExtraRotation.y=0;
					ExtraRotation.z=0;
				}
			}
			break;	
		case StateRobot.ETAT_ROBOT_RIDE_BUGGY:
			// Same mounting sequence as the bike, with the camera pulled back from -50 to -100
			// over 3 s and the body set from the buggy's look vector and ground normal.
			DistanceToEarth=0;
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			Speed=Vector3.zero;
			BuggyRotation=Quaternion.LookRotation(TheBuggyScript.LookVector,TheBuggyScript.AverageNormalGround);
			float CptVb2=1-(VarF[0]/3.0f);
			if (CptVb2<0)
				CptVb2=0;
			GameController.TheCameraScript.SetCameraCinema(new Vector3(0,30,-50-50.0f/3.0f*VarF[0]),new Vector3(0,10+10*(1.0f-CptVb2),0),360.0f*CptVb2,10,10,36);
			VarF[0]+=TD;
			if ((VarF[0]>=2.0f))
			{
				if (Cpt==0)
				{
					GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
					Cpt=1;
					TheBuggyScript.StartMotor();  
				}
				if ((GameController.VblCounter_Display&7)==0)
				{
					if (TheBuggyScript.MotorPitch>0.5f)
						TheBuggyScript.MotorPitch=0.5f;
					else
						TheBuggyScript.MotorPitch=0.7f+Random.value*0.2f;
				}
			}
			if ((Cpt==1)&&(VarF[0]>3.0f))
			{
				TheBuggyScript.SlideCpt=4.0f;
				BuggyGear=0;
				choisi_etat_static_buggy();
				SetCameraGameGroundBuggy();
				GameController.Heros_Draw_Overlay=true;
				GameController.Heros_Time_Is_On=true;
			}
			break;		
		case StateRobot.ETAT_ROBOT_STATIC_BUGGY:
			// All three set to 0, not -1, so the shader test at the end takes the flat branch
			// unless a later step changes the values.
			Flat_R=Flat_G=Flat_B=0;
			// The cannon fires only when reloaded (ReloadCpt under 0.01); each shot starts the
			// accuracy window, plays two sounds and shakes the camera vertically.
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0) && (TheBuggyScript.ReloadCpt<0.01f))
			{
				JoyRebond|=1;
				GameController.Start_Shoot_Accuracy(2.0f);
				GameController.PlayExtra3D(PosHeros,GameController.GCO.SOUND_bullet,1.5f,1.0f);
				GameController.PlayExtra3D(PosHeros,GameController.GCO.SOUND_choc2,0.7f,0.4f);
				GameController.TheCameraScript.SetCameraChocHautBas(1.0f,8f);
				TheBuggyScript.CannonFire(100,-1);
			}
			manage_heros_gravity(TD);
			float BuggyOldZSpeed=Speed.z;
			// Gears only run while not pulling back. BuggyRoueArriere is updated like the bike's
			// wheelie value, while DistanceToEarth stays 0.
			if (AccUpDown<0.5f)
				manage_gear_buggy(CurrentMaxSpeedZ*2,TD,true);
			float BuggySpeedAcc=Speed.z-BuggyOldZSpeed;
			if (BuggyGear>1)
				BuggySpeedAcc=0;
			//
			BuggySpeedAcc-=16*TD;
			BuggyRoueArriere+=BuggySpeedAcc;
			if (BuggyRoueArriere<0)
				BuggyRoueArriere=0;
			if (BuggyRoueArriere>1)
				BuggyRoueArriere=1;
			DistanceToEarth=0;
			ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,TD*2);
			//
			BuggyRotation=Quaternion.Lerp(BuggyRotation,Quaternion.LookRotation(TheBuggyScript.LookVector,TheBuggyScript.AverageNormalGround),TD*4);
			TheBuggyScript.Volant=AccLeftRight*30;
			if (FeetOnGround)
			{
				TheBuggyScript.Amorto=Speed.z;
				HerosGravity=0;
			}
			else
			{
				TheBuggyScript.Amorto=0;
			}
			ManageSelfRotationBuggy(AccLeftRight,TD);
			ProbingDistance=Mathf.Abs(AccLeftRight*1.5f);
			// Pulling back reverses toward -100 with gears forced down, or stops dead while
			// pressed against a side.
			if (AccUpDown>0.5f)
			{
				if (BuggyLateralCollision>0)
				{
					// La caisse s'est mécaniquement bien calée ;)
					Speed=Vector3.zero;
				}
				else
				{
					Speed.z=Mathf.Lerp(Speed.z,-100,TD*2);
					while(manage_gear_buggy(CurrentMaxSpeedZ*2,TD,false));	
				}
			}
			//
			if ((BuggyLateralCollision>0)||(BuggyObjCollision>0))
			{
				//
				Vector3 AvantPath=pathData.pathPlane.localToWorldRotation*new Vector3(0,0,100);
				AvantPath+=pathData.pathPlane.planeCenter;
				AvantPath.y=PosHeros.y;
				RunDirection=Quaternion.Lerp(RunDirection,Quaternion.LookRotation(AvantPath-PosHeros,Vector3.up),0.5f);
				ProbingDistance=1;
				//
				BuggyLateralCollision-=TD;
				if (BuggyLateralCollision<0)
					BuggyLateralCollision=0;
				BuggyObjCollision-=TD;
				if (BuggyObjCollision<0)
					BuggyObjCollision=0;
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ,TD*0.5f);
				if (Speed.z<CurrentMaxSpeedZ*0.25f) Speed.z=CurrentMaxSpeedZ*0.25f;
				//
				while(manage_gear_buggy(CurrentMaxSpeedZ*2,TD,false));	
			}
			//
			DoUpdateLightSaber=true;
			//
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
			{
				choisi_etat_takeoff();				
			}
			else if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=2;
				HerosGravity=200;
				choisi_etat_jump_buggy();
				SetEngine(true);
			}		
			break;		
		case StateRobot.ETAT_ROBOT_JUMP_BUGGY:
			// Buggy jump: the cannon still fires, wheels carry no suspension load, and the engine
			// pitch is fixed at 1.4.
			DistanceToEarth=0;
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0) && (TheBuggyScript.ReloadCpt<0.01f))
			{
				JoyRebond|=1;
				GameController.Start_Shoot_Accuracy(2.0f);
				GameController.PlayExtra3D(PosHeros,GameController.GCO.SOUND_bullet,1.5f,1.0f);
				GameController.PlayExtra3D(PosHeros,GameController.GCO.SOUND_choc2,0.7f,0.4f);
				GameController.TheCameraScript.SetCameraChocHautBas(1.0f,8f);
				TheBuggyScript.CannonFire(100,-1);
			}
			manage_heros_gravity(TD);
			ManageSelfRotationBuggy(0,TD);
			DoUpdateLightSaber=true;
			ProbingDistance=1;
			//
			ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,0,TD*2);
			ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,0,TD*2);
			TheBuggyScript.Amorto=0;
			// Nose eased toward 45 degrees up while gravity is still positive, 45 down once it
			// falls.
			if (HerosGravity>0)
				BuggyRotation=Quaternion.Lerp(BuggyRotation,Quaternion.LookRotation(new Vector3(0,100,100),Vector3.up),0.5f*TD);
			else
				BuggyRotation=Quaternion.Lerp(BuggyRotation,Quaternion.LookRotation(new Vector3(0,-100,100),Vector3.up),0.5f*TD);
			// sound
			if (HerosGravity<0)
				SetEngine(false);
			TheBuggyScript.MotorPitch=2*0.7f;
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else if (FeetOnGround)
			{
				// Landing cuts speed 20%, shifts down until manage_gear_buggy returns false, and
				// returns to driving with a short slide.
				Speed.z*=0.8f;
				// On va reduire au cas ou, meme si on est en train de voler!
				while(manage_gear_buggy(CurrentMaxSpeedZ,TD,false));
				choisi_etat_static_buggy();
				TheBuggyScript.SlideCpt=0.5f;
			}
			break;	
		case StateRobot.ETAT_ROBOT_CHOC_BUGGY:	
			// Buggy crash, as for the bike: spin toward 720 of yaw, body aligned to the ground,
			// slide counter set on first contact, back to driving after 3 s with 2000 ms of
			// invincibility.
			DistanceToEarth=0;
			manage_heros_gravity(TD);
			ProbingDistance=1;
			BuggyRotation=Quaternion.Lerp(BuggyRotation,Quaternion.LookRotation(new Vector3(0,0,25),TheBuggyScript.AverageNormalGround),TD*4);
			if ((FeetOnGround) && (Cpt==0))
			{
				TheBuggyScript.SlideCpt=3-VarF[0];
				Cpt=1;
			}
			ExtraRotation.x=Mathf.Lerp(ExtraRotation.x,0,TD*6);
			ExtraRotation.y=Mathf.Lerp(ExtraRotation.y,720,TD);
			ExtraRotation.z=Mathf.Lerp(ExtraRotation.z,0,TD*6);
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD);
			while(manage_gear_buggy(CurrentMaxSpeedZ*2,TD,false));
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else
			{
				// On fait des etincelles!
				if ((GameController.VblCounter_Display&7)==0)
					GameController.TheCameraScript.SetCameraChoc3D(PosHeros,2.0f+Random.value*1.0f,3.0f);
				//
				VarF[0]+=TD;                
				VarF[1]-=TD*0.5f;
				if (VarF[1]>0)
					draw_flamme(VarF[1]);
				if ((FeetOnGround)&&(VarF[0]>3))
				{
					Invicible=2000;
					choisi_etat_static_buggy();
					ExtraRotation.y=0;
					ExtraRotation.z=0;
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_RIDE_SKATE:
			// Mounting the skate: at 1 s shock, sound, motor start and riding animation; playable
			// at 3 s.
			manage_heros_gravity(TD);	
			DistanceToEarth=17;
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			Speed=Vector3.zero;
			ExtraRotation=Vector3.zero;
			float CptVb3=1-(VarF[0]/3.0f);
			if (CptVb3<0)
				CptVb3=0;
			GameController.TheCameraScript.SetCameraCinema(new Vector3(0,20,-50),new Vector3(0,10-20.0f*CptVb3,0),270.0f*CptVb3,10f,10f,36);
			VarF[0]+=TD;
			if ((VarF[0]>=1.0f)&&(Cpt==0))
			{
				GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
				Cpt=1;
				GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.7f,1.0f);
				TheSkateScript.StartMotor();  
				heros_animation_static_skate();
			}
			if ((Cpt==1)&&(VarF[0]>3.0f))
			{
				TheSkateScript.SlideCpt=4.0f;
				choisi_etat_static_skate();
				SetCameraGameGroundSkate();
				GameController.Heros_Draw_Overlay=true;
				GameController.Heros_Time_Is_On=true;
			}
			break;		
		case StateRobot.ETAT_ROBOT_STATIC_SKATE:
			// Motor pitch follows speed: at 150 it is 0.5 plus up to 0.2 of noise. The hero eases
			// toward BaseY with no vertical speed and a hover height of 17.
			DistanceToEarth=17;
			TheSkateScript.MotorPitch=Speed.z/300.0f +Random.value*0.2f;
			PosHeros.y=Mathf.Lerp(PosHeros.y,BaseY,TD);
			HerosGravity=0;
			Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ,TD);
			Speed.y=0;
			//
			ProbingDistance=10;
			Speed.x=Mathf.Lerp(Speed.x,240*AccLeftRight*Speed.z/(CurrentMaxSpeedZ*2),20*TD);
			// Roll follows the tube rotation read from the terrain, 80 per unit.
			ExtraRotation.z=SkareRotateZ*80;
			// GERE LE HORS PISTE
			if ((BuggyLateralCollision>0))
			{
				if ((ExtraRotation.z>0) && (Speed.x>0))
				{
					Speed.x=Mathf.Lerp(Speed.x,0,TD*2);
				}
				if ((ExtraRotation.z<0) && (Speed.x<0))
				{
					Speed.x=Mathf.Lerp(Speed.x,0,TD*2);
				}
				BuggyLateralCollision-=TD;
			}
			// Zone end takes off; bit 1 fires a missile or starts a skate shot, bit 2 locks a
			// target.
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=1;
				if (GameController.MissileLockSystem.LaunchMissile(gameObject,this)==false)
				{
					heros_animation_shoot_skate();
					Etat=StateRobot.ETAT_ROBOT_SHOOT_SKATE;
					Cpt=0;
					VarF[0]=0.0f;
					Action_Offensive=1000;
				}  
			}
			else if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=2;
				GameController.MissileLockSystem.LockeBestLock(PosAim);
			}  
			break;
		case StateRobot.ETAT_ROBOT_SHOOT_SKATE:
			// Skating shot: same movement as skating; the bullet is requested at 0.1 s, the flare
			// lasts 0.1 s, and skating resumes at 0.3 s, firing on exit if the shot has not
			// happened yet.
			DistanceToEarth=17;
			TheSkateScript.MotorPitch=Speed.z/300.0f +Random.value*0.2f;
			PosHeros.y=Mathf.Lerp(PosHeros.y,BaseY,TD);
			HerosGravity=0;
			Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ,TD);
			Speed.y=0;
			Speed.x=Mathf.Lerp(Speed.x,240*AccLeftRight*Speed.z/(CurrentMaxSpeedZ*2),20*TD);
			ExtraRotation.z=SkareRotateZ*80;
			ProbingDistance=10;
			if ((BuggyLateralCollision>0))
			{
				if ((ExtraRotation.z>0) && (Speed.x>0))
				{
					Speed.x=Mathf.Lerp(Speed.x,0,TD*2);
				}
				if ((ExtraRotation.z<0) && (Speed.x<0))
				{
					Speed.x=Mathf.Lerp(Speed.x,0,TD*2);
				}
				BuggyLateralCollision-=TD;
			}
			VarF[0]+=TD;
			if (Cpt==0)
			{
				if (VarF[0]>0.1f) 
				{
					Cpt=1;Do_Shoot=1;
					VarF[1]=0;
					VarI[1]=Random.Range(0,360);
				}
			}
			if (Cpt==1)
			{
				if (VarF[1]<0.1f)
				{
					int Side=0;
					//
					float qw=(VarF[1]);
					qw*=10;
					qw=1-qw;
					if (qw<0)
						qw=0;
					if (qw>1.0f)
						qw=1.0f;
					qw=0.5f+0.1f*GameController.Heros_Skin_Weapon+0.5f*qw;
					//
					GameController.SpriteEffect.SetRenderingParametersIndex(1);
					GameController.SpriteEffect.Insert3DSprite(Weapon.transform.TransformPoint(OffsetFlare[GameController.Heros_Skin_Weapon]),new Vector3(0.2f*qw,0.2f*qw,1.0f),ColorFlare[GameController.Heros_Skin_Weapon],VarI[1],11+Side);
				}
				VarF[1]+=TD;
			}
			if (VarF[0]>0.3f)
			{
				if (Cpt==0) Do_Shoot=1;
				choisi_etat_static_skate();
			}
			break;
		case StateRobot.ETAT_ROBOT_CHOC_SKATE:
			// Skate crash: height pinned to BaseY, speed eased toward half max. The recovery timer
			// runs at double speed, so it ends after 1 s, while the flame timer VarF[1] runs at
			// normal speed.
			DistanceToEarth=17;
			PosHeros.y=BaseY;
			HerosGravity=0;
			ProbingDistance=1;
			Speed=Vector3.Lerp(Speed,new Vector3(0,0,this.CurrentMaxSpeedZ*0.5f),TD);
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else
			{
				// On fait des etincelles!
				if ((GameController.VblCounter_Display&7)==0)
					GameController.TheCameraScript.SetCameraChoc3D(PosHeros,2.0f+Random.value*1.0f,3.0f);
				//
				VarF[0]+=TD*2;                
				VarF[1]-=TD*1;              
				if (VarF[1]>0)
					draw_flamme(VarF[1]);
				if (VarF[0]>2)
				{
					Invicible=2000;
					choisi_etat_static_skate();
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_STATIC:
		case StateRobot.ETAT_ROBOT_STATIC_PUNCH:
		case StateRobot.ETAT_ROBOT_ENDRUN:
			// StaticFightCpt, set to 2 when a ground target is in kick range and decayed on the
			// ground after the switch, toggles the hero between the static and static-punch
			// states.
			ManageSelfRotation(0);
			ProbingDistance=0.1f;
			DoUpdateLightSaber=true;
			if (Etat==StateRobot.ETAT_ROBOT_STATIC_PUNCH)
			{
				if (StaticFightCpt>0)
				{ 
				}
				else
				{
					choisi_etat_static();
				}
			}
			else if (Etat==StateRobot.ETAT_ROBOT_STATIC)
			{
				if (StaticFightCpt>0)
				{
					choisi_etat_static_punch();		
				}
			}
			// Ground actions in these states may only target objects within 30 units of height.
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			ALTITUDE_ACTION_PERMISE=30;
			// End of run: slow down until forward speed is under 1, then plain static.
			if (Etat==StateRobot.ETAT_ROBOT_ENDRUN)
			{
				Speed=Vector3.Lerp(Speed,Vector3.zero,TD*2);
				if (Mathf.Abs(Speed.z)<1)
					Etat=StateRobot.ETAT_ROBOT_STATIC;
			}
			else
			{
				Speed=Vector3.Lerp(Speed,Vector3.zero,TD*10);
			}
			DistanceToEarth=17;
			//
			manage_heros_gravity(TD);	
			// check_heros_action_ground has first say; when it returns true the stick is not read.
			// Otherwise up/down above 0.5 or below -0.5 and then side tilt pick a move, and
			// new_cpt_course with a direction index chooses the dash or run state over the walk
			// when it returns true.
			if (check_heros_action_ground(PosHeros))
			{ 
			}
			else if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else if (AccUpDown>0.5f)
			{
				if (new_cpt_course(2))
					choisi_etat_decalage_arriere();
				else
					choisi_etat_marche_arriere();
			}
			else if (AccUpDown<-0.5f)
			{
				if (new_cpt_course(0))
					choisi_etat_run();
				else
					choisi_etat_marche_avant();
			}		
			else if (Mathf.Abs(AccLeftRight)>0.5f)
			{
				if (AccLeftRight>0)
				{
					if (new_cpt_course(1))
						choisi_etat_decalage_droit();
					else
						choisi_etat_marche_avant();
				}
				else
				{
					if (new_cpt_course(3))
						choisi_etat_decalage_gauche();
					else
						choisi_etat_marche_avant();
				}
			}
			break;	
		case StateRobot.ETAT_ROBOT_TAKEOFF:
			// Take-off: rises 200 units per unit of VarF[0]; at 0.8 the flight camera, overlay and
			// timer start, and at 1.0 flight begins with both ground flags cleared.
			GameController.CptGO=2;
			GameController.Heros_CanProcessBonus=false;	
			Touchable=false;
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*2);					
			ExtraRotation=Vector3.zero;
			DistanceToEarth=0;
			VarF[0]+=TD*1;
			PosHeros.y=BaseY+DistanceToEarth+200.0f*VarF[0];
			if (VarF[0]>=0.8f)
			{
				Speed.z=Mathf.Lerp(Speed.z,CurrentMaxSpeedZ,5*TD);
				SetCameraGameFly();
				GameController.Heros_Draw_Overlay=true;
				GameController.Heros_Time_Is_On=true;
			}
			if (VarF[0]>=1.0f)
			{
				choisi_etat_flying();
				OnGround=GameController.MustBeOnGround=false;
			}
			break;
		case StateRobot.ETAT_ROBOT_RUN:
			// Run: forward speed fixed at 80 with tilt steering, and a footstep every 0.45 s
			// alternating on Cpt; VarF[0] keeps the remainder so steps stay evenly spaced.
			GameController.CptGO=2;
			VarF[7]+=TD;
			DistanceToEarth=17;
			ProbingDistance=0.1f;
			manage_heros_gravity(TD);	
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else
			{
				if (check_heros_action_ground(PosHeros))
				{	 
					
				}
				else
				{
					Speed.x=0;
					Speed.z=80;
					ManageSelfRotation(AccLeftRight);
					ProbingDistance=Mathf.Abs(AccLeftRight);
					DoUpdateLightSaber=true;
					VarF[0]+=TD;
					if ((Cpt==0)&&(VarF[0]>=0.45f))
					{
						VarF[0]-=0.45f;
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.1f,0.8f);
						Cpt=1;
						GameController.TheCameraScript.SetCameraChocHautBas(0.5f,2);
					}
					if ((Cpt==1)&&(VarF[0]>=0.45f))
					{
						VarF[0]-=0.45f;
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.1f,0.8f);
						Cpt=0;
						GameController.TheCameraScript.SetCameraChocHautBas(0.5f,2);
					}
					// The run ends when both axes are at or under 0.5, passing into the end-run
					// slowdown from 80.
					if ((Mathf.Abs(AccLeftRight)>0.5f) || Mathf.Abs(AccUpDown)>0.5f)
					{
					}
					else
					{
						Speed.z=80;
						choisi_etat_endrun();					
					}
				}  
			}
			break;
		case StateRobot.ETAT_ROBOT_MARCHE_AVANT:
			// Walk: speed MinDistanceKick while up/down is below -0.5, 20 while only turning; back
			// to static when neither.
			GameController.CptGO=2;
			DistanceToEarth=17;
			manage_heros_gravity(TD);	
			ProbingDistance=0.1f;
			if (GameController.Heros_Progression>=GameController.GroundZoneEnd)
				choisi_etat_takeoff();
			else
			{
				if (check_heros_action_ground(PosHeros))
				{	 
					
				}
				else
				{
					Speed.x=0;
					if ((AccUpDown<-0.5f))
						Speed.z=MinDistanceKick;     
					else
						Speed.z=20;
					ManageSelfRotation(AccLeftRight);
					ProbingDistance=Mathf.Abs(AccLeftRight)*1.15f;
					DoUpdateLightSaber=true;
					if ((Mathf.Abs(AccLeftRight)>0.5f))
					{
					}
					else if (AccUpDown<-0.5f)
					{
					}
					else
					{
						choisi_etat_static();					
					}
				}  
			}
			break;
		case StateRobot.ETAT_ROBOT_MARCHE_ARRIERE:
			// Backing up at 40 per unit of tilt (0.75 gives -30) with sideways drift, until the
			// stick is released or the zone start is reached.
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			Valid_GROUND_TARGET_display=true;
			DistanceToEarth=17;
			manage_heros_gravity(TD);	
			if (GameController.Heros_Progression<=GameController.GroundZoneStart)
				choisi_etat_static();
			else
			{
				if (check_heros_action_ground(PosHeros))
				{	 
					
				}
				else
				{
					Speed.x=AccLeftRight*MinDistanceKick;
					Speed.z=AccUpDown*-40;
					if ((AccUpDown>0.5f))
					{ 					
					}
					else
					{
						choisi_etat_static();					
					}
				}  
			}
			break;
		case StateRobot.ETAT_ROBOT_MARCHE_COTE:
			//
			if (VarF[0]<1.0f)
			{
				Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);     
			}
			VarF[0]+=TD;
			Valid_GROUND_TARGET_display=true;
			DistanceToEarth=17;
			manage_heros_gravity(TD);	
			Speed.x=AccLeftRight*MinDistanceKick;
			Speed.z=0;
			if (check_heros_action_ground(PosHeros))
			{	 
				
			}
			else
			{
				// CES 2 PATCHS POUR EVITER QUE LHERO SOIT OUT THE GATE ET/OU SORTIE DU JEU
				if ((AccUpDown>0.5f)&&(GameController.Heros_Progression>GameController.GroundZoneStart))
				{	
					choisi_etat_marche_arriere();
				}
				else if (AccUpDown<-0.5f)
				{					
					choisi_etat_marche_avant();
				}
				else
				{
					if ((Mathf.Abs(AccLeftRight)>0.5f))
					{
					}
					else
					{
						choisi_etat_static();					
					}
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_DECALAGE_DROIT:
			
			// Dash: lasts until Cpt passes 1000 ms unless a shot starts. Hover height rises with
			// time, 17 plus Cpt/50 in integer division, so 27 at 500 ms, and the hero is eased
			// down when above BaseY+200.
			MinDistanceKickReel=MinDistanceRamasse;
			
			
			//
			if (VarF[0]<1.0f)
			{
				Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);     
			}
			VarF[0]+=TD;
			Valid_GROUND_TARGET_display=true;
			if (PosHeros.y>BaseY+200)
			{
				PosHeros.y=Mathf.Lerp(PosHeros.y,BaseY+200,TD*1.0f);
			}
			ProbingDistance=4;
			DistanceToEarth=17+Cpt/50;
			HerosGravity=0;
			Speed.x=Mathf.Lerp(Speed.x,200.0f*JetCoefSpeed,TD*3);
			Speed.z=0;
			if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=2;
				GameController.MissileLockSystem.LockClosestLock(PosHeros);
			}			
			// With plasma energy, bit 1 is left unconsumed so holding fire keeps the beam going in
			// the ground shoot state; a launched missile always consumes it.
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				if (GameController.MissileLockSystem.LaunchMissile(gameObject,this)==false)
				{
					if (PlasmaGunEnergy==0)
						JoyRebond|=1;
					heros_animation_shoot_ground();
					Etat=StateRobot.ETAT_ROBOT_SHOOT_GROUND;
					Cpt=0;
					VarF[0]=0.0f;
					Action_Offensive=1000;
				}
				else
				{
					JoyRebond|=1;
				}
				
				
			}
			else
			{
				Cpt+=SECONDE;
				if (Cpt>1000)
				{
					choisi_etat_static();
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_DECALAGE_GAUCHE:
			
			// Mirror of the right dash, sliding toward -200 jet-scaled units.
			MinDistanceKickReel=MinDistanceRamasse;
			
			//
			if (VarF[0]<1.0f)
			{
				Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);     
			}
			VarF[0]+=TD;
			Valid_GROUND_TARGET_display=true;
			if (PosHeros.y>BaseY+200)
			{
				PosHeros.y=Mathf.Lerp(PosHeros.y,BaseY+200,TD*1.0f);
			}
			ProbingDistance=4;
			DistanceToEarth=17+Cpt/50;
			HerosGravity=0;
			Speed.x=Mathf.Lerp(Speed.x,-200.0f*JetCoefSpeed,TD*3);
			Speed.z=0;
			if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=2;
				GameController.MissileLockSystem.LockClosestLock(PosHeros);
			}			
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				if (GameController.MissileLockSystem.LaunchMissile(gameObject,this)==false)
				{
					if (PlasmaGunEnergy==0)
						JoyRebond|=1;
					heros_animation_shoot_ground();
					Etat=StateRobot.ETAT_ROBOT_SHOOT_GROUND;
					Cpt=0;
					VarF[0]=0.0f;
					Action_Offensive=1000;
				}
				else
				{
					JoyRebond|=1;
				}
			}
			else
			{
				Cpt+=SECONDE;
				if (Cpt>1000)
				{
					choisi_etat_static();
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_DECALAGE_ARRIERE:
			
			// Backward dash: the hero is eased down to BaseY+MinDistanceRamasse and slides back
			// toward -200 jet-scaled units.
			MinDistanceKickReel=MinDistanceRamasse;
			
			//
			if (VarF[0]<1.0f)
			{
				Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);     
			}
			VarF[0]+=TD;
			Valid_GROUND_TARGET_display=true;
			if (PosHeros.y>BaseY+MinDistanceRamasse)
			{
				PosHeros.y=Mathf.Lerp(PosHeros.y,BaseY+MinDistanceRamasse,TD*8);
			}
			Speed.z=Mathf.Lerp(Speed.z,-200.0f*JetCoefSpeed,TD*3);
			Speed.x=0;
			DistanceToEarth=17+Cpt/50;
			HerosGravity=0;
			if (((Joy&2)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=2;
				GameController.MissileLockSystem.LockClosestLock(PosHeros);
			}			
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				if (GameController.MissileLockSystem.LaunchMissile(gameObject,this)==false)
				{
					if (PlasmaGunEnergy==0)
						JoyRebond|=1;
					heros_animation_shoot_ground();
					Etat=StateRobot.ETAT_ROBOT_SHOOT_GROUND;
					Cpt=0;
					VarF[0]=0.0f;
					Action_Offensive=1000;
				}
				else
				{
					JoyRebond|=1;
				}
			}
			else
			{
				Cpt+=SECONDE;
				if (Cpt>1000)
				{
					choisi_etat_static();
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_SHOOT_GROUND:
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			Valid_GROUND_TARGET_display=true;
			ProbingDistance=5;
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*2);
			DistanceToEarth=17;
			VarF[0]+=TD;
			// With plasma energy the beam starts at 0.1 s and drains 7 units per second. It ends
			// when energy is gone, which removes the gun, or once fire is released after 0.5 s.
			if (PlasmaGunEnergy>0)
			{
				if ((Cpt==0)&&(VarF[0]>0.1f))
				{
					ThePlasmaGunScript.StartPlasma(500,500);
					Cpt=1;
				}
				if (Cpt==1)
				{
					ThePlasmaGunScript.Active();
					PlasmaGunEnergy-=TD*7;
					if (PlasmaGunEnergy<0) 
						PlasmaGunEnergy=0;
					if (PlasmaGunEnergy==0)
					{
						ThePlasmaGunScript.StopPlasma();
						SetPlasmaGun(false,0);
					}
					else if (((Joy&1)==0) && (VarF[0]>0.5f))
					{
						ThePlasmaGunScript.StopPlasma();
						choisi_etat_static();
					}
				}
			}
			else
			{
				// Without plasma, a single bullet as in the flying shot, ending at 0.34 s. On the
				// frame the shot is requested the hero steps back at -30 unless at the zone start.
				if ((Cpt==0)&&(VarF[0]>0.1f)) 
				{
					Cpt=1;Do_Shoot=1;
					VarF[1]=0;
					VarI[1]=Random.Range(0,360);
				}
				if (Cpt==1)
				{
					if (VarF[1]<0.1f)
					{
						int Side=0;
						float qw=(VarF[1]);
						qw*=10;
						qw=1-qw;
						if (qw<0)
							qw=0;
						if (qw>1.0f)
							qw=1.0f;
						qw=0.5f+0.1f*GameController.Heros_Skin_Weapon+0.5f*qw;
						GameController.SpriteEffect.SetRenderingParametersIndex(1);
						GameController.SpriteEffect.Insert3DSprite(Weapon.transform.TransformPoint(OffsetFlare[GameController.Heros_Skin_Weapon]),new Vector3(0.2f*qw,0.2f*qw,1.0f),ColorFlare[GameController.Heros_Skin_Weapon],VarI[1],11+Side);
					}
					VarF[1]+=TD;
				}
				if (VarF[0]>0.34f)
				{
					if (Cpt==0) Do_Shoot=1;
					choisi_etat_static();
				}
				if ((Do_Shoot==1)&&(GameController.Heros_Progression>GameController.GroundZoneStart))
				{
					Speed.z=-30;
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_RAMASSE_BIDON:
			// Picking up: for 0.75 s the hero moves to a point 20 units short of the target on the
			// horizontal plane. The pickup is abandoned if the target is no longer valid or
			// GetWhatType is not 0.
			manage_heros_gravity(TD);
			Valid_GROUND_TARGET_display=true;
			ProbingDistance=1;
			Speed=Vector3.zero;
			DistanceToEarth=17;
			VarF[0]+=TD;
			if (VarF[0]<0.75f)
			{
				//
				if (Valid_GROUND_TARGET==false)
				{
					choisi_etat_static();
				}
				else
				{
					int OK=GameController.MissileLockSystem.GetWhatType(index_GROUND_TARGET,id_GROUND_TARGET);
					if (OK!=0)
						choisi_etat_static();
					else
					{
						if (Cpt==0)
						{
							position_RAMASSE=GameController.MissileLockSystem.GetPositionGROUND(index_GROUND_TARGET,id_GROUND_TARGET);
							Cpt++;
						}
						Vector3 vz=position_RAMASSE-PosHeros;
						// Example: a target 100 units ahead gives a goal 80 ahead, approached at
						// rate 2 per second.
						if (vz.magnitude>0)
						{
							vz.y=0;
							vz.Normalize();
							vz*=20;
							vz=position_RAMASSE-vz;
							vz.y=PosHeros.y;
							PosHeros=Vector3.Lerp(PosHeros,vz,TD*2);
						}
					}
				}
			}
			else
			{
				Valid_GROUND_TARGET_display=false;
				DoUpdateLightSaber=true;
				ProbingDistance=2;
				ManageSelfRotation(0);
				// After 0.75 s the target is set to action 0 and remembered as the carried item
				// once; at 1.25 s the carrying stance begins.
				if (index_RAMASSE<0)
				{
					GameController.MissileLockSystem.SetAction(index_GROUND_TARGET,id_GROUND_TARGET,0);
					index_RAMASSE=index_GROUND_TARGET;
					id_RAMASSE=id_GROUND_TARGET;
				}
				if (VarF[0]>1.25f)
					choisi_etat_static_bidon();
			}
			break;
		case StateRobot.ETAT_ROBOT_STATIC_BIDON:
			//
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*10);
			DistanceToEarth=17;
			manage_heros_gravity(TD);	
			// Carrying: fire throws; walking is allowed only while progression is inside the
			// ground zone in that direction.
			if (Valid_GROUND_TARGET)
			{
				Valid_GROUND_TARGET_display=true;
			}
			ProbingDistance=0;
			ALTITUDE_ACTION_PERMISE=30;
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=1;
				choisi_etat_lance_bidon();
			}
			else if ((AccUpDown>0.5f) && (GameController.Heros_Progression>GameController.GroundZoneStart))
			{
				choisi_etat_marche_bidon();
			}
			else if ((AccUpDown<-0.5f) && (GameController.Heros_Progression<GameController.GroundZoneEnd))
			{
				choisi_etat_marche_bidon();
			}		
			else if (Mathf.Abs(AccLeftRight)>0.5f)
			{
				choisi_etat_marche_bidon();
			}
			break;
		case StateRobot.ETAT_ROBOT_MARCHE_BIDON:
			// Walking with the item: leaving the zone bounds drops back to the carrying stance.
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			Valid_GROUND_TARGET_display=true;
			ALTITUDE_ACTION_PERMISE=30;
			DistanceToEarth=17;
			manage_heros_gravity(TD);	
			if ((GameController.Heros_Progression>=GameController.GroundZoneEnd) || (GameController.Heros_Progression<=GameController.GroundZoneStart))
				choisi_etat_static_bidon();
			else if (((Joy&1)!=0)  && (GameController.Heros_CanShoot) && (HeroFrozen<=0) )
			{
				JoyRebond|=1;
				choisi_etat_lance_bidon();
			}
			else
			{
				Speed.x=0;
				// Speed is 20 per unit of up/down tilt; side tilt only turns the hero.
				Speed.z=AccUpDown*-20;
				if ((Mathf.Abs(AccLeftRight)>0.5f))
				{
					ManageSelfRotation(AccLeftRight);
					ProbingDistance=Mathf.Abs(AccLeftRight);
					DoUpdateLightSaber=true;
				}
				else if ((Mathf.Abs(AccUpDown)>0.5f))
				{
				}
				else
				{
					choisi_etat_static_bidon();					
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_LANCE_BIDON:
			// Throw: at 0.5 s the hero lunges at 200 and releases the item with action 1; standing
			// again at 1 s.
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*10);
			manage_heros_gravity(TD);	
			Valid_GROUND_TARGET_display=true;
			ProbingDistance=10;
			ALTITUDE_ACTION_PERMISE=30;
			DistanceToEarth=17;
			VarF[0]+=TD;
			if ((VarF[0]>0.5f)&&(Cpt==0))
			{
				Speed.z=200;
				Cpt++;
				GameController.MissileLockSystem.SetAction(index_RAMASSE,id_RAMASSE,1);
				index_RAMASSE=-1;
			}
			if (VarF[0]>1.0f)
			{
				choisi_etat_static();
			}
			break;
		case StateRobot.ETAT_ROBOT_CHOC_GROUND:
			// Any ground shock while carrying releases the item.
			if (index_RAMASSE>=0)
			{
				// ON JETTE REELLEMENT LE BIDON;
				GameController.MissileLockSystem.SetAction(index_RAMASSE,id_RAMASSE,1);
				index_RAMASSE=-1;
			}
			DistanceToEarth=17;
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*1.0f);					
			manage_heros_gravity(TD);	
			if (anime.isPlaying==false)
			{
				choisi_etat_static();
			}
			break;
		case StateRobot.ETAT_ROBOT_CHOC_FLAMME_GROUND:
			// Ground flame shock: braking is doubled with feet down. Getting up needs the
			// animation over, forward speed under 20 and feet down.
			Touchable=false;
			VarF[0]-=TD;
			if (VarF[0]>0)
			{
				// ALPHA
				draw_flamme(VarF[0]);     
				if ((GameController.VblCounter_Display&1)==0)
				{
					Flat_R=0.5f+VarF[0];
					Flat_G=0;
					Flat_B=0;
				}
				else
				{
					Flat_R=0.5f+VarF[0];
					Flat_G=0.5f+VarF[0];
					Flat_B=0;
				}
			}
			
			if (index_RAMASSE>=0)
			{
				// ON JETTE REELLEMENT LE BIDON;
				GameController.MissileLockSystem.SetAction(index_RAMASSE,id_RAMASSE,1);
				index_RAMASSE=-1;
			}
			DistanceToEarth=17;
			if (FeetOnGround)
				Speed=Vector3.Lerp(Speed,Vector3.zero,TD*2.0f);					
			else
				Speed=Vector3.Lerp(Speed,Vector3.zero,TD*1.0f);					
			manage_heros_gravity(TD);	
			if ((anime.isPlaying==false)&&(Mathf.Abs(Speed.z)<20)&&(FeetOnGround==true))
			{
				choisi_etat_releve();
			}
			break;
		case StateRobot.ETAT_ROBOT_RELEVE:
			// Two seconds getting up, then 2000 ms of invincibility and the ground camera.
			Touchable=false;
			Speed=Vector3.zero;
			VarF[0]+=TD;
			manage_heros_gravity(TD);	
			DistanceToEarth=17;
			if (VarF[0]>2)
			{
				Invicible=2000;
				choisi_etat_static();
				SetCameraGameGround();
			}
			break;
		case StateRobot.ETAT_ROBOT_SUPER_EM:
			// Uses TR throughout, so it advances at its own rate. A looping sound starts silent at
			// half pitch on the first frame, then rises by 0.3 volume and 1 pitch per unit of
			// VarF[0].
			GameController.Heros_Draw_Cinema=true;

			NormalMovement=false;
			Touchable=false;
			Speed=Vector3.zero;
			VarF[0]+=TR;
			if (OnGround)
			{
				manage_heros_gravity(TR);	
				DistanceToEarth=17;
			}
			
			
			if ( Cpt==0) 
			{
				audio.clip=GameController.GCO.SOUND_loop20;
				audio.loop=true;
				audio.pitch=0.5f;
				audio.volume=0;
				audio.Play();
				Cpt=1;
			}
			if (Cpt==1)
			{
				audio.volume=VarF[0]*0.3f;
				audio.pitch=0.5f+VarF[0];
			}
			
			
			// Every 16th display frame there is a 70% chance of a crackle at one of two pitches.
			if (((GameController.VblCounter_Display&15)==0)&&(Random.value>0.3f))
			{
				if (Random.value>=0.5f)
				{
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_electro,VarF[0]*0.3f, 0.5f+VarF[0]);
				}
				else
				{
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_electro,VarF[0]*0.3f, 1+VarF[0]);
				}
			}
			// White flash on even frames, capped at 1, while GVs.Etat is below 2.
			if (((GameController.VblCounter_Display&1)==0) && (GVs.Etat<2))
			{
				float qq=VarF[0];
				if (qq>1.0f)
					qq=1.0f;
				Flat_R=qq;
				Flat_G=qq;
				Flat_B=qq;
			}
			
			GameController.TheCameraScript.SetCameraCinema(new Vector3(0,-20+VarF[0]*5,MinDistanceKick+VarF[0]*5),Vector3.zero,MinDistanceRamasse*VarF[0],20,20,36);
			
			
			// The effect ends when GVs.Etat is 2: the loop is replaced by an explosion, slow
			// motion is switched off, 2000 ms of invincibility is granted, and the hero resumes
			// standing or flying according to OnGround.
			if (GVs.Etat==2)
			{
				audio.Stop();
				audio.loop=false;
				audio.pitch=1.0f;
				audio.volume=1.0f*GameController.DataOption.SfxVolume;
				audio.clip=GameController.GCO.SOUND_explo;
				audio.Play();
				Invicible=2000;
				GameController.HalfSlowMotion=false;
				if (OnGround)
				{
					choisi_etat_static();
					SetCameraGameGround();
				}
				else
				{
					choisi_etat_flying();
					SetCameraGameFly();
				}
				GameController.TheCameraScript.SetCameraChoc3D(PosHeros,3,3);
				GameController.Heros_Draw_Cinema=false;
			}
			break;
		case StateRobot.ETAT_ROBOT_SUPER_LIGHTNING:
			// Charges like the EM weapon for 5 s, then Cpt=2 restores the game camera and a ray
			// strike is inserted every 8th display frame, passing true while under 6.5 s; the
			// state ends at 10 s.
			GameController.Heros_Draw_Cinema=true;

			NormalMovement=false;
			Touchable=false;
			Speed=Vector3.zero;
			VarF[0]+=TR;
			if (OnGround)
			{
				manage_heros_gravity(TR);	
				DistanceToEarth=17;
			}
			
			
			
			
			if ( Cpt==0) 
			{
				audio.clip=GameController.GCO.SOUND_loop20;
				audio.loop=true;
				audio.pitch=0.5f;
				audio.volume=0;
				audio.Play();
				Cpt=1;
			}
			if (Cpt==1)
			{
				audio.pitch=0.5f+VarF[0];
				audio.volume=VarF[0]*0.3f;
				if (VarF[0]>5.0f)
				{
					audio.volume=0;
					Cpt=2;
					audio.Stop();
					
					GameController.HalfSlowMotion=false;
					if (OnGround)
					{
						SetCameraGameGround();
					}
					else
					{
						SetCameraGameFly();
					}
					
					
				}
			}
			if (Cpt<2)
				GameController.TheCameraScript.SetCameraCinema(new Vector3(0,-20+VarF[0]*4,-50),Vector3.zero,270-VarF[0]*MinDistanceRamasse,20,20,36);
			
			
			if (((GameController.VblCounter_Display&7)==0) && (Cpt==2))
			{
				GameController.InsertRayStrike((VarF[0]<6.5f));
				
				
			}
			
			
			// Blue tint on even frames, capped at 1, with red and green at half.
			if (((GameController.VblCounter_Display&1)==0) )
			{
				float qq=VarF[0];
				if (qq>1.0f)
					qq=1.0f;
				
				
				Flat_B=qq;
				Flat_G=qq*0.5f;
				Flat_R=qq*0.5f;
			}
			
			
			if (VarF[0]>=10)
			{
				audio.Stop();
				audio.loop=false;
				audio.pitch=1.0f;
				audio.volume=1.0f*GameController.DataOption.SfxVolume;
				audio.clip=GameController.GCO.SOUND_explo;
				audio.Play();
				Invicible=2000;
				if (OnGround)
				{
					choisi_etat_static();
					SetCameraGameGround();
				}
				else
				{
					choisi_etat_flying();
					SetCameraGameFly();
				}
				GameController.TheCameraScript.SetCameraChoc3D(PosHeros,3,3);
				GameController.Heros_Draw_Cinema=false;
			}
			break;
		case StateRobot.ETAT_ROBOT_CHOOSE_WEAPON:
			// Weapon picker, driven by TR. Icon i starts sliding after (3-i)*0.2 s toward x 248,
			// 632 or 1016, so icon 2 appears first at 0.2 s and icon 0 last at 0.6 s.
			GameController.Heros_Draw_Weapon=true;
			NormalMovement=false;
			Touchable=false;
			Speed=Vector3.zero;
			VarF[0]+=TR;
			VarF[7]+=TR;
			// OneNotOpen stays true only if every icon has started and is within 1 pixel of its
			// target; then Cpt becomes 1 and selection opens.
			bool OneNotOpen=true;
			for (int i=0;i<3;i++)
			{
				float CpOS=3-i;
				CpOS*=0.2f;
				float PosX=248+i*384;
				if (VarF[0]>CpOS)
				{
					VarF[1+i]=Mathf.Lerp(VarF[1+i],PosX,TR*4);
					bool ObCheck=draw_icon_weapon(VarF[1+i],i,Cpt);
					// Touch: the first tap on an icon selects it and a second tap on the selected
					// icon confirms; TouchRebond keeps one touch from doing both.
					if (Cpt==1)
					{
						if (ObCheck)
						{
							if (CurrentChoix==i)
							{
								Cpt=2;
								VarF[5]=1.5f;
								Choix=CurrentChoix;
								GameController.PlayExtra2D(GameController.GCO.SOUND_get_bonus2,1.0f,1.0f);
								GameController.PlayExtra2D(GameController.GCO.SOUND_get_bonus2,1.0f,0.7f);
							}
							else
							{
								CurrentChoix=i;
								GameController.PlayExtra2D(GameController.GCO.SOUND_button,1.0f,1.0f);
								VarF[7]=0.5f;
							}
							TheJoyScript.TouchRebond=true;
						}
					}
					if (VarF[1+i]+1.0f<PosX) 
						OneNotOpen=false;
				}
				else
				{
					OneNotOpen=false;
				}
			}
			if ((OneNotOpen) && (Cpt==0))
			{
				Cpt=1;
			}
			// A countdown shows while choosing; VarF[5] drops by TR in phase 1 and after
			// confirming, and reaching zero closes the picker.
			if (Cpt<2)
			{
				draw_icon_time(0.5f*1280,0.10f*640,(int)VarF[5]);
			}
			
			// The back icon acts as choice 3: selecting it and tapping again sets the countdown to
			// 0, closing the picker without assigning Choix.
			if (Cpt==1)
			{
				VarF[5]-=TR;
				bool ObCheck=draw_icon_back(209,700,Cpt);
				if (ObCheck)
				{
					if (CurrentChoix==3)
					{
						VarF[5]=0;
						GameController.PlayExtra2D(GameController.GCO.SOUND_get_bonus2,1.0f,1.0f);
						GameController.PlayExtra2D(GameController.GCO.SOUND_get_bonus2,1.0f,0.7f);
					}
					else
					{
						CurrentChoix=3;
						TheJoyScript.TouchRebond=true;
						GameController.PlayExtra2D(GameController.GCO.SOUND_button,1.0f,1.0f);
						VarF[7]=0.5f;
					}
				}
			}
			if (Cpt==2)
			{
				VarF[5]-=TR;
			}
			// Buttons: left and right cycle the choice and bit 1 confirms. Confirming choice 3
			// closes at once; any other choice is stored in Choix with a 1.5 s countdown.
			if (Cpt==1)
			{
				if (((Joy&BUTTON_LEFT)!=0))
				{
					JoyRebond|=BUTTON_LEFT;
					previous_icon_choice();
				}
				if (((Joy&BUTTON_RIGHT)!=0))
				{
					JoyRebond|=BUTTON_RIGHT;
					next_icon_choice();
				}
				if (((Joy&1)!=0))
				{
					JoyRebond|=1;
					GameController.PlayExtra2D(GameController.GCO.SOUND_get_bonus2,2.0f,1.0f);
					GameController.PlayExtra2D(GameController.GCO.SOUND_get_bonus2,2.0f,0.7f);
					if (CurrentChoix==3)
					{
						VarF[5]=0;
					}
					else
					{
						Choix=CurrentChoix;
						Cpt=2;
						VarF[5]=1.5f;
					}
				}
			}
			
			if (OnGround)
			{
				manage_heros_gravity(TR);
				DistanceToEarth=17;
			}
			GameController.TheCameraScript.SetCameraCinema(new Vector3(0,10,30),Vector3.zero,270- 3*VarF[0],20,20,36);
			// Closing: slow motion off, held buttons ignored until released, movement state and
			// camera restored, ice removed. A Choix of 0, 1 or 2 uses one stock of that weapon and
			// starts it.
			if (VarF[5]<=0)
			{
				GameController.SlowMotion=false;
				
				GameController.SetNormalMusicVolume();
				
				JoyRebond=0xFFFFFFFF;
				if (OnGround)
				{
					choisi_etat_static();
					SetCameraGameGround();
				}
				else
				{
					choisi_etat_flying();
					SetCameraGameFly();
				}
				if (HeroFrozen>0)
					StopIce();
				GameController.Heros_Draw_Weapon=false;
				if ((Choix>=0) && (Choix<3))
				{
					GameController.Heros_Super_Weapon[Choix]--;
				}
				if (Choix==0)
				{
					choisi_etat_super_em();
				}
				if (Choix==1)
				{
					choisi_etat_super_lightning();
				}
				if (Choix==2)
				{
					StartCannon();
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS:
			// Boss introduction. The door value VarF[1] falls 1000 per second; at zero the versus
			// screen starts with a flash VarF[2] of 16 that decays at rate 2, then VarF[3] shrinks
			// 3 per second to 1 and the boss music starts.
			GameController.Heros_Draw_Boss=true;
			NormalMovement=false;
			Touchable=false;
			Speed=Vector3.zero;
			if (OnGround)
			{
				manage_heros_gravity(TR);
				DistanceToEarth=17;
			}
			VarF[2]=Mathf.Lerp(VarF[2],0,TR*2);
			draw_porte();
			if (Cpt==0)
			{
				VarF[1]-=1000*TR;
				if (VarF[1]<=0)
				{
					VarF[1]=0;
					Cpt=1;
					VarF[2]=16;
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,1.0f,0.7f);
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_explo,1.0f,1.0f);                  
				}
			}
			if (Cpt>=1)
			{
				draw_vs();
			}
			if (Cpt==1)
			{
				VarF[3]-=3f*TR;
				if (VarF[3]<=1.0f)
				{
					VarF[3]=1.0f;
					VarF[2]=16;
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,1.0f,1.0f);
					Cpt=2;
					GameController.PlayMusic(GameController.MUSIC.MUSIC_boss,false);
				}
			}
			// One second into phase 2 the voice for StageLevel 10, 20, 30, 40 or 50 is set; for
			// any other level the clip already loaded is played.
			if ((Cpt==2)&&(VarF[0]>1.0f))
			{
				Cpt=3;
				if (StageLevel==10)
					audio.clip=GameController.GCO.SOUND_minosVSorbis;
				if (StageLevel==20)
					audio.clip=GameController.GCO.SOUND_minosVSalmas;
				if (StageLevel==30)
					audio.clip=GameController.GCO.SOUND_minosVSkaliya;
				if (StageLevel==40)
					audio.clip=GameController.GCO.SOUND_minosVSdrakein;
				if (StageLevel==50)
					audio.clip=GameController.GCO.SOUND_minosVSexteros;
				audio.volume=1.0f*GameController.DataOption.SfxVolume;
				audio.pitch=1.0f;
				audio.Play();
			}
			if (Cpt>=2)
			{
				VarF[0]+=TR;
			}
			GameController.TheCameraScript.SetCameraCinema(new Vector3(-VarF[1]*0.1f,0,MinDistanceKick),new Vector3(0,0,VarF[1]*0.1f),270,20,20,36);
			// The introduction ends 6 s after phase 2 began.
			if (VarF[0]>=6)
			{
				GameController.SlowMotion=false;
				GameController.Heros_Draw_Boss=false;
				if (OnGround)
				{
					choisi_etat_static();
					SetCameraGameGround();
				}
				else
				{
					choisi_etat_flying();
					SetCameraGameFly();
				}
			}
			break;
		case StateRobot.ETAT_ROBOT_PUNCH:
			// Punch combo: the first valid target becomes the lock-on. While that same target is
			// current the turn rate is 5, otherwise 1.
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			Valid_GROUND_TARGET_display=true;
			if ((index_GROUND_TARGET_lock_on==-1) && (Valid_GROUND_TARGET))
			{
				index_GROUND_TARGET_lock_on=index_GROUND_TARGET;
				id_GROUND_TARGET_lock_on=id_GROUND_TARGET;
			}
			if ((index_GROUND_TARGET!=index_GROUND_TARGET_lock_on) || (id_GROUND_TARGET!=id_GROUND_TARGET_lock_on))
			{
				ProbingDistance=1;
			}
			else
			{
				ProbingDistance=5;
			}
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*1.0f);					
			manage_heros_gravity(TD);
			DistanceToEarth=17;
			VarF[0]+=TD;
			// VirtualHasRun is set once the virtual hit volume has run more than 2 frames,
			// EnchainementCollided once VCs.AllTimeCollided() is true. A step chains only if fire
			// was pressed during it and its hit connected.
			if (VCs!=null)
			{
				if (VCs.FrameRun>2)
				{
					VirtualHasRun=true;
				}
				if (VCs.AllTimeCollided())
				{
					EnchainementCollided=true;
				}
			}
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=1;
				WantEnchainement=true;
			}
			//
			switch(NumeroKick)
			{
				// Step 0: whoosh at 0.1 s, hit volume on the left hand from 0.1 s until the
				// decision at 0.3 s, which leads to the next punch with a forward step of
				// MinDistanceRamasse or a quick return to static.
				case 0:
					if ((VarF[0]>0.1f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.5f);
						sound_hu();
						Cpt=1;
					}
					if ((VarF[0]>0.3f)&&(VirtualHasRun))
					{
						if ((WantEnchainement==true)&&(EnchainementCollided==true))
						{
							ReleaseVirtualCollision(true);
							heros_animation_punch2();
							NumeroKick++;
							WantEnchainement=false;
							EnchainementCollided=false;
							VirtualHasRun=false;
							Speed.z=MinDistanceRamasse;
						}
						else
						{
							choisi_etat_static_fast(false);
						}
						VarF[0]=0;
						Cpt=0;
					}
					else if (VarF[0]>0.1f)
					{
						SetVirtualCollision(LHand.transform.position,8,15.0f,1.0f,0,1,0.1f);
					}
					break;
				case 1:
					if ((VarF[0]>0.2f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.45f);
						Cpt=1;
						sound_hu();
					}
					if ((VarF[0]>0.5f)&&(VirtualHasRun))
					{
						if ((WantEnchainement==true)&&(EnchainementCollided==true))
						{
							ReleaseVirtualCollision(true);
							heros_animation_punch3();
							NumeroKick++;
							WantEnchainement=false;
							EnchainementCollided=false;
							VirtualHasRun=false;
							Speed.z=MinDistanceRamasse;
						}
						else
						{
							choisi_etat_static();
						}
						VarF[0]=0;
						Cpt=0;
					}
					else if (VarF[0]>0.2f)
					{
						SetVirtualCollision(DummyWeapon.transform.position,8,15.0f,1.0f,0,1,0.1f);
					}
					break;
				// Final step: whoosh at 0.4 s, hop with gravity 70 and forward push at 0.7 s, hit
				// volume from 0.5 s with one camera shock on the first connect, and static at 1 s.
				case 2:
					if ((VarF[0]>0.4f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.5f,0.35f);
						sound_hu();
						Cpt=1;
					}
					if ((VarF[0]>0.7)&&(Cpt==1))
					{
						HerosGravity=70;
						Speed.z=MinDistanceRamasse;
						Cpt=2;
					}
					if ((VarF[0]>1.0f)&&(VirtualHasRun))
					{
						ReleaseVirtualCollision(true);
						choisi_etat_static();
					}
					else if (VarF[0]>0.5)
					{
						SetVirtualCollision(DummyWeapon.transform.position,8+256,15.0f,1.0f,0,0,0.1f);
						if ((EnchainementCollided) &&(HeatWaveFlag==false))
						{
							GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
							HeatWaveFlag=true;
						}
					}
					break;
			}
			break;
		// Second combo set with four steps; timings differ but the chaining rules match the first
		// set.
		case StateRobot.ETAT_ROBOT_PUNCH2:
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			Valid_GROUND_TARGET_display=true;
			if ((index_GROUND_TARGET_lock_on==-1) && (Valid_GROUND_TARGET))
			{
				index_GROUND_TARGET_lock_on=index_GROUND_TARGET;
				id_GROUND_TARGET_lock_on=id_GROUND_TARGET;
			}
			if ((index_GROUND_TARGET!=index_GROUND_TARGET_lock_on) || (id_GROUND_TARGET!=id_GROUND_TARGET_lock_on))
			{
				ProbingDistance=1;
			}
			else
			{
				ProbingDistance=5;
			}
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*1.0f);					
			manage_heros_gravity(TD);
			DistanceToEarth=17;
			VarF[0]+=TD;
			if (VCs!=null)
			{
				if (VCs.FrameRun>2)
				{
					VirtualHasRun=true;
				}
				if (VCs.AllTimeCollided())
				{
					EnchainementCollided=true;
				}
			}
			if (((Joy&1)!=0) && (GameController.Heros_CanShoot) && (HeroFrozen<=0))
			{
				JoyRebond|=1;
				WantEnchainement=true;
			}
			//
			switch(NumeroKick)
			{
				case 0:
					if ((VarF[0]>0.43f)&&(Cpt==0)) 
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.5f);
						sound_hu();
						Speed.z=70;
						Cpt=1;
					}
					if ((VarF[0]>0.82f)&&(VirtualHasRun))
					{
						if ((WantEnchainement==true)&&(EnchainementCollided==true))
						{
							ReleaseVirtualCollision(true);
							heros_animation_punch2b();
							NumeroKick++;
							WantEnchainement=false;
							EnchainementCollided=false;
							VirtualHasRun=false;
						}
						else
						{
							choisi_etat_static_fast(false);
						}
						VarF[0]=0;
						Cpt=0;
					}
					else if (VarF[0]>0.61f)
					{
						SetVirtualCollision(Head.transform.position,8,15.0f,1.0f,0,1,0.1f);
					}
					break;
				case 1:
					if ((VarF[0]>0.2f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.45f);
						Cpt=1;
						sound_hu();
					}
					if ((VarF[0]>0.4f)&&(Cpt==1))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.45f);
						Cpt=2;
						sound_hu();
					}
					if ((VarF[0]>0.65f)&&(VirtualHasRun))
					{
						if ((WantEnchainement==true)&&(EnchainementCollided==true))
						{
							ReleaseVirtualCollision(true);
							heros_animation_punch3b();
							NumeroKick++;
							WantEnchainement=false;
							EnchainementCollided=false;
							VirtualHasRun=false;
							Speed.z=MinDistanceRamasse;
						}
						else
						{
							choisi_etat_static();
						}
						VarF[0]=0;
						Cpt=0;
					}
					else if (VarF[0]>0.28f)
					{
						SetVirtualCollision(LHand.transform.position,8,15.0f,1.0f,0,1,0.1f);
					}
					break;
				case 2:
					if ((VarF[0]>0.3f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.45f);
						Cpt=1;
						sound_hu();
					}
					if ((VarF[0]>0.5f)&&(VirtualHasRun))
					{
						if ((WantEnchainement==true)&&(EnchainementCollided==true))
						{
							ReleaseVirtualCollision(true);
							heros_animation_punch4b();
							NumeroKick++;
							WantEnchainement=false;
							EnchainementCollided=false;
							VirtualHasRun=false;
							Speed.z=MinDistanceRamasse;
						}
						else
						{
							choisi_etat_static();
						}
						VarF[0]=0;
						Cpt=0;
					}
					else if (VarF[0]>0.3f)
					{
						SetVirtualCollision(DummyWeapon.transform.position,8,15.0f,1.0f,0,1,0.1f);
					}
					break;
				// Step 3: the hop needs Cpt 1, which is only set at 0.9 s, so hop and whoosh
				// happen on the same frame.
				case 3:
					if ((VarF[0]>0.9f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.5f,0.35f);
						sound_hu();
						Cpt=1;
					}
					if ((VarF[0]>0.7)&&(Cpt==1))
					{
						HerosGravity=70;
						Speed.z=MinDistanceRamasse;
						Cpt=2;
					}
					if ((VarF[0]>1.5f)&&(VirtualHasRun))
					{
						ReleaseVirtualCollision(true);
						choisi_etat_static();
					}
					else if (VarF[0]>0.9)
					{
						SetVirtualCollision(DummyWeapon.transform.position,8+256,15.0f,1.0f,0,0,0.1f);
						if ((EnchainementCollided) &&(HeatWaveFlag==false))
						{
							GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
							HeatWaveFlag=true;
						}
					}
					break;
			}
			break;
		// Running punch: slows gently until it connects. The hit volume is active during the first
		// second while still moving, and a connect stops the hero with a shake.
		case StateRobot.ETAT_ROBOT_RUN_PUNCH:
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			Valid_GROUND_TARGET_display=true;
			if (HeatWaveFlag==false)
				Speed=Vector3.Lerp(Speed,Vector3.zero,TD*0.5f);					
			else
				Speed=Vector3.Lerp(Speed,Vector3.zero,TD*1.0f);					
			manage_heros_gravity(TD);
			DistanceToEarth=17;
			VarF[0]+=TD;
			if (VarF[0]<=0.5f)
			{
				ProbingDistance=5;
			}
			else
			{
				ProbingDistance=1;
			}
			if ((VarF[0]<1.0f)&&(HeatWaveFlag==false)&&(Speed.magnitude>1))
			{
				SetVirtualCollision(DummyWeapon.transform.position,2+256,5.0f,0.1f,0,1,0.1f);
				if ((VCs!=null) && (VCs.AllTimeCollided()) && (HeatWaveFlag==false))
				{
					GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
					Speed=Vector3.zero;
					HeatWaveFlag=true;
				}
			}
			float ZValue=VarF[0];
			if (ZValue>1.0f) 
				ZValue=1.0f;
			// The cinematic camera swings toward +45 or -45 depending on Cpt; the state ends at
			// 1.2 s.
			if (Cpt==0)
			{
				GameController.TheCameraScript.SetCameraCinema(new Vector3(0,20+ZValue*0,-40-ZValue*0),new Vector3(0,0,10+10*ZValue),45*ZValue,20,20,36);
			}
			else
			{
				GameController.TheCameraScript.SetCameraCinema(new Vector3(0,20+ZValue*0,-40-ZValue*0),new Vector3(0,0,10+10*ZValue),-45*ZValue,20,20,36);
			}
			if (VarF[0]>=1.2f)
			{
				Speed=Vector3.zero;
				SetCameraGameGround();
				choisi_etat_static();
			}
			break;
		// Kick combo, like the punches, except that fire chains regardless of Heros_CanShoot and
		// freezing.
		case StateRobot.ETAT_ROBOT_KICK:
			Valid_GROUND_TARGET=GameController.MissileLockSystem.DoWeHaveTargetGROUND(0,MinDistanceOffensive,MinAngle,ref index_GROUND_TARGET,ref id_GROUND_TARGET,ref q_GROUND_TARGET);
			Valid_GROUND_TARGET_display=true;
			if ((index_GROUND_TARGET_lock_on==-1) && (Valid_GROUND_TARGET))
			{
				index_GROUND_TARGET_lock_on=index_GROUND_TARGET;
				id_GROUND_TARGET_lock_on=id_GROUND_TARGET;
			}
			if ((index_GROUND_TARGET!=index_GROUND_TARGET_lock_on) || (id_GROUND_TARGET!=id_GROUND_TARGET_lock_on))
			{
				ProbingDistance=1;
			}
			else
			{
				ProbingDistance=5;
			}
			Speed=Vector3.Lerp(Speed,Vector3.zero,TD*1.0f);					
			manage_heros_gravity(TD);
			DistanceToEarth=17;
			VarF[0]+=TD;
			if (VCs!=null)
			{
				if (VCs.FrameRun>2)
				{
					VirtualHasRun=true;
				}
				if (VCs.AllTimeCollided())
				{
					EnchainementCollided=true;
				}
			}
			if (((Joy&1)!=0))
			{
				JoyRebond|=1;
				WantEnchainement=true;
			}
			//
			switch(NumeroKick)
			{
				case 0:
					if ((VarF[0]>0.1f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.5f,0.5f);
						sound_hu();
						Cpt=1;
					}
					if ((VarF[0]>0.5f)&&(VirtualHasRun))
					{
						if ((WantEnchainement==true)&&(EnchainementCollided==true))
						{
							ReleaseVirtualCollision(true);
							heros_animation_kick2();
							NumeroKick++;
							WantEnchainement=false;
							EnchainementCollided=false;
							VirtualHasRun=false;
							Speed.z=MinDistanceRamasse;
						}
						else
						{
							choisi_etat_static_fast(true);
						}
						VarF[0]=0;
						Cpt=0;
					}
					else if (VarF[0]>0.2f)
					{
						SetVirtualCollision(FootL.transform.position,10,15.0f,1.0f,0,1,0.1f);
					}
					break;
				case 1:
					if ((VarF[0]>0.1f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.45f);
						sound_hu();
						Cpt=1;
					}
					if ((VarF[0]>1.0f)&&(VirtualHasRun))
					{
						if ((WantEnchainement==true)&&(EnchainementCollided==true))
						{
							ReleaseVirtualCollision(true);
							heros_animation_kick3();
							NumeroKick++;
							WantEnchainement=false;
							EnchainementCollided=false;
							VirtualHasRun=false;
							Speed.z=MinDistanceRamasse;
						}
						else
						{
							choisi_etat_static();
						}
						VarF[0]=0;
						Cpt=0;
					}
					else if (VarF[0]>0.4f)
					{
						SetVirtualCollision(FootR.transform.position,10,15.0f,1.0f,0,1,0.1f);
					}
					break;
				case 2:
					if ((VarF[0]>0.1f)&&(Cpt==0))
					{
						GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_fouit,0.4f,0.5f);
						sound_hu();
						Cpt=1;
					}
					if ((VarF[0]>1.0f)&&(VirtualHasRun))
					{
						ReleaseVirtualCollision(true);
						choisi_etat_static();
					}
					else if (VarF[0]>0.4f)
					{
						
						
						// Last kick: its hit volume opens at 0.4 s, and the forward push is
						// applied once, guarded by Cpt.
						SetVirtualCollision(FootR.transform.position,15+256,15.0f,1.0f,0,0,0.1f);
						if (Cpt==1)
						{
							Speed.z=MinDistanceRamasse;
							Cpt=2;
						}
						if ((EnchainementCollided)&&(HeatWaveFlag==false))
						{
							GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
							HeatWaveFlag=true;
						}
					}
					break;
			}
			break;
		}
		//
		// GERE LES COEFS DE DEMONSTRATION
		if (ModeBoss)
		{
			// Boss mode scales the speed axes by position-dependent coefficients, forward speed
			// only when positive.
			NormalMovement=false;
			if (Speed.z>0) Speed.z*=CoefSpeedZBoss(PosHeros);
			Speed.y*=CoefSpeedYBoss(PosHeros,Speed.y);
			Speed.x*=CoefSpeedXBoss(PosHeros,Speed.x);
		}
		// Rotation is set from this frame's orientation before PosHeros moves; the buggy adds its
		// own terrain rotation between the two.
		if (OnBuggy)
		{
			transform.rotation=CurrentOrientation*BuggyRotation*Quaternion.Euler(ExtraRotation);
		}
		else
		{
			transform.rotation=CurrentOrientation*Quaternion.Euler(ExtraRotation+PosExtraRotation);
		}
		//
		if (OnGround && (OnTourelle==false))
		{
			// Gate clamps keep the hero inside the ground zone; StaticFightCpt decays here and is
			// re-armed to 2 near a target further down.
			GameController.TheGroundGateScript.ClampGate(ref PosHeros,MinDistanceKick,true);
			GameController.TheGroundGateScript.ClampGateStart(ref PosHeros,MinDistanceKick,true);
			StaticFightCpt-=TD;
			if (StaticFightCpt<0) StaticFightCpt=0;
		}
		// Speed is in the hero's local frame: 80 forward at TD 0.02 moves 1.6 units along
		// CurrentOrientation's forward axis.
		PosHeros+=CurrentOrientation*Speed*TD;
		
		//
		// POUR VERIFIER LES COLLISONS D'ABORD ON CALCULE
		GameController.pathManager.UpdatePathData(ref pathData,PosHeros);
		GameController.pathManager.UpdatePathData(ref pathDataInFront,PosHeros+pathData.pathPlane.localToWorldRotation*new Vector3(0,0,AutoPilotZ));
		// PreviousPosHeros starts as the moved position and is corrected by the path collision
		// through ref. The returned flags block negative x (1), positive x (2), positive y (4) and
		// negative y (8), as handled below.
		Vector3 PreviousPosHeros=PosHeros;
		Vector3 Correction=Vector3.zero;
		float Force=0;
		bool IsChocPathInfo=false;
		bool IsChocPathInfo1=false;
		uint ChocPathInfo=0;
		int VirtSide=-1;      
		if (NormalMovement)
		{
			if (OnGround)
			{
				float SizeBox;
				if (OnSkate)
					SizeBox=0.3f;
				else
					SizeBox=0.9f;
				ChocPathInfo=GameController.pathManager.CollidePathInfoGROUND(pathData,ref PreviousPosHeros,ref pathRelativeXY,SizeBox);
			}
			else
			{
				ChocPathInfo=GameController.pathManager.CollidePathInfo(pathData,ref PreviousPosHeros,ref pathRelativeXY,0.9f);
			}
		}
		// CALCULE LES COLLISIONS AVANTS
		
		if ((Speed.z>0) && (GameController.Heros_Energy>0) && (OnGround==false)
		    && (pathData.pathPlane.radiusX>200) && (pathData.pathPlane.radiusY>200))
		{
			if (NormalMovement)
			{
				if (pathRelativeXY.z<-0.8f)
				{
					VirtSide=2;
					if (pathRelativeXY.w<-0.8f)
					{
						VirtSide=1; 
					}
					if (pathRelativeXY.w>0.8f)
					{
						VirtSide=3; 
					}
				}
				else if (pathRelativeXY.z>0.8f)
				{
					VirtSide=6;
					if (pathRelativeXY.w<-0.8f)
					{
						VirtSide=7; 
					}
					if (pathRelativeXY.w>0.8f)
					{
						VirtSide=5; 
					}
				}
				else
				{
					if (pathRelativeXY.w<-0.8f)
					{
						VirtSide=0; 
					}
					if (pathRelativeXY.w>0.8f)
					{
						VirtSide=4; 
					}
				}
			}
		}
		// The arrow counter restarts only when the direction changes.
		if (VirtSide!=GameController.Heros_Arrow)
		{
			GameController.Heros_Arrow=VirtSide;
			GameController.Heros_Arrow_Cpt=0;
		}
		// INTERPRETATION DES DONNEES
		if (ChocPathInfo>0)
		{
			// Any path push raises the air turn rate to 2 and levels the banking, except on the
			// skate.
			if (OnGround==false)
			{
				ProbingDistance=2;
			}
			if (OnSkate==false)
			{
				ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,10.0f*TD);
			}
			if ((ChocPathInfo&1)>0)
			{
				// On foot on the ground, the world velocity is expressed in the path frame, its
				// negative x is removed and it is converted back, keeping the original vertical
				// speed; on a buggy or skate only a short side timer is set.
				if (OnGround)
				{
					if ((OnBuggy) ||(OnSkate))
					{
						BuggyLateralCollision=0.2f;
					}
					else
					{
						float KeepSpeedZ=Speed.y;
						Vector3 ProjectShip=CurrentOrientation*Speed;
						ProjectShip=Quaternion.Inverse(pathData.pathPlane.localToWorldRotation)*ProjectShip;
						if (ProjectShip.x<0)
							ProjectShip.x=0;
						ProjectShip=pathData.pathPlane.localToWorldRotation*ProjectShip;
						Speed=Quaternion.Inverse(CurrentOrientation)*ProjectShip;
						Speed.y=KeepSpeedZ;
					}
				}
				else if (Speed.x<0)
				{
					// In the air, a narrow path or autopilot just stops sideways speed; otherwise
					// the hero flips away from the wall, and that flip cannot count as a dodge.
					if (pathData.pathPlane.radiusX<400)
					{
						Speed.x=0;
					}
					else if (AutoPilotZ>0)
					{
						Speed.x=0;
					}
					else
					{
						if (audio.isPlaying==false)
						{
							audio.clip=GameController.GCO.SOUND_flip;
							audio.volume=1.0f*GameController.DataOption.SfxVolume;
							audio.pitch=1.0f;
							audio.Play();
						}
						Etat=StateRobot.ETAT_ROBOT_FLIP_RIGHT;				 
						heros_animation_flip_right();
						GameController.Heros_stat_dodge_collision=true;
					}
				}
			}
			// On the other side, positive x is halved instead of removed.
			if ((ChocPathInfo&2)>0)
			{
				if (OnGround)
				{
					if ((OnBuggy) ||(OnSkate))
					{
						BuggyLateralCollision=0.2f;
					}
					else
					{
						float KeepSpeedZ=Speed.y;
						Vector3 ProjectShip=CurrentOrientation*Speed;
						ProjectShip=Quaternion.Inverse(pathData.pathPlane.localToWorldRotation)*ProjectShip;
						if (ProjectShip.x>0)
						{
							ProjectShip.x=ProjectShip.x*0.5f; // ON GARDE 50% DE L'ORIGINAL,
						}
						ProjectShip=pathData.pathPlane.localToWorldRotation*ProjectShip;
						Speed=Quaternion.Inverse(CurrentOrientation)*ProjectShip;
						Speed.y=KeepSpeedZ;
					}
				}
				else if (Speed.x>0)
				{
					if (pathData.pathPlane.radiusX<400)
					{
						Speed.x=0;
					}
					else if (AutoPilotZ>0)
					{
						Speed.x=0;
					}
					else
					{
						if (audio.isPlaying==false)
						{
							audio.clip=GameController.GCO.SOUND_flip;
							audio.volume=1.0f*GameController.DataOption.SfxVolume;
							audio.pitch=1.0f;
							audio.Play();
						}
						Etat=StateRobot.ETAT_ROBOT_FLIP_LEFT;				
						heros_animation_flip_left();
						GameController.Heros_stat_dodge_collision=true;
					}
				}
			}
			// Vertical limits only cancel speed that moves into them.
			if (((ChocPathInfo&4)>0) && (Speed.y>0))
			{
				Speed.y=0;
			}
			if (((ChocPathInfo&8)>0)  && (Speed.y<0))
			{
				Speed.y=0;
			}
			IsChocPathInfo=true;
		}
		// INTERPRETATION DES AUTRES COLLISIONS
		// AVEC POUR PONDERATION QUE LE TEMPS RESTANT POUR LE CHOC ENTRE LA VIRTUELLE ET LE HEROS EN ENLEVANT LA DUREE DE LA CAMERA.
		for (int i=0;i<CurrentOBJCollision;i++)
		{
			// Object contacts are averaged: mean position into Correction and mean penetration
			// into Force.
			Vector3 CurColPos=CurrentOBJCollisionPos[i];
			IsChocPathInfo1=true;
			Correction+=CurColPos;
			Force+=CurrentOBJCollisionPenetration[i];
		}
		if (IsChocPathInfo1)
		{
			Correction/=CurrentOBJCollision;
			Force/=CurrentOBJCollision;
			// If the path also pushed, the goal is the midpoint of the two corrections, moved
			// toward the object mean by Force squared: Force 0.5 gives a quarter of the way.
			if (IsChocPathInfo)
			{
				PreviousPosHeros=(Correction+PreviousPosHeros)*0.5f;          
				Correction=Vector3.Lerp(PreviousPosHeros,Correction,Force*Force);
			}
			// The hero eases toward the goal at a rate proportional to Force; ground rides then
			// run their collision reaction, the bike without forward push while sliding.
			PosHeros=Vector3.Lerp(PosHeros,Correction,TD*Force*MinDistanceRamasse);          
			if ((OnGround) && (OnBike))
			{
				bool UpZMove=true;
				if (Etat==StateRobot.ETAT_ROBOT_SLIDE_BIKE)
				{
					UpZMove=false;
				}
				doBikeCollision(CurrentMaxSpeedZ,TD,UpZMove);
			}
			if ((OnGround) && (OnBuggy))
			{
				doBuggyCollision(CurrentMaxSpeedZ,TD,false);
			}
			if ((OnGround) && (OnSkate))
			{
				doSkateCollision(CurrentMaxSpeedZ,TD,true);
			}
		}
		else if (IsChocPathInfo)
		{
			// Path push alone: ease back to the corrected position at rate 3.
			PosHeros=Vector3.Lerp(PosHeros,PreviousPosHeros,TD*3);        
		}
		//
		if (((CurrentOBJCollision>0)&&(OnGround==false))&&(Booster_Energy>0))
		{
			// Hitting an object while boosting in the air ends the boost with a 2 s flame shock
			// and a push back of -100.
			Booster_Energy=0;
			Etat=StateRobot.ETAT_ROBOT_CHOC_FLAMME;
			heros_animation_impactBig();
			GameController.TheCameraScript.SetCameraChoc(2.0f,2.0f);
			VarF[0]=2;
			Speed.z=-100;
		}
		//
		
		// GERE LE SOL OU LA SPHERE
		if (GameController.TheTerrainScript!=null) // si on a des GROUDWAYS!
		{
			// BaseY comes from the buggy's average when riding it and from the terrain otherwise;
			// the skate roll comes from the terrain tube.
			if (OnBuggy)
				BaseY=TheBuggyScript.AverageBaseY;
			else
				BaseY=GameController.TheTerrainScript.GetBaseY(ref PosHeros); 
			if (OnSkate)
				SkareRotateZ=GameController.TheTerrainScript.LastTubeRotate;
			if (OnGround)
			{
				// On the ground, HerosGravity is a vertical speed added each frame. The hero lands
				// when at or below its hover height and not rising, snapped there quickly except
				// on the turret.
				PosHeros.y=PosHeros.y+HerosGravity*TD;
				if ((PosHeros.y<=BaseY+DistanceToEarth)&&(HerosGravity<=0))
				{
					// A hard landing below -64 shakes the camera on foot; on a buggy only below
					// -96, and on a bike only when landing a jump.
					if (HerosGravity<-64)
					{
						if ((OnBike==false) && (OnBuggy==false) && (OnSkate==false))
						{
							GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.3f,1.0f);
							GameController.TheCameraScript.SetCameraChocHautBas(1.0f,1.0f);
						}
						else
						{
							if ((OnBuggy==true) && (HerosGravity<-96))
							{
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.3f,0.7f);
								GameController.TheCameraScript.SetCameraChocHautBas(3.0f,3.0f);
							}
							if ((OnBike==true) && (Etat==StateRobot.ETAT_ROBOT_JUMP_BIKE))
							{
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.3f,1.0f);
								GameController.TheCameraScript.SetCameraChocHautBas(3.0f,3.0f);
							}
						}
					}
					if (OnTourelle==false)
					{
						PosHeros.y=Mathf.Lerp(PosHeros.y,BaseY+DistanceToEarth,100.0f*TD);
					}
					HerosGravity=0;
					FeetOnGround=true;
				}
				else
				{
					FeetOnGround=false;
				}
			}
			else
			{
				// In the air there is no gravity; the terrain only lifts the hero gently when
				// below the hover height.
				HerosGravity=0;
				if (PosHeros.y<=BaseY+DistanceToEarth)
				{
					PosHeros.y=Mathf.Lerp(PosHeros.y,BaseY+DistanceToEarth,5.0f*TD);
				}
			}
		}
		// While the booster section lies ahead, the hero is pulled toward a point 100 beyond the
		// booster, harder as it nears: 50 units left gives weight 0.75, 200 or more gives 0.
		if (Booster_Energy>0)
		{
			ProbingDistance=10;
			float bz=(BoosterDistance-pathData.pathPlane.distanceOnPath);
			if (bz>0)
			{
				Vector3 AvantPath=BoosterPos+BoosterQuat*(new Vector3(0,0,100)); 
				bz/=(200.0f);
				bz=1.0f-bz;
				if (bz<0) bz=0;
				PosHeros=PosHeros*(1.0f-bz)+AvantPath*bz;
				GameController.TheCameraScript.ModeNoWindow=true;
			}
			else
			{
				PosExtraRotation.z=0;
			}
		}
		//
		
		if ((Valid_GROUND_TARGET) && (OnGround))
		{
			// A ground target is dropped if its lock slot now holds another id or it is beyond the
			// allowed height gap for the state.
			Valid_GROUND_TARGET_punch=false;
			if (GameController.MissileLockSystem.GetLockID(index_GROUND_TARGET)!=id_GROUND_TARGET)
			{
				Valid_GROUND_TARGET=false;
			}
			else
			{
				Vector3 pPos=GameController.MissileLockSystem.GetPositionGROUND(index_GROUND_TARGET,id_GROUND_TARGET);
				if (Mathf.Abs(pPos.y-PosHeros.y)>ALTITUDE_ACTION_PERMISE)
				{
					Valid_GROUND_TARGET=false;
				}
			}
			if (Valid_GROUND_TARGET)
			{
				Vector3 ppPos=GameController.MissileLockSystem.GetPositionGROUND(index_GROUND_TARGET,id_GROUND_TARGET);
				// Within 20 of height and MinDistanceKick of distance the target is in fighting
				// range: StaticFightCpt is set to 2, and a non-zero type marks it punchable.
				if ( (Mathf.Abs(ppPos.y-PosHeros.y)<20)
				    && GameController.MissileLockSystem.GetDistanceHerosGROUND(index_GROUND_TARGET,id_GROUND_TARGET)<MinDistanceKick)
				{
					int ForPunchTest=GameController.MissileLockSystem.GetWhatType(index_GROUND_TARGET,id_GROUND_TARGET);
					if (ForPunchTest!=0)
						Valid_GROUND_TARGET_punch=true;
					StaticFightCpt=2f;
				}
			}
		}
		else
		{
			Valid_GROUND_TARGET_punch=Valid_GROUND_TARGET=false;
		}
		// The target display is only kept while the target stays valid.
		if ((Valid_GROUND_TARGET_display) && (Valid_GROUND_TARGET==false)) 
			Valid_GROUND_TARGET_display=false;
		// SI L'ORIENTATION DEPEND DE LA POSITION SUR LE PATH OU DE LA VALIDATION
		if ((OnGround) && (DoUpdateLightSaber==false) && (Valid_GROUND_TARGET_display==false)
		    && (OnBike==false) && (OnTourelle==false) && (OnBuggy==false) && (OnSkate==false))
		{
			// On foot with no other goal, turn along RunDirection at rate 0.5.
			DoUpdateLightSaber=true;
			ManageSelfRotation(0);
			ProbingDistance=0.5f;
		}
		// Turn goal priority: RunDirection, then the shown ground target, then boss, autopilot or
		// path direction. ProbingDistance is the lerp rate per second here: 5 at TD 0.02 moves 10%
		// of the way.
		if (DoUpdateLightSaber)
		{
			CurrentOrientation=Quaternion.Lerp(CurrentOrientation,RunDirection,TD*ProbingDistance);
		}
		else if (Valid_GROUND_TARGET_display && Valid_GROUND_TARGET)
		{
			CurrentOrientation=Quaternion.Lerp(CurrentOrientation,q_GROUND_TARGET,TD*ProbingDistance);
		}
		else
		{
			//
			Quaternion Target;
			if (ModeBoss)
			{
				// Boss autopilot looks at the pivot raised by PivotBossLookH and drifts to its
				// height.
				if (AutoPilotZ>0)
				{
					Vector3 vv=PivotBoss;
					vv.y=vv.y+PivotBossLookH;
					Target=Quaternion.LookRotation(vv-PosHeros);
					PosHeros.y=Mathf.Lerp(PosHeros.y,vv.y,TD*0.2f);
					ProbingDistance=0.5f;
				}
				else if (PivotLateral==false)
				{
					Target=Quaternion.LookRotation(new Vector3(PivotBoss.x-PosHeros.x,0,PivotBoss.z-PosHeros.z));
				}
				else
				{
					Target=pathData.pathPlane.localToWorldRotation;
				}
			}
			else if (AutoPilotZ>0)
			{
				// Autopilot looks at the path centre AutoPilotZ ahead, flattened on the ground.
				if (OnGround)
				{
					Vector3 Look=pathDataInFront.pathPlane.planeCenter-PosHeros;
					Look.y=0;
					Target=Quaternion.LookRotation(Look,ProbingDirection);        
					ProbingDistance=2;
				}
				else
				{
					Target=Quaternion.LookRotation(pathDataInFront.pathPlane.planeCenter-PosHeros,pathData.pathPlane.localToWorldRotation*ProbingDirection);        
					ProbingDistance=2;
				}
			}
			else
			{
				Target=pathData.pathPlane.localToWorldRotation;
			}
			CurrentOrientation=Quaternion.Lerp(CurrentOrientation,Target,TD*ProbingDistance);
		}
		//
		transform.position=PosHeros;
		
		
		// Progression is stored as an integer per mille: 0.4567 becomes 456, and the ground zone
		// checks compare against it.
		Percent_Progression=pathData.pathPlane.percentage;
		GameController.Heros_Progression=(int)(Percent_Progression*1000);
		// MAJ DE LA POSITION EXACTE
		LaggyHeropathRelativeXY.z=Mathf.Lerp(LaggyHeropathRelativeXY.z,pathRelativeXY.z,TD*0.5f);
		LaggyHeropathRelativeXY.w=Mathf.Lerp(LaggyHeropathRelativeXY.w,pathRelativeXY.w,TD*0.5f);
		LaggyHeropathRelativeXY.x=pathRelativeXY.x;
		LaggyHeropathRelativeXY.y=pathRelativeXY.y;
		Vector3  plocaloffset;
		plocaloffset.x=LaggyHeropathRelativeXY.z*pathData.pathPlane.radiusX;
		plocaloffset.y=LaggyHeropathRelativeXY.w*pathData.pathPlane.radiusY;
		plocaloffset.z=0;
		LaggyHeroPosition=pathData.pathPlane.localToWorldRotation*plocaloffset; // conversion en local s'il y a une rotation.
		LaggyHeroPosition+=pathData.pathPlane.planeCenter;
		// Gestion des mouvements de lights
		
		if (EngineIsOn)
		{
			// The engine light flickers to a random fraction of its base colour every 100 ms.
			if (light)
			{
				cptlightchange+=SECONDE;
				if (cptlightchange>100)
				{
					cptlightchange-=100;
					light.color=lightbasecolor*Random.Range(0.0f,1.0f);
				}
			}
		}
		// A requested shot fires one central bullet, plus a pair at offsets ±5 from power-up 1 and
		// ±10 from power-up 2. Every 64 shots with power-up cost one level, and an active cannon
		// fires too.
		if (Do_Shoot==1)
		{
			int Coef=ForceCoefGun(5);
			GameController.Start_Shoot_Accuracy(2.0f);
			fire_bullet(0.0f,Coef,0);
			GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_bullet,0.7f,1.0f);
			if (GameController.Heros_PowerUp>=1)
			{
				fire_bullet(-5.0f,Coef,-1);
				fire_bullet(+5.0f,Coef,-1);
			}
			if (GameController.Heros_PowerUp>=2)
			{
				fire_bullet(-10.0f,Coef,-1);
				fire_bullet(+10.0f,Coef,-1);
			}
			if (GameController.Heros_PowerUp>0)
			{ 
				Powerup_Tir++;
				if (Powerup_Tir==64)
				{
					Powerup_Tir=0;
					GameController.Heros_PowerUp--;
				}
			}
			if (CannonEtat==1)
			{
				CannonFire(ForceCoefGun(10),-1); // MET LE CANON EN TIR!!!
			}
		}
		// Invincibility blinks blue on even frames; freezing overrides every tint with a stronger
		// blue.
		if (Invicible>0)
		{
			if ((GameController.VblCounter_Display&1)==0)
			{
				Flat_R=0;
				Flat_G=0;
				Flat_B=0.2f;
			}
		}
		if (HeroFrozen>0)
		{
			Flat_R=0.0f;
			Flat_G=0.0f;
			Flat_B=0.5f;
		}
		
		// Flat_R of 0 or more selects the flat colour shader; -1 restores the original.
		if (Flat_R>=0)
		{
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,new Color(Flat_R,Flat_G,Flat_B,1.0f),true);
		}
		else
		{
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
		}
		// Touchable with shield: ActiveNoneCollider and the shield on. Touchable without shield:
		// normal colliders. Untouchable: ActiveNoneCollider and no shield.
		if (Touchable)
		{
			if (GameController.Heros_Shield>0)
			{
				cs.ActiveNoneCollider((uint)EnemyCategory.ALL);
				TheShieldScript.TurnON();
			}
			else
			{
				cs.ActiveNormalCollider((uint)EnemyCategory.ALL);
				TheShieldScript.TurnOFF();
			}
		}
		else
		{
			cs.ActiveNoneCollider((uint)EnemyCategory.ALL);
			TheShieldScript.TurnOFF();
		}
		
		// The aim point trails 200 units ahead at rate 10; the crosshair is drawn only when alive,
		// not riding, and with no camera jump or watch.
		Vector3 High=transform.TransformPoint(0,0,200);
		PosAim=Vector3.Lerp(PosAim,High,TD*10);
		if ((GameController.Heros_Energy>0) && (GameController.TheCameraScript.JumpInProgress==false) && (CameraWatcherCpt==0) && OnBike==false && OnTourelle==false && OnBuggy==false && OnSkate==false)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(1);
			GameController.SpriteEffect.Insert3DSprite(PosAim,new Vector3(0.1f,0.1f,1),new Color(1,1,1,1),  0);
		}
		// Ground shadow under the hero on foot only.
		if (OnGround && OnBike==false && OnTourelle==false && OnBuggy==false && OnSkate==false)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position,20,24,0.5f,1);
		}
		// Smoke every fourth count, shrinking as Smoke_Cpt runs down: at 60 the size is 0.15.
		if (Smoke_Cpt>0)
		{
			float SmokeS=Smoke_Cpt/120.0f;
			if ((SmokeS>0) && ((Smoke_Cpt&3)==0))
				GameController.myStructManager.insert_smoke(transform.position, 0.1f+SmokeS*0.1f, transform.rotation*(Speed*0.8f), Smoke_Gravity, Smoke_Type);
			Smoke_Cpt--;
		}
		// The intro text runs while its phase is below 6.
		if (IntroText_phase<6)
			affiche_intro_text(SECONDE);
		//
		ProcessCannon(TD);
		//
		if ((GameController.TheCameraScript.JumpInProgress==false) && (GameController.TheCameraScript.CameraMode==1))
			GameController.TheCameraScript.FieldOfView=MinDistanceKickReel;
		// EnemyAreClose is cleared at the end of every unpaused update.
		EnemyAreClose=0;
	}
}
