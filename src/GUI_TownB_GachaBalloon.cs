/*
 * A speech balloon sized and shown by its text: empty text hides it, and otherwise the line count
 * picks a height from balloonHeights. MessageDirection mirrors the balloon root horizontally and
 * moves the widget's side anchors to match.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class GUI_TownB_GachaBalloon : MonoBehaviour
{
    /// <summary>
    /// メッセージの表示される方向。
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// 左。
        /// </summary>
        LEFT,

        /// <summary>
        /// 右。
        /// </summary>
        RIGHT,
    }
    [SerializeField, Header("メッセージの表示方向。")]
    Direction direction = Direction.LEFT;

    /// <summary>
    /// メッセージの表示方向。
    /// </summary>
    public Direction MessageDirection
    {
        get { return direction; }
        set
        {
            direction = value;

            Vector3 balloonScale = balloonRoot.localScale;

            // LEFT uses x scale 0.3 with side anchors at relative 0. Any other value uses -0.3,
            // mirroring the root, with anchors at 1; y and z are kept.
            switch (direction)
            {
                case Direction.LEFT:
                    {
                        balloonScale.x = 0.3f;
                        balloonWidget.leftAnchor.relative = 0;
                        balloonWidget.rightAnchor.relative = 0;
                    }
                    break;
                default:
                    {
                        balloonScale.x = -0.3f;
                        balloonWidget.leftAnchor.relative = 1;
                        balloonWidget.rightAnchor.relative = 1;
                    }
                    break;
            }

            balloonRoot.localScale = balloonScale;
        }
    }

    [SerializeField]
    Transform balloonRoot = null;

    [SerializeField]
    UIWidget balloonWidget = null;

    /// <summary>
    /// Indexed by line count minus one; counts past the end use the last entry.
    /// </summary>
    [SerializeField]
    int[] balloonHeights = new int[] { 35, 37, 53, 70 };

    [SerializeField]
    UILabel message = null;

    /// <summary>
    /// メッセージ。
    /// </summary>
    public string Message
    {
        get { return message.text; }
        set
        {
            // Null or empty hides the object and leaves the previous label text in place.
            if (string.IsNullOrEmpty(value))
            {
                // Empty or Null
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            message.text = value;

            // 表示しているテキストが改行している改行数を数える
            string[] lines = Regex.Split(value, "\n");

            // 改行数分吹き出しサイズを広げる為、higetのAbsoluteの値を調整する。
            int line = Mathf.Clamp(lines.Length, 1, balloonHeights.Length);
            // For "a\nb", two lines select 37, so the anchors become -37 and 37. Five lines with
            // four entries clamp to 70.
            Widget.bottomAnchor.absolute = -balloonHeights[line - 1];
            Widget.topAnchor.absolute = balloonHeights[line - 1];
        }
    }

    UIWidget widget;
    /// <summary>
    /// Looked up once from this GameObject and cached.
    /// </summary>
    public UIWidget Widget { get { if (widget == null) { widget = GetComponent<UIWidget>(); } return widget; } }
}
