/*
 * Shows a birth year and month for confirmation and reports the answer through onClickedBtEvt:
 * true from the register button, false from the back button or a back press. A back handler is
 * pushed onto BackObserver.config while the panel is enabled and popped when it is disabled.
 */
using UnityEngine;

public class GUI_TownB_ConfirmBirthday : MonoBehaviour {
    [SerializeField]
    UILabel _birthday_ui_label;

    [SerializeField]
    public UIButton _btBack;
    [SerializeField]
    public UIButton _btRegist;

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers does nothing.
    /// </summary>
    public event System.Action<bool> onClickedBtEvt = (isEntry) => { };

    BackNotifier _backNotifier;

    public void show(int year, int month) {
        _birthday_ui_label.text = string.Format("{0}年　{1}月生まれ", year, month);
        this.gameObject.SetActive(true);
    }

    public void hide() {
        this.gameObject.SetActive(false);
    }

    void Awake() {
        UIEventListener.Get(_btBack.gameObject).onClick += delegate {
            onClickedBtEvt(false);
        };
        UIEventListener.Get(_btRegist.gameObject).onClick += delegate {
            onClickedBtEvt(true);
        };
    }

    void OnEnable() {
        _backNotifier = new BackNotifier(() => {
            ShareAction.instance.GameAction(Share.ACTION.BACK, null);
            onClickedBtEvt(false);
        }, false, 0.5f);
        BackObserver.config.Push(_backNotifier);
    }

    void OnDisable() {
        BackObserver.config.Pop();
    }
}
