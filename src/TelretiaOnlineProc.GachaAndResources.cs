/*
 * Each of these coroutines sends one request through a SELDANOR module: a troop lock toggle, the
 * gacha list, a gacha draw, the resource list or a resource download. Each waits for its request
 * to finish and then reports through a callback. All of them share one loop: wait for
 * TelretiaOnlineProc.isConnecting to clear and hold it during the request. After the request, they
 * map server, web or module errors to a code, show ShareErrorDialog, and then resend on two retry
 * codes or stop on fatal ones. Successful results are written into shared stores such as
 * ShareTroopsDB, SharePlayerDB, ShareItemDB and save data before the callback runs, and a fatal
 * error ends a routine without invoking its callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// 同期処理
	/// </summary>
	public IEnumerator Get_TroopsDetail(int targetUid, bool isVip, System.Action<bool, Share.SERVER_CODE> callback)
	{
		// Sends a toggle for the troop's uIdx and, on success, copies isVip into the local troop's
		// IsLock, so the callback gets isVip back together with the final code. Battle codes 2 and
		// 4 repeat the whole request, while other non-fatal errors leave the loop and report
		// result.
		Share.SERVER_CODE result;
		Share.SERVER_BATTLE_CODE serverBatleResult;

		while (true)
		{
			result = Share.SERVER_CODE.OK;
			serverBatleResult = Share.SERVER_BATTLE_CODE.OK;

			// TelretiaOnlineProc.isConnecting serialises requests: each routine waits for it to clear, sets it
			// before sending and clears it once the request is done, so only one request is in
			// flight at a time.
			while (true == TelretiaOnlineProc.isConnecting)
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = true;

			SELDANOR.Protect.toggle(
				SingletonMonoBehaviour<TelretiaOnlineProc>.Instance,
				0,
				TelretiaOnlineProc.GetuIdx(targetUid, TelretiaOnlineProc.uIdxType.TROOPS)
			);

			while (false == SELDANOR.Protect.isDone())
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = false;

			if (true == TelretiaOnlineProc.IsServerError() || true == SELDANOR.Protect.isError())
			{
				// IsServerResultError fills result with the server's own code, which is moved into
				// serverBatleResult so that result can carry the PROC_ERROR category instead.
				if (true == TelretiaOnlineProc.IsServerResultError(out result))
				{
					serverBatleResult = (Share.SERVER_BATTLE_CODE)result;
					result = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (true == TelretiaOnlineProc.IsWebError())
				{
					result = Share.SERVER_CODE.CANT_CONNECTION;
					// The web-error branch picks battle code 2, which is one of the two codes that
					// loop back below and resend.
					serverBatleResult = (Share.SERVER_BATTLE_CODE)2;
				}
				else
				{
					result = Share.SERVER_CODE.PROC_ERROR;
					serverBatleResult = (Share.SERVER_BATTLE_CODE)SELDANOR.Protect.getErrorCode();
				}

				// The dialog is awaited, so the retry, exit or callback happens only after it has
				// closed.
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(
						(int)serverBatleResult,
						result, 2, false, false, false, false, 0.0f, false
					)
				);

				if ((serverBatleResult == (Share.SERVER_BATTLE_CODE)2) ||
					(serverBatleResult == (Share.SERVER_BATTLE_CODE)4))
				{
					continue;
				}
				else
				{
					if (TelretiaOnlineProc.IsFatalError((int)serverBatleResult))
					{
						yield break;
					}
				}
			}
			else
			{
				Share.TroopsData troopsData;

				troopsData = ShareTroopsDB.Instance.GetTroopsDataByUid(targetUid);

				// IsLock is changed only after a successful response, so a failed toggle leaves
				// the local flag as it was.
				troopsData.IsLock = isVip;
			}

			break;
		}

		callback(isVip, result);
		yield break;
	}



	/// <summary>
	/// ガチャ一覧を返します
	/// </summary>
	/// <param name="gachaData">Gacha data.</param>
	public IEnumerator Get_TurnGachaList(Share.GachaData[] gachaData, System.Action<Share.GachaData[], Share.SERVER_CODE> callback)
	{
		// Requests the server's gacha list and turns each entry into a Share.GachaData. The
		// callback gets the array when error is OK and null otherwise, along with result cast to
		// SERVER_CODE.
		List<Share.GachaData> gachaInfo = new List<Share.GachaData>();
		Share.SERVER_CASTLE_CODE result;
		Share.SERVER_CODE error;
		TownTutorial townTutorial;

		// While the tutorial is played, a list cached by an earlier call can be replayed without a
		// request at one tutorial step.
		if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
		{
			GameObject townTutorialObject;

			townTutorialObject = GameObject.Find("TownTutorial");
			if (null != townTutorialObject)
			{
				townTutorial = townTutorialObject.GetComponent<TownTutorial>();
				// The replay happens only when the TownTutorial object exists, its iAdvecnceStep
				// is 3 and GetExplainFlag returns 5. Clearing the cache afterwards makes it serve
				// just once.
				if ((null != townTutorial) && (3 == townTutorial.iAdvecnceStep) && (5 == townTutorial.GetExplainFlag()))
				{
					callback(TelretiaOnlineProc.tutorialGachaList.ToArray(), Share.SERVER_CODE.OK);
					TelretiaOnlineProc.tutorialGachaList = null;
					yield break;
				}
			}
		}

		while (true)
		{
			// result is the castle code handed to the callback, while error decides whether the
			// list is parsed after the loop.
			result = 0;
			error = Share.SERVER_CODE.OK;

			while (true == TelretiaOnlineProc.isConnecting)
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = true;

			SELDANOR.Gacha.getGachaList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);

			while (false == SELDANOR.Gacha.isDone())
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = false;
			// Unlike the other routines, the gacha calls also clear TelretiaOnlineProc.isBackToTitle once the
			// request completes.
			TelretiaOnlineProc.isBackToTitle = false;

			if ((true == TelretiaOnlineProc.IsServerError()) || (true == SELDANOR.Gacha.isError()))
			{
				if (true == TelretiaOnlineProc.IsServerResultError(out error))
				{
					result = (Share.SERVER_CASTLE_CODE)error;
					error = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (true == TelretiaOnlineProc.IsWebError())
				{
					error = Share.SERVER_CODE.CANT_CONNECTION;
					result = (Share.SERVER_CASTLE_CODE)2;
				}
				else
				{
					error = Share.SERVER_CODE.PROC_ERROR;
					result = (Share.SERVER_CASTLE_CODE)SELDANOR.Gacha.getErrorCode();
				}

				// While IsPlayingTutorial is set, only fatal errors show a dialog (with mode 1) and stop; other
				// errors fall through with no dialog and no retry.
				if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
				{
					if (true == TelretiaOnlineProc.IsFatalError((int)result))
					{
						yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(
								(int)result,
								error, 1, false, false, false, false, 0.0f, false
							)
						);

						yield break;
					}
				}
				else
				{
					yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(
							(int)result,
							error, 2, false, false, false, false, 0.0f, false
						)
					);

					// Outside the tutorial, codes 2 and 4 resend the list request after the
					// dialog. Other non-fatal codes leave the loop with error set, so no list is
					// parsed.
					if ((result == (Share.SERVER_CASTLE_CODE)2) ||
						(result == (Share.SERVER_CASTLE_CODE)4))
					{
						continue;
					}
					else
					{
						if (true == TelretiaOnlineProc.IsFatalError((int)result))
						{
							yield break;
						}
					}
				}
			}

			break;
		}

		if (Share.SERVER_CODE.OK == error)
		{
			SELDANOR.GachaList gachaResult;
			int i;

			gachaResult = SELDANOR.Gacha.getGachaListResult();
			// A count of zero or less counts as a failure: error becomes PROC_ERROR so the
			// callback gets a null array, while result is reset to OK.
			if (gachaResult.gachaListCnt <= 0)
			{
				error = Share.SERVER_CODE.PROC_ERROR;
				result = Share.SERVER_CASTLE_CODE.OK;
			}
			else
			{
				for (i = 0; i < gachaResult.gachaListCnt; ++i)
				{
					SELDANOR.GachaListItem item;
					Share.GACHA_TYPE gachaType;
					Share.GACHA_CONSUME_PT_TYPE consumePtType;
					int consumePt;
					int originConsumePt;

					item = gachaResult.gachaList(i);

					// During the tutorial, or for items with gachaType 3, the entry becomes a rare jewel draw:
					// unit price CommonData.GACHA_USE_JEWEL and a batch price of GACHA_USE_JEWEL times ticketGachaBatchCount.
					if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial || item.gachaType == 3)
					{
						gachaType = Share.GACHA_TYPE.RARE;
						consumePtType = Share.GACHA_CONSUME_PT_TYPE.JEWEL;
						consumePt = CommonData.GACHA_USE_JEWEL;
						// For example, with GACHA_USE_JEWEL at 50 and ticketGachaBatchCount at 10,
						// consumePt is 50 and originConsumePt is 500.
						originConsumePt = CommonData.GACHA_USE_JEWEL * ticketGachaBatchCount;
					}
					else
					{
						gachaType = (Share.GACHA_TYPE)item.gachaType;
						consumePtType = (Share.GACHA_CONSUME_PT_TYPE)item.consumePtType;
						consumePt = item.turn1ConsumePtCnt;
						originConsumePt = item.turn11ConsumePtCnt;
					}

					// Event gachas keep per-draw detail in two GachaExecInformation blocks, one
					// for a single draw (count 1) and one for the batch. Each block holds its turn
					// count, before and after UR rates, discount, bonus and reset time. Other
					// types get only the batch size and the two prices. In both shapes the batch
					// size is ticketGachaBatchCount for ticket gachas and 11 otherwise.
					if (Share.GACHA_TYPE.EVENT == gachaType)
					{
						gachaInfo.Add(new Share.GachaData(
								gachaType,
								item.gachaNo,
								consumePtType,
								item.ozq,
								item.ࡀ,
								new Share.GachaExecInformation(
									1,
									consumePt,
									item.turn1TurnCnt,
									item.turn1BeforeUrRate,
									item.turn1AfterUrRate,
									item.turn1DiscountRate,
									item.turn1Bonus,
									item.turn1ResetTime
								),
								new Share.GachaExecInformation(
									(Share.GACHA_CONSUME_PT_TYPE.TICKET == consumePtType) ? ticketGachaBatchCount : 11,
									originConsumePt,
									item.turn11TurnCnt,
									item.turn11BeforeUrRate,
									item.turn11AfterUrRate,
									item.turn11DiscountRate,
									item.turn11Bonus,
									item.turn11ResetTime
								)
							)
						);
					}
					else
					{
						gachaInfo.Add(new Share.GachaData(
								gachaType,
								item.gachaNo,
								consumePtType,
								(Share.GACHA_CONSUME_PT_TYPE.TICKET == consumePtType) ? ticketGachaBatchCount : 11,
								consumePt,
								originConsumePt,
								item.ozq,
								item.ࡀ
							)
						);
					}
				}

				// The parsed list is cached only while IsPlayingTutorial is set, for the tutorial replay above.
				if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
				{
					TelretiaOnlineProc.tutorialGachaList = gachaInfo;
				}
			}
		}

		// On success result is still OK, so the callback gets OK with the array. On failure it
		// gets the castle code cast to SERVER_CODE, or OK with a null array for an empty list.
		callback(
			(Share.SERVER_CODE.OK == error) ? gachaInfo.ToArray() : null,
				(Share.SERVER_CODE)result
		);

		yield break;
	}



	/// <summary>
	/// ガチャを回します
	/// </summary>
	/// <param name="gachaData">Gacha data.</param>
	public IEnumerator Get_TurnGacha(Share.GachaData gachaData, int tutorial, System.Action<Share.TurnGachaData[], Share.ReceivedItemInformation[], Share.SERVER_CASTLE_CODE, Share.SERVER_CODE>  callback)
	{
		// Draws from gachaData.gachaImageId and records each drawn troop. It then charges the cost
		// locally by point type and, outside the tutorial, collects rewards and refreshes
		// inventories. Finally it calls back with both arrays and the castle and general codes.
		List<Share.TurnGachaData> turnGachaInfo = new List<Share.TurnGachaData>();
		List<Share.ReceivedItemInformation> receivedItemInformation = new List<Share.ReceivedItemInformation>();
		Share.SERVER_CODE error;
		Share.SERVER_CASTLE_CODE result;

		while (true)
		{
			error = Share.SERVER_CODE.OK;
			result = Share.SERVER_CASTLE_CODE.OK;

			while (true == TelretiaOnlineProc.isConnecting)
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = true;

			SELDANOR.Gacha.turnGacha(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, gachaData.gachaImageId, (1 == tutorial) ? 0 : 1, 1);

			while (false == SELDANOR.Gacha.isDone())
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = false;
			TelretiaOnlineProc.isBackToTitle = false;

			if ((true == TelretiaOnlineProc.IsServerError()) || (true == SELDANOR.Gacha.isError()))
			{
				if (true == TelretiaOnlineProc.IsServerResultError(out error))
				{
					result = (Share.SERVER_CASTLE_CODE)error;
					error = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (true == TelretiaOnlineProc.IsWebError())
				{
					error = Share.SERVER_CODE.CANT_CONNECTION;
					result = (Share.SERVER_CASTLE_CODE)2;
				}
				else
				{
					error = Share.SERVER_CODE.PROC_ERROR;
					result = (Share.SERVER_CASTLE_CODE)SELDANOR.Gacha.getErrorCode();
				}

				// In the tutorial a non-fatal error leaves the loop with no dialog, so the
				// callback gets empty arrays and the error codes.
				if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
				{
					if (true == TelretiaOnlineProc.IsFatalError((int)result))
					{
						yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(
								(int)result,
								error, 1, false, false, false, false, 0.0f, false
							)
						);

						yield break;
					}
				}
				else
				{
					// A GACHA_STEPUP_RESET result skips the dialog and the retry check and leaves
					// the loop, so the caller receives that code with empty arrays. Other errors
					// show the dialog, with its seventh argument true for ticket draws.
					if (Share.SERVER_CASTLE_CODE.GACHA_STEPUP_RESET != result)
					{
						yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(
								(int)result,
								error, 2, false, false, false, (Share.GACHA_CONSUME_PT_TYPE.TICKET == gachaData.consumePointType), 0.0f, false
							)
						);

						if ((result == (Share.SERVER_CASTLE_CODE)2) ||
							(result == (Share.SERVER_CASTLE_CODE)4))
						{
							continue;
						}
						else
						{
							if (true == TelretiaOnlineProc.IsFatalError((int)result))
							{
								yield break;
							}
						}
					}
				}
			}

			break;
		}

		if (Share.SERVER_CODE.OK == error)
		{
			SELDANOR.GachaResult gachaResult;
			int i;

			gachaResult = SELDANOR.Gacha.getTurnGachaResult();

			// During the tutorial, any unit already held under the tutorial uid is deleted first, so the
			// drawn unit can take that uid below.
			if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
			{
				Share.NewGameTutorialData ngtd;

				ngtd = ShareTutorial.Instance.GetNewGameTutorialData();

				if (0 != ngtd.Uid)
				{
					int[] uid;

					uid = new int[1] { ngtd.Uid };

					ShareTroopsDB.Instance.DeleteTroopsData(uid[0]);
				}
			}

			for (i = 0; i < gachaResult.troopsListCnt; ++i)
			{
				SELDANOR.GachaTroopsListItem item;
				Share.TroopsData troopsData;
				int refIndex;

				item = gachaResult.troopsList(i);
				// GetRefIndex maps the server's uTroopsIdx to the local index stored in each
				// TurnGachaData.
				refIndex = TelretiaOnlineProc.GetRefIndex(item.uTroopsIdx, TelretiaOnlineProc.uIdxType.TROOPS);

				turnGachaInfo.Add(new Share.TurnGachaData(item.troopsNo, (Share.RARITY)item.rarity, (item.isNew != 0) ? true : false, refIndex));

				if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
				{
					Share.NewGameTutorialData ngtd;

					ngtd = ShareTutorial.Instance.GetNewGameTutorialData();
					if (0 != ngtd.Uid)
					{
						List<Share.TroopsData> troopsDatas;

						troopsData = ShareTroopsDB.Instance.GetTroopsLevel1DataByNo(item.troopsNo);
						// TroopsDataSet is copied into a list, extended, and written back as a new
						// array.
						troopsDatas = System.Linq.Enumerable.ToList(ShareTroopsDB.Instance.TroopsDataSet);

						// refIndex is reassigned only after the TurnGachaData entry was built. The
						// returned entry therefore keeps the index from GetRefIndex, while the
						// stored troop takes the tutorial uid.
						troopsData.UID = refIndex = ngtd.Uid;
						troopsDatas.Add(troopsData);
						ShareTroopsDB.Instance.TroopsDataSet = troopsDatas.ToArray();
						ShareTutorial.Instance.GetNewGameTutorialData().SetGachaTroopsNo(item.troopsNo);
						// bTurnGacha and Gacha_SelectNo are static, so the drawn troop number
						// stays readable after this coroutine ends.
						TelretiaOnlineProc.bTurnGacha = true;
						TelretiaOnlineProc.Gacha_SelectNo = item.troopsNo;
					}
				}
			}

			Share.SharePlayerData playerData;

			playerData = SharePlayerDB.Instance.GetPlayerData();

			if (Share.GACHA_CONSUME_PT_TYPE.JEWEL == gachaData.consumePointType)
			{
				if (true == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
				{
					// During the tutorial the jewel cost is deducted locally; otherwise the balance
					// returned by the server replaces the local one.
					playerData.SetJewel(playerData.Jewel - CommonData.GACHA_USE_JEWEL);
				}
				else
				{
					playerData.SetJewel(gachaResult.jewel);
				}
			}
			else if (Share.GACHA_CONSUME_PT_TYPE.TICKET == gachaData.consumePointType)
			{
				int ticketCount;

				// The decrement is the local count minus the server's remaining count. For
				// example, 5 tickets held locally and gachaResult.ticket of 3 decrements 2, so the
				// store matches the server.
				ticketCount = ShareItemDB.Instance.GetTicketStoreByGachaNo(gachaData.gachaImageId).Count;

				ShareItemDB.Instance.DecrementTicketStore(ShareItemDB.Instance.GetTicketInfoByGachaNo(gachaData.gachaImageId), ticketCount - gachaResult.ticket);
			}
			else
			{
				// Friend points use oneExecConsumeNum on tutorial draws and tenExecConsumeNum otherwise, and are clamped to 0
				// if the result would go negative.
				playerData.SetFriendPoint(playerData.FriendPoint - ((1 == tutorial) ? gachaData.oneExecConsumeNum : gachaData.tenExecConsumeNum));
				// For example, 100 points minus a cost of 150 gives -50, which is then reset to 0.
				if (playerData.FriendPoint < 0)
				{
					playerData.SetFriendPoint(0);
				}
			}

			// Rewards and the inventory refresh are skipped during the tutorial.
			if (false == SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
			{
				for (i = 0; i < gachaResult.getRewardCnt; ++i)
				{
					SELDANOR.GachaRewardListItem item;
					Share.ReceivedItemInformation receivedItem;

					item = gachaResult.getRewardList(i);

					// Each reward row maps its type, first value, count and second value into a
					// ReceivedItemInformation in that argument order.
					receivedItem = new Share.ReceivedItemInformation(
						(Share.RECEIVED_ITEM_TYPE)item.rewardDataType,
						item.rewardDataValue1,
						item.rewardDataCnt,
						item.rewardDataValue2
					);

					receivedItemInformation.Add(receivedItem);
				}

				// The inventory refresh is awaited before the callback, so the caller sees the
				// updated stores.
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.UpdateInventories(null));
			}
		}

		callback(
			turnGachaInfo.ToArray(),
			receivedItemInformation.ToArray(),
			result,
			error
		);

		yield break;
	}

	/// <summary>
	/// 同期処理
	/// </summary>
	public IEnumerator List_Resource(Action<Share.SERVER_CODE> callback)
	{
		// Fetches the resource list. Here result is the SERVER_CODE itself, and retries depend on
		// CANT_CONNECTION or TIME_OUT rather than on a castle or battle code.
		Share.SERVER_CODE result;

		while (true)
		{
			result = Share.SERVER_CODE.OK;

			// Initialize runs at the start of every attempt, retries included, before the
			// connection flag is waited on.
			SELDANOR.Resource.Initialize();

			while (true == TelretiaOnlineProc.isConnecting)
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = true;
			SELDANOR.Resource.getResList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);

			while (false == SELDANOR.Resource.isDone())
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = false;

			if (true == TelretiaOnlineProc.IsServerError() || true == SELDANOR.Resource.isError())
			{
				// result already holds the code written by IsServerResultError, so this branch
				// changes nothing.
				if (true == TelretiaOnlineProc.IsServerResultError(out result))
				{
				}
				else if (true == TelretiaOnlineProc.IsWebError())
				{
					result = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					result = (Share.SERVER_CODE)SELDANOR.Resource.getErrorCode();
				}

				// The same code is passed as both the dialog's number and its category, with 0 as
				// the third argument.
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(
						(int)result,
						result, 0, false, false, false, false, 0.0f, false
					)
				);

				if ((result == Share.SERVER_CODE.CANT_CONNECTION) ||
					(result == Share.SERVER_CODE.TIME_OUT))
				{
					continue;
				}
				else
				{
					if (true == TelretiaOnlineProc.IsFatalError((int)result))
					{
						// On a fatal error the hidden load progress is awaited and the routine
						// ends, so the callback is not called.
						yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.WaitHideLoadProgress());
						yield break;
					}
				}
			}

			break;
		}

		// The callback is checked for null here before it is invoked.
		if (null != callback)
		{
			callback(result);
		}

		yield break;
	}

	/// <summary>
	/// 同期処理
	/// </summary>
	public IEnumerator List_ResourceDownload
	(
		string[] data,
		Action<float> callbackProgress,
		int expandCount,
		Action<Share.SERVER_CODE> callback
	)
	{
		// Downloads the resources named in data, reporting SELDANOR.Resource.ResFileSize to
		// callbackProgress once per frame while waiting. On success it stores the new resource
		// version and, when asked, expands files before calling back.
		Share.SERVER_CODE result;
		int milliSeconds;
		int resVer;

		while (true)
		{
			result = Share.SERVER_CODE.OK;
			milliSeconds = 0;

			while (true == TelretiaOnlineProc.isConnecting)
			{
				yield return null;
			}
			TelretiaOnlineProc.isConnecting = true;
			SELDANOR.Resource.getResourceDownload(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, data);

			while (false == SELDANOR.Resource.isDone())
			{
				callbackProgress((float)SELDANOR.Resource.ResFileSize);

				yield return null;
			}
			TelretiaOnlineProc.isConnecting = false;

			if (true == TelretiaOnlineProc.IsServerError() || true == SELDANOR.Resource.isError())
			{
				// milliSeconds carries the number shown by the dialog and checked for retry. It
				// stays 0 for a server result error, becomes 2 for a web error, and takes the
				// module's error code otherwise. Values 2 and 4 resend the request.
				if (true == TelretiaOnlineProc.IsServerResultError(out result))
				{
				}
				else if (true == TelretiaOnlineProc.IsWebError())
				{
					result = Share.SERVER_CODE.CANT_CONNECTION;
					milliSeconds = 2;
				}
				else
				{
					result = Share.SERVER_CODE.PROC_ERROR;
					milliSeconds = SELDANOR.Resource.getErrorCode();
				}

				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(
						milliSeconds,
						result, 0, false, false, false, false, 0.0f, false
					)
				);

				if ((milliSeconds == 2) ||
					(milliSeconds == 4))
				{
					continue;
				}
				else
				{
					// Fatality is decided from result here, not from milliSeconds.
					if (true == TelretiaOnlineProc.IsFatalError((int)result))
					{
						yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.WaitHideLoadProgress());
						yield break;
					}
				}
			}
			else
			{
				// The new version is written both to save data through Save.setResVer and to
				// WebAPI.resVersion.
				resVer = SELDANOR.Resource.GetVersion();
				SELDANOR.Save.setResVer(resVer);
				SELDANOR.SelvaTec.WebAPI.resVersion = resVer;

				if (expandCount > 0)
				{
					// Expansion runs only for a positive expandCount and is awaited, so the
					// callback fires after the files are expanded.
					yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ExpandFiles(expandCount));
				}
			}

			break;
		}

		if (null != callback)
		{
			callback(result);
		}

		yield break;
	}


}
