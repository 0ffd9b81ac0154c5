/*
 * Drives a home-screen button that shows a factory's timed process and lets the player finish it
 * early with jewels. Subclasses supply the data record, the time values and the database events.
 * Awake wires the button clicks and calls observeEvt, and OnDestroy undoes both. The events re-run
 * Start, which creates one countdown enumerator that keeps the time and jewel cost current until
 * onComplete stops it.
 */
namespace Gui
{
    using Share;
    using System;
    using System.Collections;
    using UnityEngine;

    public abstract class HomeCheckFactoryTimeProc : MonoBehaviour
    {
        private HomeBtSubWithTimeProc _button;
        /// <summary>
        /// Kept so that OnEnable can resume the same enumerator after reactivation and onComplete
        /// can stop it; null means no countdown exists.
        /// </summary>
        protected IEnumerator timeCoroutine;
        private int _requireJewel;

        protected HomeCheckFactoryTimeProc()
        {
        }

        /// <summary>
        /// While the new-game tutorial is unfinished, the button shows a fixed finish time of now
        /// plus TotalTime and the cost of the full duration, polling every 0.5 seconds. After that
        /// it refreshes every 0.1 seconds from BaseDate and TimeLeft. The loop never ends by
        /// itself.
        /// </summary>
        protected virtual IEnumerator checkTimeLeftCoroutine()
        {
            ShareShop shop = ShareShop.Instance;
            WaitForSeconds wait = null;
            if (!ShareTutorial.Instance.GetNewGameTutorialData().isCompleted)
            {
                DateTime finishTime = ShareTime.NowTime + this.TotalTime;
                this.RequireJewel = shop.GetFactoryLevelUpRequireJewel(this.TotalTime);
                this.Button.requireJewel = this.RequireJewel;
                this.Button.setTimeInfo(finishTime, this.TotalTime);
                wait = new WaitForSeconds(0.5f);
                while (!ShareTutorial.Instance.GetNewGameTutorialData().isCompleted)
                {
                    yield return wait;
                }
            }
            wait = new WaitForSeconds(0.1f);
            while (true)
            {
                this.RequireJewel = shop.GetFactoryLevelUpRequireJewel(this.TimeLeft);
                this.Button.requireJewel = this.RequireJewel;
                this.Button.setTimeInfo(this.BaseDate, this.TotalTime);
                yield return wait;
            }
        }

        /// <summary>
        /// Passes when the player holds at least RequireJewel jewels, for example 5 required and 5
        /// held. Otherwise it opens the shortage alert and returns false.
        /// </summary>
        protected bool checkJewel()
        {
            SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
            if (this.RequireJewel <= playerData.Jewel)
            {
                return true;
            }
            SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertShortage.show(null, null);
            return false;
        }

        /// <summary>
        /// A purchase counts only when the transport code is 0 and the server result is SUCCESS.
        /// Any other pair plays the tap action and shows the common server error.
        /// </summary>
        protected void checkServerCode(int code, SERVER_CODE serverCode)
        {
            if ((code == 0) && (serverCode == SERVER_CODE.SUCCESS))
            {
                ShareAction.Instance.GameAction(ACTION.BUY, null);
            }
            else
            {
                ShareAction.Instance.GameAction(ACTION.TAP, null);
                SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.showServerCommonError(code, serverCode, null);
            }
        }

        /// <summary>
        /// Maps the exact runtime type of FactoryData to a factory kind; any type other than the
        /// three listed yields KING_CASTLE.
        /// </summary>
        public Share.FACTORY_TYPE FactoryType
        {
            get
            {
                if (this.FactoryData.GetType() == typeof(BarracksData))
                {
                    return Share.FACTORY_TYPE.BARRACKS;
                }
                if (this.FactoryData.GetType() == typeof(DefenseData))
                {
                    return Share.FACTORY_TYPE.DEFENSE;
                }
                if (this.FactoryData.GetType() == typeof(PlantData))
                {
                    return Share.FACTORY_TYPE.PLANT;
                }
                return Share.FACTORY_TYPE.KING_CASTLE;
            }
        }

        public abstract FactoryBaseData FactoryData { get; }

        protected HomeBtSubWithTimeProc Button
        {
            get
            {
                if (this._button == null)
                {
                    this._button = base.GetComponent<HomeBtSubWithTimeProc>();
                }
                return this._button;
            }
        }

        public abstract GUI_TownB_ProgressButton.ProgressType ButtonProgressType { get; }

        public int RequireJewel
        {
            get
            {
                return this._requireJewel;
            }
            private set
            {
                this._requireJewel = value;
            }
        }

        public abstract DateTime BaseDate { get; }

        public abstract TimeSpan TotalTime { get; }

        public abstract TimeSpan TimeLeft { get; }

        protected virtual void Awake()
        {
            this.Button.ProcName = "レベルアップ中";
            // OnDestroy removes these handlers and calls endObserve, so each subscription made
            // here has a matching removal.
            this.Button.OnClickBtn += new System.Action(this.onBtClick);
            this.Button.OnClickNear += new System.Action(this.confirmComplete);
            this.observeEvt();
        }

        protected virtual void confirmComplete()
        {
            GUI_TownB_AlertConfirmBuy confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
            // The callback checks jewels against RequireJewel as it stands when the player
            // confirms, which the countdown may have changed since the window opened. It passes
            // the window on so completeWithJewel can hide it after the server replies.
            confirm.show(this.FactoryType, this.ButtonProgressType, this.RequireJewel, () => {
                if (this.checkJewel())
                {
                    this.completeWithJewel(confirm);
                }
            }, null);
        }

        protected abstract void endObserve();

        protected virtual void onBtClick()
        {
            if (this.Button.state == HomeBtSubWithTimeProc.State.none)
            {
                SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<FactoryLvInfo>().show(this.FactoryType);
            }
            else
            {
                this.confirmComplete();
            }
        }

        protected virtual void onComplete()
        {
            // Clears timeCoroutine so a later Start can create a fresh countdown, then closes any
            // open confirm window for this factory and progress type.
            this.Button.state = HomeBtSubWithTimeProc.State.none;
            if (this.timeCoroutine != null)
            {
                base.StopCoroutine(this.timeCoroutine);
                this.timeCoroutine = null;
            }
            SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy.hide(this.FactoryType, this.ButtonProgressType);
        }

        protected virtual void OnDestroy()
        {
            this.Button.OnClickBtn -= new System.Action(this.onBtClick);
            this.Button.OnClickNear -= new System.Action(this.confirmComplete);
            this.endObserve();
        }

        protected abstract void observeEvt();
        /// <summary>
        /// Unity stops coroutines when the object is deactivated. Restarting the saved enumerator
        /// resumes the countdown, including one that Start created while the object was inactive.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (this.timeCoroutine != null)
            {
                base.StartCoroutine(this.timeCoroutine);
            }
        }

        /// <summary>
        /// Runs as the Unity start message and again whenever a subclass's start event fires; the
        /// null check keeps repeated calls from stacking coroutines.
        /// </summary>
        protected virtual void Start()
        {
            if (this.FactoryData.IsLevelUp)
            {
                this.Button.state = HomeBtSubWithTimeProc.State.processing;
                if (this.timeCoroutine == null)
                {
                    this.timeCoroutine = this.checkTimeLeftCoroutine();
                    if (base.gameObject.activeInHierarchy)
                    {
                        base.StartCoroutine(this.timeCoroutine);
                    }
                }
            }
            else
            {
                this.Button.state = HomeBtSubWithTimeProc.State.none;
            }
        }

        protected abstract void completeWithJewel(GUI_TownB_AlertConfirmBuy alert);
    }
}
