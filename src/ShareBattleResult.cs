using Share;

/// <summary>
/// What a finished battle (or expedition) gave, for the result screens: gold, fame and rank,
/// each troop's exp and level-up, and the troops, weapons, crystals, materials, tickets and
/// versus points won.
/// </summary>
public class ShareBattleResult
{
	public long goldGet;
	public long goldNow;
	public float goldProgress;
	public int fameGet;
	public int fameNext;
	public float fameProgress;
	public int rankNow;
	public bool isGetAchievementDamage;
	public bool isGetAchievementKill;
	public LevelUpKingdomRank levelUpKingdomRank;
	public TroopsResult[] troopsResult;
	public GetTroops[] getTroops;
	public GetWeapons[] getWeapons;
	public GetCrystal[] getCrystal;
	public GetEvolutionMaterials[] getEvolutionMaterials;
	public GetTicket[] getTickets;
	public GetVersusPoint getVersusPoint;

	/// <summary>the kingdom rank reached: the "before → after" line and the texts of what opened</summary>
	public class LevelUpKingdomRank
	{
		public string beforAfterLevelText;
		public string[] infoTexts;

		public LevelUpKingdomRank(string beforAfterLevelText, string[] infoTexts = null)
		{
			this.beforAfterLevelText = beforAfterLevelText;
			this.infoTexts = infoTexts ?? new string[0];
		}
	}

	/// <summary>the texts of a troop's level-up panel</summary>
	public class LevelUpTroopsInfo
	{
		public string levelText;
		public string nextExpText;
		public string attackText;
		public string basePopukation;
		public string populationLost;
		public string sortieText;
		public string skillLevelText;
		public float nextExpProgress;

		public LevelUpTroopsInfo()
		{
		}

		public LevelUpTroopsInfo(string levelText, string nextExpText, string attackText, string basePopukation, string populationLost, string sortieText, string skillLevelText, float nextExpProgress)
		{
			this.levelText = levelText;
			this.nextExpText = nextExpText;
			this.attackText = attackText;
			this.basePopukation = basePopukation;
			this.populationLost = populationLost;
			this.sortieText = sortieText;
			this.skillLevelText = skillLevelText;
			this.nextExpProgress = nextExpProgress;
		}
	}

	/// <summary>one troop's exp result: its level-up panel (null: no level-up), exp got, progress to the next level and level</summary>
	public class TroopsResult
	{
		public LevelUpTroopsInfo levelUpInfo;
		public int expGet;
		public float expProgress;
		public int level;
		public TroopsData troopsData;

		public TroopsResult(LevelUpTroopsInfo levelUpInfo, int expGet, float expProgress, int level)
		{
			this.levelUpInfo = levelUpInfo;
			this.expGet = expGet;
			this.expProgress = expProgress;
			this.level = level;
		}
	}

	/// <summary>a troop won, and whether it is new to the collection</summary>
	public class GetTroops
	{
		public TroopsData troopsData;
		public bool isNew;

		public GetTroops(TroopsData troopsData, bool isNew)
		{
			this.troopsData = troopsData;
			this.isNew = isNew;
		}
	}

	/// <summary>weapons won: the weapon, its success grade, how many</summary>
	public class GetWeapons
	{
		public WeaponParameterInformation weaponParameterInformation;
		public SUCCESS_GRADE successGrade;
		public int length;

		public GetWeapons(WeaponParameterInformation weaponParameterInformation, SUCCESS_GRADE successGrade, int length)
		{
			this.weaponParameterInformation = weaponParameterInformation;
			this.successGrade = successGrade;
			this.length = length;
		}
	}

	/// <summary>crystals won: the guardian, its level, how many</summary>
	public class GetCrystal
	{
		public GuardianInformation guardianInformation;
		public int level;
		public int length;

		public GetCrystal(GuardianInformation guardianInformation, int level, int length)
		{
			this.guardianInformation = guardianInformation;
			this.level = level;
			this.length = length;
		}
	}

	/// <summary>evolution materials won: the material, how many</summary>
	public class GetEvolutionMaterials
	{
		public ItemMaterialParameterInformation itemMaterialParameterInformation;
		public int length;

		public GetEvolutionMaterials(ItemMaterialParameterInformation itemMaterialParameterInformation, int length)
		{
			this.itemMaterialParameterInformation = itemMaterialParameterInformation;
			this.length = length;
		}
	}

	/// <summary>tickets won: the ticket, how many</summary>
	public class GetTicket
	{
		public TicketInformation ticketInformation;
		public int length;

		public GetTicket(TicketInformation ticketInformation, int length)
		{
			this.ticketInformation = ticketInformation;
			this.length = length;
		}
	}

	/// <summary>the versus points of a PvP battle: points got, points before, the base, troop and boost bonuses, and the coins</summary>
	public class GetVersusPoint
	{
		public string playerName;
		public TroopsData troopsData;
		public int getPoint;
		public int currentPoint;
		public int baseVersusPoint;
		public int troopsBonusPoint;
		public int boostBonusPoint;
		public bool isBoostBonusMultipy;
		public int coinCount;

		public GetVersusPoint(string playerName, TroopsData troopsData, int getPoint, int currentPoint, int baseVersusPoint, int troopsBonusPoint, int boostBonusPoint, bool isBoostBonusMultipy, int coinCount)
		{
			this.playerName = playerName;
			this.troopsData = troopsData;
			this.getPoint = getPoint;
			this.currentPoint = currentPoint;
			this.baseVersusPoint = baseVersusPoint;
			this.troopsBonusPoint = troopsBonusPoint;
			this.boostBonusPoint = boostBonusPoint;
			this.isBoostBonusMultipy = isBoostBonusMultipy;
			this.coinCount = coinCount;
		}
	}
}
