/*
 * Combo colors numbered in the order declared, from BLUE as 0 to RED as 4.
 */
namespace Share
{
	public enum COMBO_COLOR
	{
		BLUE,
		GREEN,
		YELLOW,
		ORANGE,
		RED
	}
}
