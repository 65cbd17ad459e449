/*
 * Drives a boss enemy through a state machine of arrival, weak-point presentation, idle or walk,
 * hit reaction, block, three attacks and death. ApplyDamage only accumulates per-weak-point damage
 * and flags; Update reads those accumulators once per frame, turns them into life loss, shader
 * flashes, flames and state changes, and clears them at its very end. Init needs the animation and
 * weak-point children that Awake looks up, and it places the boss 600 units below its target so
 * ETAT_arrive can raise it. Each Update then runs the current state's timers in VarF and Cpt,
 * steers orientation and position toward BossGoPos, picks a shader, keeps missile locks on the
 * weak points and publishes Life to GameController.
 */
using UnityEngine;

public class Boss3Script : MonoBehaviour
{	
	const int CAMERA_3D_LAYER_MASK = 19;
	/// <summary>
	/// States of the boss; each one is entered only through its choisi_etat_ method, which also
	/// resets Cpt and VarF[0] for it.
	/// </summary>
	public enum StateBoss3 //GO_ETATS
	{
		ETAT_arrive, 
		ETAT_static, 
		ETAT_mort,
		ETAT_encaisse,
		ETAT_shoot1,
		ETAT_shoot2,
		ETAT_shoot3,
		ETAT_parade,
		ETAT_presentation_weak_point,	
	}
	/// <summary>
	/// Index 0 is the tete child, which also serves for voice positions and facing; indices 1 and 2
	/// are the leg children. Every per-weak-point array below is sized by this count.
	/// </summary>
	private const int NbWeakPoint = 3; //tete,jambeG,jambeD
	/// <summary>
	/// Base life before the difficulty scaling in Init; the scaled value goes to TheLifeCopy and
	/// Life.
	/// </summary>
	public int TheLife=1000;
	
	StateBoss3 Etat;
	ChangeShaderCollider cs;
	
	MovementPathData pathData=new MovementPathData();
	Vector3 Speed;
	Quaternion CurrentOrientation;

	Animation anime;
	float[] AnimeSpeed;
	bool AnimePaused;
	/// <summary>
	/// Per-state scratch timers: VarF[0] counts seconds in the current state, VarF[1] spaces
	/// bullets and balls or runs a second timer while dying.
	/// </summary>
	float[] VarF=new float[8];
	/// <summary>
	/// Step counter inside a state so each one-off event fires once; in ETAT_shoot1 it alternates
	/// between the two guns instead.
	/// </summary>
	int Cpt;
	/// <summary>
	/// When false, hits only shake the boss; states rewrite it each frame, and a slow-motion or
	/// missile hit forces it true.
	/// </summary>
	bool Touchable;
	float Flat_R;float Flat_G;float Flat_B;
	/// <summary>
	/// Gains 1 on each frame that has a hit, up to 10, and drains 1.5 per second; above 8 the hit
	/// state answers with a block or an attack.
	/// </summary>
	float Enerve;
	/// <summary>
	/// Seconds of invulnerability left; while positive the boss blinks flat dark red on odd frames
	/// and damage costs no life.
	/// </summary>
	float Invincible;
	/// <summary>
	/// Euler recoil applied on top of CurrentOrientation; hits push it and Update eases it back
	/// toward zero.
	/// </summary>
	Vector3 ExtraRotation;
	
	/// <summary>
	/// Difficulty-scaled maximum life; also the base of the one-fifth threshold for the explosion
	/// burst.
	/// </summary>
	int TheLifeCopy;
	int Life;
	/// <summary>
	/// Damage since the last explosion burst, reset when it passes TheLifeCopy/5.
	/// </summary>
	int TotalDamage;
	
	GameObject[] WeakPoint=new GameObject[NbWeakPoint];
	/// <summary>
	/// A LockIndex of -1 means no missile lock is held for that weak point; LockID pairs with it
	/// for UpdateLock and DeleteLock.
	/// </summary>
	int[] LockIndex=new int[NbWeakPoint];
	int[] LockID=new int[NbWeakPoint];
	/// <summary>
	/// Filled by ApplyDamage between frames and cleared at the end of each Update, so these arrays
	/// hold only the hits since the previous frame.
	/// </summary>
	int[] CurrentDamage=new int[NbWeakPoint];
	bool[] CurrentDamageEject=new bool[NbWeakPoint];
	bool[] CurrentDamageFlamme=new bool[NbWeakPoint];
	Vector3[] CurrentDamagePos=new Vector3[NbWeakPoint];
	bool[] CurrentDamageSlowMotion=new bool[NbWeakPoint];
	/// <summary>
	/// Seconds during which a new slow-motion request on that weak point is refused.
	/// </summary>
	float[] CurrentDamageSlowMotionDelay=new float[NbWeakPoint];
	bool[] CurrenDamageMissile=new bool[NbWeakPoint];
	Vector3[] WeakPointOffset=new Vector3[NbWeakPoint];
	Vector3[] WeakPointLookAt=new Vector3[NbWeakPoint];
	/// <summary>
	/// The alpha is the remaining flash strength; every weak point with alpha above 0 competes for
	/// the single impact shader.
	/// </summary>
	Color[] ImpactShaderColor=new Color[NbWeakPoint];
	Vector3[] ImpactShaderImpact=new Vector3[NbWeakPoint];
	float[] ImpactShaderAttenuation=new float[NbWeakPoint];
	/// <summary>
	/// Flame level, set to 1 by a flamme hit and drained at 0.5 per second, so flames show for
	/// about 2 seconds.
	/// </summary>
	float[] ImpactInFlamme=new float[NbWeakPoint];
	
	/// <summary>
	/// Pooled collision object used by ETAT_shoot2; VirtualCollisionTimeoutCpt counts Updates left
	/// before it goes back to the pool.
	/// </summary>
	GameObject VC;
	VirtualCollisionScript VCs;
	int VirtualCollisionTimeoutCpt;
	bool HasImpacted;
	
	/// <summary>
	/// Resting position; StartPos is 600 units below it and NeedShadow is the shadow size, with 0
	/// meaning none.
	/// </summary>
	Vector3 OriginalPos;
	Vector3 StartPos;
	float NeedShadow;
	float NeedShadowLight;
	
	bool iswalking;
	
	GameObject Bassin;
	GameObject GunD;
	GameObject GunG;
	
	string ANIME_arrive="arrival";
	string ANIME_static="idle";
	string ANIME_walk="walk";
	string ANIME_mort="dead";
	string ANIME_encaisse_gauche="hit1";
	string ANIME_encaisse_droit="hit2";
	string ANIME_encaisse_centre="hit3";
	string ANIME_shoot1="shoot1";
	string ANIME_shoot2="shoot2";
	string ANIME_shoot3="shoot3";
	string ANIME_parade="block";

	/// <summary>
	/// Reset to OriginalPos at the start of each Update; states may override it for that frame and
	/// the boss eases toward it.
	/// </summary>
	public Vector3 BossGoPos;
	public Vector3 BossGoAttackPos;

	

	/// <summary>
	/// Searches this object and all descendants, inactive ones included, and returns the first one
	/// with exactly that name, or null.
	/// </summary>
	GameObject GetChild(string name)
	{
	
		Component[] childs= GetComponentsInChildren(typeof(Transform),true);
	
		
		foreach (Component o in childs) 
		{
			Transform t = o as Transform;
			if (t.gameObject.name==name)	
			return t.gameObject;
		}
		return null;
	}
	/// <summary>
	/// Returns the weak-point index of g, or -1 so hits on any other object are ignored.
	/// </summary>
	int getweakpoint(GameObject g)
	{
		for (int i = 0; i < NbWeakPoint; i++) 
		{
			if (g==WeakPoint[i])			
			return i;
		}
		return -1;
	}
	/// <summary>
	/// force packs flags above its low 7 bits: 512 asks for slow motion, granted only when that
	/// weak point's refusal delay is 0; 256 ejects; 128 sets both flamme and eject. Example: 900
	/// becomes 388 after the slow-motion bit, 132 after eject and 4 after flamme, so 4 damage is
	/// added. Nothing is recorded once Life is 0.
	/// </summary>
	void ApplyDamage(ColInfo data)
	{
		{
			int force=data.force;

			if (Life>0)
			{
				int w=getweakpoint(data.hit);
				
				if (w>=0)
				{
					GameController.Check_Shoot_Accuracy();
					
					CurrenDamageMissile[w]=data.missile;
					
					if (force>=512)
					{
						force-=512;
						if (CurrentDamageSlowMotionDelay[w]<=0)
							CurrentDamageSlowMotion[w]=true;
					}
						
						
					if (force>=256)
					{
						force-=256;
						CurrentDamageEject[w]=true;
					}
					
					
					if (force>=128)
					{
						CurrentDamageFlamme[w]=true;
						force-=128;
						
						CurrentDamageEject[w]=true;
					}
					
					// Drops any remaining high bits, so at most 127 damage is added per call.
					force&=0x7f;
					
					// The first hit of the frame sets the impact position; each later one averages
					// with it, so the newest hit weighs half.
					if (CurrentDamage[w]==0)
						CurrentDamagePos[w]=data.pos;
						
					else 
					{
						CurrentDamagePos[w]+=data.pos;
						CurrentDamagePos[w]*=0.5f;
					}
					
					CurrentDamage[w]+=force;
				}
			}
		}
	}
	void	Awake()
	{		
		// In TegraMode the three impact materials differ; otherwise all three use BOSSLDIMPACT.
		cs=new ChangeShaderCollider(gameObject,"boss3",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		anime=GetComponentInChildren(typeof(Animation)) as Animation;
		if (GameController.TegraMode)
		{
			cs.PreCalculBossImpactMaterial(
				ChangeShaderCollider.ShaderType.BOSSBSRIMPACT, 
				ChangeShaderCollider.ShaderType.BOSSBSIMPACT,
				ChangeShaderCollider.ShaderType.BOSSLDIMPACT);
		}
		else
		{
			cs.PreCalculBossImpactMaterial(
			ChangeShaderCollider.ShaderType.BOSSLDIMPACT, 
			ChangeShaderCollider.ShaderType.BOSSLDIMPACT,
			ChangeShaderCollider.ShaderType.BOSSLDIMPACT);			
		}
		
		// Arrival plays once at 0.6 speed and death clamps on its last frame at 0.4 speed; the
		// three hit clips play once so ETAT_encaisse can end when the animation stops, while
		// attacks and block hold their last frame until their state leaves.
		AnimationState s = anime[ANIME_arrive];
		s.wrapMode=WrapMode.Once;
		s.speed=0.6f;
		
		 s= anime[ANIME_static];
		s.wrapMode=WrapMode.Loop;
		s.speed=1;
		
		 s= anime[ANIME_walk];
		s.wrapMode=WrapMode.Loop;
		s.speed=1;
		
		s= anime[ANIME_mort];
		s.wrapMode=WrapMode.ClampForever;
		s.speed=0.4f;

		 s= anime[ANIME_encaisse_gauche];
		s.wrapMode=WrapMode.Once;
		s.speed=1;

		 s= anime[ANIME_encaisse_droit];
		s.wrapMode=WrapMode.Once;
		s.speed=1;
		
		 s= anime[ANIME_encaisse_centre];
		s.wrapMode=WrapMode.Once;
		s.speed=1;
		
		 s= anime[ANIME_shoot1];
		s.wrapMode=WrapMode.ClampForever;
		s.speed=1;

		 s= anime[ANIME_shoot2];
		s.wrapMode=WrapMode.ClampForever;
		s.speed=1;
		
		 s= anime[ANIME_shoot3];
		s.wrapMode=WrapMode.ClampForever;
		s.speed=1;
		
		 s= anime[ANIME_parade];
		s.wrapMode=WrapMode.ClampForever;
		s.speed=1;

		// The order must match WeakPointOffset and WeakPointLookAt, and indices 1 and 2 are the
		// points ETAT_shoot2 averages; each child is later cast to SphereCollider.
		WeakPoint[0]=GetChild("tete");
		WeakPoint[1]=GetChild("jambe3 G");
		WeakPoint[2]=GetChild("jambe3 D");
		
		Bassin=GetChild("bassin");//monture 
		
		GunD=GetChild("gun D");//monture 
		GunG=GetChild("gun G");//monture 
		
		// Camera jumper offset and look-at target for each weak point, passed to SetCameraJumper
		// by the presentation and by ShowImpactPoint.
		WeakPointOffset[0]=new Vector3(0,0,-300);
		WeakPointOffset[1]=new Vector3(0,-50,-400);
		WeakPointOffset[2]=new Vector3(0,-50,-400);

		WeakPointLookAt[0]=new Vector3(0,0,-100);
		WeakPointLookAt[1]=new Vector3(0,-50,-100);
		WeakPointLookAt[2]=new Vector3(0,-50,-100);
		
	}
//SAVE	
	public void	Init(Vector3 pos)
	{
		
		// Copies the hero's path data and updates it at pos, so the boss faces along the path
		// plane at its spawn point.
		GameController.TheHeroScript.CopyPathData(ref pathData);
		GameController.pathManager.UpdatePathData(ref pathData,pos);
		
		// Flattens the path plane's local -Z to the horizontal before LookRotation, so the boss
		// starts with no pitch.
		Vector3 toto=pathData.pathPlane.localToWorldRotation * new Vector3(0,0,-100);
		toto.y=0;
		CurrentOrientation=Quaternion.LookRotation (toto);
		
		transform.rotation=CurrentOrientation;	
		GameController.TheHeroScript.SetBossMode(pos,	300f,	-300f,CurrentOrientation,0.8f,500f,150f,false,false);
		choisi_etat_arrive();
		
		Enerve =0;
		Invincible =0;
		for (int w = 0; w < NbWeakPoint; w++) 
		{
			CurrentDamage[w]=0;
			CurrentDamageEject[w]=false;
			CurrentDamageFlamme[w]=false;
			CurrentDamageSlowMotion[w]=false;
			CurrenDamageMissile[w]=false;
			LockID[w]=-1;
			LockIndex[w]=-1;
			
			ImpactShaderColor[w].a=0.0f;
			ImpactInFlamme[w]=0;
			CurrentDamageSlowMotionDelay[w]=0;
		}		
		
		Speed=Vector3.zero;
		ExtraRotation=Vector3.zero;

		VirtualCollisionTimeoutCpt=0;
		VC=null;
		VCs=null;
		
		

		TotalDamage=0;
		

		// Example: TheLife 1000 at DifficultyLevel 0 gives 1000*70/100 = 700; a level outside 0 to
		// 3 leaves it unscaled.
		TheLifeCopy=TheLife;
		switch (GameController.DataOption.DifficultyLevel)
		{
		case	0:TheLifeCopy*=70;TheLifeCopy/=100;break;
		case	1:TheLifeCopy*=80;TheLifeCopy/=100;break;
		case	2:TheLifeCopy*=90;TheLifeCopy/=100;break;
		case	3:TheLifeCopy*=100;TheLifeCopy/=100;break;
			
		}
		Life =TheLifeCopy;
		GameController.BossEnergieMax=TheLifeCopy;
		GameController.BossEnergieCurrent=Life;  

		GameController.Heros_stat_nmi_total++;
		
		OriginalPos=pos;
	
		// Starts 600 units below OriginalPos; ETAT_arrive lifts it over 5 seconds.
		pos.y=pos.y-600;
		StartPos=pos;
		
		transform.position=pos;
		
		NeedShadow=0;

	}
	/// <summary>
	/// Plays at the tete collider with a 50% chance unless forced, pitch 1 to 1.5; the next two
	/// variants use pitch 1.3 to 1.8 and 0.5 to 1.
	/// </summary>
	void sound_voice(bool force)
	{
		
		if (Random.value>0.5f || force)
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_monsterdead,1,1+Random.value*0.5f);
	}			
	void sound_voice2(bool force)
	{
		if (Random.value>0.5f || force)
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_monsterdead2,1,1.3f+Random.value*0.5f);
	}			
	void sound_voice3(bool force)
	{
		if (Random.value>0.5f || force)
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_monsterdead2,1,0.5f+Random.value*0.5f);
	}			
	/// <summary>
	/// Picks one of two sounds at random, pitch 0.4 to 0.5.
	/// </summary>
	void sound_hu()
	{
		if (Random.value >= 0.5f)
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_hu1,1,0.4f+Random.value*0.1f);
		else
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_hu2,1,0.4f+Random.value*0.1f);
	}		
			
	void sound_voice_rire(float freq)
	{
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_monsterdead2,1,freq);
	}
	
	//GESTIONS  DES ETATS
	void	choisi_etat_arrive()
	{
		Etat =StateBoss3.ETAT_arrive;
		Cpt=0;
		VarF[0]=0;
		anime.Play(ANIME_arrive);
		// Evaluates the arrival pose at once instead of waiting for the next animation update.
		anime.Sample();

		Touchable=false;
	}
	
	/// <summary>
	/// The presentation shows each weak point in turn through camera jumps before the fight opens.
	/// </summary>
	void	choisi_etat_presentation_weak_point()
	{
		Etat =StateBoss3.ETAT_presentation_weak_point;
		Cpt=0;
		VarF[0]=0;
		anime.CrossFade(ANIME_static,0.5f);
	}	
	void	choisi_etat_static()
	{
		Etat =StateBoss3.ETAT_static;
		Cpt=0;
		
		
		VarF[0]=0;
		anime.CrossFade(ANIME_static,0.5f);
		iswalking=false;
	}
	/// <summary>
	/// Hands control away from the hero, stops the music and counts the kill; Invincible is zeroed
	/// so the flat flash does not cover the dimming shader of ETAT_mort.
	/// </summary>
	void	choisi_etat_mort()
	{
		Etat =StateBoss3.ETAT_mort;
		Cpt=0;
		VarF[0]=0;
		
		anime.CrossFade(ANIME_mort,0.5f);
		
		GameController.Heros_Time_Is_On=false;
		GameController.Heros_CanShoot=false;
		GameController.Heros_Draw_Overlay=false;
		
		Invincible =0;
		Enerve=0;
				
		GameController.PlayMusic(GameController.MUSIC.MUSIC_none,false);
		
		GameController.Heros_stat_nmi_destroyed++;
	}
	
	void choisi_etat_attack(int n)
	{
		
		// Cleared so an earlier shoot2 contact cannot end the new attack straight away.
		HasImpacted=false;
		
		// n of 0, 1 or 2 selects shoot1, shoot2 or shoot3.
		switch (n)
		{
		case 0:
			anime.CrossFade(ANIME_shoot1,0.25f);
			Etat =StateBoss3.ETAT_shoot1;
			break;
		case 1:
			anime.CrossFade(ANIME_shoot2,0.25f);
			Etat =StateBoss3.ETAT_shoot2;
			break;
		case 2:
			anime.CrossFade(ANIME_shoot3,0.25f);
			Etat =StateBoss3.ETAT_shoot3;
			break;
		}
		Cpt=0;
		VarF[0]=0;
		VarF[1]=0;
	}
	/// <summary>
	/// type 0 plays hit3, 1 plays hit2 and 2 plays hit1; both voices are forced.
	/// </summary>
	void	choisi_etat_encaisse(int type)
	{
		Etat =StateBoss3.ETAT_encaisse;
		if (type==0)
			anime.CrossFade(ANIME_encaisse_centre,0.1f);
		if (type==1)
			anime.CrossFade(ANIME_encaisse_droit,0.1f);
		if (type==2)
			anime.CrossFade(ANIME_encaisse_gauche,0.1f);
			
		Cpt=0;
		VarF[0]=0;
		
		sound_voice(true);
		sound_voice2(true);
	}	
	void	choisi_etat_parade()
	{
		// ETAT_parade keeps refreshing this 0.5 each frame, so the block stays invulnerable for as
		// long as it lasts.
		Invincible =0.5f;
		Etat =StateBoss3.ETAT_parade;
		Cpt=0;
		VarF[0]=0;
		anime.CrossFade(ANIME_parade,0.1f);
	}


	/// <summary>
	/// level is clamped to 0..1 and scales sprite size; the weak point's collider must be a
	/// SphereCollider.
	/// </summary>
	void draw_flamme(int index,float level)
	{
		if (level<0)
			level=0;
		if (level>1)
			level=1;
		
		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		// Changes every 32 display frames and cycles through sprite indices 8, 9 and 10.
		int frame=(GameController.VblCounter_Display>>5)%3;
		Color col=new Color(level,level,level,1);
		Vector3 center=WeakPoint[index].collider.bounds.center;
		float radius=(WeakPoint[index].collider as SphereCollider).radius;
		// Sixteen sprites per frame at random points inside the weak-point sphere, each twice as
		// tall as wide.
		for (int i = 0; i < 16; i++) 
		{
			float size=(0.05f+0.05f*Random.value)*level*radius*0.1f;
			GameController.SpriteEffect.Insert3DSprite(center+WeakPoint[index].transform.TransformDirection(Random.insideUnitSphere*radius),new Vector3(size,size*2,1),col,8+frame);
		}
	}	


	
	/// <summary>
	/// Takes a collision object from the pool on the first call only and returns quietly if the
	/// pool is empty; later calls just move it. Each call runs it, copies AllTimeCollided into
	/// HasImpacted and gives it two more Updates before release.
	/// </summary>
	void SetVirtualCollision(Vector3 pos,int force,float radius,float delay,int sound,int typeimpact,float scale)
	{
		if (VC==null)
		{
			VC=GameController.GetVirtualCollisionFromPool();
			if (VC==null) return;
			VCs= VC.GetComponent(typeof(VirtualCollisionScript)) as  VirtualCollisionScript;
		 	uint i=4096;
		 
		 	VC.SetActiveRecursively(true);
			

		 	VCs.Init(i,pos,radius,force,delay,sound,typeimpact,scale);
		}			
		
		
		VCs.Run(pos,radius,true);
		HasImpacted=VCs.AllTimeCollided();
		VirtualCollisionTimeoutCpt=2;
		
		
	}
	/// <summary>
	/// Example: a collision refreshed on one frame has the counter at 2, drops to 1 on the next
	/// Update and is stopped and returned on the one after; now forces release immediately.
	/// </summary>
	void ReleaseVirtualCollision(bool now)
	{
		if (VirtualCollisionTimeoutCpt>0 || now)
		{
			VirtualCollisionTimeoutCpt--;
			
			if (now)
				VirtualCollisionTimeoutCpt=0;
				
			 if (VC!=null && VirtualCollisionTimeoutCpt==0)
			 {
			 	VCs.Stop();
				VCs=null;
				
		 		VC.SetActiveRecursively(false);
			 	VC=null;
			 }
		}
		
	}
	
	/// <summary>
	/// Places the explosion on the weak-point sphere surface facing the camera: the center plus the
	/// normalized center-to-camera direction times the radius.
	/// </summary>
	void ExplosePoint(int index)
	{
		
		Vector3 pos=(GameController.TheCamera.transform.position-WeakPoint[index].collider.bounds.center);
		
		pos=pos.normalized;
		
		pos=pos*(WeakPoint[index].collider as SphereCollider).radius;
		pos+=WeakPoint[index].collider.bounds.center;
		
		GameController.InsertNewExplo(pos,3,3);
		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
		GameController.TheCameraScript.SetCameraChoc3D(pos,3+Random.value*1,1);

		// Below 900 a random bonus of enum values 0 to 4 drops, since Random.Range excludes its
		// upper bound; otherwise it is always POWER.
		if (GameController.PowerUp_Delay<900)
			GameController.InsertBonus(pos , (BonusScript.BonusType)(Random.Range(0,5)), false); 
		else
			GameController.InsertBonus(pos , BonusScript.BonusType.POWER, false); 
	}
	
	/// <summary>
	/// Only active transforms are candidates, this object's own included; the chosen one gets an
	/// explosion, a shake and a GOLD bonus.
	/// </summary>
	void ExploseRandomPoint()
	{
	
		Component[] childs= GetComponentsInChildren(typeof(Transform),false);
	
		
		int nb=childs.Length;
		int n=Random.Range(0,nb);
		nb=0;
		foreach (Component o in childs) 
		{
			Transform t = o as Transform;
			if (nb==n)	
			{	
				Vector3 pos=t.position;
				
				GameController.InsertNewExplo(pos,3,2);
				GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
				GameController.TheCameraScript.SetCameraChoc3D(pos,3+Random.value*1,1);
				
				GameController.InsertBonus(pos , BonusScript.BonusType.GOLD, false);
				return;
			}
			nb++;
		}
	}	

	
	/// <summary>
	/// Tags the camera jump with user data 100+n so Update can recognise it and start the hit
	/// reaction and explosion for that weak point.
	/// </summary>
	void ShowImpactPoint(int n)
	{
		GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[n],WeakPointLookAt[n],-1,WeakPoint[n].transform,100+n,36);
	}

	
	void Update ()
	{
		// On the first paused frame the animation speeds are saved and zeroed; later paused frames
		// just return, and the first unpaused frame restores them.
		if (PauseScript.PauseStatus>0)
		{
			if (!AnimePaused)
			{
				AnimeSpeed=new float[PauseScript.PauseAnimationGetNb(anime)];
				PauseScript.PauseAnimation(anime,ref AnimeSpeed);
				AnimePaused=true;
			}
			return;
		}
		
		if (AnimePaused)
		{
			PauseScript.UnPauseAnimation(anime,ref AnimeSpeed);				
			AnimePaused=false;
		}
		bool bol=true;
			
		Vector3 pos=transform.position;
		
		float ft=GameController.DeltaTimeFloat;

		float speedmul=0.12f;
		
		// -1 means no flat colour this frame; only the invincibility blink sets it.
		Flat_R=-1;
		
		float AttackAng;
		BossGoPos=OriginalPos;
		
		Enerve-=ft*1.5f;
		if (Enerve<0)
			Enerve=0;
		
		Invincible-=ft;
		if (Invincible <0)
			Invincible=0;
		
		ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,ft);
		
		float AttackAngle=180-Quaternion.Angle(CurrentOrientation,GameController.TheHeroScript.CurrentOrientation);
		
		// Runs before any state can call SetVirtualCollision, so a collision refreshed this frame
		// survives.
		ReleaseVirtualCollision(false);

		bool impactzone=false;
		int BOSS_TOUCHED=0;

		bool hit=false;
		
		int w;
		
		
		
		
		for (w = 0; w < NbWeakPoint; w++) 
		{

			
			// Counts the slow-motion refusal down and snaps to 0 at 0.1, so the 2 s set below
			// lasts about 1.9 s.
			CurrentDamageSlowMotionDelay[w]-=ft;
			if(CurrentDamageSlowMotionDelay[w]<=0.1f)
				CurrentDamageSlowMotionDelay[w]=0;
		

			// The tagged jump from ShowImpactPoint fires once, because its user data is cleared to
			// -1 right away.
			if (GameController.TheCameraScript.JumpInProgress && GameController.TheCameraScript.GetCameraJumperUserData()==100+w)
			{
				GameController.TheCameraScript.SetCameraJumperUserData(-1);
				choisi_etat_encaisse(Random.Range(0,3));
				
				ExplosePoint(w);
			}
			
			if (ImpactInFlamme[w] >0)
			{
				draw_flamme(w,ImpactInFlamme[w]);
				ImpactInFlamme[w]-=ft*0.5f;
				if (ImpactInFlamme[w]<0)
					ImpactInFlamme[w]=0;
			}
			
			if (CurrentDamage[w]>0)
			{
				// Alpha 2 for a plain hit and 3 for a flamme hit sets how long the impact shader
				// stays lit.
				ImpactShaderColor[w]=new Color(1,0.7f,0,2);
				if (CurrentDamageFlamme[w])
				{
					ImpactInFlamme[w]=1;
					ImpactShaderColor[w]=new Color(1,0.7f,0,3);
				}
				
				
				// A slow-motion hit starts the camera jump and opens the boss to damage this
				// frame, even mid-attack or while blocking.
				if (CurrentDamageSlowMotion[w])
				{
					ShowImpactPoint(w);
					Touchable=true;
					Invincible=0;
					CurrentDamageSlowMotionDelay[w]=2;
				}
				
				if (CurrenDamageMissile[w])
				{
					Touchable=true;
				
				}
		
				GameController.TheCameraScript.SetCameraChoc3D(transform.position,1+Random.value*1,1);
				
				hit=true;
				// Touchable here still holds what the previous frame's state wrote, because the
				// state switch runs further down.
				if (Touchable && Invincible<=0)	
				{
					BOSS_TOUCHED=BOSS_TOUCHED+CurrentDamage[w]; //vie du boss
					GameController.record_hit_bonus();
					
					GameController.Add_Score(50);
					
					ExtraRotation.x+=16;
					ExtraRotation.y+=Random.Range(-4,4);
					
					if (Etat !=StateBoss3.ETAT_encaisse)
						choisi_etat_encaisse(Random.Range(0,3));
				}
				else
				{
					ExtraRotation.x+=8;
					
					// During a block, any hit costs a flat 2 life per frame, whatever the damage.
					if (Etat ==StateBoss3.ETAT_parade)
						BOSS_TOUCHED=2;
				}
				
				// Recoil is capped at 20 degrees of pitch and ±20 of yaw; yaw gets -4 to 3 per hit
				// because integer Random.Range excludes 4.
				if (ExtraRotation.x >20)
					ExtraRotation.x=20;
					
				if (ExtraRotation.y >20)
					ExtraRotation.y=20;
				if (ExtraRotation.y <-20)
					ExtraRotation.y=-20;
				
			}
		}

		
		if (hit)
		{
			if (Enerve<10)
				Enerve++;
		}
		if (BOSS_TOUCHED>0)
		{
			GameController.BossEnergieDisplayImpact=5;
			// When the hero has no energy left, Life stops at 1, so the boss cannot die then.
			Life-=BOSS_TOUCHED;
			if (Life<=0)
			{
				Life=0;
				if (GameController.Heros_Energy==0)
					Life=1;
			}
			
			

			
			TotalDamage+=BOSS_TOUCHED;
			// Example: with TheLifeCopy 700, once more than 140 damage has added up, every weak
			// point not in its slow-motion delay explodes and the count restarts.
			if (TotalDamage >TheLifeCopy/5 && Life>0)
			{
				TotalDamage=0;

				for (int i = 0; i < NbWeakPoint; i++) 
					if (CurrentDamageSlowMotionDelay[i]<=0)
						ExplosePoint(i);
			}
		}
		
		
		// Death also waits for any camera jump to finish and for the hero to be in
		// ETAT_ROBOT_FLYING; until then Life stays at 0 and the fight state continues.
		if (Life==0 && Etat !=StateBoss3.ETAT_mort && !GameController.TheCameraScript.JumpInProgress && GameController.Heros_Energy>0  )
		{
			if ( GameController.TheHeroScript.Etat==HeroScript.StateRobot.ETAT_ROBOT_FLYING)
			{
				choisi_etat_mort();

			}

		}
		
		
		
		
		switch (Etat) 
		{		//TIMERS ET STAT D'ACTIVITE		

		  			case StateBoss3.ETAT_arrive:	//  ETAT_pres_arrive
						Touchable=false;
						bol=false;
						
						// The shadow grows 60 per second to 240 by 4 s and its light 0.1 per
						// second to 0.6 by 6 s.
						NeedShadow=VarF[0]*60;
						if (NeedShadow>240)
							NeedShadow=240;
						
						NeedShadowLight=VarF[0]*0.1f;
						if (NeedShadowLight>0.6f)
							NeedShadowLight=0.6f;
						
						GameController.Heros_Draw_Overlay=false;
						GameController.Heros_Time_Is_On=false;
						GameController.Heros_CanShoot=false;
						
						GameController.TheHeroScript.AutoPilotZ=400;

						// Lerp clamps its factor, so the boss rises for 5 s and then holds at
						// OriginalPos.
						pos=Vector3.Lerp(StartPos,OriginalPos,VarF[0]/5);
						BossGoPos=pos;
						
						VarF[0]+=ft;
						
						
						
						// The mask picks every 8th display frame for shakes and sounds during the
						// 5 s rise.
						if (VarF[0]<=5														//decolle
							&& (GameController.VblCounter_Display&0x07)==0
							)
						{
							GameController.TheCameraScript.SetCameraChoc3D(pos,3+Random.value*2,1);

							if (Random.value>0.3f)
							{
								GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.3f+Random.value*0.2f);
								
								sound_voice(false);
							}
						}

	
						
						if (VarF[0] <7
							
						&& (GameController.VblCounter_Display&0x07)==0
						)
						{			//boum sur choc
							// Light and smoke land on the terrain under random points up to 300
							// units around Bassin.
							Vector3 pospoint=Bassin.transform.position+Random.onUnitSphere*300;
							pospoint.y=GameController.TheTerrainScript.GetBaseY(ref pospoint);
							
							GameController.myStructManager.insert_light(pospoint,1,0.3f,0.06f,4,500,1 );
 							GameController.myStructManager.insert_smoke(pospoint,1+Random.value*2,Vector3.zero ,Random.value *50 ,1 );
 							
							
						}
						
						// Cpt marks the two impact shocks at 6 s and 7 s so each fires once.
						if (VarF[0] >5 && Cpt==0)
						{
							Cpt++;
						}
						
						if (VarF[0] >6 && Cpt==1)
						{
							sound_voice(true);
							GameController.PlayExtra3D(pos,GameController.GCO.SOUND_choc,1,0.7f);
							Cpt++;
							GameController.TheCameraScript.SetCameraChoc3D(pos,8,4);
						}
						
						if (VarF[0] >7 && Cpt==2)
						{
							GameController.PlayExtra3D(pos,GameController.GCO.SOUND_choc,1,0.7f);
							Cpt++;
							GameController.TheCameraScript.SetCameraChoc3D(pos,8,4);
						}


						
						// After 8 s the shadow is set to full and the presentation begins.
						if (VarF[0] >8 )
						{
							NeedShadow=240;
							NeedShadowLight=0.6f;
							
							pos=OriginalPos;
							BossGoPos=pos;
							choisi_etat_presentation_weak_point();
						}

					break;  
					
					
		  			case StateBoss3.ETAT_presentation_weak_point:
						Touchable=false;
						bol=false;
						if (!GameController.TheCameraScript.JumpInProgress)
						{
							// Cpt 3 means all three weak points were shown: the last highlight is
							// cleared and control returns to the hero.
							if (Cpt==3)
							{
								ImpactShaderColor[Cpt-1]=new Color(0,0,0,0);
								GameController.Heros_Draw_Overlay=true;
								GameController.Heros_Time_Is_On=true;
								GameController.Heros_CanShoot=true;
								GameController.TheHeroScript.AutoPilotZ=0;
								GameController.TheHeroScript.IntroText_cpt=5000;
								GameController.TheHeroScript.IntroText_phase=5;
								GameController.TheHeroScript.IntroText_voice=-1;
								
								GameController.BossSpr=145;
								
								choisi_etat_static();
							}
							else
							
							{

								// Between jumps the previous weak point keeps a zero-alpha red
								// that the impact shader skips; a new jump starts after each 0.5 s
								// pause.
								if (Cpt>0)
									ImpactShaderColor[Cpt-1]=new Color(1,0,0,0);
								
								VarF[0]+=ft;
								if (VarF[0]>0.5f)
								{
									
									GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[Cpt],WeakPointLookAt[Cpt],-1,
								 	WeakPoint[Cpt].transform,0,36);
										
									Cpt++;
									VarF[0]=0;
								}
								
							}
								

						}
						else
						{
							
							// While a jump runs, the shown weak point blinks every 16 display
							// frames between alpha 1 and 0.1.
							if ((GameController.VblCounter_Display&31)>15)
								ImpactShaderColor[Cpt-1]=new Color(1,0,0,1);
							else
								ImpactShaderColor[Cpt-1]=new Color(1,0,0,0.1f);
						}
						

					break;
					
					
		  			case StateBoss3.ETAT_static:
						
						VarF[0]+=ft;
						impactzone=true;
						Touchable=true;
						
						

						// Every 32nd display frame, when the hero has Action_Offensive, a 20%
						// chance starts a block.
						if((GameController.VblCounter_Display&31) ==0 && GameController.TheHeroScript.Action_Offensive>0 && Random.value >0.8f )
						{
							choisi_etat_parade();
						}
						else
						{
							
							if((GameController.VblCounter_Display&0x1f) ==0
							
							&& Random.value >0.3f)
							{
								GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.3f+Random.value*0.2f);
								GameController.TheCameraScript.SetCameraChoc3D(pos,1+Random.value*1,1);
								
								sound_voice(false);
							}
			

							
							// 180 minus the angle between the two orientations, 0 when they point
							// in opposite directions; above 20 degrees the boss walks and turns at
							// full rate instead of 0.12.
							AttackAng=180-Quaternion.Angle(CurrentOrientation,GameController.TheHeroScript.CurrentOrientation);
							if (AttackAng >20)
							{
								if (!iswalking)
								{
									iswalking=true;
									anime.CrossFade(ANIME_walk,0.5f);
								}
							}
							else
							{
								if (iswalking)
								{
									iswalking=false;
									anime.CrossFade(ANIME_static,0.5f);
								}
							}
							if (iswalking)
								speedmul=1;
							
							// After 0.5 s, once within 14 degrees and the hero can be hit and has
							// energy, each frame has a 50% chance to launch one of the three
							// attacks.
							if (VarF[0]>=0.5f && AttackAng <= 14 && GameController.TheHeroScript.Touchable
								&& GameController.Heros_Energy>0
							&& Random.value >0.5f)
							{
								choisi_etat_attack(Random.Range(0,3));
							}
						}
						break;
						
		
					
		  			case StateBoss3.ETAT_encaisse:
		  				
		  				impactzone=true;
						Touchable=true;
						
		  				// Since Enerve gains at most 1 per hit frame and drains 1.5 per second,
		  				// this needs nine hit frames close together.
		  				if (Enerve > 8)
						{
							if (Random.value>0.5f)
							{
								choisi_etat_parade();
							}
							else
							{
								// Only shoot1 or shoot2 here, with 2 s of invulnerability.
								choisi_etat_attack(Random.Range(0,2));
								Invincible =2;							
							}
						}
						
						VarF[0]+=ft;


						if((GameController.VblCounter_Display&0x07) ==0)
						{
							Vector3 poss=pos+Random.onUnitSphere*200;
							poss.y=GameController.TheTerrainScript.GetBaseY(ref poss);
				
							GameController.myStructManager.insert_smoke(poss,1+Random.value*2,Vector3.zero ,Random.value *50 ,1 );
						}

						
						// Works because the hit clips play once; the boss returns to idle when the
						// clip ends.
						if (!anime.isPlaying)			
						{
							choisi_etat_static();
						}
		  			break;
		  			
		  			case StateBoss3.ETAT_parade:

						impactzone=true;
						Touchable=false;

						Invincible =0.5f;

						VarF[0]+=ft;
						
						// After 2 s the block ends if Enerve is below 8; from 6 up, every 8th
						// frame also has a 20% chance to attack.
						if (VarF[0]>2 && Enerve<8)
							choisi_etat_static();
						if (VarF[0]>2 && Enerve>=6
							&& (GameController.VblCounter_Display&0x07)==0)
							if (Random.value >0.8f)
						{
							choisi_etat_attack(Random.Range(0,2));
							Invincible =2;
						}

		  			break;
		  			
		  			case StateBoss3.ETAT_mort:
		  				
		  				impactzone=false;
		  				Touchable=true;
		  				
						VarF[0]+=ft;
						VarF[1]+=ft;
						
						// Dims from white by 0.1 per second down to 0.4, reached at 6 s; the later
						// shader block skips this state so the colour holds.
						float cgb=1-VarF[0]*0.1f;
						if (cgb <0.4f)
							cgb=0.4f;
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR,new Color(cgb,cgb,cgb,1),true);
						
						
						// Up to 16 s, every 8th frame shakes the camera, may play blasts and
						// voices, and has a 30% chance to explode a random child.
						if (VarF[0]<=16										//decolle
							&& (GameController.VblCounter_Display&0x07)==0
							)
						{
							GameController.TheCameraScript.SetCameraChoc3D(pos,3+Random.value*2,1);

							if (Random.value>0.3f)
							{
								GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.3f+Random.value*0.2f);
								
								sound_voice(false);
								if (VarF[0]<7)
									sound_voice2(false);
							}

							if (Random.value>0.7f)
								ExploseRandomPoint();


						}
						
						// Cpt turns the 7.5 s burst of five smoke puffs and heavy shock into a
						// one-off.
						if (VarF[0] >7.5f && Cpt==0)
						{
							for (int i = 0; i < 5; i++) 
							{
								Vector3 poss2=pos+Random.onUnitSphere*200;
								poss2.y=GameController.TheTerrainScript.GetBaseY(ref poss2);
					
								GameController.myStructManager.insert_smoke(poss2,1+Random.value*2,Vector3.zero ,Random.value *50 ,1 );
							}
							GameController.PlayExtra3D(pos,GameController.GCO.SOUND_choc,1,0.5f);
							GameController.TheCameraScript.SetCameraChoc3D(pos,8,2);
							Cpt=1;
						}
						
						if (VarF[0] >7 && VarF[0]<=16
						
						&& (GameController.VblCounter_Display&0x07)==0
						)
						{			//boum sur choc
							Vector3 pospoint2=pos+Random.onUnitSphere*200;
							pospoint2.y=GameController.TheTerrainScript.GetBaseY(ref pospoint2);
							
 							GameController.myStructManager.insert_smoke(pospoint2,1+Random.value*2,Vector3.zero ,Random.value *50 ,1 );
						}
	
						// After 18 s BossSpr is set to -100 on every frame.
						if (VarF[0] >18)
						{
							GameController.BossSpr=-100;
						}
					break;  
					
					
		  			case StateBoss3.ETAT_shoot1:
	  				
						impactzone=true;
						VarF[0]+=ft;
						
						// Enerve is capped at 5 while attacking, so hits during the attack cannot
						// reach the block or counterattack threshold above 8.
						if (Enerve>5)
							Enerve=5;
						
						if (VarF[0] <3)
							speedmul=5;

						BossGoPos=OriginalPos;
						
						// Touchable stays false until 2 s, the same time this attack ends.
						if (VarF[0] <2)
							Touchable=false;
						else
							Touchable=true;


						// Between 0.5 and 1 s a bullet leaves each time VarF[1] passes 0.1,
						// alternating gun D and gun G, about four in all.
						if (VarF[0] > 0.5f && VarF[0] <1 )
						{
							VarF[1]+=ft;
							
							if (VarF[1]>0.1f)
							{
								VarF[1]=0;
								
								GameObject p1;
								
								p1=GameController.GetRedBulletFromPool();
								
								if (p1 !=null)
								{
									p1.SetActiveRecursively(true);
									BulletScript p2=p1.GetComponent(typeof(BulletScript)) as BulletScript ;

									GameObject o1;
									Vector3 np;
									if (Cpt==0)
									{
											o1=GunD;
											np=o1.transform.TransformPoint(new Vector3(0,0,-20));
										
									}
									else
									{
											o1=GunG;
											np=o1.transform.TransformPoint(new Vector3(0,0,-20));
										
									}
									
									
									
									Cpt++;
									if (Cpt==2)
										Cpt=0;
									
									// Aims 80% of the way from the boss rotation toward the hero,
									// from 20 units along the gun's local -Z.
									p2.InitBoss(np,Quaternion.Lerp(transform.rotation ,Quaternion.LookRotation(GameController.TheHeros.transform.position-np),0.8f) , 392,1000,-1,1,2,30);
	
									GameController.myStructManager.insert_light(np,1,0.3f,0.06f,6,600,4 );
									
									GameController.PlayExtra3D(np,GameController.GCO.SOUND_bullet_enemy,0.7f,0.5f);
														
								}
		
							}

							
						}
						
						
						
						
						if (VarF[0] > 2 )
						{
							Invincible =0;
							
							choisi_etat_static();
						}
						
	  				
						break;
						
						
						
						
						
		  			case StateBoss3.ETAT_shoot2:
	  				
						impactzone=true;
						VarF[0]+=ft;
						
						if (Enerve>5)
							Enerve=5;
						
						if (VarF[0] <3)
							speedmul=5;
						
						if (VarF[0] <2)
							Touchable=false;
						else
							Touchable=true;
							
						
						if (VarF[0] >0.3f && Cpt==0)
						{
							
							Cpt=1;
							
							// At 0.3 s the lunge target is fixed at 70% of the way toward the
							// hero's position, kept at OriginalPos height; turning stops while it
							// runs.
							BossGoAttackPos=GameController.TheHeros.transform.position*0.7f+OriginalPos*0.3f;
							BossGoAttackPos.y=OriginalPos.y;
						}
						
						if (Cpt >0)
						{
							BossGoPos=BossGoAttackPos;
							bol=false;
						}
						
						if (VarF[0] >=0.58f && Cpt==1)
						{
							Cpt=2;
							GameController.PlayExtra3D(pos,GameController.GCO.SOUND_choc,1,0.8f);
							GameController.TheCameraScript.SetCameraChoc3D(pos,8,2);
						}
						
						if (VarF[0] >=1.1f && Cpt==2)
						{
							Cpt=3;
							GameController.PlayExtra3D(pos,GameController.GCO.SOUND_choc,1,0.8f);
							GameController.TheCameraScript.SetCameraChoc3D(pos,8,2);
						}
						
						
						
						//gestion micro col !
						if (VarF[0] >=0.38f && VarF[0] <1.3f)
						{

							// From 0.38 to 1.3 s a collision sphere of radius 50 follows the
							// midpoint of the two leg weak points.
							Vector3 ppss=(WeakPoint[1].collider.bounds.center+WeakPoint[2].collider.bounds.center)*0.5f;
							SetVirtualCollision(ppss,143,50,1,-1,-1,1);
							
						}

						
						
						// Ends after 1.5 s, or as soon as the collision reports contact.
						if (VarF[0] > 1.5f || HasImpacted)
						{
							Invincible =0;
							
							choisi_etat_static();
						}
						
	  				
						break;
		  			case StateBoss3.ETAT_shoot3:
	  				
						impactzone=true;
						VarF[0]+=ft;
						
						if (Enerve>5)
							Enerve=5;
						
						if (VarF[0] <3)
							speedmul=5;
						
						if (VarF[0] <2)
							Touchable=false;
						else
							Touchable=true;
							
						if (VarF[0] >=0.66f && Cpt==0)
						{
							Cpt=1;
							GameController.PlayExtra3D(pos,GameController.GCO.SOUND_choc,1,0.8f);
							GameController.TheCameraScript.SetCameraChoc3D(pos,8,4);
						}

						
						
						// From the 0.66 s shock until 2 s a ball leaves every 0.2 s, taken from
						// the dynamic pool and launched 50 units along Bassin's local -Z.
						if (Cpt==1 && VarF[0]< 2)
						{
							VarF[1]+=ft;
							
							if (VarF[1]>0.2f)
							{
								VarF[1]=0;
								
								GameObject bb=GameController.FromDynamic(GameController.IndexAsteroid ,8);
								
								
								if (bb !=null)
								{
									Boss3BallScript bm;
									bm=bb.GetComponent(typeof(Boss3BallScript)) as Boss3BallScript;
									
									Vector3 p1=Bassin.transform.TransformPoint(0,0,-50);
									bm.Init(p1,0.5f+0.5f*Random.value,138);
									
									bb.SetActiveRecursively(true);
									
									GameController.PlayExtra3D(p1,GameController.GCO.SOUND_rlaunch,1,1);
								}
								
							}
							
						}
						
						if (VarF[0] >=2.4f  && Cpt==1)
						{
							Cpt=2;
							GameController.PlayExtra3D(pos,GameController.GCO.SOUND_choc,1,0.8f);
							GameController.TheCameraScript.SetCameraChoc3D(pos,8,4);
						}
						
						
						// Touchable becomes true from 2 s, leaving one vulnerable second before
						// returning to idle at 3 s.
						if (VarF[0] > 3 )
						{
							Invincible =0;
							
							choisi_etat_static();
						}
						
	  				
						break;  			

		}

		
		
		
		// Turns toward the hero as seen from the tete; the Lerp factor ft*speedmul is clamped to
		// 1, so speedmul 5 turns about five times faster than walking.
		if (bol)
		{
			Vector3 target=WeakPoint[0].transform.position; //tete
			Quaternion DestRot= Quaternion.LookRotation( GameController.TheHeros.transform.position-target );
			

			
			CurrentOrientation=Quaternion.Lerp(CurrentOrientation,DestRot,ft*speedmul);
		}

		
		
		
		// Eases toward BossGoPos at a factor of twice the frame time.
		pos=Vector3.Lerp(pos,BossGoPos,ft*2);

		
		
		transform.rotation=CurrentOrientation* Quaternion.Euler(ExtraRotation);
		
		transform.position=pos;
		
		// Blinks on odd display frames while Invincible is positive.
		if (Invincible>0)
		if ((GameController.VblCounter_Display&1) >0)
		{
			Flat_R=0.1f;
			Flat_G=0;
			Flat_B=0;
		}	

	


		// Flat colour wins unless a camera jump is running; the dead state keeps its own dimming
		// shader.
		if (Flat_R>=0 && !GameController.TheCameraScript.JumpInProgress)
		{
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,new Color(Flat_R,Flat_G,Flat_B,1),true);
		}
		else
		if (Etat !=StateBoss3.ETAT_mort)
		{
			int nbimpact=0;
			
			int w1;
			int w2=0;
			int w3=0;
			
			
			for (w1 = 0; w1 < NbWeakPoint; w1++) 						
			{
				if (ImpactShaderColor[w1].a>0) 
					nbimpact++;
			}	
			if (nbimpact==0)
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
			}				
			else
			{
				w1=0;
				// With several lit weak points the display counter modulo their count picks one
				// per frame, so the single impact shader cycles through them.
				if (nbimpact>1)
					w2=(GameController.VblCounter_Display%nbimpact);
				for (w3 = 0; w3 < NbWeakPoint; w3++) 
				{
					
					if (ImpactShaderColor[w3].a>0) 
					{
						if (w1==w2)
						{
							ImpactShaderImpact[w3]=WeakPoint[w3].collider.bounds.center;
							SphereCollider ee=WeakPoint[w3].collider as SphereCollider;
							ImpactShaderAttenuation[w3]=ee.radius*1.5f;
							
							if (GameController.TegraMode)
							{
							
								cs.SetShaderBossImpact(ImpactShaderColor[w3],ImpactShaderImpact[w3],ImpactShaderAttenuation[w3]);
							}
							else
							{	
								cs.SetShaderBossImpact(ImpactShaderColor[w3],ImpactShaderImpact[w3],ImpactShaderAttenuation[w3]);
							}
						}
						w1++;
				
						// Alpha drains 8 per second: a plain hit at 2 fades in 0.25 s and a flamme
						// hit at 3 in 0.375 s.
						ImpactShaderColor[w3].a-=ft*0.08f*100;
						if (ImpactShaderColor[w3].a<0)
							ImpactShaderColor[w3].a=0;
					}
					
				}
				
			}	
		}
		
		
		
		for (w= 0; w < NbWeakPoint; w++) 
		{
		
			// States that set impactzone get a lock on each weak point; the others release them,
			// and a held lock is refreshed with whatever index UpdateLock returns.
			if (impactzone)
			{
				if (LockIndex[w]<0)
				{
					LockIndex[w]=GameController.MissileLockSystem.GetLock(WeakPoint[w],2,1,0,100,true);
					LockID[w]=GameController.MissileLockSystem.GetLockID(LockIndex[w]);
				}
						
			}
			else
			{
				if (LockIndex[w]>=0)
				{
					GameController.MissileLockSystem.DeleteLock(LockIndex[w],LockID[w]);
					LockIndex[w]=-1;
				}
			}
				
			if (LockIndex[w]>=0)
			{
				LockIndex[w]=GameController.MissileLockSystem.UpdateLock(LockIndex[w],LockID[w],true);
			}
		}
		
		// Draws the shadow under Bassin while NeedShadow is positive.
		if (NeedShadow>0)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(Bassin.transform.position, NeedShadow,24,NeedShadowLight,20);
			
		}


		GameController.BossEnergieCurrent=Life;


		// Must come last so the next frame's ApplyDamage calls start from empty accumulators.
		for (w = 0; w < NbWeakPoint; w++) 
		{
			CurrentDamage[w]=0;
			CurrentDamageEject[w]=false;
			CurrentDamageFlamme[w]=false;
			CurrentDamageSlowMotion[w]=false;
			CurrenDamageMissile[w]=false;
		}
			
	
	}

	
}
