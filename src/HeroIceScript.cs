/*
 * Shows an ice shell that grows over the hero and follows the hero's Bassin transform. Init shows
 * the object and resets its shader helper. Update grows the scale to 0.7 and keeps the shell at
 * Offset in the Bassin's local space. Stop plays sounds, shakes the camera, breaks the mesh into
 * debris and resets Scale, so the next Init grows the shell again from zero.
 */
using UnityEngine;

public class HeroIceScript : MonoBehaviour
{
	float Scale;
	ChangeShaderCollider cs;
	public Vector3 Offset;
 
	void Awake ()
	{
		cs = new ChangeShaderCollider(gameObject,"ice",GetInstanceID(),ChangeShaderCollider.ShaderType.ORIGINAL,false);
	}
 
	public void Init()
	{
		gameObject.SetActiveRecursively(true);
		cs.ResetGlobalVar();	
		cs.SetVisible(true);	
		Offset = Vector3.zero;
 
	}
 
	public void Stop()
	{
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_explo, 1, 0.5f + Random.value * 0.5f);
		GameController.PlayExtra3D(transform.position, GameController.GCO.SOUND_glass, 0.8f,0.8f);
		GameController.TheCameraScript.SetCameraChoc3D(transform.position,3,3);
		Color c = Color.black;
		c.r = -1 ; //keep Original Color
		cs.ExplodeWithDebrisGeneratorGROUND(transform,GameController.HeroIceDebris,c);
			gameObject.SetActiveRecursively(false);
		Scale=0;
		Offset = Vector3.zero;
	}
 
	void Update ()
	{
		if (Scale<0.7f)
		{
		// Growing at 2 per second, the shell reaches its 0.7 cap in 0.35 seconds.
		Scale+=GameController.DeltaTimeFloat*2;
		if (Scale>0.7f){Scale=0.7f;}
		transform.localScale=new Vector3(Scale,Scale,Scale);
		}
		transform.position =  GameController.TheHeroScript.Bassin.transform.TransformPoint(Offset);
		transform.rotation = GameController.TheHeroScript.Bassin.transform.rotation;
	}
}
