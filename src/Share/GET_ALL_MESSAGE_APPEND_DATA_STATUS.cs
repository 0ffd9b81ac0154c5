/*
 * Four outcome values, numbered 0 to 3, from ALL down to NOTHING.
 */
namespace Share
{
	public enum GET_ALL_MESSAGE_APPEND_DATA_STATUS
	{
		ALL,
		PART,
		UNRECEIVAL,
		NOTHING
	}
}
