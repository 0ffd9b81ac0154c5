/*
 * Shows research results as a list of item materials in a ring scroll view. show sorts the entries
 * by rarity, highest first, sets the scroll item count, fills the widgets currently laid out, then
 * resets the scroll position. As the view recycles widgets, the updateWidgetsEvt handler refills
 * them from the same sorted array. The OK button plays the close sound, runs the closed callback,
 * hides, and clears the callback.
 */
using Gui;

using Share;
using evrovel;
using evrovel.unity;

using System.Linq;

using UnityEngine;

/// <summary>
/// アイテム取得
/// </summary>
public class GUI_TownB_AlertGetItems : GUI_TownB_AlertContentBase {
    #region - SerializeField -

    [SerializeField]
    private UIButtonScale buttonScale;

    [SerializeField]
    private UILabel lbNameLabel;

    [SerializeField]
    private kgRingScrollView ringScrollView;

    /// <summary>
    /// The sorted copy that both fill loops index as start plus widget position. It is replaced on
    /// every show.
    /// </summary>
    private Pair<ItemMaterialParameterInformation, int>[] itemMaterials;
    private string numLayoutFormat;

    /// <summary>
    /// ウィンドウを閉じた後に実行されるイベント
    /// </summary>
    private System.Action closedEvt;

    /// <summary>
    /// A shared no-op default, so closedEvt is non-null before any show call.
    /// </summary>
    private static System.Action emptyEvt = delegate() { };

    /// <summary>Cleared by show; nothing reads it.</summary>
    private bool skipEvt;

    #endregion

    #region - CONSTRUCTOR -

    public GUI_TownB_AlertGetItems() {
        closedEvt = emptyEvt;
    }

    #endregion

    #region - UNITY_EVENT -

    void Awake() {
        // For example, a count of 3 becomes "×3個".
        numLayoutFormat = "×{0}個";
    }

    void Start() {
        observeEvt();
    }

    #endregion

    #region - Public -

    /// <summary>
    /// 表示前に呼びます。
    /// </summary>
    public void show( Pair<ItemMaterialParameterInformation, int>[] data, System.Action closedEvt ) {
        // レアリティで降順並び替えをしておきます
        this.itemMaterials = data.OrderByDescending( _ => (int)_.first.rarity ).ToArray();

        // Actionの初期化
        skipEvt = false;

        // 画面内の表示更新
        Title = "研究結果";
        lbNameLabel.text = "を獲得しました。";

        // The parameter has the same name as the field, so the field must be assigned through
        // this.
        this.closedEvt = closedEvt;

        // この画面を表示
        show();

        // スクロールビュー
        this.ringScrollView.ItemCount = this.itemMaterials.Length;

        var start = 0;
        UIWidget[] widgets;

        // 表示されているアイテムリストを取得
        ringScrollView.getAvailableWidget( out start, out widgets );

        // 各ビューに具体データをセットします
        for( int i = 0; i < widgets.Length; i++ ) {
            var widget = widgets[ i ];
            var index = i + start;

            // アイテムの表示情報アセット
            var itemIconView = widget.findComponentInChildren<GUI_TownB_ItemInfoViewS>( true );
            // Widget i shows entry start + i. For example, start 2 and i 0 display the
            // third-highest rarity entry.
            itemIconView.setItemMaterial( this.itemMaterials[ index ].first );

            // 個数表示
            var numLabel = widget.findComponentInChildren<UILabel>( false );
            numLabel.text = string.Format( this.numLayoutFormat, this.itemMaterials[ index ].second );
        }
    
        // 更新
        this.ringScrollView.updatePosition( 0f );

    }

    #endregion

    #region - Private -

    /// <summary>
    /// アクション
    /// </summary>
    private void observeEvt() {
        // 表示外になるスクロールビューが来たら呼ばれる
        // そのウィジェット側に新しいコンテンツが表示される
        ringScrollView.updateWidgetsEvt += ( comIndex, widgets ) => {
            // Repeats the fill from show for recycled widgets, with comIndex as the data index of
            // the first one.
            for( int i = 0; i < widgets.Length; i++ ) {
                var widget = widgets[ i ];
                var index = i + comIndex;

                // アイテムの表示情報アセット
                var itemIconView = widget.findComponentInChildren<GUI_TownB_ItemInfoViewS>( true );
                itemIconView.setItemMaterial( this.itemMaterials[ index ].first );

                // 個数表示
                var numLabel = widget.findComponentInChildren<UILabel>( false );
                numLabel.text = string.Format( this.numLayoutFormat, this.itemMaterials[ index ].second );
            }
        };

        // OK
        UIEventListener.Get( buttonScale.gameObject ).onClick += ( obj ) => {
            ShareAction.Instance.GameAction( Share.ACTION.CLOSE );
            if( this.closedEvt != null ) {
                // The callback runs before hide. It is cleared afterwards so it cannot run twice,
                // but unlike the guardian alert, hide runs on every tap.
                this.closedEvt();
            }
            hide();
            this.closedEvt = null;
        };
    }

    #endregion

}
