/*
 * Holds the state of the town's facilities: the castle, the barracks, the armory (the plant) and
 * the watchtower (the defense). It also holds their rank and level tables, all behind one lazily
 * built instance. Each Get*Data method returns a cached object. On first use it fills that object
 * from the assigned dummy data, or from a built-in default. Each table getter loads from
 * TownParameterData once and keeps the array. When online, the facility and profile methods hand
 * the request to a TelretiaOnlineProc coroutine. Otherwise they simulate it locally: they charge
 * the player data from SharePlayerDB, change the cached facility, call the callback and then raise
 * a facility event.
 */
using System.Linq;
using UnityEngine;
using ShareTime = Share.ShareTime;

/// <summary>
/// 工廠情報データ
/// </summary>
public class ShareFactoryDB
{
	// The callers reach the one instance under these names too.
	public static ShareFactoryDB GetDB() { return INSTANCE; }
	/// <summary>
	/// Every alias returns INSTANCE, so reaching the object through any of them also creates it on
	/// first use.
	/// </summary>
	public static ShareFactoryDB GetInstance() { return INSTANCE; }
	public static ShareFactoryDB Instance { get { return INSTANCE; } }
	public static ShareFactoryDB ShareFactoryDb { get { return INSTANCE; } }
	public static ShareFactoryDB current { get { return INSTANCE; } }

    #region singleton
    // singleton
    private static ShareFactoryDB instance;

    /// <summary>
    /// Private, so the only instance comes from the INSTANCE getter. Each event gets a no-op
    /// handler here, so raising one directly, as the Notify methods do, cannot hit a null delegate
    /// even with no outside subscribers.
    /// </summary>
    private ShareFactoryDB()
    {
        // イベントハンドラー初期化(nullにならないように)
        StartLevelUpBarracksEvt += DummyFunc;
        // Only DummyFunc is attached here. Outside code adds or removes its own handlers and
        // cannot remove this private method.
        StartLevelUpPlantEvt += DummyFunc;
        StartLevelUpDefenseEvt += DummyFunc;

        // The completion events get the same guard, because NotifyComplete*LevelUp raises them
        // right after the facility data changes.
        LevelUpBarracksEvt += DummyFunc;
        LevelUpPlantEvt += DummyFunc;
        LevelUpDefenseEvt += DummyFunc;

        // The research events are covered too, because NotifyStartPlantResearch raises one of
        // these two without a null check.
        StartResearchWeaponMaterialEvt += DummyFunc;
        StartResearchGuardianEvt += DummyFunc;

        // These four are raised by NotifyCompletePlantResearch and
        // NotifyClosePlantResearchFindings.
        CompleteResearchWeaponMaterialEvt += DummyFunc;
        CloseResearchWeaponMaterialFindingsEvt += DummyFunc;
        CompleteResearchGuadianEvt += DummyFunc;
        CloseResearchGuardianEvt += DummyFunc;

        this.Awake();
    }

    /// <summary>
    /// シングルトンオブジェクト
    /// </summary>
    public static ShareFactoryDB INSTANCE
    {
        // Lazy creation: the first read builds the object and runs the constructor. Later reads
        // return the same object until RemoveInstance clears it.
        get
        {
            // There is no lock around this check-then-create, so the first access is expected from
            // one thread, such as Unity's main thread.
            if (instance == null)
            {
                instance = new ShareFactoryDB();
            }
            return instance;
        }
    }

    /// <summary>
    /// シングルトンオブジェクトの削除
    /// </summary>
    public static void RemoveInstance()
    {
        // After this, the next INSTANCE read builds a fresh object. Its caches, dummy data and
        // event handlers start empty again, and only the no-op handlers are reattached. Old
        // subscribers stay on the discarded object.
        instance = null;
    }

    #endregion //singleton

    //-----------------------------

    public ShareDummyData shareDummyData
    {
        // Assign this before the first Get*Data call. Each getter caches the first result it
        // builds, so dummy data set later never reaches an already filled facility.
        get { return this.dummyData; }
        set { this.dummyData = value; }
    }

    // ダミーデータ
    private ShareDummyData dummyData;

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake()
    {

    }

    //-----------------------------

    private Share.CastleData m_castleData;
    /// <summary>
    /// The facility objects and table arrays are filled on demand by the matching Get methods. Null
    /// means "not yet built or loaded".
    /// </summary>
    private Share.BarracksData m_barracksData;
    private Share.PlantData m_plantData;
    private Share.DefenseData m_defenseData;
    private Share.CastleRankInformation[] m_castleRankInformations;
    private Share.BarracksLevelInformation[] m_barracksLevelInformations;
    private Share.PlantLevelInformation[] m_plantLevelInformations;
    private Share.DefenseLevelInformation[] m_defenseLevelInformations;

    /// <summary>
    /// 城情報データ
    /// </summary>
    public Share.CastleData castleData
    {
        // The setter is public but the getter is private. Other code can replace the cached data,
        // but it reads only through GetCastleData, which adds the fallback.
        private get { return this.m_castleData; }
        set { this.m_castleData = value; }
    }

    /// <summary>
    /// 兵舎情報データ
    /// </summary>
    public Share.BarracksData barracksData
    {
        // Same split as castleData: reads go through GetBarracksData, so the dummy-or-default
        // fallback always applies.
        private get { return this.m_barracksData; }
        set { this.m_barracksData = value; }
    }


    /// <summary>
    /// 武具屋情報データ
    /// </summary>
    public Share.PlantData plantData
    {
        // Reads go through GetPlantData. The research methods also reach the product info through
        // that call.
        private get { return this.m_plantData; }
        set { this.m_plantData = value; }
    }

    /// <summary>
    /// 物見やぐら情報データ
    /// </summary>
    public Share.DefenseData defenseData
    {
        // Reads go through GetDefenseData.
        private get { return this.m_defenseData; }
        set { this.m_defenseData = value; }
    }

    /// <summary>
    /// 城ランク情報(読み込み)
    /// </summary>
    public Share.CastleRankInformation[] castleRankInformations
    {
        // Setting this to null makes the next GetCastleRankInfos reload from TownParameterData.
        // Setting a custom array makes every rank lookup and GetMaxCastleRank use it.
        private get { return this.m_castleRankInformations; }
        set { this.m_castleRankInformations = value; }
    }

    /// <summary>
    /// 兵舎レベル情報(読み込み)
    /// </summary>
    public Share.BarracksLevelInformation[] barracksLevelInformations
    {
        // Read only by GetBarracksLevelInfos, which reloads the table when this is null.
        private get { return this.m_barracksLevelInformations; }
        set { this.m_barracksLevelInformations = value; }
    }

    /// <summary>
    /// 武具屋レベル情報 (読み込み)
    /// </summary>
    public Share.PlantLevelInformation[] plantLevelInformations
    {
        // Read only by GetPlantLevelInfos, which reloads the table when this is null.
        private get { return this.m_plantLevelInformations; }
        set { this.m_plantLevelInformations = value; }
    }

    /// <summary>
    /// 物見やぐらレベル情報(読み込み)
    /// </summary>
    public Share.DefenseLevelInformation[] defenseLevelInformations
    {
        // Read only by GetDefenseLevelInfos, which reloads the table when this is null.
        private get { return this.m_defenseLevelInformations; }
        set { this.m_defenseLevelInformations = value; }
    }

    //-----------------------------
    // 城

    /// <summary>
    /// 城情報の取得
    /// </summary>
    /// <returns>城情報</returns>
    public Share.CastleData GetCastleData()
    {
        // オフライン時城データを取得できるようにする.
        if (this.castleData != null)
        {
            // After the first call, this branch returns the same object every time, so changes
            // made through it (player name, rank) last for the life of the instance.
            return this.castleData;
        }

        // The fallback order is dummy data first, then a fixed default. Both results are stored,
        // so this branch runs at most once while a non-null result is cached.
        if (this.dummyData != null)
        {
            this.castleData = this.dummyData.serverDummyData.castleData;
            // castleData was assigned on the line above. On the singleton, the nested
            // GetCastleData call therefore takes the cache branch and passes this object's own
            // rank back into ChangeRank.
            this.castleData.ChangeRank(ShareFactoryDB.INSTANCE.GetCastleData().rank);
        }
        else
        {
            // 復旧時対応. ダミーデータが生成できない場合はデフォルトを設定する。
            this.castleData = new Share.CastleData(
                70,
                0,
                5,
                0,
                "プレイヤー名れっくす",
                "コメントコメントコメントコメントコメント",
                Share.AREA.NONE,
                Share.AREA.NONE);
        }
        // Both branches end here, so the caller gets the object now held in the cache.
        return this.castleData;
    }

    /// <summary>
    /// 城情報の更新
    /// </summary>
    /// <param name="playerName">プレイヤー名.</param>
    /// <param name="favoriteArea">好きな土地.</param>
    /// <param name="gender">性別.</param>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void UpdateCastleDataAsync(string playerName, Share.AREA favoriteArea, Share.AREA gender, System.Action<Share.SERVER_TITLE_CODE, Share.SERVER_CODE> onSucceed)
    {
        // オンライン時
        if (TelretiaOnlineProc.IsEnabled())
        {
            // The online path returns at once. The result arrives later through onSucceed, when
            // the SetProfile coroutine running on TelretiaOnlineProc calls it.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.Instance.SetProfile(playerName, favoriteArea, gender, onSucceed));
        }
        else
        {
            // プロセス結果
            Share.SERVER_TITLE_CODE serverTitleCode = Share.SERVER_TITLE_CODE.OK;
            Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;

            // Only the exact empty string is rejected. A null name is not equal to string.Empty,
            // so it takes the else branch and is stored.
            if (playerName == string.Empty)
            {
                serverTitleCode = Share.SERVER_TITLE_CODE.PROFILE_NOT_INPUT_USER_NAME;
            }
            else
            {
                // 城情報の取得
                Share.CastleData castleData = ShareFactoryDB.INSTANCE.GetCastleData();

                // 名前
                castleData.playerName = playerName;
            }

            // The offline path calls onSucceed synchronously, before this method returns. The
            // server code is always OK, and the title code tells a valid name from an empty one.
            onSucceed(serverTitleCode, serverCode);
        }
    }

    /// <summary>
    /// LobiRec 君の名前表示変更を行います
    /// </summary>
    /// <param name="newIsShow">表示するか.</param>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void UpdateLobiRecPlayerNameSettingAsync(bool newIsShow, System.Action<Share.SERVER_CODE> onSucceed)
    {
        // オンライン時
        if (TelretiaOnlineProc.IsEnabled())
        {
            // Online, the setting is sent by a coroutine started on TelretiaOnlineProc, which
            // calls onSucceed when done.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.Option_SetLobiRec(newIsShow, onSucceed));
        }
        else
        {
            // Offline, the flag is stored through OptionData and success is reported at once.
            OptionData.SetLobiPlayerNameShow(newIsShow);
            onSucceed(Share.SERVER_CODE.OK);
        }
    }

    /// <summary>
    /// 土地名の文字列取得
    /// </summary>
    /// <returns>土地名の文字列</returns>
    public static string[] GetAreaNames()
    {
        // A new 48-entry array on each call: index 0 is the "unset" label and indexes 1 to 47 are
        // the prefectures, from north to south. Callers can change their copy without affecting
        // later calls.
        return new string[]
        {
            "未設定",
            "北海道",
            "青森県",
            "岩手県",
            "宮城県",
            "秋田県",
            "山形県",
            "福島県",
            "茨城県",
            "栃木県",
            "群馬県",
            "埼玉県",
            "千葉県",
            "東京都",
            "神奈川県",
            "新潟県",
            "富山県",
            "石川県",
            "福井県",
            "山梨県",
            "長野県",
            "岐阜県",
            "静岡県",
            "愛知県",
            "三重県",
            "滋賀県",
            "京都府",
            "大阪府",
            "兵庫県",
            "奈良県",
            "和歌山県",
            "鳥取県",
            "島根県",
            "岡山県",
            "広島県",
            "山口県",
            "徳島県",
            "香川県",
            "愛媛県",
            "高知県",
            "福岡県",
            "佐賀県",
            "長崎県",
            "熊本県",
            "大分県",
            "宮崎県",
            "鹿児島県",
            "沖縄県"
        };
    }

    /// <summary>
    /// 城ランク情報を取得
    /// </summary>
    /// <returns>城ランク情報</returns>
    public Share.CastleRankInformation[] GetCastleRankInfos()
    {
        // Lazy load: the table is fetched from TownParameterData once and shared after that. If
        // the loader returns null, the next call tries again.
        if (this.castleRankInformations != null)
        {
            return this.castleRankInformations;
        }
        this.castleRankInformations = TownParameterData.CastleRankInfos();
        return this.castleRankInformations;
    }

    /// <summary>
    /// 指定したランクの城ランク情報をとる
    /// </summary>
    /// <returns>The castle rank info by rank.</returns>
    /// <param name="currentRank">Current rank.</param>
    public Share.CastleRankInformation SafeGetCastleRankInfoByRank(int currentRank)
    {
        // The table's entry count is the upper bound. With 10 entries, rank 15 becomes 10 and rank
        // 0 becomes 1.
        currentRank = Mathf.Clamp(currentRank, 1, GetMaxCastleRank());

        Share.CastleRankInformation castleRankInformation = GetCastleRankInfoByRank(currentRank);
        // If no entry carries the clamped rank, the lookup falls back to rank 1. With an empty
        // table, that lookup also finds nothing and null is returned.
        if (castleRankInformation != null)
        {
            return castleRankInformation;
        }
        else
        {
            return GetCastleRankInfoByRank(1);
        }
    }

    /// <summary>
    /// 城ランク情報を取得します。
    /// </summary>
    /// <returns>城ランク情報</returns>
    /// <param name="rank">取得したいランク.</param>
    public Share.CastleRankInformation GetCastleRankInfoByRank(int rank)
    {
        int internalRank = rank;
        // Linear search that returns the first entry whose rank field matches, or null when none
        // does. Ranks are matched by value, not by array index.
        return this.GetCastleRankInfos().FirstOrDefault((Share.CastleRankInformation x) => x.rank == internalRank);
    }

    /// <summary>
    /// 城ランクの最大数
    /// </summary>
    /// <returns>The max castle rank.</returns>
    public int GetMaxCastleRank()
    {
        // Both counts read the same array, so the result is simply its length. The highest rank is
        // taken to be the number of entries, not the largest rank field.
        int internalRankCount = this.GetCastleRankInfos().Length;
        int raceternalRankCount = this.GetCastleRankInfos().Length;
        return Mathf.Max(internalRankCount, raceternalRankCount);
    }

    /// <summary>
    /// ランクアップに必要な評判値の合計を求める
    /// </summary>
    /// <returns>必要な評判値の合計</returns>
    /// <param name="nextCastleRank">ランクアップ後の城ランク</param>
    /// <param name="currentCastleRank">ランクアップする直前の城ランク</param>
    public long SumTotalFameRequireRankUp(int nextCastleRank, int currentCastleRank = 1)
    {
        // Only the current rank is clamped to [1, max]. The next rank is used as given, so a value
        // past the table just takes in every higher entry.
        int inCurrentCastleRank = currentCastleRank;
        int inNextCastleRank = nextCastleRank;
        long result = 0;

        // ランクチェック
        inCurrentCastleRank = Mathf.Clamp(inCurrentCastleRank, 1, this.GetMaxCastleRank());

        // 全ランク情報を取得
        Share.CastleRankInformation[] rankInformation = GetCastleRankInfos();

        // Sums the entries strictly above the current rank, up to and including the next rank.
        // From rank 1 to 3, with needFame 100 at rank 2 and 250 at rank 3, the result is 350. When
        // next is at or below current, the filter is empty and the result is 0.
        foreach (Share.CastleRankInformation x in rankInformation
            .Where(x => inCurrentCastleRank < x.rank && x.rank <= inNextCastleRank))
        {
            // Entries with zero or negative needFame add nothing, so the total never drops below
            // 0.
            if (x.needFame > 0)
            {
                result += x.needFame;
            }
        }

        // The sum is kept in a long, so many large per-rank values cannot wrap the way an int
        // total could.
        return result;
    }

    //---------------------------------

    // 兵舎

    /// <summary>
    /// 兵舎情報の取得
    /// </summary>
    /// <returns>兵舎情報</returns>
    public Share.BarracksData GetBarracksData()
    {
        // オフライン時城データを取得できるようにする.
        if (this.barracksData != null)
        {
            // Same caching as GetCastleData: once built, this object is shared by the level-up and
            // notify methods below.
            return this.barracksData;
        }

        // Dummy data is used if present. Otherwise a barracks is built with the constructor
        // argument 1, and either result is cached.
        if (this.dummyData != null)
        {
            this.barracksData = this.dummyData.serverDummyData.BarracksData;
        }
        else
        {
            // 復旧時対応. ダミーデータが生成できない場合はデフォルトを設定する。
            this.barracksData = new Share.BarracksData(1);
        }
        return this.barracksData;
    }

    /// <summary>
    /// 兵舎強化開始
    /// </summary>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void StartLevelUpBarracksAsync(System.Action<Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> onSucceed)
    {
        // オンライン時
        if (TelretiaOnlineProc.IsEnabled())
        {
            // Online, the server coroutine calls onSucceed later, and no start event is raised
            // here.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.Factory_StartLevelUpBarracks(onSucceed));
        }
        else
        {
            // プレイヤーデータの取得
            Share.SharePlayerData playerData = SharePlayerDB.INSTANCE.GetPlayerData();

            // 施設データの取得
            Share.BarracksData barracksData = this.GetBarracksData();

            // 金支払い
            playerData.SetGold(playerData.gold - barracksData.NeedGold);

            // 強化完了時刻
            System.DateTime barracksLevelUpTime = ShareTime.Now + barracksData.DefaultTime;

            // 施設強化実施
            barracksData.StartLevelUp(barracksLevelUpTime);

            // Offline order: pay the gold, set the finish time to now plus DefaultTime, start the
            // level-up, call the callback, then raise the start event. So both the callback and
            // the listeners see the barracks already upgrading.
            onSucceed(Share.SERVER_BARRACKS_CODE.OK, Share.SERVER_CODE.OK);

            // 開始イベント通知
            NotifyStartBarracksLevelUp();
        }
    }

    /// <summary>
    /// 兵舎の強化を即時に完了する
    /// </summary>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void LevelUpBaracksUsingJewelAsync(System.Action<Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> onSucceed)
    {
        // オンライン時
        if (TelretiaOnlineProc.IsEnabled())
        {
            // Online, the skip is handled by the server coroutine, which calls onSucceed.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.SkipBarracksLevelUp(onSucceed));
        }
        else
        {
            // プレイヤーデータの取得
            Share.SharePlayerData playerData = SharePlayerDB.INSTANCE.GetPlayerData();

            // 兵舎の取得
            Share.BarracksData barracksData = this.GetBarracksData();

            // 兵舎の宝石レート
            int jewel = ShareShop.Instance.GetFactoryLevelUpRequireJewel(barracksData.RemainTime);
            // 完了時のレベル
            int levelAfterLevelUp = barracksData.level + 1;
            // 宝石支払い
            playerData.SetJewel(playerData.jewel - jewel);

            // The jewel price comes from RemainTime, and the target level (current level + 1) is
            // read before anything changes. The callback runs before
            // NotifyCompleteBarracksLevelUp, so it still sees the old level. For example, at level
            // 3 the barracks ends at level 4.
            onSucceed(Share.SERVER_BARRACKS_CODE.OK, Share.SERVER_CODE.OK);

            // 完了イベント通知
            NotifyCompleteBarracksLevelUp(levelAfterLevelUp);
        }
    }

    /// <summary>
    /// 兵舎強化開始イベントを通知
    /// </summary>
    public void NotifyStartBarracksLevelUp()
    {
        // Raised with no data change. The start itself must already have been recorded, as the
        // offline start path does before calling this.
        this.StartLevelUpBarracksEvt();
    }

    /// <summary>
    /// 兵舎強化完了イベントを通知
    /// </summary>
    public void NotifyCompleteBarracksLevelUp(int nextLevel)
    {
        // The level is written before the event fires, so LevelUpBarracksEvt listeners read the
        // new level from GetBarracksData.
        Share.BarracksData barracksData = this.GetBarracksData();
        barracksData.CompleteLevelUp(nextLevel);
        this.LevelUpBarracksEvt();
    }

    /// <summary>
    /// 兵舎レベル情報を取得
    /// </summary>
    /// <returns>兵舎レベル情報</returns>
    public Share.BarracksLevelInformation[] GetBarracksLevelInfos()
    {
        // Loaded once from TownParameterData and cached. A null result is retried on the next
        // call.
        if (this.barracksLevelInformations != null)
        {
            return this.barracksLevelInformations;
        }

        this.barracksLevelInformations = TownParameterData.LoadBrracksLevelInfos();
        return this.barracksLevelInformations;
    }

    /// <summary>
    /// 兵舎レベル情報取得  (ID)
    /// </summary>
    /// <param name="level">対象レベル</param>
    /// <returns>兵舎レベル情報</returns>
    public Share.BarracksLevelInformation GetBarracksLevelInfoByLevel(int level)
    {
        int inLevel = level;
        // Matches on each entry's Level property and returns the first hit, or null if the level
        // is not in the table.
        return this.GetBarracksLevelInfos().FirstOrDefault((Share.BarracksLevelInformation x) => x.Level == inLevel);
    }

    //-----------------------------

    /// <summary>
    /// 武具屋情報の取得
    /// </summary>
    /// <returns>武具屋情報</returns>
    public Share.PlantData GetPlantData()
    {
        // オフライン時城データを取得できるようにする.
        if (this.plantData != null)
        {
            // Cached the same way as the barracks. The research methods use this same object for
            // their product info.
            return this.plantData;
        }
        if (this.dummyData != null)
        {
            this.plantData = this.dummyData.serverDummyData.PlantData;
        }
        else
        {
            // 復旧時対応. ダミーデータが生成できない場合はデフォルトを設定する。
            this.plantData = new Share.PlantData(1);
        }
        // Either the dummy plant or a default built with 1 ends up cached here.
        return this.plantData;
    }

    /// <summary>
    /// 武具屋強化開始
    /// </summary>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void LevelUpPlantAsync(System.Action<Share.SERVER_PLANT_CODE, Share.SERVER_CODE> onSucceed)
    {
        // 混雑待ちでないオンライン時
        if (SingletonMonoBehaviour<TelretiaStayProc>.Instance != null &&
            !SingletonMonoBehaviour<TelretiaStayProc>.Instance.isManyUserWaitDialog &&
            TelretiaOnlineProc.IsEnabled())
        {
            // The server is used only when the TelretiaStayProc singleton exists, its crowd-wait
            // dialog is not shown, and TelretiaOnlineProc is enabled. While that dialog is up, the
            // local path below runs even when online.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.StartPlantLevelUp(onSucceed));
        }
        else
        {
            // プレイヤーデータの取得
            Share.SharePlayerData playerData = SharePlayerDB.INSTANCE.GetPlayerData();

            // 施設データの取得
            Share.PlantData plantData = this.GetPlantData();

            // 強化完了時刻
            System.DateTime levelUpTime = ShareTime.Now + plantData.DefaultTime;

            // 金支払い
            playerData.SetGold(playerData.gold - plantData.NeedGold);

            // 施設強化実施
            plantData.StartLevelUp(levelUpTime);

            // Offline order: work out the finish time, pay the gold, start the level-up, call the
            // callback, then raise the start event.
            onSucceed(Share.SERVER_PLANT_CODE.OK, Share.SERVER_CODE.OK);

            // 開始イベント通知
            NotifyStartPlantLevelUp();
        }
    }

    /// <summary>
    /// 武具屋の強化を即時に完了する
    /// </summary>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void LevelUpPlantUsingJewelAsync(System.Action<Share.SERVER_PLANT_CODE, Share.SERVER_CODE> onSucceed)
    {
        // 混雑待ちでないオンライン時
        if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.isManyUserWaitDialog && TelretiaOnlineProc.IsEnabled())
        {
            // Reads TelretiaStayProc.Instance directly, so that singleton must exist before this
            // is called. As in LevelUpPlantAsync, the crowd-wait dialog sends the request to the
            // local path.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.SkipPlantLevelUp(onSucceed));
        }
        else
        {
            // プレイヤーデータの取得
            Share.SharePlayerData playerData = SharePlayerDB.INSTANCE.GetPlayerData();

            // 武具屋の取得
            Share.PlantData plantData = this.GetPlantData();

            // 武具屋の宝石レート
            int jewel = ShareShop.Instance.GetFactoryLevelUpRequireJewel(plantData.RemainTime);
            // 完了時のレベル
            int levelAfterLevelUp = plantData.level + 1;
            // 宝石支払い
            playerData.SetJewel(playerData.jewel - jewel);

            // The target level is taken before the callback. The callback sees the old level, and
            // NotifyCompletePlantLevelUp then writes the new level and raises LevelUpPlantEvt.
            onSucceed(Share.SERVER_PLANT_CODE.OK, Share.SERVER_CODE.OK);

            // 完了イベント通知
            NotifyCompletePlantLevelUp(levelAfterLevelUp);
        }
    }

    /// <summary>
    /// 武具屋強化開始イベント通知
    /// </summary>
    public void NotifyStartPlantLevelUp()
    {
        // Only raises the event. The plant data is not touched here.
        this.StartLevelUpPlantEvt();
    }

    /// <summary>
    /// 武具屋強化完了イベント通知
    /// </summary>
    /// <param name="nextLevel">イベントが起こったときに次のレベル.</param>
    public void NotifyCompletePlantLevelUp(int nextLevel)
    {
        // Data first, then the event, so listeners read the completed level.
        Share.PlantData plantData = this.GetPlantData();
        plantData.CompleteLevelUp(nextLevel);
        this.LevelUpPlantEvt();
    }

    /// <summary>
    /// レベルから、解禁されている武具屋レベルを取得
    /// </summary>
    /// <param name="nextLevel">レベル.</param>
    public int GetEnablePlantLevel(int nextLevel)
    {
        // Returns its argument unchanged: level 5 in gives 5 out.
        return nextLevel;
    }

    /// <summary>
    /// 武具屋レベル情報を取得
    /// </summary>
    /// <returns>武具屋レベル情報</returns>
    public Share.PlantLevelInformation[] GetPlantLevelInfos()
    {
        // Loaded once from TownParameterData and cached. A null result is retried on the next
        // call.
        if (this.plantLevelInformations != null)
        {
            return this.plantLevelInformations;
        }

        this.plantLevelInformations = TownParameterData.LoadPlantLevelInfos();
        return this.plantLevelInformations;
    }

    /// <summary>
    /// 武具屋レベル情報取得
    /// </summary>
    /// <param name="level">対象のレベル</param>
    /// <returns>武具屋レベル情報</returns>
    public Share.PlantLevelInformation GetPlantLevelInfoByLevel(int level)
    {
        int inLevel = level;
        // First entry whose Level equals the argument, or null when the level is not in the table.
        return this.GetPlantLevelInfos().FirstOrDefault((Share.PlantLevelInformation x) => x.Level == inLevel);
    }

    /// <summary>
    /// 武具屋研究開始
    /// </summary>
    /// <param name="startAsWeaponMaterial">開始する研究が武具か</param>
    public void NotifyStartPlantResearch(bool startAsWeaponMaterial)
    {
        // True raises StartResearchGuardianEvt and false raises StartResearchWeaponMaterialEvt.
        // The complete and close methods below pair the flag with their events the same way.
        if (startAsWeaponMaterial)
        {
            this.StartResearchGuardianEvt();
        }
        else
        {
            this.StartResearchWeaponMaterialEvt();
        }
    }

    /// <summary>
    /// 武具屋研究完了
    /// </summary>
    /// <param name="isWeaponMaterial">武具研究か.</param>
    public void NotifyCompletePlantResearch(bool isWeaponMaterial = true)
    {
        // Both branches mark the product info chosen by the flag as complete before raising the
        // event, so listeners see the finished state.
        Share.PlantData plantData = this.GetPlantData();
        if (isWeaponMaterial)
        {
            // With the default true, the product info for true is completed and the Guardian
            // completion event fires.
            plantData.GetProductInfo(isWeaponMaterial).Complete();
            this.CompleteResearchGuadianEvt();
        }
        else
        {
            plantData.GetProductInfo(isWeaponMaterial).Complete();
            this.CompleteResearchWeaponMaterialEvt();
        }
    }

    /// <summary>
    /// 武具屋研究閉じる
    /// </summary>
    /// <param name="isWeaponMaterial">武具屋研究か.</param>
    public void NotifyClosePlantResearchFindings(bool isWeaponMaterial = true)
    {
        Share.PlantData plantData = this.GetPlantData();
        // The product info is reset before either event fires, so listeners see the cleared
        // research. True, the default, raises CloseResearchGuardianEvt.
        plantData.GetProductInfo(isWeaponMaterial).Reset();
        if (isWeaponMaterial)
        {
            this.CloseResearchGuardianEvt();
        }
        else
        {
            this.CloseResearchWeaponMaterialFindingsEvt();
        }
    }
    //-----------------------------

    /// <summary>
    /// 物見やぐら情報の取得
    /// </summary>
    /// <returns>物見やぐら情報</returns>
    public Share.DefenseData GetDefenseData()
    {
        // オフライン時城データを取得できるようにする.
        if (this.defenseData != null)
        {
            // Cached the same way as the barracks and plant, and shared by the watchtower methods
            // below.
            return this.defenseData;
        }

        if (this.dummyData != null)
        {
            this.defenseData = this.dummyData.serverDummyData.DefenseData;
        }
        else
        {
            // 復旧時対応. ダミーデータが生成できない場合はデフォルトを設定する。
            this.defenseData = new Share.DefenseData(1);
        }
        return this.defenseData;
    }

    /// <summary>
    /// 物見やぐら強化開始
    /// </summary>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void LevelUpDefenseAsync(System.Action<Share.SERVER_DEFENSE_CODE, Share.SERVER_CODE> onSucceed)
    {
        // オンライン時
        if (TelretiaOnlineProc.IsEnabled())
        {
            // Unlike the plant, this decides on the online flag alone and does not look at the
            // crowd-wait dialog.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.StartDefenseLevelUp(onSucceed));
        }
        else
        {
            // プレイヤーデータの取得
            Share.SharePlayerData playerData = SharePlayerDB.INSTANCE.GetPlayerData();

            // 施設データの取得
            Share.DefenseData defenseData = this.GetDefenseData();

            // 金支払い
            playerData.SetGold(playerData.gold - defenseData.NeedGold);

            // 強化完了時刻
            System.DateTime defenseLevelUpTime = ShareTime.Now + defenseData.DefaultTime;

            // 施設強化実施
            defenseData.StartLevelUp(defenseLevelUpTime);

            // Offline order matches the barracks: pay the gold, set the finish time, start the
            // level-up, call the callback, then raise the start event.
            onSucceed(Share.SERVER_DEFENSE_CODE.OK, Share.SERVER_CODE.OK);

            // 開始イベント通知
            NotifyStartDefenseLevelUp();
        }
    }

    /// <summary>
    /// 物見やぐらの強化を即時に完了する
    /// </summary>
    /// <param name="onSucceed">成功時に呼ばれる.</param>
    public void LevelUpDefenseUsingJewelAsync(System.Action<Share.SERVER_DEFENSE_CODE, Share.SERVER_CODE> onSucceed)
    {
        // 混雑待ちでないオンライン時
        if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.isManyUserWaitDialog && TelretiaOnlineProc.IsEnabled())
        {
            // Reads TelretiaStayProc.Instance directly, so that singleton must exist. While its
            // crowd-wait dialog is shown, the skip runs locally.
            TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.SkipDefenseLevelUp(onSucceed));
        }
        else
        {
            // プレイヤーデータの取得
            Share.SharePlayerData playerData = SharePlayerDB.INSTANCE.GetPlayerData();

            // 物見やぐらの取得
            Share.DefenseData defenseData = this.GetDefenseData();

            // 物見やぐらの宝石レート
            int jewel = ShareShop.Instance.GetFactoryLevelUpRequireJewel(defenseData.RemainTime);
            // 完了時のレベル
            int levelAfterLevelUp = defenseData.level + 1;
            // 宝石支払い
            playerData.SetJewel(playerData.jewel - jewel);

            // The jewel price comes from RemainTime, and the target level from the level before
            // the change. The callback fires first, then NotifyCompleteDefenseLevelUp applies the
            // level and raises LevelUpDefenseEvt.
            onSucceed(Share.SERVER_DEFENSE_CODE.OK, Share.SERVER_CODE.OK);
            // 完了イベント通知
            NotifyCompleteDefenseLevelUp(levelAfterLevelUp);
        }
    }

    /// <summary>
    /// 物見やぐら強化開始イベント通知
    /// </summary>
    public void NotifyStartDefenseLevelUp()
    {
        // Only raises the event. The start must already be recorded in the defense data.
        this.StartLevelUpDefenseEvt();
    }

    /// <summary>
    /// 物見やぐら強化完了イベント通知
    /// </summary>
    /// <param name="nextLevel">イベントが発生したときの次のレベル.</param>
    public void NotifyCompleteDefenseLevelUp(int nextLevel)
    {
        // The level is written before LevelUpDefenseEvt, so listeners read the upgraded
        // watchtower.
        Share.DefenseData defenseData = this.GetDefenseData();
        defenseData.CompleteLevelUp(nextLevel);
        this.LevelUpDefenseEvt();
    }

    /// <summary>
    /// 物見やぐらレベル情報を取得
    /// </summary>
    /// <returns>物見やぐらレベル情報</returns>
    public Share.DefenseLevelInformation[] GetDefenseLevelInfos()
    {
        // Loaded once from TownParameterData and cached. A null result is retried on the next
        // call.
        if (this.defenseLevelInformations != null)
        {
            return this.defenseLevelInformations;
        }

        this.defenseLevelInformations = TownParameterData.LoadDefenseLevelInfos();
        return this.defenseLevelInformations;
    }

    /// <summary>
    /// 物見やぐらレベル情報を取得
    /// </summary>
    /// <param name="level">対象のレベル</param>
    /// <returns>物見やぐらレベル情報</returns>
    public Share.DefenseLevelInformation GetDefenseLevelInfoByLevel(int level)
    {
        int inLevel = level;
        // First entry with a matching Level, or null when the level is not in the table.
        return this.GetDefenseLevelInfos().FirstOrDefault((Share.DefenseLevelInformation x) => x.Level == inLevel);
    }

    //---------------------------------

    #region SeverEvent

    // 兵舎　開始
    public event System.Action StartLevelUpBarracksEvt;

    // 武具屋　開始
    public event System.Action StartLevelUpPlantEvt;

    // 物見やぐら　開始
    public event System.Action StartLevelUpDefenseEvt;

    //---------------------------------

    // 兵舎　完了
    public event System.Action LevelUpBarracksEvt;

    // 武具屋　完了
    public event System.Action LevelUpPlantEvt;

    // 物見やぐら　完了
    public event System.Action LevelUpDefenseEvt;

    // 武具屋研究開始イベント
    public event System.Action StartResearchWeaponMaterialEvt;

    // 護り研究開始イベント
    public event System.Action StartResearchGuardianEvt;


    #region 研究完了

    // 武具屋研究完了イベント
    public event System.Action CompleteResearchWeaponMaterialEvt;

    // 武具屋研究閉じる
    public event System.Action CloseResearchWeaponMaterialFindingsEvt;

    // 護り研究完了
    public event System.Action CompleteResearchGuadianEvt;

    // 護り研究閉じる
    public event System.Action CloseResearchGuardianEvt;

    #endregion

    #endregion //SeverEvent

    // ダミーで処理を作るため追加
    private static void DummyFunc()
    {
    }
}
