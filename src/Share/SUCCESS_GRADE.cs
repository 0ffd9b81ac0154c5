/*
 * Three grades numbered 0 to 2, NORMAL first and SUPER last.
 */
namespace Share
{
	public enum SUCCESS_GRADE
	{
		NORMAL,
		GREAT,
		SUPER
	}
}
