/*
 * A confirmation dialog with OK, cancel, window and backdrop click targets. show pushes a
 * back-button handler when opening and pops it when closing, so open and close calls must stay
 * paired. OK sets Track and opens a URL in the system browser; the other three targets and the
 * back handler all close the dialog.
 */
using UnityEngine;

public class GUI_TownB_DataMoveConfirm : MonoBehaviour
{
	[SerializeField] private UISprite _frame;
	[SerializeField] private UIButton _buttonOk;
	[SerializeField] private UIButton _buttonNg;
	[SerializeField] private UIButton _buttonWindow;
	[SerializeField] private UISprite _backdrop;
	[SerializeField] private UISprite _backdropGuard;
	[SerializeField] private string _url;

	private BackNotifier backNotifier;
	private bool track;

	public bool Track {
		get { return track; }
		set {track = value; }
	}

	private void Awake()
	{
		this.backNotifier = new BackNotifier(() => {
			hide();
		}, false, 0.5f);

		this._buttonOk.GetComponentsInChildren<UILabel>(true)[0].text = "登録する";
		this._buttonNg.GetComponentsInChildren<UILabel>(true)[0].text = "やめる";
		
		observeEvt();
	}

	public void show(bool visible = true)
	{
		// バックボタンの動作
		if(visible) {
			BackObserver.config.Push(this.backNotifier);
		} else {
			BackObserver.config.Pop();
		}

		this._frame.gameObject.SetActive(visible);
		this._backdrop.gameObject.SetActive(visible);
		// The guard sprite is active only while the dialog is hidden, the opposite of the frame
		// and backdrop.
		this._backdropGuard.gameObject.SetActive(!visible);
	}

	public void hide()
	{
		show(false);
	}

	private void observeEvt()
	{
		UIEventListener.Get(this._buttonOk.gameObject).onClick += (o)=>{
			Track = true;

			var url = _url;
			// The bridge URL replaces the serialized one only when the online proc is enabled and
			// the bridge URL is non-empty.
			if(TelretiaOnlineProc.IsEnabled() && !string.IsNullOrEmpty(TelretiaOnlineProc.BRIDGE_URL))
				url = TelretiaOnlineProc.BRIDGE_URL;
			
			Application.OpenURL(url);
		};
		
		UIEventListener.Get(this._buttonWindow.gameObject).onClick += (o)=>{
			hide();
		};
		
		UIEventListener.Get(this._buttonNg.gameObject).onClick += (o)=>{
			hide();
		};
		
		UIEventListener.Get(this._backdrop.gameObject).onClick += (o)=>{
			ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
			hide();
		};
	}
}
