/*
 * Shows one helper card in the helper list, adding special combo info, earned-point text and a
 * select button. The select button passes this card's HumanNumber to the helper select screen. A
 * long press on the unit view opens the troops status screen.
 */
using UnityEngine;
using Gui;

public class GUI_TownB_HelperInfo : GUI_TownB_FriendInfoViewBase {
	
	//ユニット情報
	public int		HumanNumber;
	// the helper's uid and data, set by GUI_TownB_HelperSelect with each card
	public int		uid;
	public Share.HelperTroopsData	userData;
	
	public GUI_TownB_HelperSelect m_HelperSelect;

	[SerializeField]
	private UILabel			 m_PointCount;
	[SerializeField]
	private UILabel			 m_getPointString;

	[SerializeField]
	private UISprite m_SelectButton;
		



	
	public override void SetHelperData(Share.HelperTroopsData _db)
	{
		base.SetHelperData(_db);
		
		SetSpCombo( _db.HelperTroops );
	}
	
	
	public int homonPoint
	{
		set
		{

			// A positive value shows +value with ポイント in red. Zero or less clears the count and
			// shows ポイント\n獲得済み in white.
			bool visible = value > 0;

			m_PointCount.text		= visible ? "+" + value.ToString() : string.Empty;
			m_getPointString.text	= visible ? "\nポイント"            : "ポイント\n獲得済み";
			m_getPointString.color	= visible ? Color.red : Color.white;
		}
	}

	
	public bool isSelectActive
	{
		set
		{
			m_SelectButton.gameObject.SetActive( value );
		}
	}
	
	//選んだ時のボタン
	public void OnClickSelectButton()
	{
		m_HelperSelect.OnSelectHelper(HumanNumber);
	}

	void Awake()
	{
		// A long press fires the LONG_PRESS game action, then opens the troops status screen for
		// the helper's troops with the helper leader effect.
		this.UnitSimpleView.onLongPressed += (GUI_TownB_SimpleView _view) =>
		                               {
			ShareAction.instance.GameAction( Share.ACTION.LONG_PRESS , null );
			Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_TroopsStatus>().Show( DataHelper.HelperTroops, false, GUI_TownB_TroopsStatus.LeaderEffect.helper);
		};
	}
}
