/*
 * Shows the detail of one PvP history entry. show stores the entry and opens this content, and
 * showing then passes it to the header, the attack info and the defense info. The header shows the
 * player's castle name with the battle type, the signed point change and the play date. Clicking
 * the attack info's guardian button opens an alert listing the entry's attacking troops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gui;

[GUI_TownB_ContentsAttribute("GUI/Contents/VersusHistoryDetail")]
public class GUI_TownB_VersusHistoryDetail : GUI_TownB_Contents
{
	[SerializeField] private Header		_header	= null;
	
	[SerializeField] private UISprite 	_body	= null;
	
	[SerializeField] private UIScrollView _scrollView	= null;

	[SerializeField] private Gui.pvp.detail.AttackInfo	_attackInfo	= null;
	[SerializeField] private Gui.pvp.detail.DefenseInfo	_defenseInfo= null;
	
	[SerializeField] private UIWidget 		  _buffContainer	= null;
	[SerializeField] private GUI_TownB_UnitSimpleView _buffIcon	 		= null;
	
	[System.Serializable]
	private class Header
	{
		public UISprite	_root				= null;
		public UILabel	_vsNameLabel		= null;	// ○○城の攻城戦
		public UILabel	_rankingPointLabel	= null;
		public UILabel	_dateLabel			= null;
		
		public void set( Share.PvpHistoryData pvpHistoryData )
		{
			var castle = ShareFactoryDB.Instance.GetCastleData();

			var vstype = (pvpHistoryData.PvpType == Share.PVP_TYPE.DEFENSE) ? "防衛戦":"攻城戦";
			_vsNameLabel.text = string.Format("{0}の{1}", castle.PlayerName, vstype);

			// Zero and positive changes get a "+", while negatives keep the minus sign from
			// formatting: 1200 gives "+1,200" and -50 gives "-50".
			var symbol = (0 <= pvpHistoryData.Dp) ? "+" : string.Empty;
			_rankingPointLabel.text = symbol + pvpHistoryData.Dp.ToString("#,###0");

			var date = pvpHistoryData.PlayDate;
			// Writes two-digit month, day, hour and minute with a full-width colon, e.g. 03/05
			// 09：07.
			_dateLabel.text = string.Format  ("{0:D2}/{1:D2} {2:D2}：{3:D2}", date.Month, date.Day, date.Hour, date.Minute);
		}
	}
	
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel parent_panel)
	{
		this._header._root.bottomAnchor.target	= layout.SideFrame;
		this._header._root.topAnchor.target		= layout.SideFrame;
		
		_body.leftAnchor.target		= layout.SideFrame;
		_body.rightAnchor.target	= layout.MainFrame;
		
		_body.bottomAnchor.target	= parent_panel.transform;
	}
	
	private Share.PvpHistoryData	 _history;
	public void show (Share.PvpHistoryData history)
	{
		this._history = history;
		// The entry must be stored before Open, since showing reads it.
		this.controller.Open<GUI_TownB_VersusHistoryDetail>();
	}

	void Awake()
	{
		_scrollView.GetComponent<UIPanel>().depth = this.sortingOrder + 1;
		observeEvt();
	}

	IEnumerator Start()
	{
		// After a one-second wait, kgNguiUtils sets this content's anchors to update OnStart.
		yield return new WaitForSeconds(1.0f);

		kgNguiUtils.SetAnchorUpdate( this.transform, UIRect.AnchorUpdate.OnStart );

		yield break;
	}

	protected override void showing()
	{
		// The scroll bar size is reset to zero before the sections refill the scroll view.
		this._scrollView.verticalScrollBar.barSize = 0.0f;
		this._header.set( this._history );
		this._attackInfo.set( this._history );
		this._defenseInfo.set( this._history );
	}
	
	private void observeEvt()
	{
		UIEventListener.Get(this._attackInfo.guardianButton.gameObject).onClick += 
		(_) =>
		{
			var sp = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.spAlert;
			sp.show(this._history.AttackTroops, 0);
		};

	}
}
