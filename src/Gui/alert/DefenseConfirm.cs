/*
 * Fills a fixed set of defense-info slots from an array of troops and opens the window at a fixed
 * size. The close button hides it.
 */
using UnityEngine;

namespace Gui.alert
{
  [GUI_TownB_AlertAttribute("GUI/Alert/DefenseConfirm")]
  public class DefenseConfirm : GUI_TownB_AlertContentBase {
    public const int TitleWidth = 820;
    public const int Height = 784;

    [SerializeField]
    DefenseInfo[] infomations_;

    /// <summary>
    /// 非表示ボタン
    /// </summary>
    [SerializeField]
    UIButton button_hide_;

    public void show(Share.TroopsData[] troopses, int selectedIndex = 0) {
      Title = "防衛特性の確認";

      for (int i = 0; i < this.infomations_.Length; i++) {
        var troops = (troopses.Length <= i) ? null : troopses[i];
        // Selection is set before set(), which reads it to pick the skill. Slots past the array's
        // end get null and hide their content.
        this.infomations_[i].isSelected = i == selectedIndex;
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
