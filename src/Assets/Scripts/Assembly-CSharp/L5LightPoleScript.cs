/*
 * Places a light pole that deactivates once the hero's progression passes its ending percentage,
 * and that can start hidden and fade in when it comes near the camera. When the fade begins it
 * also takes a ray light from the dynamic pool and starts it with this pole's offsets and ending
 * percentage. Init must set index before Update reads CurrentStaticAndDynamic.
 */
using UnityEngine;

public class L5LightPoleScript : MonoBehaviour
{
	public Vector3 OffsetLight = Vector3.zero;

	public Vector3 OffsetRay = Vector3.zero;

	public bool AppearWithFade;

	private int index;

	private bool FirstTime;

	private float alpha;

	private ChangeShaderCollider cs;

	private int Optim;

	public void Init(int indx, int deb)
	{
		cs.ResetGlobalVar();
		index = indx;
		// Poles alternate between 0 and 1 so that their work is spread across frames.
		Optim = GameController.MultiOptimCpt++ & 1;
	}

	private void Awake()
	{
		cs = new ChangeShaderCollider(base.gameObject, "lp", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE);
		if (AppearWithFade)
		{
			cs.SetVisible(false);
			alpha = 0f;
		}
		else
		{
			alpha = 1f;
		}
	}

	private void Update()
	{
		// Runs only on frames whose display counter parity differs from Optim.
		if ((GameController.VblCounter_Display & 1) != Optim)
		{
			if ((float)GameController.Heros_Progression > GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000f)
			{
				base.gameObject.SetActiveRecursively(false);
            }
			else if (AppearWithFade)
			{
				if (alpha == 0f)
				{
					// The fade starts once the pole lies within 12000 units in camera depth and
					// 6000 sideways.
					Vector3 vector = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(base.transform.position);
					if (vector.z < 12000f && Mathf.Abs(vector.x) < 6000f)
					{
						cs.SetVisible(true);
						alpha = 0.01f;
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1f, 1f, 1f, alpha));
						GameObject gameObject = GameController.FromDynamic(GameController.IndexRaylight, 8);
						if (gameObject != null)
						{
							RaylightScript component = gameObject.GetComponent<RaylightScript>();
							component.Init(base.transform.TransformPoint(OffsetRay), base.transform.TransformPoint(OffsetLight), 400f, base.transform.rotation, (int)(GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000f), 40f, 100f, 250f, new Color(0.8f, 1f, 1f, 1f), new Color(0.8f, 1f, 1f, 1f), new Color(0f, 0f, 0.4f, 1f), 8, true);
							gameObject.SetActiveRecursively(true);
						}
					}
				}
				else
				{
					// Alpha grows by twice the real frame delta on each frame that runs.
					alpha += GameController.DeltaTimeFloatReal * 2f;
					if (alpha >= 1f)
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, false);
						alpha = 1f;
						// Clearing AppearWithFade stops the fade branch once it is fully opaque.
						AppearWithFade = false;
					}
					else
					{
						cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1f, 1f, 1f, alpha));
					}
				}
			}
		}
	}
}
