/*
 * A ground turret enemy that fades in when it comes near the camera, turns its cannon toward the
 * hero, charges for one second and then fires the beam of a child LaserScript. Init must run
 * before Update, because Update reads the level entry at `index` and the path progress that Init
 * computes. Update runs a small state machine in Etat: 0 is alive and shooting, 1 is the
 * post-explosion countdown, and 100 deactivates the object. ApplyDamage, reached through
 * SendMessage, lowers Live and calls ExploseMe on death. While the turret is alive and inside the
 * ground zone it also holds a missile lock and a locked pooled audio channel, and it releases both
 * whenever it stops firing, dies or is left behind.
 */
using UnityEngine;

public class LaserLauncherScript : MonoBehaviour
{
	public bool CanBeLocked = true;
	public int NbDebris = 3;
	public int Live = 3;
	public int Force = 20;
	public float SpeedToTarget = 2.0f;
	
	public int SprName = 11;
	
	
	/// <summary>
	/// Set by Init. A negative value makes ExploseMe hide the model instead of spawning debris.
	/// </summary>
	int DebrisID = -1;
	ChangeShaderCollider cs;
	private Vector3 Speed;
	/// <summary>
	/// Etat states: 0 alive, 1 exploding countdown driven by Cpt, 100 deactivate on the next
	/// Update.
	/// </summary>
	private int Etat = 0;
	
	private float BaseY;
	private float Gravity;
	private float GuardY;
	private float Radius;
	private Vector3 Center;
	/// <summary>
	/// Countdown set to 100 by ExploseMe and decremented once per frame in state 1. It drives the
	/// smoke rhythm, the shadow size and the switch to state 100.
	/// </summary>
	private int Cpt;
	
	private int index;
	
	private bool Moving = false;
	
	
	
	private bool OnGround = false;
	
	private int EndZone = 0;

	
	/// <summary>
	/// Handle pair from MissileLockSystem. -1 means no lock is held, and both values are needed to
	/// delete or update the lock.
	/// </summary>
	private int LockIndex = -1;
	private int LockID = -1;
	
	
	public float OffsetY;
	public float OffsetZ;
	public bool ShootIce;
	
	GameObject VC = null;
	VirtualCollisionScript VCs;
	/// <summary>
	/// Number of frames left during which a virtual collision sphere runs at the cannon. It is
	/// decremented each frame, and a null VC is taken from the pool when needed.
	/// </summary>
	int NeedActiveCollision = 0;
	/// <summary>
	/// Frames left of the white flat-colour flash after a non-lethal hit. The original shader comes
	/// back when it reaches 0.
	/// </summary>
	int FlashCpt = 0;
	
	public GameObject TheCannon;
	private bool IsVisible = false;
	/// <summary>
	/// Path percentage in thousandths, the same scale as Heros_Progression and the ground zone
	/// bounds. For example, 0.25 becomes 250.
	/// </summary>
	int RomProgression = 0;
	/// <summary>
	/// Seconds of charge accumulated while firing is allowed. The beam fires at 1.0, and the value
	/// resets when firing stops or the turret leaves view.
	/// </summary>
	float DelayShoot = 0.0f;
	
	bool AppearWithFade = true;
	
	private Quaternion qoriginal;
		
		
	private MovementPathData pathData = new MovementPathData();
	private bool FirstTimeSeen = false;
	LaserScript TheLaserScript;
	/// <summary>
	/// Index into PoolAudioSource, or -1. Releasing it always takes three steps: Stop, loop =
	/// false, and clearing PoolAudioSourceLocked.
	/// </summary>
	int ChannelLocked = -1;
	private void OnBecameVisible()  
	{
		IsVisible = true;        
	}  
	private void OnBecameInvisible()
	{
	    IsVisible = false;
		DelayShoot = 0.0f;	
	}
	
	/// <summary>
	/// Sends the root of anything staying in the trigger a five-float array: the world-space
	/// collider centre x, y, z, then Radius, then 0.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{

		Transform tr = other.transform ;
		while (tr.parent) tr = tr.parent ;
		
		float[] sendData = new float[5];
		Vector3 tp;
		tp = transform.TransformPoint(Center);
		sendData[0] = tp.x;
		sendData[1] = tp.y;
		sendData[2] = tp.z;
		sendData[3] = Radius;
		sendData[4] = 0;
		
		tr.gameObject.SendMessage("LevelOBJCollision", sendData, SendMessageOptions.DontRequireReceiver) ;
	}

		

		private float alpha;
	
	
	/// <summary>
	/// `pos` is the hit point. Averaging it with the turret position puts the blast midway, so a
	/// hit at (10,0,0) on a turret at (0,0,0) explodes at (5,0,0). The turret is then moved 2 units
	/// above the terrain-clamped, OffsetY-raised point, colliders are turned off so no further hits
	/// register, and state 1 starts with Cpt = 100.
	/// </summary>
	private void ExploseMe(Vector3 pos)
	{
		pos = pos + transform.position;
		pos = 0.5f*pos;
		cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white, true);
		
		GameController.myStructManager.insert_explosion(pos,0.1f,Vector3.zero);
		float y = GameController.TheTerrainScript.GetBaseY(ref pos);
		Vector3 wallPos = pos;
		if (wallPos.y<y) wallPos.y = y;
		wallPos.y+=OffsetY;
		if (Random.value>0.5f)
			GameController.InsertNewExplo(wallPos, 0, 3);
		else
			GameController.InsertNewExplo(wallPos, 2, 3);
		
		
		GameController.PlayExtra3D(pos, GameController.GCO.SOUND_explo,1.0f, 0.5f + Random.value * 0.5f) ;
		GameController.Add_Score(50);
		GameController.TheCameraScript.SetCameraChoc3D(pos, 2.0f, 2.0f);
		
		
		Etat = 1;
		wallPos.y +=2;
		transform.position = wallPos;
		
		
		if (DebrisID>=0) cs.ExplodeWithDebrisGeneratorGROUND(transform,DebrisID, GameController.CurrentLevelTintExploded);
		else cs.SetVisible(false);
		 
		cs.ActiveNoneCollider(0x7fffffff);
		
		Cpt = 100;
	}

	
	private void ApplyDamage(ColInfo data)
	{
		if (Etat==0)
		{
			GameController.Check_Shoot_Accuracy();
			
			// Decodes the force. Bit 512 sets Live to 0 outright, bit 256 is discarded, and only
			// the low 7 bits are subtracted. For example, a force of 148 (20|128) removes 20, and
			// 600 sets Live to 0 and then subtracts 88.
			int s = data.force;
			if (s >= 512)
			{
				s -= 512;
				Live = 0;
			}
			if (s >= 256)
			{
				s -= 256;
			} 
			s &= 127;

			Live -= s;
			if (Live <= 0)
			{
				TheLaserScript.Stop();
				Vector3 pos = data.pos;
				ExploseMe(pos);
				GameController.Heros_stat_nmi_destroyed++;
				
				// Frees the audio channel on death so the turbine or beam loop does not keep
				// playing.
				if (ChannelLocked >=0) {
					GameController.PoolAudioSource[ChannelLocked].audio.Stop();
					GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
					GameController.PoolAudioSourceLocked[ChannelLocked] = false; 
					ChannelLocked = -1;
				}
				
			} else
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR, Color.white,true);
				FlashCpt = 3; 
			}

		}
	}

	// Use this for initialization
	void Awake ()
	{
		// Created here because Init's ResetGlobalVar and every shader or collider call go through
		// `cs`.
		cs = new ChangeShaderCollider(this.gameObject,"laserlauncher",this.GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE, false);
	
		// Uses the child sphere collider first, then one on this object. If neither exists the
		// radius defaults to 1 and the centre stays at zero. These values feed OnTriggerStay and
		// the smoke size.
		SphereCollider scol = this.GetComponentInChildren<SphereCollider>();
		if (scol==null) scol = this.GetComponent<SphereCollider>();
		if (scol!=null) 
		{
			Radius = scol.radius;
			Center = scol.center;
		} else Radius = 1.0f;	
		
		TheCannon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0,0));
	
		TheLaserScript = (LaserScript)this.gameObject.GetComponentInChildren<LaserScript>();
		
		// AppearWithFade starts true, so the turret is hidden and has no colliders until the fade
		// in Update finishes.
		if (AppearWithFade)
		{
			cs.SetVisible(false);
			cs.ActiveNoneCollider();	
		}
		
		
	}
	
	
	/// <summary>
	/// `idx` selects this turret's entry in CurrentStaticAndDynamic, giving its start and end
	/// percentages, and `deb` is the debris id used by ExploseMe. Init resets all per-life state
	/// and counts the turret in Heros_stat_nmi_total.
	/// </summary>
	public void Init(int idx, int deb)
	{
		cs.ResetGlobalVar();
		index = idx;
		DebrisID = deb;
		AppearWithFade = true;
		
		pathData.indexToLeftPathPlane = 0;
		// Places the path plane at the entry's starting percentage, then refines it from the
		// current position before converting it to RomProgression.
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData,GameController.CurrentStaticAndDynamic[index].startingPercentage,pathData.indexToLeftPathPlane);
		GameController.pathManager.UpdatePathData(ref pathData,transform.position);
		RomProgression=(int)( pathData.pathPlane.percentage  * 1000.0f);
		
		
		Etat = 0;
		Gravity = 0.0f;
		Speed = Vector3.zero;
		
		LockID = -1;
		LockIndex = -1;
		
		if (!AppearWithFade)
		{
			cs.SetVisible(true);
			cs.ActiveNormalCollider(0x7fffffff);
			cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white, true);
			alpha = 1.0f;
		} else
		{
			alpha = 0.0f;
		}
		
		
		Moving = true;
		OnGround = false;
		VC = null;
		NeedActiveCollision = 0;
		FlashCpt = 0;
		
		
		TheLaserScript.Stop();
		ChannelLocked = -1;
		
		GameController.Heros_stat_nmi_total++;
		
		FirstTimeSeen = GameController.NmiPresentation[SprName];
	}
	
	


		// Update is called once per frame
	void Update ()
	{ 
		bool LockValid = false;
		bool RealShape = false;
		float RealShapePer = 0.0f;

		float DeltaTime = GameController.DeltaTimeFloat;
		
		// Once the hero's progression passes this entry's ending percentage, the turret releases
		// its lock, collision sphere, beam and audio channel, then deactivates. The return skips
		// the state machine.
		if (GameController.Heros_Progression>(GameController.CurrentStaticAndDynamic[index].endingPercentage*1000.0f))
		{
			if (LockIndex>=0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex, LockID);
				LockIndex = -1;
			}
			
			if (VC) VC.SetActiveRecursively(false);
			VC = null;
			VCs = null;
			
			TheLaserScript.Stop();
			
			if (ChannelLocked >=0) {
				GameController.PoolAudioSource[ChannelLocked].audio.Stop();
				GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
				GameController.PoolAudioSourceLocked[ChannelLocked] = false; 
				ChannelLocked = -1;
			}
			
			gameObject.SetActiveRecursively(false);
			return;
		}

		Vector3 TheCannonPos = TheCannon.transform.position;
		
		
		switch (Etat)
		{
			case 0:
				// Locking is allowed only strictly between GroundZoneStart and
				// GroundZoneCheckPoint, or anywhere when the checkpoint is -1.
				if ((RomProgression<GameController.GroundZoneCheckPoint
					&& RomProgression>GameController.GroundZoneStart) || GameController.GroundZoneCheckPoint==-1) LockValid = CanBeLocked;
					else LockValid = false;
					
				
				
				// Fade-in starts once the turret is within 12000 ahead and 6000 to either side in
				// camera space. Alpha then rises by 2 per real second, about half a second, and at
				// 1 the original shader and normal colliders are restored. No lock is allowed
				// during the fade.
				if (AppearWithFade)
				{
					LockValid = false;
					if (alpha==0.0f)
					{
						Matrix4x4 TheWTLMatrix = GameController.TheCamera.camera.transform.worldToLocalMatrix;
						Vector3 vd = TheWTLMatrix.MultiplyPoint(transform.position);
						if (vd.z<12000.0f && Mathf.Abs(vd.x)<6000.0f)
						{
							cs.SetVisible(true);
							alpha = 0.01f;
							cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1.0f, 1.0f, 1.0f, alpha), true);
							TheLaserScript.Stop();
						}
					} else 
					{
						alpha += GameController.DeltaTimeFloatReal * 2.0f;
						if (alpha>=1.0f)
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white, false);
							alpha = 1.0f;
							AppearWithFade = false;
							
							cs.ActiveNormalCollider();
							
						} else
						{
							cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1.0f, 1.0f, 1.0f, alpha), true);
						}
					}
					
				} 
				
				RealShape = false;
				RealShapePer = 0.5f;
				
				if (FlashCpt>0)
				{
					FlashCpt--;
					if (FlashCpt==0)
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white,true);
					}
				}
				
				bool DoFire = false;
				Matrix4x4 WTLM = GameController.TheCamera.camera.transform.worldToLocalMatrix;
				// The cannon position in camera space. Requiring z > 50 below limits shooting to
				// turrets in front of the camera.
				Vector3 LocalShooterPos = WTLM.MultiplyPoint(TheCannonPos);
				float maxdist = 2500.0f;
				// Range is 2500 on foot and 4000 on any of the three vehicles. The same value caps
				// the beam length.
				if (GameController.TheHeroScript.OnBike || GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate)
					maxdist = 4000.0f;
				
				if (IsVisible)
				{
					
					Vector3 VectorDist = TheCannonPos-GameController.TheHeros.transform.position;
					
					if (VectorDist.magnitude<maxdist && LocalShooterPos.z>50.0f)
					{
					 
						if (LockValid && GameController.Heros_CanShoot)
						{
							if (GameController.TheHeroScript.Touchable)
							{
								DoFire = true;
								// On the first encounter with this enemy kind, NmiPresentation is
								// false, so a camera jump presents the turret.
								if (!GameController.NmiPresentation[SprName])
								{
									FirstTimeSeen = true;
									GameController.TheCameraScript.SetCameraJumper(TheCannon.transform.TransformPoint(0,100.0f,400), TheCannon.transform.TransformPoint(0,10.0f,0), SprName, null, 0, 36.0f);
								}
							}
							
							// An ice shooter holds fire while the hero is still frozen.
							if (ShootIce)
							{
								if (GameController.TheHeroScript.HeroFrozen>0.0f)
									DoFire = false; 
							}
						}
					}//Distance
					
				}
				
				
				// The cannon's current rotation, used as the start of both Lerp branches below.
				qoriginal = TheCannon.transform.rotation;
				
				
				if (DoFire) 
				{
					// This is the charge phase. On its first frame the warm-up effect starts and a
					// locked channel plays the turbine loop, and DelayShoot then grows every
					// frame.
					if (!TheLaserScript.Busy()) 
					{
						if (DelayShoot==0.0f)
						{
							TheLaserScript.SetWarmUp(true);
							
							if (ChannelLocked<0) {
								ChannelLocked = GameController.GetAudioChannelLocked();
							}
							
							if (ChannelLocked>=0) {
								GameController.PoolAudioSource[ChannelLocked].audio.clip = GameController.GCO.SOUND_turbine;
								GameController.PoolAudioSource[ChannelLocked].audio.pitch = 1;
    							GameController.PoolAudioSource[ChannelLocked].audio.volume = 0.7f* GameController.DataOption.SfxVolume;
    							GameController.PoolAudioSource[ChannelLocked].audio.loop = true;
    							GameController.PoolAudioSource[ChannelLocked].transform.position = transform.position;
								GameController.PoolAudioSource[ChannelLocked].audio.Play();   
							}
							
						} 
						DelayShoot+= DeltaTime;

					}
					else
					{
						// While a beam is in flight, any collision it has reported ends it early,
						// resets the charge and frees the channel.
						GameController.Heros_stat_dodge_bullet_in_progress = 1;
						if (TheLaserScript.AllTimeCollided())
						{
							
							TheLaserScript.Stop();
							DelayShoot = 0.0f;
							
							if (ChannelLocked >=0) {
								GameController.PoolAudioSource[ChannelLocked].audio.Stop();
								GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
								GameController.PoolAudioSourceLocked[ChannelLocked] = false; 
								ChannelLocked =-1;
							}
							
						}
					}
					
					Vector3 Dest;
					// The aim point is the hero origin on buggy or skate, otherwise 25 below and
					// 50 ahead in the hero's local space.
					if (GameController.TheHeroScript.OnBuggy || GameController.TheHeroScript.OnSkate) Dest = GameController.TheHeros.transform.TransformPoint(0.0f,0.0f,0.0f);
					else Dest = GameController.TheHeros.transform.TransformPoint(0.0f,-25.0f,50.0f);
					
					if (ChannelLocked>=0) {
						// Pitch climbs with the charge, from 1 at the start to about 2 when the
						// beam fires.
						GameController.PoolAudioSource[ChannelLocked].audio.pitch = 1 +DelayShoot;
					}
					
					
					// The turret fires only when the charge has reached one second, no beam is
					// active, no other ground attack is registered and the hero has energy. The
					// beam length is the distance plus 500, capped at maxdist: a hero 1200 away
					// gives 1700, and one 3000 away on foot gives 2500. Bit 128 is added to Force,
					// and ApplyDamage-style decoding masks it off with &127.
					if (DelayShoot>=1.0f && !TheLaserScript.Busy() && GameController.AttackGroundInProgress==0 && GameController.Heros_Energy>0)
					{
						int cf = Force | 128;
						float dist = (Dest-TheCannonPos).magnitude;
						dist += 500.0f;
						if (dist>maxdist) dist = maxdist;
						TheLaserScript.Fire(dist,1000.0f,cf,ShootIce);
						
						// Claims the shared ground-attack slot, so other attackers see it as busy
						// until something resets it.
						GameController.AttackGroundInProgress = GameController.AttackLaserFly;
						
						DelayShoot = 0.0f;
						
						
						// Switches the same channel from the turbine charge sound to the beam loop
						// at pitch 2 and full volume.
						if (ChannelLocked>=0) {
							GameController.PoolAudioSource[ChannelLocked].audio.Stop();
							
							GameController.PoolAudioSource[ChannelLocked].audio.loop = true;
    						GameController.PoolAudioSource[ChannelLocked].audio.clip = GameController.GCO.SOUND_loop20;
    						GameController.PoolAudioSource[ChannelLocked].audio.pitch = 2;
    						GameController.PoolAudioSource[ChannelLocked].audio.volume = 1.0f* GameController.DataOption.SfxVolume;
    						GameController.PoolAudioSource[ChannelLocked].transform.position = transform.position;
							GameController.PoolAudioSource[ChannelLocked].audio.Play();   
						}
						
					}
					
					Quaternion q2 = Quaternion.LookRotation(Dest-TheCannonPos);
					// Each frame covers DeltaTime*SpeedToTarget of the remaining turn, so the
					// cannon eases toward the aim point instead of snapping.
					TheCannon.transform.rotation=Quaternion.Lerp(qoriginal,q2 , DeltaTime*SpeedToTarget);
					
					
				} else 
				{
					// When not firing, the beam is cut, the cannon eases back to the base
					// rotation, the charge resets and the channel is released.
					if (TheLaserScript.Busy()) {
						TheLaserScript.Stop();
					}
					
					Quaternion q2 = transform.rotation;
					TheCannon.transform.rotation=Quaternion.Lerp(qoriginal,q2 , DeltaTime);
					
					DelayShoot = 0.0f;
					
					if (ChannelLocked >=0) {
						GameController.PoolAudioSource[ChannelLocked].audio.Stop();
						GameController.PoolAudioSource[ChannelLocked].audio.loop = false;
						GameController.PoolAudioSourceLocked[ChannelLocked] = false; 
						ChannelLocked = -1;
					}
					
				}
				
				break;
			
			case 1 :
			
				// Cpt counts down from 100, so Cpt values 100 to 91 give ten frames that keep the
				// blast collision sphere requested.
				if (Cpt>(100-10)) NeedActiveCollision = 2;
					
			
				// Puffs smoke every eighth frame at a random spot within 5 units.
				if ((Cpt&7)==0) 
				{
					Vector2 rdpos = UnityEngine.Random.insideUnitCircle*5.0f;
					GameController.myStructManager.insert_smoke(transform.position+new Vector3(rdpos.x,0.0f,rdpos.y),Radius*0.04f,Vector3.zero,30.0f, 2);
				}
				Cpt--;
				
				
				// The shadow scale follows the countdown, from 0.99 down to 0 as Cpt reaches 0.
				RealShape = true;
				RealShapePer = Cpt;
				RealShapePer *= 0.01f;
				if (Cpt == 0)
				{
					Etat = 100;
				}
				
				break ;
					
			case 100 :
				
					if (VC) 
					{
						VC.SetActiveRecursively(false);
						VC = null;
					}
					
					TheLaserScript.Stop();
					
					gameObject.SetActiveRecursively(false) ;
					return;

		}
			
			
		// The pool may return null, in which case no sphere runs. After the last request, the
		// sphere keeps running until NeedActiveCollision reaches 0 and is then returned.
		if (NeedActiveCollision>0)
		{
			NeedActiveCollision--;
			if (VC==null)
			{
				VC = GameController.GetVirtualCollisionFromPool();
				if (VC!=null)
				{
					VCs = VC.GetComponent<VirtualCollisionScript>();
				
					VC.SetActiveRecursively(true);
					VCs.Init(8192, TheCannonPos, 10.0f, 5,0.0f ,-1,-1,1.0f);
				}
				
				
			}
			if (VC!=null) VCs.Run(TheCannonPos,10.0f,true);
		} else
		{
			if (VC)
			{
				VC.SetActiveRecursively(false);
				VC = null;
			}
		}
			
			

		
		
		
		
			
		// Acquires or drops the missile lock to match LockValid each frame. UpdateLock may hand
		// back a different index, so its result replaces LockIndex.
		if (LockValid)
		{
			if (LockIndex<0)
			{
				LockIndex = GameController.MissileLockSystem.GetLock(gameObject, 2.0f, 1.0f, OffsetY, OffsetZ, false);
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		} else
		{
			if (LockIndex>=0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex,LockID);
				LockIndex = -1;
			}
		}

		if (LockIndex>=0)
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex, LockID, IsVisible);
		
			
		// The shadow sprite is drawn only in the exploding state, where RealShape is set.
		if (RealShape)
		{
			GameController.SpriteEffect.SetRenderingParametersIndex(2);
			GameController.SpriteEffect.Insert3DSpriteShadow(transform.position, 20.0f, 24, RealShapePer);
		}
		
	}
}
