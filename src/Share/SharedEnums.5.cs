namespace Share
{
	public enum RAID_MODE
	{
		NONE,
		NORMAL,
		RAID
	}
	public enum RAID_STATUS
	{
		NONE,
		APPEARING,
		DEFEATED,
		COMBACK,
		FAILED
	}
}
