/*
 * Shows a confirmation screen for evolving one troops unit. show checks with ShareCombine whether
 * the unit can evolve and opens this content through the controller. showing then rebuilds the
 * left (current) and right (evolved) unit panels, the grid of required material icons and the gold
 * cost. A click on _motteYukuBtn either sends EvolutionAsync or shows an alert chosen from the
 * _canEvo state stored by show. On success, the evolution effect plays with taps disabled, and the
 * controller then goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Gui;

/// <summary>
/// 武将進化素材確認
/// </summary>
[GUI_TownB_ContentsAttribute("GUI/Contents/ConfirmTroopsEvolutionMaterial")]
public class GUI_TownB_ConfirmTroopsEvolutionMaterial : GUI_TownB_Contents
{
    /// <summary>
    /// Prefabs and the parent sprite used to build the unit and material views, set in the
    /// inspector. itemViewMergin is the gap in pixels between material icons, used both across and
    /// down.
    /// </summary>
    [Serializable]
    private class Setup
    {
        // ユニットの簡易表示
        public GUI_TownB_UnitSimpleView _unitPrefab;

        // アイテム簡易表示（ベース？）
        public UISprite _itemSimpleViewNoText;

        // 背景
        public UISprite _bgItemViews;

        // アイテムビュー間マージン
        public int itemViewMergin = 2;
    }

    [SerializeField] private Setup _setup;
    [SerializeField] private GUI_TownB_TroopsSimpleStatus _leftUnit;
    [SerializeField] private GUI_TownB_TroopsSimpleStatus _rightUnit;
    [SerializeField] private UILabel _price;
    [SerializeField] private UIButton _motteYukuBtn;

    /// <summary>
    /// One view per entry of the evolution material array, at the same index; stays null until the
    /// first refresh.
    /// </summary>
    GUI_TownB_ItemInfoViewS[] _itemSimpleViews;
    Share.TroopsData _baseData;
    Share.TroopsInformation _evoTroopsInfo;

    /// <summary>
    /// Filled in by show and not checked again on click, so the button acts on the state from when
    /// the screen was opened.
    /// </summary>
    Share.EVOLUTION_TROOPS_STATE _canEvo;

    /// <summary>
    /// 進化素材確認
    /// </summary>
    /// <param name="data"></param>
    public void show(Share.TroopsData data)
    {
        // Stored before the check, so _baseData changes even when the screen is then refused.
        _baseData = data;

        // 進化できるかチェック
        _canEvo = ShareCombine.Instance.CheckCanEvolutionTroops(data);
        
        // Only NO_EVOLUTION stops here; the LACK_* states still open the screen so the click
        // handler can tell the player what is missing.
        if (_canEvo == Share.EVOLUTION_TROOPS_STATE.NO_EVOLUTION)
        {
            Debug.LogError("進化限界なので、確認画面の表示ができません。");
            return;
        }

        controller.Open<GUI_TownB_ConfirmTroopsEvolutionMaterial>();
    }

    /// <summary>
    /// Runs once per instance: refreshUI relies on both unit panels having been given their prefab
    /// here, and the click handlers must be added only once.
    /// </summary>
    void Awake()
    {
        // 必要素材表示
        setupSimpleStateViews();

        // イベントを監視
        observeEvt();
    }

    /// <summary>
    /// Gold is shown whenever the content becomes active, so the player can compare it with the
    /// price label.
    /// </summary>
    void OnEnable()
    {
        // 所持金表示
        _side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.gold);
    }

    void OnDisable()
    {
        // 所持金非表示
        _side.hide();
    }

    /// <summary>
    /// Called from preShow each time the content is about to be displayed, so all data is read
    /// again on every display.
    /// </summary>
    protected override void showing()
    {
        refreshUI();
    }

    /// <summary>
    /// UIの更新
    /// </summary>
    void refreshUI()
    {
        // Looked up by the base unit's TroopsNo, so show must have set _baseData before any
        // refresh.
        _evoTroopsInfo = ShareTroopsDB.Instance.GetEvolutionTroopsInfo(_baseData.TroopsNo);

        var weapon = _baseData.WeaponPara;

        _leftUnit.setTroopsData(_baseData, weapon);
        // The evolved preview keeps the current skill level and is given the same weapon as the
        // left panel.
        _rightUnit.setEvolutionTroopsInfo(_evoTroopsInfo, _baseData.SkillLevel, weapon);

        // 進化用素材配列
        Share.ItemMaterialParameterInformation[] evoMats = _evoTroopsInfo.GetEvolutionMaterials();

        // 進化用素材のビュー作成
        setupItemSimpleViews(evoMats.Length);

        // Owned counts are fetched once per distinct material number, so repeated entries in
        // evoMats share one stock.
        ShareItemDB itemDB = ShareItemDB.Instance;

        // 重複のない素材データ
        var materialDatas = evoMats
            .Select(im => im.no)
            .Distinct()
            .Select(no => itemDB.GetEvolutionMaterialStoreByNo(no));

        // 所持数のDictionary
        var haveNums = materialDatas.ToDictionary(v => v.ItemNo, v => v.Count);

        // コピー作成
        var instantiateHaveNums = new Dictionary<int, int>(haveNums);

        // Each entry claims one unit from a copy of the stock. Example: evoMats [A, A, B] with one
        // A and no B owned gives A → in use (count goes to 0), the second A → not in use, and B →
        // not in use.
        for (int i = 0; i < evoMats.Length; i++)
        {
            var v = _itemSimpleViews[i];
            var im = evoMats[i];
            // Every view shows the full owned count from haveNums, not the count left after
            // earlier entries.
            v.setItemMaterial(im, haveNums[im.no]);    // 数だけビューの更新

            int newValue = instantiateHaveNums[im.no];  // Dictionaryから現在の数を取得
            v.isUsing = (0 < newValue);  // 数が0を超えているか let:所持してます

            // The count may go below zero once the stock is used up; only whether it is above zero
            // matters.
            newValue--;     // 数を減らす
            instantiateHaveNums[im.no] = newValue;   // Dictionaryに格納
        }

        int gold = _evoTroopsInfo.Detail.EvolutionCost;

        // The format groups thousands and prints zero as "0"; for example, 12500 becomes "12,500".
        _price.text = gold.ToString("#,###0");

        Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
        // Strictly less than: gold equal to the cost counts as enough. This only sets the colour;
        // the button goes by _canEvo.
        bool isLack = (playerData.gold < gold);

        var priceColor = isLack
                         ? Gui.Pallet.NGFontColor
                         : Gui.Pallet.FontColor;

        _price.color = priceColor;
    }


    /// <summary>
    /// シンプル状態表示のセットアップ
    /// </summary>
    void setupSimpleStateViews()
    {
        _leftUnit.init(_setup._unitPrefab);
        _rightUnit.init(_setup._unitPrefab);
    }

    /// <summary>
    /// アイテムシンプル表示のセットアップ
    /// </summary>
    /// <param name="num"></param>
    void setupItemSimpleViews(int num)
    {
        // 数が同じならスルー
        if (_itemSimpleViews != null && (_itemSimpleViews.Length == num)) return;

        // Reached on the first call or when the material count changes; with the same count, the
        // existing views are reused as they are.
        evrovel.unity.Utils.DestroyAllChildren(_setup._bgItemViews);

        _itemSimpleViews = new GUI_TownB_ItemInfoViewS[num];

        // Lays out up to two columns of three. For example, with num = 2 both items sit in one
        // column, moved up by half a step so they are centred. With num = 5, items 0–2 form a
        // centred left column and items 3–4 fill the top two rows of the right column.
        for (int i = 0; i < num; i++)
        {
            // ベースのアイテム表示を複製
            var itemView = NGUITools.AddChild(_setup._bgItemViews.gameObject, _setup._itemSimpleViewNoText.gameObject)
                                    .GetComponent<UISprite>();

            // Names are numbered from 1, for example the base name followed by "1" for the first
            // view.
            itemView.name = _setup._itemSimpleViewNoText.name + (i + 1);

            var v = itemView.GetComponentInChildren<GUI_TownB_ItemInfoViewS>();

            v.setDepth(10);

            var pos = itemView.transform.localPosition;

            int modI = i % 3;  // 余り

            pos.y -= (itemView.height * modI) + (_setup.itemViewMergin * modI);

            int countY = (3 < num) ? 2 : num - 1;　// 二列目は2個まで、それ以外を表示する場合は端っこを合わせるように 
            // 3個のとき：2個 4個以上の時：2個 2個の時：1個　1個の時：0個

            pos.y += ((itemView.height + _setup.itemViewMergin) / 2f) * countY;  // 真ん中くらいまで持ってくる

            // 4個以上
            if (3 < num)
            {
                // 左
                if (i < 3)
                {
                    pos.x -= (itemView.width + _setup.itemViewMergin) / 2f;
                }
                // 右
                else
                {
                    pos.x += (itemView.width + _setup.itemViewMergin) / 2f;
                }
            }

            itemView.transform.localPosition = pos;

            _itemSimpleViews[i] = v;
        }
    }

    /// <summary>
    /// The status content is fetched once here and captured by both long-press handlers.
    /// </summary>
    void observeEvt()
    {
        ShareAction action = ShareAction.Instance;
        GUI_TownB_TroopsStatus ts = controller.getContents<GUI_TownB_TroopsStatus>();

        // The unit comes from the view's userdata; an 'as' cast gives null if it isn't a
        // TroopsData.
        _leftUnit.unitView.onLongPressed += _ =>
        {
            action.GameAction(Share.ACTION.LONG_PRESS);
            ts.Show(_.userdata as Share.TroopsData, true, GUI_TownB_TroopsStatus.LeaderEffect.none);
        };
        _rightUnit.unitView.onLongPressed += _ =>
        {
            // 重複してステータス画面表示が起こるバグを修正
            if (_rightUnit._effectPlayed == true) return;
            
            action.GameAction(Share.ACTION.LONG_PRESS);
            ts.Show(_.userdata as Share.TroopsData, true, GUI_TownB_TroopsStatus.LeaderEffect.none);
        };

        UIEventListener.Get(_motteYukuBtn.gameObject).onClick += _ =>
        {
            // Only EVOLUTION starts the request; every other state plays the tap sound and may
            // show an alert.
            switch (_canEvo)
            {
                case Share.EVOLUTION_TROOPS_STATE.EVOLUTION:
                    evolution();
                    break;
                default:
                    ShareAction.Instance.GameAction(Share.ACTION.TAP);

                    GUI_TownB_AlertWindowEx.Contents context = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents;
                    var messageBuilder = new StringBuilder();

                    // States not listed here get the tap sound but no alert.
                    switch (_canEvo)
                    {
                        case Share.EVOLUTION_TROOPS_STATE.LACK_MATERIAL:
                            messageBuilder.AppendLine("進化合成に必要な");
                            messageBuilder.AppendLine("素材が不足しているため");
                            messageBuilder.Append("進化させることができません。");

                            context.alertBasicC.show("素材が足りません", messageBuilder.ToString());
                            break;
                        case Share.EVOLUTION_TROOPS_STATE.LACK_LEVEL:
                            messageBuilder.AppendLine("武将を進化させるためには");
                            messageBuilder.Append("レベルを最大にする必要があります。");

                            context.alertBasicC.show("レベルが足りません", messageBuilder.ToString());
                            break;
                        case Share.EVOLUTION_TROOPS_STATE.LACK_GOLD:
                            // Lack of gold uses the alert's own showLackGold instead of a text
                            // built here.
                            context.alertBasicC.showLackGold("進化合成", "進化させることができません。");
                            break;
                    }
                    break;
            }
        };
    }

    /// <summary>
    /// 進化
    /// </summary>
    void evolution()
    {
        // 通信開始
        GUI_ServerCommunicate.Instance.show = true;

        // 武将進化
        ShareCombine.Instance.EvolutionAsync(
            _baseData,
            _evoTroopsInfo,
            (data, barracksCode, errorCode) =>
            {
                // 通信終了
                GUI_ServerCommunicate.Instance.show = false;

                // エラー処理共通
                if ((barracksCode != Share.SERVER_BARRACKS_CODE.SUCCESS)
                    || (errorCode != Share.SERVER_CODE.SUCCESS))
                {
                    ShareAction.Instance.GameAction(Share.ACTION.TAP);

                    var alert = SingletonBase<GUI_TownB_AlertWindowEx>
                               .Instance.realContents.alertBasicC;

                    alert.showServerCommonError((int) barracksCode, errorCode);

                    return;
                }

                // If the base unit's UID is among the home-back troops, that data set is refreshed
                // so it reflects the evolved unit.
                if (ShareTroopsDB.Instance.IsExistHomeBackTroops(_baseData.UID))
                {
                    SingletonBase<HomeBackContents>.Instance.updateTroopsDataSet();
                }
                
                // 進化演出
                showEvolution(data);

                return;
            });
    }

    /// <summary>
    /// 進化演出
    /// </summary>
    /// <param name="data"></param>
    void showEvolution(Share.TroopsData data)
    {
        // 演出を再生中に進化素材確認ウィンドウの戻るボタンが反応する不具合を修正
        setEnableBtEvent(false);

        // 確定ボタンのタップ音
        ShareAction.Instance.GameAction(Share.ACTION.START, "Troops");

        // Number, rarity and character ID of the evolved unit are what GachaOpen.Play is given.
        int troopsNo = data.TroopsNo;
        Share.RARITY rarity = data.PLVMaster.Rarity;
        string charaID = data.PLVMaster.charaID;

        // ガチャ武将演出の制御クラスのインスタンス
        if (SingletonMonoBehaviour<GachaOpen>.Instance == null)
        {
            // なければロードして生成
            var gachaOpenObj = Resources.Load("Gacha/GachaOpen");
            // Loaded from Resources only when no GachaOpen singleton exists; the Play call below
            // reads the singleton again.
            GameObject.Instantiate(gachaOpenObj);
        }

        // 演出中はBackObserve非アクティブ
        BackObserver.config.enabled = false;

        // ガチャ武将演出
        SingletonMonoBehaviour<GachaOpen>.Instance.Play(troopsNo, rarity, charaID, null, () =>
        {
            // 演出終了したらBackObserveアクティブ
            BackObserver.config.enabled = true;

            // Undoes showEvolution's setup in reverse: back observer, then the colliders, then
            // leaving this screen with controller.Back(true).
            setEnableBtEvent(true);

            // 一つ前に戻る
            controller.Back(true);
        });
    }

    /// <summary>
    /// イベント機能の有効無効を切り替える
    /// </summary>
    /// <param name="valid"></param>
    void setEnableBtEvent(bool valid)
    {
        // 進化ボタンの有効
        _motteYukuBtn.collider.enabled = valid;

        // ナビゲーションの有効
        GUI_TownB_Navigate navi = controller.navigatContents;

        // Turning off these colliders stops taps and long presses on the navigation and on both
        // unit views; each false call must be followed by a true call.
        navi.topMenuButton.collider.enabled = valid;
        navi.backButton.collider.enabled = valid;

        // 左と右の武将
        _leftUnit.unitView.collider.enabled = valid;
        _rightUnit.unitView.collider.enabled = valid;
    }

    public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
    {
        var window = GetComponent<UIWidget>();

        // The window follows MainFrame on all four sides.
        window.leftAnchor.target = layout.MainFrame;
        window.rightAnchor.target = layout.MainFrame;
        window.bottomAnchor.target = layout.MainFrame;
        window.topAnchor.target = layout.MainFrame;

        window = _motteYukuBtn.GetComponent<UIWidget>();

        // The button follows SideFrame horizontally only; its top and bottom anchors are left as
        // they are.
        window.leftAnchor.target = layout.SideFrame;
        window.rightAnchor.target = layout.SideFrame;
    }
}
