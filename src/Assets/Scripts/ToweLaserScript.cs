/*
 * Drives a ground turret with two laser emitters that fire at the hero when the turret is
 * rendered, near the hero and in front of the camera. Awake builds the shader/collider helper and
 * finds the LaserEnemy1 and LaserEnemy2 children; Init then places the turret on the level path
 * and resets its state. Update runs a state machine in Etat: 0 alive (optional fade-in, firing,
 * lock-on, hit flash and bounce), 1 exploding with smoke, and 100 deactivated. ApplyDamage,
 * reached by message, lowers Live and calls ExploseMe at zero, which moves the turret to state 1.
 * The turret also deactivates once the hero's progression passes its ending percentage.
 */
using UnityEngine;

public class ToweLaserScript : MonoBehaviour {
	
	ChangeShaderCollider cs;
	MovementPathData pathData = new MovementPathData();
	
	/// <summary>
	/// 0 alive, 1 exploding, 100 finished; ApplyDamage only acts in state 0.
	/// </summary>
	int Etat;
	
	
	public int Live = 3;
	int DebrisID = -1;
	/// <summary>
	/// Sphere collider size read in Awake and scaled in Init by the largest scale axis; sent as the
	/// obstacle radius on contact.
	/// </summary>
	float Radius;
	Vector3 Center;
	
	public GameObject ChildrenRotate;
	public Vector3 ChildrenRotateAngle = Vector3.zero;
	
	public bool  CanBeLocked = false;
	public float OffsetY = 0.0f;
	public float OffsetZ = 0.0f;
	
	public int SprName = 17;
	public int Force = 10;
	
	int Cpt = 0;
	
	int EndZone = 0;
	int LockIndex = -1;
	int LockID = -1;
	
	int index = 0;
	
	public bool ContainGlass = false;
	
	/// <summary>
	/// Updates left of the white hit flash. ChocY is the current upward bounce after a hit, and -1
	/// marks a finished bounce waiting to snap back.
	/// </summary>
	int  FlashCpt = 0;
	
	public bool UseBigExplosion = false;
	
	public bool KeepSameMaterialExploded = false;
	
	public bool AppearWithFade = false;
	
	bool IsVisible;
	
	void OnBecameVisible()
	{
		IsVisible = true;
		
	}

	void OnBecameInvisible()
	{
		IsVisible = false;
		
	}	
	
	
	/// <summary>
	/// On each physics step of overlap, climbs from the touching collider to its top transform and
	/// sends it LevelOBJCollision with the world-space sphere centre (x, y, z), the radius and 0.
	/// </summary>
	void OnTriggerStay(Collider other) 
	{
		//---------------------------------------------------------
		//On remonte jusqu'a la racine de l'objet dont on a touché le fils
		//
		//---------------------------------------------------------
		Transform objectHit = other.transform;
		
		while (objectHit.parent)
		{
			objectHit = objectHit.parent;
		}
		
		//On renvoi les stats du fils a la racine
		float[] val = new float[5];
		Vector3 ouledelam = transform.TransformPoint(Center);
		
		val[0] = ouledelam.x; val[1] = ouledelam.y; val[2] = ouledelam.z; val[3] = Radius; val[4] = 0.0f; //On envoi les infos de collision
		
		objectHit.gameObject.SendMessage("LevelOBJCollision", val, SendMessageOptions.DontRequireReceiver); //On informe le heros du type d'obstacle touche	
	}	

	/// <summary>
	/// The hit point is averaged with the turret position, so the blast sits halfway between them;
	/// a hit at (10,0,0) on a turret at the origin gives (5,0,0). The explosion graphic is placed
	/// on the terrain below, raised by OffsetY. withscore adds 50 points and counts the kill.
	/// </summary>
	private void ExploseMe(Vector3 pos, bool withscore)
	{
		pos += transform.position;
		
		pos *= 0.5f;
			
		//La fumee votre honneur...
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);	
		GameController.myStructManager.insert_explosion(pos, 0.1f, Vector3.zero); //Rajoute une explosion a la liste	

		float y = GameController.TheTerrainScript.GetBaseY(ref pos);
		
		Vector3 centreexplo = pos;
		centreexplo.y = y + OffsetY;
			
		if (!UseBigExplosion)
		{
			if (Random.value > 0.5f)
				GameController.InsertNewExplo(centreexplo, 0, 3.0f);
			else
				GameController.InsertNewExplo(centreexplo, 2, 3.0f);
		}
		else
		{
			GameController.InsertNewExplo(centreexplo, 3, 3.0f);
		}
		
		GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo, 1.0f, 0.5f + Random.value * 0.5f); //Bruit de l'explo
		
		
		if (ContainGlass)
			GameController.PlayExtra3D(pos, GameController.GCO.SOUND_glass, 0.8f, 0.8f); //Bruit du verre
		
		if (withscore)
			GameController.Add_Score(50);
		
		GameController.TheCameraScript.SetCameraChoc3D(pos, 2.0f, 2.0f);
		
		// Enters the exploding state; Cpt=100 is the number of smoke updates Update runs before
		// deactivating.
		Etat = 1;
		
		Color c = GameController.CurrentLevelTintExploded;
		
		// Setting the tint's red channel to -1 is how KeepSameMaterialExploded is passed to the
		// debris generator.
		if (KeepSameMaterialExploded)
			c.r = -1.0f;
		
		if (DebrisID >= 0)
			cs.ExplodeWithDebrisGeneratorGROUND(transform, DebrisID, c);
		else
			cs.SetVisible(false);
		
		cs.ActiveNoneCollider(0x7FFFFFFFu);
		
		Cpt = 100;
		
		TheLaserScript1.Stop();
		TheLaserScript2.Stop();
		
	
		
		if (withscore)
			GameController.Heros_stat_nmi_destroyed++;	
		
	}	
	
	
	/// <summary>
	/// Decodes data.force: 512 or more kills outright, a further 256 bit is dropped, and the low 7
	/// bits are subtracted from Live. Force 600 gives 88 after Live is set to 0, so the turret
	/// explodes; force 130 gives 130&amp;127=2. A non-lethal hit starts a 3-update white flash and
	/// a bounce of 5 units.
	/// </summary>
	void ApplyDamage(ColInfo data)
	{
		if (Etat == 0)
		{				
			
			if (Live > 0)
			{
				GameController.Check_Shoot_Accuracy();
				
				Vector3 pos;
				int f;
				
				f = data.force;
				if (f >= 512)
				{
					f -= 512;
					Live = 0;
				}
				
				if (f >= 256)
					f -= 256;
				
				f &= 127;
				
				Live -= f;
				
				if (Live <= 0)
				{
					pos = data.pos;
					
					ExploseMe(pos, true);
					
				}
				else
				{
					cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, Color.white, true);
					FlashCpt = 3;
					ChocY =	5.0f;
				}
			}
			
			
			
		}
	}	
	
	void Awake()
	{
		cs = new ChangeShaderCollider(this.gameObject, "rock", this.GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE, false);
		
		// The collider sphere is looked up on a child first, then on the object itself; without
		// one, a unit sphere at the origin is assumed.
		SphereCollider s = base.GetComponentInChildren<SphereCollider>();
		
		if (s == null)
			s = base.GetComponent<SphereCollider>();
		
		if (s != null)
		{
			Radius = s.radius;
			Center = s.center;
		}
		else
		{
			Radius = 1.0f;
			Center = Vector3.zero;
		}
		
		// Fading turrets start hidden with colliders off; Update fades them in once they are near
		// the camera.
		if (AppearWithFade)
		{
			cs.SetVisible(false);
			cs.ActiveNoneCollider();
		}
		
		ChildrenRotation = Vector3.zero;
		
		// Init, Update and ExploseMe use both lasers directly, so the children LaserEnemy1 and
		// LaserEnemy2 must be present.
		GameObject go = GameController.GetChild(this.gameObject, "LaserEnemy1");
		TheLaserScript1 = go.GetComponent<LaserScript>();
		
		go = GameController.GetChild(this.gameObject, "LaserEnemy2");
		TheLaserScript2 = go.GetComponent<LaserScript>();
		
	}

	
	
	public void Init(int idx, int deb)
	{	
		Init(idx, deb, false);
	}	
	
	int RomProgression;
	float ChocY = 0.0f;
	float OriginalY;
	int Optim;
	
	bool FirstTime;
	float alpha;

	
	/// <summary>
	/// Expects Awake to have run. RomProgression is the path percentage times 1000, the scale used
	/// for GameController.Heros_Progression. Optim alternates 0 and 1 between successive instances,
	/// so idle turrets update on alternate display frames.
	/// </summary>
	public void Init(int idx, int deb, bool debug)
	{
		index = idx;
		DebrisID = deb;
		
		cs.ResetGlobalVar();
		
		//Agrandissement selon la plus grande dimension de l'echelle
		Vector3 vscale = transform.localScale;
		
		float scalereel = vscale.x;
		if (vscale.y > scalereel)
			scalereel = vscale.y;
		if (vscale.z > scalereel)
			scalereel = vscale.z;
		
		Radius *= scalereel;
		
		pathData.indexToLeftPathPlane = 0;
		
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData, GameController.CurrentStaticAndDynamic[index].startingPercentage, pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData, this.transform.position);
		
		RomProgression = (int)(pathData.pathPlane.percentage * 1000.0f);
		
		Etat = 0;
		LockID = -1;
		LockIndex = -1;
		
		if (!AppearWithFade)
		{
			cs.SetVisible(true);
			cs.ActiveNormalCollider(0x7FFFFFFFu);
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);	
			alpha = 1.0f;
		}
		else
			alpha = 0.0f;
		
		FlashCpt = 0;

		ChocY = 0.0f;
		OriginalY = this.transform.position.y;
		Optim = GameController.MultiOptimCpt++ & 1;
		
		FirstTime = true;
		Cpt = 0;
		
		TheLaserScript1.Stop();
		TheLaserScript2.Stop();
		
		
		GameController.Heros_stat_nmi_total++;
		
	}
	
	
	LaserScript TheLaserScript1;
	LaserScript TheLaserScript2;
	
	Vector3 ChildrenRotation;
	
	float Cptf = 0.0f;
	
	void Update ()
	{		
		// An idle turret (alive, no flash, no bounce) skips frames whose display counter parity
		// equals Optim, halving its work; a busy turret updates every frame.
		if (Etat != 0 || FlashCpt != 0 || ChocY > 0.0f || (GameController.VblCounter_Display & 1) != Optim)
		{
			
		}
		else
			return;
		
		bool canbelocked = false;
		Vector3 pos;
		
		float dt = GameController.DeltaTimeFloat;
		
		bool endthelevel = false;
		
		// Past the ending percentage, scaled by 1000 to match Heros_Progression, the turret
		// releases its lock, stops the lasers and deactivates.
		if (GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000.0f)
			endthelevel = true;
		
		if (endthelevel)
		{
			
			if (LockIndex >= 0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex, LockID);
				LockIndex = -1;
			}
			TheLaserScript1.Stop();
			TheLaserScript2.Stop();
			
			this.gameObject.SetActiveRecursively(false);
			return;
		}		
		
		pos = this.transform.position;
		
		switch (Etat)
		{
			case 0 :
				// Lock-on and firing are allowed only inside the current ground zone when the
				// level requires being on the ground, and never while fading in.
				if ((RomProgression < GameController.GroundZoneCheckPoint && RomProgression > GameController.GroundZoneStart) || !GameController.MustBeOnGround)
				{
					canbelocked = CanBeLocked;
				}
				else
					canbelocked = false;
				
				if (alpha < 1.0f)
					canbelocked = false;
				
				
				if (AppearWithFade)
				{
					if (alpha == 0.0f)
					{
						Matrix4x4 matrix = GameController.TheCamera.camera.transform.worldToLocalMatrix;
						Vector3 vec = matrix.MultiplyPoint(this.transform.position);
						
						// Fade-in starts when the turret is less than 12000 units along the camera
						// view axis and within 6000 units to the side. Alpha then rises by 2 per
						// real second, reaching full opacity in about half a second, when the
						// original shader and colliders return.
						if (vec.z < 12000 && Mathf.Abs(vec.x) < 6000)
						{
							cs.SetVisible(true);
							TheLaserScript1.Stop();
							TheLaserScript2.Stop();
							
							alpha = 0.01f;
							
							cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1.0f, 1.0f, 1.0f, alpha), true);
						}
					}
					else
					{
						alpha += GameController.DeltaTimeFloatReal * 2.0f;
						
						if (alpha >= 1.0f)
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, false);
							alpha = 1.0f;
							AppearWithFade = false;
							
							cs.ActiveNormalCollider();						
						}
						else
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1.0f, 1.0f, 1.0f, alpha), true);
						}
					}
				}
				else
				{
				//Si je suis visible alors je fais TShoot recharger, mais bon...
					bool GoForShoot = false;
					
					Matrix4x4 camtransform = GameController.TheCamera.camera.transform.worldToLocalMatrix;
					
					Vector3 vlocal = camtransform.MultiplyPoint(pos);
					
					float MaxDistShoot = 2500.0f;
					
					// Shooting requires the turret to be rendered, within 2500 units of the hero,
					// more than 50 units in front of the camera and lockable, with the hero's
					// energy above 0.
					if (IsVisible)
					{
						if ((pos - GameController.TheHeros.transform.position).magnitude < MaxDistShoot)
						if (vlocal.z > 50.0f)
						{
							if (canbelocked && GameController.Heros_Energy > 0)
							{
								GoForShoot = true;
								
								if (GameController.TheHeroScript.Touchable)
								if (!GameController.NmiPresentation[SprName])
								{
									GameController.TheCameraScript.SetCameraJumper(ChildrenRotate.transform.TransformPoint(0.0f, -50.0f, 130.0f), ChildrenRotate.transform.TransformPoint(0.0f, 0.0f, 0.0f), SprName);
								}
							}
						}
					}						
															
					// Both lasers fire together after 0.25 seconds in which both stay idle; while
					// either is busy the timer resets, and both are stopped if either reports
					// AllTimeCollided.
					if (GoForShoot)
					{
						if (!(TheLaserScript1.Busy()) && !(TheLaserScript2.Busy()))
						{
							Cptf += dt;
							
							if (Cptf > 0.25f)
							{
								GameController.PlayExtra3D(ChildrenRotate.transform.position, GameController.GCO.SOUND_electro , 1.0f, 1.5f); //Bruit du laser
								
								TheLaserScript1.Fire(400.0f, 100.0f, 128 | Force, false);
								TheLaserScript2.Fire(400.0f, 100.0f, 128 | Force, false);
								
								Cptf = 0.0f;
							}
						}
						else
						{
							Cptf = 0.0f;							
							
							if (TheLaserScript1.AllTimeCollided() || TheLaserScript2.AllTimeCollided())
							{
								TheLaserScript1.Stop();
								TheLaserScript2.Stop();
							}
						}
					}
					else
						Cptf = 0.0f;
					
				}
				
				
				
				if (ChildrenRotate != null)
				{
					ChildrenRotation += ChildrenRotateAngle * GameController.DeltaTimeFloat;
					ChildrenRotate.transform.localRotation = Quaternion.Euler(ChildrenRotation);
				}
				
				if (FlashCpt > 0)
				{
					FlashCpt--;
					if (FlashCpt == 0)
					{	
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, true);
					}						
				}
				
				// A ChocY of -1 ends the bounce: the height is restored to OriginalY once, then
				// ChocY returns to 0.
				if (ChocY < 0.0f)
				{
					Vector3 vec = pos;
					vec.y = OriginalY;
					base.transform.position = vec;
					ChocY = 0.0f;
				}
				
				if (ChocY > 0.0f)
				{
					Vector3 vec = pos;
					vec.y = OriginalY + ChocY;
					base.transform.position = vec;
					
					// Eases towards 0 at a rate of 8 per second, and below 0.1 flags the snap
					// back; at 60 frames per second, a bounce starting at 5 loses about 13% per
					// frame.
					ChocY = Mathf.Lerp(ChocY, 0.0f, dt * 8.0f); 
					
					if (ChocY < 0.1f)
						ChocY = -1.0f;
				}
				
				break;
				
			case 1 :
				// A smoke puff is spawned every 8th update at a random spot within 5 units on the
				// ground plane; counting down from 100 gives 12 puffs.
				if ((Cpt & 7) == 0)
				{
					Vector2 randompos = Random.insideUnitCircle * 5.0f;

					GameController.myStructManager.insert_smoke(transform.position + new Vector3(randompos.x, 0.0f, randompos.y), Radius * 0.02f, Vector3.zero, 30.0f, 2);
				}
				
				Cpt--;
				
				if (Cpt == 0)
				{
					Etat = 100;
				}
				
				break;
				
			case 100:
				this.gameObject.SetActiveRecursively(false);
				return;
				
				
		}
		
		
		//Lock du missile
			
		if (canbelocked)
		{
			// A missile lock slot is taken only while the turret is lockable, and released as soon
			// as it is not.
			if (LockIndex < 0)
			{
				LockIndex = GameController.MissileLockSystem.GetLock(this.gameObject, 2.0f, 1.0f, OffsetY, OffsetZ, false);
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);
			}
			
		}
		else
		{
			if (LockIndex >= 0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex, LockID);
				LockIndex = -1;
			}
		}			
		
		// Refreshes the lock with the current visibility; the returned value replaces LockIndex.
		if (LockIndex >= 0)
		{
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex, LockID, IsVisible);
		}
	}
}
