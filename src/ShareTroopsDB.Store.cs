/// <summary>
/// The troop store limit checks, against the player's limit (SharePlayerDB); kept apart so the
/// rest of ShareTroopsDB builds without the player data.
/// </summary>
public partial class ShareTroopsDB
{
	/// <summary>true once the troops held go past the player's store limit (50 held of 50 is not over)</summary>
	public bool IsStoreOverTroopsData()
	{
		return SharePlayerDB.Instance.GetPlayerData().MaxTroopsStoreNum < GetDataSetNum();
	}

	/// <summary>true when numPlus more troops would go past the player's store limit</summary>
	public bool IsStoreOverTroopsData(int numPlus)
	{
		return SharePlayerDB.Instance.GetPlayerData().MaxTroopsStoreNum < GetDataSetNum() + numPlus;
	}
}
