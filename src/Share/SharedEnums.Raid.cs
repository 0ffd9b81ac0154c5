/*
 * Raid mode and status values. RAID_MODE.NULL is another name for NONE, so both are 0 and compare
 * equal.
 */
namespace Share
{
	public enum RAID_MODE
	{
		NONE,
		NORMAL,
		RAID,
		NULL = NONE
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
