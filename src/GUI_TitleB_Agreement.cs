/*
 * Shows an HTML agreement page inside a panel. Awake anchors the widget to its parent's UIPanel
 * and subscribes to events. show stores the markup and activates the object, and the HTML view
 * appears only when the GUI_TownB_ShowBounding component reports completion, using the markup
 * stored last. Disabling hides the view again. The close button only raises onTappedBtClose and
 * leaves closing to subscribers.
 */
using System;
using UnityEngine;

public class GUI_TitleB_Agreement : GUI_TitleB_ContentBase
{
	// =========================================================================
	// Inspecor variables

	[SerializeField]
	private kgHtmlView htmlView;

	[SerializeField]
	private UIButton btnClose;

	// =========================================================================
	// Instance variables

	private string html;

	// =========================================================================
	// Events

	private Action delOnTappedBtClose = ()=>{};
	/// <summary>
	/// The backing delegate starts as an empty lambda, so raising it with no subscribers does
	/// nothing instead of failing.
	/// </summary>
	public event Action onTappedBtClose {
		add { delOnTappedBtClose += value; }
		remove { delOnTappedBtClose -= value; }
	}

	// =========================================================================
	// Event handler for Unity

	void Awake() {
		setLayout();
		observeEvt();
	}

	void OnDisable() {
		htmlView.hide();
	}

	// =========================================================================
	// Instance methods

	public void show(string _html) {
		html = _html;
		gameObject.SetActive(true);
	}

	// =========================================================================
	// local functions

	private void observeEvt() {
		GUI_TownB_ShowBounding showBounding = GetComponent<GUI_TownB_ShowBounding>();
		showBounding.onComplete += ()=>{htmlView.show( html, null);};
		UIEventListener.Get(btnClose.gameObject).onClick += (_)=>{
			delOnTappedBtClose();
		};
	}
	private void setLayout() {
		UIPanel panel         = transform.parent.GetComponent<UIPanel>();
		Transform transParent = panel.transform;
		UIWidget widget       = GetComponent<UIWidget>();
		widget.leftAnchor.target =
		widget.rightAnchor.target =
		widget.bottomAnchor.target =
		widget.topAnchor.target = transParent;
	}
}
