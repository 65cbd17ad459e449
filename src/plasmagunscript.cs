/*
 * Draws a plasma beam as a 20-point line that curves from the object toward a moving target, with
 * disc and flare sprites, a light, a looping sound and a travelling collision point. StartPlasma
 * borrows a virtual collision from the GameController pool and arms a half-second watchdog; Active
 * must be called again before it runs out, or Update calls StopPlasma, which returns the collision
 * and the locked audio channel. Update chooses a new target every 0.15 s and eases toward it.
 */
using UnityEngine;

public class PlasmaGunScript : MonoBehaviour {
	
	LineRenderer lr;
	Light l;
	/// <summary>
	/// Beam on or off; Update copies it onto the line renderer and the light before anything else,
	/// so stopping hides both on the next frame.
	/// </summary>
	bool	Master;
	
	float	U;
	
	public Color c1;
	public Color c2;
	public float Size;
	float Speed;
	
	float	MaxSize;
	
	
	
	public float SizeDisc=1.0f;
	public	float SizeFlare=1.5f;
	
	Vector3	Target;
	Vector3	CurrentTarget;
	/// <summary>
	/// Seconds since the last target pick; 0 means no target yet, so the first pick snaps
	/// CurrentTarget instead of easing.
	/// </summary>
	float	CptF;
	
	
	void Awake()
	{
		lr = GetComponent<LineRenderer>();
		l=GetComponent<Light>();
		lr.enabled=false;
		l.enabled=false;
		Master=false;
		Size=0;
		
		U=0;
		ChannelLocked=-1;
		SoundPitch=0.5f;
	}
	
	
	public float	WatchDog;
	GameObject	VC;
	VirtualCollisionScript	VCs;
	
	/// <summary>
	/// Index into GameController.PoolAudioSource held by this beam, or -1 when none.
	/// </summary>
	int	ChannelLocked;
	float		SoundPitch;
	
	
	/// <summary>
	/// Stops the looping sound and clears the lock flag so the pool can hand the channel out again.
	/// </summary>
	void	free_channel_locked()
	{
		if (ChannelLocked>=0)
		{
			GameController.PoolAudioSource[ChannelLocked].audio.Stop();
			GameController.PoolAudioSource[ChannelLocked].audio.loop=false;
			
			GameController.PoolAudioSourceLocked[ChannelLocked]=false;
			ChannelLocked=-1;
		}
		
	}
	
		

	/// <summary>
	/// t records whether a channel was already held: a new one gets the clip, SFX volume, looping
	/// and Play, an old one only its position and pitch; if the pool returns a negative index
	/// nothing happens and the next call tries again.
	/// </summary>
	void	update_channel_locked(float pitch)
	{
		int	t;
		
		t=ChannelLocked;
		
		if (ChannelLocked<0) ChannelLocked=GameController.GetAudioChannelLocked();
		
		if (ChannelLocked>=0)
		{
			if (pitch>3) pitch=3;
			
			
			if (t<0)
			{
				GameController.PoolAudioSource[ChannelLocked].audio.clip=GameController.GCO.SOUND_turbine;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch=pitch;
				GameController.PoolAudioSource[ChannelLocked].audio.volume=1.0f*GameController.DataOption.SfxVolume;
				GameController.PoolAudioSource[ChannelLocked].audio.loop=true;
				GameController.PoolAudioSource[ChannelLocked].transform.position=transform.position;
			
				GameController.PoolAudioSource[ChannelLocked].audio.Play();
			
			}else
			{
				GameController.PoolAudioSource[ChannelLocked].transform.position=transform.position;
				GameController.PoolAudioSource[ChannelLocked].audio.pitch=pitch;
			}
		}
	}
	
		
		
	public void	StopPlasma()
	{
		Master=false;
		Size=0;
		WatchDog=0;
		if (VCs!=null)
		{
			VCs.Stop();
			VCs=null;
		}	
		VC=null;
		
		free_channel_locked();
	}
	
	/// <summary>
	/// s sets both size growth and texture scroll speed, ms caps Size; the virtual collision may be
	/// absent if the pool is empty.
	/// </summary>
	public	void	StartPlasma(float s,float ms)
	{
		Master=true;
		Speed=s;
		MaxSize=ms;
		CptF=0;
		WatchDog=0.5f;
		VC=GameController.GetVirtualCollisionFromPool();
		
		if (VC!=null)
		{
			VCs=VC.GetComponent<VirtualCollisionScript>();
		}
		else
		{
			VCs=null;
		}
		if (VC!=null) VC.SetActiveRecursively(true);
		
		if (VCs!=null) VCs.Init(BaseObject.ObjectType.ROCK,transform.position,40,414,0.1f,101,-1,0);
		
		SoundPitch=0.5f;
	}
	
	public	void	Active()
	{
		WatchDog=0.5f;
	}
	
	
	void	Update()
	{
		lr.enabled=Master;
		l.enabled=Master;
		
		if (Master==false) return;
		
		float	f;
		
		Quaternion	q;
		
		f=GameController.DeltaTimeFloat;
		
		q=this.transform.rotation;
		
		
		
		WatchDog-=f;
		if (WatchDog<0)
		{
			StopPlasma();
			return;
		}
		
		
		
		
		
		
		int	i;
		
		float	dec;
		
		Vector3	pos2;
		Vector3	temp;
		Vector3	pos;
		
		pos=lr.gameObject.transform.position;
		
		pos2=pos;
		
		// After the first pick, CptF restarts at 0.001 rather than 0 so later picks ease instead
		// of snapping.
		if (CptF==0 || CptF>(0.15f))
		{
			// Without a lock-system target within 1000 units, or on a one-in-five roll, the target
			// is a random point 100 to 200 units ahead of the hero.
			if (!GameController.MissileLockSystem.GetTargetRandomButBidon(ref Target,GameController.TheHeros.transform.position,1000) || (Random.value>0.8f))
			{
				Target=GameController.TheHeros.transform.TransformPoint(Random.Range(-100,100), Random.Range(-100,100),Random.Range(100,200));
			}
			
			Target+=(new Vector3(Random.Range(-10,10),Random.Range(-10,10),Random.Range(-10,10)));
			
			if (GameController.TheTerrainScript!=null)
			{
				float	bof;
				
				bof=GameController.TheTerrainScript.GetBaseY(ref Target);
				
				if (Target.y<(bof+5))
				{
					Target.y=bof+5;
				}
			}
			if (CptF==0)
			{
				CurrentTarget=Target;
			}
			
			CptF=0.001f;
		}
		
		update_channel_locked(SoundPitch);
		
		// Pitch eases from 0.5 toward 2.5.
		SoundPitch=Mathf.Lerp(SoundPitch,2.5f,f*2);
		
		CurrentTarget=Vector3.Lerp(CurrentTarget,Target,f*10.0f);
		CptF+=f;
		U+=f*Speed*0.2f;
		U=U % 1.0f;
		
		lr.material.SetTextureOffset("_MainTex" , new Vector2(1.0f-U, 0));
		
		Size+=Speed*f;
		
		
		if (Size>MaxSize) Size=MaxSize;
		
		
		
		float	Delta;
		
		// Step length between the 20 points, so the straight-line length of the beam matches the
		// target distance.
		Delta=(CurrentTarget-pos2).magnitude/20.0f;

		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		
		int	ajl;
		
		// The collision test moves one point along the beam per display frame, and the camera
		// shock is added only on every eighth frame.
		ajl=GameController.VblCounter_Display % 20;
		
		
		bool chocAdd=false;
		
		if ((GameController.VblCounter_Display & 7)==0)
		{
			chocAdd=true;
		}
		
		
  		for (i=0;i<20;i++)
		{
			float	f2;
			
			
			
			f2=Random.value;
			
			f2++;
			
			// Sprite scale shrinks along the beam: point 0 gets 0.2 to 0.4, point 19 gets about
			// 0.105 to 0.21.
			f2*=((20*2-i)/200.0f);
			
			lr.SetPosition(i,pos);
			
			if ((i & 1)==(GameController.VblCounter_Display&1))
			{
				
				GameController.SpriteEffect.Insert3DSprite(pos,new Vector3(f2*SizeDisc,f2*SizeDisc,1),Color.Lerp(c1,c2,(i/20.0f)),1);
			}
			
			
			if (i==19) GameController.SpriteEffect.Insert3DSprite(pos,new Vector3(f2*SizeFlare,f2*SizeFlare,1),Color.Lerp(c1,c2,(i/20.0f)),11+GameController.VblCounter_Display%3);
			
			
			if (i==ajl)
			{
				if (VCs!=null)
				{
					VCs.SetMissile(true);
					VCs.Run(pos,20*2,true);
				}
				if (chocAdd)
				{
					GameController.TheCameraScript.SetCameraChoc3D(pos,2,2);
				}
			}
			
  			pos+=q*new Vector3(0.0f,0.0f,Delta);
			
			if (GameController.TheTerrainScript!=null)
			{
				float	bof;
				
				bof=GameController.TheTerrainScript.GetBaseY(ref pos);
				
				if (pos.y<(bof+5))
				{
					pos.y=bof+5;
				}
			}
			
			Quaternion	q2;
			
 			q2 = Quaternion.LookRotation(CurrentTarget - pos);
  			// Bending the heading 30% toward the target after each point curves the beam onto it.
  			q=Quaternion.Lerp(q,q2,0.3f);
			
		}
	}
	
}
