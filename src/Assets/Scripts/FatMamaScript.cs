/*
 * Drives a falling explosive object through two states. Init places it, starts its engine
 * particles, light and trail, and sets state 0. In that state Update turns it toward the ground,
 * moves it, plays a looping turbine sound on a pooled audio channel and holds a missile lock.
 * Reaching the terrain, or being hit through ApplyDamage, switches it to state 2. State 2 hides
 * it, releases the sound, and on ground impact spaces a line of explosions along the launch
 * heading, each backed by a short-lived virtual collision. The object deactivates once that line
 * has finished and more than a second has passed.
 */
using UnityEngine;

public class FatMamaScript : MonoBehaviour
{
	ChangeShaderCollider cs;
	
	Vector3 Pos, Speed;
	/// <summary>
	/// OriginalQ keeps the launch heading for spacing the explosion line, while TheQ keeps bending
	/// toward the ground.
	/// </summary>
	Quaternion TheQ, OriginalQ;
	
	Light light=null;
	TrailRenderer trail=null;
	
	int Etat;
	float DelayDestroy; 
	float Cpt;
	int Force;

	public Color ColorEngine;
	int ParticuleID;
	
	/// <summary>
	/// These are captured in Awake and restored in Init, because state 2 sets trail.time to 1 and
	/// teardown zeroes both widths.
	/// </summary>
	float OriginalTime;
	float OriginalStart;
	float OriginalEnd;
	
	/// <summary>
	/// A value of -1 in either of these fields means that no lock or audio channel is held.
	/// </summary>
	int LockIndex;
	int LockID;
	
	int Channel;
	float Pitch;
	
	// explos
	Vector3 PosExplo;
	int NbExplo;
	float CptExplo;
	
	// virtual collsiioon
	int NeedActiveCollision;
	Vector3 PosCollision;
	GameObject VC;
	VirtualCollisionScript VCs;
	
	/// <summary>
	/// A child TrailRenderer and a child Light are required; without them, reading trail.time here,
	/// or later uses of light, fails.
	/// </summary>
	void Awake()
	{
		cs = new ChangeShaderCollider(this.gameObject, "missile", this.GetInstanceID(), ChangeShaderCollider.ShaderType.ORIGINAL, false);
		light = this.gameObject.GetComponentInChildren<Light>();
		trail = this.gameObject.GetComponentInChildren<TrailRenderer>();
		OriginalTime = trail.time;
		OriginalStart = trail.startWidth;
		OriginalEnd = trail.endWidth;
	}

	/// <summary>
	/// Acts only in state 0, so further hits after the first are ignored. NbExplo is set to 0,
	/// which means a shot-down object explodes once instead of producing the ground line.
	/// </summary>
	void ApplyDamage(ColInfo data)
	{
		if (Etat == 0)
		{
			// accuracy
			GameController.Check_Shoot_Accuracy();		
			// explo
			Vector3 p = this.transform.position;
			GameController.myStructManager.insert_explosion(p, 0.1f, Vector3.zero);
			GameController.PlayExtra3D(p, GameController.GCO.SOUND_explo, 1.0f, 0.5f + Random.value*0.5f);
			// +50 bonus
			GameController.Add_Score(50);
			// don't forget the bonus droppped
			GameController.InsertBonus(p, BonusScript.BonusType.GOLD, false);
			// camera shake
			GameController.TheCameraScript.SetCameraChoc3D(p, 2.0f, 2.0f);
			// new state
			Etat = 2;
			DelayDestroy = 0;
			NbExplo = 0;
		}	
	}
	
	public void Init(Vector3 p, Quaternion Q, int f, float sped)
	{
		// mandatory to reset all local values
		cs.ResetGlobalVar();	

		// pos
		this.transform.position = Pos = p;
		this.transform.rotation = TheQ = OriginalQ = Q;
		
		// particule engine
		ParticuleID = GameController.myStructManager.insert_particule(this.transform,
												new Vector3(0, 0, 2.0f), new Vector3(0, 0, -5),
										2, 0.1f, 0.05f,
										ColorEngine, ColorEngine,
										0f, 0f, 5, 2f);
		
		// force
		Force = f;
		
		// visible
		cs.SetVisible(true);
		cs.ActiveNormalCollider(2147483647u);	
	
		// etat normal
		Etat = 0;
		Speed = new Vector3(0,0,sped);
		
		// Invisible trail
		trail.endWidth = 0;
		trail.startWidth = 0;
		trail.enabled = false;

		// allumée light
		light.enabled = true;
		trail.enabled = false;
		
		// cpt
		Cpt = 0;
		LockID = -1;
		LockIndex = -1;
		
		// trail visible
		trail.time = OriginalTime;
		trail.startWidth = OriginalStart;
		trail.endWidth = OriginalEnd;
		trail.enabled = true;
		
		// son
		Channel = -1;
		Pitch = 2.0f;
		
		// virtual collision
		VC = null;
		VCs = null;
		NeedActiveCollision = 0;
	}
	
	// libère le channel
	void	free_channel()
	{
		if (Channel >= 0)
		{
			GameController.PoolAudioSource[Channel].audio.Stop();
			GameController.PoolAudioSource[Channel].audio.loop = false;
			GameController.PoolAudioSourceLocked[Channel] = false;					
			Channel = -1;	
		}		
	}
	
	// update channel
	void	update_channel(float freq)
	{
		int Save = Channel;
		if (Channel < 0)
		{
			Channel = GameController.GetAudioChannelLocked();	
		}		
		if (Channel >= 0)
		{
			if (Save < 0)
			{
				GameController.PoolAudioSource[Channel].audio.clip = GameController.GCO.SOUND_turbine;
				GameController.PoolAudioSource[Channel].audio.pitch = freq;
				GameController.PoolAudioSource[Channel].audio.volume = 1.0f * GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[Channel].audio.loop = true;
				GameController.PoolAudioSource[Channel].transform.position = this.transform.position;
				GameController.PoolAudioSource[Channel].audio.Play();		
			}
			else
			{
				GameController.PoolAudioSource[Channel].transform.position = this.transform.position;
				GameController.PoolAudioSource[Channel].audio.pitch = freq;
			}
		}
	}	

	// draw line des explos pour donner de la viande ;)
	void	manage_ligne_explo(float tf)
	{
		if (NbExplo == 0)
		{
			return;	
		}
		CptExplo += tf;
		if (CptExplo > 0.25f)
		{
			CptExplo = 0;
			NbExplo--;
			// pos adjust to ground
			PosExplo.y = GameController.TheTerrainScript.GetBaseY(ref PosExplo);
			// to active explsion collision
			PosCollision = PosExplo;
			// Five frames of collision follow from this; a newer explosion restarts the count and
			// moves the collision point.
			NeedActiveCollision = 5;
			// explo
			GameController.myStructManager.insert_explosion2(PosExplo, 3.0f);
			GameController.PlayExtra3D(PosExplo, GameController.GCO.SOUND_explo, 1.0f, 0.5f + Random.value*0.5f);
			GameController.TheCameraScript.SetCameraChoc3D(PosExplo, 3.0f, 2.0f);
			GameController.InsertNewExploDebris(PosExplo, 2f);
			GameController.myStructManager.insert_light(PosExplo, 1f, 0.3f, 0.06f, 4f, 500f, 1f);
			// next pos
			PosExplo += OriginalQ*new Vector3(0,0,150.0f);
		}
	}
	
	void Update()
	{
		float tf = GameController.DeltaTimeFloat;
		bool HaveToLockMissile = false;
		
		switch (Etat)
		{
			case 0: // wait for crash !
			{
				HaveToLockMissile = true;
				update_channel(Pitch);
				
				// Starting from 2.0 and falling by 0.2 per second, the pitch reaches the 0.5 floor
				// after 7.5 s.
				Pitch -= tf*0.2f;
				if (Pitch < 0.5f)
				{
					Pitch = 0.5f;
				}
				
				// rotation vers le bas
				TheQ = Quaternion.Lerp(TheQ, Quaternion.LookRotation(-Vector3.up, TheQ*Vector3.up), tf*0.3f);
				// move
				Pos = Pos + TheQ*Speed*tf;
				// collision ground ?
				float py = GameController.TheTerrainScript.GetBaseY(ref Pos);
				if (Pos.y <= py)
				{
					Pos.y = py;
					Etat = 2;
					DelayDestroy = 0;
					// start explo
					PosExplo = Pos;
					CptExplo = 1.0f;
					NbExplo = 7;
					manage_ligne_explo(tf);
				}
				
				// set
				this.transform.position = Pos;
				this.transform.rotation = TheQ;
				break;
			}
		
			case 2: // exploding
			{
				// draw line of explos
				manage_ligne_explo(tf);
				// free channel
				free_channel();
				// killed
				cs.ActiveNoneCollider(2147483647u);
				cs.SetVisible(false);
				cs.SetVisibleTrail(true);
				// delay before disappear
				DelayDestroy += tf;
				// stop light effect
				trail.time = 1;
				// stop particule
				GameController.myStructManager.SetOnOffParticule(ParticuleID, false);
				
				// Both conditions must hold, so a ground impact with 7 explosions outlasts the 1 s
				// delay.
				if (DelayDestroy > 1.0f && NbExplo == 0)
				{
					// kill virtual collision
					if (VC != null)
					{
						VC.SetActiveRecursively(false);
						VC = null;
						VCs = null;
					}
					// kill the lock missile
					if (LockIndex >= 0)
					{
						GameController.MissileLockSystem.DeleteLock(LockIndex, LockID);
						LockIndex = -1;
					}
					// kill particule a lift !
					GameController.myStructManager.KillParticule(ParticuleID);
					// invisible trail
					trail.endWidth = 0;
					trail.startWidth = 0;
					trail.enabled = false;
					// killed
					this.gameObject.SetActiveRecursively(false);				
					return;
				}
				break;
			}	
		}
		
		// manage virtual collision
		if (NeedActiveCollision > 0)
		{
			NeedActiveCollision--;
			if (VC == null)
			{
				// The pooled collision is initialised only when first obtained. Later explosions
				// reuse it, and Run moves it to the new PosCollision.
				VC = GameController.GetVirtualCollisionFromPool();
				if (VC != null)
				{
					VCs = VC.GetComponent<VirtualCollisionScript>();
					VC.SetActiveRecursively(true);
					VCs.Init(4096, PosCollision, 200, Force, 0, -1, -1, 1.0f);
				}
			}
			if (VC != null)
			{
				VCs.Run(PosCollision, 200, true);
			}
		}
		else if (VC)
		{
			VC.SetActiveRecursively(false);
			VC = null;
			VCs = null;
		}

		// lock missile
		if (HaveToLockMissile)
		{
			if (LockIndex < 0)
			{
				// need to lock
				LockIndex = GameController.MissileLockSystem.GetLock(this.gameObject, 2.0f, 0.5f, 0.0f, 0.0f, true);					
				// LockID is stored so that DeleteLock and UpdateLock can identify this lock,
				// because UpdateLock may return a different index.
				LockID = GameController.MissileLockSystem.GetLockID(LockIndex);
			}
		}
		else
		{
			// no need lock
			if (LockIndex >= 0)
			{
				GameController.MissileLockSystem.DeleteLock(LockIndex, LockID);
				LockIndex = -1;
			}
		}
		if (LockIndex >= 0)
		{
			LockIndex = GameController.MissileLockSystem.UpdateLock(LockIndex, LockID, true);
		}
	}
}
