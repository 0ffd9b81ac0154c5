using System;

namespace Share
{
	/// <summary>
	/// More of a held crystal, as its callers read it: its level (the plant/dungeon number it
	/// was made with), its rarity, the weapon materials it gives and its production times under
	/// the names of the plant screens.
	/// </summary>
	public partial class CrystalParameterInformation
	{
		/// <summary>the format of the production times the plant screens show</summary>
		public static string[] timeFormat { get { return TIME_SPAN_FORMATS; } }

		/// <summary>a production's length (the solo time of a ProductTime)</summary>
		public class ProductDuration
		{
			public TimeSpan ProductTime;
			public TimeSpan productRequiredTime { get { return ProductTime; } }

			public ProductDuration(ProductTime time)
			{
				ProductTime = (time != null) ? time.Time : TimeSpan.Zero;
			}
		}

		/// <summary>the crystal's level</summary>
		public int level { get { return this.noPlant; } }
		public int ࣆ { get { return this.noPlant; } }
		public int dur { get { return WeaponMaterialCount; } }
		/// <summary>the crystal's guardian number</summary>
		public int exp { get { return this._defenseGuardianNo; } }
		public int ࡥ { get { return this._defenseGuardianNo; } }

		// the uid under more names
		public int uniqueID { get { return this._noCrystal; } }
		public int nServerUId { get { return this._noCrystal; } }
		public int nUId { get { return this._noCrystal; } }
		public int pmid { get { return this._noCrystal; } }
		public int nCrystalSID { get { return this.noPlant; } }

		public ITEM_TYPE itemType { get { return ITEM_TYPE.CRYSTAL; } }

		/// <summary>the crystal's rarity (its guardian's crystal master row; N when none)</summary>
		public RARITY Rarity
		{
			get
			{
				CrystalData.CrystalParam param = CrystalData.SafeGetCrystalParam(this._defenseGuardianNo);
				return (param != null) ? param.Rarity : RARITY.N;
			}
		}

		/// <summary>how many weapon materials the crystal gives at its level</summary>
		public int WeaponMaterialCount
		{
			get
			{
				CrystalData.WeaponMaterialSelectCountParam param = CrystalData.SafeGetWeaponMaterialCountParam(this.noPlant);
				return (param != null) ? param.Count : 0;
			}
		}

		/// <summary>the crystal's guardian</summary>
		public GuardianInformation m_GuardianInfo { get { return DefenseGuardianInfo; } }

		/// <summary>the crystal's name: its guardian's, with its level</summary>
		public string str_Name
		{
			get
			{
				GuardianInformation guardian = DefenseGuardianInfo;
				return string.Format("{0}の結晶（Lv{1}）", (guardian != null) ? guardian.Name : string.Empty, level);
			}
		}

		public string name { get { return str_Name; } }

		// the production times: a guardian (the browsing time) and weapon materials (the help time)
		public ProductTime guardianProductTime { get { return BrowsingProductTime; } }
		public ProductTime weaponProductMaterialTime { get { return HelpProductTime; } }
		public ProductDuration Data { get { return new ProductDuration(BrowsingProductTime); } }
		public ProductDuration ProductWeaponMaterialTime { get { return new ProductDuration(HelpProductTime); } }
		public ProductDuration productWeapon { get { return new ProductDuration(HelpProductTime); } }

		public partial class ProductTime
		{
			public TimeSpan startTime { get { return Time; } }
			public TimeSpan limitTime { get { return HelpTime; } }
		}
	}
}
