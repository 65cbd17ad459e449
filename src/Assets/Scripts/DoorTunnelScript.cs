/*
 * Draws two door meshes every frame with Graphics.DrawMesh, pushed apart sideways by State. It
 * also keeps a pooled virtual collision at the door while the door should block. Outside the
 * ProgressionStart–ProgressionEnd range it hands the collision back and draws nothing. When the
 * hero is off the ground and past ActivationStart the doors start opening, and State grows by
 * Speed per second up to MaxOuverture. On the ground or in boss mode they are drawn shut and the
 * collision is kept alive.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class DoorTunnelScript : MonoBehaviour {

	public Material DoorMaterial;
	public Mesh DoorLeft;
	public Mesh DoorRight;
	public int ProgressionStart;
	public int ProgressionEnd = 1000;
	public int ActivationStart = 1000;
	public float MaxOuverture = 100;
	public float Speed = 1;
	
	private GameObject VC;
	private VirtualCollisionScript VCs;
	private Material RepeatMaterialDark;
	
	
	public float State;
	private float NeedActiveCollision;
	public bool LightMode;
	int CAMERA_3D_LAYER_MASK = ((1 << 0) | (1 << 1) | (1 << 4));
	
	// Use this for initialization
	void Awake() {
		RepeatMaterialDark = new Material(DoorMaterial);
		RepeatMaterialDark.shader = GameController.GCO.DiffuseColor_shader;
		RepeatMaterialDark.color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		// The layer mask passed to DrawMesh depends on LightMode.
		if (LightMode) CAMERA_3D_LAYER_MASK = (1 << 1) | (1 << 2) | (1 << 3);
		else {
			CAMERA_3D_LAYER_MASK = (1 << 0) | (1 << 1) | (1 << 4);
		}
		VC = null;
		VCs = null;
		State = 0;
		NeedActiveCollision = 0;
	}
	
	// Update is called once per frame
	void Update() {
		if (GameController.Heros_Progression < ProgressionStart || GameController.Heros_Progression > ProgressionEnd) {
			if (VC != null) {
				VC.SetActiveRecursively(false);
				VC = null;
				VCs = null;
			}
			return;
		}
		bool OG = GameController.TheHeroScript.OnGround;
		Vector3 cp = transform.position;
		Quaternion cr = transform.rotation;
		float df = GameController.DeltaTimeFloat;

		if (State > 0.0f && !OG) {
			if (State < MaxOuverture) {
				State = State + (df * Speed);
			}
		} else {
			// Refills the collision timer to one second whenever the doors are not opening;
			// because it decays by df, the collision lasts about a second after opening starts.
			NeedActiveCollision = 1.0f;
			if (!OG && GameController.Heros_Progression > ActivationStart) {
				State = 0.01f;
				GameController.PlayExtra3D(cp, GameController.GCO.SOUND_door, 1, 1);
			}
		}
		Vector3 Offset_Left;
		Vector3 Offset_Right;

		if (!OG && !GameController.TheHeroScript.ModeBoss) {
			Offset_Left = cr * new Vector3(-State, 0.0f, 0.0f);
			Offset_Right = cr * new Vector3(+State, 0.0f, 0.0f);
		} else {
			Offset_Left = cr * new Vector3(+0.0f, 0.0f, 0.0f);
			Offset_Right = cr * new Vector3(+0.0f, 0.0f, 0.0f);
			NeedActiveCollision = 1.0f;
		}
		Matrix4x4 mleft = Matrix4x4.TRS(cp + Offset_Left, cr, Vector3.one);
		Matrix4x4 mright = Matrix4x4.TRS(cp + Offset_Right, cr, Vector3.one);
		Material my_material;

		// The darkened copy is drawn while blink mode is on and the light status is off.
		if (GameController.ModeClignoteLight && !GameController.StatusClignoteLight) {
			my_material = RepeatMaterialDark;
		} else {
			my_material = DoorMaterial;
		}
		Graphics.DrawMesh(DoorLeft, mleft, my_material, CAMERA_3D_LAYER_MASK);
		Graphics.DrawMesh(DoorRight, mright, my_material, CAMERA_3D_LAYER_MASK);

		if (NeedActiveCollision > 0) {
			NeedActiveCollision = NeedActiveCollision - df;
			if (NeedActiveCollision < 0) {
				NeedActiveCollision = 0;
			}
		}

		if (NeedActiveCollision > 0) {
			if (VC == null) {
				VC = GameController.GetVirtualCollisionFromPool();
				// No free pooled collision; the next frame tries again.
				if (VC == null) return;
				VCs = VC.GetComponent<VirtualCollisionScript>();
				VC.SetActiveRecursively(true);
				VCs.Init(16384u, cp, 200, 0, 0, -1, -1, 1.0f);
			}
			if (VC != null) {
				VCs.Run(cp, 300.0f, true);
			}
		} else {
			if (VC != null) {
				VC.SetActiveRecursively(false);
				VC = null;
				VCs = null;
			}
		}
	}
}
