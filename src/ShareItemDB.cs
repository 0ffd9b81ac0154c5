using UnityEngine;
using System;
using System.Collections.Generic;
using evrovel;
using evrovel.unity.linq;
using System.Linq;
using Share;

// Item存在期間は、アプリ開始から終了まで
// Itemのデータ構造は、ShareDummyDataでも利用するので、ShareDummyDataにInstanceを持つ
public class ShareItemDB
{
	// The callers reach the one instance under these names too.
	public static ShareItemDB GetDB() { return Instance; }
	public static ShareItemDB ItemDB { get { return Instance; } }
	public static ShareItemDB ShareItemDb { get { return Instance; } }
	public static ShareItemDB getInstance { get { return Instance; } }
	public static ShareItemDB instance { get { return Instance; } }

	public const int MAX_STORE_FRAME_NUM = 999;			// Itemの保存数の最大値
	public const int INIT_ITEM_STORE_FRAME_NUM = 3;		// Itemの保存数の初期値
	/// <summary>
	/// Created on first Instance access and cleared by RemoveInstance; every cache below lives on
	/// this object, so clearing it discards all cached tables and lists along with any event
	/// subscribers.
	/// </summary>
	static ShareItemDB _instance = null;
	/// <summary>
	/// Raised after a ticket count changes through IncrementTicketStore or an accepted
	/// DecrementTicketStore, carrying that ticket's information record; a refused decrement raises
	/// nothing.
	/// </summary>
	public event Action<TicketInformation> updateTicketStoreEvt ;	// チケット追加イベント

	/// <summary>
	/// Source for every lazily filled table (through its DB member) and store list (through its
	/// StoreInfo member); the Get methods read it only while the matching field is still null.
	/// </summary>
	private ShareDummyData m_DummyData;
	private WeaponParameterInformation[] m_WeaponParamInfos;
	private ItemMaterialParameterInformation[] m_WeaponMaterialParamInfos;
	private ItemMaterialParameterInformation[] m_EvolutionMaterialParamInfos;
	private WeaponRecipeParameterInformation[] m_WeaponRecipeParamInfos;
	private TicketInformation[] m_TicketInfos;
	/// <summary>
	/// Store lists stay null until the matching Get method first reads them, after which that
	/// method returns this same List object, so in-place edits by the Increment and Decrement
	/// methods persist for the life of the instance.
	/// </summary>
	private List<ItemStoreData> m_WeaponStoreList;
	private List<Share.CrystalParameterInformation> m_CrystalList;
	private List<ItemStoreData> m_WeaponMaterialStoreList;
	private List<ItemStoreData> m_EvolutionMaterialStoreList;
	private List<ItemStoreData> m_TicketStoreList;

	/// <summary>
	/// Private, so the only instance is the one built by the Instance getter.
	/// </summary>
	ShareItemDB() {
		Awake();
	}

	public static ShareItemDB Instance {
		get {
			// After RemoveInstance the next access builds a fresh instance whose caches are all
			// empty.
			if( _instance == null ) {
				_instance = new ShareItemDB();
			}
			return _instance;
		}
	}

	public static void RemoveInstance() {
		_instance = null;
	}

	// アイテム型で利用できるFrame数
	public int itemBoxFrameNum {
		get {
			// The item box limit comes from CommonData's shop frame settings, not from dummyData
			// or from the MaxItemStoreNum that IsFullItemData compares against.
			return CommonData.GetLimitStoreFrameNum(ShopStoreFrameData.FRAME_TYPE.ITEM);
		}
	}

	/// <summary>
	/// Replacing dummyData does not refresh anything already cached; only fields that are still
	/// null pick up the new source.
	/// </summary>
	public ShareDummyData dummyData {
		get {
			return m_DummyData;
		}
		set {
			m_DummyData = value;
		}
	}

	// MonoBehaviourであれば、使用される
	private void Awake() {
	}

	// 武器パラメータ情報リスト: 静的なので直接クラス変数に値をキャッシュしておく
	public WeaponParameterInformation[] weaponParamInfos {
		// The public setters let callers inject a table directly; the private getters mean reads
		// go through GetWeaponParamInfos and the other Get methods, which fill a null field on
		// demand.
		private get { return m_WeaponParamInfos; }
		set { m_WeaponParamInfos = value; }
	}

	// 武器強化素材パラメータ情報リスト: 静的なので直接クラス変数に値をキャッシュしておく
	public ItemMaterialParameterInformation[] weaponMaterialParamInfos {
		private get { return m_WeaponMaterialParamInfos; }
		set { m_WeaponMaterialParamInfos = value; }
	}

	// 武器進化素材パラメータ情報リスト: 静的なので直接クラス変数に値をキャッシュしておく
	public ItemMaterialParameterInformation[] evolutionMaterialParamInfos {
		private get { return m_EvolutionMaterialParamInfos; }
		set { m_EvolutionMaterialParamInfos = value; }
	}
	// チケットパラメータ情報リスト: 静的なので直接クラス変数に値をキャッシュしておく
	public TicketInformation[] ticketInfos {
		private get { return m_TicketInfos; }
		set { m_TicketInfos = value; }
	}

	// 武器レシピパラメータ情報リスト: 静的なので直接クラス変数に値をキャッシュしておく
	public WeaponRecipeParameterInformation[] weaponRecipeParamInfos {
		private get { return m_WeaponRecipeParamInfos; }
		set { m_WeaponRecipeParamInfos = value; }
	}

	// 武器素材リスト: ストアから直接参照するようにしたので、キャッシュ禁止【XLSTableの変更だったので暫定的にキャッシュ】
	public List<ItemStoreData> weaponStoreList {
		// Setting any of these lists to null makes the next Get call reload it from
		// dummyData.StoreInfo.
		private get { return m_WeaponStoreList; }
		set { m_WeaponStoreList = value; }
	}

	// 防衛戦クリスタルリスト: ストアから直接参照するようにしたので、キャッシュ禁止【XLSTableの変更だったので暫定的にキャッシュ】
	public List<Share.CrystalParameterInformation> crystalList {
		private get { return m_CrystalList; }
		set { m_CrystalList = value; }
	}

	// 強化素材リスト: ストアから直接参照するようにしたので、キャッシュ禁止【XLSTableの変更だったので暫定的にキャッシュ】
	public List<ItemStoreData> weaponMaterialStoreList {
		private get { return m_WeaponMaterialStoreList; }
		set { m_WeaponMaterialStoreList = value; }
	}

	// 進化素材リスト: ストアから直接参照するようにしたので、キャッシュ禁止【XLSTableの変更だったので暫定的にキャッシュ】
	public List<ItemStoreData> evolutionMaterialStoreList {
		private get { return m_EvolutionMaterialStoreList; }
		set { m_EvolutionMaterialStoreList = value; }
	}
	// チケットリスト: ストアから直接参照するようにしたので、キャッシュ禁止【XLSTableの変更だったので暫定的にキャッシュ】
	public List<ItemStoreData> ticketStoreList {
		private get { return m_TicketStoreList; }
		set { m_TicketStoreList = value; }
	}

	// 最大アイテム数アップ(一時間END関連)
	public void AddMaxStoreFrameNum( int addVal ) {
		// Only growth is allowed; a negative value throws before anything changes. Example:
		// MaxItemStoreFrameNum 30 with addVal 5 becomes 35. With dummyData unset the call does
		// nothing.
		if( addVal < 0 ) {
			throw new ArgumentOutOfRangeException( "addVal", "Negative value are not allowed." );
		}
		if ( dummyData != null ) {
			dummyData.MaxItemStoreFrameNum += addVal;
		}
	}

	// 武器番号から武器情報を取得
	public WeaponParameterInformation GetWeaponParamInfoByNo(int weaponNo) {
		int _weaponNo = weaponNo;
		// Linear search returning the first record with that weaponNo and skipping null slots;
		// null when none matches. GetWeaponParamInfos fills the table first if needed.
		return GetWeaponParamInfos().FirstOrDefault(a => a != null && a.weaponNo == _weaponNo);
	}

	// 武器強化素材番号から武器強化素材情報を取得
	public ItemMaterialParameterInformation GetWeaponMaterialInfoByNo(int materialNo) {
		int _materialNo = materialNo;
		ItemMaterialParameterInformation[] materials = GetWeaponMaterialParamInfos();
		// A missing table yields null instead of an exception; otherwise the first non-null record
		// with a matching materialNo wins, so a duplicate number later in the table is never
		// returned.
		if( materials == null ) {
			return null;
		}
		return materials.FirstOrDefault(a => a != null && a.materialNo == _materialNo);
	}

	// 進化素材番号から進化素材情報を取得
	public ItemMaterialParameterInformation GetEvolutionMaterialInfoByNo(int materialNo) {
		int _materialNo = materialNo;
		ItemMaterialParameterInformation[] materials = GetEvolutionMaterialParamInfos();
		if( materials == null ) {
			return null;
		}
		return materials.FirstOrDefault(a => a != null && a.materialNo == _materialNo);
	}

	public TicketInformation GetTicketInfoByNo(int ticketNo) {
		int _ticketNo = ticketNo;
		TicketInformation[] tickets = GetTicketInfos();
		if( tickets == null ) {
			return null;
		}
		// Matches on NoTicket, the same number the ticket store entries use as itemNo.
		return tickets.FirstOrDefault(a => a != null && a.NoTicket == _ticketNo);
	}

	public TicketInformation GetTicketInfoByGachaNo(int gachaNo) {
		int _gachaNo = gachaNo;
		TicketInformation[] tickets = GetTicketInfos();
		if (tickets == null) {
			return null;
		}
		// The gacha number is compared with the ticket's Bonus field, so the ticket for a gacha is
		// the first record whose Bonus equals it.
		return tickets.FirstOrDefault(a => a != null && a.Bonus == _gachaNo);
	}

	// 武器レシピ番号から武器レシピ情報を取得
	public WeaponRecipeParameterInformation GetWeaponRecipeInfoByNo(int weaponRecipeNo) {
		int _weaponRecipeNo = weaponRecipeNo;
		WeaponRecipeParameterInformation[] recipes = GetWeaponRecipeParamInfos();
		if( recipes == null ) {
			return null;
		}
		return recipes.FirstOrDefault(a => a != null && a.ID == _weaponRecipeNo);
	}

	// 兵舎Lv毎の武器レシピリストを取得
	public WeaponRecipeParameterInformation[] GetWeaponRecipeInfosByBarracksLevel(int level) {
		int _level = level;
		// Exact match on barracksLevel: recipes unlocked at lower levels are not included, unlike
		// GetAvailableWeaponRecipeInfosByBarracksLevel.
		return GetWeaponRecipeParamInfos().Where(a => a.barracksLevel == _level).ToArray();
	}

	// 兵舎Lv毎の利用可能な武器レシピリストを取得
	public WeaponRecipeParameterInformation[] GetAvailableWeaponRecipeInfosByBarracksLevel(int level) {
		int _level = level;
		// Cumulative: every recipe whose barracksLevel is at or below the given level, so level 3
		// includes the recipes for levels 1, 2 and 3.
		return GetWeaponRecipeParamInfos().Where(a => a.barracksLevel <= _level).ToArray();
	}

	// 防衛戦クリスタルUIDからクリスタル情報を取得
	public CrystalParameterInformation GetCrystalInfoByUid(int crystalUid) {
		int _crystalUid = crystalUid;
		// First crystal with that uid, or null; AddCrystal relies on this null to detect a new
		// uid.
		return GetCrystalList().FirstOrDefault(m => m.crystalUid == _crystalUid);
	}


	// ストアリスト === getter ===
	public List<ItemStoreData> GetWeaponStoreList() {
		// Caches dummyData's list on the first call. When nothing is available a new empty list is
		// returned each time without being stored, so anything added to it is not kept.
		if( weaponStoreList == null && dummyData != null ) {
			weaponStoreList = dummyData.StoreInfo.itemStoreList;
		}
		if( weaponStoreList == null) {
			return new List<ItemStoreData>();
		}
		return weaponStoreList;
	}

	/// <summary>
	/// クリスタルリストを取得
	/// </summary>
	public List<CrystalParameterInformation> GetCrystalList() {
		// Same fill-on-first-use rule as GetWeaponStoreList, reading the crystal list from
		// dummyData.StoreInfo.
		if( crystalList == null && dummyData != null ) {
			crystalList = dummyData.StoreInfo.crystalList;
		}
		if( crystalList == null ) {
			return new List<CrystalParameterInformation>();
		}
		return crystalList;
	}

	// 強化
	public List<ItemStoreData> GetWeaponMaterialStoreList() {
		if( weaponMaterialStoreList == null && dummyData != null ) {
			weaponMaterialStoreList = dummyData.StoreInfo.weaponMaterialStoreList;
		}
		if( weaponMaterialStoreList == null) {
			return new List<ItemStoreData>();
		}
		return weaponMaterialStoreList;
	}
	// 進化
	public List<ItemStoreData> GetEvolutionMaterialStoreList() {
		if( evolutionMaterialStoreList == null && dummyData != null ) {
			evolutionMaterialStoreList = dummyData.StoreInfo.evolutionMaterialStoreList;
		}
		if( evolutionMaterialStoreList == null) {
			return new List<ItemStoreData>();
		}
		return evolutionMaterialStoreList;
	}

	// チケット
	public List<ItemStoreData> GetTicketStoreList() {
		if( ticketStoreList == null && dummyData != null ) {
			ticketStoreList = dummyData.StoreInfo.ticketStoreList;
		}
		if( ticketStoreList == null) {
			return new List<ItemStoreData>();
		}
		return ticketStoreList;
	}

	// 強化素材番号から強化素材ストア情報を取得
	public ItemStoreData GetWeaponMaterialStoreByNo(int itemNo) {
		int _itemNo = itemNo;
		// A material that is not held comes back as a new zero-count ItemStoreData that is not
		// added to the list, so callers can read num without a null check, but changing that
		// object does not change the inventory.
		ItemStoreData store = GetWeaponMaterialStoreList().FirstOrDefault(a => a.itemNo == _itemNo);

		return store ??
			new ItemStoreData(
				_itemNo,
				0,
				ITEM_TYPE.WEAPON_MATERIAL
				);
	}

	//進化素材番号から進化素材ストア情報を取得
	public ItemStoreData GetEvolutionMaterialStoreByNo(int itemNo) {
		int _itemNo = itemNo;
		// Same rule as GetWeaponMaterialStoreByNo: no entry gives a detached zero-count store
		// typed EVOLUTION_MATERIAL.
		ItemStoreData store = GetEvolutionMaterialStoreList().FirstOrDefault(a => a.itemNo == _itemNo);
		return store ??
			new ItemStoreData(
				_itemNo,
				0,
				ITEM_TYPE.EVOLUTION_MATERIAL
				);
	}

	// ストア情報を取得
	public ItemStoreData GetTicketStoreByTicketNo(int ticketNo) {
		int itemNo = ticketNo;
		// The ticket number is used directly as the store's itemNo; a ticket that is not held
		// gives a detached zero-count store.
		ItemStoreData store = GetTicketStoreList().FirstOrDefault(a => a.itemNo == itemNo);
		return store ??
			new ItemStoreData(
				itemNo,
				0,
				ITEM_TYPE.TICKET
				);
	}

	// ストア情報を取得
	public ItemStoreData GetTicketStoreByGachaNo(int ticketGachaNo = 0) {
		// Resolves the gacha number to a ticket through GetTicketInfoByGachaNo; with no such
		// ticket the result is a zero-count store with itemNo 0. The default argument looks for a
		// ticket whose Bonus is 0.
		TicketInformation ticketInfo = GetTicketInfoByGachaNo(ticketGachaNo);
		if( ticketInfo == null ) {
			return new ItemStoreData(0, 0, ITEM_TYPE.TICKET);
		}
		ItemStoreData store = GetTicketStoreList().FirstOrDefault(a => a.ItemNo == ticketInfo.NoTicket);
		return store ??
			new ItemStoreData(
				ticketInfo.NoTicket,
				0,
				ITEM_TYPE.TICKET
				);
	}

	// ストア情報を取得
	public bool HasTicketByTicketNo(int ticketNo) {
		ItemStoreData store = GetTicketStoreByTicketNo(ticketNo);
		// Because missing entries come back as zero-count stores, false means either no entry or
		// an entry holding 0.
		return store.num != 0;
	}
	// ストア情報を取得
	public bool HasTicketByGachaNo(int ticketGachaNo) {
		ItemStoreData store = GetTicketStoreByGachaNo(ticketGachaNo);
		return store.num != 0;
	}

	// 兵力回復チケットのストア情報を取得
	[System.Obsolete("Use GetStaminaTicketStore instead.")]
	public ItemStoreData GetPopulationTicketStore() {
		// Same lookup as GetStaminaTicketStore: the first ticket of type RECOVER_POPULATION, then
		// its store entry or a zero-count store.
		TicketInformation ticketInfo = GetTicketInfos().FirstOrDefault(a => a.TicketType == TICKET_TYPE.RECOVER_POPULATION);
		if( ticketInfo == null ) {
			return new ItemStoreData(0, 0, ITEM_TYPE.TICKET);
		}
		ItemStoreData store = GetTicketStoreList().FirstOrDefault(a => a.ItemNo == ticketInfo.NoTicket);
		return store ??
			new ItemStoreData(
				ticketInfo.NoTicket,
				0,
				ITEM_TYPE.TICKET
				);
	}

	// スタミナ回復チケットのストア情報を取得
	public ItemStoreData GetStaminaTicketStore() {
		TicketInformation ticketInfo = GetTicketInfos().FirstOrDefault(a => a.TicketType == TICKET_TYPE.RECOVER_POPULATION);		// NOTE: スタミナ(兵力)チケットはTICKET_TYPEを使い回している
		// No ticket of that type gives itemNo 0 with a count of 0, so GetTotalGachaTicketNum
		// subtracts nothing for it.
		if( ticketInfo == null ) {
			return new ItemStoreData(0, 0, ITEM_TYPE.TICKET);
		}
		ItemStoreData store = GetTicketStoreList().FirstOrDefault(a => a.ItemNo == ticketInfo.NoTicket);
		return store ??
			new ItemStoreData(
				ticketInfo.NoTicket,
				0,
				ITEM_TYPE.TICKET
				);
	}

	// 選抜回復のストア情報を取得
	public ItemStoreData GetVsMedalTicketStore() {
		// The first ticket of type RECOVER_VS_MEDAL; its count is excluded from
		// GetTotalGachaTicketNum.
		TicketInformation ticketInfo = GetTicketInfos().FirstOrDefault(a => a.TicketType == TICKET_TYPE.RECOVER_VS_MEDAL);
		if( ticketInfo == null ) {
			return new ItemStoreData(0, 0, ITEM_TYPE.TICKET);
		}
		ItemStoreData store = GetTicketStoreList().FirstOrDefault(a => a.ItemNo == ticketInfo.NoTicket);
		return store ??
			new ItemStoreData(
				ticketInfo.NoTicket,
				0,
				ITEM_TYPE.TICKET
				);
	}

	// ガチャチケット所持総数を取得
	public int GetTotalGachaTicketNum() {
		// Sums every ticket count and then takes off the two recovery ticket counts. Example:
		// entries holding 5, 3 and 4, where the 3 are stamina tickets and the 4 VS medal tickets,
		// give 12 - (3 + 4) = 5.
		int ticketCount = 0;
		ItemStoreData[] itemStroeDatas = GetTicketStoreList().ToArray ();
		foreach (ItemStoreData itemStroeData in itemStroeDatas) {
			ticketCount += itemStroeData.num;
		}
		//兵力回復チケット、VSメダル回復チケット分は除外
		return ticketCount - ( GetStaminaTicketStore().num + GetVsMedalTicketStore().num );
	}


	// 武器ストア === getter ===
	public Pair<WeaponParameterInformation, ItemStoreData>[] GetWeaponStorePairs()
	{
		// Pairs each stored weapon with its parameter record; entries with no record or a zero
		// count map to null and are dropped, so the result holds only known weapons that are
		// actually held.
		return GetWeaponStoreList().Select(
				item => {
					WeaponParameterInformation weapon = GetWeaponParamInfoByNo(item.itemNo);
					if(weapon == null || item.num == 0)
						return null;
					else {
						return Pair.New(weapon, item);
					}
				}
			).Where(a => a != null).ToArray();
	}

	// クリスタル: クリスタル一覧取得(テスト用)
	public Pair<CrystalParameterInformation, ItemStoreData>[] GetCrystalStorePairs() {
		List<CrystalParameterInformation> crystalList = GetCrystalList();
		// Each crystal becomes a store of count 1 under its uid and itemType, so every crystal
		// counts as exactly one frame in GetAllStoresFrameNum.
		return crystalList.Select(c => Pair.New(c, new ItemStoreData(c.crystalUid, 1, c.itemType))).ToArray();
	}

	// 武器強化素材ストア === getter ===
	public Pair<ItemMaterialParameterInformation, ItemStoreData>[] GetWeaponMaterialStorePairs()
	{
		// The material record is looked up per entry and may be null for an unknown number; unlike
		// GetWeaponStorePairs, the lambda itself never returns null for a missing record or a zero
		// count.
		return GetWeaponMaterialStoreList().Select(
			item => {
				ItemMaterialParameterInformation material = GetWeaponMaterialInfoByNo(item.itemNo);
				return Pair.New(material, item);
			}
		).Where(a => a != null).ToArray();
	}

	// 進化素材ストア === getter ===
	public Pair<ItemMaterialParameterInformation, ItemStoreData>[] GetEvolutionMaterialStorePairs() {
		return GetEvolutionMaterialStoreList().Select(
			item => {
				ItemMaterialParameterInformation material = GetEvolutionMaterialInfoByNo(item.itemNo);
				return Pair.New(material, item);
			}
		).Where(a => a != null).ToArray();
	}

	// チケットストア === getter ===
	public Pair<TicketInformation, ItemStoreData>[] GetTicketStorePairs() {
		// Same shape as the material pairs, keyed by ticket number; a ticket with no information
		// record still yields a pair.
		return GetTicketStoreList().Select(
			item => {
				TicketInformation ticket = GetTicketInfoByNo(item.itemNo);
				return Pair.New(ticket, item);
			}
		).Where(a => a != null).ToArray();
	}

	// 武器ストア === getter ===
	public Pair<WeaponParameterInformation, ItemStoreData> GetWeaponStorePairByNo(int weaponNo, SUCCESS_GRADE categoryType = SUCCESS_GRADE.NORMAL)
	{
		// Null only when the weapon has no parameter record; a known weapon that is not held comes
		// back paired with a zero-count ItemStoreData that is not in the list.
		int _weaponNo = weaponNo;
		WeaponParameterInformation weapon = GetWeaponParamInfoByNo(_weaponNo);
		if( weapon == null ) {
			return null;
		}
		ItemStoreData store = GetWeaponStoreList().FirstOrDefault( a => a.itemNo == _weaponNo);
		return Pair.New(weapon, store ?? new ItemStoreData(_weaponNo, 0, ITEM_TYPE.WEAPON));
	}

	// 武器強化素材ストア === getter ===
	public Pair<ItemMaterialParameterInformation, ItemStoreData> GetWeaponMaterialStorePairByNo(int materialNo)
	{
		// Unlike the weapon variant, a missing material record does not stop the call: the pair
		// can carry a null material with the stored entry or a zero-count store.
		int _materialNo = materialNo;
		ItemStoreData store = GetWeaponMaterialStoreList().FirstOrDefault(a => a.itemNo == _materialNo);
		ItemMaterialParameterInformation material = GetWeaponMaterialInfoByNo(_materialNo);
		return Pair.New(material, store ?? new ItemStoreData(_materialNo, 0, ITEM_TYPE.WEAPON_MATERIAL));
	}

	#region 保存できるアイテム数
	/// <summary>
	/// Total frames used across weapons, crystals and both material lists; tickets are not counted
	/// and have their own 99 cap in IsStoreOverTicket. Example: weapons held at 150 and 20 (2 + 1
	/// frames), two crystals (2) and one material at 99 (1) give 6.
	/// </summary>
	public int GetAllStoresFrameNum()
	{
		int storeNum = 0;
		storeNum += GetStoreFrameNum<WeaponParameterInformation>(GetWeaponStorePairs());
		storeNum += GetStoreFrameNum<Share.CrystalParameterInformation>(GetCrystalStorePairs());
		storeNum += GetStoreFrameNum<ItemMaterialParameterInformation>(GetWeaponMaterialStorePairs());
		storeNum += GetStoreFrameNum<ItemMaterialParameterInformation>(GetEvolutionMaterialStorePairs());
		return storeNum;
	}
	#endregion

	public Share.WeaponRecipeParameterInformation[] GetAvailableWeaponRecipe()
	{
		// The barracks level comes from ShareFactoryDB and selects the cumulative recipe set up to
		// that level.
		Share.BarracksData barracksData = ShareFactoryDB.Instance.GetBarracksData();
		int barracksLv = barracksData.level;
		// 兵舎レベルに合った武器レシピを取得
		Share.WeaponRecipeParameterInformation[] baseWeaponRecipes = GetAvailableWeaponRecipeInfosByBarracksLevel(barracksLv);

		// In replay mode recipes tied to barracks level 0 or below are left out.
		if( SingletonMonoBehaviour<TelretiaStayProc>.Instance.isReplayMode )
		{
			return baseWeaponRecipes.Where( r => r.barracksLevel > 0 ).ToArray();
		}
		return baseWeaponRecipes;
	}

	// 武器一つ作成するために使った素材を削除
	public void useWeaponMaterialOfRecipe(int recipeNo) {
		// Consumes one unit of each non-zero material number listed in the recipe; an unknown
		// recipe number does nothing. A material listed twice is consumed twice, and each
		// decrement is refused on its own when stock is short, so the materials are not checked
		// together before any is taken.
		WeaponRecipeParameterInformation recipe = this.GetWeaponRecipeInfoByNo(recipeNo);
		if (recipe == null) {
			return;
		}

		foreach (int materialNo in recipe.NoItemMaterials) {
			if (materialNo == 0) {
				continue;
			}
			ItemMaterialParameterInformation material =
				GetWeaponMaterialInfoByNo(materialNo);

			this.DecrementItemMaterialStore(material);
		}
	}

	// 武器ストアを1つ増やす(減らす)
	public void DecrementWeaponStore(WeaponParameterInformation weaponParam, int num = 1) {
		// Refuses the whole change when the weapon is not held or holds fewer than num; otherwise
		// subtracts and removes the entry once it reaches 0. Example: holding 3, num 3 removes the
		// entry while num 4 leaves it at 3.
		WeaponParameterInformation _weaponParam = weaponParam;
		List<ItemStoreData> weaponStoreList = GetWeaponStoreList();
		ItemStoreData weaponStore = weaponStoreList.FirstOrDefault(a => a.itemNo == _weaponParam.weaponNo);
		if (weaponStore == null || weaponStore.num < num) {
			return;
		}
		weaponStore.Decrement(num);
		if( weaponStore.num == 0 ) {
			weaponStoreList.Remove(weaponStore);
		}
	}
	public void IncrementWeaponStore(WeaponParameterInformation weaponParam, int num = 1) {
		WeaponParameterInformation _weaponParam = weaponParam;
		List<ItemStoreData> weaponStoreList = GetWeaponStoreList();
		// A new weapon entry starts at num directly and an existing one is incremented; no
		// capacity check is made here, IsStoreOverItemData is the separate check.
		ItemStoreData weaponStore = weaponStoreList.FirstOrDefault(a => a.itemNo == _weaponParam.weaponNo);
		if( weaponStore == null ) {
			weaponStore = new ItemStoreData(_weaponParam.weaponNo, num, ITEM_TYPE.WEAPON);
			weaponStoreList.Add(weaponStore);
		}
		else {
			weaponStore.Increment(num);
		}
	}
	/// <summary>
	/// クリスタルを削除.
	/// </summary>
	/// <param name="crystalParameterInformation">削除Crystal</param>
	public void DeleteCrystal( Share.CrystalParameterInformation crystalParameterInformation ) {
		Share.CrystalParameterInformation _crystalParameterInformation = crystalParameterInformation;
		// kgIndexOf gives a negative index when no crystal has the uid, and then nothing is
		// removed; only the first match is removed.
		int index = this.GetCrystalList().kgIndexOf(a => a.crystalUid == _crystalParameterInformation.crystalUid);
		if( 0 <= index ) {
			this.GetCrystalList().RemoveAt(index);
		}
	}
	/// <summary>
	/// クリスタルを追加.
	/// </summary>
	/// <param name="crystalParameterInformation">追加Crystal</param>
	public void AddCrystal( Share.CrystalParameterInformation crystalParameterInformation ) {
		// The uid check and the add both go through GetCrystalList, so the crystal lands in the
		// cached list when one exists.
		if( this.GetCrystalInfoByUid( crystalParameterInformation.crystalUid ) != null ) {
			// すでに追加済みなら無視
			return;
		}
		List<Share.CrystalParameterInformation> crystalList = this.GetCrystalList();
		crystalList.Add( crystalParameterInformation );
	}

	public void DecrementItemMaterialStore(ItemMaterialParameterInformation materialParam, int num = 1) {
		ItemMaterialParameterInformation _materialParam = materialParam;
		List<ItemStoreData> materialStoreList;
		ItemStoreData materialStore;
		// itemType picks the list: WEAPON_MATERIAL uses the weapon material list and every other
		// type the evolution material list.
		if(_materialParam.itemType == ITEM_TYPE.WEAPON_MATERIAL)
		{
			materialStoreList = GetWeaponMaterialStoreList();
			materialStore = GetWeaponMaterialStoreByNo(_materialParam.materialNo);
		}
		else
		{
			materialStoreList = GetEvolutionMaterialStoreList();
			materialStore = GetEvolutionMaterialStoreByNo(_materialParam.materialNo);
		}
		// The ByNo getters return a zero-count object outside the list when the material is not
		// held, so the num == 0 test covers that case; a count below num refuses the whole change.
		if (materialStore.num == 0 || materialStore.num < num) {
			return;
		}
		materialStore.Decrement(num);
		if( materialStore.num == 0 ) {
			// Once empty, the entry is located again by material number and removed, so the list
			// keeps no zero-count materials.
			int index = materialStoreList.kgIndexOf(a => a.itemNo == _materialParam.materialNo);
			materialStoreList.RemoveAt(index);
		}
	}
	public void IncrementItemMaterialStore(ItemMaterialParameterInformation materialParam, int num = 1) {
		ItemMaterialParameterInformation _materialParam = materialParam;
		List<ItemStoreData> materialStoreList;
		if(_materialParam.itemType == ITEM_TYPE.WEAPON_MATERIAL)
		{
			materialStoreList = GetWeaponMaterialStoreList();
		}
		else
		{
			materialStoreList = GetEvolutionMaterialStoreList();
		}
		ItemStoreData materialStore = materialStoreList.FirstOrDefault(a => a.itemNo == _materialParam.materialNo);
		if( materialStore == null ) {
			// New entries start at 0 and then go through Increment, so creation and update share
			// one path, unlike IncrementWeaponStore which passes num to the constructor.
			materialStore = new ItemStoreData(_materialParam.materialNo, 0, _materialParam.itemType);
			materialStoreList.Add (materialStore);
		}
		materialStore.Increment(num);
	}

	public void DecrementTicketStore(TicketInformation ticketParam, int num = 1) {
		TicketInformation _ticketParam = ticketParam;
		List<ItemStoreData> ticketStoreList = GetTicketStoreList();
		ItemStoreData ticketStore = ticketStoreList.FirstOrDefault(a => a.ItemNo == _ticketParam.NoTicket);
		// Same refusal rule as weapons: not held or too few means no change and no event.
		if (ticketStore == null || ticketStore.num < num) {
			return;
		}
		ticketStore.Decrement(num);
		if (ticketStore.num == 0)
			ticketStoreList.Remove (ticketStore);

		// The event fires after the list is updated, so handlers see the new count.
		if (updateTicketStoreEvt != null) {
			updateTicketStoreEvt(_ticketParam);
		}
	}
	public void IncrementTicketStore(TicketInformation ticketParam, int num = 1) {
		TicketInformation _ticketParam = ticketParam;
		List<ItemStoreData> ticketStoreList = GetTicketStoreList();
		ItemStoreData ticketStore = ticketStoreList.FirstOrDefault(a => a.ItemNo == _ticketParam.NoTicket);
		if( ticketStore == null ) {
			ticketStore = new ItemStoreData(_ticketParam.NoTicket, num, ITEM_TYPE.TICKET);
			ticketStoreList.Add (ticketStore);
		}
		else {
			ticketStore.Increment(num);
		}
		if (updateTicketStoreEvt != null) {
			updateTicketStoreEvt(_ticketParam);
		}
	}

	//**
	//* 全てのアイテムストアが保存数いっぱいかどうか
	//*/
	public bool IsFullItemData()
	{
		// Full when used frames reach the player's MaxItemStoreNum, while IsStoreOverItemData
		// needs them to exceed it. Example: with a maximum of 50, 50 used frames is full but not
		// over.
		int MaxStoreFrame = SharePlayerDB.Instance.GetPlayerData().MaxItemStoreNum;
		return MaxStoreFrame <= GetAllStoresFrameNum();
	}

	// 保存数をオーバーするかどうか
	public bool IsStoreOverItemData()
	{
		int MaxStoreFrame = SharePlayerDB.Instance.GetPlayerData().MaxItemStoreNum;
		return MaxStoreFrame < GetAllStoresFrameNum();
	}
	// 保存数をオーバーするかどうか（指定アイテムに対して）
	public bool IsStoreOverItemData(ITEM_TYPE type, int itemNo, int pIncNum)
	{
		// Asks whether adding pIncNum of one item needs more frames than are free. Example:
		// maximum 10 with 8 used leaves 2 free; a weapon held at 98 gaining 3 goes from 1 frame to
		// 2, a step of 1, which fits.
		int _itemNo = itemNo;
		int MaxStoreFrame = SharePlayerDB.Instance.GetPlayerData().MaxItemStoreNum;
		int nowCount = GetAllStoresFrameNum();
		if (MaxStoreFrame < nowCount)
		{
			return true;
		}

		// クリスタルの場合は常に1フレームとして処理する
		if (type == ITEM_TYPE.CRYSTAL)
		{
			// Each crystal takes one frame, so pIncNum is added straight to the used frames.
			return MaxStoreFrame < nowCount + pIncNum;
		}
		
		int freeItemNum = MaxStoreFrame - nowCount;
		List<ItemStoreData> list = null;
		switch (type)
		{
		case ITEM_TYPE.WEAPON:
			list = GetWeaponStoreList();
			break;
		case ITEM_TYPE.WEAPON_MATERIAL:
			list = GetWeaponMaterialStoreList();
			break;
		case ITEM_TYPE.EVOLUTION_MATERIAL:
			list = GetEvolutionMaterialStoreList();
			break;
		default:
			break;
		}
		ItemStoreData store = list.FirstOrDefault(a => a.itemNo == _itemNo);
		// The held count is 0 when the item has no entry, so the step is then just the frames
		// needed for pIncNum alone.
		int beforeNum = store == null ? 0 : store.num;
		int afterNum = beforeNum + pIncNum;
		// 必要なフレーム数変わるか確認
		int beforeframe = GetStoreFrameNum(beforeNum);
		int afterframe = GetStoreFrameNum(afterNum);
		int framestep = afterframe - beforeframe;
		// OverチェックはAddまでの数で行う
		return freeItemNum < framestep;
	}
	public bool IsStoreOverTicket(int ticketNo, int pIncNum)
	{
		// Each ticket is capped at 99: holding 97, adding 2 fits but adding 3 is over. The
		// zero-count result for an unheld ticket lets the check work without an entry.
		return 99 < GetTicketStoreByTicketNo(ticketNo).num + pIncNum;
	}

	// itemNumからItemStoreに必要なFrame数を求める
	public int GetStoreFrameNum(int itemNum)
	{
		// One frame holds up to 99 units: 1 to 99 needs 1 frame, 100 needs 2, 199 needs 3. Zero or
		// negative counts need none.
		if (itemNum <= 0)
		{
			return 0;
		}
		
		return ((itemNum - 1) / 99) + 1;
	}
	// ストアの合計要求Frame数
	public int GetStoreFrameNum<T>(Pair<T, ItemStoreData>[] itemPair)
	{
		// Sums GetStoreFrameNum over each pair's count; the record type T is carried along but not
		// read.
		int storeNum = 0;
		foreach (Pair<T, ItemStoreData> weaponWake in itemPair)
		{
			storeNum += GetStoreFrameNum(weaponWake.second.num);
		}
		return storeNum;
	}

	//フレーム毎の個数にアイテムを切り詰める
	public int[] GetItemNumsLimitedInFrame(int num)
	{
		// Splits a count into full frames of 99 and a remainder: 250 gives 99, 99, 52; 198 gives
		// 99, 99; a count of 99 or less, including 0, is returned on its own.
		List<int> nums = new List<int>(); 
		while (99 < num)
		{
			nums.Add(99);
			num -= 99;
		}
		nums.Add(num);
		return nums.ToArray();
	}
	
	//フレーム内に収まる様に個数を分割する
	public Pair<T, ItemStoreData>[] ConvertItemLimitedInFrame<T>(Pair<T, ItemStoreData>[] item)
	{
		// Pairs at 99 or less pass through unchanged; larger ones become one pair per frame, each
		// with a clone of the store set to that frame's count and the same record. Example: a pair
		// holding 120 becomes pairs holding 99 and 21.
		return item.SelectMany(_itemWake =>
		{
			if (_itemWake.second.num <= 99)
				return new Pair<T, ItemStoreData>[]{ _itemWake, };
							
			int[] nums = GetItemNumsLimitedInFrame(_itemWake.second.num);
			var retItemWake = new Pair<T, ItemStoreData>[nums.Length];
			for (int i=0; i<nums.Length; i++)
			{
				var itemStoreData = _itemWake.second.clone(nums[i]);
				retItemWake[i] = Pair.New(_itemWake.first, itemStoreData);
			}
			return retItemWake;
		}).ToArray();
	}

	/**
	 * 選択クリスタル用のCrystalParameterInformationを生成.
	 * @param	crystalUid		クリスタルユニークID.
	 * @param	guardianNo		守護竜ID.
	 * @param	worldDungeonNo	ワールドドミネーションダンジョンID
	 * @return	クリスタルパラメータ情報.
	 */
	public Share.CrystalParameterInformation CreateNewCrystalStoreInfo( int crystalUid, int guardianNo, int worldDungeonNo ) {
		// When the guardian has no information its personality falls back to AGGRESSIVE; the
		// material list and both production time ranges are read for the same guardian and world
		// dungeon pair.
		ShareProduction shareProduction = ShareProduction.Instance;
		ShareDefenseDB shareDefenseDB = ShareDefenseDB.Instance;
		Share.GuardianInformation guardianInfo = shareDefenseDB.GetGuardianInfoByNo( guardianNo );
		Share.PERSONALITY personality = guardianInfo != null ? guardianInfo.personality : Share.PERSONALITY.AGGRESSIVE;

		// 素材NOリスト.
		int[] weaponMaterialNos = GetWeaponMaterialNosByCrystalNo( guardianNo, worldDungeonNo );

		// 生産時間.
		System.TimeSpan guardianProductTimeMin = shareProduction.GetMinGuardianProductTimeByCrystalNo(
			guardianNo, worldDungeonNo
		);
		System.TimeSpan guardianProductTimeMax = shareProduction.GetMaxGuardianProductTimeByCrystalNo(
			guardianNo, worldDungeonNo
		);
		System.TimeSpan weaponMaterialProductTimeMin = shareProduction.GetMinWeaponMaterialProductTimeByCrystalNo(
			guardianNo, worldDungeonNo
		);
		System.TimeSpan weaponMaterialProductTimeMax = shareProduction.GetMaxWeaponMaterialProductTimeByCrystalNo(
			guardianNo, worldDungeonNo
		);
		Share.CrystalParameterInformation.ProductTime guardianProductTime =
			new Share.CrystalParameterInformation.ProductTime( guardianProductTimeMin, guardianProductTimeMax );
		Share.CrystalParameterInformation.ProductTime weaponMaterialProductTime =
			new Share.CrystalParameterInformation.ProductTime( weaponMaterialProductTimeMin, weaponMaterialProductTimeMax );
		Share.CrystalParameterInformation crystalParameterInformation = new Share.CrystalParameterInformation(
			crystalUid,
			worldDungeonNo,
			guardianNo,
			personality,
			weaponMaterialNos,
			guardianProductTime,
			weaponMaterialProductTime );
		
		return crystalParameterInformation;
	}

	/**
	 * 素材NOリストを取得.
	 * 重複する素材NOはリストに含めない
	 * @param	guardianNo		守護竜ID.
	 * @param	worldDungeonNo	ワールドドミネーションダンジョンID
	 * @return	素材NOリスト.
	 */
	public int[] GetWeaponMaterialNosByCrystalNo( int guardianNo, int worldDungeonNo ) {
		// Keeps each material number once, in order of first appearance in the sorted rate list:
		// A, B, A, C gives A, B, C.
		List<int> weaponMaterialNos = new List<int>();
		int[] weaponMaterialNosInRateParam = this.GetWeaponMaterialNosInRateParamList( guardianNo, worldDungeonNo );
		foreach( int weaponMaterialNo in weaponMaterialNosInRateParam ) {
			if( weaponMaterialNos.Any( no => no == weaponMaterialNo ) ) {
				continue;
			}
			weaponMaterialNos.Add( weaponMaterialNo );
		}
		return weaponMaterialNos.ToArray();
	}
	
	/**
	 * 素材NOリストを取得（取得率リストから）.
	 * @param	guardianNo		守護竜ID.
	 * @param	worldDungeonNo	ワールドドミネーションダンジョンID
	 * @param	gridNum			マス数.
	 * @param	reversed		素材リストを逆転させるか.
	 * @return	素材NOリスト.
	 */
	public int[] GetWeaponMaterialNosInRateParamList( int guardianNo, int worldDungeonNo, int gridNum = -1, bool reversed = false ) {
		// With gridNum below 1 the result is one number per rate parameter in sorted order.
		// Otherwise each parameter adds up to SelectCountLimt copies until gridNum numbers are
		// collected: A limited to 2 and B to 3 with gridNum 4 give A, A, B, B. reversed flips the
		// order first.
		List<int> weaponMaterialNos = new List<int>();
		List<CrystalData.WeaponMaterialSelectRateParam> rateParamList = this.GetSortedWeaponMaterialRateParamList(
			guardianNo,
			worldDungeonNo
		);
		if( reversed == true ) {
			rateParamList.Reverse();
		}
		if( gridNum < 1 ) {
			weaponMaterialNos = rateParamList.Select( a => a.WeaponMaterialNo ).ToList();
		}
		else {
			foreach( CrystalData.WeaponMaterialSelectRateParam rateParam in rateParamList ) {
				for( int countIndex = 0; countIndex < rateParam.SelectCountLimt && weaponMaterialNos.Count < gridNum; ++countIndex ) {
					weaponMaterialNos.Add( rateParam.WeaponMaterialNo );
				}
			}
		}
		return weaponMaterialNos.ToArray();
	}

	/**
	 * 素材取得率リストをソートして返す.
	 * 1. 素材NOが0の物は除外して処理する
	 * 2. 素材情報が存在しない素材は除外して処理する。
	 * @param	guardianNo			守護竜ID.
	 * @param	worldDungeonNo		ワールドドミネーション設定.
	 * @return	ソートされた素材取得率リスト.
	 */
	public List<CrystalData.WeaponMaterialSelectRateParam> GetSortedWeaponMaterialRateParamList(
		int guardianNo,
		int worldDungeonNo ) {
		ShareItemDB shareItemDB = ShareItemDB.Instance;
		List<CrystalData.WeaponMaterialSelectRateParam> rateParams = new List<CrystalData.WeaponMaterialSelectRateParam>();
		CrystalData.WeaponMaterialSelectRateParam[] rateParamsInData =
			CrystalData.SafeGetWeaponMaterialRateParamsByCrystalNo( guardianNo );
		if( rateParamsInData != null ) {
			// Drops entries that are null, numbered 0 or without a weapon material record;
			// filtering first matters because the rarity key below reads the record's rarity
			// without a null check.
			CrystalData.WeaponMaterialSelectRateParam[] availableRateParams = rateParamsInData.Where(
				rateParam => {
					if( rateParam == null || rateParam.WeaponMaterialNo == 0 ) {
						return false;
					}
					Share.ItemMaterialParameterInformation itemMaterialParameterInformation =
						shareItemDB.GetWeaponMaterialInfoByNo( rateParam.WeaponMaterialNo );
					return itemMaterialParameterInformation != null &&
						itemMaterialParameterInformation.materialNo == rateParam.WeaponMaterialNo;
				} ).ToArray();

			// Sorts by material rarity first and material number second, passing true and false
			// respectively to ShareUtils.OrdersBy with each key.
			ShareUtils.OrderInfo<CrystalData.WeaponMaterialSelectRateParam>[] orderInfos =
				new ShareUtils.OrderInfo<CrystalData.WeaponMaterialSelectRateParam>[] {
					new ShareUtils.OrderInfo<CrystalData.WeaponMaterialSelectRateParam>(  a => (int)shareItemDB.GetWeaponMaterialInfoByNo( a.WeaponMaterialNo ).rarity, true ),
					new ShareUtils.OrderInfo<CrystalData.WeaponMaterialSelectRateParam>(  a => a.WeaponMaterialNo, false ),
				};
			rateParams = ShareUtils.OrdersBy( availableRateParams, orderInfos ).ToList();
		}
		return rateParams;
	}

	#region 引数に与えられている武器IDから武器の最終攻撃値を算出する
	// 引数に与えられている武器IDから武器の最終攻撃値を算出する
	public int CalcAttackWithWeapon(int weaponNo, int pAttack)
	{
		// Applies the two advantage slots in order, Type1/Value1 then Type2/Value2; other types
		// change nothing. ATTACK adds its value only when the running value is non-zero,
		// ATTACK_MUL scales by 1 + value/100. Example: 100 with ATTACK 20 then ATTACK_MUL 50 gives
		// 120 * 1.5 = 180; swapped, 150 + 20 = 170. The result is rounded up.
		float attackVal = (float)pAttack;
		ItemData.WeaponParam param = ItemData.GetWeaponParam(weaponNo);
		ItemData.AdvantageParameter adv = param.AdvantageParam;
		
		//属性値
		for(int i = 0; i < 2; i++)
		{
			WEAPON_ADVANTAGE_TYPE advType = adv.Type1;
			int advVal = adv.Value1;
			if(i == 1)
			{
				advType = adv.Type2;
				advVal = adv.Value2;
			}
			
			switch((WEAPON_ADVANTAGE_TYPE)advType)
			{
			case WEAPON_ADVANTAGE_TYPE.ATTACK:
				//属性が存在する場合のみ有効
				if(attackVal != 0)
				{
					attackVal += (float)advVal;
				}
				break;
			case WEAPON_ADVANTAGE_TYPE.ATTACK_MUL:
				attackVal *= ((float)1 + (float)advVal * 0.01f);
				break;
			}
		}
		
		return Mathf.CeilToInt(attackVal);
	}
	#endregion
	
	#region 引数に与えられている武器IDから武器の最終出撃ゲージ値を算出する
	// 引数に与えられている武器IDから武器の最終出撃ゲージ値を算出する
	public int CalcSortieGaugeWithWeapon(int weaponNo, int pSortieGauge)
	{
		// Same two-slot order as CalcAttackWithWeapon for the SORTIE_GAUGE types, but the flat
		// bonus applies even from 0 and the result is rounded to the nearest integer rather than
		// up.
		float gauge = (float)pSortieGauge;
		ItemData.WeaponParam param = ItemData.GetWeaponParam(weaponNo);
		ItemData.AdvantageParameter adv = param.AdvantageParam;
		for(int i = 0; i < 2; i++)
		{
			WEAPON_ADVANTAGE_TYPE advType = adv.Type1;
			int advVal = adv.Value1;
			if(i == 1)
			{
				advType = adv.Type2;
				advVal = adv.Value2;
			}
			
			switch((WEAPON_ADVANTAGE_TYPE)advType)
			{
			case WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE:
				gauge += (float)advVal;
				break;
			case WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE_MUL:
				gauge *= ((float)1 + (float)advVal * 0.01f);
				break;
			}
		}
		return Mathf.RoundToInt(gauge);
	}
	#endregion

	#region 引数に与えられている武器IDから武器の最終使用兵力を算出する
	// 引数に与えられている武器IDから武器の最終使用兵力を算出する
	public int CalcUsePopulationWithWeapon(int weaponNo, int pUsePopulation)
	{
		// USE_POPULATION adds and USE_POPULATION_MUL scales by percent in slot order, rounded to
		// nearest at the end; for example 10 with USE_POPULATION_MUL -20 gives 8.
		float usePopulation = (float)pUsePopulation;
		ItemData.WeaponParam param = ItemData.GetWeaponParam(weaponNo);
		ItemData.AdvantageParameter adv = param.AdvantageParam;
		for(int i = 0; i < 2; i++)
		{
			WEAPON_ADVANTAGE_TYPE advType = adv.Type1;
			int advVal = adv.Value1;
			if(i == 1)
			{
				advType = adv.Type2;
				advVal = adv.Value2;
			}
			
			switch((WEAPON_ADVANTAGE_TYPE)advType)
			{
			case WEAPON_ADVANTAGE_TYPE.USE_POPULATION:
				usePopulation += (float)advVal;
				break;
			case WEAPON_ADVANTAGE_TYPE.USE_POPULATION_MUL:
				usePopulation *= ((float)1 + (float)advVal * 0.01f);
				break;
			}
		}
		return Mathf.RoundToInt(usePopulation);
	}
	#endregion

	// 引数に与えられている武器IDから武器の最終基本使用兵力を算出する
	public int CalcBasePopulationWithWeapon(int weaponNo, int pUsePopulation)
	{
		// Kept as an int throughout, so a BASE_POPULATION_MUL slot rounds up at once and a later
		// flat slot adds to the rounded value. Example: 10 with BASE_POPULATION_MUL 15 gives the
		// ceiling of 11.5, which is 12; a following BASE_POPULATION 3 then gives 15.
		int usePopulation = pUsePopulation;
		ItemData.WeaponParam param = ItemData.GetWeaponParam(weaponNo);
		ItemData.AdvantageParameter adv = param.AdvantageParam;
		for(int i = 0; i < 2; i++)
		{
			WEAPON_ADVANTAGE_TYPE advType = adv.Type1;
			int advVal = adv.Value1;
			if(i == 1)
			{
				advType = adv.Type2;
				advVal = adv.Value2;
			}

			switch((WEAPON_ADVANTAGE_TYPE)advType)
			{
			case WEAPON_ADVANTAGE_TYPE.BASE_POPULATION:
				usePopulation += advVal;
				break;
			case WEAPON_ADVANTAGE_TYPE.BASE_POPULATION_MUL:
				usePopulation = (int)Math.Ceiling((double)(usePopulation * ((float)1 + (float)advVal * 0.01f)));
				break;
			}
		}
		return usePopulation;
	}

	// 武器パラメータ情報を取得(未初期化の場合はdummyDataから取得) === getter ===
	public WeaponParameterInformation[] GetWeaponParamInfos() {
		// Returns the cached table when present; otherwise loads it from dummyData.DB, or
		// generates it through ShareDummyData when dummyData is unset, and caches it. If the
		// loaded table is null the field stays null and the next call tries again.
		if( weaponParamInfos != null ) {
			return weaponParamInfos;
		}
		if( dummyData != null ) {
			weaponParamInfos = dummyData.DB.WeaponParamInfos;
		}
		else {
			weaponParamInfos = ShareDummyData.GenDummyWeaponParamInfos();
		}
		return weaponParamInfos;
	}

	// 武器強化素材パラメータ情報を取得 === getter ===
	public ItemMaterialParameterInformation[] GetWeaponMaterialParamInfos() {
		// Same fill-on-first-use rule as GetWeaponParamInfos, for weapon material records.
		if( weaponMaterialParamInfos != null ) {
			return weaponMaterialParamInfos;
		}
		if( dummyData != null ) {
			weaponMaterialParamInfos = dummyData.DB.WeaponMaterialParamInfos;
		}
		else {
			weaponMaterialParamInfos = ShareDummyData.GenDummyWeaponMaterialParamInfos();
		}
		return weaponMaterialParamInfos;
	}

	// 武器進化素材パラメータ情報を取得 === getter ===
	public ItemMaterialParameterInformation[] GetEvolutionMaterialParamInfos() {
		// Same fill-on-first-use rule, for evolution material records.
		if( evolutionMaterialParamInfos != null ) {
			return evolutionMaterialParamInfos;
		}
		if( dummyData != null ) {
			evolutionMaterialParamInfos = dummyData.DB.EvolutionMaterialParamInfos;
		}
		else {
			evolutionMaterialParamInfos = ShareDummyData.GenDummyEvolutionMaterialParamInfos();
		}
		return evolutionMaterialParamInfos;
	}
	public TicketInformation[] GetTicketInfos() {
		// Same fill-on-first-use rule, for ticket records, which every ticket lookup above depends
		// on.
		if( ticketInfos != null ) {
			return ticketInfos;
		}
		if( dummyData != null ) {
			ticketInfos = dummyData.DB.TicketParamInfos;
		}
		else {
			ticketInfos = ShareDummyData.GenDummyTicketInfos();
		}
		return ticketInfos;
	}

	// 武器レシピパラメータ情報を取得 === getter ===
	public WeaponRecipeParameterInformation[] GetWeaponRecipeParamInfos() {
		if( weaponRecipeParamInfos != null ) {
			return weaponRecipeParamInfos;
		}
		if( dummyData != null ) {
			weaponRecipeParamInfos = dummyData.DB.WeaponRecipeParamInfos;
		}
		else {
			// Generating recipes needs the weapon and material tables, so those getters run first
			// and fill their own caches as a side effect.
			weaponRecipeParamInfos = ShareDummyData.GenDummyRecipeParamInfos(GetWeaponParamInfos(), GetWeaponMaterialParamInfos());
		}
		return weaponRecipeParamInfos;
	}
}
