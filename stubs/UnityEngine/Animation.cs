// Stand-in for the Unity engine: Animator, the legacy Animation with its states and clips, and ParticleSystem.
// Nothing moves; each member holds its value, and a playing clip or particle system counts as playing for its
// length in game time (a clip that is not here has length 0). An animator's clip sends its events at their time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	/// <summary>A call that a clip makes at its time: the method named, sent to the animated object.</summary>
	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}

	public sealed class AnimationState
	{
		internal float m_Start = -1f;
		// the time the state stood at when it was last set (Play: 0), from which it runs on at its speed
		internal float m_Base;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return (object)clip == null ? 0f : clip.length; } }
		public float time
		{
			get { return m_Start < 0f ? 0f : m_Base + (Time.time - m_Start) * speed; }
			set { m_Base = value; m_Start = Time.time; }
		}
		internal bool Playing
		{
			get
			{
				if (!enabled || m_Start < 0f) return false;
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever) return true;
				return time < length;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_States = new List<AnimationState>();

		internal override void AfterClone()
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState s in m_States) states.Add(new AnimationState { name = s.name, clip = s.clip, enabled = s.enabled, weight = s.weight, speed = s.speed, wrapMode = s.wrapMode, m_Start = s.m_Start, m_Base = s.m_Base });
			m_States = states;
		}
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_States) if (s.name == name) return s; return null; }
		}
		private AnimationState State(string name)
		{
			AnimationState s = this[name];
			if (s == null) { s = new AnimationState { name = name, wrapMode = wrapMode }; m_States.Add(s); }
			return s;
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName) { State(newName).clip = clip; }

		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.Playing) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }

		public bool Play() { return (object)clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.Log("Animation.Play: the animation state " + animation + " is not here"); return false; }
			foreach (AnimationState other in m_States) if (other != s) other.enabled = false;
			s.enabled = true;
			s.m_Start = Time.time;
			s.m_Base = 0f;
			return true;
		}
		/// <summary>
		/// There is no blending: the state starts at once, where Unity fades it in over fadeLength.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		/// <summary>
		/// This plays at once, where Unity waits for the playing clips to finish first.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public AnimationState CrossFadeQueued(string animation) { Play(animation); return this[animation]; }
		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.m_Start = -1f; s.m_Base = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.m_Start = -1f; s.m_Base = 0f; } }
		/// <summary>
		/// This does nothing, unlike Unity, which applies the current states to the object.
		/// </summary>
		public void Sample() { }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal int m_Name;
		internal float m_NormalizedTime;
		public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
		public float length { get { return 0f; } }
		public bool loop { get { return false; } }
	}

	/// <summary>An animator without a controller: it keeps its parameters and the last state played,
	/// which counts as finished at once (normalizedTime 1).</summary>
	public sealed class Animator : Behaviour
	{
		private Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

		internal override void AfterClone() { m_Parameters = new Dictionary<string, object>(m_Parameters); }
		private int m_State;
		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name ?? string.Empty) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// the clip of the state played (its controller's clip of that name) and its events not yet sent
		private AnimationClip m_Clip;
		private float m_ClipStart;
		private int m_Sent;
		private static readonly List<Animator> s_Playing = new List<Animator>();

		public void Play(string stateName)
		{
			m_State = StringToHash(stateName);
			m_Clip = null;
			if (runtimeAnimatorController != null)
			{
				foreach (AnimationClip c in runtimeAnimatorController.animationClips) if (c.name == stateName) m_Clip = c;
			}
			m_ClipStart = Time.time;
			m_Sent = 0;
			if ((object)m_Clip != null && !s_Playing.Contains(this)) s_Playing.Add(this);
		}

		/// <summary>Sends each playing clip's events whose time has come to the animated object (after the frame's Update).</summary>
		internal static void SendEvents()
		{
			foreach (Animator a in s_Playing.ToArray())
			{
				if (a.m_Destroyed || (object)a.m_Clip == null) continue;
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				AnimationEvent[] events = a.m_Clip.events;
				float elapsed = (Time.time - a.m_ClipStart) * a.speed;
				while (a.m_Sent < events.Length && events[a.m_Sent].time <= elapsed && (object)a.m_Clip != null)
				{
					a.gameObject.SendMessage(events[a.m_Sent++].functionName, SendMessageOptions.DontRequireReceiver);
				}
				// The clip is dropped once its last event is sent, so a looping clip sends its
				// events only once, unlike Unity.
				if ((object)a.m_Clip != null && a.m_Sent >= events.Length) a.m_Clip = null;
			}
			s_Playing.RemoveAll(a => a.m_Destroyed || (object)a.m_Clip == null);
		}
		public void Play(string stateName, int layer) { Play(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		/// <summary>
		/// Playing by hash finds no clip, so it sends no events, unlike the string overloads and
		/// Unity.
		/// </summary>
		public void Play(int stateNameHash) { m_State = stateNameHash; }
		public void Play(int stateNameHash, int layer) { m_State = stateNameHash; }
		public void Play(int stateNameHash, int layer, float normalizedTime) { m_State = stateNameHash; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = 1f }; }
		/// <summary>
		/// This does nothing, where Unity advances the animator by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }

		private T Get<T>(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
	}

	public enum ParticleSystemSimulationSpace
	{
		Local,
		World
	}

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public float rotation { get; set; }
			public Color32 color { get; set; }
		}

		private float m_PlayStart = -1f;
		private bool m_Paused;
		private int m_Emitted;

		public float duration { get; set; }
		public bool loop { get; set; }
		public float startDelay { get; set; }
		public float startLifetime { get; set; }
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float gravityModifier { get; set; }
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; } = true;
		/// <summary>
		/// While the system is paused, time keeps running with Time.time, unlike Unity, where it
		/// stops.
		/// </summary>
		public float time { get { return m_PlayStart < 0f ? 0f : Time.time - m_PlayStart; } set { m_PlayStart = Time.time - value; } }
		/// <summary>
		/// This counts only the particles given to Emit since the last Clear, ignoring emissionRate
		/// and each particle's lifetime.
		/// </summary>
		public int particleCount { get { return IsAlive() ? m_Emitted : 0; } }

		private IEnumerable<ParticleSystem> Tree(bool withChildren)
		{
			yield return this;
			if (!withChildren) yield break;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p;
		}

		private bool Running { get { return m_PlayStart >= 0f && !m_Paused && (loop || time < duration + startDelay + startLifetime); } }
		public bool isPlaying { get { return Running; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !Running && !m_Paused; } }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) if (p.Running) return true; return false; }
		public void Play() { Play(true); }
		/// <summary>
		/// Play always restarts the time from zero, even on a playing or paused system; Unity
		/// leaves a playing one as it is and resumes a paused one.
		/// </summary>
		public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_PlayStart = Time.time; p.m_Paused = false; } }
		public void Stop() { Stop(true); }
		/// <summary>
		/// Stop ends the system at once; Unity by default stops emitting and keeps it alive until
		/// its particles die.
		/// </summary>
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_PlayStart = -1f; p.m_Paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Paused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Emitted = 0; }
		public void Emit(int count) { m_Emitted += count; }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { m_Emitted++; }
		/// <summary>
		/// This always gives 0 and leaves the array untouched; Unity copies the live particles and
		/// returns their count.
		/// </summary>
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}
}
