// Stand-in for the Unity engine: Application (scene loading through StandIn.SceneBuilders, folders under
// StandIn.DataFolder, the platform of the Android player), Screen, Input (no touches, no keys), SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Application, Screen, Input and SystemInfo: level loads go to the Scene
	/// queue, and input comes only from what StandIn queues for the next frame.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Unknown = 42
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>The platform the stand-in reports (the game is built for Android).</summary>
		public static RuntimePlatform platform { get { return StandIn.Platform; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return StandIn.Version; } }
		/// <summary>
		/// Always Japanese in this stub, where Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static int targetFrameRate { get; set; } = -1;

		private static string Folder(string name)
		{
			string path = Path.Combine(StandIn.DataFolder, name);
			Directory.CreateDirectory(path);
			return path;
		}
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("data"); } }
		public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }

		/// <summary>
		/// Only logs the address in this stub; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit()
		{
			StandIn.QuitRequested = true;
			Scene.SendToAll("OnApplicationQuit", null);
		}

		public static string loadedLevelName { get { return Scene.s_LoadedLevelName; } }
		public static void LoadLevel(string name) { Scene.QueueLoad(name, -1, false); }
		public static void LoadLevel(int index) { Scene.QueueLoad(null, index, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Scene.QueueLoad(levelName, -1, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Scene.QueueLoad(null, index, false); }
		public static void LoadLevelAdditive(string name) { Scene.QueueLoad(name, -1, true); }
		public static void LoadLevelAdditive(int index) { Scene.QueueLoad(null, index, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Scene.QueueLoad(levelName, -1, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Scene.QueueLoad(null, index, true); }
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	/// <summary>
	/// Empty in this stub; Unity's class holds the NeverSleep and SystemSetting constants.
	/// </summary>
	public static class SleepTimeout
	{
	}

	public static class Screen
	{
		public static int width { get { return StandIn.ScreenWidth; } }
		public static int height { get { return StandIn.ScreenHeight; } }
		public static float dpi { get { return 320f; } }
		public static bool fullScreen { get; set; } = true;
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			StandIn.ScreenWidth = width;
			StandIn.ScreenHeight = height;
			fullScreen = fullscreen;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	/// <summary>No touches (the stand-in's screen is a mouse's): the mouse rests where StandIn.MoveMouse put it
	/// (the origin at first). A key is down (pressed and released) only in the frame after StandIn.PressKey. A mouse button
	/// (button 0 is the "Fire1" button) goes down in the frame after StandIn.HoldMouseButton and is held until the frame
	/// after StandIn.ReleaseMouseButton, where it goes up; StandIn.PressMouseButton (a tap) does both in one frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_ThisFrame = new HashSet<KeyCode>();
		// buttons to go down and up at the next frame, held now, and gone down, held and gone up in this frame
		internal static readonly HashSet<int> s_MouseDownNext = new HashSet<int>();
		internal static readonly HashSet<int> s_MouseUpNext = new HashSet<int>();
		internal static readonly HashSet<int> s_MouseHeld = new HashSet<int>();
		internal static readonly HashSet<int> s_MouseDown = new HashSet<int>();
		internal static readonly HashSet<int> s_MouseHeldThisFrame = new HashSet<int>();
		internal static readonly HashSet<int> s_MouseUp = new HashSet<int>();

		internal static void BeginFrame()
		{
			s_ThisFrame.Clear();
			s_ThisFrame.UnionWith(s_Pressed);
			s_Pressed.Clear();
			s_MouseDown.Clear();
			s_MouseDown.UnionWith(s_MouseDownNext);
			s_MouseDownNext.Clear();
			s_MouseUp.Clear();
			s_MouseUp.UnionWith(s_MouseUpNext);
			s_MouseUpNext.Clear();
			s_MouseHeld.UnionWith(s_MouseDown);
			s_MouseHeldThisFrame.Clear();
			s_MouseHeldThisFrame.UnionWith(s_MouseHeld);
			s_MouseHeld.ExceptWith(s_MouseUp);
		}

		internal static void EndFrame()
		{
			s_ThisFrame.Clear();
			s_MouseDown.Clear();
			s_MouseHeldThisFrame.Clear();
			s_MouseUp.Clear();
		}

		internal static void Reset()
		{
			s_Pressed.Clear();
			s_MouseDownNext.Clear();
			s_MouseUpNext.Clear();
			s_MouseHeld.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return s_MouseHeldThisFrame.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return s_MouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_MouseUp.Contains(button); }
		public static bool GetButton(string buttonName) { return buttonName == "Fire1" && GetMouseButton(0); }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetKeyDown(KeyCode key) { return s_ThisFrame.Contains(key); }
		/// <summary>
		/// True in the same frame as GetKeyDown in this stub, because a queued key is pressed and
		/// released at once; in Unity the release shows in a later frame.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return s_ThisFrame.Contains(key); }
		/// <summary>
		/// Always false in this stub, where Unity looks the key up by its name.
		/// </summary>
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(string name) { return false; }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static string deviceModel { get { return "Stand-in device"; } }
	}
}
