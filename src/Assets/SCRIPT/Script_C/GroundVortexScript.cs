/*
 * Plays a vortex effect that follows the hero. StartVortex takes a light from the pool, clears the
 * emitters and activates the object. Update then runs a state machine. In state 0, NowScale grows
 * to 1. State 1 holds for 6.5 seconds of real time. State 2 stops emission and releases three
 * expanding wave discs, while a pooled virtual collision sphere of radius 400 circles at a growing
 * radius. State 3 is idle after the object deactivates itself. ApplyScale pushes NowScale onto the
 * circle colours, the transform scale, the three emitters and the light. It scales from baselines
 * cached in Awake, so values never compound.
 */
using System;
using UnityEngine;

public class GroundVortexScript : MonoBehaviour
{
	/// <summary>
	/// Passed to Graphics.DrawMesh as the layer for the wave discs.
	/// </summary>
	private const int CAMERA_3D_LAYER_MASK = 19;

	public GameObject Circle1;
	public GameObject Circle2;
	public Material VFX_Circle_mat;
	public GameObject Ring1;
	public GameObject Ring2;
	public Mesh WaveMesh;
	public Material[] WaveMaterial = new Material[3];
	public Color[] WaveColor = new Color[3];
	
	private Vector3 OriginalScale;
	private Color OriginalColorMaterial;
	private float Ring1MinSize;
	private float Ring1MaxSize;
	private float Ring1VelocityScale;
	private float Ring2MinSize;
	private float Ring2MaxSize;
	private float Ring2VelocityScale;
	private float MinSize;
	private float MaxSize;
	private float VelocityScale;
	private float NowScale;
	private float Cpt;
	private float CptDisk;
	private int NbDisc;
	public int Etat;
	
	private GameObject TheLight=null;
	/// <summary>
	/// Per-instance copies, so setting the wave colour does not change the shared assets.
	/// </summary>
	private Material[] WaveMaterialCopy = new Material[3];
	/// <summary>
	/// Per-wave scale and brightness. A wave is drawn only while its brightness stays above 0.
	/// </summary>
	private float[] WaveScale = new float[3];
	private float[] WaveLight = new float[3];
	private Vector3 PosDisk;

	private GameObject VC = null;
	private VirtualCollisionScript VCs = null;
	private int VirtualCollisionTimeoutCpt;
	private float NextCollisionRadius;
	private float CollisionRadius;
	
	
	private void Awake()
	{
		// Awake must run before StartVortex. The object starts inactive until StartVortex enables
		// it.
		OriginalScale = transform.localScale*80f;
		OriginalColorMaterial = VFX_Circle_mat.color;
		Ring1MinSize = Ring1.particleEmitter.minSize*80f; // here is x80 scale how particle emmiter references are per meter
		Ring1MaxSize = Ring1.particleEmitter.maxSize*80f; // here is x80 scale how particle emmiter references are per meter
		Ring1VelocityScale = Ring1.particleEmitter.emitterVelocityScale*80f; // here is x80 scale how particle emmiter references are per meter
		Ring2MinSize = Ring2.particleEmitter.minSize*80f; // here is x80 scale how particle emmiter references are per meter
		Ring2MaxSize = Ring2.particleEmitter.maxSize*80f; // here is x80 scale how particle emmiter references are per meter
		Ring2VelocityScale = Ring2.particleEmitter.emitterVelocityScale*80f; // here is x80 scale how particle emmiter references are per meter
		MinSize = particleEmitter.minSize*80f; // here is x80 scale how particle emmiter references are per meter
		MaxSize = particleEmitter.maxSize*80f; // here is x80 scale how particle emmiter references are per meter
		VelocityScale = particleEmitter.emitterVelocityScale*80f; // here is x80 scale how particle emmiter references are per meter
		for(int i=0; i<3;i++)
		{
			WaveMaterialCopy[i] = new Material(WaveMaterial[i]);
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Scales everything linearly with NowScale. At 0.5, the circle colour, transform scale and
	/// particle sizes are halved.
	/// </summary>
	private void ApplyScale()
	{
		Circle1.renderer.material.color = OriginalColorMaterial*NowScale;
		Circle2.renderer.material.color = OriginalColorMaterial*NowScale;
		
		transform.localScale = OriginalScale*NowScale;
		Ring1.particleEmitter.minSize = Ring1MinSize*NowScale;
		Ring1.particleEmitter.maxSize = Ring1MaxSize*NowScale;
	    Ring1.particleEmitter.emitterVelocityScale = Ring1VelocityScale*NowScale;
		Ring2.particleEmitter.minSize = Ring2MinSize*NowScale;
		Ring2.particleEmitter.maxSize = Ring2MaxSize*NowScale;
	    Ring2.particleEmitter.emitterVelocityScale = Ring2VelocityScale*NowScale;
		particleEmitter.minSize = MinSize*NowScale;
		particleEmitter.maxSize = MaxSize*NowScale;
	    particleEmitter.emitterVelocityScale = VelocityScale*NowScale;

		if( TheLight!=null)
		{
			float f;
			// The light flickers at a random level between 0.2 and 1, then is scaled by NowScale.
			f = UnityEngine.Random.value;
			if( f<0.2f)
			{
				f=0.2f;
			}
			TheLight.light.color = Color.white * f * NowScale;
			
		}
	}
	
	public void StartVortex()
	{
		NowScale=0f;
		Etat=0;
		Cpt=0f;
	
		// Returns any light still held from a previous run before taking a new one. If the pool is
		// empty, the effect runs without a light.
		if( TheLight!=null )
		{
			TheLight.SetActiveRecursively(false);
		}
		TheLight = null;
		
		TheLight = GameController.GetLightFromPool();
	
		if( TheLight!=null )
		{
			TheLight.SetActiveRecursively(true);
			TheLight.light.intensity=4*2;//param
			TheLight.light.range = 3000*2;
			TheLight.transform.position = GameController.TheHeros.transform.position;
		}
		
		ApplyScale();
		Ring1.particleEmitter.ClearParticles();
		Ring2.particleEmitter.ClearParticles();
		particleEmitter.ClearParticles();
		Ring1.particleEmitter.emit=true;
		Ring2.particleEmitter.emit=true;
		particleEmitter.emit=true;
		
		for(int i=0; i<3;i++)
		{
			WaveScale[i] = 0f;
			WaveLight[i] = 0f;
		}
		
		gameObject.SetActiveRecursively(true);
		
	}
	
	//-----------------
	
	private void SetVirtualCollision(Vector3 pos, float radius)
	{
		if( VC==null )
		{
			VC = GameController.GetVirtualCollisionFromPool();
			if( VC==null ) return;
			VCs = VC.GetComponent<VirtualCollisionScript>();
			VC.SetActiveRecursively(true);
			VCs.Init(8192u,pos, radius, 956, 0f, -1, -1, 1f);
		}
		VCs.Run(pos, radius, true);		
		VirtualCollisionTimeoutCpt=10;

	}
	
	/// <summary>
	/// With now false, the countdown drops by one per call, and the object is released when it
	/// reaches 0. With now true, it is released immediately.
	/// </summary>
	private void ReleaseVirtualCollision(bool now)
	{
	
		if( VirtualCollisionTimeoutCpt>0 || now )
		{
			VirtualCollisionTimeoutCpt--;
			if(now)
			{
				VirtualCollisionTimeoutCpt=0;
				
			}
			if( VC!=null && VirtualCollisionTimeoutCpt==0 )
			{
				VCs.Stop();
				VCs=null;
				VC.SetActiveRecursively(false);
				VC = null;
			}
		}
	}
	


	//------------
	
	private bool DrawDisk(float tr)
	{
		bool DrawAtLeastOne=false;
		float MaxRadius=0f;
		for(int i=0; i<3;i++)
		{
			WaveLight[i]-=tr*0.1f;
			WaveScale[i]+=tr*4f;
			if( WaveLight[i]>0f )
			{
				DrawAtLeastOne=true;
				WaveMaterialCopy[i].color = WaveColor[i]*WaveLight[i];
				Vector3 v = transform.position;
				v.y=PosDisk.y;
				Matrix4x4 m = Matrix4x4.TRS(v, Quaternion.Euler(0, WaveLight[i]*360f, 0), new Vector3(WaveScale[i], 1f, WaveScale[i]));
				if( WaveScale[i]>MaxRadius )
				{
					MaxRadius = WaveScale[i];
				}
				Graphics.DrawMesh (WaveMesh, m, WaveMaterialCopy[i], CAMERA_3D_LAYER_MASK); 
			}
			else
			{
				WaveLight[i]=0f;
			}
		}
		
		MaxRadius=MaxRadius*30; // attention lié au mesh cylindre 30m
		
		// NextCollisionRadius only grows and caps how far the collision sphere may orbit. For
		// example, the largest scale 5 gives 150.
		if( MaxRadius>0f && MaxRadius>NextCollisionRadius )
		{
			NextCollisionRadius = MaxRadius;
		}
		
		
		if( CollisionRadius>0f )
		{
			Vector3 posc = transform.position;
			posc.y=PosDisk.y;
			// The angle is Cpt×360 degrees, converted using 3.14. Cpt runs from 0 to 1 twice per
			// second in state 2, so the sphere loops twice a second.
			posc.x = posc.x+ CollisionRadius*Mathf.Cos(Cpt*360f*3.14f/180f);
			posc.z = posc.z+ CollisionRadius*Mathf.Sin(Cpt*360f*3.14f/180f);
			SetVirtualCollision(posc, 400f);
		}
		
		return DrawAtLeastOne;
	}
	
	private void Update()
	{
		
		// While paused, neither timers, scale nor waves advance.
		if(PauseScript.PauseStatus>0){return;}
		float TR=GameController.DeltaTimeFloatReal;
		
		transform.position = GameController.TheHeros.transform.position ; // param
		if( TheLight!=null )
		{
			TheLight.transform.position = GameController.TheHeros.transform.position;
		}
		
		// Rotation speeds scale with NowScale, so the circles stop once state 2 sets it to 0.
		Circle2.transform.Rotate(Vector3.down * TR * (-80) * NowScale);//param
		Circle1.transform.Rotate(Vector3.up * TR * (600) * NowScale);//param
		
		
		switch(Etat)
		{
		case 0: //Activation
			// Growth of 0.3 per second takes about 3.3 seconds to reach full size.
			NowScale=NowScale+TR*0.3f; //param speed activation
			if( NowScale>1f )
			{
				NowScale=1f;
				Etat=1;
				Cpt=0f;
				CptDisk=0f;
				NbDisc=0;
				
			}
			ApplyScale();
			break;
		
		case 1: //effect
			Cpt+=TR;
			if (Cpt>6.5f) //param duration
			{
				Etat=2;
				Cpt=0;
				// Collapses every visual to zero and stops emission. The collision orbit starts at
				// radius 100 and the light goes back to the pool.
				NowScale=0f;
				ApplyScale();
				Ring1.particleEmitter.emit=false;
				Ring2.particleEmitter.emit=false;
				particleEmitter.emit=false;
				
				
				
				NbDisc=0;
				
				CollisionRadius = 100f;
				NextCollisionRadius = 100f;

				if( TheLight!=null )
								{
									TheLight.SetActiveRecursively(false);
									TheLight = null;
								}
				
			}
			break;
		case 2: //effect2
			CptDisk+=TR;
			Cpt +=TR*2f;
			if( Cpt>1f )
			{
				Cpt=0f;
				// The orbit grows by 200 every half second, but only while the result stays below
				// NextCollisionRadius.
				if( CollisionRadius+200f<NextCollisionRadius )
				{
					CollisionRadius+=200f;
				}
			}
			
			// A new wave is released every 0.3 seconds, up to three. The first one fixes the
			// height used for all discs and the collision. Starting scales are 1, 0.5 and about
			// 0.33.
			if( CptDisk>=0.3f ) // duration between wave
			{
				CptDisk-=0.3f;
				
				if( NbDisc<3 )
				{
					if( NbDisc==0 )
					{
						PosDisk = transform.position;
					}
					WaveLight[NbDisc] = 1f; //init
					WaveScale[NbDisc] = 1f/(1f+NbDisc); //init
					NbDisc++;
				}
			}
					
			
			// The effect ends only after all three waves are released and have faded. The object
			// then deactivates and frees the collision sphere at once.
			if( !DrawDisk(TR) && NbDisc==3) // ending
			{
				Etat=3;
				gameObject.SetActiveRecursively(false);
				ReleaseVirtualCollision(true);
			}
			
			break;
		case 3:
			break;
		}
		
	}
}
