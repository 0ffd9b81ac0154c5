/*
 * Attack icon kinds; the default value 0 is NONE.
 */
namespace Share
{
	public enum ATTACK_ICON_TYPE
	{
		NONE,
		SWORD,
		CAVALRY,
		BOW,
		GUN,
		MAGIC,
		BOMB,
		ARMS,
		FLYING
	}
}
