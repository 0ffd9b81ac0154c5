/*
 * Represents one defending side in a battle: player identity and levels plus three walls, each a
 * guardian or a set of troop slots. It is filled either from the player's own defense setup
 * through SetMyData, from another team through SetMatchedPlayerProperties, or from matching data
 * that calls the property setter and SetWallData. The level setters replace a missing level (0 or
 * below 1) with a default, and GetHomeHitPoints turns the defense level into hit points from the
 * factory database. Wall 0 also drives the useLeader and troopsIdList shortcuts.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Share
{
/// <summary>対戦敵情報</summary>
[Serializable]
public class VersusDefenseTeamData
{
	[SerializeField] private int				mKingId;		//!< 王の属性No.
	[SerializeField] private long				mPlayerId;		//!< プレイヤーID
	[SerializeField] private string			mPlayerName;	//!< プレイヤー名
	[SerializeField] private int				mArmyLv;		//!< 軍人レベル
	[SerializeField] private int				mMainLv;		//!< 守護神レベル	
	[SerializeField] private int				mDefLv;			//!< 自軍防衛レベル
	[SerializeField] private int				mHomeCastleLv;	//!< 自軍ホームレベル
	[SerializeField] private int				mHpLv;			//!< 自軍HPレベル
	[SerializeField] private bool				mCpu;			//!< CPUかどうか
	[SerializeField] private bool				mIsAdvanced;			//!< 上級キャラかどうか
	[SerializeField] private VersusDefenseTeamWallData[] mWall;  //!< 城壁データ

	public TroopsData LeaderTroops;		//!< 王直下の兵種

	public bool Protect_VIP_PVP { get; set; }	//!< VIP保護(対戦で守られる)
	public int ranking { get; set; }			//!< 対戦ランキングの順位
	public int rank { get; set; }				//!< ランク
	public int pvpRanking { get; set; }			//!< 対戦ポイント
	public int eventNo { get; set; }			//!< 対戦イベントNo.
	public int battleId { get; set; }			//!< マッチングのバトルID

	/// <summary>The leader's slot (0 to 4, -1 none) of the first wall's team.</summary>
	public int useLeader { get { return this.mWall[0] == null ? -1 : this.mWall[0].leaderInPos; } }
	/// <summary>The troop numbers of the first wall's slots (five, or the count the team was made with), 0 for an empty slot.</summary>
	public int[] troopsIdList
	{
		get
		{
			// Always mSlotCount long. Only as many slots as both arrays allow are copied, and the
			// rest stay 0, as do all entries for a guardian wall or a missing wall 0.
			int[] ids = new int[this.mSlotCount];
			TroopsData[] set = this.mWall[0] == null ? null : this.mWall[0].TroopsSet;
			for (int i = 0; set != null && i < set.Length && i < ids.Length; i++)
			{
				ids[i] = set[i] == null ? 0 : set[i].TroopsNo;
			}
			return ids;
		}
	}

	/// <summary>
	/// Only sizes the array returned by troopsIdList; wall troop arrays are sized by whoever fills
	/// them.
	/// </summary>
	private int mSlotCount = 5;	//!< 1壁の枠数

	/// <summary>An empty team whose walls have slotCount slots each.</summary>
	public VersusDefenseTeamData( int slotCount ) : this()
	{
		// Chained through this(), so the three-wall array already exists before the slot count is
		// set.
		this.mSlotCount = slotCount;
	}

	public VersusDefenseTeamData(  )
	{
		// Always three walls, all null until SetWallData or SetMyData fills them.
		this.mWall = new VersusDefenseTeamWallData[3];
	}

	public int				KingId		{ get { return this.mKingId; } }
	public long				PlayerId	{ get { return this.mPlayerId; } }
	public string			PlayerName	{ get { return this.mPlayerName; } }
	public int				ArmyLv		{ get { return this.mArmyLv; } }
	public int				MainLv		{ get { return this.mMainLv; } }
	public int				DefLv		{ 
		get { return this.mDefLv; }
		set { this.mDefLv = value; }
	}
	public int				HomeCastleLv{ get { return this.mHomeCastleLv; } }
	public int				HpLv		{ get { return this.mHpLv; } }
	/// <summary>the ramparts' vitality: the home hit points of the defense level</summary>
	public bool				Cpu			{ 
		get{ return this.mCpu; }
		set { this.mCpu = value; }
	}		
	/// <summary>上級キャラかどうか</summary>
	public bool				IsAdvanced	{ 
		get { return this.mIsAdvanced; }
	}
	/// <summary>各城壁の守護神兵種配置データ</summary>
	public VersusDefenseTeamWallData[]	Wall {
		get { return this.mWall; }
	}
	

	/// <summary>与えられた城壁の配置情報の取得</summary>
	public VersusDefenseTeamWallData GetWallData( int WallIndex )
	{
		// No bounds check; only indices 0 to 2 are valid.
		return this.mWall[ WallIndex ];
	}
	/// <summary>与えられた城壁の配置情報の設定</summary>
	public void SetWallData( int WallIndex, VersusDefenseTeamWallData Wall )
	{
		this.mWall[ WallIndex ] = Wall;
	}

	/// <summary>ホーム耐久値の取得</summary>
	public int GetHomeHitPoints {
		get { 
			ShareFactoryDB db = ShareFactoryDB.GetDB();
			DefenseLevelInformation info;
			info = null;
			int level = this.mDefLv;
			// A level below 1 skips the lookup, so it falls to the level-1 default below, e.g.
			// mDefLv 0 uses level 1.
			if (1 <= level) info = db.GetDefenseLevelInfoByLevel(level);

			if (info == null) //入力されたレベルが読み込んだDBで用意されていなかったら1にする
			{
				level = 1;
				info = db.GetDefenseLevelInfoByLevel(level);
			}

			// If even level 1 is missing from the database, the result is 0 rather than an
			// exception.
			return (info == null ? 0 : info.Defense);
		}
	}


	/// <summary>城壁に編成された守護神データの取得</summary>
	/// <param name="wallIndex">どの城壁か</param>
	public GuardianData GetGuardianData( int wallIndex)
	{
		VersusDefenseTeamWallData data = GetWallData(wallIndex);
		return data == null ? null : data.Guardian;
	}
	
	/// <summary>城壁に編成された兵種データの取得</summary>
	/// <param name="wallIndex">どの城壁か</param>
	public TroopsData GetTroopsData( int wallIndex,int slotIndex )
	{
		VersusDefenseTeamWallData data = GetWallData(wallIndex);
		// slotIndex is not checked, so it must be within TroopsSet's length.
		if ( data == null || data.IsGuardian) return null;
		
		return data.TroopsSet [slotIndex];
	}
	/// <summary>自分データを作成</summary>
	/// <param name="defInfo">The definfo.</param>
	public void SetMyData(DefenseInformation defInfo = null)
	{
		var db = ShareDefenseDB.GetDB();

		// 遠征中の防衛出撃など敵部隊生成時defInfo = null
		if(defInfo == null){
			defInfo = db.GetDefenseInfo();
			if(mArmyLv == 0)mArmyLv = ShareFactoryDB.GetDB().GetCastleData().CastleLevel;
			if(mDefLv == 0)mDefLv = ShareFactoryDB.GetDB().GetDefenseData().level;
		}
		// Any level still 0 becomes 1, whether or not defInfo was passed.
		if(mArmyLv == 0)mArmyLv = 1;
		if(mDefLv == 0)mDefLv = 1;
		for ( int i = 0; i < 3; i++ )
		{
			var VersusDefenseTeamWallData = new VersusDefenseTeamWallData();

			// Each of the three walls must exist in defInfo, since info is read without a null
			// check.
			CastleWallInformation info = defInfo.GetCastelWallInfo( i );
			if ( info.IsGuardian )
			{
				VersusDefenseTeamWallData.Guardian = info.getGuardianData();
				VersusDefenseTeamWallData.TroopsSet = null;
				// Guardian walls get no troop array and no leader.
				VersusDefenseTeamWallData.leaderPos = -1;
			}
			else
			{
				VersusDefenseTeamWallData.Guardian = null;
				// Always five slots, with null for empty ones, from
				// CastleWallInformation.GetTroops.
				VersusDefenseTeamWallData.TroopsSet = Enumerable.Range(0, 5).Select(v => info.GetTroops(v)).ToArray();
				// Takes the raw, one-higher value, which leaderInPos later shifts back to a
				// 0-based slot.
				VersusDefenseTeamWallData.leaderPos = info.SlotLeader;
			}

			this.SetWallData( i, VersusDefenseTeamWallData );
		}
	}

	/// <summary>
	/// Overwrites every identity and level field; no clamping happens here.
	/// </summary>
	public void SetMatchedPlayerProperties( long playerId, string playerName, int kingNo, int mainLv, int armyLv, int defLv, int homeCastleLv, int hpLv, bool isCpu = false)
	{
		this.mPlayerId = playerId;
		this.mPlayerName = playerName;
		this.mKingId = kingNo;
		this.mMainLv = mainLv;
		this.mArmyLv = armyLv;
		this.mDefLv = defLv;
		this.mHomeCastleLv = homeCastleLv;	
		this.mHpLv = hpLv;
		this.mCpu = isCpu;
	}

	public void SetMatchedPlayerProperties( VersusDefenseTeamData instance )
	{
		// A null source leaves this team unchanged.
		if (instance == null)
		{
			return;
		}
		
		int armyLv = instance.ArmyLv;
		if (armyLv < 1)
		{
			armyLv = 1;
		}
		int defLv = instance.DefLv;
		if (defLv < 1)
		{
			defLv = 1;
		}
		int homeCastleLv = instance.HomeCastleLv;
		if (homeCastleLv < 1)
		{
			homeCastleLv = 1;
		}
		int hpLv = instance.HpLv;
		// A missing HP level is derived from the already clamped castle level, e.g. home 0 becomes
		// 1 and hpLv becomes 2.
		if (hpLv < 1)
		{
			hpLv = homeCastleLv + 1;
		}
		// Copies the source's CPU flag too; walls and LeaderTroops are not copied.
		this.SetMatchedPlayerProperties(instance.PlayerId, instance.PlayerName, instance.KingId, instance.MainLv, armyLv, defLv, homeCastleLv, hpLv, instance.Cpu );
	}
} // class VersusDefenseTeamData
} // Share
