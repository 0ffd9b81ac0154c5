/*
 * Supplies the plant's level-up data to HomeCheckFactoryTimeProc. The plant record is fetched from
 * ShareFactoryDB once, and its end time, full duration and remaining time drive the countdown. The
 * plant level-up start and finish events call Start and onComplete. Finishing early with jewels
 * runs an asynchronous server call whose result goes through checkServerCode.
 */
namespace Gui
{
    using evrovel;
    using Share;
    using System;

    public class HomeCheckPlantLvUp : HomeCheckFactoryTimeProc
    {
        private PlantData _data;

        public PlantData Data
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
        /// Fills the cache on first read. The time properties below use Data directly, so they
        /// depend on this having run, which Start ensures by reading IsLevelUp first.
        /// </summary>
        public override FactoryBaseData FactoryData
        {
            get
            {
                if (this.Data == null)
                {
                    this.Data = ShareFactoryDB.Instance.GetPlantData();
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
            ShareFactoryDB.Instance.StartLevelUpPlantEvt += new System.Action(this.Start);
            // Finishing the level-up calls onComplete, which returns the button to idle and stops
            // the countdown.
            ShareFactoryDB.Instance.LevelUpPlantEvt += new System.Action(this.onComplete);
        }

        protected override void endObserve()
        {
            ShareFactoryDB.Instance.StartLevelUpPlantEvt -= new System.Action(this.Start);
            ShareFactoryDB.Instance.LevelUpPlantEvt -= new System.Action(this.onComplete);
        }

        protected override void completeWithJewel(GUI_TownB_AlertConfirmBuy alertWindos)
        {
            SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            // The callback drops the communication indicator and the confirm window before the
            // result codes are checked.
            ShareFactoryDB.Instance.LevelUpPlantUsingJewelAsync((code, result) => {
                SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
                alertWindos.hide();
                this.checkServerCode((int) code, result);
            });
        }
    }
}
