/*
 * A left-side home button that keeps its type and shows a badge holding a count from 1 to 99, a
 * "！" mark, or nothing.
 */
using UnityEngine;

namespace Gui
{
    public class HomeMainLeftButton : MonoBehaviour
    {
        [SerializeField] HomeButtonType buttonType;
        [SerializeField] UILabel labelHandle;
        [SerializeField] UISprite icon;
        [SerializeField] UILabel labelBatchCount;

        public HomeButtonType HomeButtonType
        {
            get
            {
                return buttonType;
            }
            set
            {
                buttonType = value;
            }
        }

        public int BatchCount
        {
            get {
                int val;

                // The getter reads the label text back. "！" fails to parse and gives -1, and a
                // hidden badge still returns whatever text it last held.
                if ( int.TryParse( labelBatchCount.text, out val ) )
                    return val;

                return -1;
            }
            set {
                // Out-of-range counts are clamped: 150 shows "99", and -5 becomes -1 and shows
                // "！". A count of 0 hides the label's parent, which is the whole badge.
                value = Mathf.Clamp( value, -1, 99 );

                if ( value == 0 )
                {
                    labelBatchCount.transform.parent.gameObject.SetActive( false );
                }
                else
                {
                    labelBatchCount.transform.parent.gameObject.SetActive( true );

                    if ( value == -1 )
                    {
                        labelBatchCount.text = "！";
                    }
                    else
                    {
                        labelBatchCount.text = value.ToString();
                    }
                }
            }
        }
    }
}
