/*
 * Drives a ground cannon enemy that tracks the hero, fires bursts of pooled red bullets, offers
 * itself to the missile lock system and explodes when Live runs out. Awake reads the sphere
 * collider, Init resets per-spawn state and records the path progression, and Update runs a state
 * machine in Etat. State 0 is alive, state 1 is the explosion countdown started by ExploseMe, and
 * state 100 deactivates the object. ApplyDamage handles hits and only acts in state 0. Once the
 * hero's progression passes this object's ending percentage times 1000, Update releases the lock
 * and virtual collision and deactivates the object.
 */
using System;
using UnityEngine;

public class L3ShooterScript : MonoBehaviour
{
	private ChangeShaderCollider cs;
	private Vector3 Speed;
	private int Etat;
	private MovementPathData pathData;
	private float BaseY;
	private float Gravity,GuardY,Radius;
	private Vector3 Center;
	private int Cpt;
	private bool Moving;
	private bool OnGround;
	private int EndZone;
	private int LockIndex;
	private int LockID;
	private GameObject VC;
	private VirtualCollisionScript VCs;
	private int NeedActiveCollision;
	private int index;

	public bool CanBeLocked = true;
	public int NbDebris = 3;
	public float OffsetY;
	public float OffsetZ;
	public int Live = 3;
	public int Force = 20;
	private int FlashCpt;
	public GameObject TheCannon;
	private bool IsVisible;
	private int RomProgression;
	private int DebrisID = -1;
	private float DelayShoot;
	public float SpeedToTarget = 2;
	private Quaternion qoriginal;
	private bool FirstTimeSeen;
	private short SerieBullet;
	
	// ---------------
	private void OnBecameVisible()
	{
		IsVisible = true;
	}
	private void OnBecameInvisible()
	{
		IsVisible = false;
		// Leaving the screen cancels any partly accumulated shot delay, so a cannon that comes
		// back into view waits the full delay again.
		DelayShoot = 0;
	}
	// ---------------
	private void OnTriggerStay(Collider other)
	{
		// Reports this object's collision sphere to the top-most ancestor of whatever touches it:
		// world-space center in data[0..2], radius in data[3] and 0 in data[4]. Receivers without
		// LevelOBJCollision are ignored.
		Transform root;
		float[] data = new float[5];
		Vector3 v;
		
		root = other.transform;
		while (root.parent)
		{
			root = root.parent;
		}
		
		v = transform.TransformPoint(Center);
		
		data[0] = v.x ;
		data[1] = v.y ;
		data[2] = v.z ;
		data[3] = Radius;
		
		data[4] = 0;
		
		root.gameObject.SendMessage("LevelOBJCollision",data,SendMessageOptions.DontRequireReceiver);
	}
	
	// ---------------
	private void ExploseMe(Vector3 pos)
	{
		// The effect point is the midpoint between the hit position and this object, e.g. a hit at
		// (10,0,0) on an object at (0,0,0) gives (5,0,0).
		pos += transform.position;
		pos *= 0.5f;
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
		GameController.myStructManager.insert_explosion(pos,0.1f,Vector3.zero);
		
		float BaseY;
		
		BaseY = GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 p;
		
		// The secondary explosion is kept no lower than the terrain base under that point, then
		// raised by OffsetY.
		p = pos;
		if (p.y < BaseY)
		{
			p.y = BaseY;
		}
		p.y += OffsetY;

		if (UnityEngine.Random.value > 0.5f)
		{
			GameController.InsertNewExplo(p,0,3);
		}
		else
		{
			GameController.InsertNewExplo(p,2,3);
		}
		
 		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.5f+UnityEngine.Random.value*0.5f);
		GameController.Add_Score(50);
		GameController.TheCameraScript.SetCameraChoc3D(pos, 2, 2);

	
		// State 1 makes Update count Cpt down from 100 with smoke and a fading shadow before
		// deactivating.
		Etat = 1;
		
		p.y += 2.0f;
		transform.position = p;
 
		// With a debris id the model breaks into debris, otherwise it is only hidden.
		if (DebrisID >= 0)
		{
			cs.ExplodeWithDebrisGeneratorGROUND(transform,DebrisID,GameController.CurrentLevelTintExploded);
 		}
		else
		{
			cs.SetVisible(false);
		}
 		cs.ActiveNoneCollider(2147483647u);

		Cpt = 100;
	}

	// ---------------
	private void ApplyDamage(ColInfo data)
	{
		// Hits are ignored once exploding.
		if (Etat==0)
		{
			GameController.Check_Shoot_Accuracy();
			
 			// The force is decoded first: 512 or more removes 512 and zeroes Live, 256 or more
 			// then removes 256, and only the low 7 bits remain. For example 530 gives 18, so Live
 			// becomes -18 and the cannon explodes; 300 gives 44.
 			int force = data.force;
			
			Vector3 pos;
			
			if (force >= (512))
			{
				force -= 512;
 				Live = 0;
			}
			if (force >= (256))
			{
				force -= 256;
			}
			force &= 127;
			
 			Live -= force;
			if (Live <= 0)
			{
				pos = data.pos;
 				ExploseMe(pos);
				GameController.Heros_stat_nmi_destroyed++;
			}
			else
			{
				// A surviving hit flashes the model flat white for 3 frames; Update restores the
				// original shader when FlashCpt reaches 0.
				cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,true);
				FlashCpt = 3;
			}
		}
	}
	
	// ---------------
	private void Awake()
	{
		SphereCollider s;
		
		cs = new ChangeShaderCollider(gameObject,"laserlauncher",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		
		// A sphere collider on a child, or else on this object, gives the radius and local center
		// used by OnTriggerStay; without one the radius falls back to 1.
		s = GetComponentInChildren<SphereCollider>();
		if (s==null)
		{
			s = GetComponent<SphereCollider>();
		}
		
		if (s!=null)
		{
			Radius = s.radius;
			Center = s.center;
		}
		else
		{
			Radius = 1;
		}

		TheCannon.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
	}
	
	//-----------------
	public void Init(int idx,int deb)
	{
		// idx selects the CurrentStaticAndDynamic entry whose percentages bound this object's
		// life, and a negative deb makes ExploseMe hide the model instead of spawning debris.
		cs.ResetGlobalVar();

		index = idx;
		DebrisID = deb;

		// The path plane is searched from the first plane at the entry's starting percentage, then
		// refined with the actual position. RomProgression keeps it in thousandths, e.g. 0.4235
		// becomes 423, the scale of GroundZoneCheckPoint and Heros_Progression.
		pathData.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData,GameController.CurrentStaticAndDynamic[index].startingPercentage,pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData,transform.position);
		RomProgression = (int) (pathData.pathPlane.percentage*1000.0f);
		
		Etat = 0;
 		Gravity = 0;

		Speed = Vector3.zero;
		
		LockID = -1;
		LockIndex = -1;
		
		cs.SetVisible(true);
		cs.ActiveNormalCollider(2147483647u);
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
		Moving = true;
		OnGround = false;
		
		VC = null;
		VCs = null;
		NeedActiveCollision = 0;
		
		FlashCpt = 0;
		
		SerieBullet = 0;
		
		GameController.Heros_stat_nmi_total++;
	}
	
	// ---------------
	private void Update()
	{
		bool GenereMissileLock = false;
		bool drawShadow = false;
		float nuance = 0;
 		float delta = GameController.DeltaTimeFloat;
		Vector3 pos;
		bool dis;
		
		dis = false;
		// The lock and virtual collision are released first, because the deactivated object gets
		// no further Update to do it.
		if (GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000)
		{
			dis = true;
			if (LockIndex >= 0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex = -1;
			}
			if (VC)
			{
				VC.SetActiveRecursively(false);
			}
			VC = null;
			VCs = null;
		}
		
		if (dis)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		pos = TheCannon.transform.position;
		
		switch (Etat)
		{
		case 0:
			// Locking is allowed only before the ground zone checkpoint, or when no checkpoint is
			// set (-1).
			if ((RomProgression < GameController.GroundZoneCheckPoint) || (GameController.GroundZoneCheckPoint == -1))
			{
				GenereMissileLock = CanBeLocked;
			}
			else
			{
				GenereMissileLock = false;
			}
			
			drawShadow = false;
			nuance = 0.5f;
			if (FlashCpt>0)
			{
				FlashCpt--;
				if (FlashCpt==0)
				{
					cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
				}
			}
			
			bool ontracker = false;
			Vector3 v;
			
			// Cannon position in camera-local space; the v.z > 50 test below requires it to be
			// more than 50 units in front of the camera.
			v = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(pos);
			
			// Reach is 2500 units, widened to 4000 when the hero rides a bike, buggy or skate.
			float distMax = 2500;
			if (GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
			{
				distMax = 4000;
			}
			if (IsVisible)
			{
				if ((pos - GameController.TheHeros.transform.position).magnitude < distMax && v.z > 50)
				{
					if (GenereMissileLock && GameController.TheTerrainScript.Visible && GameController.Heros_CanShoot
					 && GameController.TheHeroScript.Touchable)
					{
 						ontracker = true;
						// While presentation flag 16 is false, the camera jumps to a point 100 up
						// and 400 forward in the cannon's space, aimed just above the cannon.
						if (GameController.NmiPresentation[16] == false)
						{
							FirstTimeSeen = true;
							GameController.TheCameraScript.SetCameraJumper(TheCannon.transform.TransformPoint(0,100,400),TheCannon.transform.TransformPoint(0,10,0),16,null,0,36);
						}
					}
				}
			}
			
			qoriginal = TheCannon.transform.rotation;

			
			if (ontracker)
			{
				DelayShoot += delta;
				Vector3 target;
				// The aim point is the hero's origin on buggy or skate, otherwise a point 25 below
				// and 50 ahead in the hero's space.
				if (GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
				{
					target = GameController.TheHeros.transform.TransformPoint(0,0,0);
				}
				else
				{
					target = GameController.TheHeros.transform.TransformPoint(0,-25,50);
				}
			
				// A shot needs 0.5 of accumulated delay, a living hero and no ground attack in
				// progress. A burst has three bullets: after the first two DelayShoot returns to
				// 0, after the third it is set to -2 so the next shot waits 2.5, and
				// AttackGroundInProgress is set, which blocks this check while it stays non-zero.
				if (DelayShoot >= 0.5f && GameController.Heros_Energy > 0 && GameController.AttackGroundInProgress==0)
				{
					
					GameObject go = GameController.GetRedBulletFromPool();

					if (go != null)
					{
						go.SetActiveRecursively(true);
		
 						BulletScript bs = go.GetComponent<BulletScript>();
 												
 						Vector3 dir;
						
						// The muzzle is 20 up and 150 forward in the cannon's space, turned into a
						// world point.
						dir = new Vector3(0,20,150);
 							
						dir = TheCannon.transform.TransformDirection(dir);
						dir += TheCannon.transform.position;
 	
						// The force argument adds flag bits 128 and 256 to Force, e.g. 384|20
						// gives 404.
						bs.InitBoss(dir,Quaternion.LookRotation(target-dir),((128+256)|Force),2500,-1,3.0f,1,30);
						
						GameController.myStructManager.insert_light(dir,1.0f,0.3f,0.06f,6.0f,600,4.0f);
						GameController.PlayExtra3D(dir,GameController.GCO.SOUND_bullet_enemy,0.7f,0.5f);
						
 						SerieBullet++;
					}
					// An empty bullet pool still resets the delay but does not advance the series.
					if (SerieBullet < 3)
					{
						DelayShoot = 0;
					}
					else
					{
						SerieBullet = 0;
						DelayShoot = -2;
						GameController.AttackGroundInProgress = GameController.AttackLaserFly;
					}
				}
				
				Quaternion q;
				
				q = Quaternion.LookRotation(target-pos);
				// Blending by delta*SpeedToTarget turns part of the way each frame, e.g. 2*0.02
				// covers about 4% of the remaining angle.
				TheCannon.transform.rotation = Quaternion.Lerp(qoriginal,q,delta*SpeedToTarget);
			}
			else
			{
				Quaternion q;
				
				// Out of tracking, the cannon eases back to the body's rotation and the shot delay
				// is cleared.
				q = transform.rotation;
				TheCannon.transform.rotation = Quaternion.Lerp(qoriginal,q,delta);
				DelayShoot = 0;
			}
					
			break;
		case 1:
			// The first ten countdown frames (Cpt 100 to 91) request the virtual collision.
			// NeedActiveCollision is decremented once per frame, so the request lasts one frame
			// longer.
			if (Cpt > 90)
			{
				NeedActiveCollision = 2;
			}
			
			// Smoke appears every eighth count, scattered within 5 units horizontally.
			if ((Cpt & 7) == 0)
			{
				Vector2 offset;
				offset = UnityEngine.Random.insideUnitCircle * 5.0f;
				GameController.myStructManager.insert_smoke(transform.position + new Vector3(offset.x,0,offset.y),Radius*0.04f,Vector3.zero,30,2);
			}

			Cpt--;
			drawShadow = true;
			// The shadow strength follows the countdown, e.g. Cpt 50 gives 0.5.
			nuance = Cpt;
			nuance *= 0.01f;
	
			if (Cpt==0)
			{
				Etat = 100;
			}
			break;
		case 100:
			if (VC)
			{
				VC.SetActiveRecursively(false);
				VC = null;
			}
 			gameObject.SetActiveRecursively(false);
			return;
		}

		// While requested, a virtual collision object is taken from the pool and run at the cannon
		// position each frame. When the request runs out it is deactivated and dropped.
		if (NeedActiveCollision>0)
		{
			NeedActiveCollision--;
			if (VC == null)
			{
				VC = GameController.GetVirtualCollisionFromPool();
				if (VC != null)
				{
					VCs = VC.GetComponent<VirtualCollisionScript>();
					VC.SetActiveRecursively(true);

					VCs.Init(8192,pos,10,5,0,-1,-1 ,1);
				}
			}
			if (VC != null)
			{
				VCs.Run(pos,10,true);
			}
		}
		else
		{
			if (VC)
 			{
				VC.SetActiveRecursively(false);
				VC = null;
			}
		}
		
		// A lock is requested once and kept until locking is no longer allowed. UpdateLock's
		// result replaces the stored index.
		if (GenereMissileLock)
		{
			if (LockIndex < 0)
			{
				LockIndex = GameController.MissileLockSystem.GetLock(gameObject,2.0f,1.0f,OffsetY,OffsetZ,false);
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		}
		else
		{
			if (LockIndex >=0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex = -1;
			}
		}
		
		if (LockIndex>=0)
		{
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,IsVisible);
		}

		// Only the exploding state draws a ground shadow, with strength nuance.
		if (drawShadow)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position,20,24,nuance);		
		}		
	}
}
