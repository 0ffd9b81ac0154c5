using System;
using UnityEngine;

namespace Gui
{
  [GUI_TownB_AlertAttribute("GUI/Alert/ConfirmLobiRecPermission")]
  public class AlertConfirmLobiRecPermission : GUI_TownB_AlertContentBase {
    /// <summary>
    /// キャンセルボタン
    /// </summary>
    [SerializeField]
    private UIButton button_cancel_;

    /// <summary>
    /// 「はい」ボタン
    /// </summary>
    [SerializeField]
    private UIButton button_ok_;

    #region►private

    #region◆フィールド

    /// <summary>
    /// コールバック関数
    /// </summary>
    private Action<bool> callBack_;

    /// <summary>
    /// 表示するウィンドウのボタン設定
    /// </summary>
    private readonly Presenter presenter_ = new Presenter();

    /// <summary>
    /// Whether the alert window should show an OK button for this content. The content has its
    /// own yes/no buttons and the window has no OK button, so only the setting is kept.
    /// </summary>
    private class Presenter {
      public bool needsOkButton { get; set; }
    }

    #endregion◆

    #region◆メソッド

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake() {
      // Button handlers are attached once here, not per show, so repeated shows do not stack
      // duplicate click handlers.
      this.obseveEvt();
    }

    /// <summary>
    /// 画面表示
    /// </summary>
    private void showAgain() {
      // タイトルの変更
      Title = "動画撮影について";

      // Rect is a struct, so this edits a local copy; the presenter only sees the height through
      // the rect passed to show.
      var rect = this.basicWindow.backgorundPosSize;
      rect.height = 550f;

      // ボタンの非表示
      this.basicWindow.isActiveBackButton = false;
      presenter_.needsOkButton = false;

      // コンテンツを開く
      this.basicWindow.show(this, rect);
    }

    /// <summary>
    /// イベント監視
    /// </summary>
    private void obseveEvt() {
      // キャンセルボタン
      UIEventListener.Get(this.button_cancel_.gameObject).onClick += (_) => {
        // With no callback set, the button does nothing and the dialog stays open; hide runs only
        // after the callback has been told the choice.
        if (this.callBack_ != null) {
          this.callBack_(false);
          this.hide();
        }
      };

      // はいボタン
      UIEventListener.Get(this.button_ok_.gameObject).onClick += (_) => {
        if (this.callBack_ != null) {
          this.callBack_(true);
          this.hide();
        }
      };
    }

    #endregion◆ 

    #endregion◄ 

    #region►public

    #region◆メソッド

    [Obsolete("Use show( System.Action<bool> ) instead.")]
    public void show(string name, Action<bool> callBack) {
      // The name argument is ignored; both overloads behave the same.
      this.callBack_ = callBack;
      this.showAgain();
    }

    public void show(Action<bool> callBack) {
      this.callBack_ = callBack;
      this.showAgain();
    }
    #endregion◆ 
    #endregion◄ 
  }
}
