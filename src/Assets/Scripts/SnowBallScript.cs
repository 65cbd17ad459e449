/*
 * Spawns a rolling ball far ahead of the hero that steers toward the hero, hops and bounces along
 * the terrain, damages whatever it touches, and can be locked onto by missiles. Hits arrive
 * through ApplyDamage, are totalled per frame, used in Update and cleared in LateUpdate.
 * Destruction, a 30-unit timeout or leaving ground play calls ExploseMe, which hides the ball and
 * sets Etat to 1. After that, Update only waits 4 units of game time and then deactivates the
 * object.
 */
using UnityEngine;

public class SnowBallScript : MonoBehaviour {
	Vector3 Center=Vector3.zero;
	ChangeShaderCollider cs;
	float Radius;
	////////////////////////
	int CurrentDamage;
	bool CurrentDamageEject;
	bool CurrentDamageFlamme;
	Vector3 CurrentDamagePos;
	////////////////////////
	int LockIndex;
	int LockID;
	public bool IsVisible;
	Quaternion CurrentOrientation;
	Quaternion Extrarotation;
	Vector3 Speed;
	Vector3 Pos;
	float Gravity;
	int Etat;
	float Cpt;
	float CptCollision;
	int Life;
	float GuardbaseY=10;
	
	void OnTriggerStay(Collider other)
	{
		// CptCollision limits contact damage to one message per 0.1 units of time, and the message
		// goes to the root of the touched hierarchy.
		if(CptCollision<=0){
Transform tr;
			tr=other.transform;
			while (tr.parent) tr=tr.parent;
			float[] d=new float[4];
			Vector3 pos=transform.TransformPoint(Center);
			// Under the flag decoding that this class's own ApplyDamage uses, 260 reads as the 256
			// eject flag plus a force of 4.
			tr.gameObject.SendMessage("ApplyDamage",new ColInfo(260,pos,other.gameObject),SendMessageOptions.DontRequireReceiver);
			CptCollision=0.1f;
		}
	}
	
	/// <summary>
	/// The 512, 256 and 128 bits are removed as flags, with 512 ignored, and the remainder is added
	/// as damage; for example, 300 sets eject and adds 44.
	/// </summary>
	void ApplyDamage(ColInfo data){
	int force;
		force=data.force;
		GameController.Check_Shoot_Accuracy();
		if(force>=512){
			force-=512;
		}
		if(force>=256){
			force-=256;
			CurrentDamageEject=true;
		}
		if(force>=128){
			force-=128;
			CurrentDamageFlamme=true;
		}
		// The hit position is a running pairwise average, so the latest hit counts for half.
		if(CurrentDamage==0){
			CurrentDamagePos=data.pos;
		}
		else{
			CurrentDamagePos+=data.pos;
			CurrentDamagePos*=0.5f;
		}
		CurrentDamage+=force;
	}
	
	void ExploseMe(Vector3 pos,bool bonus){
	float gh;
		GameController.myStructManager.insert_explosion(pos,0.1f,Vector3.zero);
		gh=GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 d=pos;
		d.y=gh;
		GameController.myStructManager.insert_explosion2(d,0.6f);
		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
		GameController.Add_Score(50);
		// Only destruction by damage passes bonus=true and drops a life bonus; a timeout does not.
		if(bonus==true){
			GameController.InsertBonus(pos,BonusScript.BonusType.LIFE,false);
		}
		
		GameController.TheCameraScript.SetCameraChoc3D(pos,2,2);
		cs.ExplodeAllMeshFilterGROUND(new Color(0.8f,0.8f,0.8f,1));
		cs.ActiveNoneCollider(0x7fffffff);
		cs.SetVisibleEngine(false);
		cs.SetVisibleMesh(false);
		cs.SetVisibleExploEngine(true);
		// Releases the missile lock so the destroyed ball is no longer a target.
		if(LockIndex>=0){
			GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
			LockIndex=-1;
		}
		
		Etat=1;
		Cpt=0;
	}
	
	// Use this for initialization
	void Awake () {	
	SphereCollider ssp=null;
		ssp=GetComponentInChildren(typeof(SphereCollider)) as SphereCollider;
		if(ssp==null)
		{
			ssp=GetComponent(typeof(SphereCollider)) as SphereCollider;
		}
		if(ssp!=null)
		{
			Radius=ssp.radius;
			Center=ssp.center;
		}
		else Radius=1;
		
		cs=new ChangeShaderCollider(gameObject,"enemy",GetInstanceID(),
									ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
	}
	
	public void Init(){
	
		cs.ResetGlobalVar();
		Gravity=0;
		cs.SetVisible(true);
		cs.ActiveNormalCollider(0x7fffffff);
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
		cs.SetVisibleExploEngine(false);
		CurrentOrientation=Quaternion.identity;
		Speed=Vector3.zero;
		float rnd,rnd2;
		// Spawns 500 to 1000 units ahead of the hero and half that distance to one side, for
		// example 800 ahead and 400 left or right, then 1000 units above the ground, facing the
		// hero.
		rnd=500+Random.value*500;
		if(Random.value>0.5){
		rnd2=rnd*0.5f;
		}
		else{
		rnd2=-rnd*0.5f;
		}
		Pos=GameController.TheHeros.transform.TransformPoint(rnd2,0,rnd);
		Pos.y=GameController.TheTerrainScript.GetBaseY(ref Pos);
		
		Pos.y+=1000;
		CurrentOrientation=Quaternion.LookRotation(GameController.TheHeros.transform.position-Pos,Vector3.up);
		
		Extrarotation=Quaternion.identity;
		transform.position=Pos;
		Etat=0;
		Cpt=0;
		CptCollision=0;
		LockID=LockIndex=-1;
		// With Life at 1, any positive damage destroys the ball.
		Life=1;

		GameController.Heros_stat_nmi_total++;
	}
	
	// Update is called once per frame
	void Update () {
	float dt;
	bool IsVisible;
	bool acquired=true;
	float dmgcolor=-1;
		
		IsVisible=cs.IsVisible();
		dt=GameController.DeltaTimeFloat;
		if(Etat==1){
			Cpt+=dt;
			if(Cpt>4){
				gameObject.SetActiveRecursively(false);
			}
			return;
		}
		Pos=transform.position;
		
		if(CurrentDamage>0){
			Life-=CurrentDamage;
			if(Life<=0){
				ExploseMe(Pos,true);
				GameController.Heros_stat_nmi_destroyed++;
				return;
			}
			dmgcolor=1;
		}
		Cpt+=dt;
		CptCollision-=dt;
		
		if(Cpt>30 || GameController.MustBeOnGround==false){
			ExploseMe(Pos,false);
			return;
		}
		Speed.z=Mathf.Lerp(Speed.z,200,dt);
		// Rolls about its x axis in step with forward speed, which eases toward 200.
		Extrarotation*=Quaternion.Euler(Speed.z*dt*2,0,0);
		Vector3 Dir=GameController.TheHeros.transform.position-Pos;
		Quaternion Rot=Quaternion.LookRotation(Dir,Vector3.up);
			
		// Steers toward the hero only while farther than 300 units away, so up close it keeps its
		// heading and runs past.
		if(Dir.magnitude>300){
			CurrentOrientation=Quaternion.Lerp(CurrentOrientation,Rot,dt*1);
		}
		
		Pos+=CurrentOrientation*Speed*dt;
		
		// Gravity builds downward at 256 per unit of time; on one display frame in 256, half the
		// time, a kick of 400 makes the ball hop.
		Gravity-=256*dt;
			if((GameController.VblCounter_Display&255)==0 && Random.value>0.5f){
				Gravity+=400;
			}
		if(GameController.TheTerrainScript!=null){
float baseiy;
			baseiy=GameController.TheTerrainScript.GetBaseY(ref Pos);
			Pos.y+=Gravity*dt;
			// The ball is held 10 units above the ground. A landing faster than 64 plays a thud
			// and shakes the camera, and the ball bounces back at half speed, so -200 becomes 100.
			if(Pos.y<=baseiy+GuardbaseY){
				Pos.y=baseiy+GuardbaseY;
				if(Gravity<-64){
				GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_choc,0.3f,1);
				GameController.TheCameraScript.SetCameraChocHautBas(1,1);
				}
				if(Gravity<0){
					Gravity=-Gravity*0.5f;
				}
			}
		}
		
		transform.rotation=CurrentOrientation*Extrarotation;
		transform.position=Pos;
		// Flat white on the frame that damage landed, and the original shader otherwise.
		if(dmgcolor>=0){
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,new Color(dmgcolor,dmgcolor,dmgcolor,1),true);
		}
		else{
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
		}
		
		if(acquired){
			if(LockIndex<0){
				LockIndex=GameController.MissileLockSystem.GetLock(gameObject,2,1,
																   10,
																   10
																,false);
				LockID=GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		}
		else{
			if(LockIndex>=0){
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex=-1;
			}
		}
		if(LockIndex>=0){
			// The value returned by UpdateLock replaces the stored index each frame.
			LockIndex=GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,true);
		}
		dmgcolor=-1;
	}
	
	void LateUpdate(){
		// Clears the hit totals after Update has applied them, so each frame's hits start from
		// zero.
		CurrentDamage=0;
		CurrentDamageEject=false;
		CurrentDamageFlamme=false;
	}
}
