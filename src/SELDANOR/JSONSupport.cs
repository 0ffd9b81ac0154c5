using System;
using System.Collections.Generic;
using System.Globalization;

namespace SELDANOR
{
	/// <summary>
	/// Base of the server-answer wrappers: holds one decoded JSON object (a Dictionary of
	/// string to object, numbers as long or double, arrays as List of object) and reads typed
	/// values from it. The subclasses name the held dictionary dictionary, _dictionary,
	/// hash, dic, node or plainDictionary: all of them are this one object.
	/// A missing key or a null value reads as 0, false, null or an empty string's null.
	/// The static readers take a path: keys joined by '/' walk into nested objects.
	/// </summary>
	public class JSONSupport
	{
		Dictionary<string, object> m_dictionary;

		public JSONSupport()
		{
		}

		public JSONSupport(Dictionary<string, object> dic)
		{
			m_dictionary = dic;
		}

		protected Dictionary<string, object> dictionary { get { return m_dictionary; } set { m_dictionary = value; } }
		protected Dictionary<string, object> _dictionary { get { return m_dictionary; } set { m_dictionary = value; } }
		protected Dictionary<string, object> hash { get { return m_dictionary; } set { m_dictionary = value; } }
		protected Dictionary<string, object> dic { get { return m_dictionary; } set { m_dictionary = value; } }
		protected Dictionary<string, object> node { get { return m_dictionary; } set { m_dictionary = value; } }
		protected Dictionary<string, object> jsonData { get { return m_dictionary; } set { m_dictionary = value; } }
		protected Dictionary<string, object> plainDictionary { get { return m_dictionary; } set { m_dictionary = value; } }

		public Dictionary<string, object> getDictionary()
		{
			return m_dictionary;
		}

		/// <summary>The held object as JSON text.</summary>
		public override string ToString()
		{
			return MiniJSON.Json.Serialize(m_dictionary);
		}

		public int getInt(string name)
		{
			return getInt(m_dictionary, name);
		}

		public long getLong(string name)
		{
			return getLong(m_dictionary, name);
		}

		public double getDouble(string name)
		{
			return getDouble(m_dictionary, name);
		}

		public float getFloat(string name)
		{
			return getFloat(m_dictionary, name);
		}

		public bool getBool(string name)
		{
			return getBool(m_dictionary, name);
		}

		public string getString(string name)
		{
			return getString(m_dictionary, name);
		}

		public List<object> getList(string name)
		{
			return getList(m_dictionary, name);
		}

		/// <summary>The idx-th element of the named list, as an object; null when there is none.</summary>
		public Dictionary<string, object> getListItem(string name, int idx)
		{
			List<object> list = getList(name);
			if (list == null || idx < 0 || idx >= list.Count)
			{
				return null;
			}
			return list[idx] as Dictionary<string, object>;
		}

		/// <summary>Stores value, or null when value is 0 (the server reads null as an empty slot).</summary>
		protected void setZeroToNull(string name, long value)
		{
			m_dictionary[name] = (value == 0) ? null : (object)value;
		}

		static object find(Dictionary<string, object> dic, string path)
		{
			if (dic == null || path == null)
			{
				return null;
			}
			object value;
			if (dic.TryGetValue(path, out value))
			{
				return value;
			}
			string[] keys = path.Split('/');
			if (keys.Length < 2)
			{
				return null;
			}
			object node = dic;
			foreach (string key in keys)
			{
				Dictionary<string, object> d = node as Dictionary<string, object>;
				if (d == null || !d.TryGetValue(key, out node))
				{
					return null;
				}
			}
			return node;
		}

		public static double getDouble(Dictionary<string, object> dic, string path)
		{
			object value = find(dic, path);
			if (value == null)
			{
				return 0.0;
			}
			string s = value as string;
			if (s != null)
			{
				double d;
				return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
			}
			if (value is bool)
			{
				return (bool)value ? 1.0 : 0.0;
			}
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		public static float getFloat(Dictionary<string, object> dic, string path)
		{
			return (float)getDouble(dic, path);
		}

		public static long getLong(Dictionary<string, object> dic, string path)
		{
			object value = find(dic, path);
			if (value == null)
			{
				return 0;
			}
			if (value is double || value is float || value is decimal)
			{
				return (long)Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			string s = value as string;
			if (s != null)
			{
				long l;
				if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
				{
					return l;
				}
				return (long)getDouble(dic, path);
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}

		public static int getInt(Dictionary<string, object> dic, string path)
		{
			return (int)getLong(dic, path);
		}

		/// <summary>true for JSON true, a non-zero number or the text "true"/"1".</summary>
		public static bool getBool(Dictionary<string, object> dic, string path)
		{
			object value = find(dic, path);
			if (value == null)
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			string s = value as string;
			if (s != null)
			{
				return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
			}
			return getDouble(dic, path) != 0.0;
		}

		public static string getString(Dictionary<string, object> dic, string path)
		{
			object value = find(dic, path);
			if (value == null)
			{
				return null;
			}
			if (value is double)
			{
				return ((double)value).ToString(CultureInfo.InvariantCulture);
			}
			return value.ToString();
		}

		public static List<object> getList(Dictionary<string, object> dic, string path)
		{
			return find(dic, path) as List<object>;
		}
	}
}
