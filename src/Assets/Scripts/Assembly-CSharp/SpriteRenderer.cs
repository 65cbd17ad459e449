/*
 * Batches textured, coloured quads into preallocated Unity meshes, one per texture per rendering
 * layer, and submits them with Graphics.DrawMesh in LateUpdate. AddInfo registers sprite sheets,
 * screen images or a plain box slot and returns a drawData index. The Insert methods reserve four
 * vertices with GetVertexIndex in the selected layer and write positions, UVs and colours.
 * Orthographic cameras map a 1280 by 800 virtual screen with y pointing down, while the 3D modes
 * write camera-relative positions. Layers with autoResetList are rewound every frame; other layers
 * keep their quads for the Update methods to edit in place.
 */
using UnityEngine;

/// <summary>
/// Needs a Camera on the same GameObject, since Awake and Initialize read base.gameObject.camera.
/// Initialize must run before any AddInfo or Insert call, because meshList, renderParams,
/// triangleIndices and the shaders are only created there. LateUpdate reads renderParams and
/// renderCamera on every frame, so both must be set by then.
/// </summary>
public class SpriteRenderer : MonoBehaviour
{
    /// <summary>
    /// Chooses which of the six shaders looked up in InitializeShaderAndGeometry a layer's
    /// materials use; the value-to-shader mapping is in the switch statements of both
    /// RebuildMeshLists overloads.
    /// </summary>
    public enum Blending
    {
        None = 0,
        Additive = 1,
        Subtractive = 2,
        Alpha = 3,
        NoTextureAlpha = 4,
        NoTextureAdditive = 5
    }
    public enum RenderingParametersIndex { INDEX_TOP, INDEX_BOTTOM, INDEX_FADE, INDEX_MAX }

    /// <summary>
    /// Describes one rendering layer. Initialize receives an array of these and gives meshList one
    /// row per element; SetRenderingParametersIndex later selects the row that inserts and updates
    /// write to.
    /// </summary>
    public struct RenderingParameters
    {
        /// <summary>
        /// Selects the shader for every material created in this layer's row.
        /// </summary>
        public Blending blending;
        /// <summary>
        /// Copied to Material.renderQueue of every slot in this layer, which orders this layer's
        /// draws against other materials regardless of the order DrawLists walks the rows.
        /// </summary>
        public int renderQueue;
        /// <summary>
        /// When true, LateUpdate zeros stale quads and rewinds this layer's counters every frame,
        /// so callers insert its quads anew each frame. When false, LateUpdate never rewinds the
        /// counter, quads stay until overwritten, and GetVertexIndex keeps counting upward until
        /// the slot is full.
        /// </summary>
        public bool autoResetList;
    }

    /// <summary>
    /// SetCamera and DrawLists branch on this. Both 2D types share the orthographic virtual-screen
    /// matrix and differ only by draw layer; 3DUniverseSpace replaces the draw matrix with the
    /// camera's localToWorldMatrix every frame; 3DCameraSpace only moves the matrix's translation
    /// column to the camera position plus RelCameraPosOffset. PreUpdateCachedMatrix does nothing
    /// for the 2D types.
    /// </summary>
    public enum CameraType
    {
        CameraType2D = 0,
        CameraType2DBefore = 1,
        CameraType3DUniverseSpace = 2,
        CameraType3DCameraSpace = 3
    }
    /// <summary>
    /// One registered drawable, found by the index AddInfo returns. The sprite overload of AddInfo
    /// fills sprInfo, the screen-image overload fills scrInfo, and the parameterless overload
    /// assigns neither.
    /// </summary>
    public struct DrawData
    {
        public SPRSpriteInfo sprInfo;

        public SCRTextureFile scrInfo;

        /// <summary>
        /// Index of the first mesh slot made for this entry's textures, equal to the row length
        /// just before the matching RebuildMeshLists call. Sprites add their own
        /// sprInfo.textureIndex to it, so a sheet spread over three textures uses slots meshIndex
        /// to meshIndex + 2.
        /// </summary>
        public int meshIndex;
    }

    /// <summary>
    /// One texture's geometry in one layer: CPU arrays sized for maxQuadCount quads that the
    /// inserts write, plus the Mesh and Material that DrawLists submits. It is a struct stored in
    /// an array, so every write goes through meshList[layer][slot] directly; editing a local copy
    /// would leave the stored element unchanged.
    /// </summary>
    private struct MeshListMesh
    {
        public Texture2D texture;

        public Material material;

        public Mesh mesh;

        /// <summary>
        /// Despite the name, this holds a vertex index: the next free vertex, advanced by 4 per
        /// quad in GetVertexIndex, which also makes it four times the number of quads written since
        /// the last rewind.
        /// </summary>
        public int currFrameQuadIndex;

        /// <summary>
        /// Value of currFrameQuadIndex saved at the last rewind. ClearUnusedPortion zeros the
        /// vertices between the current count and this value, so quads drawn last frame but not
        /// this frame disappear.
        /// </summary>
        public int prevFrameQuadIndex;

        /// <summary>
        /// Always 4 * maxQuadCount long and uploaded whole. Unused quads stay at all-zero
        /// positions, where their two triangles have no area.
        /// </summary>
        public Vector3[] verts;

        public Vector2[] uv;

        public Color32[] colors32;

        /// <summary>
        /// False until DrawLists has assigned triangleIndices to the mesh. DrawLists also uses it
        /// to push a brand-new mesh through once even when no quad has been written.
        /// </summary>
        public bool trianglesSet;

        /// <summary>
        /// Cleared by every write to verts, uv or colors32; DrawLists re-uploads the three arrays
        /// only while it is false, then sets it back to true.
        /// </summary>
        public bool vertexDataSet;
    }

    /// <summary>
    /// Width of the 2D virtual screen in units. SetCamera, the full-screen SCR inserts and the fade
    /// box use the literal 1280 with the same value.
    /// </summary>
    public const float PROJECTION_SCREEN_SIZE_WIDTH = 1280f;

    public const float PROJECTION_SCREEN_SIZE_HEIGHT = 800f;

    /// <summary>
    /// Equals 1280 / 800.
    /// </summary>
    public const float PROJECTION_SCREEN_ASPECT_RATIO = 1.6f;

    /// <summary>
    /// Used as the layer number passed to Graphics.DrawMesh for CameraType2DBefore, not as a bit
    /// mask; Initialize uses the literals 8 and 9, matching the two constants below, for the 2D and
    /// both 3D types.
    /// </summary>
    public const int CAMERA_2DBEFORE_LAYER_MASK = 21;

    public const int CAMERA_2D_LAYER_MASK = 8;

    public const int CAMERA_3D_LAYER_MASK = 9;

    private const int MAX_TEXTURES = 9;

    /// <summary>
    /// AddAndManageFadeOverlay uses the same 10-unit margin as literals around the virtual screen.
    /// </summary>
    private const float FADE_OVERLAY_SLIGHTLY_LARGER_WIDTH = 10f;

    private const float FADE_OVERLAY_SLIGHTLY_LARGER_HEIGHT = 10f;

    /// <summary>
    /// Added to the camera position to form the draw matrix's translation in
    /// CameraType3DCameraSpace; the other camera types never read it.
    /// </summary>
    public Vector3 RelCameraPosOffset = Vector3.zero;

    /// <summary>
    /// Per-mesh quad capacity. Initialize replaces this default before building anything, and every
    /// vertex, UV and colour array and triangleIndices are sized from it.
    /// </summary>
    private int maxQuadCount = 512;

    /// <summary>
    /// Four vertices per quad; GetVertexIndex refuses a new quad once the next free vertex reaches
    /// this value.
    /// </summary>
    private int maxVertexCount = 2048;

    private Quaternion identityQuaternion = Quaternion.identity;

    private Vector3 forwardVector = Vector3.forward;

    /// <summary>
    /// Scratch rotation overwritten by each rotating insert or update; it carries no meaning
    /// between calls.
    /// </summary>
    private Quaternion rotationQuat = Quaternion.identity;

    /// <summary>
    /// Set by SetCamera. LateUpdate, DrawLists, Insert3DBox and the Update3DSprite family read its
    /// transform, so SetCamera (called from Initialize) must have run before the first frame.
    /// </summary>
    private Camera renderCamera;

    private CameraType cameraType;

    /// <summary>
    /// Half the orthographic view in world units: x is orthographicSize * aspect and y is
    /// orthographicSize.
    /// </summary>
    private Vector2 screenSize;

    /// <summary>
    /// Matrix passed to every Graphics.DrawMesh call. For an orthographic camera it maps
    /// virtual-screen coordinates onto the view; for 3DUniverseSpace DrawLists replaces it with the
    /// camera's localToWorldMatrix each frame.
    /// </summary>
    private Matrix4x4 universeToCameraCoordMatrix;

    /// <summary>
    /// Camera worldToLocalMatrix captured at the end of the previous LateUpdate, in Awake, or by
    /// PreUpdateCachedMatrix. The 3D inserts use it through MultiplyVector, so every quad queued in
    /// one frame uses the same camera pose.
    /// </summary>
    private Matrix4x4 cachedCameraMatrix;

    /// <summary>
    /// Camera position captured together with cachedCameraMatrix; the world-position 3D inserts
    /// subtract it before rotating.
    /// </summary>
    private Vector3 cachedCameraPos;

    /// <summary>
    /// Countdown in LateUpdate calls: when it goes from 1 to 0 SetCamera runs once more, and zero
    /// or negative values never trigger it.
    /// </summary>
    private int updateCameraAfterFrames;

    /// <summary>
    /// Indexed [layer][slot]. AddInfo grows every row together, so all layers have the same slot
    /// count and a drawData meshIndex is valid in any layer.
    /// </summary>
    private MeshListMesh[][] meshList;

    private RenderingParameters[] renderParams;

    /// <summary>
    /// Layer that inserts, updates and GetVertexIndex write to. It persists until
    /// SetRenderingParametersIndex changes it, and the RebuildDrawDataArray overloads read that
    /// row's length as the base slot for new entries.
    /// </summary>
    private int renderParamsIdx;

    /// <summary>
    /// drawData index of the slot made by the most recent parameterless AddInfo; every Insert2DBox
    /// and Insert3DBox call draws there.
    /// </summary>
    private int drawBoxDataIdx;

    /// <summary>
    /// Index list shared by all meshes: six indices per quad for all maxQuadCount quads, built once
    /// in InitializeShaderAndGeometry.
    /// </summary>
    private int[] triangleIndices;

    /// <summary>
    /// Opaque white, 255 in every channel, written by the overloads that take no colour.
    /// </summary>
    private Color32 whiteColor = Color.white;

    private Shader blendingNoneShader;

    private Shader blendingAdditiveShader;

    private Shader blendingSubtractiveShader;

    private Shader blendingAlphaShader;

    private Shader blendingNoTextureAlphaShader;

    private Shader blendingNoTextureAdditiveShader;

    /// <summary>
    /// Four-element scratch array shared by most inserts and updates and overwritten by each call.
    /// The box overloads build their corners here and then pass this same array on to Insert2DBox
    /// or Insert3DBox.
    /// </summary>
    private Vector3[] boxCorners;

    private static SpriteRenderer singletonInstance;

    private int currentLayerMask;

    /// <summary>
    /// Current overlay colour; AddAndManageFadeOverlay changes only its alpha.
    /// </summary>
    public Color fadeOverlayColor;

    /// <summary>
    /// Alpha change per second. Zero stops the ramp, and AddAndManageFadeOverlay sets it to zero
    /// when alpha passes either end.
    /// </summary>
    public float fadeOverlayAlphaIncrement;

    /// <summary>
    /// Layer index the overlay box is drawn into.
    /// </summary>
    public int fadeOverlayIndex;

    /// <summary>
    /// Registered drawables, indexed by the values AddInfo returns. Each registration copies it
    /// into a new, larger array.
    /// </summary>
    public DrawData[] drawData;

    /// <summary>
    /// Seeds the camera cache from the Camera on this GameObject before Initialize has set
    /// renderCamera, so a 3D insert made before the first LateUpdate still has a pose to work with.
    /// </summary>
    private void Awake()
    {
        cachedCameraMatrix = base.gameObject.camera.transform.worldToLocalMatrix;
        cachedCameraPos = base.gameObject.camera.transform.position;
    }

    /// <summary>
    /// Exposes the LateUpdate countdown; writing a positive value schedules one more SetCamera call
    /// after that many LateUpdates.
    /// </summary>
    public int cameraUpdateAfterFrames
    {
        get
        {
            return updateCameraAfterFrames;
        }
        set
        {
            updateCameraAfterFrames = value;
        }
    }

    /// <summary>
    /// Prepares the instance for one camera and a fixed set of layers. drawData and every meshList
    /// row start empty, so textures are only attached later by AddInfo. The renderingParams array
    /// is kept by reference, so later edits the caller makes to its elements are seen by every
    /// method that reads renderParams.
    /// </summary>
    public void Initialize(CameraType type, int maxQuads, RenderingParameters[] renderingParams, int updateCamAfter = 2)
    {
        // With the default 2, SetCamera runs again on the second LateUpdate after this call.
        updateCameraAfterFrames = updateCamAfter;
        renderParams = renderingParams;
        renderParamsIdx = 0;
        drawData = new DrawData[0];
        meshList = new MeshListMesh[renderingParams.Length][];
        for (int i = 0; i < renderingParams.Length; i++)
        {
            meshList[i] = new MeshListMesh[0];
        }

        boxCorners = new Vector3[4];
        maxQuadCount = maxQuads;
        // Example: maxQuads 512 gives 2048 vertices per mesh and, in InitializeShaderAndGeometry,
        // 3072 triangle indices.
        maxVertexCount = maxQuads * 4;
        // Must follow the maxQuadCount assignment, since triangleIndices is sized from it.
        InitializeShaderAndGeometry();
        SetCamera(base.gameObject.camera, type);
        // The chosen value is the layer number for Graphics.DrawMesh, so a camera whose culling
        // mask excludes that layer does not render these meshes.
        switch (type)
        {
            case CameraType.CameraType2D:
                currentLayerMask = 8;
                break;
            case CameraType.CameraType2DBefore:
                currentLayerMask = 21;
                break;
            default:
                currentLayerMask = 9;
                break;
        }

    }

    /// <summary>
    /// Appends one entry per sprite after the existing ones, each pointing at the current end of
    /// the selected layer's row. AddInfo calls this before RebuildMeshLists, since that call grows
    /// the row and the length read here would then point past the new slots. Example: 2 entries, a
    /// row of 3 meshes and 4 sprites give entries 2 to 5, all with meshIndex 3.
    /// </summary>
    private void RebuildDrawDataArray(SPRSpriteInfo[] sprs)
    {
        DrawData[] oldData = drawData;
        drawData = new DrawData[oldData.Length + sprs.Length];
        int index = 0;
        for (; index < oldData.Length; index++)
        {
            drawData[index] = oldData[index];
        }

        for (int sprIdx = 0; sprIdx < sprs.Length; sprIdx++)
        {
            drawData[sprIdx + index] = new DrawData();
            drawData[sprIdx + index].sprInfo = sprs[sprIdx];
            drawData[sprIdx + index].meshIndex = meshList[renderParamsIdx].Length;
        }
    }

    /// <summary>
    /// Appends a single entry holding scr. The SCR inserts draw into its meshIndex directly, with
    /// no texture offset added.
    /// </summary>
    private void RebuildDrawDataArray(SCRTextureFile scr)
    {
        DrawData[] oldData = drawData;
        drawData = new DrawData[oldData.Length + 1];
        int index = 0;
        for (; index < oldData.Length; index++)
        {
            drawData[index] = oldData[index];
        }

        drawData[index] = new DrawData();
        drawData[index].scrInfo = scr;
        drawData[index].meshIndex = meshList[renderParamsIdx].Length;
    }

    /// <summary>
    /// Grows drawData to resizeTo entries, copying the old ones. New entries hold neither sprInfo
    /// nor scrInfo and point at the slot the next RebuildMeshLists call will append.
    /// </summary>
    private void RebuildDrawDataArray(int resizeTo)
    {
        DrawData[] oldData = drawData;
        drawData = new DrawData[resizeTo];
        for (int i = 0; i < oldData.Length; i++)
        {
            drawData[i] = oldData[i];
        }

        for (int index = oldData.Length; index < resizeTo; index++)
        {
            drawData[index] = new DrawData();
            drawData[index].meshIndex = meshList[renderParamsIdx].Length;
        }
    }

    /// <summary>
    /// Appends one slot per non-null texture to every layer's row, keeping existing slots. Each new
    /// slot gets its layer's blending shader and render queue, the texture as mainTexture, and
    /// arrays for maxQuadCount quads with zero positions and UVs and white colours. Example: two
    /// layers and three textures turn rows of length 1 into rows of length 4 in both layers,
    /// creating three materials per layer.
    /// </summary>
    private void RebuildMeshLists(Texture2D[] textureArray)
    {
        int textureCount = 0;
        for (int i = 0; i < textureArray.Length; i++)
        {
            if (textureArray[i] != null)
            {
                textureCount++;
            }
        }

        for (int j = 0; j < renderParams.Length; j++)
        {
            // The old elements are copied as structs that still refer to the same Mesh and
            // Material objects, so slots already in use are not rebuilt.
            MeshListMesh[] oldMeshes = meshList[j];
            meshList[j] = new MeshListMesh[oldMeshes.Length + textureCount];
            int textureIdx = 0;
            for (int k = 0; k < meshList[j].Length; k++)
            {
                if (k < oldMeshes.Length)
                {
                    meshList[j][k] = oldMeshes[k];
                    continue;
                }

                meshList[j][k] = new MeshListMesh();
                meshList[j][k].texture = textureArray[textureIdx];
                textureIdx++;
                Shader shader = null;
                switch (renderParams[j].blending)
                {
                    case Blending.None:
                        shader = blendingNoneShader;
                        break;
                    case Blending.Additive:
                        shader = blendingAdditiveShader;
                        break;
                    case Blending.Subtractive:
                        shader = blendingSubtractiveShader;
                        break;
                    case Blending.Alpha:
                        shader = blendingAlphaShader;
                        break;
                    case Blending.NoTextureAlpha:
                        shader = blendingNoTextureAlphaShader;
                        break;
                    case Blending.NoTextureAdditive:
                        shader = blendingNoTextureAdditiveShader;
                        break;
                }

                // Each slot in each layer has its own Material instance, so the render queue and
                // texture set here belong to this layer only.
                meshList[j][k].material = new Material(shader);
                meshList[j][k].material.mainTexture = meshList[j][k].texture;
                meshList[j][k].material.renderQueue = renderParams[j].renderQueue;
                meshList[j][k].verts = new Vector3[4 * maxQuadCount];
                meshList[j][k].uv = new Vector2[4 * maxQuadCount];
                meshList[j][k].colors32 = new Color32[4 * maxQuadCount];
                // Zero positions put every unused quad at a single point; white is the colour any
                // vertex keeps until an insert writes another.
                for (int l = 0; l < 4 * maxQuadCount; l++)
                {
                    meshList[j][k].verts[l].x = 0f;
                    meshList[j][k].verts[l].y = 0f;
                    meshList[j][k].verts[l].z = 0f;
                    meshList[j][k].uv[l].x = 0f;
                    meshList[j][k].uv[l].y = 0f;
                    meshList[j][k].colors32[l].r = byte.MaxValue;
                    meshList[j][k].colors32[l].g = byte.MaxValue;
                    meshList[j][k].colors32[l].b = byte.MaxValue;
                    meshList[j][k].colors32[l].a = byte.MaxValue;
                }

                // A new Mesh has no vertices. Both flags start false, so on this slot's first pass
                // DrawLists assigns the vertex arrays before the triangles.
                meshList[j][k].mesh = new Mesh();
                meshList[j][k].trianglesSet = false;
                meshList[j][k].vertexDataSet = false;
            }
        }
    }

    /// <summary>
    /// Resizes every layer's row to resizeTo slots. Slots past the old length get a material with
    /// no texture and the layer's shader, otherwise set up as in the texture overload; the
    /// parameterless AddInfo uses this to make the box slot.
    /// </summary>
    private void RebuildMeshLists(int resizeTo)
    {
        for (int i = 0; i < renderParams.Length; i++)
        {
            MeshListMesh[] oldMeshes = meshList[i];
            meshList[i] = new MeshListMesh[resizeTo];
            for (int j = 0; j < meshList[i].Length; j++)
            {
                if (j < oldMeshes.Length)
                {
                    meshList[i][j] = oldMeshes[j];
                    continue;
                }

                meshList[i][j] = new MeshListMesh();
                meshList[i][j].texture = null;
                Shader shader = null;
                switch (renderParams[i].blending)
                {
                    case Blending.None:
                        shader = blendingNoneShader;
                        break;
                    case Blending.Additive:
                        shader = blendingAdditiveShader;
                        break;
                    case Blending.Subtractive:
                        shader = blendingSubtractiveShader;
                        break;
                    case Blending.Alpha:
                        shader = blendingAlphaShader;
                        break;
                    case Blending.NoTextureAlpha:
                        shader = blendingNoTextureAlphaShader;
                        break;
                    case Blending.NoTextureAdditive:
                        shader = blendingNoTextureAdditiveShader;
                        break;
                }

                meshList[i][j].material = new Material(shader);
                meshList[i][j].material.mainTexture = meshList[i][j].texture;
                meshList[i][j].material.renderQueue = renderParams[i].renderQueue;
                meshList[i][j].verts = new Vector3[4 * maxQuadCount];
                meshList[i][j].uv = new Vector2[4 * maxQuadCount];
                meshList[i][j].colors32 = new Color32[4 * maxQuadCount];
                for (int k = 0; k < 4 * maxQuadCount; k++)
                {
                    meshList[i][j].verts[k].x = 0f;
                    meshList[i][j].verts[k].y = 0f;
                    meshList[i][j].verts[k].z = 0f;
                    meshList[i][j].uv[k].x = 0f;
                    meshList[i][j].uv[k].y = 0f;
                    meshList[i][j].colors32[k].r = byte.MaxValue;
                    meshList[i][j].colors32[k].g = byte.MaxValue;
                    meshList[i][j].colors32[k].b = byte.MaxValue;
                    meshList[i][j].colors32[k].a = byte.MaxValue;
                }

                meshList[i][j].mesh = new Mesh();
                meshList[i][j].trianglesSet = false;
                meshList[i][j].vertexDataSet = false;
            }
        }
    }

    /// <summary>
    /// Registers a sprite sheet and returns the drawData index of its first sprite, so sprite k of
    /// sprs is drawn with spriteIndex result + k. The textures become consecutive slots starting at
    /// each entry's meshIndex, and sprInfo.textureIndex picks among them in the order they were
    /// passed.
    /// </summary>
    public int AddInfo(SPRSpriteInfo[] sprs, params Texture2D[] textures)
    {
        int result = drawData.Length;
        RebuildDrawDataArray(sprs);
        RebuildMeshLists(textures);
        return result;
    }

    /// <summary>
    /// Registers one screen image and returns its drawData index for the SCR inserts; its meshIndex
    /// is the first of the slots made for textures.
    /// </summary>
    public int AddInfo(SCRTextureFile scr, params Texture2D[] textures)
    {
        int result = drawData.Length;
        RebuildDrawDataArray(scr);
        RebuildMeshLists(textures);
        return result;
    }

    /// <summary>
    /// Registers an untextured slot and makes it the box target by setting drawBoxDataIdx, so a
    /// later call moves all box inserts to the newer slot. Example: with 5 entries and rows of 5
    /// slots, this returns 5 and creates slot 5 in every layer.
    /// </summary>
    public int AddInfo()
    {
        int index = drawData.Length;
        // The new entry's meshIndex is the old row length, which is exactly the index of the slot
        // the next line adds.
        RebuildDrawDataArray(index + 1);
        RebuildMeshLists(meshList[renderParamsIdx].Length + 1);
        drawBoxDataIdx = index;
        return index;
    }

    /// <summary>
    /// Selects the layer for later inserts, updates, GetVertexIndex and new registrations. The
    /// value is not range-checked, so an index outside renderParams makes the next meshList access
    /// throw IndexOutOfRangeException.
    /// </summary>
    public void SetRenderingParametersIndex(int index)
    {
        renderParamsIdx = index;
    }

    /// <summary>
    /// Refreshes the camera cache from the live transform for the 3D types, so a caller that moves
    /// the camera before inserting gets this frame's pose instead of the one saved in the last
    /// LateUpdate. For both 2D types the call does nothing.
    /// </summary>
    public void PreUpdateCachedMatrix()
    {
        if (cameraType != CameraType.CameraType2D && cameraType != CameraType.CameraType2DBefore)
        {
            cachedCameraMatrix = renderCamera.transform.worldToLocalMatrix;
            cachedCameraPos = renderCamera.transform.position;
        }
    }

    /// <summary>
    /// Per-frame pipeline, run after every Update has queued its quads. ClearUnusedPortion needs
    /// this frame's count and last frame's saved count, so it runs before
    /// MarkMeshesAsCompletelyUnused rewinds them, and DrawLists sits between so the cleared
    /// vertices are uploaded. The camera cache is captured last, so the next frame's 3D inserts use
    /// this pose.
    /// </summary>
    private void LateUpdate()
    {
        // The counter lives on GameController and is shared: each renderer whose LateUpdate finds
        // it positive consumes one and rebuilds its matrix, so a value of 2 refreshes the first
        // two instances to run.
        if (GameController.ScreenResolutionChanged > 0)
        {
            GameController.ScreenResolutionChanged--;
            SetCamera(renderCamera, cameraType);
        }

        ClearUnusedPortion();
        // Example: with the default 2, the first LateUpdate leaves 1 and does nothing, the second
        // reaches 0 and calls SetCamera, and later frames leave the counter at 0.
        if (updateCameraAfterFrames > 0)
        {
            updateCameraAfterFrames--;
            if (updateCameraAfterFrames == 0)
            {
                SetCamera(renderCamera, cameraType);
            }
        }

        DrawLists();
        MarkMeshesAsCompletelyUnused();
        // Captured after drawing, so it reflects wherever the camera ended up this frame.
        cachedCameraMatrix = renderCamera.transform.worldToLocalMatrix;
        cachedCameraPos = renderCamera.transform.position;
    }

    /// <summary>
    /// Looks up the six blending shaders by name and builds the shared triangle list. Each quad
    /// owns four consecutive vertices v to v+3 and gets triangles (v+2, v+1, v) and (v+3, v+1,
    /// v+2), which share the edge from v+1 to v+2. That is why the inserts put the corner opposite
    /// vertex 0 at vertex 3 and write corners in the order 0, 1, 3, 2 around the quad.
    /// </summary>
    public void InitializeShaderAndGeometry()
    {
        blendingNoneShader = Shader.Find("ZalleVo/BlendingNone");
        blendingAdditiveShader = Shader.Find("ZalleVo/BlendingAdditive");
        blendingSubtractiveShader = Shader.Find("ZalleVo/BlendingSubtractive");
        blendingAlphaShader = Shader.Find("ZalleVo/BlendingAlpha");
        blendingNoTextureAdditiveShader = Shader.Find("ZalleVo/BlendingNoTextureAdditive");
        blendingNoTextureAlphaShader = Shader.Find("ZalleVo/BlendingNoTextureAlpha");
        // With maxQuadCount zero or less no list is built and triangleIndices keeps its previous
        // value.
        if (maxQuadCount > 0)
        {
            triangleIndices = new int[6 * maxQuadCount];
            int vertex = 0;
            // Example for the second quad (i = 6, vertex = 4): indices 6 to 11 become 6, 5, 4, 7,
            // 5, 6.
            for (int i = 0; i < maxQuadCount * 6; i += 6)
            {
                triangleIndices[i] = vertex + 2;
                triangleIndices[i + 1] = vertex + 1;
                triangleIndices[i + 2] = vertex;
                triangleIndices[i + 3] = vertex + 3;
                triangleIndices[i + 4] = vertex + 1;
                triangleIndices[i + 5] = vertex + 2;
                vertex += 4;
            }
        }
    }

    /// <summary>
    /// Stores the camera and type. For an orthographic camera it builds a matrix that maps the 1280
    /// by 800 virtual screen onto the view, with the origin at the top-left, x to the right and y
    /// downward. A perspective camera gets identity, which DrawLists then replaces or adjusts for
    /// the 3D types.
    /// </summary>
    public void SetCamera(Camera cam, CameraType type)
    {
        renderCamera = cam;
        cameraType = type;
        if (cam.orthographic)
        {
            screenSize.x = cam.orthographicSize * cam.aspect;
            screenSize.y = cam.orthographicSize;
            float projectionWidth = 1280f;
            float projectionHeight = 800f;
            float cameraWidth = 2f * screenSize.x;
            float cameraHeight = 2f * screenSize.y;
            universeToCameraCoordMatrix = Matrix4x4.identity;
            Vector3 pos = new Vector3(0f - screenSize.x, screenSize.y, 0f);
            // Example: orthographicSize 5 and aspect 1.6 give screenSize (8, 5) and scale (0.0125,
            // -0.0125). Virtual point (640, 400) maps to (-8 + 8, 5 - 5) = (0, 0), the view
            // centre, and (1280, 800) maps to (8, -5), the bottom-right corner. The negative y
            // scale makes y grow downward.
            Vector3 scale = new Vector3(cameraWidth / projectionWidth, -1f * (cameraHeight / projectionHeight), 1f);
            universeToCameraCoordMatrix.SetTRS(pos, identityQuaternion, scale);
        }
        else
        {
            universeToCameraCoordMatrix = Matrix4x4.identity;
        }
    }

    /// <summary>
    /// Reserves one quad in slot meshIdx of the selected layer and returns its first vertex, or -1
    /// once the next free vertex has reached maxVertexCount, in which case nothing is reserved and
    /// the caller drops the quad. Example with 512 quads: calls return 0, 4, ..., 2044, then -1
    /// until the counter is rewound. meshIdx is not range-checked.
    /// </summary>
    private int GetVertexIndex(int meshIdx)
    {
        int currFrameQuadIndex = meshList[renderParamsIdx][meshIdx].currFrameQuadIndex;
        if (currFrameQuadIndex >= maxVertexCount)
        {
            return -1;
        }

        meshList[renderParamsIdx][meshIdx].currFrameQuadIndex += 4;
        return currFrameQuadIndex;
    }

    /// <summary>
    /// Rewinds the counters of auto-reset layers, or of all layers when force is true: the count
    /// just drawn becomes prevFrameQuadIndex for the next ClearUnusedPortion, and the next insert
    /// starts again at vertex 0. Vertex data stays in place, so a quad rewritten at the same
    /// position next frame simply overwrites it.
    /// </summary>
    private void MarkMeshesAsCompletelyUnused(bool force = false)
    {
        for (int i = 0; i < renderParams.Length; i++)
        {
            if (renderParams[i].autoResetList || force)
            {
                for (int j = 0; j < meshList[i].Length; j++)
                {
                    meshList[i][j].prevFrameQuadIndex = meshList[i][j].currFrameQuadIndex;
                    meshList[i][j].currFrameQuadIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// For auto-reset layers, zeros positions and UVs of the vertices used last frame but not this
    /// one; a slot that drew 10 quads last frame and 6 now clears vertices 24 to 39. Colours are
    /// left as they were. When this frame used as many quads or more, the inner loop never runs.
    /// </summary>
    private void ClearUnusedPortion(bool force = false)
    {
        for (int i = 0; i < renderParams.Length; i++)
        {
            if (!renderParams[i].autoResetList && !force)
            {
                continue;
            }

            for (int j = 0; j < meshList[i].Length; j++)
            {
                int currFrameQuadIndex = meshList[i][j].currFrameQuadIndex;
                int prevFrameQuadIndex = meshList[i][j].prevFrameQuadIndex;
                for (int k = currFrameQuadIndex; k < prevFrameQuadIndex; k++)
                {
                    meshList[i][j].verts[k].x = 0f;
                    meshList[i][j].verts[k].y = 0f;
                    meshList[i][j].verts[k].z = 0f;
                    meshList[i][j].uv[k].x = 0f;
                    meshList[i][j].uv[k].y = 0f;
                    // Setting the flag inside the loop means a slot is marked for upload only when
                    // at least one vertex was actually cleared.
                    meshList[i][j].vertexDataSet = false;
                }
            }
        }
    }

    /// <summary>
    /// Updates the draw matrix for the 3D types, then for every layer and slot uploads changed
    /// vertex data, assigns triangles once and issues one Graphics.DrawMesh.
    /// </summary>
    public void DrawLists()
    {
        if (cameraType == CameraType.CameraType3DUniverseSpace)
        {
            // The 3D inserts store vertices rotated into the camera's frame relative to its
            // position, so with unit camera scale the camera's localToWorldMatrix puts them back
            // at their world positions.
            universeToCameraCoordMatrix = renderCamera.transform.localToWorldMatrix;
        }

        if (cameraType == CameraType.CameraType3DCameraSpace)
        {
            // Only the translation column changes: vertices become offsets from the camera
            // position plus RelCameraPosOffset, along whatever axes the rest of the matrix already
            // holds, which are the world axes when SetCamera stored identity.
            Vector4 column = RelCameraPosOffset + renderCamera.transform.position;
            column.w = 1f;
            universeToCameraCoordMatrix.SetColumn(3, column);
        }

        int drawCount = 0;
        for (int i = 0; i < renderParams.Length; i++)
        {
            for (int j = 0; j < meshList[i].Length; j++)
            {
                // Skips a slot with no quads this frame once its triangles exist; a new slot, even
                // if empty, goes through once so its arrays and triangles get assigned.
                if (meshList[i][j].currFrameQuadIndex == 0 && meshList[i][j].trianglesSet)
                {
                    continue;
                }

                if (!meshList[i][j].vertexDataSet)
                {
                    // On a slot's first pass the vertex arrays are assigned before the triangles,
                    // since every triangle index must refer to a vertex that already exists. The
                    // full 4 * maxQuadCount arrays are sent every time.
                    meshList[i][j].mesh.vertices = meshList[i][j].verts;
                    meshList[i][j].mesh.uv = meshList[i][j].uv;
                    meshList[i][j].mesh.colors32 = meshList[i][j].colors32;
                    // Bounds are recalculated only when the low four bits of this slot's position
                    // in the draw order match those of GameController.VblCounter_Display. Example:
                    // the fourth slot drawn (drawCount 3) recalculates when the counter is 3, 19
                    // or 35, and keeps its old bounds for other values even though its vertices
                    // changed.
                    if ((drawCount & 0xF) == (GameController.VblCounter_Display & 0xF))
                    {
                        meshList[i][j].mesh.RecalculateBounds();
                    }

                    // Set even when RecalculateBounds was skipped, so the bounds stay as they were
                    // until the next matching pass.
                    meshList[i][j].vertexDataSet = true;
                }

                if (!meshList[i][j].trianglesSet)
                {
                    // Every mesh gets the full index list once; quads beyond the used count are
                    // zero-area, so the indices never need updating per frame.
                    meshList[i][j].mesh.triangles = triangleIndices;
                    meshList[i][j].trianglesSet = true;
                }

                // Graphics.DrawMesh queues the mesh for this frame only, so DrawLists must run
                // every frame for anything to stay on screen.
                Graphics.DrawMesh(meshList[i][j].mesh, universeToCameraCoordMatrix, meshList[i][j].material,
                    currentLayerMask);
                drawCount++;
            }
        }
    }

    /// <summary>
    /// Draws screen image scrIndex in white, stretched over the whole virtual screen from (-4, -4)
    /// to (1280, 800), into slot drawData[scrIndex].meshIndex of the selected layer. The top-left
    /// vertex gets (minUV.x, maxUV.y) and the bottom-left gets minUV, so the texture's high V edge
    /// appears at the top of the y-down screen.
    /// </summary>
    public void InsertSCRFullScreen(int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        // Returns without drawing when the slot is already full.
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = drawData[scrIndex].scrInfo.maxUV.y;
        // The four extra units sit only on the left and top edges; the right and bottom edges stop
        // exactly at 1280 and 800.
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = new Vector3(-4f, -4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = new Vector3(-4f, 800f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = new Vector3(1280f, 800f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = new Vector3(1280f, -4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 2] = whiteColor;
        // Marks the slot for re-upload in the next DrawLists.
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Draws the image tinted by col and scaled by zoom with its top-left near (x, y). The -4 and
    /// +4 terms cancel on the right and bottom, so the quad spans (x - 4, y - 4) to (x + 1280 *
    /// zoom, y + 800 * zoom). Example: zoom 0.5 at (320, 200) gives (316, 196) to (960, 600).
    /// </summary>
    public void InsertSCRFullScreenZoomRGB(float x, float y, int scrIndex, float zoom, Color col)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        float width = 1280f * zoom;
        float height = 800f * zoom;
        // Converting Color to Color32 clamps each channel to 0..1 before scaling it to 0..255.
        Color32 color = col;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = new Vector3(x - 4f, y - 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex] = color;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = new Vector3(x - 4f, y - 4f + height + 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 1] = color;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] =
            new Vector3(x - 4f + width + 4f, y - 4f + height + 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 3] = color;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = new Vector3(x - 4f + width + 4f, y - 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 2] = color;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Same as the single-zoom overload but scales width and height separately. Example: zoomx 2
    /// and zoomy 1 at (0, 0) give (-4, -4) to (2560, 800).
    /// </summary>
    public void InsertSCRFullScreenZoomRGB(float x, float y, int scrIndex, float zoomx, float zoomy, Color col)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        float width = 1280f * zoomx;
        float height = 800f * zoomy;
        Color32 color = col;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = new Vector3(x - 4f, y - 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex] = color;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = new Vector3(x - 4f, y - 4f + height + 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 1] = color;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] =
            new Vector3(x - 4f + width + 4f, y - 4f + height + 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 3] = color;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = new Vector3(x - 4f + width + 4f, y - 4f, 1f);
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 2] = color;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Draws the image white and unscaled with its top-left at universePosition, extending
    /// textureWidth along +x and textureHeight along +y (downward on a 2D camera); all four corners
    /// keep universePosition.z. No -4 margin is added in this family.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Tinted form: one colour is written to all four vertices first, and positions and UVs are the
    /// same as in the white overload.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, Color color, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Scales the image size by zoomx and zoomy while universePosition stays the top-left corner.
    /// Example: a 256 by 128 image with zoomx 0.5 and zoomy 2 covers 128 by 256 units.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, float zoomx, float zoomy, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoomy;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoomx;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoomy;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoomx;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Combines a UV offset, a tint and a uniform zoom. offset is added to every UV, so the image
    /// shifts inside the texture without moving the quad. Example: minUV (0, 0), maxUV (0.5, 1) and
    /// offset (0.25, 0) sample U from 0.25 to 0.75.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, Vector2 offset, Color color, float zoom, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = offset.x + drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = offset.y + drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = offset + drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoom;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = offset.x + drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = offset.y + drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoom;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoom;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = offset + drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoom;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Tinted form of the zoomx and zoomy overload; the colour goes to all four vertices before
    /// positions and UVs, which are computed exactly as there.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, Color color, float zoomx, float zoomy, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoomy;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoomx;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoomy;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoomx;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Keeps the quad at the image's normal size but zooms the texture inside it around the point
    /// maxUV * 0.5. With f = 1 / zoom the UV range is centre plus or minus centre * f. Example:
    /// maxUV (1, 1) and zoom 2 give f 0.5, centre (0.5, 0.5) and UVs 0.25 to 0.75, so the middle
    /// half fills the quad. A zoom below 1 samples beyond maxUV, and zoom 0 makes f infinite.
    /// </summary>
    public void InsertSCRZoomUV(Vector3 universePosition, float zoom, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        zoom = 1f / zoom;
        // The range is derived from maxUV alone, so the zoom centre is halfway between zero and
        // maxUV.
        Vector2 center = drawData[scrIndex].scrInfo.maxUV * 0.5f;
        Vector2 minUV = center - center * zoom;
        Vector2 maxUV = center + center * zoom;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Tinted form of the other InsertSCRZoomUV; the colour goes to all four vertices before the
    /// UVs and positions.
    /// </summary>
    public void InsertSCRZoomUV(Vector3 universePosition, Color color, float zoom, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        zoom = 1f / zoom;
        Vector2 center = drawData[scrIndex].scrInfo.maxUV * 0.5f;
        Vector2 minUV = center - center * zoom;
        Vector2 maxUV = center + center * zoom;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// White, unscaled quad whose UVs are all shifted by offset; calling it every frame with a
    /// growing offset scrolls the texture inside a fixed quad.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, Vector2 offset, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = offset.x + drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = offset.y + drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = offset + drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = offset.x + drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = offset.y + drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = offset + drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Tinted form of the offset overload.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, Color color, Vector2 offset, int scrIndex)
    {
        int meshIndex = drawData[scrIndex].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].x = offset.x + drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex].y = offset.y + drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex] = universePosition;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 1] = offset + drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 1].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].x = offset.x + drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 3].y = offset.y + drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 3].y += drawData[scrIndex].scrInfo.textureHeight;
        meshList[renderParamsIdx][meshIndex].uv[vertexIndex + 2] = offset + drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2] = universePosition;
        meshList[renderParamsIdx][meshIndex].verts[vertexIndex + 2].x += drawData[scrIndex].scrInfo.textureWidth;
        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Draws sprite spriteIndex white, unscaled and unrotated into slot meshIndex +
    /// sprInfo.textureIndex of the selected layer, placing the sprite's referencePixel at
    /// universePosition. The top-left corner is universePosition minus referencePixel and the
    /// bottom-right adds width and height. Example: referencePixel (8, 16), size 16 by 32 at (100,
    /// 50) covers (92, 34) to (108, 66).
    /// </summary>
    public void Insert2DSprite(Vector3 universePosition, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return;
        }

        Vector3 minCorner = universePosition;
        minCorner.x -= drawData[spriteIndex].sprInfo.referencePixel.x;
        minCorner.y -= drawData[spriteIndex].sprInfo.referencePixel.y;
        Vector3 maxCorner = minCorner;
        maxCorner.x += drawData[spriteIndex].sprInfo.width;
        maxCorner.y += drawData[spriteIndex].sprInfo.height;
        // Top-left gets startUV and bottom-right endUV, the other two mix their components, and
        // the order 0, 1, 3, 2 walks round the quad so vertices 1 and 2 are the diagonal the
        // triangle list expects.
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = minCorner;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].x = minCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].y = maxCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = maxCorner;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].x = maxCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].y = minCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Tinted form; the colour is written first and the geometry matches the white overload.
    /// </summary>
    public void Insert2DSprite(Vector3 universePosition, Color color, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return;
        }

        Vector3 minCorner = universePosition;
        minCorner.x -= drawData[spriteIndex].sprInfo.referencePixel.x;
        minCorner.y -= drawData[spriteIndex].sprInfo.referencePixel.y;
        Vector3 maxCorner = minCorner;
        maxCorner.x += drawData[spriteIndex].sprInfo.width;
        maxCorner.y += drawData[spriteIndex].sprInfo.height;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = minCorner;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].x = minCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].y = maxCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = maxCorner;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].x = maxCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].y = minCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Rotates the sprite by zRot degrees around its reference pixel: corners are built relative to
    /// it, rotated about +z, then offset by universePosition. AngleAxis(90, forward) turns (1, 0,
    /// 0) into (0, 1, 0), which on the y-down 2D screen appears clockwise. Corners start at z 0, so
    /// every vertex keeps universePosition.z.
    /// </summary>
    public void Insert2DSprite(Vector3 universePosition, float zRot, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return;
        }

        // rotationQuat is shared scratch, so this overwrites whatever an earlier call left there.
        rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = 0f - drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y += drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y += drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Multiplies size and the reference offset by scale.x and scale.y, so the reference pixel
    /// stays at universePosition; scale.z is never read. Example: referencePixel (8, 16), size 16
    /// by 32, scale (2, 0.5) at (100, 50) covers (84, 42) to (116, 58).
    /// </summary>
    public void Insert2DSprite(Vector3 universePosition, Vector3 scale, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return;
        }

        Vector3 minCorner = universePosition;
        minCorner.x -= drawData[spriteIndex].sprInfo.referencePixel.x * scale.x;
        minCorner.y -= drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        Vector3 maxCorner = minCorner;
        maxCorner.x += drawData[spriteIndex].sprInfo.width * scale.x;
        maxCorner.y += drawData[spriteIndex].sprInfo.height * scale.y;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = minCorner;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].x = minCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].y = maxCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = maxCorner;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].x = maxCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].y = minCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Tinted form of the scaled overload.
    /// </summary>
    public void Insert2DSprite(Vector3 universePosition, Vector3 scale, Color color, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return;
        }

        Vector3 minCorner = universePosition;
        minCorner.x -= drawData[spriteIndex].sprInfo.referencePixel.x * scale.x;
        minCorner.y -= drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        Vector3 maxCorner = minCorner;
        maxCorner.x += drawData[spriteIndex].sprInfo.width * scale.x;
        maxCorner.y += drawData[spriteIndex].sprInfo.height * scale.y;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = minCorner;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].x = minCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].y = maxCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = maxCorner;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].x = maxCorner.x;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].y = minCorner.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2].z = minCorner.z;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Scale, tint and rotation together. Corners are scaled about the reference pixel before
    /// rotating, so a non-uniform scale stretches along the sprite's own axes and then the
    /// stretched shape turns.
    /// </summary>
    public void Insert2DSprite(Vector3 universePosition, Vector3 scale, Color color, float zRot, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return;
        }

        rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = (0f - drawData[spriteIndex].sprInfo.referencePixel.y) * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y += drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y += drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Writes an untextured quad into the box slot chosen by the parameterless AddInfo, copying
    /// corners 0 to 3 to vertices 0 to 3 as given. The triangle list joins vertex 1 and vertex 2 as
    /// the diagonal, so corners 1 and 2 must be opposite, as must 0 and 3. UVs are not written
    /// here.
    /// </summary>
    public void Insert2DBox(Vector3[] corners, Color color)
    {
        // Before any parameterless AddInfo, drawBoxDataIdx is 0 and the quad goes to drawData[0]'s
        // slot.
        int meshIndex = drawData[drawBoxDataIdx].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = quadColor;
            meshList[renderParamsIdx][meshIndex].verts[vertexIndex + i] = corners[i];
        }

        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Per-corner colours matched to corners by index produce a gradient across the quad; colors
    /// needs at least four entries.
    /// </summary>
    public void Insert2DBox(Vector3[] corners, Color[] colors)
    {
        int meshIndex = drawData[drawBoxDataIdx].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = colors[i];
            meshList[renderParamsIdx][meshIndex].verts[vertexIndex + i] = corners[i];
        }

        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Builds a rectangle in boxCorners whose top-left on the y-down 2D screen is (x, y): corner 2
    /// is (x, y), 0 is (x, y + height), 1 is (x + width, y + height) and 3 is (x + width, y), so
    /// corners 1 and 2 form the diagonal. Example: (10, 20, 0, 100, 50) gives (10, 70), (110, 70),
    /// (10, 20) and (110, 20).
    /// </summary>
    public void Insert2DBox(float x, float y, float z, float width, float height, Color color)
    {
        boxCorners[2].x = x;
        boxCorners[2].y = y;
        boxCorners[2].z = z;
        boxCorners[0] = boxCorners[2];
        boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2];
        boxCorners[3].x += width;
        Insert2DBox(boxCorners, color);
    }

    /// <summary>
    /// Same layout from a Vector3 corner; its z is kept for all four corners.
    /// </summary>
    public void Insert2DBox(Vector3 upperLeftCorner, float width, float height, Color color)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2];
        boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2];
        boxCorners[3].x += width;
        Insert2DBox(boxCorners, color);
    }

    /// <summary>
    /// Gradient form: colors[i] lands on corner i as laid out above, so colors[2] colours (x, y)
    /// and colors[1] the opposite corner.
    /// </summary>
    public void Insert2DBox(float x, float y, float z, float width, float height, Color[] colors)
    {
        boxCorners[2].x = x;
        boxCorners[2].y = y;
        boxCorners[2].z = z;
        boxCorners[0] = boxCorners[2];
        boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2];
        boxCorners[3].x += width;
        Insert2DBox(boxCorners, colors);
    }

    /// <summary>
    /// Vector3 corner with per-corner colours, laid out as in the other overloads.
    /// </summary>
    public void Insert2DBox(Vector3 upperLeftCorner, float width, float height, Color[] colors)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2];
        boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2];
        boxCorners[3].x += width;
        Insert2DBox(boxCorners, colors);
    }

    /// <summary>
    /// Draws a camera-facing sprite at a world position. The position is taken relative to
    /// cachedCameraPos and rotated by the cached matrix, since MultiplyVector drops translation,
    /// giving a point in the camera's frame; the quad is laid out along that frame's x and y axes
    /// with y up, so it always faces the camera. Returns false without reserving a quad when the
    /// point is behind the camera or the slot is full.
    /// </summary>
    public bool Insert3DSprite(Vector3 universePosition, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        // The camera looks along its local +z, so negative z is behind it; only the anchor is
        // tested, so a large sprite whose anchor is just behind is dropped whole.
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        // Corners relative to the reference pixel with y up, so referencePixel.y is measured
        // downward from the top edge. Example: referencePixel (8, 16) and size 16 by 32 give (-8,
        // 16), (-8, -16), (8, -16) and (8, 16).
        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        // Corner 2, the bottom-right, goes to vertex 3 and corner 3 to vertex 2, keeping vertices
        // 1 and 2 opposite for the triangle list.
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Adds an in-plane roll of zRot degrees about the view axis, applied to the corners around the
    /// reference pixel; a zero angle skips the quaternion work and leaves rotationQuat untouched.
    /// </summary>
    public bool Insert3DSprite(Vector3 universePosition, float zRot, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        if (zRot != 0f)
        {
            rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
            boxCorners[0] = rotationQuat * boxCorners[0];
            boxCorners[1] = rotationQuat * boxCorners[1];
            boxCorners[2] = rotationQuat * boxCorners[2];
            boxCorners[3] = rotationQuat * boxCorners[3];
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Tinted form of the basic Insert3DSprite, with the same culling and layout.
    /// </summary>
    public bool Insert3DSprite(Vector3 universePosition, Color color, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Writes four caller-supplied positions unchanged, with no camera transform or culling, plus
    /// the sprite's UVs. box[i] becomes vertex i, so box[0] receives startUV and box[3] endUV, and
    /// box[1] and box[2] must be the diagonal pair. Returns false only when the slot is full.
    /// </summary>
    public bool Insert3DSprite(Vector3[] box, Color color, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + i] = box[i];
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Lays a diamond on the terrain under universePosition: four points rayon away along +z, +x,
    /// -z and -x, each with y from GameController.TheTerrainScript.GetBaseY, transformed into the
    /// camera frame as in Insert3DSprite. The quad is dropped only when all four points are behind
    /// the camera. The colour is the grey (l, l, l) with alpha 1.
    /// </summary>
    public bool Insert3DSpriteShadow(Vector3 universePosition, float rayon, int spriteIndex, float l)
    {
        Color32 color = new Color(l, l, l, 1f);
        Vector3 front = universePosition;
        Vector3 right = universePosition;
        Vector3 back = universePosition;
        Vector3 left = universePosition;
        front.z += rayon;
        right.x += rayon;
        back.z -= rayon;
        left.x -= rayon;
        front.y = GameController.TheTerrainScript.GetBaseY(ref front);
        right.y = GameController.TheTerrainScript.GetBaseY(ref right);
        back.y = GameController.TheTerrainScript.GetBaseY(ref back);
        left.y = GameController.TheTerrainScript.GetBaseY(ref left);
        front -= cachedCameraPos;
        right -= cachedCameraPos;
        back -= cachedCameraPos;
        left -= cachedCameraPos;
        front = cachedCameraMatrix.MultiplyVector(front);
        right = cachedCameraMatrix.MultiplyVector(right);
        back = cachedCameraMatrix.MultiplyVector(back);
        left = cachedCameraMatrix.MultiplyVector(left);
        if (front.z < 0f && right.z < 0f && back.z < 0f && left.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        // Front takes vertex 0 and back vertex 3, so the diagonal between vertices 1 and 2 runs
        // from left to right. Example: rayon 2 at (10, 0, 10) samples the terrain at z 12, x 12, z
        // 8 and x 8.
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = front;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = color;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = left;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = color;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = back;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = color;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = right;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = color;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Same diamond with oy added to the terrain height at each of the four points.
    /// </summary>
    public bool Insert3DSpriteShadow(Vector3 universePosition, float rayon, int spriteIndex, float l, float oy)
    {
        Color32 color = new Color(l, l, l, 1f);
        Vector3 front = universePosition;
        Vector3 right = universePosition;
        Vector3 back = universePosition;
        Vector3 left = universePosition;
        front.z += rayon;
        right.x += rayon;
        back.z -= rayon;
        left.x -= rayon;
        front.y = GameController.TheTerrainScript.GetBaseY(ref front) + oy;
        right.y = GameController.TheTerrainScript.GetBaseY(ref right) + oy;
        back.y = GameController.TheTerrainScript.GetBaseY(ref back) + oy;
        left.y = GameController.TheTerrainScript.GetBaseY(ref left) + oy;
        front -= cachedCameraPos;
        right -= cachedCameraPos;
        back -= cachedCameraPos;
        left -= cachedCameraPos;
        front = cachedCameraMatrix.MultiplyVector(front);
        right = cachedCameraMatrix.MultiplyVector(right);
        back = cachedCameraMatrix.MultiplyVector(back);
        left = cachedCameraMatrix.MultiplyVector(left);
        if (front.z < 0f && right.z < 0f && back.z < 0f && left.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = front;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = color;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = left;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = color;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = back;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = color;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = right;
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = color;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Scaled form: width, height and the reference offset are multiplied by scale.x and scale.y,
    /// so the reference pixel stays on the projected point.
    /// </summary>
    public bool Insert3DSprite(Vector3 universePosition, Vector3 scale, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Scaled and tinted form, culled and placed like the basic overload.
    /// </summary>
    public bool Insert3DSprite(Vector3 universePosition, Vector3 scale, Color color, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Horizontal mirror of the scaled, tinted Insert3DSprite. The left edge starts at
    /// (referencePixel.x - width) * scale.x instead of -referencePixel.x * scale.x, mirroring the
    /// anchor column. Example: referencePixel.x 4, width 16, scale 1: the normal sprite spans x -4
    /// to 12, the flipped one -12 to 4.
    /// </summary>
    public bool Insert3DSpriteFlipped(Vector3 universePosition, Vector3 scale, Color color, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = (drawData[spriteIndex].sprInfo.referencePixel.x -
                           drawData[spriteIndex].sprInfo.width) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        // The left vertices take endUV.x and the right ones startUV.x while V is unchanged, so
        // only the horizontal direction flips.
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// For positions already relative to the camera: universePosition is only rotated by the cached
    /// matrix, with no camera position subtracted and no behind-camera test. Returns the first
    /// vertex of the reserved quad, or -1 when the slot is full, so a caller can later rewrite a
    /// run of quads starting there with Update3DSpriteRelCamera.
    /// </summary>
    public int Insert3DSpriteRelCamera(Vector3 universePosition, Vector3 scale, Color color, int spriteIndex)
    {
        Vector3 cameraSpacePos = cachedCameraMatrix.MultiplyVector(universePosition);
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return vertexIndex;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return vertexIndex;
    }

    /// <summary>
    /// Rewrites consecutive quads from vertexIndex on, one per list entry, then sets the slot's
    /// counter to the vertex after the last one, so the run's length follows the list. Each entry
    /// is rotated into the camera frame and a point behind the camera gets zforw added to its z.
    /// Only positions and colours are written; UVs stay as they were. The caller must keep
    /// vertexIndex + 4 * length inside the slot's arrays.
    /// </summary>
    public bool Update3DSpriteRelCamera(Vector3[] positionCameraSpaceList, Vector3 scale, Color color, int spriteIndex,
        int vertexIndex, float zforw)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        float invZForw = 1f / zforw;
        Color32 quadColor;
        for (int i = 0; i < positionCameraSpaceList.Length; i++)
        {
            // Despite the list's name each entry is still rotated by cachedCameraMatrix; only the
            // camera position is not subtracted.
            Vector3 cameraSpacePos = cachedCameraMatrix.MultiplyVector(positionCameraSpaceList[i]);
            if (cameraSpacePos.z < 0f)
            {
                cameraSpacePos.z += zforw;
            }

            // Brightness falls with depth: the colour, alpha included, is multiplied by 0.4 +
            // (zforw - z) / zforw and then clamped per channel by the Color32 conversion. Example:
            // zforw 100 gives 1.4 at z 0, 1.15 at z 25 and 0.4 at z 100; past z 140 the factor is
            // negative and the channels clamp to 0.
            quadColor = color * (0.4f + (zforw - cameraSpacePos.z) * invZForw);
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = quadColor;
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = quadColor;
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = quadColor;
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = quadColor;
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
            vertexIndex += 4;
        }

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        meshList[renderParamsIdx][meshIdx].currFrameQuadIndex = vertexIndex;
        return true;
    }

    /// <summary>
    /// Rewrites a run of stretched quads from pairs of entries: the first point carries the left
    /// edge (corners 0 and 1) and the second the right edge (corners 2 and 3), so each quad spans
    /// between two points. An odd-length list makes the last read at i + 1 fall outside the array.
    /// Neither colours nor UVs are written, and the counter is set after the run as in
    /// Update3DSpriteRelCamera.
    /// </summary>
    public bool Update3DSpriteRelCameraStreched(Vector3[] positionCameraSpaceList, Vector3 scale, Color color,
        int spriteIndex, int vertexIndex, float zforw)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        for (int i = 0; i < positionCameraSpaceList.Length; i += 2)
        {
            Vector3 startPos = cachedCameraMatrix.MultiplyVector(positionCameraSpaceList[i]);
            Vector3 endPos = cachedCameraMatrix.MultiplyVector(positionCameraSpaceList[i + 1]);
            // zforw is added only when both points of a pair are behind the camera; a pair with
            // one point behind keeps both unchanged.
            if (startPos.z < 0f && endPos.z < 0f)
            {
                startPos.z += zforw;
                endPos.z += zforw;
            }

            meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = startPos + boxCorners[0];
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = startPos + boxCorners[1];
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = endPos + boxCorners[2];
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = endPos + boxCorners[3];
            vertexIndex += 4;
        }

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        meshList[renderParamsIdx][meshIdx].currFrameQuadIndex = vertexIndex;
        return true;
    }

    /// <summary>
    /// Full form: scale, tint and an optional zRot roll, culled and placed like the basic
    /// Insert3DSprite.
    /// </summary>
    public bool Insert3DSprite(Vector3 universePosition, Vector3 scale, Color color, float zRot, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        if (zRot != 0f)
        {
            rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
            boxCorners[0] = rotationQuat * boxCorners[0];
            boxCorners[1] = rotationQuat * boxCorners[1];
            boxCorners[2] = rotationQuat * boxCorners[2];
            boxCorners[3] = rotationQuat * boxCorners[3];
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Same as the Vector3-scale overload with one factor for both axes.
    /// </summary>
    public bool Insert3DSprite(Vector3 universePosition, float scale, Color color, float zRot, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - cachedCameraPos;
        cameraSpacePos = cachedCameraMatrix.MultiplyVector(relativePos);
        if (cameraSpacePos.z < 0f)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale;
        if (zRot != 0f)
        {
            rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
            boxCorners[0] = rotationQuat * boxCorners[0];
            boxCorners[1] = rotationQuat * boxCorners[1];
            boxCorners[2] = rotationQuat * boxCorners[2];
            boxCorners[3] = rotationQuat * boxCorners[3];
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Takes universePosition as a point in the draw matrix's own space, relative to its origin.
    /// Corners are turned with Quaternion.LookRotation(universePosition), so the quad's normal lies
    /// along the line from the origin to the sprite and it faces a viewer at the origin. There is
    /// no camera transform and no culling; returns false only when the slot is full.
    /// </summary>
    public bool Insert3DSpriteCameraSpace(Vector3 universePosition, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        // LookRotation aims local +z along universePosition, using world up as the reference up
        // direction.
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// The roll is composed as LookRotation * AngleAxis, so it turns the sprite within its own
    /// plane before the facing rotation is applied.
    /// </summary>
    public bool Insert3DSpriteCameraSpace(Vector3 universePosition, float zRot, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        rotationQuat = Quaternion.LookRotation(universePosition);
        if (zRot != 0f)
        {
            Quaternion zRotation = Quaternion.AngleAxis(zRot, forwardVector);
            rotationQuat *= zRotation;
        }

        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Tinted form of the basic camera-space insert.
    /// </summary>
    public bool Insert3DSpriteCameraSpace(Vector3 universePosition, Color color, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Scaled form: scale.x and scale.y scale size and reference offset before the facing rotation.
    /// </summary>
    public bool Insert3DSpriteCameraSpace(Vector3 universePosition, Vector3 scale, int spriteIndex)
    {
        Vector3 position = universePosition;
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = position + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = position + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 1] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = position + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 3] = whiteColor;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = position + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + 2] = whiteColor;
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Scaled and tinted camera-space form.
    /// </summary>
    public bool Insert3DSpriteCameraSpace(Vector3 universePosition, Vector3 scale, Color color, int spriteIndex)
    {
        Vector3 position = universePosition;
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = position + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = position + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = position + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = position + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Scale, tint and roll; the roll is composed with the facing rotation as in the zRot overload.
    /// </summary>
    public bool Insert3DSpriteCameraSpace(Vector3 universePosition, Vector3 scale, Color color, float zRot,
        int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = GetVertexIndex(meshIdx);
        if (vertexIndex < 0)
        {
            return false;
        }

        rotationQuat = Quaternion.LookRotation(universePosition);
        if (zRot != 0f)
        {
            Quaternion zRotation = Quaternion.AngleAxis(zRot, forwardVector);
            rotationQuat *= zRotation;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
        return true;
    }

    /// <summary>
    /// Untextured quad in the box slot for the 3D types. For 3DUniverseSpace each corner is rotated
    /// by the live camera's worldToLocalMatrix through MultiplyVector, which drops translation;
    /// after DrawLists applies localToWorldMatrix, a corner c ends at the camera position plus c
    /// (with unit camera scale), so corners are offsets from the camera. Other types store corners
    /// unchanged. Corners 1 and 2 must be diagonal.
    /// </summary>
    public void Insert3DBox(Vector3[] corners, Color color)
    {
        int meshIndex = drawData[drawBoxDataIdx].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = quadColor;
            if (cameraType == CameraType.CameraType3DUniverseSpace)
            {
                meshList[renderParamsIdx][meshIndex].verts[vertexIndex + i] =
                    renderCamera.transform.worldToLocalMatrix.MultiplyVector(corners[i]);
            }
            else
            {
                meshList[renderParamsIdx][meshIndex].verts[vertexIndex + i] = corners[i];
            }
        }

        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Per-corner colours with the same placement rules.
    /// </summary>
    public void Insert3DBox(Vector3[] corners, Color[] colors)
    {
        int meshIndex = drawData[drawBoxDataIdx].meshIndex;
        int vertexIndex = GetVertexIndex(meshIndex);
        if (vertexIndex < 0)
        {
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIndex].colors32[vertexIndex + i] = colors[i];
            if (cameraType == CameraType.CameraType3DUniverseSpace)
            {
                meshList[renderParamsIdx][meshIndex].verts[vertexIndex + i] =
                    renderCamera.transform.worldToLocalMatrix.MultiplyVector(corners[i]);
            }
            else
            {
                meshList[renderParamsIdx][meshIndex].verts[vertexIndex + i] = corners[i];
            }
        }

        meshList[renderParamsIdx][meshIndex].vertexDataSet = false;
    }

    /// <summary>
    /// Builds a rectangle with y up: corner 2 is upperLeftCorner, 0 lies height below it, 1 is
    /// width right of corner 0 and 3 is width right of corner 2. For 3DCameraSpace the four corner
    /// positions themselves are rotated about the origin by LookRotation(upperLeftCorner). Example:
    /// (0, 10, 5), width 4, height 2 give (0, 8, 5), (4, 8, 5), (0, 10, 5) and (4, 10, 5) before
    /// rotation.
    /// </summary>
    public void Insert3DBox(Vector3 upperLeftCorner, float width, float height, Color color)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2];
        boxCorners[0].y -= height;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2];
        boxCorners[3].x += width;
        if (cameraType == CameraType.CameraType3DCameraSpace)
        {
            rotationQuat = Quaternion.LookRotation(upperLeftCorner);
            boxCorners[0] = rotationQuat * boxCorners[0];
            boxCorners[1] = rotationQuat * boxCorners[1];
            boxCorners[2] = rotationQuat * boxCorners[2];
            boxCorners[3] = rotationQuat * boxCorners[3];
        }

        Insert3DBox(boxCorners, color);
    }

    /// <summary>
    /// Per-corner colours; colors[i] goes to corner i as laid out above.
    /// </summary>
    public void Insert3DBox(Vector3 upperLeftCorner, float width, float height, Color[] colors)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2];
        boxCorners[0].y -= height;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2];
        boxCorners[3].x += width;
        if (cameraType == CameraType.CameraType3DCameraSpace)
        {
            rotationQuat = Quaternion.LookRotation(upperLeftCorner);
            boxCorners[0] = rotationQuat * boxCorners[0];
            boxCorners[1] = rotationQuat * boxCorners[1];
            boxCorners[2] = rotationQuat * boxCorners[2];
            boxCorners[3] = rotationQuat * boxCorners[3];
        }

        Insert3DBox(boxCorners, colors);
    }

    /// <summary>
    /// Repositions an existing quad in place instead of reserving one: quadId selects vertices
    /// quadId * 4 to quadId * 4 + 3 of the sprite's slot, with no bounds check and no change to the
    /// counter. Only positions are written; UVs and colours stay. On an auto-reset layer,
    /// ClearUnusedPortion zeros any quad beyond the current frame's count, so edits to such quads
    /// disappear.
    /// </summary>
    public void Update3DSprite(int quadId, Vector3 universePosition, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        // Reads renderCamera.transform directly, so the pose is the current one and may differ
        // from the cache the inserts used if the camera moved since the last LateUpdate.
        Vector3 relativePos = universePosition - renderCamera.transform.position;
        cameraSpacePos = renderCamera.transform.worldToLocalMatrix.MultiplyVector(relativePos);
        // Example: quadId 3 writes vertices 12 to 15.
        int vertexIndex = quadId * 4;
        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Also rewrites UVs from the entry, so a quad can switch to another sprite drawn from the same
    /// slot; the roll works as in Insert3DSprite.
    /// </summary>
    public void Update3DSprite(int quadId, Vector3 universePosition, float zRot, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - renderCamera.transform.position;
        cameraSpacePos = renderCamera.transform.worldToLocalMatrix.MultiplyVector(relativePos);
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        if (zRot != 0f)
        {
            rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
            boxCorners[0] = rotationQuat * boxCorners[0];
            boxCorners[1] = rotationQuat * boxCorners[1];
            boxCorners[2] = rotationQuat * boxCorners[2];
            boxCorners[3] = rotationQuat * boxCorners[3];
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Rewrites positions and colour; UVs stay.
    /// </summary>
    public void Update3DSprite(int quadId, Vector3 universePosition, Color color, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - renderCamera.transform.position;
        cameraSpacePos = renderCamera.transform.worldToLocalMatrix.MultiplyVector(relativePos);
        int vertexIndex = quadId * 4;
        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Writes the given corners and colour to quad quadId unchanged, with no camera transform; UVs
    /// stay.
    /// </summary>
    public void Update3DSprite(int quadId, Vector3[] box, Color color, int spriteIndex)
    {
        int vertexIndex = quadId * 4;
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
            meshList[renderParamsIdx][meshIdx].verts[vertexIndex + i] = box[i];
        }

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Recolours quad quadId only; positions and UVs stay.
    /// </summary>
    public void Update3DSprite(int quadId, Color color, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Scaled positions and UVs; the colour stays.
    /// </summary>
    public void Update3DSprite(int quadId, Vector3 universePosition, Vector3 scale, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - renderCamera.transform.position;
        cameraSpacePos = renderCamera.transform.worldToLocalMatrix.MultiplyVector(relativePos);
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Scaled positions, UVs and colour.
    /// </summary>
    public void Update3DSprite(int quadId, Vector3 universePosition, Vector3 scale, Color color, int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - renderCamera.transform.position;
        cameraSpacePos = renderCamera.transform.worldToLocalMatrix.MultiplyVector(relativePos);
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Scaled, tinted and rolled positions and UVs.
    /// </summary>
    public void Update3DSprite(int quadId, Vector3 universePosition, Vector3 scale, Color color, float zRot,
        int spriteIndex)
    {
        Vector3 cameraSpacePos = universePosition;
        Vector3 relativePos = universePosition - renderCamera.transform.position;
        cameraSpacePos = renderCamera.transform.worldToLocalMatrix.MultiplyVector(relativePos);
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        if (zRot != 0f)
        {
            rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
            boxCorners[0] = rotationQuat * boxCorners[0];
            boxCorners[1] = rotationQuat * boxCorners[1];
            boxCorners[2] = rotationQuat * boxCorners[2];
            boxCorners[3] = rotationQuat * boxCorners[3];
        }

        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = cameraSpacePos + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = cameraSpacePos + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = cameraSpacePos + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = cameraSpacePos + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// In-place form of Insert3DSpriteCameraSpace: the quad faces the origin through LookRotation,
    /// and only the positions at quadId * 4 are rewritten.
    /// </summary>
    public void Update3DSpriteCameraSpace(int quadId, Vector3 universePosition, int spriteIndex)
    {
        int vertexIndex = quadId * 4;
        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Also rewrites UVs and applies the roll composed after the facing rotation.
    /// </summary>
    public void Update3DSpriteCameraSpace(int quadId, Vector3 universePosition, float zRot, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        rotationQuat = Quaternion.LookRotation(universePosition);
        if (zRot != 0f)
        {
            Quaternion zRotation = Quaternion.AngleAxis(zRot, forwardVector);
            rotationQuat *= zRotation;
        }

        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Rewrites facing positions and colour; UVs stay.
    /// </summary>
    public void Update3DSpriteCameraSpace(int quadId, Vector3 universePosition, Color color, int spriteIndex)
    {
        int vertexIndex = quadId * 4;
        boxCorners[0].x = 0f - drawData[spriteIndex].sprInfo.referencePixel.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Recolours quad quadId only, the same effect as Update3DSprite(quadId, color, spriteIndex).
    /// </summary>
    public void Update3DSpriteCameraSpace(int quadId, Color color, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Scaled facing positions and UVs; the colour stays.
    /// </summary>
    public void Update3DSpriteCameraSpace(int quadId, Vector3 universePosition, Vector3 scale, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Scaled facing positions, UVs and colour.
    /// </summary>
    public void Update3DSpriteCameraSpace(int quadId, Vector3 universePosition, Vector3 scale, Color color,
        int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        rotationQuat = Quaternion.LookRotation(universePosition);
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Scaled, tinted and rolled facing quad.
    /// </summary>
    public void Update3DSpriteCameraSpace(int quadId, Vector3 universePosition, Vector3 scale, Color color, float zRot,
        int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int vertexIndex = quadId * 4;
        rotationQuat = Quaternion.LookRotation(universePosition);
        if (zRot != 0f)
        {
            Quaternion zRotation = Quaternion.AngleAxis(zRot, forwardVector);
            rotationQuat *= zRotation;
        }

        boxCorners[0].x = (0f - drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x;
        boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        boxCorners[0].z = 0f;
        boxCorners[1] = boxCorners[0];
        boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0];
        boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0];
        boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        boxCorners[0] = rotationQuat * boxCorners[0];
        boxCorners[1] = rotationQuat * boxCorners[1];
        boxCorners[2] = rotationQuat * boxCorners[2];
        boxCorners[3] = rotationQuat * boxCorners[3];
        Color32 quadColor = color;
        for (int i = 0; i < 4; i++)
        {
            meshList[renderParamsIdx][meshIdx].colors32[vertexIndex + i] = quadColor;
        }

        meshList[renderParamsIdx][meshIdx].uv[vertexIndex] = drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 3] = drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[vertexIndex + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[vertexIndex + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Starts or changes a fade: the colour's alpha is the starting alpha, alphaIncrement is the
    /// change per second (negative fades out) and renderParamsIndex is the layer to draw into. The
    /// overlay is only drawn while AddAndManageFadeOverlay keeps being called.
    /// </summary>
    public void SetFadeOverlay(Color fadeColor, float alphaIncrement, int renderParamsIndex)
    {
        fadeOverlayColor = fadeColor;
        fadeOverlayAlphaIncrement = alphaIncrement;
        fadeOverlayIndex = renderParamsIndex;
    }

    /// <summary>
    /// Advances the fade by Time.deltaTime and draws a full-screen box for it. Each call inserts
    /// one quad, which on an auto-reset layer lasts a single frame, so it is called once per frame.
    /// The box slot from the parameterless AddInfo must exist.
    /// </summary>
    public void AddAndManageFadeOverlay()
    {
        if (fadeOverlayAlphaIncrement != 0f)
        {
            fadeOverlayColor.a += fadeOverlayAlphaIncrement * Time.deltaTime;
            // Below 0 the alpha is pinned at 0 and the ramp stops. Example: alpha 0.1, increment
            // -2 and deltaTime 0.1 give -0.1, so alpha becomes 0.
            if (fadeOverlayColor.a < 0f)
            {
                fadeOverlayColor.a = 0f;
                fadeOverlayAlphaIncrement = 0f;
            }

            // The upper stop triggers only at 1.1 and then pins alpha to 1; values from 1 up to
            // 1.1 remain and keep rising on later calls. Example: 0.9 + 2 * 0.1 = 1.1 stops at 1,
            // while 0.9 + 1.5 * 0.1 = 1.05 continues.
            if (fadeOverlayColor.a >= 1.1f)
            {
                fadeOverlayColor.a = 1f;
                fadeOverlayAlphaIncrement = 0f;
            }
        }

        // Saved so the caller's layer selection is restored after the box is inserted.
        int previousIdx = renderParamsIdx;
        SetRenderingParametersIndex(fadeOverlayIndex);
        // Covers (-10, -10) to (1280, 800) in the 2D virtual space: the box starts 10 units
        // outside the top-left, and its 1290 by 810 size ends exactly at the far edges.
        Insert2DBox(-10f, -10f, 0f, 1290f, 810f, fadeOverlayColor);
        SetRenderingParametersIndex(previousIdx);
    }
}
