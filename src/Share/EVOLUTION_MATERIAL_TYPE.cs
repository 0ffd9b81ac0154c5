/*
 * Evolution material kinds, numbered BODY 0, SPIRIT 1, TECHNICAL 2.
 */
namespace Share
{
	public enum EVOLUTION_MATERIAL_TYPE
	{
		BODY,
		SPIRIT,
		TECHNICAL
	}
}
