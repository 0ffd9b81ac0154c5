/*
 * Binds the defense record and this GameObject's HomeVersusButton, used as the level-up icon, to
 * MainBtLvUpCheck. Each is fetched on first read and then cached.
 */
namespace Gui.home
{
    using Share;
    using System;

    public class MainBtCheckDefenseLvUp : MainBtLvUpCheck
    {
        private FactoryBaseData _data;
        private IHasLvUpIcon _icon;

        public override FactoryBaseData FactoryData
        {
            get
            {
                if (this._data == null)
                {
                    this._data = ShareFactoryDB.Instance.GetDefenseData();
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
                    this._icon = base.GetComponent<HomeVersusButton>();
                }
                return this._icon;
            }
        }

        /// <summary>
        /// Both the start and the finish of a defense level-up re-run OnEnable, so the button
        /// refreshes whenever that state changes. unregistEvt must remove the same two handlers.
        /// </summary>
        protected override void registEvt()
        {
            ShareFactoryDB.Instance.StartLevelUpDefenseEvt += new System.Action(this.OnEnable);
            ShareFactoryDB.Instance.LevelUpDefenseEvt += new System.Action(this.OnEnable);
        }

        protected override void unregistEvt()
        {
            ShareFactoryDB.Instance.StartLevelUpDefenseEvt -= new System.Action(this.OnEnable);
            ShareFactoryDB.Instance.LevelUpDefenseEvt -= new System.Action(this.OnEnable);
        }
    }
}
