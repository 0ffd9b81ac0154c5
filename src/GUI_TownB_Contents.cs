/*
 * Base class for the screens hosted by GUI_TownB_MainContentController. setup stores the
 * controller, lets a subclass anchor itself through setupLayout and marks the content dirty.
 * preShow runs reset when the content is dirty, then showing, and records that it has been shown.
 * Setting dirty to true after a showing calls weakDispose straight away, so the next preShow
 * rebuilds it. show and hide switch both the component and the GameObject, and both fire any
 * one-shot hideEvtOnce handlers.
 */
using System;
using UnityEngine;
using Gui;

/// <summary>
/// MainContentの表示するコンテンツ
/// </summary>
public class GUI_TownB_Contents : MonoBehaviour
{                
    [SerializeField]
    private string _title = "コンテンツタイトル";
    public string contentsTitle { get { return _title; } set { _title = value; } }

    [SerializeField]
    private string _topicID;
    public string topicID { get { return _topicID; } set { _topicID = value; } }

    [SerializeField]
    private GUI_TownB_MainContentController _controller;

    /// <summary>
    /// MainContentController
    /// </summary>
    public GUI_TownB_MainContentController controller
    {
        // Falls back to the controller singleton when none was set in the inspector or by setup.
        get
        {
            if (_controller == null)
            {
                _controller = SingletonBase<GUI_TownB_MainContentController>.Instance;
            }
            return _controller;
        }
    }

    /// <summary>
    /// 側情報を取得
    /// </summary>
    public GUI_TownB_MainContentSide _side { get { return controller.mainContentSide; } }

    /// <summary>
    /// 次の表示の際にリフレッシュする
    /// </summary>
    private bool _dirty = false;
    /// <summary>
    /// Acts only on a real change. Example: shown once, then set to true → weakDispose runs and the
    /// shown flag clears; the next preShow then calls reset. Set to true before any showing, it
    /// only raises the flag.
    /// </summary>
    public bool dirty { get { return _dirty; } set { if (_dirty != value) { _dirty = value;

                                                                            // 表示済みならすぐにリセット
                                                                            if (_dirty && _isShowingOnce) 
                                                                            {
                                                                                weakDispose();
                                                                                _isShowingOnce = false;
                                                                            }
                                                                          } } }

    public int sortingOrder{get{ return _controller.panel.depth; }}

    /// <summary>
    /// 表示したことがあるか
    /// </summary>
    private bool _isShowingOnce = false;

    /// <summary>準備</summary>
    /// <param name="isInvokeSelectTab"></param>
    /// <remarks>コンテンツコントローラにコンテンツを表示させるまでに事前に行っておく処理</remarks>
    public virtual void prepare(bool isInvokeSelectTab) { }

    /// <summary>コンテンツ表示</summary>
    /// <param name="valid">有効化するか</param>
    /// <remarks>ただ表示するだけでコンテンツコントローラでの処理は無し。タブの切り替えはコンテンツコントローラを使って行う。</remarks>
    public void show(bool valid = true)
    {
        this.enabled = valid;
        this.gameObject.SetActive(valid);

        // Both show(true) and hide() reach here, so queued hideEvtOnce handlers fire on the next
        // call of either.
        onHide();
    }
    public void hide()
    {
        show(false);
    }

    /// <summary>
    /// 閉じる際のチェック
    /// </summary>
    /// <returns>不正なら内容を記入して返す</returns>
    public virtual bool checkClose(out string message, out string title)
    {
        // By default closing is always allowed, with an empty title and message.
        message = string.Empty;
        title = string.Empty;

        return true;
    }
    /// <summary>
    /// The default returns false and never calls Callback.
    /// </summary>
    public virtual bool checkCloseAsync(Action<bool> Callback) { return false; }

    /// <summary>
    /// 表示前の工程
    /// </summary>
    public void preShow()
    {
        // 破棄
        if (_dirty)
        {
            // The flag is cleared after reset, so a content is rebuilt only once per dirty
            // marking.
            reset();
            _dirty = false;
        }

        showing();
        _isShowingOnce = true;
    }

    /// <summary>
    /// 表示直前の工程
    /// </summary>    
    protected virtual void showing() { }

    protected virtual void reset() { }

    //#hideイベントを一度だけ受けることは本来の用途を想定して制限しただけで, 限りなく privateフィールドに近い挙動にしてある
    public event System.Action hideEvtOnce;
    public void onHide()
    {
        if(hideEvtOnce != null)
        {
            // The event is cleared after it fires, so each handler runs at most once and must be
            // added again if needed.
            hideEvtOnce();
            hideEvtOnce = null;
        }
    }

    public virtual void onShow() { }

    protected virtual void weakDispose() { }

    /// <summary>
    /// レイアウトを設定する
    /// </summary>
    /// <param name="layout"></param>
    public virtual void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel) { }

    /// <summary>
    /// コントローラを設定する
    /// </summary>
    /// <param name="contentController"></param>
    public void setup(GUI_TownB_MainContentController contentController)
    {
        // The controller is stored before setupLayout so that overrides can use it. Marking the
        // content dirty makes the next preShow run reset.
        _controller = contentController;
        setupLayout(contentController.layout, contentController.panel);
        dirty = true;
    }
}
