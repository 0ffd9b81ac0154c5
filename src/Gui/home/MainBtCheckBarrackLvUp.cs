/*
 * Binds the barracks record and this GameObject's HomeMainRightButton, used as the level-up icon,
 * to MainBtLvUpCheck. Each is fetched on first read and then cached.
 */
namespace Gui.home
{
    using Share;
    using System;

    public class MainBtCheckBarrackLvUp : MainBtLvUpCheck
    {
        private FactoryBaseData _data;
        private IHasLvUpIcon _icon;

        public override FactoryBaseData FactoryData
        {
            get
            {
                if (this._data == null)
                {
                    this._data = ShareFactoryDB.Instance.GetBarracksData();
                }
                return this._data;
            }
        }

        public override IHasLvUpIcon LvUpIcon
        {
            get
            {
                if (this._icon == null)
                {
                    this._icon = base.GetComponent<HomeMainRightButton>();
                }
                return this._icon;
            }
        }

        /// <summary>
        /// Both the start and the finish of a barracks level-up re-run OnEnable, so the button
        /// refreshes whenever that state changes. unregistEvt must remove the same two handlers.
        /// </summary>
        protected override void registEvt()
        {
            ShareFactoryDB.Instance.StartLevelUpBarracksEvt += new System.Action(this.OnEnable);
            ShareFactoryDB.Instance.LevelUpBarracksEvt += new System.Action(this.OnEnable);
        }

        protected override void unregistEvt()
        {
            ShareFactoryDB.Instance.StartLevelUpBarracksEvt -= new System.Action(this.OnEnable);
            ShareFactoryDB.Instance.LevelUpBarracksEvt -= new System.Action(this.OnEnable);
        }
    }
}
