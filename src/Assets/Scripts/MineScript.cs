/*
 * Drives a pooled mine that Init places near a point on the movement path, with Update running a
 * small state machine in Etat. While idle, the mine waits for the hero to come within
 * ActiveDistance. Once armed, it counts down while drifting toward the hero, beeping and flashing,
 * and blows up on timeout or contact unless ApplyDamage destroys it first. The explosion emits
 * smoke and briefly keeps a pooled virtual collision volume running before the object deactivates
 * itself. While idle or armed, the mine holds a missile lock.
 */
using UnityEngine;

public class MineScript : MonoBehaviour
{
	ChangeShaderCollider cs;
	/// <summary>
	/// 0 idle or armed, 1 exploding, 100 deactivate on the next frame.
	/// </summary>
	int Etat;
	int Live=3;
	int LockIndex;		// -1 => non lock // -2 lock dead
	int LockID;
	int DebrisID=-1;
	GameObject VC; 			// Collision systeme 
	VirtualCollisionScript VCs;
	int NeedActiveCollision=0;
	int Cpt;
	int FlashCpt;
	bool IsVisible=false;
	MovementPathData pathData=new MovementPathData();
	int RomProgression;
	/// <summary>
	/// Frames left before an armed mine blows up; 0 means not armed.
	/// </summary>
	int Armed=0;
	Quaternion CurrentOrientation;
	Vector3 OffsetHero;
	float ActiveDistance;

	void OnBecameVisible()
	{
	IsVisible=true;
	}

	void OnBecameInvisible()
	{
	IsVisible=false;
	}

	/// <summary>
	/// The blast point is the midpoint of the given position and the mine, and a score of 0, as in
	/// the armed blast, awards nothing; Cpt starts the 100-frame explosion countdown in Update.
	/// </summary>
	void ExploseMe(Vector3 pos,int score)
	{
	pos+=transform.position;
	pos*=0.5f;
	cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
	GameController.myStructManager.insert_explosion(pos,1,Vector3.zero);
	GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
	if (score>0)
		GameController.Add_Score(score);
	GameController.TheCameraScript.SetCameraChoc3D(pos,3,3);
	Etat=1;
	if (DebrisID>=0)
		cs.ExplodeWithDebrisGenerator(transform,DebrisID,GameController.CurrentLevelTintExploded,100);
	else
		cs.SetVisible(false);
	cs.ActiveNoneCollider(0x7fffffff);
	Cpt=100;
	}

	void ApplyDamage(ColInfo data)
	{
	Vector3 pos;
	int force;

	if (Etat!=0 || Live<=0) return;
	GameController.Check_Shoot_Accuracy();
	force=data.force;
	// Flag bits are stripped first, so a force of 258 becomes 2 and takes Live from 3 to 1 with a
	// white flash, while 640 becomes 0 and does no damage.
	if (force>=512) force-=512;	// Non sticky object
	if (force>=256) force-=256;	// Bullet
	force&=127;
	Live-=force;
	if (Live<=0)
		{
		pos=data.pos;
		ExploseMe(pos,50);
		GameController.Heros_stat_nmi_destroyed++;
		}
	else
		{
		cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,true);
		FlashCpt=3;
		}
	}

	void Awake()
	{
	cs=new ChangeShaderCollider(gameObject,"mine",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
	}

	public void Init(int romprog,int deb,float activation)
	{
	float x,y;
	float basealtitude;
	Vector3 pos;
	
	cs.ResetGlobalVar();
	RomProgression=romprog;
	ActiveDistance=activation;
	pathData.indexToLeftPathPlane=0;
	// A RomProgression of 250 passes 0.25 to the path manager.
	GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData,(float)RomProgression/1000,pathData.indexToLeftPathPlane);
	x=(Random.value-0.5f)*1;
	y=(Random.value-0.5f)*1;
	pos=pathData.pathPlane.planeCenter;
	// Adds a random offset of up to half the plane's radius on each axis, rotated into world
	// space, then keeps the mine at least 10 units above the terrain base.
	pos+=pathData.pathPlane.localToWorldRotation*(new Vector3(x*pathData.pathPlane.radiusX,y*pathData.pathPlane.radiusY,0));
	if (GameController.TheTerrainScript!=null)
		{
		basealtitude=GameController.TheTerrainScript.GetBaseY(ref pos);
		if (pos.y<basealtitude+10) pos.y=basealtitude+10;
		}
	transform.position=pos;
	DebrisID=deb;
	// CurrentOrientation keeps this base orientation so that the armed spin can be applied on top
	// of it.
	transform.rotation=CurrentOrientation=pathData.pathPlane.localToWorldRotation*Quaternion.Euler(0,180.0f,0);
	Etat=0;
	Cpt=0;
	LockID=-1;
	LockIndex=-1;
	cs.SetVisible(true);
	cs.ActiveNormalCollider(0x7fffffff);
	cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);

	VC=null;
	VCs=null;
	NeedActiveCollision=0;
	FlashCpt=0;
	Armed=0;
	Live=3;
	GameController.Heros_stat_nmi_total++;
	}

	void Update()
	{
	bool activelock=false;
	bool ImVisible=false;
	float Speed=0;
	Vector3 NewPosition;
	float DeltaFloat=GameController.DeltaTimeFloat;

	// Once the hero's progression passes the mine's by more than 5, the mine releases its lock and
	// collision volume and deactivates, whatever state it is in.
	if (GameController.Heros_Progression>RomProgression+5)
		{
		if (LockIndex>=0)
			{
			GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
			LockIndex=-1;
			}
		if (VC)
			VC.SetActiveRecursively(false);
		VC=null;
		VCs=null;
		gameObject.SetActiveRecursively(false);
		return;
		}
	NewPosition=transform.position;
	switch (Etat)
		{
	case 0:
		activelock=true;
		if (FlashCpt>0)
			{
			FlashCpt--;
			if (FlashCpt==0)
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
			}
		if (Armed>0)
			{
			Armed--;
			GameController.Heros_stat_dodge_bullet_in_progress=1;
			// Chases the hero's position plus the offset recorded when arming, shrinking that
			// offset toward zero until it is within 3 units, so the mine closes in gradually.
			NewPosition=Vector3.Lerp(NewPosition,GameController.TheHeros.transform.position+OffsetHero,1*DeltaFloat);
			if (OffsetHero.magnitude>3)
				OffsetHero=Vector3.Lerp(OffsetHero,Vector3.zero,DeltaFloat*1);
			Vector3 p=GameController.TheHeros.transform.position-NewPosition;
			CurrentOrientation=Quaternion.Lerp(CurrentOrientation,Quaternion.LookRotation(p),DeltaFloat*2);
			// Spins about its forward axis by Armed*10 degrees, so the spin slows as the countdown
			// runs out.
			transform.rotation=CurrentOrientation*Quaternion.Euler(0,0,Armed*10.0f);
			if (Armed==0 || p.magnitude<10)
				{
				ExploseMe(NewPosition,0);
				return;
				}
			else
				{
				// Beep and flash periods shrink with the countdown: Armed 120 gives a beep every
				// 30 display frames and a red flash every 15, while Armed 40 gives 15 and 5,
				// because ValueB is taken before ValueA is raised to its floor.
				int ValueA=Armed/4;
				int ValueB=ValueA/2;
				
				if (ValueA<15)	ValueA=15;
				if (ValueB<2)	ValueB=2;
				// Skipped while the damage flash is showing, so the flash is not overwritten.
				if (FlashCpt==0)
					{
					if ((GameController.VblCounter_Display % (ValueA))==0)
						GameController.PlayExtra3D(NewPosition,GameController.GCO.SOUND_door,0.6f,2);
					if ((GameController.VblCounter_Display % (ValueB))==0)
						cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,new Color(1,0,0,1),true);
					else
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
					}
				}
			}
		else
			{
			if ((NewPosition-GameController.TheHeros.transform.position).magnitude<ActiveDistance)
				{
				Armed=120;
				OffsetHero=NewPosition-GameController.TheHeros.transform.position;
				}
			}
		break;
	case 1:		//Explosion
		// Cpt is tested before it is decremented, so the volume is requested on the first ten
		// explosion frames and, with the counter below, runs for eleven frames before it is
		// released.
		if (Cpt>90)
			NeedActiveCollision=2;
		if ((Cpt & 7)==0)
			{
			Vector2 rnd=Random.insideUnitCircle*5; // projection
			GameController.myStructManager.insert_smoke(transform.position+new Vector3(rnd.x,0,rnd.y),0.19999999f,Vector3.zero,30,2);
			}
		Cpt--;
		if (Cpt==0) Etat=100;
		break;
	case 100:
		if (VC)
			{
			VC.SetActiveRecursively(false);
			VC=null;
			VCs=null;
			}
		gameObject.SetActiveRecursively(false);
		return;
		}
	transform.position=NewPosition;
	if (NeedActiveCollision>0)
		{
		NeedActiveCollision--;
		if (VC==null)
			{
			// If the pool is empty, the request is retried on the next frame while the counter
			// lasts.
			VC=GameController.GetVirtualCollisionFromPool();
			if (VC!=null)
			{
				VCs=VC.GetComponent<VirtualCollisionScript>();
				VC.SetActiveRecursively(true);
				VCs.Init(4096,NewPosition,20f,389,0f,-1,-1,1);
			}
			}
		if (VC!=null)
			VCs.Run(NewPosition,20,true);
		}
	else
		{
		if (VC)
			{
			VC.SetActiveRecursively(false);
			VC=null;
			}
		}
	// The lock is held only while idle or armed and is dropped as soon as the explosion starts.
	if (activelock)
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
		LockIndex=GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,IsVisible);
	}
}
