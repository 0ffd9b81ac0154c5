/*
 * Extends the confirm dialog with an attention label and two preset prompts that report the choice
 * as a bool: true for the right button, false for the left. Both presets turn off automatic hiding
 * and the right button's action report, so the caller must close the window. After the first click
 * both callbacks are cleared, so later clicks run none. On disable the buttons are restacked
 * vertically.
 */
using UnityEngine;

[GUI_TownB_AlertAttribute("GUI/Alert/ConfirmBasicV")]
public class GUI_TownB_AlertConfirmBasicV : GUI_TownB_AlertConfirmBasic
{
#region SerializeField
    [SerializeField]
    UILabel attentionLabel;
#endregion

    public bool IS_ATTENTIONLABEL { get { return attentionLabel.gameObject.activeSelf; } set { attentionLabel.gameObject.SetActive(value); } }

    #region proc as Book
    public void postPlayMovie(System.Action<bool> completion)
    {
        var action = completion;

        IS_ATTENTIONLABEL = false;
        this.IsCloseWhenButtonDown = false;
        this.IsCloseWhenRightButtonDown = false;
        TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.green;
        Title = "プレイ動画投稿の確認";
        show(Title, "今回撮影したプレイ動画を投稿しますか？", "プレイ動画を投稿する", "今回は投稿しない", () =>
             {
                 if (action != null)
                     action(true);
             }, () =>
             {
                 if (action != null)
                     action(false);
             }
            );
    }

    // プレイ動画クリックで遷移する本家アラートの再現
    public void showPlayMovies(System.Action<bool> completion)
    {
        var action = completion;

        IS_ATTENTIONLABEL = true;
        this.IsCloseWhenButtonDown = false;
        this.IsCloseWhenRightButtonDown = false;
        TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.blue;
        Title = "みんなのプレイ動画";
        show(Title, "プレイ動画を見て攻略のヒントにしよう！", "プレイ動画を見る", "今回は見ない", () =>
             {
                 if (action != null)
                     action (true);
             }, () =>
             {
                 if (action != null)
                     action(false);
             }
            );
    }
    #endregion

    protected override void OnDisable()
    {
        base.OnDisable();
        IS_ATTENTIONLABEL = false;
        // Runs after the base reset and replaces its side-by-side positions, stacking the right
        // button above the left.
        btnRight.transform.localPosition = new Vector3(0, -34, 0);
        btnLeft.transform.localPosition = new Vector3(0, -141, 0);
    }

}
