/*
 * Explore progress numbered 0 to 2, with NONE as the default.
 */
namespace Share
{
	public enum EXPLORE_STATUS
	{
		NONE,
		EXPLORING,
		FINISHED
	}
}
