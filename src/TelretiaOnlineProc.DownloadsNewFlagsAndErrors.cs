/*
 * Wraps SELDANOR server calls as coroutines: troop locking, gacha listing and drawing, resource
 * download, tutorial checkpoints and user creation. The coroutines share one static isConnecting
 * flag, so each waits for the previous request, starts its own, polls the manager's isDone each
 * frame and then turns the error state into a Share.SERVER_CODE for its callback. Around a data
 * refresh, PreUpdateNewAll snapshots owned troops, guardians, gacha IDs and items.
 * PostUpdateNewAll then compares that snapshot with the new data to set or clear ShareFlagDB's new
 * flags and push counts to the town GUI. Resource checks compare saved and server resource
 * versions and read .lst XML manifests to verify extracted image files by size. ShareErrorDialog
 * decides whether an error is suppressed, fatal, a maintenance alert or a retry dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SELDANOR;
using Share;
using System.Linq;
using Ionic.Zlib;


public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{

	// Troops ロック
	public static IEnumerator Troops_LockTroops(int isLock, bool showLockUnlockDialog, System.Action<bool, Share.SERVER_CODE> action)
	{
		// Waits a frame at a time while another request holds isConnecting, then takes it; the
		// request coroutines here all follow this pattern, so their requests run one at a time.
		while (isConnecting == true)
		{
			yield return 0;
		}
		isConnecting = true;

		// An isLock of 1 locks; any other value, including 0, unlocks.
		if (isLock == 1)
		{
			SELDANOR.Troops.lockTroops(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
		}
		else
		{
			SELDANOR.Troops.unLockTroops(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
		}
		while (SELDANOR.ManagerBase<SELDANOR.Troops>.isDone() == false)
		{
			yield return 0;
		}
		// The flag is released before the one-frame yield, so another waiting coroutine may take
		// it before this one reads the manager's result.
		isConnecting = false;
		yield return null;

		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		bool success = false;
		// Either a server error or a Troops manager error counts as failure; success stays false
		// and code leaves OK only on this path.
		if (IsServerError() == true || SELDANOR.ManagerBase<SELDANOR.Troops>.isError() == true)
		{
			// Codes are resolved in this order: a result code from IsServerResultError, which
			// fills code through its out parameter; CANT_CONNECTION for a web error; otherwise the
			// Troops manager's own error code cast to SERVER_CODE.
			if (IsServerResultError(out code) == true)
			{
			}
			else if (IsWebError() == true)
			{
				code = Share.SERVER_CODE.CANT_CONNECTION;
			}
			else
			{
				code = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Troops>.getErrorCode();
			}
		}
		else
		{
			success = true;
		}

		// The callback is optional; with none, the result is dropped.
		if (action != null)
		{
			action(success, code);
		}
	}

	// ガチャ情報取得
	public static IEnumerator Gacha_GetGacaData(Action<Share.GachaData[], Share.SERVER_CODE> onFinish)
	{

		while (isConnecting == true)
		{
			yield return 0;
		}
		isConnecting = true;
		SELDANOR.Gacha.getGachaData(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
		while (SELDANOR.ManagerBase<SELDANOR.Gacha>.isDone() == false)
		{
			yield return 0;
		}
		isConnecting = false;
		yield return null;

		Share.GachaData[] gachaDataArray = null;
		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		// Unlike the troop lock, this path never calls IsServerResultError: a web error gives
		// CANT_CONNECTION and anything else gives the Gacha manager's code.
		if (IsServerError() == true || SELDANOR.ManagerBase<SELDANOR.Gacha>.isError() == true)
		{
			if (IsWebError() == true)
			{
				code = Share.SERVER_CODE.CANT_CONNECTION;
			}
			else
			{
				code = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Gacha>.getErrorCode();
			}
		}
		else
		{
			// gachaDataArray is the same array as the manager's gachaList.gachas, so the itemCount
			// and cardCount written below change the manager's data as well.
			gachaDataArray = SELDANOR.Gacha.data.gachaList.gachas;

			gachaCount = SELDANOR.Gacha.data.gachaList.count;
			// Cleared on each successful fetch so gachaNewMarks holds only the list just received;
			// PreUpdateNewFlags and PostUpdateNewFlags compare its keys before and after a
			// refresh.
			gachaNewMarks.Clear();
			for (int i = 0; i < SELDANOR.Gacha.data.gachaList.count; ++i)
			{
				int uniqueCount = 0;
				int cardCount = 0;

				// Keyed by gachaImageId, with 1 for a gacha the server flags new and 0 otherwise.
				gachaNewMarks.Add(SELDANOR.Gacha.data.gachaList.gachas[i].gachaImageId, SELDANOR.Gacha.data.gachaList.gachas[i].bNew ? 1 : 0);

				// The new mark is recorded in gachaNewMarks first, then cleared on the data, so later reads of
				// bNew see false.
				SELDANOR.Gacha.data.gachaList.gachas[i].bNew = false;

				// Items of type 1 count as unique items and all others as cards; for example types
				// 1, 2, 1 give uniqueCount 2 and cardCount 1.
				for (int j = 0; j < SELDANOR.Gacha.data.gachaList.gachas[i].itemCount; ++j)
				{
					if (SELDANOR.Gacha.data.gachaList.gachas[i].items[j].type == 1)
					{
						uniqueCount++;
						continue;
					}
					cardCount++;
				}

				// itemCount is replaced by the type-1 count after the loop above used it as the
				// item total; in the example, 3 becomes 2.
				gachaDataArray[i].itemCount = uniqueCount;
				gachaDataArray[i].cardCount = cardCount;


			}
		}

		// On error the array passed is null and code carries the failure.
		onFinish(gachaDataArray, code);
	}

	/// <summary>
	/// A limit of 0 or less means no limit; otherwise the gacha is over once the converted time is
	/// earlier than ShareTime.Now, so a limit one second in the past returns true.
	/// </summary>
	public static bool IsGachaTimeOver(long limitUnixTime)
	{
		if (limitUnixTime > 0 &&
			UnixTimeToSystemDate(limitUnixTime) < ShareTime.Now)
		{
			return (true);
		}
		return (false);
	}

	// ガチャ実行
	public static IEnumerator Gacha_ExecGacha(Share.GachaData gachaData, int type, Action<Share.TurnGachaData[], Share.ReceivedItemInformation[], Share.SERVER_CASTLE_CODE, Share.SERVER_CODE> onFinished)
	{
		SERVER_CODE code = Share.SERVER_CODE.OK;

		while (isConnecting == true)
		{
			yield return 0;
		}
		isConnecting = true;
		// type selects the draw; the friend-point cost below treats 1 as a single draw and any
		// other value as the ten-draw cost.
		SELDANOR.Gacha.execGacha(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, gachaData.gachaImageId, type);

		while (SELDANOR.ManagerBase<SELDANOR.Gacha>.isDone() == false)
		{
			yield return 0;
		}
		isConnecting = false;
		yield return null;

		// The castle code is read before the error check, so onFinished receives it on failure
		// too.
		SERVER_CASTLE_CODE castleCode = SELDANOR.Gacha.data.execResult.castle.code;

		Share.TurnGachaData[] turnGachaData = null;
		Share.ReceivedItemInformation[] receivedItems = null;

		// Every failure, server or manager, is reported as PROC_ERROR with both result arrays
		// null.
		if (IsServerError() == true || SELDANOR.ManagerBase<SELDANOR.Gacha>.isError() == true)
		{
			code = Share.SERVER_CODE.PROC_ERROR;
		}
		else
		{
			receivedItems = SELDANOR.Gacha.data.execResult.receivedItems;

			turnGachaData = SELDANOR.Gacha.data.execResult.turnGachas;

			// Shared data is refreshed only after a successful draw: the points spent (the jewels the
			// server has left, the friend points less the cost) and the troops the server now holds.
			GameDataHolder.Instance.UpdataShareData(true);
			SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
			if (gachaData.consumePointType == GACHA_CONSUME_PT_TYPE.JEWEL)
			{
				// Jewels take the value the server returns after the draw rather than being
				// subtracted here.
				playerData.SetJewel(SELDANOR.Gacha.getTurnGachaResult().jewel);
			}
			else if (gachaData.consumePointType == GACHA_CONSUME_PT_TYPE.FRIEND_POINT)
			{
				// Friend points are computed locally: 500 points with oneExecConsumeNum 200 and
				// type 1 leave 300.
				playerData.SetFriendPoint(playerData.FriendPoint - (type == 1 ? gachaData.oneExecConsumeNum : gachaData.tenExecConsumeNum));
			}
			// Waits for UpdateTroops to finish, so the tutorial step and onFinished run after it.
			yield return instance.StartCoroutine(UpdateTroops());
			// The town tutorial's draw (SELDANOR.Gacha.execGacha's turnType 0) is the commander its party is built from
			// (the new game's GachaTroopsNo).
			if (ShareTutorial.Instance.GetNewGameTutorialData()._townTutorialMode && turnGachaData.Length > 0)
			{
				// The first drawn troopsNo is also kept in Gacha_SelectNo, and bTurnGacha records
				// that the tutorial draw happened.
				ShareTutorial.Instance.GetNewGameTutorialData().SetGachaTroopsNo(Gacha_SelectNo = turnGachaData[0].troopsNo);
				bTurnGacha = true;
			}
		}

		if (onFinished != null)
		{
			onFinished(turnGachaData, receivedItems, castleCode, code);
		}
	}

	public static void SendTutorialCheckPoint(int checkPoint)
	{
		// Starts the checkpoint request in the background with no callback, and only when
		// IsEnabled returns true; the caller does not wait for it.
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(Title_SendTutorialCheckPoint(checkPoint, null));
		}
	}

	// ダウンロード準備
	public static IEnumerator Download_Start(System.Action<Share.SERVER_CODE> onFinish = null)
	{
		while (isConnecting == true)
		{
			yield return 0;
		}
		isConnecting = true;
		// Resource.Initialize is called before every list request.
		SELDANOR.Resource.Initialize();
		SELDANOR.Resource.getResList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
		while (SELDANOR.ManagerBase<SELDANOR.Resource>.isDone() == false)
		{
			yield return 0;
		}
		isConnecting = false;
		yield return null;

		if (TelretiaOnlineProc.IsServerError() == true || SELDANOR.ManagerBase<SELDANOR.Resource>.isError() == true)
		{
			// The PROC_ERROR start value never survives: IsServerResultError assigns its out
			// parameter, and the other two branches assign code themselves.
			Share.SERVER_CODE code = Share.SERVER_CODE.PROC_ERROR;
			if(TelretiaOnlineProc.IsServerResultError(out code)){
			}
			else if(TelretiaOnlineProc.IsWebError()){
				code = Share.SERVER_CODE.CANT_CONNECTION;
			}
			else{
				code = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Resource>.getErrorCode();
			}
			
			if(onFinish != null){
				onFinish(code);
			}
			yield break;
		}

		if (onFinish != null)
		{
			onFinish(Share.SERVER_CODE.OK);
		}
		yield break;
	}

	// データの取得
	public static IEnumerator Download_Data(string[] downloadFiles, System.Action<float> setProgress, System.Action<Share.SERVER_CODE> onFinish = null, int useWebServerType = 0)
	{
		while (isConnecting == true)
		{
			yield return 0;
		}
		isConnecting = true;
		SELDANOR.Resource.getResourceDownload(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, downloadFiles);
		while (SELDANOR.ManagerBase<SELDANOR.Resource>.isDone() == false)
		{
			// Each frame passes Resource.ResFileSize to setProgress, converted to float but
			// otherwise unscaled.
			if (setProgress != null)
			{
				setProgress((float)SELDANOR.Resource.ResFileSize);
			}
			yield return 0;
		}
		// Unlike the other request coroutines, no extra frame is waited after releasing
		// isConnecting.
		isConnecting = false;

		if (TelretiaOnlineProc.IsServerError() == true || SELDANOR.ManagerBase<SELDANOR.Resource>.isError() == true)
		{
			Share.SERVER_CODE code = Share.SERVER_CODE.PROC_ERROR;
			if (TelretiaOnlineProc.IsServerResultError(out code))
			{
			}
			else if (TelretiaOnlineProc.IsWebError())
			{
				code = Share.SERVER_CODE.CANT_CONNECTION;
			}
			else
			{
				code = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Resource>.getErrorCode();
			}
			
			if (onFinish != null)
			{
				onFinish(code);
			}
			yield break;
		}

		// The downloaded version is saved with setResVerUpdate only when onFinish is given; a
		// failed save reports DATA_ERROR instead of OK.
		if (onFinish != null)
		{
			// resource保存
			if (SELDANOR.Save.setResVerUpdate(SELDANOR.Resource.Ver) == false)
			{
				onFinish(Share.SERVER_CODE.DATA_ERROR);
				yield break;
			}
			onFinish(Share.SERVER_CODE.OK);
		}
		yield break;
	}


	//-------------------------------------
	private static IEnumerator ExpandFiles(int sameAssetCountTotal = 0)
	{
		// Walks the resource list and runs ExpandFile on each image-list manifest;
		// CheckExpandFiles applies the same name filtering without yielding.
		for (int i = 0; i < SELDANOR.Resource.Lists.Count; i++)
		{
			string resInfoFileName = System.IO.Path.GetFileName(SELDANOR.Resource.Lists[i].name);
			// Strips a .gz suffix by searching from index 3; img_unit.lst.gz becomes img_unit.lst.
			if (resInfoFileName.IndexOf(".gz") > 0) resInfoFileName = resInfoFileName.Remove(resInfoFileName.IndexOf(".gz", 3));
			// The asset name is everything before the first dot, img_unit for img_unit.lst, and it
			// must appear in imageListAssetNames.
			string assetName = resInfoFileName.Substring(0, resInfoFileName.IndexOf("."));

			// Only assets listed in imageListAssetNames whose names contain both "img_" and ".lst" are checked.
			if (0 <= Array.IndexOf(imageListAssetNames, assetName)) {
				if (resInfoFileName.IndexOf("img_") != -1 && resInfoFileName.IndexOf(".lst") != -1)
				{
					// Drops any prefix before img_, so a_img_unit.lst gives img_unit.lst, which is
					// resolved under the troops image path.
					string filePath = resInfoFileName.Remove(0, resInfoFileName.IndexOf("img_"));
					// Yielding the nested IEnumerator lets Unity run ExpandFile to its end before
					// the next entry.
					yield return ExpandFile(filePath, sameAssetCountTotal);
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Hides the load progress image, then waits one frame.
	/// </summary>
	private static IEnumerator WaitHideLoadProgress()
	{
		LoadProgressManager.HideLoadProgressImage();
		yield return null;
	}

	//-------------------------------------
	private static IEnumerator ExpandFile(string path, int sameAssetCountTotal = 0)
	{
		// Makes the same manifest checks as CheckExpandFile, but as a coroutine it only stops
		// early on a missing or wrong-sized file and hands no result back.
		string expandFolderPath;
		expandFolderPath = SharePathManager.Instance.GetTroopsImgPath();

		string fullName = (expandFolderPath + path).Replace("file://", System.String.Empty);
		if (System.IO.File.Exists(fullName))
		{
			System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
			// With XmlResolver null, LoadXml does not resolve external resources the manifest
			// refers to.
			xmlDocument.XmlResolver = null;
			string doucumentString = System.String.Empty;
			doucumentString = System.IO.File.ReadAllText(fullName);
			xmlDocument.LoadXml(doucumentString);
			
			// Each child of the root describes one extracted file: FileName relative to the troops
			// image path and FileLengh with its expected size in bytes.
			System.Xml.XmlNode node = xmlDocument.DocumentElement;
			System.Xml.XmlNodeList nodeList = node.ChildNodes;

			foreach(System.Xml.XmlNode childNode in nodeList)
			{
				string fileFullName = (expandFolderPath + childNode.SelectSingleNode("FileName").InnerText).Replace("file://", System.String.Empty);
				// int.Parse throws a FormatException if FileLengh is not a plain integer.
				int fileSize = int.Parse( childNode.SelectSingleNode("FileLengh").InnerText );

				bool dataOk = System.IO.File.Exists(fileFullName);
				if (!dataOk)
				{
					yield break;
				}

				System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileFullName);
				dataOk = (fileInfo.Length == fileSize);
				if (!dataOk)
				{
					yield break;
				}
			}
		}
		else{
			yield break;
		}

		yield return null;
	}

	//-------------------------------------
	// データのチェック
	//-------------------------------------
	public static bool CheckExpandFiles()
	{
		// 展開ファイルチェック
		for (int i = 0; i < SELDANOR.Resource.Lists.Count; i++)
		{
			// Returns false at the first image-list manifest that fails CheckExpandFile; an empty
			// list, or one with no such manifest, returns true.
			string resInfoFileName = System.IO.Path.GetFileName(SELDANOR.Resource.Lists[i].name);
			if (resInfoFileName.IndexOf(".gz") > 0) resInfoFileName = resInfoFileName.Remove(resInfoFileName.IndexOf(".gz", 3));
			string assetName = resInfoFileName.Substring(0, resInfoFileName.IndexOf("."));

			if (0 <= Array.IndexOf<string>(imageListAssetNames, assetName))
			{
				if (resInfoFileName.IndexOf("img_") != -1 && resInfoFileName.IndexOf(".lst") != -1)
				{
					string filePath = resInfoFileName.Remove(0, resInfoFileName.IndexOf("img_"));
					if (CheckExpandFile(filePath) == false)
					{
						return (false);
					}
				}
			}
		}
		return (true);
	}

	private static bool CheckExpandFile(string path)
	{
		string expandFolderPath;
		expandFolderPath = SharePathManager.Instance.GetTroopsImgPath();

		string fullName = (expandFolderPath + path).Replace("file://", System.String.Empty);
		// A missing manifest fails, as does any listed file that is absent or whose length differs
		// from FileLengh; FileLengh 2048 against a 2047-byte file returns false.
		if (System.IO.File.Exists(fullName))
		{
			System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
			xmlDocument.XmlResolver = null;
			string doucumentString = System.String.Empty;
			doucumentString = System.IO.File.ReadAllText(fullName);
			xmlDocument.LoadXml(doucumentString);

			System.Xml.XmlNode node = xmlDocument.DocumentElement;
			System.Xml.XmlNodeList nodeList = node.ChildNodes;

			// A manifest whose root has no children passes, since no file is checked.
			foreach (System.Xml.XmlNode childNode in nodeList)
			{
				string fileFullName = (expandFolderPath + childNode.SelectSingleNode("FileName").InnerText).Replace("file://", System.String.Empty);
				int fileSize = int.Parse(childNode.SelectSingleNode("FileLengh").InnerText);

				bool dataOk = System.IO.File.Exists(fileFullName);
				if (!dataOk)
				{
					return (false);
				}

				System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileFullName);
				dataOk = (fileInfo.Length == fileSize);
				if (!dataOk)
				{
					return (false);
				}
			}
		}
		else
		{
			return (false);
		}

		return (true);
	}

	// エラーのチェック
	public static int Download_CheckFile()
	{
		// GetVersion returning -1 forces NG whatever the saved version is.
		int resVer = SELDANOR.Resource.GetVersion();

		int saveVer = SELDANOR.Save.getResVer();

		int result = 0; // OK : 0, NG : 1

		// リソースバージョン確認
		if (resVer == -1 || saveVer != resVer)
		{
			result = 1;
		}

		// 展開バージョン確認
		if (CheckExpandFiles() == false)
		{
			result = 1;
		}

		return (result);
	}

	/// <summary>
	/// チュートリアルチェックポイントを送信する
	/// </summary>
	/// <param name="checkPoint">checkPoint 最終到達TutorialID</param>
	/// <param name="onFinish">onFinish</param>
	/// <returns></returns>
	public static IEnumerator Title_SendTutorialCheckPoint(int checkPoint, Action<Share.SERVER_CODE> onFinish = null)
	{
		while (isConnecting == true)
		{
			yield return 0;
		}

		isConnecting = true;

		SELDANOR.User.tutorialCheckPoint(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, checkPoint);

		while (SELDANOR.ManagerBase<SELDANOR.User>.isDone() == false)
		{
			yield return 0;
		}

		isConnecting = false;

		yield return null;

		DebugUtility.Log(String.Format("TelretiaOnlineProc#SendTutorialCheckPoint# checkPoint = {0}", checkPoint));

		// The User manager's error state is not read; onFinish gets OK whenever the request
		// completes.
		if (onFinish != null)
		{
			onFinish(Share.SERVER_CODE.OK);
		}
	}

	public static IEnumerator Title_MakeUserInit(System.Action<Share.SERVER_CODE> onFinish = null)
	{
		while (isConnecting == true)
		{
			yield return 0;
		}

		isConnecting = true;
		SELDANOR.User.createUserInit(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);

		while (SELDANOR.ManagerBase<SELDANOR.User>.isDone() == false)
		{
			yield return 0;
		}

		isConnecting = false;

		yield return null;

		// A User manager error is tested first here; the CANT_CONNECTION start value is replaced
		// on every branch, since IsServerResultError assigns its out parameter.
		if (SELDANOR.ManagerBase<SELDANOR.User>.isError() == true || IsServerError() == true)
		{
			Share.SERVER_CODE code = Share.SERVER_CODE.CANT_CONNECTION;

			if (TelretiaOnlineProc.IsServerResultError(out code))
			{
			}
			else if (TelretiaOnlineProc.IsWebError())
			{
				code = Share.SERVER_CODE.CANT_CONNECTION;
			}
			else
			{
				code = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.User>.getErrorCode();
			}

			if (onFinish != null)
			{
				onFinish(code);
			}
			yield break;
		}

		if (onFinish != null)
		{
			onFinish(Share.SERVER_CODE.OK);
		}

		yield break;
	}

	public static void PreUpdateNewAll()
	{
		// Marks that snapshots exist so PostUpdateNewAll compares only after this has run; the
		// same seven categories are handled in both methods.
		isUpdatingNew = true;

		PreUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.TROOPS);
		PreUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.GUARDIAN);
		PreUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.CRYSTAL);
		PreUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.WEAPON);
		PreUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.WEAPON_MATERIAL);
		PreUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.EVOLUTION_MATERIAL);
		PreUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.TICKET);
	}

	public static void PostUpdateNewAll()
	{
		// Without a prior PreUpdateNewAll nothing is compared; the flag is cleared either way, so
		// a second call does nothing.
		if (isUpdatingNew == true)
		{
			// Each PostUpdateNewFlags call ends with UpdateTownCountProperties, so the flag DB is
			// saved seven times per pass.
			PostUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.TROOPS);
			PostUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.GUARDIAN);
			PostUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.CRYSTAL);
			PostUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.WEAPON);
			PostUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.WEAPON_MATERIAL);
			PostUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.EVOLUTION_MATERIAL);
			PostUpdateNewFlags((int)TelretiaOnlineProc.updateFlag.TICKET);
		}
		isUpdatingNew = false;
	}

	static void PreUpdateNewFlags(int flag)
	{
		switch (flag)
		{
			case (int)TelretiaOnlineProc.updateFlag.TROOPS:
				// Troops are snapshotted as GetuIdx keys built from each UID, the same key form
				// the post-refresh comparison builds.
				oldTroopsUIdxList = new List<long>();
				Share.TroopsData[] m_troopsDatas = ShareTroopsDB.Instance.GetDataSet();
				for (int i = 0; i < m_troopsDatas.Length; i++)
				{
					oldTroopsUIdxList.Add(GetuIdx(m_troopsDatas[i].UID, uIdxType.TROOPS));
				}
				break;

			case (int)TelretiaOnlineProc.updateFlag.GUARDIAN:
				oldGuardianUIdxList = new List<long>();
				Share.GuardianData[] m_guardianDatas = ShareDefenseDB.Instance.GetGuardianDataSet();
				for (int i = 0; i < m_guardianDatas.Length; i++)
				{
					oldGuardianUIdxList.Add(GetuIdx(m_guardianDatas[i].dataNo, uIdxType.GUARDIAN));
				}
				break;

			case (int)TelretiaOnlineProc.updateFlag.CRYSTAL:
				// Gacha IDs come from the gachaNewMarks keys that Gacha_GetGacaData fills.
				oldGachaIdList = new List<long>(gachaNewMarks.Keys);
				break;

			case (int)TelretiaOnlineProc.updateFlag.WEAPON:
				// Item lists are copied into new lists, so later adds or removes in the store's
				// lists do not change the snapshot's entries.
				oldWeaponList = new List<Share.ItemStoreData>();
				oldWeaponList.AddRange(ShareItemDB.Instance.GetWeaponStoreList());

				break;

			case (int)TelretiaOnlineProc.updateFlag.WEAPON_MATERIAL:
				oldWeaponMaterialList = new List<Share.ItemStoreData>();
				oldWeaponMaterialList.AddRange(ShareItemDB.Instance.GetWeaponMaterialStoreList());
				break;
			case (int)TelretiaOnlineProc.updateFlag.EVOLUTION_MATERIAL:
				oldEvolutionMaterialList = new List<Share.ItemStoreData>();
				oldEvolutionMaterialList.AddRange(ShareItemDB.Instance.GetEvolutionMaterialStoreList());
				break;
			case (int)TelretiaOnlineProc.updateFlag.TICKET:
				oldTicketList = new List<Share.ItemStoreData>();
				oldTicketList.AddRange(ShareItemDB.Instance.GetTicketStoreList());
				break;
		}
	}


	static void PostUpdateNewFlags(int flag)
	{
		switch (flag)
		{
			// Each troop whose key was not in the snapshot gets a new flag; then each snapshot key
			// now missing has its flag removed via GetRefIndex, skipped when that gives 0 or less.
			// Old keys A and B with new keys B and C flag C and clear A.
			case (int)TelretiaOnlineProc.updateFlag.TROOPS:
				Share.TroopsData[] m_TroopsDatas = ShareTroopsDB.Instance.GetDataSet();
				List<long> m_getIdxeList0 = new List<long>();
				for (int i = 0; i < m_TroopsDatas.Length; i++)
				{
					long uIdx = GetuIdx(m_TroopsDatas[i].UID, uIdxType.TROOPS);
					m_getIdxeList0.Add(uIdx);

					// The Count == 0 test gives the same result as Contains on an empty list, so
					// an empty snapshot flags every troop.
					if (oldTroopsUIdxList.Count == 0 || !oldTroopsUIdxList.Contains(uIdx))
					{
						ShareFlagDB.Instance.AddNewTroopsData(m_TroopsDatas[i].UID);
					}
				}

				for (int i = 0; i < oldTroopsUIdxList.Count; i++)
				{
					if (m_getIdxeList0.Count == 0 || !m_getIdxeList0.Contains(oldTroopsUIdxList[i]))
					{
						int troopsDataNo = GetRefIndex(oldTroopsUIdxList[i], uIdxType.TROOPS);
						if (troopsDataNo > 0)
						{
							ShareFlagDB.Instance.RemoveTroosDataNewFlag(troopsDataNo);
						}
					}
				}

				// Snapshots are released after use, so PreUpdateNewFlags must run again for a
				// category before the next compare, which reads the snapshot's Count.
				oldTroopsUIdxList = null;

				break;

			// Same rules as troops, keyed by dataNo instead of UID.
			case (int)TelretiaOnlineProc.updateFlag.GUARDIAN:
				Share.GuardianData[] m_GuardianDatas = ShareDefenseDB.Instance.GetGuardianDataSet();
				List<long> m_getIdxeList1 = new List<long>();
				for (int i = 0; i < m_GuardianDatas.Length; i++)
				{
					long uIdx = GetuIdx(m_GuardianDatas[i].dataNo, uIdxType.GUARDIAN);
					m_getIdxeList1.Add(uIdx);
					if (oldGuardianUIdxList.Count == 0 || !oldGuardianUIdxList.Contains(uIdx))
					{
						ShareFlagDB.Instance.AddNewGuardianData(m_GuardianDatas[i].dataNo);
					}
				}

				for (int i = 0; i < oldGuardianUIdxList.Count; i++)
				{
					if (m_getIdxeList1.Count == 0 || !m_getIdxeList1.Contains(oldGuardianUIdxList[i]))
					{
						int datano = GetRefIndex(oldGuardianUIdxList[i], uIdxType.GUARDIAN); ;
						if (datano > 0)
						{
							ShareFlagDB.Instance.RemoveGuardianDataNewFlag(datano);
						}
					}
				}

				oldGuardianUIdxList = null;

				break;

			case (int)TelretiaOnlineProc.updateFlag.CRYSTAL:
				// Gacha IDs that appeared since the snapshot replace all crystal flags, each
				// mapped by GetRefIndex with the ITEM type. If none appeared but the list shrank,
				// all flags are cleared; old 10 and 11 with new 11 and 12 flag only 12, and same
				// size with no new ID leaves the flags alone.
				List<long> m_getIdxeList2 = new List<long>(gachaNewMarks.Keys);
				List<long> m_CommpareList2 = new List<long>();
				for (int i = 0; i < m_getIdxeList2.Count; i++)
				{
					if (oldGachaIdList.Contains(m_getIdxeList2[i]) == false)
					{
						m_CommpareList2.Add(m_getIdxeList2[i]);
					}
				}

				if (m_CommpareList2.Count > 0)
				{
					ShareFlagDB.Instance.AllRemoveCrystalNewFlag();

					for (int i = 0; i < m_CommpareList2.Count; i++)
					{
						ShareFlagDB.Instance.AddNewCrystalUid(GetRefIndex(m_CommpareList2[i], uIdxType.ITEM));
					}
				}
				else if (oldGachaIdList.Count > m_getIdxeList2.Count)
				{

					ShareFlagDB.Instance.AllRemoveCrystalNewFlag();
				}

				oldGachaIdList = null;

				break;


			case (int)TelretiaOnlineProc.updateFlag.WEAPON:
				List<Share.ItemStoreData> m_currentWeaponList = ShareItemDB.Instance.GetWeaponStoreList();
				List<int> m_WeaponList = new List<int>();

				// An item counts as gained if it was not in the snapshot or its count rose; old 5
				// x2 against current 5 x3 and 7 x1 gives 5 and 7, while a drop from 3 to 1 gives
				// nothing.
				for (int i = 0; i < m_currentWeaponList.Count; i++)
				{
					bool isFound = false;
					for (int k = 0; k < oldWeaponList.Count; k++)
					{
						// 既に所持している
						if (m_currentWeaponList[i].itemNo == oldWeaponList[k].itemNo)
						{
							isFound = true;

							// 所持数が増加した
							if (m_currentWeaponList[i].count > oldWeaponList[k].count)
							{
								m_WeaponList.Add(m_currentWeaponList[i].itemNo);
							}
						}
					}

					// 新規入手した
					if (isFound == false)
					{
						m_WeaponList.Add(m_currentWeaponList[i].itemNo);
					}
				}

				// Any gain replaces the whole weapon flag set with the gained numbers.
				if (m_WeaponList.Count > 0)
				{
					ShareFlagDB.Instance.AllRemoveWeaponNewFlag();

					for (int i = 0; i < m_WeaponList.Count; i++)
					{
						ShareFlagDB.Instance.AddNewWeaponNo(m_WeaponList[i]);
					}
				}
				else
				{
					// With no gains, flags are only pruned: each flagged number no longer in the
					// store is removed from the list GetNewWeaponNoList returns, and the count is
					// read again on each pass.
					for (int i = 0; i < ShareFlagDB.Instance.GetWeaponNewCount(); i++)
					{
						int noMaterial = ShareFlagDB.Instance.GetNewWeaponNoList()[i];
						bool found = false;
						for (int j = 0; j < m_currentWeaponList.Count; j++)
						{
							if (m_currentWeaponList[j].itemNo == noMaterial)
							{
								found = true;
								break;
							}
						}
						if (found == false)
						{
							ShareFlagDB.Instance.GetNewWeaponNoList().Remove(noMaterial);
						}
					}
				}

				oldWeaponList = null;

				break;
			case (int)TelretiaOnlineProc.updateFlag.WEAPON_MATERIAL:
				// Same gain, replace and prune rules as weapons, applied to the weapon material
				// store and flags.
				List<Share.ItemStoreData> m_currentWeaponMaterialList = ShareItemDB.Instance.GetWeaponMaterialStoreList();
				List<int> m_WeaponMaterialList = new List<int>();

				for (int i = 0; i < m_currentWeaponMaterialList.Count; i++)
				{
					bool isFound = false;
					for (int k = 0; k < oldWeaponMaterialList.Count; k++)
					{
						// 既に所持している
						if (m_currentWeaponMaterialList[i].itemNo == oldWeaponMaterialList[k].itemNo)
						{
							isFound = true;

							// 所持数が増加した
							if (m_currentWeaponMaterialList[i].count > oldWeaponMaterialList[k].count)
							{
								m_WeaponMaterialList.Add(m_currentWeaponMaterialList[i].itemNo);
							}
						}
					}

					// 新規入手した
					if (isFound == false)
					{
						m_WeaponMaterialList.Add(m_currentWeaponMaterialList[i].itemNo);
					}
				}

				if (m_WeaponMaterialList.Count > 0)
				{
					ShareFlagDB.Instance.AllRemoveWeaponMaterialNewFlag();

					for (int i = 0; i < m_WeaponMaterialList.Count; i++)
					{
						ShareFlagDB.Instance.AddNewWeaponMaterialNo(m_WeaponMaterialList[i]);
					}
				}
				else
				{
					for (int i = 0; i < ShareFlagDB.Instance.GetWeaponMaterialNewCount(); i++)
					{
						int noMaterial = ShareFlagDB.Instance.GetNewWeaponMaterialNoList()[i];
						bool found = false;
						for (int j = 0; j < m_currentWeaponMaterialList.Count; j++)
						{
							if (m_currentWeaponMaterialList[j].itemNo == noMaterial)
							{
								found = true;
								break;
							}
						}
						if (found == false)
						{
							ShareFlagDB.Instance.GetNewWeaponMaterialNoList().Remove(noMaterial);
						}
					}
				}

				oldWeaponMaterialList = null;

				break;
			case (int)TelretiaOnlineProc.updateFlag.EVOLUTION_MATERIAL:
				// Same gain, replace and prune rules as weapons, applied to the evolution material
				// store and flags.
				List<Share.ItemStoreData> m_currentEvolutionMaterialList = ShareItemDB.Instance.GetEvolutionMaterialStoreList();
				List<int> m_EvolutionMaterialList = new List<int>();

				for (int i = 0; i < m_currentEvolutionMaterialList.Count; i++)
				{
					bool isFound = false;
					for (int k = 0; k < oldEvolutionMaterialList.Count; k++)
					{
						// 既に所持している
						if (m_currentEvolutionMaterialList[i].itemNo == oldEvolutionMaterialList[k].itemNo)
						{
							isFound = true;

							// 所持数が増加した
							if (m_currentEvolutionMaterialList[i].count > oldEvolutionMaterialList[k].count)
							{
								m_EvolutionMaterialList.Add(m_currentEvolutionMaterialList[i].itemNo);
							}
						}
					}

					// 新規入手した
					if (isFound == false)
					{
						m_EvolutionMaterialList.Add(m_currentEvolutionMaterialList[i].itemNo);
					}
				}

				if (m_EvolutionMaterialList.Count > 0)
				{
					ShareFlagDB.Instance.AllRemoveEvolutionMaterialNewFlag();

					for (int i = 0; i < m_EvolutionMaterialList.Count; i++)
					{
						ShareFlagDB.Instance.AddNewEvolutionMaterialNo(m_EvolutionMaterialList[i]);
					}
				}
				else
				{
					for (int i = 0; i < ShareFlagDB.Instance.GetEvolutionMaterialNewCount(); i++)
					{
						int noMaterial = ShareFlagDB.Instance.GetNewEvolutionMaterialNoList()[i];
						bool found = false;
						for (int j = 0; j < m_currentEvolutionMaterialList.Count; j++)
						{
							if (m_currentEvolutionMaterialList[j].itemNo == noMaterial)
							{
								found = true;
								break;
							}
						}
						if (found == false)
						{
							ShareFlagDB.Instance.GetNewEvolutionMaterialNoList().Remove(noMaterial);
						}
					}
				}

				oldEvolutionMaterialList = null;

				break;
			case (int)TelretiaOnlineProc.updateFlag.TICKET:
				// Same gain, replace and prune rules as weapons, applied to the ticket store and
				// flags.
				List<Share.ItemStoreData> m_currentTicketList = ShareItemDB.Instance.GetTicketStoreList();
				List<int> m_TicketList = new List<int>();

				for (int i = 0; i < m_currentTicketList.Count; i++)
				{
					bool isFound = false;
					for (int k = 0; k < oldTicketList.Count; k++)
					{
						// 既に所持している
						if (m_currentTicketList[i].itemNo == oldTicketList[k].itemNo)
						{
							isFound = true;

							// 所持数が増加した
							if (m_currentTicketList[i].count > oldTicketList[k].count)
							{
								m_TicketList.Add(m_currentTicketList[i].itemNo);
							}
						}
					}

					// 新規入手した
					if (isFound == false)
					{
						m_TicketList.Add(m_currentTicketList[i].itemNo);
					}
				}

				if (m_TicketList.Count > 0)
				{
					ShareFlagDB.Instance.AllRemoveTicketNewFlag();

					for (int i = 0; i < m_TicketList.Count; i++)
					{
						ShareFlagDB.Instance.AddNewTicketNo(m_TicketList[i]);
					}
				}
				else
				{
					for (int i = 0; i < ShareFlagDB.Instance.GetNewTicketCount(); i++)
					{
						int noMaterial = ShareFlagDB.Instance.GetNewTicketNoList()[i];
						bool found = false;
						for (int j = 0; j < m_currentTicketList.Count; j++)
						{
							if (m_currentTicketList[j].itemNo == noMaterial)
							{
								found = true;
								break;
							}
						}
						if (found == false)
						{
							ShareFlagDB.Instance.GetNewTicketNoList().Remove(noMaterial);
						}
					}
				}

				oldTicketList = null;

				break;
		}
		// Runs after every category, refreshing the town badge counts and saving the flag DB.
		UpdateTownCountProperties();
	}

	public static void UpdateTownCountProperties()
	{
		// The GUI is updated only while the town properties singleton exists; the save below runs
		// regardless.
		if (SingletonMonoBehaviour<GUI_TownB_Properties>.Instance != null)
		{
			GUI_FactoryProperties factoryProperties = SingletonMonoBehaviour<GUI_TownB_Properties>.Instance.factoryProperties;

			factoryProperties.kingCastle.troopsUpdate = ShareFlagDB.Instance.GetTroopsNewCount();
			// The item badge sums five flag counts: crystal, evolution material, weapon material,
			// weapon and ticket.
			factoryProperties.kingCastle.itemUpdate = ShareFlagDB.Instance.GetCrystalNewCount() + ShareFlagDB.Instance.GetEvolutionMaterialNewCount() + ShareFlagDB.Instance.GetWeaponMaterialNewCount() + ShareFlagDB.Instance.GetWeaponNewCount() + ShareFlagDB.Instance.GetNewTicketCount();
			factoryProperties.kingCastle.defenseUpdate = ShareFlagDB.Instance.GetGuardianNewCount();
		}

		ShareFlagDB.Instance.Save();
	}

	/// <summary>
	/// Fatal when errcode is at least 990000, is 5 or 6, isBackToTitle is set, or its last two
	/// digits are 99. So 1099 and 990001 are fatal and 1098 is not; -99 is not either, because C#
	/// keeps the sign in %.
	/// </summary>
	static bool IsFatalError(int errcode)
	{
		// 致命的なエラー、もしくは日付切り替わり時刻チェックで異常が見つかった
		if (errcode >= 990000 || isBackToTitle || errcode == 5 || errcode == 6)
		{
			return (true);
		}

		// 最終はメンテナンスエラー
		if (errcode % 100 == 99)
		{
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// Handles an error in this order: suppression by errorLimitList, a game-over exit, code
	/// adjustment, a delay, the fatal path, the maintenance alert for title, town or lobby, and
	/// finally a retry dialog chosen by scene.
	/// </summary>
	public static IEnumerator ShareErrorDialog(int errcode, Share.SERVER_CODE server, int retry = 0, bool atitle = false, bool atown = false, bool alobby = false, bool aodokiFlag = false, float odokitime = 0f, bool volumeFlag = false)
	{
		// An entry matching both the server code and the incoming errcode suppresses the error
		// with nothing shown.
		if (errorLimitList != null)
		{
			for (int i = 0; i < errorLimitList.Length; i++)
			{
				// エラーコードが指定エラーソースの場合、エラー表示を行わない
				// ※ServerDataCommonDBで定義(TitleScene.prefab)
				if (errorLimitList[i].code == (int)server && errorLimitList[i].errorValue == errcode)
				{
					yield break;
				}
			}
		}

		// resetStatus runs before the game-over check, so it happens even when nothing is shown.
		if (isBackToTitle == true)
		{
			SELDANOR.Generic.resetStatus();
		}

		if (IsGameOver() == true)
		{
			yield break;
		}

		// IsAllGacha errors are replaced by PlayerDB's allGachaErrorCode before any later test.
		if (IsAllGacha(errcode) == true)
		{
			errcode = Share.PlayerDB.Instance.allGachaErrorCode;
		}

		CreateUrlForTerms();

		if (volumeFlag == true)
		{
			// The volume-purchase base is added before the fatal test, so the messages and dialogs
			// all see the offset code.
			errcode += Share.PlayerStoreData.NEED_REQUEST_VOLUME_PURCHASE_BASE;
		}
		// Waits odokitime seconds, 0 by default, and one more frame before stopping sounds.
		yield return new WaitForSeconds(odokitime);
		yield return null;


		SingletonMonoBehaviour<SoundPlayer>.Instance.StopAllSE(false);

		if (IsFatalError(errcode) == true)
		{
			// Only NEW_CLIENT_REQUEST_ERROR goes to the title scene here; every other fatal code
			// goes through InitProcFatalMode.
			if (errcode == WebServerConstants.ERROR_CODE_NEW_CLIENT_REQUEST_ERROR)
			{
				// This code goes back to the title. The new-client information callback is passed
				// only when isBackToTitle is not set.
				SingletonMonoBehaviour<TelretiaStayProc>.Instance.ChangeScene(TelretiaStayProc.SceneType.Title, 0, isBackToTitle ? null : (Action<Share.SERVER_BATTLE_CODE, Share.SERVER_CODE>)InformationForNewClient);
			}
			else
			{
				InitProcFatalMode();
			}
			yield break;
		}
		// atitle takes priority over atown and alobby; each shows the maintenance alert with
		// talkMessage and waits until isTalkMessage is false before hiding it.
		if (atitle == true)
		{
			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.show(delegate
			{
				myApp.talkMessage(ref server, errcode, 0f);
			});
			while (myApp.isTalkMessage(errcode))
			{
				yield return 0;
			}
			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.hide();
			// With RETRY_AUTO the title path waits for a checkpoint 0 resend, then starts
			// Title_WriteUserAuthentication without waiting.
			if (retry == TelretiaOnline.RETRY_AUTO)
			{
				yield return Title_SendTutorialCheckPoint(0, null);
				SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(Title_WriteUserAuthentication(null, null));
			}
			yield break;
		}

		if (atown == true)
		{
			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.show(delegate
			{
				myApp.talkMessage(ref server, errcode, 0f);
			});
			while (myApp.isTalkMessage(errcode))
			{
				yield return 0;
			}
			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.hide();
			// Town and lobby paths only resend checkpoint 0 on RETRY_AUTO.
			if (retry == TelretiaOnline.RETRY_AUTO)
			{
				yield return Title_SendTutorialCheckPoint(0, null);
			}
			yield break;
		}

		if (alobby == true)
		{
			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.show(delegate
			{
				myApp.talkMessage(ref server, errcode, 0f);
			});
			while (myApp.isTalkMessage(errcode))
			{
				yield return 0;
			}
			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.hide();
			if (retry == TelretiaOnline.RETRY_AUTO)
			{
				yield return Title_SendTutorialCheckPoint(0, null);
			}
			yield break;
		}

		// This match uses errcode after the all-gacha and volume changes; an unchanged code that
		// matched would have returned at the top, so equalError is set only when the adjusted code
		// hits an entry.
		bool equalError = false;
		if (errorLimitList != null)
		{
			for (int i = 0; i < errorLimitList.Length; i++)
			{
				// エラーコードが指定エラーソースの場合、再接続でOK
				// ※ServerDataCommonDBで定義(TitleScene.prefab)
				if (errorLimitList[i].code == (int)server && errorLimitList[i].errorValue == errcode)
				{
					equalError = true;
				}
			}
		}

		// Retry mode is reduced to two outcomes: RETRY_TITLE without volumeFlag becomes RETRY_OFF,
		// and every other case, including RETRY_AUTO, becomes RETRY_USER.
		if (volumeFlag == false && retry == TelretiaOnline.RETRY_TITLE)
		{
			retry = TelretiaOnline.RETRY_OFF;
		}
		else
		{
			retry = TelretiaOnline.RETRY_USER;
		}

		// The current page name is kept in errorPageName as well as passed to the dialog.
		errorPageName = myApp.GetCurrentPageName();
		string canvasName = errorPageName;
		string sceneName = myApp.GetSceneName(SingletonMonoBehaviour<TelretiaStayProc>.Instance.sceneType);
		string message = myApp.err(ref server, errcode);
		// repId stays 0 unless a server error is flagged, in which case WebAPI ErrorResult selects
		// the PlayerStoreDB entry.
		int repId = 0;
		string helpLink = string.Empty;
		if (TelretiaOnlineProc.IsServerError() == true)
		{
			repId = SELDANOR.SelvaTec.WebAPI.ErrorResult;
		}
		Share.PlayerStoreData serverData = GameDataHolder.GetPlayerStoreDB().Find(repId);
		// A non-empty entry text is used as a format string with the base message as {0}, so a
		// text of Error: {0} wraps the message.
		if (serverData != null && !string.IsNullOrEmpty(serverData.text))
		{
			message = string.Format(serverData.text, message);
		}

		// Title and City scenes use GUI_ErrorDialogT with the stage ID and help link;
		// OnPushErrDialog is passed as its callback to clear isErrorDialogOpen.
		if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.sceneType == TelretiaStayProc.SceneType.Title)
		{
			Gui.SingletonBase<GUI_ErrorDialogT>.Instance.show(errcode, retry, stageID, canvasName, sceneName, message, helpLink, OnPushErrDialog, equalError);
			yield break;
		}
		else if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.sceneType == TelretiaStayProc.SceneType.City)
		{
			Gui.SingletonBase<GUI_ErrorDialogT>.Instance.show(errcode, retry, stageID, canvasName, sceneName, message, helpLink, OnPushErrDialog, equalError);
			yield break;
		}
		else if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.sceneType == TelretiaStayProc.SceneType.City)
		{
			Gui.SingletonBase<GUI_ErrorDialogT>.Instance.show(errcode, retry, stageID, canvasName, sceneName, message, helpLink, OnPushErrDialog, equalError);
			yield break;
		}
		else if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.sceneType == TelretiaStayProc.SceneType.City)
		{
			Gui.SingletonBase<GUI_ErrorDialogT>.Instance.show(errcode, retry, stageID, canvasName, sceneName, message, helpLink, OnPushErrDialog, equalError);
			yield break;
		}
		else if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.sceneType == TelretiaStayProc.SceneType.Battle)
		{
			// In battle, GUI_ErrorDialogT is used only once isEndPerf is set. Otherwise, or with
			// no BattleProcBattle, GUI_ErrorDialog is shown without stage ID or help link.
			BattleProcBattle battleProcBattle = SingletonMonoBehaviour<BattleProcBattle>.Instance;
			if (battleProcBattle != null && battleProcBattle.isEndPerf)
			{
				Gui.SingletonBase<GUI_ErrorDialogT>.Instance.show(errcode, retry, stageID, canvasName, sceneName, message, helpLink, OnPushErrDialog, equalError);
			}
			else
			{
				Gui.SingletonBase<GUI_ErrorDialog>.Instance.show(errcode, retry, canvasName, sceneName, message, OnPushErrDialog, equalError);
			}
			yield break;
		}
		// Other scene types show no dialog.
		yield return null;
	}

	/// <summary>
	/// Hides the maintenance alert, stops all sound and returns to the title scene with no
	/// callback.
	/// </summary>
	static void MaintAlertOK()
	{
		Gui.SingletonBase<GUI_AlertMaintenance>.Instance.hide();
		// isErrorDialogOpen is cleared before leaving for the title scene.
		isErrorDialogOpen = false;

		SingletonMonoBehaviour<SoundPlayer>.Instance.StopAllSE(false);
		SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();
		SingletonMonoBehaviour<TelretiaStayProc>.Instance.ChangeScene(TelretiaStayProc.SceneType.Title, 0, null);
	}

	static void OnPushErrDialog()
	{
		isErrorDialogOpen = false;
	}

	/// <summary>
	/// Also hides the alert window of the GUI_BattleB_Properties that FindObjectOfType returns.
	/// </summary>
	static void OnPushErrDialogB()
	{
		isErrorDialogOpen = false;
		GUI_BattleB_Properties battleB = GameObject.FindObjectOfType<GUI_BattleB_Properties>();
		battleB.HideAlertWindow();
	}

	/// <summary>
	/// Wraps text in an HTML page and writes it under the MBox path, replacing any existing file of
	/// that name.
	/// </summary>
	static void CreateMaintenanceHtmlFile(string fileName, string text)
	{
		// ファイル作成
		string html = "<html><body style=\"background-color: rgb( 205, 197, 173 ); font-family: 'Josefin Slab','ヒラギノ角ゴ Pro W3','Hiragino Kaku Gothic Pro','メイリオ',Meiryo,'ＭＳ Ｐゴシック',sans-serif;\">";
		html += "<style type=\"text/css\">";
		// Screens with a device width of 700px or more get 16px text, narrower ones 12px.
		html += "@media screen and (min-device-width: 700px){body{ font-size: 16px }}";
		html += "@media screen and (max-device-width: 699px){body{ font-size: 12px }}";
		html += "</style>";
		// text is inserted as given, without escaping, so it may carry its own markup.
		html += text;
		html += "</body></html>";

		string filePathName = System.IO.Path.Combine(SharePathManager.Instance.GetMBoxPath(), fileName);
		// Encoding.UTF8 makes the writer put a byte order mark at the start of the file.
		System.IO.StreamWriter writer = new System.IO.StreamWriter(filePathName, false, System.Text.Encoding.UTF8);
		writer.Write(html);
		writer.Close();
	}

	/// <summary>
	/// One suppression entry for ShareErrorDialog: code is compared with the SERVER_CODE cast to
	/// int, and errorValue with the error code.
	/// </summary>
	public class cesaLimitList {
		public int code;	// Code
		public int errorValue;	// Error Value

		public cesaLimitList(int cCode, int cErr)
		{
			code = cCode;
			errorValue = cErr;
		}
	}
}
