/*
 * Plays a short distortion effect that grows, fades and then switches itself off, drawn with
 * copies of its material that sample the camera's two render textures. Init places it and points
 * each copy at one texture. Update keeps asking the camera for render textures, moves the effect,
 * and runs a 0-to-1 counter that drives scale and distortion. Bit 4 of the type keeps the effect
 * at a fixed offset from the camera, and bit 2 keeps the rotation given to Init instead of facing
 * the camera.
 */
using UnityEngine;

public class HeatWaveScript : MonoBehaviour
{
 
	/// <summary>
	/// Two copies of the shared material, one per camera render texture, so Update can switch
	/// between them without changing the shared asset.
	/// </summary>
	Material[] RTmat = new Material[2];
	float Scale1;
	float Scale2;
	float Cpt;
	bool needtexture;
	Quaternion theq;
	float Speed;
	Vector3 Slide;
	int TheType;
	Vector3 Offset;
 
	void Awake()
	{
		for (int i=0;i<2;i++){RTmat[i] = new Material(renderer.sharedMaterial);			}	 
	}
 
	void OnDestroy()
	{
		for (int i=0;i<2;i++){Object.Destroy(RTmat[i]);RTmat[i] = null;}
	}
 
	public void Init(Vector3 pos,Quaternion q,float s1,float s2,int t,float sp,Vector3 sli)
	{
		transform.position=pos;
		Scale1=s1;
		Scale2=s2;
		Cpt = 0;
		needtexture = true;
		renderer.enabled = false ;
		theq=q;
		Speed=sp;
		TheType=t;
		Slide=sli;
		Slide.y=0;
		// Stores where the effect sits relative to the camera, so Update can keep that gap as the
		// camera moves.
		if ((TheType&4)!=0){Offset = pos - GameController.TheCamera.transform.position;}
		for (int i=0;i<2;i++){RTmat[i].mainTexture = GameController.TheCameraScript.MyRenderTexture[i];}			
		gameObject.layer = 4 ;
		GameController.TheCameraScript.NeedRenderTexture = 4;	
		if ((TheType&2)!=0){transform.rotation=theq;}
	}
 
	void Update()
	{
		float DeltaTime = GameController.DeltaTimeFloat;
		Vector3 v =  transform.position;
		v+=Slide;
		if ((TheType&4)!=0){v = GameController.TheCamera.transform.position + Offset ;}
		transform.position =v;
		// The slide decays faster as Cpt grows; near the end of the effect it is almost zero.
		Slide = Vector3.Lerp(Slide,Vector3.zero,Cpt);
		GameController.TheCameraScript.NeedRenderTexture = 4;	
 
		// The renderer stays hidden until the camera has filled at least two render textures.
		if (GameController.TheCameraScript.RenderTextureCpt>=2)
		{
			if (needtexture)
			{
				needtexture=false;
				renderer.enabled = true ;
			}
 
			Material m = renderer.material;
			Object.Destroy(m);
			int curMat = (GameController.TheCameraScript.RenderTextureCpt & 1);
			// Picks the copy opposite the counter's parity: a counter of 5 gives 5&1=1, so copy 0
			// is used.
			curMat = 1 - curMat;
            renderer.material = RTmat[curMat];
		}	
 
		Cpt += (DeltaTime*Speed);
 
		// Cpt rises by Speed per second, so with Speed 2 the effect ends after about half a
		// second.
		if (Cpt>1){gameObject.SetActiveRecursively(false);return;}
		float s  = Mathf.Lerp(Scale1,Scale2,Cpt);
		// The distortion falls in a straight line from 50 at the start to 0 at the end.
		renderer.material.SetFloat("_BumpAmt", (1 - Cpt) * 50);
		transform.localScale=new Vector3(s,s,s);
		if ((TheType&2)==0){transform.rotation = Quaternion.LookRotation(
			GameController.TheCamera.transform.position - transform.position,
			GameController.TheCamera.transform.rotation * Vector3.up );}	
	}
}
