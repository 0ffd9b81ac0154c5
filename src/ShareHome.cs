/*
 * Lazy singleton holding home-screen data (banners, home information texts and bonus NPC records),
 * read through TelretiaOnlineProc when online and from dummy data otherwise, plus static
 * PlayerPrefs helpers for the troop position and expand state. Bonus reads are gated by
 * isReplaceServerBonusNpcData: online, GetBonusAsync waits until UpdateBonus has finished and set
 * it, and ClearBonusCache resets both the cache and the flag so the next read waits for a fresh
 * update. Offline, the home information dictionary is built once and kept until the instance is
 * removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Share;

//ホームのデータを管理するクラス
public class ShareHome
{

    /// <summary>
    /// あるじの座標PlayerPrefsキー
    /// </summary>
    const string KeyTroopsPos = "TroopsPos";

    /// <summary>
    /// あるじの展開状態PlayerPrefsキー
    /// </summary>
    const string KeyExpandState = "ExpandState";

    
    /// <summary>
    /// インスタンス
    /// </summary>

    static private ShareHome _instance = null;

    static public ShareHome instance
    {
        get
        {
            // Created on first access; after RemoveInstance the next access starts over with empty
            // caches and the wait flag false.
            if (_instance == null)
                _instance = new ShareHome();
            return _instance;
        }
    }

    static public void RemoveInstance()
    {
        _instance = null;
    }
    private ShareHome()
    {
        Awake();
    }

    /// <summary>
    /// ダミーのホームデータ
    /// </summary>
    private ShareDummyData m_DummyData;
    public ShareDummyData dummyData { get { return m_DummyData; } set { m_DummyData = value; } }


    /// <summary>
    /// ホームバナーのデータ
    /// </summary>
    private HomeBannerInformation[] m_HomeBannerInfoArray = null;
    public HomeBannerInformation[] homeBannerInfoArray
    {
        get
        {
            //ONLINEのときは、m_HomeBannerInfoArrayに必ずセットされているはずである。
            //OfflineのHome初期表示時、return null;になってしまうので、そのときは、空配列で返却する
            if (m_HomeBannerInfoArray == null)
            {
                // A null array is replaced by an empty one and stored, so this getter never
                // returns null, even after null is assigned through the setter.
                var arrayData = new HomeBannerInformation[0];
                m_HomeBannerInfoArray = arrayData;
                return m_HomeBannerInfoArray;
            }
            return m_HomeBannerInfoArray;
        }
        set { m_HomeBannerInfoArray = value; }
    }

    /// <summary>
    /// ボーナスを出さない(オフライン・チュートリアル中)
    /// </summary>
    public bool IsBonusDisabled { get; set; }

    /// <summary>
    /// サーバー用ボーナス情報Dataと置き換えしたかどうか
    /// </summary>
    private Boolean m_isReplaceServerBonusNpcData;
    public Boolean isReplaceServerBonusNpcData { get { return m_isReplaceServerBonusNpcData; } set { m_isReplaceServerBonusNpcData = value; } }

    /// <summary>
    /// ボーナスNPC情報リストキャッシュ
    /// </summary>
    BonusNpcData[] m_bonusNpcInfos = null;
    
    /// <summary>
    /// ホーム情報辞書キャッシュ
    /// </summary>
    Dictionary<HomeInfoType, HomeInformation> m_homeInfoDictionary = null;
    
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Starts false, so an online GetBonusAsync waits for the first UpdateBonus.
        m_isReplaceServerBonusNpcData = false;
    }

    /// <summary>
    /// BonusNPC情報遅延読み込み
    /// </summary>
    /// <param name="onSuccess">成功時に実行する処理</param>
    private IEnumerator GetBonusDelayCo(System.Action onSuccess)
    {
        // サーバー情報受信チェック
        while (!m_isReplaceServerBonusNpcData)
        {
            // Checks once per frame; if the flag is never set, onSuccess never runs and the
            // caller's callback is never called.
            yield return null;
        }
        
        onSuccess();
    }
    

    /// <summary>
    /// BonusNpc情報の取得
    /// </summary>
    /// <param name="callback">終了後のコールバック</param>
    public void GetBonusAsync(System.Action<BonusNpcData> callback)
    {
        if (TelretiaOnlineProc.IsEnabled())
        {
            //Bannerを受信してNPC情報を更新する
            TelretiaOnlineProc.instance.StartCoroutine(GetBonusDelayCo(() =>
            {
                // Takes the first record in DOING state whose end time has not passed; the
                // callback may receive null.
                var bonusNpcData = GetBonusDataOfStatus(BONUS_STATUS.DOING);
                callback(bonusNpcData);
            }));
        }
        else
        {
            if (m_DummyData != null)
            {
                // Offline returns the stored dummy record without checking its status or end time.
                callback(m_DummyData.bonusNpc);
            }
            else
            {
                callback(null);
            }
        }
    }

    /// <summary>
    /// ボーナスNPCを解放する
    /// </summary>
    public void ExecBonusAsync(Action<BonusNpcData> callback)
    {
        if (TelretiaOnlineProc.IsEnabled())
        {
            // The UNTAKEN record is chosen before the request and handed to the callback
            // afterwards.
            var bonusNpcData = GetBonusDataOfStatus(BONUS_STATUS.UNTAKEN);
            TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc.Bonus_CompleteBonusNPC(bonusNpcData, (castleCode, code, acquireSuccess) =>
            {
                // On any castle code other than OK the callback is not called at all. On OK the
                // end time is computed locally before the callback.
                if (castleCode == SERVER_CASTLE_CODE.OK)
                {
                    // サーバーから返らないので
                    CalculateSetBonusEndDate(bonusNpcData);
                    callback(bonusNpcData);
                }
            }, null));
        }
        else
        {
            if (m_DummyData != null)
            {
                // Offline replaces the stored dummy record, so a later GetBonusAsync returns this
                // new one.
                var result = ShareDummyData.GenDummyBonusData();
                m_DummyData.bonusNpc = result;
                callback(result);
            }
            else
            {
                callback(null);
            }
        }
    }

    /// <summary>
    /// 終了時刻計算
    /// </summary>
    private void CalculateSetBonusEndDate(BonusNpcData data)
    {
        // A record already in DOING keeps its end time; only other states get one computed.
        if (data.status == BONUS_STATUS.DOING)
        {
            // 変更しない
            return;
        }

        switch (data.type)
        {
            // 栽培速度UP & カット促進
            case BONUS_TYPE.PRODUCTION_GRADE_RATE_UP:
            case BONUS_TYPE.CUT_PLANT_TIME:
            {
                var serverTime = ShareTime.instance;
                // End time is server time plus CommonData.endsBonusNPCTime; other bonus types are
                // left unchanged, and the status is not altered here.
                var endDate = serverTime.Add(CommonData.endsBonusNPCTime);
                data.endTime = endDate;
                break;
            }
        }
    }

    /// <summary>
    /// 指定のステータスのデータを返却
    /// </summary>
    public BonusNpcData GetBonusDataOfStatus(BONUS_STATUS status)
    {
        if (m_bonusNpcInfos == null)
        {
            return null;
        }
        var serverTime = ShareTime.instance;
        // endTime >= serverTime keeps a record that ends exactly now; the first match in array
        // order wins, and no match gives null.
        var currentBonusNPC = m_bonusNpcInfos.FirstOrDefault(a => a.status == status && a.endTime >= serverTime);
        return currentBonusNPC;
    }

    /// <summary>
    /// BOX NPCキャッシュのクリア
    /// </summary>
    public void ClearBonusCache()
    {
        m_bonusNpcInfos = null;
        // Also resets the wait flag, so GetBonusAsync blocks until the next UpdateBonus completes.
        isReplaceServerBonusNpcData = false;
    }

    /// <summary>
    /// BannerAPI叩いてボーナスNPC情報を更新する
    /// </summary>
    public IEnumerator UpdateBonus()
    {
        if(TelretiaOnlineProc.IsEnabled())
        {
            // Waits for the server update coroutine to finish before the flag below is set.
            yield return TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc.Bonus_UpdateBonusNPC(null));
        }
        else
        {
            // Offline fills the cache with dummy records.
            UpdateBonusNPCList(null);
        }
        //待機解除
        isReplaceServerBonusNpcData = true;
    }

    /// <summary>
    /// ボーナスNPC情報リスト更新
    /// </summary>
    public void UpdateBonusNPCList(BonusNpcData[] bonusNpc)
    {
        // A null argument is replaced by dummy records; any non-null array, even an empty one, is
        // stored as given.
        if (bonusNpc == null)
        {
            //仮のボーナスNPC情報を生成
            bonusNpc = ShareDummyData.GenDummyBonusNpcInfos();
        }
        m_bonusNpcInfos = bonusNpc;
    }

    /// <summary>
    /// ボーナスNPC情報取得
    /// </summary>
    public BonusNpcData[] GetBonusNpcInfos()
    {
        if (m_bonusNpcInfos != null)
        {
            return m_bonusNpcInfos;
        }
        // Fills the cache with dummy records on the first call, whether online or not.
        UpdateBonusNPCList(null);
        return m_bonusNpcInfos;
    }
    
    /// <summary>
    /// ホームバナー情報取得
    /// </summary>
    public HomeBannerInformation[] GetBannerInfos()
    {
        if (TelretiaOnlineProc.IsEnabled())
        {
            return homeBannerInfoArray;
        }
        else
        {
            if (m_DummyData != null)
            {
                var src = m_DummyData.homeBannerInfoArray;
                // Offline dummy banners are sorted by sortorder ascending; OrderBy is stable, so
                // equal values keep their array order. The online array and generated banners are
                // returned without sorting here.
                var result = src.OrderBy(a => a.sortorder).ToArray();
                return result;
            }
            else
            {
                var result = ShareDummyData.GenDummyHomeBannerInfos();
                return result;
            }
        }
    }
    
    /// <summary>
    /// ホーム情報取得
    /// </summary>
    /// <param name="type">ホーム情報種類</param>
    public HomeInformation GetHomeInfo(HomeInfoType type)
    {
        // Enum values compare by their underlying number, so any type ordered before
        // POPUP_ADVERTISEMENT is rejected before any lookup.
        if (type < HomeInfoType.POPUP_ADVERTISEMENT)
        {
            throw new ArgumentException("typeがホーム情報以外の種類を指定しています。");
        }
        
        if (TelretiaOnlineProc.IsEnabled())
        {
            return TelretiaOnlineProc.Home_GetHomeInfo(type);
        }
        
        if (m_homeInfoDictionary == null)
        {
            if (m_DummyData != null)
            {
                // Built once and kept; ToDictionary throws ArgumentException if two entries share
                // a type, and later changes to dummyData do not reach this cache.
                m_homeInfoDictionary = m_DummyData.homeInfoArray.ToDictionary(m => m.type, m => m);
            }
            else
            {
                m_homeInfoDictionary = ShareDummyData.GenDummyHomeInfos(true).ToDictionary(m => m.type, m => m);
            }
        }
        
        HomeInformation result;
        var isSuccess = m_homeInfoDictionary.TryGetValue(type, out result);
        // A type with no entry yields null rather than an exception.
        if (isSuccess)
        {
            return result;
        }
        else
        {
            return null;
        }
    }
    
    #region あるじの座標の保持

    /// <summary>
    /// あるじの座標の保持処理
    /// </summary>
    /// <param name="troopsPosition">あるじの座標</param>
    public static void SaveTroopsPosition(int troopsPosition)
    {
        PlayerPrefs.SetInt(KeyTroopsPos, troopsPosition);
        // Save writes the preferences to disk at once instead of waiting for the application to
        // quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// あるじの座標を読み込む
    /// </summary>
    /// <returns>保持されているあるじの座標</returns>
    public static int LoadTroopsPosition()
    {
        // Returns 0 when nothing has been saved.
        return PlayerPrefs.GetInt(KeyTroopsPos, 0);
    }

    /// <summary>
    /// 展開状態を保持する
    /// </summary>
    /// <param name="expandState">展開状態</param>
    public static void SaveTroopsExpandState(Gui.HomeTroopsInfo.ExpandState expandState)
    {
        PlayerPrefs.SetInt(KeyExpandState, (int)expandState);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 展開状態を読み込む
    /// </summary>
    /// <returns>展開状態</returns>
    public static Gui.HomeTroopsInfo.ExpandState LoadTroopsExpandState()
    {
        // Defaults to Close when nothing has been saved; any stored int is cast back without a
        // range check.
        return (Gui.HomeTroopsInfo.ExpandState)PlayerPrefs.GetInt(KeyExpandState, (int)Gui.HomeTroopsInfo.ExpandState.Close);
    }

    /// <summary>
    /// 展開状態とあるじの座標を削除
    /// </summary>
    public static void ClearTroopsPositionExpand()
    {
        PlayerPrefs.DeleteKey(KeyTroopsPos);
        // Removes both keys, so the next loads return their defaults, 0 and Close.
        PlayerPrefs.DeleteKey(KeyExpandState);
        PlayerPrefs.Save();
    }
    #endregion

}
