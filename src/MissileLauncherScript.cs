/*
 * A ground turret that, when on screen, close to the hero and in front of the camera, swings its
 * cannon toward a point on the path ahead of the hero and fires a pair of pooled enemy missiles,
 * then waits before aiming again. Awake finds the collider and cannon once, and Init must be
 * called on each reuse to reset state and place it on the path. Update runs a small state machine:
 * 0 alive and shooting, 1 exploding for 100 frames, 100 deactivating. ApplyDamage lowers Live and
 * calls ExploseMe to enter state 1, while a MissileLockSystem lock is held only while the turret
 * is lockable.
 */
using UnityEngine;

public class MissileLauncherScript : MonoBehaviour {
	ChangeShaderCollider cs;
	
	Vector3 Speed;
	public bool CanBeLocked = true;
	int Etat;
	float BaseY;
	float Gravity;
	/// <summary>
	/// Radius starts as the sphere collider radius and is scaled in Init by the largest local scale
	/// axis.
	/// </summary>
	float GuardY,Radius;
	
	Vector3 Center;
	int Cpt;
	
	bool Moving;
	public int NbDebris=3;
	int DebrisID=-1;
	
	bool OnGround;
	
	int EndZone;
	
	/// <summary>
	/// -1 means no lock slot is held; LockID is kept with it so the lock system can check the slot
	/// still belongs to this turret.
	/// </summary>
	int LockIndex=-1;
	int LockID;
	
	GameObject VC;
	VirtualCollisionScript VCs;
	/// <summary>
	/// Frames left during which a pooled virtual collider is kept running; the explosion resets it
	/// to 2 every frame for its first ten frames.
	/// </summary>
	int NeedActiveCollision;
	
	int index;
	
	MovementPathData	pathData=new MovementPathData();
	public int 		Live=3;
	
	public float	OffsetY;
	public float	OffsetZ;
	
	int				FlashCpt;
	
	GameObject		cannon;
	bool			IsVisible;
	int				RomProgression;
	/// <summary>
	/// Negative values are a cooldown counting up to 0, 0 means ready to check the firing
	/// conditions, and 0 to 1 is the aim blend factor; reaching 1 fires.
	/// </summary>
	float			DelayShoot;
	
	Quaternion		qoriginal;
	
	bool			FirstTimeSeen;
	
	
	void	OnBecameVisible(){
		IsVisible=true;
	}
	

	void	OnBecameInvisible(){
		IsVisible=false;
		// Zeroing here drops any aim or cooldown in progress, so the turret must pass the
		// visibility check again before firing.
		DelayShoot=0;
	
	}

	
	/// <summary>
	/// Each frame of contact, the turret's world-space sphere (transformed center, radius, zero
	/// height) is sent as five floats to the root of the touching object.
	/// </summary>
	void OnTriggerStay( Collider other) {
	
		float[] data=new float[5];
		Vector3 pos=transform.TransformPoint(Center);
	
		data[0]=pos.x;
		data[1]=pos.y;
		data[2]=pos.z;
		
		data[3]=Radius;
		data[4]=0; // no height
		
		
		// collision car
		Transform parentTransform=other.transform;
			// Climbs to the topmost parent so the message reaches the scripts on the root object
			// rather than on a child collider.
			while (parentTransform.parent) {
			parentTransform=parentTransform.parent;
		}

		parentTransform.gameObject.SendMessage("LevelOBJCollision",data,SendMessageOptions.DontRequireReceiver);

	}
	

	
	/// <summary>
	/// pos is the hit point; adding the turret position and halving puts the blast midway, e.g. hit
	/// (10,0,0) and turret (0,0,0) gives (5,0,0).
	/// </summary>
	void	ExploseMe(Vector3 pos){
		pos+=transform.position;
		pos*=0.5f;
	
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
				
		GameController.myStructManager.insert_explosion(pos,0.1f,Vector3.zero);
						
		float ybase=GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 explopos=pos;
		// The effect is lifted to the terrain base so it never spawns below ground.
		if (explopos.y<ybase) explopos.y=ybase;
		
		explopos.y+=OffsetY;
		if (Random.value>0.5f) GameController.InsertNewExplo(explopos,0,3);	
		else GameController.InsertNewExplo(explopos,2,3);	
		
		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1f,0.5f+Random.value*0.5f);	
						
		GameController.Add_Score(50);
		GameController.TheCameraScript.SetCameraChoc3D(pos,2f,2f);
				
		// State 1 with Cpt=100 gives the 100-frame explosion countdown run by Update.
		Etat=1;
		explopos.y+=2;
		transform.position=explopos;
		
		if (DebrisID>=0) {
			cs.ExplodeWithDebrisGeneratorGROUND(transform,DebrisID,GameController.CurrentLevelTintExploded);
		} else cs.SetVisible(false);
			
			cs.ActiveNoneCollider();
			Cpt=100;
	}
	

	
	/// <summary>
	/// Hits count only while alive (Etat 0). data.force packs flags: 512 kills outright, 256 is
	/// stripped, and the low seven bits are the damage. A force of 228 gives 228&amp;127=100,
	/// enough to drop the default Live of 3 below zero.
	/// </summary>
	void 	ApplyDamage (ColInfo data) {		
		if (Etat==0) {
			GameController.Check_Shoot_Accuracy();
			Vector3 	pos;
			int			life=(int) data.force;
			
			if (life>=512) {
				life-=512;
				Live=0;
			}
			if (life>=256) {
				life-=256;
			}
			
			// The mask also discards 128, so at most 127 points of damage are taken per hit.
			life&=127;
			
			Live-=(int) life;
		
			if (Live<=0) {
				pos=data.pos;
				ExploseMe(pos);
				GameController.Heros_stat_nmi_destroyed++;
			}else{			
				cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,true);
				// The white flat-color flash lasts three Update frames before the original shader
				// is restored.
				FlashCpt=3;
			}
		}
	}

	
	void Awake () {
		cs=new ChangeShaderCollider (gameObject,"missilelauncher",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		// A sphere collider on a child is preferred, then one on the object itself; without either
		// the radius defaults to 1.
		SphereCollider col=(SphereCollider) GetComponentInChildren(typeof (SphereCollider));
		if (col==null) col=(SphereCollider) GetComponent(typeof (SphereCollider));
		if (col!=null) {
			Radius=col.radius;
			Center=col.center;
		}	else Radius=1;
		
		cannon=GameController.GetChild(gameObject,"Cannon");
		
		cannon.transform.rotation=Quaternion.Euler (new Vector3 (0,0,0));
	
	}
	
	

	/// <summary>
	/// idx selects this object's entry in CurrentStaticAndDynamic, whose starting percentage places
	/// pathData on the path. RomProgression stores the path percentage times 1000 so it compares
	/// with GroundZoneCheckPoint in the same units.
	/// </summary>
	public void	Init (int idx,int deb) {
		cs.ResetGlobalVar();
		index=idx;
		DebrisID=deb;
		pathData.indexToLeftPathPlane=0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData,GameController.CurrentStaticAndDynamic[index].startingPercentage,pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData,transform.position);
		RomProgression=(int) (pathData.pathPlane.percentage*1000);
		
		Etat=0;
		Gravity=0;
		Speed=Vector3.zero;
		LockID=-1;
		LockIndex=-1;
		
		cs.SetVisible(true);
		cs.ActiveNormalCollider();
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
		
		Moving=true;
		OnGround=false;
		
		VC=null;
		VCs=null;
		NeedActiveCollision=0;
		FlashCpt=0;
		
		
		
		// Example: a scale of (2,3,1) multiplies Radius by 3.
		Vector3 vt=transform.localScale;
		float mx=vt.x;
		if (vt.y>mx) mx=vt.y;
		if (vt.z>mx) mx=vt.z;
		Radius*=mx;		
		
		GameController.Heros_stat_nmi_total++;
	}
	


	void Update () {
		bool LOCK=false,SHADOW=false;
		float alpha=0;
		
		float dt=GameController.DeltaTimeFloat;
		
		// Once the hero passes this object's ending percentage, the lock and virtual collider are
		// released and the whole object deactivates.
		if (GameController.Heros_Progression>GameController.CurrentStaticAndDynamic[index].endingPercentage*1000) {
			if (LockIndex>=0) {
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex=-1;
			}
	
			if (VC) VC.SetActiveRecursively(false);
	 		VC=null;
			VCs=null;
			
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		Vector3	pos=cannon.transform.position;
		switch (Etat) {
			case 0 :			// normal
				// Lockable only before the ground zone checkpoint, or at any point when no
				// checkpoint is set (-1).
				if ((RomProgression<GameController.GroundZoneCheckPoint) ||(GameController.GroundZoneCheckPoint==-1)) {
					LOCK=CanBeLocked;
				}  else LOCK=false;
				
				SHADOW=false;
				alpha=0.5f;
				
				if (FlashCpt>0) {
					FlashCpt--;
					if (FlashCpt==0) {
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);	
					}			
				}
				
				if (DelayShoot<0) {
					DelayShoot+=GameController.DeltaTimeFloat;
					if (DelayShoot>=0)	DelayShoot=0;
				} 
				
				// Firing needs the turret visible, within 2500 units of the hero (4000 on bike,
				// buggy or skate), and more than 50 units in front of the camera; qoriginal
				// records where the aim blend starts.
				if (DelayShoot==0) {
					Vector3	local=GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(pos);
					float DistCheckShoot=2500;
					if (GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate) DistCheckShoot=4000;
					if (IsVisible) {
						if ((pos-GameController.TheHeros.transform.position).magnitude<DistCheckShoot) {
							if (local.z>50) {
								DelayShoot=0.001f;
								qoriginal=cannon.transform.rotation;
							}
						}
					}
				}
			
				// The aim target is a point 250 units ahead of the hero, snapped to the center of
				// the path plane there. Since DelayShoot rises by the frame time, the cannon takes
				// about one second to turn from qoriginal to it.
				if (DelayShoot>0) {
					// make cannon ray
					Vector3	heropos=GameController.TheHeros.transform.TransformPoint(0,0,250);
				
					GameController.pathManager.UpdatePathData(ref pathData,heropos);
					heropos=pathData.pathPlane.planeCenter;
					
					Quaternion	q;
					q=Quaternion.LookRotation (heropos-pos);
		
					cannon.transform.rotation=Quaternion.Lerp(qoriginal,q,DelayShoot);
										
					// After firing, the cooldown is 0.5 s, or 2.5 s on a vehicle. Missiles are
					// only launched while the hero is Touchable, but the cooldown applies either
					// way.
					if (DelayShoot>=1) {
						DelayShoot=-0.5f;
						
						if (GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate) DelayShoot=-2.5f;
	
						if (GameController.TheHeroScript.Touchable) {
							GameObject obj=GameController.GetMissileEnemyFromPool();
							if (obj!=null) {
								// presentation done for the first one	
								if (GameController.NmiPresentation[0]==false) {
									FirstTimeSeen=true;
									GameController.TheCameraScript.SetCameraJumper(transform.TransformPoint(0,0,150),cannon.transform.TransformPoint(0,10,0),0,null,0,36);
								}
								MissileEnemyScript		mes=obj.GetComponent (typeof (MissileEnemyScript)) as MissileEnemyScript;
							 	obj.SetActiveRecursively(true);	
								// The two missiles use offsets mirrored in x (-35 and 35) so they
								// leave the cannon from opposite sides.
								mes.Init(new Vector3(-35,25,30),264,cannon,4f);
							}
						
							obj=GameController.GetMissileEnemyFromPool();
							if (obj!=null) {
								MissileEnemyScript		mes=obj.GetComponent (typeof (MissileEnemyScript)) as MissileEnemyScript;
							 	obj.SetActiveRecursively(true);	
								mes.Init(new Vector3(35,25,30),264,cannon,4f);
							}						
						}
						
					} else {
						DelayShoot+=GameController.DeltaTimeFloat;
						if (DelayShoot>1) DelayShoot=1;						
					}		
				}
				 
				break;
			case 1 :			// explosion
				// Cpt is above 90 only for the first ten frames of the explosion, so the virtual
				// collision exists just briefly after the blast.
				if (Cpt>90) NeedActiveCollision=2;
				
				// Smoke is added every eighth frame at a random point within 5 units around the
				// wreck.
				if ((Cpt&7)==0) {
					Vector2	dep=Random.insideUnitCircle*5;
					GameController.myStructManager.insert_smoke(transform.position+new Vector3(dep.x,0,dep.y),Radius*0.04f,Vector3.zero,30,2);
				}
				
				Cpt--;

				SHADOW=true;
				// The shadow alpha is Cpt/100, fading from 1 to 0 over the countdown.
				alpha=Cpt;
				alpha*=0.01f;
				
				if (Cpt==0) Etat=100;
				break;
			case 100 :			// inactive
				if (VC) {
					VC.SetActiveRecursively(false);
					VC=null;
				}
				gameObject.SetActiveRecursively(false);
				return;
		}
		

		if (NeedActiveCollision>0) {
			NeedActiveCollision--;
	
			// The virtual collider is taken from the pool on the first frame it is needed and then
			// run at the cannon position each frame until the counter runs out.
			if (VC==null) {
				VC=GameController.GetVirtualCollisionFromPool();
				if (VC!=null) {
					VCs=(VirtualCollisionScript) VC.GetComponent(typeof (VirtualCollisionScript));
					VC.SetActiveRecursively(true);
		
					VCs.Init(8192,pos,10,5,0,-1);
				}
			}
			
			if (VC!=null) VCs.Run(pos,10,true);
		} else if (VC) {
			VC.SetActiveRecursively(false);
			VC=null;
		}
		
		// A lock is requested once and kept; UpdateLock may return a new index, so it is stored
		// back each frame.
		if (LOCK)  {
			if (LockIndex<0) {
				LockIndex=GameController.MissileLockSystem.GetLock(gameObject,2,1,OffsetY,OffsetZ,false);
				LockID=GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		} else {
			if (LockIndex>=0) {
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex=-1;
			}
		}
		if (LockIndex>=0) LockIndex=GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,IsVisible);
		
		if (SHADOW) {
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position,20,24,alpha);		
		}

	}
}
