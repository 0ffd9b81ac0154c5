using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Where a downloaded image bundle lies, by its contents key: Image["Troops/12"].GetName("Troops/12")
	/// is the URL of troops image 12 in the troops image folder, which TroopsImageLoader loads with WWW.
	/// </summary>
	public static class AssetHash
	{
		public static readonly ImageTable Image = new ImageTable();

		public class ImageTable
		{
			public BundleName this[string contentsKey] {
				get { return new BundleName(); }
			}
		}

		public class BundleName
		{
			public string GetName(string contentsKey)
			{
				// "Troops/12" -> <troops image folder>12.unity3d
				string name = contentsKey.Substring(contentsKey.LastIndexOf('/') + 1);
				return SharePathManager.Instance.GetTroopsImgPath() + name + ".unity3d";
			}
		}
	}
}
