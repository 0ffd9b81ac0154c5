// Stand-in for the game server: the player's troops and offense parties (the "troops" and "offenseParty" sections
// of chkGeneric, setOffenseParty refused with the client's 1303xx codes).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>As SELDANOR.GenericTroops reads it.</summary>
		private static Dictionary<string, object> TroopsSection(PlayerData p)
		{
			List<object> list = new List<object>();
			foreach (TroopsData t in p.Troops)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "uIdx", t.UTroopsIdx },
					{ "no", t.TroopsNo },
					{ "lvl", t.Lvl },
					{ "spAttackLvl", 1 },
					{ "weaponNo", t.WeaponNo },
					{ "isProtect", t.IsProtect },
					{ "exp", t.Exp },
					{ "date", t.Date },
					{ "limitBreakCnt", 0 }
				});
			}
			return new Dictionary<string, object> { { "listCnt", list.Count }, { "list", list } };
		}

		/// <summary>As SELDANOR.GenericOffenseParty reads it.</summary>
		private static Dictionary<string, object> OffensePartySection(PlayerData p)
		{
			List<object> list = new List<object>();
			foreach (KeyValuePair<int, long[]> party in p.Parties)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "partyId", party.Key },
					{ "leaderUTroopsIdx", party.Value[0] },
					{ "subUTroopsIdx1", party.Value[1] },
					{ "subUTroopsIdx2", party.Value[2] },
					{ "subUTroopsIdx3", party.Value[3] },
					{ "subUTroopsIdx4", party.Value[4] },
					{ "isCostOver", 0 }
				});
			}
			return new Dictionary<string, object> { { "mainPartyNo", p.MainPartyNo }, { "listCnt", list.Count }, { "list", list } };
		}

		private static long Idx(Dictionary<string, object> item, string key)
		{
			object v;
			return item.TryGetValue(key, out v) && v != null ? Convert.ToInt64(v) : 0;
		}

		[Api("setOffenseParty")]
		private Dictionary<string, object> SetOffenseParty(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<object> sent = List(c, "partyList");
			Refuse(sent.Count > World.PartyLimit, 130304, "too many parties");
			Dictionary<int, long[]> parties = new Dictionary<int, long[]>();
			foreach (object o in sent)
			{
				Dictionary<string, object> item = o as Dictionary<string, object>;
				Refuse(item == null, 990102, "partyList");
				int id = (int)Idx(item, "partyId");
				Refuse(id < 1 || id > World.PartyLimit || parties.ContainsKey(id), 130306, "party id");
				long[] members = { Idx(item, "leaderUTroopsIdx"), Idx(item, "subUTroopsIdx1"), Idx(item, "subUTroopsIdx2"), Idx(item, "subUTroopsIdx3"), Idx(item, "subUTroopsIdx4") };
				HashSet<long> seen = new HashSet<long>();
				foreach (long m in members)
				{
					if (m == 0 || m == -1)
					{
						continue;
					}
					Refuse(!p.Troops.Exists(t => t.UTroopsIdx == m), 130305, "troops not held");
					Refuse(!seen.Add(m), 130302, "troops twice in a party");
				}
				parties[id] = members;
			}
			int main = c.Int("mainPartyNo");
			Refuse(!parties.ContainsKey(main), 130306, "main party");
			p.Parties.Clear();
			foreach (KeyValuePair<int, long[]> party in parties)
			{
				p.Parties[party.Key] = party.Value;
			}
			p.MainPartyNo = main;
			return new Dictionary<string, object>();
		}
	}
}
