/*
 * Fades in a cave light model and its child Light the first time it comes near the camera, and
 * turns the whole object off once hero progression passes the light's end point. Awake wraps the
 * object in a ChangeShaderCollider and caches the Light's values; Init must run before Update to
 * set the slot index and progression limit.
 */
using UnityEngine;

public class CaveLightScript : MonoBehaviour
{
	private int index;
	private float Radius;
	private Vector3 Center;
	public bool AppearWithFade=false;
	private bool FirstTime = false;
	private float alpha = 1.0f;
	private ChangeShaderCollider cs;
	private int Optim;
	private Light l;
	private float OriginalRange;
	private float OriginalIntensity;
	private Color OriginalColor;
	private Color DestColor;
	private float DestIntensity;
	void Awake()
	{
		cs = new ChangeShaderCollider(gameObject,"cavelight",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
		if (AppearWithFade)
		{
			cs.SetVisible(false);
			alpha = 0.0f;
		}
		else alpha = 1.0f;
		l = gameObject.GetComponentInChildren<Light>();
		OriginalRange = l.range;
		OriginalColor = DestColor = l.color;
		OriginalIntensity = DestIntensity = l.intensity;
	}


 	float Cpt = 0.0f;
	bool HerosHasLanded = false;
	int RomProgression;
	public void Init(int indx,int deb)
	{
		cs.ResetGlobalVar();
		index = indx;
		// Alternates 0 and 1 per instance, so each light updates on every other display frame.
		Optim = GameController.MultiOptimCpt++ & 1;
		if (AppearWithFade) l.range=0.0f;
		Cpt=0.0f;
		// Scaled by 1000 into the integer Update compares with Heros_Progression.
		RomProgression = (int)(1000.0f * GameController.CurrentStaticAndDynamic[index].endingPercentage);
	}
	
	void Update()
	{
		if ((GameController.VblCounter_Display & 1) == Optim) return;
		if (GameController.Heros_Progression>RomProgression)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		if (AppearWithFade==true)
		{
			if (alpha==0.0f)
			{
				Vector3 target = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
				// Fading starts once the light is less than 12000 units ahead and 6000 sideways in
				// camera space.
				if ((target.z<12000.0f) && (Mathf.Abs(target.x)<6000.0f))
				{
					cs.SetVisible(true);
					alpha=0.01f;
					cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1.0f,1.0f,1.0f,alpha), true);
				}
			}
			else
			{
			// Alpha grows 2 per real second, so the fade and the light range ramp take half a
			// second.
			alpha+=GameController.DeltaTimeFloatReal*2.0f;
			if (alpha>=1.0f)
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
				alpha=1.0f;
				AppearWithFade=false;
				l.range=OriginalRange;
			}
			else 
			{
				cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1.0f,1.0f,1.0f,alpha), true);
				l.range=OriginalRange*alpha;
			}
			}
		}
		else 
		{
			l.intensity = OriginalIntensity * GameController.LocalLanterneIntensity;
		}
	}
}
