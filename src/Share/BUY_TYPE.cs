namespace Share
{
	/// <summary>
	/// How a purchase is paid: the server's ticketNo is 0 for JEWEL, 1 for TICKET.
	/// </summary>
	public enum BUY_TYPE
	{
		JEWEL,
		TICKET
	}
}
