/*
 * Describes one drop: a kind, an item number, a level, a count, a priority, a spawn unit type and
 * a first-acquisition flag. Each Set method overwrites kind, item number, level and count
 * together, so one object holds exactly one kind of drop at a time. The numeric constructor picks
 * the Set method from the drop type, and for most kinds it first checks the number against the
 * item, defense or troops database. The per-kind getters go through CheckDropNo, so only the
 * getter for the current kind returns a nonzero number. DropRarity uses those getters to decide
 * which table supplies the rarity. Gold keeps its amount in the count, not in the item number.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Share
{
	/// <summary>
	/// ドロップアイテムデータ
	/// </summary>
	[System.Serializable]
	public class DropItemData
	{
		/// <summary>
		/// Starts at 0 (NONE) until a Set method runs, so a drop built with the empty constructor
		/// has no kind, item number 0 and count 0.
		/// </summary>
		[SerializeField]
		DROP_TYPE _dropType;
		[SerializeField]
		int _itemId;
		[SerializeField]
		int _level;
		[SerializeField]
		bool _isNew;
		/// <summary>ドロップ数</summary>
		[SerializeField]
		int _dropNum;
		[SerializeField]
		int _dropPriority;
		[SerializeField]
		private SwipeSpawnPoint.SPAWN_UNIT_TYPE _dropIndex;

		/// <summary>
		/// 新規コンストラクタ
		/// </summary>
		public DropItemData()
		{
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dropPriority">ドロップ優先度</param>
		/// <param name="dropIndex">出現ユニットの種類</param>
		/// <param name="dropType">ドロップ対象の種類</param>
		/// <param name="dropId">ドロップID (ドロップ対象がゴールドの場合はドロップ量)</param>
		/// <param name="dropLevel">ドロップレベル</param>
		/// <param name="isNew">初獲得か</param>
		public DropItemData(int dropPriority , int dropIndex , int dropType , int dropId , int dropLevel , bool isNew = false)
		{
			this._dropPriority	= dropPriority;
			// A plain cast from the int argument; this value is kept apart from DropIndex, which
			// is derived from the priority instead.
			_dropIndex			= (SwipeSpawnPoint.SPAWN_UNIT_TYPE)dropIndex;

			// When the kind is not listed, or its database check fails, no Set method runs and the
			// drop stays NONE with item 0, level 0 and count 0.
			switch((DROP_TYPE)dropType)
			{
				// For gold, dropId carries the amount, not an item number.
				case DROP_TYPE.GOLD					: SetGold(dropId);													break;
				case DROP_TYPE.EVOLUTION_MATERIAL	: if(ShareItemDB.ItemDB.GetEvolutionMaterialInfoByNo(dropId) != null) SetEvolutionMaterial(dropId);			break;
				// Troops have no check here because SetTroops checks the number itself and falls
				// back to item 0.
				case DROP_TYPE.TROOPS				: SetTroops(dropId);												break;
				case DROP_TYPE.WEAPON				: if(ShareItemDB.ItemDB.GetWeaponParamInfoByNo(dropId) != null) SetWeapon(dropId); break;
				// The crystal number is checked against the guardian table, and dropLevel is
				// passed on only for this kind.
				case DROP_TYPE.CRYSTAL				: if(ShareDefenseDB.Instance.GetGuardianInfoByNo(dropId) != null) SetCrystal(dropId, dropLevel);									break;
				case DROP_TYPE.WEAPON_MATERIAL		: if(ShareItemDB.ItemDB.GetWeaponMaterialInfoByNo(dropId) != null) SetWeaponMaterial(dropId);			break;
				case DROP_TYPE.TICKET				: if(ShareItemDB.ItemDB.GetTicketInfoByNo(dropId) != null) SetTicket(dropId);			break;
			}
			// Assigned after the switch, so it overrides the isNew=false that SetTroops writes on
			// the troops path.
			this._isNew			= isNew;
		}

		public DROP_TYPE DropType { get { return this._dropType; } }
		public int ItemId { get { return this._itemId; } }
		public int Level { get { return this._level; } }
		/// <summary>ドロップ数</summary>
		public int DropNum { get { return this._dropNum; } }
		public int DropPrioriry { get { return this._dropPriority; } }
		/// <summary>
		/// Derived from the priority, not from the stored spawn type: priority 1 gives 0, and
		/// priority 0 gives -1.
		/// </summary>
		public int DropIndex { get { return DropPrioriry - 1; } }
		/// <summary>
		/// Returns the spawn unit type kept from the constructor, which DropIndex does not use.
		/// </summary>
		public SwipeSpawnPoint.SPAWN_UNIT_TYPE DropIndexOrig { get { return this._dropIndex; } }
		/// <summary>
		/// ドロップ武器ID(ドロップタイプが武器のドロップ番号のみ)
		/// </summary>
		public int DropWeaponNo { get { return CheckDropNo(DROP_TYPE.WEAPON); } }
		/// <summary>
		/// ドロップ武器が存在するか
		/// </summary>
		public bool ExistDropWeapon { get { return this.DropWeaponNo > 0; } }
		/// <summary>
		/// ドロップクリスタルID(ドロップタイプがクリスタルのドロップ番号のみ)
		/// </summary>
		public int DropCrystalNo { get { return CheckDropNo(DROP_TYPE.CRYSTAL); } }
		/// <summary>
		/// ドロップクリスタルが存在するか
		/// </summary>
		public bool ExistDropCrystal { get { return this.DropCrystalNo > 0; } }
		/// <summary>
		/// ドロップ進化素材ID(ドロップタイプが進化素材のドロップ番号のみ)
		/// </summary>
		public int DropEvolutionMaterialNo { get { return CheckDropNo(DROP_TYPE.EVOLUTION_MATERIAL); } }
		/// <summary>
		/// ドロップ進化素材が存在するか
		/// </summary>
		public bool ExistDropEvolutionMaterial { get { return this.DropEvolutionMaterialNo > 0; } }
		/// <summary>
		/// ドロップ装備素材ID(ドロップタイプが装備素材のドロップ番号のみ)
		/// </summary>
		public int DropWeaponMaterialNo { get { return CheckDropNo(DROP_TYPE.WEAPON_MATERIAL); } }
		/// <summary>
		/// ドロップ装備素材が存在するか
		/// </summary>
		public bool ExistDropWeaponMaterial { get { return this.DropWeaponMaterialNo > 0; } }
		/// <summary>
		/// ドロップ兵士ID(ドロップタイプが兵士のドロップ番号のみ)
		/// </summary>
		public int DropTroopsNo { get { return CheckDropNo(DROP_TYPE.TROOPS); } }
		/// <summary>
		/// ドロップ兵士が存在するか
		/// </summary>
		public bool ExistDropTroops { get { return this.DropTroopsNo > 0; } }
		/// <summary>初獲得か</summary>
		public bool IsNew { get { return _isNew; } set { _isNew = value; } }
		/// <summary>
		/// ドロップゴールド(ドロップタイプがゴールドの時のドロップ量のみ)
		/// </summary>
		public int DropGold { get { return this.DropType == DROP_TYPE.GOLD ? this.DropNum : 0; } }
		/// <summary>
		/// ドロップチケットID(ドロップタイプがチケットのドロップ番号のみ)
		/// </summary>
		public int DropTicketNo { get { return CheckDropNo(DROP_TYPE.TICKET); } }

		/// <summary>Drops carry no jewels (no drop kind is one).</summary>
		public bool isJewel { get { return false; } }
		/// <summary>
		/// ドロップチケットが存在するか
		/// </summary>
		public bool ExistDropTicket { get { return this.DropTicketNo > 0; } }
		/// <summary>
		/// ドロップアイテムのレアリティ
		/// </summary>
		public RARITY DropRarity
		{
			// Tests the kinds in a fixed order: troops, crystal, weapon, evolution material,
			// weapon material, ticket. Only one Exist getter can be true, because the object holds
			// a single kind. Gold, NONE and an item number of 0 all end at the final RARITY.N.
			get
			{
				//ドロップしている項目が兵士ならば兵士テーブルからレアリティを検索する
				if(ExistDropTroops)
				{
					var troops = ShareTroopsDB.Instance.GetTroopsInfoByNo(DropTroopsNo);
					// A troops record missing from the table gives N; otherwise the rarity is read
					// through its PLVMaster.
					return (troops != null) ? troops.PLVMaster.Rarity : RARITY.N;
				}
				//ドロップしている項目がガーディアンならばガーディアンテーブルからレアリティを検索する
				if(ExistDropCrystal)
				{
					var guardian = ShareDefenseDB.Instance.GetGuardianInfoByNo(DropCrystalNo);
					// A missing guardian gives UR here, unlike the N fallback every other kind
					// uses.
					return (guardian != null) ? guardian.Rarity : RARITY.UR;
				}
				// Read once and shared by the four item-table lookups below.
				var itemDB = ShareItemDB.ItemDB;
				//ドロップしている項目が武器ならば武器テーブルからレアリティを検索する
				if(ExistDropWeapon)
				{
					var weapon = itemDB.GetWeaponParamInfoByNo(DropWeaponNo);
					return (weapon != null) ? weapon.Rarity : RARITY.N;
				}
				//ドロップしている項目が進化素材ならば進化素材テーブルからレアリティを検索する
				if(ExistDropEvolutionMaterial)
				{
					var evolParam = itemDB.GetEvolutionMaterialInfoByNo(DropEvolutionMaterialNo);
					return (evolParam != null) ? evolParam.Rarity : RARITY.N;
				}
				//ドロップしている項目が武器素材ならば武器素材テーブルからレアリティを検索する
				if(ExistDropWeaponMaterial)
				{
					var wepParam = itemDB.GetWeaponMaterialInfoByNo(DropWeaponMaterialNo);
					return (wepParam != null) ? wepParam.Rarity : RARITY.N;
				}
				//ドロップしている項目がチケットならばチケットテーブルからレアリティを検索する
				if(ExistDropTicket)
				{
					TicketInformation ticket = itemDB.GetTicketInfoByNo(DropTicketNo);
					return (ticket != null) ? ticket.Rarity : RARITY.N;
				}
				return RARITY.N;
			}
		}

		/// <summary>
		/// 進化素材のドロップを設定する
		/// </summary>
		/// <param name="itemNo">ドロップしているアイテムNo</param>
		/// <param name="dropCnt">ドロップ数</param>
		public void SetEvolutionMaterial(int itemNo, int dropCnt=1)
		{
			this._dropType = DROP_TYPE.EVOLUTION_MATERIAL;
			
			var parameter = ShareItemDB.ItemDB.GetEvolutionMaterialInfoByNo(itemNo);
			// Stores the table's own material number, or 0 when the lookup fails;
			// ExistDropEvolutionMaterial then reads false because it needs a number above 0.
			this._itemId = (parameter!=null) ? parameter.NoMaterial : 0;
			this._level = 0;
			//個数データはNumに格納しておく。
			if(dropCnt < 1) dropCnt = 1;
			// Counts below 1 have already been raised to 1, so 0 or -3 is stored as 1.
			this._dropNum = dropCnt;
		}
		
		/// <summary>
		/// 武器素材のドロップを設定する
		/// </summary>
		/// <param name="itemNo">ドロップしているアイテムNo</param>
		/// <param name="dropCnt">ドロップ数</param>
		public void SetWeaponMaterial(int itemNo, int dropCnt=1)
		{
			this._dropType = DROP_TYPE.WEAPON_MATERIAL;
			
			var materialInfo = ShareItemDB.ItemDB.GetWeaponMaterialInfoByNo(itemNo);
			// Same rule as evolution materials: an unknown number is stored as 0, so
			// ExistDropWeaponMaterial is false.
			this._itemId = (materialInfo!=null) ? materialInfo.NoMaterial : 0;
			this._level = 0;
			//個数データはNumに格納しておく。
			if(dropCnt < 1) dropCnt = 1;
			this._dropNum = dropCnt;
		}

		/// <summary>
		/// 武器のドロップを設定する
		/// </summary>
		/// <param name="weaponNo"></param>
		/// <param name="successGrade"></param>
		public void SetWeapon(int weaponNo , SUCCESS_GRADE successGrade = SUCCESS_GRADE.NORMAL)
		{
			this._dropType = DROP_TYPE.WEAPON;
			
			var parameter = ShareItemDB.ItemDB.GetWeaponParamInfoByNo(weaponNo);
			// Unlike the material setters, an unknown weapon keeps the given number instead of 0,
			// so ExistDropWeapon stays true and DropRarity falls back to N.
			this._itemId  = (parameter != null) ? parameter.NoWeapon : weaponNo;
			this._level = 0;
			this._dropNum = 1;
		}

		/// <summary>
		/// クリスタルのドロップを設定する
		/// </summary>
		/// <param name="crystalNo">クリスタルNo</param>
		/// <param name="level">レベル(クリスタルはレベルで画像等を見ているので)</param>
		public void SetCrystal(int crystalNo , int level)
		{
			this._dropType = DROP_TYPE.CRYSTAL;
			this._itemId   = crystalNo;
			if(level < 1) level = 1;
			// Levels below 1 have already been raised to 1, so a crystal drop always has level 1
			// or more.
			this._level    = level;
			this._dropNum = 1;
		}
		
		/// <summary>
		/// 兵士のドロップを設定する
		/// </summary>
		/// <param name="troopsNo"></param>
		/// <param name="num"></param>
		/// <param name="isNew"></param>
		public void SetTroops(int troopsNo, int num=1, bool isNew=false)
		{
			int checkNo = troopsNo;

			this._dropType = DROP_TYPE.TROOPS;
			// Builds the full list of existing troops numbers on each call and tests membership
			// against it.
			var noList = ShareTroopsDB.Instance.GetExistTroopsNos(null);
			int max = 1;
			if(!noList.Any(no => no == checkNo))
			{
				// An unknown troops number becomes 0, which makes ExistDropTroops false, and the
				// level cap stays 1.
				checkNo = 0;
			}
			else
			{
				var troopsData = ShareTroopsDB.Instance.GetTroopsInfoByNo(checkNo);
				// The cap is the troop's maximum level with a limit-exceed count of 0.
				max = troopsData.PLVMaster.GetMaxLevelByLimitExceedCount(0);
			}
			this._itemId = checkNo;
			// The num argument is stored as the level, not the count. Example: num 50 with a cap
			// of 40 stores 40, and an unknown troop clamps to 0..1. The count is fixed at 1.
			this._level = Mathf.Clamp(num, 0, max);
			this._isNew   = isNew;
			this._dropNum = 1;
		}
		
		/// <summary>
		/// ゴールドのドロップを設定する
		/// </summary>
		/// <param name="gold"></param>
		public void SetGold(int gold)
		{
			this._dropType = DROP_TYPE.GOLD;
			this._itemId   = 0;
			this._level    = 0;
			// The amount is clamped to 0..999,999,999, so a negative amount becomes 0; item number
			// and level stay 0, and CheckDropNo never returns a number for gold.
			this._dropNum = Mathf.Clamp(gold,0,999999999);
		}

		/// <summary>
		/// チケットのドロップを設定する
		/// </summary>
		/// <param name="ticketNo"></param>
		public void SetTicket(int ticketNo)
		{
			this._dropType = DROP_TYPE.TICKET;
			this._itemId   = ticketNo;
			// No table check happens here; only the numeric constructor checks the ticket number
			// before calling.
			this._level    = 0;
			this._dropNum = 1;
		}


		/// <summary>
		/// 指定したドロップタイプのNoを返す。
		/// 指定したドロップタイプではない場合は0を返す。
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		public int CheckDropNo(DROP_TYPE dt)
		{
			// The GOLD test means gold never yields a number, even when asked for GOLD directly.
			// Example: a WEAPON drop with item 12 returns 12 for WEAPON and 0 for any other kind.
			if(DropType == dt && DropType != DROP_TYPE.GOLD)
			{
				return ItemId;
			}
			else
			{
				return 0;
			}
		}


		/// <summary>
		/// ドロップの種類
		/// </summary>
		public enum DROP_TYPE : int
		{
			/// <summary>
			/// NOTHING is another name for the same value 0 as NONE, and both mean no drop.
			/// </summary>
			NONE = 0,
			NOTHING = NONE,
			GOLD = 1,
			EVOLUTION_MATERIAL = 2,
			TROOPS = 3,
			WEAPON = 4,
			CRYSTAL = 5,
			WEAPON_MATERIAL = 6,
			TICKET = 7,
		}
	}
}
