/*
 * Screen for changing a troop's weapon, showing the equipped weapon, a candidate slot and a troop
 * detail view. show stores the TroopsData and opens the screen through the controller, and showing
 * resets the slots from it. Tapping the candidate slot opens GUI_TownB_ItemList, and selectWeapon
 * fills the slot with a choice and goes back. Equip and unequip pass through alerts and
 * asynchronous server calls; on success isDirtyTroopsDataSet records a changed home-back troop so
 * OnDisable can ask HomeBackContents to refresh. The two item views are created once in Awake and
 * trade roles after each equip animation.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using Share;

[GUI_TownB_Contents("GUI/Contents/EquipmentWeapon")]
public class GUI_TownB_EquipmentWeapon : GUI_TownB_Contents
{
    [SerializeField]
    GUI_TownB_DetailTroopsView _detailTroopsView;
    [SerializeField]
    GUI_TownB_ItemSimpleView _itemViewPrefab;
    [SerializeField]
    UISprite equippedWeaponRoot;
    [SerializeField]
    UISprite _toEquipWeaponRoot;
    [SerializeField]
    UILabel _unEquipIndicator;
    [SerializeField]
    UILabel NoWeaponLabel;
    [SerializeField]
    UIWidget NoWeaponPanel;
    [SerializeField]
    UIButton UnEquipButton;
    [SerializeField]
    UIButton EquipButton;

    /// <summary>
    /// The troop being edited; showing and every button handler read it, so show must assign it
    /// before the screen opens.
    /// </summary>
    TroopsData Troops;
    // 選択中のアイテムの画像
    GUI_TownB_ItemSimpleView _currentWeaponView;
    // 装備する武具画像
    GUI_TownB_ItemSimpleView _equipWeaponView;
    Color defaultBadgeColor;

    /// <summary>
    /// Set after a successful equip or unequip of a troop that ShareTroopsDB reports as a home-back
    /// troop; cleared in OnEnable and acted on in OnDisable.
    /// </summary>
    bool isDirtyTroopsDataSet = false;

    public UISprite EquipWeaponRoot
    {
        get
        {
            return _toEquipWeaponRoot;
        }
    }
    public UIButton EquipWeaponButton
    {
        get
        {
            return EquipButton;
        }
    }


    public void show(TroopsData Troops)
    {
        this.Troops = Troops;
        controller.Open<GUI_TownB_EquipmentWeapon>();
    }

    /// <summary>
    /// 装備する武具が選択された場合にコールされる
    /// </summary>
    /// <param name="weapon"></param>
    public void selectWeapon(WeaponParameterInformation weapon)
    {
        // A null weapon clears userdata as well as hiding the slot, which is how EquipWeaponProc
        // later recognises that no candidate is selected.
        if (weapon != null)
        {
            _equipWeaponView.show(true);
            _equipWeaponView.setWeapon(weapon);

            NoWeaponLabel.gameObject.SetActive(false);
        }
        else
        {
            _equipWeaponView.userdata = null;
            _equipWeaponView.hide();

            NoWeaponLabel.gameObject.SetActive(true);
        }

        // The detail view previews the troop with the candidate weapon (or none) before
        // controller.Back(false) leaves the picker.
        _detailTroopsView.setTroopsData(Troops, weapon);
        controller.Back(false);
    }

    public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel owner)
    {
        // All four sides follow MainFrame, while the no-weapon panel only follows it horizontally.
        UIWidget widget = GetComponent<UIWidget>();
        widget.leftAnchor.target = layout.MainFrame;
        widget.rightAnchor.target = layout.MainFrame;
        widget.bottomAnchor.target = layout.MainFrame;
        widget.topAnchor.target = layout.MainFrame;

        // 装備中の武具がないテキストの位置をリストと合わせる
        NoWeaponPanel.leftAnchor.target = layout.MainFrame;
        NoWeaponPanel.rightAnchor.target = layout.MainFrame;
    }

    void Awake()
    {
        setupItemView();
    }

    /// <summary>
    /// 画面の横幅以上の場合は縮小する
    /// </summary>
    IEnumerator Start()
    {
        // Scales the screen down to fit: a 1200-wide widget on a 960-wide background gets scale
        // 0.8.
        int screenSize = controller.layout.background.width;

        UIWidget widget = this.GetComponent<UIWidget>();
        if (widget.width >= screenSize) {

            float tmpBaseScale = (float)screenSize / (float)widget.width;
            this.transform.localScale = new Vector3(tmpBaseScale, tmpBaseScale, 1f);
            yield return null;

            // After one frame the anchor targets are cleared, leaving the widget at its scaled
            // size instead of following MainFrame.
            widget.topAnchor.target = null;
            widget.leftAnchor.target = null;
            widget.rightAnchor.target = null;
            widget.bottomAnchor.target = null;
        }
    }

    void OnEnable()
    {
        // Clearing the flag here limits the refresh in OnDisable to changes made during this
        // visit.
        isDirtyTroopsDataSet = false;
    }

    void OnDisable()
    {
        // The home-back refresh runs once per close, however many equips or unequips happened.
        if (isDirtyTroopsDataSet)
        {
            Gui.HomeBackContents.Instance.updateTroopsDataSet();
        }

        _unEquipIndicator.gameObject.SetActive(false);
        // The candidate slot is hidden but its userdata is kept; showing clears it on the next
        // open.
        _equipWeaponView.hide();
    }

    protected override void showing()
    {
        _unEquipIndicator.gameObject.SetActive(false);
        _detailTroopsView.setTroopsData(Troops);

        NoWeaponLabel.gameObject.SetActive(true);

        // A WeaponId of 0 is treated the same as having no weapon.
        if (Troops.WeaponPara != null && Troops.WeaponPara.WeaponId != 0)
        {
            _currentWeaponView.setWeapon(Troops.WeaponPara);
            _currentWeaponView.show(true);
        }
        else
        {
            _currentWeaponView.hide();
        }

        // Clearing userdata forces a fresh selection before Equip will do anything.
        _equipWeaponView.userdata = null;
        _equipWeaponView.hide();
    }

    /// <summary>
    /// 武具画像の初期設定
    /// </summary>
    void setupItemView()
    {
        // 現在の装備している武具を表示するスロット
        evrovel.unity.Utils.DestroyAllChildren(equippedWeaponRoot);
        // 装備する武具を表示するスロット
        evrovel.unity.Utils.DestroyAllChildren(_toEquipWeaponRoot);

        // 現在の装備している武具の表示
        _currentWeaponView = NGUITools.AddChild(equippedWeaponRoot.gameObject, _itemViewPrefab.gameObject).GetComponent<GUI_TownB_ItemSimpleView>();
        _currentWeaponView.name = _itemViewPrefab.name;
        _currentWeaponView.addDepth(10);

        // 待機中の武具の表示
        _equipWeaponView = NGUITools.AddChild(_toEquipWeaponRoot.gameObject, _itemViewPrefab.gameObject).GetComponent<GUI_TownB_ItemSimpleView>();
        _equipWeaponView.name = _itemViewPrefab.name;
        _equipWeaponView.addDepth(10);

        // setupItemView runs only from Awake, so these handlers are registered once per instance.
        observeEvt();
    }

    void observeEvt()
    {
        var action = ShareAction.Action;

        _detailTroopsView.longPressedEvt += (troops) =>
        {
            action.GameAction(ACTION.LONG_PRESS);
            // A long press on the detail view opens the status screen for that troop.
            controller.getContents<GUI_TownB_TroopsStatus>().Show(troops, true, GUI_TownB_TroopsStatus.LeaderEffect.none);
        };

        #region 武具の変更ボタンのイベント

        // 武具変更
        UIEventListener.Get(EquipWeaponRoot.gameObject).onClick += (go) =>
        {
            action.GameAction(ACTION.TAP);
            var window = controller.getContents<GUI_TownB_ItemList>();
            // The candidate slot itself acts as the button that opens the item list for choosing a
            // weapon for Troops.
            window.showSelectEquipment(Troops);
        };

        // 武具をはずす
        UIEventListener.Get(UnEquipButton.gameObject).onClick += (go) =>
        {
            unEquipWeaponProc();
        };

        // 武具を装備する
        UIEventListener.Get(EquipButton.gameObject).onClick += (go) =>
        {
            EquipWeaponProc();
        };

        #endregion
    }

    /// <summary>
    /// 装備の解除処理
    /// </summary>
    void unEquipWeaponProc()
    {
        // Checks run in order: no equipped weapon, then a full inventory (the removed weapon goes
        // back to the item list), and only then the confirmation whose OK button starts the server
        // call.
        GUI_TownB_AlertWindowEx.Contents contents = GUI_TownB_AlertWindowEx.Instance.realContents;

        //装備を解除できるかチェックする
        if (Troops.WeaponPara == null)
        {
            //装備できない    
            GUI_TownB_AlertBasic alertWindow = contents.alertBasicC;
            alertWindow.show("武具を装備していません", "武具を装備していないため\nはずすことはできません。");
            return;
        }

        // 持ち物溢れのチェック
        if (ShareItemDB.ItemDB.IsStoreOverItemData())
        {
            GUI_TownB_AlertItemDataOver alertWindow = contents.alertItemDataOver;
            alertWindow.showAlert(true);
            return;
        }

        // 確認ウィンドウの表示
        GUI_TownB_AlertConfirmBasic alert = contents.alertConfirmBasic;
        alert.IsNoActionAtBack = true;
        alert.show("装備解除の確認",
                    "装備中の武具をはずしますか？\n\n" +
                    "はずした武具はアイテム一覧に戻ります。",
                    "はずす",
                    "やめる",
                    () =>
                    {
                        // サーバ通信開始
                        GUI_ServerCommunicate.Instance.show = true;
                        // 装備の解除処理
                        ShareCombine.Instance.UnEquipWeaponAsync(Troops, (serverBarracksCode, serverCode) =>
                        {
                            //通信終了
                            GUI_ServerCommunicate.Instance.show = false;

                            // A non-NONE value in either code counts as failure; the slots are
                            // left as they were and the common server error is shown.
                            if(serverBarracksCode != SERVER_BARRACKS_CODE.NONE || serverCode != SERVER_CODE.NONE)
                            {
                                ShareAction.Action.GameAction(ACTION.TAP);
                                contents.alertBasicC.showServerCommonError((int)serverBarracksCode, serverCode);
                                return;
                            }

                            // On success the detail view shows the troop with the current
                            // candidate (null if none), the equipped slot is hidden, and the
                            // removed indicator is shown.
                            ShareAction.Action.GameAction(ACTION.OK);
                            //武具詳細ビューの差し替え
                            _detailTroopsView.setTroopsData(Troops, _equipWeaponView.userdata as WeaponParameterInformation);
                            _currentWeaponView.hide(); // カレント装備武具の非表示
                            //装備を解除した表示
                            StartCoroutine(showUnEquipIndicator());

                            // Only home-back troops mark the set dirty; other troops need no
                            // refresh on close.
                            if (ShareTroopsDB.Instance.IsExistHomeBackTroops(Troops.UID))
                            {
                                isDirtyTroopsDataSet = true;
                            }
                        });
                    });
    }

    /// <summary>
    /// The indicator stays fully visible for 3 s, then its alpha falls linearly over 0.5 s: after
    /// 0.25 s of fading it is 0.5. The loop ends once the value reaches zero, and the label is then
    /// deactivated.
    /// </summary>
    IEnumerator showUnEquipIndicator()
    {
        _unEquipIndicator.alpha = 1.0f;
        _unEquipIndicator.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        float currentTime = 1.0f;
        float fadeTime = 0.5f;
        float currentFadeTime = 0.0f;
        while (currentTime > 0.0f)
        {
            currentTime = 1.0f - (currentFadeTime / fadeTime);
            _unEquipIndicator.alpha = currentTime;
            currentFadeTime += Time.deltaTime;
            yield return null;
        }
        _unEquipIndicator.gameObject.SetActive(false);

    }

    void EquipWeaponProc()
    {
        //装備する武具が選択されているかチェック
        GUI_TownB_AlertWindowEx.Contents contents = GUI_TownB_AlertWindowEx.Instance.realContents;

        // userdata is null when nothing was chosen, since showing, selectWeapon(null) and the end
        // of the equip animation all clear it.
        if (_equipWeaponView.userdata == null)
        {
            //装備する武具が選択されていない
            ShareAction.Action.GameAction(ACTION.TAP);
            contents.alertBasicC.show("武具を選択してください", "装備する武具が選択されていません。\n" +
                                                            "武具を選択してから\n" +
                                                            "「装備する」をタップしてください。");
            return;
        }

        // A nonzero WeaponNo means a weapon is already equipped and will be returned to the item
        // list, so the inventory check and confirmation apply; with 0 the equip is sent at once.
        if (Troops.WeaponNo != 0)
        {
            // 持ち物溢れのチェック
            if (ShareItemDB.ItemDB.IsStoreOverItemData())
            {
                GUI_TownB_AlertItemDataOver alertWindow = contents.alertItemDataOver;
                alertWindow.showAlert(true);
                return;
            }

            ShareAction.Action.GameAction(ACTION.TAP);

            // 確認ウィンドウの表示
            string title = "装備変更の確認";
            var sb = new StringBuilder();
            sb.AppendLine("装備中の武具をはずして");
            sb.AppendLine("新しい武具を装備しますか？");
            sb.Append("はずした武具はアイテム一覧に戻ります。");
            string ok = "装備する";
            string cancel = "やめる";
            contents.alertConfirmBasic.IsNoActionAtBack = true;
            contents.alertConfirmBasic.show(title, sb.ToString(), ok, cancel, () => onEquipWeapon());
        }
        else
        {
            onEquipWeapon();
        }
    }

    void onEquipWeapon()
    {
        //通信開始
        GUI_ServerCommunicate.Instance.show = true;
        //装備するwindow上で選択されている武具データ
        var weapon = _equipWeaponView.userdata as WeaponParameterInformation;

        // The candidate's userdata is sent as the new weapon; on an error the slots stay unchanged
        // and the common server error is shown.
        ShareCombine.Instance.EquipWeaponAsync(Troops, weapon, (serverBarracksCode, serverCode) => {
            //通信終了
            GUI_ServerCommunicate.Instance.show = false;

            if (serverBarracksCode != SERVER_BARRACKS_CODE.NONE || serverCode != SERVER_CODE.NONE)
            {
                ShareAction.Action.GameAction(ACTION.TAP);
                GUI_TownB_AlertBasic alertWindow = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                alertWindow.showServerCommonError((int)serverBarracksCode, serverCode);
                return;
            }

            if (ShareTroopsDB.Instance.IsExistHomeBackTroops(Troops.UID))
            {
                isDirtyTroopsDataSet = true;
            }

            // The animation runs only after the server has accepted the equip and the dirty flag
            // is set.
            showEquipWeaponAnimation();
        });
    }

    /// <summary>
    /// Moves the candidate view into the equipped slot. Input is blocked, and its depth is raised
    /// by 1000 to draw above other widgets. Reparenting keeps its world position, so tweening its
    /// local position to zero over 1 s slides it from the candidate slot onto the equipped one.
    /// </summary>
    void showEquipWeaponAnimation()
    {
        ShareAction.Action.GameAction(ACTION.OK);

        Gui.Root.Instance.isInputEnabled = false;

        // _equipWeaponViewのdepthを一時的にあげておく
        _equipWeaponView.addDepthWithFont(1000);
        // The no-weapon label is shown because the candidate slot will be empty once the views
        // swap.
        NoWeaponLabel.gameObject.SetActive(true);

        // WeaponWindowをcurrentの親に変更
        _equipWeaponView.transform.parent = equippedWeaponRoot.transform;

        Gui.Root.Instance.isInputEnabled = false;

        iTween.MoveTo(_equipWeaponView.gameObject, iTween.Hash(
            "x", 0,
            "y", 0,
            "z", 0,
            "isLocal", true,
            "time", 1.0f,
            "oncomplete",
            new System.Action(() =>
            {
                Gui.Root.Instance.isInputEnabled = true;

                // _equipWeaponViewのdepthを戻す
                _equipWeaponView.addDepthWithFont(-1000);
                    // WeaponWindowを親を戻す
                    GUI_TownB_ItemSimpleView tmp = _currentWeaponView;
                // The views trade roles: the moved one becomes the equipped view, and the old
                // equipped view goes back under the candidate root hidden, at zero position, with
                // userdata cleared.
                _currentWeaponView = _equipWeaponView;
                _equipWeaponView = tmp;
                _equipWeaponView.gameObject.SetActive(false);
                _equipWeaponView.transform.parent = _toEquipWeaponRoot.transform;
                _equipWeaponView.transform.localPosition = Vector3.zero;
                _equipWeaponView.userdata = null;

                Gui.Root.Instance.isInputEnabled = true;
                _unEquipIndicator.gameObject.SetActive(false);
                // The detail view is refreshed with Troops alone, since no candidate remains.
                _detailTroopsView.setTroopsData(Troops);
            })));
    }
}
