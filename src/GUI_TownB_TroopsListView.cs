/*
 * Collects the troop UIDs already in use and fills a list of unit views with those troops. The
 * constructor reads parties, defense walls and explore parties once and keeps the UIDs in arrays,
 * so later database changes are not seen by this instance. updateUi then uses those arrays and the
 * chosen sort column to fill each view. Subclasses may replace sortType, and they override
 * updateUi and checkSelectTroops. The sortNo argument is an index into sortType, so it must be
 * below that array's length.
 */
using UnityEngine;
using System.Linq;

public class
GUI_TownB_TroopsListView : System.IDisposable ,IGUI_TownB_TroopsListView
{
        public GUIEnum.UnitSimpleViewType m_unitSimpleViewType;

        public GUI_TownB_TroopsListView(GUIEnum.UnitSimpleViewType type = GUIEnum.UnitSimpleViewType.normal)
        {
                m_unitSimpleViewType = type;
                // Default sort column order. The sortNo given to updateUi indexes this array, so
                // sortNo 5 here means ATTACK and shows each troop's attack value.
                _sortType = new Share.SORT_TYPE[]	{
				Share.SORT_TYPE.RARITY,
				Share.SORT_TYPE.ELEMENT,
				Share.SORT_TYPE.UNIT,
				Share.SORT_TYPE.LEVEL,
				Share.SORT_TYPE.COST, 
				Share.SORT_TYPE.ATTACK,
				Share.SORT_TYPE.BASE_POPULATION,
				Share.SORT_TYPE.SORTIE_GAUGE,
				Share.SORT_TYPE.AVAILABILITY,
				Share.SORT_TYPE.TROOPS_TYPE
			};

                var parties = ShareTroopsDB.Instance.GetParties();
                // Flattens every party's UID list, removes duplicates and drops entries equal to
                // 0.
                allUsedUids = (from e in parties
                               from g in e.GetTroopsUids()
                               select g).Distinct().Where(g => g != 0).ToArray();

                var defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
                // Guardian walls (no troops) are left out, and null entries are skipped.
                usedWallUids = (from e in defenseInfo
                                where e != null && e.IsGuardian == false
                                from g in e.GetTroopsUids()
                                select g).Distinct().Where(g => g != 0).ToArray();

                var exploreParties = ShareExploreDB.Instance.GetParties();
                // Explore parties whose status is NONE count as standby; every other status counts
                // as exploring and goes into a separate array below.
                standbyExploreUids = (from e in exploreParties
                                      where e.status == Share.EXPLORE_STATUS.NONE
                                      from g in e.GetTroopsUids()
                                      select g).ToArray();


                exploringUids = (from e in exploreParties
                                 where e.status != Share.EXPLORE_STATUS.NONE
                                 from g in e.GetTroopsUids()
                                 select g).ToArray();
                // Merges party, wall and standby-explore UIDs into one distinct array, keeping
                // first-seen order: party [3,7], wall [7] and standby [9] give [3,7,9]. Exploring
                // UIDs are kept apart so views can give them their own label and reason.
                usedUids = (from troopsUid in allUsedUids.Concat(usedWallUids).Concat(standbyExploreUids)
                            select troopsUid).Distinct().ToArray();
        }

        protected int[] allUsedUids;
        protected int[] usedWallUids;
        protected int[] standbyExploreUids;
        protected int[] exploringUids;
        protected int[] usedUids;

        private Share.SORT_TYPE[] _sortType;
        
        /// <summary>
        /// Subclasses replace the column list through the protected setter. updateUi reads this
        /// property at call time, so the replacement applies to later calls.
        /// </summary>
        public Share.SORT_TYPE[] sortType
        {
                get
                {
                        return _sortType;
                }
                protected set
                {
                        _sortType = value;
                }
        }
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Pairs troops and views by index up to the shorter length: 12 troops and 10 views fill
        /// only the first 10, and extra views are left as they were.
        /// </summary>
        public virtual void updateUi(int sortNo, Share.TroopsData[] troopsList, GUI_TownB_UnitSimpleView[] viewItems)
        {
                for (int i = 0, max = System.Math.Min(troopsList.Length, viewItems.Length); i < max; i++)
                {
                        var item = viewItems[i];
                        item.Type = m_unitSimpleViewType;
                        var troops = troopsList[i];
                        item.setDataFromTroopsInfo(troops, false);
                        item.isNew = ShareFlagDB.Instance.IsNewTroopsData(troops.UID);
                        // Only ATTACK, SORTIE_GAUGE, TROOPS_TYPE and BASE_POPULATION show a value;
                        // every other column falls back to the rarity display.
                        switch (sortType[sortNo])
                        {
                                case Share.SORT_TYPE.ATTACK:
                                        item.showParameter(troops.Attack);
                                        break;
                                case Share.SORT_TYPE.SORTIE_GAUGE:
                                        item.showParameter(troops.PLVMaster.SortieGauge);
                                        break;
                                case Share.SORT_TYPE.TROOPS_TYPE:
                                        item.showParameter(ShareTroopsDB.Instance.TroopsTypeStr(troops.troopsInformation.Detail.TroopsType));
                                        break;
                                case Share.SORT_TYPE.BASE_POPULATION:
                                        item.showParameter(troops.PLVMaster.BasePopulation);
                                        break;
                                default:
                                        item.showRarity();
                                        break;
                        }
                        // Compares the exact runtime type, so the lock flag is set in every list
                        // except the sell and combine selection views themselves.
                        if (GetType () != typeof(SelectSellTroopsListView) 
                                && GetType () != typeof(Gui.SelectCombineTroopsListView)) {
                                item.isProtected = troops.IsLock;
                        }
                        // Layer and reason are reset first so a reused view drops an earlier
                        // troop's state. Exploring is checked before used, so a UID that is in
                        // both arrays gets the exploring label and reason.
                        if (m_unitSimpleViewType == GUIEnum.UnitSimpleViewType.withWeapon) {
                                item.DispLayer_ = 0;
                                item.CannotReason = Share.SELECT_ERROR.NONE;
                                if (exploringUids.Any(a => a == troops.UID)) {//探索中
                                        item.DispLayer_ = 1;
                                        item.showInfoLabel("探索中");
                                        item.CannotReason = Share.SELECT_ERROR.EXPLORING;
                                } else if (usedUids.Any(a => a == troops.UID)) {
                                        item.showInfoLabelWithFrame ("使用中", Color.red, 92);
                                } else {
                                        item.hideInfoLabel ();
                                }
                        }
                }

        }

        /// <summary>
        /// Accepts every selection with empty texts; subclasses return false and fill a title and a
        /// detail text to block a selection.
        /// </summary>
        public virtual bool checkSelectTroops(GUI_TownB_UnitSimpleView view, out string txt, out string dtxt)
        {
                txt = string.Empty;
                dtxt = string.Empty;
                return true;
        }
}
