/*
 * Shadows UnityEngine.Debug from the global namespace, so unqualified Debug calls in this code
 * resolve here. Each method forwards to Unity only when IsEnable returns true, and because it
 * returns false, all logging, breaks and line drawing are dropped.
 */
using UnityEngine;
using System.Diagnostics;

public static class Debug
{
	#region ## Debug-Management

	public static void Break()
	{
		if (IsEnable())
		{
			UnityEngine.Debug.Break();
		}
	}

	/// <summary>
	/// The message is turned into a string and cut to its first 256 characters; null goes on as
	/// null.
	/// </summary>
	public static void Log(object message)
	{
		if (IsEnable())
		{
			string text = null;
			if(message!=null)
			{
				text = message.ToString();
				if(256<text.Length)
				{
					text = text.Substring(0, 256);
				}
			}
			UnityEngine.Debug.Log(text);
		}
	}

	/// <summary>
	/// Cut to 256 characters in the same way as Log.
	/// </summary>
	public static void LogError(object message)
	{
		if (IsEnable())
		{
			string text = null;
			if(message!=null)
			{
				text = message.ToString();
				if(256<text.Length)
				{
					text = text.Substring(0, 256);
				}
			}
			UnityEngine.Debug.LogError(text);
		}
	}

	/// <summary>
	/// Unlike the one-argument form, the message passes through untruncated.
	/// </summary>
	public static void LogError(object message, Object context)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.LogError(message, context);
		}
	}

	public static void LogWarning(object message)
	{
		if (IsEnable())
		{
			string text = null;
			if(message!=null)
			{
				text = message.ToString();
				if(256<text.Length)
				{
					text = text.Substring(0, 256);
				}
			}
			UnityEngine.Debug.LogWarning(text);
		}
	}
	
	public static void LogWarning(object message, Object context)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.LogWarning(message,context);
		}
	}

	public static void Log(object message, Object context)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.Log(message,context);
		}
	}

	public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
		}
	}

	public static void LogException(System.Exception exception)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.LogException(exception);
		}
	}

	public static void LogException(System.Exception ex,Object obj)
	{
		if (IsEnable())
		{
			UnityEngine.Debug.LogException(ex,obj);
		}
	}

	/// <summary>
	/// Single switch for every wrapper above.
	/// </summary>
	private static bool IsEnable()
	{
		return false;
	}

	#endregion
}
