/*
 * Shows one defence line from a PvP history entry: title and result, growth rate, either five
 * troop slots or a guardian icon, battle statistics, special skills used and a leader ribbon.
 * Awake builds the troop views and the guardian view from templates. Start attaches long-press
 * handlers that open troop or guardian status screens, then rescales the content. set fills
 * everything from the data and relies on the views built in Awake, and the long-press handlers
 * read the data stored by the latest set call.
 */
using evrovel.unity;
using Share;
using System;
using System.Collections;
using UnityEngine;

namespace Gui.pvp.detail {
    public class DefenseDetail : MonoBehaviour {
        [SerializeField] UIWidget _base;
        [SerializeField] int _defenseNum;

        [SerializeField] UIWidget _root;
        [SerializeField] UILabel _titleLabel;
        [SerializeField] UILabel _resultLabel;
        [SerializeField] UIWidget _bg;
        [SerializeField] UIWidget _contentBg;
        [SerializeField] Transform _contentBase;
        [SerializeField] Transform _headBase;
        [SerializeField] UISprite _headSprite;
        [SerializeField] UIGrid _troopsUiGrid;
        [SerializeField] GUI_TownB_UnitSimpleView _troopsView;
        [SerializeField] GUI_TownB_GuardianSimpleView _guardianView;
        [SerializeField] UILabel _growthRateLabel;
        [SerializeField] BattleInfo _battleInfo;
        [SerializeField] UIGrid _spInfoGrid;
        [SerializeField] UILabel _noSpLabel;
        [SerializeField] UsedSpInfo[] _spInfos;
        /// <summary>
        /// Result label colours, chosen by the result flag passed to set.
        /// </summary>
        [SerializeField] Color32 _successColor = new Color32(255, 128, 0, 255);
        [SerializeField] Color32 _failColor = new Color32(218, 0, 218, 255);


        /// <summary>
        /// Five troop slot views built in setupSimpleViews; set and the long-press handlers index
        /// them 0 to 4.
        /// </summary>
        private GUI_TownB_UnitSimpleView[] _troopsViews;
        /// <summary>
        /// A single guardian view instance, created under the head sprite.
        /// </summary>
        private GUI_TownB_GuardianSimpleView _guardianViews;
        private UIWidget _UIWidget;
        /// <summary>
        /// Kept from the latest set call so the long-press handlers can compare a slot with its
        /// leader index.
        /// </summary>
        private PvpHistoryData.DefenseData _defenseData;

        public BattleInfo battleInfo {
            get { return _battleInfo; }
        }

        public int defenseNum {
            get {
                return _defenseNum;
            }
        }

        /// <summary>
        /// Looks up the widget on first use and caches it.
        /// </summary>
        public UIWidget UIWidget {
            get {
                if (_UIWidget == null) {
                    _UIWidget = GetComponent<UIWidget>();
                }
                return _UIWidget;
            }
        }

        public void set(int defenseNum, PvpHistoryData.DefenseData data, bool result, TroopsData[] onigiriTroops) {
            _defenseData = data;
            _defenseNum = defenseNum;

            if (_defenseNum == 2) {
                _titleLabel.text = "最終防衛ライン";
            } else {
                _titleLabel.text = string.Format("第{0}防衛ライン", _defenseNum + 1);
            }
            _resultLabel.text = result ? "防衛成功" : "防衛失敗";
            _resultLabel.color = result ? (Color)_successColor : (Color)_failColor;
            // Example: a previous rate of 5 and a source rate of 3 give "5(+3)"; a source rate of
            // 0 or less adds nothing.
            _growthRateLabel.text = data.RateToPrevious.ToString();
            if (0 < data.RateToSource) {
                _growthRateLabel.text += string.Format("(+{0})", data.RateToSource);
            }

            // A guardian replaces the troop grid entirely, so only one of the two is visible.
            if (data.HasGuardian) {
                _troopsUiGrid.gameObject.SetActive(false);
                _guardianViews.gameObject.SetActive(true);
                _guardianViews.setDataFromGuardianData(data.Guardian);
            } else {
                _troopsUiGrid.gameObject.SetActive(true);
                _guardianViews.gameObject.SetActive(false);
                for (int i = 0; i < _troopsViews.Length; i++) {
                    // Slots past the end of data.Troops are passed null instead of indexing past
                    // the array.
                    var troops = (data.Troops.Length <= i) ? null : data.Troops[i];
                    // The second argument marks the slot whose index equals leaderIndex.
                    _troopsViews[i].setDataFromTroopsInfo(troops, data.leaderIndex == i);
                }
            }
            _battleInfo.set(data);

            // A skill-use count of zero shows the no-skill label instead of the grid.
            _spInfoGrid.gameObject.SetActive(data.TelretiaSpSkillUse != 0);
            _noSpLabel.gameObject.SetActive(data.TelretiaSpSkillUse == 0);
            if (data.TelretiaSpSkillUse != 0) {
                // Checks five slots, so _spInfos and onigiriTroops need at least five entries
                // here. A slot whose skill was used shows the attacking troop at that index; the
                // others get null, which makes UsedSpInfo hide that entry.
                int spUseNum = 5;
                for (int i = 0; i < spUseNum; i++) {
                    bool used = data.isUseSpSkill(i);
                    var info = _spInfos[i];
                    info.set(used ? onigiriTroops[i] : null);
                }
                // Re-lays out the grid after entries were shown or hidden.
                _spInfoGrid.Reposition();
            }

            showLeaderRibbon(data.leaderIndex);
        }

        private void showLeaderRibbon(int leaderIndex) {
            // A negative leaderIndex means no leader: the ribbon is hidden and the head sprite
            // moves to y 10; otherwise it sits at y -34.5.
            if (leaderIndex < 0) {
                _headBase.gameObject.SetActive(false);
                _headSprite.transform.localPosition = new Vector3(0f, 10f, 0f);
                return;
            }
            _headBase.gameObject.SetActive(true);
            _headSprite.transform.localPosition = new Vector3(0f, -34.5f, 0f);

            const float PREV_POS_X = -296f;
            const float NEXT_POS_X = 148f;

            // Ribbon x steps by 148 per slot from -296: index 0 gives -296, 2 gives 0 and 4 gives
            // 296.
            float baseX = PREV_POS_X + (NEXT_POS_X * leaderIndex);
            var localPos = _headBase.localPosition;
            localPos.x = baseX;
            _headBase.localPosition = localPos;
        }

        /// <summary>
        /// Adds another drag component to every troop view and to the guardian view, pointing each
        /// at the given scroll view so that dragging on them scrolls it.
        /// </summary>
        public void setupDragScrollView(UIScrollView scrollView) {
            foreach (var troopsView in _troopsViews) {
                var dragScroll = troopsView.gameObject.AddComponent<UIDragScrollView>();
                dragScroll.scrollView = scrollView;
            }
            var dragScrollGuardian = _guardianViews.gameObject.AddComponent<UIDragScrollView>();
            dragScrollGuardian.scrollView = scrollView;
        }

        public void resize() {
            var contentsBaseScale = _contentBase.localScale;
            // Dividing by the current scale gives the unscaled content width, and the result fits
            // it to the background width. Example: a background width of 600 and a content width
            // of 400 at scale 0.5 give 600 / 800 = 0.75.
            float resizeScale = _bg.width / (_contentBg.width / contentsBaseScale.x);
            _contentBase.localScale = new Vector3(resizeScale, resizeScale, resizeScale);
        }

        private void Awake() {
            setupSimpleViews();
        }
        /// <summary>
        /// Yields three frames after wiring events before resize reads widget widths, giving
        /// anchored widths frames to update.
        /// </summary>
        private IEnumerator Start() {
            observeEvt();
            yield return null;
            yield return null;
            yield return null;
            resize();
        }

        private void setupSimpleViews() {
            // Clears the grid before adding exactly five clones of the troop template.
            Utils.DestroyAllChildren(_troopsUiGrid);
            int troopsNum = 5;
            _troopsViews = new GUI_TownB_UnitSimpleView[troopsNum];
            for (int i = 0; i < troopsNum; i++) {
                GameObject obj = NGUITools.AddChild(_troopsUiGrid.gameObject, _troopsView.gameObject);
                var unitView = obj.GetComponent<GUI_TownB_UnitSimpleView>();
                // Each clone gets extra depth, the pvpDefense view type, a button component, a
                // name prefixed with its slot index and a drag component bound to the enclosing
                // scroll view.
                unitView.addDepth(15);
                unitView.name = i + "_" + _troopsView.name;
                unitView.Type = GUIEnum.UnitSimpleViewType.pvpDefense;
                unitView.addButtonComponent();
                var dragScroll = unitView.gameObject.AddComponent<UIDragScrollView>();
                dragScroll.scrollView = GetComponentInParent<UIScrollView>();
                _troopsViews[i] = unitView;
            }

            _troopsUiGrid.Reposition();

            if (_guardianViews != null) {
                Utils.Destroy(_guardianViews.gameObject, false);
            }
            // The guardian view is parented to the head sprite, so it follows the y offset that
            // showLeaderRibbon gives that sprite.
            GameObject guardianObj = NGUITools.AddChild(_headSprite.gameObject, _guardianView.gameObject);
            _guardianViews = guardianObj.GetComponent<GUI_TownB_GuardianSimpleView>();
            _guardianViews.addDepth(15);
            _guardianViews.name = _guardianView.name;
            _guardianViews.addButtonComponent();
            var guardianDragScroll = _guardianViews.gameObject.AddComponent<UIDragScrollView>();
            guardianDragScroll.scrollView = GetComponentInParent<UIScrollView>();

            UISprite guardianIconSprite = _guardianViews.GetComponent<UISprite>();
            int targetWidth = guardianIconSprite.width;
            int targetHeight = guardianIconSprite.height;
            Transform parentWidget = _headSprite.transform;
            guardianIconSprite.leftAnchor.target = parentWidget;
            guardianIconSprite.rightAnchor.target = parentWidget;
            guardianIconSprite.bottomAnchor.target = parentWidget;
            guardianIconSprite.topAnchor.target = parentWidget;
            // Anchors every side to the head sprite's centre at plus or minus half the original
            // size, keeping the icon centred at its template size: a width of 100 gives left -50
            // and right +50.
            guardianIconSprite.leftAnchor.Set(0.5f, -targetWidth / 2f);
            guardianIconSprite.rightAnchor.Set(0.5f, targetWidth / 2f);
            guardianIconSprite.bottomAnchor.Set(0.5f, -targetHeight / 2f);
            guardianIconSprite.topAnchor.Set(0.5f, targetHeight / 2f);
        }

        private void observeEvt() {
            var relativeContents = GUI_TownB_MainContentController.Instance;
            var troopsStatus = relativeContents.getContents<GUI_TownB_TroopsStatus>();
            var guardianStatus = relativeContents.getContents<GUI_TownB_GuardianStatus>();
            for (int i = 0; i < _troopsViews.Length; i++) {
                var view = _troopsViews[i];
                // Copies the loop index so that each handler keeps its own slot number.
                int index = i;
                // The long-press threshold is 0.3, and only the true state opens the status
                // screen.
                kgUIEventListener.Get(view.gameObject).addLongPressedEvt(0.3f, (go, state) => {
                    if (state) {
                        ShareAction.instance.GameAction(Share.ACTION.LONG_PRESS, null);
                        // The leader effect is chosen at press time from _defenseData, so it
                        // follows the most recent set call.
                        var leader = (index == _defenseData.leaderIndex) ? GUI_TownB_TroopsStatus.LeaderEffect.defense : GUI_TownB_TroopsStatus.LeaderEffect.none;
                        troopsStatus.Show(view.userdata as TroopsData, false, leader);
                    }
                }, true);
            }
            kgUIEventListener.Get(_guardianViews.gameObject).addLongPressedEvt(0.3f, (go, state) => {
                if (state) {
                    ShareAction.instance.GameAction(Share.ACTION.LONG_PRESS, null);
                    guardianStatus.show(_guardianViews.userdata as GuardianData, false);
                }
            }, false);
        }

        [Serializable]
        public class BattleInfo {
            public UISprite _root;
            public UILabel _obliterationTime;
            public UILabel _spCount;
            public GUI_TownB_PvpAttackRateView _sowrd;
            public GUI_TownB_PvpAttackRateView _cavalry;
            public GUI_TownB_PvpAttackRateView _bow;
            public GUI_TownB_PvpAttackRateView _gun;
            public GUI_TownB_PvpAttackRateView _magic;
            public GUI_TownB_PvpAttackRateView _bomb;
            public GUI_TownB_PvpAttackRateView _arms;
            public void set(PvpHistoryData.DefenseData data) {
                // Divides extermination by 1000 for the seconds figure.
                _obliterationTime.text = (data.extermination / 1000) + "秒";
                _spCount.text = data.TelretiaSpSkillUse + "回";

                var rate = data.TelretiaPvpAttackRate;
                _sowrd.DamageRate = rate.TelretiaPvpAttackRateTroops;
                _cavalry.DamageRate = rate.TelretiaPvpAttackRateGuardian;
                _bow.DamageRate = rate.TelretiaPvpAttackRateNormal;
                _gun.DamageRate = rate.TelretiaAttackRateGuardianPowerSum;
                _magic.DamageRate = rate.TelretiaAttackRateGuardianSkill;
                _bomb.DamageRate = rate.TelretiaAttackRateGuardianSp;
                _arms.DamageRate = rate.TelretiaPvpAttackRateTotal;
            }
        }
    }
}
