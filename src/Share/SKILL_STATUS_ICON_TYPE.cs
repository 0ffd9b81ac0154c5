/*
 * NONE is -1, so UP, OFFENSE and SPEED take 0 to 2.
 */
namespace Share
{
	public enum SKILL_STATUS_ICON_TYPE
	{
		NONE = -1,
		UP,
		OFFENSE,
		SPEED
	}
}
