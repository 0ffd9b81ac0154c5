/*
 * Completion dialog that stores a callback when shown and runs it from onOk; hide clears the
 * callback, after which onOk does nothing.
 */
using UnityEngine;

public class GUI_TownB_ResearchCompletion : MonoBehaviour {
	[SerializeField] UIButton okBtn;
	[SerializeField] UISprite itemIcon;

	void Awake()
	{
		observeEvt();
	}

	public void show(System.Action act)
	{
		gameObject.SetActive(true);
		okClick = act;
	}

	public void hide()
	{
		gameObject.SetActive(false);
		okClick = null;
	}

	void observeEvt()
	{

	}

	System.Action okClick = () => {};
	static System.Action okNoAction = null;
	void onOk()
	{
		if(null != okClick) 	okClick();
	}
}
