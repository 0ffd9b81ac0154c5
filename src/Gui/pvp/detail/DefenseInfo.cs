using evrovel.unity;
using Share;
using System.Collections;
using UnityEngine;

namespace Gui.pvp.detail {
    public class DefenseInfo : InfoBase {

        [SerializeField] Transform _wrapContent;
        [SerializeField] DefenseDetail[] _defenseItems;

        [Range(-100, 0), SerializeField] float _padding = -20;

        public override PVP_TYPE OwnerPVP_Type {
            get { return PVP_TYPE.DEFENSE; }
        }

        /// <summary>
        /// The success count sets the result. A line counts as a successful defence when its index
        /// is at or past data.WinCount. data.DefenseDatas must have at least as many entries as
        /// _defenseItems.
        /// </summary>
        public override void set(PvpHistoryData data) {
            base.set(data);

            for (int i = 0; i < _defenseItems.Length; i++) {
                _defenseItems[i].set(i, data.DefenseDatas[i], data.WinCount <= i, data.AttackTroops);
            }
        }

        public void resize() {
            foreach (var item in _defenseItems) {
                item.resize();
            }
        }

        /// <summary>
        /// Resizes after two frames so the layout can settle first. Each DefenseDetail also resizes
        /// itself from its own Start.
        /// </summary>
        private IEnumerator Start() {
            yield return null;
            yield return null;
            resize();
        }
    }
}
