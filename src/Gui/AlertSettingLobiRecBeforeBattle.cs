/*
 * Shows a pre-battle dialog where the player turns screen recording and its commentary on or off,
 * then chooses to continue with or without recording. Each toggle is bound to a property that
 * writes the change straight to OptionData and keeps the pair consistent, so commentary cannot
 * stay on while recording is off. Each enable clears the choice flag and reloads the saved
 * settings. Each disable hands that flag to the stored callback once.
 */
using System;

using UnityEngine;

namespace Gui
{
  /// <summary>
  /// 戦闘シーン開始時に表示するダイアログ（Lobiで生放送を行うかどうか）
  /// </summary>
  [GUI_TownB_AlertAttribute("GUI/Alert/SettingLobiRecBeforeBattle")]
  public class AlertSettingLobiRecBeforeBattle : GUI_TownB_AlertContentBase {
    /// <summary>
    /// レコーディングモードを有効にするか否かのトグル
    /// </summary>
    [SerializeField]
    UIToggle toggle_enable_;

    /// <summary>
    /// レコーディングモードでコメント機能を有効にするか否かのトグル
    /// </summary>
    [SerializeField]
    UIToggle toggle_comment_;

    /// <summary>
    /// 「コメントをオフにしたときの要注意」ラベル
    /// </summary>
    [SerializeField]
    UILabel label_attention_;

    /// <summary>
    /// このまま進むボタン
    /// </summary>
    [SerializeField]
    UIButton button_play_without_lobi_;

    /// <summary>
    /// レコーディングモードの設定をしてボタン
    /// </summary>
    [SerializeField]
    UIButton button_set_lobi_;

    #region ►private
    #region ◆フィールド
    /// <summary>
    /// Lobiの画面録画モードを有効にする場合はtrue
    /// </summary>
    private bool isNeedLobiRecord_;

    /// <summary>
    /// コールバック関数
    /// </summary>
    private Action<bool> callBack_;
    #endregion ◆

    #region ◆メソッド
    /// <summary>
    /// Lobiの画面録画の有効/無効を切り替える
    /// </summary>
    public bool isEnableLobiRecord
    {
      get{ return this.toggle_enable_.isChecked; }
      // Turning recording off also turns commentary off. The commentary setter calls back here
      // only with true, so this recursion stops after one hop.
      set
      {
        this.toggle_enable_.isChecked = value;
        OptionData.SetLobiRecordingEnabled(value);

        // Recordingが有効ではない場合、Commentaryも有効にしない
        if (value == false)
        {
          this.isEnableLobiCommentary = false;
        }
      }
    }


    /// <summary>
    /// Lobiのコメント機能を有効/無効を切り替える
    /// </summary>
    public bool isEnableLobiCommentary
    {
      get{ return this.toggle_comment_.isChecked; }
      // Turning commentary on forces recording on. Turning it off leaves recording alone, so
      // recording on with commentary off is allowed.
      set 
      {
        this.toggle_comment_.isChecked = value;
        OptionData.SetLobiCommentaryEnabled(value);

        // コメントを有効にする場合は、Lobiの画像撮影の有効も同時に変更する
        if (value == true)
        {
          this.isEnableLobiRecord = true;
        }
      }
    }

    /// <summary>
    /// コールバック関数及び、コンテンツの実行
    /// </summary>
    /// <param name="callBack">Call back.</param>
    public void show(Action<bool> callBack)
    {
      // コールバックメソッドの代入
      this.callBack_ = callBack;

      // タイトルの変更
      this.Title = "録画設定の確認";

      // コンテンツを開く
      this.basicWindow.show(this, new Rect(0, 0, 720, 630));
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
      this.observeEvt();
    }

    /// <summary>
    /// スクリプトの実行が有効になったときに呼び出されます。
    /// </summary>
    void OnEnable()
    {
      // レコーディング
      this.isNeedLobiRecord_ = false;

      // ダイアログを開いたタイミングで過去の設定状況に更新する
      this.isEnableLobiRecord = OptionData.IsLobiRecordingEnabled();
      // Recording is applied first, so a saved recording-off state has already set commentary
      // false through OptionData before the saved commentary value is read here.
      this.isEnableLobiCommentary = OptionData.IsLobiCommentaryEnabled();
    }

    /// <summary>
    /// スクリプトの実行が無効になったときに呼び出されます。
    /// </summary>
    void OnDisable()
    {
      // However the dialog closes, the callback gets false unless the record-settings button was
      // pressed since the last enable.
      this.fireEvt();
    }

    /// <summary>
    /// イベント監視
    /// </summary>
    void observeEvt()
    {
      // このまま進むボタンタップ
      UIEventListener.Get(this.button_play_without_lobi_.gameObject).onClick += (_) =>
      {
        // The flag is set before hide() so the value is already in place when OnDisable passes it
        // to the callback.
        this.isNeedLobiRecord_ = false;
        this.hide();
      };

      // レコーディングモードの設定をしてからボタンタップ
      UIEventListener.Get(this.button_set_lobi_.gameObject).onClick += (_) =>
      {
        this.isNeedLobiRecord_ = true;
        this.hide();
      };

      // trueにしたらLobiのレコーディング機能を有効にする
      this.toggle_enable_.onChange.Add(new EventDelegate(() =>
      {
        // チェックボックスの有無でLobiRecording機能の有効・無効が変わる
        isEnableLobiRecord = toggle_enable_.isChecked;
      }));

      // trueにしたらLobiのコメント機能を有効にする
      this.toggle_comment_.onChange.Add(new EventDelegate(() =>
      {
        // チェックボックスの有無でLobiCommentary機能の有効・無効が変わる
        isEnableLobiCommentary = toggle_comment_.isChecked;
      }));
    }

    /// <summary>
    /// コールバック関数があれば実行する
    /// </summary>
    void fireEvt()
    {
      if (this.callBack_ != null)
      {
        // The field is cleared before the call, so a later disable does not run the callback
        // twice. A callback that reopens the dialog with a new callback is also not overwritten.
        Action<bool> callBack = this.callBack_;
        this.callBack_ = null;
        callBack(this.isNeedLobiRecord_);
      }
    }
    #endregion ◆
    #endregion ◄
  }
}
