/*
 * Shows one login-bonus reward: the item, a day label and a received stamp. The item is drawn by
 * the setter matching its kind. When isReceived and isForceHideStamp are both true, the stamp
 * fades in while shrinking, and the label switches to the received text at the end. With
 * isReceived alone, the stamp appears at once. Completion subscribers are called after the first
 * finished animation only.
 */
using System;

using UnityEngine;

namespace Gui.alert
{
  public class LoginRewardItem : GUI_TownB_RewardItem {
    [SerializeField]
    UILabel day_label_;
    [SerializeField]
    UISprite stamp_;

    public event Action tweenCompleteEvtAtOnce;

    public void setItem(Share.LoginBonusItemInformation info, int continuationDays, bool isReceived, bool isForceHideStamp) {
      // Kinds not listed fall to setEmpty. Crystal is the only kind that also passes a total
      // count.
      switch (info.Kind) {
      case Share.RECEIVED_ITEM_TYPE.TROOPS: this.setTroops(info.ItemNo, info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.TICKET: this.setTicket(info.ItemNo, info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.WEAPON: this.setWeapon(info.ItemNo, info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.CRYSTAL: this.setCrystal(info.ItemNo, info.TotalItemCnt, info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.WEAPON_MATERIAL: this.setWeaponMaterial(info.ItemNo, info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL: this.setEvolutionMaterial(info.ItemNo, info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.JEWEL: this.setJewel(info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.GOLD: this.setGold(info.ItemCnt); break;
      case Share.RECEIVED_ITEM_TYPE.FRIEND_POINT: this.setFriendPoint(info.ItemCnt); break;
      default: this.setEmpty(); break;
      }
      if (isReceived) {
        if (isForceHideStamp) {
          stamp_.alpha = 0.0f;
          this.stamp_.gameObject.SetActive(true);
          // Any tween already running on this object is stopped first, so a repeated call restarts
          // the animation. iTween calls stampTween on each update and stampCompleteTween at the
          // end, by name on this GameObject.
          iTween.Stop(this.gameObject);
          iTween.ValueTo(this.gameObject,
                         iTween.Hash("from", 0.0f,
                                     "to", 1.0f,
                                     "time", 0.5f,
                                     "delay", 0.3f,
                                     "easeType", iTween.EaseType.easeInCubic,
                                     "onupdate", "stampTween",
                                     "oncomplete", "stampCompleteTween"));
        } else {
          this.stamp_.gameObject.SetActive(true);
        }
      } else {
        this.stamp_.gameObject.SetActive(false);
      }
      // During the animation the label shows the day count; stampCompleteTween replaces it
      // afterwards.
      setDays(continuationDays);
    }

    void setDays(int continuationDays) {
      // A positive count such as 3 gives "3回目". Zero or less gives the received text, shrunk to
      // fit.
      if (0 < continuationDays) {
        day_label_.shrinkToFit = false;
        day_label_.text = string.Format("{0}回目", continuationDays);
      } else {
        day_label_.shrinkToFit = true;
        day_label_.text = "獲得済み";
      }
    }

    void stampTween(float value) {
      // Scale falls from 4 to 1 while alpha rises: value 0 gives 4, 0.5 gives 2.5, and 1 gives 1.
      var scaleOffset = 4.0f - 3.0f * value;
      this.stamp_.transform.localScale = new Vector3(scaleOffset, 
                                                     scaleOffset,
                                                     1.0f);
      stamp_.alpha = value;
    }
    void stampCompleteTween() {
      // -1 selects the received text in setDays.
      setDays(-1);
      if (tweenCompleteEvtAtOnce != null) {
        tweenCompleteEvtAtOnce();
        tweenCompleteEvtAtOnce = null; // ただし、1回だけ
      }
    }
  }
}
