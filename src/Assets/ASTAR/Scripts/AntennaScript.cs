/*
 * Runs a destructible level object that can be locked on, flashes when hit and explodes once its
 * hit points run out. Init reads its level entry through index, fixes its path progression and
 * resets state, and it must run after Awake, which builds cs and reads the sphere collider. Each
 * frame Update steps a small state machine: Etat 0 is alive, 1 is a 100-frame explosion countdown
 * and 100 deactivates the object. ApplyDamage and ExploseMe move it from 0 to 1. OnTriggerStay
 * reports the object's collision sphere to whatever touches it.
 */
using System;
using UnityEngine;

public class AntennaScript : MonoBehaviour {

	public bool CanBeLocked = true;

	/// <summary>
	/// Wraps visibility, shader and collider switching for this object; it is created in Awake, so
	/// every other method depends on Awake having run.
	/// </summary>
	ChangeShaderCollider cs;

	public int  NbDebris = 3;

	/// <summary>
	/// Stays -1 unless Init passes a debris ID; ExploseMe only spawns debris when it is 0 or more
	/// and otherwise just hides the mesh.
	/// </summary>
	int DebrisID =-1;

	Vector3 Center = Vector3.zero;

	Vector3 Speed;

	/// <summary>
	/// 0 while alive, 1 while exploding, 100 once the countdown ends and the object should be
	/// deactivated.
	/// </summary>
	int Etat;
	
	float BaseY, Gravity;

	float GuardY;

	float Radius;

	public int Live =3;

	int Cpt;

	bool Moving;

	bool OnGround;

	int EndZone;

	/// <summary>
	/// LockIndex is -1 whenever no lock slot is held; LockID is kept with it because the lock
	/// system asks for both.
	/// </summary>
	int LockIndex;

	int LockID;

	GameObject VC;

	VirtualCollisionScript VCs;

	/// <summary>
	/// Number of further frames the pooled virtual collision stays active; Update decrements it
	/// once per frame.
	/// </summary>
	int NeedActiveCollision;

	int index;

	public float OffsetY;

	public float OffsetZ;

	public bool AppearWithFade;

	int FlashCpt;

	GameObject head;

	public Vector3 PreRotate = new Vector3(50,0,0);

	bool IsVisible;

	/// <summary>
	/// Path percentage scaled by 1000, so it can be compared with GroundZoneStart and
	/// GroundZoneCheckPoint.
	/// </summary>
	int RomProgression;

	float alpha;

	void OnBecameVisible() {
		IsVisible = true;
	}

	void OnBecameInvisible() {
		IsVisible = false;
	}

	/// <summary>
	/// Walks up to the root of the other object and sends it this object's world-space sphere as
	/// five floats: centre x, y, z, radius, then 0.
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
	/// The explosion is centred halfway between the hit point and the object; a hit at (10,0,0) on
	/// an object at (0,0,0) explodes at (5,0,0).
	/// </summary>
	void ExploseMe(Vector3 pos) {
		pos += gameObject.transform.position;
		pos *= 0.5f;
		
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);
		
		GameController.myStructManager.insert_explosion(pos, 0.1f, Vector3.zero);
		
		float basey = GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 P = pos;
		// The second explosion sits on the terrain height below that point plus OffsetY, not at
		// the hit height.
		P.y = basey + OffsetY;

		if (UnityEngine.Random.value > 0.5f)
				GameController.InsertNewExplo(P, 0, 3.0f);
			else
				GameController.InsertNewExplo(P, 2, 3.0f);




		GameController.PlayExtra3D(pos,GameController.GCO.SOUND_explo,1,0.5f + UnityEngine.Random.value*0.5f);
		
		
		GameController.Add_Score(50);
		
		GameController.TheCameraScript.SetCameraChoc3D(pos,2.0f,2.0f);
		
		Etat = 1;

		P.y +=  + 2.0f;

		gameObject.transform.position = P;

		if (DebrisID >= 0)
			cs.ExplodeWithDebrisGeneratorGROUND(transform, DebrisID, GameController.CurrentLevelTintExploded);
		else
			cs.SetVisible(false);

		// Colliders go off here, and Etat is already 1, so ApplyDamage ignores later hits during
		// the countdown.
		cs.ActiveNoneCollider(0x7fffffff);
		
		Cpt = 100;
	}
	
	void ApplyDamage(ColInfo data)
	{
		if (Etat != 0)  // Already exploding
			return;
		
		GameController.Check_Shoot_Accuracy();
					
		int DamageToApply = data.force;
		
		// Strips the 512 and 256 flags and keeps the low 7 bits: a force of 300 becomes 44, and
		// 600 becomes 88.
		if (DamageToApply >= 512)
			DamageToApply -=512;
		
		if (DamageToApply >= 256)
			DamageToApply -=256;
		
		
		DamageToApply = DamageToApply & 0x7F;
		
		Live -= DamageToApply;
		
		if (Live <= 0)  // Mort
		{
			Vector3 P = data.pos;
			
			ExploseMe(P);
			
			
			GameController.Heros_stat_nmi_destroyed++;
			
		}
		else {
			// Non-lethal hits flash the object white; Update restores the original shader after
			// FlashCpt counts down from 3.
			cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.white, true);
			FlashCpt =3;
		}
		
		
	}

	void Awake ()
	{
		cs = new ChangeShaderCollider (gameObject, "rock", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE);
		// Prefers a sphere collider in children, then on the object itself; without either the
		// radius is 1 and Center stays at the origin.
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
		
		// Expects a child named Head; its rotation is preset from PreRotate and then given a
		// random yaw so copies do not look alike.
		head = GameController.GetChild(gameObject,"Head");

		head.transform.rotation = Quaternion.Euler(PreRotate);
		
		GameController.Heros_stat_nmi_total++;
		head.transform.RotateAround(Vector3.up,UnityEngine.Random.value*360);


		// Fade-in objects start hidden and without collision; Update reveals them once they come
		// near the camera.
		if (AppearWithFade)
		{
			cs.SetVisible(false);
			cs.ActiveNoneCollider();
		}

	}
	/// <summary>
	/// Radius is scaled by the largest axis of localScale; a radius of 1.5 with scale (2,3,1)
	/// becomes 4.5.
	/// </summary>
	public void Init(int idx, int deb)
	{
		cs.ResetGlobalVar();
		index = idx;
		DebrisID = deb;
		Vector3 Scale = transform.localScale;
		float Max = Scale.x;
		if (Scale.y >Max)
			Max = Scale.y;
		if (Scale.z >Max)
			Max = Scale.z;
		
		Radius *= Max;
		
		MovementPathData data;
		
		data = new MovementPathData();
		data.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(
			ref data, GameController.CurrentStaticAndDynamic[index].startingPercentage, data.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref data, transform.position);
		// For example a path percentage of 0.42 gives RomProgression 420.
		RomProgression = (int)(data.pathPlane.percentage * 1000.0f);
		
		Etat = 0;
		
		Gravity = 0;
		Speed = Vector3.zero;
		
		LockID = -1;
		LockIndex = -1;

		if (!AppearWithFade)
		{
			cs.SetVisible(true);
			cs.ActiveNormalCollider(0x7fffffff);
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white, true);

			alpha = 1.0f;
		}
		else alpha=0.0f;
		
		Moving = true;
		OnGround = false;
		
		VC = null;
		NeedActiveCollision = 0;
		
		FlashCpt = 0;
	}
	
	
	void Update()
	{
		bool NeedLock =false;
		bool NeedShadow = false;

		float ShadowScale =0.0f;

		// Once the hero passes this entry's ending percentage, the lock and virtual collision are
		// released and the object is deactivated.
		if (GameController.Heros_Progression >  GameController.CurrentStaticAndDynamic[index].endingPercentage*1000.0f)
		{
			if (LockIndex >=0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex = -1;
			}

			if (VC)
				VC.SetActiveRecursively(false);

			VC = null;

			gameObject.SetActiveRecursively(false);

			return;
		}



		float DTFSec = GameController.DeltaTimeFloat;

		Vector3 MyPos = transform.position;

		
		switch (Etat)
		{
		case 0 :
			if (AppearWithFade)
			{
				// While alpha is exactly 0 the object waits until its camera-space position is
				// within 12000 in depth and 6000 sideways.
				if (alpha == 0.0f)
				{
					Vector3 proj = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
					if ((proj.z < 12000) && (Mathf.Abs(proj.x) <6000))
					{
						cs.SetVisible(true);
						alpha = 0.01f;
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color (1,1,1,alpha),true);
					}
				}
				else {
					// Alpha rises by 2 per real second, so the fade takes about half a second; at
					// the end, AppearWithFade is cleared, so this instance no longer fades on
					// later Init calls.
					alpha += GameController.DeltaTimeFloatReal*2;
					if (alpha >=1.0f)
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
						alpha = 1.0f;
						AppearWithFade = false;
						cs.ActiveNormalCollider();
					}
					else cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color (1,1,1,alpha),true);
					
				}
			}

			// && binds tighter than ||, so a lock is allowed when progression is strictly inside
			// the ground zone, or always when MustBeOnGround is false.
			if ((RomProgression < GameController.GroundZoneCheckPoint) && (RomProgression > GameController.GroundZoneStart ) || (!GameController.MustBeOnGround))
				NeedLock = CanBeLocked;
			else NeedLock = false;

			NeedShadow = false;
			ShadowScale = 0.5f;

			if (FlashCpt >0)
			{
				FlashCpt--;
				if (FlashCpt == 0)
					cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,true);
			}
			if (IsVisible)
				head.transform.RotateAround(Vector3.up,DTFSec*0.5f);



			break;
		case 1 : // Exploding
			// During the first ten countdown frames (Cpt 100 down to 91) collision is requested
			// again each frame, and it then lasts one more frame.
			if (Cpt >90)
					NeedActiveCollision =  2;
			
			// Smoke puffs are spawned every eighth frame, when the low three bits of Cpt are zero.
			if ((Cpt &0x07) == 0)
			{
				Vector2 Rand = UnityEngine.Random.insideUnitCircle*5.0f;
				GameController.myStructManager.insert_smoke(transform.position + new Vector3(Rand.x,0,Rand.y),Radius*0.04f,Vector3.zero,30.0f,2);
			}
			Cpt--;
			NeedShadow = true;
			// Cpt has already been decremented, so the shadow shrinks from 0.99 to 0 over the
			// countdown.
			ShadowScale = Cpt;
			ShadowScale *=0.01f;
			if (Cpt == 0)
				Etat = 100;
			break;
		case 100 : // Wait For Pool
			if (VC)
			{
				VC.SetActiveRecursively(false);
				VC = null;
			}
			gameObject.SetActiveRecursively(false);
			return;
			
		}
		if (NeedActiveCollision >0)
		{
			NeedActiveCollision--;
			if (VC == null)
			{
				// The pool may have no free object, in which case no collision runs that frame and
				// another borrow is tried next frame.
				VC = GameController.GetVirtualCollisionFromPool();
				if (VC != null)
				{
					VCs = VC.GetComponent <VirtualCollisionScript >() ;
					VC.SetActiveRecursively(true);
					VCs.Init(8192u,MyPos,10.0f,5,0,-1,-1,1.0f);		
				}
			}
			
			if (VC != null)
				VCs.Run(MyPos,10f,true);
		}
		else if (VC)
		{
			VC.SetActiveRecursively(false);
			VC = null;
		}
		if (NeedLock)
		{
			if (LockIndex <0)
			{	
				// A lock slot is taken only once and kept while NeedLock holds; UpdateLock may
				// return a different index, so its result replaces LockIndex.
				LockIndex = GameController.MissileLockSystem.GetLock(gameObject,2.0f,1.0f,OffsetY,OffsetZ);		
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);	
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
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position,20,24, ShadowScale);
		}
		
		
	}
}
