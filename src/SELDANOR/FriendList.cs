/*
 * Gives typed read access to a friend-list reply held as a string-keyed dictionary. FriendList
 * reads the two counts and, on each call, builds a FriendListItem around one entry of the
 * "friendList" or "reqFriendList" array. FriendListItem reads that entry's fields through the
 * JSONSupport getters. Most trailing properties are second names that forward to getters above.
 */
using UnityEngine;
using System.Collections.Generic;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
	public class FriendList : JSONSupport
	{
		/// <summary>
		/// Stores the body reference itself, so later changes to that dictionary show through every
		/// getter.
		/// </summary>
		public FriendList(Dictionary<string,object> body): base() {
			dic = body;
		}
		
		public int friendCnt {
			get {
				return (getInt("friendCnt"));
			}
		}
		
		/// <summary>
		/// Each call makes a new FriendListItem, so keep the result instead of calling again for
		/// the same idx.
		/// </summary>
		public FriendListItem friendList(int idx) {
			return new FriendListItem(getListItem("friendList", idx));
		}
		
		public int reqFriendCnt {
			get {
				return (getInt("reqFriendCnt"));
			}
		}
		
		public FriendListItem reqFriendList(int idx) {
			return new FriendListItem(getListItem("reqFriendList", idx));
		}

		/// <summary>
		/// Aliases that read the same keys as friendCnt and reqFriendCnt.
		/// </summary>
		public int friendCount { get { return friendCnt; } }
		public int reqFriendCount { get { return reqFriendCnt; } }
	}
	
	public class FriendListItem : JSONSupport
	{
		/// <summary>
		/// Wraps one array entry handed over by FriendList, keeping the same dictionary reference.
		/// </summary>
		public FriendListItem(Dictionary<string,object> body): base() {
			dic = body;
		}
		
		public int publicUserId {
			get {
				return (getInt("publicUserId"));
			}
		}		
		
		public string userName {
			get {
				return (getString("userName"));
			}
		}
		
		public int rank {
			get {
				return (getInt("rank"));
			}
		}
		
		public long lastPlayDate {
			get {
				return (getLong("lastPlayDate"));
			}
		}
		
		public int troopsNo {
			get {
				return (getInt("troopsNo"));
			}
		}
		
		public int troopsLvl {
			get {
				return (getInt("troopsLvl"));
			}
		}
		
		public int troopsSpSkillLvl {
			get {
				return (getInt("troopsSpSkillLvl"));
			}
		}
		
		public int troopsWeaponNo {
			get {
				return (getInt("troopsWeaponNo"));
			}
		}
		
		public int limitBreakCnt {
			get {
				return (getInt("limitBreakCnt"));
			}
		}
		
		public int isNew {
			get {
				return (getInt("isNew"));
			}
		}

		/// <summary>
		/// lastLoginTime, leaderNo, leaderLevel, userId and level forward to the getters above;
		/// comment and isFavorite read keys of their own.
		/// </summary>
		public long lastLoginTime { get { return lastPlayDate; } }
		public int leaderNo { get { return troopsNo; } }
		public int leaderLevel { get { return troopsLvl; } }
		public string comment { get { return getString("comment"); } }
		public int isFavorite { get { return getInt("isFavorite"); } }
		public int userId { get { return publicUserId; } }
		public int level { get { return rank; } }
	}
}
