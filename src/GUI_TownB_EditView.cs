/*
 * Base for views that replace each other by sliding. Swap fades one view out and the other in,
 * both in the same direction. It can turn off Root input until the incoming view finishes fading
 * in, then runs the callback. The outgoing fadeout gets no callback, so only the incoming fade
 * decides when the swap is done.
 */
using System;
using Gui;

/// <summary>
/// 入れ替えて表示するビュー
/// </summary>
public abstract class GUI_TownB_EditView
{
    public abstract void fadeout(GUI_TownB_EditView.Direction shiftDir, Action callback = null);

    public abstract void fadein(Direction fwdDir, Action callback = null);

    public static void Swap(GUI_TownB_EditView away, GUI_TownB_EditView come, Direction segmentShiftDirect, bool blockInteraction = true, Action callback = null)
    {
        bool _blockInteraction = blockInteraction;
        Action _callback = callback;

        if (_blockInteraction)
        {
            Root.Instance.isInputEnabled = false;
        }

        away.fadeout(segmentShiftDirect);

        come.fadein(segmentShiftDirect, () =>
        {
            if (_blockInteraction)
            {
                Root.Instance.isInputEnabled = true;
            }

            if (_callback != null)
            {
                _callback();
            }
        });
    }

    public enum Direction
    {
        left,
        right,
    }
}
