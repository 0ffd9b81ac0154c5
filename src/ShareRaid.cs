/*
 * Gives the raid screens one access point for raid data, either online through TelretiaOnlineProc
 * coroutines or offline from ShareDummyData. A lazily created singleton keeps the last raid info,
 * battle start info, ranking list and one start-event handler as shared state. RemoveInstance
 * drops the singleton, so the next Instance read builds a fresh one. Each Async method hands its
 * data and two result codes to a callback; offline, the codes are derived from the dummy data's
 * times and status.
 */
using System;
using Share;


/// <summary>
/// レイド情報へのアクセスクラス
/// シングルトン
/// </summary>
public class ShareRaid
{

	#region private variables

	private static ShareRaid instance = null;

	private RaidRankingInfo[] ranks;
	/// <summary>
	/// Holds at most one handler, since SetRaidStartEvt clears it before adding. It fires with the
	/// raid level when a battle start succeeds.
	/// </summary>
	private event Action<int> RaidBattleStartEvt;

	#endregion

	#region getter / setter
	public static ShareRaid Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ShareRaid();
			}
			return instance;
		}
	}

	public ShareDummyData DummyData
	{
		get { return dummyData; }
		set { dummyData = value; }
	}
	private ShareDummyData dummyData = null;

	public RaidInfoData RaidInfo
	{
		get { return raidInfo; }
		set { raidInfo = value; }
	}
	private RaidInfoData raidInfo = null;

	public RaidBattleStartInfo BattleStartInfo
	{
		get { return battleInfo; }
		set { battleInfo = value; }
	}
	private RaidBattleStartInfo battleInfo = null;

	#endregion

	#region public methods
	private ShareRaid()
	{
		Awake();
	}

	public static void RemoveInstance ()
	{
		instance = null;
	}

	void Awake()
	{
	}

	public RaidInfoData GetRaidInfo()
	{
		return raidInfo;
	}

	public RaidHomeInformation GetHomeInfo()
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			return TelretiaOnlineProc.Raid_GetHomeInfo();
		}
		return null;
	}

	public RaidBattleStartInfo GetRaidBattleInfo()
	{
		return battleInfo;
	}

	/// <summary>
	/// Online, the callback runs later from a coroutine on TelretiaOnlineProc. Offline, it runs
	/// synchronously before this returns.
	/// </summary>
	public void GetRaidInfoAsync(Action<RaidInfoData, SERVER_RAID_CODE, SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Raid_GetInfo(cb));
		}
		else
		{
			// Offline, the battle start stats are reset to fixed values on every call, whichever
			// dummy branch follows.
			this.battleInfo = new RaidBattleStartInfo(1000, 150, 0, 0, 0);

			if (dummyData != null && dummyData.raidMode != RAID_MODE.NULL)
			{
				// NORMAL mode uses the dummy's current RaidInfo, and any other non-NULL mode uses
				// NextRaidInfo.
				var raidInfo = (dummyData.raidMode == RAID_MODE.NORMAL) ? dummyData.RaidInfo : dummyData.NextRaidInfo;
				this.RaidInfo = raidInfo;

				//Debug用**拠点襲撃
				SERVER_RAID_CODE rcode2 = (raidInfo.OperationTime.ToDateTime() <= ShareTime.minimumTime)
					? SERVER_RAID_CODE.RAID_LIFE_NOENT : SERVER_RAID_CODE.OK;

				cb(raidInfo, rcode2, SERVER_CODE.OK);
			}
			else
			{
				// Without usable dummy data, a raid in RAID mode and APPEARING status is generated
				// afresh on each call.
				var raidInfo = ShareDummyData.GenDummyRaidInfoData(RAID_MODE.RAID, RAID_STATUS.APPEARING);
				this.RaidInfo = raidInfo;

				cb(raidInfo, SERVER_RAID_CODE.OK, SERVER_CODE.OK);
			}
		}
	}

	public void GetRaidRewardInfoAsync(int aRaidLv, int aRaidBossNo, Action<RaidRewardData, SERVER_RAID_CODE, SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Raid_GetRewardInfo(aRaidLv, aRaidBossNo, cb));
		}
		else if (dummyData != null)
		{
			var reward = dummyData.RaidReward;

			var rcode = SERVER_RAID_CODE.OK;
			// An end date not after ShareTime.minimumTime reports REWARD_NOT_FOUND, but the reward
			// data is still passed to the callback.
			if (reward.EndDate <= ShareTime.minimumTime)
			{
				rcode = SERVER_RAID_CODE.REWARD_NOT_FOUND;
			}

			cb(reward, rcode, SERVER_CODE.OK);
		}
		else
		{
			var reward = ShareDummyData.GenDummyRaidRewardData(ShareTroopsDB.Instance.GetInfos(), ShareDefenseDB.Instance.GetGuardianInfos(),
				ShareItemDB.Instance.GetWeaponParamInfos(), ShareItemDB.Instance.GetTicketInfos());

			cb(reward, SERVER_RAID_CODE.OK, SERVER_CODE.OK);
		}
	}

	// ランキング情報受信
	public void GetRaidRankingInfoAsync(RaidGetRankingPostData param, Action<RaidRankingData, SERVER_RAID_CODE, SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Raid_GetRankingInfo(param, cb));
		}
		else
		{
			if (dummyData != null)
			{
				// Dummy rankings are re-read on every call, while generated ones are built once
				// and kept in ranks for later calls.
				this.ranks = dummyData.RaidRankingInfos;
			}
			else if (ranks == null)
			{
				ranks = ShareDummyData.GenDummyRaidRankingInfo(ShareTroopsDB.Instance.GetInfos());
			}

			cb(ShareDummyData.GenDummyRaidRankingData(param, ranks), SERVER_RAID_CODE.OK, SERVER_CODE.OK);
		}
	}

	public void SetRaidStartEvt (Action<int> evt)
	{
		// Clearing first keeps a single handler, so calling this again replaces the earlier one.
		RaidBattleStartEvt = null;
		RaidBattleStartEvt += evt;
	}

	public void StartRaidBattleAsync(int aRaidId, int aStageId, int aRaidLv, Action<RaidInfoData, SERVER_RAID_CODE, SERVER_CODE> cb = null)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Raid_StartBattle(aRaidId, aStageId, aRaidLv, cb, RaidBattleStartEvt));
		}
		else if (dummyData != null && dummyData.raidMode  != RAID_MODE.NULL)
		{
			var raidInfo = (dummyData.raidMode == RAID_MODE.NORMAL) ? dummyData.RaidInfo : dummyData.NextRaidInfo;
			this.RaidInfo = raidInfo;
			
			//Debug用**拠点襲撃
			var rcode2 = SERVER_RAID_CODE.OK;
			// The checks run in order and the first match wins: a passed operation time gives
			// BOSSINFO_NOT_FOUND, then a finished status gives START_NOT_FOUND, then a passed hold
			// time gives START_DEFEATED. For example, a DEFEATED raid whose operation time has
			// passed reports BOSSINFO_NOT_FOUND.
			if (raidInfo.OperationTime.ToDateTime() <= ShareTime.minimumTime)
			{
				rcode2 = SERVER_RAID_CODE.BOSSINFO_NOT_FOUND;
			}
			else if (raidInfo.Status == RAID_STATUS.DEFEATED || raidInfo.Status == RAID_STATUS.COMBACK || raidInfo.Status == RAID_STATUS.FAILED)
			{
				rcode2 = SERVER_RAID_CODE.START_NOT_FOUND;
			}
			else if (raidInfo.HoldTime.ToDateTime() <= ShareTime.minimumTime)
			{
				rcode2 = SERVER_RAID_CODE.START_DEFEATED;
			}

			// The start event fires only on OK and runs before the callback, so handlers finish
			// before cb sees the result.
			if (rcode2 == SERVER_RAID_CODE.OK)
			{
				if (this.RaidBattleStartEvt != null)
				{
					this.RaidBattleStartEvt(aRaidLv);
				}
			}

			if (cb != null)
			{
				cb(raidInfo, rcode2, SERVER_CODE.OK);
			}
		}
		else
		{
			// Without dummy data, the callback gets no raid info and always OK, and here it runs
			// before the start event.
			if (cb != null)
			{
				cb(null, SERVER_RAID_CODE.OK, SERVER_CODE.OK);
			}

			if (this.RaidBattleStartEvt != null)
			{
				this.RaidBattleStartEvt(aRaidLv);
			}
		}
	}
	#endregion
} // end of class ShareRaid
