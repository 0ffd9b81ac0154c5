/*
 * Pop-up sub menu that animates open, shows a backdrop and closes on a backdrop tap or on the back
 * notifier created in Awake. OnEnable pushes that notifier onto BackObserver.config and OnDisable
 * pops it, so each enable is paired with exactly one pop.
 */
using UnityEngine;


public class GUI_TownB_SubMenu : MonoBehaviour
{
	[SerializeField]
	protected		Transform	transPivot;
	[SerializeField]
	protected		UIEventTrigger	backEventListener;
	[SerializeField]
	UISprite	backButtonSprite;


	private UISprite m_cBackgroundSprite;
	private BackNotifier m_cBackNotifier;
	public Color NormalBackColor { get; private set; }
	public Color setBackColor { set{ m_cBackgroundSprite.color = value; } }

	public void OnClickCloseBox()
	{
		// The close action is reported only while the menu is active. Close itself runs either
		// way.
		if(this.gameObject.activeSelf){
			ShareAction.Instance.GameAction(Share.ACTION.CLOSE);
		}
		Close();
	}

	protected virtual void Awake()
	{
		// The first UISprite under the backdrop is used, inactive ones included. Its starting
		// colour is kept as NormalBackColor.
		m_cBackgroundSprite = backEventListener.GetComponentsInChildren<UISprite>(true)[0];
		NormalBackColor = m_cBackgroundSprite.color;
		
		m_cBackNotifier = new BackNotifier(() => { Close(); }, false);
	}

	protected virtual void OnEnable()
	{
		transPivot.localScale = Vector3.one * 0.9f;
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));

		backEventListener.gameObject.SetActive(true);
		// The listener list is replaced rather than appended to, so repeated enables leave only
		// one close handler.
		backEventListener.onClick = new System.Collections.Generic.List<EventDelegate>();
		backEventListener.onClick.Add( new EventDelegate( OnClickCloseBox ) );

		BackObserver.config.Push(m_cBackNotifier);
	}

	void OnDisable()
	{
		backEventListener.gameObject.SetActive(false);

		if(backButtonSprite != null){ backButtonSprite.alpha = 0; }

		BackObserver.config.Pop();
	}
	
	public void Close()
	{
		this.gameObject.SetActive(false);
		backEventListener.gameObject.SetActive(false);
	}
}
