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

		#endregion



		#region INSTANCE PROPERTIES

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
			assetBundle.Unload (true);
		}

		#endregion
	}
}
