using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>
	/// The answer of a buy with jewels or a ticket (Shop.getBuyResult): the player's jewels and
	/// stamina after it, and the ticket used with the count taken from its stock.
	/// </summary>
	public class BuyResult : JSONSupport
	{
		public BuyResult(Dictionary<string, object> data) : base(data)
		{
		}

		public long newJewel
		{
			get { return getLong("newJewel"); }
		}

		public long newStamina
		{
			get { return getLong("newStamina"); }
		}

		public long ticketNo
		{
			get { return getLong("ticketNo"); }
		}

		public int storeUseNum
		{
			get { return getInt("storeUseNum"); }
		}

		public int jewel { get { return getInt("jewel"); } }
		public int stamina { get { return getInt("stamina"); } }
		public int ticketNum { get { return getInt("ticketNum"); } }
		public int vsMedal { get { return getInt("vsMedal"); } }
		public int storeNum { get { return getInt("storeNum"); } }
		public int frameType { get { return getInt("frameType"); } }
	}
}
