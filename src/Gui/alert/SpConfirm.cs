/*
 * Fills the SP-skill slots from an array of troops, one troop per slot, with null past the array's
 * end. It then opens the window at a fixed size, and the close button hides it. This dialog does
 * not change any slot's selection.
 */
using UnityEngine;

namespace Gui.alert
{
  [GUI_TownB_AlertAttribute("GUI/Alert/SpConfirm")]
  public class SpConfirm : GUI_TownB_AlertContentBase {
    public const int TitleWidth = 820;
    public const int Height = 784;

    [SerializeField]
    SpInfo[] infomations_;

    /// <summary>
    /// 非表示ボタン
    /// </summary>
    [SerializeField]
    UIButton button_hide_;

    public void show(Share.TroopsData[] troopses, int selectedIndex = 0) {
      Title = "SPスキルの確認";

      for (int i = 0; i < this.infomations_.Length; i++) {
        var troops = (troopses.Length <= i) ? null : troopses[i];
        this.infomations_[i].set(troops);
      }
      base.show(TitleWidth, Height);
    }
    void Awake() {
      observeEvt();
    }
    void observeEvt() {
      UIEventListener.Get(button_hide_.gameObject).onClick += _ => hide();
    }
  }
}
