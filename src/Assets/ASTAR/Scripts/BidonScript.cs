/*
 * Runs a ground object that rests on the terrain, can be locked, grabbed by the hero and thrown,
 * and explodes into a shield or life bonus. Init places it on the terrain from its level entry;
 * Update steps Etat through 0 resting, 2 held, 3 thrown, 1 exploding and 100 deactivated. The lock
 * system's action drives the move from resting to held and from held to thrown. A thrown object
 * explodes on landing or when its pooled virtual collision reports a hit, and any hit while
 * resting explodes it at once.
 */
using System;
using UnityEngine;

public class BidonScript : MonoBehaviour {

	ChangeShaderCollider cs;

	Vector3 Center = Vector3.zero;

	Vector3 Speed;
	
	/// <summary>
	/// 0 resting, 1 exploding, 2 held by the hero, 3 thrown, 100 waiting to be deactivated.
	/// </summary>
	int Etat;
	
	/// <summary>
	/// BaseY is the terrain height under the object; Gravity is its vertical speed, integrated only
	/// while Moving is true.
	/// </summary>
	float BaseY, Gravity;
	
	/// <summary>
	/// Height kept above the terrain; Init sets it to 7.69 and landing clamps to BaseY + GuardY.
	/// </summary>
	float GuardY;
	
	float Radius;
	
	int Cpt;
	
	bool Moving;
	
	bool OnGround;
	
	int EndZone;
	
	public int LockIndex;
	
	public int LockID;
	
	GameObject VC;
	
	VirtualCollisionScript VCs;
	
	int NeedActiveCollision;
	
	int Index;

	int RomProgression;

	bool IsVisible;
	
	void OnBecameVisible() {
		IsVisible = true;
	}

	void OnBecameInvisible() {
		IsVisible = false;
	}

	/// <summary>
	/// Reports this object's world-space sphere to the root of whatever touches it: centre x, y, z,
	/// radius, then 0.
	/// </summary>
	void OnTriggerStay(Collider other) {
		Transform rootT = other.transform;
		
		while (rootT.parent)
			rootT = rootT.parent;
		
		float[] Array = new float[5];

		Vector3 NewPos = transform.TransformPoint(Center);
		Array[0] = NewPos.x;
		Array[1] = NewPos.y;
		Array[2] = NewPos.z;
		Array[3] = Radius;
		Array[4] = 0.0f;
		rootT.gameObject.SendMessage("LevelOBJCollision", Array, SendMessageOptions.DontRequireReceiver);		
	}

	/// <summary>
	/// Centres the blast halfway between the given point and the object, adds 50 score and drops a
	/// shield or life bonus at even odds.
	/// </summary>
	void ExploseMe(Vector3 pos) {
		pos += gameObject.transform.position;
		pos *= 0.5f;
		
		GameController.myStructManager.insert_explosion(pos, 0.1f, Vector3.zero);
		
		float basey = GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 P = pos;
		P.y = basey;

		GameController.InsertNewExplo(pos,2,3.0f);
		
		
		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f + UnityEngine.Random.value*0.5f);
		
		
		GameController.Add_Score(50);

		if (UnityEngine.Random.value > 0.5f)
			GameController.InsertBonus(pos, BonusScript.BonusType.SHIELD,false);
		else 
			GameController.InsertBonus(pos, BonusScript.BonusType.LIFE,false);

		GameController.TheCameraScript.SetCameraChoc3D(pos,2.0f,2.0f);
		
		Etat = 1; // Exploding

		// Colliders are turned off and Cpt is set to 100 to start the countdown that Update runs
		// in state 1.
		cs.ExplodeAllMeshFilterGROUND(new Color(0.2f,0.2f,0.2f,1));
		cs.ActiveNoneCollider(0x7fffffff);
		Cpt = 100;
	}
	
	void ApplyDamage(ColInfo data)
	{
		// Only a resting object reacts; held, thrown or exploding objects ignore hits, and any hit
		// while resting explodes it regardless of force.
		if (Etat != 0)  // Already exploding
			return;
		
		GameController.Check_Shoot_Accuracy();

		Vector3 P = data.pos;
		
		ExploseMe(P);
	
		
	}
	
	
	void Awake ()
	{
		 cs = new ChangeShaderCollider (gameObject, "bidon", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE);
		// Uses a child sphere collider first, then one on the object; otherwise the radius
		// defaults to 1 and Center stays at the origin.
		SphereCollider C = GetComponentInChildren<SphereCollider>();
		if (C == null)
				C = GetComponent<SphereCollider>();
		
		if (C != null)
		{
			Radius = C.radius;
			Center = C.center;
		}
		else 
			Radius = 1.0f;
		
	}
	/// <summary>
	/// Must follow Awake; it snaps the entry's position to terrain height plus GuardY, gives a
	/// random yaw and scales Radius by the largest axis.
	/// </summary>
	public void Init(int idx, int deb)
	{
		cs.ResetGlobalVar();
		
		Vector3 Scale = transform.localScale;
		float Max = Scale.x;
		if (Scale.y >Max)
			Max = Scale.y;
		if (Scale.z >Max)
			Max = Scale.z;
		
		Radius *= Max;
		
		Index = idx;
		
		Vector3 P = GameController.CurrentStaticAndDynamic[idx].position;
		
		MovementPathData data;
		
		data = new MovementPathData();
		data.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(
			ref data, GameController.CurrentStaticAndDynamic[Index].startingPercentage, data.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref data, P);
		RomProgression = (int)(data.pathPlane.percentage * 1000.0f);

		BaseY = GameController.TheTerrainScript.GetBaseY(ref P);
		GuardY = 7.69f;

		P.y =BaseY + GuardY;
		
		transform.position = P;

		transform.rotation = Quaternion.Euler( new Vector3(0, 360f * UnityEngine.Random.value,0));

		Etat = 0;
		
		Gravity = 0;
		Speed = Vector3.zero;
		
		LockID = -1;
		LockIndex = -1;

		cs.SetVisible(true);
		cs.ActiveNormalCollider(0x7fffffff);
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white, true);

		Moving = true;
		OnGround = false;
		
		VC = null;
		NeedActiveCollision = 0;
		
	}
	void Update()
	{
		bool NeedLock =false;
		bool NeedShadow = false;
		float ShadowScale =0.0f;
		float DTFSec = GameController.DeltaTimeFloat;
		
		// Once MustBeOnGround is false, the object is removed whatever its state.
		if (GameController.MustBeOnGround == false)
		{
			if (VC)
				VC.SetActiveRecursively(false);
			VC = null;
			VCs = null;
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		Vector3 MyPos = transform.position;
		
		switch (Etat)
		{
		case 0:
			// A checkpoint of -1 never blocks the lock; otherwise locking stops once progression
			// passes the checkpoint.
			if ((RomProgression > GameController.GroundZoneCheckPoint) && (GameController.GroundZoneCheckPoint != -1))
				NeedLock = false;
			else NeedLock = true;
			NeedShadow = true;
			ShadowScale = 0.5f;

			// Lock action 0 means the hero has grabbed it: colliders go off and it switches to the
			// held state.
			if ((LockIndex >=0) && (GameController.MissileLockSystem.GetAction(LockIndex, LockID) == 0))
			{
				Etat = 2;
				cs.ActiveNoneCollider(0x7fffffff);
			}
			break;
		case 1 :
			if (Cpt >90)
					NeedActiveCollision =  2;
			
			if ((Cpt &0x07) == 0)
			{ Vector2 Rand = UnityEngine.Random.insideUnitCircle*5.0f;
			GameController.myStructManager.insert_smoke(transform.position + new Vector3(Rand.x,0,Rand.y),Radius*0.04f,Vector3.zero,30.0f,2);
			}
			Cpt--;
			NeedShadow = true;
			ShadowScale = Cpt;
			ShadowScale *=0.01f;
			if (Cpt == 0)
				Etat = 100;
			break;
		case 2 : // Locked
			
			NeedLock = true;
			Moving = false;
			OnGround = false;
			
			// Held position is a point in the chest's local space, with its height averaged with
			// the weapon's height.
			MyPos = GameController.TheHeroScript.Chest.transform.TransformPoint(-1,15f,0);
			MyPos.y = MyPos.y  + GameController.TheHeroScript.Weapon.transform.position.y;
			MyPos.y = MyPos.y*0.5f;

			Quaternion FW = GameController.TheHeroScript.Chest.transform.rotation;

			// Target rotation is the chest rotation rolled 90 degrees; the object eases toward it
			// by DTFSec*2 of the way each frame.
			FW *=Quaternion.Euler(new Vector3(0,0,90));
		
			Quaternion ActRot = transform.rotation;
			transform.position  = MyPos;
			transform.rotation = Quaternion.Lerp(ActRot,FW,DTFSec*2.0f);

		

			
			// Lock action 1 throws it: 400 units per second along the hero's forward axis with an
			// initial upward speed of 70.
			if ((LockIndex >=0) && (GameController.MissileLockSystem.GetAction(LockIndex, LockID) == 1))
			{
				Etat = 3;
				Speed = GameController.TheHeros.transform.TransformDirection(0.0f,0.0f,400.0f);
				Gravity = 70f;
				Moving = true;
				OnGround = false;
			}
			break;
		case 3 :
			NeedShadow = true;
			ShadowScale = 0.5f;
			
			NeedActiveCollision = 2;
			
			// Collision is requested every frame while thrown; it explodes on landing or once the
			// virtual collision reports a hit.
			if (OnGround)
				ExploseMe(MyPos);
			else
				if ((VC != null) && (VCs.AllTimeCollided()))
					ExploseMe(MyPos);
			
			break;
		case 100 : // Wait For Pool
			if (VC)
			{
				VC.SetActiveRecursively(false);
				VC = null;
				VCs = null;
			}
			gameObject.SetActiveRecursively(false);
			return;
			
		}
		
		if (Moving)
		{
			// Vertical speed drops by 256 per second, so a throw at 70 peaks after about 0.27
			// seconds; horizontal speed decays toward zero.
			Gravity -= 256 *DTFSec;
			
			MyPos += Speed*DTFSec;
			
			Speed = Vector3.Lerp(Speed,Vector3.zero,DTFSec);
			
			
			MyPos.y += Gravity*DTFSec;
			
			BaseY = GameController.TheTerrainScript.GetBaseY(ref MyPos);
			
			
			// Landing clamps to BaseY + GuardY and stops the motion, which also settles a freshly
			// placed object on its first frame.
			if (MyPos.y <= BaseY + GuardY)
			{
				MyPos.y = BaseY +GuardY;
				OnGround = true;
				Gravity = 0;
				Moving = false;
			}
			transform.position = MyPos;
		}
		
		
		
		if (NeedActiveCollision >0)
		{
			NeedActiveCollision--;
			if (VC == null)
			{
				// The pool may be empty; then no collision runs this frame and a thrown object can
				// only explode by landing.
				VC = GameController.GetVirtualCollisionFromPool();
				if (VC != null)
				{
					VCs = VC.GetComponent <VirtualCollisionScript >() ;
					VC.SetActiveRecursively(true);
					VCs.Init(8192u,MyPos,10.0f,115 + 274,0,-1,-1,1.0f);		
				}
			}
			
			if (VC != null)
				VCs.Run(MyPos,10f,true);
		}
		else if (VC)
		{
			VC.SetActiveRecursively(false);
			VC = null;
			VCs = null;
		}
		if (NeedLock)
		{
			if (LockIndex <0)
			{	
				// A lock slot is taken once and tagged with type 0; UpdateLock's result replaces
				// LockIndex because the index may change.
				LockIndex = GameController.MissileLockSystem.GetLock(gameObject,2.0f,2.0f,0f,0f);		
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);	
				GameController.MissileLockSystem.SetWhatType(LockIndex,LockID,0);
			}
		}
		else {
			if (LockIndex >=0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex = -1;
			}
		}
		
		if (LockIndex >=0)
		{
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex,LockID,IsVisible);
		}
		
		if (NeedShadow)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position,15,24, ShadowScale);
		}
		
		
	}
}
