/*
 * Holds the player's saved state as a MonoBehaviour made of serializable groups: basic stats,
 * barracks, defense, plant and item store. Its read-only properties give shortcuts into the
 * barracks and defense groups. The nested Mini types are compact copies of Share.TroopsData and
 * Share.GuardianData, built by their static Convert and ConvertArray methods. Start and Update
 * have empty bodies.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public partial class PlayerData : MonoBehaviour {

	public DefaultSettingProperties		DefaultSetting;
	public bool							IsSavedData;

	public PlayerBasicProperties		PlayerProperties;

	public PlayerBarracksProperties		BarracksProperties;

	public PlayerDefenseProperties		DefenseProperties;

	public PlayerPlantProperties		PlantProperties;

	public PlayerItemStoreProperties	ItemStoreProperties;

	/// <summary>
	/// 部隊データ
	/// </summary>
	public TroopsDataMini[] TroopsDataSet
	{
		// The barracks and defense shortcuts dereference their group directly and throw if it is
		// null; only DefenseInfo checks for null.
		get { return this.BarracksProperties.TroopsDataSet; }
	}

	/// <summary>
	/// 編成しているパーティデータ
	/// </summary>
	public Share.TroopsPartyInformation[] TroopsPartyInfos
	{
		get { return this.BarracksProperties.TroopsPartyInfos; }
	}

	/// <summary>
	/// 編成しているパーティデータ
	/// </summary>
	public int MainPartyIndex
	{
		get { return this.BarracksProperties.MainPartyIndex; }
	}

	/// <summary>
	/// 編成している守護神データ
	/// </summary>
	public GuardianDataMini[] GuardianDataSet
	{
		get { return this.DefenseProperties.GuardianDataSet; }
	}

	/// <summary>
	/// 編成している守護神データ
	/// </summary>
	public Share.DefenseInformation DefenseInfo
	{
		get
		{
			// Returns the first DefenseInfos entry, or null when the defense group is null or the
			// array is null or empty; the first entry may itself be null.
			Share.DefenseInformation[] defenseInfos = null;
			if(this.DefenseProperties != null)
			{
				defenseInfos = this.DefenseProperties.DefenseInfos;
			}
			if(defenseInfos != null && defenseInfos.Length > 0)
			{
				return defenseInfos.FirstOrDefault();
			}

			return null;
		}
	}

	// Use this for initialization
	void Start() {
	
	}
	
	// Update is called once per frame
	void Update() {
	
	}

	[Serializable]
	public class DefaultSettingProperties
	{
		public PlayerBasicProperties	PlayerBasic;
		public int						TotalExpIntValue;
		public int						PopulationIntValue = 1000000;
	}

	[Serializable]
	public class PlayerBasicProperties
	{
		public int		Uid;

		public string	PlayerName;
		public string	Comment;
		//地域付き製品版仕様対応
		public Share.AREA	LivingArea;
		public Share.AREA	HomeTownArea;
		/// <summary>
		/// Unity's Range attribute only limits the Inspector slider; values assigned in code are
		/// not clamped.
		/// </summary>
		[Range(1, 999)]
		public int		KingdomRank = 1;
		[Range(1, 900)]
		public int		MaxTroopsNum = 40;
		[Range(1, 900)]
		public int		MaxItemyStoreNum = 30;
		[Range(1, 900)]
		public int		MaxGuardianNum = 3;
		public long		FameExp;
        public long     Population;
        public int		Gold;
		public int		VsMedalNum;
		public int		NonFreeJewel;
		public int		FreeJewel;
		public int		FriendPoint;
		public int		Year = -1;
		public int		Month = -1;
		public bool     IsRegistedBirth;
		public int      PurchasedAmount;
		

		/// <summary>
		/// Each get builds a new instance, so callers may change the result without affecting
		/// others. Uid, currencies, exp and the area fields keep their type defaults.
		/// </summary>
		public static PlayerBasicProperties createFirstPlayerData
		{
			get
			{
				return new PlayerBasicProperties()
				{
					PlayerName = CommonData.DEFAULT_PLAYER_NAME,
					Comment = string.Empty,
					KingdomRank = 1,
					MaxTroopsNum = CommonData.INIT_PLAYER_TROOPSMAX,
					MaxItemyStoreNum = CommonData.INIT_PLAYER_ITEMSTOREMAX,
					MaxGuardianNum = CommonData.INIT_PLAYER_GUARDIANMAX,
					Year = -1,
					Month = -1,
				};
			}
		}

	}

	[Serializable]
	public class FactoryBasicProperties
	{
		public long		CompleteTime;
		public int		Level = 1;
	}

	[Serializable]
	public partial class TroopsDataMini
	{
		#region Server Data

		public int		Uid;

		public bool		IsLock;

		public int		TroopsNo;
		public int		Level;
		public int		Exp;
		public int		LimitExceedCount;
		public int		SpecialAttackLevel;
		public int		WeaponNo;
		public string	AvailabilityTime;		// 使用期限

		public int		BasePopulation;			//必要人口
		public int		AttackUp;
		public int		UsePopulationUp;
		public int		SortieGaugeUp;
		public int		BasePopulationUp;
		public int		ComboUp;

		#endregion

		/// <summary>
		/// A null member gives null. WeaponNo stays 0 when there is no weapon or its number is not
		/// positive. AvailabilityTime is the ReceiveDate text from ToString, so its format follows
		/// the current culture. BasePopulation and the Up fields are not set and remain 0.
		/// </summary>
		public static TroopsDataMini Convert(Share.TroopsData member)
		{
			if(member == null)
			{
				return null;
			}

			var troopsPara = member;
			int weaponNo = 0;
			var weapon = member.WeaponPara;
			if(weapon != null && weapon.WeaponNo > 0)
			{
				weaponNo = weapon.WeaponNo;
			}
			return new TroopsDataMini()
			{
				Uid = member.UID,
				IsLock = member.IsLock,
				TroopsNo = (troopsPara != null) ? troopsPara.TroopsNo : 0,
				Level = member.Level,
				Exp = member.Exp,
				LimitExceedCount = member.LimitExceedCount,
				SpecialAttackLevel = member.SkillLevel,
				WeaponNo = weaponNo,
				AvailabilityTime = member.ReceiveDate.ToString(),
			};
		}

		public static TroopsDataMini[] ConvertArray(Share.TroopsData[] members)
		{
			var array = members;
			if(array != null && array.Length > 0)
			{
				// Null or empty input returns null, not an empty array; null elements become null
				// entries, so three inputs with a null middle give mini, null, mini.
				return Enumerable.Range(0, array.Length).Select(n => Convert(array[n])).ToArray();
			}
			return null;
		}
	}

	[Serializable]
	public class GuardianDataMini
	{
		#region Server Data

		public int		Uid;

		public bool		IsLock;

		public int		GuardianNo;
		public AdditionalParameter	AdditionalParam;
		public int[]	SkillNos;
		public string	AvailabilityTime;		// 使用期限

		public GuardianDataMini()
		{
			// Ensures that a default-constructed instance has a non-null AdditionalParam and four
			// zeroed skill slots. Convert then replaces both through its object initializer.
			AdditionalParam = new AdditionalParameter();
			SkillNos = new int[4];
		}

		#endregion

		public static GuardianDataMini Convert(Share.GuardianData member)
		{
			if(member == null)
			{
				return null;
			}

			var guardianNo = member.GuardianNo;
			var guardianPara = member.GuardianParameter;
			var addParam = new AdditionalParameter();
			addParam.Hp = guardianPara.CurrentHp;
			addParam.Attack = guardianPara.CurrenAttack;
			// The int cast truncates toward zero, so a cool time of 12.9 is stored as 12.
			addParam.Speed = (int)guardianPara.CurrentSkillCoolTime;
			return new GuardianDataMini()
			{
				Uid = member.UID,
				IsLock = guardianPara.IsLock,
				GuardianNo = guardianNo,
				AdditionalParam = addParam,
				SkillNos = Enumerable.Range(0, 4).Select(n => guardianPara.GetSkillNo(n)).ToArray(),
				AvailabilityTime = member.UpdateExpireTime.ToString(),
			};
		}

		public static GuardianDataMini[] ConvertArray(Share.GuardianData[] members)
		{
			var array = members;
			if(array != null && array.Length > 0)
			{
				// Follows the same rule as TroopsDataMini.ConvertArray: null or empty input
				// returns null.
				return Enumerable.Range(0, array.Length).Select(n => Convert(array[n])).ToArray();
			}
			return null;
		}

		[Serializable]
		public class AdditionalParameter
		{
			public int		Hp;
			public int		Attack;
			public int		Speed;
		}
	}

	[Serializable]
	public class PlayerBarracksProperties
	{
		public FactoryBasicProperties	FactoryBasic;
		public TroopsDataMini[]			TroopsDataSet;
		public Share.TroopsPartyInformation[]		TroopsPartyInfos;
		public int						MainPartyIndex;
	}

	[Serializable]
	public class PlayerDefenseProperties
	{
		public FactoryBasicProperties	FactoryBasic;
		public GuardianDataMini[]		GuardianDataSet;
		public Share.DefenseInformation[]		DefenseInfos;
	}

	[Serializable]
	public class PlayerPlantProperties
	{
		public FactoryBasicProperties	FactoryBasic;
	}

	[Serializable]
	public class ItemSroreDataMini
	{
		public int		No;
		public int		Num;
	}

	[Serializable]
	public class CrystalSroreDataMini
	{
		public int		No;
		public int		Level;
	}

	[Serializable]
	public class PlayerItemStoreProperties
	{
		public List<ItemSroreDataMini>	WeaponStoreList;
		public List<ItemSroreDataMini>	WeaponMaterialStoreList;
		public List<ItemSroreDataMini>	EvolutionMaterialStoreList;

		public List<CrystalSroreDataMini>	CrystalStoreList;
		public DevelopCrystalSettingsProperties	DevelopCrystalSettings;

		public List<ItemSroreDataMini> GetItemStoreByItemType(Share.ITEM_TYPE itemType)
		{
			switch(itemType)
			{
			case Share.ITEM_TYPE.WEAPON:				return this.WeaponStoreList;
			case Share.ITEM_TYPE.WEAPON_MATERIAL:		return this.WeaponMaterialStoreList;
			case Share.ITEM_TYPE.EVOLUTION_MATERIAL:	return this.EvolutionMaterialStoreList;
			}

			// For any other item type, the result is a new empty list that is not attached to this
			// object, so anything added to it is lost. The three known types may return null if
			// their list field is unset.
			return new List<ItemSroreDataMini>();
		}

		[Serializable]
		public class DevelopCrystalSettingsProperties
		{
			public List<int>	Nos;
			public List<int>	Levels;
		}
	}

}
