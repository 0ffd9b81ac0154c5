/*
 * Balloon icon kinds; the default value 0 is EXCLAMATION.
 */
namespace Share
{
	public enum BALLOON_ICON_TYPE
	{
		EXCLAMATION,
		TREASURE_BOX,
		JEWEL,
		CRACKER
	}
}
