using UnityEngine;

public partial class HeroScript:MonoBehaviour
{
	private const string ANIME_fly="flying";
	private const string ANIME_death="death1";
	private const string ANIME_arrival="arrival";
	private const string ANIME_flipl="flipL";
	private const string ANIME_flipr="flipR";
	private const string ANIME_communication="communication";
	private const string ANIME_shoot="shoot";
	private const string ANIME_impactc="impactC";
	private const string ANIME_impactl="impactL";
	private const string ANIME_impactr="impactR";
	private const string ANIME_impactbig="big impact";
	private const string ANIME_static1="wait";
	private const string ANIME_static2="wait2";
	private const string ANIME_static_fight="idle fight";
	private const string ANIME_run="run";
	private const string ANIME_marche="walkF";
	private const string ANIME_marche_arriere="walkB";
	private const string ANIME_landing="landing";
	private const string ANIME_takeoff="take off";
	private const string ANIME_endrun="endRun2";
	private const string ANIME_releve="getUp2";
	private const string ANIME_shoot_ground="shootL_Gr2";
	private const string ANIME_ramasse_bidon="takeBarrel";
	private const string ANIME_marche_bidon="walkBarrel";
	private const string ANIME_static_bidon="waitBarrel";
	private const string ANIME_lance_bidon="throwBarrel";
	private const string ANIME_impactc_ground="impactC_Gr";
	private const string ANIME_impactl_ground="impactL_Gr";
	private const string ANIME_impactr_ground="impactR_Gr";
	private const string ANIME_impactbig_ground="big impact_Gr2";
	private const string ANIME_punch1="punch";
	private const string ANIME_punch2="punch2";
	private const string ANIME_punch3="punch3";
	private const string ANIME_kick1="kick";
	private const string ANIME_kick2="kick2";
	private const string ANIME_kick3="kick3";
	private const string ANIME_charge="winner2"; 
	private const string ANIME_run_punch="rush";
	private const string ANIME_spin="spin";	
	private const string ANIME_ride_bike="hop on";
	private const string ANIME_static_bike="ride";
	private const string ANIME_static_skate="skate idle";
	private const string ANIME_shoot_skate="skate shoot";
	
	private const string ANIME_choc_skate="skate hit";

	private const string ANIME_punch1b="combo1 head";
	private const string ANIME_punch2b="combo2 punch";
	private const string ANIME_punch3b="combo3 upper";
	private const string ANIME_punch4b="combo4 swing";
	
	private const float MinDistanceRamasse=50.0f;
	private const float MinAngle=60.0f;
	private const float MinDistanceKick=40.0f;
	private const int CAMERA_3D_LAYER_MASK=9;
	private const uint BUTTON_A=1u;
	private const uint BUTTON_B=2u;
	private const uint BUTTON_C=4u;
	private const uint BUTTON_UP=8u;
	private const uint BUTTON_DOWN=16u;
	private const uint BUTTON_LEFT=32u;
	private const uint BUTTON_RIGHT=64u;

	private GameObject go;
	private Animation anime;
	private float[] AnimeSpeed;
	private bool AnimePaused=false;
	private bool SoundPaused=false;
	
	private Light		light;
	private Color  		lightbasecolor;
	
	private int			cptlightchange=0;
	
	private bool EngineIsOn=false;
	
	private ChangeShaderCollider cs;
	private GameObject TheShield;	
	private ShieldEffectScript TheShieldScript;
	
	private ChopperScript TheChopperScript;
	private BuggyScript TheBuggyScript;
	private SkateScript TheSkateScript;
	private BigTourelleScript TheTourelleScript;
	private HeroIceScript	TheHeroIceScript;
	private float SkareRotateZ;
	private float SkateShootingCpt;
	
	private int Cpt;
	
	public Vector3 Speed;
	public float CurrentMaxSpeedZ;
		
	private int FlipTriggerCpt;
	
	private float BaseY;
	
	private bool Valid_GROUND_TARGET=false;
	private bool Valid_GROUND_TARGET_punch=false;
	private int index_GROUND_TARGET=0;
	private int id_GROUND_TARGET=0;
	private int id_GROUND_TARGET_lock_on=0;
	private int index_GROUND_TARGET_lock_on=0;
	private Quaternion q_GROUND_TARGET;
	
	
	private Vector3 position_RAMASSE;
	private int index_RAMASSE=0;
	private int id_RAMASSE=0;
	
	private bool FeetOnGround;
	
	
	private int NumeroKick=0;
	private bool WantEnchainement=false;
	private bool EnchainementCollided=false;
	private bool LastWasKick=true;
	
	
	
	public int 		Invicible=0;
	public int		Action_Offensive=0;
	public float	Percent_Progression=0.0f;
	public int		Booster_Energy=0;
	
	public float	Flat_R=0.0f;
	public float	Flat_G=0.0f;
	public float	Flat_B=0.0f;
	
	public bool		Touchable=false;
	
	public int		Time_Out_Cpt=0;
	public int		Time_Hurry_Cpt=0;
	public bool		Mort_Par_Timeout=false;
	
	public int		Smoke_Cpt=0;
	public int		Smoke_Type=0;
	public int		Smoke_Gravity=0;		///	0 gravité permanente
	
	public int		Powerup_Tir=0;			///	Level 0: balle standard classique. 
											///	Level 1: double balle standard. 
											///	Level 2: single grenade hootser X1
											///	Level 3: multi grenade hootser (tir triple), X3
											///	level 4: single missile
											///	Level 5: multi missile
											///	Level 6: Homing missile
	public bool 	OnGround=false;
	public bool 	OnBike=false;
	public bool		OnBuggy=false;
	public bool 	OnSkate=false;
	public bool 	OnTourelle=false;
	public float    AutoPilotZ=0.0f;
	public int		UserData=0;

	public MovementPathData pathData;
	public MovementPathData pathDataInFront;
	
	private int[]	VarI=new int[8];
	
	private float[]	VarF=new float[8];	
	
	public float	HeroFrozen=0.0f;
	
	GameObject 	VC;
	VirtualCollisionScript VCs;
	int VirtualCollisionTimeoutCpt=0;	
	bool VirtualHasRun=false;
	
	int CameraWatcherCpt = 0;
	int CameraWatcherProgressionEnd = 0;
	
#if false	// doublon de HeroScript.StateRobot : celui de robot.cs est le seul en usage
	public enum StateRobot      
	{
		New,
		Attente,
		Course,
		ShootInCourse,
		SautPreparation,
		Saut,
		Arriere,
		Ramasse,
		Lance,
		Pousse,
		Shoot,
		DeathCourse,
		DeathAnimation,
		Pousse_fast,
		Arrivee,
		Victoire,
		IntroText,
		EndStage,
		MarcheArriere,
		CameraVictory,
		RegardeVictoire,
		BulletTimeAim,
		BulletTimeEnd,
		FlipL,
		FlipR,
		Impact,
		Course_vite,
		Shoot_Course_vite,
		DeathFromFront,
		ParkByKick,
		ParkByKickPart2,
		AttenteBouge,
		Turn,
		KungFuCry,
		KungFuIdle,
		Punch1,
		Kick1,
		Doublade,
		IceHit,
		ParkByPunch,
		LevelEnd,
				
		GetOnBike = 100,
		RunOnBike = 101,
		LostBike = 102,
		StaticOnBike = 103,
		GetOnBuggy = 104,
		RunOnBuggy = 105,
		StaticOnBuggy = 106,
		RunOnBuggyBoosterized = 107,
		GetOnSkate = 108,
		StaticOnSkate = 109,
		RunOnSkate = 110,
		SkateStressIn = 111,
		SkarBoosterized = 112,
		SkateStressOut = 113,
		GetOnTourelle = 114,
		StaticOnTourelle = 115,
		Cannonized = 116,
	}; 
	
#endif
	
	public StateRobot Etat=StateRobot.ETAT_ROBOT_PAUSE;

	// player control vars
	float AccLeftRight=0.0f;
	float AccUpDown=0.0f;
	
	
	Vector3 ExtraRotation=new Vector3(0.0f,0.0f,0.0f);
	Vector3 PosExtraRotation=new Vector3(0.0f,0.0f,0.0f);
	
	public Quaternion CurrentOrientation;

	private Quaternion RunDirection;

	public Vector4 pathRelativeXY;	
	public Vector4 LaggyHeropathRelativeXY;

	public Vector3 LaggyHeroPosition;
	
	private Vector3 BoosterPos;
	private Quaternion BoosterQuat;
	private float BoosterDistance;
	
	public GameObject Weapon;
	private GameObject LHand;
	private GameObject Head;
	private GameObject FootL;
	private GameObject FootR;
	public GameObject Chest;
	public GameObject Bassin;

	public GameObject PlasmaGun;

	private GameObject DummyChest;
	private GameObject DummyWeapon;
	
	private Vector3 WeaponOffset;
	
	private float Radius;
	private Vector3 Center;
	
	private int[] ParticuleCannonID=new int[2];
	
	private TrailRenderer FootLTrail = null;
	private TrailRenderer FootRTrail = null;
	
	private GameObject GroundVortex = null;
	private GroundVortexScript GVs;
	private bool BoosterTrail = false;
	
	private int		CurrentDamage=0;
	private bool	CurrentDamageEject=false;
	private bool	CurrentDamageFlamme=false;
	private Vector3	CurrentDamagePos;
	private bool	CurrentDamageSlowMotion=false;
	

	private int			CurrentOBJCollision=0;
	private Vector3[] 	CurrentOBJCollisionPos=new Vector3[16];
	private float[]		CurrentOBJCollisionPenetration=new float[16];

	
	public float TheTD;
	public float TheTR;
			
	private bool FrontOBJCollision=false;
	private float FrontOBJCollisionY=0.0f;
	
	private Vector3 PosAim;
	
	private uint Joy;
	
	private	uint JoyRebond=0;
	
	private int CptCourse=0;
	private int CptCourseDirection;
	
	private bool TegraButtonRebond= true;
	
	public int IntroText_cpt;
	public int IntroText_phase;
	public int IntroText_voice;
	
	private float BoosterText;
	
	private float HerosGravity;
	
	private float StaticFightCpt;

	private int Choix;
	private int CurrentChoix;
		
	public bool ModeBoss;
	private Vector3 PivotBoss;
	private float PivotBossMaxUp;
	private float PivotBossMaxDown;
	private Quaternion PivotBossQ;
	private float PivotBossMaxAngle;
	public float PivotBossRayon;
	private float PivotBossLookH;
	private bool  PivotLateral;
	private bool  PivotLimitLateral;
	
	private GameObject[] TheCannon=new GameObject[2];
	
	private int CannonEtat=0;
	private float CannonCpt=0.0f;
	private float CannonDuree;
	private float CannonRotation;
	
	private Mesh		Fleche;
	private Material 	FlechMat;

	private bool HeatWaveFlag=false;
	
	private Color[] ColorFlare=new Color[4];
	private Vector3[] OffsetFlare=new Vector3[4];
	
	private float BikeRoueArriere;
	private float BuggyRoueArriere;
	private Quaternion BuggyRotation;
	private float BuggyLateralCollision;
	private float BuggyObjCollision;
	private float TourrelRotX;
	public float TourelleMissileInProgress;
		
	
	public void SetBossMode(Vector3 pivot, float maxup, float maxdown, Quaternion q, float maxangle, float rayon, float lookh, bool lateral, bool limitlateral){
	
		ModeBoss=true;
		
		PivotBoss=pivot;
		PivotBossMaxUp=maxup;
		PivotBossMaxDown=maxdown;
		PivotBossQ=q;
		PivotBossMaxAngle=maxangle;
		PivotBossRayon=rayon;
		PivotBossLookH=lookh;
		PivotLateral=lateral;
		PivotLimitLateral=limitlateral;
		
		
		Vector3 posh=transform.position;
		posh.y=pivot.y;
		SetCameraGameFly();
	
	}
	
	public void SetBossModeSelf(Vector3 pivot, float maxup, float maxdown,  float maxangle, float rayon, float lookh){
	
		ModeBoss=true;
		
		PivotBoss=pivot;
		PivotBossMaxUp=maxup;
		PivotBossMaxDown=maxdown;
		PivotBossQ=pathData.pathPlane.localToWorldRotation*Quaternion.Euler(0.0f,180.0f,0.0f);
		PivotBossMaxAngle=maxangle;
		PivotBossRayon=rayon;
		PivotBossLookH=lookh;
		
		Vector3 posh=transform.position;
		posh.y=pivot.y;
		SetCameraGameFly();
	}
	
	public float CoefSpeedZBoss(Vector3 pos){
		
		float dx=PivotBoss.x-pos.x;
		float dy=PivotBoss.z-pos.z;
		dx=dx*dx+dy*dy;
		float pp=dx/(PivotBossRayon*PivotBossRayon);
		
		if(pp>=1.0f)
			return 1.0f;
		
		pp=pp*pp;
		if(pp<0.7f)
			pp=0.0f;

		return pp;	
	}
	
	public float CoefSpeedYBoss(Vector3 pos, float yspeed){
		
		float pp=100.0f;
		
		if(yspeed>0.0f)
			pp=PivotBoss.y+PivotBossMaxUp-pos.y;
		else
			if(yspeed<0.0f)
				pp=pos.y-(PivotBoss.y+PivotBossMaxDown);
			
		if(pp<0.0f)
			pp=0.0f;
		
		pp/=MinDistanceRamasse;
		
		if(pp>=1.0f)
			return 1.0f;
		
		pp=pp*pp;
		if(pp<0.7f)
			pp=0.0f;

		return pp;		
	}
	
	public float CoefSpeedXBoss(Vector3 pos, float xspeed){
		if(!PivotLimitLateral)
			return 1.0f;
			
		Vector3 dir=PivotBoss-pos;
		dir.y=0.0f;
		
		Quaternion q=Quaternion.LookRotation(dir);
		float dy=Quaternion.Dot(q, PivotBossQ);
		
		dy/=PivotBossMaxAngle;
	
		if(dy<0.0f){
			
			if(xspeed<0.0f )
				return 1.0f;
				
			dy=1.0f-(-dy);
			if(dy<0.0f)
				dy=0.0f;
				
			return dy;
		
		}else 
			if(dy>0.0f){
			
			if(xspeed>0.0f )
					return 1.0f;
				
				dy=1.0f-(dy);
				if(dy<0.0f)
					dy=0.0f;
					
				return dy;
		
			}		
			
		return 1.0f;
	}
	
	void ApplyDamage(ColInfo	data)
	{
		int force=data.force;
		
		if(force>=(2*256)){
			force-=2*256;
			CurrentDamageSlowMotion=true;
		}
		
		if(force >=256){
			force-=256;
			CurrentDamageEject=true;
		}
		
		if(force>=128){
			CurrentDamageFlamme=true;
			force-=128;
			CurrentDamageEject=true;
		}
		
		force&=127;
		
		if(force>0){

			int i=NetScript.jleveltolinear(GameController.J_Level);
			i*=4; 
			i*=force;
			i/=100;
			
			force+=i;

			i=0;
			switch(GameController.Heros_Skin_Defense)
			{
				case 0 : i=0; break;
				case 1 : i=(force*10)/100; if(i<1) i=1; break;
				case 2 : i=(force*20)/100; if(i<2) i=2; break;
				case 3 : i=(force*30)/100; if(i<3) i=3; break;
			}
			force-=i;
			
			if(force<1) force=1;
		}
		
		if(CurrentDamage==0){
			CurrentDamagePos=data.pos;
		}else{
			CurrentDamagePos+=data.pos;
			CurrentDamagePos*=0.5f;
		}
		
		CurrentDamage+=force;
		GameController.Heros_stat_dodge_collision=true;
	
	}

	void LevelOBJCollision(float[] data)
	{
		Vector3 pos=new Vector3(data[0],data[1],data[2]);
		
		Vector3 herpos;
		float herradius;
		float penetration=0.0f;
		Vector3 fixpos;
		
		if(data[4]>0.0f){
			herpos=TheShield.transform.TransformPoint(TheShieldScript.ShieldCenter);
			herradius=TheShieldScript.ShieldRadius;
		}else{
			herpos=transform.TransformPoint(Center);
			herradius=Radius;
		}
		
		fixpos=herpos-pos;
		
		if(OnGround)
		{
			if(fixpos.magnitude>(herradius+data[3])) return;				

			penetration=1.0f-fixpos.magnitude/(herradius+data[3]);
			
			if(penetration<0.0f) penetration=0.0f;
			
			fixpos.Normalize();
			fixpos*=(data[3]+herradius);
			fixpos+=pos;
		}
		else
		{
			if(fixpos.magnitude>(herradius+data[3])) return;				

			penetration=1.0f-fixpos.magnitude/(herradius+data[3]);			
			if(penetration<0.0f) penetration=0.0f;

			fixpos.Normalize();
			fixpos*=(data[3]+herradius);
			fixpos+=pos;
		}		
		
		if(CurrentOBJCollision<16){
			CurrentOBJCollisionPos[CurrentOBJCollision]=fixpos;
			CurrentOBJCollisionPenetration[CurrentOBJCollision]=penetration;
			CurrentOBJCollision++;
		}
	}
	
	void FrozeCollisionProcess()
	{
		StartIce();
	}

	void FrontOBJCollisionProcess( float y)
	{
		FrontOBJCollision=true;
		FrontOBJCollisionY=y;
		GameController.Heros_stat_dodge_collision=true;
	}
	
	private void draw_flamme(float level)
	{
		Component[] t=gameObject.GetComponentsInChildren(typeof(Transform), false);
		
		if(level<0.0f)
			level=0.0f;
		if(level>1.0f)
			level=1.0f;
			

		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		int i=(GameController.VblCounter_Display>>5)%3;

		Color c=new Color(level, level, level, 1.0f);
			
		foreach(Transform tt in t){
			
			if(tt.gameObject.renderer){

				float r=(0.05f+0.05f*Random.value)*level;
				
				GameController.SpriteEffect.Insert3DSprite(tt.position, new Vector3(r,2.0f*r,1.0f), c, 8+i);
			}
		}
	}
	
	
	private GameObject GetChild(string name)
	{
	Component[] t=gameObject.GetComponentsInChildren(typeof(Transform), true);
		
		foreach(Transform tt in t){
			
			if(tt.gameObject.name==name)
				return tt.gameObject;
		}			
		return null;
	}
	
	public void DrawFleche(){
		int iMaxLine=8;	// 1+ nombre de ligne
		Vector3[] vertex=new Vector3[4+((iMaxLine-1)*2)];
		Color[] color=new Color[4+((iMaxLine-1)*2)];

		int[] tri=new int[iMaxLine*6];

		Quaternion q=transform.rotation;
		Vector3 pos=transform.position;
		
		Quaternion q0=q;
		Quaternion q1=pathData.pathPlane.localToWorldRotation;
		
		int iQuadVertex=2+(iMaxLine-1);
		int i=0;
		
		Vector3 sx=new Vector3(-10.0f, 0.0f,0.0f);
		Vector3 ex=new Vector3(10.0f, 0.0f,0.0f);

		Vector3 sxx=new Vector3(-30.0f, 0.0f,0.0f);
		Vector3 exx=new Vector3(30.0f, 0.0f,0.0f);
		
		
		Vector3 inc=new Vector3(0.0f, 0.0f, 20.0f);
		
		float incq=1.0f/iQuadVertex;
		float currentqpos=0.0f;
		
		float baseheight=transform.position.y;
		float heightmax=baseheight;
		
		float opacity=0.0f;
		for(int j=0;j<iQuadVertex;j++){
			Color opac=new Color(0.0f, 1.0f, 0.0f, opacity);
			color[i]=color[i+1]=opac;

			if(j==(iQuadVertex-2)){
				vertex[i]=pos+q*sxx;
				vertex[i+1]=pos+q*exx;
			}else 
				if(j==(iQuadVertex-1)){
					vertex[i]=pos;
					vertex[i+1]=pos;
				}else{
					vertex[i]=pos+q*sx;
					vertex[i+1]=pos+q*ex;
				}

			
			float hh=GameController.TheTerrainScript.GetBaseY(ref vertex[i])+3.0f; 
			float hh2=GameController.TheTerrainScript.GetBaseY(ref vertex[i+1])+3.0f;

			if(hh>heightmax) heightmax=hh;
			if(hh2>heightmax) heightmax=hh2;
			
			vertex[i].y=baseheight;
			vertex[i+1].y=baseheight;
			
			pos+=q*inc; 
			
			currentqpos+=incq;
			
			opacity+=incq;

			q=Quaternion.Lerp(q0, q1, currentqpos);
			
			i+=2;
		}
		
		currentqpos=0.0f;
		for(int j=0;j<iQuadVertex;j++){
			float hu=Mathf.Lerp(baseheight,heightmax,currentqpos);
			vertex[j*2].y=hu;
			vertex[j*2+1].y=hu;
			currentqpos+=incq;
		}
		
		i=0;
		int v=0;
		
		for(int j=0;j<iMaxLine;j++){
			tri[v]=i;
			tri[v+1]=i+2;
			tri[v+2]=i+3;
			
			tri[v+3]=i;
			tri[v+4]=i+3;
			tri[v+5]=i+1;
			
			v+=6;
			i+=2;
		}
		
		Fleche.Clear();
		
		Fleche.vertices = vertex;
		Fleche.colors=color;
		
		Fleche.triangles = tri;
		Fleche.RecalculateBounds();

		 Graphics.DrawMesh(Fleche, Matrix4x4.identity, FlechMat, 9);
	}
	
	public int PlasmaGunInUse()
	{
		if(PlasmaGunEnergy==0.0f) return 0;
		if(ThePlasmaGunScript.WatchDog>0.0f) return (int)PlasmaGunEnergy;
		return 0;
	}
	
	public float PlasmaGunEnergy=0.0f;
	private PlasmaGunScript ThePlasmaGunScript;
	
	public void SetPlasmaGun(bool mode, float energy){
		if(mode){
			Weapon.transform.parent=null;
			Weapon.SetActiveRecursively(false);
			
			PlasmaGun.transform.position=DummyWeapon.transform.TransformPoint(WeaponOffset);
			PlasmaGun.transform.rotation=DummyWeapon.transform.rotation;
			PlasmaGun.transform.parent=DummyWeapon.transform;

			PlasmaGun.SetActiveRecursively(true);
			
			ThePlasmaGunScript.StopPlasma();
			PlasmaGunEnergy=energy;
		}else{

			ThePlasmaGunScript.StopPlasma();
			PlasmaGun.transform.parent=null;
			PlasmaGun.SetActiveRecursively(false);
			
			Weapon.transform.position=DummyWeapon.transform.TransformPoint(WeaponOffset);
			Weapon.transform.rotation=DummyWeapon.transform.rotation;
			
			Weapon.transform.parent=DummyWeapon.transform;

			Weapon.SetActiveRecursively(true);

			PlasmaGunEnergy=energy;
			if(PlasmaGunEnergy>=0.0f){
				GameController.InsertBonusPlasmaGun(0.0f, DummyWeapon.transform.position, PlasmaGunEnergy, false);				
				PlasmaGunEnergy=0.0f;
			}
		}
	}

	private short BikeGear=-1;
	private short BuggyGear=-1;
	private short StageLevel=0;

	private short CameraGameModeType;  // 0 Classique 1 le cave
	
	private Color TintExplose=new Color(0.2f,0.2f,0.2f,1.0f); 
	
	// MINDISTANCERAMASSE for X and Y
	public float EnemyAreClose=0.0f;
	
	private int ForceCoefGun(int force)
	{
		int i=GameController.Heros_Skin_Weapon*2;
		i+=force;
		return i;
	}
	
	private float JetCoefSpeed; 
	private int DoubleLeftCpt=0;
	private int DoubleRightCpt=0;
		
	private bool DoubleLeft=false;
	private bool DoubleRight=false;
	
	private bool DoubleLeftRebond=false;
	private bool DoubleRightRebond=false;
	
	public float MinDistanceOffensive=1000.0f;		//MINDISTANCEPUNCH  
}
