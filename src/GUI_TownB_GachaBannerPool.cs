/*
 * Downloads gacha banner images as asset bundles, one at a time, and shares them through a single
 * instance. Callers fill the four per-type GachaData arrays, then call load, which builds one
 * queue per gacha type from the images not yet cached and works through them, putting the gacha
 * type currently shown first. Each finished bundle goes into a map keyed by image id, and every
 * listener registered through getTextureAsync or onLoadEvt gets an (id, texture) call, so
 * listeners must check the id themselves. unload drops the listeners, waits out any download in
 * progress and unloads every cached bundle; load waits until that has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// GUI tag town b_gacha banner pool.
/// </summary>
public class GUI_TownB_GachaBannerPool :
    Gui.SingletonBase<GUI_TownB_GachaBannerPool>
{
    //----------------------------------------------.
    #region class

    //----------------------------------------------.

    private class QueueInfo
    {
        public Share.GACHA_TYPE       type { get; private set; }
        public Queue<Share.GachaData> que  { get; private set; }

        public QueueInfo(Share.GACHA_TYPE pType)
        {
            que  = new Queue<Share.GachaData>() ;
            type = pType;
        }
    }

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region private member

    //----------------------------------------------.

    /// <summary>
    /// 現在表示しているガチャタイプ.
    /// </summary>
    private Share.GACHA_TYPE m_gachaType ;

    /// <summary>
    /// 実行中のコルーチン man.
    /// </summary>
    private IEnumerator m_loadingEye;

    /// <summary>
    /// アセットバンドルの取得中 WWW.
    /// </summary>
    private WWW m_www;

    /// <summary>
    /// アンロード中フラグ.
    /// </summary>
    private bool m_unloadingFlg;

    /// <summary>
    /// 画像ロード完了時のイベントハンドラ.
    /// </summary>
    private System.Action<int, Texture2D> m_onLoadEvt ;

    /// <summary>
    /// イベントガチャ情報.
    /// </summary>
    private Share.GachaData[] m_eventGachaData;

    /// <summary>
    /// レアガチャ情報.
    /// </summary>
    private Share.GachaData[] m_rareGachaData;

    /// <summary>
    /// チケットガチャ情報.
    /// </summary>
    private Share.GachaData[] m_ticketGachaData;

    /// <summary>
    /// フレンドガチャ情報.
    /// </summary>
    private Share.GachaData[] m_friendGachaData;

    /// <summary>
    /// キューリスト.
    /// </summary>
    private List<QueueInfo> m_queueList = new List<QueueInfo>();

    /// <summary>
    /// アセットバンドル辞書.
    /// </summary>
    private Dictionary<int, AssetBundle> m_assetBundleMap = new Dictionary<int, AssetBundle>() ;

    /// <summary>
    /// GachaDataType で対応した GachaData を返す.
    /// </summary>
    private Share.GachaData[] GetGachaData(Share.GACHA_TYPE pType)
    {
        switch (pType)
        {
            case Share.GACHA_TYPE.EVENT : return m_eventGachaData;
            case Share.GACHA_TYPE.RARE  : return m_rareGachaData ;
            case Share.GACHA_TYPE.TICKET: return m_ticketGachaData;
            case Share.GACHA_TYPE.FRIEND: return m_friendGachaData;
        }

        return null;
    }

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region public member

    //----------------------------------------------.

    /// <summary>
    /// 取得完了時コールバック関数.
    /// </summary>
    public event System.Action<int, Texture2D> onLoadEvt
    {
        add    { m_onLoadEvt += value; }
        remove { m_onLoadEvt -= value; }
    }

    /// <summary>
    /// イベントガチャ情報.
    /// </summary>
    public Share.GachaData[] eventGachaData
    {
        get { return m_eventGachaData; }
        set { m_eventGachaData = value; }
    }

    /// <summary>
    /// レアガチャ情報.
    /// </summary>
    public Share.GachaData[] rareGachaData
    {
        get { return m_rareGachaData; }
        set { m_rareGachaData = value; }
    }

    /// <summary>
    /// チケットガチャ情報.
    /// </summary>
    public Share.GachaData[] ticketGachaData
    {
        get { return m_ticketGachaData; }
        set { m_ticketGachaData = value; }
    }

    /// <summary>
    /// フレンドガチャ情報.
    /// </summary>
    public Share.GachaData[] friendGachaData
    {
        get { return m_friendGachaData; }
        set { m_friendGachaData = value; }
    }

    /// <summary>
    /// 現在表示しているガチャタイプ.
    /// </summary>
    public Share.GACHA_TYPE gachaType
    {
        get { return m_gachaType ; }
        // Setting the type also moves that type's queue to the front, so a tab switch during a
        // load changes which banners download next.
        set { m_gachaType = value; this.swapQueueList(); }
    }

    //----------------------------------------------.

    /// <summary>
    /// 指定したガチャIDのバナー画像を作成する ( 再帰読み込み ).
    /// </summary>
    public void getTextureAsync(int pGachaId, System.Action<int, Texture2D> pOnCompleted)
    {
        // ガチャバナー作成完了時のコールバック関数登録 ( ローカル変数に保持 ).
        var caller = pOnCompleted;
        AssetBundle bundle;
        if (m_assetBundleMap.TryGetValue(pGachaId, out bundle))
        {
            // すでに取得済みの場合はやる事がないので即時取得完了とする.
            caller(pGachaId, bundle == null ? null : bundle.mainAsset as Texture2D);
            return ;
        }

        // 最もシンプルなコレクションチェックで存在してない場合は
        // 取得完了時コールバック関数登録.
        if (m_onLoadEvt == null ||
            m_onLoadEvt.GetInvocationList().Any(a => a == (System.Delegate)caller) == false)
        {
            m_onLoadEvt += caller;
            return ;
        }
    }

    /// <summary>
    /// ロード開始.
    /// </summary>
    public void load(Share.GACHA_TYPE pType)
    {
        // 二重防止.
        if (m_loadingEye != null)
        {
            StopCoroutine(m_loadingEye);
        }

        // 取得実行.
        m_loadingEye = this.loadCoroutine(pType);

        StartCoroutine(m_loadingEye);
    }

    /// <summary>
    /// 現在キャッシュ中のテクスチャを消す.
    /// </summary>
    public void unload()
    {
        m_onLoadEvt = null;

        m_unloadingFlg = true ;

        // 二重防止.
        if (m_loadingEye != null)
        {
            StopCoroutine(m_loadingEye);
        }

        // Unity ties a coroutine to the behaviour that starts it, so when a TelretiaStayProc
        // instance exists the unload runs under it instead of under this pool.
        if (SingletonMonoBehaviour<TelretiaStayProc>.Instance != null) {
          SingletonMonoBehaviour<TelretiaStayProc>.Instance
            .StartCoroutine(this.unloadCoroutine());
        } else {
          this.StartCoroutine(this.unloadCoroutine());
        }
    }

    //----------------------------------------------.

    /// <summary>
    /// アンロード.
    /// </summary>
    private IEnumerator unloadCoroutine()
    {
        // The map is swapped for an empty one before any waiting, so getTextureAsync and load
        // calls made during the unload already see an empty cache.
        Dictionary<int, AssetBundle> bundles = m_assetBundleMap ;
        m_assetBundleMap = new Dictionary<int, AssetBundle>();

        // WWW のキャンセル.
        if (m_www != null)
        {
            while (m_www.isDone == false) { yield return null; }

            m_www.Dispose(); m_www = null;
        }

        // 管理破棄.
        foreach (var item in bundles)
        {
            // アンロード.
            if (item.Value != null)
            {
                // Unload(true) also destroys the objects loaded from the bundle, so textures
                // already handed to views stop being valid.
                item.Value.Unload(true) ;
            }
        }

        m_unloadingFlg = false ;

      Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// バナーのロード.
    /// </summary>
    private IEnumerator loadCoroutine(Share.GACHA_TYPE pType)
    {
        // アンロード中は待つ.
        while (m_unloadingFlg)
        {
            // 1 フレーム待ち.
            yield return null ;
        }

        // WWW のキャンセル.
        if (m_www != null)
        {
            while (m_www.isDone == false) { yield return null; }

            m_www.Dispose(); m_www = null;
        }

        m_queueList.Clear();

        // Goes through the gacha types in enum order from FRIEND up to MAX, which sets the default
        // download order before the current type is moved to the front.
        for ( Share.GACHA_TYPE type = Share.GACHA_TYPE.FRIEND ; type < Share.GACHA_TYPE.MAX ; ++type )
        {
            // チュートリアルは表示しない.
            if (Share.GACHA_TYPE.TUTORIAL == type)
            {
                continue;
            }

            var p_gachaData = this.GetGachaData(type);

            // ガチャ情報が無ければ抜ける
            if (p_gachaData.Length == 0) { continue; }

            var info = new QueueInfo(type) ;

            // キューイング.
            for (int i = 0; i < p_gachaData.Length; i++)
            {
                AssetBundle p_asset;
                // すでに辞書の中にアセットバンドルがあればスキップ
                if (m_assetBundleMap.TryGetValue(p_gachaData[i].gachaImageId, out p_asset) == true &&
                    p_asset != null)
                {
                    continue;
                }

                info.que.Enqueue(p_gachaData[i]);
            }

            // 格納.
            if (info.que.Count > 0)
            {
                m_queueList.Add(info);
            }
        }

        // 現在表示しているタブに入っているものを先に表示.
        m_gachaType = pType;
        this.swapQueueList();

      // The front entry is read again on every pass, so a swapQueueList call made during a
      // download takes effect from the next banner onwards.
      for ( ; m_queueList.Count > 0 ; )
      {
        var p_queInfo = m_queueList [ 0 ] ;

        var p_gacha = p_queInfo.que.Dequeue() ;

        // An emptied queue is removed at once, so the list never holds an empty QueueInfo and the
        // loop ends when the list is empty.
        if ( 0 == p_queInfo.que.Count ) { m_queueList.RemoveAt ( 0 ) ; }

        // アセットバンドルを作る.
        string p_path = SharePathManager.Instance.GetGachaBannerPath() + string.Format("gacha_{0:D4}.unity3d",p_gacha.gachaImageId) ;

        // Kept in m_www as well, so that another load or an unload can find this request, wait for
        // it and dispose it.
        var p_www = m_www = new WWW ( p_path ) ;

        // ダウンロード完了まで待機する
        while ( p_www.isDone == false ) { yield return null ; }

        // ダウンロード完了
        m_www = null ;

        AssetBundle p_assetBundle = null ;
        // On error the null bundle is still stored, and listeners get a null texture so they can
        // show their no-image state.
        if ( string.IsNullOrEmpty ( p_www.error ) )
        {
          p_assetBundle = p_www.assetBundle ;
        }
                                
        // 格納
        m_assetBundleMap [ p_gacha.gachaImageId ] = p_assetBundle ;

        // コールバック関数があるならコールバックする.
        if (m_onLoadEvt != null)
        {
          m_onLoadEvt( p_gacha.gachaImageId, p_assetBundle == null ? null : p_assetBundle.mainAsset as Texture2D ) ;
        }

        p_www.Dispose();
      }

      m_loadingEye = null ;
    }
    
    //----------------------------------------------.

    /// <summary>
    /// キューリストの案分入れ替え( キューリストの列に現在のガチャタイプが入っているなら先に読み込む )
    /// </summary>
    public void swapQueueList()
    {
        // 現在表示中のガチャが要求リストにあったら順番操作.
        var p_index = m_queueList.FindIndex((QueueInfo a) =>
        {
            return a.type == this.gachaType;
        });
        if (p_index <= 0) { return; }

        var info = m_queueList[p_index];
        m_queueList.RemoveAt(p_index);
        m_queueList.Insert(0, info);
    }

    //----------------------------------------------.
    #endregion
}
