/*
 * Handles how the hero reacts to hits while on the skate or buggy, and what happens when the hero
 * dies. The collision handlers cut speed, play a shock sound and shake the camera, then pick a
 * shock state only while energy remains. DeadRobot destroys any vehicle or turret in use, stops
 * active weapons and effects, starts the death animation and game-over music, and clears damage
 * state.
 */
using UnityEngine;

public partial class HeroScript : MonoBehaviour {

	private void doSkateCollision(float maxspeed , float tf , bool canslide) {

		// attention on se mange un gros gnon !!!!!
		TheSkateScript.SlideCpt = 1.0f;
		
		// on perd de la vitesse Z en collision
		if(Speed.z > CurrentMaxSpeedZ * 0.5f)
			Speed.z *= 0.8f;
		
		GameController.PlayExtra3D(transform.position , GameController.GCO.SOUND_choc , 0.3f , 1.0f);
		GameController.TheCameraScript.SetCameraChocHautBas(3.0f , 3.0f);

		if(canslide && GameController.Heros_Energy > 0) {
			choisi_etat_choc_skate();
		}
	}

	private void doBuggyCollision(float maxspeed , float tf , bool bigchoc) {
	
		Speed *= 0.8f;
		
		// Gestion du buggy engagé
		do {} while(manage_gear_buggy (maxspeed , tf, false));
		
		// effet de freinage
		if(FeetOnGround && Speed.magnitude > 100)
			TheBuggyScript.SlideCpt = 0.5f;
		
		// Sound and camera shake happen only for fast impacts or big hits.
		if(Speed.magnitude > 100 || bigchoc) {
			GameController.PlayExtra3D(transform.position , GameController.GCO.SOUND_choc , 0.3f , 1.0f);
			GameController.TheCameraScript.SetCameraChocHautBas(3.0f , 3.0f);
		}
		
		// Grosse collison = gnon
		if(bigchoc) {

			// si le heros drive, on lance l'etat choc a l'avant ou a l'arrière
			if(Etat == StateRobot.ETAT_ROBOT_JUMP_BUGGY || Etat == StateRobot.ETAT_ROBOT_STATIC_BUGGY) {
				if(GameController.Heros_Energy > 0) {
					choisi_etat_choc_buggy();
				}
			}
		}
	}

	private void DeadRobot () {
  
        // Each vehicle receives the hero's speed rotated by CurrentOrientation as its explosion
        // velocity.
        if (OnBike)
        {
            OnBike = false;
            TheChopperScript.BikeExplode(CurrentOrientation * Speed, true);
        }
        if (OnSkate)
        {
            OnSkate = false;
            TheSkateScript.SkateExplode(CurrentOrientation * Speed, true);
        }
        if (OnBuggy)
        {
            OnBuggy = false;
            TheBuggyScript.BuggyExplode(CurrentOrientation * Speed, true);
        }
        if (OnTourelle)
        {
            OnTourelle = false;
            TheTourelleScript.TheEnd();
        }

        Speed.x = Speed.y = 0;
		// Damage 5 gives Z speed -15. This uses CurrentDamage before it is reset below.
		Speed.z = -10 - CurrentDamage;
		GameController.Heros_Energy = 0;
		Mort_Par_Timeout = false;
		GameController.Heros_Energy = 0;
		
		GameController.TheCameraScript.SetCameraChoc(2.0f , 2.0f);
		heros_animation_dead();
		
		Etat = StateRobot.ETAT_ROBOT_MORT;
		StopCannon();
		if(HeroFrozen > 0)
			StopIce();
		if(PlasmaGunEnergy > 0)
			SetPlasmaGun(false , 0);
		
		Smoke_Cpt = 30;
		Smoke_Gravity = 400 / 10;
		Smoke_Type = 1;
		
		VarF[0] = 0;
		VarF[1] = 0;
		
		SetEngine(false);
		
		GameController.PlayMusic(GameController.MUSIC.MUSIC_gameover , false);
		
		CurrentDamage = 0;
		CurrentDamageEject = false;
		CurrentDamageFlamme = false;
		CurrentDamageSlowMotion = false;
		TheShieldScript.CurrentDamage = 0;
		HerosGravity = 0f;
	}
}
