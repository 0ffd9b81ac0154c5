/*
 * Drives the plant level-up button inside a FactoryLvInfo window. A click starts a server
 * level-up, shows why one is refused, or confirms one in progress, depending on the button state
 * and CanLvUp. The plant level-up event calls onComplete, which re-runs updateUi so the window
 * shows the new crystal level. Awake has to find the parent FactoryLvInfo before updateUi, which
 * writes through it. The server result code is cast to int and passed to FactoryLvInfo.startLvUp.
 */
using Share;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Gui
{
    public partial class CheckPlantLvUp : HomeCheckPlantLvUp
    {
        public FactoryLvInfo FactoryLvInfo { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // Must resolve to a FactoryLvInfo, because updateUi uses it on the very next line.
            this.FactoryLvInfo = this.GetComponentInParent<FactoryLvInfo>();
            this.updateUi();
        }

        protected override void observeEvt()
        {
            ShareFactoryDB.Instance.LevelUpPlantEvt += this.onComplete;
        }

        protected override void endObserve()
        {
            ShareFactoryDB.Instance.LevelUpPlantEvt -= this.onComplete;
        }

        protected override void onBtClick()
        {
            // Any state other than none means a level-up is already running, so the click confirms
            // it instead of starting another.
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
            // Shows the communication indicator until the server callback hides it.
            GUI_ServerCommunicate.Instance.show = true;

            // The local keeps the callback tied to the window that started the request.
            FactoryLvInfo lvupInfo = this.FactoryLvInfo;
            ShareFactoryDB.Instance.LevelUpPlantAsync(
                (Share.SERVER_PLANT_CODE result, Share.SERVER_CODE serverCode) =>
                {
                    GUI_ServerCommunicate.Instance.show = false;

                    lvupInfo.startLvUp((int)result, serverCode);
                }
            );
        }

        protected void updateUi()
        {
            FactoryBaseData data = this.FactoryData;
            this.FactoryLvInfo.setFactory(data);


            List<string> factoryInfos = new List<string>();

            // Reports the crystal level that can currently be refined, using AvailableCount from
            // the plant level info.
            factoryInfos.Add(string.Format("レベル{0}の結晶が錬成可能", this.PlantLevelInfo.AvailableCount));

            this.FactoryLvInfo.setFactoryInfos(factoryInfos.ToArray());


            // Skipped at maximum level, where FactoryLvInfo hides the next-level effect grid.
            if (!data.IsMaximumLevel)
            {
                List<string> lvEffectInfos = new List<string>();

                #region 錬成可能な結晶のレベル

                {
                    lvEffectInfos.Add(string.Format("錬成可能な結晶のレベル\u3000{0}→{1}",
                        this.PlantLevelInfo.AvailableCount,
                        this.PlantLevelInfo.NextAvailableCount));
                }

                #endregion
                
                #region 終わり

                this.FactoryLvInfo.setLvEffectInfos(lvEffectInfos.ToArray());
                
                #endregion
            }
        }
    }
}
