/// <summary>
/// More of the defense data base, as its callers use it: the guardian store limit, the
/// defense set from outside and whether there is a change to apply.
/// </summary>
public partial class ShareDefenseDB
{
	/// <summary>the defense data base, read for whether the defense has a change to apply</summary>
	public static ShareDefenseDB RankingInfo { get { return Instance; } }

	/// <summary>the defense changed since it was last applied</summary>
	public bool isEnableToApply { get { return IsUpdate; } }

	/// <summary>the highest guardian store limit the player can buy up to</summary>
	public int defenseFrame { get { return StoreNumMax; } }

	public Share.DefenseInformation changedDefenseInfo { set { DefenseInfo = value; } }
}
