/*
 * Serves PvP data and actions to the game through one lazily created SharePvp. Each request method
 * checks TelretiaOnlineProc.IsEnabled(). When it is enabled, a TelretiaOnlineProc coroutine is
 * started on that component's singleton and handed the callback. Otherwise the callback runs at
 * once with data from DummyData, random values or a fixed OK. The banner methods are coroutines
 * that the caller must run, and they call back after the download ends.
 */
using Share;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using evrovel.unity.linq;

using Random = UnityEngine.Random;

public class SharePvp
{
	private static SharePvp instance = null;
	private ShareDummyData dummyData = null;

	private SharePvp()
	{
		this.Awake();
	}

	public static SharePvp Instance
	{
		get
		{
			// Created on first access with no locking. RemoveInstance drops it, so the next access
			// builds a fresh instance whose DummyData is null again.
			if (instance == null)
			{
				instance = new SharePvp();
			}
			return instance;
		}
	}

	public static void RemoveInstance()
	{
		instance = null;
	}

	public static int GetAvailablePvpRank()
	{
		return 10;
	}

	public ShareDummyData DummyData
	{
		get
		{
			return dummyData;
		}
		set
		{
			this.dummyData = value;
		}
	}

	private void Awake()
	{
	}

	public IEnumerator GetBannerAsync(Action<BannerData> cb)
	{
		// {1:D4} pads the number to four digits, so 1 gives vs_0001.unity3d appended to the banner
		// path.
		string url = string.Format( "{0}vs_{1:D4}.unity3d", SharePathManager.Instance.GetPvpBannerPath(), 1 );
		BannerData ret = null;
		Debug.Log( "pvp banner : " + url );
		using (WWW www_info = new WWW( url ))
		{
			yield return www_info;
			
			if (String.IsNullOrEmpty(www_info.error)){
				ret = new BannerData( www_info.assetBundle, ((index, sts) => { if (sts == SERVER_CODE.OK) { TelretiaOnlineProc.selectedPvpBannerIndex = index; } }) );
			}
		}
		
		// Called on success and failure alike, so cb must accept null.
		cb( ret );
	}

	[Obsolete("Use GetBannerAsync instead.")]
	public IEnumerator GetBannersAsync(Action<BannerData[]> cb)
	{
		string url = null;
		WWW www_info = null;
		int         max         = 1;
		BannerData[] ret         = new BannerData[ max ];
		for( int i = 0; i < max; i++ ){
			url = string.Format( "{0}vs_{1:D4}.unity3d", SharePathManager.Instance.GetPvpBannerPath(), i + 1 );
			Debug.Log( "pvp banner : " + url );
			www_info = new WWW( url );
			yield return www_info;
			
			// A failed download leaves that slot null and moves on to the next index.
			if (!String.IsNullOrEmpty(www_info.error)){
				continue;
			}
			
			ret[ i ] = new BannerData( www_info.assetBundle, TelretiaOnlineProc.selectedPvpBannerIndex );
		}

		cb(ret);
	}

	public void GetHistoriesAsync(Action<PvpHistoryData[], PvpHistoryData[], SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.GetPvpHistory(cb));
		}
		else
		{
			// When offline with no DummyData, both lists are empty and the code is still OK.
			PvpHistoryData[] avoidHistories = (!(DummyData != null)) ? new PvpHistoryData[0] : DummyData.PvpInformation.DefenseHistories;
			PvpHistoryData[] attackHistories = (!(DummyData != null)) ? new PvpHistoryData[0] : DummyData.PvpInformation.AttackHistories;
			cb(avoidHistories, attackHistories, SERVER_CODE.OK);
		}
	}

	public string ToString(PVP_DEFENSE_RESULT sts)
	{
		// Both overloads leave the wording to ResultTextData. The overload is chosen by the enum's
		// type, which is how PvpHistoryData.GetResultString reaches the right text.
		return ResultTextData.GetPvpResultHistoryText(sts);
	}

	public string ToString(PVP_ATTACK_RESULT sts)
	{
		return ResultTextData.GetPvpResultHistoryText(sts);
	}

	public void GetPvpRankingInfoAsync(Share.Action<Share.PvpRankingInformation, Share.PvpRankingData[], int, Share.SERVER_PVP_CODE, Share.SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Proc_GetPvpRankingInfo(cb));
		}
		else
		{
			if (DummyData != null)
			{
				SERVER_PVP_CODE stsPvpCode = SERVER_PVP_CODE.OK;
				// An empty dummy list reports PVP_NOT_USER, yet the callback still runs with
				// SERVER_CODE.OK and the ranking information.
				if (DummyData.DbRankingDatas.Length == 0)
				{
					stsPvpCode = SERVER_PVP_CODE.PVP_NOT_USER;
				}

				PvpRankingData[] responseData = null;
				int num2 = 0;
				var dummyData = this.DummyData.DbRankingDatas;
				int num = kgLinq.kgIndexOf(dummyData, (PvpRankingData l) => { return l.IsOwn; });
				if (num == -1)
				{
					responseData = new PvpRankingData[0];
				}
				else
				{
					// The page starts 70 rows before the row after the own one. For example, own
					// index 100 skips 31 rows and num2 reports 100. A negative skip count skips
					// nothing.
					responseData = this.DummyData.DbRankingDatas.Skip(num + 1 - 70).Take(num + 1 + 30).ToArray();
					num2 = num;
				}

				cb(this.DummyData.RankingInformation, responseData, num2, stsPvpCode, SERVER_CODE.OK);
			}
			else
			{
				// Without dummy data, the answer is NOT_FOUND with null arrays and -1.
				cb(null, null, -1, SERVER_PVP_CODE.OK, SERVER_CODE.NOT_FOUND);
			}
		}
	}

	public void GetPvpRankingDataAsync(PvpGetRankingPostData postData, Share.Action<PvpRankingData[], int, int, SERVER_PVP_CODE, SERVER_CODE> cb)
	{
		PvpGetRankingPostData reqData = postData;
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Proc_GetPvpRankingPage(reqData, cb));
		}
		else if (DummyData != null)
		{
			// The start index of 30 remains when FetchDir is not 0, 1 or 2, or when case 2's next
			// page would start past the end of the list.
			int sttIdx = 30;
			if (reqData.fetchType_ == 0)
			{
				var dummyData = DummyData.DbRankingDatas;
				int num = kgLinq.kgIndexOf(dummyData, (PvpRankingData l) => { return l.IsOwn; });
				bool noRet = num == -1;
				if (noRet)
				{
					cb(new PvpRankingData[0], 0, 0, SERVER_PVP_CODE.OK, SERVER_CODE.OK);
					return;
				}
				// Puts the own row 70 rows into the page; for example, own index 150 starts the
				// page at 80.
				sttIdx = num - 70;
			}
			else
			{
				switch (reqData.FetchDir)
				{
				case 0:
				{
					// Finds the row whose ranking equals (FetchCount - 1) * 100; for example,
					// FetchCount 3 looks for ranking 200.
					sttIdx = kgLinq.kgIndexOf(this.DummyData.DbRankingDatas, (PvpRankingData l) => { return l.ranking == ((reqData.FetchCount - 1) * 100); } );
					break;
				}
				case 1:
					sttIdx = reqData.FetchOwnIndex - 100;
					break;
				case 2:
				{
					int check = reqData.FetchOwnIndex + 100;
					int max = DummyData.DbRankingDatas.Length;
					if (check < max)
					{
						sttIdx = check;
					}
					break;
				}
				}
			}

			// Clamps any negative start to 0, whether it comes from a short list or a failed
			// search. From there, a page holds at most 100 rows.
			sttIdx = Mathf.Max(sttIdx, 0);
			PvpRankingData[] rankingDatas = this.DummyData.DbRankingDatas.Skip(sttIdx).Take(100).ToArray();
			
			// When GetRandomBool(1, 1) returns true the page is emptied, but sttIdx is still
			// reported.
			var aa = ShareUtils.GetRandomBool(1, 1);
			if(aa){
				rankingDatas = new PvpRankingData[]{};
			}
			
			int ownIdx = 0;
			// The own row's position inside the page is looked up only for fetchType_ 0; other
			// fetches report 0.
			if (reqData.fetchType_ == 0)
			{
				ownIdx = kgLinq.kgIndexOf(rankingDatas, (PvpRankingData m) => { return m.IsOwn; } );
			}
			cb(rankingDatas, sttIdx, ownIdx, SERVER_PVP_CODE.OK, SERVER_CODE.OK);
		}
		else
		{
			cb(null, -1, -1, SERVER_PVP_CODE.OK, SERVER_CODE.NOT_FOUND);
		}
	}

	public void SetPvpStatusAsync(PVP_TYPE type, Action<SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Proc_PvpAppealStatus(type, cb));
		}
		else
		{
			// When offline, the status is not sent and OK is reported at once.
			cb(SERVER_CODE.OK);
		}
	}

	public void GetPvpPlayersAsync(Share.Action<int, PvpPlayer[], PVP_EXEC_STATE, SERVER_BATTLE_CODE, SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			// In practice mode no request is made: one fixed opponent, the value 100 and the
			// NORMAL state are returned directly.
			if (ShareTutorial.Instance.GetPvpTutorialData().IsPractice)
			{
				Share.PvpPlayer[] array = new Share.PvpPlayer[1];
				array[0] = new Share.PvpPlayer(0, 0, "ムゲンナイツ", 10, 15, 0, 110, false, false);
				cb(100, array, Share.PVP_EXEC_STATE.NORMAL, Share.SERVER_BATTLE_CODE.OK, Share.SERVER_CODE.OK);
			}
			else
			{
				SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.GetPvpPlayerList(cb));
			}
		}
		else
		{
			// When offline, the first value is a random number from 1 to 999998 (Range's int upper
			// bound is exclusive) or -1, depending on GetRandomBool. The state comes from
			// ShareUtils.GetEnumAny.
			int num;
			if (ShareUtils.GetRandomBool(1, 1))
			{
				num = UnityEngine.Random.Range(1, 999999);
			}
			else
			{
				num = -1;
			}
			int item = num;
			SERVER_BATTLE_CODE item2 = SERVER_BATTLE_CODE.OK;
			cb(item, ShareDummyData.GenDummyPvpPlayers(), ShareUtils.GetEnumAny<PVP_EXEC_STATE>(), item2, SERVER_CODE.OK);
		}
	}

	public void CancelPvpBattleAsync(Action<SERVER_BATTLE_CODE, SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc._CancelPvpBattle(cb));
		}
		else
		{
			cb(SERVER_BATTLE_CODE.OK, SERVER_CODE.OK);
		}
	}
}
