/*
 * Draws one reward slot. setRewardItem switches on the reward type and calls a setter that picks
 * which child widgets to show and fills the icon, level, rarity and count. The slot is reused from
 * one reward to the next, so each setter sets the active state of every widget it relies on, and
 * setEmpty hides all of them. Troop rewards use the nested Troops panel, filled from the troop
 * database, while the other types share one item icon sprite.
 */
using System;
using UnityEngine;

public class GUI_TownB_RewardItem : MonoBehaviour {

	[SerializeField] Troops		_troops		= null;
	[SerializeField] UISprite	_itemIcon	= null;
	[SerializeField] UILabel	_level		= null;
	[SerializeField] UISprite	_rarity		= null;
	[SerializeField] UILabel	_number		= null;

	#region シリアライズ項目用のクラス
	
	[Serializable]
	class Troops
	{
		[SerializeField] UISprite _panel		= null;
		[SerializeField] UISprite _icon			= null;
		[SerializeField] UISprite _attackType	= null;
		[SerializeField] UISprite _elementType	= null;


		/// <summary>
		/// Fills the icon and the attack and element type sprites from the troop's PLVMaster; show
		/// and hide decide whether the panel is visible.
		/// </summary>
		public void set( Share.TroopsInformation troopsInfo)
		{
			var spriteName = GUI_SpriteName.Instance;

			this._icon.setTroopsIcon( troopsInfo.PLVMaster.TroopsID );
			this._attackType.spriteName	= spriteName.GetAttackType(		troopsInfo.PLVMaster.AttackType );
			this._elementType.spriteName	= spriteName.GetElementType(	troopsInfo.PLVMaster.ElementType );
		}

		public void show(bool show = true)
		{
			this._panel.gameObject.SetActive(show);
		}

		public void hide()
		{
			show(false);
		}
	}

	#endregion

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="data">Data.</param>
	public void setRewardItem( Share.PvpRewardItem data )
	{
		// Any reward type not listed here falls to setEmpty and leaves the slot blank.
		switch( data.RewardType )
		{
			case Share.PVP_REWARD_TYPE.TROOPS:
				setTroops( data.RewardId, data.RewardValue );
				break;
			case Share.PVP_REWARD_TYPE.CRYSTAL:
				// For crystals, the TelretiaRewardType field is passed as the level shown in the
				// Lv label.
				setCrystal( data.RewardId, data.TelretiaRewardType, data.RewardValue );
				break;
			case Share.PVP_REWARD_TYPE.WEAPON:
				setWeapon( data.RewardId, data.RewardValue );
				break;
			case Share.PVP_REWARD_TYPE.GOLD:
				setGold( data.RewardValue );
				break;
			case Share.PVP_REWARD_TYPE.FRIENDPOINT:
				setFriendPoint( data.RewardValue );
				break;
			case Share.PVP_REWARD_TYPE.TICKET:
				setTicket( data.RewardId, data.RewardValue );
				break;
			case Share.PVP_REWARD_TYPE.JEWEL:
				setJewel( data.RewardValue );
				break;
			default:
				setEmpty();
				break;
		}
		// Resizes the item icon to its sprite's native size after every branch, including those
		// that hid it.
		this._itemIcon.MakePixelPerfect();
	}

	/// <summary>
	/// Hides every part of the slot. It is used for unknown types and by the list view for slots
	/// past the end of the reward array.
	/// </summary>
	public void setEmpty()
	{
		this._troops.hide();
		this._itemIcon.gameObject.SetActive(false);
		this._level.gameObject.SetActive(false);
		this._rarity.gameObject.SetActive(false);
		this._number.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 兵士
	/// </summary>
	/// <param name="id"></param>
	/// <param name="number"></param>
	protected void setTroops( int id, int number )
	{
		var troopsInfo = ShareTroopsDB.Instance.GetTroopsInfoByNo(id);

		// Troops show their own panel instead of the shared item icon, and never a level.
		this._troops.show();
		this._itemIcon.gameObject.SetActive(false);
		this._level.gameObject.SetActive(false);
		
		this._troops.set(troopsInfo);
		
		setRarity(troopsInfo.PLVMaster.Rarity);
	
		setNum(number);
	}

	/// <summary>
	/// チケット
	/// </summary>
	/// <param name="id"></param>
	/// <param name="number"></param>
	protected void setTicket(int id, int number)
	{

		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);
		
		// Tickets show no rarity, and their icon comes from the ticket's IconNo rather than from
		// its id.
		var ticketInfo = ShareItemDB.Instance.GetTicketInfoByNo( id );
		
		this._itemIcon.spriteName = GUI_SpriteName.Instance.GetTicketIcon( ticketInfo.IconNo );

		this._level.gameObject.SetActive(false);
		this._rarity.gameObject.SetActive(false);

		setNum(number);
	}

	/// <summary>
	/// 武器
	/// </summary>
	/// <param name="id"></param>
	/// <param name="number"></param>
	protected void setWeapon( int id, int number )
	{
		var weaponInfo = ShareItemDB.Instance.GetWeaponParamInfoByNo(id);
		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);
		
		// The weapon icon is chosen by slot type and main element, not by id.
		this._itemIcon.spriteName = GUI_SpriteName.Instance.GetWeaponIcon( weaponInfo.SlotType, weaponInfo.mainElementType );

		this._level.gameObject.SetActive(false);
		
		setRarity(weaponInfo.Rarity);

		setNum(number);
	}

	/// <summary>
	/// 結界
	/// </summary>
	/// <param name="id"></param>
	/// <param name="level"></param>
	/// <param name="number"></param>
	protected void setCrystal( int id, int level, int number )
	{
		// Crystal rewards take their icon and rarity from the guardian entry in the defense
		// database.
		var guardianInfo = ShareDefenseDB.Instance.GetGuardianInfoByNo(id);
		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);

		this._itemIcon.spriteName = GUI_SpriteName.Instance.GetCrystalIcon( guardianInfo.ElementType );

		this._level.gameObject.SetActive(true);
		// Level 3, for example, shows "Lv3".
		this._level.text = "Lv" + level;

		setRarity(guardianInfo.Rarity);

		setNum(number);
	}

	/// <summary>
	/// 武器強化石
	/// </summary>
	/// <param name="id"></param>
	/// <param name="number"></param>
	protected void setWeaponMaterial( int id, int number )
	{
		var weaponMatInfo = ShareItemDB.Instance.GetWeaponMaterialInfoByNo(id);

		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);

		// Unlike troops and weapons, the material icon is chosen directly by id.
		this._itemIcon.spriteName = GUI_SpriteName.Instance.GetWeaponMaterialIcon( id );

		this._level.gameObject.SetActive(false);

		setRarity(weaponMatInfo.rarity);

		setNum(number);
	}

	/// <summary>
	/// 進化素材
	/// </summary>
	/// <param name="id"></param>
	/// <param name="number"></param>
	protected void setEvolutionMaterial( int id, int number )
	{
		var evolutionMatInfo = ShareItemDB.Instance.GetEvolutionMaterialInfoByNo(id);

		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);

		// Works like the weapon material setter, but reads the evolution material table.
		this._itemIcon.spriteName = GUI_SpriteName.Instance.GetEvolutionMaterialIcon( id );

		this._level.gameObject.SetActive(false);

		setRarity(evolutionMatInfo.rarity);

		setNum(number);
	}

	/// <summary>
	/// 魔宝石
	/// </summary>
	/// <param name="number"></param>
	protected void setJewel(int number)
	{
		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);
		
		// Jewel and friend point rewards use fixed sprite names instead of a lookup, and they show
		// no rarity.
		this._itemIcon.spriteName = "LoginReward_02";

		this._level.gameObject.SetActive(false);

		this._rarity.gameObject.SetActive(false);

		setNum(number);
	}

	/// <summary>
	/// ゴールド
	/// </summary>
	/// <param name="number"></param>
	protected void setGold(int number)
	{
		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);

		// Gold uses the drop item icon for GOLD.
		this._itemIcon.spriteName = GUI_SpriteName.Instance.GetDropItemIcon( Share.DROP_ITEM.GOLD );

		this._level.gameObject.SetActive(false);

		this._rarity.gameObject.SetActive(false);

		setNum(number);
	}

	/// <summary>
	/// メダル
	/// </summary>
	/// <param name="number"></param>
	protected void setFriendPoint(int number)
	{
		this._troops.hide();
		this._itemIcon.gameObject.SetActive(true);
		
		this._itemIcon.spriteName = "LoginReward_01";

		this._level.gameObject.SetActive(false);

		this._rarity.gameObject.SetActive(false);

		setNum(number);
	}

	/// <summary>
	/// レアリティ設定
	/// </summary>
	/// <param name="rare"></param>
	private void setRarity( Share.RARITY rare )
	{
		// Turns the rarity sprite on, since a previous reward in this slot may have hidden it.
		this._rarity.gameObject.SetActive(true);

		this._rarity.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber(rare);
	}

	/// <summary>
	/// 数表示
	/// </summary>
	/// <param name="number"></param>
	/// <param name="thousandSep_flg"></param>
	private void setNum( int number, bool thousandSep_flg = true )
	{
		// 12345 shows "×12,345" with the separator and "×12345" without it; every caller here uses
		// the default.
		this._number.gameObject.SetActive(true);

		if( thousandSep_flg )
		{
			this._number.text = "×" + number.ToString( "#,###0" );
		}
		else
		{
			this._number.text = "×" + number.ToString();
		}
	}
}
