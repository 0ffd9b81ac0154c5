using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Downloads of contents outside the resource list (the raid screens' asset bundles).
	/// </summary>
	public class SharePlus
	{
		private static readonly SharePlus _instance = new SharePlus();

		public static SharePlus _Sgl { get { return _instance; } }

		/// <summary>
		/// Starts the download of the asset bundle at uri; the caller yields on the WWW and reads
		/// its assetBundle, then disposes it.
		/// </summary>
		public WWW GetAssetBundle(string uri)
		{
			return new WWW(uri);
		}
	}
}
