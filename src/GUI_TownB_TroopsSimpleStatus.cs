/*
 * Shows one unit's status panel: a copy of a unit view plus labels for level, special skill, cost,
 * attack, base population, lost population and sortie gauge. init must run first, because it
 * creates unitView under m_Sprite and both data setters use it. setTroopsData shows an owned troop
 * and passes data.Attack as the SSSpAtt count. setEvolutionTroopsInfo shows the level-1 data of an
 * evolution target with a count supplied by the caller. Both go through setTroopsParameter, which
 * colors a value green when the weapon changes it.
 */
using UnityEngine;

public class
    GUI_TownB_TroopsSimpleStatus : MonoBehaviour
{
        [SerializeField] private UISprite m_Sprite;
        [SerializeField] private UILabel lv_;
        [SerializeField] private UILabel spskill_;
        [SerializeField] private UILabel cost_;
        [SerializeField] private UILabel att_;
        [SerializeField] private UILabel bpop_;
        [SerializeField] private UILabel lostpop_;
        [SerializeField] private UILabel output_;

        private GUI_TownB_UnitSimpleView m_unitView;
        public GUI_TownB_UnitSimpleView unitView {
                get{ 
                        return m_unitView;
                }
                private set {
                        m_unitView = value;
                }
        }

        /// <summary>True while an effect plays over the unit; its long press then opens no status screen.</summary>
        public bool _effectPlayed { get; set; }

        /// <summary>
        /// Set from the flag database only by setEvolutionTroopsInfo; setTroopsData resets it to
        /// false.
        /// </summary>
        private bool m_isNewTroopsInfo;
        public bool isNewTroopsInfo {
                get {
                        return m_isNewTroopsInfo;
                }
                private set {
                        m_isNewTroopsInfo = value;
                }
        }
        public void setTroopsData(Share.TroopsData data , Share.WeaponParameterInformation weapon)
        {
                isNewTroopsInfo = false;
                unitView.setDataFromTroopsInfo(data, false);
                setTroopsParameter (data, data.Attack, true, weapon);
        }

        public void setEvolutionTroopsInfo(Share.TroopsInformation info, int SSSpAtt, Share.WeaponParameterInformation weapon)
        {
                // Level and parameters come from the level-1 data, and that data's UID is the key
                // for the new-flag lookup.
                var level1data = info.GetTroopsLevel1Data();
                isNewTroopsInfo = ShareFlagDB.Instance.IsNewTroopsInfo(level1data.UID);
                unitView.setTroopsData(level1data, isNewTroopsInfo);
                setTroopsParameter (level1data, SSSpAtt, false, weapon);
        }

        public void init(GUI_TownB_UnitSimpleView view)
        {
                // NGUITools.AddChild instantiates a copy of the given view under m_Sprite, so the
                // passed view is not reused. The copy takes the source name, gets 10 more depth
                // and a button component.
                unitView = NGUITools.AddChild(m_Sprite.gameObject, view.gameObject).GetComponent<GUI_TownB_UnitSimpleView>();
                unitView.name = view.name;
                unitView.addDepth(10);
                unitView.addButtonComponent();
        }
        /// <summary>
        /// With isTroops the level part is colored: sc when not an evolution, gold for an evolution
        /// with isGenerationAlphabet, lc otherwise, and a fixed word replaces the number at max
        /// level. Without isTroops, plain Level/MaxLevel is shown in lc.
        /// </summary>
        private void setTroopsParameter(Share.TroopsData data, int SSSpAtt,bool isTroops, Share.WeaponParameterInformation weapon)
        {
                lv_.color = Color.white;
                // uilc opens an lc color tag, which the final "[-]" closes. Level 40 of 60, not
                // evolved, shows 40 in sc followed by /60 in lc.
                var uilc = evrovel.unity.Utils.UILabelColorText(Gui.Pallet.lc);
	
                if (isTroops) {

                        Color c;

                        if (!data.IsEvolution) {
                                c = Gui.Pallet.sc;
                        } else {
                                if (data.isGenerationAlphabet) {
                                        c = Gui.Pallet.gold;
                                } else {
                                        c = Gui.Pallet.lc;
                                }
                        }

                        string MaxLevelStr;
                        if (data.IsMaxLevel) {
                                MaxLevelStr = "最大";
                        } else {
                                MaxLevelStr = data.Level.ToString();
                        }

                        lv_.text = string.Format("{0}{1}{2}[-]/{3}[-]",
                                                                         uilc,
                                                                         evrovel.unity.Utils.UILabelColorText(c),
                                                                         MaxLevelStr,
                                                                         data.MaxLevel
                        );
                } else {
                        lv_.text = string.Format("{0}{1}/{2}[-]", uilc, data.Level, data.MaxLevel);
                }

                Share.SpecialAttackParameterInfomation spp = data.troopsInformation.SpecialAttackParam;

                // Shown only when the parameter exists and its no is nonzero. The count turns
                // greenL55 when SSSpAtt equals consumeCount, so 3/3 is green and 2/3 is lc.
                if (spp != null && spp.no != 0) {
                        spskill_.color = (SSSpAtt == spp.consumeCount) ? Gui.Pallet.greenL55 : Gui.Pallet.lc;
                        spskill_.text = string.Format ("{0}/{1}",SSSpAtt , spp.consumeCount);
                } else {
                        spskill_.color = Gui.Pallet.lc;
                        spskill_.text = "--/--";
                }

                // Cost gets offset 0, so setParameter leaves it in lc.
                setParameter (cost_,
                              data.PLVMaster.Cost,
                              0
                );

                setParameter (att_,
                              data.GetAttackWithWeapon (weapon),
                              data.GetAttackWeaponOffset (weapon)
                );

                setParameter (bpop_,
                              data.GetBasePopulationWithWeapon (weapon),
                              data.GetBasePopulationWeaponOffset (weapon)
                );

                setParameter (lostpop_,
                              data.GetPopulationLostWithWeapon (weapon),
                              data.GetPopulationLostWeaponOffset (weapon)
                );
        

                setParameter (output_,
                              data.GetSortieGaugeWithWeapon (weapon),
                              data.GetSortieGaugeWeaponOffset (weapon)
                );
	
        }
        /// <summary>
        /// The value shown already includes the weapon. Any nonzero offset, positive or negative,
        /// turns it greenL55, and zero leaves it lc.
        /// </summary>
        private void setParameter(UILabel param , int value , int offset)
        {
                param.color = (offset != 0) ? Gui.Pallet.greenL55 : Gui.Pallet.lc;
                param.text = value.ToString();
        }
}
