/*
 * Supplies the defense level-up data to the factory timer base class HomeCheckFactoryTimeProc: the
 * level-up end time as BaseDate, DefaultTime as the total and RemainTime as the time left.
 * observeEvt and endObserve attach and detach the base's Start and onComplete handlers on
 * ShareFactoryDB's defense level-up start and completion events. completeWithJewel finishes the
 * level-up with jewels through the server and hands both result codes to the base's
 * checkServerCode.
 */
using Gui;
using Share;
using System;

namespace Gui
{
    public class HomeCheckDefenseLvUp : HomeCheckFactoryTimeProc
    {
        Share.DefenseData mData;
        protected Share.DefenseData data {
            get {
                return mData;
            }
            private set
            {
                mData = value;
            }
        }

        override public Share.FactoryBaseData FactoryData
        {
            get
            {
                // The data is loaded from the DB on first access and then cached; the other time
                // getters read the cache without this check, so FactoryData must have been read
                // first.
                if (data == null)
                {
                    data = ShareFactoryDB.Instance.GetDefenseData();
                }

                return data;
            }
        }

        override public DateTime BaseDate
        {
            get
            {
                return data.LevelUpEndTime;
            }
        }

        override public TimeSpan TotalTime
        {
            get
            {
                return data.DefaultTime;
            }
        }
        override public TimeSpan TimeLeft
        {
            get
            {
                return data.RemainTime;
            }
        }

        override public GUI_TownB_ProgressButton.ProgressType ButtonProgressType
        {
            get
            {
                // The progress button always uses the level-up style for this timer.
                return GUI_TownB_ProgressButton.ProgressType.levelUp;
            }
        }

        override protected void observeEvt()
        {
            // Each handler added here is removed in endObserve; any handler added here without a
            // matching removal there would keep this object attached to the DB singleton.
            ShareFactoryDB.Instance.StartLevelUpDefenseEvt += Start;
            ShareFactoryDB.Instance.LevelUpDefenseEvt += onComplete;
        }

        override protected void endObserve()
        {
            ShareFactoryDB.Instance.StartLevelUpDefenseEvt -= Start;
            ShareFactoryDB.Instance.LevelUpDefenseEvt -= onComplete;
        }

        override protected void completeWithJewel(GUI_TownB_AlertConfirmBuy ac)
        {
            // The communication indicator stays up until the server callback.
            SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            ShareFactoryDB.Instance.LevelUpDefenseUsingJewelAsync(
                delegate(SERVER_DEFENSE_CODE e_code, SERVER_CODE s_code)
                {
                    SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
                    // The purchase confirmation is closed on every result, before the codes are
                    // checked; the defense code is cast to int for checkServerCode.
                    ac.hide();

                    checkServerCode((int)e_code, s_code);
                }
                );
        }
    }
}
