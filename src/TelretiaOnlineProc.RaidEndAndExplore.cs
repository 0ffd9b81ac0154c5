/*
 * Runs the client's raid and explore server requests as Unity coroutines, each converting the
 * server reply into client data and handing it to a callback. Each method waits for the shared
 * static isConnecting flag to clear, sets it, issues one API call, then polls the matching
 * manager's isDone once per frame before clearing the flag. On failure, the error is sorted into a
 * result code and a SERVER_CODE and an error dialog is shown. Web and timeout errors are retried
 * by looping back, and fatal errors end the coroutine without a callback. On success, the reply is
 * copied into client objects or singletons. GetPartyList differs: it never waits or retries, and
 * if the flag is already set it ends with no request and no callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Share;
using SELDANOR;

/// <summary>
/// REXシステムオンラインプロセスクラス.
/// </summary>
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// 戦闘終了.
	/// </summary>
	/// <param name="endParam">End parameter.</param>
	/// <param name="callback">Callback.</param>
	public static IEnumerator endRaidBattle( SwipeBattle.BattleEndParam endParam, Action<SwipeBattle.BattleEndResult, SERVER_RAID_CODE, SERVER_CODE> callback )
	{
		// Stays null unless the API call succeeds, so the callback gets a null result on every
		// error path that reaches it.
		SwipeBattle.BattleEndResult endResult = null;

		// サーバーから送られてくる戦闘成果リストバッファをクリア.
		GameDataHolder.Instance.ClearServerDropList();

		// 戦闘中の侵攻リスト作成.
		List<WavePlayDataListItem> wavaPlayDataList = new List<WavePlayDataListItem>();
		// Builds one WavePlayDataListItem per wave, in wave order. A wave with no nonzero-Uid dead
		// troops still gets an entry, with an empty consume list.
		for ( int i = 0; i < endParam.WaveList.Count; i++ )
		{
			List<TroopsConsumePopulationListItem> waveTroopsConsumeList = new List<TroopsConsumePopulationListItem>();

			// 侵攻(Wave)の部隊消費リストを作成.
			for ( int j = 0; j < endParam.WaveList[i].MyTroopsDead.Length; j++ )
			{
				// Uid 0 marks an empty slot and is skipped. For example, dead-troop Uids {5, 0, 7}
				// give a consume list of two items, for 5 and 7.
				if ( endParam.WaveList[i].MyTroopsDead[j].Uid != 0 )
				{
					// The Uid is passed through GetuIdx with uIdxType.TROOPS before it goes into
					// the request, so the request carries that converted value, not the raw battle
					// Uid.
					TroopsConsumePopulationListItem troopsConsume = new TroopsConsumePopulationListItem
						( 
							GetuIdx( endParam.WaveList[i].MyTroopsDead[j].Uid, uIdxType.TROOPS ),
							endParam.WaveList[i].MyTroopsDead[j].DeadPopulation, 
							endParam.WaveList[i].MyTroopsDead[j].IsCapture
						);
					waveTroopsConsumeList.Add( troopsConsume );
				}
			}

			// 各侵攻(Wave)データを作成.
			WavePlayDataListItem wavePlayData = new WavePlayDataListItem
				(
					endParam.WaveList[i].Damage,
					endParam.WaveList[i].TurnCount,
					endParam.WaveList[i].EnemyDefeatCount,
					endParam.WaveList[i].EnemyCaptureCount,
					endParam.WaveList[i].dropItemUid,
					waveTroopsConsumeList
				);
			wavaPlayDataList.Add( wavePlayData );
		}

		// 部隊メンバーリスト作成.
		List<TroopsListItem> troopsList = new List<TroopsListItem>();
		// The member list uses the same rule: slots whose Uid is 0 are left out, so troopsList can
		// be shorter than MyMemberList.
		for ( int i = 0; i < endParam.MyMemberList.Length; i++ )
		{
			if ( endParam.MyMemberList[i].Uid != 0 )
			{
				TroopsListItem troops = new TroopsListItem
					(
						GetuIdx( endParam.MyMemberList[i].Uid, uIdxType.TROOPS ),
						endParam.MyMemberList[i].OwnSoldier,
						endParam.MyMemberList[i].troopsNickname,
						endParam.MyMemberList[i].TroopsLevel,
						endParam.MyMemberList[i].troopsType,
						endParam.MyMemberList[i].FriendCount
					);
				troopsList.Add( troops );
			}
		}

		// Built once, outside the retry loop, so every resend after a web or timeout error posts
		// exactly the same parameters.
		SELDANOR.EndRaidParam endRaidParam = new SELDANOR.EndRaidParam
			(
				ShareRaid.Instance.RaidInfo.Level,							//!< No.0 defensive raid session ID.
				ShareRaid.Instance.RaidInfo.BossGuardianNo,							//!< No.1 attack raid session ID.
				endParam.Category,											//!< カテゴリ.
				endParam.Difficulty,										//!< 難易度.
				endParam.NextStageNo,										//!< 次のステージ番号.
				endParam.MaxDamage,											//!< 最大ダメージ.
				endParam.TotalTurnCount,									//!< 総ターン数.
				wavaPlayDataList,											//!< 侵攻リスト.
				troopsList													//!< リスト.
			);

		// Declared outside the loop because the callback after the loop reads the values left by
		// the last attempt.
		SERVER_RAID_CODE resultCode;
		SERVER_CODE serverCode;

		// Each pass is one attempt. Only the retry branch uses continue; every other path reaches
		// break or yield break, so the loop ends after a success or a non-retryable error.
		while ( true )
		{
			// 初期化.
			resultCode = SERVER_RAID_CODE.OK;
			serverCode = SERVER_CODE.OK;

			// すぐに処理が返ってきたときのための二重送信防止.
			while ( isConnecting )
			{
				yield return null;
			}

			// Set before the call so any other request coroutine waits for this one. It is cleared
			// after isDone and before the error dialog, so the flag covers only the network
			// exchange.
			isConnecting = true;

			// API発行.
			SELDANOR.Raid.endRaidBattle( Instance, endRaidParam );
			// 終了確認ループ.
			while( !ManagerBase<SELDANOR.Raid>.isDone() )
			{
				// Polls once per frame. There is no timeout here, so this relies on the manager
				// eventually reporting done.
				yield return null;
			}

			// 二重送信防止を解除.
			isConnecting = false;

			// Either check sends control here. The branches below pick the codes in order: a
			// result code from the server reply first, then a web error, then the raid manager's
			// own error code.
			if ( IsServerError() || ManagerBase<SELDANOR.Raid>.isError() )
			{
				// サーバー側エラー.
				// レイド側エラー.
				// 通信が終了し、ウインドウ連打が収まってからエラー処理をしたい.
				if ( IsServerResultError( out serverCode ) )
				{
					// レイドの戦闘結果エラー（通信ではコードが返ってくる）.
					resultCode = (SERVER_RAID_CODE)serverCode;
					// The server's code is moved into resultCode, and serverCode becomes
					// PROC_ERROR. For example, a server code N gives resultCode
					// (SERVER_RAID_CODE)N and serverCode PROC_ERROR. The cast depends on both
					// enums sharing numeric values.
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// 通信エラーは、SERVER_CODEの「通信が出来ません」を出す（JSON解析で通信エラーの値はないので、適当な値を挿入）.
					serverCode = SERVER_CODE.CANT_CONNECTION;
					// WEB is the value the retry test below checks, so setting it here makes
					// connection failures resend.
					resultCode = SERVER_RAID_CODE.WEB;
				}
				else
				{
					// SERVER_CODEの「処理続行不能な致命的エラー」を出す必要がある.
					// この場合、WebではなくレイドのAPIであると判断できる.
					serverCode = SERVER_CODE.PROC_ERROR;
					// The raid manager's error code is cast straight into SERVER_RAID_CODE, while
					// serverCode stays PROC_ERROR.
					resultCode = (SERVER_RAID_CODE)ManagerBase<SELDANOR.Raid>.getErrorCode();
				}

				// 現在戦闘中のレイドが見付からない以外はエラーダイアログを表示.
				if( resultCode != SERVER_RAID_CODE.END_NOT_FOUND )
				{
					// エラーダイアログを表示.
					yield return Instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, 2 ) );

					// 通信エラーは再送信.
					if ( ( resultCode == SERVER_RAID_CODE.WEB ) || ( resultCode == SERVER_RAID_CODE.TIME_OUT ) )
					{
						// Goes back to the top: it waits on the flag again and resends the same
						// endRaidParam. The dialog is shown on every failed attempt before this
						// point.
						continue;
					}

					// 致命的なエラーはコールバックを呼ばない.
					if ( IsFatalError( (int)resultCode ) )
					{
						// Ends the coroutine, so the callback never runs. For END_NOT_FOUND, the
						// dialog and both checks are skipped, and control falls to break, so the
						// callback gets a null result with END_NOT_FOUND.
						yield break;
					}
				}
			}
			else
			{
				// API 成功.

				SELDANOR.RaidResult result = SELDANOR.Raid.getEndRaidResult();

				//戦闘結果.
				endResult = new SwipeBattle.BattleEndResult
					(
						0,					//!< No.
						result.status,		//!< 状態.
						result.score,		//!< スコア.
						result.category,	//!< カテゴリ.
						result.bonusScore,	//!< BONUSスコア.
						result.maxDamage,	//!< 与えた敵へのダメージ.
						( (result.isFirstClear == 1) ? true : false )	//!< 初回クリアフラグ.
					);

				// 部隊情報.
				for ( int i = 0; i < result.troopsListNum; i++ )
				{
					// Troop slots are filled by position i. The server troopsId is turned back
					// into a local reference through GetRefIndex with uIdxType.TROOPS.
					endResult.SetTroops
					(
						i,
						GetRefIndex( result.troopsList(i).troopsId, uIdxType.TROOPS ),				//!< 部隊UID.
						result.troopsList(i).troopsName,											//!< 部隊名.
						result.troopsList(i).troopsLv,												//!< 部隊Lv.
						result.troopsList(i).playerLv,												//!< プレイヤーLv.
						result.troopsList(i).isLevelup												//!< 升級表示.
					);
				}
			}

			// Reached after a success and after any error that is neither retried nor fatal.
			break;
		}

		// 通信の終了時コールバックを呼び出す.
		callback( endResult, resultCode, serverCode );
	}

	/// <summary>
	/// 奇襲報酬情報を取得します.
	/// </summary>
	/// <param name="ri_index">奇襲Id.</param>
	/// <param name="count">報酬数.</param>
	/// <param name="callback">Callback.</param>
	public static IEnumerator getRaidReward( int ri_index, int count, Action<RaidRewardData, SERVER_RAID_CODE, SERVER_CODE> callback )
	{
		// Reset to null on each pass, so only a successful attempt leaves data for the callback.
		RaidRewardData raidRewardData;
		SERVER_RAID_CODE resultCode;
		SERVER_CODE serverCode;

		while ( true )
		{
			// 初期化.
			raidRewardData = null;
			resultCode = SERVER_RAID_CODE.OK;
			serverCode = SERVER_CODE.OK;

			// すぐに処理が返ってきたときのための二重送信防止.
			while ( isConnecting )
			{
				yield return null;
			}

			isConnecting = true;

			// Sends the raid id and reward count as given. The reply is read through the same raid
			// manager used by the other raid requests.
			Raid.getRaidReward( Instance, ri_index, count );
			while( !ManagerBase<SELDANOR.Raid>.isDone() )
			{
				yield return null;
			}

			// 二重送信防止を解除.
			isConnecting = false;

			if ( IsServerError() || ManagerBase<SELDANOR.Raid>.isError() )
			{
				// サーバー側エラー.
				// レイド側エラー.
				// 通信が終了し、ウインドウ連打が収まってからエラー処理をしたい.
				if ( IsServerResultError( out serverCode ) )
				{
					// レイドの奇襲報酬エラー（通信ではコードが返ってくる）.
					resultCode = (SERVER_RAID_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// 通信エラーは、SERVER_CODEの「通信が出来ません」を出す（JSON解析で通信エラーの値はないので、適当な値を挿入）.
					serverCode = SERVER_CODE.CANT_CONNECTION;
					resultCode = SERVER_RAID_CODE.WEB;
				}
				else
				{
					// SERVER_CODEの「処理続行不能な致命的エラー」を出す必要がある.
					// この場合、WebではなくレイドのAPIであると判断できる.
					serverCode = SERVER_CODE.PROC_ERROR;
					resultCode = (SERVER_RAID_CODE)ManagerBase<SELDANOR.Raid>.getErrorCode();
				}

				// REWARD_NOT_FOUND skips the dialog, retry and fatal checks. It falls through to
				// the callback with null data and that code.
				if( resultCode != SERVER_RAID_CODE.REWARD_NOT_FOUND )
				{
					// エラーダイアログを表示.
					yield return Instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, 2 ) );

					// 通信エラーは再送信.
					if ( ( resultCode == SERVER_RAID_CODE.WEB ) || ( resultCode == SERVER_RAID_CODE.TIME_OUT ) )
					{
						continue;
					}

					// 致命的なエラーはコールバックを呼ばない.
					if ( IsFatalError( (int)resultCode ) )
					{
						yield break;
					}
				}
			}
			else
			{
				// API 成功.

				RaidReward result = SELDANOR.Raid.getRaidRewardResult();

				// Each user entry in the reply becomes a RaidUserRewardInfo. Its rewards are first
				// collected into a list and then copied to an array.
				List< RaidUserRewardInfo > userRewardInfoList = new List< RaidUserRewardInfo >();

				for( int i = 0; i < result.userRewardListNum; ++ i )
				{
					var userReward = result.userRewardList( i );

					var rewardItemList = new List< PvpRewardItem >();

					for( int j = 0; j < userReward.rewardListNum; ++ j )
					{
						var reward = userReward.rewardList( j );
						// The numeric reward type from the reply is cast to PVP_REWARD_TYPE, and
						// id, count and level are passed through unchanged.
						var rewardItem = new PvpRewardItem( (PVP_REWARD_TYPE)reward.rewardType, reward.rewardId, reward.rewardCount, reward.rewardLv );
						rewardItemList.Add( rewardItem );
					}

					var info = new RaidUserRewardInfo(
						userReward.uid,
						rewardItemList.ToArray()
					);

					userRewardInfoList.Add( info );
				}

				// Status and mode are cast to client enums, and the created and expired Unix times
				// are converted with UnixTimeToSystemDate before the reward data is built.
				raidRewardData = new RaidRewardData(
					(RAID_STATUS)result.status,
					(RAID_MODE)result.raidMode,
					result.maxScore,
					result.maxScore,
					result.createdUid,
					UnixTimeToSystemDate( result.createdAt ),
					UnixTimeToSystemDate( result.expiredAt ),
					result.bonusScore,
					result.totalDamage,
					result.prizeList,
					userRewardInfoList.ToArray(),
					result.itemUid,
					result.kirariItemPoint
					);
			}

			// Reached after a success and after non-retried, non-fatal errors, including
			// REWARD_NOT_FOUND.
			break;
		}

		// 通信の終了時コールバックを呼び出す.
		callback( raidRewardData, resultCode, serverCode );
	}

	/// <summary>
	/// 奇襲ランキングを取得します.
	/// </summary>
	/// <param name="setting">Setting.</param>
	/// <param name="callback">Callback.</param>
	public static IEnumerator getRaidRanking( RaidGetRankingPostData setting, Action<RaidRankingData, SERVER_RAID_CODE, SERVER_CODE> callback )
	{
		RaidRankingData raidRankingData;
		SERVER_RAID_CODE resultCode;
		SERVER_CODE serverCode;

		while ( true )
		{
			// 初期化.
			raidRankingData = null;
			resultCode = SERVER_RAID_CODE.OK;
			serverCode = SERVER_CODE.OK;

			// すぐに処理が返ってきたときのための二重送信防止.
			while ( isConnecting )
			{
				yield return null;
			}

			isConnecting = true;

			// Every request field comes from setting. FetchType is sent as an int.
			Raid.getRaidRanking( Instance, setting.RaidNo, setting.Page, (int)setting.FetchType, setting.FilterValue, setting.Offset, setting.rankPageDisp );
			while( !ManagerBase<SELDANOR.Raid>.isDone() )
			{
				yield return null;
			}

			// 二重送信防止を解除.
			isConnecting = false;

			if ( IsServerError() || ManagerBase<SELDANOR.Raid>.isError() )
			{
				// サーバー側エラー.
				// レイド側エラー.
				// 通信が終了し、ウインドウ連打が収まってからエラー処理をしたい.
				if ( IsServerResultError( out serverCode ) )
				{
					// レイドのランキングエラー（通信ではコードが返ってくる）.
					resultCode = (SERVER_RAID_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// 通信エラーは、SERVER_CODEの「通信が出来ません」を出す（JSON解析で通信エラーの値はないので、適当な値を挿入）.
					serverCode = SERVER_CODE.CANT_CONNECTION;
					resultCode = SERVER_RAID_CODE.WEB;
				}
				else
				{
					// SERVER_CODEの「処理続行不能な致命的エラー」を出す必要がある.
					// この場合、WebではなくレイドのAPIであると判断できる.
					serverCode = SERVER_CODE.PROC_ERROR;
					resultCode = (SERVER_RAID_CODE)ManagerBase<SELDANOR.Raid>.getErrorCode();
				}

				// RANKING_NOT_FOUND is passed to the callback silently, with null ranking data and
				// no dialog.
				if( resultCode != SERVER_RAID_CODE.RANKING_NOT_FOUND )
				{
					// エラーダイアログを表示.
					yield return Instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, 2 ) );

					// 通信エラーは再送信.
					if ( ( resultCode == SERVER_RAID_CODE.WEB ) || ( resultCode == SERVER_RAID_CODE.TIME_OUT ) )
					{
						continue;
					}

					// 致命的なエラーはコールバックを呼ばない.
					if ( IsFatalError( (int)resultCode ) )
					{
						yield break;
					}
				}
			}
			else
			{
				// API 成功.

				RaidRankingResult result = SELDANOR.Raid.getRaidRankingResult();

				// Each filter entry's numeric rankType is cast to RANKING_FETCH_TYPE, and its id
				// and name are kept.
				List< RaidRankingFilter > rankingFilterList = new List< RaidRankingFilter >();

				for( int i = 0; i < result.rankFilterListNum; ++ i )
				{
					rankingFilterList.Add( new RaidRankingFilter(
						(RANKING_FETCH_TYPE)result.rankFilterList( i ).rankType,
						result.rankFilterList( i ).rankFilterId,
						result.rankFilterList( i ).rankFilterName
						) );
				}

				List< RaidRankingInfo > rankingList = new List< RaidRankingInfo >();

				for( int i = 0; i < result.rankingListNum; ++ i )
				{
					var rank = result.rankingList( i );
					// The rate flag is true only when damageValueRate is exactly 1. The trailing
					// && true does not change the result.
					rankingList.Add( new RaidRankingInfo(
						rank.currentRank,
						rank.uid,
						rank.nickname,
						rank.mostDamageScore,
						rank.bonusScore,
						rank.damageValue,
						( 1 == rank.damageValueRate ) && true
						) );
				}

				// When FetchType is 0 and the reply reports myRank -1, setting.FilterValue is
				// changed to 1. This happens after the request was sent, so it cannot affect this
				// response, only later uses of setting.
				if( 0 == (int)setting.FetchType && ( -1 == result.myRank ) )
				{
					// 自分の順位が無いときはフィルターIDを1にする.
					setting.FilterValue = 1;
				}

				raidRankingData = new RaidRankingData(
					(RAID_STATUS)result.status,
					(RAID_MODE)result.raidMode,
					result.score,
					result.maxScore,
					result.bonusScore,
					UnixTimeToSystemDate( result.createdAt ),
					UnixTimeToSystemDate( result.expiredAt ),
					result.totalDamage,
					result.isEnd,
					result.myDamageScore,
					result.myRank,
					rankingFilterList.ToArray(),
					rankingList.ToArray(),
					result.nextRankPage
					);
				// The ranking type name and start index are not constructor arguments, so they are
				// set on the finished object.
				raidRankingData.type_name = result.rankingTypeName;
				raidRankingData.param = result.startIdx;
			}

			break;
		}

		// 通信の終了時コールバックを呼び出す.
		callback( raidRankingData, resultCode, serverCode );
	}

	/// <summary>
	/// サーバーからシェア先遠征のデフォルトパーティ情報を更新します.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public static IEnumerator UpdateShareExploreDefaultPartyFromServer( Action<SERVER_CODE> callback )
	{
		// This request uses only SERVER_CODE, and the callback receives just that code.
		SERVER_CODE serverCode;

		while ( true )
		{
			// 初期化.
			serverCode = SERVER_CODE.OK;

			// すぐに処理が返ってきたときのための二重送信防止.
			while ( isConnecting )
			{
				yield return null;
			}

			isConnecting = true;

			// Checks through the Generic manager with the "explore" key and 0. Polling and error
			// checks below use ManagerBase<SELDANOR.Generic>.
			Generic.check( Instance, "explore", 0 );
			while( !ManagerBase<SELDANOR.Generic>.isDone() )
			{
				yield return null;
			}

			// 二重送信防止を解除.
			isConnecting = false;

			// Unlike the raid requests, the server code is kept as returned, and there is no
			// not-found exception, so every error here shows the dialog.
			if ( IsServerError() || ManagerBase<SELDANOR.Generic>.isError() )
			{
				// サーバー側エラー.
				// Generic側エラー.
				// 通信が終了し、ウインドウ連打が収まってからエラー処理をしたい.
				if ( IsServerResultError( out serverCode ) )
				{
					// サーバーから返ってきたコードをそのまま使う.
				}
				else if ( IsWebError() )
				{
					// 通信エラーは、SERVER_CODEの「通信が出来ません」を出す（JSON解析で通信エラーの値はないので、適当な値を挿入）.
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					// 内部で独自に返すエラー（通信では無い）.
					// この場合、WebではなくGenericのAPIであると判断できる.
					serverCode = (SERVER_CODE)ManagerBase<SELDANOR.Generic>.getErrorCode();
				}

				// エラーダイアログを表示.
				yield return Instance.StartCoroutine( ShareErrorDialog( (int)serverCode, serverCode, 2 ) );

				// 通信エラーは再送信.
				if ( ( serverCode == SERVER_CODE.CANT_CONNECTION ) || ( serverCode == SERVER_CODE.TIME_OUT ) )
				{
					// CANT_CONNECTION and TIME_OUT resend the same check after the dialog closes.
					continue;
				}

				// 致命的なエラーはコールバックを呼ばない.
				if ( IsFatalError( (int)serverCode ) )
				{
					// Fatal codes end the coroutine with no callback, as in the raid requests.
					yield break;
				}
			}
			else
			{
				// API 成功.

				// シェア先遠征のデフォルトパーティ情報をアプリのデータベースに反映.
				GameDataHolder.Instance.SetupShareExplorePartyFromServer();
			}

			// Reached after a success, once the party data has been applied, and after non-fatal,
			// non-retried errors.
			break;
		}

		// 通信の終了時コールバックを呼び出す.
		if ( callback != null )
		{
			// Unlike the raid methods, the callback is null-checked here, so callers may pass
			// null.
			callback( serverCode );
		}
	}

	/// <summary>
	/// 遠征シェア一覧を取得します.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public static IEnumerator GetExploreList( Action<Share.ExploreInfoData, SERVER_EXPLORE_CODE, SERVER_CODE> callback )
	{
		// Reset on each pass together with resultCode and exploreInfoData.
		SERVER_CODE serverCode;
		SERVER_EXPLORE_CODE resultCode;

		Share.ExploreInfoData exploreInfoData;

		while ( true )
		{
			// 初期化.
			serverCode = SERVER_CODE.OK;
			resultCode = SERVER_EXPLORE_CODE.OK;
			exploreInfoData = null;

			// すぐに処理が返ってきたときのための二重送信防止.
			while ( isConnecting )
			{
				yield return null;
			}

			isConnecting = true;

			// Takes no arguments beyond the instance. The reply is read through the Explore
			// manager below.
			Explore.getExploreList( Instance );
			while( !ManagerBase<SELDANOR.Explore>.isDone() )
			{
				yield return null;
			}

			// 二重送信防止を解除.
			isConnecting = false;

			// There is no not-found exception here: any error shows the dialog before the retry
			// and fatal checks.
			if ( IsServerError() || ManagerBase<SELDANOR.Explore>.isError() )
			{
				// サーバー側エラー.
				// レイド側エラー.
				// 通信が終了し、ウインドウ連打が収まってからエラー処理をしたい.
				if ( IsServerResultError( out serverCode ) )
				{
					// 遠征リストエラー（通信ではコードが返ってくる）.
					resultCode = (SERVER_EXPLORE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// 通信エラーは、SERVER_CODEの「通信が出来ません」を出す（JSON解析で通信エラーの値はないので、適当な値を挿入）.
					serverCode = SERVER_CODE.CANT_CONNECTION;
					resultCode = SERVER_EXPLORE_CODE.WEB;
				}
				else
				{
					// SERVER_CODEの「処理続行不能な致命的エラー」を出す必要がある.
					// この場合、WebではなくレイドのAPIであると判断できる.
					serverCode = SERVER_CODE.PROC_ERROR;
					resultCode = (SERVER_EXPLORE_CODE)ManagerBase<SELDANOR.Explore>.getErrorCode();
				}

				// エラーダイアログを表示.
				Coroutine errorCheckCoroutine = Instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, 2 ) );
				// The dialog coroutine is started first and then awaited, so the retry decision
				// waits until the dialog finishes.
				yield return errorCheckCoroutine;

				// 通信エラーは再送信.
				if ( ( resultCode == SERVER_EXPLORE_CODE.WEB ) || ( resultCode == SERVER_EXPLORE_CODE.TIME_OUT ) )
				{
					continue;
				}

				// 致命的なエラーはコールバックを呼ばない.
				if ( IsFatalError( (int)resultCode ) )
				{
					yield break;
				}
			}
			else
			{
				// API 成功.
				List< Share.ExploreListData > exploreList = new List< Share.ExploreListData >();

				// The three lists in the reply are merged into one exploreList in a fixed order:
				// active entries, then hall-of-fame entries, then entries that were helped.
				SELDANOR.ExploreList result = SELDANOR.Explore.getExploreListResult();

				// 有効な遠征シェア.
				for ( int i = 0; i < result.exploreListCnt; i++ )
				{
					// Active entries use the constructor overload that takes request, comment,
					// help and reward fields. Flags are true only when the reply value is exactly
					// 1.
					SELDANOR.ExploreListItem exploreItem = result.exploreList( i );

					Share.ExploreListData exploreData = new Share.ExploreListData(
							exploreItem.exploreDataId, 
							exploreItem.exploreExtraId,
							exploreItem.exploreCategory,
							exploreItem.exploreKumiai,
							( Share.EXPLORE_STATUS )exploreItem.exploreHelpStatus,
							UnixTimeToSystemDate( exploreItem.exploreCreatedDate ),
							exploreItem.resultTitle,
							exploreItem.resultKumiai,
							exploreItem.requestUid,
							exploreItem.requestUname,
							( exploreItem.isRequestComment == 1 ) && true,
							exploreItem.requestComment,
							( exploreItem.isHelpRequest == 1 ) && true,
							UnixTimeToSystemDate( exploreItem.helpRequestDate ),
							UnixTimeToSystemDate( exploreItem.helpRequestExpires ),
							( exploreItem.isReceiveReward == 1 ) && true,
							exploreItem.targetHelpUid
						);

					exploreList.Add( exploreData );
				}

				// 有効な遠征シェア（殿堂入り）.
				for ( int i = 0; i < result.exploreSpListCnt; i++ )
				{
					SELDANOR.ExploreListItem exploreItem = result.exploreSpList( i );

					// Hall-of-fame entries use a different overload, with expiry, special title
					// and help times, so their fields are set differently from the active entries.
					Share.ExploreListData exploreData = new Share.ExploreListData(
							exploreItem.exploreDataId,
							exploreItem.exploreExtraId,
							exploreItem.exploreCategory,
							exploreItem.exploreKumiai,
							( Share.EXPLORE_STATUS )exploreItem.exploreHelpStatus,
							UnixTimeToSystemDate( exploreItem.exploreCreatedDate ),
							UnixTimeToSystemDate( exploreItem.exploreExpires ),
							exploreItem.spTitle,
							( exploreItem.isHelpRequest == 1 ) && true,
							UnixTimeToSystemDate( exploreItem.helpRequestDate ),
							UnixTimeToSystemDate( exploreItem.helpRequestExpires ),
							exploreItem.resultTitle,
							exploreItem.resultKumiai,
							exploreItem.targetNkmUid
						);

					exploreList.Add( exploreData );
				}

				// 助けてもらった遠征シェア.
				for ( int i = 0; i < result.exploreHelpListCnt; i++ )
				{
					SELDANOR.ExploreListItem exploreItem = result.exploreHelpList( i );

					// Helped entries use a third overload that carries the helper's uid and name
					// and the hall-of-fame flag.
					Share.ExploreListData exploreData = new Share.ExploreListData(
							exploreItem.exploreDataId, 
							exploreItem.exploreExtraId,
							exploreItem.exploreCategory,
							exploreItem.exploreKumiai,
							( Share.EXPLORE_STATUS )exploreItem.exploreHelpStatus,
							UnixTimeToSystemDate( exploreItem.exploreCreatedDate ),
							UnixTimeToSystemDate( exploreItem.exploreExpires ),
							( exploreItem.isSpHallOfFame == 1 ) && true,
							( exploreItem.isRequestComment == 1 ) && true,
							exploreItem.targetNkmUid,
							exploreItem.targetNkmKumiai,
							exploreItem.helpUid,
							exploreItem.helpUname
						);

					exploreList.Add( exploreData );
				}

				// 本データ.
				exploreInfoData = new Share.ExploreInfoData
					(
						( result.isExploring == 1 ) && true,
						( result.isHelpReceive == 1 ) && true,
						( result.isHelpNotFound == 1 ) && true,
						exploreList
					);

				// シェア先遠征データベースを更新.
				ShareExploreDB.Instance.exploreList = exploreInfoData;
			}

			// On an error that is neither retried nor fatal, exploreInfoData is still null and
			// ShareExploreDB is not updated.
			break;
		}

		// Null-checked, so the callback is optional. It runs after success and after non-fatal
		// errors.
		if ( callback != null )
		{
			callback( exploreInfoData, resultCode, serverCode );
		}
	}

	/// <summary>
	/// 派遣シェア一覧を取得します.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public static IEnumerator GetPartyList( Action<SERVER_EXPLORE_CODE, SERVER_CODE> callback )
	{
		// Set once, because there is no retry loop: one request at most per call.
		SERVER_CODE serverCode = SERVER_CODE.OK;
		SERVER_EXPLORE_CODE resultCode = SERVER_EXPLORE_CODE.OK;

		// すぐに処理が返ってきたときのための二重送信防止.
		if ( isConnecting )
		{
			// If another request holds the flag, this waits one frame and the coroutine ends. It
			// sends no request and never calls the callback.
			yield return null;
		}
		else
		{

			// Set only on the branch that sends the request, and cleared after isDone, as in the
			// other methods.
			isConnecting = true;

			SELDANOR.Explore.getPartyList( Instance );
			while( !ManagerBase<SELDANOR.Explore>.isDone() )
			{
				yield return null;
			}

			// 二重送信防止を解除.
			isConnecting = false;

			// Errors here show a TITLE-type dialog, nested by yielding the enumerator directly.
			// There is no retry or fatal check, so the callback still receives the error codes
			// afterwards.
			if ( IsServerError() || ManagerBase<SELDANOR.Explore>.isError() )
			{
				// サーバー側エラー.
				// レイド側エラー.
				// 通信が終了し、ウインドウ連打が収まってからエラー処理をしたい.
				if ( IsServerResultError( out serverCode ) )
				{
					// 遠征リストエラー（通信ではコードが返ってくる）.
					resultCode = (SERVER_EXPLORE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// 通信エラーは、SERVER_CODEの「通信が出来ません」を出す（JSON解析で通信エラーの値はないので、適当な値を挿入）.
					serverCode = SERVER_CODE.CANT_CONNECTION;
					resultCode = SERVER_EXPLORE_CODE.WEB;
				}
				else
				{
					// SERVER_CODEの「処理続行不能な致命的エラー」を出す必要がある.
					// この場合、WebではなくレイドのAPIであると判断できる.
					serverCode = SERVER_CODE.PROC_ERROR;
					resultCode = (SERVER_EXPLORE_CODE)ManagerBase<SELDANOR.Explore>.getErrorCode();
				}

				// エラーダイアログを表示.
				yield return ShareErrorDialog( (int)resultCode, serverCode, (int)ErrorDialog.ERROR_TYPE.TITLE );
			}
			else
			{
				// API 成功.
				SELDANOR.PartyList partyList = SELDANOR.Explore.getPartyListResult();

				// On success, the reply's values are copied field by field into the ShareExploreDB
				// singleton, overwriting what it held before.
				ShareExploreDB shareExploreDB = ShareExploreDB.Instance;

				shareExploreDB.partyPlayerReviewPost = partyList.playerReviewPost;	//!< プレイヤー派遣察看申請中.
				shareExploreDB.partyPlayerDeparture = partyList.playerDeparture;	//!< プレイヤー派遣中.
				shareExploreDB.partyPlayerViewing = partyList.playerViewing;		//!< プレイヤー閲覧中.
				shareExploreDB.partyPlayerAvailable = partyList.playerAvailable;	//!< プレイヤー閲覧可能.
				shareExploreDB.partyGuildReviewPost = partyList.guildReviewPost;	//!< ギルド派遣察看申請中.
				shareExploreDB.partyGuildDeparture = partyList.guildDeparture;		//!< ギルド派遣中.
				shareExploreDB.partyGuildViewing = partyList.guildViewing;			//!< ギルド閲覧中.
				shareExploreDB.partyGuildHelpSt = partyList.guildHelpSt;			//!< ギルド助け合う.
				shareExploreDB.partyGuildAvailable = partyList.guildAvailable;		//!< ギルド閲覧可能.
				shareExploreDB.helpUsage = partyList.helpUsage;						//!< 助ける受け入れ許可範囲（0:プレイヤー、1:ギルド、2:プレイヤー&ギルド、3指定ギルド）.
				shareExploreDB.partyRefreshCount = partyList.partyRefreshCount;		//!< パーティ更新回数.
				shareExploreDB.helpTimingSt1 = partyList.helpTimingSt1;				//!< 助ける優先順位（1:遠距離プレミアムから、2:近距離プレミアムから、3:上位遠距離―ノーマルから、4:上位近距離―ノーマルから、5:遠距離ノーマルから 、6:近距離ノーマルから）.
				shareExploreDB.helpTimingSt2 = partyList.helpTimingSt2;				//!< 助ける優先順位（1:遠距離プレミアムから、2:近距離プレミアムから、3:上位遠距離―ノーマルから、4:上位近距離―ノーマルから、5:遠距離ノーマルから 、6:近距離ノーマルから）.
				shareExploreDB.helpTimingSt3 = partyList.helpTimingSt3;				//!< 助ける優先順位（1:遠距離プレミアムから、2:近距離プレミアムから、3:上位遠距離―ノーマルから、4:上位近距離―ノーマルから、5:遠距離ノーマルから 、6:近距離ノーマルから）.
				shareExploreDB.helpTimingSt4 = partyList.helpTimingSt4;				//!< 助ける優先順位（1:遠距離プレミアムから、2:近距離プレミアムから、3:上位遠距離―ノーマルから、4:上位近距離―ノーマルから、5:遠距離ノーマルから 、6:近距離ノーマルから）.
				shareExploreDB.helpTimingSt5 = partyList.helpTimingSt5;				//!< 助ける優先順位（1:遠距離プレミアムから、2:近距離プレミアムから、3:上位遠距離―ノーマルから、4:上位近距離―ノーマルから、5:遠距離ノーマルから 、6:近距離ノーマルから）.
				shareExploreDB.helpTimingSt6 = partyList.helpTimingSt6;				//!< 助ける優先順位（1:遠距離プレミアムから、2:近距離プレミアムから、3:上位遠距離―ノーマルから、4:上位近距離―ノーマルから、5:遠距離ノーマルから 、6:近距離ノーマルから）.
				shareExploreDB.targetGuildNum = partyList.targetGuildNum;			//!< 指定ギルド受領可能数.
			}
			// Runs after both success and error, but not when the call ended early because the
			// flag was set.
			if ( callback != null )
			{
				callback( resultCode, serverCode );
			}
		}
	}
}
