/*
 * Runs a pooled object through a numbered state machine in LateUpdate. Init places it 500 units
 * above the terrain at a path position of RomProgression / 1000. State 0 lowers it to the ground
 * while it turns, and state 1 flashes its shader until the hero comes within 50 units. States 2
 * and 3 copy the hero's transform, and state 4 slides and spins it for about one second before an
 * explosion and FreeBike. The engine clip's pitch eases toward MotorPitch, and while SlideCpt is
 * above 0.1 a looping slide sound holds a locked pool channel that is released when the count
 * fades or in FreeBike.
 */
using System;


using UnityEngine;

public class ChopperScript : MonoBehaviour {


	/// <summary>
	/// Shader switcher built once in Awake; Init resets it and state 1 toggles it between flat
	/// colour and original.
	/// </summary>
	private ChangeShaderCollider cs;
	
	/// <summary>
	/// Path position in thousandths: Init divides it by 1000 for the path percentage, and state 1
	/// compares it with GroundZoneCheckPoint.
	/// </summary>
	public int RomProgression;
	/// <summary>
	/// Progress counter whose meaning depends on Etat: the descent factor from 0 to 1 in state 0,
	/// and elapsed seconds before the explosion in state 4.
	/// </summary>
	public float Cptf;
	public int Etat;
	public Quaternion CurrentOrientation;
	
	private GameObject RoueAV;
	private GameObject RoueAR;
	public float MotorPitch;
	public float CurrentMotorPitch;
	private bool MotorOn;
	/// <summary>
	/// Index into GameController.PoolAudioSource for the slide sound, or -1 when none is held;
	/// releasing it means stopping it and clearing its PoolAudioSourceLocked flag.
	/// </summary>
	private int  ChannelLocked;
	public float SlideCpt;
	private Vector3 Speed;
	private bool SoundPaused;

	void Awake() {

		cs = new ChangeShaderCollider(gameObject,
			"chopper",
			GetInstanceID(),
			ChangeShaderCollider.ShaderType.ORIGINAL,
			false
		);

		RoueAV = GameController.GetChild(gameObject, "front");
		RoueAR = GameController.GetChild(gameObject, "rear");
		MotorOn = false;
	}
	
	public void Init(int romprog) {
		cs.ResetGlobalVar();
		MovementPathData Data= new MovementPathData();
		
		RomProgression = romprog;
		
		Data.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref Data, RomProgression / 1000.0f, Data.indexToLeftPathPlane);	
		Vector3 Pos = Data.pathPlane.planeCenter;
		
		Pos.y = GameController.TheTerrainScript.GetBaseY(ref Pos);
		// Starts 500 above the ground; state 0 subtracts 500 * Cptf, so the descent begins exactly
		// at this height.
		Pos.y += (500.0f);
		transform.position = Pos;
		transform.rotation = CurrentOrientation =
			Quaternion.identity;
		Cptf = 0;
		Etat = 0;
		
		ChannelLocked = -1;
		SlideCpt = 0;
		SoundPaused = false;
	}

	public void StartMotor() {
		audio.clip = GameController.GCO.SOUND_engine;
		audio.volume = 0.5f* GameController.DataOption.SfxVolume;
		audio.pitch = 0.5f;
		// MotorPitch is the target and CurrentMotorPitch the smoothed value written to the clip
		// each frame.
		MotorPitch = CurrentMotorPitch = 0.5f;
		audio.loop = true;
		audio.Play();
		MotorOn = true;
	}
	
	public void StopMotor() {
		audio.Stop();
		MotorOn = false;
	}
		
	private void RotateRoue( float n) {

		Quaternion currentOrientation2 = RoueAV.transform.rotation;
		RoueAV.transform.rotation = currentOrientation2 * Quaternion.Euler(n, 0, 0);

		currentOrientation2 = RoueAR.transform.rotation;
		RoueAR.transform.rotation = currentOrientation2 * Quaternion.Euler(n, 0, 0);
	}
	
	/// <summary>
	/// Frees the pool channel before deactivating, so another user can take it; called when
	/// BikeExplode gets false and when state 4 ends.
	/// </summary>
	public void FreeBike() {
		if (ChannelLocked >= 0) {
			GameController.PoolAudioSource[ChannelLocked].audio.Stop();
			GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
			GameController.PoolAudioSourceLocked[ChannelLocked] = false;
			ChannelLocked = -1;
		}
		StopMotor();
		gameObject.SetActiveRecursively(false);
	}
	
	public void BikeExplode(Vector3 sp, bool explode) {
		if (explode) {
			// Vertical speed is dropped, and state 4 never samples the terrain, so the slide keeps
			// its current height.
			sp.y = 0;
			Speed = sp;
			Cptf = 0;
			Etat = 4;
			// Starts the slide sound at full volume; LateUpdate lets it decay.
			SlideCpt = 1;
		} else {
			FreeBike();
		}
	}
	


	void LateUpdate() {
	
		// While paused the clip is paused and remembered in SoundPaused, so it resumes on the
		// first unpaused frame.
		if (PauseScript.PauseStatus > 0) {
			if (audio != null && audio.isPlaying) {
				SoundPaused = true;
				audio.Pause();
			}
			return;
		}
		
		if (SoundPaused) {
			SoundPaused = false;
			audio.Play();
		}
		
		
		
		Vector3 Pos = transform.position;
		float df = GameController.DeltaTimeFloat;
		float dfreal = GameController.DeltaTimeFloatReal;
		bool updatedSpriteShadow = false;
		
		switch (Etat) {
			case 0:
				// Lerping toward 1.1 rather than 1 lets Cptf actually cross 1; at Cptf 1 the
				// height below is base + 500 - 500, the ground itself.
				Cptf = Mathf.Lerp(Cptf, 1.1f, (df));
				if (Cptf > 1) {
					Etat = 1;
					Cptf = 1.0f;
				}
				Pos.y = GameController.TheTerrainScript.GetBaseY(ref Pos) + 500.0f - 500.0f * Cptf;
				CurrentOrientation *= Quaternion.Euler(0, df * 90.0f, 0);
				updatedSpriteShadow = true;
			break;
			case 1:
				// Flat colour on one display frame in 16, original on the rest.
				if ((GameController.VblCounter_Display & 15) == 0) {
					cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, new Color(1,1,1,1), false);
				} else {
					cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, new Color(1,1,1,1), false);
				}
				CurrentOrientation *= Quaternion.Euler(0, df * 90.0f, 0);
				updatedSpriteShadow = true;
				// Pick-up is only allowed when no checkpoint is set (-1) or this position is at or
				// before it.
				if (RomProgression <= GameController.GroundZoneCheckPoint || GameController.GroundZoneCheckPoint == -1) {
					if (GameController.Heros_Energy > 0) {
						// Proche du Hero
						float d = (Pos - GameController.TheHeros.transform.position).magnitude;
						if (d < 50.0f) {
							Etat = 2;
							GameController.TheHeroScript.choisi_etat_ride_bike();
							cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, new Color(1,1,1,1), false);
						}						
					}
				}
			break;
			case 2:
				updatedSpriteShadow = true;
				Pos = GameController.TheHeros.transform.position;
				CurrentOrientation = GameController.TheHeros.transform.rotation;
				if (GameController.TheHeroScript.Etat == HeroScript.StateRobot.ETAT_ROBOT_STATIC_BIKE) {
					Etat = 3;
				}
			break;
			case 3:
				updatedSpriteShadow = true;
				// Turns the front and rear children about X by |Speed.z| * 30 * df degrees, e.g.
				// speed 100 at df 0.02 gives 60 degrees.
				RotateRoue(Mathf.Abs(GameController.TheHeroScript.Speed.z) * 30.0f * df);
				Pos  = GameController.TheHeros.transform.position;
				CurrentOrientation = GameController.TheHeros.transform.rotation;
			break;
			case 4:
				Pos += Speed * df;
				Speed = Vector3.Lerp(Speed, Vector3.zero, (df * 0.25f));
				// A fresh random target from 1 to 1.3 every frame.
				MotorPitch = 1 + UnityEngine.Random.value * 0.3f;
				Cptf += df;
				// Yaw and roll both grow at 12 degrees per second of Cptf, reaching ±12 when it
				// passes 1.
				float turn = -Cptf * 12;
				float spin = Cptf * 12;
				CurrentOrientation = Quaternion.Euler(0, turn, spin);
				if (Cptf > 1) {
					GameController.InsertNewExplo(Pos, 3, 3.0f);
					GameController.PlayExtra3D(Pos, GameController.GCO.SOUND_explo, 1, 0.5f + UnityEngine.Random.value * 0.5f);
					GameController.PlayExtra3D(Pos, GameController.GCO.SOUND_glass, 0.8f, 0.8f);
					GameController.TheCameraScript.SetCameraChoc3D(Pos, 2, 2);
					FreeBike();
					return;
				}
			break;
		}
		
		// Pitch eases toward MotorPitch at rate df * 3 instead of jumping.
		if (MotorOn) {
			CurrentMotorPitch = Mathf.Lerp(CurrentMotorPitch, MotorPitch, df * 3);
			audio.pitch = CurrentMotorPitch;
			
		}
		transform.position = Pos;
		transform.rotation = CurrentOrientation;
		
		if (updatedSpriteShadow) {
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position, 40, 24, 0.5f); 	
		}

		if (SlideCpt > 0.1f) {
			// voiture qui freine et pneu qui crisse
			int oldChan = ChannelLocked;
			float vol = SlideCpt;
			if (vol > 1) vol = 1;
			// A negative result leaves ChannelLocked below zero, so the request repeats next
			// frame.
			if (ChannelLocked < 0) {
				ChannelLocked = GameController.GetAudioChannelLocked();
			}
			// The clip is set up only on the frame the channel is newly acquired.
			if (oldChan < 0 && ChannelLocked >= 0) {
				GameController.PoolAudioSource[ChannelLocked].audio.clip = GameController.GCO.SOUND_slide;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch = 1.5f;
				GameController.PoolAudioSource[ChannelLocked].audio.volume = vol * GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].audio.loop = true;
				GameController.PoolAudioSource[ChannelLocked].transform.position = Pos; 
				GameController.PoolAudioSource[ChannelLocked].audio.Play();
			}
			if (ChannelLocked >= 0) {
				GameController.PoolAudioSource[ChannelLocked].audio.volume = vol * GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].transform.position = Pos;
			}
			// Decays with real delta time: at dfreal 0.02 each frame keeps 96%, so from 1 it falls
			// below 0.1 after about 57 frames.
			SlideCpt = Mathf.Lerp(SlideCpt, 0, (dfreal * 2));				
			// pitch bug sonore
			if ((GameController.VblCounter_Display & 3) == 0 && ChannelLocked >= 0) {
				GameController.PoolAudioSource[ChannelLocked].audio.pitch = 1 + UnityEngine.Random.value * 0.5f;
			}
			
			// traînée de fumée grise
			float gspeed = vol;
			if (gspeed > 0 && (GameController.VblCounter_Display & 3) == 0) {
				// Smoke on one frame in four, size 0.1 + vol * 0.1, drifting with half the hero's
				// speed turned by the hero's orientation.
				GameController.myStructManager.insert_smoke(transform.position + new Vector3(0, 5.0f, 0), 0.1f + gspeed * 0.1f,
				                    GameController.TheHeroScript.CurrentOrientation * (GameController.TheHeroScript.Speed * 0.5f), 0, 1);
			}
		} else {
			// The slide has faded, so the channel goes back to the pool.
			if (ChannelLocked >= 0) {
				GameController.PoolAudioSource[ChannelLocked].audio.Stop();
				GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
				GameController.PoolAudioSourceLocked[ChannelLocked] = false;
				ChannelLocked = -1;
			}
		}
	}
}
