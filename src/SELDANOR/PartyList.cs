using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>
	/// The offense (or explore) party line-up sent with setOffenseParty / setExploreParty: the
	/// parties, in the server's offense party form, and the main party number (read back as
	/// dnLumpSumTime, the number setOffenseParty sends). It starts from the server's offense
	/// party answer; the explore settings are read from the same answer.
	/// </summary>
	public class PartyList : JSONSupport
	{
		List<object> m_list = new List<object>();

		public PartyList(GenericOffenseParty party)
		{
			Dictionary<string, object> source = (party != null) ? party.getDictionary() : null;
			dictionary = (source != null) ? source : new Dictionary<string, object>();
			for (int i = 0; party != null && i < party.listCnt; i++)
			{
				Dictionary<string, object> item = party.list(i).getDictionary();
				if (item != null)
				{
					m_list.Add(item);
				}
			}
		}

		public int count { get { return m_list.Count; } }

		/// <summary>the parties as plain dictionaries, as the request sends them</summary>
		public List<object> getList()
		{
			return m_list;
		}

		public void addParty(PartyListItem item)
		{
			m_list.Add(item.getDictionary());
		}

		/// <summary>the idx-th party; setting its members changes the list</summary>
		public PartyListItem partyList(int idx)
		{
			return new PartyListItem(m_list[idx] as Dictionary<string, object>);
		}

		public int mainPartyNo { get { return getInt("mainPartyNo"); } }

		public void setMainPartyNo(int partyNo)
		{
			dictionary["mainPartyNo"] = (long)partyNo;
		}

		public int exploreFlag { get { return getInt("exploreFlag"); } }
		public int partyRefreshCount { get { return getInt("partyRefreshCount"); } }
		public int helpUsage { get { return getInt("helpUsage"); } }
		public int targetGuildNum { get { return getInt("targetGuildNum"); } }
		public int guildAvailable { get { return getInt("guildAvailable"); } }
		public int guildDeparture { get { return getInt("guildDeparture"); } }
		public int guildHelpSt { get { return getInt("guildHelpSt"); } }
		public int guildReviewPost { get { return getInt("guildReviewPost"); } }
		public int guildViewing { get { return getInt("guildViewing"); } }
		public int playerAvailable { get { return getInt("playerAvailable"); } }
		public int playerDeparture { get { return getInt("playerDeparture"); } }
		public int playerReviewPost { get { return getInt("playerReviewPost"); } }
		public int playerViewing { get { return getInt("playerViewing"); } }
		public int helpTimingSt1 { get { return getInt("helpTimingSt1"); } }
		public int helpTimingSt2 { get { return getInt("helpTimingSt2"); } }
		public int helpTimingSt3 { get { return getInt("helpTimingSt3"); } }
		public int helpTimingSt4 { get { return getInt("helpTimingSt4"); } }
		public int helpTimingSt5 { get { return getInt("helpTimingSt5"); } }
		public int helpTimingSt6 { get { return getInt("helpTimingSt6"); } }
	}

	/// <summary>
	/// One party of a PartyList, in the keys of the server's offense party list: the party
	/// number, the leader and the four sub troops (-1: empty).
	/// </summary>
	public class PartyListItem : JSONSupport
	{
		public PartyListItem(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public PartyListItem(int partyNo, long troopsId, long host, long support1, long support2, long support3)
		{
			dictionary = new Dictionary<string, object>();
			this.partyNo = partyNo;
			this.troopsId = troopsId;
			this.host = host;
			this.support1 = support1;
			this.support2 = support2;
			this.support3 = support3;
		}

		public int partyNo { get { return getInt("partyId"); } set { dictionary["partyId"] = (long)value; } }
		public long troopsId { get { return getLong("leaderUTroopsIdx"); } set { dictionary["leaderUTroopsIdx"] = value; } }
		public long host { get { return getLong("subUTroopsIdx1"); } set { dictionary["subUTroopsIdx1"] = value; } }
		public long support1 { get { return getLong("subUTroopsIdx2"); } set { dictionary["subUTroopsIdx2"] = value; } }
		public long support2 { get { return getLong("subUTroopsIdx3"); } set { dictionary["subUTroopsIdx3"] = value; } }
		public long support3 { get { return getLong("subUTroopsIdx4"); } set { dictionary["subUTroopsIdx4"] = value; } }
	}
}
