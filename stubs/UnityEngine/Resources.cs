// Stand-in for the Unity engine (UnityEngine.Resources, AssetBundle and their requests): the game's assets are not here.
// Every load logs the path and answers as for a missing asset: null, an empty array, or an empty bundle. A load of an
// asset from its own making (a ScriptableObject constructor that loads itself) answers null, as Unity refuses it.
// A bundle that WWW fetched (AssetBundle.Blank: the art is not here) is blank: its loads of an art type (texture,
// sprite, text, clip, material) give a blank placeholder of that type, its main asset a blank texture; a load of
// another type (Object, a prefab) gives null, so callers take their own fallback.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>There is no download cache here: nothing to clean.</summary>
	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public static class Resources
	{
		private static void Missing(string what, string path) { Debug.Log("Resources." + what + ": not in the stand-in: " + path); }

		private static readonly Dictionary<string, Object> s_Built = new Dictionary<string, Object>();

		/// <summary>The paths whose builders are running: a load of one of them from its own building (a ScriptableObject
		/// constructor that loads its asset) answers null, as Unity refuses a load from such a constructor.</summary>
		private static readonly HashSet<string> s_Building = new HashSet<string>();

		private static readonly Dictionary<string, Func<Object>> s_BuiltBy = new Dictionary<string, Func<Object>>();

		internal static void Forget() { s_Built.Clear(); s_BuiltBy.Clear(); s_Building.Clear(); }

		/// <summary>The asset a builder in StandIn.ResourceBuilders makes for the path (built once per builder; GameObjects
		/// built there are prefabs, outside the scene), or null (logged) when nothing is written for it.</summary>
		private static Object Find(string path, Type type, string what)
		{
			Object asset;
			Func<Object> builder;
			StandIn.ResourceBuilders.TryGetValue(path, out builder);
			Func<Object> madeBy;
			// an asset is made again when its builder was replaced (a test's own master data) or it was destroyed
			if (!s_Built.TryGetValue(path, out asset) || asset == null || !s_BuiltBy.TryGetValue(path, out madeBy) || madeBy != builder)
			{
				if (builder == null) { Missing(what, path); return null; }
				if (!s_Building.Add(path)) { Debug.LogError("Resources." + what + " is not allowed while its asset is made (from its constructor): " + path); return null; }
				Scene.s_BuildingAssets++;
				try { asset = builder(); }
				finally { Scene.s_BuildingAssets--; s_Building.Remove(path); }
				s_Built[path] = asset;
				s_BuiltBy[path] = builder;
			}
			if (type == null || type.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject;
			if ((object)go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		public static Object Load(string path) { return Find(path, null, "Load"); }
		public static Object Load(string path, Type systemTypeInstance) { return Find(path, systemTypeInstance, "Load"); }
		public static T Load<T>(string path) where T : Object { return Find(path, typeof(T), "Load") as T; }
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { m_IsDone = true, m_Asset = Find(path, null, "LoadAsync") }; }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_IsDone = true, m_Asset = Find(path, type, "LoadAsync") }; }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { m_IsDone = true, m_Asset = Find(path, typeof(T), "LoadAsync") }; }
		public static Object[] LoadAll(string path) { Missing("LoadAll", path); return new Object[0]; }
		public static Object[] LoadAll(string path, Type systemTypeInstance) { Missing("LoadAll", path); return new Object[0]; }
		public static T[] LoadAll<T>(string path) where T : Object { Missing("LoadAll", path); return new T[0]; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true }; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
		public string error { get { return null; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle { get { return m_Bundle; } }
	}

	/// <summary>The stand-in reads no asset bundle: opening one from a file or from bytes logs it and gives null,
	/// as Unity does for bytes that are not a bundle (callers then fall back to Resources).</summary>
	public sealed class AssetBundle : Object
	{
		private AssetBundle() { }

		/// <summary>A blank bundle (art that is not here): see the top of this file.</summary>
		internal static AssetBundle Blank(string url) { Log("WWW", url + " (a blank bundle)"); return new AssetBundle { name = url, m_Blank = true }; }

		private bool m_Blank;

		/// <summary>The blank placeholder of an art type that a blank bundle answers with (null for other types or a bundle that is not blank).</summary>
		private Object Placeholder(string name, Type type)
		{
			if (!m_Blank || type == null) return null;
			Object blank = null;
			if (type == typeof(Texture2D) || type == typeof(Texture)) blank = new Texture2D(2, 2);
			else if (type == typeof(Sprite)) blank = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero, 100f);
			else if (type == typeof(TextAsset)) blank = new TextAsset();
			else if (type == typeof(AudioClip)) blank = new AudioClip();
			else if (type == typeof(Material)) blank = new Material((Shader)null);
			if (blank != null) blank.name = name;
			return blank;
		}

		private static void Log(string what, string path) { Debug.Log("AssetBundle." + what + ": not in the stand-in: " + path); }

		public static AssetBundle CreateFromFile(string path) { Log("CreateFromFile", path); return null; }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			Log("CreateFromMemory", (binary == null ? 0 : binary.Length) + " bytes");
			return new AssetBundleCreateRequest { m_IsDone = true };
		}
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			Log("CreateFromMemoryImmediate", (binary == null ? 0 : binary.Length) + " bytes");
			return null;
		}
		public static AssetBundle LoadFromMemory(byte[] binary) { return CreateFromMemoryImmediate(binary); }

		public Object mainAsset { get { return Placeholder(name, typeof(Texture2D)); } }
		public bool isStreamedSceneAssetBundle { get { return false; } }
		public bool Contains(string name) { return false; }
		public Object Load(string name) { Log("Load", name); return null; }
		public Object Load(string name, Type type) { Log("Load", name); return Placeholder(name, type); }
		public Object LoadAsset(string name) { Log("LoadAsset", name); return null; }
		public Object LoadAsset(string name, Type type) { Log("LoadAsset", name); return Placeholder(name, type); }
		public T LoadAsset<T>(string name) where T : Object { Log("LoadAsset", name); return Placeholder(name, typeof(T)) as T; }
		public AssetBundleRequest LoadAsync(string name, Type type) { Log("LoadAsync", name); return new AssetBundleRequest { m_IsDone = true, m_Asset = Placeholder(name, type) }; }
		public AssetBundleRequest LoadAssetAsync(string name) { Log("LoadAssetAsync", name); return new AssetBundleRequest { m_IsDone = true }; }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { Log("LoadAssetAsync", name); return new AssetBundleRequest { m_IsDone = true, m_Asset = Placeholder(name, type) }; }
		public Object[] LoadAll() { return new Object[0]; }
		public Object[] LoadAll(Type type) { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}
}
