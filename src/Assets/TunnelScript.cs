/*
 * Draws a tunnel through Graphics.DrawMesh, including in the editor, but only while hero
 * progression lies between ProgressionStart and ProgressionEnd inclusive. One start mesh sits at
 * the object's transform, followed by Repetition copies of the repeat mesh, each stepped along the
 * object's local z axis. While the blinking light mode is in its off phase, the copies use a
 * darkened material.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TunnelScript : MonoBehaviour {
	
  public Material StartMaterial;
  public Material RepeatMaterial;
  private Material RepeatMaterialDark;
  public int ProgressionStart = 0;
  public bool LightMode = false;
  public bool LightModeRepeat = false;
  
  public Mesh StartTunnel;
  public Mesh RepeatTunnel;
  
  public float ZStepStart = 100.0f;
  public float ZStepBloc = 100.0f;
  public int Repetition = 4;
  public int ProgressionEnd = 1000;
  
  private int CAMERA_3D_LAYER_MASK = 19;

  void Awake() 
  {
	  // A copy of RepeatMaterial tinted 0.3 grey with the diffuse-colour shader, for the off phase
	  // of the blinking light.
	  RepeatMaterialDark = new Material(RepeatMaterial) as Material;
	  RepeatMaterialDark.color = new Color(0.3f,0.3f,0.3f,1.0f);
	  RepeatMaterialDark.shader = GameController.GCO.DiffuseColor_shader;
	  
	  if ( this.LightMode == true )
		  this.CAMERA_3D_LAYER_MASK = 6+8;
	  else
	  this.CAMERA_3D_LAYER_MASK = 19;
  }

  void Start() 
  {
  }
  
  
  void Update () 
  {
	  if ((GameController.Heros_Progression < ProgressionStart) || (GameController.Heros_Progression > ProgressionEnd)) 
		  return;

	  Vector3 pos = this.transform.position;
	  Quaternion rot = this.transform.rotation;
	  
	  // The steps are rotated so that the copies follow the object's orientation; with ZStepStart
	  // 100, ZStepBloc 100 and Repetition 4, copies sit at 100, 200, 300 and 400.
	  Vector3 StepS = rot*(new Vector3(0,0,ZStepStart));
	  Vector3 Step = rot*(new Vector3(0,0,ZStepBloc));
	  
	  
	  Matrix4x4 GlobalMatrix = Matrix4x4.TRS(pos,rot, Vector3.one);
	  Graphics.DrawMesh(StartTunnel, GlobalMatrix, StartMaterial, this.CAMERA_3D_LAYER_MASK);
	  
	  pos += StepS;
	  
	  Material RM;
	  if ((GameController.ModeClignoteLight == true) && (GameController.StatusClignoteLight == false))
		  RM = RepeatMaterialDark;
	  else
          RM = RepeatMaterial;
	  
	  int BDLayerMask;
	  if (LightModeRepeat)
		  BDLayerMask = 6+8;
	  else
	  BDLayerMask = 19;
	  
      for (int i=0; i < Repetition; i++)
	  {
		  // Only the translation column is overwritten, so every copy keeps the start mesh's
		  // rotation.
		  GlobalMatrix.m03 = pos.x;
		  GlobalMatrix.m13 = pos.y;
		  GlobalMatrix.m23 = pos.z;
		  Graphics.DrawMesh(RepeatTunnel, GlobalMatrix, RM, BDLayerMask );
		  pos += Step;
	  }
  }
  
  
}
