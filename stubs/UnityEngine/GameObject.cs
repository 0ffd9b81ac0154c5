// Stand-in for the Unity engine (UnityEngine.GameObject): a named object with a Transform and components,
// active state driving OnEnable/OnDisable, tags and layers, component lookup, Find, SendMessage/BroadcastMessage.
// The prefabs are not here: a prefab is a blank object that a StandIn.ResourceBuilders builder makes. For objects
// made by such a builder, their clones and the objects put under them (blank prefab parts):
// - GetComponent(Type)/<T>() of a concrete engine or plug-in component class (UnityEngine,
//   Assembly-CSharp-firstpass: widgets, panels, colliders...) that the part lacks adds a blank one and returns it,
//   as a real prefab would carry it; so does GetComponentInChildren that finds none;
// - the game's own classes are found only where they were put, so searches for a screen stay exact, except on
//   the copy (Instantiate, NGUITools.AddChild) of a blank part that holds no game class (a prefab field's blank
//   object: it held the prefab of the class asked for, a screen too; a list's row, by GetComponentInChildren too), and where a component of the part or of one above it in the prefab asks: there the game class is added too,
//   handed first to StandIn.BlankPartWirer (the Player fills its serialized fields), then woken; a game class for
//   which StandIn.FoundOnlyWherePut answers true (the screens) is never added so elsewhere, and GetComponentInParent looks
//   above for what is there before it asks so.
// Scene objects (not from a prefab) answer exactly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsAsset;
		// made by a StandIn.ResourceBuilders builder (a blank prefab), or a clone of one
		internal bool m_FromPrefab;
		// the root of a copy of a blank prefab part that held no game class
		internal bool m_BlankCopy;
		// the game's method that made that copy
		internal System.Reflection.MethodBase m_Maker;
		private int m_Layer;
		private string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (Scene.s_BuildingAssets > 0) { m_IsAsset = true; m_FromPrefab = true; }
			else Scene.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		// for Instantiate: no Transform yet, not registered
		private GameObject(bool raw) { }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf || m_IsAsset) return false;
				Transform p = m_Transform != null ? m_Transform.m_Parent : null;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}
		// active along its parents, also for a prefab built by StandIn.ResourceBuilders (component lookups in a prefab
		// see its active parts, as in Unity)
		internal bool ActiveInTree
		{
			get
			{
				if (!m_ActiveSelf) return false;
				Transform p = m_Transform != null ? m_Transform.m_Parent : null;
				return (object)p == null || p.gameObject.ActiveInTree;
			}
		}
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public int layer
		{
			get { return m_Layer; }
			set { if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); else m_Layer = value; }
		}
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was == now) return;
			if (now) ActivateTree(); else DeactivateTree();
		}

		internal void ActivateTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed && activeInHierarchy) mb.Activate();
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				if (!child.m_Destroyed) child.gameObject.ActivateTree();
			}
		}

		internal void DeactivateTree()
		{
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed) mb.Deactivate();
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				if (!child.m_Destroyed && child.gameObject.m_ActiveSelf) child.gameObject.DeactivateTree();
			}
		}

		internal GameObject CloneTree(Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(true);
			go.name = name;
			go.m_Layer = m_Layer;
			go.m_Tag = m_Tag;
			go.m_ActiveSelf = m_ActiveSelf;
			go.m_FromPrefab = m_FromPrefab;
			go.hideFlags = hideFlags;
			map[this] = go;
			foreach (Component c in m_Components)
			{
				if (c.m_Destroyed) continue;
				Component copy;
				if (c is Transform)
				{
					Transform t = new Transform();
					t.localPosition = m_Transform.localPosition;
					t.localRotation = m_Transform.localRotation;
					t.localScale = m_Transform.localScale;
					go.m_Transform = t;
					copy = t;
				}
				else
				{
					copy = c.CloneComponent();
				}
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			Scene.Register(go);
			foreach (Component copy in go.m_Components) Scene.RegisterComponent(copy);
			foreach (Transform child in m_Transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject childCopy = child.gameObject.CloneTree(map);
				childCopy.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return go;
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>Adds the component whose class is named (engine or game class; the name, or the full name).</summary>
		[Obsolete("GameObject.AddComponent with string argument has been deprecated. Use GameObject.AddComponent<T>() instead.")]
		public Component AddComponent(string className)
		{
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(className, false);
				if (t == null)
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type c in types) if (c != null && c.Name == className && typeof(Component).IsAssignableFrom(c)) { t = c; break; }
				}
				if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return AddComponent(t);
			}
			Debug.LogError("AddComponent: no component class named " + className);
			return null;
		}

		public Component AddComponent(Type componentType) { return AddComponent(componentType, null); }

		// beforeActivate runs on the new component before its Awake/OnEnable (a blank prefab part's wiring)
		private Component AddComponent(Type componentType, Action<Component> beforeActivate)
		{
			if (componentType == typeof(Transform)) return m_Transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			FillSerialized(c, 0);
			m_Components.Add(c);
			if (!m_IsAsset) Scene.RegisterComponent(c);
			if (beforeActivate != null) beforeActivate(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && activeInHierarchy) mb.Activate();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			// a blank prefab's part answers with a blank component of the class asked for
			if (InBlankPrefab && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !m_Destroyed)
			{
				// a part's collider is a box (what NGUI's widgets and buttons carry)
				if (IsEngineOrPlugin(type)) return AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type, null);
				// the copy of a prefab field's blank object, asked by the code that made it: the field held the prefab of
				// the class asked for, a screen too
				if (m_BlankCopy && (object)m_Maker != null && m_Maker == GameCaller()) return AddComponent(type, StandIn.BlankPartWirer);
				if (StandIn.FoundOnlyWherePut != null && StandIn.FoundOnlyWherePut(type)) return null;
				if (m_BlankCopy)
				{
					// a list's row that its list has placed and shown stays shown with its row class
					bool shown = m_ActiveSelf;
					Component row = AddComponent(type, StandIn.BlankPartWirer);
					if (shown && !m_ActiveSelf) SetActive(true);
					return row;
				}
				if (AskedByOwnComponent()) return AddComponent(type, StandIn.BlankPartWirer);
			}
			return null;
		}

		private static bool IsEngineOrPlugin(Type type)
		{
			string asm = type.Assembly.GetName().Name;
			return asm == "UnityEngine" || asm == "Assembly-CSharp-firstpass";
		}

		/// <summary>The first method on the stack outside the engine and plug-in stand-ins (for a lambda or an iterator,
		/// the class's method that holds it is not told apart: the compiler-made method is answered).</summary>
		internal static System.Reflection.MethodBase GameCaller()
		{
			System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(1, false);
			for (int i = 0; i < trace.FrameCount; i++)
			{
				System.Reflection.MethodBase method = trace.GetFrame(i).GetMethod();
				if (method != null && method.DeclaringType != null && !IsEngineOrPlugin(method.DeclaringType)) return method;
			}
			return null;
		}

		/// <summary>The lookup comes from the code of a component on this object or one above it in the prefab (a
		/// prefab's part asking for its own sibling, a screen or its nested part class for its part's), not from a search
		/// over other objects.</summary>
		private bool AskedByOwnComponent()
		{
			System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(2, false);
			for (int i = 0; i < trace.FrameCount; i++)
			{
				System.Reflection.MethodBase method = trace.GetFrame(i).GetMethod();
				Type caller = method != null ? method.DeclaringType : null;
				if (caller == null || caller.Assembly == typeof(GameObject).Assembly) continue;
				// lambdas and iterators stand in compiler-made classes nested in the caller's class, and a component's
				// parts (its nested plain classes) ask on its behalf
				while (caller.IsNested && !typeof(Component).IsAssignableFrom(caller)) caller = caller.DeclaringType;
				for (Transform t = m_Transform; (object)t != null && t.gameObject.InBlankPrefab; t = t.m_Parent)
				{
					foreach (Component c in t.gameObject.m_Components) if (!c.m_Destroyed && caller.IsInstanceOfType(c)) return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>A blank prefab part: made by a builder (or under one) and holding no game class.</summary>
		internal bool IsBlankPart
		{
			get
			{
				if (!InBlankPrefab) return false;
				foreach (Component c in m_Components) if (!c.m_Destroyed && !IsEngineOrPlugin(c.GetType())) return false;
				return true;
			}
		}

		/// <summary>This object or one above it was made by a StandIn.ResourceBuilders builder (or is a clone of one).</summary>
		internal bool InBlankPrefab
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if ((object)t.m_GameObject != null && t.m_GameObject.m_FromPrefab) return true;
				}
				return false;
			}
		}
		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return (object)c == null ? default(T) : (T)(object)c;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			}
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components) if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> list, bool firstOnly)
		{
			if (!includeInactive && !ActiveInTree) return;
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) { list.Add(c); if (firstOnly) return; }
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				child.gameObject.CollectInChildren(type, includeInactive, list, firstOnly);
				if (firstOnly && list.Count > 0) return;
			}
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, true);
			if (list.Count > 0) return list[0];
			// a blank prefab part answers with a blank engine or plug-in component of its own (see GetComponent)
			if (InBlankPrefab && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !m_Destroyed && IsEngineOrPlugin(type))
				return AddComponent(type, null);
			// the copy of a blank part answers as GetComponent does (a list's row holds the row class asked for)
			if (m_BlankCopy) return GetComponent(type);
			return null;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component c = GetComponentInChildren(typeof(T), includeInactive);
			return (object)c == null ? default(T) : (T)(object)c;
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, false);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, false);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
			return result;
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			result.AddRange(GetComponentsInChildren<T>(includeInactive));
		}
		public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren<T>(false, result); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.gameObject.ActiveInTree) continue;
				foreach (Component c in t.gameObject.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			// none above: a blank prefab part answers as GetComponent does
			return ActiveInTree ? GetComponent(type) : null;
		}
		public T GetComponentInParent<T>()
		{
			Component c = GetComponentInParent(typeof(T));
			return (object)c == null ? default(T) : (T)(object)c;
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Scene.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		private bool Broadcast(string methodName, object parameter)
		{
			bool any = Scene.SendMessageTo(this, methodName, parameter);
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				if (!child.m_Destroyed) any |= child.gameObject.Broadcast(methodName, parameter);
			}
			return any;
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name[0] == '/';
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Scene.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = (object)t != null && t.name == parts[i];
				}
				if (ok && rooted && (object)t.m_Parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Scene.AllGameObjects()) if (go.activeInHierarchy && go.m_Tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Scene.AllGameObjects()) if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
