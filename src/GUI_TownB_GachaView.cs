/*
 * Shows one gacha banner with a single-pull button on the left and a multi-pull button on the
 * right, each with an optional balloon, and passes the taps on to the callbacks the owner
 * registers. setGachaData fills the buttons and balloons, then asks the shared banner pool for the
 * banner texture while a delayed, looping loading label runs. The texture goes into a per-view
 * copy of the atlas material made in Awake, so views can show different banners without affecting
 * each other. The view stays subscribed to the pool until it is destroyed and skips callbacks
 * meant for other image ids.
 */
using UnityEngine;
using System.Collections;

public class GUI_TownB_GachaView : MonoBehaviour
{
    /// <summary>
    /// rdBtObject gives the left (single-pull) button and rBtObject the right one.
    /// </summary>
    public GUI_TownB_GachaButton rdBtObject { get { return m_leftBt; } }

    public GUI_TownB_GachaButton rBtObject { get { return m_rightBt; } }

    public Share.GachaData gachaData { get { return m_gachaData; } private set { m_gachaData = value; } }

    //==============================================.
    #region private member

    //----------------------------------------------.

    /// <summary>
    /// 待機時間.
    /// </summary>
    [SerializeField]
    private float m_loadingWaitTime = 0.2f;

    /// <summary>
    /// 表示基本文字列.
    /// </summary>
    [SerializeField]
    private string m_bannerUI = "Banner Image Loading ";

    /// <summary>
    /// テクスチャ未取得時の待機時間.
    /// </summary>
    [SerializeField]
    private float m_waitFlashTime = 0.3f;

    /// <summary>
    /// No image used captions.
    /// </summary>
    [SerializeField]
    private string m_noImageCaption = "No Image";

    //----------------------------------------------.

    /// <summary>
    /// ガチャバナー画像 Sprite.
    /// </summary>
    private UISprite m_thisSprite;

    public UISprite bannerSprite
    {
        get
        {
            if (m_thisSprite == null)
            {
                m_thisSprite = m_bt.GetComponent<UISprite>();
            }
            return m_thisSprite;
        }
    }

    /// <summary>
    /// 状態を確認するための Sprite.
    /// </summary>
    private UIAtlas m_stateSprite;

    /// <summary>
    /// ガチャ種別.
    /// </summary>
    private Share.GachaData m_gachaData;

    /// <summary>
    /// 表示用情報.
    /// </summary>
    [SerializeField]
    private InstanceInfo m_instanceInfo;

    /// <summary>
    /// バナー画像.
    /// </summary>
    [SerializeField]
    private UIButton m_bt;

    [SerializeField]
    private UILabel m_noImageLb;

    [SerializeField]
    private UILabel m_loadingLb;

    /// <summary>
    /// Widget.
    /// </summary>
    [SerializeField]
    private UIWidget m_widget;

    /// <summary>
    /// 左側ボタン.
    /// </summary>
    [SerializeField]
    private GUI_TownB_GachaButton m_leftBt;

    /// <summary>
    /// 右側ボタン.
    /// </summary>
    [SerializeField]
    private GUI_TownB_GachaButton m_rightBt;

    /// <summary>
    /// ガチャ説明ボタン.
    /// </summary>
    [SerializeField]
    private GUI_TownB_GachaBalloon m_leftBalloon;

    /// <summary>
    /// ガチャ説明ボタン.
    /// </summary>
    [SerializeField]
    private GUI_TownB_GachaBalloon m_rightBalloon;

    /// <summary>
    /// ガチャ実行時のコールバック関数.
    /// </summary>
    private System.Action<bool> m_onExecute;

    /// <summary>
    /// バナー情報を表示するイベント.
    /// </summary>
    private System.Action m_onBanner;

    /// <summary>
    /// チケッットのアイコンID格納.
    /// </summary>
    private int m_ticketIconId = 0;

    //----------------------------------------------.

    /// <summary>
    /// 実行中のコルーチン man.
    /// </summary>
    private IEnumerator m_loadingEye;

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region class

    //----------------------------------------------.
    /// <summary>
    /// ガチャバナープレハブ情報.
    /// </summary>
    [System.Serializable]
    private class InstanceInfo
    {
        public GUI_TownB_GachaButton  _btPrefab;
        public GUI_TownB_GachaBalloon _balloonPrefab;

        public int btWidth = 200;
        public int btPos   = 15 ;
        public int btPosNoBaloon = 80 ;
        public int balloonOut = 26  ;
        public int balloonIn = 230 ;
        public int balloonH = 57 ;
    }

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region public method

    //----------------------------------------------.

    /// <summary>
    /// ガチャ情報の登録と表面への反映.
    /// </summary>
    public void setGachaData(Share.GachaData pGachaData)
    {
        this.gachaData = pGachaData;

        // 抽選券のアイコンを取得しておく
        m_ticketIconId = pGachaData.GetTicketIconId();

        this.updateView();   

        // テクスチャ挿入.
        this.constructBanner();
    }

    /// <summary>
    /// ガチャ情報の更新.
    /// </summary>
    public void updateView()
    {
        // ボタンの情報の反映.
        m_leftBt.setValue(1, this.gachaData.oneExecConsumeNum, this.gachaData.consumePointType, m_ticketIconId);
        m_rightBt.setValue(this.gachaData.ticketNum, this.gachaData.tenExecConsumeNum, this.gachaData.consumePointType, m_ticketIconId);

        // 吹き出しの表示文字の更新( ここで吹き出し文字が空になっているかも解る ).
        bool isExistBalloon = false;
        string leftText = this.gachaData.oneExecInfo.BalloonText();
        string rightText = this.gachaData.tenExecInfo.BalloonText();

        // Balloon positions are used when at least one of the two texts is non-empty, even if the
        // other is empty.
        isExistBalloon = !string.IsNullOrEmpty(leftText) || !string.IsNullOrEmpty(rightText);
        m_leftBalloon.Message = leftText;
        m_rightBalloon.Message = rightText;

        // 吹き出しの表示、非表示を切り替える
        updateBalloonPos(isExistBalloon);
    }
    //----------------------------------------------.

    /// <summary>
    /// 実行ボタン登録.
    /// </summary>
    public void setOnExecute(System.Action<bool> p_onExecute)
    {
        m_onExecute = p_onExecute;
    }

    /// <summary>
    /// バナー選択登録.
    /// </summary>
    public void setOnBanner(System.Action p_onBanner)
    {
        m_onBanner = p_onBanner;
    }

    /// <summary>
    /// 文字ダイアログ表示非表示.
    /// </summary>
    public void showBalloon( bool active = true )
    {
        if ( m_leftBalloon == null )
        {
            return ;
        }

        m_leftBalloon.gameObject.SetActive(active);
        m_rightBalloon.gameObject.SetActive(active);

        // 位置更新.
        updateBalloonPos(active);
    }

    /// <summary>
    /// 吹き出し非表示.
    /// </summary>
    public void hideBalloon()
    {        
        this.showBalloon(false);
    }

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region private method

    //----------------------------------------------.
    
    void Awake()
    {
      this.initSprite();

      this.observeEvt();
    }

    void OnDestroy()
    {
        // 終了依頼.
        Gui.SingletonBase<GUI_TownB_GachaBannerPool>.Instance.onLoadEvt -= onLoadedTexture;
    }

    /// <summary>
    /// ボタン位置を吹き出しの有無に合わせる.
    /// </summary>
    private void updateBalloonPos(bool pIsBalloon)
    {
        UIWidget p_widget ;

        p_widget = m_leftBt.thisWidget ;
        int p_pos ;
        if ( pIsBalloon )
        {
          p_pos = m_instanceInfo.btPos ;
        }
        else
        {
          p_pos = m_instanceInfo.btPosNoBaloon ;
        }
        p_widget.rightAnchor.absolute = - p_pos ;
        p_widget.leftAnchor.absolute  = - p_pos - m_instanceInfo.btWidth ;

        p_widget = m_rightBt.thisWidget ;
        p_widget.leftAnchor.absolute  = p_pos ;
        p_widget.rightAnchor.absolute = p_pos + m_instanceInfo.btWidth ;
    }

    //----------------------------------------------.

    /// <summary>
    /// マテリアルの差し替え.
    /// </summary>
    private void initSprite()
    {
        // Copies the sprite list and instantiates a new material, then removes the shared atlas;
        // Awake runs this before any banner is shown, and constructBanner and onLoadedTexture
        // depend on m_stateSprite being set.
        var p_go = bannerSprite.gameObject ;
        m_stateSprite = p_go.AddComponent<UIAtlas>();
        m_stateSprite.spriteList = bannerSprite.atlas.spriteList;
        m_stateSprite.spriteMaterial = Object.Instantiate(bannerSprite.atlas.spriteMaterial) as Material;

        // 効率化の為元の Reference を削除.
        bannerSprite.atlas = null;
    }

    /// <summary>
    /// 各種イベントの検査.
    /// </summary>
    private void observeEvt()
    {
        // ガチャバナー選択.
        UIEventListener.Get(m_bt.gameObject).onClick += (GameObject go) =>
        {
            if (m_onBanner != null) m_onBanner();
        };

        // 1連ガチャ実行.
        UIEventListener.Get(m_leftBt.gameObject).onClick += (GameObject go) =>
        {
            // true means the left, single-pull button and false the right, multi-pull button.
            if (m_onExecute != null) m_onExecute(true);
        };

        // 連ガチャ実行.
        UIEventListener.Get(m_rightBt.gameObject).onClick += (GameObject go) =>
        {
            if (m_onExecute != null) m_onExecute(false);
        };
    }

    //----------------------------------------------.

    /// <summary>
    /// バナーのマテリアルの差し替え.
    /// </summary>
    private void constructBanner()
    {
        // The banner can only be tapped when the gacha has a non-empty atSceneName.
        m_bt.collider.enabled = !string.IsNullOrEmpty(gachaData.atSceneName);

        // ゲージの正面と、読み込み中画像の差し替え.
        var p_bannerPool = Gui.SingletonBase<GUI_TownB_GachaBannerPool>.Instance;

        // マテリアルだけを取得し差し替える.
        bannerSprite.atlas = null;

        // これを破棄するとオリジナルも消えるので破棄しない.
        m_stateSprite.spriteMaterial.mainTexture = null;

        // 読み込み中画像に差し替え.
        if ( m_loadingEye != null )
        {
            StopCoroutine(m_loadingEye);
        }

        // The loading coroutine is started before the texture request, because a cached texture
        // calls onLoadedTexture straight away, which then stops the animation; in the other order
        // the loading label would never stop.
        m_loadingEye = this.loadingCoroutine();

        StartCoroutine(m_loadingEye);

        // バナー画像を取得.
        p_bannerPool.getTextureAsync(gachaData.gachaImageId, this.onLoadedTexture);
    }

    /// <summary>
    /// バナー画像取得完了時.
    /// </summary>
    private void onLoadedTexture(int pId, Texture2D pTex)
    {
        // The pool sends every loaded image to every listener, so only this banner's own id is
        // used.
        if (gachaData.gachaImageId != pId) { return; }

        if ( m_loadingEye != null )
        {
          StopCoroutine(m_loadingEye);
        }
        m_loadingEye  = null ;

        // A null texture means the download failed: the banner is left with no atlas and the
        // no-image caption is shown.
        if ( pTex == null )
        {
            bannerSprite.atlas = null ;

            m_noImageLb.gameObject.SetActive(true);
            m_loadingLb.gameObject.SetActive(false);
            m_noImageLb.text = m_noImageCaption ;
        }
        else
        {
            // 取得したテクスチャに差し替える.
            bannerSprite.atlas = m_stateSprite;
            bannerSprite.atlas.spriteMaterial.mainTexture = pTex;
            m_noImageLb.gameObject.SetActive(false);
            m_loadingLb.gameObject.SetActive(false);
        }
    }

    //----------------------------------------------.

    private IEnumerator loadingCoroutine()
    {
        m_noImageLb.gameObject.SetActive(false);

        yield return new WaitForSeconds(m_loadingWaitTime);

        WaitForSeconds changeWait = new WaitForSeconds(m_waitFlashTime);

        m_noImageLb.gameObject.SetActive(true);
        m_loadingLb.gameObject.SetActive(true);
        m_noImageLb.text = m_bannerUI;
        for (int i = 0; ; )
        {
            string p_draw = new string('.', i);

            // アニメーション.
            m_loadingLb.text = p_draw;

            i++;

            // i runs 0,1,2,3, giving "", ".", "..", "..."; after "..." it wraps to 0 and adds a
            // wait of twice m_loadingWaitTime, so with the defaults "..." stays for 0.4 + 0.3 =
            // 0.7 seconds and the other frames for 0.3 seconds.
            i %= 4;

            if (i == 0)
            {
                yield return new WaitForSeconds(m_loadingWaitTime * 2f);
            }

            yield return changeWait;
        }
    }

    //----------------------------------------------.
    #endregion
}
