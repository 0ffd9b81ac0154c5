/*
 * Base view that turns a sprite object into a clickable, long-pressable element. Start wires
 * kgUIEventListener callbacks to internal delegates, which subscribers reach through the onClick
 * and onLongPressed events. Both delegates start as empty lambdas, so they are invoked without
 * null checks. Other helpers show or hide the object, report the body sprite's size, set or shift
 * its depth, parent child components, and add or remove the button-related components.
 */
using UnityEngine;
using System;


//=============================================================
/// <summary>
/// GUI_Town_R用ビューの基底クラスです
/// </summary>
public class GUI_TownB_SimpleView : MonoBehaviour {
    [SerializeField] UISprite body;
    [SerializeField] float longPressDuration = 0.3f;

    Action<GUI_TownB_SimpleView> onClickEvt = (GUI_TownB_SimpleView view) => {};

    // 長押し
    static Action<GUI_TownB_SimpleView> OnLongPressedDummyEvt = (GUI_TownB_SimpleView view) =>{};
    /// <summary>
    /// Starts from one static empty lambda; += combines onto it, so the dummy stays in the
    /// invocation list and runs without effect.
    /// </summary>
    Action<GUI_TownB_SimpleView> onLongPressedEvt = OnLongPressedDummyEvt;
    public event Action<GUI_TownB_SimpleView> onClick
    {
        add { onClickEvt += value; }
        remove { onClickEvt -= value; }
    }
    public event Action<GUI_TownB_SimpleView> onLongPressed
    {
        add { onLongPressedEvt += value; }
        remove { onLongPressedEvt -= value; }
    }

    object userData;
    public object userdata
    {
        get { return userData; }
        set { userData = value; }
    }


    // アクセサ

    protected UISprite treeView
    {
        get { return body; }
    }

    public float longPressDurationTime
    {
        get { return longPressDuration; }
    }
    
    Share.SELECT_ERROR cannotReason;
    public Share.SELECT_ERROR CannotReason { get{ return cannotReason; } set { cannotReason = value; } }
    
	protected virtual void Start()
	{
        observeUiEvent();
	}

    //========================
	/// <summary>
    /// UIのイベントを観測します
    /// </summary>
    //========================
	protected virtual void observeUiEvent()
	{
        // Listeners are attached only if a BoxCollider exists at Start; calling addButtonComponent
        // later adds a collider but does not wire these callbacks.
        var btnCol = GetComponent<BoxCollider>();
        if (btnCol != null)
        {
            var listener = kgUIEventListener.Get(gameObject);
            // Subscribers receive this view, not the GameObject the listener reports.
            listener.onClick += (go) => { onClickEvt(this); };

            // A duration of zero or less turns off long-press detection; the serialized default is
            // 0.3 seconds.
            if (longPressDurationTime > 0)
            {
                listener.addLongPressedEvt(longPressDurationTime, (go, isPressed) => {
                    // Only the pressed transition fires the event; the release callback does
                    // nothing.
                    if (isPressed) { onLongPressedEvt(this); }
                    }, true);
            }
        }
	}


    /// <summary>
    /// 表示・非表示を設定します
    /// </summary>
    /// <param name="show">表示します。true</param>
    public void show(bool show = true)
    {
        gameObject.SetActive(show);
    }
    
    /// <summary>
    /// 非表示にします
    /// </summary>
    public void hide()
    {
        show(false);
    }

    //=================
    /// <summary>
    /// UIのサイズを返します
    /// </summary>
    //=================
    public virtual UnityEngine.Vector2 size() 
    {
        // With no body assigned this returns zero, so addButtonComponent would then create a box
        // of 0×0×1.
        if( body == null )
            return Vector2.zero;
        return new Vector2(body.width, body.height);
    }

    //=================
    /// <summary>
    /// 自身が持つUIスプライトの深度を変更
    /// </summary>
    //=================
    public virtual void setDepth( int depth ) 
    {
        // Sets an absolute depth, whereas addDepth shifts the current value.
        body.depth = depth;
    }

    //===============
    /// <summary>
    /// UIスプライトの深度に加算
    /// </summary>
    //===============
    public virtual void addDepth( int addValue )
    {
        body.depth += addValue;
    }

    //=============
    /// <summary>
    /// 他のUIを紐づけます
    /// </summary>
    //=============
    public virtual void addChild( Component child, bool isShow = true )
    {
        Transform tf = child.transform;
        // After reparenting, local position and scale are reset, which places the child at this
        // view's origin at unit scale and discards its previous local transform.
        tf.parent = this.transform;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;

        child.gameObject.SetActive(isShow);
    }


    //=====================================
    /// <summary>
    /// ボタンにするためのコンポーネントを外します
    /// </summary>
    //=====================================
    public void removeButtionComponent()
    {
        // Removes the scale effect and collider that addButtonComponent adds, plus both event
        // listener types.
        evrovel.unity.Utils.Destroy(GetComponent<UIButtonScale>()); 
        evrovel.unity.Utils.Destroy(GetComponent<BoxCollider>());
        evrovel.unity.Utils.Destroy(GetComponent<kgUIEventListener>());
        evrovel.unity.Utils.Destroy(GetComponent<UIEventListener>());
    }

    //=====================================
    /// <summary>
    /// ボタンにするためのコンポーネントを追加
    /// ・UIEventListenerはkgUIEventListenerを使うこと
    /// </summary>
    //=====================================
    public void addButtonComponent()
    {
        // An existing UIButtonScale is taken to mean the button parts are already present, so
        // nothing is added a second time.
        var us = gameObject.GetComponent<UIButtonScale>();
        if (us != null)
            return;
        
        us = gameObject.AddComponent<UIButtonScale>();
        us.hover = Vector3.one;
        // Pressing scales to 90% with zero duration, an instant change; hover keeps scale 1.
        us.pressed = new Vector3(0.9f, 0.9f, 0.9f);
        us.duration = 0;
        
        var col = gameObject.AddComponent<BoxCollider>();
        var size = this.size();
        // The collider matches the sprite's size, e.g. a 200×80 body gives a 200×80×1 box.
        col.size = new Vector3(size.x, size.y, 1);
    }
}
