// Stand-in for the game server: the explorations (getExploreList, getExploreHelperList, setExploreParty,
// setExploreTutorialDone, startExplore, skipExplore, endExplore, cancelExplore, setExploreSupport) of the normal type, timed by the
// World's clock and refused with the client's 2302xx, 2303xx, 2305xx, 2306xx and 2308xx codes. exploreStatus: 0 free,
// 1 under way, 2 finished.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Server
	{
		[Api("setExploreParty")]
		private Dictionary<string, object> SetExploreParty(Call c) => SetExploreParty(c, false);

		[Api("setExploreTutorialDone")]
		private Dictionary<string, object> SetExploreTutorialDone(Call c) => SetExploreParty(c, true);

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

		[Api("getExploreList")]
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
					{ "clearCnt", cleared },
					// the same, as Share.ExploreListData's spot constructor takes them in order (TelretiaOnlineProc.GetExploreList):
					// spot, area (the exploreId sent back), the run's idx, its party, status, return time, name, base success
					// rate (in percent, as ShareExploreDB.CalcSuccessRate adds the master data's rates to it), difficulty
					{ "exploreDataId", spot },
					{ "exploreExtraId", 1 },
					{ "exploreCategory", e != null ? e.ExploreIdx : 0 },
					{ "exploreKumiai", e != null ? e.PartyNo : 0 },
					{ "exploreHelpStatus", e == null ? 0 : Now() < e.FinishTime ? 1 : 2 },
					{ "exploreCreatedDate", e != null ? e.FinishTime : 0 },
					{ "resultTitle", "Spot " + spot },
					{ "requestUid", 100 - spot * 10 },
					{ "targetHelpUid", spot }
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

		[Api("getExploreHelperList")]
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

		/// <summary>The exploration parties (as setOffenseParty sends its parties, an empty slot -1 or 0; every party each time,
		/// a party under way refused, 230603 / 230803, only when its line-up changes); the tutorial's call also marks
		/// the exploration tutorial done (refused with 230805 when it already is).</summary>
		private Dictionary<string, object> SetExploreParty(Call c, bool tutorial)
		{
			PlayerData p = c.NeedPlayer();
			int code = tutorial ? 230800 : 230600;
			Refuse(tutorial && p.ExploreTutorialStatus != 0, 230805, "tutorial already done");
			Dictionary<int, long[]> parties = new Dictionary<int, long[]>();
			foreach (object o in List(c, "partyList"))
			{
				Dictionary<string, object> item = o as Dictionary<string, object>;
				Refuse(item == null, code + 2, "partyList");
				long[] members = { Idx(item, "leaderUTroopsIdx"), Idx(item, "subUTroopsIdx1"), Idx(item, "subUTroopsIdx2"), Idx(item, "subUTroopsIdx3"), Idx(item, "subUTroopsIdx4") };
				foreach (long m in members)
				{
					Refuse(m > 0 && !p.Troops.Exists(t => t.UTroopsIdx == m), code + 2, "troops not held");
				}
				int id = (int)Idx(item, "partyId");
				long[] before;
				foreach (ExploreData e in p.Explores.Values)
				{
					Refuse(e.PartyNo == id && (!p.ExploreParties.TryGetValue(id, out before) || !before.SequenceEqual(members)), code + 3, "party exploring changed");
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

		/// <summary>The "explore" section of chkGeneric, as SELDANOR.GenericExplore reads it: the exploration parties in the
		/// order of their number, as the client sent them, with their exploration's status and end.</summary>
		private static Dictionary<string, object> ExploreSection(PlayerData p)
		{
			List<object> list = new List<object>();
			foreach (KeyValuePair<int, long[]> party in p.ExploreParties)
			{
				ExploreData e = p.Explores.Values.FirstOrDefault(x => x.PartyNo == party.Key);
				list.Add(new Dictionary<string, object>
				{
					{ "partyId", party.Key },
					{ "isMain", 0 },
					{ "exploreStatus", e == null ? 0 : Now() < e.FinishTime ? 1 : 2 },
					{ "leaderUTroopsIdx", party.Value[0] },
					{ "subUTroopsIdx1", party.Value[1] },
					{ "subUTroopsIdx2", party.Value[2] },
					{ "subUTroopsIdx3", party.Value[3] },
					{ "subUTroopsIdx4", party.Value[4] },
					{ "isCostOver", 0 },
					{ "exploreCompTime", e != null ? e.FinishTime : 0 }
				});
			}
			return new Dictionary<string, object> { { "listCnt", list.Count }, { "list", list } };
		}

		[Api("startExplore")]
		private Dictionary<string, object> StartExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int exploreId = c.Int("exploreId");
			int spot = c.Int("exploreSpotId");
			int partyNo = c.Int("partyNo");
			Refuse(exploreId != 1 || spot < 1 || spot > World.ExploreSpots, 230201, "no such exploration");
			Refuse(ExploreAt(p, exploreId, spot) != null, 230202, "exploring this spot");
			foreach (ExploreData e in p.Explores.Values)
			{
				Refuse(e.PartyNo == partyNo, 230204, "party exploring");
			}
			Refuse(!p.ExploreParties.ContainsKey(partyNo), 230210, "no such party");
			int spent = c.Int("isSuccessRateUp") != 0 ? World.ExploreRateUpFriendPt : 0;
			Refuse(p.FriendPt < spent, 230208, "friend points short");
			p.FriendPt -= spent;
			ExploreData started = new ExploreData { ExploreIdx = World.NextExploreIdx++, ExploreId = exploreId, ExploreSpotId = spot, PartyNo = partyNo, FinishTime = Now() + spot * World.ExploreSeconds };
			p.Explores[started.ExploreIdx] = started;
			return new Dictionary<string, object> { { "exploreIdx", started.ExploreIdx }, { "friendPt", spent }, { "friendPtTotal", p.FriendPt } };
		}

		private ExploreData Sent(Call c, PlayerData p, int code)
		{
			ExploreData e;
			Refuse(!p.Explores.TryGetValue(c.Long("exploreIdx"), out e), code + 1, "no such exploration");
			return e;
		}

		[Api("skipExplore")]
		private Dictionary<string, object> SkipExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ExploreData e = Sent(c, p, 230500);
			Refuse(Now() >= e.FinishTime, 230502, "already finished");
			int jewel = (int)((e.FinishTime - Now() + 59) / 60);
			Refuse(p.Jewel < jewel, 230503, "jewel short");
			p.Jewel -= jewel;
			e.FinishTime = Now();
			return new Dictionary<string, object> { { "jewel", jewel }, { "jewelTotal", p.Jewel }, { "reqeustResultJewel", p.Jewel } };
		}

		/// <summary>The end of a finished exploration, as SELDANOR.EndExploreResult reads it.</summary>
		[Api("endExplore")]
		private Dictionary<string, object> EndExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ExploreData e = Sent(c, p, 230300);
			Refuse(Now() < e.FinishTime, 230302, "not finished");
			p.Explores.Remove(e.ExploreIdx);
			int key = e.ExploreId * 1000 + e.ExploreSpotId;
			int cleared;
			p.ExploreClearCnt.TryGetValue(key, out cleared);
			p.ExploreClearCnt[key] = cleared + 1;
			int gold = World.ExploreGold * e.ExploreSpotId;
			int supportJewel = World.ExploreSupportJewel * e.Supporters.Count;
			p.Gold += gold;
			p.Jewel += supportJewel;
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
					int rose = World.GainExp(t, World.WinTroopsExp);
					troops.Add(new Dictionary<string, object>
					{
						{ "uTroopsIdx", t.UTroopsIdx }, { "uid", t.UTroopsIdx }, { "troopsNo", t.TroopsNo }, { "getExp", World.WinTroopsExp }, { "exp", World.WinTroopsExp },
						{ "expTotal", t.Exp }, { "lvl", t.Lvl }, { "level", t.Lvl }, { "isLevelUp", rose > 0 }
					});
				}
			}
			return new Dictionary<string, object>
			{
				{ "isExploreSp", 0 },
				{ "exploreResult", 1 },
				// the same, as SELDANOR.EndExploreResult reads them (TelretiaOnlineProc.Explore_EndExplore)
				{ "troopsCount", troops.Count }, { "itemCount", 0 }, { "isSuccess", 1 }, { "grade", 1 }, { "isGreatSuccess", 0 },
				{ "getGold", gold }, { "resultGold", p.Gold }, { "getJewel", 0 }, { "reqeustResultJewel", p.Jewel }, { "bonusJewel", supportJewel },
				{ "isFirstClear", cleared == 0 ? 1 : 0 },
				{ "gold", gold },
				{ "goldTotal", p.Gold },
				{ "troopsListCnt", troops.Count },
				{ "troopsList", troops },
				{ "itemListCnt", 0 },
				{ "itemList", new List<object>() },
				{ "jewel", 0 },
				{ "jewelTotal", p.Jewel },
				{ "isSnsBonus", e.Supporters.Count > 0 ? 1 : 0 },
				{ "jewelSns", supportJewel },
				{ "isDifficultyBonus", 0 }
			};
		}

		/// <summary>Supports (as the SNS link asks) the exploration exploreIdx of the player publicUserId: refused when
		/// that player is unknown (230401) or oneself (230402), when the exploration is not under way there (230403) or
		/// this player supported it already (230404). Each support adds ExploreSupportJewel to the exploration's end.</summary>
		[Api("setExploreSupport")]
		private Dictionary<string, object> SetExploreSupport(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData p;
			Refuse(!World.PlayersById.TryGetValue(c.Int("publicUserId"), out p), 230401, "no such user");
			Refuse(p == me, 230402, "oneself");
			ExploreData e;
			Refuse(!p.Explores.TryGetValue(c.Long("exploreIdx"), out e) || e.ExploreId != c.Int("exploreId") || e.ExploreSpotId != c.Int("exploreSpotId") || Now() >= e.FinishTime,
				230403, "no such exploration under way");
			Refuse(!e.Supporters.Add(me.PublicUserId), 230404, "supported already");
			return new Dictionary<string, object>();
		}

		[Api("cancelExplore")]
		private Dictionary<string, object> CancelExplore(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ExploreData e = Sent(c, p, 230300);
			p.Explores.Remove(e.ExploreIdx);
			return new Dictionary<string, object>();
		}
	}
}
