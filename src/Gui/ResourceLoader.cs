using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Starts loading a file shipped with the app (under the streaming assets folder) by its
	/// path there; the caller yields on the WWW and reads texture or bytes from it.
	/// </summary>
	public static class ResourceLoader
	{
		public static WWW Load(string path)
		{
			return new WWW("file://" + Application.streamingAssetsPath + "/" + path);
		}
	}
}
