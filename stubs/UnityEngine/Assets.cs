// Stands in for Unity's assets: Resources, blank placeholders for the missing art, and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// Unity's Resources.Load gives null when no asset lies at the path. This stub never
		/// searches and returns a blank placeholder named after the path instead, the same object
		/// again for the same name and type. It is a GameObject when no type is given, and null
		/// only for types the placeholder maker does not build.
		/// </summary>
		public static Object Load(string path) { return Placeholders.Get(path, typeof(GameObject)); }
		public static Object Load(string path, Type systemTypeInstance) { return Placeholders.Get(path, systemTypeInstance); }
		/// <summary>
		/// Unity unloads unused assets over later frames. Here nothing is unloaded and the returned
		/// operation is already done, with progress 1.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.m_done = true; op.m_progress = 1; return op; }
	}

	// Blank stand-ins for missing prefabs, models, textures, sounds and shaders, named after the asset.
	internal static class Placeholders
	{
		static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		internal static void Reset() { s_assets.Clear(); s_lookups.Clear(); }

		internal static Object Get(string name, Type type)
		{
			if (type == null || type == typeof(Object)) type = typeof(GameObject);
			string key = type.FullName + "|" + name;
			Object o;
			if (s_assets.TryGetValue(key, out o) && o) return o;
			o = Make(name, type);
			s_assets[key] = o;
			return o;
		}

		static Object Make(string name, Type type)
		{
			Object o;
			if (type == typeof(GameObject)) o = NewPrefab(name);
			else if (typeof(Component).IsAssignableFrom(type))
			{
				Type t = Engine.ConcreteComponentType(type);
				if (t == null) return null;
				return NewPrefab(name).Get(t, true);
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(64, 64);
			else if (type == typeof(RenderTexture)) o = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.Default);
			else if (type == typeof(Material)) o = new Material((Shader)Get(name, typeof(Shader)));
			else if (type == typeof(Mesh)) o = BlankMesh(name);
			else if (type == typeof(Shader) || type == typeof(AudioClip) || type == typeof(TextAsset) || type == typeof(AnimationClip))
				o = (Object)Activator.CreateInstance(type, true);
			else return null;
			o.name = name;
			return o;
		}

		// A missing model's mesh: a unit cube (8 corners, 12 triangles), so that code walking its geometry finds some.
		internal static Mesh BlankMesh(string name)
		{
			Mesh m = new Mesh();
			m.name = name;
			Vector3[] v = new Vector3[8];
			Vector2[] uv = new Vector2[8];
			for (int i = 0; i < 8; i++)
			{
				v[i] = new Vector3((i & 1) != 0 ? 0.5f : -0.5f, (i & 2) != 0 ? 0.5f : -0.5f, (i & 4) != 0 ? 0.5f : -0.5f);
				uv[i] = new Vector2(v[i].x + 0.5f, v[i].y + 0.5f);
			}
			Vector3[] n = new Vector3[8];
			for (int i = 0; i < 8; i++) n[i] = v[i].normalized;
			m.vertices = v;
			m.normals = n;
			m.uv = uv;
			m.triangles = new int[] { 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5 };
			m.RecalculateBounds();
			return m;
		}

		static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name, true);
			go.m_placeholder = true;
			return go;
		}

		internal static Transform AddChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.gameObject.m_isAsset);
			go.m_placeholder = true;
			go.layer = parent.gameObject.layer;
			go.transform.m_parent = parent;
			parent.m_children.Add(go.transform);
			return go.transform;
		}

		// A component added to a placeholder comes as the prefab held it: its unset public asset fields hold blank
		// assets, its unset GameObject and Transform fields an empty child named after the field (the parts of the
		// prefab), an unset array ArrayLength of them and an array's empty slots one each; its clip is a blank one.
		internal const int ArrayLength = 4;
		internal static void FillAssetFields(Component c)
		{
			AudioSource a = c as AudioSource;
			if (a != null && a.clip == null) a.clip = (AudioClip)Get(c.gameObject.name, typeof(AudioClip));
			Fill(c, false);
		}

		// The scene's inspector fields: every unset public field of a UnityEngine.Object type gets a placeholder.
		internal static void FillFields(Component c) { Fill(c, true); }

		static void Fill(Component c, bool scene)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsInitOnly) continue;
				Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!typeof(Object).IsAssignableFrom(t)) continue;
				object v = f.GetValue(c);
				if (!f.FieldType.IsArray)
				{
					if ((Object)v == null) f.SetValue(c, Blank(c, f.Name, t, scene));
					continue;
				}
				Array arr = (Array)v;
				if (arr == null) { arr = Array.CreateInstance(t, ArrayLength); f.SetValue(c, arr); }
				else if (scene) continue;
				for (int i = 0; i < arr.Length; i++)
					if ((Object)arr.GetValue(i) == null) arr.SetValue(Blank(c, f.Name + i, t, scene), i);
			}
		}

		static Object Blank(Component c, string name, Type t, bool scene)
		{
			if (scene || (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))) return Get(name, t);
			if (t != typeof(GameObject) && t != typeof(Transform)) return null;
			Transform child = null;
			foreach (Transform ch in c.transform.m_children) if (ch.name == name && !ch.m_destroyed) { child = ch; break; }
			if (child == null) child = AddChild(c.transform, name);
			return t == typeof(Transform) ? (Object)child : child.gameObject;
		}

		// A lookup of a child by name through GetComponentsInChildren(typeof(Transform)): the names are the string
		// constants that the caller's caller passes to the lookup method; the missing ones become empty children.
		static Dictionary<KeyValuePair<MethodBase, MethodBase>, string[]> s_lookups = new Dictionary<KeyValuePair<MethodBase, MethodBase>, string[]>();

		internal static void AddLookedUpChildren(Transform root)
		{
			StackFrame[] frames = new StackTrace(2, false).GetFrames();
			MethodBase lookup = null, caller = null;
			foreach (StackFrame fr in frames)
			{
				MethodBase m = fr.GetMethod();
				if (m == null || m.DeclaringType == null || m.DeclaringType.Assembly == typeof(Object).Assembly) continue;
				if (lookup == null) lookup = m;
				else { caller = m; break; }
			}
			if (lookup == null || caller == null) return;
			string[] names = NamesPassed(caller, lookup);
			if (names.Length == 0) return;
			HashSet<string> have = new HashSet<string>();
			foreach (Transform t in root.AllInHierarchy()) have.Add(t.name);
			foreach (string n in names) if (!have.Contains(n)) { AddChild(root, n); have.Add(n); }
		}

		static string[] NamesPassed(MethodBase caller, MethodBase lookup)
		{
			string[] r;
			KeyValuePair<MethodBase, MethodBase> key = new KeyValuePair<MethodBase, MethodBase>(caller, lookup);
			if (s_lookups.TryGetValue(key, out r)) return r;
			List<string> names = new List<string>();
			byte[] il = null;
			try { MethodBody body = caller.GetMethodBody(); il = body != null ? body.GetILAsByteArray() : null; } catch (Exception) { }
			if (il != null)
			{
				Module mod = caller.Module;
				for (int i = 0; i + 5 <= il.Length; i++)
				{
					if (il[i] != 0x72 || il[i + 4] != 0x70) continue; // ldstr <string token>
					string s;
					try { s = mod.ResolveString(BitConverter.ToInt32(il, i + 1)); } catch (Exception) { continue; }
					// the lookup call must follow within a few bytes
					for (int j = i + 5; j < Math.Min(il.Length - 4, i + 16); j++)
					{
						if (il[j] != 0x28 && il[j] != 0x6F) continue;
						MethodBase m = null;
						try { m = mod.ResolveMethod(BitConverter.ToInt32(il, j + 1)); } catch (Exception) { }
						if (m != null && m == lookup) { names.Add(s); break; }
					}
				}
			}
			r = names.ToArray();
			s_lookups[key] = r;
			return r;
		}
	}

	// Instantiate: clones a hierarchy with its components and their field values, references into it remapped.
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				Object a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component) CopyFields((Component)p.Key, (Component)p.Value, map);
			if (!placed) { position = srcGo.transform.position; rotation = srcGo.transform.rotation; }
			root.transform.m_localPosition = position; root.transform.m_localRotation = rotation;
			if (root.activeInHierarchy) Engine.AwakeHierarchy(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_wasActive = false;
			go.m_placeholder = src.m_placeholder;
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				map[c] = go.AddRaw(c.GetType());
			}
			foreach (Transform child in st.m_children.ToArray())
				if (!child.m_destroyed) CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Transform) return;
			for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// Unity also serialises non-public fields marked SerializeField. For the
					// game's own types this stub copies public fields only, so a clone's private
					// serialised fields keep the values its component had when it was added, not
					// the original's.
					if (!engine && !f.IsPublic) continue;
					if (!engine && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, engine, 0));
				}
			}
		}

		// Unity serialises primitives, enums, strings, engine structs, UnityEngine.Object references,
		// [Serializable] classes and structs, and one-dimensional arrays and lists of those.
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
			return t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, engine, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, r = (IList)Activator.CreateInstance(t);
				foreach (object e in l) r.Add(CopyValue(e, map, engine, depth + 1));
				return r;
			}
			if (engine || t.Assembly == typeof(Object).Assembly || depth > 7) return v;
			// a [Serializable] class or struct of the game: copied field by field
			object copy;
			if (t.IsValueType) copy = CloneBoxed(v);
			else
			{
				try { copy = Activator.CreateInstance(t, true); }
				catch (Exception) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			}
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsNotSerialized) continue;
				if (!f.IsPublic || !Serializable(f.FieldType)) continue;
				f.SetValue(copy, CopyValue(f.GetValue(v), map, false, depth + 1));
			}
			return copy;
		}

		static object CloneBoxed(object v)
		{
			MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			return mc.Invoke(v, null);
		}
	}
}
