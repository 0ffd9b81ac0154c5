/*
 * Explore kinds and support kinds both start at 1, not 0.
 */
namespace Share
{
	public enum EXPLORE_TYPE
	{
		NORMAL = 1,
		SECRET,
		HELP
	}
	public enum EXPLORE_SUPPORT_TYPE
	{
		TWITTER = 1,
		LINE
	}
}
