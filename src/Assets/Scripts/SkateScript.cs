/*
 * Drives a board that drops from high above the path, waits for the hero to come near, then rides
 * under the hero, or slides away and blows up. Init places the board, and Update runs a state
 * machine in Etat (0 descend, 1 wait, 2 mount, 3 ridden, 4 wreck) before writing the position and
 * rotation. StartMotor and StopMotor switch the looping engine sound, the child light and the
 * engine visuals on or off. SkateExplode either starts the wreck or frees the board at once, and
 * FreeSkate returns any borrowed pool audio channel before deactivating the object.
 */
using UnityEngine;

public class SkateScript : MonoBehaviour {

	public int RomProgression=0;
	public float Cptf=0;
	public int Etat=0;
	public Quaternion CurrentOrientation;
	ChangeShaderCollider cs;
	public float MotorPitch=0;
	public float CurrentMotorPitch=0;
	bool MotorOn=false;
	/// <summary>
	/// Index into GameController.PoolAudioSource borrowed for the slide sound, or -1 when none is
	/// held; it is released through PoolAudioSourceLocked.
	/// </summary>
	int ChannelLocked=-1;
	/// <summary>
	/// Slide intensity: SkateExplode sets it to 1, it decays toward 0, and the slide effects run
	/// only while it is above 0.1.
	/// </summary>
	public float SlideCpt=0;
	Vector3 Speed;
	bool SoundPaused=false;
	
	Light l=null;
	float AngleAJ=0;
	
	void Awake(){
		cs=new ChangeShaderCollider(gameObject,"skate",GetInstanceID(),	ChangeShaderCollider.ShaderType.ORIGINAL,false);
		MotorOn=false;
		l=GetComponentInChildren(typeof(Light)) as Light;
	}
	
	public void Init(int romprog){
	MovementPathData TmpMD;
	Vector3 pos;
		cs.ResetGlobalVar();
		TmpMD=new MovementPathData();
		RomProgression=romprog;
		TmpMD.indexToLeftPathPlane=0;
		// RomProgression is read in thousandths of the path, so 250 places the board a quarter of
		// the way along.
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref TmpMD,RomProgression/1000f,TmpMD.indexToLeftPathPlane);
		pos=TmpMD.pathPlane.planeCenter;
		pos.y=GameController.TheTerrainScript.GetBaseY(ref pos);
		// Starts 500 units above the ground, and the Etat 0 descent brings it down from there.
		pos.y+=500;
		transform.position=pos;
		transform.rotation=CurrentOrientation=Quaternion.identity;
		Cptf=0;
		Etat=0;
		ChannelLocked=-1;
		SlideCpt=0;
		SoundPaused=false;
		cs.SetVisibleEngine(false);
		l.enabled=false;
		
		AngleAJ=0;
	}
	
	public void StartMotor(){
		audio.clip=GameController.GCO.SOUND_turbine;
		audio.volume=0.25f*GameController.DataOption.SfxVolume;
		audio.pitch=0.5f;
		MotorPitch=CurrentMotorPitch=0.5f;
		audio.loop=true;
		audio.Play();
		MotorOn=true;
		l.enabled=true;
		cs.SetVisibleEngine(true);
	}
	
	public void StopMotor(){
		audio.Stop();
		MotorOn=false;
		cs.SetVisibleEngine(false);
		l.enabled=false;
	}
	
	/// <summary>
	/// The pool channel is stopped and unlocked first, because Update no longer runs once the
	/// object is inactive.
	/// </summary>
	public void FreeSkate(){
		if(ChannelLocked>=0){
			GameController.PoolAudioSource[ChannelLocked].audio.Stop();
			GameController.PoolAudioSource[ChannelLocked].audio.loop=false;
			GameController.PoolAudioSourceLocked[ChannelLocked]=false;
			ChannelLocked=-1;
		}
		StopMotor();
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// With explode, the horizontal part of sp becomes the slide velocity and SlideCpt=1 starts the
	/// slide effects; otherwise the board is freed immediately.
	/// </summary>
	public void SkateExplode(Vector3 sp,bool explode){
		if(explode==true){
			sp.y=0;
			Speed=sp;
			Cptf=0;
			Etat=4;
			SlideCpt=1;
		}
		else{
			FreeSkate();
		}
	}
	
	// Update is called once per frame
	void Update () {
	Vector3 pos;
	float dt,dt_real;
	bool face_hero=false;
	float dist_heros=-1;
	float yaj2;
	float gs=1;
		
		if(PauseScript.PauseStatus>0){
			if(audio!=null && audio.isPlaying==true){
				SoundPaused=true;
				audio.Pause();
			}
			return;
		}
		if(SoundPaused==true){
			SoundPaused=false;
			audio.Play();
		}
		
		// The offset below the hero swings between 13 and 17 units, with a phase that advances 4
		// radians per unit of game time.
		yaj2=15f+2f*Mathf.Cos(AngleAJ);
		AngleAJ+=GameController.DeltaTimeFloat*4f;
		
		pos=transform.position;
		dt=GameController.DeltaTimeFloat;dt_real=GameController.DeltaTimeFloatReal;
		switch(Etat){
		case 0:
			// Easing toward 1.1 rather than 1 lets Cptf actually pass 1, which ends the descent.
			Cptf=Mathf.Lerp(Cptf,1.1f,dt);
			if(Cptf>1){
				Etat=1;
				Cptf=1;
			}
			// Height goes from 505 above ground at Cptf 0 to 5 above ground at Cptf 1, and follows
			// the terrain height beneath the board.
			pos.y=GameController.TheTerrainScript.GetBaseY(ref pos)+505-500*Cptf;
			CurrentOrientation*=Quaternion.Euler(0,dt*90,0);
			face_hero=true;
			break;
		case 1:
			// Flashes flat white on one display frame in sixteen while the board waits.
			if((GameController.VblCounter_Display&15)==0){
				cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,false);
			}
			else{
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
			}
			
			CurrentOrientation*=Quaternion.Euler(0,dt*90,0);
			face_hero=true;
			
			// Pickup happens only when the board is at or before the ground-zone checkpoint (or no
			// checkpoint is set), the hero has energy, and the hero is within 50 units.
			if(RomProgression<=GameController.GroundZoneCheckPoint || GameController.GroundZoneCheckPoint==-1){
				if(GameController.Heros_Energy>0){
Vector3 pos2;
					pos2=pos-GameController.TheHeros.transform.position;
					dist_heros=pos2.magnitude;
					if(dist_heros<50){
						Etat=2;
						GameController.TheHeroScript.choisi_etat_ride_skate();
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
					}
				}
				
			}
			break;
		case 2:
			face_hero=true;
			CurrentOrientation=GameController.TheHeros.transform.rotation;
			// Waits for the hero to report the static-skate state before moving the board under
			// the hero.
			if(GameController.TheHeroScript.Etat==HeroScript.StateRobot.ETAT_ROBOT_STATIC_SKATE){
				Etat=3;
			}
			break;
		case 3:
			face_hero=true;
			// The board sits 13 to 17 units below the hero's origin in the hero's own frame, so it
			// follows every move and turn.
			pos=GameController.TheHeros.transform.TransformPoint(0,-yaj2,0);
			CurrentOrientation=GameController.TheHeros.transform.rotation;
			break;
			
		case 4:
float angle;
			pos+=Speed*dt;
			Speed=Vector3.Lerp(Speed,Vector3.zero,dt*0.25f);
			MotorPitch=1+Random.value*0.3f;
			Cptf+=dt;
			angle=-Cptf*12;
			CurrentOrientation=Quaternion.Euler(0,angle,Cptf*12);
			// After one unit of game time in the wreck state the board explodes, shakes the camera
			// and frees itself; returning skips the transform writes below.
			if(Cptf>1){
				GameController.InsertNewExplo(pos,3,3f);
				GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
				GameController.PlayExtra3D(pos,GameController.GCO.SOUND_glass,0.8f,0.8f);
				GameController.TheCameraScript.SetCameraChoc3D(pos,2,2);
				FreeSkate();
				return;
			}
			break;
		}
		
		if(MotorOn==true){
			CurrentMotorPitch=Mathf.Lerp(CurrentMotorPitch,MotorPitch,dt*3);
			audio.pitch=CurrentMotorPitch;
		}
		transform.position=pos;
		transform.rotation=CurrentOrientation;
		
		if(SlideCpt>0.1f){
int idx;
float vol;
			// idx holds the channel owned before this frame, so the clip setup below runs only on
			// the frame a channel is first obtained.
			idx=ChannelLocked;
			vol=SlideCpt;if(vol>1) vol=1;
			if(ChannelLocked<0){
				ChannelLocked=GameController.GetAudioChannelLocked();
			}
			if(idx<0 && ChannelLocked>=0){
				GameController.PoolAudioSource[ChannelLocked].audio.clip=GameController.GCO.SOUND_electro;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch=1.5f;
				GameController.PoolAudioSource[ChannelLocked].audio.volume=vol*GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].audio.loop=true;
				GameController.PoolAudioSource[ChannelLocked].transform.position=pos;
				GameController.PoolAudioSource[ChannelLocked].audio.Play();
			}
			if(ChannelLocked>=0){
				GameController.PoolAudioSource[ChannelLocked].audio.volume=vol*GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].transform.position=pos;
			}
			// Decays by real time, not game time; starting from 1 at 60 fps, the value falls below
			// 0.1 after about 68 frames.
			SlideCpt=Mathf.Lerp(SlideCpt,0,dt_real*2);
			if((GameController.VblCounter_Display&3)==0 && ChannelLocked>=0){
				GameController.PoolAudioSource[ChannelLocked].audio.pitch=1+Random.value*0.5f;
			}
			gs=vol;
			if(gs>0 && (GameController.VblCounter_Display&3)==0){
				GameController.myStructManager.insert_smoke(transform.position+new Vector3(0,5,0),0.1f+gs*0.1f,GameController.TheHeroScript.CurrentOrientation*(GameController.TheHeroScript.Speed*0.5f),0,1);
			}
			// On every fourth display frame, the engine visuals and the light flicker on or off at
			// random.
			if((GameController.VblCounter_Display&3)==0){
				if(Random.value>0.5f){
					cs.SetVisibleEngine(true);
					l.enabled=true;
				}
				else{
					cs.SetVisibleEngine(false);
					l.enabled=false;
				}
			}
		}
		else{
			// Once the slide fades, the channel is handed back and the engine glow is restored.
			if(ChannelLocked>=0){
				GameController.PoolAudioSource[ChannelLocked].audio.Stop();
				GameController.PoolAudioSource[ChannelLocked].audio.loop=false;
				GameController.PoolAudioSourceLocked[ChannelLocked]=false;
				ChannelLocked=-1;
				cs.SetVisibleEngine(true);
				l.enabled=true;
			}
		}
	}
}
