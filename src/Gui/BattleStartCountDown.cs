/*
 * Shows the time left before a battle starts. In text mode it is a colored sentence; in countdown
 * mode it is a separate number object that appears only near the end.
 */
using UnityEngine;

namespace Gui
{
    public class BattleStartCountDown : MonoBehaviour
    {
        [SerializeField]
        private GameObject mfirstLabel;
        [SerializeField]
        private GameObject mcountdownObj;
        [SerializeField]
        private UILabel mlabel;
        [SerializeField]
        private UILabel mcountdownLabel;
        private bool miscountdown;
        private int mcount;

        public bool isRaidMode { get; set; }	// GUI_BattleB_Properties sets it for a raid battle; nothing here reads it yet
        /// <summary>
        /// Switching mode toggles visibility: the first label shows in text mode, the countdown
        /// object in countdown mode.
        /// </summary>
        public bool iscountdown { get { return miscountdown; } set { miscountdown = value; mfirstLabel.gameObject.SetActive(!value); mcountdownObj.gameObject.SetActive(value); } }
        public int count { get { return mcount; }
            set
            {
                mcount = value;
                if (iscountdown)
                {
                    mcountdownLabel.text = value.ToString();
                    // In countdown mode the number stays hidden until the count is 3 or less, so 5
                    // hides it and 3 shows it.
                    mcountdownObj.gameObject.SetActive(count <= 3);
                }
                else 
                {
                    // Below 10 seconds the text is red (FF0000), otherwise yellow (FFFF00), inside
                    // an NGUI color tag closed by [-].
                    string color = value < 10 ? "FF0000" : "FFFF00";
                    mlabel.text = "バトル開始まで["+ color + "]残り" + value.ToString() + "秒[-]";
                }
            }
        }
    }
}
