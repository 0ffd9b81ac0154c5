// Stand-in for the Unity engine's Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable).
// There is no Java here: the few Android calls the scripts make are answered by a small stand-in device
// (the activity, a connected Wi-Fi network, the clipboard); any other call logs its name and answers the default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string m_ClassName;
		internal readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

		/// <summary>The text last put on the stand-in clipboard.</summary>
		internal static string s_Clipboard;

		/// <summary>
		/// The arguments are ignored and no Java object is made, unlike Unity, which calls the Java
		/// constructor with them.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		public void Dispose() { }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Convert<ReturnType>(Invoke(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { InvokeStatic(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Convert<ReturnType>(InvokeStatic(methodName, args)); }
		/// <summary>
		/// Fields live in a local dictionary, so an unset one reads as the default, where Unity
		/// reads the Java field.
		/// </summary>
		public FieldType Get<FieldType>(string fieldName) { object v; m_State.TryGetValue(fieldName, out v); return Convert<FieldType>(v); }
		public void Set<FieldType>(string fieldName, FieldType val) { m_State[fieldName] = val; }
		public FieldType GetStatic<FieldType>(string fieldName) { return Convert<FieldType>(StaticField(fieldName)); }

		private static T Convert<T>(object v) { return v is T ? (T)v : default(T); }

		private object StaticField(string fieldName)
		{
			if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return new AndroidJavaObject("android.app.Activity");
			// An unknown static field logs and gives null here, where Unity throws an
			// AndroidJavaException.
			Debug.Log("AndroidJava stand-in: no static field " + m_ClassName + "." + fieldName);
			return null;
		}

		private object InvokeStatic(string methodName, object[] args)
		{
			if (m_ClassName == "android.content.ClipData" && methodName == "newPlainText")
			{
				AndroidJavaObject clip = new AndroidJavaObject("android.content.ClipData");
				clip.m_State["text"] = args.Length > 1 ? args[1] : null;
				return clip;
			}
			Debug.Log("AndroidJava stand-in: no static method " + m_ClassName + "." + methodName);
			return null;
		}

		private object Invoke(string methodName, object[] args)
		{
			switch (m_ClassName + "." + methodName)
			{
				case "android.app.Activity.runOnUiThread":
					AndroidJavaRunnable run = args.Length > 0 ? args[0] as AndroidJavaRunnable : null;
					if (run != null) run();
					return null;
				case "android.app.Activity.getSystemService":
					string service = args.Length > 0 ? args[0] as string : null;
					if (service == "connectivity") return new AndroidJavaObject("android.net.ConnectivityManager");
					if (service == "clipboard") return new AndroidJavaObject("android.content.ClipboardManager");
					break;
				case "android.net.ConnectivityManager.getActiveNetworkInfo":
					return new AndroidJavaObject("android.net.NetworkInfo");
				case "android.net.NetworkInfo.isConnected":
					return true;
				case "android.net.NetworkInfo.getType":
					return 1; // TYPE_WIFI
				case "android.content.ClipboardManager.setPrimaryClip":
					AndroidJavaObject c = args.Length > 0 ? args[0] as AndroidJavaObject : null;
					s_Clipboard = c == null ? null : c.Get<string>("text");
					return null;
			}
			Debug.Log("AndroidJava stand-in: no method " + m_ClassName + "." + methodName);
			return null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
