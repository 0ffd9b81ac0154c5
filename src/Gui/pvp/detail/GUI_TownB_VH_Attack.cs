/*
 * Fills the panels of a PvP history detail. InfoBase writes the shared section (frame sprite,
 * "you" marker, coloured result text, name, level and rank) and uses the player's own look when
 * the winner's PvP type equals the subclass's OwnerPVP_Type. AttackInfo, whose owner type is
 * attack, adds the strategy marks, the battle figures and five unit views. Awake builds those
 * views from a prefab and hooks a long press on each to the troops status screen. set then fills
 * them from the attack troops, and Start waits two frames before rescaling the emblem root.
 */
using Share;
using UnityEngine;
using Gui.pvp.detail;

namespace Gui.pvp.detail
{
    public abstract class InfoBase : MonoBehaviour
    {
        #region SerializeField

        [SerializeField]
        [HeaderAttribute("基本情報")]
        protected UISprite mYou;

        [SerializeField]
        protected UILabel mResult;
        [SerializeField]
        protected UILabel mLevel;
        [SerializeField]
        protected UILabel mName;
        [SerializeField]
        protected UILabel mLank;

        #endregion SerializeField

        #region プロパティ

        //上に乗っているスプライトを取得する
        UISprite mFrame;
        /// <summary>
        /// Looks up the UISprite on this same GameObject on first use and caches it.
        /// </summary>
        public UISprite Frame
        {
            get
            {
                if (mFrame == null)
                { mFrame = GetComponent<UISprite>(); }
                return mFrame;
            }
        }

        #endregion プロパティ

        #region 関数

        abstract public PVP_TYPE OwnerPVP_Type { get; }

        /// <summary>
        /// Subclasses override this and call the base first, then fill their own fields.
        /// </summary>
        virtual public void set(PvpHistoryData data)
        {
            //あなた情報
            setYou(data);

            //相手情報
            mLevel.text = (OwnerPVP_Type == PVP_TYPE.ATTACK ? data.AttackMemberLevel : data.AttackMemberLevel).ToString();

            //ランクを取得
            int rank;
            if (OwnerPVP_Type == PVP_TYPE.ATTACK)
            {
                rank = data.Rank;
            }
            else
            {
                rank = data.Rank;
            }
            //ランキングがあるなら、ランキング表示
            if (0 < rank)
            {
                // Ranks above zero use the "#,###0" format, so 1234 shows as "1,234" and 5 as "5",
                // followed by the rank suffix. Zero or negative ranks show the placeholder
                // instead.
                mLank.text = rank.ToString("#,###0") + "位";
            }
            else
            {
                mLank.text = "--位";
            }
        }

        //あなた情報を設定する
        protected void setYou(PvpHistoryData data)
        {
            // For AttackInfo this is true when winnerPvpType is ATTACK; the frame sprite, the
            // "you" marker, the result text and the name all follow this one flag.
            bool isYou = data.winnerPvpType == OwnerPVP_Type;
            //自身を表しているスプライトを変更する
            Frame.spriteName = isYou ?  "SliceWindow_30" : "SliceWindow_13";

            //あなたはいるかいないか
            mYou.gameObject.SetActive(isYou);

            //上に乗っているラベルの色と文字
            string resultString = data.GetResultString(isYou);
            Color32 resultColor = data.GetResultColor(isYou);
            // The result text is wrapped in an NGUI colour code and closed by "[-]", which ends
            // that colour.
            mResult.text = string.Format("{0}{1}[-]", evrovel.unity.Utils.UILabelColorText(resultColor), resultString);

            //名前を設定
            if (isYou)
            { mName.text = ShareFactoryDB.INSTANCE.GetCastleData().PlayerName; }
            else
            { mName.text = data.RoomName; }    
        }

        #endregion 関数
    }

    public class AttackInfo : InfoBase
    {
        #region SerializeField

        [HeaderAttribute("軍略")]
        [SerializeField]
        UILabel mKunouResult;

        [SerializeField]
        UILabel mEnenResult;

        [SerializeField]
        UILabel mIgyouResult;

        [SerializeField]
        [HeaderAttribute("バトル内容")]
        UILabel mTime;
        [SerializeField]
        UILabel mArrowPercent;
        [SerializeField]
        UILabel mSurplusPercent;

        [HeaderAttribute("武将情報")]
        [SerializeField]
        GUI_TownB_UnitSimpleView mSimpleViewPrefab;//リーダー以外のギルド武将はPrefab化する
        [SerializeField]
        UIWidget mWidget;
        [SerializeField]
        UIWidget mAttackFlag;
        [SerializeField]
        UnityEngine.Transform mEmblemRoot;
        [SerializeField]
        UnityEngine.Transform mLeaderRoot;
        [SerializeField]
        UIGrid mGuildUnitGrid;
        [SerializeField]
        GUI_TownB_UnitSimpleView[] mSimpleViews;

        [SerializeField]
        UIButton mReplay;

        [SerializeField]
        UIButton mGuardian;//防衛側の守護者を見るボタン

        #endregion

        #region プロパティ

        override public PVP_TYPE OwnerPVP_Type{
            get{ return PVP_TYPE.ATTACK; }
        }

        GUI_TownB_UnitSimpleView mLeader;
        GUI_TownB_UnitSimpleView[] mGuilds;


        public UIButton Replay {
            get {
                return mReplay;
            }
        }

        public UIButton guardianButton {
            get {
                return mGuardian;
            }
        }

        #endregion プロパティ

        #region 関数

        /// <summary>
        /// Each strategy flag shows "○" when true and "×" when false.
        /// </summary>
        override public void set(PvpHistoryData data)
        {
            //基本情報を反映させる
            base.set(data);

            //軍略情報
            mKunouResult.text = data.IsMyGuardianWin ? "○" : "×";
            mEnenResult.text = data.IsEnemyGuardianWin ? "○" : "×";
            mIgyouResult.text = data.IsExpeditionGuardianResult ? "○" : "×";

            //バトル情報
            mTime.text = (data.battleTime / 1000) + "秒";
            mArrowPercent.text = data.couneagePercent+"%";
            mSurplusPercent.text = data.residualAssetPercent + "%";

            //武将情報
            for (int unitIndex = 0; unitIndex < 5; unitIndex++)
            {
                // Slots past the end of AttackTroops get null, so with three troops, views 3 and 4
                // are set from null. Troops beyond the fifth are not shown.
                TroopsData troopsData = unitIndex >= data.AttackTroops.Length ? null : data.AttackTroops[unitIndex];
                GUI_TownB_UnitSimpleView simpleView = mSimpleViews[unitIndex];
                //編成情報を格納したSimpleViewをつくる
                simpleView.setDataFromTroopsInfo(troopsData, (unitIndex == 0)); // 公会武将はリーダーかそれ以外かの判断
                // Only slot 0 gets the leader icon.
                if (unitIndex == 0)
                {
                    simpleView.AddDispOfficerIcon = UNIT_SLOT_TYPE.LEADER;
                }
            }
        }

        /// <summary>
        /// The flag's unscaled width is its width divided by the current x scale. For example, a
        /// flag width of 200 at a scale of 0.5 gives 400, and a widget width of 360 then gives a
        /// ratio of 0.9, applied on all three axes.
        /// </summary>
        public void resize()
        {
            //武将配置が縦スクロールするので、umaMask(背景)に合わせてリサイズ
            var gp = mEmblemRoot.localScale;
            float scaleRatio = mWidget.width / (mAttackFlag.width / gp.x);
            mEmblemRoot.localScale = new Vector3(scaleRatio, scaleRatio, scaleRatio);
        }

        /// <summary>
        /// setupSimpleViews must run first, because observeEvt loops over the array it creates.
        /// </summary>
        void Awake()
        {
            setupSimpleViews();

            observeEvt();
        }

        /// <summary>
        /// 1度Widgetの再配置がなされた地点でないと、幅が正しく取れないため、
        /// Startで幅合わせを行う
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator Start()
        {
            //2Frame待たないとWidgetの再配置が行われない。
            yield return null; yield return null;

            //比較する対象がWidgetの再配置を行っている場合があるため、２Frame待ってから
            //幅調整を行う。
            resize();
        }

        void observeEvt()
        {
            //武将を長押しすると、その武将の能力が見える
            GUI_TownB_MainContentController mainCtrl = SingletonBase<GUI_TownB_MainContentController>.Instance;

            GUI_TownB_TroopsStatus status = mainCtrl.getContents<GUI_TownB_TroopsStatus>();
            for (int index = 0; index < mSimpleViews.Length; index++)
            {
                // Copies the loop index so that each closure keeps its own slot number.
                int _index = index;
                var simpleView = mSimpleViews[index];
                kgUIEventListener.Get(simpleView.gameObject).addLongPressedEvt(0.3f,
                    (go, isPressed) =>
                    {
                        if (isPressed)
                        {
                            //Clickした時の音をならす
                            ShareAction.Instance.GameAction(Share.ACTION.LONG_PRESS);

                            //長押しすると能力値見れるやつ
                            GUI_TownB_TroopsStatus.LeaderEffect leader_effect = (_index == 0) ? GUI_TownB_TroopsStatus.LeaderEffect.offense : GUI_TownB_TroopsStatus.LeaderEffect.none;
                            // Only slot 0, the leader, is shown with the offense leader effect.
                            status.Show(simpleView.userdata as TroopsData, false, leader_effect);
                        }
                    }
                );

            }
        }

        /// <summary>
        /// SummonViewを設定する
        /// </summary>
        void setupSimpleViews()
        {
            // Existing views are removed first, so calling this again does not stack duplicates.
            deleteSimpleViews();

            int unitCount = 5;
            mSimpleViews = new GUI_TownB_UnitSimpleView[unitCount];
            for (int unitIndex = 0; unitIndex < unitCount; unitIndex++)
            {
                // Slot 0 goes under the leader root and slots 1 to 4 go into the guild grid, which
                // Reposition then lays out.
                UnityEngine.Transform root = unitIndex == 0 ? mLeaderRoot : mGuildUnitGrid.transform;
                var simpleView = Root.InstantiatePrefab(mSimpleViewPrefab.gameObject, root);
                simpleView.transform.localPosition = UnityEngine.Vector3.zero;
                simpleView.name = string.Format("{0}_{1}", unitIndex, mSimpleViewPrefab.name);
                GUI_TownB_UnitSimpleView com = simpleView.GetComponent<GUI_TownB_UnitSimpleView>();
                com.addDepth(15);//Prefabの深その表示
                com.addButtonComponent();//コントローラなしのときは、ボタン有りに変更
                com.Type = GUIEnum.UnitSimpleViewType.pvpAttack;

                //ドラッグスクロールをつけて、スクロールできるようにする
                var dragScroll = simpleView.AddComponent<UIDragScrollView>();
                // Drags on a unit view are passed to the nearest parent scroll view, so the list
                // still scrolls when a drag starts on a unit.
                dragScroll.scrollView = GetComponentInParent<UIScrollView>();

                mSimpleViews[unitIndex] = com;
            }
            mGuildUnitGrid.Reposition();
        }
        /// <summary>
        /// SimpleViewを削除する
        /// </summary>
        void deleteSimpleViews()
        {
            deleteSimpleViews(mLeaderRoot);
            deleteSimpleViews(mGuildUnitGrid.transform);

        }

        void deleteSimpleViews(UnityEngine.Transform trans)
        {
            //UnitGridの子であるSimpleViewを演算する
            var childCount = trans.childCount;
            // Walks the children from the last index down, so that removing a child does not shift
            // the indices still to be visited.
            for (int index = childCount - 1; 0 <= index; index--)
            {
                UnityEngine.Transform child = trans.GetChild(index);
                GUI_TownB_UnitSimpleView child_com = child.GetComponent<GUI_TownB_UnitSimpleView>();
                // Children without a unit view component are left in place.
                if (child_com == null) { continue; }

                //SimpleViewの親子関係を解消した後、破壊する
                evrovel.unity.Utils.Destroy(child.gameObject);
            }
        }
        #endregion 関数
    }
}
