/*
 * Runs a destructible level object with a small state machine in Etat: 0 idle, 1 exploding
 * countdown, 2 knocked away, 100 removal. Hits arrive through ApplyDamage, and contact through
 * OnTriggerStay. OnTriggerStay either sends a collision message to the root of the touching object
 * or starts the knock-away. Once ExploseMe runs, Update moves the object into the countdown.
 * During the countdown it spawns smoke and a short-lived pooled virtual collision. Update also
 * handles the fade-in, missile-lock registration, shadow sprites and deactivation once the hero
 * passes the object's progression window. Init must follow Awake, because it uses the helper and
 * radius set there.
 */
using UnityEngine;

public class RockScript : MonoBehaviour
{
	public enum TagTypeRock
	{
		DEFAULT,
		LEV4TOWER
	}
	public int Live = 3;
	public Vector3 ChildrenRotateAngle = Vector3.zero;
	ChangeShaderCollider		cs;
	Vector3 Speed;
	int Etat;
	float BaseY;
	float Gravity;
	public float GuardY;
	float Radius;
	Vector3 Center;
	/// <summary>
	/// Countdown of update steps during the exploding state; ExploseMe sets it to 100.
	/// </summary>
	int Cpt;
	bool Moving;
	bool OnGround;
	int EndZone;
	int LockIndex;
	int LockID;
	public bool CanBeLocked;
	public float OffsetY;
	public float OffsetZ;
	public float ShadowSize;
	public bool ContainGlass;
	public bool DeleteOnTakeOff;
	/// <summary>
	/// Debris generator index; a negative value means the object just disappears when it explodes.
	/// </summary>
	int DebrisID=-1;
	GameObject VC;
	VirtualCollisionScript VCs;
	int FlashCpt=0;
	/// <summary>
	/// Number of remaining update steps in which the pooled virtual collision stays active.
	/// </summary>
	int NeedActiveCollision=0;
	int index;
	public bool UseBigExplosion;
	public bool KeepSameMaterialExploded;
	public bool AppearWithFade;
	public GameObject ChildrenRotate;
	public TagTypeRock TagType=TagTypeRock.DEFAULT;
	bool IsVisible=false;
	/// <summary>
	/// Progression of the object along the path, in thousandths, on the same scale as
	/// GameController.Heros_Progression.
	/// </summary>
	int RomProgression;
	bool HerosHasLanded;
	Vector3 EjecteRotate;
	float ChocY;
	/// <summary>
	/// Lift above OriginalY after a non-lethal hit; -1 marks that y must be snapped back on the
	/// next update.
	/// </summary>
	float OriginalY;
	/// <summary>
	/// Frame parity (0 or 1) on which an idle object skips its update.
	/// </summary>
	int Optim;
	bool FirstTime;
	MovementPathData pathData = new MovementPathData();
	float alpha;
	float Cptf;
	Vector3 ChildrenRotation;
	Light	TheLight;
	bool     HasBoxCollider;
	float    YCOL;
	
	void OnBecameVisible() 
	{
		IsVisible=true;
	}
	
	void OnBecameInvisible() 
	{
		IsVisible=false;
	}
	
	void OnTriggerStay(Collider other)
	{
		if (GameController.TheHeroScript.OnGround && GameController.TheHeroScript.OnBike && GameController.TheHeroScript.Speed.magnitude > 5.0f && other.gameObject.layer == 11)
		{
			// The launch happens only from the idle state. In any other state a bike contact is
			// ignored entirely and no collision message is sent.
			if (Etat == 0)
			{
				// Launch velocity is three times the hero's oriented speed, flattened
				// horizontally. It gets an upward vertical speed of 150 and a random yaw spin
				// between -360 and 360 degrees.
				Speed = GameController.TheHeroScript.CurrentOrientation * GameController.TheHeroScript.Speed * 3.0f;
				Speed.y = 0;
				Gravity = 150;
				Etat = 2;
				EjecteRotate = new Vector3(0.0f , -360.0f + Random.value * 720.0f , 0.0f);
			}
			else
				return;
		}
		Transform tr=other.transform;
		while (tr.parent)
			tr=tr.parent;
		// Objects with a box collider act once: the first contact notifies the root, sends it YCOL
		// and explodes the object without score. After that, Live stays at 0, so later contacts
		// only return.
		if (HasBoxCollider)
		{
			if (Live>0)
			{
				tr.gameObject.SendMessage("FrontOBJCollisionProcess", YCOL, SendMessageOptions.DontRequireReceiver);
				ExploseMe(transform.position,false);
				Live=0;
			}
			return;
		}
		// The payload is the world sphere centre, the radius, and a 0 flag in slot 4.
		// ShieldEffectScript sets that flag to 1 when it forwards the same message.
		float [] data = new float[5];
		Vector3 pos= transform.TransformPoint(Center);
		data[0] = pos.x;
		data[1] = pos.y;
		data[2] = pos.z;		
		data[3] = Radius;
		data[4]=0;
		tr.gameObject.SendMessage("LevelOBJCollision", data, SendMessageOptions.DontRequireReceiver);
	}

	void ExploseMe(Vector3 pos, bool withscore)
	{
		// Uses the midpoint of the given point and the object's position. A hit at (10,0,0) on an
		// object at (0,0,0) gives (5,0,0). Callers that pass the object's own position get the
		// object's position.
		pos+=transform.position;
		pos*=0.5f;
		cs.SetShader( ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);

		GameController.myStructManager.insert_explosion( pos,0.1f, Vector3.zero);
		float BaseY = GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 pos2 = pos;
		pos2.y = BaseY + OffsetY;
		if (!UseBigExplosion)
		{
			if (Random.value>0.5f)
				GameController.InsertNewExplo(pos2, 0,3);
			else
				GameController.InsertNewExplo(pos2, 2,3);
		}
		else
			GameController.InsertNewExplo(pos2, 3, 3);

		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1.0f,0.5f + Random.value*0.5f);
		if (ContainGlass)
			GameController.PlayExtra3D(pos,GameController.GCO.SOUND_glass,0.8f,0.8f);
		if (withscore)
			GameController.Add_Score(50);
		GameController.TheCameraScript.SetCameraChoc3D(pos, 2.0f, 2);
		Etat=1;
		Color c=GameController.CurrentLevelTintExploded;
		if (KeepSameMaterialExploded)
			c.r=-1;
		if (DebrisID>=0)
			cs.ExplodeWithDebrisGeneratorGROUND(transform, DebrisID,c);
		else
			cs.SetVisible(false);
		cs.ActiveNoneCollider( (uint)int.MaxValue);
		Cpt=100;
	}

	void ApplyDamage(ColInfo data)
	{
		if (Etat == 0 && Live>0)
		{
			GameController.Check_Shoot_Accuracy();
			// Decodes the force: 512 kills outright, 256 is discarded, and only the low 7 bits
			// count as damage. For 515, Live becomes 0 then -3 and the object explodes. For 130,
			// the 128 bit is masked off and 2 is subtracted.
			int d = data.force;
			Vector3 p;
			if (d >= 512)
			{
				d -= 512;
				Live = 0;
			}
			if (d >= 256)
				d -= 256;
			d = d & 127;
			Live -= d;
			if (Live <= 0)
			{
				p=data.pos;
				ExploseMe(p, true);
			}
			else
			{
				cs.SetShader( ChangeShaderCollider.ShaderType.FLATCOLOR, Color.white, true);
				// A non-lethal hit flashes flat white for 3 idle updates and lifts the object 5
				// units.
				FlashCpt=3;
				ChocY = 5.0f;
			}
		}
	}

	void Awake()
	{
		cs = new ChangeShaderCollider(gameObject, "rock", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE, false); 
		// Takes the sphere collider from a child first, then from the object itself, and falls
		// back to radius 1 at the origin.
		SphereCollider SC = GetComponentInChildren<SphereCollider>();
		if (SC==null)
			SC = GetComponent<SphereCollider>();
		if (SC!=null)
		{
			Radius=SC.radius;
			Center=SC.center;
		}
		else
		{
			Radius=1;
			Center=Vector3.zero;
		}
		BoxCollider BC = GetComponentInChildren<BoxCollider>();
		if (BC!=null)
		{
			HasBoxCollider=true;
			// World Y of the box centre as measured at Awake, sent on contact.
			YCOL = BC.bounds.center.y;
		}
		else 
			HasBoxCollider=false;
		
		
		if (AppearWithFade)
		{
			// Fading objects start hidden and without colliders; Update reveals them once they are
			// near the camera.
			cs.SetVisible(false);
			cs.ActiveNoneCollider();
		}
		ChildrenRotation = Vector3.zero;
		TheLight=gameObject.GetComponentInChildren<Light>();
		
	}

	
	public void Init(int idx, int deb)
	{	Init(idx,deb,false);	}
	
	public void Init(int idx, int deb, bool debug)
	{
		index=idx;
		DebrisID=deb;
		cs.ResetGlobalVar();
		Vector3 temp = transform.localScale;
		float sscale=temp.x;
		if (temp.y>sscale)
			sscale=temp.y;
		if (temp.z>sscale)
			sscale=temp.z;
		
		// The radius is scaled by the largest axis of the local scale, so the sphere stays
		// enclosing under non-uniform scale.
		Radius*=sscale;

		pathData.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData, GameController.CurrentStaticAndDynamic[index].startingPercentage, pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData, transform.position);
		RomProgression = (int)(pathData.pathPlane.percentage*1000);
		
		{
			Etat=0;
			Gravity=0;
			Speed=Vector3.zero;
			LockID=-1;
			LockIndex=-1;
			if (!AppearWithFade)
			{
				cs.SetVisible(true);
				cs.ActiveNormalCollider( (uint)int.MaxValue);
				cs.SetShader( ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);
				alpha=1;
			}
			else
				alpha=0;
			Moving=true;
			OnGround=false;
			VC=null;
			NeedActiveCollision=0;
			FlashCpt=0;
			HerosHasLanded=false;
			ChocY=0;
			OriginalY=transform.position.y;
			// A global counter alternates the parity between instances, so idle objects split
			// their skipped frames between even and odd frames.
			Optim=(GameController.MultiOptimCpt++)&1;
			FirstTime=true;
			Cpt=0;
		}
	}
		
	void Update()
	{
		// Idle objects with no flash or lift pending update only every other display frame.
		// Exploding and knocked-away objects update every frame.
		if (Etat==0 && FlashCpt==0 && ChocY<=0)
			if ( (GameController.VblCounter_Display&1) == Optim)
				return;
		bool DoSpriteShadow=false;
		bool LockAllowed=false;
		float SpriteTransparency=0.5f;
		Vector3 pos;
		bool Delete=false;
		float dt=GameController.DeltaTimeFloat;
		if (!HerosHasLanded)
		{
			if (GameController.TheHeroScript.OnGround)
				HerosHasLanded=true;
		}

		if (GameController.Heros_Progression>GameController.CurrentStaticAndDynamic[index].endingPercentage*1000)
			Delete=true;
		// DeleteOnTakeOff objects go away once the hero has landed at least once, is past them,
		// and is no longer required to stay on the ground.
		if (DeleteOnTakeOff && GameController.Heros_Progression>RomProgression && !GameController.MustBeOnGround && HerosHasLanded)
			Delete=true;
		if (Delete)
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
		
		pos=transform.position;
		switch (Etat)
		{
			case 0 :
				if (AppearWithFade)
				{
					if (alpha==0)
					{
						Vector3 relativePos;
						relativePos = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
						// Fading starts only in front of the camera within 12000 units and within
						// 6000 units to either side.
						if (relativePos.z < 12000.0f && Mathf.Abs(relativePos.x) < 6000.0f)
						{
							cs.SetVisible(true);
							alpha=0.01f;
							cs.SetShader( ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1,1,1,alpha), true);
						}
					}
					else
					{
						// Alpha rises by 2 per real second, so the fade lasts about half a second.
						// After it, full colliders are turned on.
						alpha+=GameController.DeltaTimeFloatReal*2;
						if (alpha>=1)
						{
							cs.SetShader( ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, false);
							alpha=1;
							AppearWithFade=false;
							cs.ActiveNormalCollider();
						}
						else
							cs.SetShader( ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1,1,1,alpha), true);
					}
				}
				if (ChildrenRotate!=null)
				{
					ChildrenRotation+=ChildrenRotateAngle*GameController.DeltaTimeFloat;
					ChildrenRotate.transform.localRotation=Quaternion.Euler(ChildrenRotation);
				}
				// Locking is allowed inside the ground zone between start and checkpoint, or
				// anywhere when the ground rule is off. It is never allowed while still fading.
				if ( (RomProgression<GameController.GroundZoneCheckPoint && RomProgression>GameController.GroundZoneStart) 
				    || !GameController.MustBeOnGround)
					LockAllowed=CanBeLocked;
				else
					LockAllowed=false;
				if (alpha<1)
					LockAllowed=false;
				DoSpriteShadow=true;
				SpriteTransparency=0.5f;
				
				// Gestion du flash sur impact
				if (FlashCpt>0)
				{
					FlashCpt--;
					if (FlashCpt==0)
						cs.SetShader( ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);
				}
			
				// Gestion du retour après un petit soulevement
				if (ChocY<0)
				{
					pos.y=OriginalY;
					transform.position=pos;
					ChocY=0;
				}

				if (ChocY>0)
				{
					pos.y=OriginalY+ChocY;
					transform.position=pos;
					// Each update eases the lift toward 0 by dt*8 of its value. Below 0.1 it
					// becomes -1, so the next update restores OriginalY exactly.
					ChocY=Mathf.Lerp(ChocY,0,dt*8);
					if (ChocY<0.1f)
						ChocY=-1;
				}
				break;
				
				// Explose progressif
			case 1 :
				// Cpt counts down from 100, so the virtual collision is kept alive during roughly
				// the first ten countdown steps.
				if (Cpt>90)
					NeedActiveCollision=2;
				if ((Cpt&7)==0)
				{
					Vector2 v=Random.insideUnitCircle*5;
					GameController.myStructManager.insert_smoke( transform.position + new Vector3(v.x,0,v.y) , Radius*0.02f , Vector3.zero , 30 , 2);
				}
				Cpt--;
				DoSpriteShadow=true;
				// The shadow fades with the countdown, from 1.0 at Cpt 100 to 0 at the end.
				SpriteTransparency=(float)Cpt;
				SpriteTransparency*=0.01f;
				if (Cpt==0)
					Etat=100;
				break;
				
				// Mode éjecté
			case 2 : 
				// Gravity starts at 150 and drops by 256 per second, so the object rises for about
				// 0.59 seconds before falling.
				Gravity-=256*dt;

				pos+=Speed*dt;
				Speed = Vector3.Lerp(Speed,Vector3.zero,dt); 

				pos.y+=Gravity*dt;
				BaseY = GameController.TheTerrainScript.GetBaseY(ref pos);
				transform.position=pos;
				transform.Rotate(EjecteRotate*dt*2);
				if (pos.y<=BaseY+GuardY)
				{
					// The object explodes only when it is falling and has reached GuardY above the
					// terrain, so the launch from ground level does not trigger at once.
					if (Gravity<0)
						ExploseMe(pos,true);
				}
				break;

			case 100 :
				if (VC)
				{
			    	VC.SetActiveRecursively(false);
			    	VC=null;
				    VCs=null;
				}
				gameObject.SetActiveRecursively(false);
				return;
		}
		
		if (NeedActiveCollision>0)
		{
			NeedActiveCollision--;
			if (VC==null)
			{
				VC=GameController.GetVirtualCollisionFromPool();
				if (VC!=null)
				{
					VCs=VC.GetComponent<VirtualCollisionScript>();
					VC.SetActiveRecursively(true);
					// The pooled object is initialised only when it is first taken; later steps
					// only move it with Run.
					VCs.Init( 8192u , pos, 10, 5, 0, -1, -1, 1.0f) ;
				}
			}
			if (VC!=null)
				VCs.Run(pos, 10, true);
		}
		else
		{
			if (VC)
			{
				VC.SetActiveRecursively(false);
				VC=null;
				VCs=null;
			}
		}
		if (LockAllowed)
		{
			if (LockIndex<0)
			{
				// The lock is acquired when locking becomes allowed and released as soon as it is
				// not.
				LockIndex = GameController.MissileLockSystem.GetLock(gameObject, 2 , 1 , OffsetY , OffsetZ,false);
				LockID=GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		}
		else if (LockIndex>=0)
		{
			GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
			LockIndex=-1;
		}
		if (LockIndex>=0)
		{
			// UpdateLock may return a different index, which replaces the stored one.
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex, LockID, IsVisible);
		}
		if (DoSpriteShadow && ShadowSize > 0)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position,ShadowSize,24,SpriteTransparency);
		}
	}
}
