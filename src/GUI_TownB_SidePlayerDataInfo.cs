/*
 * Shows the player's jewels, gold, stamina, VS medals, friend points and ticket counts in a side
 * panel. OnEnable refreshes every value and subscribes to player and ticket update events, and
 * OnDisable unsubscribes from both. showItems takes a DataType flag set and activates the matching
 * rows. alignItem then repositions the grid and sizes the widget to the number of visible rows.
 */
using evrovel.unity;
using Share;
using System;
using UnityEngine;

/// <summary>
/// プレイヤーのデータ情報を表示するクラス
/// </summary>
[GUI_TownB_SideContensAttribute("GUI/SideContents/PlayerDataInfo", 78f, 0f)]
public class GUI_TownB_SidePlayerDataInfo : GUI_TownB_SideContents
{
	/// <summary>
	/// バリューを表示するクラス
	/// </summary>
	[Serializable]
	private class Val
	{
		public UILabel _jewelLabel;				//< 聖霊石
		public UILabel _staminaTicketLabel;			//< スタミナ回復カードのラベル
		/// <summary>
		/// Count of VS medal recovery tickets, refreshed when a RECOVER_VS_MEDAL ticket changes.
		/// </summary>
		public UILabel _vsMedalTicketLabel;
		public UILabel _goldLabel;					//< お金
		public UILabel _staminaLabel;				//< 体力
		public UIProgressBar _staminaProgressBar;	//< 体力の残量バーを扱う構造体
		/// <summary>
		/// Indexed 0 to 2 in updatePlayerData, so it needs at least three sprites.
		/// </summary>
		public UISprite[] vsMedals;					//< VSメダルのスプライト
		public UILabel _vsMedalStore;				//< VSメダル
		public UILabel _gachaTicketLabel;			//< ガチャチケットの枚数
		public UILabel _frindPlabel;				//< フレンドポイント
	}
	/// <summary>
	/// スプライトの構造体
	/// </summary>
	[Serializable]
	private class Sprite
	{
		public UISprite _jewel;				//< 聖霊石
		public UISprite _staminaTicket;		//< スタミナチケット
		public UISprite _vsMedalTicket;
		public UISprite _gold;				//< お金
		public UISprite _stamina;			//< 体力
		public UISprite _vsMedal;				//< VS メダル
		public UISprite _gachaTicket;		//< ガチャチケット
		public UISprite _friendP;			//< フレンドポイント
	}

	/// <summary>
	/// アイテムの属性
	/// </summary>
	[FlagsAttribute]
	public enum DataType
	{
		/// <summary>
		/// Each item is its own bit so that rows can be combined with |.
		/// </summary>
		jewel				= 1 << 0,
		gold				= 1 << 1,
		stamina				= 1 << 2,
		vsMedal				= 1 << 3,
		frientP				= 1 << 4,
		vsMedalTicket		= 1 << 5,
		staminaTicket		= 1 << 6,
		gachaTicket			= 1 << 7,

		jewelAndGold		= jewel | gold,
		jewelAndFriendP		= jewel | frientP,
		/// <summary>
		/// The shop set shows stamina and VS medal rows as well as the jewel and ticket rows.
		/// </summary>
		shop				= jewel | stamina | vsMedal | vsMedalTicket | staminaTicket,
		shopJewel			= jewel | staminaTicket | vsMedalTicket,
		gacha				= jewel | frientP | gachaTicket,
		/// <summary>
		/// Despite its name, all covers only jewel, stamina and VS medal. It is the default for
		/// showItems and alignItem.
		/// </summary>
		all					= jewel | stamina | vsMedal,
	}

	//--------------------------------------
	//! @brief Inspectorでアタッチするもの
	//--------------------------------------

	[SerializeField] private UIGrid m_grid;					//< アイテムの並びを管理するもの		
	[SerializeField] private Sprite m_sprite;				//< 全てのスプライトを扱う構造体
	[SerializeField] private Val m_val;						//< 全て値を扱う構造体

	//--------------------------------------
	//! @brief プライベート
	//--------------------------------------

	//! @brief ウィジェット変数
	private UIWidget _widget;
	/// <summary>
	/// The UIWidget is looked up on first use and cached; setupLayout and alignItem size it.
	/// </summary>
	private UIWidget GetWidget()
	{
		if (_widget == null)
		{
			_widget = GetComponent<UIWidget> ();
		}
		return _widget;
	}

	public override void setupLayout(GUI_TownB_ContentsLayout a)
	{
		// Anchoring both edges to the side frame makes the widget's width follow the frame.
		GetWidget ().leftAnchor.target = a.SideFrame;
		GetWidget ().rightAnchor.target = a.SideFrame;
	}

	/// <summary>
	/// 起動時
	/// </summary>
	private void OnEnable ()
	{
		updatePlayerData ();
		// Passing null refreshes all three ticket labels at once.
		updateTicketData (null);
		// Each subscription here is paired with a removal in OnDisable, so a disabled panel stops
		// receiving updates.
		SharePlayerDB.Instance.PlayerUpdateEvt += updatePlayerData;
		ShareItemDB.instance.updateTicketStoreEvt += updateTicketData;
	}

	/// <summary>
	/// 起動解除時の処理
	/// </summary>
	private void OnDisable ()
	{
		SharePlayerDB.Instance.PlayerUpdateEvt -= updatePlayerData;
		ShareItemDB.instance.updateTicketStoreEvt -= updateTicketData;
	}

	/// <summary>
	/// プレイヤーデータの更新処理(常駐型です)
	/// </summary>
	public void updatePlayerData()
	{
		SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();
		CastleData castleData = ShareFactoryDB.INSTANCE.GetCastleData ();

		// Groups digits in thousands, so 1234567 reads "1,234,567" and 0 reads "0".
		string colorBorder = "#,###0";				//< ボーダー

		//@聖霊石の所持数が上限に達したら赤、そうでなければ白とする
		{
			m_val._jewelLabel.text = data.Jewel.ToString(colorBorder);
			// Turns red at 999999 or more.
			m_val._jewelLabel.color = data.Jewel >= 999999 ? Color.red : Color.white;
		}

		//@ゴールドの所持数が上限に達したら赤
		m_val._goldLabel.text = data.gold.ToString(colorBorder);
		m_val._goldLabel.color = data.gold >= 999999999 ? Color.red : Color.white;

		//@スタミナの色を変更
		Color color = data.Stamina > castleData.MaxStamina ? Color.cyan : Color.white;
		m_val._staminaLabel.text = string.Format ("{0}{1}[-]/{2}", Utils.UILabelColorText (color), data.Stamina, castleData.MaxStamina);
		//@スタミナバー
		m_val._staminaProgressBar.value = Mathf.Clamp ((float)data.Stamina / (float)castleData.MaxStamina, 0f, 1f);

		//@VSメダルの更新
		for(int i = 0; i < 3; ++i)
		{
			// Medal i is full when i < VsMedal. With VsMedal 2, the first two medals are full and
			// the third is empty.
			m_val.vsMedals [i].spriteName = i < data.VsMedal ? "VersusMedal_01" : "VersusMedal_02";
		}

		//@VSメダルの色
		Color vsMedalColor = data.VsMedal <= 3 ? Color.white : Color.cyan;
		m_val._vsMedalStore.text = string.Format ("{0}{1}[-]/{2}", Utils.UILabelColorText (vsMedalColor),
		                                          data.VsMedal,
		                                          3);

		//@フレンドポイントを更新
		m_val._frindPlabel.text = data.FriendPoint.ToString (colorBorder);
	}

	/// <summary>
	/// チケットの枚数の更新
	/// </summary>
	public void updateTicketData(TicketInformation ticketInfo)
	{
		string colorBorder = "#,###0";				//< ボーダー

		// Each block runs when ticketInfo is null or when its type matches, so one event refreshes
		// only its own label.
		if (ticketInfo == null || ticketInfo.TicketType == TICKET_TYPE.RECOVER_POPULATION) {
			//@スタミナ
			ItemStoreData item = ShareItemDB.instance.GetStaminaTicketStore ();
			m_val._staminaTicketLabel.text = item.num.ToString (colorBorder);
		}
		if (ticketInfo == null || ticketInfo.TicketType == TICKET_TYPE.RECOVER_VS_MEDAL) {
			//@VSメダル
			ItemStoreData item = ShareItemDB.instance.GetVsMedalTicketStore ();
			m_val._vsMedalTicketLabel.text = item.num.ToString (colorBorder);
		}
		if (ticketInfo == null || ticketInfo.TicketType == TICKET_TYPE.GACHA) {
			//@ガチャ
			int ticketSum = ShareItemDB.instance.GetTotalGachaTicketNum ();
			m_val._gachaTicketLabel.text = ticketSum.ToString (colorBorder);
		}
	}

	/// <summary>
	/// アイテムを表示します
	/// </summary>
	public void showItems(DataType type = DataType.all)
	{
		show (true);
		// Every row is set on or off from the flags, so a row not in type is hidden even if it was
		// shown before.
		m_sprite._jewel.gameObject.SetActive (checkBit (type, DataType.jewel));
		m_sprite._staminaTicket.gameObject.SetActive (checkBit (type, DataType.staminaTicket));
		m_sprite._vsMedalTicket.gameObject.SetActive (checkBit (type, DataType.vsMedalTicket));

		m_sprite._gold.gameObject.SetActive (checkBit (type, DataType.gold));
		m_sprite._stamina.gameObject.SetActive (checkBit (type, DataType.stamina));
		m_sprite._vsMedal.gameObject.SetActive (checkBit (type, DataType.vsMedal));
		m_sprite._gachaTicket.gameObject.SetActive (checkBit (type, DataType.gachaTicket));
		m_sprite._friendP.gameObject.SetActive (checkBit (type, DataType.frientP));
		// Must run after the rows are toggled, because it counts active children.
		alignItem (type);
	}

	/// <summary>
	/// アイテムの並び方を整えます
	/// </summary>
	private void alignItem(DataType type = DataType.all)
	{
		// Repositions the grid and then puts it back at a fixed offset of -35 on y.
		m_grid.Reposition ();
		Vector3 gridPosition = new Vector3 (0f, -35f, 0f);
		m_grid.transform.localPosition = gridPosition;

		int cnt = 0;
		// Counts every active child of the grid, whatever flags were passed.
		for (int i = 0; i < m_grid.transform.childCount; ++i) {
			Transform c = m_grid.transform.GetChild (i);
			if (c.gameObject.activeSelf) {
				++cnt;
			}
		}

		//@basic値 + アイテムの１つの高さ * の数
		GetWidget().height = 14 + 54 * cnt;
	}

	/// <summary>
	/// ビットが成立しているかどうか
	/// </summary>
	private bool checkBit(DataType tgt, DataType flag)
	{
		// True if the two values share any bit, so checkBit(shop, jewel) is true.
		return (tgt & flag) != 0;
	}
}
