using System;
using System.Linq;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// レシピ情報
	/// </summary>
	[System.Serializable]
	public class WeaponRecipeParameterInformation
	{
		public const int ITEM_MATERIAL_MAX = 6;

		[SerializeField]
		private int _noWeapon;
		[SerializeField]
		private int[] _noItemMaterials;
		[SerializeField]
		private int crystalNo;
		[SerializeField]
		private int wood;

		[NonSerialized]
		private WeaponParameterInformation _weaponInfo;

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noWeapon"></param>
		/// <param name="noItemMaterials"></param>
		/// <param name="crystalNo"></param>
		/// <param name="wood"></param>
		public WeaponRecipeParameterInformation(int noWeapon, int[] noItemMaterials, int crystalNo, int wood)
		{
			this._noWeapon = noWeapon;

			// 素材が6未満だった場合、不足分は０で埋める
			this._noItemMaterials = new int[ITEM_MATERIAL_MAX]; // 素材は最大6つなので6で固定
			for(int i = 0; i < ITEM_MATERIAL_MAX && i < noItemMaterials.Length; i++)
			{
				this._noItemMaterials[i] = noItemMaterials[i];
			}
			this.crystalNo = crystalNo;
			this.wood = wood;
		}


		/// <summary>武器No</summary>
		public int NoWeapon { get { return this._noWeapon; } }
		/// <summary>使用する素材No</summary>
		public int[] NoItemMaterials { get { return this._noItemMaterials.Select(n => n).ToArray(); } }
		public int CrystalNo { get { return this.crystalNo; } }
		public int Wood { get { return this.wood; } }
		// other names the callers read these values under: GameDataHolder builds a recipe from
		// (weapon no, materials, production gold, barracks level), one recipe per weapon no
		public int ID { get { return this._noWeapon; } }
		public int Gold { get { return this.crystalNo; } }
		public int barracksLevel { get { return this.wood; } }
		/// <summary>武器情報(遅延読み込み)</summary>
		public WeaponParameterInformation WeaponInfo
		{
			get
			{
				// The cache is refreshed when it is empty or when it belongs to a different weapon
				// number. A lookup that returns null is retried on every access.
				if(_weaponInfo == null || _weaponInfo.NoWeapon != NoWeapon)
				{
					_weaponInfo = ShareItemDB.ItemDB.GetWeaponParamInfoByNo(NoWeapon);
				}
				return _weaponInfo;
			}
		}
	}
}
