/*
 * A content page with three buttons, each of which opens cash-out selection in the troop, item or
 * guardian list fetched from the controller. setupLayout anchors the first UIWidget found under
 * this object to all four edges of the given panel.
 */
using UnityEngine;
using evrovel.unity;

[GUI_TownB_Contents("GUI/Contents/CashOut")]
public class GUI_TownB_CashOut : GUI_TownB_Contents {
	[SerializeField]
	UIButton		m_UnitCashOutButton;
	[SerializeField]
	UIButton		m_ItemCashOutButton;
	[SerializeField]
	UIButton		m_GuardianCashOutButton;

	void Awake() {
		// The list contents are looked up at click time rather than stored.
		UIEventListener.Get(m_UnitCashOutButton.gameObject).onClick += (GameObject x) => {
			var contents		= controller.getContents<GUI_TownB_TroopsList>();
			contents.showSelectCashOut();
		};

		UIEventListener.Get(m_ItemCashOutButton.gameObject).onClick += (GameObject x) => {
			var contents		= controller.getContents<GUI_TownB_ItemList>();
			contents.showSelectCashOut();
		};

		UIEventListener.Get(m_GuardianCashOutButton.gameObject).onClick += (GameObject x) => {
			var contents		= controller.getContents<GUI_TownB_GuardianList>();
			contents.showSelectCashOut();
		};
	}
	
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel) {
		var	window = this.transform.findComponentInChildren<UIWidget>(false);
		// With all four anchors on the panel, the window follows the panel's size.
		window.topAnchor.target		= panel.transform;
		window.leftAnchor.target	= panel.transform;
		window.rightAnchor.target	= panel.transform;
		window.bottomAnchor.target	= panel.transform;
	}
}
