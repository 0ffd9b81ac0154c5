/*
 * Friend list row that extends the shared base with reject and approve buttons and a long press on
 * the unit view. Each of these forwards to a callback registered by the owner. Setting
 * FrinedInfoView to APPROVAL shows the approve button and any other value hides it, while the
 * reject button is left alone.
 */
using Share;
using UnityEngine;

public class GUI_TownB_FriendInfoView : GUI_TownB_FriendInfoViewBase
{
    public enum FrinedInfoViewType
    {
        APPROVAL,
        DELETE,
    }

    // Unityでいじるprivate.
    [SerializeField]
    private UIButton btRejectCommand;         // 拒否ボタン.
    [SerializeField]
    private UIButton btApprovalCommand;        // 承認ボタン.

    // Privates.
    private System.Action actionLongPressedView;
    private System.Action actionDelete;
    private System.Action actionApproval;

    // Publics.
    public FrinedInfoViewType FrinedInfoView
    {
        set
        {
            this.btApprovalCommand.gameObject.SetActive(value == FrinedInfoViewType.APPROVAL);
        }
    }

    /// <summary>
    /// Each setter replaces the stored callback, so only the most recent action registered is kept.
    /// </summary>
    public void setOnLongPressView(System.Action action)
    {
        this.actionLongPressedView = action;
    }

    public void setOnDelete(System.Action action)
    {
        this.actionDelete = action;
    }

    public void setOnApproval(System.Action action)
    {
        this.actionApproval = action;
    }

	// Use this for initialization
	void Awake () {
        observeEvt();
	}

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // Logics.

    void observeEvt()
    {
        // Each handler checks its callback for null, so a missing one is simply skipped; the long
        // press still records LONG_PRESS even when no callback is set.
        var self = this;

        var instShareAction = ShareAction.Instance;
        // Reading UnitSimpleView here makes the base class create the unit view during Awake, so
        // the long-press handler has something to attach to.
        this.UnitSimpleView.onLongPressed += (view) =>
        {
            instShareAction.GameAction(
                ACTION.LONG_PRESS
            );

            if (null != self.actionLongPressedView)
            {
                self.actionLongPressedView();
            }
        };

        UIEventListener.Get(this.btRejectCommand.gameObject).onClick += (go) =>
        {
            if (null != self.actionDelete)
            {
                self.actionDelete();
            }
        };

        UIEventListener.Get(this.btApprovalCommand.gameObject).onClick += (go) =>
        {
            if (null != self.actionApproval)
            {
                self.actionApproval();
            }
        };
    }
}
