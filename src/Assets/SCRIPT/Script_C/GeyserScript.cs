/*
 * Drives a hazard object that damages on contact and fires lava balls while it is ahead of the
 * camera. Awake reads the sphere collider's radius and centre. Init must run after Awake because
 * it scales that radius and sets the index that Update uses to look up this object's ending
 * percentage. Update runs only on every other display frame, chosen by the Optim parity. Each run,
 * the object deactivates past its ending, fades in once near the camera, or counts down to the
 * next shot. Contact sends the world-space sphere to the root of whatever touches it.
 */
using UnityEngine;

public class GeyserScript : MonoBehaviour
{
	int index;
	
	private float Radius;
	private Vector3 Center;
	public bool AppearWithFade = false;
	private bool FirstTime;
	private float alpha;
	private ChangeShaderCollider cs;
	private int Optim;
	private Vector3 Pos;
	private float Cpt;
	
	/// <summary>
	/// Walks up to the root transform so the message reaches the top-level object. The payload is
	/// world centre x, y, z, the scaled radius, then 0. Objects without a LevelOBJCollision
	/// receiver ignore it.
	/// </summary>
	private void OnTriggerStay (Collider other)
	{
		Transform t = other.transform;
		while( t.parent!=null )
		{
			t=t.parent;
		}
		
		float[] p = new float[5];
		
		Vector3 v = transform.TransformPoint(Center); // local -> global
		
		p[0]=v.x;
		p[1]=v.y;
		p[2]=v.z;
		p[3]=Radius;
		p[4]=0f;
		
		t.gameObject.SendMessage("LevelOBJCollision",p,SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Radius is multiplied by the largest axis of localScale. For example, scale (2, 5, 3) with a
	/// collider radius of 10 gives 50. Calling Init again multiplies the radius once more.
	/// </summary>
	public void Init(int indx, int deb)
	{
		cs.ResetGlobalVar();
		index = indx;
		// Takes alternately 0 or 1 from a shared counter, so consecutive instances update on
		// opposite frames.
		Optim = GameController.MultiOptimCpt++ & 1;
		Pos = transform.position;
		Cpt = 0;

		Vector3 v = transform.localScale;
		float f = v.x;
		if( v.y>f )
		{
			f=v.y;
		}
		if( v.z>f )
		{
			f=v.z;
		}
		Radius *= f;
		
		
	}
	
	
	
	private void Awake()
	{
		cs = new ChangeShaderCollider(this.gameObject,"rock",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		
		SphereCollider sp = GetComponentInChildren<SphereCollider>(); // search childs
		if (sp==null )
		{
			sp = GetComponent<SphereCollider>(); // search this object
		}
		if (sp!=null )
		{
			Radius = sp.radius;
			Center = sp.center;
		}
		else
		{
			// Without any sphere collider the radius falls back to 1 and the centre stays at the
			// local origin.
			Radius = 1;
		}
		if( AppearWithFade )
		{
			cs.SetVisible(false);
			cs.ActiveNoneCollider();
			alpha=0f;
		}
		else
		{
			alpha=1f;	
		}
	}

	private void Update ()
    {
		// Skips the frame when the display counter's low bit equals Optim, so each instance runs
		// on every second frame.
		if( (GameController.VblCounter_Display&1)==Optim )
		{
			return;
		}

		// endingPercentage is multiplied by 1000 to match the units of Heros_Progression.
		if( GameController.Heros_Progression>GameController.CurrentStaticAndDynamic[index].endingPercentage*1000 )
		{
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			if( AppearWithFade)
			{
				if( alpha==0f)
				{
					Matrix4x4 m = GameController.TheCamera.camera.transform.worldToLocalMatrix;
					Vector3 p = m.MultiplyPoint( transform.position );
					// Starts fading in once, in camera space, the object is less than 12000 along
					// the view axis and within 6000 sideways.
					if( p.z<12000 && Mathf.Abs(p.x)<6000 )
					{
						cs.SetVisible(true);
						alpha = 0.01f;
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1f, 1f, 1f, alpha), true);
					}
				}
				else
				{
					// Alpha rises at 2 per second of real time, so the fade from 0.01 to 1 takes
					// about half a second.
					alpha = alpha + GameController.DeltaTimeFloatReal*2;
					if (alpha >= 1f)
					{
						// When fully opaque, the original shader and normal colliders are
						// restored. AppearWithFade is cleared, so later frames take the firing
						// branch.
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, false);           
						alpha = 1f;
						AppearWithFade=false;
						cs.ActiveNormalCollider();
					}
					else
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1f, 1f, 1f, alpha), true);           
					}
				}
			}
			else
			{
				Matrix4x4 m = GameController.TheCamera.camera.transform.worldToLocalMatrix;
				// Uses the position captured in Init rather than the current transform position.
				Vector3 p = m.MultiplyPoint( Pos );
				if(p.z>=0)
				{
					Cpt += GameController.DeltaTimeFloat;
					if( Cpt>2f )
					{
						// The timer resets even when the hero conditions fail or the pool is
						// empty, so no shot is queued for later.
						Cpt = 0;
						if( GameController.TheHeroScript.Touchable && GameController.Heros_Energy>0 && !GameController.TheHeroScript.OnGround )
						{
							GameObject Sh = GameController.GetLavaBallFromPool();
							if( Sh!=null )
							{
								GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_laser_shoot, 1F, 1.5F);
								LavaBallScript s = Sh.GetComponent<LavaBallScript>();
								s.Init(Pos,transform.localScale.x*0.5f);
								Sh.SetActiveRecursively(true);
							}
						}
					}
				}
			}
		}

    }
	
	

}
