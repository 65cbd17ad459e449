/*
 * Draws a light-ray effect as a flat trapezoid grid mesh with a matching point light. Init sets
 * the light, rebuilds the mesh through MakeMesh and resets the fade. After that, Update brightens
 * the material from black to white and draws the mesh once per frame. The drawn rotation
 * alternates by frame parity between two stored rotations. The object deactivates itself once the
 * hero's progression passes the configured end.
 */
using UnityEngine;

public class RaylightScript : MonoBehaviour
{
	Light l;
	public Material mat;
	Material localmat;
	Mesh Grid;
	Vector3 ThePos;
	/// <summary>
	/// Index 0 is used on even display frames and index 1 on odd ones; both are equal unless Init
	/// is called with flip.
	/// </summary>
	Quaternion[] TheQ = new Quaternion[2];
	/// <summary>
	/// Fade factor from 0 to 1 that drives the material's grey level.
	/// </summary>
	float rayl;
	int ProgressionEnd = 1000;
	const int CAMERA_3D_LAYER_MASK = 9;
	
	void Awake()
	{
		l = gameObject.GetComponentInChildren<Light>();
		Grid = new Mesh();
		localmat = new Material(mat);
	}

	void MakeMesh( ref Mesh m, int NbVertex, float txhaut, float txbas, float ty, Color colorhaut, Color colorbas) 
	{
		// Builds NbVertex rows of NbVertex vertices; the divisions by NbVertex-1 need NbVertex of
		// at least 2. Row i sits at height lerp(0,ty) and has half-width lerp(txhaut,txbas). With
		// 4 vertices, row 1 uses t=1/3.
		Vector3[] newVertices = new Vector3[NbVertex*NbVertex];
		Vector2[] newUV = new Vector2[NbVertex*NbVertex];
		Color[] newCol = new Color[NbVertex*NbVertex];
		int NbQuadperColumnOrLine = NbVertex-1;
		int[] newTriangles = new int[NbQuadperColumnOrLine*NbQuadperColumnOrLine*2*3];
		int Idx=0;
		int i;

		for (i=0;i<NbVertex;i++)
		{
			float newy = Mathf.Lerp(0.0f,ty,i/(float)(NbVertex-1));
			float TX = Mathf.Lerp(txhaut,txbas,i/(float)(NbVertex-1));
			float TYTX = i/(float)(NbVertex-1);
			Color color = Color.Lerp(colorhaut,colorbas,i/(float)(NbVertex-1));
			int j;
			for (j=0;j<NbVertex;j++)
			{
				float newTYTX = j/(float)(NbVertex-1);
				float Newx = Mathf.Lerp(-TX,TX,j/(float)(NbVertex-1));
				newVertices[Idx] = new Vector3(Newx,newy,0.0f);
				// V runs from 1 on the first row to 0 on the last, so the texture's top maps to
				// the txhaut edge.
				newUV[Idx] = new Vector2(newTYTX,1-TYTX);
				newCol[Idx] = color;
				Idx++;
			}
		}

		Idx=0;
		int offset=0;
		// Each quad makes two triangles from its top-left vertex (offset) and the vertex below it
		// (offset+NbVertex). The extra offset++ after each row skips the last vertex, which starts
		// no quad. With 4 vertices there are 3x3 quads and 54 indices.
		for (i=0;i<NbQuadperColumnOrLine;i++)
		{
			for (int j=0;j<NbQuadperColumnOrLine;j++)
			{
				newTriangles[Idx+0+2]=offset+NbVertex;
				newTriangles[Idx+0+1]=offset+1;
				newTriangles[Idx+0+0]=offset;
				newTriangles[Idx+5]=offset+NbVertex+1;
				newTriangles[Idx+4]=offset+1;
				newTriangles[Idx+3]=offset+NbVertex;
				Idx+=6;
				offset++;
			}
			offset++;
		}
		m.vertices = newVertices;
		m.uv = newUV;
		m.colors = newCol;
		m.triangles = newTriangles;
		m.Optimize();
		m.RecalculateBounds();
	}
	
	public void Init(Vector3 p, Vector3 poslight, float range, Quaternion q, int end, float zoomx1, float zoomx2, float zoomy, Color lightc, Color chaut, Color cbas, int intensity, bool flip)
	{
		ProgressionEnd = end;
		gameObject.transform.position = p;
		ThePos = p;
		if (!flip)
			TheQ[1]=TheQ[0]=q;
		else
		{
			TheQ[0] = q;
			// Flipped rays use, on odd frames, the same rotation turned 180 degrees about Y.
			TheQ[1]=Quaternion.Euler(0,180,0)*q;
		}
		l.color = lightc;
		l.range = range;
		l.transform.position = poslight;
		l.intensity = intensity;
		
		Grid.Clear();
		// ty is negated, so the rows extend downward from the object's position.
		MakeMesh(ref Grid, 4, zoomx1, zoomx2, -zoomy, chaut, cbas);
		rayl=0;
		localmat.color = new Color(0,0,0,1);
	}
	
	void Update()
	{
		if (GameController.Heros_Progression>ProgressionEnd)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		if (rayl<1)
		{
			rayl+=GameController.DeltaTimeFloat;
			if (rayl>=1)
					rayl=1;
			localmat.color = new Color(rayl,rayl,rayl,1);
		}
		// The constant is passed as DrawMesh's layer argument.
		Graphics.DrawMesh(Grid, ThePos, TheQ[GameController.VblCounter_Display&1], localmat, CAMERA_3D_LAYER_MASK);	
	}
}
