// Stand-in for the game server: the friend calls (getFriendList, searchFriend, applyFriend, acceptFriend,
// rejectFriend, deleteFriend, setStatusFriend) between the players of the World, refused with the client's
// 1902xx-1906xx codes.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		[Api("setStatusFriend")]
		private Dictionary<string, object> SetStatusFriend(Call c)
		{
			c.NeedPlayer().FriendStatus = c.Int("type");
			return new Dictionary<string, object>();
		}

		/// <summary>A player's leader: the first troop of the main party, else the first troop held (null: none).</summary>
		private static TroopsData Leader(PlayerData p)
		{
			long[] party;
			long idx = p.Parties.TryGetValue(p.MainPartyNo, out party) ? party[0] : 0;
			TroopsData leader = p.Troops.Find(t => t.UTroopsIdx == idx);
			return leader ?? (p.Troops.Count > 0 ? p.Troops[0] : null);
		}

		/// <summary>A player and his leader as SELDANOR.FriendListItem reads them.</summary>
		private static Dictionary<string, object> FriendItem(PlayerData p, bool isNew)
		{
			TroopsData leader = Leader(p);
			return new Dictionary<string, object>
			{
				{ "publicUserId", p.PublicUserId },
				{ "userName", p.UserName },
				{ "rank", p.Rank },
				{ "lastPlayDate", p.LastPlayDate / 1000 },
				{ "troopsNo", leader != null ? leader.TroopsNo : 0 },
				{ "troopsLvl", leader != null ? leader.Lvl : 0 },
				{ "troopsSpSkillLvl", 1 },
				{ "troopsWeaponNo", leader != null ? leader.WeaponNo : 0 },
				{ "limitBreakCnt", 0 },
				{ "isNew", isNew ? 1 : 0 }
			};
		}

		[Api("getFriendList")]
		private Dictionary<string, object> GetFriendList(Call c)
		{
			PlayerData me = c.NeedPlayer();
			List<object> friends = new List<object>();
			foreach (int id in me.Friends)
			{
				friends.Add(FriendItem(World.PlayersById[id], false));
			}
			List<object> requests = new List<object>();
			foreach (KeyValuePair<int, bool> r in me.Requests)
			{
				requests.Add(FriendItem(World.PlayersById[r.Key], r.Value));
			}
			// A request is new only in the first list that shows it.
			foreach (int id in new List<int>(me.Requests.Keys))
			{
				me.Requests[id] = false;
			}
			return new Dictionary<string, object>
			{
				{ "friendCnt", friends.Count },
				{ "friendList", friends },
				{ "reqFriendCnt", requests.Count },
				{ "reqFriendList", requests }
			};
		}

		/// <summary>The other player of a friend call: refused with base+1 when unknown, base+2 when oneself.</summary>
		private PlayerData Other(Call c, PlayerData me, int code)
		{
			PlayerData other;
			Refuse(!World.PlayersById.TryGetValue(c.Int("publicUserId"), out other), code + 1, "no such user");
			Refuse(other == me, code + 2, "oneself");
			return other;
		}

		/// <summary>How many friends a player may have: his castle rank's friendMax in the client's master data.</summary>
		private int FriendLimit(PlayerData p)
		{
			return World.FriendLimitBase + World.FriendLimitPerRank * p.Rank;
		}

		/// <summary>Refuses a friendship that takes one's own friends (ownCode) or the other's (ownCode + 1) over the limit.</summary>
		private void RefuseOverLimit(PlayerData me, PlayerData other, int ownCode)
		{
			Refuse(me.Friends.Count >= FriendLimit(me), ownCode, "own friend limit");
			Refuse(other.Friends.Count >= FriendLimit(other), ownCode + 1, "the other's friend limit");
		}

		[Api("searchFriend")]
		private Dictionary<string, object> SearchFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190500);
			return FriendItem(other, false);
		}

		[Api("applyFriend")]
		private Dictionary<string, object> ApplyFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190600);
			Refuse(me.Applying.Contains(other.PublicUserId), 190603, "already applying");
			Refuse(me.Requests.ContainsKey(other.PublicUserId), 190604, "the other has applied");
			Refuse(me.Friends.Contains(other.PublicUserId), 190607, "already friends");
			RefuseOverLimit(me, other, 190605);
			me.Applying.Add(other.PublicUserId);
			other.Requests[me.PublicUserId] = true;
			return new Dictionary<string, object>();
		}

		[Api("acceptFriend")]
		private Dictionary<string, object> AcceptFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190300);
			Refuse(me.Applying.Contains(other.PublicUserId), 190303, "applying");
			Refuse(me.Friends.Contains(other.PublicUserId), 190306, "already friends");
			Refuse(!me.Requests.ContainsKey(other.PublicUserId), 190307, "not awaiting approval");
			RefuseOverLimit(me, other, 190304);
			me.Requests.Remove(other.PublicUserId);
			other.Applying.Remove(me.PublicUserId);
			me.Friends.Add(other.PublicUserId);
			other.Friends.Add(me.PublicUserId);
			return new Dictionary<string, object>();
		}

		[Api("rejectFriend")]
		private Dictionary<string, object> RejectFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			List<object> ids = c.Data.ContainsKey("publicUserIdList") ? c.Data["publicUserIdList"] as List<object> : null;
			Refuse(ids == null, 990102, "publicUserIdList");
			List<PlayerData> others = new List<PlayerData>();
			foreach (object id in ids)
			{
				PlayerData other;
				Refuse(!World.PlayersById.TryGetValue(System.Convert.ToInt32(id), out other), 190401, "no such user");
				Refuse(other == me, 190402, "oneself");
				others.Add(other);
			}
			int rejected = 0;
			foreach (PlayerData other in others)
			{
				if (me.Requests.Remove(other.PublicUserId))
				{
					other.Applying.Remove(me.PublicUserId);
					rejected++;
				}
			}
			Refuse(rejected == 0, 190403, "nothing rejected");
			return new Dictionary<string, object>();
		}

		[Api("deleteFriend")]
		private Dictionary<string, object> DeleteFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190200);
			Refuse(me.Applying.Contains(other.PublicUserId), 190203, "applying");
			Refuse(me.Requests.ContainsKey(other.PublicUserId), 190204, "the other has applied");
			Refuse(!me.Friends.Remove(other.PublicUserId), 190205, "not a friend");
			other.Friends.Remove(me.PublicUserId);
			return new Dictionary<string, object>();
		}
	}
}
