using UnityEngine;

public class Boss1Script : MonoBehaviour {
	
	string ANIME_arrive = "idle";
	string ANIME_static = "idle";
	string ANIME_mort = "idle";
	string ANIME_encaisse1 = "hit1";
	string ANIME_encaisse2 = "hit2";
	string ANIME_shoot1 = "shoot";
	string ANIME_shoot2 = "shoot2";
	string ANIME_shoot3 = "shoot3";
	string ANIME_parade = "block";
	
	public enum StateBoss1 {ETAT_arrive,ETAT_static,ETAT_mort,ETAT_encaisse,ETAT_shoot1,ETAT_shoot2,ETAT_shoot3,ETAT_parade, ETAT_presentation_weak_point}
	
	private const int CAMERA_3D_LAYER_MASK=19;
	
	StateBoss1 Etat=StateBoss1.ETAT_arrive;
	
	MovementPathData pathData = new MovementPathData();
	float []VarF=new float[8];
		
	ChangeShaderCollider cs;
	ChangeShaderCollider csbarre;
	
	Vector3 Speed;
	Quaternion CurrentOrientation;
	Quaternion CurrentOrientationRoll;
	Quaternion OriginalCurrentOrientation;
	
	Animation anime;
	
	float []AnimeSpeed;
	bool AnimePaused=false;
	
	int Cpt;
	int Cpt2;
	bool Touchable;
	
	float Flat_R;
	float Flat_G;
	float Flat_B;
	
	const int NbWeakPoint=1;
	
	float Enerve;
	float Invincible;
	
	Vector3 ExtraRotation;
	
	public int TheLife= 1000;
	
	int TheLifeCopy;
	int Life;
	int TotalDamage;
	
	int []CurrentDamage=new int[NbWeakPoint];
	bool [] CurrentDamageEject=new bool[NbWeakPoint];
	bool [] CurrentDamageFlamme=new bool[NbWeakPoint];
	Vector3 []CurrentDamagePos=new Vector3[NbWeakPoint];
	bool [] CurrentDamageSlowMotion=new bool[NbWeakPoint];
	float [] CurrentDamageSlowMotionDelay=new float[NbWeakPoint];
	
	bool []CurrenDamageMissile=new bool[NbWeakPoint];
	
	GameObject VC;
	VirtualCollisionScript VCs;
	
	int VirtualCollisionTimeoutCpt;
	bool HasImpacted;
	
	GameObject ZeSphere;
	GameObject TheBarre;
	GameObject TheRoll;
	GameObject TheGun;
	
	GameObject Missile1;
	GameObject Missile2;
	GameObject Missile3;
	GameObject Missile4;
	
	LaserScript TheLaserScript1;
	LaserScript TheLaserScript2;
	LaserScript TheLaserScript3;
	
	// les points de ou on peut tirer les missiles
	GameObject [] WeakPoint=new GameObject[NbWeakPoint];
	
	// des données pour le lock missile quand on vise le point
	int []LockIndex=new int[NbWeakPoint];
	int []LockID=new int[NbWeakPoint];
	
	Vector3 []WeakPointOffset=new Vector3[NbWeakPoint];
	Vector3 []WeakPointLookAt=new Vector3[NbWeakPoint];
	
	// pour l'effet d'impact du tir sur le modele
	Color []ImpactShaderColor=new Color[NbWeakPoint];
	Vector3 []ImpactShaderImpact=new Vector3[NbWeakPoint];
	float [] ImpactShaderAttenuation=new float[NbWeakPoint];
	
	// quand un impact suffisant arrive pour produire une flamme
	float [] ImpactInFlamme=new float[NbWeakPoint];
	
	// le flash pour l'impact prend la taille de la sphere de collision * ImpactMultiplicateur
	// il faut en général faire en sorte que ImpactMultiplicateur soit le rayon de la sphere en une unité,
	// dans le cadre d'un boss, et que l'echelle en objet child puisse influer sur le resultat.
	float [] ImpactMultiplicateur=new float[NbWeakPoint];

	
	Vector3 OriginalPosition;
	Vector3 HeroLaggyPosition;
	float BaseY;
	float OffsetY;
	bool SoundMove;
	float ChangeAtmosphereCpt;
	short CurrentAtmosphere;
		
	GameObject GetChild(string name)
	{
		// Inactive children are searched too; the first name match is returned, null if none.
		Component[] trans=GetComponentsInChildren(typeof(Transform),true);
		
		foreach(Component f in trans)
		{
			Transform s=(Transform)f;
			
			if (s.gameObject.name==name) return s.gameObject;
		}
		
		return null;
	}
	
	// renvoi l'index (pour l'instance courante) dans le buffer des weakpoint du gameobject	
	int getweakpoint(GameObject g)
	{
		for (int i=0;i<NbWeakPoint;i++)
		{
			// Returns -1 for anything that is not a weak point; ApplyDamage ignores those.
			if (g==WeakPoint[i]) return i;
		}
		return -1;
	}
	
	// applique les damages post virtual collision test
	void ApplyDamage(ColInfo data)
	{
		int force=data.force;
		
		// Hits are ignored once Life is 0, so the death sequence cannot receive more damage.
		if (Life>0)
		{
			int i=getweakpoint(data.hit);
			if (i>=0)
			{
				GameController.Check_Shoot_Accuracy();
				
				CurrenDamageMissile[i]=data.missile;
			
				// The hit force packs flags above the low 7 bits: 512 asks for slow motion, 256
				// for ejection, 128 for a flame (which also ejects). Example: 640 gives slow
				// motion, flame and ejection with 0 damage; 300 gives ejection and 44 damage.
				if (force>=512)
				{
					force-=512;
					// n'affecte pas le slow-motion 
					if (CurrentDamageSlowMotionDelay[i]<=0.0f) CurrentDamageSlowMotion[i]=true;
				}
				
				if (force>=256)
				{
					force-=256;
					CurrentDamageEject[i]=true;
				}
				
				if (force>=128)
				{
					CurrentDamageFlamme[i]=true;
					force-=128;
					CurrentDamageEject[i]=true;
				}
				
				// Whatever the flags, at most 127 damage per hit reaches the accumulator.
				force&=127;
				
				// The first hit in a frame sets the position; each later one is averaged with the
				// running value, so newer hits weigh more. Example: hits at x=0, 10, 20 end at
				// 12.5.
				if (CurrentDamage[i]==0) CurrentDamagePos[i]=data.pos;
				else { CurrentDamagePos[i]+=data.pos; CurrentDamagePos[i]*=0.5f; }
				
				CurrentDamage[i]+=force;
				
			}
		}
	}
		
	// dans le Awake() on retrouve les gameobjects, et on prépare les matériaux
	void Awake()
	{
		ZeSphere=GetChild("ZeSphere");
		TheBarre=GetChild("Boss01_Bar");
		TheRoll=GetChild("roll");
		TheGun=GetChild("gun");
		
		Missile1=GetChild("missile1");
		Missile2=GetChild("missile2");
		Missile3=GetChild("missile3");
		Missile4=GetChild("missile4");
		
		GameObject g;
		
		g=GetChild("LaserEnemy1");
		TheLaserScript1=g.GetComponent<LaserScript>();
		g=GetChild("LaserEnemy2");
		TheLaserScript2=g.GetComponent<LaserScript>();
		g=GetChild("LaserEnemy3");
		TheLaserScript3=g.GetComponent<LaserScript>();
		
		
		cs=new ChangeShaderCollider(ZeSphere,"boss1",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		csbarre=new ChangeShaderCollider(TheBarre,"bar",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		 
		if (GameController.TegraMode==true)
			cs.PreCalculBossImpactMaterial(ChangeShaderCollider.ShaderType.BOSSBSRIMPACT,ChangeShaderCollider.ShaderType.BOSSBSIMPACT,ChangeShaderCollider.ShaderType.BOSSLDIMPACT);
		else
			cs.PreCalculBossImpactMaterial(ChangeShaderCollider.ShaderType.BOSSLDIMPACT,ChangeShaderCollider.ShaderType.BOSSLDIMPACT,ChangeShaderCollider.ShaderType.BOSSLDIMPACT);
		
		// gestion de l'animation
		anime=GetComponentInChildren<Animation>();
		AnimationState a;
		
		// il fau configurer les modes de joués
		a=anime[ANIME_encaisse1]; a.wrapMode=WrapMode.Once; a.speed=1;
		a=anime[ANIME_encaisse2]; a.wrapMode=WrapMode.Once; a.speed=1;
		a=anime[ANIME_arrive]; a.wrapMode=WrapMode.Once; a.speed=0.6f;
		a=anime[ANIME_static]; a.wrapMode=WrapMode.Loop; a.speed=1;
		a=anime[ANIME_mort]; a.wrapMode=WrapMode.ClampForever; a.speed=0.4f;
		a=anime[ANIME_shoot1]; a.wrapMode=WrapMode.Once; a.speed=1;
		a=anime[ANIME_shoot2]; a.wrapMode=WrapMode.Once; a.speed=1;
		a=anime[ANIME_shoot3]; a.wrapMode=WrapMode.Once; a.speed=1;
		a=anime[ANIME_parade]; a.wrapMode=WrapMode.ClampForever; a.speed=1;
		
		WeakPoint[0]=GetChild("oeil");
		WeakPointOffset[0].x=200.0f;
		WeakPointOffset[0].y=(-100.0f);
		WeakPointOffset[0].z=(-600.0f);
		
		WeakPointLookAt[0].x=(0.0f);
		WeakPointLookAt[0].y=(0.0f);
		WeakPointLookAt[0].z=(-100.0f);
		
		ImpactMultiplicateur[0]=1.25f;
	}
	
	public void Init(Vector3 pos)
	{
		OriginalPosition=pos;
		
		transform.position=pos;
		
		GameController.TheHeroScript.CopyPathData(ref pathData);
		GameController.pathManager.UpdatePathData(ref pathData,pos);
		
		// The boss faces the path's -z direction, flattened to the horizontal.
		Vector3 v=pathData.pathPlane.localToWorldRotation*new Vector3(0,0,-100);
		v.y=0;
		CurrentOrientation=OriginalCurrentOrientation=Quaternion.LookRotation(v);
		
		transform.rotation=CurrentOrientation;
			
		Vector3 posy=pos;
		posy.y=GameController.TheTerrainScript.GetBaseY(ref posy);
		// The floor is 80 units above terrain.
		posy.y+=80; // surtout pour avoir le temps d'interpoler 
		BaseY=posy.y;
		
		GameController.TheHeroScript.SetBossMode(pos,600,posy.y-pos.y,CurrentOrientation,0.16f,1200,150,true,true);
		
		choisi_etat_arrive();
	
		Enerve=0;
		
		Invincible=0;
		
		for (int i=0;i<NbWeakPoint;i++)
		{
			CurrentDamage[i]=0; 
			CurrentDamageEject[i]=false;
			CurrentDamageFlamme[i]=false;
			CurrentDamageSlowMotion[i]=false;
			CurrenDamageMissile[i]=false;
			LockID[i]=-1;
			LockIndex[i]=-1; 
			ImpactShaderColor[i].a=0;
			ImpactInFlamme[i]=0;
			CurrentDamageSlowMotionDelay[i]=0;
		}
		
		Speed=Vector3.zero;
		ExtraRotation=Vector3.zero;
			
		VirtualCollisionTimeoutCpt=0;
		VC=null;
		VCs=null;
		
		// instance courante
		TotalDamage=0;
		TheLifeCopy=TheLife;
		switch (GameController.DataOption.DifficultyLevel)
		{
			// Multiply before dividing keeps integer precision. Example: 1000 at level 0 gives
			// 700; a level outside 0 to 3 keeps the full value.
			case 0: TheLifeCopy*=70; TheLifeCopy/=100; break;
			case 1: TheLifeCopy*=80; TheLifeCopy/=100; break;
			case 2: TheLifeCopy*=90; TheLifeCopy/=100; break;
			case 3: TheLifeCopy*=100; TheLifeCopy/=100; break;
		}
		Life=TheLifeCopy;
		GameController.BossEnergieMax=TheLifeCopy;
		GameController.BossEnergieCurrent=Life;
		
		// init variable diverse methode update
		HeroLaggyPosition=GameController.TheHeros.transform.position;
		CurrentOrientationRoll=TheRoll.transform.rotation;
		
		// flotttement du boss
		OffsetY=0;
		SoundMove=false;
		
		// atmosphere
		ChangeAtmosphereCpt=0;
		CurrentAtmosphere=0;
			
		// missiles du boss sur le héros
		BossMissileFlag=0;
		
		// nettoyages après couic
		TheLaserScript2.Stop();
		TheLaserScript1.Stop();
		TheLaserScript3.Stop();
		LaserStatus=false;
		turbinesound=-1;
		ChannelLocked=-1;
		
		GameController.Heros_stat_nmi_total++;
	}
	
	void sound_voice(bool force)		
	{
			if (UnityEngine.Random.value>0.5f || force)
				GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_robotpresence,1.0f,0.5f+UnityEngine.Random.value*0.5f);
	}
	
	void sound_voice2(bool force)		
	{
			if (UnityEngine.Random.value>0.5f || force)
				GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_robotpresence,1.0f,0.6f+UnityEngine.Random.value*0.5f);
	}
		
	void sound_voice3(bool force)		
	{
			if (UnityEngine.Random.value>0.5f || force)
				GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_robotpresence,1.0f,0.25f+UnityEngine.Random.value*0.5f);
	}
	
	void sound_voice4(float v)		
	{
			// Pitch is the gap divided by 100, kept between 0.5 and 3. Example: a 150 gap gives
			// 1.5.
			v/=100.0f;
			
			if (v<0.5f) v=0.5f;
			if (v>3.0f) v=3.0f;
			
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_robotpresence,1.0f,v);
	}
	
	void sound_hu()
	{
		if (UnityEngine.Random.value>=0.5f)
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_hu1,1.0f,0.4f+UnityEngine.Random.value*0.1f);
		else
			GameController.PlayExtra3D(WeakPoint[0].collider.bounds.center,GameController.GCO.SOUND_hu2,1.0f,0.4f+UnityEngine.Random.value*0.1f);
	}

	void choisi_etat_arrive()
	{
		Etat=StateBoss1.ETAT_arrive;
		
		Cpt=0;
		VarF[0]=0;

		anime.Play(ANIME_arrive);
		
		// Sample applies the first frame now, before the boss is lifted 1000 units.
		anime.Sample(); // pour recolle le modele en origine
		
		Touchable=false;
		
		transform.position=OriginalPosition+new Vector3(0,1000,0);
	}
	
	void choisi_etat_presentation_weak_point()
	{
		Etat=StateBoss1.ETAT_presentation_weak_point;
		
		Cpt=0;
		VarF[0]=0;

		anime.CrossFade(ANIME_shoot1,0.5f);	
	}
	
	void choisi_etat_static()
	{
		Etat=StateBoss1.ETAT_static;
		
		int d;
		
		// hack rapide pour forcer de temps a autre un switch de position z...
		d=Random.Range(0,3);
		if (d==0) OffsetY=0;
		else if (d==1) OffsetY=400;
		else OffsetY=-400;
		
		Cpt=0;
		VarF[0]=0;

		anime.CrossFade(ANIME_static,0.5f);	
	}
	
	void choisi_etat_mort()
	{
		Etat=StateBoss1.ETAT_mort;
		
		Cpt=0;
		Cpt2=0;
		VarF[0]=0;

		anime.CrossFade(ANIME_mort,0.5f);	
		
		GameController.Heros_Time_Is_On=false;
		GameController.Heros_CanShoot=false;
		GameController.Heros_Draw_Overlay=false;
	
		Invincible=0;
		Enerve=0;
		
		GameController.PlayMusic(GameController.MUSIC.MUSIC_none,false);
		
		GameController.Heros_stat_nmi_destroyed++;
	}
	
	// n=[0,2]
	void choisi_etat_attack(int n)
	{
		// Uniform height offset between -300 and 300.
		OffsetY=Random.value*600-300;
		
		HasImpacted=false;
		
		switch(n)
		{
			case 0:
				anime.CrossFade(ANIME_shoot1,0.25f);
				Etat=StateBoss1.ETAT_shoot1;
				break;
				
			case 1:
				anime.CrossFade(ANIME_shoot2,0.25f);
				Etat=StateBoss1.ETAT_shoot2;
				break;
				
			case 2:
				anime.CrossFade(ANIME_shoot3,0.25f);
				Etat=StateBoss1.ETAT_shoot3;
				break;
		}
		
		Cpt=0;
		VarF[0]=0;
		VarF[1]=0;
		VarF[2]=0;
	}
	
	// type 0 ou type 1
	void choisi_etat_encaisse(int type)
	{
		Etat=StateBoss1.ETAT_encaisse;
		
		if (type==0) anime.CrossFade(ANIME_encaisse1,0.1f);
		if (type==1) anime.CrossFade(ANIME_encaisse2,0.1f);
		
		Cpt=0;
		VarF[0]=0;
		
		sound_voice(true);
		sound_voice2(true);
	}
	
	void choisi_etat_parade()
	{
		Invincible=0.5f;
		Etat=StateBoss1.ETAT_parade;
		
		Cpt=0;
		VarF[0]=0;

		anime.CrossFade(ANIME_parade,0.1f);
	}
	
	// dessine la flamme sprite sur le weak_point
	void draw_flamme(int index,float level)
	{
		if (level<0.0f) level=0.0f;
		if (level>1.0f) level=1.0f;
		
		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		
		// The sprite frame changes every 32 frames, cycling over sprites 8 to 10.
		int decal=(GameController.VblCounter_Display>>5)%3;
		
		Color c=new Color(level,level,level,1);
		
		Vector3 zepos=WeakPoint[index].collider.bounds.center;
		// The weak point collider must be a SphereCollider or the cast throws.
		float r=((SphereCollider)WeakPoint[index].collider).radius;
		
		for (int i=0;i<16;i++)
		{
			float factor=(0.05f+0.05f*UnityEngine.Random.value)*level*r*0.1f;
			GameController.SpriteEffect.Insert3DSprite(zepos+WeakPoint[index].transform.TransformDirection(Random.insideUnitSphere*r),new Vector3(factor*1.0f,factor*2.0f,1),c,8+decal);
		}
		
		// y aura un probleme si on veut ajouter les flame sur plus d'un weakpoint
		// au niveau du calcul dynamique d'echelle
	}
	
	// creation/maintien de la virtual collision
	void SetVirtualCollision(Vector3 pos,int force,float radius,float delay,int sound,int typeimpact,float scale)
	{
		// The pool may be empty; then no collision is created for this call.
		if (VC==null)
		{
			VC=GameController.GetVirtualCollisionFromPool();
			if (VC==null) return;
			VCs=VC.GetComponent<VirtualCollisionScript>();
			VC.SetActiveRecursively(true);
			
			// Init only runs when the collision is first taken from the pool; later calls just
			// move it.
			VCs.Init((1<<12),pos,radius,force,delay,sound,typeimpact,scale);
		}
		
		VCs.Run(pos,radius,true);
		HasImpacted=VCs.AllTimeCollided();
		
		// 2 frames d'influence
		VirtualCollisionTimeoutCpt=2;
	}
	
	// release virtual collision
	void ReleaseVirtualCollision(bool now)
	{	
		if (VirtualCollisionTimeoutCpt>0 || now)
		{
			// Released when the counter reaches 0, or at once when now is set.
			VirtualCollisionTimeoutCpt--;
			if(now) VirtualCollisionTimeoutCpt=0;
				
			if (VC!=null && VirtualCollisionTimeoutCpt==0)
			{
				VCs.Stop();
				VCs=null;
				VC.SetActiveRecursively(false);
				VC=null;
			}
		}
	}
		
	// impact de la balle -> explosion random effet speciaux
	void ExplosePoint(int i)
	{
		// On calcule la position sur la sphere englobante du weak point, face a la camera.
		
		Vector3 pos=GameController.TheCamera.transform.position-WeakPoint[i].collider.bounds.center;
		
		// The point lies on the collision sphere on the side facing the camera.
		pos=pos.normalized*((SphereCollider)WeakPoint[i].collider).radius;
		
		pos+=WeakPoint[i].collider.bounds.center;
		
		GameController.InsertNewExplo(pos,3,3);
		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.5f+UnityEngine.Random.value*0.5f);
	
		GameController.TheCameraScript.SetCameraChoc3D(pos,(2+Random.value*1)*1.5f,1.0f);
		
		GameController.myStructManager.insert_light(pos,1.0f,0.3f,0.06f,6,600,1.0f);
		
		// un power_up nouveau flag pour compter la fréquence des bonus
		if (GameController.PowerUp_Delay<900)
			GameController.InsertBonus(pos,(BonusScript.BonusType)(Random.Range(0,5)),false);
		else
			GameController.InsertBonus(pos,BonusScript.BonusType.POWER,false);
	}
	
	// pour le feedback on trouve un objet au hasard et on insert un bonus a sa position
	void ExploseRandomPoint()										
	{
		Component [] trans=GetComponentsInChildren(typeof(Transform),false);
		int nb=trans.Length;
		int choice=Random.Range(0,nb);
		
		nb=0;
		foreach(Component f in trans)
		{
			Transform s=(Transform)f;
			
			if (nb==choice)
			{
				Vector3 vpos=Random.onUnitSphere*200;
				// z is forced to 0 or less so the explosion stays on the -z side of ZeSphere.
				if (vpos.z>0) vpos.z=-vpos.z;
				Vector3 epos=ZeSphere.transform.position+vpos;
				GameController.InsertNewExplo(epos,3,2);
				GameController.PlayExtra3D(epos,GameController.GCO.SOUND_explo,1.0f,0.5f+UnityEngine.Random.value*0.5f);
			
				GameController.TheCameraScript.SetCameraChoc3D(epos,(2+Random.value*1)*1.5f,1.0f);
				
				GameController.InsertBonus(epos,BonusScript.BonusType.GOLD,false);
				
				GameController.myStructManager.insert_light(epos,1.0f,0.3f,0.06f,6,600,1.0f);
			
				return;
			}
			
			nb++;
		}
		return; 
	}
	
	void ShowImpactPoint(int n)
	{
		GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[n],WeakPointLookAt[n],-1,WeakPoint[n].transform,100+n,36);
	}
	
	// tire les missiles sur le héros
	void shoot_missile(GameObject m,Vector3 rot)
	{
		GameObject g;
		
		g=GameController.GetMissileBoss1FromPool();
		if (g!=null)
		{
			Quaternion quat=ZeSphere.transform.rotation*Quaternion.Euler(rot);
			
			Boss1MissileScript b=g.GetComponent<Boss1MissileScript>();
			g.SetActiveRecursively(true);
			
			// init a la position de l'object du modele 3d du boss
			b.Init(m.transform.position,	// pos
					quat,					// orientation
					392,					// type 
					2.0f,					// lock time de target locking
					1600.0f,				// vitesse 
					8.0f,					// power
					Vector3.zero
					);
		}
	}
	
	public static short BossMissileFlag;	// flag le temps de temporiser entre les salves de missiles
	
	bool LaserStatus;
	float turbinesound;
	int ChannelLocked;
	
	void Update () 
	{
		// Game Pause Mode
		if (PauseScript.PauseStatus>0)
		{
			if (AnimePaused==false)
			{
				// Speeds are saved once per pause and restored on the first unpaused frame.
				AnimeSpeed=new float[PauseScript.PauseAnimationGetNb(anime)];
				PauseScript.PauseAnimation(anime,ref AnimeSpeed);
				AnimePaused=true;
			}
			return;
		}
		if (AnimePaused==true)
		{
			PauseScript.UnPauseAnimation(anime,ref AnimeSpeed);
			AnimePaused=false;
		}
		
		bool bit1=true;
		
		Vector3 pos=transform.position;
		float delta=GameController.DeltaTimeFloat;
		bool AffectedLevelColl=false;
		float lerpspeed=1;
		bool ShowMissiles=false;
		bool turbine=false;
		
		Flat_R=-1;
		
		Enerve-=delta*1.5f;
		if (Enerve<0) Enerve=0;
		
		Invincible-=delta;
		if (Invincible<0) Invincible=0;
		
		ExtraRotation=Vector3.Lerp(ExtraRotation,Vector3.zero,delta);
		
		// Static field shared by all instances, decremented once per Update of each.
		if (BossMissileFlag>0)
			BossMissileFlag--;
		
		ChangeAtmosphereCpt+=delta;
		// Every 15 seconds the main light turns to the next of three directions.
		if (ChangeAtmosphereCpt>15)
		{
			ChangeAtmosphereCpt=0;
			CurrentAtmosphere++;
			if (CurrentAtmosphere==3) CurrentAtmosphere=0;
			switch (CurrentAtmosphere)
			{
				case 0:
					GameController.MainLightRotationTarget=Quaternion.Euler(58,206,3);
					break;
				case 1:
					GameController.MainLightRotationTarget=Quaternion.Euler(0,100,0);
					break;
				case 2:
					GameController.MainLightRotationTarget=Quaternion.Euler(-100,0,0);
					break;
			}
		}
		
		#region virtual collision logic
	
		ReleaseVirtualCollision(false);
		
		int AddDamage=0;
		
		bool HasDamage=false;
		
		for (int i=0;i<NbWeakPoint;i++)
		{
			// The delay is snapped to 0 once it reaches 0.1 s, so the tests against 0 elsewhere
			// are met slightly early.
			CurrentDamageSlowMotionDelay[i]-=delta; 
			if (CurrentDamageSlowMotionDelay[i]<=0.1f) CurrentDamageSlowMotionDelay[i]=0.0f;
			
			// User data 100+i is what ShowImpactPoint gives the camera jump; it is cleared to -1
			// so the hit reaction and explosion run only once per jump.
			if (GameController.TheCameraScript.JumpInProgress==true && GameController.TheCameraScript.GetCameraJumperUserData()==100+i)
			{
				GameController.TheCameraScript.SetCameraJumperUserData(-1);
				choisi_etat_encaisse(Random.Range(0,2));
				ExplosePoint(i);
			}
			
			// end de traitement d'accumulation sur le weak-point 
			if (ImpactInFlamme[i]>0)
			{
				draw_flamme(i,ImpactInFlamme[i]);
				ImpactInFlamme[i]-=delta*0.5f;
				if (ImpactInFlamme[i]<0) ImpactInFlamme[i]=0;
			}
			
			// Processing des impacts
			if (CurrentDamage[i]>0)
			{
				// on met en place une variable pour rendre l'impact de balle rouge ou jaune
				ImpactShaderColor[i]=new Color(1,1,0,2);
				if (CurrentDamageFlamme[i])
				{
					ImpactInFlamme[i]=1.0f;
					ImpactShaderColor[i]=new Color(1,1,0,3);
				}
				
				if (CurrentDamageSlowMotion[i])
				{
					ShowImpactPoint(i);
					Touchable=true;
					// Invincible is cleared so the hit that started the slow motion still deals
					// damage below.
					Invincible=0; // pour ne pas bloquer le choc a l'interieur du slow motion
					CurrentDamageSlowMotionDelay[i]=2; // temporisation entre chaque
				}
	
				if (CurrenDamageMissile[i])
				{
					Touchable=true;
				}
				
				GameController.TheCameraScript.SetCameraChoc3D(transform.position,(1+Random.value*1)*1.5f,1.0f);
				
				HasDamage=true;
				
				// Damage only counts when the boss is touchable and not invincible; otherwise it
				// just recoils.
				if (Touchable && Invincible<=0)
				{
					AddDamage+=CurrentDamage[i];
					
					GameController.record_hit_bonus();
					GameController.Add_Score(50);
					
					// gestion declenchement attaque
					ExtraRotation.x+=16;
					ExtraRotation.y+=Random.Range(-4,4);
				
					if (Etat!=StateBoss1.ETAT_encaisse)
					{
						choisi_etat_encaisse(Random.Range(0,2)); // not interruptible
					}
				}
				else
				{
					ExtraRotation.x+=8;
					
					if (Etat==StateBoss1.ETAT_parade)
					{
						// During the parade the frame's damage is set to 2, not added, so blocked
						// hits only chip the life.
						AddDamage=2;
					}
				}
				
				// Recoil is capped at 20 degrees; it relaxes toward zero each frame.
				if (ExtraRotation.x>20) ExtraRotation.x=20;
				if (ExtraRotation.y>20) ExtraRotation.y=20;
				if (ExtraRotation.y<-20) ExtraRotation.y=-20;
				
			}
		}
		
		// incrémente l'enervement lorsqu'on est toujours au contact 
		if (HasDamage==true && Enerve<10.0f) Enerve++;
		
		if (AddDamage>0)
		{
			GameController.BossEnergieDisplayImpact=5;
			Life-=AddDamage;
			if (Life<=0) 
			{
				Life=0;
				// While the hero has no energy the boss keeps 1 life point, so it cannot die in
				// the same frame as the hero.
				if (GameController.Heros_Energy==0) Life=1;
			}
			
			TotalDamage+=AddDamage;
			
			// on rajoute des gros battement dans le code en plus de ceux effectués par choc d'armure
			if (TotalDamage>TheLifeCopy/5 && Life>0)
			{
				TotalDamage=0;
				
				for (int i=0;i<NbWeakPoint;i++)
				{
					if (CurrentDamageSlowMotionDelay[i]<=0.0f)
					{
						ExplosePoint(i);
					}
				}
			}
		}
	
		// Death waits for the camera jump to end, the hero to have energy and be flying; until
		// then Life stays 0 and this is retried every frame.
		if (Life==0 && Etat!=StateBoss1.ETAT_mort && GameController.TheCameraScript.JumpInProgress==false && GameController.Heros_Energy>0)
		{
			if (GameController.TheHeroScript.Etat==HeroScript.StateRobot.ETAT_ROBOT_FLYING)
			{
				choisi_etat_mort();
			}
		}
		#endregion
		
		switch (Etat)
		{
			case StateBoss1.ETAT_arrive:

				Touchable=false;
				
				bit1=false;		// le boss ne suit pas le héros dans mode arrivé
				GameController.Heros_Draw_Overlay=false;
				GameController.Heros_Time_Is_On=false;
				GameController.Heros_CanShoot=false;
			
				// on lock le path pour un lock du héros
				GameController.TheHeroScript.AutoPilotZ=400;
				
				VarF[0]+=delta;
			
				pos=Vector3.Lerp(pos,OriginalPosition,delta*0.25f);

				if ((GameController.VblCounter_Display&7)==0)	// a chaque 8 frames
				{
					GameController.TheCameraScript.SetCameraChoc3D(pos,(4+UnityEngine.Random.value*2)*1.5f,1.0f);
					if (UnityEngine.Random.value>0.3f)
						GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.3f+UnityEngine.Random.value*0.2f);
					
					// Smoke alternates left and right of the boss, only once it is below 700 units
					// above its target.
					if (pos.y<OriginalPosition.y+700)
					{
						Vector3 vdelta;
						
						if ((Cpt&1)==0) vdelta=new Vector3(-480,0,0);
						else vdelta=new Vector3(480,0,0);
						
						Vector3 p=pos+vdelta;
						GameController.myStructManager.insert_smoke(p,1+UnityEngine.Random.value*2,Vector3.zero,UnityEngine.Random.value*50,1);
					}
					
					Cpt++;
				}
				
				if (VarF[0]>9)
				{
					choisi_etat_presentation_weak_point();
				}
				
				break;

			case StateBoss1.ETAT_presentation_weak_point:
			
				Touchable=false;
				bit1=false;		// le boss ne suit pas le héros pendant la presentation
			
				// uniquement au début de l'état
				if (GameController.TheCameraScript.JumpInProgress==false)
				{
					// The tour ends after the first weak point, matching NbWeakPoint of 1; this
					// restores the hero's controls and caption.
					if (Cpt==1)
					{
						// la fin du tour des weak point
						ImpactShaderColor[Cpt-1]=new Color(0,0,0,0);  // raz de l'impact effect
						
						GameController.Heros_Draw_Overlay=true;
						GameController.Heros_Time_Is_On=true;
						GameController.Heros_CanShoot=true;
								
						// desactive le path controle du héros
						GameController.TheHeroScript.AutoPilotZ=0;
						GameController.TheHeroScript.IntroText_cpt=5000; // ecriture du texte
						GameController.TheHeroScript.IntroText_phase=5;
						
						// pas de voice texte
						GameController.TheHeroScript.IntroText_voice=-1;	// pas de voice
						
						GameController.BossSpr=143; // ecriture caption boss
						
						choisi_etat_static();
					}
					else
					{
						// Cpt was advanced when the camera jump started, so Cpt-1 is the weak
						// point being shown.
						if (Cpt>0) ImpactShaderColor[Cpt-1]=new Color(1,0,0,0);  // raz de l'impact effect
						
						// attend un peu avant de dire qu'on change de weak point
						VarF[0]+=delta;
						if (VarF[0]>0.5f)
						{
							// changement du weak point
							GameController.TheCameraScript.SetCameraJumper(WeakPointOffset[Cpt],WeakPointLookAt[Cpt],-1,WeakPoint[Cpt].transform,0,36);
							Cpt++;
							
							VarF[0]=0;
						}
					}
				}
				else
				{
					// clignote le spot a chaque changement de weak point
					if  ((GameController.VblCounter_Display&31)>15)
						ImpactShaderColor[Cpt-1]=new Color(1,0,0,1);
					else
						ImpactShaderColor[Cpt-1]=new Color(1,0,0,0.1f);
				}
				break;
				
				
				
			case StateBoss1.ETAT_static:

				VarF[0]+=delta;
				AffectedLevelColl=true;
				Touchable=true;
				
				// activation de la parade aléatoire
				// relativement peut probable, mais abusivement courrante quand
				// on spam du missile...
				if ((GameController.VblCounter_Display&31)==0 && GameController.TheHeroScript.Action_Offensive>0 && UnityEngine.Random.value>0.8f)
				{
					choisi_etat_parade();
				}
				else
				{
					if ((GameController.VblCounter_Display&31)==0 && UnityEngine.Random.value>0.3f)
					{
						GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.3f+UnityEngine.Random.value*0.2f);
						GameController.TheCameraScript.SetCameraChoc3D(pos,(1+Random.value*1)*1.5f,1.0f);
						
						sound_voice(false);
					}
					
					// activation attack aléatoire
					if (VarF[0]>=0.5f && GameController.TheHeroScript.Touchable==true && GameController.Heros_Energy>0 && UnityEngine.Random.value>0.5f && BossMissileFlag==0)
					{
						choisi_etat_attack(Random.Range(0,3));
					}
				}
				break;
				
			case StateBoss1.ETAT_encaisse:

				Touchable=true;
				AffectedLevelColl=true;

				if (Enerve>8)
				{
					// je decide de la contre attaque dans 50% des cas
					// l'autre moitié attend que l'impact soit passé
					if (UnityEngine.Random.value>0.5f)
					{
						choisi_etat_parade();
					}
					else 
					if (BossMissileFlag==0)
					{
						choisi_etat_attack(Random.Range(0,3));
						Invincible=2;
						// Break skips the recoil timer so the new attack state's counters stay
						// untouched.
						break;
					}
				}
				
				VarF[0]+=delta;
				
				// on double le son pendant le recul du choc
				if ((GameController.VblCounter_Display&7)==0)	// a chaque 8 frames
				{
					GameController.TheCameraScript.SetCameraChoc3D(pos,(1+Random.value*2)*1.5f,1.0f);
					
					if (UnityEngine.Random.value>0.3f)
					{
						GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.3f+UnityEngine.Random.value*0.2f);
						sound_voice(false);
					}
				
					Vector3 vdelta;
					
					if ((Cpt&1)==0) vdelta=new Vector3(-480,0,0);
					else vdelta=new Vector3(480,0,0);
					
					Vector3 p=pos+vdelta;
					GameController.myStructManager.insert_smoke(p,1+UnityEngine.Random.value*2,Vector3.zero,UnityEngine.Random.value*50,1);
					Cpt++;
				}
				
				if (VarF[0]>0.5f)
				{
					choisi_etat_static();
				}
				break;
				
			case StateBoss1.ETAT_parade:
				
				VarF[0]+=delta;
				
				bit1=false;
				AffectedLevelColl=true;
				Touchable=false;
				
				// Reset every frame so the parade stays invincible and flashes until it is left.
				Invincible=0.5f;
				
				if (VarF[0]>2.0f && Enerve<8)
				{
					choisi_etat_static();
				}
				
				// permet de gerer l'état de combat rapproché ou on rechaine
				if (VarF[0]>2.0f && Enerve>=6 && (GameController.VblCounter_Display&7)==0 && UnityEngine.Random.value>0.8f && BossMissileFlag==0)
				{
					choisi_etat_attack(Random.Range(0,3));
					Invincible=2;
				}
				
				break;
				
			case StateBoss1.ETAT_mort:
			
				AffectedLevelColl=false;
				Touchable=true;
				bit1=false;
				
				VarF[0]+=delta;
				VarF[1]+=delta;
				
				// Darkens 10% per second and stops at 0.1 after 9 seconds.
				float dark2=1.0f-VarF[0]*0.1f;
				if (dark2<0.1f) dark2=0.1f;
				cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR,new Color(dark2,dark2,dark2,1.0f),true);
				csbarre.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR,new Color(dark2,dark2,dark2,1.0f),true);
				
				// etat d'explosion du boss
				if (VarF[0]<=15)
				{
					if ((GameController.VblCounter_Display&7)==0)	// a chaque 8 frames
					{
						GameController.TheCameraScript.SetCameraChoc3D(ZeSphere.transform.position,(1+Random.value*2)*1.5f,1.0f);
						if (UnityEngine.Random.value>0.3f)
							GameController.PlayExtra3D(ZeSphere.transform.position,GameController.GCO.SOUND_explo,1.0f,0.3f+UnityEngine.Random.value*0.2f);
						
						// ajout explosion random (bonus aussi)
						if (UnityEngine.Random.value>0.7f) ExploseRandomPoint();
					}
				}
				
				// finit de descendre le boss
				if (pos.y>BaseY) 
				{
					pos.y-=50*delta;
					
					if ((GameController.VblCounter_Display&7)==0)	// a chaque 8 frames
					{
						Vector3 vdelta;
						if ((Cpt2&1)==0) vdelta=new Vector3(-480,0,0);
						else vdelta=new Vector3(480,0,0);
						Vector3 p=pos+vdelta;
						GameController.myStructManager.insert_smoke(p,1+UnityEngine.Random.value*2,Vector3.zero,UnityEngine.Random.value*50,2);
						Cpt2++;
					}
				}
				
				// Cpt was reset when entering death and is set to 1 here, so the ground impact
				// plays once.
				if (pos.y<BaseY && Cpt==0)
				{
					// le boss a touché le sol
					// explosion sol
					
					for (int i=0;i<5;i++)
					{
						Vector3 p=ZeSphere.transform.position+Random.onUnitSphere*200;
						GameController.myStructManager.insert_smoke(p,1+UnityEngine.Random.value*2,Vector3.zero,UnityEngine.Random.value*50,1);
					}
					
					GameController.PlayExtra3D(ZeSphere.transform.position,GameController.GCO.SOUND_choc,1.0f,0.5f);
				
					GameController.TheCameraScript.SetCameraChoc3D(ZeSphere.transform.position,4,2);
					
					Cpt=1;
				}
				
				// ajout nuage sur le boss
				if (VarF[0]>7 && VarF[0]<=15 && (GameController.VblCounter_Display&7)==0)	// a chaque 8 frames
				{
					Vector3 p=ZeSphere.transform.position+Random.onUnitSphere*200;
					GameController.myStructManager.insert_smoke(p,1+UnityEngine.Random.value*2,Vector3.zero,UnityEngine.Random.value*50,2);
				}
				
				// restitution du score
				if (VarF[0]>17)
				{
					GameController.BossSpr=-100; // fin d'affichage skull du boss
				}
				
				break;
				
			case StateBoss1.ETAT_shoot1:
			
				AffectedLevelColl=true;
				VarF[0]+=delta;
				
				if (Enerve>5) Enerve=5;
				
				lerpspeed=1;
				
				if (VarF[0]<1.0f)
				{
					lerpspeed=5;
				}

				// les tirs sont ignorés pendant le préscan
				if (VarF[0]<2.0f)
				{
					Touchable=false;
				}
				else
				{
					Touchable=true;
				}

				if (VarF[0]>=0.35f && VarF[0]<2.5f)
				{
					// Gives a value from 0.245 to 1.75, used as pitch and, capped at 1, as volume;
					// it also turns the guiding lasers on.
					turbinesound=VarF[0]*0.7f;
					turbine=true;
				}
				
				// The shoot animations play once, so the attack ends when the clip stops.
				if (anime.isPlaying==false)
				{
					Invincible=0;
					choisi_etat_static();
				}
				
				break;

			case StateBoss1.ETAT_shoot2:
			
				AffectedLevelColl=true;
				VarF[0]+=delta;
				
				if (Enerve>5) Enerve=5;

				if (VarF[0]<1.0f)
				{
					lerpspeed=5;
				}
				else
				{
					// After 1 second tracking stops so the missiles leave from a fixed aim.
					lerpspeed=0;
				}
				
				if (VarF[0]<2.0f)
				{
					Touchable=false;
				}
				else
				{
					Touchable=true;
				}
				
				// Cpt guards the salvo so the four missiles fire once per attack.
				if (VarF[0]>=1.0f && Cpt==0)
				{
	
					shoot_missile(Missile2,new Vector3(-36,-24,10));
					shoot_missile(Missile1,new Vector3(-30,21,-7));
					shoot_missile(Missile4,new Vector3(24,-36,11));
					shoot_missile(Missile3,new Vector3(34,25,8));
										
					Cpt=1;
				}
				
				if (anime.isPlaying==false)
				{
					Invincible=0;
					choisi_etat_static();
				}

				break;


			case StateBoss1.ETAT_shoot3:
		
				AffectedLevelColl=true;
				VarF[0]+=delta;

				if (Enerve>5) Enerve=5;
				lerpspeed=5;
								
				if (VarF[0]<2.0f)
				{
					Touchable=false;
				}
				else
				{
					Touchable=true;
				}
				
				if (VarF[0]>2.0f && VarF[0]<4.0f)
				{
					VarF[1]+=delta;

					// One bullet every 0.1 s between 2 and 4 seconds, cycling over three muzzle
					// offsets.
					if (VarF[1]>0.1f)
					{
						VarF[1]=0;
						
						GameObject g=GameController.GetRedBulletFromPool();
						
						if (g!=null)
						{
							g.SetActiveRecursively(true);
							BulletScript b=g.GetComponent<BulletScript>();
							
							Vector3 v;
							
							if (Cpt==0) v=new Vector3(6.94f,67.05f,-78.77f);
							else if (Cpt==1) v=new Vector3(-74.25f,-44.65f,-73.42f);
							else v=new Vector3(61.48f,-52.35f,-74.49f);
							
							v=TheGun.transform.TransformDirection(v);
							
							v+=TheGun.transform.position;
							
							Vector3 Orient=ZeSphere.transform.TransformDirection(new Vector3(0,0,1200));
							Orient+=ZeSphere.transform.position;
							// Aim halfway between a point 1200 units ahead of ZeSphere and the
							// hero.
							Orient=Orient*0.5f+GameController.TheHeros.transform.position*0.5f;
							Cpt++;
							if (Cpt==3) Cpt=0;
							
							// activation des bullet
							b.InitBoss(v,Quaternion.LookRotation(Orient-v),388,1500,-1,1.0f,0,30);
							
							// effet de flash cote control du missile
							GameController.myStructManager.insert_light(v,1.0f,0.3f,0.06f,6,600,4);
								
							GameController.PlayExtra3D(v,GameController.GCO.SOUND_bullet_enemy,0.7f,0.5f);
						}
					}
				}

				if (anime.isPlaying==false)
				{
					Invincible=0;
					choisi_etat_static();
				}
			
				break;
		}
		
		if (bit1)
		{
			// path vertical
			
			bool MoveBig=false;
			
			float orecart=0;
			
			// axe vertical du boss
			Vector3 posHero=GameController.TheHeros.transform.position;
			Vector3 localpos=ZeSphere.transform.localPosition;
			Vector3 decal=pos-posHero;
			
			orecart=Mathf.Abs(localpos.x-decal.x);
			
			if (Mathf.Abs(localpos.x-decal.x)>50.0f) MoveBig=true;
			
			// ZeSphere slides sideways toward the hero within plus or minus 250 units.
			localpos.x=Mathf.Lerp(localpos.x,decal.x,delta*lerpspeed);
			if (localpos.x<-250) localpos.x=-250;
			if (localpos.x>250) localpos.x=250;
			ZeSphere.transform.localPosition=localpos;
			
			decal=posHero-ZeSphere.transform.position;
			// The x offset is dropped so the aim turns only in the vertical plane.
			decal.x=0;
			Quaternion qnew=Quaternion.LookRotation(decal,Vector3.up);
			Quaternion qold=ZeSphere.transform.rotation;
			ZeSphere.transform.rotation=Quaternion.Lerp(qold,qnew,delta*2*lerpspeed);
			
			// path horizontal
			float y=posHero.y+OffsetY;
			// The boss height follows the hero plus OffsetY, kept between 100 and 800 units above
			// BaseY.
			if (y<BaseY+100) y=BaseY+100;
			if (y>BaseY+800) y=BaseY+800;
			
			// orecart keeps the larger of the horizontal and vertical gaps.
			if (Mathf.Abs((pos.y-y))>orecart ) orecart=Mathf.Abs((pos.y-y));
			
			if (Mathf.Abs((pos.y-y))>50)  MoveBig=true;
			pos.y=Mathf.Lerp(pos.y,y,delta*lerpspeed);
			
			if (MoveBig==true) 
			{
				// The voice plays once when a move above 50 units begins, not every frame.
				if (SoundMove==false)
				{
					sound_voice4(orecart);
				}
				SoundMove=true;
			}
			else
			{
				SoundMove=false;
			}
			
			// turbulance du boss
			CurrentOrientationRoll*=Quaternion.Euler(new Vector3(orecart*delta*2,0,0));
		}
		else
		{
			SoundMove=false;
		}
		
		transform.position=pos;
		
		// applique la rotation additionel sur la target orientation
		transform.rotation=CurrentOrientation*Quaternion.Euler(ExtraRotation);
		
		TheRoll.transform.rotation=CurrentOrientationRoll;

		// lag de la position du héros. utilisé par le lock des missiles
		HeroLaggyPosition=Vector3.Lerp(HeroLaggyPosition,GameController.TheHeros.transform.position,delta);
	
		// en cas d'explosion
		Missile2.renderer.enabled=Missile1.renderer.enabled=Missile4.renderer.enabled=Missile3.renderer.enabled=ShowMissiles;
				
		// flash en cas d'impact
		if (Invincible>0 && ((GameController.VblCounter_Display&1)>0))
		{
			Flat_R=0.1f;
			Flat_G=0;
			Flat_B=0;
		}
		
		if (Flat_R>=0 && GameController.TheCameraScript.JumpInProgress==false)
		{
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,new Color(Flat_R,Flat_G,Flat_B,1),true);
		}
		else
		if (Etat!=StateBoss1.ETAT_mort)
		{
			int nb=0;
			
			for (int j=0;j<NbWeakPoint;j++)
			{
				if (ImpactShaderColor[j].a>0) nb++;
			}
			
			if (nb==0)
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
			}
			else
			{
				int wait=0;
			
				// permet de voir les impacts se succéder quand plusieurs sont en action
				// et que l'impact le plus vieux n'a pas encore disparu.
				if (nb>1) wait=GameController.VblCounter_Display%nb;
				nb=0;
				
				// il y a des effets a dessiner
				for (int j=0;j<NbWeakPoint;j++)
				{
					if (ImpactShaderColor[j].a>0)
					{
						if (nb==wait)
						{
							ImpactShaderImpact[j]=WeakPoint[j].collider.bounds.center;
							SphereCollider o=(SphereCollider)WeakPoint[j].collider;
							ImpactShaderAttenuation[j]=o.radius*ImpactMultiplicateur[j];
							
							if (GameController.TegraMode==true)
								cs.SetShaderBossImpact(ImpactShaderColor[j],ImpactShaderImpact[j],ImpactShaderAttenuation[j]);
							else
								cs.SetShaderBossImpact(ImpactShaderColor[j],ImpactShaderImpact[j],ImpactShaderAttenuation[j]);
						}
						
						nb++;
						
						// Impact tint fades 8 alpha per second: alpha 2 lasts 0.25 s, alpha 3
						// (flame) 0.375 s.
						ImpactShaderColor[j].a-=delta*8;
						
						if (ImpactShaderColor[j].a<0) ImpactShaderColor[j].a=0;
						
					}
				}
			}
		}
		
		// buzzé du heros pendant le tir laser
		if (turbine)
		{
			GameController.Heros_stat_dodge_bullet_in_progress=1.0f;
		}
		
		// Gestion des lasers de guidage
		// Les lasers s'activent pendant la charge du tir 1
		if (turbine)
		{
			if (LaserStatus==false)
			{
				LaserStatus=true;
				TheLaserScript1.Fire(2000,600,392,false);
				TheLaserScript2.Fire(2000,600,392,false); 
				TheLaserScript3.Fire(2000,600,392,false);			
			}					
		}
		else
		if (LaserStatus==true)
		{
			TheLaserScript1.Stop();TheLaserScript2.Stop();TheLaserScript3.Stop();
			LaserStatus=false;
		}
		
		// gestion du bruit respiration
		
		if (turbinesound>0.1f)
		{
			int oChannelLocked=ChannelLocked;
			
			float volume=turbinesound;if (volume>1) volume=1;
			
			// A channel is locked once and configured only on the frame it is obtained; later
			// frames update volume, pitch and position.
			if (ChannelLocked<0)
				ChannelLocked=GameController.GetAudioChannelLocked();
			
			if (oChannelLocked<0 && ChannelLocked>=0)
			{
				GameController.PoolAudioSource[ChannelLocked].audio.clip=GameController.GCO.SOUND_turbine;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch=1.5f;
				GameController.PoolAudioSource[ChannelLocked].audio.volume=volume*GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].audio.loop=true;
				GameController.PoolAudioSource[ChannelLocked].transform.position=ZeSphere.transform.position;
				GameController.PoolAudioSource[ChannelLocked].audio.Play();
			}
			if (ChannelLocked>=0)
			{
				GameController.PoolAudioSource[ChannelLocked].audio.volume=volume*GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch=turbinesound;
				GameController.PoolAudioSource[ChannelLocked].transform.position=ZeSphere.transform.position;
			}
		}
		else
		if (ChannelLocked>=0)
		{
			GameController.PoolAudioSource[ChannelLocked].audio.Stop(); 
			GameController.PoolAudioSource[ChannelLocked].audio.loop=false;
			GameController.PoolAudioSourceLocked[ChannelLocked]=false;
			ChannelLocked=-1;
		}
		
		// Decays toward 0 at rate 2 per second once the charge is over.
		turbinesound=Mathf.Lerp(turbinesound,0,delta*2);
		
		// activation du système de lock missile pour la durée de l'état courant
		for (int i=0;i<NbWeakPoint;i++)
		{
			if (AffectedLevelColl)
			{
				// rajout de la target du missile lock
				if (LockIndex[i]<0)
				{
					LockIndex[i]=GameController.MissileLockSystem.GetLock(WeakPoint[i],2.0f,1.0f,0,100f /* 100 ms */,true);
					LockID[i]=GameController.MissileLockSystem.GetLockID(LockIndex[i]);
				}
			}
			else
			{
				if (LockIndex[i]>=0)
				{
					GameController.MissileLockSystem.DeleteLock(LockIndex[i],LockID[i]);
					LockIndex[i]=-1;
				}
			}
			
			if (LockIndex[i]>=0)
			{
				// UpdateLock may return a different index, so it is stored back.
				LockIndex[i]=GameController.MissileLockSystem.UpdateLock(LockIndex[i],LockID[i],true);
			}
		}
	
		GameController.BossEnergieCurrent=Life;
		
		// avec deSimulate tout se fait en une passe donc on reinitialise
		for (int i=0;i<NbWeakPoint;i++)
		{
			CurrentDamage[i]=0;
			CurrentDamageEject[i]=false;
			CurrentDamageFlamme[i]=false;
			CurrentDamageSlowMotion[i]=false;
			CurrenDamageMissile[i]=false;
		}
		

	}
}
