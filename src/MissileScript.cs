/*
 * A homing missile that first drifts sideways, its upward speed pulled down toward -50. Its engine
 * particle and light switch on below -30, and below -35 it enters state 3 and enables its
 * collider. State 3 snaps it toward the locked target for one frame, then state 1 turns it
 * gradually while forward speed builds toward 1200 on top of SpeedStart. A trigger hit in state 1,
 * a lost target or 20 seconds of flight leads to state 2, which hides the body, keeps the trail
 * for 5 seconds, then frees the particle and deactivates.
 */
using UnityEngine;

public class MissileScript : MonoBehaviour {
	GameObject		go;
	Light			light;
	Color			lightbasecolor;
	int				cptlightchange;
	
	ChangeShaderCollider cs;

	Vector3 		PreviousPosition;
	
	Vector3			SpeedV;
	public float	SpeedStart;

	public int 		LockID;
	public int 		LockIndex;
	
	TrailRenderer	trail;
	
	int 			Etat;
	float			DelayDestroy;	
	
	int				smoke_cpt;
	
	float			Life;
	
	float			AngleSpeed;
	Vector3			TargetPos;
	
	bool			ModeGround;
	
	public Color	ColorEngine;
	int				ParticuleID;
	
	
	
	void Awake () {
		go=gameObject;
		cs=new ChangeShaderCollider (go,"missile",GetInstanceID(),ChangeShaderCollider.ShaderType.ORIGINAL,false);
		light=(Light) go.GetComponentInChildren(typeof (Light));
		trail=(TrailRenderer) go.GetComponentInChildren(typeof (TrailRenderer));
		if (light) lightbasecolor=light.color;
	}


	void OnTriggerEnter( Collider other) {
		if (Etat==1) {
			Vector3 	pos;
			
			// The hit point is the midpoint between this frame's and last frame's positions.
			pos=(gameObject.transform.position+PreviousPosition);		
			pos*=0.5f;	
			Transform parentTransform=other.transform;
				while (parentTransform.parent) {
				parentTransform=parentTransform.parent;
			}
			
			// Damage force 228 is sent to the root object with the hit point; the lock is released
			// so the target is free for new missiles.
			parentTransform.gameObject.SendMessage("ApplyDamage",new ColInfo(228,pos,other.gameObject,true),SendMessageOptions.DontRequireReceiver);	
			// begin explo
			Etat=2;
			DelayDestroy=0;
			
			GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
			
			GameController.myStructManager.insert_explosion(pos,0.2f,Vector3.zero);
			GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1f,0.5f+Random.value*0.5f);	
		}
	}

	public void	Init(int id,int index,float speed,Vector3 pos,Quaternion rot){
		cs.ResetGlobalVar();
		ParticuleID=GameController.myStructManager.insert_particule(transform,new Vector3(0,0,2),new Vector3(0,0,-5),2,0.1f,0.05f,ColorEngine,ColorEngine,0,0,5,2);
		GameController.myStructManager.SetOnOffParticule(ParticuleID,false);
		cs.SetVisible(true);
		cs.ActiveNoneCollider();

		Etat=0;
		// Launch speed is 60 upward with 25 to 50 sideways, in a random direction.
		SpeedV.y=60;
		SpeedV.z=0;
		SpeedV.x=25+Random.value*25;
		if (Random.value>0.5f) SpeedV.x=-SpeedV.x;
		
		transform.position=pos;
		transform.rotation=rot;
		
		PreviousPosition=pos;
		SpeedStart=speed;
		LockIndex=index;
		LockID=id;
		
		trail.enabled=false;
		light.enabled=false;
		Life=0;
		
		if (GameController.TheTerrainScript!=null) ModeGround=true;
		else ModeGround=false;
	}



	void Update () {
		float dt=GameController.DeltaTimeFloat;
		int zefps=(int) (dt*1000);
		PreviousPosition=transform.position;
		Life+=dt;
		switch (Etat) {
			case 0:		// start
				AngleSpeed=1;
				SpeedV.y=Mathf.Lerp(SpeedV.y,-50,dt*2);
				SpeedV.x=Mathf.Lerp(SpeedV.x,0,dt*2);
			
				if (SpeedV.y<-30) {
					GameController.myStructManager.SetOnOffParticule(ParticuleID,true);
					light.enabled=true;
				}
				if (SpeedV.y<-35) {
					Etat=3;		// move ready
					SpeedV.y=SpeedV.x=0;
					smoke_cpt=0;
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_missile,0.5f,1);	
					cs.ActiveNormalCollider();
				}
				break;
			case 1:
			case 3:		// move
				smoke_cpt++;
				// Smoke is added only during the first five moving frames, on odd or even frames
				// depending on LockIndex parity, so paired missiles alternate: even indices emit
				// on frames 2 and 4, odd indices on 1, 3 and 5.
				if ((smoke_cpt<6)&& ((smoke_cpt&1)==(LockIndex&1)) ) {
					Vector3	dep=Random.insideUnitSphere;
					dep.z=SpeedStart*0.7f;
					dep=transform.TransformDirection(dep);
					GameController.myStructManager.insert_smoke(PreviousPosition,0.1f,dep,0);	
				} 
				if (smoke_cpt==3) trail.enabled=true;
				

				if ((GameController.MissileLockSystem.GetTargetPos(LockIndex,LockID,ref TargetPos)==false) || (Life>20)) {
					Etat=2;
					DelayDestroy=0;
				} else {	// move
				
					Quaternion	NewRotation=Quaternion.LookRotation(TargetPos-transform.position);
					Quaternion  Oldrotation=transform.rotation;
						
					// The turn factor is 6 divided by the angle to the target, capped at 1. At 30
					// degrees it is 0.2, and AngleSpeed eases toward it, slowing the missile
					// during sharp turns.
					float	angle=Mathf.Abs(Quaternion.Angle(NewRotation,Oldrotation));
					if (angle>0) angle=6/angle;
					else angle=1;
						if (angle>1) angle=1;
						AngleSpeed=Mathf.Lerp(AngleSpeed,angle,1*dt);
				
					if (Etat==3) {
						transform.rotation=NewRotation;
						Etat=1;
					}
					else transform.rotation=Quaternion.Lerp(Oldrotation,NewRotation,4*dt);
						
					SpeedV.z=Mathf.Lerp(SpeedV.z,1200,dt*2);
				}
				break;
			case 2: // hit and smoke
				cs.ActiveNoneCollider();
				cs.SetVisible(false);
				cs.SetVisibleTrail(true);
				
				
				DelayDestroy+=dt;
				GameController.myStructManager.SetOnOffParticule(ParticuleID,false);

				
				if (DelayDestroy>5) {
					GameController.myStructManager.KillParticule(ParticuleID);
					trail.enabled=false;	
					gameObject.SetActiveRecursively(false);
					
				}
				break;
		}
		
		if (Etat!=2) {
			Vector3 	dep=SpeedV;
			dep.z+=SpeedStart;
			// The movement is in local space, so the forward z speed follows the current rotation;
			// the terrain clamp below keeps the missile at least 10 units above ground.
			transform.Translate(dep*dt*AngleSpeed);
			if (ModeGround==true) {
				Vector3 pos=transform.position;
				float ybase=GameController.TheTerrainScript.GetBaseY(ref pos);
				if (pos.y<(ybase+10)) {
					pos.y=ybase+10;
					transform.position=pos;
					
				}
			}
		}
	}
}
