using System;

namespace Share
{
	/// <summary>
	/// More of a held crystal: its level (the plant/dungeon number it
	/// was made with), its rarity, the weapon materials it gives and its production times under
	/// the names of the plant screens.
	/// </summary>
	public partial class CrystalParameterInformation
	{
		/// <summary>a production's length (the solo time of a ProductTime)</summary>
		public class ProductDuration
		{
			public TimeSpan ProductTime;

			public ProductDuration(ProductTime time)
			{
				ProductTime = (time != null) ? time.Time : TimeSpan.Zero;
			}
		}

		public ITEM_TYPE itemType { get { return ITEM_TYPE.CRYSTAL; } }

		/// <summary>the crystal as the sale names it: its server uIdx (NoCrystal is the local id GetRefIndex gave it) and its level</summary>
		public long nServerUId { get { return TelretiaOnlineProc.GetuIdx(this._noCrystal, TelretiaOnlineProc.uIdxType.ITEM); } }
		public int nCrystalSID { get { return this.noPlant; } }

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

		/// <summary>the crystal's name: its guardian's, with its level</summary>
		public string str_Name
		{
			get
			{
				GuardianInformation guardian = DefenseGuardianInfo;
				return string.Format("{0}の結晶（Lv{1}）", (guardian != null) ? guardian.Name : string.Empty, NoPlant);
			}
		}

		// the production times: a guardian (the browsing time) and weapon materials (the help time)
		public ProductDuration Data { get { return new ProductDuration(BrowsingProductTime); } }
		public ProductDuration ProductWeaponMaterialTime { get { return new ProductDuration(HelpProductTime); } }
		public ProductDuration productWeapon { get { return new ProductDuration(HelpProductTime); } }
	}
}
