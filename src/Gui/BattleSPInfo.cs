/*
 * Shows a troop's special attack panel. Awake spawns a BaseUnitView child from a prefab, and the
 * SPInfo setter passes the troop to that view and fills the name, explanation and skill level
 * labels. Awake must have run before SPInfo or setUnitViewState is set, because both use the
 * spawned view.
 */
using UnityEngine;

namespace Gui
{
    public class BattleSPInfo : MonoBehaviour
    {
        [SerializeField]
        private Transform mTransform;
        [SerializeField]
        private GameObject mPanelPrefab;
        [SerializeField]
        private UILabel mSpecialAttackName;
        [SerializeField]
        private kgConvertWordWrap mSpecialAttackText;
        [SerializeField]
        private UILabel mLv;
        [SerializeField]
        private UILabel mMAXLv;
        private BaseUnitView mView;

        void Awake()
        {
            GameObject UnitView = NGUITools.AddChild(mTransform.gameObject, mPanelPrefab);
            mView = UnitView.GetComponent<BaseUnitView>();
            // Depth 3 puts the child view's sprites on depths 3 through 6.
            mView.SetDepth(3);
        }

        public Share.TroopsData SPInfo
        {
            set
            {
                mView.data = value;
                Share.SpecialAttackParameterInfomation Sai = value != null ? value.SpecialAttackParam : null;
                bool spExists = Sai != null;
                // A null troop is shown the same way as a troop without a special attack.
                mSpecialAttackName.text = spExists ? Sai.name : "なし";
                mSpecialAttackText.mText = spExists ? Sai.ExplainText : string.Empty;
                // Placeholder for a missing special attack: two dashes wrapped in the not-opened
                // color, with [-] closing the color tag.
                string NotOpenedStr = string.Format("{0}--[-]", evrovel.unity.Utils.UILabelColorText(Pallet.NotOpenedSkillBackground));
                // The current level uses the opened color only for an awakened troop, while the
                // max level label below always uses the not-opened color.
                mLv.color = spExists? (value.isAwake? Pallet.OpenedSkill:Pallet.NotOpenedSkillBackground) : Pallet.NotOpenedSkillBackground;
                mLv.text = spExists? value.SkillLevel.ToString() : NotOpenedStr;
                mMAXLv.color = Pallet.NotOpenedSkillBackground;
                mMAXLv.text = spExists ? value.mMaxSkillLv.ToString() : NotOpenedStr;
            }
        }

        public Share.UNIT_SLOT_TYPE setUnitViewState
        {
            set
            {
                mView.setType = value;
            }
        }
    }
}
