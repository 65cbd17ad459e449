/*
 * Runs a static level object that reports its world-space collision sphere to anything staying in
 * its trigger, can fade itself in when the camera gets close, and deactivates once the hero's
 * progression passes its entry's ending percentage or a boss introduction starts. Awake reads the
 * sphere collider and sets up the shader helper. Init must follow it, since Init scales the radius
 * Awake read and assigns the entry index and the frame parity that Update uses.
 */
using UnityEngine;

public class StaticOBJOnlyScript : MonoBehaviour
{
    int index;

    float Radius;
    Vector3 Center;

    public bool AppearWithFade;
    public bool DeleteOnBoss;
    bool FirstTime;
    float alpha;

    ChangeShaderCollider cs;

    int Optim;
    /// <summary>
    /// While another collider stays in the trigger, climbs to that collider's topmost parent and
    /// sends it LevelOBJCollision with five floats: world centre x, y and z, the scaled radius, and
    /// 0. Roots without a handler ignore the message.
    /// </summary>
    void OnTriggerStay(Collider other)
    {

        Transform RootBase = other.transform;

        while (RootBase.parent)
        {
            RootBase = RootBase.parent;
        }

        float[] tmpInfo = new float[5];


        Vector3 res = transform.TransformPoint(Center);

        tmpInfo[0] = res.x;
        tmpInfo[1] = res.y;
        tmpInfo[2] = res.z;
        tmpInfo[3] = Radius;
        tmpInfo[4] = 0.0f;


        RootBase.gameObject.SendMessage("LevelOBJCollision", tmpInfo, SendMessageOptions.DontRequireReceiver);

    }

    public void Init(int indx, int deb)
    {
        cs.ResetGlobalVar();

        index = indx;

        // The shared counter is post-incremented, so successive Init calls alternate between 0 and
        // 1 and the objects are split across the two frame parities.
        Optim = ( GameController.MultiOptimCpt++) & 1;

        Vector3 ls = transform.localScale;
        float maxlocalscale = ls.x;
        if (ls.y > maxlocalscale){maxlocalscale = ls.y;
        }if (ls.z > maxlocalscale){maxlocalscale = ls.z;}
        // Radius is scaled by the largest axis: scale (2, 5, 3) turns radius 1 into 5. Each Init
        // call multiplies it again.
        Radius *= maxlocalscale;
    }

    #region Awake

    void Awake()
    {
        cs = new ChangeShaderCollider(gameObject, "rock", GetInstanceID(), ChangeShaderCollider.ShaderType.LITEDDIFFUSE ,false);
        SphereCollider TmpSphereCollider = GetComponentInChildren<SphereCollider>();
        if (TmpSphereCollider == null)
        {
            TmpSphereCollider = GetComponent<SphereCollider>();
        }
        if (TmpSphereCollider != null)
        {
            Radius = TmpSphereCollider.radius;
            Center = TmpSphereCollider.center;
        }else
        {
            Radius = 1.0f;
        }

        // A fade-in object starts hidden and without colliders. Alpha 0 marks that it is still
        // waiting for the camera.
        if (AppearWithFade)
        {
            cs.SetVisible(false);
            cs.ActiveNoneCollider();
            alpha = 0.0f;
        }
        else
        {
            alpha = 1.0f;
        }
    }
    #endregion

    void Update()
    {
        // Skips the frames whose parity equals Optim, so the rest of this method runs every second
        // display frame.
        if ((GameController.VblCounter_Display & 1) == Optim)
        {
            return;
        }

        // Both sides are on the 0 to 1000 scale. An ending percentage of 0.4 deactivates the
        // object once progression exceeds 400.
        if (   GameController.Heros_Progression > ( GameController.CurrentStaticAndDynamic[index].endingPercentage * 1000.0f )   )
        {
            gameObject.SetActiveRecursively(false);
        }else
        {
            if (DeleteOnBoss)
            {
                if (GameController.TheHeroScript.Etat == HeroScript.StateRobot.ETAT_ROBOT_INTRODUCTION_BOSS)
                {
                    gameObject.SetActiveRecursively(false);
                    return;
                }
            }

            if (AppearWithFade)
            {
                if (alpha == 0.0f)
                {
                    Vector3 coord = GameController.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
                    // Reveals the object once its camera depth is under 12000 (negative depth
                    // included) and its sideways offset is within 6000.
                    if ((coord.z < 12000.0f) && (Mathf.Abs(coord.x) < 6000.0f  ))
                    {
                        cs.SetVisible(true);
                        alpha = 0.01f;
                       cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1, 1, 1, alpha), true);
                    }
                }
                else
                {
                    // Uses real frame time and rises 2 per second, so the fade takes about half a
                    // second. At 1 the object switches to the original shader, enables its
                    // colliders and clears AppearWithFade, so this block stops running.
                    alpha += GameController.DeltaTimeFloatReal * 2;
                    if (alpha >= 1.0f)
                    {
                        cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, new Color(1, 1, 1, 1));
                        alpha = 1;
                        AppearWithFade = false;
                        cs.ActiveNormalCollider();
                    }
                    else
                    {
                        cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1, 1, 1, alpha), true);
                    }
                }
            }
        }
    }
}
