/*
 * Builds, in Awake, a flat grid mesh of NbVertex by NbVertex vertices covering TX by TZ around the
 * object's origin, with UVs from 0 to 1. Each frame it draws the mesh with the object's position
 * and rotation on layer 9, unless the object lies far outside a box in the main camera's view
 * space.
 */
using UnityEngine;


[ExecuteInEditMode()]
public class WaterScript : MonoBehaviour {
	
    public int NbVertex = 3;
    public int TX = 100;
    public int TZ = 100;
    private Mesh m;
    
    public Material material;
  
  
	const int CAMERA_3D_LAYER_MASK = 9;
	private Matrix4x4 GlobalMatrix;
	private GameObject TheCamera;



	void Awake() 
  {
      // NbVertex must be at least 2, because both the positions and the UVs divide by NbVertex -
      // 1.
      Vector3[] verts = new Vector3[this.NbVertex*this.NbVertex];
      Vector2[] UVs = new Vector2[this.NbVertex*this.NbVertex];
	
      int nbouedge = this.NbVertex-1;
	
	  int [] triangles = new int[nbouedge*nbouedge*6];
	
      int x  = 0 ;
      int z  = 0 ;
      int i = 0;
	  float dz = 0;
	  
      m = new Mesh();
        
	  for (z=0;z<this.NbVertex;z++)
	  {
		  // Integer maths: with NbVertex 3, TV is 0, 512 and 1024, giving V values of 0, 0.5 and
		  // 1.
		  int TV = (1024*z)/(NbVertex-1);
		  
		  // Rows run from +TZ/2 down to -TZ/2 using integer division; with TZ 100 and NbVertex 3
		  // this gives 50, 0 and -50, and the edge rows are forced to the exact bounds.
		  dz = TZ/2-(this.TZ*z)/(this.NbVertex-1);
		  if (z==0) dz= TZ/2; 
		  if (z==NbVertex-1) dz = -TZ/2;


		  for (x=0;x<this.NbVertex;x++)
		  {
			  int TU = (1024*x)/(NbVertex-1);
			  int dx = -TX/2+(this.TX*x)/(this.NbVertex-1);
			  if (x==0) dx=-TX/2;
			  if (x==NbVertex-1) dx = TX/2;
			  
			  verts[i] = new Vector3(dx, 0.0f, dz);
			  UVs[i].x = TU/1024.0f;
			  UVs[i].y = TV/1024.0f;
			  
			  i++;
		  }
		  
		  // Update relies on this lookup; with no object tagged MainCamera, TheCamera stays null.
		  this.TheCamera = GameObject.FindWithTag("MainCamera");
	  }
	  
	  i = 0;
	  int trip = 0;
   
	  // Each quad gets two triangles, and the extra trip++ at the end of a row skips that row's
	  // last vertex. With NbVertex 3, the first quad gives (3,1,0) and (4,1,3).
	  for (z=0;z<nbouedge;z++)
      {
	      for (x=0;x<nbouedge;x++)
	  	 {
		     triangles[i+ 0] = trip+NbVertex; 
		     triangles[i+ 1] = trip+1;
		     triangles[i+ 2] = trip;

		  
		     triangles[i+ 3] = trip+NbVertex+1;
		     triangles[i+ 4] = trip+1; 
		     triangles[i+ 5] = trip+NbVertex;

		     i+= 6;
		     trip++;
	   	 } 
		 trip++;
	  }
      m.vertices = verts;
      m.triangles = triangles;
      m.uv = UVs;
      m.Optimize();
      m.RecalculateBounds();
        
       
  }
  
  void Update () 
  {
	  float forscreen;
	  Vector3 PosInViewSpace = this.TheCamera.camera.transform.worldToLocalMatrix.MultiplyPoint(this.transform.position);
	  // The larger of TX and TZ is used as a margin, and drawing is skipped beyond 32000 ahead,
	  // behind the camera, or more than 16000 to either side.
	  if (this.TX > this.TZ)
		  forscreen = this.TX;
	  else forscreen = this.TZ;
	  
	  if ((PosInViewSpace.z-forscreen) > 32000.0f) return;
	  if ((PosInViewSpace.z+forscreen) < 0) return;
	  if ((PosInViewSpace.x+forscreen) < -16000.0f) return;
	  if ((PosInViewSpace.x-forscreen) > 16000.0f) return;
	  
	  this.GlobalMatrix = Matrix4x4.TRS(this.transform.position, this.transform.rotation, Vector3.one);
	  Graphics.DrawMesh (m, this.GlobalMatrix,material, CAMERA_3D_LAYER_MASK);
  }
  
  
}
