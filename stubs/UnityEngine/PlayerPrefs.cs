// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): keys kept in a file, playerprefs.txt, in StandIn.PlayerPrefsFolder.
// Each change is written through to the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public static class PlayerPrefs
	{
		private static readonly object s_Lock = new object();
		private static Dictionary<string, object> s_Values;
		private static string s_LoadedFrom;

		private static string FilePath { get { return Path.Combine(StandIn.PlayerPrefsFolder, "playerprefs.txt"); } }

		internal static void Forget() { lock (s_Lock) { s_Values = null; s_LoadedFrom = null; } }

		private static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values != null && s_LoadedFrom == path) return s_Values;
				s_Values = new Dictionary<string, object>();
				s_LoadedFrom = path;
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3) continue;
						string key = Unescape(parts[1]);
						string value = Unescape(parts[2]);
						switch (parts[0])
						{
							case "i": s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
							case "f": s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
							default: s_Values[key] = value; break;
						}
					}
				}
				return s_Values;
			}
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		private static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(StandIn.PlayerPrefsFolder);
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Each change rewrites the whole file at once. Unity instead keeps changes in memory and
		/// writes them to disk on Save or when the application quits.
		/// </summary>
		private static void Set(string key, object value) { lock (s_Lock) { Values[key] = value; Write(); } }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			lock (s_Lock) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			lock (s_Lock) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			lock (s_Lock) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		}

		public static bool HasKey(string key) { lock (s_Lock) { return Values.ContainsKey(key); } }
		public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) Write(); } }
		public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Write(); } }
		public static void Save() { lock (s_Lock) { Write(); } }
	}
}
