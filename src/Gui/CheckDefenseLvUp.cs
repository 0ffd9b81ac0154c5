/*
 * Drives the defense level-up button inside a FactoryLvInfo window. A click starts a server
 * level-up when none is running and the window allows it, shows the refusal message when it
 * doesn't, and otherwise confirms the running one. The defense level-up event triggers onComplete,
 * which rebuilds the wall durability texts. Awake finds the parent FactoryLvInfo first, because
 * updateUi writes through it straight away. The server result is forwarded to
 * FactoryLvInfo.startLvUp after the communication indicator is hidden.
 */
using Share;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Gui
{
    public partial class CheckDefenseLvUp : HomeCheckDefenseLvUp
    {
        public FactoryLvInfo FactoryLvInfo { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // This lookup must succeed, because updateUi dereferences FactoryLvInfo immediately
            // after it.
            this.FactoryLvInfo = this.GetComponentInParent<FactoryLvInfo>();
            this.updateUi();
        }

        protected override void observeEvt()
        {
            ShareFactoryDB.Instance.LevelUpDefenseEvt += this.onComplete;
        }

        protected override void endObserve()
        {
            ShareFactoryDB.Instance.LevelUpDefenseEvt -= this.onComplete;
        }

        protected override void onBtClick()
        {
            // Only the none state can start a new request. Any in-progress state routes the click
            // to confirmComplete.
            if (this.Button.state == HomeBtSubWithTimeProc.State.none)
            {
                if (this.FactoryLvInfo.CanLvUp)
                {
                    this.execLvUp();
                }
                else
                {
                    this.FactoryLvInfo.showCantLvUpMsg();
                }
            }
            else
            {
                this.confirmComplete();
            }
        }

        protected override void onComplete()
        {
            base.onComplete();

            this.updateUi();
        }

        protected void execLvUp()
        {
            // Shows the communication indicator for the duration of the async call. The callback
            // below turns it off.
            GUI_ServerCommunicate.Instance.show = true;

            // Captured in a local so the callback reports to the same window instance that issued
            // the request.
            FactoryLvInfo lvupInfo = this.FactoryLvInfo;
            ShareFactoryDB.Instance.LevelUpDefenseAsync(
                (Share.SERVER_DEFENSE_CODE result, Share.SERVER_CODE serverCode) =>
                {
                    GUI_ServerCommunicate.Instance.show = false;

                    lvupInfo.startLvUp((int)result, serverCode);
                }
            );
        }

        protected void updateUi()
        {
            FactoryBaseData factoryBaseData = this.FactoryData;
            this.FactoryLvInfo.setFactory(factoryBaseData);


            List<string> factoryInfos = new List<string>();

            // The current durability grade is shown even at maximum level, since this list is
            // built before the max-level check.
            factoryInfos.Add(string.Format("城壁の耐久力+{0}", this.BarrierLevelInfo.DefenseGrade));

            this.FactoryLvInfo.setFactoryInfos(factoryInfos.ToArray());


            // At maximum level the effect grid is hidden by FactoryLvInfo, so no comparison text
            // is produced.
            if (!factoryBaseData.IsMaximumLevel)
            {
                List<string> lvEffectInfos = new List<string>();

                #region 城壁の耐久力

                {
                    // Puts the current and next grades side by side. For example, grades 3 and 5
                    // give "城壁の耐久力+3→5".
                    lvEffectInfos.Add(string.Format("城壁の耐久力+{0}→{1}",
                        this.BarrierLevelInfo.DefenseGrade,
                        this.BarrierLevelInfo.NextDefenseGrade));
                }

                #endregion
                
                #region 終わり

                this.FactoryLvInfo.setLvEffectInfos(lvEffectInfos.ToArray());
                
                #endregion
            }
        }
    }
}
