/*
 * Holds one weapon record: number, names, description, type, element, rarity, advantage type,
 * success grade, model, map and group numbers, and an array of equipment conditions. The
 * constructor always builds exactly CONDITIONS_MAX_SIZE (2) conditions: missing ones become NONE
 * conditions and extra ones are dropped. Conditions refills a null array with NONE conditions, so
 * IsSatisfy and isNoCondition always get an array. IsSatisfy requires every condition to pass for
 * the given troop, and isNoCondition is true when all are NONE. ShortName falls back to the first
 * six characters of the name. Many getters return the same fields under other names.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Share
{
	/// <summary>
	/// 武器パラメータ情報
	/// </summary>
	[System.Serializable]
	public class WeaponParameterInformation
	{
		/// <summary>属性の上限数</summary>
		public const int CONDITIONS_MAX_SIZE = 2;
		

		[SerializeField]
		private int _noWeapon;
		[SerializeField]
		private string name;
		[SerializeField]
		private string shortName;
		[SerializeField]
		private string description;
		[SerializeField]
		private WEAPON_TYPE _type;
		[SerializeField]
		private ELEMENT_TYPE element;
		[SerializeField]
		private RARITY _rarity;
		[SerializeField]
		private WEAPON_ADVANTAGE_TYPE _adbantageType;
		[SerializeField]
		private SUCCESS_GRADE _grade;
		[SerializeField]
		private WeaponEquipmentCondition[] _conditions;
		[SerializeField]
		private int _modelNo;
		[SerializeField]
		private int _noMap;
		[SerializeField]
		private int groupNo;


		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noWeapon"></param>
		/// <param name="name"></param>
		/// <param name="description"></param>
		/// <param name="type"></param>
		/// <param name="rarity"></param>
		/// <param name="adbantageType"></param>
		/// <param name="grade"></param>
		/// <param name="modelNo"></param>
		/// <param name="noMap"></param>
		/// <param name="groupNo"></param>
		/// <param name="conditions"></param>
		/// <param name="element"></param>
		public WeaponParameterInformation(int noWeapon, string name, string description, WEAPON_TYPE type, RARITY rarity, WEAPON_ADVANTAGE_TYPE adbantageType, SUCCESS_GRADE grade, int modelNo, int noMap = 0, int groupNo = 0, WeaponEquipmentCondition[] conditions = null, ELEMENT_TYPE element = ELEMENT_TYPE.NONE)
		{
			_noWeapon = noWeapon;
			this.name = name;
			this.description = description;
			_type = type;
			this.element = element;
			_rarity = rarity;
			_adbantageType = adbantageType;
			_grade = grade;
			_modelNo = modelNo;
			_noMap = noMap;
			this.groupNo = groupNo;
			// With no conditions given, both slots end up holding NONE conditions.
			if(conditions == null)
			{
				_conditions = DefaultConditions();
				for(var i = 0 ; i < CONDITIONS_MAX_SIZE ; i++)
				{
					_conditions[i] = new WeaponEquipmentCondition();
				}
			}
			else
			{
				// The given array is fitted to two slots. Example: three conditions keep the first
				// two, and one condition fills the second slot with a new NONE condition.
				_conditions = new WeaponEquipmentCondition[CONDITIONS_MAX_SIZE];
				for(var i = 0 ; i < CONDITIONS_MAX_SIZE ; i++)
				{
					if(i < conditions.Length)
					{
						_conditions[i] = conditions[i];
					}
					else
					{
						_conditions[i] = new WeaponEquipmentCondition();
					}
				}
			}
		}


		/// <summary>武器固有ID</summary>
		public int NoWeapon { get { return this._noWeapon; } }
		// The callers read the weapon's number under these names too.
		public int WeaponNo { get { return this._noWeapon; } }
		public int weaponNo { get { return this._noWeapon; } }
		public int WeaponId { get { return this._noWeapon; } }
		public string weaponName { get { return this.name; } }
		public string sentence { get { return this.description; } }
		public WEAPON_TYPE SlotType { get { return this._type; } }
		public ELEMENT_TYPE weaponElement { get { return this.element; } }
		public ELEMENT_TYPE mainElementType { get { return this.element; } }
		public SUCCESS_GRADE weaponGrade { get { return this._grade; } }
		public RARITY rareKind { get { return this._rarity; } }
		/// <summary>
		/// The numeric value of the rarity enum.
		/// </summary>
		public int weaponRank { get { return (int)this._rarity; } }
		/// <summary>名前</summary>
		public string Name { get { return this.name; } }
		/// <summary>短い名前</summary>
		public string ShortName
		{
			get
			{
				// With no short name, the name is cut to at most six characters: "Longsword" gives
				// "Longsw" and "Axe" stays "Axe".
				if(string.IsNullOrEmpty(shortName))
				{
					int boundary = Mathf.Min(6, name.Length);
					return this.name.Substring(0, boundary);
				}

				return this.shortName;
			}
			// Setting null or an empty string brings the six-character fallback back.
			set { shortName = value; }
		}
		/// <summary>説明文</summary>
		public string Description { get { return this.description; } }
		/// <summary>武器種</summary>
		public WEAPON_TYPE Type { get { return this._type; } }
		/// <summary>属性</summary>
		public ELEMENT_TYPE Element { get { return this.element; } }
		/// <summary>レアリティ</summary>
		public RARITY Rarity { get { return this._rarity; } }
		/// <summary>相性の種類</summary>
		public WEAPON_ADVANTAGE_TYPE AdbantageType { get { return this._adbantageType; } }
		/// <summary>成功段階</summary>
		public SUCCESS_GRADE SuccessGrade { get { return this._grade; } }
		/// <summary>武器自体の必要装備条件カテゴリー[郡]</summary>
		public WeaponEquipmentCondition[] Conditions
		{
			get
			{
				// A null array is replaced on read by two NONE conditions and kept, so later reads
				// return the same array.
				if(this._conditions == null)
				{
					this._conditions = DefaultConditions();
				}

				return this._conditions;
			}
		}
		/// <summary>３Ｄモデル</summary>
		public int ModelNo { get { return this._modelNo; } }
		/// <summary>マップ番号</summary>
		public int NoMap { get { return this._noMap; } }
		/// <summary>進化系統</summary>
		public int GroupNo { get { return this.groupNo; } }


		/// <summary>
		/// 装備条件を確認
		/// </summary>
		/// <returns></returns>
		public bool IsSatisfy(TroopsInformation tInfo)
		{
			foreach(var cond in Conditions)
			{
				// Stops at the first failing condition; two NONE conditions always pass.
				if(!cond.IsSatisfy(tInfo)) return false;
			}
			return true;
		}

		/// <summary>
		/// 条件なしかを返す
		/// </summary>
		/// <returns></returns>
		public bool isNoCondition()
		{
			// True only when no slot holds a kind other than NONE.
			return this.Conditions.Any(cond => cond.TypeEnum != WEAPON_CONDITION_TYPE.NONE) == false;
		}

		/// <summary>
		/// 武器の属性条件の初期値を返す
		/// </summary>
		/// <returns></returns>
		private WeaponEquipmentCondition[] DefaultConditions()
		{
			// Builds new instances on every call, so no two weapons share condition objects.
			return Enumerable.Range(0 , CONDITIONS_MAX_SIZE).Select(n => new WeaponEquipmentCondition()).ToArray();
		}
	}
}
