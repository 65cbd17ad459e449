/*
 * Drives a pooled enemy missile through three states kept in Etat. Init attaches the missile at an
 * offset on its launcher and scales its speeds by difficulty. Update holds it there for about a
 * second, then launches it and steers it toward the hero each frame while its forward speed eases
 * up to MaxSpeed. A trigger hit sends ApplyDamage to the root of the object hit. That hit, being
 * shot, timing out, falling behind the camera or losing the launcher each lead to the explosion
 * state, which hides the missile, lets its trail fade and deactivates it one second later.
 */
using UnityEngine;

public class MissileEnemyScript : MonoBehaviour
{
	GameObject			go;
	Light				light;
	Color				lightbasecolor;
	int					cptlightchange;
	ChangeShaderCollider	cs;
	Vector3				PreviousPosition;
	Vector3				SpeedV;
	public float				SpeedStart;
	TrailRenderer		trail;
	int					Etat;			// 0 init , 1 active , 2 destruction
	float				DelayDestroy;
	int					smoke_cpt;		// fumée
	float				Life;
	float				AngleSpeed;
	Vector3				TargetPos;
	bool				ModeGround;
	float				Cpt;
	int					Force;
	public Color 		ColorEngine;
	int					ParticuleID;
	float				OriginalTime,OriginalStart,OriginalEnd;
	Vector3				OffsetSortie;
	float				SpeedRotation;
	int					LockIndex;		// -1 => non lock // -2 lock dead
	int					LockID;
	bool				ShowMe;
	float				MaxSpeed;
	GameObject 			Master;
	
	void Awake()
	{
	go=gameObject;
	cs=new ChangeShaderCollider(go,"missile",GetInstanceID(),ChangeShaderCollider.ShaderType.ORIGINAL,false);
	light=go.GetComponentInChildren<Light>();
	trail=go.GetComponentInChildren<TrailRenderer>();
	OriginalTime=trail.time;
	OriginalStart=trail.startWidth;
	OriginalEnd=trail.endWidth;
	if (light) lightbasecolor=light.color;
	}
	
	void OnTriggerEnter(Collider other)
	{
	Vector3		pos;
	Transform trans;
	
	if (Etat!=1) return;
	// The impact point is the midpoint of this frame's and last frame's positions, and the message
	// goes to the topmost parent so that the whole hit object receives the missile's Force.
	pos=gameObject.transform.position+PreviousPosition;
	pos*=0.5f;
	trans=other.transform;	
	while (trans.parent)
		trans=trans.parent;
	trans.gameObject.SendMessage("ApplyDamage",new ColInfo(Force,pos,other.gameObject), SendMessageOptions.DontRequireReceiver);
	Etat=2;
	DelayDestroy=0;
	}

	/// <summary>
	/// Lets the missile be shot down while it is flying; inert or exploding missiles ignore hits.
	/// </summary>
	void ApplyDamage(ColInfo data)
	{
	Vector3 pos;
			
	if (Etat!=1) return;			// Missile free ?
	GameController.Check_Shoot_Accuracy();
	pos=transform.position;
	GameController.myStructManager.insert_explosion(pos,0.1f,Vector3.zero);
	GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
	GameController.Add_Score(50);
	GameController.InsertBonus(pos,BonusScript.BonusType.GOLD,false);
	GameController.TheCameraScript.SetCameraChoc3D(pos,2,2);
	Etat=2;
	DelayDestroy=0;
	}		
			
	public void Init(Vector3 offset,int force,GameObject m,float speedr,bool showit = false,float maxs = 600.0f)
	{
	cs.ResetGlobalVar();
	ShowMe=showit;
	MaxSpeed=maxs;
	// Level 0 turns the default 600 into 420 and level 3 keeps it; levels outside 0 to 3 leave
	// both speeds unscaled.
	switch (GameController.DataOption.DifficultyLevel)
		{
	case 0: MaxSpeed*=0.7f;speedr*=0.7f;break;
	case 1: MaxSpeed*=0.8f;speedr*=0.8f;break;
	case 2: MaxSpeed*=0.9f;speedr*=0.9f;break;
	case 3: MaxSpeed*=1.0f;speedr*=1.0f;break;
		}
	OffsetSortie=offset;		
	SpeedRotation=speedr;
	ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,2),new Vector3(0,0,-5),2,0.1f,0.05f, ColorEngine,ColorEngine,0,0,5,2f);
	Master=m;
	Force=force;
	cs.SetVisible(true);
	cs.ActiveNoneCollider(0x7fffffff);
	Etat=0;
	SpeedV=Vector3.zero;
	transform.position=Master.transform.TransformPoint(OffsetSortie);
	transform.rotation=Master.transform.rotation;
	PreviousPosition=transform.position;
	SpeedStart=0;
	trail.endWidth=0;trail.startWidth=0;
	trail.enabled=false;
	light.enabled=true;		
	trail.enabled=false;
	Life=0;
	// ModeGround guards the terrain clamp in Update, which calls TheTerrainScript.
	if (GameController.TheTerrainScript!=null)
		ModeGround=true;
	else
		ModeGround=false;
	Cpt=0;
	LockID=-1;
	LockIndex=-1;
	}
	
	void Update()
	{
	float DeltaFloat=GameController.DeltaTimeFloat;
	int Delta=(int)(DeltaFloat*1000);
	bool ImVisible=false;
	
	// Saved before moving, so collisions, smoke and the camera test use the position from the
	// start of the frame.
	PreviousPosition=transform.position;
	GameController.CptGO=2.0f;					// Particule
	switch (Etat)
		{
	case 0: 	// missile inerte		
		transform.position=Master.transform.TransformPoint(OffsetSortie);
		transform.rotation=Master.transform.rotation;
		PreviousPosition=transform.position;
		trail.time=0.1f;
		Cpt+=DeltaFloat;
		// Cpt counts seconds here, so the missile stays on the launcher for just over one second,
		// or launches at once in shoot-them-up mode.
		if (Cpt>1 || GameController.Heros_Mode_ShootThemUp)
			{
			trail.time=OriginalTime;
			trail.startWidth=OriginalStart;
			trail.endWidth=OriginalEnd;
			trail.enabled=true;
			Etat=1;
			smoke_cpt=0;
			GameController.PlayExtra3D(PreviousPosition,GameController.GCO.SOUND_missile,0.5f,1);
			cs.ActiveNormalCollider(0x7fffffff);
			AngleSpeed=1;
			if (ShowMe==true)
				{
				if (GameController.TheCameraScript.CameraMode==1)
					GameController.TheCameraScript.SetCameraJumper(new Vector3(10,10,40),Vector3.zero,-1,transform,0,36);
				}
			}
		break;
	case 1:	// missile active
		{
		Life+=DeltaFloat;
		GameController.WarningMissile=30;
		GameController.Heros_stat_dodge_bullet_in_progress=1;
		// The post-increment tests the old count and the new one: only old values 0 and 4 pass,
		// giving two smoke puffs, on the first and fifth active frames.
		if (smoke_cpt++<5 && ((smoke_cpt & 3)==1))
			{
			Vector3 dir=Random.insideUnitSphere;		// fumée
			dir.z=SpeedStart*0.7f;
			dir=transform.TransformDirection(dir);
			GameController.myStructManager.insert_smoke(PreviousPosition,0.1f,dir,0,1);
			}
		Vector3 ptcameralocal=GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(PreviousPosition);
		// Self-destructs behind the camera, after 8 seconds or at zero hero energy, but only while
		// DeltaTimeMultiplicateur is at least 1; an inactive launcher destroys it regardless.
		if ((GameController.DeltaTimeMultiplicateur>=1 && (ptcameralocal.z<0 || Life>8 || GameController.Heros_Energy==0)) || Master.active==false)
			{
			Etat=2;				// Boom
			DelayDestroy=0;
			break;
			}
		Vector3 TgPosition=GameController.TheHeros.transform.position;
		Quaternion qa=Quaternion.LookRotation(TgPosition-PreviousPosition);
		Quaternion qb=transform.rotation;

		float angle=Mathf.Abs(Quaternion.Angle(qa,qb));
		// The turn factor is 6/angle capped at 1, so 3 degrees off gives 1 and 30 degrees gives
		// 0.2; AngleSpeed eases toward it and scales the movement, which makes a missile far off
		// its heading slow down while it turns.
		if (angle>0)
			angle=6/angle;
		else
			angle=1;
		if (angle>1) angle=1;
		AngleSpeed=Mathf.Lerp(AngleSpeed,angle,1*DeltaFloat);
		transform.rotation=Quaternion.Lerp(qb,qa,SpeedRotation*DeltaFloat);
		SpeedV.z=Mathf.Lerp(SpeedV.z,MaxSpeed,DeltaFloat*2);
		}
		break;
	case 2:		// missile explose
		cs.ActiveNoneCollider(0x7fffffff);
		cs.SetVisible(false);
		cs.SetVisibleTrail(true);
		DelayDestroy+=DeltaFloat;
		trail.time=1;
		GameController.myStructManager.SetOnOffParticule(ParticuleID,false);
		// Until one second has passed the trail keeps fading; after that, the lock and particle
		// are released and the object deactivates.
		if (DelayDestroy>1.0f)
			{
			if (LockIndex>=0)
				{
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex=-1;
				}
			GameController.myStructManager.KillParticule(ParticuleID);
			trail.endWidth=0;trail.startWidth=0;
			trail.enabled=false;
			gameObject.SetActiveRecursively(false);
			return;
			}
		break;
	 	}
	if (Etat!=2)			// if not in explosion then speed move
		{
		Vector3		newspeedV=SpeedV;
		newspeedV.z+=SpeedStart;
		
		// Translate defaults to local space, so the missile moves along its own forward axis at
		// SpeedV.z plus SpeedStart, scaled by AngleSpeed.
		transform.Translate(newspeedV*DeltaFloat*AngleSpeed);
		if (ModeGround)
			{
			Vector3 pos=transform.position;
			float	basealtitude=GameController.TheTerrainScript.GetBaseY(ref pos);
			if (pos.y<basealtitude+10)
				{
				pos.y=basealtitude+10;
				transform.position=pos;
				}
			}
		}		
	if (ImVisible)
		{
		if (LockIndex<0)
			{
			LockIndex=GameController.MissileLockSystem.GetLock(gameObject,2);
			LockID=GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		}
	else
		if (LockIndex>=0)
			{
			GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
			LockIndex=-1;
			}
	if (LockIndex>=0)		// Lock still available , actualize it
		LockIndex=GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,true);
	}
}
