// Stand-in for the game server: the explorations (getExploreList, getExploreHelperList, setExploreParty,
// setExploreTutorialDone, startExplore, skipExplore, endExplore, cancelExplore) of the normal type, timed by the
// World's clock and refused with the client's 2302xx, 2303xx, 2305xx and 2308xx codes. exploreStatus: 0 free,
// 1 under way, 2 finished.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		private void RegisterExplore()
		{
			m_Api["getExploreList"] = GetExploreList;
			m_Api["getExploreHelperList"] = GetExploreHelperList;
			m_Api["setExploreParty"] = c => SetExploreParty(c, false);
			m_Api["setExploreTutorialDone"] = c => SetExploreParty(c, true);
			m_Api["startExplore"] = StartExplore;
			m_Api["skipExplore"] = SkipExplore;
			m_Api["endExplore"] = EndExplore;
			m_Api["cancelExplore"] = CancelExplore;
		}

		private static ExploreData ExploreAt(PlayerData p, int exploreId, int spotId)
		{
			foreach (ExploreData e in p.Explores.Values)
			{
				if (e.ExploreId == exploreId && e.ExploreSpotId == spotId)
				{
					return e;
				}
			}
			return null;
		}

		private Dictionary<string, object> GetExploreList(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<object> list = new List<object>();
			for (int spot = 1; spot <= World.ExploreSpots; spot++)
			{
				ExploreData e = ExploreAt(p, 1, spot);
				int cleared;
				p.ExploreClearCnt.TryGetValue(1000 + spot, out cleared);
				list.Add(new Dictionary<string, object>
				{
					{ "exploreId", 1 },
					{ "exploreSpotId", spot },
					{ "exploreIdx", e != null ? e.ExploreIdx : 0 },
					{ "difficulty", spot },
					{ "exploreStatus", e == null ? 0 : Now() < e.FinishTime ? 1 : 2 },
					{ "finishTime", e != null ? e.FinishTime : 0 },
					{ "remainingTime", e != null ? Math.Max(0, e.FinishTime - Now()) : 0 },
					{ "baseSuccessRate", 1.0 - spot * 0.1 },
					{ "isNew", cleared == 0 && e == null ? 1 : 0 },
					{ "clearCnt", cleared }
				});
			}
			return new Dictionary<string, object>
			{
				{ "exploreTutorialStatus", p.ExploreTutorialStatus },
				{ "exploreSpTutorialStatus", 0 },
				{ "exploreHelpTutorialStatus", 0 },
				{ "exploreListCnt", list.Count },
				{ "exploreList", list },
				{ "exploreSpListCnt", 0 },
				{ "exploreSpList", new List<object>() },
				{ "exploreHelpListCnt", 0 },
				{ "exploreHelpList", new List<object>() }
			};
		}

		private Dictionary<string, object> GetExploreHelperList(Call c)
		{
			Dictionary<string, object> answer = GetHelperList(c);
			foreach (object o in (List<object>)answer["helperList"])
			{
				Dictionary<string, object> item = (Dictionary<string, object>)o;
				PlayerData h = World.PlayersById[(int)item["publicUserId"]];
				item["livingArea"] = h.LivingAreaNo;
				item["homeTownArea"] = h.HomeTownAreaNo;
			}
			return answer;
		}

		/// <summary>The exploration parties (as setOffenseParty sends its parties); the tutorial's call also marks
		/// the exploration tutorial done (refused with 230805 when it already is).</summary>
		private Dictionary<string, object> SetExploreParty(Call c, bool tutorial)
		{
			PlayerData p = c.NeedPlayer();
			int code = tutorial ? 230800 : 230600;
			if (tutorial && p.ExploreTutorialStatus != 0)
			{
				throw new ApiError(230805, "tutorial already done");
			}
			Dictionary<int, long[]> parties = new Dictionary<int, long[]>();
			foreach (object o in List(c, "partyList"))
			{
				Dictionary<string, object> item = o as Dictionary<string, object>;
				if (item == null)
				{
					throw new ApiError(code + 2, "partyList");
				}
				long[] members = { Idx(item, "leaderUTroopsIdx"), Idx(item, "subUTroopsIdx1"), Idx(item, "subUTroopsIdx2"), Idx(item, "subUTroopsIdx3"), Idx(item, "subUTroopsIdx4") };
				foreach (long m in members)
				{
					if (m != 0 && !p.Troops.Exists(t => t.UTroopsIdx == m))
					{
						throw new ApiError(code + 2, "troops not held");
					}
				}
				int id = (int)Idx(item, "partyId");
				foreach (ExploreData e in p.Explores.Values)
				{
					if (e.PartyNo == id)
					{
						throw new ApiError(tutorial ? code + 3 : code + 5, "party exploring");
					}
				}
				parties[id] = members;
			}
			p.ExploreParties.Clear();
			foreach (KeyValuePair<int, long[]> party in parties)
			{
				p.ExploreParties[party.Key] = party.Value;
			}
			if (tutorial)
			{
				p.ExploreTutorialStatus = 1;
			}
			return new Dictionary<string, object>();
		}

		private Dictionary<string, object> StartExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int exploreId = c.Int("exploreId");
			int spot = c.Int("exploreSpotId");
			int partyNo = c.Int("partyNo");
			if (exploreId != 1 || spot < 1 || spot > World.ExploreSpots)
			{
				throw new ApiError(230201, "no such exploration");
			}
			if (ExploreAt(p, exploreId, spot) != null)
			{
				throw new ApiError(230202, "exploring this spot");
			}
			foreach (ExploreData e in p.Explores.Values)
			{
				if (e.PartyNo == partyNo)
				{
					throw new ApiError(230204, "party exploring");
				}
			}
			if (!p.ExploreParties.ContainsKey(partyNo))
			{
				throw new ApiError(230210, "no such party");
			}
			int spent = c.Int("isSuccessRateUp") != 0 ? World.ExploreRateUpFriendPt : 0;
			if (p.FriendPt < spent)
			{
				throw new ApiError(230208, "friend points short");
			}
			p.FriendPt -= spent;
			ExploreData started = new ExploreData { ExploreIdx = World.NextExploreIdx++, ExploreId = exploreId, ExploreSpotId = spot, PartyNo = partyNo, FinishTime = Now() + spot * World.ExploreSeconds };
			p.Explores[started.ExploreIdx] = started;
			return new Dictionary<string, object> { { "exploreIdx", started.ExploreIdx }, { "friendPt", spent }, { "friendPtTotal", p.FriendPt } };
		}

		private ExploreData Sent(Call c, PlayerData p, int code)
		{
			ExploreData e;
			if (!p.Explores.TryGetValue(c.Long("exploreIdx"), out e))
			{
				throw new ApiError(code + 1, "no such exploration");
			}
			return e;
		}

		private Dictionary<string, object> SkipExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ExploreData e = Sent(c, p, 230500);
			if (Now() >= e.FinishTime)
			{
				throw new ApiError(230502, "already finished");
			}
			int jewel = (int)((e.FinishTime - Now() + 59) / 60);
			if (p.Jewel < jewel)
			{
				throw new ApiError(230503, "jewel short");
			}
			p.Jewel -= jewel;
			e.FinishTime = Now();
			return new Dictionary<string, object> { { "jewel", jewel }, { "jewelTotal", p.Jewel } };
		}

		/// <summary>The end of a finished exploration, as SELDANOR.EndExploreResult reads it.</summary>
		private Dictionary<string, object> EndExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ExploreData e = Sent(c, p, 230300);
			if (Now() < e.FinishTime)
			{
				throw new ApiError(230302, "not finished");
			}
			p.Explores.Remove(e.ExploreIdx);
			int key = e.ExploreId * 1000 + e.ExploreSpotId;
			int cleared;
			p.ExploreClearCnt.TryGetValue(key, out cleared);
			p.ExploreClearCnt[key] = cleared + 1;
			int gold = World.ExploreGold * e.ExploreSpotId;
			p.Gold += gold;
			List<object> troops = new List<object>();
			long[] party;
			if (p.ExploreParties.TryGetValue(e.PartyNo, out party))
			{
				foreach (long idx in party)
				{
					TroopsData t = p.Troops.Find(x => x.UTroopsIdx == idx);
					if (idx == 0 || t == null)
					{
						continue;
					}
					t.Exp += World.WinTroopsExp;
					t.Lvl = 1 + t.Exp / World.TroopsExpPerLvl;
					troops.Add(new Dictionary<string, object> { { "uTroopsIdx", t.UTroopsIdx }, { "troopsNo", t.TroopsNo }, { "exp", World.WinTroopsExp }, { "expTotal", t.Exp }, { "lvl", t.Lvl } });
				}
			}
			return new Dictionary<string, object>
			{
				{ "isExploreSp", 0 },
				{ "exploreResult", 1 },
				{ "gold", gold },
				{ "goldTotal", p.Gold },
				{ "troopsListCnt", troops.Count },
				{ "troopsList", troops },
				{ "itemListCnt", 0 },
				{ "itemList", new List<object>() },
				{ "jewel", 0 },
				{ "jewelTotal", p.Jewel },
				{ "isSnsBonus", 0 },
				{ "jewelSns", 0 },
				{ "isDifficultyBonus", 0 }
			};
		}

		private Dictionary<string, object> CancelExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ExploreData e = Sent(c, p, 230300);
			p.Explores.Remove(e.ExploreIdx);
			return new Dictionary<string, object>();
		}
	}
}
