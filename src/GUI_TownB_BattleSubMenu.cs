/*
 * A battle submenu that enables the arena and PvP buttons only after the PvP tutorial is finished,
 * checked again on each enable.
 */
using UnityEngine;

public class GUI_TownB_BattleSubMenu : GUI_TownB_SubMenu {

	[SerializeField] private	GUI_BasicButtonAnimation	m_Quest;
	[SerializeField] private	GUI_BasicButtonAnimation	m_Arena;
	[SerializeField] private	GUI_BasicButtonAnimation	m_Pvp;
	[SerializeField] private	UnityEngine.GameObject		m_Widgets;

	private		UIWidget[]		m_BtnWidgets;
	private		UIWidget[]		widgets
	{
		get{
			// Child widgets are collected once, on first use, and then reused.
			if(m_BtnWidgets == null)
				m_BtnWidgets = m_Widgets.GetComponentsInChildren<UIWidget>();
			return m_BtnWidgets;
			}
	} 
	

	protected override void OnEnable ()
	{
		base.OnEnable ();
		bool isPvpTutorialEnd = ShareTutorial.Instance.GetPvpTutorialData ().isTutorialEnd;
		m_Arena.isEnabled	= isPvpTutorialEnd;
		m_Pvp.isEnabled	= isPvpTutorialEnd;
		// ウィジェットの描画色を変更
		foreach(UIWidget w in widgets)
		{
			// Every widget under m_Widgets is drawn gray while the tutorial is unfinished.
			w.color	= isPvpTutorialEnd ? Color.white : Color.gray;
		}
	}
}
