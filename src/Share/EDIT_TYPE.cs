/*
 * Edit kinds; the default value 0 is NONE.
 */
namespace Share
{
	public enum EDIT_TYPE
	{
		NONE,
		PARTY,
		DEFENSE,
		EXPLORE
	}
}
