/*
 * Keeps the player's data in a lazily created single SharePlayerDB. It caches one SharePlayerData
 * and, when nothing is cached, falls back to DummyData or to ShareDummyData.GenDummyPlayerData.
 * SharePlayerData holds currencies, medals, stamina, storage limits and birth data. SetGold,
 * SetJewel, SetVsMedal, SetStamina, SetFriendPoint and the purchase-amount methods clamp or store
 * the value and then call SharePlayerDB.Instance.NotifyUpdate, which raises PlayerUpdateEvt. Medal
 * and stamina recovery work in pairs: Recover* and Use* change the count through those setters,
 * then move the stored next recovery time one interval forward. The time moves when a recovery
 * leaves the count below its maximum, or when a use starts from the maximum.
 */
using Share;
using System;
using UnityEngine;


/// <summary>プレイヤーデータベース</summary>
public class SharePlayerDB
{
	// The callers reach the one instance under these names too.
	public static SharePlayerDB INSTANCE { get { return Instance; } }
	public static SharePlayerDB current { get { return Instance; } }
	public static SharePlayerDB mInstance { get { return Instance; } }

    #region インスタンス化

    /// <summary>インスタンス化</summary>
    /// <value>インスタンス化</value>
    public static SharePlayerDB Instance
    {
        get
        {
            // Created on first access with DummyData and PlayerData both null.
            if( instance == null ) instance = new SharePlayerDB();

            return instance;
        }
    }


    /// <summary>インスタンス破棄</summary>
    public static void RemoveInstance()
    {
        // 開放
        instance = null;
    }

    #endregion
    #region サーバーデータ調査用


    /// <summary>ダミーデータ</summary>
    /// <value>ダミーデータ</value>
    public ShareDummyData DummyData
    {
        get { return dummyData; }
        set { dummyData = value; }
    }
    #endregion
    #region メンバ変数


    /// <summary>プレイヤーデータ</summary>
    /// <value>プレイヤーデータ</value>
    public Share.SharePlayerData PlayerData
    {
        // The getter is private; outside code reads the player data through GetPlayerData or
        // GetPlayerDataAsync, both of which also fill this cache.
        private get { return playerData; }
        set { playerData = value; }
    }
    #endregion
    #region 独自メソッド


    private SharePlayerDB()
    {
        this.Awake();
    }

    /// <summary>プレイヤーデータの更新イベント</summary>
    public event System.Action PlayerUpdateEvt
    {
        add
        {
            // Handlers are added to playerUpdated, which starts with an empty delegate, so
            // NotifyUpdate can invoke it even with no subscribers.
            playerUpdated += value;
        }
        remove
        {
            playerUpdated -= value;
        }
    }

    /// <summary>GETアクセス</summary>
    public void GetPlayerDataAsync( System.Action<Share.SharePlayerData, Share.SERVER_CODE, string> a )
    {
        // Runs synchronously: the callback is invoked before this method returns, always with
        // SERVER_CODE.OK and an empty string.
        if( PlayerData != null )
        {
            a( PlayerData, SERVER_CODE.OK, string.Empty );
            return;
        }

        PlayerData = GetPlayerData();
        a( PlayerData, SERVER_CODE.OK, string.Empty );
    }


    /// <summary>データ取得</summary>
    /// <returns>データ</returns>
    public Share.SharePlayerData GetPlayerData()
    {
        // キャッシュがある場合はキャッシュを返す．
        if( PlayerData != null )
        {
            return PlayerData;
        }

        // On a cache miss, DummyData.PlayerData is used when DummyData is set. If that value is
        // null, the cache stays empty, null is returned and the next call tries again. Once
        // filled, the cache wins over later DummyData changes until PlayerData is set to null or
        // RemoveInstance is called.
        if( this.DummyData != null )
        {
            PlayerData = this.DummyData.PlayerData;
        }
        else
        {
            PlayerData = ShareDummyData.GenDummyPlayerData();
        }

        return PlayerData;
    }


    /// <summary>人口上限へのこり時間</summary>
    /// <returns>人口上限へのこり時間</returns>
    [Obsolete( "Don't Use." )]
    public TimeSpan GetMaxPoputaionRemainingTime()
    {
        // Reads the castle through ShareFactoryDB and the player through SharePlayerDB.Instance,
        // not through this object, so after RemoveInstance it works on the new instance's data.
        CastleData t_c = ShareFactoryDB.INSTANCE.GetCastleData();
        SharePlayerData t_p = SharePlayerDB.Instance.GetPlayerData();

        TimeSpan ts = System.TimeSpan.Zero;
        // Remaining capacity: for example PopulationMax = 100 and Population = 40 gives 60. Population always
        // returns 0, so this is just PopulationMax.
        long t_pop = t_c.PopulationMax - t_p.Population;

        if( 0 < t_pop )
        {
            // Rounds up so that a partial step still counts as a whole second. For example 60 / 7
            // = 8.57, which gives 9 seconds. If PopulationRecoverPerSecond is 0 the double division yields infinity and
            // FromSeconds throws.
            ts = TimeSpan.FromSeconds( System.Math.Ceiling( (double)t_pop / (double)t_c.PopulationRecoverPerSecond ) );
        }

        return ts;
    }


    /// <summary>プレイヤーデータの更新通知</summary>
    public void NotifyUpdate()
    {
        // Raises the event on this instance only. SharePlayerData reaches it through
        // SharePlayerDB.Instance, so after RemoveInstance the handlers on the dropped instance are
        // no longer called.
        playerUpdated();
    }


    /// <summary>ムシャブリッジ登録済みかどうか</summary>
    /// <returns>ムシャブリッジ登録済みかどうか</returns>
    public bool IsRegisted_BRIDGE()
    {
        // When online, the flag from TelretiaOnlineProc wins. When offline it falls back to the dummy
        // data, and with neither it reports not registered.
        if( TelretiaOnlineProc.IsEnabled() ) return TelretiaOnlineProc.bLoginBridge;

        if( this.DummyData != null ) return this.DummyData.IsBridgeRegisted;

        return false;
    }
    #endregion
    [Obsolete( "Don't Use." )]
    public const long MaxPopulation = 999999999999;
    #region メンバ変数


    /// <summary>最大数</summary>
    public const int MaxCount = 999;

    /// <summary>プレイヤーデータベースの実態</summary>
    private static SharePlayerDB instance = null;


    /// <summary>ダミーデータ</summary>
    private ShareDummyData dummyData;


    /// <summary>プレイヤーデータ</summary>
    private SharePlayerData playerData;


    /// <summary>プレイヤーデータが変更されたイベント</summary>
    private event System.Action playerUpdated = () => {};


    #endregion


    #region 独自メソッド


    private void Awake()
    {
    }


    #endregion
}
namespace Share
{


/// <summary>プレイヤーデータ構造型</summary>
[System.Serializable]
public partial class SharePlayerData
{
    #region 初期化


    /// <summary>コンストラクタ</summary>
    public SharePlayerData( int playerId, int gold, int jewel, int vsMedal, int maxTroopsStoreNum, int maxItemStoreNum, int maxGuardianStoreNum, int friendPoint, bool isRegistedBirth, int birthYear, int birthMonth, int purchasedAmount, int stamina )
    {
        // Only these values come from the arguments; both recovery intervals and both recovery
        // times are always built below, whatever the caller passes.
        this.playerId = playerId;
        this.gold = gold;
        this.jewel = jewel;
        this.vsMedal = vsMedal;
        this.maxTroopsStoreNum = maxTroopsStoreNum;
        this.maxItemStoreNum = maxItemStoreNum;
        this.maxGuardianStoreNum = maxGuardianStoreNum;
        this.friendPoint = friendPoint;
        this.isRegistedBirth = isRegistedBirth;
        this.birthYear = birthYear;
        this.birthMonth = birthMonth;
        this.purchasedAmount = purchasedAmount;

        // Medals recover every 30 minutes and stamina every 3 minutes. Both recovery times start
        // from ShareTime.Now and are pushed forward by one interval immediately below.
        this.vsMedalRecoverInterval = new ShareTime( System.TimeSpan.FromMinutes( 30d ) );
        this.lastVsMedalRecoverDate = new ShareTime();
        this.lastVsMedalRecoverDate.setDateTime( ShareTime.Now );

        this.stamina = stamina;
        this.staminaRecoverInterval = new ShareTime( System.TimeSpan.FromMinutes( 3d ) );
        this.lastStaminaRecoverDate = new ShareTime();
        this.lastStaminaRecoverDate.setDateTime( ShareTime.Now );

        // These calls run after the intervals are set. The first next recovery time is therefore
        // Now plus the interval, not Now itself.
        this.UpdateRecoverDate();
        this.UpdateRecoverStaminaDate();
    }
    #endregion
    #region プロパティ


    /// <summary>プレイヤーID</summary>
    /// <value>プレイヤーID</value>
    public int PlayerId
    {
        get { return playerId; }
    }

    /// <summary>ゲームの人口</summary>
    /// <value>ゲームの人口</value>
    [Obsolete( "Don't Use." )]
    public long Population
    {
        get { return 0; }
    }

    /// <summary>スタミナ</summary>
    /// <value>スタミナ</value>
    public int Stamina
    {
        get { return stamina; }
    }

    /// <summary>スタミナ最大量か</summary>
    /// <value>スタミナ最大量か</value>
    public bool IsMaxStamina
    {
        // The maximum is read from ShareFactoryDB's castle data on every access, while SetStamina
        // caps at SharePlayerDB.MaxCount (999). With MaxStamina 50 and stamina 60 this is true,
        // and RecoverStamina does nothing.
        get { return stamina >= ShareFactoryDB.INSTANCE.GetCastleData().MaxStamina; }
    }

    /// <summary>ゴールドの所持量</summary>
    /// <value>ゴールドの所持量</value>
    public int Gold
    {
        get { return gold; }
    }

    /// <summary>ジェムの所持量</summary>
    /// <value>ジェムの所持量</value>
    public int Jewel
    {
        get { return jewel; }
    }

    /// <summary>VS勲章の所持数</summary>
    /// <value>VS勲章の所持数</value>
    public int VsMedal
    {
        get { return vsMedal; }
    }

    /// <summary>VS勲章が上限値に達しているか</summary>
    /// <value>VS勲章が上限値に達しているか</value>
    public bool IsVsMedalLimit
    {
        // There are two medal thresholds. This one compares with 999, the same as
        // SharePlayerDB.MaxCount used by SetVsMedal; IsMaxVsMedal below compares with 3 and is the
        // one that stops recovery.
        get { return vsMedal >= 999; }
    }

    /// <summary>VS勲章が最大数か</summary>
    /// <value>VS勲章が最大数か</value>
    public bool IsMaxVsMedal
    {
        get { return vsMedal >= 3; }
    }

    /// <summary>VS勲章回復間隔</summary>
    /// <value>VS勲章回復間隔</value>
    public System.TimeSpan VsMedalRecoverInterval
    {
        // Reading converts the stored ShareTime on each access, and setting writes into the
        // existing ShareTime object instead of replacing it.
        get { return vsMedalRecoverInterval.ToTimeSpan(); }
        set { vsMedalRecoverInterval.setTimeSpan( value ); }
    }

    /// <summary>VS勲章回復時刻</summary>
    /// <value>VS勲章回復時刻</value>
    public System.DateTime LastVsMedalRecoverDate
    {
        get { return lastVsMedalRecoverDate.ToDateTime(); }
        set { lastVsMedalRecoverDate.setDateTime( value ); }
    }

    /// <summary>スタミナ回復間隔</summary>
    /// <value>スタミナ回復間隔</value>
    public System.TimeSpan StaminaRecoverInterval
    {
        get { return staminaRecoverInterval.ToTimeSpan(); }
        set { staminaRecoverInterval.setTimeSpan( value ); }
    }

    // The callers read the values above under these names too. The stored recovery dates are the
    // next recovery times (UpdateRecover*Date moves them one interval on).
    public int GetGold() { return Gold; }
    public int GetJewel() { return Jewel; }
    public int GetFriendPoint() { return FriendPoint; }

    /// <summary>スタミナ回復時刻</summary>
    /// <value>スタミナ回復時刻</value>
    public System.DateTime LastStaminaRecoverDate
    {
        get { return lastStaminaRecoverDate.ToDateTime(); }
        set { lastStaminaRecoverDate.setDateTime( value ); }
    }

    /// <summary>ムシャズ最大保有数</summary>
    /// <value>ムシャズ最大保有数</value>
    public int MaxTroopsStoreNum
    {
        get { return maxTroopsStoreNum; }
    }

    /// <summary>アイテム最大保有数</summary>
    /// <value>アイテム最大保有数</value>
    public int MaxItemStoreNum
    {
        get { return maxItemStoreNum; }
    }

    /// <summary>ガーディアン最大保有数</summary>
    /// <value>ガーディアン最大保有数</value>
    public int MaxGuardianStoreNum
    {
        get { return maxGuardianStoreNum; }
    }

    /// <summary>フレンドポイント</summary>
    /// <value>フレンドポイント</value>
    public int FriendPoint
    {
        get { return friendPoint; }
    }

    /// <summary>誕生日設定済みかどうか</summary>
    /// <value>誕生日設定済みかどうか</value>
    public bool IsRegistedBirth
    {
        get { return isRegistedBirth; }
    }

    /// <summary>誕生年</summary>
    /// <value>誕生年</value>
    public int BirthYear
    {
        get { return birthYear; }
    }

    /// <summary>誕生月</summary>
    /// <value>誕生月</value>
    public int BirthMonth
    {
        get { return birthMonth; }
    }

    /// <summary>年齢</summary>
    /// <value>年齢</value>
    public int Age
    {
        get
        {
            // Uses only year and month: one is subtracted when the current month is less than or
            // equal to BirthMonth. For example, a year difference of 24 with the current month
            // equal to BirthMonth gives 23, and one month later in that year gives 24. A negative
            // result, such as when BirthYear is later than the current year, becomes 0.
            System.DateTime t_now = System.DateTime.Today;
            int t_age = t_now.Year - BirthYear;
            if( t_now.Month <= BirthMonth ) t_age--;

            if( t_age < 0 ) t_age = 0;
            return t_age;
        }
    }

    /// <summary>課金した数量</summary>
    /// <value>課金した数量</value>
    public int PurchasedAmount
    {
        get { return purchasedAmount; }
    }
    #endregion
    #region 独自メソッド


    /// <summary>課金した数量の設定</summary>
    /// <param name="amount">課金した数量</param>
    public void SetPurchasedAmount( int amount )
    {
        // The amount is stored as given, with no clamp, and subscribers are notified afterwards.
        this.purchasedAmount = amount;

        // プレイヤーデータの更新通知
        SharePlayerDB.Instance.NotifyUpdate();
    }


    /// <summary>ゴールドの所持量が足りないかどうか</summary>
    /// <param name="gold">ゴールド数</param>
    /// <returns>不足フラグ</returns>
    public bool IsLackGold( int gold )
    {
        // True only when holding less than the amount; holding exactly the amount is enough, so
        // Gold 100 checked against 100 returns false.
        return this.Gold < gold;
    }

    /// <summary>ジェムの所持量が足りないかどうか</summary>
    /// <param name="jewel">ジェムの量</param>
    /// <returns>不足フラグ</returns>
    public bool IsLackJewel( int jewel )
    {
        return this.Jewel < jewel;
    }


    /// <summary>課金した数量を初期化する</summary>
    public void resetPuarcasedAmount()
    {
        this.purchasedAmount = 0;

        // プレイヤーデータの更新通知
        SharePlayerDB.Instance.NotifyUpdate();
    }


    /// <summary>ジェム設定</summary>
    /// <param name="jewel">設定量</param>
    /// <param name="purchasedAmount">課金した数量</param>
    public void SetJewel( int jewel, int purchasedAmount )
    {
        // 0より下であってはならない
        if( jewel < 0 ) jewel = 0;

        // Unlike the one-argument overload, this one has no 999,999 upper limit, and it replaces
        // purchasedAmount outright instead of adding to it.
        this.jewel = jewel;
        Debug.Log( "SetJewel:" + jewel );
        // 課金額を設定
        this.purchasedAmount = purchasedAmount;

        // プレイヤーデータの更新通知
        SharePlayerDB.Instance.NotifyUpdate();
    }


    /// <summary>ジェム設定</summary>
    /// <param name="jewel">設定量</param>
    public void SetJewel( int jewel )
    {
        // 0より下であってはならない
        if( jewel < 0 ) jewel = 0;

        // 999,999に制限を掛ける
        if( 999999 < jewel ) jewel = 999999;

        this.jewel = jewel;
        Debug.Log( "SetJewel:" + jewel );

        // プレイヤーデータの更新通知
        SharePlayerDB.Instance.NotifyUpdate();
    }


    /// <summary>G設定</summary>
    /// <param name="gold">設定量</param>
    public void SetGold( int gold )
    {
        // 0より下であってはならない
        if( gold < 0 ) gold = 0;

        // Clamps to 0..999,999,999, so -5 becomes 0. Because the gold and jewel fields are public,
        // writing them directly skips these clamps and NotifyUpdate.
        if( 999999999 < gold ) gold = 999999999;

        this.gold = gold;

        // 999,999,999で止める
        if( this.gold > 999999999 ) this.gold = 999999999;

        // プレイヤーデータの更新通知
        SharePlayerDB.Instance.NotifyUpdate();
    }


    /// <summary>ゲーム内人口設定</summary>
    [Obsolete( "Don't Use." )]
    public void SetPopulation( long t_pop )
    {
    }

    /// <summary>VS勲章設定</summary>
    /// <param name="num">VS勲章数</param>
    public void SetVsMedal( int num )
    {
        if( num < 0 ) num = 0;
        // Clamped to 0..SharePlayerDB.MaxCount (999), so 1200 becomes 999.
        num = UnityEngine.Mathf.Clamp( num, 0, SharePlayerDB.MaxCount );

        this.vsMedal = num;

        // プレイヤーデータの更新通知
        SharePlayerDB.Instance.NotifyUpdate();
    }

    /// <summary>VS勲章回復</summary>
    public void RecoverVsMedal()
    {
        // Nothing happens at 3 or more medals. Otherwise one is added: with 1 medal the count
        // becomes 2 and the next recovery time moves one interval on, while with 2 it becomes 3
        // and the time stays. SetVsMedal notifies subscribers before the time is moved.
        if( this.IsMaxVsMedal ) return;

        bool t_updateDate = true;
        int t_num = this.vsMedal;
        this.SetVsMedal( t_num + 1 );
        if( this.IsMaxVsMedal ) t_updateDate = false;

        if( t_updateDate ) this.UpdateRecoverDate();
    }

    /// <summary>VS勲章消費</summary>
    public void UseVsMedal()
    {
        // With no medals nothing changes. The recovery time moves only when the count was 3 or
        // more before use, so 3 to 2 moves it and 2 to 1 does not.
        if( 0 == this.vsMedal ) return;

        bool t_updateDate = this.IsMaxVsMedal;
        int t_num = this.vsMedal;
        this.SetVsMedal( t_num - 1 );

        if( t_updateDate ) this.UpdateRecoverDate();
    }

    /// <summary>強制的にスタミナを設定する</summary>
    /// <param name="num">設定量</param>
    public void SetStamina( int num )
    {
        // 負であってはならない
        if( num < 0 ) num = 0;

        this.stamina = num;
        int t_max = SharePlayerDB.MaxCount;
        // The cap is SharePlayerDB.MaxCount, not the castle's MaxStamina, so stamina can be stored
        // above MaxStamina.
        if( this.stamina > t_max ) this.stamina = t_max;

        // プレイヤーデータの更新通知
        SharePlayerDB.Instance.NotifyUpdate();
    }


    /// <summary>自然スタミナ回復</summary>
    public void RecoverStamina()
    {
        // Adds one stamina unless already at MaxStamina. The recovery time moves on only if
        // stamina is still below MaxStamina afterwards, so with MaxStamina 50, going from 48 to 49
        // moves it and from 49 to 50 does not.
        if( this.IsMaxStamina ) return;

        bool t_updateDate = true;
        int t_num = this.stamina;
        this.SetStamina( t_num + 1 );
        if( this.IsMaxStamina ) t_updateDate = false;

        if( t_updateDate ) this.UpdateRecoverStaminaDate();
    }


    /// <summary>スタミナを消費する</summary>
    /// <param name="num">消費数</param>
    public void UseStamina( int num )
    {
        // Spending is all or nothing: with stamina 5 and num 8 nothing changes. The recovery time
        // moves only when stamina was at MaxStamina before spending.
        if( 0 == this.stamina ) return;

        if( this.stamina < num ) return;

        bool t_updateDate = this.IsMaxStamina;
        int t_num = this.stamina;
        this.SetStamina( t_num - num );

        if( t_updateDate ) this.UpdateRecoverStaminaDate();
    }
    /// <summary>スタミナ回復時刻更新</summary>
    public void UpdateRecoverStaminaDate()
    {
        // 前回の回復時刻に回復間隔を加算して次の回復時刻とする．
        var t_future = LastStaminaRecoverDate;
        // The new time is the stored time plus one interval, not Now plus one interval. For
        // example, a stored 10:00 with a 3-minute interval becomes 10:03 even if this runs much
        // later. A zero or negative interval leaves the time unchanged.
        if( StaminaRecoverInterval > TimeSpan.Zero ) t_future += StaminaRecoverInterval;

        this.LastStaminaRecoverDate = t_future;
    }


    /// <summary>VS勲章回復時刻を更新</summary>
    public void UpdateRecoverDate()
    {
        // 前回の回復時刻に回復間隔を加算して次の回復時刻とする．
        var t_future = this.LastVsMedalRecoverDate;
        // Same rule as UpdateRecoverStaminaDate, using the 30-minute medal interval from the
        // constructor unless VsMedalRecoverInterval has been changed.
        if( VsMedalRecoverInterval > TimeSpan.Zero ) t_future += VsMedalRecoverInterval;

        this.LastVsMedalRecoverDate = t_future;
    }


    /// <summary>ムシャズ最大格納数指定</summary>
    /// <param name="num">最大格納数</param>
    public void SetMaxTroopsStoreNum( int num )
    {
        // Negative values become 0. This and the other two store-limit setters apply no upper
        // limit and send no update notification.
        if( num < 0 ) num = 0;

        this.maxTroopsStoreNum = num;
    }

    /// <summary>アイテム最大格納数指定</summary>
    /// <param name="num">最大格納数</param>
    public void SetMaxItemStoreNum( int num )
    {
        if( num < 0 ) num = 0;

        this.maxItemStoreNum = num;
    }

    /// <summary>ガーディアン最大格納数指定</summary>
    /// <param name="num">最大格納数</param>
    public void SetMaxGuardianStoreNum( int num )
    {
        if( num < 0 ) num = 0;

        this.maxGuardianStoreNum = num;
    }

    /// <summary>フレンドポイント指定</summary>
    /// <param name="point">フレンドポイント</param>
    public void SetFriendPoint( int point )
    {
        // Clamped to 0..999,999,999 like gold, then subscribers are notified.
        if( point < 0 ) point = 0;

        this.friendPoint = point;
        // 999,999,999で止める
        if( this.friendPoint > 999999999 ) this.friendPoint = 999999999;

        SharePlayerDB.Instance.NotifyUpdate();
    }

    /// <summary>誕生日を登録する</summary>
    /// <param name="year">誕生年</param>
    /// <param name="month">誕生月</param>
    public void RegistBirth( int year, int month )
    {
        // Year and month are stored without range checks, and no update notification is sent.
        this.birthYear = year;
        this.birthMonth = month;

        this.isRegistedBirth = true;
    }

    #endregion
    #region 独自メソッド


    public override string ToString()
    {
        System.Text.StringBuilder t_text = new System.Text.StringBuilder();

        t_text.AppendLine( "SharePlayerDataType:" );
        t_text.AppendFormat( "\tGold:{0}\n", Gold );
        t_text.AppendFormat( "\tJewel:{0}\n", Jewel );
        t_text.AppendFormat( "\tIsRegistedBirth:{0}\n", IsRegistedBirth );
        // Year and month are printed back to back, so BirthYear 12 and BirthMonth 3 appear as 123.
        t_text.AppendFormat( "\tBirth month:{0}{1}\n", BirthYear, BirthMonth );
        t_text.AppendFormat( "\tPurchaseAmount:{0}\n", PurchasedAmount );

        return t_text.ToString();
    }
    #endregion
    #region メンバ変数


    /// <summary>プレイヤーID</summary>
    [SerializeField] private int playerId;

    /// <summary>ゴールドの所持量</summary>
    [SerializeField] public int gold;

    /// <summary>ジェムの所持量</summary>
    [SerializeField] public int jewel;

    /// <summary>VS勲章の所持数</summary>
    [SerializeField] private int vsMedal;

    /// <summary>ムシャズ最大保有数</summary>
    [SerializeField] private int maxTroopsStoreNum;

    /// <summary>アイテム最大保有数</summary>
    [SerializeField] private int maxItemStoreNum;

    /// <summary>ガーディアン最大保有数</summary>
    [SerializeField] private int maxGuardianStoreNum;

    /// <summary>フレンドポイント</summary>
    [SerializeField] private int friendPoint;

    /// <summary>誕生日設定済みかどうか</summary>
    [SerializeField] private bool isRegistedBirth;

    /// <summary>誕生年</summary>
    [SerializeField] private int birthYear;

    /// <summary>誕生月</summary>
    [SerializeField] private int birthMonth;

    /// <summary>課金した数量</summary>
    [SerializeField] private int purchasedAmount;

    /// <summary>VS勲章回復間隔</summary>
    [SerializeField] private ShareTime vsMedalRecoverInterval;

    /// <summary>VS勲章回復時刻</summary>
    [SerializeField] private ShareTime lastVsMedalRecoverDate;

    /// <summary>スタミナ</summary>
    [SerializeField] private int stamina;

    /// <summary>スタミナ回復間隔</summary>
    [SerializeField] private ShareTime staminaRecoverInterval;

    /// <summary>スタミナ回復時刻</summary>
    [SerializeField] private ShareTime lastStaminaRecoverDate;


    #endregion
}
}
