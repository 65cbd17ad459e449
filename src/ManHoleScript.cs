/*
 * Drives a manhole that fades in as the camera nears. Once the grounded hero comes close, it
 * blinks red for a second and throws its "futa" child into the air. Etat holds the stage: 0
 * waiting, 1 blinking, 2 "futa" in flight, 3 landed and idle. While "futa" flies, a pooled virtual
 * collision follows it every frame, and it is deactivated and dropped when the flight ends or the
 * object retires. Init relies on Awake having built cs, and its index selects the
 * CurrentStaticAndDynamic entry that decides retirement.
 */
using UnityEngine;

public class ManHoleScript : MonoBehaviour
{
	int index;
	ChangeShaderCollider cs;
	bool FirstTime;
	float alpha;
	GameObject Futa;
	
	// pour mines
	
	int Etat;
	float Cpt;
	
	float Gravity;
	Vector3 Speed;
	
	bool IsVisible;
	
	bool			Offensive;
	
	GameObject		VC;
	VirtualCollisionScript	VCs;

    void OnBecameVisible()
    {
        IsVisible = true;
    }

    void OnBecameInvisible()
    {
        IsVisible = false;
    }

    /// <summary>
    /// Resets the fade-in so the object shows again once the camera is close enough; indx selects
    /// the entry whose endingPercentage retires this object.
    /// </summary>
    public void Init(int indx,int deb)
	{
		cs.ResetGlobalVar();
		index=indx;
		FirstTime=true;
		alpha=0;
		
		Offensive=false;
		VC=null;
	}
	
	void Awake()
	{
		Futa=GameController.GetChild(this.gameObject,"futa");
		// Starts hidden; Update shows it when it comes within range of the camera.
		cs=new ChangeShaderCollider(this.gameObject,"manhole",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		cs.SetVisible(false);
	}
	
    void Update()
	{
		float dt=GameController.DeltaTimeFloat;
		
		// endingPercentage is compared in thousandths of progression, so 0.5 retires the object
		// once Heros_Progression exceeds 500. The pooled collision is released before the object
		// deactivates itself.
		if(GameController.Heros_Progression>GameController.CurrentStaticAndDynamic[index].endingPercentage*1000)
		{
			if(VC) 
			{
				VC.SetActiveRecursively(false);
				VC=null;
			}
			this.gameObject.SetActiveRecursively(false);
		}
		else
		{
			Vector3 pts=GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(this.transform.position);
			// Shown once when within 12000 units ahead of the camera and 6000 to either side. It
			// then fades in over about one second as alpha accumulates DeltaTimeFloatReal.
			if(FirstTime && pts.z<12000 && Mathf.Abs(pts.x)<6000)
			{
				FirstTime=false;
				cs.SetVisible(true);
				alpha=0;
			}
			if(!FirstTime && Etat==0)
			{
				alpha+=GameController.DeltaTimeFloatReal;
				if(alpha>=1.0f)
				{
					alpha=1;
					cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
				}
				else
				{
					cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1,1,1,alpha),true);
				}
			}		
			// DE MEME DANS ITEM GROUND
			switch(Etat)
			{
			case	0:
				if(IsVisible && GameController.Heros_CanShoot && GameController.TheHeroScript.OnGround)
				{
					Vector3 d=this.transform.position-GameController.TheHeros.transform.position;
					Vector3 s=GameController.TheHeroScript.Speed;
					d.y=0;
					// The trigger radius grows with the hero's speed, measured on the ground
					// plane: at speed 120 the hero sets it off within 200 units.
					if(d.magnitude<(80+s.magnitude))
					{
						Cpt=0;
						Etat=1;
					}
				}
				break;
			case 	1:
				{
					Cpt+=dt;
					// Alternates the normal and red shader every display frame for one second of
					// game time.
					if((GameController.VblCounter_Display&1)==0)
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
					}
					else
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.FLATCOLOR,Color.red,false);
					}
					if(Cpt>1)
					{
						// Gravity is the vertical speed of "futa": it starts at 256 upward and
						// loses 256 per second, so the rise peaks after one second. The horizontal
						// speed is random, at most 10, and decays towards zero.
						Gravity=256;
						Etat=2;
						Speed=Random.onUnitSphere*5*2;
						Speed.y=0;
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLOR,new Color(0.2f,0.2f,0.2f),true);
						Cpt=0;
						GameController.myStructManager.insert_light(Futa.transform.position+new Vector3(0,0,10),1.0f,0.3f,0.06f,4,300,1.0f);
						GameController.myStructManager.insert_explosion(Futa.transform.position+new Vector3(0,0,10),0.3f,Vector3.zero);
						GameController.PlayExtra3D(Futa.transform.position,GameController.GCO.SOUND_explo,1.0f,0.5f+Random.value*0.5f);
						GameController.TheCameraScript.SetCameraChoc3D(Futa.transform.position,2.0f,2.0f);
						Offensive=true;
					}
				}
				break;
			case 	2:
				Vector3 p=Futa.transform.position;
				Gravity-=256*dt;
				p+=Speed*dt;
				Speed=Vector3.Lerp(Speed,Vector3.zero,dt);
				p.y+=Gravity*dt;
				float basey=GameController.TheTerrainScript.GetBaseY(ref p);
				Futa.transform.Rotate(new Vector3(80,-90,0)*dt*2);
				// Lands only while falling, snapped 2 units above the terrain height; state 3 then
				// does nothing more.
				if(p.y<=basey+2 && Gravity<0)
				{
					Offensive=false;
					p.y=basey+2;
					Futa.transform.rotation=Quaternion.identity;
					Etat=3;
					GameController.TheCameraScript.SetCameraChoc3D(p,2.0f,2.0f);
					GameController.PlayExtra3D(p,GameController.GCO.SOUND_choc,0.3f,1.0f);
					if(IsVisible)
					{
						for(int i=0;i<5;i++)
						{
							Vector3 v=Random.onUnitSphere;
							v.y=0;
							v*=5;
							GameController.myStructManager.insert_smoke(p+v,0.15f,Vector3.zero,5+(i*2),2);
						}
					}
				}
				Futa.transform.position=p;
				// Emits smoke at the hole every fourth display frame while visible.
				if(Cpt<1 && IsVisible && (GameController.VblCounter_Display&3)==0)
				{
					GameController.myStructManager.insert_smoke_color(this.transform.position,0.2f,0.3f,Vector3.zero,70,1,new Color(1,0.7f,0.3f,1),new Color(0,0,0,1));
				}
				break;
			case	3:
				break;
			}
			
			// Offensive is true only during the flight. The collision is taken from the pool on
			// first need; if the pool is empty, the rest of the frame is skipped and it retries
			// next frame.
			if(Offensive)
			{
				if(VC==null) 
				{
					VC=GameController.GetVirtualCollisionFromPool();
					if(VC==null) return;
					VCs=VC.GetComponent<VirtualCollisionScript>();
					VC.SetActiveRecursively(true);
					
					VCs.Init(Protagonist.HEROS,Futa.transform.position,30,389,0.0f,-1,-1,1.0f);
				}
				if(VC!=null) 
				{
					VCs.Run(Futa.transform.position,30,true);
				}
			}
			else if(VC)
			{
				VC.SetActiveRecursively(false);
				VC=null;
			}
		}
	}
}
