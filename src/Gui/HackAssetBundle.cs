using System.Collections.Generic;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Asset bundles already loaded, kept by the address they stand for: RaidA_Info loads the
	/// background bundle and registers it under the raid's address before asking for that address.
	/// </summary>
	public class HackAssetBundle
	{
		private static readonly HackAssetBundle _instance = new HackAssetBundle();

		public static HackAssetBundle Instance { get { return _instance; } }

		private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

		/// <summary>Keeps bundle for path; a later call for the same path replaces it.</summary>
		public void AddPath(string path, AssetBundle bundle)
		{
			_bundles[path] = bundle;
		}
	}
}
