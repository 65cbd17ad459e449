/*
 * Runs a pickup vehicle as a state machine driven by Etat. Init drops it 500 units above a path
 * point, and LateUpdate lowers it to the terrain while it spins. It then blinks until the hero
 * comes within 50 units, follows the hero's transform while ridden, and in the explode state
 * slides, tumbles and frees itself. Each frame the terrain height under the four wheels feeds
 * AverageBaseY and AverageNormalGround, and CannonFire sets a recoil counter that LateUpdate winds
 * down. A pooled audio channel is held for the slide sound while SlideCpt is above 0.1 and is
 * released by LateUpdate or FreeBuggy.
 */
using UnityEngine;


// INFO ETAT du Buggy
// 0 - Attente GZCP
// 1 - Attente Recup
// 2 - Get up in process
// 3 - Run with robot
// 4 - Explode And Die

public class BuggyScript : MonoBehaviour
{
/// <summary>
/// Shader switcher built in Awake; state 1 uses it to blink the model between flat white and its
/// original shader.
/// </summary>
ChangeShaderCollider cs;

/// <summary>
/// Path position in thousandths: Init divides it by 1000 for the path percentage, and state 1
/// compares it with GroundZoneCheckPoint.
/// </summary>
public int	RomProgression;
/// <summary>
/// Per-state timer: eased toward 1 for the descent in state 0, and counts seconds until the blast
/// in state 4.
/// </summary>
public float Cptf;
public int Etat;
public Quaternion CurrentOrientation;
/// <summary>
/// Rest local positions of the wheels, stored in the order LF, RF, RB, LB; the jitter is added to
/// these each frame, so offsets never pile up.
/// </summary>
public Vector3 [] LocalRoue = new Vector3[4];
GameObject RoueAVG;
GameObject RoueAVD;
GameObject RoueARG;
GameObject RoueARD;
public GameObject Window;
GameObject TheCannon;

/// <summary>
/// Target engine pitch; while the motor is on, CurrentMotorPitch is eased toward it and written to
/// the AudioSource.
/// </summary>
public float MotorPitch;
public float CurrentMotorPitch;
bool MotorOn;
/// <summary>
/// Index into GameController.PoolAudioSource of the channel held for the slide sound, or -1 when
/// none is held.
/// </summary>
int ChannelLocked;
/// <summary>
/// Slide intensity: above 0.1 it keeps the slide channel and the rear-wheel smoke going, and it
/// decays toward 0 in LateUpdate.
/// </summary>
public float SlideCpt;
/// <summary>
/// Horizontal drift velocity, used only in state 4.
/// </summary>
Vector3 Speed;
/// <summary>
/// Set when a pause catches the engine playing, so playback restarts on the first unpaused frame.
/// </summary>
bool SoundPaused;
/// <summary>
/// Highest of the four terrain heights under the wheels, not their mean.
/// </summary>
public float AverageBaseY;
public Vector3 AverageNormalGround;
/// <summary>
/// Forward vector of length 25 on z whose y is the front-pair mean height minus the rear-pair mean
/// height.
/// </summary>
public Vector3 LookVector;
public float Volant;
public float Roue;
/// <summary>
/// Recoil timer set to 0.2 by CannonFire; the cannon sits back 50*ReloadCpt units on local z.
/// </summary>
public float ReloadCpt;
/// <summary>
/// Scales the random wheel bounce; with the 0 that Init sets, the wheels stay at rest.
/// </summary>
public float Amorto;
Vector3 Recoil;

void Awake()
		{
		// The named children must all exist, since Init and LateUpdate dereference them without
		// checks.
		cs=new ChangeShaderCollider(gameObject,"chopper",GetInstanceID(),ChangeShaderCollider.ShaderType.ORIGINAL,false);
		RoueAVG = GameController.GetChild (gameObject, "LFTire");
		RoueAVD = GameController.GetChild (gameObject, "RFTire");
		RoueARG = GameController.GetChild (gameObject, "LBTire");
		RoueARD = GameController.GetChild (gameObject, "RBTire");
		Window = GameController.GetChild(gameObject,"Window");
		TheCannon = GameController.GetChild(gameObject,"Cannon");
		MotorOn=false;
		}// ------------------------

public void Init(int romprog)
	{
	cs.ResetGlobalVar();

	MovementPathData md=new MovementPathData();
	RomProgression=romprog;
   md.indexToLeftPathPlane=0;
   // Looks up the path plane at RomProgression/1000, so a RomProgression of 250 gives 0.25 of the
   // path.
   GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref md,(float)RomProgression/1000.0f,md.indexToLeftPathPlane);

	Vector3 pos=md.pathPlane.planeCenter;
	pos.y=GameController.TheTerrainScript.GetBaseY(ref pos);
	// Starts 500 above the ground; state 0 brings it down by 500*Cptf.
	pos.y+=500;

	transform.position=pos;
	transform.rotation=CurrentOrientation=Quaternion.identity;


	Cptf=0;
	Etat=0;
	ChannelLocked=-1;
	SlideCpt=0;
	SoundPaused=false;
   // Window tilted open by -60 degrees; state 2 eases it shut.
   Window.transform.localRotation=Quaternion.Euler(-60,0,0);

	Volant=0;
	Roue=0;
	Amorto=0;

	// This order matches the indices CalculAverageBasey uses.
	LocalRoue[0]=RoueAVG.transform.localPosition;
	LocalRoue[1]=RoueAVD.transform.localPosition;
	LocalRoue[2]=RoueARD.transform.localPosition;
	LocalRoue[3]=RoueARG.transform.localPosition;
	ReloadCpt=0;
	// Rest position of the cannon, used as the base of the recoil offset.
	Recoil=TheCannon.transform.localPosition;
	}// -------------------------------------------------------------
//------------------------------------------------------------------------
public void CannonFire(int force,int sound)
	{
	// Two bullets share the cannon's rotation and start 10 units to either side on its local x;
	// each one is skipped if the pool returns null.
	Quaternion quat=TheCannon.transform.rotation;

	GameObject go=GameController.GetGreenBulletFromPool();
	HeroBulletScript hbs;

	if ( go!=null)
	   {
	   go.SetActiveRecursively(true);
		hbs=go.GetComponent<HeroBulletScript>();

	 	Vector3 pos=TheCannon.transform.TransformPoint(new Vector3(-10,0,0));

		hbs.Init(pos,quat,force,2000,sound,1,GameController.Heros_Skin_Weapon);
		}

	//--- 2
	go=GameController.GetGreenBulletFromPool();
	if ( go!=null)
	   {
	   go.SetActiveRecursively(true);
		hbs=go.GetComponent<HeroBulletScript>();

	 	Vector3 pos=TheCannon.transform.TransformPoint(new Vector3(10,0,0));

		hbs.Init(pos,quat,force,2000,sound,1,GameController.Heros_Skin_Weapon);
		}

	// The cannon is now pushed back by 10 units, and the push returns to 0 after 0.2 s of
	// DeltaTimeFloat.
	ReloadCpt=0.2f;
	}// -------------------------------------------------------------
//------------------------------------------------------------------------
public void StartMotor()
	{
	audio.clip=GameController.GCO.SOUND_engine;
	audio.volume=0.5f*GameController.DataOption.SfxVolume;
	// Target and current pitch both start at 0.5, so there is no glide at start.
	MotorPitch=CurrentMotorPitch=audio.pitch=0.5f;
   audio.loop=true;
   audio.Play();
	MotorOn=true;
	}// -------------------------------------------------------------
//------------------------------------------------------------------------
public void StopMotor()
	{
	audio.Stop();
	MotorOn=false;
	}// -------------------------------------------------------------
//------------------------------------------------------------------------
void CalculAverageBasey(float tf)
	{
	// Slots 0 to 3 hold the wheel positions, read before this frame's bounce; slots 3 and 4 are
	// later reused as plane edges.
	Vector3 [] TabP=new Vector3[5];

	TabP[0]=RoueAVG.transform.position;
	TabP[1]=RoueAVD.transform.position;
	TabP[2]=RoueARD.transform.position;
	TabP[3]=RoueARG.transform.position;

	// Bounce of up to 0.5*tf*Amorto; for example, Amorto 10 and tf 0.02 give at most 0.1 units.
	RoueAVG.transform.localPosition=LocalRoue[0]+new Vector3(0,5*Random.value*tf*Amorto*0.1f,0);
	RoueAVD.transform.localPosition=LocalRoue[1]+new Vector3(0,5*Random.value*tf*Amorto*0.1f,0);
	RoueARD.transform.localPosition=LocalRoue[2]+new Vector3(0,5*Random.value*tf*Amorto*0.1f,0);
	RoueARG.transform.localPosition=LocalRoue[3]+new Vector3(0,5*Random.value*tf*Amorto*0.1f,0);

	TabP[0].y=GameController.TheTerrainScript.GetBaseY(ref TabP[0]);
	TabP[1].y=GameController.TheTerrainScript.GetBaseY(ref TabP[1]);
	TabP[2].y=GameController.TheTerrainScript.GetBaseY(ref TabP[2]);
	TabP[3].y=GameController.TheTerrainScript.GetBaseY(ref TabP[3]);

	LookVector=new Vector3(0,((TabP[0].y+TabP[1].y)*0.5f)-((TabP[2].y+TabP[3].y)*0.5f),25);

	float yp=transform.position.y;
	AverageBaseY=TabP[0].y;
	if ( TabP[1].y>AverageBaseY) AverageBaseY=TabP[1].y;
	if ( TabP[2].y>AverageBaseY) AverageBaseY=TabP[2].y;
	if ( TabP[3].y>AverageBaseY) AverageBaseY=TabP[3].y;

	// Heights are made relative to the body; slot 3 is overwritten below and is left as it is.
	TabP[0].y-=yp;
	TabP[1].y-=yp;
	TabP[2].y-=yp;

	// Three corners of a fixed 30 by 40 footprint define the plane. On flat ground the edges
	// normalise to (1,0,0) and (0.6,0,-0.8), and their cross product gives (0,0.8,0), which
	// normalises to (0,1,0).
	TabP[0].x=-15;
	TabP[0].z=20;
	TabP[1].x=15;
	TabP[1].z=20;
	TabP[2].x=15;
	TabP[2].z=-20;

	TabP[3]=TabP[1]-TabP[0];
	TabP[4]=TabP[2]-TabP[0];

	TabP[3].Normalize();
	TabP[4].Normalize();

	AverageNormalGround=Vector3.Cross(TabP[3],TabP[4]);
	AverageNormalGround.Normalize();
	}// --------------------------------------------------
//------------------------------------------------------------------------
//------------------------------------------------------------------------
void RotateRoue(float n)
	{
	Roue+=n;
   // Steering yaw is applied outside the roll, so the front wheels spin about their steered axle;
   // the rear wheels only roll.
   RoueAVD.transform.localRotation=Quaternion.Euler(0,Volant,0)*Quaternion.Euler(Roue,0,0);
	RoueAVG.transform.localRotation=Quaternion.Euler(0,Volant,0)*Quaternion.Euler(Roue,0,0);
	RoueARD.transform.localRotation=Quaternion.Euler(Roue,0,0);
	RoueARG.transform.localRotation=Quaternion.Euler(Roue,0,0);
	}// ---------------------------------------------------
//------------------------------------------------------------------------
public void FreeBuggy()
	{
	// Releases the slide channel: stops it, clears loop, unmarks the lock and forgets the index.
	if (ChannelLocked>=0)
	   {
		GameController.PoolAudioSource[ChannelLocked].audio.Stop();
		GameController.PoolAudioSource[ChannelLocked].audio.loop=false;
		GameController.PoolAudioSourceLocked[ChannelLocked]=false;
		ChannelLocked=-1;
		}

	StopMotor();
	// Deactivates the whole hierarchy; Init must run again before reuse.
	gameObject.SetActiveRecursively(false);
	}// -----------------------------------------------------------
//------------------------------------------------------------------------
public void BuggyExplode(Vector3 sp,bool explode)
	{
	if ( explode==true)
	   {
		// Keeps only the horizontal velocity. SlideCpt 1 starts the slide sound at full volume;
		// passing false removes the buggy at once.
		sp.y=0;
		Speed=sp;
		Cptf=0;
		Etat=4;
		SlideCpt=1;
		}
	else FreeBuggy();
	}// -----------------------------------------------------------
//------------------------------------------------------------------------
void LateUpdate()
	{
	// While paused, the engine is paused and nothing moves.
	if ( PauseScript.PauseStatus>0)
	  {
	  if (audio!=null&&audio.isPlaying)
	     {
		  SoundPaused=true;
		  audio.Pause();
		  }
	  return;
	  }

	if ( SoundPaused==true)
		{
		SoundPaused=false;
		audio.Play();
		}

	// This writes to the shared material, so every renderer using it gets the same blur offset and
	// _Mul.
	RoueARD.renderer.sharedMaterial.SetTextureOffset("_MainTexBlur",GameController.VentUV);
	RoueARD.renderer.sharedMaterial.SetFloat("_Mul",400*GameController.VentSpeed);

	Vector3 pos=transform.position;

	float tfs=GameController.DeltaTimeFloat;
	// Real frame time, used only to decay SlideCpt.
	float tfss=GameController.DeltaTimeFloatReal;
	// True in states 0 to 3, where the ground shadow is drawn.
	bool DoIt=false;

	// Ground sampling runs before the state logic, so every state reads this frame's AverageBaseY.
	CalculAverageBasey(tfs);

	TheCannon.transform.localPosition=Recoil+new Vector3(0,0,-50)*ReloadCpt;
	ReloadCpt-=tfs;
	if ( ReloadCpt<0) ReloadCpt=0;

	switch(Etat)
		{
		case 0 : //----------- GZCP
					{
					// Easing toward 1.1 lets Cptf pass 1 in finite time. From 0 with tfs 0.02, it
					// becomes 0.022.
					Cptf=Mathf.Lerp(Cptf,1.1f,tfs);
					if (Cptf>1)
					   {
						Cptf=1;
						Etat=1;
						}
					pos.y=GameController.TheTerrainScript.GetBaseY(ref pos)+500-500*Cptf;
					// Spins 90 degrees per second of DeltaTimeFloat.
					CurrentOrientation*=Quaternion.Euler(0,tfs*90,0);
					DoIt=true;
					}break;
		case 1 : //----------- Attente Recup
					{
					// Flat white only on frames whose counter's low four bits are zero, which is
					// one frame in 16.
					if (	(GameController.VblCounter_Display&15)==0)
					     cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,false);
					else
					     cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);

					CurrentOrientation*=Quaternion.Euler(0,tfs*90,0);
					DoIt=true;

					// Pickup needs the checkpoint at or past RomProgression, or -1, a living hero
					// and a distance under 50.
					if (RomProgression<=GameController.GroundZoneCheckPoint || GameController.GroundZoneCheckPoint==-1)
	   				if ( GameController.Heros_Energy>0)
	   			 	  {
						  Vector3 vb=pos-GameController.TheHeros.transform.position;
						  if (vb.magnitude<50)
						     {
						     Etat=2;
   				   	  GameController.TheHeroScript.choisi_etat_ride_buggy();
						     cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
						     };
						  }
					}break;
		case 2 : //----------- Mont dans le Buggy
					{
					DoIt=true;
					pos=GameController.TheHeros.transform.position;
					CurrentOrientation=GameController.TheHeros.transform.rotation;
					// The window eases shut at rate tfs*2 and is snapped shut once the hero
					// reports the buggy-riding state.
					Window.transform.localRotation=Quaternion.Lerp(Window.transform.localRotation,Quaternion.identity,tfs*2);
					if ( GameController.TheHeroScript.Etat==HeroScript.StateRobot.ETAT_ROBOT_STATIC_BUGGY)
						 {
						 Etat=3;
						 Window.transform.localRotation=Quaternion.Euler(0,0,0);
						 }
					}break;
		case 3 : //----------- Collé
					{
					DoIt=true;
					// The wheels turn by twice the hero's forward speed per second.
					RotateRoue(GameController.TheHeroScript.Speed.z*2*tfs);
					pos=GameController.TheHeros.transform.position;
					CurrentOrientation=GameController.TheHeros.transform.rotation;
					}break;
		case 4 : //----------- Explode
					{
					// Drifts at ground height while Speed eases toward zero and the engine pitch
					// jitters between 1 and 1.3.
					pos+=Speed*tfs;
					pos.y=AverageBaseY;
					Speed=Vector3.Lerp(Speed,Vector3.zero,tfs*0.25f);
               MotorPitch=1+Random.value*0.3f;

					Cptf+=tfs;
					// Tumbles 12 degrees per second, negative on y and positive on z; after one
					// second Cptf passes 1 and the blast fires.
					float ax=-Cptf*12;
					float az=Cptf*12;
					CurrentOrientation=Quaternion.Euler(0,ax,az);

					if (Cptf>1)
					   {
					   GameController.InsertNewExplo(pos,3,3);
					   GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
					   GameController.PlayExtra3D(pos,GameController.GCO.SOUND_glass,0.8f,0.8f);
						GameController.TheCameraScript.SetCameraChoc3D(pos,2,2);
					   FreeBuggy();
						// Returns so that no transform or audio is touched after deactivation.
						return;
						}
					}break;
		}

	if (MotorOn)
	  {
	  CurrentMotorPitch=Mathf.Lerp(CurrentMotorPitch,MotorPitch,tfs*3);
	  audio.pitch=CurrentMotorPitch;
	  }
	  

	// Written every frame unless state 4 returned above.
	transform.position=pos;
	transform.rotation=CurrentOrientation;

	if ( DoIt==true)
	   {
	   GameController.SpriteEffect.SetRenderingParametersIndex(2);
		Vector3 ps=transform.position;
   	// The shadow sits on the highest wheel contact height.
   	ps.y=AverageBaseY;
	   GameController.SpriteEffect.Insert3DSpriteShadow(ps,40,24,0.5f,6);
	   }

	if ( SlideCpt>0.1f)
		{
		// lk records whether a channel was already held, so the clip is set up only on the frame
		// it is acquired; fx clamps the volume to 1.
		int lk=ChannelLocked;
		float fx=SlideCpt;if (fx>1) fx=1;
		if (ChannelLocked<0) ChannelLocked=GameController.GetAudioChannelLocked();
		if ( lk<0 && ChannelLocked>=0)
		  {
		  GameController.PoolAudioSource[ChannelLocked].audio.clip=GameController.GCO.SOUND_slide;
		  GameController.PoolAudioSource[ChannelLocked].audio.pitch=1.5f;
		  GameController.PoolAudioSource[ChannelLocked].audio.volume=fx*GameController.DataOption.SfxVolume;
		  GameController.PoolAudioSource[ChannelLocked].audio.loop=true;
		  GameController.PoolAudioSource[ChannelLocked].transform.position=transform.position;
		  GameController.PoolAudioSource[ChannelLocked].audio.Play();
		  }
		if (ChannelLocked>=0)
		  {
		  GameController.PoolAudioSource[ChannelLocked].audio.volume=fx*GameController.DataOption.SfxVolume;
		  GameController.PoolAudioSource[ChannelLocked].transform.position=transform.position;
		  }
		// Decays in real time; from 1 with tfss 0.02 it drops to 0.96.
		SlideCpt=Mathf.Lerp(SlideCpt,0,tfss*2);
		
		// The pitch is re-rolled between 1 and 1.5 on one frame in four.
		if ( (GameController.VblCounter_Display&3)==0 && ChannelLocked>=0)
		  {
		  GameController.PoolAudioSource[ChannelLocked].audio.pitch=1+Random.value*0.5f;
		  }

	   float ff=fx;
		if ( ff>0)
		if ( (GameController.VblCounter_Display&3)==0)
		   {
	   	// The smoke puffs carry half the hero's velocity, rotated into the hero's orientation.
	   	GameController.myStructManager.insert_smoke(RoueARD.transform.position+new Vector3(0,5,0),0.1f+ff*0.1f,GameController.TheHeroScript.CurrentOrientation*(GameController.TheHeroScript.Speed*0.5f),0,1);
	   	GameController.myStructManager.insert_smoke(RoueARG.transform.position+new Vector3(0,5,0),0.1f+ff*0.1f,GameController.TheHeroScript.CurrentOrientation*(GameController.TheHeroScript.Speed*0.5f),0,1);
			}

		}
		else
		  {
		  // Once SlideCpt falls to 0.1 or lower, the held channel is released.
		  if ( ChannelLocked>=0)
		     {
		     GameController.PoolAudioSource[ChannelLocked].audio.Stop();
			  GameController.PoolAudioSource[ChannelLocked].audio.loop=false;
			  GameController.PoolAudioSourceLocked[ChannelLocked]=false;
			  ChannelLocked=-1;
			  }
		  }

	}// ---------------------------------------------------
}// ------------------------------------------------------
