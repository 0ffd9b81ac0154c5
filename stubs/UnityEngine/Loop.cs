// Stand-in for the Unity engine: the player loop. StandIn.Frame steps one frame (time, Start, FixedUpdate, Update,
// Invoke, coroutines, LateUpdate, end of frame, destroys); scenes are built by code registered in StandIn.SceneBuilders.
// Also Time, Coroutine and the yield instructions (WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate,
// CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Controls of the engine stand-in, for the Player and the tests.</summary>
	public static class StandIn
	{
		/// <summary>Receives the text of Debug.Log, LogWarning, LogError and LogException.</summary>
		public static Action<string> Log = s => Console.Out.WriteLine(s);

		/// <summary>Folder of the PlayerPrefs file (env UNITY_STANDIN_PREFS, else ./UnityStandIn/prefs).</summary>
		public static string PlayerPrefsFolder = Environment.GetEnvironmentVariable("UNITY_STANDIN_PREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "UnityStandIn", "prefs");

		/// <summary>Folder under which Application.persistentDataPath, temporaryCachePath, dataPath and streamingAssetsPath lie
		/// (env UNITY_STANDIN_DATA, else ./UnityStandIn).</summary>
		public static string DataFolder = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "UnityStandIn");

		/// <summary>When set, every http/https request of WWW goes to this base URL instead, keeping the path and query;
		/// the original URL travels in the header X-Original-URL (env UNITY_STANDIN_SERVER).</summary>
		public static string ServerUrl = Environment.GetEnvironmentVariable("UNITY_STANDIN_SERVER");

		/// <summary>Most real milliseconds a frame waits for outstanding WWW requests before running coroutines.</summary>
		public static int HttpWaitMilliseconds = 30000;

		/// <summary>Code that builds a scene's objects, by scene name (scene files are not here).</summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

		/// <summary>Code that builds the asset at a Resources path (a prefab GameObject, a TextAsset...), since the
		/// game's assets are not here. Resources.Load builds it once; GameObjects built there stay out of the scene.</summary>
		public static readonly Dictionary<string, Func<Object>> ResourceBuilders = new Dictionary<string, Func<Object>>();

		/// <summary>The object was made by a ResourceBuilders builder (a blank prefab), is a copy of one, or stands
		/// under one: the plug-in stand-ins give such parts the blank values a real prefab would have set.</summary>
		public static bool IsFromBlankPrefab(GameObject go) { return (object)go != null && go.InBlankPrefab; }

		/// <summary>Fills the serialized fields of a game component that a blank prefab part answers to
		/// GetComponent with (see GameObject.cs), before it wakes; the Player sets it (null: left as made).</summary>
		public static Action<Component> BlankPartWirer;

		/// <summary>A game class for which this answers true is never added by a blank prefab part's lookup (see
		/// GameObject.cs): it is found only where it was put (the Player: the screens, made from their own prefab).
		/// Null: none.</summary>
		public static Func<Type, bool> FoundOnlyWherePut;

		/// <summary>Scene names by build index.</summary>
		public static readonly List<string> SceneNames = new List<string>();

		/// <summary>The platform Application.platform reports (the game is built for Android).</summary>
		public static RuntimePlatform Platform = RuntimePlatform.Android;

		/// <summary>Application.version.</summary>
		public static string Version = "1.0.0";

		/// <summary>Screen.width and Screen.height (Screen.SetResolution changes them).</summary>
		public static int ScreenWidth = 640;
		public static int ScreenHeight = 1136;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>True while something the game asked for is still on its way: a WWW request in flight or a scene load
		/// queued (the Player counts such frames as activity, not as waiting for a person).</summary>
		public static bool Loading { get { return WWW.AnyPending || Scene.IsLoading; } }

		/// <summary>Steps one frame.</summary>
		public static void Frame(float deltaTime = 1f / 60f) { Scene.Frame(deltaTime); }

		/// <summary>Steps n frames.</summary>
		public static void Frames(int n) { for (int i = 0; i < n; i++) Scene.Frame(1f / 60f); }

		/// <summary>Steps frames until done() holds (checked before each frame) or maxFrames have run; returns done().</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Scene.Frame(1f / 60f);
			}
			return done();
		}

		/// <summary>Destroys every object and clears scene state, time, Invoke and coroutine queues.</summary>
		public static void Reset() { Scene.Reset(); }

		/// <summary>Presses and releases a key (the Android back key is KeyCode.Escape): Input.GetKeyDown and GetKeyUp
		/// report it during the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.s_Pressed.Add(key); }

		/// <summary>Presses and releases a mouse button (0: a tap on the screen, the "Fire1" button): Input.GetMouseButton(Down/Up)
		/// and GetButton(Down)("Fire1") report it during the next frame only.</summary>
		public static void PressMouseButton(int button) { Input.s_MouseDownNext.Add(button); Input.s_MouseUpNext.Add(button); }

		/// <summary>Presses a mouse button and holds it: down in the next frame, held (GetMouseButton) until released.</summary>
		public static void HoldMouseButton(int button) { Input.s_MouseDownNext.Add(button); }

		/// <summary>Lets a held mouse button go: up (GetMouseButtonUp) in the next frame.</summary>
		public static void ReleaseMouseButton(int button) { Input.s_MouseUpNext.Add(button); }

		/// <summary>Clicks the immediate-mode GUI button (GUI.Button, GUILayout.Button) with this label: in the next
		/// frame's OnGUI the first such button answers true.</summary>
		public static void ClickGuiButton(string label) { GUI.s_ClickLabel = label; }

		/// <summary>Clicks the immediate-mode GUI at a point (GUI coordinates: from the top left): in the next frame's
		/// OnGUI the first GUI.Button whose place holds it answers true.</summary>
		public static void ClickGui(Vector2 point) { GUI.s_ClickPoint = point; }

		/// <summary>Moves the mouse (Input.mousePosition, in screen pixels) to the point.</summary>
		public static void MoveMouse(Vector3 position) { Input.mousePosition = position; }

		/// <summary>Sends OnApplicationPause(paused) to every live script, as the device does when the app goes to the background.</summary>
		public static void ApplicationPause(bool paused) { Scene.SendToAll("OnApplicationPause", paused); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static int renderedFrameCount { get { return frameCount; } }
		public static float timeSinceLevelLoad { get { return time - Scene.s_LevelLoadTime; } }
		private static float s_TimeScale = 1f;
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		public bool isDone { get { return m_IsDone; } }
		/// <summary>1 when done; a scene load held back by allowSceneActivation = false stays at 0.9, as in Unity.</summary>
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Kind { NextFrame, Seconds, Child, EndOfFrame, Fixed, Poll }

		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal bool m_Done;
		internal Kind m_Kind;
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_YieldFrame;
		internal List<Coroutine> m_Waiters;

		internal Coroutine() { }

		/// <summary>Runs the routine to its next wait; a yielded coroutine that has already finished is no wait, as in
		/// Unity: the routine goes on at once.</summary>
		internal void Resume()
		{
			do
			{
				if (m_Done) return;
				bool more;
				try { more = m_Routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (m_Done) return;
				if (!more) { Finish(); return; }
			}
			while (SetWait(m_Routine.Current));
		}

		/// <summary>Sets what the routine waits for; true when it waits for nothing (a coroutine already finished).</summary>
		private bool SetWait(object y)
		{
			m_YieldFrame = Time.frameCount;
			m_Wait = y;
			m_Kind = Kind.NextFrame;
			if (y == null) return false;
			if (y is WaitForSeconds) { m_Kind = Kind.Seconds; m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds; return false; }
			if (y is WaitForEndOfFrame) { m_Kind = Kind.EndOfFrame; return false; }
			if (y is WaitForFixedUpdate) { m_Kind = Kind.Fixed; return false; }
			Coroutine c = y as Coroutine;
			if (c == null && y is IEnumerator && !(y is CustomYieldInstruction))
			{
				c = Scene.StartCoroutine(m_Owner, (IEnumerator)y, null);
				if (m_Done) return false;
			}
			if (c != null)
			{
				if (c.m_Done) return true;
				if (c.m_Waiters == null) c.m_Waiters = new List<Coroutine>();
				c.m_Waiters.Add(this);
				m_Kind = Kind.Child;
				return false;
			}
			if (y is AsyncOperation || y is WWW || y is CustomYieldInstruction) { m_Kind = Kind.Poll; }
			return false;
		}

		internal bool Ready()
		{
			if (Time.frameCount <= m_YieldFrame) return false;
			switch (m_Kind)
			{
				case Kind.NextFrame: return true;
				case Kind.Seconds: return Time.time >= m_WaitUntil;
				case Kind.Poll:
					if (m_Wait is AsyncOperation) return ((AsyncOperation)m_Wait).isDone;
					if (m_Wait is WWW) return ((WWW)m_Wait).isDone;
					return !((CustomYieldInstruction)m_Wait).keepWaiting;
				default: return false;
			}
		}

		internal void Finish()
		{
			m_Done = true;
			if (m_Waiters == null) return;
			List<Coroutine> waiters = m_Waiters;
			m_Waiters = null;
			foreach (Coroutine w in waiters)
			{
				if (!w.m_Done && w.m_Kind == Kind.Child && !w.m_Owner.m_Destroyed) { w.m_Kind = Kind.NextFrame; w.Resume(); }
			}
		}
	}

	/// <summary>Finds the messages of a script type by reflection, public or not, declared on it or inherited.</summary>
	internal sealed class Messages
	{
		private static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();
		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnGUI;

		public static Messages For(Type t)
		{
			Messages m;
			if (s_Cache.TryGetValue(t, out m)) return m;
			m = new Messages();
			m.Awake = Find(t, "Awake");
			m.OnEnable = Find(t, "OnEnable");
			m.Start = Find(t, "Start");
			m.Update = Find(t, "Update");
			m.LateUpdate = Find(t, "LateUpdate");
			m.FixedUpdate = Find(t, "FixedUpdate");
			m.OnDisable = Find(t, "OnDisable");
			m.OnDestroy = Find(t, "OnDestroy");
			m.OnGUI = Find(t, "OnGUI");
			s_Cache[t] = m;
			return m;
		}

		private static MethodInfo Find(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.ContainsGenericParameters) return mi;
				}
			}
			return null;
		}

		/// <summary>A method called by name with an optional argument (SendMessage, StartCoroutine(string), Invoke).</summary>
		public static MethodInfo Find(Type t, string name, object value)
		{
			MethodInfo zero = null;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.ContainsGenericParameters) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value))) return mi;
					if (ps.Length == 0 && zero == null) zero = mi;
				}
			}
			return zero;
		}
	}

	/// <summary>The scene and the player loop behind StandIn.</summary>
	internal static class Scene
	{
		private sealed class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Due; public float Rate; public bool Cancelled; }
		private sealed class DestroyEntry { public Object Target; public float Due; }
		private sealed class LoadEntry { public string Name; public int Index; public bool Additive; public AsyncOperation Op; }

		private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		private static readonly List<DestroyEntry> s_Destroys = new List<DestroyEntry>();
		private static readonly List<LoadEntry> s_Loads = new List<LoadEntry>();
		internal static float s_LevelLoadTime;
		internal static string s_LoadedLevelName = string.Empty;
		internal static int s_LoadedLevel = -1;
		private static bool s_InFrame;
		internal static int s_BuildingAssets;

		internal static void Register(GameObject go) { s_GameObjects.Add(go); }
		internal static void RegisterComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) s_Behaviours.Add(mb);
		}
		internal static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (GameObject go in s_GameObjects.ToArray()) if (!go.m_Destroyed) yield return go;
		}
		internal static void QueueStart(MonoBehaviour mb) { mb.m_StartQueued = true; s_StartQueue.Add(mb); }

		internal static object Call(MonoBehaviour mb, MethodInfo m, params object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(mb, args != null && args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return null;
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				MethodInfo m = Messages.Find(mb.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
			}
			return any;
		}

		internal static void SendToAll(string methodName, object value)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
				MethodInfo m = Messages.Find(mb.GetType(), methodName, value);
				if (m != null) Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Routine = routine, m_Owner = owner, m_MethodName = methodName };
			s_Coroutines.Add(c);
			c.Resume();
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Coroutines) if (c.m_Owner == (object)owner && c.m_Routine == routine) c.m_Done = true;
		}
		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_Owner == (object)owner) routine.m_Done = true;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (c.m_Owner == (object)owner && (methodName == null || c.m_MethodName == methodName)) c.m_Done = true;
			}
		}

		private static void RunCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
				if (ready(c)) c.Resume();
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes) if (e.Owner == (object)owner && (method == null || e.Method == method)) e.Cancelled = true;
			s_Invokes.RemoveAll(e => e.Cancelled);
		}
		private static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Cancelled) continue;
				if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
				if (Time.time < e.Due) continue;
				if (e.Rate > 0f) e.Due += e.Rate; else e.Cancelled = true;
				MethodInfo m = Messages.Find(e.Owner.GetType(), e.Method, null);
				if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called."); continue; }
				Call(e.Owner, m);
			}
			s_Invokes.RemoveAll(e => e.Cancelled);
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj.m_DestroyQueued && t > 0f) return;
			obj.m_DestroyQueued = true;
			s_Destroys.Add(new DestroyEntry { Target = obj, Due = Time.time + t });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform) { DestroyGameObject(c.gameObject); return; }
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.OnDestroyInternal();
		}

		private static void DestroyGameObject(GameObject go)
		{
			Transform parent = go.m_Transform.m_Parent;
			DestroyTree(go);
			if ((object)parent != null) parent.m_Children.Remove(go.m_Transform);
		}

		private static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
			go.m_Destroyed = true;
			s_GameObjects.Remove(go);
		}

		private static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, Messages.For(mb.GetType()).OnDisable); }
				StopCoroutines(mb, null);
				if (mb.m_Awoken) Call(mb, Messages.For(mb.GetType()).OnDestroy);
				CancelInvoke(mb, null);
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		private static void RunDestroys()
		{
			foreach (DestroyEntry e in s_Destroys.ToArray())
			{
				if (Time.time >= e.Due) { s_Destroys.Remove(e); DestroyNow(e.Target); }
			}
		}

		// ---- scenes ----

		internal static AsyncOperation QueueLoad(string name, int index, bool additive)
		{
			LoadEntry e = new LoadEntry { Name = name, Index = index, Additive = additive, Op = new AsyncOperation() };
			s_Loads.Add(e);
			return e.Op;
		}

		internal static bool IsLoading { get { return s_Loads.Count > 0; } }

		private static void RunLoads()
		{
			while (s_Loads.Count > 0)
			{
				LoadEntry e = s_Loads[0];
				if (!e.Op.allowSceneActivation) { e.Op.m_Progress = 0.9f; break; }
				s_Loads.RemoveAt(0);
				string name = e.Name;
				int index = e.Index;
				if (name == null) name = index >= 0 && index < StandIn.SceneNames.Count ? StandIn.SceneNames[index] : index.ToString();
				else index = StandIn.SceneNames.IndexOf(name);
				if (!e.Additive)
				{
					foreach (GameObject go in s_GameObjects.ToArray())
					{
						if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
					}
					s_LoadedLevelName = name;
					s_LoadedLevel = index;
					s_LevelLoadTime = Time.time;
				}
				Action builder;
				if (StandIn.SceneBuilders.TryGetValue(name, out builder))
				{
					try { builder(); }
					catch (Exception ex) { Debug.LogException(ex); }
				}
				else Debug.Log("Scene '" + name + "' is not written in the stand-in; it loads empty.");
				e.Op.m_IsDone = true;
			}
		}

		// ---- the frame ----

		internal static void Frame(float dt)
		{
			if (s_InFrame) throw new InvalidOperationException("StandIn.Frame called from inside a frame.");
			s_InFrame = true;
			try
			{
				RunLoads();
				Time.unscaledDeltaTime = dt;
				Time.unscaledTime += dt;
				Time.realtimeSinceStartup += dt;
				Time.deltaTime = dt * Time.timeScale;
				Time.time += Time.deltaTime;
				Time.frameCount++;
				Input.BeginFrame();

				RunStarts();
				MonoBehaviour[] all = s_Behaviours.ToArray();
				foreach (MonoBehaviour mb in all) if (Updatable(mb)) Call(mb, Messages.For(mb.GetType()).FixedUpdate);
				RunCoroutines(c => c.m_Kind == Coroutine.Kind.Fixed && Time.frameCount > c.m_YieldFrame);
				foreach (MonoBehaviour mb in all) if (Updatable(mb)) Call(mb, Messages.For(mb.GetType()).Update);
				Animator.SendEvents();
				RunInvokes();
				WWW.WaitForPending(StandIn.HttpWaitMilliseconds);
				RunCoroutines(c => c.Ready());
				RunStarts();
				foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (Updatable(mb)) Call(mb, Messages.For(mb.GetType()).LateUpdate);
				foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (Updatable(mb) && mb.enabled) Call(mb, Messages.For(mb.GetType()).OnGUI);
				GUI.EndFrame();
				RunCoroutines(c => c.m_Kind == Coroutine.Kind.EndOfFrame);
				RunDestroys();
			}
			finally { s_InFrame = false; Input.EndFrame(); }
		}

		private static bool Updatable(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Started && mb.m_EnableCalled;
		}

		private static void RunStarts()
		{
			for (int pass = 0; pass < 16 && s_StartQueue.Count > 0; pass++)
			{
				MonoBehaviour[] queue = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (MonoBehaviour mb in queue)
				{
					mb.m_StartQueued = false;
					if (mb.m_Destroyed || mb.m_Started || !mb.m_EnableCalled) continue;
					mb.m_Started = true;
					IEnumerator e = Call(mb, Messages.For(mb.GetType()).Start) as IEnumerator;
					if (e != null && !mb.m_Destroyed) StartCoroutine(mb, e, "Start");
				}
			}
		}

		internal static void Reset()
		{
			s_Loads.Clear();
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null) DestroyNow(go);
			}
			foreach (GameObject go in s_GameObjects.ToArray()) DestroyNow(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_StartQueue.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
			s_LevelLoadTime = 0f;
			s_BuildingAssets = 0;
			s_LoadedLevelName = string.Empty;
			s_LoadedLevel = -1;
			Time.deltaTime = 0f;
			Time.time = 0f;
			Time.unscaledDeltaTime = 0f;
			Time.unscaledTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Reset();
			GUI.s_ClickLabel = null;
			GUI.s_ClickPoint = null;
			StandIn.QuitRequested = false;
			PlayerPrefs.Forget();
			Resources.Forget();
		}
	}
}
