/*
 * Holds one crystal's data as serializable fields: a crystal number, a plant number, a defense
 * guardian number, a PERSONALITY value, weapon material numbers and two ProductTime records. The
 * getters for the guardian, the materials and the unlock level look records up in ShareDefenseDB,
 * ShareItemDB and ShareFactoryDB on every read and cache nothing, so those databases must be
 * loaded before these getters are used. ShortestProductTime takes the smaller solo time of the two
 * ProductTime records. ProductTimeText formats that time, and ProductTimeEX joins it with the
 * unlock level into a two-line text. SetProductTime replaces both records after construction.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;


namespace Share
{
	/// <summary>
	/// クリスタルパラメータ情報
	/// </summary>
	[System.Serializable]
	public partial class CrystalParameterInformation
	{
		[SerializeField]
		private int _noCrystal;
		[SerializeField]
		private int noPlant;
		[SerializeField]
		private int _defenseGuardianNo;
		/// <summary>
		/// This is a public field, so code can write it directly even though the Personality getter
		/// is read-only.
		/// </summary>
		[SerializeField]
		public PERSONALITY _Personality;
		[SerializeField]
		private int[] _noWeaponMaterials;
		[SerializeField]
		private ProductTime _browsingProductTime;
		[SerializeField]
		private ProductTime _helpProductTime;

		
		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noCrystal"></param>
		/// <param name="noPlant"></param>
		/// <param name="defenseGuardianNo"></param>
		/// <param name="personality"></param>
		/// <param name="noWeaponMaterials"></param>
		/// <param name="browsingProductTime">1人で研究した場合の研究時間</param>
		/// <param name="helpProductTime">他人と研究した場合の研究時間</param>
		public CrystalParameterInformation(int noCrystal, int noPlant, int defenseGuardianNo, PERSONALITY personality, int[] noWeaponMaterials, ProductTime browsingProductTime, ProductTime helpProductTime)
		{
			_noCrystal = noCrystal;
			this.noPlant = noPlant;
			_defenseGuardianNo = defenseGuardianNo;
			_Personality = personality;
			// Select plus ToArray builds a new array, so later changes to the caller's array do
			// not reach this object; a null argument makes Select throw ArgumentNullException.
			_noWeaponMaterials = noWeaponMaterials.Select(n => n).ToArray();
			_browsingProductTime = browsingProductTime;
			_helpProductTime = helpProductTime;
		}


		public int NoCrystal { get { return this._noCrystal; } }
		public int NoPlant { get { return this.noPlant; } }
		public int DefenseGuardianNo { get { return this._defenseGuardianNo; } }
		// more names of the values in this class
		public int crystalUid { get { return this._noCrystal; } }
		public int guardianId { get { return this._defenseGuardianNo; } }
		public GuardianInformation DefenseGuardianInfo
		{
			// Looked up again on every read; a changed guardian number or database is picked up at
			// once, with no cached copy.
			get { return ShareDefenseDB.Instance.GetGuardianInfoByNo(_defenseGuardianNo); }
		}

		/// <summary>稀少価値</summary>
		public PERSONALITY Personality { get { return this._Personality; } }
		/// <summary>生成対象</summary>
		public int[] NoWeaponMaterials { get { return this._noWeaponMaterials; } }
		public ItemMaterialParameterInformation[] MaterialInfos
		{
			get
			{
				// Returns null, not an empty array, when there are no material numbers, so callers
				// must check for null. NoWeaponMaterials returns the stored array itself, so
				// writing to it changes this object.
				if(NoWeaponMaterials == null || NoWeaponMaterials.Length == 0) return null;
				// Keeps the order of the material numbers, one lookup per entry; for numbers {3,
				// 7} the result holds the records for 3 and 7 in that order.
				return NoWeaponMaterials.Select(n => ShareItemDB.ItemDB.GetWeaponMaterialInfoByNo(n)).ToArray();
			}
		}
		public ProductTime BrowsingProductTime { get { return this._browsingProductTime; } }
		public ProductTime HelpProductTime { get { return this._helpProductTime; } }
		/// <summary>最短の研究時間</summary>
		public TimeSpan ShortestProductTime
		{
			get
			{
				// Compares only each record's Time (the solo value) and ignores HelpTime. On a tie
				// the help record's time is returned. Example: browsing record Time 2h and help
				// record Time 1h gives 1h.
				if(this.BrowsingProductTime.Time < this.HelpProductTime.Time) return this.BrowsingProductTime.Time;
				return this.HelpProductTime.Time;
			}
		}
		/// <summary>時間の表示フォーマット</summary>
		public static string[] TIME_SPAN_FORMATS = new string[] { "{0}日{1}時間", "{1}時間{2}分", "{2}分", "{3} 秒" };
		/// <summary>研究時間テキスト</summary>
		public string ProductTimeEX
		{
			get
			{
				var sb = new StringBuilder();
				// The unlock level comes on the first line and the shortest time on the second,
				// split by the newline.
				sb.AppendFormat("研究のレベルが{0}で研究可能\n", UnlockLevel);
				sb.AppendFormat("研究には最短{0}かかる", ProductTimeText);
				return sb.ToString();
			}
		}
		/// <summary>研究時間テキスト</summary>
		public string ProductTimeText { get { return ShareUtils.ToTimeString(ShortestProductTime, TIME_SPAN_FORMATS); } }
		/// <summary>Plantから解放される研究施設レベル</summary>
		public int UnlockLevel
		{
			// Maps the plant number to a facility level through ShareFactoryDB on every read.
			get { return ShareFactoryDB.INSTANCE.GetEnablePlantLevel(NoPlant); }
		}


		/// <summary>
		/// 研究時間を設定する
		/// </summary>
		/// <param name="browsingProductTime"></param>
		/// <param name="helpProductTime"></param>
		public void SetProductTime(ProductTime browsingProductTime, ProductTime helpProductTime)
		{
			// Both records are always replaced together; ShortestProductTime and ProductTimeText
			// pick up the new values on their next read.
			this._browsingProductTime = browsingProductTime;
			this._helpProductTime = helpProductTime;
		}



		#region インナー クラス
		/// <summary>
		/// 研究時間
		/// </summary>
		[System.Serializable]
		public class ProductTime
		{
			/// <summary>
			/// Holds the solo (browsing) time despite its name; the constructor fills it from the
			/// browsing argument and Time reads it back.
			/// </summary>
			[SerializeField]
			private ShareTime _day;
			[SerializeField]
			private ShareTime _help;


			/// <summary>
			/// コンストラクター
			/// </summary>
			/// <param name="browsing"></param>
			/// <param name="help"></param>
			public ProductTime(TimeSpan browsing, TimeSpan help)
			{
				// Each TimeSpan is wrapped in a ShareTime for storage, and Time and HelpTime turn
				// it back with ToTimeSpan on every read.
				_day		= new ShareTime(browsing);
				_help		= new ShareTime(help);
			}


			/// <summary>一人で研究した場合</summary>
			public TimeSpan Time { get { return _day.ToTimeSpan(); } }
			/// <summary>他人と研究した場合</summary>
			public TimeSpan HelpTime { get { return _help.ToTimeSpan(); } }
		}
		#endregion
	}
}
