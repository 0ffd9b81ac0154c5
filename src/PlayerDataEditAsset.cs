/*
 * Rewrites the party formations of an assigned PlayerData from party entries set in the Inspector.
 * Player sets the target, then EditPartyInofs finds troops by TroopsNo and Level and writes their
 * Uids into each party. If no party info exists, it first creates PARTY_MAX parties, each led by
 * the first troop whose TroopsNo is nonzero.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PlayerDataEditAsset : ScriptableObject
{
	[SerializeField]
	private PlayerData		m_player;
	[SerializeField]
	private DebugPartyEditParameter[]	m_partyEditParams;

	public PlayerData		Player
	{
		set { this.m_player = value; }
	}

	/// <summary>
	/// 編成情報を書き換える
	/// </summary>
	public bool EditPartyInofs()
	{
		// Returns false only when no player is assigned; every other path returns true, even when
		// no party changed.
		if(this.m_player == null)
		{
			return false;
		}

		var troopsDataSet = this.m_player.TroopsDataSet;
		var partyInfos = this.m_player.TroopsPartyInfos;
		if(troopsDataSet == null || troopsDataSet.Length <= 0)
		{
			Debug.Log("Edit Party All End");
			return true;
		}

		if(partyInfos == null || partyInfos.Length <= 0)
		{
			var leaderData = troopsDataSet.FirstOrDefault(m => m.TroopsNo != 0);
			var leaderUid = (leaderData != null) ? leaderData.Uid : 0;
			List<Share.TroopsPartyInformation> list = new List<Share.TroopsPartyInformation>();
			for (int i = 0, max = CommonData.PARTY_MAX; i < max; i++) {
				var info = new Share.TroopsPartyInformation(i);
				info.SetLeaderTroopsUid(leaderUid);
				list.Add(info);
			}
			partyInfos = list.ToArray();
			this.m_player.BarracksProperties.TroopsPartyInfos = partyInfos;
		}

		foreach (var info in partyInfos) {
			// Only the first entry for this party number with a positive leader number is used.
			var partyData = this.m_partyEditParams.FirstOrDefault(m => m.PartyNo == info.PartyNo && m.Leader.No > 0);
			if(partyData == null)
			{
				continue;
			}

			{
				var noIv = partyData.Leader.No;
				// A level below 1 is treated as 1, so an entry with level 0 matches level-1
				// troops.
				var level = Mathf.Max(partyData.Leader.Level, 1);
				var troops = troopsDataSet.FirstOrDefault(m => m.TroopsNo == noIv && m.Level == level);
				var uid = (troops != null) ? troops.Uid : 0;
				//リーダーが見つからなければこのパーティはスキップ
				if(uid == 0)
				{
					// When no troop matches the leader, the party keeps its current leader and
					// subs untouched.
					continue;
				}
				info.SetLeaderTroopsUid(uid);
			}

			// Writes exactly four sub slots. Slots beyond the entry's Subs length, or with no
			// matching troop, are set to Uid 0, and Subs past the fourth are ignored.
			for (int i=0; i<4; ++i) {
				int uidv;
				if(i < partyData.Subs.Length)
				{
					var noIv = partyData.Subs[i].No;
					var level = Mathf.Max(partyData.Subs[i].Level, 1);
					var troops = troopsDataSet.FirstOrDefault(m => m.TroopsNo == noIv && m.Level == level);
					uidv = (troops != null) ? troops.Uid : 0;
				}
				else
				{
					uidv = 0;
				}
				info.SetSubTroopsUid(i, uidv);
			}
			Debug.Log("Edit Party " + info.PartyNo + " End");
		}
		Debug.Log("Edit Party All End");
		return true;
	}

	[Serializable]
	private class DebugPartyEditParameter
	{
		public int			PartyNo;
		public Troops		Leader;
		public Troops[]		Subs;

		[Serializable]
		public class Troops
		{
			public int		No;
			public int		Level;
		}
	}

}
