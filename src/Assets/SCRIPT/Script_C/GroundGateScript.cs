/*
 * Draws two upright ribbons that follow the terrain: index 0 at the ground-zone checkpoint and
 * index 1 at the ground-zone start. It also lets enemies be held back by them. build_mesh fills
 * PosGate, SizeGuate and the two path planes, and both clamp methods read these. ClampGate returns
 * false until a gate has been built, and ClampGateStart until CanCheckStart is set. Update watches
 * for a checkpoint change. It then sinks the gate 50 units, rebuilds both ribbons at the new path
 * positions, and raises the gate again. Drawing, UV scrolling and the start clamp are active only
 * while MustBeOnGround holds.
 */
using UnityEngine;

public class GroundGateScript : MonoBehaviour
{
	/// <summary>
	/// Passed to Graphics.DrawMesh as the layer.
	/// </summary>
	private const int CAMERA_3D_LAYER_MASK = 9;

	public Material mat;
	public int Etat=0;//0->level progression / 1->show / 2->hide
	public float YOffset=0;
	private MovementPathData pathData = new MovementPathData();
	private MovementPathData pathStartGround = new MovementPathData();
	private Mesh[] mesh = new Mesh[2];
	public int OldGateProgression=-1;
	/// <summary>
	/// Plane centres in world space. They are the mesh origins and the reference points for
	/// clamping.
	/// </summary>
	private Vector3[] PosGate = new Vector3[2]; // 0 for gate, 1 for startground
	private Vector2 OffsetUV = Vector2.zero;
	private float[] SizeGuate = new float[2];
	private Matrix4x4 GlobalMatrix = Matrix4x4.identity;
	private bool CanCheckStart = false;
	
	private Mesh Fleche;
	
	private Material FlechMat;
	
	private void Awake()
	{
		mesh[0] = new Mesh();
		mesh[1] = new Mesh();
	}
	
	//---------------------------------------------------------------------------
	public bool ClampGate(ref Vector3 pos, float distance, bool smooth = false) // for air and ground ennemies
	{
		if( OldGateProgression<0 )
		{
			return false;
		}
		Vector3 v = pos - PosGate[0];
		if( v.magnitude>SizeGuate[0] )
		{
			return false;
		}
		v = pathData.pathPlane.worldToLocalRotation*v;
		if(v.z<-distance)
		{
			return false;
		}
		v.z = -distance;
		v = pathData.pathPlane.localToWorldRotation*v;
		v = v + PosGate[0];
		if( smooth )
		{
			pos = Vector3.Lerp(pos, v, 4f * GameController.DeltaTimeFloat);
		}
		else
		{
			pos = v;
		}
        return true;
	}
	
	/// <summary>
	/// Mirrors ClampGate for the start plane, keeping pos at least distance in front of it in local
	/// z. Because the rotation keeps length, checking the magnitude after rotating gives the same
	/// result as checking it before.
	/// </summary>
	public bool ClampGateStart(ref Vector3 pos, float distance, bool smooth = false) // for ground only ennemies
	{
		if( !CanCheckStart )
		{
			return false;
		}
		Vector3 v = pos - PosGate[1];
		
		v = pathStartGround.pathPlane.worldToLocalRotation*v;
		if( v.magnitude>SizeGuate[1] )
		{
			return false;
		}
		if(v.z>=distance)
		{
			return false;
		}
		v.z = distance;
		v = pathStartGround.pathPlane.localToWorldRotation*v;
		v = v + PosGate[1];
		if( smooth )
		{
			pos = Vector3.Lerp(pos, v, 4f * GameController.DeltaTimeFloat);
		}
		else
		{
			pos = v;
		}
        return true;
	}
	
	/// <summary>
	/// Builds a strip across the plane, 2×radiusX wide, with 50-unit segments and at least 10
	/// segments. For radiusX 100, the width is 200, and 200/50 = 4 is below 10, so there are 10
	/// segments of 20 units. For radiusX 1010, the width is 2020, which truncates to 40 segments,
	/// and the width is recomputed to 2000. The strip stays centred but comes out slightly
	/// narrower.
	/// </summary>
	private void build_mesh(ref MovementPathData path, int ind)
	{
		Vector3 PCenter =  path.pathPlane.planeCenter;//local
		Vector3 TheVectorA = Vector3.zero;
		
		PosGate[ind]=PCenter;
		// The clamp reach is three times the plane's half-width.
		SizeGuate[ind]=path.pathPlane.radiusX*3f;
		
		int NIter;
		float inc;
		
		float tot = path.pathPlane.radiusX * 2f;
		float unitpersegment = 50f;
		
		NIter = (int)(tot / unitpersegment);

		if (NIter < 10 )
		{
			NIter = 10;
			unitpersegment = tot / 10f;
		}

		tot = NIter * unitpersegment;
		
		int Nvertice = NIter + 1;
		
		Vector3[] Vertices = new Vector3[Nvertice * 2];
		Vector2[] UVs = new Vector2[Nvertice * 2];
		Color[] Colors = new Color[Nvertice * 2];
		int[] Indices = new int[NIter * 2 * 3];
		
		mesh[ind].Clear();
		
		TheVectorA.x = -(tot / 2f);
		TheVectorA.y = 0f;
		float Coco = 0f;
		for (int idx = 0; idx < Nvertice * 2; idx += 2)
		{
			//vertices haut bas + calc coord UV
			
			Vector3 v = PosGate[ind] + path.pathPlane.localToWorldRotation*TheVectorA; // GLOBAL
			float f = GameController.TheTerrainScript.GetBaseY(ref v);
			v.y = f;
			// Vertices are stored relative to PosGate. Update adds the position back through the
			// translation of GlobalMatrix.
			v = v - PosGate[ind];
			Vertices[idx + 1] = v;
			v.y = v.y + 15;
			Vertices[idx + 0] = v;
			
			
			UVs[idx + 1] = new Vector2(Coco, 0); // dessous
			UVs[idx + 0] = new Vector2(Coco, 1f); // dessus
			
			float Val = 1f;
			
			// The end columns are black, which blends the ribbon's edges out.
			if (idx == 0 || idx == Nvertice * 2 - 2 )
			{
				Colors[idx + 0] = new Color(0f, 0.0f, 0.0f, 1.0f);
				Colors[idx + 1] = new Color(0, 0.0f, 0.0f, 1.0f);
			}
			else
			{
				Colors[idx + 0] = new Color(0f, 1.0f, 0.72156863f, 1.0f);
				Colors[idx + 1] = new Color(0f * Val, 1.0f * Val, 0.72156863f * Val, 1.0f);
			}
			
			Coco++;
			
			TheVectorA.x = TheVectorA.x + unitpersegment;
		}
		
		int K = 0;
		int j = 0;
		
		// Each segment makes two triangles from top j, bottom j+1, top j+2 and bottom j+3.
		for (int I = 0; I < NIter; I++)
		{
			Indices[K + 0] = j;
			Indices[K + 1] = j+2;
			Indices[K + 2] = j+1;
			Indices[K + 3] = j+2;
			Indices[K + 4] = j+3;
			Indices[K + 5] = j+1;
			K = K + 6;
			j = j + 2;
		}
		
		mesh[ind].vertices = Vertices;
		mesh[ind].triangles = Indices;
		mesh[ind].uv = UVs;
		mesh[ind].colors = Colors;
		mesh[ind].Optimize();
		mesh[ind].RecalculateBounds();	
		
		
		
	}
	
	private void build_gate()
	{
		// Both lookups restart from path plane index 0. The stored percentages are divided by 1000
		// to give a path fraction.
		pathData.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathData, GameController.GroundZoneCheckPoint/1000f, pathData.indexToLeftPathPlane);
		pathStartGround.indexToLeftPathPlane = 0;
		GameController.pathManager.CalculatePathPlaneAtPathPercentage(ref pathStartGround, GameController.GroundZoneStart/1000f, pathStartGround.indexToLeftPathPlane);
		
		// generate
		build_mesh(ref pathData,0);
		build_mesh(ref pathStartGround,1);
		
	}
	
	private void Update ()
    {

		// A checkpoint change forces the sinking state. An ongoing sink is not restarted.
		if(GameController.GroundZoneCheckPoint != OldGateProgression && Etat!=2 )
		{
			Etat=2;
		}
		
		switch(Etat)
		{
			case 0:
				YOffset=0;
			break;
			case 1: //increase
				// Rises at 50 units per second, so the climb from -50 back to 0 takes about one
				// second.
				YOffset+=GameController.DeltaTimeFloat*50;
				if(YOffset>=0 )
				{
					YOffset=0;
					Etat=0;
				}
			break;
			case 2: //decrease
				YOffset-=GameController.DeltaTimeFloat*50;
				// Once below -50, both ribbons are rebuilt if the checkpoint is valid. If not, the
				// state drops to 0, and gate 0 stays undrawn because OldGateProgression becomes
				// negative. Either way, recording the checkpoint stops the state from being
				// triggered again.
				if(YOffset<-50 )
				{
					Etat=1;
					if( GameController.GroundZoneCheckPoint>=0 )
					{
						build_gate();
						CanCheckStart = true;
					}
					else
					{
						Etat=0;
					}
					OldGateProgression = GameController.GroundZoneCheckPoint;
				}
			break;
		}
		if(!GameController.MustBeOnGround )
		{
			// CanCheckStart is set true again only by a rebuild, not when the hero returns to the
			// ground.
			CanCheckStart = false;
			return;
		}
		
		for(int i=0;i<2;i++)
		{
			// Gate 0 is drawn only after it has been built, and the start ribbon is drawn on every
			// frame spent on ground. Only the gate is offset by YOffset.
			if( (i==0 && OldGateProgression>=0) || i==1)
			{
				// Only the translation is written. The rotation part stays identity because the
				// vertices already include the plane's rotation.
				GlobalMatrix.m03=PosGate[i].x;
				if( i==0 )
				{
					GlobalMatrix.m13=PosGate[i].y+YOffset;
				}
				else
				{
					GlobalMatrix.m13=PosGate[i].y;
				}
				GlobalMatrix.m23=PosGate[i].z;
				Graphics.DrawMesh (mesh[i], GlobalMatrix, mat, CAMERA_3D_LAYER_MASK); 
			}
		}
		//animation uv
		mat.SetTextureOffset("_MainTex", OffsetUV);
		// The offset scrolls at 5 per second and wraps back into the range 0 to 1.
		OffsetUV.x = OffsetUV.x + GameController.DeltaTimeFloat * 5;
		if( OffsetUV.x>1 )
		{
			OffsetUV.x = OffsetUV.x - 1f;
		}


    }
	
}
