/*
 * A beam weapon built from a LineRenderer and a Light on the same object, driven by an owner such
 * as LaserLauncherScript. SetWarmUp shows flickering charge sprites, Fire starts a beam that grows
 * at Speed until it reaches MaxSize, and Stop resets everything and returns the pooled collision
 * object. Busy reports a beam in flight through MaxSize > 0. Hits come from a pooled virtual
 * collision sphere and a terrain-height test, and AllTimeCollided reports them.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour {

	private LineRenderer lineRenderer;
	private Light l;
	public float SizeDisc = 1.0f;
	public float SizeFlare = 1.5f;
	private float CurrentSize = 0.0f;
	/// <summary>
	/// A value above 0 means a beam is in flight. Busy, Update and Stop all rely on this.
	/// </summary>
	private float MaxSize = 0.0f;
	private float Speed = 0.0f;
	/// <summary>
	/// Texture scroll offset for the line material, wrapped to the range 0 to 1.
	/// </summary>
	private float U = 0;
	public Color c1;
	public Color c2;
	
	bool Enabled = false;
	
	
	GameObject VC = null;
	VirtualCollisionScript VCs;
	
	
	bool AllTimeHasCollided = false;
	
	
	bool WarmUp = false;
		
	void Awake()
	{
		this.lineRenderer = this.GetComponent<LineRenderer>();
		this.l = this.GetComponent<Light>();
		lineRenderer.enabled = false;
		this.l.enabled = false;
		Enabled = false;
		CurrentSize = 0;
		MaxSize  = 0;
		AllTimeHasCollided = false;
		// Saved so Update can restore the full range after warm-up flicker scales it down.
		OriginalLightRange = l.range;
	}
	
	public bool Busy()
	{
		if (MaxSize>0.0f) return true;
		return false;
	}
	
	public void SetWarmUp(bool n)
	{
		WarmUp = n;
		this.l.enabled = n;
	}
	
	public bool AllTimeCollided()
	{
		return AllTimeHasCollided;
	}
	
	/// <summary>
	/// `max` is the final length, `sp` the growth in units per second, and `force` is handed to the
	/// collision sphere. If the pool is empty, VC and VCs stay null and only the terrain test can
	/// end the beam.
	/// </summary>
	public void Fire(float max, float sp,int force, bool IsIce)
	{
		CurrentSize = 0;
		MaxSize = max;
		Speed = sp;
		U = 0;
		AllTimeHasCollided = false;
		lineRenderer.SetVertexCount(20);
		VC = GameController.GetVirtualCollisionFromPool();
		if (VC!=null) VC.SetActiveRecursively(true);
		if (VC!=null) VCs = VC.GetComponent<VirtualCollisionScript>(); else VCs = null;
		if (VCs!=null) 
		{
			VCs.Init(4096, transform.position, 1.0f, force,4.0f ,-1,-1,0.0f);
			VCs.SetIce(IsIce);
		}
		
		
	}
	
	/// <summary>
	/// Called by the owner and by Update itself when the beam reaches full length. It also returns
	/// the pooled collision object.
	/// </summary>
	public void Stop()
	{
		CurrentSize = 0;
		MaxSize = 0;
		Speed = 0.0f;
		U = 0;
		lineRenderer.enabled = false;
		
		l.enabled = false;
		WarmUp = false;
		Enabled = false;
		
		if (VCs) VCs.Stop();
		if (VC) VC.SetActiveRecursively(false);
		VCs = null;
		VC = null;
		
	}
	
	
	float OriginalLightRange = 0;
	void Update () {
		
	
		float DeltaTime = GameController.DeltaTimeFloat;
	
		// While idle or paused, only the warm-up effect is drawn. alpha2 = (random + 1) / 4 lies
		// between 0.25 and 0.5 and scales the light range and sprite sizes.
		if (MaxSize<=0.0f || PauseScript.PauseStatus>0)
		{
			if (WarmUp)
			{
				GameController.SpriteEffect.SetRenderingParametersIndex(1);
				
				float alpha2 = UnityEngine.Random.value;
				alpha2++;
				alpha2/=4.0f;
				
				l.range = OriginalLightRange*alpha2;
				l.transform.position = transform.position;
				Vector3 dpos = transform.TransformPoint(new Vector3(0,0,UnityEngine.Random.value*10.0f));
				if (SizeDisc>0.0f) GameController.SpriteEffect.Insert3DSprite(dpos, new Vector3(alpha2*SizeDisc,alpha2*SizeDisc,1), Color.Lerp(c1,c2,(float)alpha2), 1);
				float rotflare = UnityEngine.Random.Range(0,360);
				
				GameController.SpriteEffect.Insert3DSprite(dpos, new Vector3(alpha2*SizeFlare,alpha2*SizeFlare,1), Color.Lerp(c1,c2,(float)alpha2), rotflare, 11+GameController.VblCounter_Display%3);
			}
			
			return;
		}
		
		l.range = OriginalLightRange;
		
		lineRenderer.material.SetTextureOffset ("_MainTex", new Vector2(1.0f-U,0));
		
		// The texture scrolls at a fifth of the growth speed.
		U+=DeltaTime*Speed*0.2f;
		U %= 1.0f;
		
		CurrentSize+= DeltaTime*Speed;
		
		// The beam is drawn as 20 vertices spaced by a twentieth of the current length, and the
		// collision sphere radius is half that spacing. A 400-unit beam gives 20-unit steps and a
		// radius of 10.
		float dist = CurrentSize/ (float)20;
		float sizevirtualcollision = dist*0.5f;
		
		Vector3 lastvec = Vector3.zero;
		
		GameController.SpriteEffect.SetRenderingParametersIndex(1);
		
		for (int n = 0; n<19; n++)
		{
			lineRenderer.SetPosition(n,lastvec);
			float alpha2 = UnityEngine.Random.value;
			alpha2++;
			// Sprite size shrinks along the beam: (random + 1) * (40 - n) / 200 gives 0.2 to 0.4
			// at n = 0.
			alpha2 *= (40-n );
			alpha2/= 200;
						
			
			Vector3 dpos = transform.TransformPoint(lastvec+new Vector3(0,0,UnityEngine.Random.value*10.0f));
			
			
			// Only one vertex per frame is tested for collision, chosen by the frame counter
			// modulo 20, which spreads the cost over frames.
			if (n==( GameController.VblCounter_Display %  20))
			{
				if (VCs)
				{ 
					VCs.Run(dpos,sizevirtualcollision,true);
					AllTimeHasCollided = VCs.AllTimeCollided();
				}		
				
				if (GameController.TheTerrainScript!=null)
				{
			 		float baseY = GameController.TheTerrainScript.GetBaseY(ref dpos);
				 	if (dpos.y<baseY) 
					{
						// A test point below the terrain counts as a hit, just like a sphere
						// collision.
						AllTimeHasCollided = true;
					}
			 	}
			
			
			}
			
			// Disc sprites go on every other vertex, alternating odd and even vertices each frame.
			if (SizeDisc>0.0f && (n&1) == (GameController.VblCounter_Display & 1)) GameController.SpriteEffect.Insert3DSprite(dpos, new Vector3(alpha2*SizeDisc,alpha2*SizeDisc,1), Color.Lerp(c1,c2,(float)n/(float)20), 1);
			if (n==0) GameController.SpriteEffect.Insert3DSprite(dpos, new Vector3(alpha2*SizeFlare,alpha2*SizeFlare,1), Color.Lerp(c1,c2,(float)n/(float)20), 11+GameController.VblCounter_Display%3);
			
			
			lastvec.z+=dist;		
		}
		
		lineRenderer.SetPosition(19,lastvec);
		
		// The beam ends itself at full length. The line and light are switched on only once, on
		// the first frame of growth.
		if (CurrentSize>=MaxSize) 
			{
				Stop();
			} else
			{
				if (!Enabled)
				{
					lineRenderer.enabled = true;
					
					l.enabled = true;
						
					Enabled = true;
				}
			}
		
		
		
	}
}
