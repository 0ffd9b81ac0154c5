/*
 * Eleven banner kinds numbered 0 to 10, with NONE as 0.
 */
namespace Share
{
	public enum HomeBannerType
	{
		NONE,
		GACHA,
		PVP,
		QUEST,
		MAINTENANCE,
		INFORMATION,
		COLLABORATION,
		OTHER,
		SHOP,
		EXPLORE,
		RAID
	}
}
