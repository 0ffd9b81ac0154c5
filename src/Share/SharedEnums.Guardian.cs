/*
 * Numbers guardian skill kinds 0 to 9 and guardian kinds 0 to 5.
 */
namespace Share
{
	public enum GUARDIAN_SKILL_TYPE
	{
		HP,
		ATTACK,
		SPEED,
		BEARING,
		GUARD,
		RECOVER,
		INTERCEPT,
		LUCK,
		COERCION,
		ENHANCEMENT
	}
	public enum GUARDIAN_TYPE
	{
		GREAT_DRAGON,
		OCTOPUS,
		MINOTAUR,
		WYBURN,
		GP,
		KRAKEN = 5
	}
}
