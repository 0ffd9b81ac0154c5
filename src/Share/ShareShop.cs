/*
 * Serves the shop's product lists and carries out purchases and sales for a lazily created
 * singleton. Most public operations first check TelretiaOnlineProc.IsEnabled(): when it is on they
 * start a TelretiaOnlineProc coroutine that invokes the callback later; when it is off they change
 * the player, item, troop and guardian stores locally and invoke the callback at once with OK
 * codes. Product arrays are cached in fields; each Get fills a null cache through its Update,
 * which falls back to ShareDummyData or TownParameterData when handed null. The Share namespace at
 * the end defines the item records those lists hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using evrovel.unity.linq;
using Share;
using UnityEngine;

public class ShareShop
{

	/**
	 * @brief	購入できる最大ジュエル値
	 */
	public const int	MAX_JEWEL = 999999;		///< 購入できる最大ジュエル値

	/**
	 * @brief	購入できる最大ゴールド値
	 */
	public const int	MAX_GOLD = 999999999;	///< 購入できる最大ゴールド値

	/**
	 * @brief	ショップのゴールドドーナァツ数上限
	 */
	public const int 	MAX_DONUT_NUM = 10;		///< ショップのゴールドドーナァツ数上限

	/**
	 * @brief	ガチャのチケットの提供ID
	 */
	public const int	TICKET_ID_GACHA = 4;	///< ガチャのチケットの提供ID

	#region --- Singleton ---
	/// <summary>
	/// Created on the first Instance read and cleared by RemoveInstance; a fresh instance starts
	/// with every cache null.
	/// </summary>
	private static ShareShop m_Instance = null;

	/// <summary>
	/// Built on the first offline GetSaleInfo call and kept for the instance's life, so later
	/// DummyData changes do not rebuild it.
	/// </summary>
	private Dictionary<Share.HomeInfoType, Share.HomeInformation> m_SaleInfoDic = null;

	/// <summary>
	/// Private so that Instance is the only way to obtain an object.
	/// </summary>
	private ShareShop()
	{
		Awake();
	}

	/**
	 * @brief	Singleton Interface
	 * @return
	 */
	/// <summary>Offline sample data (the sample scene hands it over).</summary>
	public ShareDummyData dummyData { get; set; }

	/// <summary>
	/// Lazily creates the single instance on first read and returns the same object afterwards.
	/// </summary>
	public static ShareShop Instance
	{
		get
		{
			if ( m_Instance == null )
			{
				m_Instance = new ShareShop();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// Dropping the instance also drops every cached list and the sale dictionary, so the next Get
	/// on a new instance reloads from the fallback sources.
	/// </summary>
	public static void RemoveInstance()
	{
		m_Instance = null;
	}
	#endregion

	/// ショップで提供するアイテムデータの配列
	/// StaminaInfo/JewelInfo/GoldInfoを使ってください。
	private ShopItemData[]	m_ShopJewelInfos 		= null;
	private ShopItemData[]	m_ShopStaminaInfos 		= null;
	private ShopItemData[]	m_ShopGoldInfos 		= null;
	private ShopItemData[]	m_ShopVsMedalInfos 		= null;
	private ShopStoreFrameData[] m_ShopStoreFrameInfos 	= null;

	/// ショップで購入したアイテムごとの経過時間パターンによる製造完了時間短縮に必要なジュエル数通知が遅いデータ配列
	private TimeToRequireJewelInformation[] m_FactoryLevelUpRequireJewelInfos	= null;

	/// ショップで購入したアイテムごとの経過時間パターンによる製造完了時間短縮に必要なジュエル数通知が早いデータ配列
	private TimeToRequireJewelInformation[] m_FactoryProductCompleteInfos		= null;
	/// <summary>
	/// GetSaleInfo reads this field through DummyData, not the dummyData auto-property above.
	/// </summary>
	private ShareDummyData	m_DummyData = null;
	public ShareDummyData DummyData { get { return m_DummyData; } set { m_DummyData = value; } }

	public string PaymentServicesPage { get { return "PaymentServices.html"; } }
	public string CommercialTransactionsPage { get { return "CommercialTransactions.html"; } }
	private void Awake()
	{
	}

	#region --- Setup ---
	/**
	 * @brief	Starmin購入できる上限値を取得
	 * @param	rankLevel	ランク
	 */
	public int GetLimitPurchasedAmount( int rankLevel )
	{
		// Online, the limit comes from the server side; offline, a fixed table below applies.
		if( TelretiaOnlineProc.IsEnabled() )
		{
			return TelretiaOnlineProc.GetCesaLimit(rankLevel);
		}
		else
		{
			// Offline table: below 16 gives 5000, 16 to 19 gives 30000, and 20 or more falls
			// through to -1.
			if      ( rankLevel < 16 ) { return 5000; }
			else if ( rankLevel < 20 ) { return 30000; }
		}

		// -1 means no limit; callers test for a value of zero or more before filtering.
		return -1;
	}

	/**
		@brief	Starmin購入できる上限値を取得（ランク指定なし）
	*/
	public int GetLimitPurchasedAmount()
	{
		// Reads the player record, so SharePlayerDB must hold player data before this is called.
		SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();

		// 誕生日未登録の場合は上限なし
		if( player.IsRegistedBirth == false )
		{
			// An unregistered birth gives no limit.
			return -1;
		}

		// The player's Age is passed as the rank argument, so offline an age of 15 gives 5000 and
		// 18 gives 30000.
		return GetLimitPurchasedAmount(player.Age);
	}
	#endregion


	#region ------ Jewel Shop ------
	/**
	 * @brief	ショップが提供するアイテム情報(ストーム数 / 値段の一覧)を取得
	 * @return	ショップが提供するアイテム情報の一覧
	 */
	public ShopItemData[] GetJewelInfos()
	{
		// Returns the cached array if set, otherwise loads the fallback through UpdateJewelInfos
		// and returns that.
		if (m_ShopJewelInfos != null) { return m_ShopJewelInfos; }
		this.UpdateJewelInfos(null);
		return m_ShopJewelInfos;
	}

	/**
	 * @brief	ショップの販売アイテムリストを提供する
	 * @param	[in]	data	提供するアイテムデータの配列
	 */
	public void UpdateJewelInfos( ShopItemData[] data )
	{
		// Only null triggers the fallback; an empty array is stored as it is and stays empty.
		if (data == null) { data = ShareDummyData.GetDummyShopJewelInfos(); }
		m_ShopJewelInfos = data;
	}

	/// <summary>
	/// Marked obsolete and has an empty body, so calling it changes nothing.
	/// </summary>
	[System.Obsolete( "Don't Use" )]
	public void UpdatePopulationInfos( ShopItemData[] data )
	{
	}
	#endregion

	#region ------ Stamina Shop ------
	/**
	 * @brief	お買い物アイテムリストを取得
	 * @return	お買い物アイテムリスト
	 */
	public ShopItemData[] GetStaminaInfos()
	{
		// Same lazy pattern as GetJewelInfos, backed by m_ShopStaminaInfos.
		if (m_ShopStaminaInfos != null) { return m_ShopStaminaInfos; }
		UpdateStaminaInfos( null );
		return m_ShopStaminaInfos;
	}

	/**
	 * @brief	お買い物アイテムリストを提供する
	 * @param	[in]	data	提供するアイテムデータの配列
	 * 
	 * public(テスト用)
	 */
	public void UpdateStaminaInfos( ShopItemData[] data )
	{
		// Null falls back to the dummy stamina list; any other array, empty included, replaces the
		// cache.
		if (data == null) { data = ShareDummyData.GetDummyShopStaminaInfos(); }
		m_ShopStaminaInfos = data;
	}
	#endregion


	#region ------ Gold Shop ------
	/**
	 * @brief	ゴールドアイテムリストを取得
	 */
	public ShopItemData[] GetGoldInfos()
	{
		// Same lazy pattern, backed by m_ShopGoldInfos.
		if (m_ShopGoldInfos != null) { return m_ShopGoldInfos; }
		UpdateGoldInfos( null );
		return m_ShopGoldInfos;
	}

	/**
	 * @brief	ゴールドアイテムリストを提供する
	 * @param	[in]	data	提供するアイテムデータの配列
	 */
	public void UpdateGoldInfos( ShopItemData[] data )
	{
		// Null falls back to the dummy gold list.
		if (data == null) { data = ShareDummyData.GetDummyShopGoldInfos(); }
		m_ShopGoldInfos = data;
	}
	#endregion


	#region ------ VS.Medal Shop ------
	/**
	 * @brief	アイテムリストを取得
	 * @return	アイテムリスト
	 */
	public ShopItemData[] GetVsMedalInfos()
	{
		// Same lazy pattern, backed by m_ShopVsMedalInfos.
		if (m_ShopVsMedalInfos != null) { return m_ShopVsMedalInfos; }
		UpdateVsMedalInfos( null );
		return m_ShopVsMedalInfos;
	}

	/**
	 * @brief	アイテムリストを提供する
	 * @param [in] data 提供するアイテムデータの配列
	 */
	public void UpdateVsMedalInfos( ShopItemData[] data )
	{
		// Null falls back to the dummy VS medal list.
		if (data == null) { data = ShareDummyData.GetDummyShopVsMedalInfos(); }
		m_ShopVsMedalInfos = data;
	}
	#endregion


	#region ------ Expansion Store Shop ------
	/**
	 * @brief	アイテムリストを取得
	 * @return	アイテムリスト
	 */
	public ShopStoreFrameData[] GetExpansionStoreFrameInfos()
	{
		// Same lazy pattern, but the cache holds ShopStoreFrameData so frameType survives for
		// BuyExpansionStoreAsync.
		if (m_ShopStoreFrameInfos != null) { return m_ShopStoreFrameInfos; }
		UpdateExpansionStoreFrameInfos( null );
		return m_ShopStoreFrameInfos;
	}

	/**
	 * @brief	枠購入情報リストを提供する
	 * @param [in] data 提供するアイテムデータの配列
	 */
	public void UpdateExpansionStoreFrameInfos( ShopStoreFrameData[] data )
	{
		// Null falls back to the dummy store-frame list.
		if (data == null) { data = ShareDummyData.GetDummyShopExpansionStoreInfos(); }
		m_ShopStoreFrameInfos = data;
	}
	#endregion


	#region ------ Factory ------
	//	施設レベルUP時短
	/**
	 * @brief		施設レベルUP時短に必要なジュエル
	 * @param	[in]	ts		サーバ時刻と施設レベルUP完了終了時刻の差
	 * @return		時刻差ts時間に対して必要なジュエル値
	 */
	public int GetFactoryLevelUpRequireJewel( System.TimeSpan ts )
	{
		// Loads the level-up table lazily, then leaves the lookup of the jewel cost for time span
		// ts to TimeToRequireJewelInformation.GetRequireJewel.
		return Share.TimeToRequireJewelInformation.GetRequireJewel( this.GetFactoryLevelUpRequireJewelInfos(), ts );
	}

	/**
		@brief		ショップで購入したアイテムごとの経過時間パターンによる施設レベルUP完了時間短縮に必要なジュエル数通知が遅いデータ配列を取得
	*/
	private TimeToRequireJewelInformation[] GetFactoryLevelUpRequireJewelInfos()
	{
		// Cached after the first load; later calls reuse the same array.
		if (m_FactoryLevelUpRequireJewelInfos != null) { return m_FactoryLevelUpRequireJewelInfos; }
		this.UpdateFactoryLevelUpRequireJewelInfos(null);
		return m_FactoryLevelUpRequireJewelInfos;
	}

	
	/**
	 * @brief		ショップで購入したアイテムごとの経過時間パターンによる施設レベルUP完了時間短縮に必要なジュエル数通知が遅いデータ配列
	 * @param [in]	data		提供するデータの配列
	 */
	public void UpdateFactoryLevelUpRequireJewelInfos(TimeToRequireJewelInformation[] data)
	{
		// Null loads the table from TownParameterData instead of dummy data.
		if (data == null) { data = TownParameterData.LoadFactoryLevelUpRequireJewelInfos(); }
		m_FactoryLevelUpRequireJewelInfos = data;
	}
	#endregion


	#region ------ Factory ------
	//	生産完了時短
	/**
	 * @brief		生産完了時短
	 * @param	[in]	ts		サーバ時刻と生産完了終了時刻の差
	 * @return		時刻差ts時間に対して必要なジュエル値
	 */
	public int GetProductCompleteRequireJewel( System.TimeSpan ts )
	{
		// Same lookup as GetFactoryLevelUpRequireJewel, against the product-completion table.
		return Share.TimeToRequireJewelInformation.GetRequireJewel( this.GetProductCompleteRequireJewelInfos(), ts );
	}
	/**
	 * @brief		ショップで購入したアイテムごとの経過時間パターンによる生産完了時間短縮に必要なジュエル数通知が早いデータ配列
	 */
	private TimeToRequireJewelInformation[] GetProductCompleteRequireJewelInfos()
	{
		// Cached after the first load.
		if ( m_FactoryProductCompleteInfos != null ){ return m_FactoryProductCompleteInfos;	}

		this.UpdateProductCompleteRequireJewelInfos( null );
		return m_FactoryProductCompleteInfos;
	}

	/**
	 * @brief		ショップで購入したアイテムごとの経過時間パターンによる生産完了時間短縮に必要なジュエル数通知が早いデータ配列
	 * @param [in]	data		提供するアイテムデータの配列
	 */
	public void UpdateProductCompleteRequireJewelInfos( TimeToRequireJewelInformation[] data )
	{
		// Null loads the product-completion table from TownParameterData.
		if (data == null) { data = TownParameterData.LoadProductCompleteRequireJewelInfos(); }
		m_FactoryProductCompleteInfos = data;
	}
	#endregion


	#region ------ API ------
	/**
	 * @brief			ジュエル販売アイテム一覧を取得
	 * @param callback	呼び出しもとへの返却とコールバックメソッド
	 */
	public void GetJewelItemListAsync( Action<ShopItemData[], SERVER_CHARGE_CODE, SERVER_CODE> callback)
	{
		// The birth check runs before the online/offline branch, so it applies in both modes.
		var player = SharePlayerDB.Instance.GetPlayerData();

		if( !player.IsRegistedBirth ) 
		{															
			// An unregistered birth gets a null list with UNREGIST_BIRTH while the server code
			// stays OK.
			callback(null, SERVER_CHARGE_CODE.UNREGIST_BIRTH, SERVER_CODE.OK);
			return;
		}

		// 既存プレイヤー
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// The coroutine runs on the TelretiaOnlineProc MonoBehaviour, so the callback arrives
			// after this method has returned.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.Shop_UpdateJewelInfos( callback ) );
		}
		else
		{
			// 販売アイテムリストの取得
			var items          = this.GetJewelInfos();
			// Birth is registered at this point, so the limit follows the player's Age. With a
			// limit of 5000 and 4000 already purchased, an item costing 1000 stays (5000 is not
			// over) while one costing 1200 is dropped (5200).
			var maxPurchaseNum = this.GetLimitPurchasedAmount();

			// -1はムゲンの値で上限がないと定義しています
			if( maxPurchaseNum >= 0 )
			{
				// 購入上限を超えるものはリストへ出さない
				items = items
						.Where(value => player.PurchasedAmount + value.buyValue <= maxPurchaseNum)
						.ToArray();
			}

			// The filtered array may be empty when every item would pass the limit.
			callback( items, SERVER_CHARGE_CODE.OK, SERVER_CODE.OK );
		}

		return;
	}


	/**
		@brief			ショップ販売アイテム一覧を取得
	
		@param	[in]	callback	呼び出しもとへの返却とコールバックメソッド
	*/
	public void GetShopItemListAsync( SHOP_TYPE type, Action<ShopItemData[], SERVER_SHOP_CODE, SERVER_CODE> callback)
	{
		// NONE is answered at once with a null list, shop code OK and server code NOT_FOUND.
		if(type == SHOP_TYPE.NONE)
		{
			callback( null, SERVER_SHOP_CODE.OK, SERVER_CODE.NOT_FOUND);
			return;
		}

		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, only these three types start a coroutine; any other type starts nothing and
			// the callback is never invoked.
			switch( type )
			{
			case SHOP_TYPE.VS_MEDAL:
				SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.Shop_UpdateVsMedalInfos( callback ) );
				break;
			case SHOP_TYPE.EXPANSION_STORE_FRAME:
				SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.Shop_UpdateExpansionStoreFrameInfos( callback ) );
				break;
			case SHOP_TYPE.STAMINA:
				SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.Shop_UpdateStaminaInfos( callback ) );
				break;
			}
		}
		else
		{
			// お買い物アイテム一覧を取得
			ShopItemData[] items	= null;

			// Offline, any type other than these three leaves items null and the callback still
			// receives OK codes.
			switch (type) 
			{
			case SHOP_TYPE.VS_MEDAL:				items = this.GetVsMedalInfos();				break;
			// A ShopStoreFrameData[] is assigned to ShopItemData[] through array covariance;
			// storing a plain ShopItemData into that array would throw ArrayTypeMismatchException.
			case SHOP_TYPE.EXPANSION_STORE_FRAME:	items = this.GetExpansionStoreFrameInfos();	break;
			case SHOP_TYPE.STAMINA:					items = this.GetStaminaInfos();				break;
			}

			callback( items, SERVER_SHOP_CODE.OK, SERVER_CODE.OK );
		}

		return;
	}

	/**
	 * @brief			誕生日登録
	 * @param	[in]	year		西暦
	 * @param	[in]	month		月
	 * @param	[in]	action		call back
	 */
	public void RegistBirthAsync( int year, int month, Action<ShopItemData[], SERVER_CHARGE_CODE, SERVER_CODE> action)
	{
		// Online, the server coroutine records the birth and supplies the list to the callback.
		if( TelretiaOnlineProc.IsEnabled() )
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.Shop_SetRatingInfo(action, year, month ) );
		}
		else
		{
			var player = SharePlayerDB.Instance.GetPlayerData();

			// 販売アイテムリストの取得
			var items          = this.GetJewelInfos();
			// This runs before RegistBirth below, so for a player whose birth was not yet
			// registered the limit is -1 and the list is left unfiltered.
			var maxPurchaseNum = this.GetLimitPurchasedAmount();

			// -1はムゲンの値で上限がないと定義しています
			if( maxPurchaseNum >= 0 )
			{
				// 購入上限を超えるものはリストへ出さない
				items = items.Where(value => player.PurchasedAmount + value.buyValue <= maxPurchaseNum).ToArray();
			}

			// The birth is stored only after the list has been built.
			player.RegistBirth(year, month);
			action( items, SERVER_CHARGE_CODE.OK, SERVER_CODE.OK );
		}
	}

	/**
		@brief			ジュエル購入
	*/
	public void BuyJewelAsync(ShopItemData data, Action<ReceivedItemInformation[], SERVER_CHARGE_CODE, SERVER_CODE> action)
	{
		// 購入処理
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine performs the purchase and answers with the received items.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.BuyJewel(data, action ) );
		}
		else
		{
			//仮の処理

			//プレイヤー所持金を取得
			var player = SharePlayerDB.Instance.GetPlayerData();
			// Jewel items credit addJewel, which includes a bonus while one remains; other items
			// credit their v.
			int addJewel =0;
			var jewelItem = data as ShopJewelItemData;
			if( jewelItem != null )
			{
				addJewel = jewelItem.addJewel;
			}
			else
			{
				addJewel = data.v;
			}

			//ジュエルを増やす
			player.SetJewel(player.jewel + addJewel, player.PurchasedAmount + data.buyValue);
			// The purchased total also rises by buyValue, which feeds the limit filter in
			// GetJewelItemListAsync; decrementRest then uses up one bonus, so after the last one
			// addJewel falls back to v.
			var targetItem = data as ShopJewelItemData;
			if(targetItem != null)
			{
				targetItem.decrementRest();
			}

			//ガチャ
			IEnumerable<int> gachaIndices = Enumerable.Range(0, UnityEngine.Random.Range(0, 3));
			// Each received item is generated as dummy data from the troop, guardian, weapon,
			// material and ticket tables.
			ReceivedItemInformation[] receiveItems = gachaIndices.Select(_ => ShareDummyData.GenDummyReceivedItemInfo(
				ShareTroopsDB.Instance.GetInfos(),
				ShareDefenseDB.Instance.GetGuardianInfos(),
				ShareItemDB.Instance.GetWeaponParamInfos(),
				ShareItemDB.Instance.GetWeaponMaterialParamInfos(),
				ShareItemDB.Instance.GetEvolutionMaterialParamInfos(),
				ShareItemDB.Instance.GetTicketInfos()
			)).ToArray();
			// The items are ordered by ReceivedItemInformation.Sort before they reach the
			// callback.
			receiveItems = Share.ReceivedItemInformation.Sort(receiveItems);

			//返却処理
			action( receiveItems, SERVER_CHARGE_CODE.OK, SERVER_CODE.OK );
		}
	}


	/**
		@brief			ゴールド購入
	*/
	public void BuyGoldAsync(ShopItemData data, ShopCallback action)
	{
		//プレイヤー情報を取得
		var player = SharePlayerDB.Instance.GetPlayerData();

		//所持ジュエルを減らす
		player.SetJewel(player.jewel - data.buyValue);
		
		//所持ゴールドを増やす
		player.SetGold(player.gold + data.v);

		// There is no online branch: whatever IsEnabled returns, jewels fall by buyValue and gold
		// rises by v locally before this OK callback.
		action( SERVER_SHOP_CODE.OK, SERVER_CODE.OK );
	}


	/**
		@brief			スタミナ購入
	*/
	public void BuyStaminaAsync(ShopItemData data, ShopCallback action)
	{
		// 購入処理
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine performs the purchase and invokes action.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.BuyStamina(data, action) );
		}
		else
		{
			//プレイヤー情報を取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			// Stamina granted, filled by whichever payment branch runs.
			int proviced;
			// ジュエルで買う
			if( data.buyType == BUY_TYPE.JEWEL )
			{
				int jewelRequire;
				// data.v is used as a percentage rate. It is clamped to 0..100, the jewel cost
				// equals the clamped rate and not buyValue, and stamina is that share of
				// MaxStamina: v 50 with MaxStamina 120 costs 50 jewels and gives 60.
				this.StaminaRateToJewel( data.v, out jewelRequire, out proviced );

				//所持ジュエルを減らす
				player.SetJewel(player.jewel - jewelRequire);

				//スタミナを増加
				player.SetStamina(player.Stamina + proviced);
			}
			// アイテムで買う
			else
			{
				// 回復率から提供スタミナ数を計算
				proviced = this.GetStaminaNumByRate( data.v );

				//アイテムストアデータから減らす
				var ticket = ShareItemDB.Instance.GetTicketInfoByNo( data.itemId );
				// The ticket path computes stamina from the unclamped rate and removes data.num of
				// the ticket looked up by data.itemId.
				ShareItemDB.Instance.DecrementTicketStore( ticket, data.num );

				//スタミナを増加
				player.SetStamina(player.Stamina + proviced);
			}

			// Stamina is added to the current value, not set.
			action( SERVER_SHOP_CODE.OK, SERVER_CODE.OK );
		}
	}


	/**
		@brief			VSメダル購入
	*/
	public void BuyVsMedalAsync(ShopItemData data, ShopCallback action)
	{
		// 購入処理
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine performs the purchase and invokes action.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.BuyVsMedal(data, action) );
		}
		else
		{
			//プレイヤー情報を取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			// Jewel purchases deduct buyValue; any other buyType removes data.num tickets of
			// data.itemId instead.
			if( data.buyType == BUY_TYPE.JEWEL )
			{
				//所持ジュエルを減らす
				player.SetJewel(player.jewel - data.buyValue);
			}
			else
			{
				//アイテムストアデータから減らす
				var ticket = ShareItemDB.Instance.GetTicketInfoByNo( data.itemId );
				ShareItemDB.Instance.DecrementTicketStore( ticket, data.num );
			}

			//VSメダルを増やす
			player.SetVsMedal(player.VsMedal + data.v);
			// Medals rise by v whichever way the item was paid for.
			action( SERVER_SHOP_CODE.OK, SERVER_CODE.OK );
		}
	}

	/**
		@brief			スロット枠数拡張購入
	*/
	public void BuyExpansionStoreAsync(ShopStoreFrameData data, ShopCallback action)
	{
		// 購入処理
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine performs the purchase and invokes action.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.BuyBox(data, action) );
		}
		else
		{
			//プレイヤー情報を取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			//所持ジュエルを減らす
			player.SetJewel(player.jewel - data.buyValue);

			//拡張枠を増やす
			switch( data.frameType )
			{
			// Each frame type raises its own store cap by v; a frameType outside the three named
			// values changes no cap, yet the jewels have already been deducted.
			case ShopStoreFrameData.FRAME_TYPE.TROOPS	: player.SetMaxTroopsStoreNum(player.MaxTroopsStoreNum+data.v);		break;
			case ShopStoreFrameData.FRAME_TYPE.ITEM		: player.SetMaxItemStoreNum(player.MaxItemStoreNum+data.v);			break;
			case ShopStoreFrameData.FRAME_TYPE.GUARDIAN	: player.SetMaxGuardianStoreNum(player.MaxGuardianStoreNum+data.v);	break;
			}

			// The callback reports OK once the cap and the jewels have both been updated.
			action( SERVER_SHOP_CODE.OK, SERVER_CODE.OK );
		}
	}


	/**
		@brief		最大回復
	*/
	public void BuyStaminaMaxAsync( BUY_TYPE item,  System.Action<SERVER_SHOP_CODE, SERVER_CODE> action)
	{
		// 購入処理
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine receives the TelretiaOnlineProc instance along with the
			// payment type.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.BuyStaminaObjectiveLost(TelretiaOnlineProc.Instance, item, action) );
		}
		else
		{
			//プレイヤー情報を取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			// JEWEL pays with jewels; any other BUY_TYPE spends one stamina ticket.
			if( item == BUY_TYPE.JEWEL )
			{
				// 獲得出来うる最大数を購入
				int jewelRequire, proviced;
				// Rate 100 makes the cost 100 jewels; proviced is not used because stamina is set
				// directly below.
				this.StaminaRateToJewel( 100, out jewelRequire, out proviced );

				//所持ジュエルを減らす
				player.SetJewel(player.jewel - jewelRequire);
			}
			else
			{	
				// The ticket is found through the stamina ticket store's itemNo, and exactly one
				// is removed.
				var store = ShareItemDB.Instance.GetStaminaTicketStore();			//アイテムストアデータから減らす
				var ticket = ShareItemDB.Instance.GetTicketInfoByNo( store.itemNo );
				ShareItemDB.Instance.DecrementTicketStore( ticket, 1 );

			}
			// Stamina is set to MaxStamina rather than added to, so a value above the maximum is
			// also lowered to it.
			player.SetStamina(ShareFactoryDB.INSTANCE.GetCastleData().MaxStamina);
			
			action( SERVER_SHOP_CODE.OK, SERVER_CODE.OK );
		}
	}
	#endregion

	#region --- Utility ---
	/**
	 * @brief	回復率から提供スタミナ数を算出
	 * @param	[in]	rate	回復率 
	 */
	public int GetStaminaNumByRate( int rate )
	{
		// Stamina is a percentage of the castle's MaxStamina.
		var castleData = ShareFactoryDB.Instance.GetCastleData();
		// The int cast truncates toward zero, so MaxStamina 75 at rate 30 gives 22, not 22.5; the
		// rate is not clamped here, so 150 gives one and a half times the maximum.
		return (int)(castleData.MaxStamina * ( rate / 100.0 ));
	}


	/**
	 * @brief	スタミナ回復量からジュエル数を算出
	 * @param	[in]	rate		回復率 
	 * @param	[out]	jewel		必要ジュエル数 
	 * @param	[out]	nProvided	提供スタミナ数
	 */
	public void StaminaRateToJewel( int rate, out int jewel, out int nProvided )
	{
		// Clamping first means a rate of 120 is charged and granted as 100.
		rate       = Mathf.Clamp( rate, 0, 100 );
		nProvided = this.GetStaminaNumByRate( rate );
		// One jewel per percentage point, so a full refill costs 100 jewels.
		jewel      = rate;
	}


	/**
	@brief	所持ジュエルが上限に達しているかどうか
	*/
	public bool IsFullJewel()
	{							
		// Full means at or above MAX_JEWEL.
		return SharePlayerDB.Instance.GetPlayerData().jewel >= MAX_JEWEL;			
	}

	
	/**
	@brief	所持ジュエルを購入したら上限を超えるのか
	*/
	public bool IsOverJewel( int jewel )
	{					
		// Strictly greater, so holding 999000 and adding 999 reaches exactly 999999 and is not
		// over.
		return SharePlayerDB.Instance.GetPlayerData().jewel + jewel > MAX_JEWEL;
	}

	
	/**
	@brief	所持ゴールドが上限に達しているかどうか
	*/
	public bool IsFullGold()
	{													
		// Full means at or above MAX_GOLD.
		return SharePlayerDB.Instance.GetPlayerData().gold >= MAX_GOLD;				
	}
	
	
	/**
	@brief	所持ゴールドを購入したら上限を超えるのか
	*/
	public bool IsOverGold( int gold )
	{							
		// Strictly greater, so landing exactly on MAX_GOLD is not over.
		return SharePlayerDB.Instance.GetPlayerData().gold + gold > MAX_GOLD;			
	}
	#endregion


	#region --- Translate Sell ---
	/**
	 * @brief	ゴールド交換API(RPC_sell)
	 * @param [in]	data		交換リスト
	 * @param [in]	action		コールバックメソッド
	 */
	public delegate void SellCallback( Share.SERVER_CASTLE_CODE code, Share.SERVER_CODE server_code );

	/// <summary>
	/// Callback type taken by the Buy methods that report a shop code.
	/// </summary>
	public delegate void ShopCallback( Share.SERVER_SHOP_CODE code, Share.SERVER_CODE server_code );

	public void SellTroopsAsync(TroopsData[] data, SellCallback action)
	{
		// API連打systemを実装するなら、API系のコードをコルーチン化して
		// コードルーチン側で排他制御を実装する

		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine performs the sale and invokes action.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.SellTroops(data, action ) );

		}
		else
		{
			//プレイヤーが所持しているゴールドを取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			// kgSum is given GetGoldSellTroops as its selector to produce the gold the troops are
			// worth.
			var troopsGold = data.kgSum( g => GetGoldSellTroops( g ) );

			//交換後のゴールド欄
			var nextGold = player.gold + troopsGold;

			// Gold is credited before the troops are deleted.
			player.SetGold( nextGold );

			///兵種削除
			ShareTroopsDB.Instance.DeleteTroopsData( data );
			// The callback fires only after both the gold and the deletion have been applied.
			action.Invoke( SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
		}
	}


	public void SellGuardianAsync(GuardianData[] data, SellCallback action)
	{
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine performs the sale and invokes action.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.DoSellGuardianData(data, action) );
		}
		else
		{
			//プレイヤーが所持しているゴールドを取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			// Same pattern as troops, using guardian prices; the variable name troopsGold is
			// reused here.
			var troopsGold = data.kgSum( g => GetGoldSellGuardian( g ) );

			//交換後のゴールド欄
			var nextGold = player.gold + troopsGold;

			player.SetGold( nextGold );

			///ガーディアン削除
			ShareDefenseDB.Instance.DeleteGuardianData( data );
			// The callback fires after the guardians have been deleted from ShareDefenseDB.
			action( SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
		}
	}


	public void SellItemAsync(WeaponParameterInformation data, int num, SellCallback action)
	{
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the weapon, its count and the callback are handed to the coroutine.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.DoSellWeapon(data, num, action) );
		}
		else
		{
			//プレイヤーが所持しているゴールドを取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			// 価値計算
			var itemGold  = this.GetGoldSellItem( data ) * num;
			// The unit price is multiplied by num, so 4 weapons at 300 add 1200 gold.
			var nextGold = player.gold + itemGold;					// 交換後のゴールド欄

			player.SetGold( nextGold );
			// Removes num weapons from the store after the gold has been credited.
			ShareItemDB.Instance.DecrementWeaponStore( data, num); // アイテム削除
			action( SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
		}
	}

	public void SellItemAsync(CrystalParameterInformation data, SellCallback action)
	{
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the coroutine sells this single crystal.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.DoSellCrystal(data, action) );
		}
		else
		{
			// 価値計算
			var player = SharePlayerDB.Instance.GetPlayerData();
			// A crystal sells alone, so there is no count to multiply by.
			var itemGold  = GetGoldSellItem( data );
			var nextGold = player.gold + itemGold;			// 交換後のゴールド欄

			player.SetGold( nextGold );
			// The crystal is deleted outright rather than decremented.
			ShareItemDB.Instance.DeleteCrystal( data );			//アイテム削除

			action( SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
		}
	}

	public void SellItemAsync(ItemMaterialParameterInformation data, int num, SellCallback action)
	{
		if( TelretiaOnlineProc.IsEnabled() )
		{
			// Online, the material, its count and the callback are handed to the coroutine.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.DoSellItemMaterial(data, num, action) );
		}
		else
		{
			// 価値計算
			var player = SharePlayerDB.Instance.GetPlayerData();
			// Unit price times num; a material type other than evolution or weapon is priced 0, so
			// gold stays the same while the stock is still reduced.
			var itemGold  = this.GetGoldSellItem( data ) * num;
			var nextGold = player.gold + itemGold;				// 交換後のゴールド欄

			player.SetGold( nextGold );

			//アイテム削除
			ShareItemDB.Instance.DecrementItemMaterialStore( data, num );

			action( SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
		}
	}

	public int GetGoldSellTroops(TroopsData data)
	{
		// The troop's price is taken straight from its Detail.SellPrice.
		var tempResult = data.Detail.SellPrice;
		return tempResult;
	}

	public int GetGoldSellGuardian(GuardianData data)
	{
		// The price depends on the guardian's No and the rarity held in its DB data.
		var tempResult = CrystalData.GetGoldSellGuardian( data.No, data.GuardianDBData.Rarity );
		return tempResult;
	}

	public int GetGoldSellItem(WeaponParameterInformation data)
	{
		// Weapon price depends only on weaponRank.
		var result = ItemData.GetGoldSellWeapon( data.weaponRank );
		return result;
	}

	public int GetGoldSellItem(CrystalParameterInformation data)
	{
		// Crystal price depends on NoPlant and Rarity.
		var result = CrystalData.GetGoldSellCrystal( data.NoPlant, data.Rarity );
		return result;
	}

	public int GetGoldSellItem(ItemMaterialParameterInformation data)
	{
		// Stays 0 for any itemType not handled below.
		var result = 0;
		if(data.itemType== ITEM_TYPE.EVOLUTION_MATERIAL)
		{
			result  = ItemData.GetGoldSellEvolutionMaterial( data.rank );
		}
		else if(data.itemType == ITEM_TYPE.WEAPON_MATERIAL)
		{
			result  = ItemData.GetGoldSellWeaponMaterial( data.rank );
		}

		return result;
	}
	#endregion

	/**
	 * @brief			所持ジュエルの内課金秒石と無課金秒石を取得する
	 * @param callback	呼び出しもとへの返却とコールバックメソッド
	 */
	public void GetJewelDetailAsync( Action<int, int, SERVER_CHARGE_CODE, SERVER_CODE> callback )
	{
		if( TelretiaOnlineProc.IsEnabled() )
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.Others_JewelDetail( callback ) );
		}
		else
		{
			//プレイヤー所持金を取得
			var player = SharePlayerDB.Instance.GetPlayerData();

			// Offline, 70 percent of the jewels, truncated, is reported as charged and the rest as
			// free, so the two always sum to the total: 101 jewels give 70 and 31.
			var charjewel = (int)(player.jewel * 0.7f);
			var freejewel = player.jewel - charjewel;

			callback(charjewel, freejewel, SERVER_CHARGE_CODE.OK, SERVER_CODE.OK);
		}
	}

	#region ---　Payment ---
	/**
		@brief STAMINA100%時のダイヤ費用を取得します
	 */
	public int GetMaxStaminaPrice()
	{
		// Uses the cached or fallback stamina list.
		var staminaInfo = this.GetStaminaInfos();
		for( int i = 0; i < staminaInfo.Length; i++ )
		{
			// The first entry whose v is exactly 100 wins.
			if( staminaInfo[i].v == 100 )
			{
				return staminaInfo[i].buyValue;
			}
		}

		// 0 when no entry is worth 100.
		return 0;
	}
	#endregion

	#region --- ホーム画面・セール情報 ---
	/**
	 * @brief	ホーム画面に渡すセール情報の取得
	 * @param Share.HomeInfoType	情報の取りたい種類
	 * @return	セール情報
	 */
	public Share.HomeInformation GetSaleInfo(Share.HomeInfoType type)
	{
		// Any type whose int value is MAX_DONUT_NUM (10) or more throws, in both modes, before any
		// lookup.
		if(MAX_DONUT_NUM <= (int)type)
		{
			throw new ArgumentException("typeがセール情報以外の種類を指定しています。");
		}

		// Online, the answer comes directly from TelretiaOnlineProc without using the local
		// dictionary.
		if(TelretiaOnlineProc.IsEnabled())
		{
			return TelretiaOnlineProc.Home_GetSaleInfo(type);
		}
		else
		{
			// The dictionary is built once; after that neither data source is consulted again.
			if(null == m_SaleInfoDic)
			{
				if(null != m_DummyData)
				{
					// ToDictionary throws ArgumentException when two entries share the same type.
					m_SaleInfoDic = m_DummyData.HomeInfos.ToDictionary(h => h.type, h => h);
				}
				else
				{
					// Without assigned DummyData, freshly generated dummy entries are used.
					m_SaleInfoDic = ShareDummyData.GenDummyHomeInfos(false).ToDictionary(h => h.type, h => h);
				}
			}

			Share.HomeInformation info;

			// A type missing from the data returns null instead of throwing.
			if(m_SaleInfoDic.TryGetValue(type, out info))
			{
				return info;
			}
			else
			{
				return null;
			}
		}
	}
	#endregion
}
namespace Share
{
	// ショップアイテムデータ
	[Serializable]
	public class ShopItemData
	{
		/// <summary>
		/// Product id; PurchaseIndex parses it as a number.
		/// </summary>
		[SerializeField] private string _key;				// 商品ID
		[SerializeField] private string _name;				// 商品の名前
		/// <summary>
		/// Worth of the product: jewels, gold, medals, a stamina rate or frame slots, depending on
		/// the list it sits in.
		/// </summary>
		[SerializeField]	private int	 _v;					// 商品の価値
		[SerializeField]	private int	 _buyValue;				// 商品の値段
		[SerializeField]	private int _itemId;				// 何のアイテムを使うか
		[SerializeField]	private int _num;					// アイテムの数

		// コンストラクタ
		public ShopItemData(string key, string name, int v, int buyValue, int itemId, int num)
		{
			this._key		= key;
			this._name		= name;
			this._v			= v;
			this._buyValue	= buyValue;
			this._itemId	= itemId;
			this._num		= num;
			// Every new item starts as a jewel purchase; clone and the costSatus setter can change
			// it.
			buyType 		= BUY_TYPE.JEWEL;
		}

		// プロパティ
		public string inappId				{ get { return this._key; } }
		public string name					{ get { return this._name; } }
		/// <summary>
		/// Virtual, so derived types may report a different worth.
		/// </summary>
		public virtual int v         		{ get { return this._v; } }
		public int buyValue					{ get { return this._buyValue; } }
		public int itemId					{ get { return this._itemId; } }
		public int num						{ get { return this._num; } }

		// 文字表示用
		public string vString				{ get { return this.v.ToString( "#,###0" ); } }
		public string buyValueString		{ get { return this._buyValue.ToString( "#,###0" ); } }
		/// <summary>
		/// BUY_TYPE.JEWEL selects the jewel branch in the Buy methods; any other value takes the
		/// ticket branch.
		/// </summary>
		public BUY_TYPE buyType				{ get; set; }	//購入方法
		// The amount shown, the product's number on the server (its key) and what it is paid
		// with (GUI_TownB_ShopItemData, TelretiaOnlineProc).
		public string cost					{ get { return this.v.ToString(); } }
		/// <summary>
		/// A key that is not a valid long gives 0.
		/// </summary>
		public long PurchaseIndex			{ get { long n; return long.TryParse( this._key, out n ) ? n : 0L; } }
		/// <summary>
		/// Every non-JEWEL buyType maps to TICKET.
		/// </summary>
		public ShopPurchaseType purchaseType { get { return this.buyType == BUY_TYPE.JEWEL ? ShopPurchaseType.JEWEL : ShopPurchaseType.TICKET; } }
		// What the buy confirm names (GUI_TownB_AlertConfirmBuy): the product's value, as its row shows it.
		public string itemNum				{ get { return this.vString; } }
		/// <summary>
		/// Both iNum and getNum return v, so they follow any override of v.
		/// </summary>
		public int iNum						{ get { return this.v; } }
		public int getNum					{ get { return this.v; } }
		// The tickets a ticket buy takes, as its row shows them.
		public int ticketCost				{ get { return this._num; } }
		// The price, the ticket that pays it and how it is paid, as the confirm names them.
		public int Cost						{ get { return this._buyValue; } }
		/// <summary>
		/// The ticket is identified by _itemId, the same value the Buy methods look up.
		/// </summary>
		public int ticketNo					{ get { return this._itemId; } }
		/// <summary>
		/// Reads and writes buyType itself, so the two can never differ.
		/// </summary>
		public BUY_TYPE costSatus			{ get { return this.buyType; } set { this.buyType = value; } }

		/// <summary>
		/// Always builds a base ShopItemData, so a derived item's extra fields, such as jewel
		/// bonuses or frame type, are not carried into the copy.
		/// </summary>
		public ShopItemData clone(BUY_TYPE type = BUY_TYPE.JEWEL) 
		{
			return new ShopItemData(_key, _name, _v, _buyValue, _itemId, _num){ buyType = type };
		}
	}

	// ショップジュエルアイテムデータ
	[Serializable]
	public class ShopJewelItemData : ShopItemData
	{
		/// <summary>
		/// The base constructor receives baseValue plus addValue as v; both parts are kept here
		/// only for display.
		/// </summary>
		[SerializeField]	private int	 _baseValue;			// 増加ジュエルの内訳
		[SerializeField]	private int	 _addValue;	
		[SerializeField]	private string _bonusSentence;
		[SerializeField] private string _dirSentence;
		[SerializeField] private string _dirColor;
		/// <summary>
		/// Exposed as cesaBonus, the amount that addJewel adds while the remaining count is not
		/// zero.
		/// </summary>
		[SerializeField] private int _cesaDiscount;
		/// <summary>
		/// Exposed as cesaBonusRest and lowered by decrementRest after each jewel purchase.
		/// </summary>
		[SerializeField] private int _cesaRest;
		/// <summary>
		/// Exposed only as cesaBonusMax.
		/// </summary>
		[SerializeField] private int _originalValue;

		// コンストラクタ
		public ShopJewelItemData(string key, string name, int baseValue, int addValue, int buyValue, string BonusSentence = "", string DirSentence = "", string DirColor = "", int cesaDiscount = 0, int cesaRest = 0, int originalValue = 0) :
			base(key, name, baseValue + addValue, buyValue, 0, 0 )
		{
			// With baseValue 100 and addValue 20, v becomes 120.
			this._baseValue		= baseValue;
			this._addValue		= addValue;
			this._bonusSentence	= BonusSentence;
			this._dirSentence	= DirSentence;
			this._dirColor		= DirColor;
			this._cesaDiscount	= cesaDiscount;
			this._cesaRest		= cesaRest;
			this._originalValue	= originalValue;
		}

		/// <summary>
		/// From the product list answer: the pieces are the gems, the battle points the bonus
		/// gems, the detail the bonus text.
		/// </summary>
		public ShopJewelItemData(string productId, string productName, string productDetail, int dispOrder, int price, int isNew, int pieces, int battlePoint, int vilLvup, int isCampaign, string googlePlayProductId) :
			this(productId, productName, pieces, battlePoint, price, productDetail)
		{
		}

		// プロパティ
		// 商品表示基礎数値（計算値取得とは切り離すこと）
		public int baseValue			{ get { return this._baseValue; } }

		// 商品表示増加数値（計算値取得とは切り離すこと）
		public int addValue				{ get { return this._addValue; } }

		// 商品表示値（増量値は含む）
		public  int addJewel
		{
			get
			{
				int result;
				// The bonus applies only while the remaining count is not zero.
				if(0 == this.cesaBonusRest)
				{
					result = this.v;
				}
				else
				{
					// With v 120, a bonus of 30 and 2 uses left, this gives 150; after two
					// purchases the count reaches 0 and the result is 120 again.
					result = this.v + this.cesaBonus;
				}
				return result;
			}
		}

		public string bonusSentence			{ get { return this._bonusSentence; } }
		public string dirSentence			{ get { return this._dirSentence; } }
		public string dirColor				{ get
											{ 
												// Null or empty falls back to "FFFFFF".
												if(String.IsNullOrEmpty(this._dirColor)) return "FFFFFF" ;
												return this._dirColor;
											} }
		public int	cesaBonus			{ get { return this._cesaDiscount; } }
		public int	cesaBonusRest		{ get { return this._cesaRest; } }
		public int	cesaBonusMax		{ get { return this._originalValue; } }

		public void decrementRest()
		{
			// Guarded so a count at zero stays at zero.
			if(0 < this._cesaRest) this._cesaRest -= 1;
		}
	}

	/**
		@brief 枠拡張の商品定義
	*/
	[Serializable]
	public class ShopStoreFrameData : ShopItemData
	{
		/// <summary>
		/// Chooses which store cap BuyExpansionStoreAsync raises.
		/// </summary>
		[SerializeField] private FRAME_TYPE _type;
		/// <summary>
		/// v is the number of slots added; itemId and num are 0 because frames are paid for in
		/// jewels.
		/// </summary>
		public ShopStoreFrameData(string key, string name, FRAME_TYPE type, int baseValue, int buyValue) : base(key, name, baseValue, buyValue, 0, 0)
		{
			this._type = type;
		}

		/// <summary>
		/// No member has the value 0, so a default FRAME_TYPE matches none of the switch cases in
		/// BuyExpansionStoreAsync.
		/// </summary>
		public enum FRAME_TYPE
		{
			TROOPS	= 1,
			GUARDIAN= 2,
			ITEM	= 3,
		}

		/// <summary>
		/// Read by BuyExpansionStoreAsync to pick which cap to raise.
		/// </summary>
		public ShopStoreFrameData.FRAME_TYPE frameType { get { return this._type; } }
		// The jewels the widening costs, as the confirm's count names them.
		public int jewelCost { get { return this.buyValue; } }
	}
}
