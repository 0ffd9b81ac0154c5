/*
 * Names four factory kinds, numbered 0 to 3, with KING_CASTLE as 0.
 */
namespace Share
{
	public enum FACTORY_TYPE
	{
		KING_CASTLE = 0,
		BARRACKS,
		PLANT,
		DEFENSE
	}
}
