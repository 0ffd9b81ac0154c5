/*
 * Holds one material record: number, name, description, rarity, item type, evolution subtype and
 * bonus text. The constructor that is called decides the item type. The weapon-material
 * constructor sets WEAPON_MATERIAL. The evolution constructor chains to it with empty bonus text,
 * then switches the type to EVOLUTION_MATERIAL and stores the subtype. Every field is set only at
 * construction, and several getters return the same fields under other names.
 */
using System;
using UnityEngine;


namespace Share
{
	/// <summary>
	/// 武器素材パラメータ情報
	/// </summary>
	[System.Serializable]
	public class ItemMaterialParameterInformation
	{
		[SerializeField]
		private int _noMaterial;
		[SerializeField]
		private string _name;
		[SerializeField]
		private string _description;
		[SerializeField]
		private RARITY _rarity;
		[SerializeField]
		private ITEM_TYPE _itemType;
		/// <summary>
		/// Left at the enum's default for weapon materials; only the evolution constructor sets it.
		/// </summary>
		[SerializeField]
		private EVOLUTION_MATERIAL_TYPE _evolutionType;
		[SerializeField]
		private string _BonusDesc;


		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noMaterial"></param>
		/// <param name="name"></param>
		/// <param name="description"></param>
		/// <param name="rarity"></param>
		/// <param name="bonusDesc"></param>
		public ItemMaterialParameterInformation(int noMaterial, string name, string description, RARITY rarity, string bonusDesc = "")
		{
			_noMaterial = noMaterial;
			_name = name;
			_description = description;
			_rarity = rarity;
			// Fixed to WEAPON_MATERIAL here; the evolution constructor overwrites it after this
			// body runs.
			_itemType = ITEM_TYPE.WEAPON_MATERIAL;
			_BonusDesc = bonusDesc;
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noMaterial"></param>
		/// <param name="name"></param>
		/// <param name="description"></param>
		/// <param name="rarity"></param>
		/// <param name="type"></param>
		public ItemMaterialParameterInformation(int noMaterial, string name, string description, RARITY rarity, EVOLUTION_MATERIAL_TYPE type)
			: this(noMaterial , name , description , rarity , string.Empty)
		{
			// Runs after the chained constructor, so it overrides the WEAPON_MATERIAL set there.
			_itemType = ITEM_TYPE.EVOLUTION_MATERIAL;
			_evolutionType = type;
		}


		/// <summary>素材ID</summary>
		public int NoMaterial { get { return this._noMaterial; } }
		/// <summary>名前</summary>
		public string Name { get { return this._name; } }
		/// <summary>説明文</summary>
		public string Description { get { return this._description; } }
		/// <summary>Rarity</summary>
		public RARITY Rarity { get { return this._rarity; } }
		/// <summary>アイテムタイプ</summary>
		public ITEM_TYPE ItemType { get { return this._itemType; } }
		public EVOLUTION_MATERIAL_TYPE EvolutionType { get { return this._evolutionType; } }
		// The callers read the material's number, rarity, name and type under these names too.
		public int materialNo { get { return this._noMaterial; } }
		public int MaterialNo { get { return this._noMaterial; } }
		public int MaterialID { get { return this._noMaterial; } }
		public int no { get { return this._noMaterial; } }
		public RARITY rarity { get { return this._rarity; } }
		public string name { get { return this._name; } }
		public ITEM_TYPE itemType { get { return this._itemType; } }
		public ITEM_TYPE type { get { return this._itemType; } }
		/// <summary>
		/// The numeric value of the rarity enum, cast from RARITY.
		/// </summary>
		public int rank { get { return (int)this._rarity; } }
		public string BonusDesc { get { return this._BonusDesc; } }
	}
}
