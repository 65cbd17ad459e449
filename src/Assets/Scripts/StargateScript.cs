/*
 * Places a stargate on the level path, fades it in and out by camera depth, flickers its light
 * disc, and fires a hero booster once when the airborne hero flies through it. Awake caches the
 * camera, collider radius, the disc child, the light and the disc's base colour. Init then places
 * and resets the gate for a path percentage and hides it. Update reveals it when in range,
 * animates it and watches for the hero's pass, all from camera-space depth. Init has to run before
 * Update, because it sets the gate's progression value that Update compares against.
 */
using System;
using UnityEngine;

public class StargateScript : MonoBehaviour
{
    
    public float ZClippingNear;
    public float ZClippingFar = 10000.0f;
    public float ZDistanceFade = 1000.0f;

    public Vector3 AutoRotate = Vector3.zero;

    ChangeShaderCollider cs;

    bool visible = true;

    GameObject TheCamera;

    float Radius;
    int Progression;
    Quaternion TheQ;
    GameObject disc;
    Light light;
    float DelayBeforeLight;
    float ForceLight;
    float Rangle;
    Color Original;
    bool Used, IsGood;

    #region RECURSIVE GETCHILD
    /// <summary>
    /// Walks every Transform below this object, inactive ones included, and returns the first whose
    /// GameObject name matches exactly, or null when none does.
    /// </summary>
    GameObject GetChild(String name)
    {
        Component[] Childs;
        Childs = GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform Child in Childs)
        {
            if (Child.gameObject.name == name)
            {
                return Child.gameObject;
            }
        }
        return null;
    }
    #endregion

    

    void Awake()
    {
        // Built in Awake so that every later Init can reset it rather than build a new one.
        cs = new ChangeShaderCollider(gameObject, "stargate", GetInstanceID(), ChangeShaderCollider.ShaderType.ORIGINAL, false);


        TheCamera = GameController.TheCamera;

        SphereCollider TmpSphereCollider =GetComponentInChildren<SphereCollider>();
        if (TmpSphereCollider != null)
        {
            Radius = TmpSphereCollider.radius; 
        }else
        {
            // Without a sphere collider the radius falls back to 1.
            Radius = 1.0f;
        }

        // The disc and the light are used without null checks here and in Update, so the prefab
        // needs a child named GateLightening with a renderer and a Light somewhere below.
        disc = GetChild("GateLightening");
        light = GetComponentInChildren<Light>();
        light.enabled = false;
        // The base colour is kept so Update can scale it by the flash strength each frame.
        Original = disc.renderer.material.color;

    }

    public void Init(float percentage)
    {
        cs.ResetGlobalVar();

        // Stored on the same 0 to 1000 scale as the hero's progression; for example, 0.25 becomes
        // 250.
        Progression = (int)(percentage * 1000.0f);

        MovementPathData CurrentMoveData = new MovementPathData();


        Vector4 UpVector = Vector4.zero;
        CurrentMoveData.indexToLeftPathPlane = 0;
        GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref CurrentMoveData, percentage, 0);

        int choices = (UnityEngine.Random.Range(0, 512) % 3);
        // The start point is offset by minus half of each plane radius and then by a random share
        // of the full radius. With radiusX 200 this gives x anywhere from centre minus 100 to
        // centre plus 100.
        Vector3 Destination = CurrentMoveData.pathPlane.planeCenter;
        Destination.x -= CurrentMoveData.pathPlane.radiusX * 0.5f;
        Destination.y -= CurrentMoveData.pathPlane.radiusY * 0.5f;
        Destination.x += UnityEngine.Random.value * CurrentMoveData.pathPlane.radiusX * 1.0f;
        Destination.y += UnityEngine.Random.value * CurrentMoveData.pathPlane.radiusY * 1.0f;

        // Destination is passed by ref, so the path manager may move it before the terrain clamp.
        GameController.pathManager.CollidePathInfo(CurrentMoveData, ref Destination, ref UpVector,0.7f);



        TerrainScript TheTS = GameController.TheTerrainScript;
        if (TheTS != null)
        {
            float land = TheTS.GetBaseY(ref Destination);
            // Keeps the gate at least 150 units above the terrain base. With land at 40, a y of
            // 120 is raised to 190.
            if (Destination.y < ( land + 150.0f ))
            {
                Destination.y = ( land + 150.0f );     
            }
        }
        transform.position = Destination;

        // The rotation is also kept in TheQ, so the booster gets the gate's orientation.
        transform.rotation = TheQ = CurrentMoveData.pathPlane.localToWorldRotation;

        light.enabled = false;

        DelayBeforeLight = 1.0f;

        Used = false;
        IsGood = false;

        // Starts hidden. Update turns it visible only once the camera depth lies between the near
        // and far limits.
        cs.SetVisible(false);
        visible = false;
    }


    void Update()
    {
        // Gate position in camera space, with z as the depth in front of the camera.
        Vector3 coord = TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(gameObject.transform.position);
        if (coord.z < ZClippingNear)
        {
            // Once the gate is nearer than the near limit and the hero has passed its progression,
            // the whole hierarchy is deactivated, which also stops this Update.
            if (GameController.Heros_Progression > Progression)
            {
                // TOO MUCH NEAR
                gameObject.SetActiveRecursively(false);
                return;
            }
        }
        else if (coord.z > ZClippingFar)
        {
            // TOO FAR
            if (visible)
            {
                // Cancel ALL COLLIDER
                cs.ActiveNoneCollider();
                // SetInvisible
                // DO NOT Release
                cs.SetVisible(false);
                visible = false;
            }
        }
        else
        {
            if (!visible)
            {
                visible = true;

                cs.ActiveNormalCollider();
                cs.SetVisible(true);
            }
            if (visible)
            {
                float fullTime = GameController.DeltaTimeFloat;
                float Distance = ZClippingFar - coord.z;
                // The fade runs over the last ZDistanceFade units before the far limit. With the
                // defaults (10000 and 1000), z 9500 gives alpha 0.5, and any z up to 9000 gives
                // the opaque original shader.
                float Alpha = Distance / ZDistanceFade;
                if (Alpha >= 1.0f)
                {
                    cs.SetShader(ChangeShaderCollider.ShaderType.ORIGINAL, Color.white, false);
                }
                else
                {
                    cs.SetShader(ChangeShaderCollider.ShaderType.LITEDDIFFUSECOLORBLEND, new Color(1.0f, 1.0f, 1.0f, Alpha), true);
                }



                DelayBeforeLight -= fullTime;

                // A flash starts only when the gate is fully faded in and the delay has run out.
                // The next delay is a random 0 to 1 second.
                if ((DelayBeforeLight < 0.0f) && (Alpha >= 1.0f))
                {
                   
                    ForceLight = 4.0f;
                    DelayBeforeLight = UnityEngine.Random.value * 1.0f;
                }

                if (ForceLight > 0.0f)
                {
                    // During a flash the disc flips 180 degrees on Y on alternate display frames
                    // and gets a random roll around Z.
                    disc.transform.localRotation = Quaternion.Euler(new Vector3( 0.0f, 180*(GameController.VblCounter_Display&1),  UnityEngine.Random.value * 360.0f));
                    light.enabled = true;

                    // The flash strength decays by 12 per second, so a flash starting at 4 lasts
                    // about a third of a second.
                    ForceLight -= fullTime * 12.0f;
                    if (ForceLight < 0.0f)
                    {
                        ForceLight = 0.0f;
                        light.enabled = false;
                    }
                }

                // The disc colour is the base colour times the flash strength: black at 0, four
                // times as bright when a flash starts.
                disc.renderer.material.color = Original * ForceLight;

                // The capture test runs only until the gate is used, and only while the hero is
                // off the ground.
                if ((!Used) && (!GameController.TheHeroScript.OnGround))
                {
                    Vector3 CaptionVec = transform.position - GameController.TheHeros.transform.position;
                    // relative a la structure
                    CaptionVec = transform.InverseTransformDirection(CaptionVec);

                    // Gate minus hero, in the gate's own axes. While the gate lies 0 to 1000 units
                    // ahead, IsGood records whether the hero is inside the 50-unit window. When z
                    // leaves that range with IsGood set, the booster fires once with the gate's
                    // position, rotation and progression fraction.
                    if ((CaptionVec.z >= 0.0f) && (CaptionVec.z < 1000.0f))
                    {
                        if ((Mathf.Abs(CaptionVec.x) < 50.0f) && (Mathf.Abs(CaptionVec.y) < 50.0f) )
                        {
                            IsGood = true ;
                        }else
                        {
                            IsGood = false;
                        }
                    }else
                    {
                        if (IsGood)
                        {
                            Used = true;
                            GameController.TheHeroScript.Active_Booster(transform.position, TheQ, Progression/1000.0f);
                        }
                    }
                }
            }
        }
    }
}
