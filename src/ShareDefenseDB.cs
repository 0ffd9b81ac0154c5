/*
 * Keeps one lazily created instance that caches the server-sent defense setup, guardian
 * acquisition info and owned guardian data. Each Get method returns its cached field and, only
 * when that field is null, copies the matching field from DummyData into the cache. On top of this
 * cache it answers guardian lookups and storage-limit checks, toggles guardian locks, and applies
 * the defense setup either through TelretiaOnlineProc coroutines or locally. It also rebuilds a
 * defense setup at random and loads guardian models with their element materials through
 * coroutines. RemoveInstance drops the instance with its cache, and the next Instance access
 * builds an empty one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Share;

/// <summary>
/// サーバーから受け取ったデータをもとに、防衛データを操作する処理群
/// </summary>
public class ShareDefenseDB
{
	// The callers reach the one instance under these names too.
	public static ShareDefenseDB GetDB() { return Instance; }
	public static ShareDefenseDB GetInstance() { return Instance; }

	/// <summary>
	/// Stays null until Instance is first read, and RemoveInstance sets it back to null.
	/// </summary>
	private static ShareDefenseDB instance;

	/// <summary>
	/// ダミーデータ管理オブジェクト（デバッグ用）
	/// </summary>
	private ShareDummyData mDummyData;
	/// <summary>
	/// Consulted only when a cached field is still null.
	/// </summary>
	public ShareDummyData DummyData { get { return mDummyData; } set { mDummyData = value; } }

	/// <summary>
	/// 防衛戦トライ（防衛結果適用、または戦略戦突入）時、防衛情報の端末更新用フラグ
	/// </summary>
	private bool mIsUpdate;
	/// <summary>
	/// ApplyDefenseAsync reads this flag to decide whether a server apply is needed, and always
	/// clears it.
	/// </summary>
	public bool IsUpdate { get { return mIsUpdate; } set { mIsUpdate = value; } }

	/// <summary>
	/// 属性を示す文字列。
	/// </summary>
	private static string[] mElementToken = new string[]
	{
		 "Mu", "Re", "Gr", "Bl", "Ye", "Pu"
	};

	/// <summary>
	/// インスタンスを取得
	/// </summary>
	public static ShareDefenseDB Instance
	{
		get
		{
			// The first read creates the instance, and later reads return that same object until
			// RemoveInstance runs.
			if (instance == null)
			{
				instance = new ShareDefenseDB();
			}
			return instance;
		}
	}

	/// <summary>
	/// インスタンスを破棄（ログイン時に呼ばれる）
	/// </summary>
	public static void RemoveInstance()
	{
		instance = null;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	ShareDefenseDB()
	{
		Awake();
	}

	/// <summary>
	/// Awake時に一度だけ呼ばれる処理
	/// </summary>
	private void Awake()
	{
	}

	public int StoreNumMax { 
		get {
			// Reads the stored-frame limit for the GUARDIAN frame type from CommonData.
			return CommonData.GetLimitStoreFrameNum(ShopStoreFrameData.FRAME_TYPE.GUARDIAN);
		}
	}

	/// <summary>
	/// 防衛情報を取得、また関連する処理
	/// </summary>
	Share.DefenseInformation _defenseInfo;
	public Share.DefenseInformation DefenseInfo { 
		// The getter is private, so outside code goes through GetDefenseInfo, which applies the
		// dummy fallback.
		private get {
			return _defenseInfo;
		}
		set {
			_defenseInfo = value;
		}
	}

	/// <summary>
	/// 守護者をゲットできる情報を取得
	/// </summary>
	Share.GuardianInformation[] _guardianInfos;
	public Share.GuardianInformation[] GuardianInfos { 
		private get {
			return _guardianInfos;
		}
		set {
			_guardianInfos = value;
		}
	}


	/// <summary>
	/// 守護者基礎情報を取得、また関連する処理
	/// </summary>
	Share.GuardianData[] __guardianDataSet;
	public Share.GuardianData[] GuardianDataSet {
		private get {
			return __guardianDataSet;
		}
		set {
			__guardianDataSet = value;
		}
	}

	/// <summary>
	/// 防衛情報を取得
	/// </summary>
	public DefenseInformation GetDefenseInfo()
	{
		// When neither the cache nor DummyData supplies a value, this returns null.
		if (DefenseInfo != null)
		{
			return DefenseInfo;
		}

		if (DummyData != null)
		{
			DefenseInfo = DummyData.DefenseInfo;
		}

		return DefenseInfo;
	}


	/// <summary>
	/// 守護者をゲットできる情報を取得
	/// </summary>
	public GuardianInformation[] GetGuardianInfos()
	{
		if (GuardianInfos != null)
		{
			return GuardianInfos;
		}

		if (DummyData != null)
		{
			GuardianInfos = DummyData.GuardianInfos;
		}

		return GuardianInfos;
	}


	/// <summary>
	/// 守護者基礎情報を取得
	/// </summary>
	public Share.GuardianData[] GetGuardianDataSet()
	{
		if (GuardianDataSet != null)
		{
			return GuardianDataSet;
		}

		if (DummyData != null)
		{
			GuardianDataSet = DummyData.GuardianDataSet;
		}

		return GuardianDataSet;
	}


	/// <summary>
	/// 所持している守護者の数
	/// </summary>
	public int GetGuardianDataSetNum()
	{
		var guardianSet = GetGuardianDataSet();
		// A missing set counts as zero guardians.
		int num = guardianSet == null ? 0 : guardianSet.Length;

		return num;
	}

	/// <summary>
	/// 守護者情報を取得
	/// </summary>
	public GuardianInformation GetGuardianInfoByNo(int No)
	{
		int data_No = No;

		// Null entries are skipped, and the first entry with a matching No wins.
		return GetGuardianInfos().FirstOrDefault(data => data != null && data.No == data_No);
	}

	/// <summary>
	/// 守護者データを取得
	/// </summary>
	public GuardianData GetGuardianDataByUid(int guardian_uid)
	{
		int data_uid = guardian_uid;

		return this.GetGuardianDataSet().FirstOrDefault(d => d != null && d.Uid == data_uid);
	}

	/// <summary>
	/// 指定した守護者をいくつ持っているか
	/// </summary>
	public int GetStoreNumOfGuardian(int guardian_No)
	{
		int count = 0;
		GuardianData[] guardianSet = this.GetGuardianDataSet();
		// Entries are matched on GuardianNo, the guardian kind, not on Uid, so several entries can
		// count toward one number.
		for(int n = 0 ; n < guardianSet.Length ; ++n) {
			GuardianData data = guardianSet[n];
			if(data.GuardianNo == guardian_No) {
				++count;
			}
		}
		return count;
	}

	/// <summary>
	/// 守護者を取得
	/// </summary>
	public GuardianData FirstGuardianData(Func<GuardianData, bool> condition = null)
	{
		// With no condition given, the first non-null entry with a nonzero Uid is returned.
		condition = condition ?? new Func<GuardianData, bool>(dt => dt != null && dt.Uid != 0);

		return this.GetGuardianDataSet().FirstOrDefault(condition);
	}

	/// <summary>
	/// 指定した城壁(0-2)の編成データを取得
	/// </summary>
	public int GetDefenseDataInWall(int wallIndex, out TroopsData[] troopsData, out GuardianData guardianData)
	{
		CastleWallInformation wallInfo = GetDefenseInfo().GetCastelWallInfo(wallIndex);

		int[] troopsUidSet = wallInfo.GetTroopsUids();
		int guardianUid = wallInfo.GuardianUid;
		// For a guardian wall, troopsData comes back null and guardianData is looked up by Uid.
		// Otherwise all five slots are resolved by UID and guardianData is null. The return value
		// is always the wall level.
		troopsData = new TroopsData[5];
		ShareTroopsDB troopsDB = ShareTroopsDB.Instance;

		if (wallInfo.IsGuardian == true)
		{
			// 守護者
			troopsData = null;
			guardianData = this.GetGuardianDataByUid(guardianUid);
		}
		else
		{
			// 通常
			for (int troopsIndex = 0; troopsIndex < 5; troopsIndex++)
			{
				int troopsUid = troopsUidSet[troopsIndex];
				troopsData[troopsIndex] = troopsDB.GetTroopsDataByUid(troopsUid);
			}
			guardianData = null;
		}

		return wallInfo.WallLevel;
	}

	/// <summary>
	/// 守護者を占領するか指定
	/// </summary>
	public void LockGuardianAsync(int guardianUid, bool isLock, Action<bool, SERVER_CODE> onFinish)
	{
		// Online, _ToggleProtect runs as a coroutine and reports through onFinish. Offline, the
		// flag is set on the cached data right away.
		if (TelretiaOnlineProc.IsEnabled() == true)
		{
			// オンラインプロセス実行
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc._ToggleProtect(guardianUid, isLock, onFinish));
		}
		else
		{
			var data = this.GetGuardianDataByUid(guardianUid);
			if (data == null)
			{
				// An unknown UID reports the opposite of the requested state together with OTHER.
				onFinish(!isLock, SERVER_CODE.OTHER);
				return;
			}

			data.Param.IsLock = isLock;
			onFinish(isLock, SERVER_CODE.OK);
		}
	}

	/// <summary>
	/// 一区画あたりの「防衛兵部隊HP」(サーバー側の定義値ベース)取得
	/// </summary>
	public int GetCastleWallAdditionHp(CastleWallInformation wall, int defenseLevel)
	{
		return GameDataHolder.Instance.CalcCastleWallAdditionHp(wall, defenseLevel);
	}

	/// <summary>
	/// 守護者データの削除
	/// </summary>
	void DeleteGuardianData(int[] guardianUidSet)
	{
		// Keeps every entry whose Uid is absent from the list and replaces the cache with the
		// filtered array.
		this.GuardianDataSet = GetGuardianDataSet().Where(d => !guardianUidSet.Any(uid => uid == d.Uid)).ToArray();
	}
	/// <summary>
	/// 守護者データの削除
	/// </summary>
	public void DeleteGuardianData(GuardianData[] dataSet)
	{
		// NEWマークの削除
		ShareFlagDB.Instance.RemoveGuardianDataNewFlag(dataSet);

		// コレクションの削除
		DeleteGuardianData(dataSet.Select(v => v.Uid).ToArray());
	}

	/// <summary>
	/// 守護者データが満杯か
	/// </summary>
	public bool IsFullGuardianData()
	{
		int storeMax = SharePlayerDB.Instance.GetPlayerData().MaxGuardianStoreNum;
		// Full means the count has reached the cap. With a cap of 50 and 50 held, this is full but
		// not over.
		return (storeMax <= GetGuardianDataSetNum());
	}
	/// <summary>
	/// 守護者データは，守護者/道具どちらか一つでも超えてしまったか
	/// </summary>
	public bool IsStoreOverGuardianData() {
		int storeMax = SharePlayerDB.Instance.GetPlayerData().MaxGuardianStoreNum;
		// Over means the count is strictly past the cap.
		return (storeMax < GetGuardianDataSetNum());
	}
	/// <summary>
	/// 守護者データは，一つでも超えてしまったか（道具が入ってくる場合）
	/// </summary>
	public bool IsStoreOverGuardianData(int numPlus) {
		int storeMax = SharePlayerDB.Instance.GetPlayerData().MaxGuardianStoreNum;
		// The incoming count is included, so a cap of 50 with 48 held and numPlus 3 gives 51,
		// which is over.
		return (storeMax < (GetGuardianDataSetNum() + numPlus));
	}


	/// <summary>
	/// 防衛編成適用
	/// </summary>
	public void ApplyDefenseAsync(Action<SERVER_DEFENSE_CODE, SERVER_CODE> onFinish)
	{
		// A server apply runs only when not staying and when the setup was marked as changed.
		// Every other case reports OK at once.
		if ((SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsStaying == false) && (this.IsUpdate == true))
		{
			if (TelretiaOnlineProc.IsEnabled() == true)
			{
				// オンラインプロセス実行
				SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Defense_ApplyDefense(onFinish, 0));
			}
			else
			{
				onFinish(SERVER_DEFENSE_CODE.OK, SERVER_CODE.OK);
			}
		}
		else
		{
			// 変更がない場合は適用の必要ナシ
			onFinish(SERVER_DEFENSE_CODE.OK, SERVER_CODE.OK);
		}

		// The flag is cleared right after the call is made, before an online coroutine has
		// finished.
		this.IsUpdate = false;
	}


	/// <summary>
	/// 守護者の性格
	/// </summary>
	public string GuardianPersonalityStr(PERSONALITY personality)
	{
		switch (personality)
		{
			case PERSONALITY.AGGRESSIVE:
				return "攻撃的";
			case PERSONALITY.CAREFUL:
				return "慎重";
			case PERSONALITY.COWARDICE:
				return "憶病";
			case PERSONALITY.ROUGH:
				return "大雑把";
		}
		// Any personality not listed here maps to an empty string.
		return string.Empty;
	}

	/// <summary>
	/// 防衛情報のランダム編成
	/// </summary>
	public void RandomEditDefenseInfo()
	{
		RandomEditDefenseInfo(this.GetDefenseInfo());
	}
	public void RandomEditDefenseInfo(DefenseInformation defenseInfo, int leaderNo = 0, int leaderWallIndex = -1)
	{
		// A null setup is left as it is.
		if (defenseInfo == null)
		{
			return;
		}

		ShareTroopsDB tdb = ShareTroopsDB.Instance;
		var baseEditTroopsSet = tdb.GetDataSet();

		CastleData castleData = ShareFactoryDB.Instance.GetCastleData();
		int totalCost = castleData.DefenseMaxSpace;

		int randomCost = 0;
		// Troops already in explore parties are listed here so they are not picked.
		List<int> unSelectUidList = new List<int>();

		// 探索の編成をスタメンに選ばれないようにする
		unSelectUidList.AddRange(ShareExploreDB.Instance.GetParties()
			.SelectMany(party => party.GetTroopsUids()).ToArray());

		// イイ感じの編成を作る
		int firstWallCount = 2;
		// The first pass clears every wall. Before clearing, it records the guardian UID and the
		// guardian wall, unless the caller supplied them.
		for (int wall = 0; wall < DefenseInformation.WALL_NUM; wall++)
		{
			var wallInfo = defenseInfo.GetCastelWallInfo(wall);
			if (defenseInfo.GetCastelWallInfo(wall).IsGuardian)
			{
				// Once leaderNo is set from the first guardian wall, later guardian walls do not
				// overwrite it.
				if (leaderNo == 0)		// リーダー指定がない場合は現状のを採用
				{
					leaderNo = defenseInfo.GetCastelWallInfo(wall).GuardianUid;
				}
				if (leaderWallIndex == -1)
				{
					leaderWallIndex = wall;
				}
			}

			wallInfo.GuardianUid = 0;	// 守護者でなくする
			for (int n = 0; n < 5; n++)
			{
				wallInfo.SetTroopsUid(n, 0);
			}
		}

		// randomCost is passed by ref, so it carries across all selection calls. The first set
		// gets half the budget: a DefenseMaxSpace of 100 gives 50 here and 100 for the second set.
		var firstStartTroopsData = tdb.SelectRandomEditTroopsDataSet(baseEditTroopsSet, 5, totalCost/2, ref randomCost, unSelectUidList);
		var secondStartTroopsData = tdb.SelectRandomEditTroopsDataSet(baseEditTroopsSet, 5, totalCost, ref randomCost, unSelectUidList);
		if (randomCost < totalCost)
		{
			// Empty slots in the first set are topped up. If 3 troops were picked, 2 more are
			// requested, and the merged set is reordered by the troop select order.
			int num = 5 - firstStartTroopsData.Length;
			if (num > 0)
			{
				var correctTroopsData = tdb.SelectRandomEditTroopsDataSet(baseEditTroopsSet, num, totalCost, ref randomCost, unSelectUidList, true);

				if (correctTroopsData.Length > 0)
				{
					List<TroopsData> tmpSet = new List<TroopsData>(firstStartTroopsData);
					tmpSet.AddRange(correctTroopsData);
					firstStartTroopsData = ShareUtils.OrdersBy(tmpSet.ToArray(), tdb.GetTroopsSetectOrderInfo()).ToArray();
				}
			}
		}

		for (int wall = 0; wall < DefenseInformation.WALL_NUM; wall++)
		{
			var wallInfo = defenseInfo.GetCastelWallInfo(wall);
			// The leader wall becomes a guardian wall. If leaderWallIndex is still -1, no wall
			// gets a guardian.
			if (wall == leaderWallIndex)
			{
				wallInfo.GuardianUid = leaderNo;
			}
			else
			{
				wallInfo.GuardianUid = 0;	// 守護者でなくする
				// The first non-leader wall gets the first set, and every later one gets the
				// second. With the leader on wall 0, wall 1 gets the first set and wall 2 the
				// second.
				var firstStartTroopsDataOrSecondStartTroopsData = (firstWallCount > 1) ? firstStartTroopsData : secondStartTroopsData;
				firstWallCount--;

				// Slots beyond the set's length keep the 0 written in the clearing pass.
				for (int i = 0 ; i < firstStartTroopsDataOrSecondStartTroopsData.Length ; ++i) {
					int useUnitNo = firstStartTroopsDataOrSecondStartTroopsData[i].UID;
					wallInfo.SetTroopsUid(i, useUnitNo);
				}
			}
		}
	}

	/// <summary>
	/// 守護者に設定されている防衛兵を読み込む
	/// </summary>
	public void LoadGuardianAssetAsync(int bossNo, Action<SwipeBossBase> onFinishLoadEvent)
	{
		var param = GameDataHolder.Instance.BossData.GetBossParam(bossNo);
		if (param == null)
		{
			// An unknown boss number returns without ever calling onFinishLoadEvent.
			return;
		}

		List<string> assetNameSet = new List<string>();
		assetNameSet.Add(param.Model);
		// The model must come first, because LoadGuardianAssetCo instantiates the asset at index 0
		// of this list.
		assetNameSet.AddRange(GetBossElementMaterialAssetNameList(param.Model, param.ElementType, param.Variation));
		SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(LoadGuardianAssetCo(param.ElementType, param.Variation, assetNameSet.ToArray(), onFinishLoadEvent));
	}

	/// <summary>
	/// 守護者アセットを読み込む
	/// </summary>
	IEnumerator LoadGuardianAssetCo(ELEMENT_TYPE element, int variation, string[] assetNameSet, Action<SwipeBossBase> onFinish)
	{
		// モデルアセット読み込み
		yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset(assetNameSet, null, null, null, false, false));

		// 守護者生成
		GameObject bossPrefabObj = GameObject.Instantiate(TelretiaAssetBundle.Load(assetNameSet[0])) as GameObject;
		// Materials are switched and the boss is disabled before onFinish receives it. The appear
		// animation starts only after the callback returns.
		var boss = bossPrefabObj.GetComponent<SwipeBossBase>();
		boss.ChangeElementMaterials(element, variation);
		boss.SetEnable(false);
		bossPrefabObj.SetActive(true);
		onFinish(boss);

		// 出現アニメ
		SingletonMonoBehaviour<TelretiaStayProc>.Instance.StartCoroutine(GuardianAnimCo(boss.transform.Find("Pos01").animation));
	}

	/// <summary>
	/// 守護者アニメ
	/// </summary>
	IEnumerator GuardianAnimCo(Animation guardianAnimation)
	{
		if (guardianAnimation != null)
		{
			// Waits the clip length minus 0.3 seconds, so the 0.3 second crossfade overlaps the
			// end of the appear clip.
			float guardianAppearanceMotionTime = guardianAnimation.GetClip("Appear01").length;
			guardianAnimation.Play("Appear01");
			yield return new WaitForSeconds(guardianAppearanceMotionTime - 0.3f);// クロスフェードを自然にするため

			// The object can be destroyed during the wait, so it is checked again.
			if (guardianAnimation != null)
			{
				guardianAnimation.CrossFade("Standby01", 0.3f);
			}
		}
	}

	/// <summary>
	/// 属性素材を取得する
	/// </summary>
	string[] GetBossElementMaterialAssetNameList(string assetName, ELEMENT_TYPE element, int variation)
	{
		List<string> materialSet = new List<string>();

		// Only the first four characters of the file name are used, and a shorter name makes
		// Substring throw ArgumentOutOfRangeException.
		assetName = System.IO.Path.GetFileName(assetName).Substring(0, 4);	// M_****_***
		for (int i = 0; i < 2; i++)
		{
			// The element's integer value is offset by one, so value 0 picks the second token. The
			// variation is printed one-based in two digits, so variation 0 gives 01. Two materials
			// are built, with suffixes 01 and 02.
			var materialPath = "Models/3D/ElmMat/M_" + assetName + "_" + mElementToken[(int)element + 1] + ((variation + 1).ToString("D2")) + "_" + ((i + 1).ToString("D2"));
			materialSet.Add(materialPath);
		}

		return materialSet.ToArray();
	}

}
