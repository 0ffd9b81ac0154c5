/*
 * Fills a row describing another player, either a friend or a helper troop: name, elapsed time
 * since login or logout, level, title and the title's comment, plus a unit preview. The preview is
 * created from a prefab on first access to UnitSimpleView and reused after that. Sprite depth
 * changes apply only to sprites under a child named FriendInfoViewBasePrefab.
 */
using System;
using Share;
using UnityEngine;

public class GUI_TownB_FriendInfoViewBase : MonoBehaviour
{
    // Unityでいじるprivate.
    [SerializeField]
    private GameObject unitViewPrefab;          // ユニット表示.
    [SerializeField]
    private GameObject unitViewParent;          // ユニット表示親.
    [SerializeField]
    private UILabel labelPlayerName;            // プレイヤー名.
    [SerializeField]
    private UILabel labelTime;                  // ログイン時間.
    [SerializeField]
    private UILabel labelLevel;                 // プレイヤーレベル.
    [SerializeField]
    private UILabel labelHonorTitle;            // 称号名.
    [SerializeField]
    private kgConvertWordWrap labelComment;     // コメント.
    [SerializeField]
    private UILabel labelSp;                    // SP.

    // UnityでいじるPublic.
    public UISprite baseBackground;

    // Privates.
    private FriendData dataFriend;
    private HelperTroopsData dataHelper;
    private GUI_TownB_UnitSimpleView unitSimpleView;
    /// <summary>
    /// Caps the displayed elapsed time at 99 days, so a player last seen 150 days ago shows as 99
    /// days.
    /// </summary>
    private TimeSpan TIMESPAN_MAX = new TimeSpan(99, 0, 0, 0);
    /// <summary>
    /// Given to ShareUtils.ToTimeString, and the result gets 前 appended.
    /// </summary>
    private string[] textFormat = new string[]
    {
        "{0}日",
        "{1}時間",
        "{2}分",
        "{3}秒",
    };

    // Publics.
    public string PlayerName
    {
        set
        {
            labelPlayerName.text = value;
        }
    }

    public string LoginTime
    {
        set
        {
            labelTime.text = value;
        }
    }

    public int Level
    {
        set
        {
            labelLevel.text = value.ToString();
        }
    }

    /// <summary>
    /// A null or empty title shows なし.
    /// </summary>
    public string TitleText
    {
        set
        {
            this.labelHonorTitle.text =
                string.IsNullOrEmpty(value) ?
                    "なし" : value;
        }
    }

    public string CommentText
    {
        set
        {
            this.labelComment.text = value;
        }
    }

    public FriendData DataFriend
    {
        get { return this.dataFriend; }
    }

    public HelperTroopsData DataHelper
    {
        get { return this.dataHelper; }
    }

    /// <summary>
    /// Adds to each sprite's current depth rather than replacing it, so setting 3 twice shifts the
    /// sprites by 6.
    /// </summary>
    public int Depth
    {
        set
        {
            this.SetSpriteDepth(value);
        }
    }

    public GUI_TownB_UnitSimpleView UnitSimpleView
    {
        get
        {
            // The unit view is created only on first access and then reused.
            if (this.unitSimpleView == null)
            {
                this.SetupUnitSimpleview();
            }
            return this.unitSimpleView;
        }
    }

    /// <summary>
    /// ユニットの作成とセットアップを行います.
    /// </summary>
    private void SetupUnitSimpleview()
    {
        // The unit preview is added under unitViewParent at 0.75 scale, and its depths are raised
        // by 5. A UIDragScrollView is added so that drags starting on the unit still scroll the
        // enclosing list.
        var unitViewOrigin = NGUITools.AddChild(
            unitViewParent, unitViewPrefab);
        unitViewOrigin.transform.localScale =
            new Vector3(0.75f, 0.75f, 1.0f);

        this.unitSimpleView =
            unitViewOrigin.GetComponent<GUI_TownB_UnitSimpleView>();
        this.unitSimpleView.addDepth(5);
        this.unitSimpleView.addButtonComponent();
        this.unitSimpleView.Type =
            GUIEnum.UnitSimpleViewType.helper;
        UIDragScrollView drag =
            this.unitSimpleView.gameObject.AddComponent
            <UIDragScrollView>();
    }

    public void SetFriendData(FriendData friend)
    {
        this.dataFriend = friend;
        this.PlayerName = friend.Name;
        // Elapsed time is measured from the friend's login time, capped at 99 days, and shown as
        // text followed by 前.
        TimeSpan loginTimeSpan = ShareTime.Now - friend.LogInTime;
        if (loginTimeSpan > TIMESPAN_MAX)
        {
            loginTimeSpan = TIMESPAN_MAX;
        }
        this.LoginTime = ShareUtils.ToTimeString(loginTimeSpan, this.textFormat) + "前";
        this.Level = friend.Level;

        // With no title, both the name and the comment become empty, so the title label shows なし.
        string friendTitle =
            friend.Title != null ? friend.Title.Name : string.Empty;
        this.TitleText = friendTitle;

        string text1 =
            friend.Title != null ? friend.Title.Text1 : string.Empty;
        this.CommentText = text1;

        
        this.UnitSimpleView.setDataFromTroopsInfo(friend.FriendTroops);
        this.UnitSimpleView.isEvolved = friend.IsEvolved;       // エボルブかどうか.
    }

    // 助っ人用.
    public virtual void SetHelperData(HelperTroopsData helper)
    {
        // Works like SetFriendData, except that it measures from the helper's logout time, sets
        // the view type to helper again and leaves isEvolved unchanged.
        this.UnitSimpleView.Type = GUIEnum.UnitSimpleViewType.helper;
        this.dataHelper = helper;
        this.PlayerName = helper.HelperTroopsPlayerName;
        TimeSpan loginTimeSpan = ShareTime.Now - helper.LogoutTime;
        if (loginTimeSpan > TIMESPAN_MAX)
        {
            loginTimeSpan = TIMESPAN_MAX;
        }
        this.LoginTime = ShareUtils.ToTimeString(loginTimeSpan, this.textFormat) + "前";
        this.Level = helper.HelperTroopsPlayerLevel;

        string helperTitleText =
            helper.Title != null ? helper.Title.Name : string.Empty;
        this.TitleText = helperTitleText;

        string text1 =
            helper.Title != null ? helper.Title.Text1 : string.Empty;
        this.CommentText = text1;

        this.UnitSimpleView.setDataFromTroopsInfo(
            helper.HelperTroops);
    }

    /// <summary>
    /// スペシャルコンボを設定.
    /// </summary>
    protected virtual void SetSpCombo(TroopsData troopsData)
    {
        // If the troops have a special attack, the label shows comboCount; otherwise it shows "--"
        // wrapped in colour markup that is closed by [-]. A null troopsData gives the same
        // default.
        var skill =
            (troopsData != null) ? troopsData.SpecialAttackParam : null;
        var isSkill = skill != null;
        var defaultValue = string.Format("{0}--[-]", evrovel.unity.Utils.UILabelColorText(Gui.Pallet.greenL55));

        this.labelSp.color = Gui.Pallet.greenL55;
        this.labelSp.text = isSkill ? troopsData.comboCount.ToString() : defaultValue;
        this.labelSp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Depthを切り替えます.
    /// </summary>
    private void SetSpriteDepth(int depth)
    {
        // If the named child is missing, no depths change.
        var baseTf = this.transform.Find(
            "FriendInfoViewBasePrefab");
        if (baseTf == null)
        {
            return;
        }

        var childSprites = baseTf.GetComponentsInChildren
            <UISprite>();

        foreach (var childSprite in childSprites)
        {
            childSprite.depth += depth;
        }
    }

    /// <summary>
    /// ラベルのDepthを切り替えます.
    /// </summary>
    private void SetLabelDepth(int depth)
    {
        // Unlike SetSpriteDepth, this method gives every label the same absolute depth instead of
        // adding to each label's current depth.
        Transform baseTf = this.transform.Find(
            "FriendInfoViewBasePrefab");
        if (baseTf == null)
        {
            return;
        }

        var childLabels = baseTf.GetComponentsInChildren<UILabel>();

        foreach (var childLabel in childLabels)
        {
            childLabel.depth = depth;
        }
    }
}
