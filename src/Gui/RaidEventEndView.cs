/*
 * Hides the embedded HTML view while any blocking screen is up and shows it again once all are
 * gone. Each frame, Update checks a fade in progress, a loading screen, a sortie confirmation and
 * the town's main content or alert window. It calls hide or show only when that combined state
 * changes.
 */
using UnityEngine;

namespace Gui
{
    public class RaidEventEndView : MonoBehaviour
    {
        [SerializeField]
        private kgHtmlView view;

        private string m_url;
        
        /// <summary>
        /// Starts as true, so the first frame with nothing blocking calls show and a blocked first
        /// frame calls nothing.
        /// </summary>
        private bool m_needHide = true;

        public string url
        {
            get
            {
                return m_url;
            }
            set
            {
                m_url = value;
            }
        }

        private void Update()
        {
            GUI_TownB_Fade town_b_fade = SingletonBase<GUI_TownB_Fade>.Instance;
            Load instance = SingletonBase<Load>.Instance;
            var town_b_main_content = SingletonBase<GUI_TownB_MainContentController>.Instance;
            var town_b_alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance;
            var confirmSortieRaid = SingletonBase<ConfirmSortieRaid>.Instance;
            bool flag = (town_b_fade != null && town_b_fade.busy) || (instance != null && instance.IsShow) || (confirmSortieRaid != null && confirmSortieRaid.gameObject.activeInHierarchy) || town_b_main_content.gameObject.activeSelf || town_b_alert.gameObject.activeSelf;
            if (m_needHide != flag)
            {
                if (flag)
                {
                    view.hide();
                }
                else
                {
                    // url is read only here, so a new url takes effect the next time the view goes
                    // from hidden to shown.
                    view.show(url, null);
                }
            }
            m_needHide = flag;
        }
    }   
}
