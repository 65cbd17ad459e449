// Stands in for Unity's audio, animation and collider components and the Android bridge: plain state, no sound, no skinning.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Every clip here is 30 seconds long, unlike Unity, where the length comes from the audio
		/// data.
		/// </summary>
		internal float m_length = 30f;
		public float length { get { return m_length; } }
	}

	// Plays until its clip's length has passed (real time, as audio ignores timeScale), or forever when looping.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		[NonSerialized] bool m_playing;
		[NonSerialized] float m_start, m_pausedAt = -1f;

		public bool isPlaying
		{
			get
			{
				if (!m_playing || m_pausedAt >= 0 || clip == null) return false;
				if (loop) return true;
				if (Engine.s_realtime - m_start >= clip.length / Math.Max(Math.Abs(pitch), 0.01f)) m_playing = false;
				return m_playing;
			}
		}
		public void Play() { m_playing = true; m_start = Engine.s_realtime; m_pausedAt = -1f; }
		public void Stop() { m_playing = false; m_pausedAt = -1f; }
		public void Pause()
		{
			if (!isPlaying) return;
			m_pausedAt = Engine.s_realtime;
		}
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, ClampForever = 8, Clamp = 1 }

	public sealed class AnimationClip : Object
	{
		internal float m_length = 1f;
		internal float length { get { return m_length; } }
		internal WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		internal AnimationClip m_clip;
		internal string m_name;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		public float length { get { return m_clip != null ? m_clip.length : 0f; } }
	}

	// Keeps its states; a playing state advances with game time and stops once its length has passed (unless it loops).
	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		[NonSerialized] List<AnimationState> m_states = new List<AnimationState>();
		[NonSerialized] List<string> m_queue = new List<string>();

		AnimationState Find(string name)
		{
			foreach (AnimationState s in m_states) if (s.m_name == name) return s;
			// The missing model held every clip it is asked for.
			if (gameObject != null && gameObject.m_placeholder)
			{
				AnimationClip c = new AnimationClip(); c.name = name;
				return AddState(c, name);
			}
			return null;
		}
		AnimationState AddState(AnimationClip c, string name)
		{
			AnimationState s = new AnimationState(); s.m_clip = c; s.m_name = name; 
			m_states.Add(s);
			return s;
		}
		void EnsureDefault()
		{
			if (clip == null && gameObject != null && gameObject.m_placeholder) { clip = new AnimationClip(); clip.name = gameObject.name; }
			if (clip != null && m_states.Find(s => s.m_name == clip.name) == null) AddState(clip, clip.name);
		}

		public AnimationState this[string name] { get { EnsureDefault(); return Find(name); } }
		public IEnumerator GetEnumerator() { EnsureDefault(); return new List<AnimationState>(m_states).GetEnumerator(); }

		public bool isPlaying
		{
			get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; }
		}

		public bool Play() { EnsureDefault(); return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState st = this[name];
			if (st == null) return false;
			foreach (AnimationState s in m_states) if (s != st) s.enabled = false;
			if (!st.enabled) st.time = 0;
			st.enabled = true;
			m_queue.Clear();
			return true;
		}
		/// <summary>
		/// Switches at once and ignores fadeLength, unlike Unity, which blends the two animations
		/// over that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public AnimationState PlayQueued(string name)
		{
			AnimationState st = this[name];
			if (st == null) return null;
			if (isPlaying) m_queue.Add(name); else Play(name);
			return st;
		}
		public AnimationState CrossFadeQueued(string name, float fadeLength) { return PlayQueued(name); }
		public void Stop() { foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0; } m_queue.Clear(); }
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0; }
		/// <summary>
		/// Does nothing here, unlike Unity, which applies the animated values of the current time
		/// to the object.
		/// </summary>
		public void Sample() { }

		internal void Advance(float dt)
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			bool ended = false;
			foreach (AnimationState s in m_states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode != (WrapMode)0 ? s.wrapMode : (s.m_clip != null && s.m_clip.wrapMode != (WrapMode)0 ? s.m_clip.wrapMode : WrapMode.Once);
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) continue;
				if ((s.speed >= 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0)) { s.enabled = false; s.time = 0; ended = true; }
			}
			if (ended && !isPlaying && m_queue.Count > 0)
			{
				string next = m_queue[0]; m_queue.RemoveAt(0);
				List<string> rest = new List<string>(m_queue);
				Play(next);
				m_queue.AddRange(rest);
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal Vector3 WorldCentre { get { return transform.TransformPoint(center); } }
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCentre, new Vector3(r, r, r) * 2f); } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
				Vector3 e = size * 0.5f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return b;
			}
		}
	}

	// Not on Android: the raw class is IntPtr.Zero and calls answer nothing.
	public class AndroidJavaObject
	{
		internal AndroidJavaObject() { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
