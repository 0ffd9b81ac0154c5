/*
 * Fills the offense-info slots from an array of troops, marks the slot at selectedIndex as
 * selected, and opens the window at a fixed size. The close button hides it.
 */
using UnityEngine;

namespace Gui.alert
{
  /// <summary>
  /// 攻撃特性の確認画面
  /// </summary>
  [GUI_TownB_AlertAttribute("GUI/Alert/OffenseConfirm")]
  public class OffenseConfirm : GUI_TownB_AlertContentBase {
    public const int TitleWidth = 820;
    public const int Height = 784;

    [SerializeField]
    OffenseInfo[] infomations_;

    /// <summary>
    /// 非表示ボタン
    /// </summary>
    [SerializeField]
    UIButton button_hide_;

    public void show(Share.TroopsData[] troopses, int selectedIndex = 0) {
      Title = "攻撃特性の確認";

      for (int i = 0; i < this.infomations_.Length; i++) {
        // As in the defense dialog, selectedIndex is applied to each entry's isSelected value.
        this.infomations_[i].isSelected = (i == selectedIndex);
        // Slots past the end of the array get null, which hides their content and shows no skill.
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
