/// <summary>
/// More CommonData values: the first-user defaults with a default set while the asset has none,
/// the recovery intervals, the battle's start counts, the Lobi recording settings and the
/// platform name.
/// </summary>
public partial class CommonData
{
	/// <summary>FIRST_USER_DATA; a default one while the asset has none (as Unity fills a serialized field).</summary>
	static DefaultProperties FirstUserData {
		get { return OBJ_INSTANCE.FIRST_USER_DATA ?? new DefaultProperties(); }
	}

	/// <summary>The first user's name, troop, item and guardian limits and party count (FIRST_USER_DATA).</summary>
	public static string DEFAULT_PLAYER_NAME { get { return FirstUserData.UserName; } }
	public static int INIT_PLAYER_TROOPSMAX { get { return FirstUserData.MaxTroopsNum; } }
	public static int INIT_PLAYER_ITEMSTOREMAX { get { return FirstUserData.MaxItemyStoreNum; } }
	public static int INIT_PLAYER_GUARDIANMAX { get { return FirstUserData.MaxGuardianNum; } }
	public static int PARTY_MAX { get { return FirstUserData.MaxPartyNum; } }

	/// <summary>The friend points a friend's help gives (FIRST_USER_DATA.GetFriendPointFromFriend).</summary>
	public static int AdditionalAid { get { return FirstUserData.GetFriendPointFromFriend; } }

	/// <summary>The castle's default name is the first user's name.</summary>
	public static string DEFALUT_CASTLE_NAME { get { return FirstUserData.UserName; } }
	/// <summary>The stamina recovery interval in minutes; 0 or less: the castle's (GameDataHolder.BattleResult.cs).</summary>
	public static int playerParameterRecoveryStaminaInterval = 0;
	public static System.TimeSpan playerParameterRecoveryStaminaIntervalTimeSpan { get { return System.TimeSpan.FromMinutes(playerParameterRecoveryStaminaInterval); } }

	/// <summary>The VS medal recovery interval in minutes (GameDataHolder.BattleResult.cs); a new player's data starts at 30.</summary>
	public static int playerParameterRecoveryJewelInterval = 30;
	public static System.TimeSpan playerParameterRecoveryJewelIntervalTimeSpan { get { return System.TimeSpan.FromMinutes(playerParameterRecoveryJewelInterval); } }

	/// <summary>Whether the CommonData asset is loaded rather than the defaults (SwipeBattle.IsCommonDataEnabled).</summary>
	public static bool IsLoaded { get { return OBJ_INSTANCE != null && OBJ_STATIC_INSTANCE != null; } }

	/// <summary>The battle's start count in seconds: a PvP battle's, the offset the first start adds once, and the
	/// time a scout ticket adds (SwipeBattle).</summary>
	public static float PVP_BATTLE_START_COUNT = 3f;
	public static float battleStartCountOffset = 0f;
	public static float scout_ticket_add_time = 10f;
	/// <summary>How long a bonus NPC's production bonus lasts once taken (ShareHome).</summary>
	public static System.TimeSpan endsBonusNPCTime = System.TimeSpan.FromHours(1);

	/// <summary>The raid's record steps that the battle result names: damage (in units) and clear time
	/// (in seconds). No asset holds them, so there are none.</summary>
	public static int[] DAMAGE_RECORD = new int[0];
	public static int[] TIME_RECORD = new int[0];

	/// <summary>The platform the client reports to the server (the Android build).</summary>
	public static string platform = "android";

	/// <summary>Lobi recording: every frame captured, microphone and game sound at full volume.</summary>
	public static int capturePerFrame = 1;
	public static float micVolume = 1f;
	public static float gameSoundVolume = 1f;
}
