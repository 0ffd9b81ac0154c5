/*
 * Raises the frame rate to FPS.MAXIMUM when the UIScrollView on the same object starts a drag, and
 * drops it back to FPS.BASIC when scrolling stops, or when this component is disabled or
 * destroyed.
 */
using UnityEngine;

namespace Gui
{
    //UIScrollViewを持つオブジェクトにアタッチすると
    //ドラッグ開始でフレームレートを上げ、スクロールが止まると戻す。
    public class AutoFrameRateScrollView : MonoBehaviour
    {
        private UIScrollView scrollView;

        void Awake()
        {
            scrollView = GetComponent<UIScrollView>();
            if (scrollView == null)
            {
                // Without a UIScrollView the component removes itself, so no callbacks are ever
                // hooked.
                Destroy(this);
                return;
            }
            // Plain assignment replaces any handler already set on these two callbacks rather than
            // adding to it.
            scrollView.onDragStarted = OnDragStarted;
            scrollView.onStoppedMoving = OnStoppedMoving;
        }

        void OnDragStarted()
        {
            FrameRate.Set(FPS.MAXIMUM);
        }

        void OnStoppedMoving()
        {
            FrameRate.Set(FPS.BASIC);
        }

        void OnDisable()
        {
            FrameRate.Set(FPS.BASIC);
        }
        void OnDestroy()
        {
            FrameRate.Set(FPS.BASIC);
        }
    }
}
