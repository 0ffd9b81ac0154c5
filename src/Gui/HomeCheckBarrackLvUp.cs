/*
 * Supplies the barracks level-up data to the shared timed-button logic of
 * HomeCheckFactoryTimeProc. It fetches the barracks record from ShareFactoryDB once and exposes
 * its end time, full duration and remaining time. It ties the database's barracks level-up start
 * and finish events to Start and onComplete. Finishing early with jewels runs an asynchronous
 * server call, and its result is passed to checkServerCode.
 */
namespace Gui
{
    using evrovel;
    using Share;
    using System;

    public class HomeCheckBarrackLvUp : HomeCheckFactoryTimeProc
    {
        private BarracksData _data;

        protected BarracksData Data
        {
            get
            {
                return this._data;
            }
            private set
            {
                this._data = value;
            }
        }

        /// <summary>
        /// Fills the cached record on first read. BaseDate, TotalTime and TimeLeft read Data
        /// directly, so they rely on this having run first, which Start does when it reads
        /// IsLevelUp.
        /// </summary>
        public override FactoryBaseData FactoryData
        {
            get
            {
                if (this.Data == null)
                {
                    this.Data = ShareFactoryDB.Instance.GetBarracksData();
                }
                return this.Data;
            }
        }

        public override DateTime BaseDate
        {
            get
            {
                return this.Data.LevelUpEndTime;
            }
        }

        public override TimeSpan TotalTime
        {
            get
            {
                return this.Data.DefaultTime;
            }
        }

        public override TimeSpan TimeLeft
        {
            get
            {
                return this.Data.RemainTime;
            }
        }

        public override GUI_TownB_ProgressButton.ProgressType ButtonProgressType
        {
            get
            {
                return GUI_TownB_ProgressButton.ProgressType.levelUp;
            }
        }

        protected override void observeEvt()
        {
            // A new level-up re-runs Start, which switches the button to processing and creates
            // the countdown coroutine if none exists.
            ShareFactoryDB.Instance.StartLevelUpBarracksEvt += new System.Action(this.Start);
            ShareFactoryDB.Instance.LevelUpBarracksEvt += new System.Action(this.onComplete);
        }

        protected override void endObserve()
        {
            ShareFactoryDB.Instance.StartLevelUpBarracksEvt -= new System.Action(this.Start);
            ShareFactoryDB.Instance.LevelUpBarracksEvt -= new System.Action(this.onComplete);
        }

        protected override void completeWithJewel(GUI_TownB_AlertConfirmBuy alertWindos)
        {
            SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            // The communication indicator stays up until the callback, which hides it and the
            // confirm window before the result codes are reported.
            ShareFactoryDB.Instance.LevelUpBaracksUsingJewelAsync((code, result) => {
                SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
                alertWindos.hide();
                this.checkServerCode((int) code, result);
            });
        }
    }
}
