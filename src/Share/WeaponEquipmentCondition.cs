/*
 * Holds one weapon equipment condition as a kind plus an int value. The constructors map an
 * element or attack icon to the ELEMENT or ATTACK_TYPE kind, or to NONE when NONE is passed, and
 * store the enum as an int. A troops type always gives TROOPS_TYPE. IsSatisfy compares the stored
 * int with the matching troops field, and any other kind passes.
 */
using System;


namespace Share
{
	/// <summary>
	/// 武器装備条件カテゴリー
	/// </summary>
	[System.Serializable]
	public class WeaponEquipmentCondition
	{
		[UnityEngine.SerializeField]
		private WEAPON_CONDITION_TYPE type;
		[UnityEngine.SerializeField]
		private int condition;


		/// <summary>
		/// コンストラクター
		/// </summary>
		public WeaponEquipmentCondition()
		{
			// A NONE condition leaves the value at 0 and passes every troop in IsSatisfy.
			type = WEAPON_CONDITION_TYPE.NONE;
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		public WeaponEquipmentCondition(ELEMENT_TYPE cond)
		{
			// ELEMENT_TYPE.NONE gives a NONE condition that checks nothing, not an element check
			// for NONE.
			if(cond == ELEMENT_TYPE.NONE)
			{
				type = WEAPON_CONDITION_TYPE.NONE;
			}
			else
			{
				type = WEAPON_CONDITION_TYPE.ELEMENT;
				condition = (int)cond;
			}
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		public WeaponEquipmentCondition(ATTACK_ICON_TYPE cond)
		{
			if(cond == ATTACK_ICON_TYPE.NONE)
			{
				type = WEAPON_CONDITION_TYPE.NONE;
			}
			else
			{
				type = WEAPON_CONDITION_TYPE.ATTACK_TYPE;
				condition = (int)cond;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WeaponEquipmentCondition(TROOPS_TYPE cond)
		{
			// No NONE check here, unlike the other constructors, so every troops type becomes a
			// TROOPS_TYPE condition.
			this.type = WEAPON_CONDITION_TYPE.TROOPS_TYPE;
			this.condition = (int)cond;
		}


		/// <summary>内部データ</summary>
		public WEAPON_CONDITION_TYPE TypeEnum { get { return this.type; } }
		/// <summary>内部データ</summary>
		public int Condition { get { return this.condition; } }


		/// <summary>
		/// 項目が満足しているか
		/// </summary>
		/// <param name="troopsInfo"></param>
		/// <returns></returns>
		public bool IsSatisfy(TroopsInformation troopsInfo)
		{
			switch(this.TypeEnum)
			{
				case WEAPON_CONDITION_TYPE.ELEMENT:
					// The element and attack type come from PLVMaster, while the troops type below
					// comes from Detail.
					return this.Condition == (int)troopsInfo.PLVMaster.ElementType;
				case WEAPON_CONDITION_TYPE.ATTACK_TYPE:
					return this.Condition == (int)troopsInfo.PLVMaster.AttackType;
				case WEAPON_CONDITION_TYPE.TROOPS_TYPE:
					return this.Condition == (int)troopsInfo.Detail.TroopsType;
			}

			// NONE and any kind not listed above return true.
			return true;
		}
	}
}
