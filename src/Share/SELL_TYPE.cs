/*
 * Three sale kinds, numbered 0 to 2 in the order listed.
 */
namespace Share
{
	public enum SELL_TYPE
	{
		TROOPS,
		ITEM,
		GUARDIAN
	}
}
