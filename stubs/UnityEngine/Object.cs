// Stand-in for the Unity engine (UnityEngine.Object): names, the implicit bool and == null of a destroyed object,
// Instantiate (copies a GameObject tree with its components and their fields), Destroy (at the end of the frame),
// DontDestroyOnLoad and FindObject(s)OfType over the live scene (an array of the type asked for). A new component or ScriptableObject gets what Unity's
// serializer gives its serialized fields: empty arrays and lists, new [Serializable] objects (FillSerialized).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		private static int s_NextInstanceID = 1;
		private int m_InstanceID;
		private string m_Name = string.Empty;
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;

		public Object() { m_InstanceID = s_NextInstanceID++; }

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { Object o = other as Object; if ((object)o == null && other != null) return false; return this == o; }
		public override int GetHashCode() { return m_InstanceID; }

		private static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn && yn) return (object)x == null || (object)y == null || ReferenceEquals(x, y);
			if (xn || yn) return false;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Scene.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			Scene.DestroyNow(obj);
		}

		internal virtual void OnDestroyInternal() { m_Destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null) { Component c = target as Component; if ((object)c != null) go = c.gameObject; }
			if ((object)go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in Scene.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
				foreach (Component c in go.m_Components)
				{
					if (!IsNull(c) && type.IsInstanceOfType(c)) list.Add(c);
				}
			}
			// as in Unity, the array is of the type asked for (callers cast it: "as WaveManager[]")
			if (!typeof(Object).IsAssignableFrom(type)) return list.ToArray();
			Object[] result = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(result);
			return result;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original) { return CloneObject(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return CloneObject(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return CloneObject(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)CloneObject(original, null, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)CloneObject(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)CloneObject(original, parent, false, Vector3.zero, Quaternion.identity); }

		private static Object CloneObject(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp != null) go = comp.gameObject;
			if ((object)go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.InitClone(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool blankPart = go.IsBlankPart;
			GameObject clone = go.CloneTree(map);
			clone.name = go.name + "(Clone)";
			clone.m_BlankCopy = blankPart;
			if (blankPart) clone.m_Maker = GameObject.GameCaller();
			Transform t = clone.transform;
			if ((object)parent != null) t.SetParent(parent, false);
			if (place) { t.position = position; t.rotation = rotation; }
			foreach (Object copy in map.Values) RemapFields(copy, map);
			clone.ActivateTree();
			if ((object)comp != null) return map[comp];
			return clone;
		}

		internal void InitClone(Object original)
		{
			m_InstanceID = s_NextInstanceID++;
			m_Destroyed = false;
			m_DestroyQueued = false;
			AfterClone();
		}

		/// <summary>Engine types copy the collections they hold, so a copy does not share them with its original.</summary>
		internal virtual void AfterClone() { }

		private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] UserFields(Type type)
		{
			FieldInfo[] fields;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out fields)) return fields;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						list.Add(f);
					}
				}
				fields = list.ToArray();
				s_Fields[type] = fields;
			}
			return fields;
		}

		// The copy's fields: each field is copied (shallow), and references to objects inside the copied tree point
		// to the copies. As in Unity, what Unity never serializes is not carried over: delegate fields and
		// [NonSerialized] fields keep the values a newly constructed component has. Arrays, lists, sets and
		// dictionaries are copied, and [Serializable] objects of the game's own types are copied field by field
		// (as Unity copies them by value), so a copy shares no collection with its original.
		private static void RemapFields(Object copy, Dictionary<Object, Object> map)
		{
			if (copy is Transform || copy is GameObject) return;
			Object fresh = null;
			foreach (FieldInfo f in UserFields(copy.GetType()))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
				{
					if ((object)fresh == null)
					{
						try { fresh = (Object)Activator.CreateInstance(copy.GetType(), true); }
						catch (MissingMethodException) { continue; }
					}
					f.SetValue(copy, f.GetValue(fresh));
					continue;
				}
				object v = f.GetValue(copy);
				if (v == null) continue;
				object nv = CopyValue(v, map, 0);
				if (!ReferenceEquals(nv, v)) f.SetValue(copy, nv);
			}
		}

		private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		private static bool IsGameSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
			string asm = t.Assembly.GetName().Name;
			return t.Assembly != typeof(object).Assembly && !asm.StartsWith("System", StringComparison.Ordinal) && asm != "UnityEngine";
		}

		private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : v; }
			if (v is string) return v;
			Type vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum) return v;
			Array arr = v as Array;
			if (arr != null)
			{
				if (arr.Rank != 1) return arr.Clone();
				Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (vt.IsGenericType)
			{
				Type def = vt.GetGenericTypeDefinition();
				if (def == typeof(List<>))
				{
					IList src = (IList)v;
					IList copy = (IList)Activator.CreateInstance(vt, src.Count);
					foreach (object item in src) copy.Add(CopyValue(item, map, depth + 1));
					return copy;
				}
				if (def == typeof(Dictionary<,>) || def == typeof(HashSet<>) || def == typeof(Queue<>)) return Activator.CreateInstance(vt, v);
				if (def == typeof(Stack<>))
				{
					// a stack built from its items bottom first keeps their order
					Array items = (Array)vt.GetMethod("ToArray").Invoke(v, null);
					Array.Reverse(items);
					return Activator.CreateInstance(vt, items);
				}
				return v;
			}
			if (depth < 7 && IsGameSerializable(vt))
			{
				object copy = s_MemberwiseClone.Invoke(v, null);
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object fv = f.GetValue(copy);
						if (fv == null) continue;
						object nv = CopyValue(fv, map, depth + 1);
						if (!ReferenceEquals(nv, fv)) f.SetValue(copy, nv);
					}
				}
				return copy;
			}
			return v;
		}

		// A new component or asset (AddComponent, ScriptableObject.CreateInstance) gets what Unity's serializer gives
		// its serialized fields (public or [SerializeField]): a string left null becomes "", an array left null an empty array, a List a new
		// list, a [Serializable] object of the game's own types a new one, filled in turn.
		internal static void FillSerialized(object target, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(target);
					if (v != null)
					{
						if (depth < 7 && !ft.IsValueType && IsGameSerializable(v.GetType())) FillSerialized(v, depth + 1);
						continue;
					}
					if (ft == typeof(string))
						f.SetValue(target, string.Empty);
					else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializedType(ft.GetElementType()))
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSerializedType(ft.GetGenericArguments()[0]))
						f.SetValue(target, Activator.CreateInstance(ft));
					else if (depth < 7 && !ft.IsAbstract && IsGameSerializable(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object nv = Activator.CreateInstance(ft, true);
						FillSerialized(nv, depth + 1);
						f.SetValue(target, nv);
					}
				}
			}
		}

		private static bool IsSerializedType(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == typeof(Object).Assembly) || IsGameSerializable(t);
		}
	}
}
