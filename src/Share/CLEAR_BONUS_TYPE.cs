/*
 * Clear bonus kinds; the default value 0 is GENERAL.
 */
namespace Share
{
	public enum CLEAR_BONUS_TYPE
	{
		GENERAL,
		WEAPON,
		JEWEL
	}
}
