/*
 * Plays a lightning strike that lasts half a second of real time. Init puts it on a random locked
 * target or, if there is none, on a coin flip, or for a fake strike, at a random point in front of
 * the camera, then sets the ray height and fires shake, sound, debris and smoke. Update freezes
 * while the game is paused, flickers and jitters the ray, adds a radius-200 virtual collision on
 * its fifth frame unless the strike is fake, and deactivates the object when time runs out.
 */
using UnityEngine;

public class RayStrickScript : MonoBehaviour {
	
	Light l;
	LineRenderer lr;
	
	Vector3	CenterPos;
	
	float OriginalLightRange;
	Color originalLightColor;
	
	Color	RayStart;
	Color	RayEnd;

	public Color OriginalStart;		
	public Color OriginalEnd;

	void Awake()
	{
		lr = GetComponent<LineRenderer>();
		l=GetComponentInChildren<Light>();
		
		// Initial range and colour, restored by every Init.
		OriginalLightRange=l.range;
		
		originalLightColor=l.color;
		lr.enabled=false;
		l.enabled=false;
		
		
		VCs=null;
		VC=null;
	}

	
	/// <summary>
	/// Cpt is remaining life in seconds; Cpti counts frames since Init.
	/// </summary>
	float	Cpt;
	int		Cpti;
	
		
	public	void	Init(bool fake)
	{
		Cpt=0.5f;
		Cpti=0;
		l.range=OriginalLightRange;
		l.color=originalLightColor;
		
		l.enabled=true;
		lr.enabled=true;
			
		IsFake=fake;
		
		Vector3 origin=Vector3.zero;
		
		if (GameController.MissileLockSystem.GetTargetRandom(ref origin,GameController.TheHeros.transform.position,1500)==false || (Random.value>0.5f) || IsFake==true)
		{
			
			Quaternion q = GameController.TheHeroScript.pathData.pathPlane.localToWorldRotation;
			float	Sx;
			Vector3	PlaneC;
			
			Sx=GameController.TheHeroScript.pathData.pathPlane.radiusX;
			PlaneC=GameController.TheHeroScript.pathData.pathPlane.planeCenter;
			
			// Camera-space offset: x ±200, y -500 to 200, z 40 to 400, then lifted to at least
			// ground height.
			origin=GameController.TheCamera.transform.TransformPoint(new Vector3(Random.Range(-200,200),Random.Range(-500,200),Random.Range(40,400)));
		
			if (GameController.TheTerrainScript!=null)
			{
				float	bof;
				
				bof=GameController.TheTerrainScript.GetBaseY(ref origin);
				
				if (origin.y<bof)
				{
					origin.y=bof;
				}
			}
		}
		
		
		transform.position=origin;
		CenterPos=origin;
		
		float	heightRay;
		
		Vector3	cpos;
		
		cpos=GameController.TheCamera.transform.position;
		// The ray reaches 400 above the camera with a minimum of 400: camera at 100 and origin at
		// 50 give 450.
		heightRay=(cpos.y+400-CenterPos.y);
		if (heightRay<400) heightRay=400;
		lr.SetPosition(1,new Vector3(0,heightRay,0));
					
		
		
		
		
		GameController.TheCameraScript.SetCameraChoc3D(origin,3,3);
		
		
		GameController.PlayExtra3D(origin,GameController.GCO.SOUND_explo,1,0.5f+Random.value*0.5f);
		GameController.InsertNewExploDebris(origin,0.5f);
		
		GameController.myStructManager.insert_smoke(origin,1.0f+Random.value*2,Vector3.zero,Random.value*50,1);
		
		RayStart=OriginalStart;
		RayEnd=OriginalEnd;
		
		GameController.MainLight.light.color=Color.black;
		

		VC=null;
		VCs=null;
		
		VirtualCollisionTimeoutCpt=0;
	}
	
	GameObject	VC;
	VirtualCollisionScript	VCs;
	int VirtualCollisionTimeoutCpt;
	
	bool	IsFake;
	
	/// <summary>
	/// Borrows a pool collision on first use and gives up quietly if none is free; each call
	/// re-runs it and sets the release countdown to 2.
	/// </summary>
	void	SetVirtualCollision(Vector3 pos,float radius)
	{
		if (VC==null)
		{
			VC=GameController.GetVirtualCollisionFromPool();
			if (VC==null) return;
			VCs=VC.GetComponent<VirtualCollisionScript>();
			VC.SetActiveRecursively(true);
			VCs.Init(BaseObject.ObjectType.ROCK,pos,radius,926,0,-1,-1,1.0f);
			
		}
		VCs.Run(pos,radius,true);
		VirtualCollisionTimeoutCpt=2;
		
	}
	
	/// <summary>
	/// Counts down the timeout and returns the collision at 0; now forces immediate release.
	/// </summary>
	void	ReleaseVirtualCollision(bool now)
	{
		if (VirtualCollisionTimeoutCpt>0 || now==true)
		{
			VirtualCollisionTimeoutCpt--;
			if (now==true) VirtualCollisionTimeoutCpt=0;
			
			if (VC!=null && VirtualCollisionTimeoutCpt==0)
			{
			
				VCs.Stop();
				VCs=null;
				VC.SetActiveRecursively(false);
				VC=null;
			}	
		}	
	}
	
	void Update () 
	{
		float	deltaNormal;
		
		// Real delta time drives the lifetime.
		deltaNormal=GameController.DeltaTimeFloatReal;
		
		
		if (PauseScript.PauseStatus>0) return;
		
		Cpt-=deltaNormal;
		
		if (Cpt<=0)
		{
			ReleaseVirtualCollision(true);
			gameObject.SetActiveRecursively(false);
			return;
		}
		Cpti++;
		
		// Cpti equals 5 only once, so the collision is created a single time.
		if (Cpti==5 && IsFake==false)
		{
			SetVirtualCollision(CenterPos,200);
		}
		
		// Odd frames draw the ray white, even frames in its colours; every fourth frame also
		// rescales the texture, jitters the position by ±10 and adds smoke.
		if ((Cpti & 1)==0)
		{
			lr.SetColors(RayStart,RayEnd);
		}
		else
		{
			lr.SetColors(new Color(1,1,1,1),new Color(1,1,1,1));
		}
		
		if ((Cpti & 3)==0)
		{
			lr.material.SetTextureScale("_MainTex" , new Vector2(1.0f+Random.value*1, 1));
	
						

			RayStart=OriginalStart;
			RayEnd=OriginalEnd;
			transform.position=CenterPos+(new Vector3(Random.Range(-10,10),Random.Range(-10,10),Random.Range(-10,10)));
			
			GameController.myStructManager.insert_smoke(transform.position,(1.0f+Random.value*2)*0.5f,Vector3.zero,Random.value*50,1);
			
		}

	}
}
