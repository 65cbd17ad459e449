// Stands in for Unity's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	public class Object
	{
		static int s_nextId;
		[NonSerialized] internal int m_id;
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] internal bool m_pendingDestroy;
		[NonSerialized] string m_name = "";

		public Object() { m_id = ++s_nextId; }

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string n) { m_name = n ?? ""; }

		public int GetInstanceID() { return m_id; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object o) { return CompareBaseObjects(this, o as Object); }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		static bool CompareBaseObjects(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, true, position, rotation); }

		// Copy for assets (materials, meshes, textures...); components and game objects are cloned by Cloner.
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.m_id = ++s_nextId;
			o.m_destroyed = false;
			o.m_pendingDestroy = false;
			return o;
		}
		internal static int NextId() { return ++s_nextId; }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal bool m_isAsset;
		[NonSerialized] internal bool m_placeholder;
		[NonSerialized] internal bool m_dontDestroyOnLoad;
		[NonSerialized] internal bool m_inScene;
		[NonSerialized] internal bool m_wasActive;
		static int s_wakingAsAtBirth;
		string m_tag = "Untagged";
		/// <summary>
		/// layer is a plain field here, so any int is stored as given; Unity checks an assigned
		/// layer against the range 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset) { Engine.Register(this); m_wasActive = true; }
		}

		/// <summary>
		/// The setter stores any string, whereas Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf) return s_wakingAsAtBirth > 0 && m_wasActive;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			if (value && activeInHierarchy) Engine.AwakeHierarchy(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in m_transform.AllInHierarchy()) t.m_gameObject.m_activeSelf = state;
			if (state && activeInHierarchy) Engine.AwakeHierarchy(this);
		}

		// Scripts are awoken only in the scene (not on prefabs) and on active objects.
		internal bool Live { get { return !m_isAsset && !m_destroyed && activeInHierarchy; } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type)
		{
			Component c = AddRaw(type);
			if (c is MonoBehaviour && Live) Engine.Awake((MonoBehaviour)c);
			return c;
		}
		internal Component AddRaw(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		// Finds a component; a placeholder (missing prefab or model) adds the one it lacks, as the prefab held it.
		internal Component Get(Type type, bool placeholderAdds)
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				Component c = m_components[i];
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			}
			if (placeholderAdds && m_placeholder && !m_destroyed)
			{
				Type concrete = Engine.ConcreteComponentType(type);
				if (concrete != null)
				{
					Component c = AddRaw(concrete);
					Placeholders.FillAssetFields(c);
					// the prefab's component was awoken with its object, even if the object has been put to sleep since
					// (its Awake sees the objects as they were then, active)
					if (c is MonoBehaviour && !m_isAsset && (Live || m_wasActive))
					{
						s_wakingAsAtBirth++;
						try { Engine.Awake((MonoBehaviour)c); } finally { s_wakingAsAtBirth--; }
					}
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)Get(typeof(T), true); }
		public Component GetComponent(Type type) { return Get(type, true); }
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : Get(t, true); }
		public T GetComponentInChildren<T>() where T : Component { return (T)m_transform.GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) { return m_transform.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_transform.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_transform.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return m_transform.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_transform.GetComponentsInChildren(type, includeInactive); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.FindByName(name); }
		public static GameObject FindWithTag(string tag) { return Engine.FindByTag(tag); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }
		internal override void SetName(string n) { if (m_gameObject != null) m_gameObject.name = n; else base.SetName(n); }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return (T)transform.GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) { return transform.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return transform.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return transform.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return transform.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return transform.GetComponentsInChildren(type, includeInactive); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }

		public Renderer renderer { get { return m_gameObject.renderer; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Animation animation { get { return m_gameObject.animation; } }
		public Light light { get { return m_gameObject.light; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }
		public ParticleSystem particleSystem { get { return (ParticleSystem)m_gameObject.Get(typeof(ParticleSystem), true); } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// enabled is a plain field in this stub, so switching it calls no OnEnable or OnDisable,
		/// unlike Unity, where it is a property that does.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator m_routine;
		internal MonoBehaviour m_owner;
		internal object m_wait;
		internal bool m_done;
		internal int m_frame;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();
		[NonSerialized] internal Vector3 m_localPosition = Vector3.zero;
		[NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}
		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				if (p != null)
				{
					Vector3 ps = p.lossyScale;
					m_localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : 0, ps.y != 0 ? ws.y / ps.y : 0, ps.z != 0 ? ws.z / ps.z : 0);
				}
				else m_localScale = ws;
			}
			if (p != null && gameObject.activeInHierarchy && !gameObject.m_isAsset) Engine.AwakeHierarchy(gameObject);
		}
		internal Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		// Old Unity 3 overload: world axis through the object's own position, angle in radians.
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		// A direct child by name (or path a/b); a placeholder answers with a new empty child of that name.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_children) if (c.name == part && !c.m_destroyed) { found = c; break; }
				if (found == null && t.gameObject.m_placeholder) found = Placeholders.AddChild(t, part);
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		internal IEnumerable<Transform> AllInHierarchy()
		{
			yield return this;
			for (int i = 0; i < m_children.Count; i++)
				foreach (Transform t in m_children[i].AllInHierarchy()) yield return t;
		}

		internal Component GetComponentInChildren(Type type)
		{
			foreach (Transform t in AllInHierarchy())
			{
				if (!t.gameObject.activeInHierarchy && !t.gameObject.m_isAsset) continue;
				Component c = t.gameObject.Get(type, false);
				if (c != null) return c;
			}
			return gameObject.m_placeholder ? gameObject.Get(type, true) : null;
		}

		internal Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			if (type == typeof(Transform) && gameObject.m_placeholder) Placeholders.AddLookedUpChildren(this);
			List<Component> list = new List<Component>();
			foreach (Transform t in AllInHierarchy())
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.m_components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
			}
			return list.ToArray();
		}
		internal T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			Component[] a = GetComponentsInChildren(typeof(T), includeInactive);
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)a[i];
			return r;
		}
	}
}
