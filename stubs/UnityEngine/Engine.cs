// Stands in for the Unity player's core: the frame loop, messages, coroutines, triggers, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// The host's handle on the engine: feeds input, runs frames, loads scenes, fills placeholders.
	public static class Engine
	{
		/// <summary>
		/// Every frame here lasts exactly 1/60 s of game time, unlike Unity, where deltaTime
		/// follows the real time each frame took.
		/// </summary>
		internal const float FrameTime = 1f / 60f;

		// Called by Application.LoadLevelAsync/LoadLevel with the scene index; it builds the scene's objects.
		public static Action<int> SceneLoader;
		public static int FrameCount { get { return s_frame; } }
		public static bool QuitRequested { get { return s_quit; } }

		internal static int s_frame;
		internal static bool s_quit;
		internal static double s_time;
		internal static float s_realtime { get { return (float)(s_frame / 60.0); } }
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Collider> s_colliders = new List<Collider>();
		internal static List<Renderer> s_renderers = new List<Renderer>();
		internal static List<Camera> s_cameras = new List<Camera>();
		internal static List<Animation> s_animations = new List<Animation>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static HashSet<long> s_overlaps = new HashSet<long>();
		static bool[,] s_layersApart = new bool[32, 32];
		static int s_pendingScene = -1;
		static AsyncOperation s_pendingOp;

		// Back to a fresh player: no objects, time 0, default input, seeded random.
		public static void Reset()
		{
			s_frame = 0; s_quit = false; s_time = 0;
			s_objects.Clear(); s_behaviours.Clear(); s_colliders.Clear(); s_renderers.Clear();
			s_cameras.Clear(); s_animations.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear(); s_overlaps.Clear();
			s_layersApart = new bool[32, 32];
			s_pendingScene = -1; s_pendingOp = null;
			Time.timeScale = 1f; Time.deltaTime = 0f;
			Input.Reset();
			Random.InitState(12345);
			Placeholders.Reset();
			Application.s_language = SystemLanguage.English;
			SceneLoader = null;
		}

		public static string DataPath { get { return Application.s_dataPath; } set { Application.s_dataPath = value; } }
		public static SystemLanguage Language { get { return Application.s_language; } set { Application.s_language = value; } }

		// Input, as the host feeds it before a frame.
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetAxis(string axis, float value) { Input.s_axes[axis] = value; }
		public static void SetAcceleration(Vector3 a) { Input.s_acceleration = a; }
		public static void SetTouches(params Touch[] touches) { Input.s_touches = touches ?? new Touch[0]; }
		public static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Touch t = new Touch(); t.m_fingerId = fingerId; t.m_position = position; t.m_phase = phase; return t;
		}

		// The project's layer collision matrix (its physics settings): colliders on these two layers never touch.
		public static void IgnoreLayerCollision(int layer1, int layer2) { s_layersApart[layer1, layer2] = s_layersApart[layer2, layer1] = true; }

		// Fills a component's unset public fields of UnityEngine.Object types with placeholders named after the field.
		public static void FillPlaceholders(Component c) { Placeholders.FillFields(c); }

		// Loads scene n now: destroys the objects of the current scene (not DontDestroyOnLoad) and builds the new one.
		public static void LoadScene(int n)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
			if (SceneLoader != null) SceneLoader(n);
		}

		// One frame of 1/60 s.
		public static void Frame()
		{
			s_frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			s_time += FrameTime * (double)Time.timeScale;

			if (s_pendingScene >= 0)
			{
				int n = s_pendingScene; AsyncOperation op = s_pendingOp;
				s_pendingScene = -1; s_pendingOp = null;
				LoadScene(n);
				if (op != null) { op.m_progress = 1f; op.m_done = true; }
			}

			Triggers();

			// Start before the first Update, then Update.
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour b in s_behaviours.ToArray())
					if (!b.m_started && b.m_awoken && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy)
					{
						b.m_started = true; any = true;
						Call(b, "Start", null);
					}
				if (!any) break;
			}
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_started && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) Call(b, "Update", null);

			RunCoroutines();

			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_started && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) Call(b, "LateUpdate", null);

			// Legacy animations advance after LateUpdate here, while Unity updates them before
			// LateUpdate, so a LateUpdate there already sees this frame's animation time.
			foreach (Animation a in s_animations.ToArray()) if (!a.m_destroyed) a.Advance(Time.deltaTime);

			Visibility();
			foreach (Camera cam in s_cameras.ToArray())
			{
				if (cam.m_destroyed || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
				foreach (Component c in cam.gameObject.m_components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || !b.enabled || b.m_destroyed) continue;
					Call(b, "OnPostRender", null);
					Call(b, "OnRenderImage", new object[] { RenderTexture.Screen, null });
				}
			}

			ProcessDestroys();
			Compact();
		}

		// Application.Quit: OnApplicationQuit to every script, then the run ends.
		internal static void Quit()
		{
			if (s_quit) return;
			s_quit = true;
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (!b.m_destroyed && b.m_awoken) Call(b, "OnApplicationQuit", null);
		}

		internal static AsyncOperation RequestLoad(int n)
		{
			AsyncOperation op = new AsyncOperation();
			s_pendingScene = n; s_pendingOp = op;
			return op;
		}

		// ---- registry ----
		internal static void Register(GameObject go) { go.m_inScene = true; s_objects.Add(go); }

		internal static void OnComponentAdded(Component c)
		{
			if (c.gameObject.m_isAsset) return;
			if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
			if (c is Collider) s_colliders.Add((Collider)c);
			if (c is Renderer) s_renderers.Add((Renderer)c);
			if (c is Camera) s_cameras.Add((Camera)c);
			if (c is Animation) s_animations.Add((Animation)c);
		}

		static void Compact()
		{
			if (s_frame % 30 != 0) return;
			s_objects.RemoveAll(o => o.m_destroyed);
			s_behaviours.RemoveAll(o => o.m_destroyed);
			s_colliders.RemoveAll(o => o.m_destroyed);
			s_renderers.RemoveAll(o => o.m_destroyed);
			s_cameras.RemoveAll(o => o.m_destroyed);
			s_animations.RemoveAll(o => o.m_destroyed);
		}

		internal static GameObject FindByName(string name)
		{
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					string first = path.Split('/')[0];
					if (go.transform.m_parent == null && go.name == first)
					{
						Transform t = path.Length > first.Length ? go.transform.Find(path.Substring(first.Length + 1)) : go.transform;
						if (t != null) return t.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}

		internal static GameObject FindByTag(string tag)
		{
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed && go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}

		static Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (s_typeCache.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) break;
				t = null;
			}
			s_typeCache[name] = t;
			return t;
		}

		internal static Type ConcreteComponentType(Type t)
		{
			if (t == typeof(Renderer)) return typeof(MeshRenderer);
			if (t == typeof(Collider)) return typeof(SphereCollider);
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return null;
			if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) return null;
			return t;
		}

		// ---- messages ----
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> d;
			if (!s_methods.TryGetValue(type, out d)) s_methods[type] = d = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (d.TryGetValue(name, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 2 && !mi.IsGenericMethodDefinition) { m = mi; break; }
				if (m != null) break;
			}
			d[name] = m;
			return m;
		}

		// Calls a message on a script if it has it; true if it had it.
		internal static bool Call(MonoBehaviour b, string name, object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] a;
			if (ps.Length == 0) a = null;
			else
			{
				a = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++) a[i] = args != null && i < args.Length ? args[i] : null;
			}
			// DoNotWrapExceptions lets an exception from a script leave Frame and skip the rest of
			// that frame, unlike Unity, which logs the exception and goes on with the next script.
			object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, a, null);
			if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result);
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_destroyed) continue;
				if (Call(b, name, new object[] { value })) any = true;
			}
			return any;
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.m_awoken || b.m_destroyed) return;
			b.m_awoken = true;
			Call(b, "Awake", null);
		}

		internal static void AwakeHierarchy(GameObject root)
		{
			if (root.m_isAsset) return;
			foreach (Transform t in new List<Transform>(root.transform.AllInHierarchy()))
			{
				if (!t.gameObject.activeInHierarchy) continue;
				t.gameObject.m_wasActive = true;
				foreach (Component c in t.gameObject.m_components.ToArray())
					if (c is MonoBehaviour && !((MonoBehaviour)c).m_awoken) Awake((MonoBehaviour)c);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_routine = routine; co.m_owner = owner; co.m_frame = s_frame;
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines) if (co.m_owner == (object)owner) co.m_done = true;
		}

		static void Step(Coroutine co)
		{
			if (!co.m_routine.MoveNext()) { co.m_done = true; return; }
			object w = co.m_routine.Current;
			if (w is IEnumerator) w = StartCoroutine(co.m_owner, (IEnumerator)w);
			co.m_wait = w;
		}

		static bool Ready(object w)
		{
			if (w == null) return true;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			// Any other yielded object resumes the coroutine on the next frame, unlike Unity,
			// where a yield instruction such as WaitForSeconds holds it until its condition is
			// met.
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed) { co.m_done = true; continue; }
				// A coroutine whose object is inactive waits here and resumes once the object is
				// active again, unlike Unity, which stops the coroutines of a deactivated object.
				if (!co.m_owner.gameObject.activeInHierarchy) continue;
				if (co.m_frame < s_frame && Ready(co.m_wait)) { co.m_frame = s_frame; Step(co); }
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// ---- destruction ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj.m_pendingDestroy && t <= 0) return;
			if (t <= 0) obj.m_pendingDestroy = true;
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, (float)s_time + t));
		}

		static void ProcessDestroys()
		{
			if (s_destroyQueue.Count == 0) return;
			List<KeyValuePair<Object, float>> now = new List<KeyValuePair<Object, float>>();
			List<KeyValuePair<Object, float>> later = new List<KeyValuePair<Object, float>>();
			foreach (var e in s_destroyQueue) (e.Value <= (float)s_time + 1e-4f ? now : later).Add(e);
			s_destroyQueue = later;
			foreach (var e in now) if (!e.Key.m_destroyed) DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.m_awoken && !b.m_destroyed) Call(b, "OnDestroy", null);
				}
				foreach (Component c in go.m_components) c.m_destroyed = true;
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				go.m_destroyed = true;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null && b.m_awoken) Call(b, "OnDestroy", null);
				comp.m_destroyed = true;
				if (comp.gameObject != null) comp.gameObject.m_components.Remove(comp);
				return;
			}
			obj.m_destroyed = true;
		}

		// ---- triggers: spheres and boxes, both objects' scripts told ----
		struct Shape { public Collider c; public Bounds b; public bool sphere; public Vector3 centre; public float radius; }

		static void Triggers()
		{
			List<Shape> shapes = new List<Shape>();
			foreach (Collider c in s_colliders)
			{
				if (c.m_destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				Shape s = new Shape(); s.c = c; s.b = c.bounds;
				SphereCollider sc = c as SphereCollider;
				if (sc != null) { s.sphere = true; s.centre = sc.WorldCentre; s.radius = sc.WorldRadius; }
				shapes.Add(s);
			}
			shapes.Sort((a, b) => a.b.min.x.CompareTo(b.b.min.x));
			HashSet<long> current = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> enter = new List<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> stay = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				float maxX = a.b.max.x;
				for (int j = i + 1; j < shapes.Count; j++)
				{
					Shape b = shapes[j];
					if (b.b.min.x > maxX) break;
					if (a.c.gameObject == b.c.gameObject) continue;
					// as in Unity: a trigger message needs a trigger, between layers that the matrix lets touch
					if (!a.c.isTrigger && !b.c.isTrigger) continue;
					if (s_layersApart[a.c.gameObject.layer, b.c.gameObject.layer]) continue;
					// No Rigidbody is needed here, unlike Unity, where a trigger event also needs
					// a Rigidbody on one of the two objects.
					if (!Overlap(a, b)) continue;
					Collider c1 = a.c, c2 = b.c;
					if (c1.m_id > c2.m_id) { Collider t = c1; c1 = c2; c2 = t; }
					long key = ((long)c1.m_id << 32) | (uint)c2.m_id;
					current.Add(key);
					(s_overlaps.Contains(key) ? stay : enter).Add(new KeyValuePair<Collider, Collider>(c1, c2));
				}
			}
			// Pairs that no longer overlap are dropped without a message, unlike Unity, which
			// sends OnTriggerExit to both.
			s_overlaps = current;
			foreach (var p in enter) { Tell(p.Key, p.Value, "OnTriggerEnter"); Tell(p.Value, p.Key, "OnTriggerEnter"); }
			foreach (var p in stay) { Tell(p.Key, p.Value, "OnTriggerStay"); Tell(p.Value, p.Key, "OnTriggerStay"); }
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.sphere && b.sphere)
			{
				float r = a.radius + b.radius;
				return (a.centre - b.centre).sqrMagnitude <= r * r;
			}
			if (a.sphere || b.sphere)
			{
				Shape s = a.sphere ? a : b, box = a.sphere ? b : a;
				Vector3 mn = box.b.min, mx = box.b.max, p = s.centre;
				Vector3 q = new Vector3(Mathf.Clamp(p.x, mn.x, mx.x), Mathf.Clamp(p.y, mn.y, mx.y), Mathf.Clamp(p.z, mn.z, mx.z));
				return (q - p).sqrMagnitude <= s.radius * s.radius;
			}
			return a.b.Intersects(b.b);
		}

		static void Tell(Collider self, Collider other, string message)
		{
			if (self.m_destroyed || other.m_destroyed) return;
			foreach (Component c in self.gameObject.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.m_destroyed && b.m_awoken) Call(b, message, new object[] { other });
			}
		}

		// ---- visibility: a renderer is visible when an enabled camera's frustum holds its bounds ----
		static void Visibility()
		{
			List<Camera> cams = new List<Camera>();
			foreach (Camera c in s_cameras) if (!c.m_destroyed && c.enabled && c.gameObject.activeInHierarchy) cams.Add(c);
			foreach (Renderer r in s_renderers.ToArray())
			{
				if (r.m_destroyed) continue;
				bool vis = false;
				if (r.enabled && r.gameObject.activeInHierarchy)
				{
					Bounds bb = r.bounds;
					foreach (Camera c in cams) if (c.Sees(bb, r.gameObject.layer)) { vis = true; break; }
				}
				if (vis == r.m_visible) continue;
				r.m_visible = vis;
				foreach (Component c in r.gameObject.m_components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.m_destroyed && b.m_awoken) Call(b, vis ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;
		public static float time { get { return (float)Engine.s_time; } }
		/// <summary>
		/// Counts frames at 60 per second instead of reading a clock, unlike Unity's real time, so
		/// it stands still between frames and ignores how long a frame took.
		/// </summary>
		public static float realtimeSinceStartup { get { return Engine.s_realtime; } }
	}

	public enum SystemLanguage { English = 10, Japanese = 22 }

	public class AsyncOperation
	{
		internal float m_progress;
		internal bool m_done;
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_progress; } }
	}

	public sealed class WWW
	{
		/// <summary>
		/// Always 1 here, unlike Unity, where it follows the download.
		/// </summary>
		public float progress { get { return 1f; } }
	}

	public static class Application
	{
		internal static string s_dataPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "data");
		internal static SystemLanguage s_language = SystemLanguage.English;
		/// <summary>
		/// A data folder under the working directory, or whatever the host sets through
		/// Engine.DataPath, unlike Unity's per-platform path.
		/// </summary>
		public static string persistentDataPath { get { return s_dataPath; } }
		public static SystemLanguage systemLanguage { get { return s_language; } }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index); }
		public static void Quit() { Engine.Quit(); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1280 by 800, unlike Unity, which reports the actual display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 800; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		internal int m_fingerId;
		internal Vector2 m_position;
		internal TouchPhase m_phase;
		public Vector2 position { get { return m_position; } }
		public TouchPhase phase { get { return m_phase; } }
	}

	public enum KeyCode
	{
		Space = 32, Escape = 27, A = 97, B = 98, C = 99,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick1Button10, Joystick1Button11,
		Joystick1Button12, Joystick1Button13, Joystick1Button14, Joystick1Button15, Joystick1Button16, Joystick1Button17,
		Joystick1Button18, Joystick1Button19
	}

	public static class Input
	{
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static Dictionary<string, float> s_axes = new Dictionary<string, float>();
		internal static Vector3 s_acceleration = new Vector3(0, 0, -1);
		internal static Touch[] s_touches = new Touch[0];

		internal static void Reset()
		{
			s_keys.Clear(); s_axes.Clear(); s_touches = new Touch[0]; s_acceleration = new Vector3(0, 0, -1);
		}
		internal static void SetKey(KeyCode k, bool down) { if (down) s_keys.Add(k); else s_keys.Remove(k); }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static Vector3 acceleration { get { return s_acceleration; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
	}

	public static class Debug
	{
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
	}
}
