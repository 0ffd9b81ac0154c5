/*
 * Bonus NPC kind; the default 0 is NONE, and the only other value is PEDDLER.
 */
namespace Share
{
	public enum BONUS_NPC_TYPE
	{
		NONE,
		PEDDLER
	}
}
