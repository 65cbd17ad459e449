// Stands in for Unity's rendering types: they keep their state and draw nothing (Camera projection does real math).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureWrapMode { Repeat = 0 }
	public enum RenderTextureFormat { Default = 7 }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3 }

	public class Shader : Object
	{
		public static Shader Find(string name) { return (Shader)Placeholders.Get(name, typeof(Shader)); }
		public static void WarmupAllShaders() { }
	}

	public class Texture : Object
	{
		internal int m_width = 2, m_height = 2;
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	// A blank texture: every pixel is (0,0,0,0) unless an image is loaded, and no image can be decoded here.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
		public void Apply() { }
		public bool LoadImage(byte[] data) { return false; }
		public Color GetPixelBilinear(float u, float v) { return new Color(0, 0, 0, 0); }
	}

	public class RenderTexture : Texture
	{
		internal static RenderTexture Screen = new RenderTexture(1280, 800, 24, RenderTextureFormat.Default);
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_width = width; m_height = height; }
	}

	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];
		public byte[] bytes { get { return m_bytes; } }
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		int m_renderQueue = -1;
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { CopyFrom(source); }

		void CopyFrom(Material s)
		{
			shader = s.shader; name = s.name; m_renderQueue = s.m_renderQueue;
			m_colors = new Dictionary<string, Color>(s.m_colors);
			m_floats = new Dictionary<string, float>(s.m_floats);
			m_vectors = new Dictionary<string, Vector4>(s.m_vectors);
			m_textures = new Dictionary<string, Texture>(s.m_textures);
			m_offsets = new Dictionary<string, Vector2>(s.m_offsets);
			m_scales = new Dictionary<string, Vector2>(s.m_scales);
		}
		internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.CopyFrom(this); return m; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { Texture t; return m_textures.TryGetValue("_MainTex", out t) ? t : null; } set { m_textures["_MainTex"] = value; } }
		/// <summary>
		/// With no queue set, this stub gives 2000 whatever the shader, while Unity gives the
		/// render queue of the material's shader.
		/// </summary>
		public int renderQueue { get { return m_renderQueue >= 0 ? m_renderQueue : 2000; } set { m_renderQueue = value; } }
		/// <summary>
		/// The pass count is fixed at 1 here whatever the shader, while Unity reports the number of
		/// passes in the material's shader.
		/// </summary>
		public int passCount { get { return 1; } }

		Color GetColor(string n) { Color c; return m_colors.TryGetValue(n, out c) ? c : Color.white; }
		public void SetColor(string n, Color c) { m_colors[n] = c; }
		public void SetFloat(string n, float f) { m_floats[n] = f; }
		public void SetVector(string n, Vector4 v) { m_vectors[n] = v; }
		public Vector2 GetTextureOffset(string n) { Vector2 v; return m_offsets.TryGetValue(n, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string n, Vector2 v) { m_offsets[n] = v; }
		public void SetTextureScale(string n, Vector2 v) { m_scales[n] = v; }
		/// <summary>
		/// SetPass always returns true in this stub and activates nothing, while Unity sets up the
		/// pass for rendering and can return false when that pass should not be drawn.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public sealed class MaterialPropertyBlock
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		public void AddColor(string n, Color c) { m_colors[n] = c; }
		public void Clear() { m_colors.Clear(); }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
		Vector4[] m_tangents = new Vector4[0];
		Vector2[] m_uv = new Vector2[0], m_uv1 = new Vector2[0], m_uv2 = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];
		Matrix4x4[] m_bindposes = new Matrix4x4[0];
		public int subMeshCount = 1;
		public Bounds bounds;

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.m_vertices = Copy(m_vertices); m.m_normals = Copy(m_normals); m.m_tangents = Copy(m_tangents);
			m.m_uv = Copy(m_uv); m.m_uv1 = Copy(m_uv1); m.m_uv2 = Copy(m_uv2); m.m_colors = Copy(m_colors);
			m.m_triangles = Copy(m_triangles); m.m_bindposes = Copy(m_bindposes);
			return m;
		}

		public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
		public Vector2[] uv1 { get { return Copy(m_uv1); } set { m_uv1 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
		public Color32[] colors32
		{
			get { Color32[] r = new Color32[m_colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_colors[i]; return r; }
			set { m_colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < m_colors.Length; i++) m_colors[i] = value[i]; }
		}
		/// <summary>
		/// Assigning triangles here leaves bounds unchanged, unlike Unity, which recalculates the
		/// bounding volume on that assignment; call RecalculateBounds after changing the mesh to
		/// keep bounds current.
		/// </summary>
		public int[] triangles { get { return Copy(m_triangles); } set { m_triangles = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(m_bindposes); } set { m_bindposes = Copy(value); } }

		public void Clear()
		{
			m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_tangents = new Vector4[0];
			m_uv = new Vector2[0]; m_uv1 = new Vector2[0]; m_uv2 = new Vector2[0]; m_colors = new Color[0]; m_triangles = new int[0];
		}
		public void MarkDynamic() { }
		/// <summary>
		/// Optimize does nothing here, while Unity reorders the mesh's triangles and vertices for
		/// better GPU performance.
		/// </summary>
		public void Optimize() { }
		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_sharedMesh;
		// A placeholder's filter holds a blank mesh (a unit cube) in place of the missing model's.
		public Mesh sharedMesh
		{
			get
			{
				if (m_sharedMesh == null && gameObject != null && gameObject.m_placeholder) m_sharedMesh = Placeholders.BlankMesh(gameObject.name);
				return m_sharedMesh;
			}
			set { m_sharedMesh = value; }
		}
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) return null;
				if (sharedMesh != null && !m_instanced) { sharedMesh = (Mesh)sharedMesh.CloneAsset(); m_instanced = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; m_instanced = true; }
		}
		[NonSerialized] bool m_instanced;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[NonSerialized] internal bool m_visible;
		Material[] m_materials = new Material[0];
		[NonSerialized] bool m_instanced;

		public bool isVisible { get { return m_visible; } }

		// A placeholder's renderer holds a blank material, as the missing model's did.
		void PlaceholderMaterial()
		{
			if (m_materials.Length == 0 && gameObject != null && gameObject.m_placeholder)
				m_materials = new Material[] { new Material((Shader)Placeholders.Get("Diffuse", typeof(Shader))) };
		}

		public Material sharedMaterial
		{
			get { PlaceholderMaterial(); return m_materials.Length > 0 ? m_materials[0] : null; }
			set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
		}
		public Material[] sharedMaterials { get { PlaceholderMaterial(); return (Material[])m_materials.Clone(); } set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material material
		{
			get
			{
				PlaceholderMaterial();
				Instance();
				return m_materials.Length > 0 ? m_materials[0] : null;
			}
			set { sharedMaterial = value; m_instanced = true; }
		}
		public Material[] materials
		{
			get
			{
				PlaceholderMaterial();
				Instance();
				return (Material[])m_materials.Clone();
			}
			set { sharedMaterials = value; m_instanced = true; }
		}
		void Instance()
		{
			if (m_instanced) return;
			m_instanced = true;
			for (int i = 0; i < m_materials.Length; i++)
				if (m_materials[i] != null) m_materials[i] = new Material(m_materials[i]);
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter mf = (MeshFilter)gameObject.Get(typeof(MeshFilter), false);
				if (mf == null || mf.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds mb = mf.sharedMesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(mb.center), Vector3.zero);
				Vector3 e = mb.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(mb.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return b;
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }
	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[2];		// Unity's line starts with two points
		Color m_start = Color.white, m_end = Color.white;
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public void SetColors(Color start, Color end) { m_start = start; m_end = end; }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		/// <summary>
		/// The clip planes are internal fields here, while Unity exposes nearClipPlane and
		/// farClipPlane as public properties that other code can set.
		/// </summary>
		internal float nearClipPlane = 0.3f;
		internal float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		float m_aspect = -1f;

		public float aspect { get { return m_aspect > 0 ? m_aspect : PixelWidth / PixelHeight; } set { m_aspect = value; } }
		float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public void Render() { }
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
			orthographic = other.orthographic; orthographicSize = other.orthographicSize; depth = other.depth;
			cullingMask = other.cullingMask; backgroundColor = other.backgroundColor; clearFlags = other.clearFlags;
			targetTexture = other.targetTexture; m_aspect = other.m_aspect;
			transform.position = other.transform.position; transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		Vector3 ToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = ToView(position);
			float hh = HalfHeight(l.z), hw = hh * aspect;
			return new Vector3((l.x / hw * 0.5f + 0.5f) * PixelWidth, (l.y / hh * 0.5f + 0.5f) * PixelHeight, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float z = position.z;
			float hh = HalfHeight(z), hw = hh * aspect;
			Vector3 l = new Vector3((position.x / PixelWidth * 2f - 1f) * hw, (position.y / PixelHeight * 2f - 1f) * hh, z);
			return transform.position + transform.rotation * l;
		}

		// Whether a box is inside this camera's view (frustum test on its centre, widened by its size).
		internal bool Sees(Bounds b, int layer)
		{
			if ((cullingMask & (1 << layer)) == 0) return false;
			Vector3 l = ToView(b.center);
			float r = b.extents.magnitude;
			if (l.z + r < nearClipPlane || l.z - r > farClipPlane) return false;
			float hh = HalfHeight(Math.Max(l.z, nearClipPlane)), hw = hh * aspect;
			float t = orthographic ? 1f : (float)Math.Sqrt(1 + (hw / Math.Max(l.z, nearClipPlane)) * (hw / Math.Max(l.z, nearClipPlane)));
			return Math.Abs(l.x) <= hw + r * t && Math.Abs(l.y) <= hh + r * t;
		}
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void TexCoord(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float emitterVelocityScale = 0.05f;
		[NonSerialized] int m_count;
		/// <summary>
		/// Emit only counts a call here and spawns no particle, while Unity's emitter creates
		/// particles from its settings.
		/// </summary>
		public void Emit() { m_count++; }
		public void ClearParticles() { m_count = 0; }
	}

	public sealed class ParticleSystem : Component
	{
		[NonSerialized] bool m_playing;
		[NonSerialized] float m_start;
		public float time { get { return m_playing ? Time.time - m_start : 0f; } set { m_start = Time.time - value; } }
		public void Play() { if (!m_playing) m_start = Time.time; m_playing = true; }
		public void Stop() { m_playing = false; }
	}
}
