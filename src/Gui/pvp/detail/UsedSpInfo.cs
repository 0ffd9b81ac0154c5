/*
 * One used-special-skill entry showing a troop icon and its skill name, hiding itself when there
 * is nothing to show. The two set variants differ in how they handle a troop without a special
 * attack.
 */
using Share;
using UnityEngine;

namespace Gui.pvp.detail {
    public class UsedSpInfo : MonoBehaviour {

        [SerializeField] UILabel _label;

        UISprite _UIWidget;
        public UISprite UIWidget {
            get {
                if (_UIWidget == null) {
                    _UIWidget = GetComponent<UISprite>();
                }
                return _UIWidget;
            }
        }

        public int depth {
            set { UIWidget.depth = value; }
            get { return UIWidget.depth; }
        }

        /// <summary>
        /// Hides for null data, a missing special attack or skill number 0, so callers can pass
        /// null for unused slots.
        /// </summary>
        public void set(TroopsData data) {
            var spInfo = data == null ? null : data.SpecialAttackParam;
            if (data == null || spInfo == null || spInfo.no == 0) {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            UIWidget.setTroopsIcon(data.troops.TroopsNo);
            _label.text = spInfo.name;
        }

        /// <summary>
        /// A troop without a skill hides only when leader is true; otherwise it stays visible with
        /// the fixed none text.
        /// </summary>
        public void set(TroopsData data, bool leader) {
            if (data == null) {
                gameObject.SetActive(false);
                return;
            }
            var spInfo = data.SpecialAttackParam;
            if (spInfo == null || spInfo.no == 0) {
                spInfo = null;
                if (leader) {
                    gameObject.SetActive(false);
                    return;
                }
            }

            gameObject.SetActive(true);

            UIWidget.setTroopsIcon(data.troops.TroopsNo);
            _label.text = (spInfo != null) ? spInfo.name : "なし";
        }
    }
}
