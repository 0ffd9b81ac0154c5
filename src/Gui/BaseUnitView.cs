/*
 * Shows one troop's card. The data setter turns a Share.TroopsData into rarity, attack-type and
 * element sprite names plus an organization icon. setType picks the background sprite for the slot
 * kind. SetDepth stacks the six inspector-wired sprites in a fixed draw order. Every sprite field
 * must be assigned before these members are used.
 */
using UnityEngine;

namespace Gui
{
    public class BaseUnitView : MonoBehaviour
    {
        [SerializeField]
        private UISprite mRarity;
        [SerializeField]
        private UISprite mBackground;
        [SerializeField]
        private UISprite mAttackType;
        [SerializeField]
        private UISprite mElementType;
        [SerializeField]
        private UISprite mOrganization;
        [SerializeField]
        private UISprite mSampleBack;

        //兵情報
        private Share.TroopsData mData;

        public Share.TroopsData data
        {
            get { return mData; }
            set
            {
                mData = value;

                // A null value blanks the card: the icon index becomes 0 and the three type
                // sprites get the name "none".
                int imageIndex = value != null? value.TroopsNo : 0;
                string raritySpriteName = value != null ? GUI_SpriteName.Instance.GetUnitRarityNumber(value.PLVMaster.Rarity) : "none";
                string attackTypeSpriteName = value != null ? GUI_SpriteName.Instance.GetAttackType(value.PLVMaster.AttackType) : "none";
                string elementTypeSpriteName = value != null ? GUI_SpriteName.Instance.GetElementType(value.PLVMaster.ElementType) : "none";

                //GUIに反映
                mRarity.spriteName = raritySpriteName;
                mAttackType.spriteName = attackTypeSpriteName;
                mElementType.spriteName = elementTypeSpriteName;
                // The organization icon goes through a helper keyed by troop number rather than by
                // a sprite name.
                GUI_UISpriteExtension .setTroopsIcon(mOrganization, imageIndex);
            }
        }

        public Share.UNIT_SLOT_TYPE setType
        {
            set
            {
                // FRIEND reuses the LEADER background, and any slot type not listed leaves the
                // current background unchanged.
                switch (value)
                {
                    case Share.UNIT_SLOT_TYPE.LEADER:
                        mBackground.spriteName = "LeaderBackground_02";
                        break;
                    case Share.UNIT_SLOT_TYPE.SUB:
                        mBackground.spriteName = "SubBackground_01";
                        break;
                    case Share.UNIT_SLOT_TYPE.FRIEND:
                        mBackground.spriteName = "LeaderBackground_02";
                        break;
                }
            }
        }

        /// <summary>
        /// Draws from back to front starting at num. For example, num 3 gives sample back 3,
        /// organization 4, background 5, and rarity, attack type and element all 6 on top.
        /// </summary>
        public void SetDepth(int num)
        {
            mSampleBack.depth = num;
            mOrganization.depth = num + 1;
            mBackground.depth = num + 2;
            mRarity.depth = num + 3;
            mAttackType.depth = num + 3;
            mElementType.depth = num + 3;
        }
    }
}
