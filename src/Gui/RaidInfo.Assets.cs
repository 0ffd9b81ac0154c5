using UnityEngine;

namespace Gui
{
	/// <summary>
	/// What the raid views (RaidA_Info, RaidB_Info) load from the raid's asset bundle and the
	/// widgets they recolour or re-anchor.
	/// </summary>
	public abstract partial class RaidInfo
	{
		/// <summary>
		/// Sprites loaded from the raid's bundle: the boss name, then the boss and mission state
		/// pictures (which of them a view fills depends on the view).
		/// </summary>
		protected class AssetData
		{
			public Sprite mainTexture;
			public Sprite altTexture;
			public Sprite altTexture2;
			public Sprite altTexture3;
			public Sprite altTexture4;
		}

		[HeaderAttribute("アセットバンドル")]

		/// <summary>
		/// The raid's bundle file under content/raid/ on the cdn, without ".unity3d"
		/// </summary>
		[SerializeField]
		private string m_raidBundleName;

		// Sprite names in the raid's bundle.
		[SerializeField]
		protected string BossCommonStr;
		[SerializeField]
		protected string BossAStr;
		[SerializeField]
		protected string BossNameStr;
		[SerializeField]
		protected string TearDropStr;
		[SerializeField]
		protected string _missionStateBackground;
		[SerializeField]
		protected string _missionStateBar;
		[SerializeField]
		protected string _bossNameLabel;

		[HeaderAttribute("討伐完了・撃退で色を変える")]

		/// <summary>
		/// The mission tag, greyed with the mission state tween
		/// </summary>
		[SerializeField]
		protected UIWidget _missionTagPanel;

		/// <summary>
		/// The boss picture, greyed with the mission state tween
		/// </summary>
		[SerializeField]
		protected UIWidget _bossTexture;

		/// <summary>
		/// The panel of the mission information that holds the counter
		/// </summary>
		[SerializeField]
		protected GameObject _missionInfo;

		/// <summary>
		/// The background anchored to the counter
		/// </summary>
		[SerializeField]
		protected UIWidget _backGround;

		protected AssetData _assetData;
		protected AssetData _teardropAssetData;

		/// <summary>
		/// Address of the raid's asset bundle on the cdn.
		/// </summary>
		protected string raidWebUri
		{
			get { return Info._Sgl.GetStringValue("cdn_url") + "content/raid/" + this.m_raidBundleName + ".unity3d"; }
		}
	}
}
