/*
 * A confirmation dialog that reports one boolean to its subscribers: true when the agree button is
 * clicked, and false for the cancel button, the close button, a click on the overlay, or the back
 * action. While the object is active, its back handler sits on BackObserver's stack. Enabling
 * pushes it and disabling pops it, so show and hide drive that pairing. Only the back path also
 * sends a cancel game action before reporting false.
 */
using UnityEngine;
using System;

public class GUI_TownB_ConfirmParentalAgree : MonoBehaviour
{
    [SerializeField]
    private UIButton cancelButton;

    [SerializeField]
    private UIButton agreeButton;

    [SerializeField]
    private UIButton closeButton;

    [SerializeField]
    private UISprite overlaySprite;

    private BackNotifier backNotifier;

    /// <summary>
    /// Starting from an empty delegate means the handlers below can call onClickedBt with no null
    /// check, even before anyone subscribes.
    /// </summary>
    private Action<bool> onClickedBt = delegate
    {
    };

    public event Action<bool> onClickedBtEvt
    {
        add
        {
            this.onClickedBt = (Action<bool>)Delegate.Combine(this.onClickedBt, value);
        }
        remove
        {
            this.onClickedBt = (Action<bool>)Delegate.Remove(this.onClickedBt, value);
        }
    }

    public void show(bool isShow = true)
    {
        this.gameObject.SetActive(isShow);
    }

    public void hide()
    {
        this.show(false);
    }

    private void Awake()
    {
        // The notifier is built once and reused, so each OnEnable pushes this same instance.
        this.backNotifier = new BackNotifier(delegate
        {
            ShareAction.Instance.GameAction(Share.ACTION.CANCEL, null);
            this.onClickedBt(false);
        }, false, 0.5f);
        UIEventListener.Get(this.cancelButton.gameObject).onClick += delegate(GameObject go)
        {
            this.onClickedBt(false);
        };
        UIEventListener.Get(this.closeButton.gameObject).onClick += delegate(GameObject go)
        {
            this.onClickedBt(false);
        };
        UIEventListener.Get(this.overlaySprite.gameObject).onClick += delegate(GameObject go)
        {
            this.onClickedBt(false);
        };
        UIEventListener.Get(this.agreeButton.gameObject).onClick += delegate(GameObject go)
        {
            this.onClickedBt(true);
        };
    }

    private void OnEnable()
    {
        BackObserver.config.Push(this.backNotifier);
    }

    private void OnDisable()
    {
        // This pops the top of the stack and relies on the dialog's own notifier still being on
        // top.
        BackObserver.config.Pop();
    }
}
