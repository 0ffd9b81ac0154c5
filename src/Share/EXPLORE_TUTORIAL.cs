/*
 * Explore tutorial kinds; the default value 0 is SPOT.
 */
namespace Share
{
	public enum EXPLORE_TUTORIAL
	{
		SPOT,
		PARTY,
		EXPLORE,
		SECRET
	}
}
