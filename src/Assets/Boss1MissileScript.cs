/*
 * Drives a homing missile fired at the hero. Init resets it, the next Update launches it, and
 * after that each frame steers it toward a point offset from the hero, speeds it up and keeps it
 * above the terrain. It switches to an exploding state when it touches something on layer 11, when
 * it is shot through ApplyDamage, when it runs out of life, when it falls behind the camera, or
 * when BossSpr is -100. That state hides the missile, and after one second it releases the
 * particle and the lock and deactivates the object. While flying it holds a lock-on marker and,
 * outside level 10, a looping engine sound on a claimed audio channel.
 */
using UnityEngine;

public class Boss1MissileScript : MonoBehaviour
{
	private GameObject go;
	private Light plight;
	private Color lightbasecolor;
	private int cptlightchange;
	private ChangeShaderCollider cs;
	/// <summary>
	/// Position at the start of the current frame, before movement; the trigger uses the midpoint
	/// between it and the current position as the hit point.
	/// </summary>
	private Vector3 PreviousPosition;
	private Vector3 SpeedV;
	private float MaxSpeed = 1600f;
	public float SpeedStart;
	private TrailRenderer trail;
	/// <summary>
	/// State: 0 = just initialized, launched by the next Update; 1 = flying and homing; 2 =
	/// exploding and hidden until DelayDestroy passes one second.
	/// </summary>
	private int Etat;
	private float DelayDestroy;
	private int smoke_cpt;
	private float Life;
	/// <summary>
	/// Multiplier on forward translation, at most 1, that drops while the missile points away from
	/// its target; on the turret it stays at the 1 set at launch.
	/// </summary>
	float AngleSpeed;
	Vector3 TargetPos;
	bool ModeGround;
	private float Cpt;
	float MaxLife = 8f;
	private int Force;
	GameObject Master;
	public Color ColorEngine;
	/// <summary>
	/// -1 when no engine particle was created, so state 2 skips releasing it.
	/// </summary>
	int ParticuleID;
	float OriginalTime;
	float OriginalStart;
	float OriginalEnd;
	Vector3 OffsetSortie;
	float SpeedRotation;
	/// <summary>
	/// Handle in MissileLockSystem, with LockID below; -1 while no lock is held.
	/// </summary>
	int LockIndex;
	int LockID;
	/// <summary>
	/// Index into GameController.PoolAudioSource, or -1 when no channel is held.
	/// </summary>
	int ChannelLocked;
	Vector3 OffsetTarget;
	/// <summary>
	/// Level captured at Init; level 10 uses fixed turn rates and a constant warning, and plays no
	/// engine sound.
	/// </summary>
	int jlevel;

	// Use this for initialization
	void Awake ()
	{
		this.go = this.gameObject;
		this.cs = new ChangeShaderCollider (this.go, "missile", this.GetInstanceID (), ChangeShaderCollider.ShaderType.ORIGINAL, false);
		this.plight = this.go.GetComponentInChildren<Light> ();
		this.trail = this.go.GetComponentInChildren<TrailRenderer> ();
		// Cached because Init zeroes the trail widths and the launch in state 0 restores these
		// values.
		this.OriginalTime = this.trail.time;
		this.OriginalStart = this.trail.startWidth;
		this.OriginalEnd = this.trail.endWidth;
		if (this.plight) {
			this.lightbasecolor = this.plight.color;
		}

	}

	void OnTriggerEnter (Collider other)
	{
		// Only a flying missile can hit, and only objects on layer 11.
		if (this.Etat == 1 && other.gameObject.layer == 11) {
			Vector3 pos = (base.gameObject.transform.position + this.PreviousPosition);
			pos *= 0.5f;
			Transform candidat = other.transform;
			// Climbs to the root transform so the damage message reaches the top-level object
			// rather than the child collider.
			while (candidat.parent) {
				candidat = candidat.parent;
			}
			candidat.gameObject.SendMessage ("ApplyDamage", new ColInfo (this.Force, pos, other.gameObject), SendMessageOptions.DontRequireReceiver);
			this.Etat = 2;
			this.DelayDestroy = 0;
			// Both branches match except that the turret branch also adds a second explosion
			// through InsertNewExplo.
			if (GameController.TheHeroScript.OnTourelle) {	
				pos = base.transform.position;
				GameController.myStructManager.insert_explosion (pos, 0.1f, Vector3.zero);			
				GameController.InsertNewExplo ((Vector3)pos, 2, 3f);
				GameController.PlayExtra3D ((Vector3)pos, GameController.GCO.SOUND_explo, 1f, 0.5f + Random.value * 0.5f);
				GameController.TheCameraScript.SetCameraChoc3D (pos, 2f, 2f);
			} else {
				pos = base.transform.position;
				GameController.myStructManager.insert_explosion (pos, 0.1f, Vector3.zero);			
				GameController.PlayExtra3D ((Vector3)pos, GameController.GCO.SOUND_explo, 1f, 0.5f + Random.value * 0.5f);
				GameController.TheCameraScript.SetCameraChoc3D (pos, 2f, 2f);
			}
		}

	}

	void ApplyDamage (ColInfo data)
	{
		// Guarded by state 1 so a missile that is already exploding is not scored or counted
		// twice.
		if (this.Etat == 1) {
			GameController.Check_Shoot_Accuracy ();

			Vector3 pos = (base.transform.position);
			GameController.myStructManager.insert_explosion (pos, 0.1f, Vector3.zero);			
			GameController.InsertNewExplo ((Vector3)pos, 2, 3f);
			GameController.PlayExtra3D ((Vector3)pos, GameController.GCO.SOUND_explo, 1f, 0.5f + Random.value * 0.5f);
			// A turret kill scores 500 plus a hit bonus; otherwise it scores 50 and drops a gold
			// bonus where the missile was.
			if (GameController.TheHeroScript.OnTourelle) {
				GameController.record_hit_bonus ();
				GameController.Add_Score (500);
			} else {
				GameController.Add_Score (50);
			}
			if (!GameController.TheHeroScript.OnTourelle) {
				GameController.InsertBonus (pos, BonusScript.BonusType.GOLD, false);
			}
			GameController.TheCameraScript.SetCameraChoc3D (pos, 2f, 2f);

			this.Etat = 2;
			this.DelayDestroy = 0;
		
			GameController.Heros_stat_nmi_destroyed++;
		}
	}

	/// <summary>
	/// Leaves Etat at 0 so the next Update performs the launch; ms and ml become MaxSpeed and
	/// MaxLife (seconds), while the SpeedRotation set here is replaced every frame in state 1.
	/// </summary>
	public void Init (Vector3 pos, Quaternion rot, int force, float speedr, float ms, float ml, Vector3 oftarget)
	{
		cs.ResetGlobalVar ();
		this.SpeedRotation = speedr;
		this.OffsetTarget = oftarget;
						
		if (!GameController.TheHeroScript.OnTourelle) {
			this.ParticuleID = GameController.myStructManager.insert_particule (this.transform, new Vector3 (0f, 0f, -100f), new Vector3 (0f, 0f, -160f), 2, 0.5f, 0.5f, this.ColorEngine, this.ColorEngine, 0f, 0f, 5, 2f);
		} else {
			this.ParticuleID = -1;
		}
		this.Force = force;
		this.cs.SetVisible (true);
		this.Etat = 0;
		this.SpeedV = Vector3.zero;
		this.transform.position = pos;
		this.transform.rotation = rot;
		this.PreviousPosition = base.transform.position;
		this.SpeedStart = 0f;
		// The trail is zeroed and hidden so it does not streak from the old location to pos.
		this.trail.endWidth = 0f;
		this.trail.startWidth = 0f;
		this.trail.renderer.enabled = false;
		this.plight.enabled = true;
		this.Life = 0f;
		// Ground clamping in Update depends on a terrain being present.
		if (GameController.TheTerrainScript != null) {
			this.ModeGround = true;
		} else {
			this.ModeGround = false;
		}
		this.Cpt = 0f;
		this.cs.ActiveNormalCollider ((uint)2147483647u);
		this.LockID = -1;
		this.LockIndex = -1;
		this.MaxSpeed = ms;
		this.MaxLife = ml;
		this.ChannelLocked = -1;
		GameController.Heros_stat_nmi_total++;
		jlevel = GameController.J_Level;
	}


	void update_channel_locked (float distance)
	{
		int OldChannelLocked = this.ChannelLocked;
		if (this.ChannelLocked < 0) {
			this.ChannelLocked = GameController.GetAudioChannelLocked ();
		}
		if (this.ChannelLocked >= 0) {
				
			// Pitch rises with distance and top speed, clamped to 0.5..2; at 4000 units and
			// MaxSpeed 1600 it is 0.4 + 0.8 = 1.2.
			float pitch = distance / 10000f;
			pitch += MaxSpeed / 2000f;
			if (pitch < 0.5f)
				pitch = 0.5f;
			if (pitch > 2f)
				pitch = 2f;
			// Only a newly claimed channel gets the looping clip and is started; later calls just
			// move it and retune it.
			if (OldChannelLocked < 0) {
				GameController.PoolAudioSource [this.ChannelLocked].audio.clip = GameController.GCO.SOUND_turbine;
				GameController.PoolAudioSource [this.ChannelLocked].audio.pitch = pitch;
				GameController.PoolAudioSource [this.ChannelLocked].audio.volume = 1f * GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource [this.ChannelLocked].audio.loop = true;
				GameController.PoolAudioSource [this.ChannelLocked].transform.position = this.transform.position;
				GameController.PoolAudioSource [this.ChannelLocked].audio.Play ();
			} else {
				GameController.PoolAudioSource [this.ChannelLocked].transform.position = this.transform.position;
				GameController.PoolAudioSource [this.ChannelLocked].audio.pitch = pitch;
			}
		}
	}

	void free_channel_locked ()
	{
		// Does nothing when no channel is held, so it can run every frame.
		if (this.ChannelLocked >= 0) {
			GameController.PoolAudioSource [this.ChannelLocked].audio.Stop ();
			GameController.PoolAudioSource [this.ChannelLocked].audio.loop = false;
			GameController.PoolAudioSourceLocked [this.ChannelLocked] = false;
			this.ChannelLocked = -1;
		}
	}

	void Update ()
	{
		float dt = GameController.DeltaTimeFloat;
		int dti = (int)(dt * 1000f);
		bool firewarning = false;
		PreviousPosition = base.transform.position;
		// Set every frame while any missile exists.
		Boss1Script.BossMissileFlag = 10;
		if (GameController.TheHeroScript.OnTourelle) {
			GameController.TheHeroScript.TourelleMissileInProgress = 2f;
		}
		switch (this.Etat) {
		case 0:
			this.trail.time = this.OriginalTime;
			this.trail.startWidth = this.OriginalStart;
			this.trail.endWidth = this.OriginalEnd;
			this.trail.renderer.enabled = true;
			this.Etat = 1;
			this.smoke_cpt = 0;
			GameController.PlayExtra3D (PreviousPosition, GameController.GCO.SOUND_missile, 0.5f, 1f);
			AngleSpeed = 1;
			break;
		
		case 1:
			Life += dt;
			firewarning = true;
			GameController.Heros_stat_dodge_bullet_in_progress = 1f;
			// Level 10 always warns and turns at 1, then 2 after the first second; other levels
			// fly straight for the first second and then turn at 1.5.
			if (jlevel == 10) {
				GameController.WarningMissile = 30;
				if (Life < 1f) {
					SpeedRotation = 1f;
				} else {
					SpeedRotation = 2f;
				}
			} else {
				if (Life < 1f) {
					SpeedRotation = 0f;
				} else {
					SpeedRotation = 1.5f;
				}
				float distance = (GameController.TheHeros.transform.position - this.transform.position).magnitude;
				if (distance < 3000) {
					GameController.WarningMissile = 30;
				}
				// The engine sound is held only within 8000 units, so the channel is given back
				// when the missile is far away.
				if (distance < 8000f) {
					this.update_channel_locked (distance);
				} else {
					this.free_channel_locked ();
				}
			}
			//smoke
			if (smoke_cpt++ < 5 && (smoke_cpt & 3) == 1) {
				Vector3 Dir = Random.insideUnitSphere;
				Dir.z = this.SpeedStart * 0.7f;
				Dir = base.transform.TransformDirection (Dir);
				GameController.myStructManager.insert_smoke (PreviousPosition, 0.1f, Dir, 0, 1);
			}
                    
			//Arret auto sorti zone
			Vector3 tlp = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint (PreviousPosition);
			// Camera-local z below 0 means the missile is behind the camera. The first three
			// causes count only at full time scale; BossSpr == -100 ends the missile regardless.
			if ((GameController.DeltaTimeMultiplicateur >= 1f) && ((tlp.z < 0f && !GameController.TheHeroScript.OnTourelle) || Life > MaxLife || GameController.Heros_Energy == 0) || GameController.BossSpr == -100) {
				Vector3 pos = (base.transform.position);
				GameController.myStructManager.insert_explosion (pos, 0.2f, Vector3.zero);
	
				GameController.PlayExtra3D ((Vector3)pos, GameController.GCO.SOUND_explo, 1f, 0.5f + Random.value * 0.5f);
				GameController.TheCameraScript.SetCameraChoc3D (pos, 2f, 2f);
			
				this.Etat = 2;			
				this.DelayDestroy = 0;
			} else { 
				// Aims from the start-of-frame position at a point fixed in the hero's local
				// space.
				Vector3 target = GameController.TheHeros.transform.TransformPoint (this.OffsetTarget);
				target = target - PreviousPosition;

				Quaternion finalrot = Quaternion.LookRotation (target);
				Quaternion from = base.transform.rotation;
				//update AngleSpeed
				if (!GameController.TheHeroScript.OnTourelle) {
					// Scale is 6 divided by the angle to the target, capped at 1; for example, 30°
					// gives 0.2. AngleSpeed eases toward that value, so the missile slows while it
					// is turned away.
					float ang = Mathf.Abs (Quaternion.Angle (finalrot, from));
					if (ang > 0f) {
						ang = 6f / ang;
					} else {
						ang = 1f;
					}
					if (ang > 1f)
						ang = 1f;
					AngleSpeed = Mathf.Lerp (AngleSpeed, ang, 1f * dt);
				}
				// Lerps the heading by SpeedRotation·dt each frame; with SpeedRotation 0 the
				// heading does not change.
				base.transform.rotation = Quaternion.Lerp (from, finalrot, this.SpeedRotation * dt);
				
				// Forward speed eases toward MaxSpeed, so the missile accelerates smoothly after
				// launch.
				SpeedV.z = Mathf.Lerp (SpeedV.z, MaxSpeed, dt * 1f);
			}
			break;

		case 2:
			// Runs every frame of the explosion delay; colliders go off, so no further hits can
			// occur.
			this.free_channel_locked ();
			this.cs.ActiveNoneCollider ((uint)2147483647u);
			this.cs.SetVisible (false);
			this.cs.SetVisibleTrail (true);
			this.DelayDestroy += dt;
			this.trail.time = 1f;
			if (ParticuleID >= 0) {
				GameController.myStructManager.SetOnOffParticule (ParticuleID, false);
			}
			// After one second the lock and the particle are released and the object is
			// deactivated; the return skips the movement and lock code below.
			if (this.DelayDestroy > 1) {
				if (LockIndex >= 0) {						
					GameController.MissileLockSystem.DeleteLock (LockIndex, LockID);
					LockIndex = -1;
				}
				if (ParticuleID >= 0) {
					GameController.myStructManager.KillParticule (ParticuleID);
				}
				this.trail.endWidth = 0f;
				this.trail.startWidth = 0f;
				this.trail.renderer.enabled = false;
				base.gameObject.SetActiveRecursively (false);
				return;
			}
			break;
		}
		if (this.Etat != 2) {
			// Moves in local space, so z is forward; SpeedStart adds to the eased speed.
			Vector3 tpz = this.SpeedV;
			tpz.z = tpz.z + this.SpeedStart;
			base.transform.Translate (tpz * dt * AngleSpeed);

			if (ModeGround) {
				Vector3 pp = base.transform.position;
				float y = GameController.TheTerrainScript.GetBaseY (ref pp);
				// When not on the turret, the missile is kept at least 10 units above the ground.
				// On the turret, dropping that low after the first second makes it explode.
				if (!GameController.TheHeroScript.OnTourelle) {
					if (pp.y < y + 10f) {
						pp.y = y + 10f;			
						base.transform.position = pp;
					}
				} else {
					if (Life > 1f)
					if (pp.y < y + 10f) {
						this.Etat = 2;			
						this.DelayDestroy = 0;					
					}
							
				}
			}
		}
	
		//LockOn
		if (firewarning) {
			if (LockIndex < 0) {
				LockIndex = GameController.MissileLockSystem.GetLock (this.gameObject, 2f);
				LockID = GameController.MissileLockSystem.GetLockID (LockIndex);
				GameController.MissileLockSystem.SetWhatType (LockIndex, LockID, 100);
				GameController.MissileLockSystem.SetRangeZ (LockIndex, LockID, 10000);						
			}
		} else {
			if (LockIndex >= 0) {
				GameController.MissileLockSystem.DeleteLock (LockIndex, LockID);					
				LockIndex = -1;
			}
		}
		if (LockIndex >= 0) {
			// UpdateLock may return a different index, which replaces the stored one.
			LockIndex = GameController.MissileLockSystem.UpdateLock (LockIndex, LockID, true);
		}
	}
	
}
