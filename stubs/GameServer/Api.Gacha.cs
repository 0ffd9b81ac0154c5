// Stand-in for the game server: the gacha calls (getGachaList, turnGacha) from the World's gacha master, refused
// with the client's 1211xx codes. turnType 0 is the tutorial's free turn of the rare gacha: its troops become the
// user's gachaTroopsNo.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		[Api("getGachaList")]
		private Dictionary<string, object> GetGachaList(Call c)
		{
			c.NeedPlayer();
			List<object> list = new List<object>();
			foreach (GachaMaster g in World.Gachas)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "gachaType", g.GachaType },
					{ "gachaNo", g.GachaNo },
					{ "consumePtType", g.ConsumePtType },
					{ "turn1ConsumePtCnt", g.Turn1Cost },
					{ "turn11ConsumePtCnt", g.Turn11Cost },
					{ "newsUrl", c.ApiBase + "gacha/" + g.GachaNo },
					{ "gachaRatePageUrl", c.ApiBase + "gacha/" + g.GachaNo + "/rate" },
					{ "turn1TurnCnt", 0 },
					{ "turn11TurnCnt", 0 }
				});
			}
			return new Dictionary<string, object> { { "gachaListCnt", list.Count }, { "gachaList", list } };
		}

		[Api("turnGacha")]
		private Dictionary<string, object> TurnGacha(Call c)
		{
			PlayerData p = c.NeedPlayer();
			GachaMaster g = World.Gachas.Find(x => x.GachaNo == c.Int("gachaNo"));
			Refuse(g == null, 121103, "no such gacha");
			bool tutorial = c.Int("turnType") == 0;
			int count = c.Int("turnCnt") >= 11 ? 11 : 1;
			Refuse(tutorial && (g.GachaType != 1 || p.IsMakeUserInit != 0), 121105, "not the tutorial's gacha");
			if (tutorial)
			{
				count = 1;
				p.Troops.RemoveAll(t => t.Tutorial);
			}
			Refuse(p.Troops.Count + count > World.TroopsLimit, 121102, "troops limit");
			if (!tutorial)
			{
				int cost = count == 11 ? g.Turn11Cost : g.Turn1Cost;
				int have = g.ConsumePtType == 0 ? p.FriendPt : g.ConsumePtType == 1 ? p.Jewel : p.Ticket;
				Refuse(have < cost, 121101, "points short");
				if (g.ConsumePtType == 0)
				{
					p.FriendPt -= cost;
				}
				else if (g.ConsumePtType == 1)
				{
					p.Jewel -= cost;
				}
				else
				{
					p.Ticket -= cost;
				}
			}
			List<object> list = new List<object>();
			for (int i = 0; i < count; i++)
			{
				int[] drawn = g.Troops[World.Random.Next(g.Troops.Length)];
				bool isNew = !p.Troops.Exists(t => t.TroopsNo == drawn[0]);
				TroopsData t2 = new TroopsData { UTroopsIdx = World.NextUTroopsIdx++, TroopsNo = drawn[0], Rarity = drawn[1], Tutorial = tutorial, Date = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
				p.Troops.Add(t2);
				if (tutorial)
				{
					p.GachaTroopsNo = t2.TroopsNo;
				}
				list.Add(new Dictionary<string, object>
				{
					{ "troopsNo", t2.TroopsNo },
					{ "rarity", t2.Rarity },
					{ "isNew", isNew ? 1 : 0 },
					{ "uTroopsIdx", t2.UTroopsIdx }
				});
			}
			return new Dictionary<string, object>
			{
				{ "troopsListCnt", list.Count },
				{ "troopsList", list },
				{ "troopsCnt", p.Troops.Count },
				{ "jewel", p.Jewel },
				{ "ticket", p.Ticket },
				{ "getRewardCnt", 0 },
				{ "getRewardList", new List<object>() },
				{ "user", p.UserJson() }
			};
		}
	}
}
