/*
 * Runs a ground cannon enemy that fades in once it comes into a window ahead of the camera, turns
 * its cannon toward the hero and fires paired bullets in volleys, then explodes and deactivates
 * when its hit points run out. Init relies on the cs helper built in Awake, places the object on
 * the movement path and resets its state. Update then runs a state machine in Etat: 0 alive, 1
 * exploding, 100 deactivating. ApplyDamage lowers Live and calls ExploseMe, which switches Etat to
 * 1 and starts the Cpt countdown. Lock markers, a pooled virtual collision object and a shadow
 * sprite are driven from flags set in each Update pass.
 */
using System;
using UnityEngine;

public class L5ShooterScript : MonoBehaviour {
	// ----------
	private ChangeShaderCollider cs;
	
	// ----------
	public bool CanBeLocked = true;
	/// <summary>
	/// Scales DeltaTime in the cannon's Lerp toward the hero: with 2 and a 0.02 s frame, each frame
	/// covers 4% of the remaining turn.
	/// </summary>
	public float SpeedToTarget = 2;
	
	// ----------
	// Mise a jour
	// entree
	private Vector3 Speed;

	/// <summary>
	/// Update state: 0 alive and shooting, 1 explosion countdown, 100 deactivates the object on the
	/// next Update.
	/// </summary>
	private int Etat;
	
	private float BaseY;
	private float Gravity;
	private float GuardY;
	private float Radius;
	private Vector3 Center;
	/// <summary>
	/// Explosion frames left; ExploseMe sets it to 100 and Update case 1 counts it down once per
	/// call.
	/// </summary>
	private int Cpt;
	private bool Moving;
	private bool OnGround;
	private int EndZone;
	/// <summary>
	/// Filled in Init only to learn where this object sits on the path; just its percentage is
	/// kept, in RomProgression.
	/// </summary>
	private MovementPathData pathData = new MovementPathData();
	
	/// <summary>
	/// MissileLockSystem slot, or -1 when no lock is held; LockID goes with it on every delete and
	/// update.
	/// </summary>
	private int LockIndex;
	private int LockID;
	private GameObject VC;
	private VirtualCollisionScript VCs;
	/// <summary>
	/// Frames for which VC stays active; once it reaches zero, Update releases VC.
	/// </summary>
	private int NeedActiveCollision;

	public float OffsetY;
	public float OffsetZ;

	private int index;
	
	/// <summary>
	/// Frames left of the white flat-color flash after a non-fatal hit.
	/// </summary>
	private int FlashCpt;
	/// <summary>
	/// Set by Init; a negative value makes ExploseMe hide the model instead of generating debris.
	/// </summary>
	private int DebrisID = -1;
	/// <summary>
	/// Starts true and is only cleared when the fade-in completes in Update.
	/// </summary>
	private bool AppearWithFade = true;

	public int NbDebris = 3;

	/// <summary>
	/// Hit points; ApplyDamage subtracts the low seven bits of each hit's force.
	/// </summary>
	public int Live = 3;
	public int Force = 20;
	
	// ----------
	public GameObject TheCannon;
	
	private bool IsVisible = false;
	/// <summary>
	/// Path percentage times 1000, the same scale as the progression values compared in Update; a
	/// percentage of 0.25 gives 250.
	/// </summary>
	private int RomProgression;
	/// <summary>
	/// Seconds accumulated toward the next volley; a negative value adds a pause after a series.
	/// </summary>
	private float DelayShoot;
	private Quaternion qoriginal;
	private bool FirstTimeSeen;
	
	/// <summary>
	/// Volleys fired in the current series; a third volley starts the long pause.
	/// </summary>
	private short SerieBullet;
	// ----------

	void OnBecameVisible() {
		IsVisible = true;
	}

					
	void OnBecameInvisible() {
		// Resetting DelayShoot means a shooter that leaves and re-enters view waits the full 0.5 s
		// before firing again.
		IsVisible = false;
		// reinit time shoot
		DelayShoot = 0f;
	}
			
	/// <summary>
	/// Reports this object's world-space sphere center and radius to the root object of whatever
	/// stays in the trigger; receivers without LevelOBJCollision are ignored.
	/// </summary>
	void OnTriggerStay( Collider other) {
		float[]	Out = new float[5];

		Transform	Pere = other.transform;
		while (Pere.parent) {
			Pere = Pere.parent;
		}
		Vector3 wpos = transform.TransformPoint(Center);
		Out[0]=wpos.x;
		Out[1]=wpos.y;
		Out[2]=wpos.z;
		Out[3]=Radius;
		Out[4]=0;
			
		Pere.gameObject.SendMessage("LevelOBJCollision",Out,SendMessageOptions.DontRequireReceiver);
	}		
	
	private void	ExploseMe(Vector3 pos) {
		// The effect point is the midpoint between the hit position and the object's origin.
		pos+=transform.position;
		pos*=0.5f;
		
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
		GameController.myStructManager.insert_explosion(pos, 0.1f, Vector3.zero);
		
		float yy = GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 exploPos = pos; 
		
		// move on the floor
		if (exploPos.y < yy) {
			// Keeps the explosion from appearing below the terrain's base height.
			exploPos.y = yy;
		}
		exploPos.y+=OffsetY;
		if (UnityEngine.Random.value > 0.5f) {
			GameController.InsertNewExplo(exploPos,0,3f);
		} else {
			GameController.InsertNewExplo(exploPos,2,3f);
		}
		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo, 1.0f, 0.5f + UnityEngine.Random.value*0.5f);
		GameController.Add_Score(50);

		GameController.TheCameraScript.SetCameraChoc3D(pos,2f,2f);
				
		Etat=1;
		exploPos.y+=2f;
		// The object is lifted 2 units above the explosion point so that smoke and shadow come
		// from there during the countdown.
		this.transform.position = exploPos;
		
		if (DebrisID >= 0) {
			cs.ExplodeWithDebrisGeneratorGROUND(this.transform,DebrisID,GameController.CurrentLevelTintExploded);
		} else {
			cs.SetVisible(false);
		}
		// Colliders go off so that the wreck takes no further hits or trigger contacts.
		cs.ActiveNoneCollider(0x7FFFFFFFu);

		Cpt=100;
	}
	
	/// <summary>
	/// Strips the 512 flag, which forces Live to 0, and the 256 flag, then keeps bits 0 to 6 as
	/// damage. For force 404, 256 is removed to leave 148, masking gives 20, and Live 3 becomes
	/// -17, so the shooter explodes.
	/// </summary>
	void	ApplyDamage(ColInfo	data) {
		// Hits during the explosion are ignored, so the kill is scored and counted only once.
		if (Etat!=0){
			return;
		}
		GameController.Check_Shoot_Accuracy();
		Vector3	VClocal;
		int nuance = data.force;

		if (nuance >= 512)
		{
			nuance-=512;
			Live=0;
		}
		
		if (nuance >= 256)
		{
			nuance-=256;
		}
		nuance &= 127;
		Live -= nuance;

		if (Live<=0) {
			VClocal = data.pos;
			ExploseMe(VClocal);
			GameController.Heros_stat_nmi_destroyed++;
		}
		else
		{
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white,true);
			FlashCpt= 3;
		}
	}
	
	void	Awake() {
		cs=new ChangeShaderCollider(this.gameObject,"laserlauncher",this.GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE, false);

		// Radius and Center come from the sphere collider so that OnTriggerStay can report them;
		// without one, Center stays zero and Radius is 1.
		SphereCollider sc = GetComponentInChildren<SphereCollider>();
		if (sc == null)
		{
			sc = GetComponent<SphereCollider>();
		}
		if (sc != null)
		{
			Radius=sc.radius;
			Center=sc.center;
		}
		else
		{
			Radius=1f;
		}
		TheCannon.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
		if (AppearWithFade)
		{
			// Hidden and without colliders until the fade-in in Update brings it in.
			cs.SetVisible(false);
			cs.ActiveNoneCollider();
		}



	}
	
	public	void	Init(int idx, int deb) {
		cs.ResetGlobalVar();
		index = idx;
		DebrisID = deb;

		pathData.indexToLeftPathPlane = 0;
		// who i am ?
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData,GameController.CurrentStaticAndDynamic[index].startingPercentage, this.pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData,this.transform.position);
		// fill romprogression
		RomProgression= (int) ( pathData.pathPlane.percentage*1000);

		
		Etat=0;
		Gravity=0;
		Speed=Vector3.zero;

		LockID= -1;
		LockIndex= -1;
		// Without the fade, the shooter becomes visible and collidable at once.
		if (!AppearWithFade)
		{
			cs.SetVisible(true);
			cs.ActiveNormalCollider(0x7FFFFFFFu);
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
			alpha = 1f;
		}
		else
		{
			alpha = 0f;
		}
		
		Moving=true;
		OnGround=false;
		
		VC = null;
		VCs =null;
		NeedActiveCollision=0;
		FlashCpt= 0;
		SerieBullet = 0;
		GameController.Heros_stat_nmi_total ++;
	}

	float	alpha;
	void	Update () {
		bool MarkLock = false;
		bool CanShadow = false;
		float CanShadowValue = 0;
		bool CanShoot = false;
		Quaternion	TargetQuat=Quaternion.identity;
		Vector3 PosVirtualShoot;
		float DeltaTime;

		// Once the hero has passed this object's ending percentage, the lock and virtual collision
		// are released and the object switches itself off.
		if (GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[index].endingPercentage*1000){
			if (LockIndex>=0) {
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				
			}
			LockIndex= -1;
			
			if (VC) {
				VC.SetActiveRecursively(false);
			}
			VC = null;
			VCs = null;
			this.gameObject.SetActiveRecursively(false);
			return;
		}

		DeltaTime = GameController.DeltaTimeFloat;
		PosVirtualShoot = TheCannon.transform.position;
		
		switch(Etat) {
			// move
			case 0:
			{
				// Lockable only before the ground-zone checkpoint, or when there is none (-1).
				if (RomProgression < GameController.GroundZoneCheckPoint || GameController.GroundZoneCheckPoint == -1){
					MarkLock = CanBeLocked;
				} else {
					MarkLock = false;
				}
				// fade in ?
				if (AppearWithFade) {
					MarkLock = false;
					if (alpha == 0)
					{
						Vector3 pdepart = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
						// The fade starts only once the object is less than 12000 units ahead of
						// the camera and within 6000 to either side of it.
						if (pdepart.z < 12000 && Mathf.Abs(pdepart.x)<6000)
						{
							cs.SetVisible(true);
							alpha = 0.01f;
							cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1f,1f,1f,alpha),true);
						}
					}
					else
					{
						// Real delta times 2 makes the fade take about half a second of real time,
						// even when game time is scaled.
						alpha += GameController.DeltaTimeFloatReal*2f;
						if (alpha >= 1){
							cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
							alpha = 1f;
							AppearWithFade = false;
							cs.ActiveNormalCollider();
						}
						else
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1f,1f,1f,alpha),true);
						}
					}
				}

				// shadow apply
				CanShadowValue=0.5f;
				CanShadow = false;
				// flash feedback
				if (FlashCpt>0){
					FlashCpt--;
					if (FlashCpt ==0){
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
					}
				}

				// shoot apply	
			// fire ?
				CanShoot = false;
				Vector3 p12 = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(PosVirtualShoot);
				
				float DistanceShoot = 2500f;// shoot to long

				// The hero may shoot from farther away on a vehicle, so the range grows to 4000.
				if (GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
				{// shoot to long pour hero en mode velo
					DistanceShoot = 4000f;
				}
				
				if (IsVisible) {
					
					// The cannon must be within range of the hero and more than 50 units in front
					// of the camera.
					if ((PosVirtualShoot - GameController.TheHeros.transform.position).magnitude < (DistanceShoot) && p12.z > 50) {
						
						if ( MarkLock &&
						     GameController.TheTerrainScript.Visible &&
						     GameController.Heros_CanShoot &&
						     GameController.TheHeroScript.Touchable ) {
							CanShoot = true;
							// While presentation flag 18 is unset, every frame that allows
							// shooting also asks the camera to jump to a view of the cannon.
							if (!GameController.NmiPresentation[18]) {
								FirstTimeSeen=true;
							GameController.TheCameraScript.SetCameraJumper(TheCannon.transform.TransformPoint(0,100,400), TheCannon.transform.TransformPoint(0,10,0),18,null,0,36);// look direct
							}
						}
					}
				}
				
				//rotate the cannon
				qoriginal = TheCannon.transform.rotation;
				
				if (CanShoot){
					DelayShoot += DeltaTime;

					Vector3 HeroTarget = GameController.TheHeros.transform.TransformPoint(0,-25,50);
					// Volleys wait for the delay, for the hero to have energy and for no other
					// ground attack to be in progress.
					if (DelayShoot>=0.5f && GameController.Heros_Energy > 0 && GameController.AttackGroundInProgress == 0) {
						//tir
						GameObject newbullet;
						BulletScript newbulletscript;
						
						// 1
						newbullet = GameController.GetRedBulletFromPool();
						if (newbullet != null) {
							newbullet.SetActiveRecursively(true);
							newbulletscript = newbullet.GetComponent<BulletScript>();
							Vector3 bulletpos = new Vector3(35,20,50);
							bulletpos = TheCannon.transform.TransformDirection(bulletpos);
							bulletpos += TheCannon.transform.position;
							newbulletscript.InitBoss(bulletpos,Quaternion.LookRotation(HeroTarget-bulletpos),0x180 | Force,2500.0f,-1,3f,3,30);
							GameController.myStructManager.insert_light(bulletpos,0.3f,1f,0.06f,6f,600f,4f);
							GameController.PlayExtra3D(bulletpos,GameController.GCO.SOUND_bullet_enemy, 0.7f, 0.5f);
							// Only the first bullet counts toward the series, so a series is three
							// volleys in which the first pool request succeeded.
							SerieBullet++;
						}

						// 2
						newbullet = GameController.GetRedBulletFromPool();
						if (newbullet != null) {
							newbullet.SetActiveRecursively(true);
							newbulletscript = newbullet.GetComponent<BulletScript>();
							Vector3 bulletpos = new Vector3(-35,20,50);
							bulletpos = TheCannon.transform.TransformDirection(bulletpos);
							bulletpos += TheCannon.transform.position;
							newbulletscript.InitBoss(bulletpos,Quaternion.LookRotation(HeroTarget-bulletpos),0x180 | Force,2500.0f,-1,3f,3,30);
							GameController.myStructManager.insert_light(bulletpos,0.3f,1f,0.06f,6f,600f,4f);
							GameController.PlayExtra3D(bulletpos,GameController.GCO.SOUND_bullet_enemy, 0.7f, 0.5f);
						}
						// test
						if (SerieBullet < 3){
							DelayShoot = 0f;
						} else {
							SerieBullet = 0;
							// From -2, DelayShoot needs 2.5 s to reach 0.5 again. Setting
							// AttackGroundInProgress also blocks further volleys until that global
							// returns to zero.
							DelayShoot = -2f;
							GameController.AttackGroundInProgress = GameController.AttackLaserFly;
						}
					}
					
					// positionnement
					TargetQuat = Quaternion.LookRotation(HeroTarget - PosVirtualShoot);
					TheCannon.transform.rotation = Quaternion.Lerp(qoriginal, TargetQuat,DeltaTime* SpeedToTarget);
				}else{
					TargetQuat = this.transform.rotation;
					// When not shooting, the cannon eases back to the body's rotation and the
					// volley timer restarts.
					TheCannon.transform.rotation = Quaternion.Lerp(qoriginal, TargetQuat,DeltaTime);
					DelayShoot = 0f;
				}
				break;
			}			
			// explose
			case 1:
			{
				// Keeping the count at 2 while Cpt is 100 to 91 holds VC active for those ten
				// frames plus one more.
				if (Cpt>90){
					NeedActiveCollision = 2;
				}
				// Smoke appears when Cpt is a multiple of 8: 96, 88 and so on down to 8.
				if ((Cpt&7)==0) { // 1 particules sur 8
					Vector2 v2 = UnityEngine.Random.insideUnitCircle*5;
					GameController.myStructManager.insert_smoke(transform.position+new Vector3(v2.x,0,v2.y),Radius*0.04f,Vector3.zero,30f,2);
				}
				Cpt--;
				
				// shadow apply
		 		CanShadow = true;
		 		// The shadow fades from 0.99 to 0 as Cpt counts down.
		 		CanShadowValue=Cpt;
		 		CanShadowValue*=0.01f;

				if (Cpt==0){
					Etat=100;
				}			
				break;
			}
			
			// detruit
			case 100:
			{
				if (VC) {
					VC.SetActiveRecursively(false);
					VC = null;
				}
				this.gameObject.SetActiveRecursively(false);
				return;
			}
			
		}	
		
		// active la collision virtuelle si besoin, sinon la desactive
		if (NeedActiveCollision>0){
			NeedActiveCollision--;
			// The pool may be empty, in which case this frame runs without a virtual collision.
			if (VC == null) {
				VC = GameController.GetVirtualCollisionFromPool();
				if (VC != null) {
					VCs = VC.GetComponent<VirtualCollisionScript>();
					VC.SetActiveRecursively(true);
					VCs.Init(8192u, 
					         PosVirtualShoot, 
					         10f, 
					         5, // retard
					         0,
					         -1, // id
					         -1, // index
					         1.0f
					         );
				}
			}
			
			if (VC != null) {
				VCs.Run(PosVirtualShoot, 10f, true);
			}
		} else if (VC) {
			VC.SetActiveRecursively(false);
			VC = null;
		}
		
		// mark a lock ?
		if (MarkLock){
			// A lock is requested once and then kept until MarkLock turns false.
			if (LockIndex<0) {
				LockIndex = GameController.MissileLockSystem.GetLock(this.gameObject,2f,1.0f,OffsetY,OffsetZ,false);
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		} else {
			if (LockIndex>=0) {
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex= -1;
			}
			
		}
		// apply
		if (LockIndex>=0) {
			// UpdateLock may return a different index, so the stored one is replaced each frame.
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,IsVisible);
			
		}
		
		
		// apply shadow
		if (CanShadow) {
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(this.transform.position,20f,24,CanShadowValue);
		}
		
		
	}
	
}
