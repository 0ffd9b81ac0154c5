using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Holds two textures together with the bundle they came from, so all three can be freed as
	/// one.
	/// </summary>
	public class TroopsImageTextures
	{
		#region INSTANCE VARIABLES

		private AssetBundle assetBundle = null;

		private Texture2D _tex = null;

		private Texture2D _sleeve = null;

		#endregion



		#region CONSTRUCTOR

		public TroopsImageTextures (AssetBundle assetBundle, Texture2D tex, Texture2D sleeve)
		{
			this.assetBundle = assetBundle;
			this.tex = tex;
			this.sleeve = sleeve;
		}

		// The loader fills a new one in as it decodes the image.
		public TroopsImageTextures ()
		{
		}

		#endregion



		#region INSTANCE PROPERTIES

		// The main (colour) texture and the alpha texture under the names the callers use.
		public Texture2D texture {
			get { return tex; }
			set { tex = value; }
		}



		public Sprite sprite { get; set; }

		public Texture2D tex {
			get { return _tex; }

			private set { _tex = value; }
		}

		public Texture2D sleeve {
			get { return _sleeve; }

			private set { _sleeve = value; }
		}

		#endregion



		#region INSTANCE METHODS

		public void Unload ()
		{
			// Passing true also unloads objects loaded from the bundle, which leaves tex and
			// sleeve unusable afterwards.
			// One filled in by the loader holds no bundle: the loader has already unloaded it.
			if (assetBundle != null)
				assetBundle.Unload (true);
		}

		#endregion
	}
}
