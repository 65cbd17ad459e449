/*
 * Runs a pooled scenery object that stays hidden and without collider from Awake. It appears when
 * the camera nears, fades in, switches its collider by depth, may spin, and deactivates once hero
 * progression passes its entry's ending. Init must supply the CurrentStaticAndDynamic index before
 * Update runs. Any object touching the trigger has FrontOBJCollisionProcess sent to its root,
 * carrying the collider's centre height.
 */
using UnityEngine;

public class BuildingScript : MonoBehaviour
{
int index;
ChangeShaderCollider cs;
bool FirstTime=false;
float alpha=0;
public Vector3 AutoRotate=Vector3.zero;
/// <summary>
/// World y of the collider's bounds centre, read in Awake; 0 if there is no collider.
/// </summary>
float YCOL=0;
public bool IsRotating=false;
int Optim=0;

void OnTriggerStay(Collider other)
	{
	Transform t=other.transform;
	while (t.parent) t=t.parent;
	t.gameObject.SendMessage("FrontOBJCollisionProcess",YCOL,SendMessageOptions.DontRequireReceiver);
	}// --------------------------------------------------

//----------------------------------------------------------------
public void Init(int indx,int deb)
	{
	cs.ResetGlobalVar();
	index=indx;
	FirstTime=true;
   alpha=0;
	// Parity from a shared counter: Update skips frames of this parity, so successive buildings
	// alternate frames.
	Optim=GameController.MultiOptimCpt++ & 1;
	}// ---------------------------------------------------
//----------------------------------------------------------------
void Awake()
	{
	Collider col=GetComponent<Collider>();
	if ( col!=null)
	   {
		YCOL=col.bounds.center.y;
		}

	cs=new ChangeShaderCollider(gameObject,"bulding",GetInstanceID(),ChangeShaderCollider.ShaderType.LITEDDIFFUSE,false);
	cs.SetVisible(false);
	cs.ActiveNoneCollider();
	}// ---------------------------------------------------
//----------------------------------------------------------------
void Update()
	{

	if ( (GameController.VblCounter_Display&1)==Optim)
	  return;

	// The ending percentage is scaled by 1000 before being compared with Heros_Progression.
	if ( GameController.Heros_Progression>(GameController.CurrentStaticAndDynamic[index].endingPercentage*1000))
	   {
		gameObject.SetActiveRecursively(false);
		return;
		}

	// In camera space, z is depth ahead and x is sideways offset.
	Vector3  v=GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);

	// Revealed once it is within 12000 ahead and 6000 sideways; the fade restarts from 0.
	if ( FirstTime==true && v.z<12000 && Mathf.Abs(v.x)<6000)
	   {
		FirstTime=false;
		cs.SetVisible(true);
		alpha=0;
		}

	if ( FirstTime==false)
	   {
		if ( v.z>4000) cs.ActiveNoneCollider();
		else
			{
			cs.ActiveNormalCollider();
			if ( IsRotating==true) transform.Rotate(AutoRotate*GameController.DeltaTimeFloat);
			}

		// Alpha gains 2 per real second, so the fade lasts 0.5 s; beyond depth 8000 it settles on
		// lit diffuse instead of the original shader.
		alpha+=GameController.DeltaTimeFloatReal*2;
		if ( v.z>8000)
		   {
			if ( alpha>=1.0f) cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSE,Color.white,false);
			else cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1,1,1,alpha),true);
		   }
		else
		   {
			if ( alpha>=1.0f) cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL,Color.white,false);
			else cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND,new Color(1,1,1,alpha),true);
		   }

	   }
	}// ---------------------------------------------------
}// ----------------------------------------------------------------
