/*
 * Splits the meshes found under a Transform into a set number of debris pieces per source mesh,
 * spreading the work over many calls so each DoGeneration call spends roughly a per-frame budget
 * counted in vertex-sized units. GenerateDebris reserves a slot index, which becomes the caller's
 * id, and puts one DebrisMeshHolder in both slot arrays. DoGeneration then moves each unfinished
 * holder through fixed stages: fetch source meshes and materials, place one reference point per
 * piece, copy source mesh data, give each triangle to a piece by a vote of its vertices' nearest
 * reference points, then copy, bound, recenter and build each piece's Mesh. Progress counters in
 * the holder and in each DebrisMesh let a stage stop when the budget runs out and resume on the
 * next call. The caller polls CheckGenerationStatus, reads pieces with GetGeneratedDebris, and
 * calls DoneWithDebris to free the slot.
 */
using UnityEngine;
using System;

public class DebrisMeshGenerator
{
    /// <summary>
    /// Default number of slots, which is how many requests can be held at once; a slot stays taken
    /// until generation has finished and DoneWithDebris has been called.
    /// </summary>
    public const int ARRAY_DEFAULT_SIZE = 10;
    /// <summary>
    /// Default budget for one DoGeneration call, in the units the steps below add to the running
    /// counter: one per vertex or corner touched, plus flat charges for the larger steps.
    /// </summary>
    public const int DEFAULT_MAX_VERTICES_TO_PROCESS_PER_FRAME = 5000;
    /// <summary>
    /// Returned in place of a slot id when a request cannot be started, and also used as the fill
    /// value for the workVertexToCopy arrays.
    /// </summary>
    public const int INVALID_ID = -1;

    /// <summary>
    /// Flat charges for work not measured per vertex: copying materials or one piece's source
    /// arrays (500), allocating or building one piece's output mesh (500), and placing all of a
    /// holder's reference points (1000).
    /// </summary>
    private const int COPY_VERTEX_INCREASE_FACTOR = 500;
    private const int MEMORY_CREATE_VERTEX_INCREASE_FACTOR = 500;
    private const int REFERENCE_POINT_GENERATION_INC = 1000;
    private const int COPY_MATERIALS_INCREASE_FACTOR = 500;

    public enum DebrisGenerationState
    {
        StillGenerating = 0,
        Completed,
        InvalidId,
    };

    /// <summary>
    /// Budget compared against the running counter in DoGeneration and in every step that can
    /// pause.
    /// </summary>
    private int maxVertsPerFrame;
    /// <summary>
    /// Indexed by slot id; keeps each holder from the start of generation until DoneWithDebris, so
    /// results stay readable after completion.
    /// </summary>
    private DebrisMeshHolder[] debrisGeneratedArray;
    /// <summary>
    /// Same slots, but a holder is present here only while it is still generating; DoGeneration
    /// nulls the entry once generationCompleted is set.
    /// </summary>
    private DebrisMeshHolder[] generatingDebrisArray;
    /// <summary>
    /// Number of holders not yet completed; incremented when a request starts and decremented in
    /// ContinueGenerationChildren when a holder's last piece is built.
    /// </summary>
    private int numberBusyGenerating;

    /// <summary>
    /// Per-request state. debrisMeshes is laid out child by child, so piece j of child i sits at i
    /// * numToGenerate + j, and referencePoints uses the same layout; the index and flag fields
    /// record how far each stage got so it can resume on the next DoGeneration call.
    /// </summary>
    private class DebrisMeshHolder
    {
        public DebrisMesh[] debrisMeshes;
        public Vector3[] referencePoints;
        public bool referencePointsSet;
        /// <summary>
        /// currentGeneratingIndex walks debrisMeshes during the build stage; currentChildListIndex
        /// is the child whose bounds and bind poses that piece uses, and it advances after every
        /// numToGenerate pieces.
        /// </summary>
        public int currentGeneratingIndex;
        public int currentChildListIndex;
        public bool generationCompleted;
        public Transform[] childList;
        public Mesh[] childListGenerateFromMesh;
        public Bounds[] childListGenerateFromMeshBounds;
        public bool childListMeshSet;
        public int testPolygonStartPos;
        public bool testedAllPolygons;
        /// <summary>
        /// testingCurrentChild and testingPolygon save the child and triangle where triangle
        /// assignment resumes.
        /// </summary>
        public int testingCurrentChild;
        public int testingPolygon;
        public int numToGenerate;
        public Vector3 originalScale;
        public bool materialsSet;
        public bool generateFromMeshDataSet;
        /// <summary>
        /// generateMeshDataSetIdx and generateMeshDataSetDebrisIdx save the child and piece where
        /// copying source arrays resumes.
        /// </summary>
        public int generateMeshDataSetIdx;
        public int generateMeshDataSetDebrisIdx;
    }

    /// <summary>
    /// Both slot arrays get maxGenerateAtOnce entries, which caps how many requests can be pending
    /// or unreleased at the same time.
    /// </summary>
    public DebrisMeshGenerator(int maxVerticesToProcessPerFrame = DEFAULT_MAX_VERTICES_TO_PROCESS_PER_FRAME, int maxGenerateAtOnce = ARRAY_DEFAULT_SIZE)
    {
        numberBusyGenerating = 0;
        maxVertsPerFrame = maxVerticesToProcessPerFrame;
        debrisGeneratedArray = new DebrisMeshHolder[maxGenerateAtOnce];
        generatingDebrisArray = new DebrisMeshHolder[maxGenerateAtOnce];
    }

    /***** Public API Methods *****/
    public DebrisGenerationState CheckGenerationStatus(int uniqueId)
    {
        // Reads the results array, which keeps the holder after completion, so Completed is
        // reported until DoneWithDebris clears the slot. uniqueId must be an id returned by
        // GenerateDebris and not yet released, because the slot is indexed and dereferenced
        // without checks.
        if (debrisGeneratedArray[uniqueId].generationCompleted)
        {
            return DebrisGenerationState.Completed;
        }
        return DebrisGenerationState.StillGenerating;
    }

    /// <summary>
    /// Returns the lowest slot that is free in both arrays, or INVALID_ID when none is; the loop
    /// condition ends the scan as soon as one is found.
    /// </summary>
    private int GetEmptyIndex()
    {
        int retVal = INVALID_ID;
        int idx;

        for (idx = 0; idx < debrisGeneratedArray.Length && retVal == INVALID_ID; idx++)
        {
            // Both must be null, so a slot released with DoneWithDebris while still generating is
            // reused only after generation finishes and DoGeneration clears it.
            if (debrisGeneratedArray[idx] == null && generatingDebrisArray[idx] == null)
            {
                retVal = idx;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Returns the holder's pieces in child-by-child order; before completion the entries exist but
    /// their meshes may not have been built yet.
    /// </summary>
    public DebrisMesh[] GetGeneratedDebris(int uniqueId)
    {
        return debrisGeneratedArray[uniqueId].debrisMeshes;
    }

    /// <summary>
    /// Only clears the results entry; if generation is still running, the holder stays in
    /// generatingDebrisArray and keeps being processed.
    /// </summary>
    public void DoneWithDebris(int uniqueId)
    {
        debrisGeneratedArray[uniqueId] = null;
    }

    /// <summary>
    /// Releases every slot that holds a result, whether finished or not.
    /// </summary>
    public void DoneWithAllDebris()
    {
        for (int idx = 0; idx < debrisGeneratedArray.Length; idx++)
        {
            if (debrisGeneratedArray[idx] != null)
            {
                DoneWithDebris(idx);
            }
        }
    }

    /// <summary>
    /// A null object or a zero count returns INVALID_ID without reserving a slot; otherwise the
    /// Transform overload does the work.
    /// </summary>
    public int GenerateDebris(GameObject gameObject, int numDebrisGenerate, string childName=null)
    {
        if (gameObject == null || numDebrisGenerate == 0)
        {
            return INVALID_ID;
        }

        return GenerateDebris(gameObject.transform, numDebrisGenerate, childName);
    }

    /// <summary>
    /// Collects the MeshFilter Transforms returned by GameObjectUtils.FindAllChildrenWithComponent
    /// and starts one request over them. When childName is given and matches one of them, only that
    /// child is split; a name with no match falls back to the whole list. The root's lossyScale is
    /// stored in the holder.
    /// </summary>
    public int GenerateDebris(Transform transform, int numDebrisGenerate, string childName=null)
    {
        Transform[] childList;

        if (transform == null || numDebrisGenerate == 0)
        {
            return INVALID_ID;
        }
        childList = GameObjectUtils.FindAllChildrenWithComponent(transform, typeof(MeshFilter));

        if (childList == null)
        {
            return INVALID_ID; // Nothing to generate from
        }


        if (childName != null)
        {
            Transform child;
            child = GameObjectUtils.FindChildInList(childList, childName);

            if (child != null)
            {
                return GenerateDebrisFromChild(child, numDebrisGenerate, transform.lossyScale);
            }
        }
        return GenerateDebrisFromChildList(childList, numDebrisGenerate, transform.lossyScale);
    }

    /// <summary>
    /// Starts a request for a single child: a one-entry childList and numGenerate pieces. Returns
    /// the reserved slot id, or INVALID_ID when the child is null or no slot is free.
    /// </summary>
    private int GenerateDebrisFromChild(Transform child, int numGenerate, Vector3 originalScale)
    {
        int retVal = INVALID_ID;
        int idx;
        DebrisMeshHolder debrisHolder;


        if (child == null)
        {
            return INVALID_ID;
        }

        idx = GetEmptyIndex();
        if (idx == INVALID_ID)
        {
            return INVALID_ID;
        }


        // Every progress flag and counter starts at false or zero so ContinueGenerationChildren
        // begins at its first stage.
        debrisHolder = new DebrisMeshHolder();
        debrisHolder.childList = new Transform[1];
        debrisHolder.childList[0] = child;
        debrisHolder.numToGenerate = numGenerate;

        // Each piece starts with a zero-size bounds at the origin, which
        // GenerateDebrisBindingSphere later grows with Encapsulate.
        debrisHolder.debrisMeshes = new DebrisMesh[numGenerate];
        for (int i = 0; i < (numGenerate * debrisHolder.childList.Length); i++)
        {
            if (debrisHolder.debrisMeshes[i] == null)
            {
                debrisHolder.debrisMeshes[i] = new DebrisMesh();
                debrisHolder.debrisMeshes[i].debrisBounds = new Bounds(Vector3.zero, Vector3.zero);
            }
        }

        debrisHolder.referencePoints = new Vector3[numGenerate];
        debrisHolder.referencePointsSet = false;

        debrisHolder.originalScale = originalScale;

        debrisHolder.currentGeneratingIndex = 0;
        debrisHolder.currentChildListIndex = 0;
        debrisHolder.generationCompleted = false;

        debrisHolder.childListGenerateFromMesh = null;
        debrisHolder.childListGenerateFromMeshBounds = null;

        debrisHolder.childListMeshSet = false;

        debrisHolder.testPolygonStartPos = 0;
        debrisHolder.testedAllPolygons = false;
        debrisHolder.testingCurrentChild = 0;
        debrisHolder.testingPolygon = 0;

        debrisHolder.materialsSet = false;

        debrisHolder.generateFromMeshDataSet = false;
        debrisHolder.generateMeshDataSetIdx = 0;
        debrisHolder.generateMeshDataSetDebrisIdx = 0;

        // The same holder goes into both arrays: the generating entry drives DoGeneration and the
        // results entry is what the caller reads.
        debrisGeneratedArray[idx] = debrisHolder;
        generatingDebrisArray[idx] = debrisHolder;
        numberBusyGenerating++;

        retVal = idx;
        return retVal;
    }


    /// <summary>
    /// Same as GenerateDebrisFromChild but for several children; the holder keeps a reference to
    /// the given array rather than a copy.
    /// </summary>
    private int GenerateDebrisFromChildList(Transform[] children, int numGenerate, Vector3 originalScale)
    {
        int retVal = INVALID_ID;
        int idx;
        DebrisMeshHolder debrisHolder;


        if (children == null)
        {
            return INVALID_ID;
        }


        idx = GetEmptyIndex();
        if (idx == INVALID_ID)
        {
            return INVALID_ID;
        }


        debrisHolder = new DebrisMeshHolder();
        debrisHolder.childList = children;
        debrisHolder.numToGenerate = numGenerate;

        // numGenerate pieces per child; for example 2 children and 3 pieces give 6 entries, with
        // the second child's pieces at 3, 4 and 5.
        debrisHolder.debrisMeshes = new DebrisMesh[numGenerate * children.Length];
        for (int i = 0; i < (numGenerate * debrisHolder.childList.Length); i++)
        {
            if (debrisHolder.debrisMeshes[i] == null)
            {
                debrisHolder.debrisMeshes[i] = new DebrisMesh();
                debrisHolder.debrisMeshes[i].debrisBounds = new Bounds(Vector3.zero, Vector3.zero);
            }
        }

        debrisHolder.referencePoints = new Vector3[numGenerate * children.Length];
        debrisHolder.referencePointsSet = false;

        debrisHolder.originalScale = originalScale;

        debrisHolder.currentGeneratingIndex = 0;
        debrisHolder.currentChildListIndex = 0;
        debrisHolder.generationCompleted = false;

        debrisHolder.childListGenerateFromMesh = null;
        debrisHolder.childListGenerateFromMeshBounds = null;

        debrisHolder.childListMeshSet = false;

        debrisHolder.testPolygonStartPos = 0;
        debrisHolder.testedAllPolygons = false;
        debrisHolder.testingCurrentChild = 0;
        debrisHolder.testingPolygon = 0;

        debrisHolder.materialsSet = false;

        debrisHolder.generateFromMeshDataSet = false;
        debrisHolder.generateMeshDataSetIdx = 0;
        debrisHolder.generateMeshDataSetDebrisIdx = 0;

        debrisGeneratedArray[idx] = debrisHolder;
        generatingDebrisArray[idx] = debrisHolder;    
        numberBusyGenerating++;

        retVal = idx;
        return retVal;
    }


    /// <summary>
    /// Call once per frame. Returns false only when nothing is in progress. generatorIndex is the
    /// running budget counter, starting at zero each call; slots are visited from the highest index
    /// down, and once the counter reaches maxVertsPerFrame the lower slots wait for the next call.
    /// Steps without their own budget check can push the counter past the limit.
    /// </summary>
    public bool DoGeneration()
    {
        if (numberBusyGenerating == 0)
        {
            return false; // Nothing to do right now
        }

        // Start on the back
        for (int generatorIndex = 0, currentArrayIndex = generatingDebrisArray.Length - 1; currentArrayIndex >= 0 && generatorIndex < maxVertsPerFrame; currentArrayIndex--)
        {

            if (generatingDebrisArray[currentArrayIndex] != null)
            {
                DebrisMeshHolder holder = generatingDebrisArray[currentArrayIndex];
                if (!holder.generationCompleted)
                {
                    // The counter is passed by ref through every step, so each step adds its cost
                    // to the same per-call total.
                    ContinueGeneration(ref holder, ref generatorIndex);
                }

                // Checked again after the call so a holder that finished in this pass leaves the
                // generating array at once, while its results entry stays.
                if (holder.generationCompleted)
                {
                    generatingDebrisArray[currentArrayIndex] = null; // Clear out
                }
            }

        }

        // Returns true even when the last holder completed during this call; the next call then
        // returns false.
        return true; // Working
    }

    private void ContinueGeneration(ref DebrisMeshHolder holder, ref int currentProcessedVertices)
    {
        // Only dealing with children
        ContinueGenerationChildren(ref holder, ref currentProcessedVertices);
    }

    /// <summary>
    /// Runs the stages in order, each guarded by its flag, so a finished stage is skipped and a
    /// stage that ran out of budget resumes on the next call. Source meshes, materials and
    /// reference points are each done in one go; copying source data, triangle assignment and
    /// per-piece building check the budget and can stop partway.
    /// </summary>
    private void ContinueGenerationChildren(ref DebrisMeshHolder holder, ref int currentProcessedVertices)
    {
        // Generation is spread over frames, processing child by child

        //////// Step 1: Calc the reference points (for tri in/ex testing)
        ////////  Step 1a: Get the mesh and bounds of that mesh
        ////////  Step 1b: Compute reference point for that mesh


        if (!holder.childListMeshSet)
        {
            // Done once per request with no budget check: each child's MeshFilter mesh, falling
            // back from sharedMesh to mesh when sharedMesh is null, and that mesh's local bounds,
            // which later place the reference points and give each built mesh its first bounds.
            holder.childListGenerateFromMesh = new Mesh[holder.childList.Length];
            holder.childListGenerateFromMeshBounds = new Bounds[holder.childList.Length];

            for (int i = 0; i < holder.childList.Length; i++)
            {
                MeshFilter meshFilter = holder.childList[i].GetComponent<MeshFilter>();

                holder.childListGenerateFromMesh[i] = meshFilter.sharedMesh;
                if (holder.childListGenerateFromMesh[i] == null)
                {
                    holder.childListGenerateFromMesh[i] = meshFilter.mesh;
                }

                holder.childListGenerateFromMeshBounds[i] = holder.childListGenerateFromMesh[i].bounds;
            }

            holder.childListMeshSet = true;
        }

        // Get the materials
        if (!holder.materialsSet)
        {
            // Every piece of child i receives that child's renderer materials, falling back from
            // sharedMaterials to materials when null; a child with no MeshRenderer leaves its
            // pieces' materials unset.
            for (int i = 0; i < holder.childList.Length; i++)
            {
                MeshRenderer meshRenderer = holder.childList[i].GetComponent<MeshRenderer>();

                if (meshRenderer != null)
                {
                    for (int j = 0; j < holder.numToGenerate; j++)
                    {
                        int idx = i * holder.numToGenerate + j;

                        holder.debrisMeshes[idx].originalMeshMaterials = meshRenderer.sharedMaterials;
                        if (holder.debrisMeshes[idx].originalMeshMaterials == null)
                        {
                            holder.debrisMeshes[idx].originalMeshMaterials = meshRenderer.materials;
                        }
                    }
                }
            }

            currentProcessedVertices += COPY_VERTEX_INCREASE_FACTOR;

            holder.materialsSet = true;
        }


        // Reference points must exist before source data is copied and triangles are assigned; the
        // next stage tests referencePointsSet.
        if (!holder.referencePointsSet)
        {
            CalculateReferencePoints(ref holder, ref currentProcessedVertices);
        }

        ////////  Step 2: Create the storage arrays.  
        if (!holder.generateFromMeshDataSet && holder.referencePointsSet)
        {
            // Copies each child's source arrays into every one of its pieces, resuming from the
            // saved child and piece. Each piece charges 500, so with the default budget of 5000 at
            // most ten pieces are prepared per call, fewer when earlier work has already charged.
            int i = 0;
            int j = 0;
            i = holder.generateMeshDataSetIdx;
            while (i < holder.childList.Length && currentProcessedVertices < maxVertsPerFrame)
            {
                for (j = holder.generateMeshDataSetDebrisIdx; 
                    j < holder.numToGenerate && currentProcessedVertices < maxVertsPerFrame; 
                    j++)
                {
                    int idx = i * holder.numToGenerate + j;
                    holder.debrisMeshes[idx].generateFromTriangleIndices = holder.childListGenerateFromMesh[i].triangles;
                    holder.debrisMeshes[idx].generateFromVertices = holder.childListGenerateFromMesh[i].vertices;
                    holder.debrisMeshes[idx].generateFromNormals = holder.childListGenerateFromMesh[i].normals;
                    holder.debrisMeshes[idx].generateFromTangents = holder.childListGenerateFromMesh[i].tangents;
                    holder.debrisMeshes[idx].generateFromUv = holder.childListGenerateFromMesh[i].uv;
                    holder.debrisMeshes[idx].generateFromUv2 = holder.childListGenerateFromMesh[i].uv2;
                    holder.debrisMeshes[idx].generateFromColors = holder.childListGenerateFromMesh[i].colors;

                    // verticesShouldBeCopied is sized to the source vertex count and numTriangles
                    // is the index count divided by three.
                    int vertexLen = holder.debrisMeshes[idx].generateFromVertices.Length;
                    holder.debrisMeshes[idx].verticesShouldBeCopied = new bool[vertexLen];
                    holder.debrisMeshes[idx].numTriangles = holder.debrisMeshes[idx].generateFromTriangleIndices.Length / 3;
                    holder.debrisMeshes[idx].copyTrianglesList = new int[holder.debrisMeshes[idx].numTriangles];   // Worst case each points 1/3 triangles


                    // workVertexToCopy gets three slots per triangle; its first vertexLen entries
                    // are then set to INVALID_ID.
                    holder.debrisMeshes[idx].workVertexToCopy = new int[holder.debrisMeshes[idx].numTriangles * 3];
                    for (int k = 0; k < vertexLen; k++)
                    {
                        holder.debrisMeshes[idx].workVertexToCopy[k] = INVALID_ID;
                    }

                    currentProcessedVertices += COPY_VERTEX_INCREASE_FACTOR;
                }

                // If the inner loop stopped on the budget, j is the next piece to prepare for
                // child i; if it reached numToGenerate the child is done and the piece index
                // resets to 0.
                holder.generateMeshDataSetDebrisIdx = j;
                if (holder.generateMeshDataSetDebrisIdx == holder.numToGenerate)
                {
                    holder.generateMeshDataSetDebrisIdx = 0;
                    i++; // Move to next index
                }
                // Else we need to come back to complete others for next index
            }
            // generateFromMeshDataSet becomes true only after every child's pieces are prepared,
            // and that flag gates triangle assignment.
            holder.generateMeshDataSetIdx = i;
            if (holder.generateMeshDataSetIdx == holder.childList.Length)
            {
                holder.generateFromMeshDataSet = true;
            }
        }

        ////////  Step 3: Determine which trigs go where. 
        if (holder.generateFromMeshDataSet && !holder.testedAllPolygons)
        {
            TestPolygonsForInclusion(ref holder, ref currentProcessedVertices);
        }

        ////////  Step 4: Copy vertices from orig to Gen Mesh
        if (holder.testedAllPolygons)
        {
            // Builds pieces one index at a time until all are done or the budget is used up; the
            // loop ends on generationCompleted, so numberBusyGenerating is decremented only once
            // per holder.
            while (!holder.generationCompleted && currentProcessedVertices < maxVertsPerFrame)
            {
                ContinueGeneratingMeshChild(ref holder, ref currentProcessedVertices);
                if (holder.currentGeneratingIndex >= holder.debrisMeshes.Length)
                {
                    // On completion the holder drops its child list, source meshes, bounds and
                    // reference points, keeping only debrisMeshes for the caller.
                    holder.generationCompleted = true;
                    holder.referencePoints = null;
                    holder.childList = null;
                    holder.childListGenerateFromMesh = null;
                    holder.childListGenerateFromMeshBounds = null;
                    numberBusyGenerating--;
                }
            }
        }
    }

    /// <summary>
    /// Moves the piece at currentGeneratingIndex through its stages: allocate outputs, copy
    /// vertices, compute bounds, recenter, build. Each stage is gated by the previous stage's flag,
    /// so a piece that stops on the budget resumes at the same stage; currentGeneratingIndex
    /// advances only after the mesh is built.
    /// </summary>
    private void ContinueGeneratingMeshChild(ref DebrisMeshHolder holder, ref int currentProcessedVertices)
    {
        int idx = holder.currentGeneratingIndex;

        ////////  Step a: Create the output arrays
        if(!holder.debrisMeshes[idx].generateToMemoryInitialized)
        {
            // Output arrays are sized to workVertexToCopyLen, three per assigned triangle, which
            // is the most distinct vertices those triangles can use; a channel that is null or
            // empty in the source gets no array and stays null.
            int len = holder.debrisMeshes[idx].workVertexToCopyLen;
            if (holder.debrisMeshes[idx].generateFromVertices != null && holder.debrisMeshes[idx].generateFromVertices.Length > 0)
            {
                holder.debrisMeshes[idx].generateToVertices = new Vector3[len];
            }
            if (holder.debrisMeshes[idx].generateFromNormals != null && holder.debrisMeshes[idx].generateFromNormals.Length > 0)
            {
                holder.debrisMeshes[idx].generateToNormals = new Vector3[len];
            }
            if (holder.debrisMeshes[idx].generateFromTangents != null && holder.debrisMeshes[idx].generateFromTangents.Length > 0)
            {
                holder.debrisMeshes[idx].generateToTangents = new Vector4[len];
            }
            if (holder.debrisMeshes[idx].generateFromUv != null && holder.debrisMeshes[idx].generateFromUv.Length > 0)
            {
                holder.debrisMeshes[idx].generateToUv = new Vector2[len];
            }
            if (holder.debrisMeshes[idx].generateFromUv2 != null && holder.debrisMeshes[idx].generateFromUv2.Length > 0)
            {
                holder.debrisMeshes[idx].generateToUv2 = new Vector2[len];
            }
            if (holder.debrisMeshes[idx].generateFromColors != null && holder.debrisMeshes[idx].generateFromColors.Length > 0)
            {
                holder.debrisMeshes[idx].generateToColors = new Color[len];
            }

            // Three indices per assigned triangle; verticesCopiedList records the source vertex
            // held at each output position and is filled by GetCopyToPos.
            holder.debrisMeshes[idx].generateToTriangleIndices = new int[holder.debrisMeshes[idx].copyTrianglesListLen * 3];
            holder.debrisMeshes[idx].verticesCopiedList = new int[len];

            holder.debrisMeshes[idx].generateToMemoryInitialized = true;
            currentProcessedVertices += MEMORY_CREATE_VERTEX_INCREASE_FACTOR;
        }
        if(holder.debrisMeshes[idx].generateToMemoryInitialized)
        {
            ////////  Step b: Copy the vertices 
            GenerateDebrisMesh(ref holder.debrisMeshes[idx], ref currentProcessedVertices, holder.originalScale);
        }

        // Bounds are computed only after every assigned triangle is copied, and recentering waits
        // for the final bounds because it subtracts their center.
        if (holder.debrisMeshes[idx].verticesCopied && !holder.debrisMeshes[idx].debrisBoundSphereSet)
        {
            ////////  Step c: Generate the bounding sphere
            GenerateDebrisBindingSphere(ref holder.debrisMeshes[idx], ref currentProcessedVertices);
        }

        if (holder.debrisMeshes[idx].debrisBoundSphereSet && !holder.debrisMeshes[idx].verticesOffset)
        {
            ////////  Step d: Recenter to Center of mass as zero
            RecenterDebrisAtZero(ref holder.debrisMeshes[idx], ref currentProcessedVertices);
        }

        // The built mesh uses the bounds and bind poses of child currentChildListIndex; for
        // example with numToGenerate 3, pieces 0 to 2 use child 0 and the increment after piece 2
        // moves on to child 1.
        if (holder.debrisMeshes[idx].verticesOffset)
        {
            ////////  Step e: Build final mesh
            BuildFinalMesh(ref holder.debrisMeshes[idx], holder.childListGenerateFromMeshBounds[holder.currentChildListIndex], holder.childListGenerateFromMesh[holder.currentChildListIndex].bindposes, ref currentProcessedVertices);

            holder.currentGeneratingIndex++;
            if ((holder.currentGeneratingIndex % holder.numToGenerate) == 0)
            {
                holder.currentChildListIndex++;
            }
        }
    }

    /// <summary>
    /// Places one reference point per piece for all children in one pass with one flat charge.
    /// Points for child i lie on a circle in the plane x = bounds.center.x around that child's
    /// bounds center, spaced deltaRadians apart.
    /// </summary>
    private void CalculateReferencePoints(ref DebrisMeshHolder holder, ref int currentProcessedVertices)
    {
        int idx = 0;
        float deltaRadians = (360.0f * Mathf.Deg2Rad) / holder.numToGenerate; // Spreads the reference points on a circle around the center of mass (on the plane defined by Y & Z axis)
        float distanceToUse;
        for (int i = 0; i < holder.childList.Length; i++)
        {
            Bounds bounds = holder.childListGenerateFromMeshBounds[i];
            for (int j = 0; j < holder.numToGenerate; j++)
            {
                // The radius is the largest coordinate of the bounds' max corner. For example with
                // 4 pieces, center (0,1,0) and max (0.5,2,0.5), the radius is 2 and deltaRadians a
                // quarter turn, so piece 0 gets (0,1,2) and piece 1 gets (0,3,0), up to float
                // rounding. With one piece only j = 0 occurs, giving (cx, cy, cz + radius).
                distanceToUse = bounds.max.x;
                if (bounds.max.y > distanceToUse)
                {
                    distanceToUse = bounds.max.y;
                }
                if (bounds.max.z > distanceToUse)
                {
                    distanceToUse = bounds.max.z;
                }


                holder.referencePoints[idx].x = bounds.center.x;
                holder.referencePoints[idx].y = bounds.center.y + (distanceToUse * Mathf.Sin(deltaRadians * j)); // Keeps the reference point in the bounds of the original object
                holder.referencePoints[idx].z = bounds.center.z + (distanceToUse * Mathf.Cos(deltaRadians * j)); // Keeps the reference point in the bounds of the original object

                // Each piece keeps its own copy of its point, which TestPolygonsForInclusion
                // reads.
                holder.debrisMeshes[idx].referencePoint = holder.referencePoints[idx];

                idx++;
            }
        }

        holder.referencePointsSet = true;
        currentProcessedVertices += REFERENCE_POINT_GENERATION_INC;
    }

    /// <summary>
    /// Grows the piece's zero-size starting bounds to enclose its output vertices, resuming from
    /// boundsStartPos and charging one per vertex. It walks the whole allocated array, so unfilled
    /// slots, which hold Vector3.zero, are included; because the bounds start at the origin they
    /// already contain that point.
    /// </summary>
    private void GenerateDebrisBindingSphere(ref DebrisMesh debrisMesh, ref int currentProcessedVertices)
    {
        int i = 0;
        for (i = debrisMesh.boundsStartPos; i < debrisMesh.generateToVertices.Length && currentProcessedVertices < maxVertsPerFrame; i++)
        {
            debrisMesh.debrisBounds.Encapsulate(debrisMesh.generateToVertices[i]);
            currentProcessedVertices += 1; // This is an O(n) time operation
        }
        debrisMesh.boundsStartPos = i;

        // debrisBoundsCenter is stored only once every vertex is enclosed, and the flag then lets
        // recentering start.
        if (debrisMesh.boundsStartPos == debrisMesh.generateToVertices.Length)
        {
            debrisMesh.debrisBoundsCenter = debrisMesh.debrisBounds.center;
            debrisMesh.debrisBoundSphereSet = true;
        }
    }

    /// <summary>
    /// Subtracts the bounds center from each output vertex so the piece's center sits at its local
    /// origin, resuming from recenterStartPos. debrisBounds is left as computed, and
    /// debrisBoundsCenter keeps the center from before the shift.
    /// </summary>
    private void RecenterDebrisAtZero(ref DebrisMesh debrisMesh, ref int currentProcessedVertices)
    {
        int i = 0;
        for (i = debrisMesh.recenterStartPos; i < debrisMesh.generateToVertices.Length && currentProcessedVertices < maxVertsPerFrame; i++)
        {
            debrisMesh.generateToVertices[i] -= debrisMesh.debrisBounds.center;
            currentProcessedVertices += 1;  // This is an O(n) time operation
        }
        debrisMesh.recenterStartPos = i;

        if (debrisMesh.recenterStartPos == debrisMesh.generateToVertices.Length)
        {
            debrisMesh.verticesOffset = true;
        }
    }

    /// <summary>
    /// Gives every triangle of each child to one of that child's pieces. The child's source arrays
    /// are read from its first piece, since all its pieces hold the same data. Each vertex picks
    /// the reference point with the smallest value from MathFcns.CalculateDistanceNoSqrt, and the
    /// triangle goes to the piece most of its vertices picked. Progress is saved in
    /// testingCurrentChild and testingPolygon.
    /// </summary>
    private void TestPolygonsForInclusion(ref DebrisMeshHolder holder, ref int currentProcessedVertices)
    {
        int vertex0;
        int vertex1;
        int vertex2;
        int indexToUse = INVALID_ID;
        int v0Idx;
        int v1Idx;
        int v2Idx;
        float distance0;
        float distance1;
        float distance2;

        int debrisMeshArrayIdx;
        int meshIdx;
        int polyIdx;
        int boundsToUse;
        int numberTriangles;
        meshIdx = holder.testingCurrentChild;
        while (meshIdx < holder.childList.Length && currentProcessedVertices < maxVertsPerFrame)
        {
            debrisMeshArrayIdx = meshIdx * holder.numToGenerate;
            numberTriangles = holder.debrisMeshes[debrisMeshArrayIdx].numTriangles;
            for (polyIdx = holder.testingPolygon;
                polyIdx < numberTriangles && currentProcessedVertices < maxVertsPerFrame;
                polyIdx++)
            {
                // Get the indices for the points that make up this polygon
                vertex0 = holder.debrisMeshes[debrisMeshArrayIdx].generateFromTriangleIndices[polyIdx * 3];
                vertex1 = holder.debrisMeshes[debrisMeshArrayIdx].generateFromTriangleIndices[(polyIdx * 3) + 1];
                vertex2 = holder.debrisMeshes[debrisMeshArrayIdx].generateFromTriangleIndices[(polyIdx * 3) + 2];

                v0Idx = 0;
                v1Idx = 0;
                v2Idx = 0;
                indexToUse = 0;

                // For each vertex set the distance to each testing center.
                distance0 = MathFcns.CalculateDistanceNoSqrt(holder.debrisMeshes[debrisMeshArrayIdx].generateFromVertices[vertex0], holder.debrisMeshes[debrisMeshArrayIdx].referencePoint);
                distance1 = MathFcns.CalculateDistanceNoSqrt(holder.debrisMeshes[debrisMeshArrayIdx].generateFromVertices[vertex1], holder.debrisMeshes[debrisMeshArrayIdx].referencePoint);
                distance2 = MathFcns.CalculateDistanceNoSqrt(holder.debrisMeshes[debrisMeshArrayIdx].generateFromVertices[vertex2], holder.debrisMeshes[debrisMeshArrayIdx].referencePoint);

                // Pieces 1 onward are compared against the piece-0 values computed above; only a
                // strictly smaller value replaces the current best, so ties keep the lower piece.
                for (int idx = 1; idx < holder.numToGenerate; idx++)
                {
                    float tempDistance = MathFcns.CalculateDistanceNoSqrt(holder.debrisMeshes[debrisMeshArrayIdx].generateFromVertices[vertex0], holder.debrisMeshes[debrisMeshArrayIdx + idx].referencePoint);
                    if (tempDistance < distance0)
                    {
                        distance0 = tempDistance;
                        v0Idx = idx;
                    }
                    tempDistance = MathFcns.CalculateDistanceNoSqrt(holder.debrisMeshes[debrisMeshArrayIdx].generateFromVertices[vertex1], holder.debrisMeshes[debrisMeshArrayIdx + idx].referencePoint);
                    if (tempDistance < distance1)
                    {
                        distance1 = tempDistance;
                        v1Idx = idx;
                    }
                    tempDistance = MathFcns.CalculateDistanceNoSqrt(holder.debrisMeshes[debrisMeshArrayIdx].generateFromVertices[vertex2], holder.debrisMeshes[debrisMeshArrayIdx + idx].referencePoint);
                    if (tempDistance < distance2)
                    {
                        distance2 = tempDistance;
                        v2Idx = idx;
                    }
                }

                // Majority vote: all three agree, or two of three agree. For example nearest
                // pieces 2, 2 and 0 fail the first two tests and match v0Idx == v1Idx, giving
                // piece 2.
                if(v0Idx == v1Idx && v0Idx == v2Idx)
                {
                    indexToUse = v0Idx;
                } else if (v1Idx == v2Idx)
                {
                    indexToUse = v1Idx;
                }
                else if (v0Idx == v1Idx)
                {
                    indexToUse = v1Idx;
                }
                else if (v0Idx == v2Idx)
                {
                    indexToUse = v2Idx;
                } else
                {
                    // All three differ, which needs at least three pieces. Random.Range with int
                    // arguments excludes its upper bound, so results run from 0 to numToGenerate -
                    // 2; 0, 1 and 2 pick the first, second or third vertex's piece, and any larger
                    // value leaves indexToUse at 0. With exactly three pieces the result is 0 or
                    // 1.
                    boundsToUse = UnityEngine.Random.Range(0, holder.numToGenerate - 1);

                    switch(boundsToUse)
                    {
                        case 0:
                            indexToUse = v0Idx;
                            break;
                        case 1:
                            indexToUse = v1Idx;
                            break;
                        case 2:
                            indexToUse = v2Idx;
                            break;
                        default:
                            break;
                    }
                }

                // Mark that this triangle should be copied
                AddToList(polyIdx, ref holder.debrisMeshes[debrisMeshArrayIdx + indexToUse].copyTrianglesList, ref holder.debrisMeshes[debrisMeshArrayIdx + indexToUse].copyTrianglesListLen);
                // The chosen piece's copyTrianglesList gets this triangle's index and its vertex
                // capacity grows by three; these lengths size the output arrays in
                // ContinueGeneratingMeshChild.
                holder.debrisMeshes[debrisMeshArrayIdx + indexToUse].workVertexToCopyLen += 3;

                // Charges one unit for each vertex against each piece it was compared with.
                currentProcessedVertices += (3 * holder.numToGenerate);
            }

            holder.testingPolygon = polyIdx; // Save where we were in case we need to wait for next game tick
            if (holder.testingPolygon == numberTriangles)
            {
                meshIdx++;
                holder.testingPolygon = 0;
            }
        }
        // testingCurrentChild resets to 0 once all children are done; testedAllPolygons is the
        // flag the next stage checks.
        holder.testingCurrentChild = meshIdx;
        if(holder.testingCurrentChild == holder.childList.Length)
        {
            holder.testingCurrentChild = 0;
            holder.testedAllPolygons = true;
        }
    }

    /// <summary>
    /// Linear search of the first currLen entries for vertexId.
    /// </summary>
    private bool IsInList(int vertexId, int[] triangleIdxList, int currLen)
    {
        bool isInList = false;
        int i;

        for(i = 0; i < currLen && !isInList; i++)
        {
            if(triangleIdxList[i] == vertexId)
            {
                isInList = true;
            }
        }

        return isInList;
    }

    /// <summary>
    /// Appends without a bounds check; copyTrianglesList is sized to the triangle count and each
    /// triangle is added to one piece once.
    /// </summary>
    private void AddToList(int id, ref int[]idList, ref int idListLen)
    {
        idList[idListLen] = id;
        idListLen++;
    }


    /// <summary>
    /// Looks for vertexId in the first currLen entries and returns true with its position in
    /// idxInList; when it is absent, appends it, returns false and gives the new position, so the
    /// caller copies a vertex only the first time it appears.
    /// </summary>
    private bool GetCopyToPos(int vertexId, ref int[] triangleIdxList, ref int currLen, ref int idxInList)
    {
        bool isInList = false;
        int i;

        idxInList = -1;

        for (i = 0; i < currLen && idxInList == -1; i++)
        {
            if (triangleIdxList[i] == vertexId)
            {
                idxInList = i;
                isInList = true;
            }
        }

        if (idxInList == -1)
        {
            triangleIdxList[currLen] = vertexId;
            idxInList = currLen;
            currLen++;
        }

        return isInList;
    }

    /// <summary>
    /// Copies the piece's assigned triangles into the output arrays, giving each distinct source
    /// vertex one output position. For example triangles (0,1,2) and (2,1,3) yield sources 0, 1, 2,
    /// 3 at positions 0 to 3 and indices 0,1,2,2,1,3. The loop has no budget check, so one call
    /// handles every remaining triangle and sets verticesCopied; each lookup scans all positions
    /// used so far.
    /// </summary>
    private void GenerateDebrisMesh(ref DebrisMesh debrisMesh, ref int currentProcessedVertices, Vector3 originalScale)
    {
        int currPos = 0;
        int i;
        int j;
        int idx;
        for(i = debrisMesh.copyTrianglesStartPos; i < debrisMesh.copyTrianglesListLen; i++)
        {
            // From Triangle to vertices
            for(j = 0; j < 3; j++)
            {
                // Source vertex index of corner j of the i-th assigned triangle.
                idx = debrisMesh.generateFromTriangleIndices[(debrisMesh.copyTrianglesList[i] * 3) + j];
                // Generate To is the smallest array of max possible fromVertices.  We may not use them all but need to calculate them all out to copy for triangles.
                bool isInList = GetCopyToPos(idx, ref debrisMesh.verticesCopiedList, ref debrisMesh.verticesCopiedListLen, ref currPos);
                // Data is copied only on a vertex's first occurrence, and each channel only if its
                // output array was allocated.
                if (!isInList)
                {
                    if (debrisMesh.generateToVertices != null)
                    {
                        debrisMesh.generateToVertices[currPos] = debrisMesh.generateFromVertices[idx];
					}
                    if (debrisMesh.generateToNormals != null)
                    {
                        debrisMesh.generateToNormals[currPos] = debrisMesh.generateFromNormals[idx];
                    }
					if (debrisMesh.generateToTangents != null)
					{
						debrisMesh.generateToTangents[currPos] = debrisMesh.generateFromTangents[idx];
					}
					if (debrisMesh.generateToUv != null)
					{
						debrisMesh.generateToUv[currPos] = debrisMesh.generateFromUv[idx];
					}
					if (debrisMesh.generateToUv2 != null)
					{
						debrisMesh.generateToUv2[currPos] = debrisMesh.generateFromUv2[idx];
					}
					if (debrisMesh.generateToColors != null)
					{
						debrisMesh.generateToColors[currPos] = debrisMesh.generateFromColors[idx];
					}
				}

                // Point the triangles to the this vertex pos
                debrisMesh.generateToTriangleIndices[(i * 3) + j] = currPos;
                // The output index is written for every corner, shared or not, and each corner
                // charges one unit.
                currentProcessedVertices += 1;
            }
        }

        // Saved for resumption; after the loop above it always equals copyTrianglesListLen.
        debrisMesh.copyTrianglesStartPos = i;

        if(debrisMesh.copyTrianglesStartPos == debrisMesh.copyTrianglesListLen)
        {
            debrisMesh.verticesCopied = true;
        }
    }

    /// <summary>
    /// Creates the piece's Mesh from its output arrays, then releases working arrays. Vertices are
    /// assigned before triangles because Unity checks triangle indices against the mesh's current
    /// vertex count.
    /// </summary>
    private void BuildFinalMesh(ref DebrisMesh debrisMesh, Bounds meshBounds, Matrix4x4[] bindPoses, ref int currentProcessedVertices)
    {
        debrisMesh.debrisMesh = new Mesh();
        
        debrisMesh.debrisMesh.vertices = debrisMesh.generateToVertices;
        debrisMesh.debrisMesh.normals = debrisMesh.generateToNormals;
        debrisMesh.debrisMesh.tangents = debrisMesh.generateToTangents;
        debrisMesh.debrisMesh.uv = debrisMesh.generateToUv;
        debrisMesh.debrisMesh.uv2 = debrisMesh.generateToUv2;
        debrisMesh.debrisMesh.colors = debrisMesh.generateToColors;

        debrisMesh.debrisMesh.triangles = debrisMesh.generateToTriangleIndices;
        // The child's bounds set here are replaced by RecalculateBounds below, which computes
        // bounds from the recentered vertices.
        debrisMesh.debrisMesh.bounds = meshBounds;
        debrisMesh.debrisMesh.subMeshCount = 1;
        debrisMesh.debrisMesh.bindposes = bindPoses;
        debrisMesh.debrisMesh.Optimize();
        debrisMesh.debrisMesh.RecalculateBounds();


        // Source copies and work arrays are released once the mesh holds the data; the built Mesh
        // and the materials stay in the DebrisMesh.
        debrisMesh.generateFromTriangleIndices = null;
        debrisMesh.generateFromVertices = null;
        debrisMesh.generateFromNormals = null;
        debrisMesh.generateFromTangents = null;
        debrisMesh.generateFromUv = null;
        debrisMesh.generateFromUv2 = null;
        debrisMesh.generateFromColors = null;
        debrisMesh.verticesShouldBeCopied = null;
        debrisMesh.copyTrianglesList = null;
        debrisMesh.workVertexToCopy = null;

        debrisMesh.generateToVertices = null;
        debrisMesh.generateToUv = null;
        debrisMesh.generateToTriangleIndices = null;
        debrisMesh.verticesCopiedList = null;

        currentProcessedVertices += MEMORY_CREATE_VERTEX_INCREASE_FACTOR;
    }
}
