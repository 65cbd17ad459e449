/*
 * Manages a level object: it is shown, faded or hidden by its depth in camera space, takes damage
 * from hits and plays a timed destruction sequence. Awake records its scaled collision radius and
 * its distance along the path. ApplyDamage lowers EnergyLife and sets Etat to 1 once it drops
 * below zero, and Update then runs the explosion countdown followed by smoke. OnTriggerStay sends
 * the object's world-space sphere to the root of whatever touches it.
 */
using UnityEngine;

public class LevelOBJ : MonoBehaviour 
{
	public float ZClippingNear;

	public float ZClippingFar = 10000.0f;
	public float ZDistanceFade = 1000.0f;
	
	/// <summary>
	/// ApplyDamage only subtracts damage while this is zero or more, so the default of -1 makes the
	/// object take no damage.
	/// </summary>
	public int EnergyLife = -1;
	
	public Vector3 AutoRotate = Vector3.zero;
	
	public bool IsLockable;
	
	ChangeShaderCollider cs;
	
	bool visible = true;
	
	GameObject TheCamera;
	
	Vector3 Center = Vector3.zero;
	float Radius;
	float distancepath;
	
	public int LockIndex;
	public int LockID;

	int DeadExplosion;
	ushort FlashCpt;
	Vector3 Speed;
	/// <summary>
	/// Zero while intact; ApplyDamage sets it to 1 on destruction, which starts the dead branch in
	/// Update.
	/// </summary>
	ushort Etat;
	
	int NbCurrentDamage;

	void Awake()
	{
		MovementPathData pd = new MovementPathData();
		cs = new ChangeShaderCollider(this.gameObject, "obj",this.GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);

		TheCamera = GameController.TheCamera;
		
		SphereCollider sc = GetComponentInChildren<SphereCollider>();
		if (sc == null)
		{
			sc = GetComponent<SphereCollider>();
		}
		if (sc != null)
		{
			Radius = sc.radius;
			Center = sc.center;
		}
		else
		{
			Radius = 1;
		}
		// The collider radius is scaled by the largest local scale axis, e.g. radius 2 with scale
		// (1,3,2) becomes 6.
		Vector3 ls = transform.localScale;
		float M=ls.x;
		if (ls.y > M)
			M=ls.y;
		if (ls.z > M)
			M=ls.z;
		Radius *= M;
		
		pd.indexToLeftPathPlane = 0;
		// Stores the path distance at spawn; Update deactivates the object once the hero's path
		// distance has passed it.
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pd, 0.0f, pd.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pd, transform.position);
		distancepath = pd.pathPlane.distanceOnPath;
		
		LockIndex = -1;
		
		DeadExplosion = 0;
		FlashCpt = 0;
		Speed = Vector3.zero;
		Etat = 0;
		NbCurrentDamage = 0;
	}
	
	
	void ApplyDamage(ColInfo data)
	{
		int force = data.force;

		// Flag bits 512 and 256 are removed and the low 7 bits kept, e.g. 770 becomes 258, then 2,
		// then 2.
		if (force >= 256+256)
			force -= 256+256;
		if (force >= 256)
			force -= 256;
		force &= 127;
		
		if (GameController.Heros_Mode_ShootThemUp)
		{
			Vector3 o = TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(gameObject.transform.position);
			// In shoot-them-up mode, objects more than 700 units in front of the camera take no
			// damage.
			if (o.z > 700)
			{
				force = 0;
			}
		}
		
		if (Etat==0 && force>0)
		{
			Vector3 pos = data.pos;
			GameController.Check_Shoot_Accuracy();
			if (EnergyLife >= 0)
			{
				// NbCurrentDamage is cleared in every Update, so the hit explosion and sound play
				// only for the first hit since the last Update.
				if (NbCurrentDamage==0)
				{
					GameController.myStructManager.insert_explosion(pos, 0.1f, Vector3.zero);
					GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_explo,1.0f, 0.5f+Random.value*0.5f);
				}
				NbCurrentDamage++;
				
				EnergyLife-=force;
				GameController.Add_Score(120);
				// The object is destroyed only when EnergyLife goes below zero, so a hit that
				// leaves exactly 0 keeps it alive.
				if (EnergyLife < 0)
				{
					DeadExplosion = 60;
					Etat = 1;
					if (LockIndex >=0 )
					{
						GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
						LockIndex = -1;
						IsLockable = false;
					}
					GameController.InsertBonus(transform.position,BonusScript.BonusType.SHIELD,true);
				}
				else if (FlashCpt==0)
				{
					FlashCpt = 2;
				}
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		Transform Target = other.transform;
		// Climbs to the root transform so the message reaches the top-level object.
		while (Target.parent)
		{
			Target = Target.parent;
		}

		float[] param = new float[5];
		Vector3 t = transform.TransformPoint(Center);
		param[0] = t.x;
		param[1] = t.y;
		param[2] = t.z;
		param[3] = Radius;
		param[4] = 0.0f;
		Target.gameObject.SendMessage("LevelOBJCollision", param, SendMessageOptions.DontRequireReceiver);
	}

	void Update () 
	{
		Vector3 pos = TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(gameObject.transform.position);
		
		if (pos.z < ZClippingNear)
		{
			if (!cs.IsVisible())
			{
				if (GameController.TheHeroScript.pathData.pathPlane.distanceOnPath > distancepath)
				{
					gameObject.SetActiveRecursively(false);
					if (LockIndex >= 0)
					{
						GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
						LockIndex = -1;
					}
				}
			}
		}
		else if (pos.z > ZClippingFar)
		{
			if (visible)
			{
				cs.SetVisible(false);
				visible = false;
			}

		}
		else
		{
			if (!visible)
			{
				visible = true;
				cs.SetVisible(true);
				// Turns the collider back on after the object left the far zone.
				cs.ActiveNormalCollider(0x7fffffff);
			}
			
			if (visible)
			{
				
				float t = GameController.DeltaTimeFloat;

				if (Etat == 0)
				{

					if (LockIndex < 0 && IsLockable)
					{
						LockIndex=GameController.MissileLockSystem.GetLock(this.gameObject, 2.0f);
						LockID = GameController.MissileLockSystem.GetLockID(LockIndex);
					}
					
					
					if (FlashCpt >0)
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, Color.white, false);
						FlashCpt--;
					}
					else
					{
						if (ZDistanceFade > 0)
						{

							// Alpha rises with distance inside the fade band, e.g. far 10000, fade
							// 1000, z 9500 gives d 0.5; at z 9000 or nearer the original shader is
							// used.
							float d = ZClippingFar - pos.z;
							d/=ZDistanceFade;
							if (d>=1.0f)
								cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, false);
							else
								cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1,1,1,d), true);
						}
					}
				}
				
				if (Etat==1)
				{
					cs.SetShader(ChangeShaderCollider.ShaderType.DIFFUSECOLOR, new Color(0.2f,0.2f,0.2f,1), false);
					if (DeadExplosion>0)
					{
						DeadExplosion--;
						// From 60, bursts fire at 56, 48 and so on down to 0, eight bursts in all.
						if ((DeadExplosion & 7)==0)
						{
							GameController.myStructManager.insert_explosion(transform.position+Random.insideUnitSphere*Radius, 0.2f+Random.value*1.0f,Random.insideUnitSphere*Radius*0.1f);
							GameController.TheCameraScript.SetCameraChoc3D(transform.position,2.0f,2.0f);
							if (Random.value > 0.5f)
							{
								GameController.PlayExtra3D(transform.position,GameController.GCO.SOUND_explo,1.0f, 1.0f+Random.value*0.5f);
							}
						}
						if (DeadExplosion==0)
						{
							EnergyLife = -1;
							GameController.Add_Score(250);
						}
					}
					else
					{
						// After the countdown ends, FlashCpt counts frames so that smoke is
						// emitted every eighth frame.
						FlashCpt++;
						if ((FlashCpt & 7)==0)
						{
							GameController.myStructManager.insert_smoke(transform.position, 0.2f+Random.value*1.0f,Vector3.zero,Radius*2,2);
						}
					}
					AutoRotate = Vector3.Lerp(AutoRotate,Vector3.zero,t*0.1f);
				}

				Speed = Vector3.Lerp(Speed,Vector3.zero,t*0.1f);
				transform.position+=Speed;
				transform.Rotate(AutoRotate*GameController.DeltaTimeFloat);
				
				if (LockIndex >= 0)
				{
					// UpdateLock returns the index to keep; it is passed whether the object is
					// currently visible.
					LockIndex=GameController.MissileLockSystem.UpdateLock(LockIndex,LockID, cs.IsVisible());
				}
			}
		}
		
		NbCurrentDamage = 0;
		
	}

}
