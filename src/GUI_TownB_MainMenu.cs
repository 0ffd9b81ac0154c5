/*
 * Exposes the town main menu's inspector-assigned buttons and factory submenu through read-only
 * properties, so other scripts can attach their handlers. Each property returns its field
 * unchanged, and Start and Update do nothing.
 */
using UnityEngine;

/// <summary>
/// メインメニュー
/// 
/// このコンポーネントは名前を加えているだけです
/// </summary>
public class GUI_TownB_MainMenu : MonoBehaviour
{
	#region api
	public UIButton btOpenSortInfo{ get{ return( mSortButton ); } }
	public UIButton btOpenQuest{ get{ return( mQuestButton ); } }
	public UIButton btOpenKingdom{ get{ return( mKingdomButton ); } }
	public UIButton btOpenShop{ get{ return( mShopButton ); } }
	public UIButton btOpenParty{ get{ return( mPartyButton ); } }
	public UIButton btOpenTrade{ get{ return( mTradeButton ); } }
	public GUI_TownB_FactorySubMenu factorySubMenu
	{
		get{ return( mFactorySubMenu ); }
	}
	#endregion

	#region unity
	/// <summary>
	/// A property returns null for any of these left empty in the inspector.
	/// </summary>
	[SerializeField] protected UIButton mSortButton;
	[SerializeField] protected UIButton mQuestButton;
	[SerializeField] protected UIButton mKingdomButton;
	[SerializeField] protected UIButton mShopButton;
	[SerializeField] protected UIButton mPartyButton;
	[SerializeField] protected UIButton mTradeButton;
	[SerializeField] protected GUI_TownB_FactorySubMenu mFactorySubMenu;
	#endregion

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
