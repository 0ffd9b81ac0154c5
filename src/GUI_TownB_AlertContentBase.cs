/*
 * Base for alert contents shown inside a GUI_TownB_AlertWindowEx. The window arrives through setup
 * or the serialized field, and every property, show and hide call forwards to it. Subclasses fill
 * their content, set Title, then call a show overload.
 */
using UnityEngine;

public abstract class GUI_TownB_AlertContentBase : MonoBehaviour
{
    /// <summary>
    /// アラート情報を保持しているハンドラ
    /// </summary>
    /// <value>The handler.</value>
    public GUI_TownB_AlertWindowEx basicWindow {
        get {
            return handler;
        }
    }

    public string Title {
        get {
            return title;
        }
        protected set {
            title = value;
            // The title is pushed to the window as soon as it is set.
            handler.setTitle( title );
        }
    }

    /// <summary>
    /// アラートレイヤー定数（オーバーライド禁止）
    /// </summary>
    public int ALERT_LAYER {
        get {
            return handler.listDepth;
        }
    }

    public bool whiteBGEnable {
        get {
            return handler.whiteBGEnable;
        }
        set {
            handler.whiteBGEnable = value;
        }
    }

    public bool globalColorEnable {
        get {
            return handler.globalColorEnable;
        }
        set {
            handler.globalColorEnable = value;
        }
    }

    protected virtual void show() {
        // Passes an empty Rect, leaving the size to the window's handling of that value.
        handler.show( this, default(Rect) );
    }

    protected virtual void show(Rect rect) {
        handler.show( this, rect );
    }

    protected virtual void show(int w, int h) {
        // Copies the window's background frame, keeping its position and replacing only its size.
        // For example, 720 and 450 give a 720 by 450 frame at the same place.
        var frame   = basicWindow.backgorundPosSize;
        frame.width = w;
        frame.height= h;
        handler.show( this, frame );
    }
    
	public virtual void hide() {
        basicWindow.hide();
    }

    public virtual void closing() {}

    /// <summary>
    /// このコンテンツが初期化された時に呼ばれます。
    /// </summary>
    /// <param name="iBasicWindow">このハンドラを先に.</param>
    public virtual void setup(GUI_TownB_AlertWindowEx iBasicWindow) {
        // Has to run before Title, the show overloads or hide, since all of them use handler.
        handler = iBasicWindow;
    }

    [SerializeField] GUI_TownB_AlertWindowEx handler;
    string title;

    /// <summary>
    /// Effects a content asks of its next show (the data-over alerts set both); nothing reads them.
    /// </summary>
    protected class ContentArg {
        public bool soundEffect;
        public bool flashEffect;
    }
    protected readonly ContentArg contentArg = new ContentArg();
}
