using System;

namespace Share
{
	/// <summary>
	/// More of a helper: the friend points it gives, the texts the
	/// helper lists show, the battle report values and the further names of its values.
	/// </summary>
	public partial class HelperTroopsData
	{
		[UnityEngine.SerializeField] string m_guildName = string.Empty;
		[UnityEngine.SerializeField] string m_spName = string.Empty;
		[UnityEngine.SerializeField] string m_spInfoName = string.Empty;
		[UnityEngine.SerializeField] int m_friendPoint;

		/// <summary>
		/// A helper as the helper list keeps it (GameDataHolder.UpdateHelperFriendPoint): the
		/// player's name, the troop, its level, the guild, the outfit and weapon, the special
		/// attack's names, friend or not, the player's rank, the friend points it gives and when
		/// the player was last seen.
		/// </summary>
		public HelperTroopsData(string userName, int troopsNo, int capacity, string guildName, int battleIcon, int spIcon, string spName, bool isHelperFriend, string spInfoName, int comment, int fphelp, DateTime lastCreatedAt)
		{
			m_playerName = userName;
			m_troopsId = troopsNo;
			m_level = capacity;
			m_guildName = guildName ?? string.Empty;
			m_outfitId = battleIcon;
			m_weaponId = spIcon;
			m_spName = spName ?? string.Empty;
			m_isFriend = isHelperFriend;
			m_spInfoName = spInfoName ?? string.Empty;
			m_playerRank = comment;
			m_friendPoint = fphelp;
			m_logoutTimeTicks = lastCreatedAt.Ticks;
		}

		/// <summary>
		/// A helper as the server's helper list sends it: the player's name, the lent troop's
		/// uid, its level, the guild, the outfit and weapon, the special attack level, friend or
		/// not, the special attack's name, the friend points it gives, the player's message and
		/// when the player was last seen.
		/// </summary>
		public HelperTroopsData(string userName, int troopsRefIdx, int capacity, int guild, int battleIcon, int spIcon, int autoSp, bool helperFriend, string inviteName, int fphelp, string message, DateTime lastCreatedAt)
		{
			m_playerName = userName;
			m_refIndex = troopsRefIdx;
			m_level = capacity;
			m_guildName = guild.ToString();
			m_outfitId = battleIcon;
			m_weaponId = spIcon;
			m_skillLevel = autoSp;
			m_isFriend = helperFriend;
			m_spName = inviteName ?? string.Empty;
			m_friendPoint = fphelp;
			m_spInfoName = message ?? string.Empty;
			m_logoutTimeTicks = lastCreatedAt.Ticks;
		}

		/// <summary>the friend points choosing the helper gives</summary>
		public int fphelp { get { return m_friendPoint; } set { m_friendPoint = value; } }

		public string guildName { get { return m_guildName; } }
		public string spName { get { return m_spName; } }
		public string spInfoName { get { return m_spInfoName; } }

		/// <summary>the helper's player, whose title the friend views read (helpers' titles are not sent: none)</summary>
		public FriendData.FriendTitle Title { get { return null; } }

		/// <summary>the lent troop's attack (0 for an unknown kind)</summary>
		public int CombatPower
		{
			get
			{
				TroopsData troops = HelperTroops;
				return (troops != null) ? troops.PLVMaster.Attack : 0;
			}
		}

		/// <summary>the helper was picked for the sortie (GameDataHolder hands out only the picked one)</summary>
		public bool SelectedHelper { get { return true; } }

		// values the battle and explore reports send for a helper
		public int generalTagCategoryID;
		public int Janken;
		public int mvp;
		public int bannerIdx;
	}
}
