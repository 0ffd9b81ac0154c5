/*
 * Shows a pop-up list of areas in a ring scroll view, lets the user pick one, and reports the pick
 * through onSelected. Awake sets the title and wires all listeners once, while OnEnable reloads
 * the area names and item count each time the object is enabled. Tapping the toggle button opens
 * the list beside the button's parent sprite and pushes a back-key handler. A pick, the back key
 * or a tap on the modal layer closes the list and pops that handler. CurrentArea is used as an
 * index into the names array, so it must stay within that array's length.
 */
using System.Collections;
using UnityEngine;

public class GUI_TownB_AreaSelection : MonoBehaviour
{	
	[SerializeField]
	UILabel					m_NameLabel;
	[SerializeField]
	UILabel					m_DescriptionLabel;
	[SerializeField]
	UIButton				m_ToggleButton;
	[SerializeField]
	UISprite				m_Selection;

	#region Ring Scroll
	[SerializeField]
	kgRingScrollView		m_RingScrollView;
	#endregion
	
	[SerializeField]
	UISprite				m_ModalLayer;
	
	[SerializeField]
	string					m_Text;

	Share.AREA						m_CurrentArea;
	string[]						m_AreaNames;
	BackNotifier					m_BackNotifier;					// 戻るボタンリスナー.
	System.Action<Share.AREA>		m_OnSelected=delegate {};

	#region Accessor
	public	event				System.Action<Share.AREA>	onSelected
	{
		add		{ this.m_OnSelected	+= value; }
		remove	{ this.m_OnSelected	-= value; }
	}
	
	public	Share.AREA				CurrentArea
	{
		get { return m_CurrentArea; }
		
		set
		{ 
			m_CurrentArea		= value;
			// Setting the area also shows its name; the value indexes m_AreaNames, so the names
			// must already be loaded by OnEnable and the value must be in range.
			m_DescriptionLabel.text	= m_AreaNames [(int)value];
		}
	}

	#endregion

	#region Message
	
	public	void setBaseDepth(int depth)
	{
		// The ring panel is drawn one step above the given base, e.g. base 10 gives depth 11.
		m_RingScrollView.Panel.depth	= depth + 1;
	}
	#endregion
	
	#region MonoBehaviour methods
	void Awake()
	{
		m_NameLabel.text = m_Text;

		observeEvt();
	}

	void OnEnable()
	{
		m_AreaNames		= ShareFactoryDB.GetAreaNames();
		m_RingScrollView.ItemCount	= m_AreaNames.Length;
	}
	#endregion
	
	#region Private method
	void observeEvt()
	{
		// The back key plays the close action and hides the list, the same as tapping the modal
		// layer.
		m_BackNotifier	= new BackNotifier(
			()=>{
				ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
				hideSelection();
			}, false, 0.5f
		);

		// Shared by both listeners below: it remembers which item shows the current-area icon, so
		// a click can move the icon to the new item.
		GUI_TownB_AreaItem		recentAreaItem	= null;
		
		m_RingScrollView.updateWidgetsEvt
		+= (spindex, widgets)=>{
			for(int i = 0; i < widgets.Length; i++)
			{
				UIWidget		widget	= widgets[i];
				GUI_TownB_AreaItem	item	= widget.GetComponent<GUI_TownB_AreaItem>();
				
				// spindex is the area index of the first widget, so widget i shows area spindex +
				// i.
				int index = i + spindex;
				item.titleLabel.text	= m_AreaNames [index];
				bool isCurrentArea = (index == (int)CurrentArea);
				item.showIcon(isCurrentArea);
				
				if(isCurrentArea)
				{
					// Only set when the current area is among the drawn widgets.
					recentAreaItem	= item;
				}
			}
		};
		
		m_RingScrollView.onClickEvt
		+=	(i, widget) =>
			{
				int lastIndex = -1;
				m_RingScrollView.getWidgetOnLastHit(out lastIndex);
				// A negative index means no widget was hit, so the click is ignored.
				if(lastIndex < 0) return;

				ShareAction.Instance.GameAction(Share.ACTION.SELECT, null);
				
				recentAreaItem.hideIcon();
				recentAreaItem = widget.GetComponent<GUI_TownB_AreaItem>(); 
				recentAreaItem.showIcon(true);
				
				CurrentArea 	= (Share.AREA)lastIndex;

				// Hiding the list and notifying subscribers wait 0.1 s, so subscribers receive the
				// new area after the list has closed.
				StartCoroutine(delay(0.1f, 
					() => {
						hideSelection();
						m_OnSelected(CurrentArea);
					}
				));
			};
			
		// エリア選択欄ボタン.
		UIEventListener.Get(m_ToggleButton.gameObject).onClick
		+= (UnityEngine.GameObject go) =>
		{
			// The list is placed relative to the sprite on the button's parent, not the button
			// itself.
			showSelection(go.transform.parent.GetComponent<UISprite>());
		};
		
		// ブロック領域をタップしたときのリスナ.
		UIEventListener.Get(m_ModalLayer.gameObject).onClick
		+= (UnityEngine.GameObject go) =>
		{
			ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
			hideSelection();
		};
	}

	void showSelection(UISprite sprite)
	{
		m_ModalLayer		.gameObject.SetActive (true);
		m_Selection			.gameObject.SetActive (true);
		m_RingScrollView	.updatePosition((int)CurrentArea);
		
		var v = sprite.transform.localPosition;
		// Centres the selection on X, e.g. a sprite at x 100 that is 200 wide gives X 200, and a
		// selection 300 wide is placed at 200 - 150 = 50; both halves use integer division.
		float X = v.x + sprite.width / 2;
			
		Vector3 r = m_Selection.transform.localPosition; 
		m_Selection.transform.localPosition	= new Vector3(X - m_Selection.width / 2, r.y, r.z);
			
		// Pushed on each open and popped in hideSelection, so opening and closing must stay
		// paired.
		BackObserver.config.Push(m_BackNotifier);
	}
	void hideSelection()
	{
		BackObserver.config.Pop();
		m_ModalLayer		.gameObject.SetActive (false);
		m_Selection			.gameObject.SetActive (false);
	}
	#endregion
	
	#region Protected functions
	IEnumerator delay(float t, System.Action a)
	{
		// Waits t seconds of scaled time, then runs the action; a null action is skipped.
		yield return new WaitForSeconds(t);
		if(a != null) a();
	}
	#endregion
}
