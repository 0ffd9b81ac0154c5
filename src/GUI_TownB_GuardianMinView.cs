/*
 * Shows guardians as small icons and marks entries in two guardian list screens.
 * GUI_TownB_GuardianMinView sets a slot image and an element icon from either guardian data type.
 * It can also shift its whole sprite stack to a new depth. The two list views extend
 * GUI_TownB_GuardianListView and let the base updateUi run first, then overlay labels on each
 * visible view. The defense view flags the guardian whose UID matches the captured selection. The
 * sell view keeps up to four picks in a list it shares with the caller, numbers their views in
 * pick order, and marks the rest as in use or locked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using evrovel.unity.linq;
using Share;

/// <summary>
/// 城BにあるガーディアンのリストのViewの一部を担当。
/// </summary>
#region GUI_TownB_GuardianMinView
public class GUI_TownB_GuardianMinView : MonoBehaviour
{
    /// <summary>
    /// The slot sprite shows the guardian's slot image and the element sprite shows its element
    /// type; both are inspector-assigned and must be set before any setter or Depth is used.
    /// </summary>
    [SerializeField]
    UISprite _slot;

    [SerializeField]
    UISprite _element;

    /// <summary>
    /// Viewの奥行を取得/設定。
    /// </summary>
    public int Depth
    {
        get
        {
            return GetComponent<UISprite>().depth;
        }
        set
        {
            // Shifts by the difference instead of assigning, so the two child sprites keep their
            // offset from the base; base 10, slot 12, set to 20 gives advance 10 and slot 22.
            UISprite baseSprite = GetComponent<UISprite>();
            int oldDepth = baseSprite.depth;
            int advance = value - oldDepth;
            baseSprite.depth += advance;
            this._slot.depth += advance;
            this._element.depth += advance;
        }
    }

    /// <summary>ガーディアンの設定。</summary>
    public void setGuardian( GuardianData data )
    {
        GUI_SpriteName spriteName = GUI_SpriteName.Instance;
        this._slot.spriteName = spriteName.GetGuardianSlotImage( data.No );
        this._element.spriteName = spriteName.GetElementType( data.Param.ElementType );
    }

    /// <summary>ガーディアンの設定。</summary>
    public void setGuardian( GuardianInformation info )
    {
        // A null info leaves the sprites as they were; the GuardianData overload has no such
        // check.
        if( info == null ) { return; }
        GUI_SpriteName name = GUI_SpriteName.Instance;
        this._slot.spriteName = name.GetGuardianSlotImage( info.id );
        this._element.spriteName = name.GetElementType( info.ElementType );
    }
}
#endregion GUI_TownB_GuardianMinView

#region GUI_TownB_SelectDefenseGuardianListView
public class GUI_TownB_SelectDefenseGuardianListView : GUI_TownB_GuardianListView {

    //派遣中のid。
    int ___m_usingId;

    public GUI_TownB_SelectDefenseGuardianListView( GUI_TownB_GuardianList.SelectDefenseInfo selectDefenseInfo ) {
        // The UID is read once here, so a later change of selection is not reflected until a new
        // view is built.
        ___m_usingId = selectDefenseInfo.selectingUid();
    }
    public override void updateUi( int funcType, GuardianData[] guardianDatas, GUI_TownB_GuardianSimpleView[] guardianViews ) {
        base.updateUi( funcType, guardianDatas, guardianViews );
        // Walks only the shorter of the two arrays; extra views or data are left untouched.
        for( int i = 0, iEnd = Mathf.Min( guardianDatas.Length, guardianViews.Length ); i < iEnd; ++i ) {
            GUI_TownB_GuardianSimpleView view = guardianViews[ i ];
            GuardianData data = guardianDatas[ i ];
            // Non-matching views are reset explicitly because views are reused and would otherwise
            // keep a stale label.
            if( this.___m_usingId == data.UID ) {
                view.showInfoLabelWithFrame( "使用中", Color.red, 120 );
                view.isNoNamed = true;
            } else {
                view.isNoNamed = false;
                view.hideInfoLabel();
            }
        }
    }
}
#endregion GUI_TownB_SelectDefenseGuardianListView

#region GUI_TownB_SelectSellGuardianListView
public class GUI_TownB_SelectSellGuardianListView : GUI_TownB_GuardianListView {

    /// <summary>
    /// Holds the caller's list reference, so adds and removals here are seen by the caller and vice
    /// versa.
    /// </summary>
    public List<GuardianData> _selectedDatas;

    /// <summary>
    /// Four slots aligned with _selectedDatas by index, each holding the view that currently shows
    /// that number, so later picks can be renumbered after a removal.
    /// </summary>
    GUI_TownB_GuardianSimpleView[] _selectedViews;

    /// <summary>
    /// UID of the current defense guardian, read once from ShareDefenseDB; that guardian cannot be
    /// picked for sale.
    /// </summary>
    int _useGuardianUid;

    public GUI_TownB_SelectSellGuardianListView( List<GuardianData> selectedDatas ) {
        this._selectedDatas = selectedDatas;
        this._selectedViews = new GUI_TownB_GuardianSimpleView[ 4 ];
        DefenseInformation inf = ShareDefenseDB.Instance.GetDefenseInfo();
        this._useGuardianUid = inf.GetGuardianUid();
    }

    public override void updateUi( int funcType, GuardianData[] datas, GUI_TownB_GuardianSimpleView[] view ) {
        base.updateUi( funcType, datas, view );
        this.updateUi( datas, view );
    }
    public void selectGuardian( GuardianData data, GUI_TownB_GuardianSimpleView view ) {
        // Toggles selection: an unpicked guardian is added only while fewer than four are picked;
        // a picked one is removed.
        int index = this._selectedDatas.IndexOf( data );
        if( index < 0 ) {
            if( this._selectedDatas.Count < 4 ) {
                this._selectedDatas.Add( data );
                updateUi( new [] { data }, new [] { view } );
            }
        } else {
            // Removal shifts later picks down, so the loop re-renders their views; removing B from
            // [A,B,C] makes C show 2 instead of 3.
            view.isNoNamed = true;
            _selectedDatas.RemoveAt( index );
            updateUi( new [] { data }, new [] { view } );
            for( int i = index; i < this._selectedDatas.Count; i++ ) {
                GuardianData d = this._selectedDatas[ i ];
                var v = this._selectedViews.FirstOrDefault( ( x ) => x != null && x.userdata == d );
                if( d != null && v != null ) {
                    updateUi( new []{ d }, new []{ v } );
                }
            }
        }
    }
    /// <summary>
    /// Numbers picked guardians and records their view; otherwise drops the view from the slot
    /// table and sets in-use or locked state with a CannotReason.
    /// </summary>
    void updateUi( GuardianData[] guardainDatas, GUI_TownB_GuardianSimpleView[] guardianView ) {
        for( int i = 0, iEnd = Mathf.Min( guardainDatas.Length, guardianView.Length ); i < iEnd; ++i ) {
            GUI_TownB_GuardianSimpleView view = guardianView[ i ];
            GuardianData data = guardainDatas[ i ];
            int index = this._selectedDatas.IndexOf( data );
            if( 0 <= index ) {
                // Index plus one, so the first pick shows 1.
                view.showInfoLabelWithFrame( "" + ( index + 1 ), 46 );
                view.isNoNamed = true;
                view.CannotReason = SELECT_ERROR.NONE;
                this._selectedViews[ index ] = view;
            } else {
                // The view no longer shows a pick, so its slot is cleared to keep the renumbering
                // loop from touching it.
                var ii = this._selectedViews.kgIndexOf( e => view == e );
                if( 0 <= ii ) {
                    this._selectedViews[ ii ] = null;
                }
                view.hideInfoLabel();
                view.CannotReason = SELECT_ERROR.NONE;
                view.isNoNamed = false;
                // In-use is checked before lock, so a guardian that is both shows the in-use label
                // with USED.
                if( this._useGuardianUid == data.UID ) {
                    view.isNoNamed = true;
                    view.showInfoLabelWithFrame( "使用中", Color.red, 92 );
                    view.CannotReason = SELECT_ERROR.USED;
                } else if( data.Param.IsLock ) {
                    view.isNoNamed = true;
                    view.showInfoLabel( "保護" );
                    view.CannotReason = SELECT_ERROR.LOCKED;
                }
            }
        }
    }
}
#endregion GUI_TownB_SelectSellGuardianListView
