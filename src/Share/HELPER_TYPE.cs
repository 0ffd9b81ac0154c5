/*
 * Three helper kinds, numbered 0 to 2 in the order listed.
 */
namespace Share
{
	public enum HELPER_TYPE
	{
		FRINED,
		OTHERS,
		NPC
	}
}
