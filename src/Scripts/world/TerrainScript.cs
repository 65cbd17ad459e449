/*
 * Builds a repeating terrain from four heightmap images, draws it around the camera each frame,
 * and answers height and slope queries for other objects. Awake turns each image into five meshes
 * of different density. The densest mesh fills DataZone, the height table that GetBaseY and
 * GetBaseYN read, and grass tufts are then scattered using that table, so the meshes must exist
 * before the grass. A 9x9 MiniMap, optionally overridden by PatchMap, picks which image each world
 * block uses, and Update and GetBaseY index it the same way so what is drawn matches what is
 * queried. When Visible is off, height queries return FakeY or a height on a tube around the
 * current path plane instead.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class TerrainScript : MonoBehaviour
{
    /// <summary>
    /// Passed to Graphics.DrawMesh as the layer argument, so every block and grass mesh is drawn on
    /// layer 19.
    /// </summary>
    private const int CAMERA_3D_LAYER_MASK = 19;

    /// <summary>
    /// Raw bytes of the four heightmap images, one per block type 0 to 3, decoded by BuildBloc in
    /// Awake; all four are read.
    /// </summary>
    public TextAsset imageTextAsset1, imageTextAsset2, imageTextAsset3, imageTextAsset4;

    /// <summary>
    /// Optional grass placement images, one per block type; a null asset lets MakeHerb place grass
    /// anywhere below the height cap.
    /// </summary>
    public TextAsset ControlImageTextAsset1, ControlImageTextAsset2, ControlImageTextAsset3, ControlImageTextAsset4;

    private Camera TheCam;

    /// <summary>
    /// Indexed by block type when CompositeTexture is off; only material[0] is drawn when it is on,
    /// but SetDetailScale writes four entries.
    /// </summary>
    public Material[] material;
    public Material materialHERB;

    /// <summary>
    /// BossBlocX with BossBlocZ names the world block that always uses block type 3.
    /// </summary>
    public int DebugPosX, DebugPosZ, BossBlocX;
    /// <summary>
    /// Boss block numbers shifted by 3000 in Awake, matching the positive-shifted block numbers
    /// GetBaseY computes.
    /// </summary>
    private int BossBlocX_2, BossBlocZ_2;

    /// <summary>
    /// Five meshes per block type starting at index type*5: +0 to +3 are decreasing densities
    /// chosen by distance, +4 is the densest ground mesh.
    /// </summary>
    public Mesh[] BaseMesh;

    /// <summary>
    /// Height table filled from each type's densest mesh: NbVertexCase*NbVertexCase floats per
    /// type, the four types stored one after another.
    /// </summary>
    private float[] DataZone;

    public int SizeTextureHEIGHTMAP = 256; // taille des images maps en pixels doit etre 256 * 256 !!!!!

    /// <summary>
    /// Grid side counts; LOD0Ground also sets the height table resolution, since NbVertexCase is
    /// one less.
    /// </summary>
    public int NbVertexObjectLOD0Ground = 50;
    public int NbVertexObjectLOD1 = 25;
    public int NbVertexObjectLOD2 = 21;
    public int NbVertexObjectLOD3 = 17;
    public int NbVertexObjectLOD4 = 9;

    public float Zlod3 = 7000; // en cm
    public float Zlod2 = 6000; // en cm
    public float Zlod1 = 5000; // en cm

    public int ObjectSize = 3000; // en dm la taille de l'objet
    public float HeightForce = 750f;  // hauteur max en dm

    public int TotalBloc = 5;// IMPAIRE carré !!!!

    public bool ClipFlag = true; // vregarde si l'objet est dans le champ de vision

    public float MinimumZ;  // pour la vision
    public float MaximumZ = 16000;   // pour la vision

    public bool GroundMode = false;
    private bool TubeMode = false;

    private bool CanHiresBloc = false;
    private bool CanHerb = false;

    private bool FakeYMode;

    /// <summary>
    /// Bounds of the rectangle inside which GetBaseY returns FakeY while FakeYMode is on.
    /// </summary>
    private float FakeY, FakeX0, FakeX1, FakeZ0, FakeZ1;

    public Boolean Visible = true;

    public bool HasHERB;
    public bool CompositeTexture;

    public int BossBlocZ = 2;

    /// <summary>
    /// Cell size scaled by 128 and truncated to an integer; InvWorld is its reciprocal and turns a
    /// scaled offset into a 0 to 1 fraction.
    /// </summary>
    private int WorldVertexDistance;
    private float InvWorld;

    /// <summary>
    /// Cells per block side in the height table; the mesh's last row and column are not stored, and
    /// lookups wrap to the opposite edge instead.
    /// </summary>
    private int NbVertexCase;

    /// <summary>
    /// Only the translation part of GlobalMatrix is written, so blocks are drawn unrotated and
    /// unscaled; CamMatrix is the camera's world-to-local matrix, refreshed each Update.
    /// </summary>
    private Matrix4x4 GlobalMatrix = Matrix4x4.identity, CamMatrix;

    /// <summary>
    /// Squared LOD distances, recomputed each Update and compared with squared camera-space
    /// distances.
    /// </summary>
    private float Zlod3SQ;
    private float Zlod2SQ;
    private float Zlod1SQ;

    /// <summary>
    /// Up to 32 triples of block x, block z and block type that override MiniMap; reading stops at
    /// the first triple with a negative coordinate.
    /// </summary>
    public int[] PatchMap = new int[96];

    private Vector3 AverageVertex;
    private Vector2 AverageUV;

    /// <summary>
    /// Block type for each world block, indexed by block number modulo 9 on both axes.
    /// </summary>
    private int[,] MiniMap = new int[9, 9];

    /// <summary>
    /// One grass mesh per block type, built only when HasHERB is set.
    /// </summary>
    private Mesh[] HerbMesh = new Mesh[4];

    [HideInInspector]
    public Vector3 LastNormal = Vector3.up;

    /// <summary>
    /// Corners for the slope normal: x and z are fixed once in MakeMesh, and y is overwritten on
    /// each GetBaseYN call.
    /// </summary>
    private Vector3[] VertexForNormal = new Vector3[4];

    private LevelPathManager pm;
    /// <summary>
    /// Path-tracking state for tube queries, seeded by ActiveTubeMode.
    /// </summary>
    private MovementPathData pathDataTube = new MovementPathData();

    private float TubeRadius;
    private float TubeCenterY;

    private Vector3 TubeCachedPos;
    /// <summary>
    /// Set by tube queries to the sideways offset divided by TubeRadius.
    /// </summary>
    public float LastTubeRotate;


    /// <summary>
    /// Stores the flat height used in place of the terrain; with mode on, the rectangle at (x, z)
    /// of size (tx, tz) is widened by 50 on the low sides and 100 on the high sides. Example: x
    /// 1000 and tx 200 give FakeX0 950 and FakeX1 1300.
    /// </summary>
    public void SetFakeY(bool mode, float y, float x, float tx, float z, float tz)
    {
        FakeYMode = mode;
        FakeY = y;
        if (FakeYMode)
        {
            FakeX0 = x - 50;
            FakeX1 = x + tx + 100;
            FakeZ0 = z - 50;
            FakeZ1 = z + tz + 100;
        }
    }

    /// <summary>
    /// Switches tube height queries on or off; when switching on, the hero's left path plane index
    /// is copied into pathDataTube before UpdatePathData uses it, and the rotation output is reset.
    /// </summary>
    public void ActiveTubeMode(bool mode, float radius, float y)
    {
        if (mode == true)
        {
            pathDataTube.indexToLeftPathPlane = GameController.TheHeroScript.pathData.indexToLeftPathPlane;
        }

        TubeMode = mode;
        TubeRadius = radius;
        TubeCenterY = y;

        TubeCachedPos = Vector3.zero;
        LastTubeRotate = 0f;
    }

    // fonction créant le mesh à partir d'une image de hauteur
    private void MakeMesh(ref Texture2D tex, Mesh m, int NbVertex, Mesh previous, int NbVertexPrevious, bool calculDataZone, int numerobloc, float aju, float ajv, float scaleuv)
    {
        // Builds a NbVertex by NbVertex grid centred on the origin: rows run from z +ObjectSize/2
        // down to -ObjectSize/2, and columns run from x -ObjectSize/2 up.
        Vector3[] AllVertex = new Vector3[NbVertex * NbVertex];
        Vector2[] AllUV = new Vector2[NbVertex * NbVertex];
        float[] AllYlow = new float[NbVertex * NbVertex];

        int t = NbVertex - 1;
        int[] AllTriangle = new int[t * t * 2 * 3];

        int k, di;

        float v_he = 0;
        int n, an = 0, j, pp, p;
        Color zc;

        for (pp = 0; pp < NbVertex; pp++)
        {
            // Texture row and z position for this grid row. Integer division rounds positions, so
            // the first and last rows are forced to the exact edges for neighbouring blocks to
            // meet. Example: ObjectSize 3000, NbVertex 50, pp 1 gives n = 256/49 = 5 and di = 1500
            // - 61 = 1439.
            n = (SizeTextureHEIGHTMAP * pp) / (NbVertex - 1);
            di = ObjectSize / 2 - (ObjectSize * pp) / (NbVertex - 1);
            if (pp == 0) di = ObjectSize / 2;
            if (pp == NbVertex - 1) di = -ObjectSize / 2;

            for (p = 0; p < NbVertex; p++)
            {
                j = (SizeTextureHEIGHTMAP * p) / (NbVertex - 1);

                // Samples at j/256, so the last row and column read coordinate 1.0, which the
                // Repeat wrap mode set by BuildBloc folds back onto the opposite edge.
                zc = tex.GetPixelBilinear((float)j / (float)SizeTextureHEIGHTMAP, (float)n / (float)SizeTextureHEIGHTMAP);
                // Grey level 0 to 1, scaled by HeightForce into the vertex height.
                v_he = (zc.r + zc.g + zc.b) / 3f; // moyenne des couleurs mais conversion en gris

                k = -ObjectSize / 2 + (ObjectSize * p) / (NbVertex - 1);
                if (p == 0) k = -ObjectSize / 2;
                if (p == NbVertex - 1) k = ObjectSize / 2;

                AllVertex[an] = new Vector3(k, (v_he * HeightForce), di);

                // With scaleuv 0.5 the offset and scale place the block in one quarter of a
                // composite texture; 0, 0, 1 cover the whole texture.
                AllUV[an].x = aju + (float)j / (float)SizeTextureHEIGHTMAP * scaleuv;
                AllUV[an].y = ajv + (float)n / (float)SizeTextureHEIGHTMAP * scaleuv;

                an++;
            }
        }

        // GENEREE LES TRIANGLES DU MESH
        an = 0;

        int ki = 0;
        // Two triangles per quad: (ki, ki+1, ki+NbVertex) and (ki+NbVertex, ki+1, ki+NbVertex+1);
        // the extra ki++ after each row skips the last column, which starts no quad.
        for (int ii = 0; ii < t; ii++)
        {
            for (int i = 0; i < t; i++)
            {
                AllTriangle[an + 1 + 1] = ki + NbVertex;
                AllTriangle[an + 1 + 0] = ki + 1;
                AllTriangle[an + 0 + 0] = ki + 0;
                AllTriangle[an + 3 + 2] = ki + NbVertex + 1;
                AllTriangle[an + 3 + 1] = ki + 1;
                AllTriangle[an + 3 + 0] = ki + NbVertex;
                an += 6;
                ki++;
            }
            ki++;
        }

        if (calculDataZone == true)
        {
            // Places the three normal-sample corners one cell apart at this mesh's spacing; only
            // the densest ground mesh passes true, so the spacing matches the height table.
            VertexForNormal[0].x = 0;
            VertexForNormal[0].z = 0;
            VertexForNormal[1].x = 0;
            VertexForNormal[1].z = -ObjectSize / (NbVertex - 1);
            VertexForNormal[2].x = ObjectSize / (NbVertex - 1);
            VertexForNormal[2].z = -ObjectSize / (NbVertex - 1);

            for (k = 0; k < NbVertex * NbVertex; k++)
            {
                AllYlow[k] = AllVertex[k].y;
            }
        }

        //Sauvegarde les données de la dernière bande côté x pour le calcul d'altitude
        if (calculDataZone == true)
        {
            // Points k at the last row of this type's slice. Mesh rows are copied from the top
            // edge into table rows going down, so table row L holds the heights L+1 cells above
            // the block's low z edge. Only the first NbVertexCase rows and columns are copied.
            k = (NbVertexCase * NbVertexCase) * numerobloc;

            int q = 0;

            k += (NbVertexCase - 1) * NbVertexCase;

            for (int i = 0; i < NbVertexCase; i++)
            {
                for (int j1 = 0; j1 < NbVertexCase; j1++)
                {
                    DataZone[k + j1] = AllVertex[q + j1].y * 0.7f + AllYlow[q + j1] * 0.3f;
                }
                q += NbVertex;
                k -= NbVertexCase;
            }
        }

        // Vertices are assigned before triangles so the new indices refer to the new vertex array.
        m.vertices = AllVertex;
        m.triangles = AllTriangle;
        m.uv = AllUV;
    }


    /// <summary>
    /// Applies the same _DetailTex tiling to the first four materials and sets GroundMode, which
    /// Update uses to allow the dense mesh and grass.
    /// </summary>
    public void SetDetailScale(float s, bool ground)
    {
        Vector2 t;
        t.x = s;
        t.y = s;
        material[0].SetTextureScale("_DetailTex", t);
        material[1].SetTextureScale("_DetailTex", t);
        material[2].SetTextureScale("_DetailTex", t);
        material[3].SetTextureScale("_DetailTex", t);

        GroundMode = ground;
    }

    /// <summary>
    /// Returns the terrain height under v by interpolating the height table over the cell triangle
    /// that contains it, unless a hidden-terrain or FakeY rule applies first.
    /// </summary>
    public float GetBaseY(ref Vector3 v)
    {
        Vector3 cc;
        Vector3 ca;
        float f;

        // Hidden terrain without tube mode answers FakeY everywhere.
        if (!Visible)
        {
            if (TubeMode == false)
                return FakeY;

            // Tube mode: v is taken into the local frame of the current path plane with depth
            // dropped, leaving the sideways offset in ca.x.
            pm.UpdatePathData(ref pathDataTube, v);

            cc = pathDataTube.pathPlane.planeCenter;

            ca = v - cc;

            ca = pathDataTube.pathPlane.worldToLocalRotation * ca;
            ca.z = 0;

            // Sideways offset over radius, exposed for callers that rotate with the tube.
            LastTubeRotate = ca.x / TubeRadius;

            // Height rises from the tube bottom at the centre line to centre height at offset
            // TubeRadius. Example: offset 0 gives (0, R) normalized to (0, 1) and returns cc.y -
            // R; offset R/2 gives (0.707, 0.707) and returns cc.y - 0.707R; offset R returns cc.y.
            f = Mathf.Abs(ca.x);
            ca.x = f;
            ca.y = Mathf.Abs(TubeRadius - f);
            ca.z = 0;
            ca.Normalize();

            return cc.y - ca.y * TubeRadius;
        }

        // FakeY overrides the terrain only inside the rectangle set by SetFakeY.
        if (FakeYMode == true)
        {
            if (v.x >= FakeX0 && v.x <= FakeX1 && v.z >= FakeZ0 && v.z <= FakeZ1)
            {
                return FakeY;
            }
        }

        // calcul la case courante
        int thecase_x = (int)v.x;
        int thecase_z = (int)v.z;

        int border = -1;

        // on travail avec des nombres positifs

        thecase_x += ObjectSize * 3 * 1000;
        thecase_z += ObjectSize * 3 * 1000;

        // The boss block always reads type 3 heights.
        if (thecase_x / ObjectSize == BossBlocX_2 && thecase_z / ObjectSize == BossBlocZ_2)
        {
            border = 3;
        }

        int case_tempx = thecase_x / ObjectSize;
        int case_tempz = thecase_z / ObjectSize;

        int mapx, mapz;

        if (border < 0)
        {
            // Undoes the 3000 shift and adds 1000000, giving the same block-number-modulo-9 index
            // that Update uses for drawing.
            mapx = (case_tempx - 3000 + 1000000) % 9;
            mapz = (case_tempz - 3000 + 1000000) % 9;
            border = MiniMap[mapx, mapz];
        }

        thecase_x = thecase_x % ObjectSize;
        thecase_z = thecase_z % ObjectSize;

        // Cell column and row, 0 to NbVertexCase-1.
        int col1 = (thecase_x * NbVertexCase) / ObjectSize;
        int lig1 = (thecase_z * NbVertexCase) / ObjectSize;

        // Fraction across the cell, computed in units scaled by 128 so WorldVertexDistance keeps
        // precision as an integer. Example: ObjectSize 3000, NbVertexCase 49, x offset 100 gives
        // col1 1, WorldVertexDistance 7836, and blendcol (12800 - 7836) / 7836 = 0.63.
        float blendcol = (((thecase_x * 128) - (col1 * WorldVertexDistance)) * InvWorld);
        float blendlig = (((thecase_z * 128) - (lig1 * WorldVertexDistance)) * InvWorld);

        int TheCase = border * NbVertexCase * NbVertexCase;

        int la1;

        // Table row lig1-1 lies on the cell's low z side and row lig1 on its high side; for lig1 0
        // the low side wraps to the last row, the block's opposite edge.
        if (lig1 == 0)
            la1 = NbVertexCase - 1;
        else la1 = lig1 - 1;

        // a and b are the high-z corners and c and d the low-z corners; a and c sit at column
        // col1, and b and d one column further, wrapping to column 0 after the last column.
        float a = DataZone[TheCase + (lig1 * NbVertexCase) + col1];
        float c = DataZone[TheCase + (la1 * NbVertexCase) + col1];

        if (col1 == NbVertexCase - 1)
        {
            col1 = 0;
        }
        else col1++;

        float b = DataZone[TheCase + lig1 * NbVertexCase + col1];
        float d = DataZone[TheCase + la1 * NbVertexCase + col1];

        // The cell is split along the diagonal from c to b. When blendlig > blendcol, blendlig
        // cannot be 0 and the point lies in triangle c, a, b; otherwise it lies in c, d, b, where
        // the guard skips the division when both fractions are 0 and the result is c. Example:
        // blendcol 0.6 and blendlig 0.3 give blendlig 0.5, then the midpoint of lerp(c, d, 0.6)
        // and lerp(c, b, 0.6).
        if (blendlig > blendcol)
        {
            blendcol /= blendlig;

            a = Mathf.Lerp(c, a, blendlig);
            b = Mathf.Lerp(c, b, blendlig);

            a = Mathf.Lerp(a, b, blendcol);
        }
        else
        {
            if (blendcol > 0)
                blendlig /= blendcol;

            a = Mathf.Lerp(c, d, blendcol);
            b = Mathf.Lerp(c, b, blendcol);
            a = Mathf.Lerp(a, b, blendlig);
        }

        return a;
    }


    /// <summary>
    /// Like GetBaseY, except that with FakeYMode on, FakeY is returned everywhere rather than only
    /// inside the rectangle.
    /// </summary>
    public float GetBaseYFlying(ref Vector3 v)
    {
        if (FakeYMode == true)
        {
            return FakeY;
        }
        return GetBaseY(ref v);
    }

    /// <summary>
    /// Same height lookup as GetBaseY that also leaves the slope in LastNormal: Vector3.up for the
    /// FakeY and tube cases, otherwise the normal of the plane through corners a, c and d.
    /// </summary>
    public float GetBaseYN(ref Vector3 v)
    {
        Vector3 cc;
        Vector3 ca;
        float f;

        if (!Visible)
        {
            if (TubeMode == false)
            {
                LastNormal = Vector3.up;
                return FakeY;
            }

            pm.UpdatePathData(ref pathDataTube, v);

            cc = pathDataTube.pathPlane.planeCenter;

            ca = v - cc;

            LastNormal = cc - v;
            LastNormal = pathDataTube.pathPlane.localToWorldRotation * LastNormal;
            LastNormal.Normalize();

            ca = pathDataTube.pathPlane.worldToLocalRotation * ca;
            ca.z = 0;

            LastTubeRotate = ca.x / TubeRadius;

            f = Mathf.Abs(ca.x);
            ca.x = f;
            ca.y = Mathf.Abs(TubeRadius - f);
            ca.z = 0;
            ca.Normalize();

            LastNormal = Vector3.up;
            return cc.y - ca.y * TubeRadius;
        }

        if (FakeYMode == true)
        {
            if (v.x >= FakeX0 && v.x <= FakeX1 && v.z >= FakeZ0 && v.z <= FakeZ1)
            {
                LastNormal = Vector3.up;
                return FakeY;
            }
        }

        // calcul la case courante
        int thecase_x = (int)v.x;
        int thecase_z = (int)v.z;

        int border = -1;

        // on travail avec des nombres positifs

        thecase_x += ObjectSize * 3 * 1000;
        thecase_z += ObjectSize * 3 * 1000;

        if (thecase_x / ObjectSize == BossBlocX_2 && thecase_z / ObjectSize == BossBlocZ_2)
        {
            border = 3;
        }

        int case_tempx = thecase_x / ObjectSize;
        int case_tempz = thecase_z / ObjectSize;

        int mapx, mapz;

        if (border < 0)
        {
            mapx = (case_tempx - 3000 + 1000000) % 9;
            mapz = (case_tempz - 3000 + 1000000) % 9;
            border = MiniMap[mapx, mapz];
        }

        thecase_x = thecase_x % ObjectSize;
        thecase_z = thecase_z % ObjectSize;

        int col1 = (thecase_x * NbVertexCase) / ObjectSize;
        int lig1 = (thecase_z * NbVertexCase) / ObjectSize;

        float blendcol = (((thecase_x * 128) - (col1 * WorldVertexDistance)) * InvWorld);
        float blendlig = (((thecase_z * 128) - (lig1 * WorldVertexDistance)) * InvWorld);

        int TheCase = border * NbVertexCase * NbVertexCase;

        int la1;

        if (lig1 == 0)
            la1 = NbVertexCase - 1;
        else la1 = lig1 - 1;

        float a = DataZone[TheCase + (lig1 * NbVertexCase) + col1];
        float c = DataZone[TheCase + (la1 * NbVertexCase) + col1];

        if (col1 == NbVertexCase - 1)
        {
            col1 = 0;
        }
        else col1++;

        float b = DataZone[TheCase + lig1 * NbVertexCase + col1];
        float d = DataZone[TheCase + la1 * NbVertexCase + col1];

        // Corner heights for the normal: a sits at (0, 0), c at (0, -cell) and d at (cell, -cell),
        // using the x and z set in MakeMesh. The plane comes from these three whichever triangle
        // holds the point.
        VertexForNormal[0].y = a;
        VertexForNormal[1].y = c;
        VertexForNormal[2].y = d;

        if (blendlig > blendcol)
        {
            blendcol /= blendlig;

            a = Mathf.Lerp(c, a, blendlig);
            b = Mathf.Lerp(c, b, blendlig);

            a = Mathf.Lerp(a, b, blendcol);
        }
        else
        {
            if (blendcol > 0)
                blendlig /= blendcol;

            a = Mathf.Lerp(c, d, blendcol);
            b = Mathf.Lerp(c, b, blendcol);
            a = Mathf.Lerp(a, b, blendlig);
        }

        // The cross product works out to (cell*(c - d), cell*cell, cell*(c - a)), so y is always
        // positive and the normal points up; flat ground gives (0, 1, 0).
        LastNormal = Vector3.Cross(VertexForNormal[2] - VertexForNormal[0], VertexForNormal[1] - VertexForNormal[0]);
        LastNormal = Vector3.Normalize(LastNormal);

        return a;
    }


    /// <summary>
    /// Height and normal for a given block type at coordinates already local to a block, 0 up to
    /// ObjectSize. No shift is added, so negative inputs would index outside the table, and no
    /// FakeY, tube or MiniMap rule applies.
    /// </summary>
    public float GetBaseYN(ref Vector3 v, int type_bloc)
    {
        // calcul la case courante
        int thecase_x = (int)v.x;
        int thecase_z = (int)v.z;
        thecase_x = thecase_x % ObjectSize;
        thecase_z = thecase_z % ObjectSize;

        int col1 = (thecase_x * NbVertexCase) / ObjectSize;
        int lig1 = (thecase_z * NbVertexCase) / ObjectSize;

        float blendcol = (((thecase_x * 128) - (col1 * WorldVertexDistance)) * InvWorld);
        float blendlig = (((thecase_z * 128) - (lig1 * WorldVertexDistance)) * InvWorld);

        int TheCase = type_bloc * NbVertexCase * NbVertexCase;

        int la1;

        if (lig1 == 0)
            la1 = NbVertexCase - 1;
        else la1 = lig1 - 1;

        float a = DataZone[TheCase + (lig1 * NbVertexCase) + col1];
        float c = DataZone[TheCase + (la1 * NbVertexCase) + col1];

        if (col1 == NbVertexCase - 1)
        {
            col1 = 0;
        }
        else col1++;

        float b = DataZone[TheCase + lig1 * NbVertexCase + col1];
        float d = DataZone[TheCase + la1 * NbVertexCase + col1];

        VertexForNormal[0].y = a;
        VertexForNormal[1].y = c;
        VertexForNormal[2].y = d;

        if (blendlig > blendcol)
        {
            blendcol /= blendlig;

            a = Mathf.Lerp(c, a, blendlig);
            b = Mathf.Lerp(c, b, blendlig);

            a = Mathf.Lerp(a, b, blendcol);
        }
        else
        {
            if (blendcol > 0)
                blendlig /= blendcol;

            a = Mathf.Lerp(c, d, blendcol);
            b = Mathf.Lerp(c, b, blendcol);
            a = Mathf.Lerp(a, b, blendlig);
        }

        LastNormal = Vector3.Cross(VertexForNormal[2] - VertexForNormal[0], VertexForNormal[1] - VertexForNormal[0]);
        LastNormal = Vector3.Normalize(LastNormal);

        return a;
    }


    /// <summary>
    /// Mesh.Optimize reorders the mesh data for rendering, and the bounds are recomputed
    /// afterwards.
    /// </summary>
    private void MyOptimize(Mesh m)
    {
        m.Optimize();
        m.RecalculateBounds();
    }

    /// <summary>
    /// Decodes one image into a texture, builds that type's five meshes at index n*5, and fills its
    /// slice of the height table.
    /// </summary>
    private void BuildBloc(int n, byte[] data, float aju, float ajv, float scaleuv)
    {
        Texture2D t = new Texture2D(SizeTextureHEIGHTMAP, SizeTextureHEIGHTMAP);
        t.LoadImage(data);
        t.filterMode = FilterMode.Bilinear;
        t.wrapMode = TextureWrapMode.Repeat;
        t.Apply();

        // From here n is the mesh base index; n / 5 recovers the block type for MakeMesh.
        n = n * 5;

        BaseMesh[n] = new Mesh();
        BaseMesh[n + 1] = new Mesh();
        BaseMesh[n + 2] = new Mesh();
        BaseMesh[n + 3] = new Mesh();
        BaseMesh[n + 4] = new Mesh();

        // Slots +0 to +3 get LOD1 to LOD4 densities, matching affiche_case's distance levels 0 to
        // 3; +4 gets the ground density, and that call alone fills DataZone.
        MakeMesh(ref t, BaseMesh[n + 3], NbVertexObjectLOD4, null, 0, false, n / 5, aju, ajv, scaleuv);
        MakeMesh(ref t, BaseMesh[n + 2], NbVertexObjectLOD3, BaseMesh[n + 3], NbVertexObjectLOD4, false, n / 5, aju, ajv, scaleuv);
        MakeMesh(ref t, BaseMesh[n + 1], NbVertexObjectLOD2, BaseMesh[n + 2], NbVertexObjectLOD3, false, n / 5, aju, ajv, scaleuv);
        MakeMesh(ref t, BaseMesh[n], NbVertexObjectLOD1, BaseMesh[n + 1], NbVertexObjectLOD2, false, n / 5, aju, ajv, scaleuv);
        MakeMesh(ref t, BaseMesh[n + 4], NbVertexObjectLOD0Ground, BaseMesh[n + 1], NbVertexObjectLOD2, true, n / 5, aju, ajv, scaleuv);

        MyOptimize(BaseMesh[n]);
        MyOptimize(BaseMesh[n + 1]);
        MyOptimize(BaseMesh[n + 2]);
        MyOptimize(BaseMesh[n + 3]);
        MyOptimize(BaseMesh[n + 4]);

        // The texture is only needed while heights are sampled.
        DestroyImmediate(t);
    }

    // création des herbes
    // on crée un bitmap pour savoir ou les placer : vert -> herbe !

    private void MakeHerb(int type_bloc, Mesh m, int nb, byte[] data, float maxy)
    {
        int i;
        Vector2[] pose = new Vector2[nb];

        // A 128 square texture that LoadImage resizes to the control image; without data it is
        // never sampled.
        Texture2D t = new Texture2D(128, 128);
        if (data != null)
        {
            t.LoadImage(data);
            t.filterMode = FilterMode.Bilinear;
            t.wrapMode = TextureWrapMode.Repeat;
        }

        int nbh = 0;
        int maxtry = nb * 16;
        Vector3 vv, vv2;
        float fu, fv;
        Color zc;

        // Tries at most nb*16 random spots and keeps up to nb of them. A spot is kept if its
        // height is below maxy and, when a control image exists, its green channel exceeds 0.5,
        // with image v flipped against z. Heights come from this type's table, so BuildBloc must
        // have run first.
        for (i = 0; i < maxtry; i++)
        {
            if (nbh < nb)
            {
                pose[nbh].x = UnityEngine.Random.value * ObjectSize;
                pose[nbh].y = UnityEngine.Random.value * ObjectSize;
                vv = new Vector3(pose[nbh].x, 0, pose[nbh].y);
                vv.y = GetBaseYN(ref vv, type_bloc);
                if (vv.y < maxy)
                {
                    if (data != null)
                    {
                        fu = (float)pose[nbh].x / (float)ObjectSize;
                        fv = 1.0f - (float)pose[nbh].y / (float)ObjectSize;
                        zc = t.GetPixelBilinear(fu, fv);
                        if (zc.g > 0.5f)
                        {
                            nbh++;
                        }
                    }
                    else
                    {
                        nbh++;
                    }
                }
            }
        }

        // Clearing first means a type with no accepted spot ends up as an empty mesh.
        m.Clear();
        nb = nbh;

        if (nb == 0)   // pas trouvé de position valable
            return;

        Vector3[] AllVertex = new Vector3[8 * nb];
        Vector2[] AllUV = new Vector2[8 * nb];
        int[] AllTriangle = new int[12 * nb];
        Vector2[] AllFloat = new Vector2[8 * nb];

        nbh = 0;

        int nn;

        for (int j = 0; j < nb; j++)
        {
            // Height and LastNormal are queried again here. The tuft is sunk 5 units and shifted
            // by half a block into the mesh's centred space, as in MakeMesh.
            vv = new Vector3(pose[j].x, 0, pose[j].y);
            vv.y = GetBaseYN(ref vv, type_bloc);
            vv.y = vv.y - 5f; // forme enfoncée dans le sol
            vv.x = vv.x - ObjectSize / 2;
            vv.z = vv.z - ObjectSize / 2;

            // Each tuft faces along -z or -x at random and is tilted to the ground normal left by
            // the GetBaseYN call above.
            if (UnityEngine.Random.value > 0.5f)
                vv2 = new Vector3(vv.x, vv.y, vv.z - 100);
            else vv2 = new Vector3(vv.x - 100, vv.y, vv.z);

            Quaternion q = Quaternion.LookRotation(vv2 - vv, LastNormal);

            // Eight vertices per tuft make two crossed quads, 20 wide and 10 to 30 tall, each
            // split into two triangles.
            nn = j * 8;
            AllUV[nn + 0].x = 0; AllUV[nn + 0].y = 1;
            AllUV[nn + 1].x = 1; AllUV[nn + 1].y = 1;
            AllUV[nn + 2].x = 0; AllUV[nn + 2].y = 0;
            AllUV[nn + 3].x = 1; AllUV[nn + 3].y = 0;

            AllUV[nn + 4].x = 0; AllUV[nn + 4].y = 1;
            AllUV[nn + 5].x = 1; AllUV[nn + 5].y = 1;
            AllUV[nn + 6].x = 0; AllUV[nn + 6].y = 0;
            AllUV[nn + 7].x = 1; AllUV[nn + 7].y = 0;

            AllTriangle[nbh++] = nn;
            AllTriangle[nbh++] = nn + 1;
            AllTriangle[nbh++] = nn + 2;
            AllTriangle[nbh++] = nn + 1;
            AllTriangle[nbh++] = nn + 2;
            AllTriangle[nbh++] = nn + 3;

            AllTriangle[nbh++] = nn + 4;
            AllTriangle[nbh++] = nn + 5;
            AllTriangle[nbh++] = nn + 6;
            AllTriangle[nbh++] = nn + 5;
            AllTriangle[nbh++] = nn + 6;
            AllTriangle[nbh++] = nn + 7;

            float f = UnityEngine.Random.Range(10f, 30f);

            AllVertex[nn + 0] = vv + q * new Vector3(-10, f, 0);
            AllVertex[nn + 1] = vv + q * new Vector3(10, f, 0);
            AllVertex[nn + 2] = vv + q * new Vector3(-10, 0, 0);
            AllVertex[nn + 3] = vv + q * new Vector3(10, 0, 0);

            AllVertex[nn + 4] = vv + q * new Vector3(0, f, -10);
            AllVertex[nn + 5] = vv + q * new Vector3(0, f, 10);
            AllVertex[nn + 6] = vv + q * new Vector3(0, 0, -10);
            AllVertex[nn + 7] = vv + q * new Vector3(0, 0, 10);

            // A random integer pair from -10 to 9 goes on the top corners only; the bottom corners
            // get zero.
            Vector2 v;
            v = new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10));

            AllFloat[nn + 0] = v;
            AllFloat[nn + 1] = v;
            AllFloat[nn + 2] = Vector2.zero;
            AllFloat[nn + 3] = Vector2.zero;

            AllFloat[nn + 4] = v;
            AllFloat[nn + 5] = v;
            AllFloat[nn + 6] = Vector2.zero;
            AllFloat[nn + 7] = Vector2.zero;
        }


        m.vertices = AllVertex;
        m.triangles = AllTriangle;
        m.uv = AllUV;
        m.uv1 = AllFloat;

        // After Optimize the arrays are read back and reassigned, and the second set is written
        // through uv2.
        m.Optimize();

        AllVertex = m.vertices;
        AllTriangle = m.triangles;
        AllUV = m.uv;
        AllFloat = m.uv1;
        m.Clear();
        m.vertices = AllVertex;
        m.triangles = AllTriangle;
        m.uv = AllUV;
        m.uv2 = AllFloat;

        m.RecalculateBounds();

        DestroyImmediate(t);
    }

    /// <summary>
    /// Runs the set-up order the queries depend on: MiniMap, then table sizes, then meshes and the
    /// height table, then grass, then FakeY and the boss numbers.
    /// </summary>
    void Awake()
    {
        TheCam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();

        pm = GameController.pathManager;

        BaseMesh = new Mesh[20];

        int i, j, l;

        for (i = 0; i < 9; i++)
        {
            for (j = 0; j < 9; j++)
            {
                // Diagonal pattern of types 0 to 2 repeating every 3 blocks; type 3 is reserved
                // for the boss block. Example: i 4 and j 7 give (1 + 2 - 1) % 3 = 2.
                l = ((i % 3) + (2 - (j % 3))) % 3;
                // calcul pour déterminer quelle image utiliser en fonction de la position dans la 9x9

                MiniMap[i, j] = l;
            }
        }

        bool flag = false;

        // PatchMap entries override MiniMap cells, with coordinates wrapped to 0 to 8 and types to
        // 0 to 2.
        for (i = 0; i < 96 && flag == false; i += 3)
        {
            l = PatchMap[i];
            j = PatchMap[i + 1];

            if (l >= 0 && j >= 0)
            {
                l = l % 9;
                j = j % 9;

                MiniMap[l, j] = PatchMap[i + 2] % 3;
            }
            else flag = true;
        }

        // These sizes must be set before BuildBloc, which writes DataZone through NbVertexCase.
        NbVertexCase = NbVertexObjectLOD0Ground - 1;

        DataZone = new float[4 * (NbVertexCase * NbVertexCase)];

        // Example: ObjectSize 3000 and NbVertexCase 49 give 384000 / 49 = 7836.
        WorldVertexDistance = ObjectSize * 128 / NbVertexCase;
        InvWorld = 1.0f / (float)WorldVertexDistance;

        // With CompositeTexture each type uses one quarter of a single texture: types 0 to 3 take
        // UV offsets (0, 0.5), (0.5, 0.5), (0, 0) and (0.5, 0) at scale 0.5.
        if (!CompositeTexture)
            BuildBloc(0, imageTextAsset1.bytes, 0.0f, 0.0f, 1.0f);
        else
            BuildBloc(0, imageTextAsset1.bytes, 0.0f, 0.5f, 0.5f);
        if (!CompositeTexture)
            BuildBloc(1, imageTextAsset2.bytes, 0.0f, 0.0f, 1.0f);
        else
            BuildBloc(1, imageTextAsset2.bytes, 0.5f, 0.5f, 0.5f);
        if (!CompositeTexture)
            BuildBloc(2, imageTextAsset3.bytes, 0.0f, 0.0f, 1.0f);
        else
            BuildBloc(2, imageTextAsset3.bytes, 0.0f, 0.0f, 0.5f);
        if (!CompositeTexture)
            BuildBloc(3, imageTextAsset4.bytes, 0.0f, 0.0f, 1.0f);
        else
            BuildBloc(3, imageTextAsset4.bytes, 0.5f, 0.0f, 0.5f);

        if (HasHERB == true)
        {
            HerbMesh[0] = new Mesh();
            HerbMesh[1] = new Mesh();
            HerbMesh[2] = new Mesh();
            HerbMesh[3] = new Mesh();

            // Grass height cap, lowered on levels 30 and 50.
            float maxy = 1000000;

            // islande : altitude max de l'herbe
            if (GameController.J_Level == 30)
            {
                maxy = 200;
            }

            // bonus shmups
            if (GameController.J_Level == 50)
            {
                maxy = 400;
            }

            // 256 tufts are requested per block type.
            if (ControlImageTextAsset1 != null)
                MakeHerb(0, HerbMesh[0], 256, ControlImageTextAsset1.bytes, maxy);
            else
                MakeHerb(0, HerbMesh[0], 256, null, maxy);

            if (ControlImageTextAsset2 != null)
                MakeHerb(1, HerbMesh[1], 256, ControlImageTextAsset2.bytes, maxy);
            else
                MakeHerb(1, HerbMesh[1], 256, null, maxy);

            if (ControlImageTextAsset3 != null)
                MakeHerb(2, HerbMesh[2], 256, ControlImageTextAsset3.bytes, maxy);
            else
                MakeHerb(2, HerbMesh[2], 256, null, maxy);

            if (ControlImageTextAsset4 != null)
                MakeHerb(3, HerbMesh[3], 256, ControlImageTextAsset4.bytes, maxy);
            else
                MakeHerb(3, HerbMesh[3], 256, null, maxy);
        }

        // Default FakeY, far below any terrain until SetFakeY supplies one.
        FakeY = -1000000f;

        TubeMode = false;

        // Shifted by 3000 to match GetBaseY's positive block numbers.
        BossBlocX_2 = BossBlocX + 3000;
        BossBlocZ_2 = BossBlocZ + 3000;
    }

	void Start ()
    {
	
	}
	
	/// <summary>
	/// Each frame draws a TotalBloc by TotalBloc grid of blocks centred on the camera's block,
	/// starting at the lowest x and highest z.
	/// </summary>
	void Update () 
    {
        if (Visible == false) return;

        int k, l, j, ii, jj;
        int size = ObjectSize;
        int i, di;

        Vector3 v = TheCam.camera.transform.position;

        // Block number of the camera; subtracting a block for negative coordinates makes the
        // division round down. Example with size 3000: x -100 gives -3100 / 3000 = -1.
        i = (int)v.x; di = (int)TheCam.camera.transform.position.z;

        if (i < 0) i -= size;
        if (di < 0) di -= size;

        CamMatrix = TheCam.camera.transform.worldToLocalMatrix;

        i /= size;
        di /= size;

        // Moves to the grid's corner: with TotalBloc 5, two blocks lower in x and two higher in z.
        i -= TotalBloc / 2;
        di += TotalBloc / 2;

        // ii and jj follow i and di offset by 1000000, so the modulo 9 used for MiniMap stays
        // non-negative.
        ii = 1000000 + i;
        jj = 1000000 + di;

        Zlod1SQ = Zlod1 * Zlod1;
        Zlod2SQ = Zlod2 * Zlod2;
        Zlod3SQ = Zlod3 * Zlod3;

        if (GameController.TheHeroScript.OnBuggy == true)
        {
            CanHiresBloc = false; // pas sur le buggy (gain de performance)
        }
        else CanHiresBloc = GroundMode;

        // Grass needs HasHERB with GroundMode, or HasHERB during the boss fight on level 30.
        if (HasHERB == true && GroundMode == true)
        {
            CanHerb = true;
        }
        else CanHerb = false;

        if (HasHERB == true && GameController.TheHeroScript.ModeBoss == true && GameController.J_Level == 30)
        {
            CanHerb = true;
        }


        // Rows go from high z to low z and columns from low x to high x; after each row, i and ii
        // are wound back TotalBloc steps.
        for (k = 0; k < TotalBloc; k++)
        {
            for (l = 0; l < TotalBloc; l++)
            {
                j = MiniMap[ii % 9, jj % 9];

                // The boss block draws type 3 instead of its MiniMap type.
                if (i == BossBlocX && di == BossBlocZ)
                {
                    affiche_case(i, di, size, 3);
                }
                else
                    affiche_case(i, di, size, j);

                i++;
                ii++;
            }
            di--;
            jj--;
            i -= TotalBloc;
            ii -= TotalBloc;
        }
    }

    /// <summary>
    /// Draws one block centred at (x*size + size/2, 0, z*size + size/2), choosing the mesh level
    /// from its camera-space position.
    /// </summary>
    private void affiche_case(int x, int z, int size, int type_bloc)
    {
        int pos;
        float zz;
        int zzz;

        Vector3 o;
        o.y = 0;
        o.x = (x * size) + size / 2;
        o.z = (z * size) + size / 2;

        // Camera-space centre: z is depth and x is sideways.
        Vector3 vout = CamMatrix.MultiplyPoint(o);

        // Blocks beyond MaximumZ, nearer than MinimumZ, or more than 8000 to either side are
        // skipped, each test with a block-size margin.
        if (ClipFlag == true)
        {
            if (vout.z - size > MaximumZ) return; // derriere
            if (vout.z + size < MinimumZ) return; // devant

            if (vout.x + size < -8000) return; // gauche
            if (vout.x - size > 8000) return; // droite

            // Squared horizontal distance in camera space picks the level. Example with the
            // defaults: distance 5500 is under Zlod2 6000 but not under Zlod1 5000, so pos 1 draws
            // the LOD2 mesh.
            zz = vout.z * vout.z + vout.x * vout.x;

            pos = 3;
            if (zz < Zlod3SQ) pos = 2;
            if (zz < Zlod2SQ) pos = 1;
            if (zz < Zlod1SQ) pos = 0;
        }
        else pos = 0;

        // A composite texture always draws with material[0].
        if (CompositeTexture == true)
            zzz = 0;
        else zzz = type_bloc;

        GlobalMatrix.m03 = o.x;
        GlobalMatrix.m13 = o.y;
        GlobalMatrix.m23 = o.z;

        // Grass is drawn only at the nearest level, and there the densest ground mesh replaces
        // level 0 when allowed.
        if (pos == 0)
        {
            if (CanHerb == true)
            {
                Graphics.DrawMesh(HerbMesh[type_bloc], GlobalMatrix, materialHERB, CAMERA_3D_LAYER_MASK);
            }

            if (CanHiresBloc)
            {
                pos = 4; // on prend le mesh le plus dense  !!!
            }
        }

        // Example: type 2 at level 1 draws BaseMesh[11].
        pos = type_bloc * 5 + pos;

        Graphics.DrawMesh(BaseMesh[pos], GlobalMatrix, material[zzz], CAMERA_3D_LAYER_MASK);
    }
}
