// Stand-in for the game server: the friend calls (getFriendList, searchFriend, applyFriend, acceptFriend,
// rejectFriend, deleteFriend, setStatusFriend) between the players of the World, refused with the client's
// 1902xx-1906xx codes.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		private void RegisterFriend()
		{
			m_Api["getFriendList"] = GetFriendList;
			m_Api["searchFriend"] = SearchFriend;
			m_Api["applyFriend"] = ApplyFriend;
			m_Api["acceptFriend"] = AcceptFriend;
			m_Api["rejectFriend"] = RejectFriend;
			m_Api["deleteFriend"] = DeleteFriend;
			m_Api["setStatusFriend"] = c =>
			{
				c.NeedPlayer().FriendStatus = c.Int("type");
				return new Dictionary<string, object>();
			};
		}

		/// <summary>A player as SELDANOR.FriendListItem reads it.</summary>
		private static Dictionary<string, object> FriendItem(PlayerData p, bool isNew)
		{
			return new Dictionary<string, object>
			{
				{ "publicUserId", p.PublicUserId },
				{ "userName", p.UserName },
				{ "rank", p.Rank },
				{ "lastPlayDate", p.LastPlayDate },
				{ "troopsNo", 0 },
				{ "troopsLvl", 0 },
				{ "troopsSpSkillLvl", 0 },
				{ "troopsWeaponNo", 0 },
				{ "limitBreakCnt", 0 },
				{ "isNew", isNew ? 1 : 0 }
			};
		}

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
			if (!World.PlayersById.TryGetValue(c.Int("publicUserId"), out other))
			{
				throw new ApiError(code + 1, "no such user");
			}
			if (other == me)
			{
				throw new ApiError(code + 2, "oneself");
			}
			return other;
		}

		private Dictionary<string, object> SearchFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190500);
			return FriendItem(other, false);
		}

		private Dictionary<string, object> ApplyFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190600);
			if (me.Applying.Contains(other.PublicUserId))
			{
				throw new ApiError(190603, "already applying");
			}
			if (me.Requests.ContainsKey(other.PublicUserId))
			{
				throw new ApiError(190604, "the other has applied");
			}
			if (me.Friends.Contains(other.PublicUserId))
			{
				throw new ApiError(190607, "already friends");
			}
			if (me.Friends.Count >= World.FriendLimit)
			{
				throw new ApiError(190605, "own friend limit");
			}
			if (other.Friends.Count >= World.FriendLimit)
			{
				throw new ApiError(190606, "the other's friend limit");
			}
			me.Applying.Add(other.PublicUserId);
			other.Requests[me.PublicUserId] = true;
			return new Dictionary<string, object>();
		}

		private Dictionary<string, object> AcceptFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190300);
			if (me.Applying.Contains(other.PublicUserId))
			{
				throw new ApiError(190303, "applying");
			}
			if (me.Friends.Contains(other.PublicUserId))
			{
				throw new ApiError(190306, "already friends");
			}
			if (!me.Requests.ContainsKey(other.PublicUserId))
			{
				throw new ApiError(190307, "not awaiting approval");
			}
			if (me.Friends.Count >= World.FriendLimit)
			{
				throw new ApiError(190304, "own friend limit");
			}
			if (other.Friends.Count >= World.FriendLimit)
			{
				throw new ApiError(190305, "the other's friend limit");
			}
			me.Requests.Remove(other.PublicUserId);
			other.Applying.Remove(me.PublicUserId);
			me.Friends.Add(other.PublicUserId);
			other.Friends.Add(me.PublicUserId);
			return new Dictionary<string, object>();
		}

		private Dictionary<string, object> RejectFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			List<object> ids = c.Data.ContainsKey("publicUserIdList") ? c.Data["publicUserIdList"] as List<object> : null;
			if (ids == null)
			{
				throw new ApiError(990102, "publicUserIdList");
			}
			List<PlayerData> others = new List<PlayerData>();
			foreach (object id in ids)
			{
				PlayerData other;
				if (!World.PlayersById.TryGetValue(System.Convert.ToInt32(id), out other))
				{
					throw new ApiError(190401, "no such user");
				}
				if (other == me)
				{
					throw new ApiError(190402, "oneself");
				}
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
			if (rejected == 0)
			{
				throw new ApiError(190403, "nothing rejected");
			}
			return new Dictionary<string, object>();
		}

		private Dictionary<string, object> DeleteFriend(Call c)
		{
			PlayerData me = c.NeedPlayer();
			PlayerData other = Other(c, me, 190200);
			if (me.Applying.Contains(other.PublicUserId))
			{
				throw new ApiError(190203, "applying");
			}
			if (me.Requests.ContainsKey(other.PublicUserId))
			{
				throw new ApiError(190204, "the other has applied");
			}
			if (!me.Friends.Remove(other.PublicUserId))
			{
				throw new ApiError(190205, "not a friend");
			}
			other.Friends.Remove(me.PublicUserId);
			return new Dictionary<string, object>();
		}
	}
}
