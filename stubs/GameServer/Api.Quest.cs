// Stand-in for the game server: the quest calls (getQuestList, getHelperList, startBattle, endBattle,
// continueBattle) from the World's quest master and the player's cleared stages, refused with the client's
// 1604xx, 1605xx and 1607xx codes. The battle's outcome 0 is a won battle (2 a given-up one, as the battle sends them): the stage is cleared and the rewards given.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		private bool QuestOpen(PlayerData p, QuestMaster q)
		{
			if (q.AfterQuestNo == 0)
			{
				return true;
			}
			QuestMaster before = World.Quests.Find(x => x.QuestNo == q.AfterQuestNo);
			return before != null && p.ClearedStages.Contains(before.QuestNo * 1000 + before.StageCnt);
		}

		private static bool StageOpen(PlayerData p, QuestMaster q, int stageNo)
		{
			return stageNo == 1 || p.ClearedStages.Contains(q.QuestNo * 1000 + stageNo - 1);
		}

		/// <summary>The quests open to the player, as SELDANOR.QuestList reads them.</summary>
		[Api("getQuestList")]
		private Dictionary<string, object> GetQuestList(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<object>[] lists = { new List<object>(), new List<object>(), new List<object>() };
			foreach (QuestMaster q in World.Quests)
			{
				if (!QuestOpen(p, q))
				{
					continue;
				}
				List<object> stages = new List<object>();
				// a stage not open yet is left out of a normal or special quest's list (the client takes each stage listed
				// there as open, reading isOpen in a technical quest's only)
				for (int s = 1; s <= q.StageCnt && (q.QuestType == 2 || StageOpen(p, q, s)); s++)
				{
					bool clear = p.ClearedStages.Contains(q.QuestNo * 1000 + s);
					stages.Add(new Dictionary<string, object>
					{
						{ "chapter", q.QuestNo },
						{ "stageNo", (q.QuestNo - 1) * 3 + s }, // as the client numbers its stages (StageInformation.StageNo): three a quest
						{ "isClear", clear ? 1 : 0 },
						{ "isNew", !clear && StageOpen(p, q, s) ? 1 : 0 },
						{ "waveCnt", World.StageWaves },
						{ "population", World.StagePopulation },
						{ "restrictPopulation", 0 },
						{ "restrictTimeLimit", 0 },
						{ "isOpen", StageOpen(p, q, s) ? 1 : 0 },
						{ "stamina", World.StageStamina }
					});
				}
				bool questClear = p.ClearedStages.Contains(q.QuestNo * 1000 + q.StageCnt);
				lists[q.QuestType].Add(new Dictionary<string, object>
				{
					{ "questNo", q.QuestNo },
					{ "isClear", questClear ? 1 : 0 },
					{ "isNew", p.ClearedStages.Contains(q.QuestNo * 1000 + 1) ? 0 : 1 },
					{ "isBonus", 0 },
					{ "bonusType", 0 },
					{ "questEndDate", 0 },
					{ "bonusRate", 1.0 },
					{ "bonusEndDate", 0 },
					{ "stageListCnt", stages.Count },
					{ "stageList", stages }
				});
			}
			return new Dictionary<string, object>
			{
				{ "normalQuestListCnt", lists[0].Count },
				{ "normalQuestList", lists[0] },
				{ "specialQuestListCnt", lists[1].Count },
				{ "specialQuestList", lists[1] },
				{ "technicalQuestListCnt", lists[2].Count },
				{ "technicalQuestList", lists[2] }
			};
		}

		/// <summary>The other players with troops, friends first, as TelretiaOnlineProc.Battle_GetHelperInfo reads SELDANOR.HelperList.</summary>
		[Api("getHelperList")]
		private Dictionary<string, object> GetHelperList(Call c)
		{
			PlayerData me = c.NeedPlayer();
			List<PlayerData> helpers = new List<PlayerData>();
			foreach (PlayerData p in World.PlayersById.Values)
			{
				if (p != me && p.Troops.Count > 0)
				{
					helpers.Add(p);
				}
			}
			helpers.Sort((a, b) => (me.Friends.Contains(b.PublicUserId) ? 1 : 0) - (me.Friends.Contains(a.PublicUserId) ? 1 : 0));
			List<object> list = new List<object>();
			foreach (PlayerData p in helpers)
			{
				TroopsData t = p.Troops[0];
				// As TelretiaOnlineProc.Battle_GetHelperInfo hands an item to Share.HelperTroopsData: nRarity is the
				// troop's weapon, nOutfit its outfit (0 none), nFriend 1 a friend, friendPt the friend points a win with him gives.
				list.Add(new Dictionary<string, object>
				{
					{ "nHelperIndex", p.PublicUserId },
					{ "uTroopsIdx", t.UTroopsIdx },
					{ "nTroopsId", t.TroopsNo },
					{ "nLevel", t.Lvl },
					{ "nSkillLevel", 1 },
					{ "nOutfit", 0 },
					{ "nRarity", t.WeaponNo },
					{ "nFriend", me.Friends.Contains(p.PublicUserId) ? 1 : 0 },
					{ "strName", p.UserName },
					{ "nRank", p.Rank },
					{ "nLeaderSkill", 0 },
					{ "nLastLogin", p.LastPlayDate / 1000 },
					{ "friendPt", World.WinFriendPt }
				});
			}
			return new Dictionary<string, object> { { "Count", list.Count }, { "helperList", list } };
		}

		/// <summary>Starts a battle on the stage stageNo of quest questNo (the stage numbered as the client numbers it, as
		/// getQuestList lists it: three a quest).</summary>
		[Api("startBattle")]
		private Dictionary<string, object> StartBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int questNo = c.Int("questNo");
			int stageNo = c.Int("stageNo") - (questNo - 1) * 3;
			QuestMaster q = World.Quests.Find(x => x.QuestNo == questNo);
			Refuse(q == null || stageNo < 1 || stageNo > q.StageCnt, 160403, "no such quest stage");
			Refuse(!QuestOpen(p, q), 160405, "quest not open");
			Refuse(!StageOpen(p, q, stageNo), 160404, "stage not open");
			int helper = c.Int("helperPublicUserId");
			Refuse(helper != 0 && !World.PlayersById.ContainsKey(helper), 160409, "no such helper");
			Refuse(p.Battle != null, 160410, "a battle is under way");
			RecoverStamina(p);
			Refuse(p.Stamina < World.StageStamina, 160411, "stamina short");
			p.Stamina -= World.StageStamina;
			p.Battle = new QuestBattle { QuestNo = q.QuestNo, StageNo = stageNo, HelperPublicUserId = helper, Party = MainParty(p) };
			// the stage's drops as TelretiaOnlineProc.BattleStart reads them: fieldId the wave (0 the first), nItemCode the
			// spawn unit type plus one (1 a soldier), nNumType the crystal's number, nNum its level
			List<object> drops = new List<object>();
			int[] crystal;
			if (q.DropCrystals.TryGetValue(stageNo, out crystal))
			{
				drops.Add(new Dictionary<string, object> { { "fieldId", 0 }, { "nItemCode", 1 }, { "dropType", World.DropCrystal }, { "nNumType", crystal[0] }, { "nNum", crystal[1] } });
			}
			return new Dictionary<string, object>
			{
				{ "stamina", p.Stamina }, { "continueJewel", World.ContinueJewel }, { "nDropItemCount", drops.Count }, { "dropItemList", drops }
			};
		}

		/// <summary>The end of the battle under way, as SELDANOR.BattleResult reads it.</summary>
		[Api("endBattle")]
		private Dictionary<string, object> EndBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			QuestBattle b = p.Battle;
			Refuse(b == null, 160502, "no battle under way");
			p.Battle = null;
			// TelretiaOnlineProc.EndBattle sends the battle's outcome (0 a win, 2 a give-up) as its second value.
			bool won = c.Int("consumePopulationContinued") == 0;
			b.HelperTroopsIdx = c.Long("helperTroopsIdx");
			int gold = won ? World.WinGold : 0;
			int fame = won ? World.WinFame : 0;
			int friendPt = won && b.HelperPublicUserId != 0 ? World.WinFriendPt : 0;
			p.Gold += gold;
			p.FameExp += fame;
			// the castle rank the fame reaches (ranks 2..r take RankFame * (2 + .. + r)); a rank-up fills the stamina up, as the
			// client's battle result does
			for (; p.Rank < World.MaxRank && p.FameExp >= World.RankFame * ((p.Rank + 1) * (p.Rank + 2) / 2 - 1); p.Rank++)
			{
				p.Stamina = World.StaminaMax;
			}
			p.FriendPt += friendPt;
			// the win that first clears the quest's last stage puts its clear bonus troop in the inbox (the client's quest clear
			// bonus tells him to take it there)
			QuestMaster q = World.Quests.Find(x => x.QuestNo == b.QuestNo);
			if (won && p.ClearedStages.Add(b.QuestNo * 1000 + b.StageNo) && b.StageNo == q.StageCnt && q.ClearTroopsNo != 0)
			{
				p.Messages.Add(new MessageData
				{
					MessageNo = World.NextMessageNo++, Title = "Quest clear bonus", TextBody = "Quest " + q.QuestNo, ReceiveDate = Now(),
					MessageType = 1, AppendDataType = World.AppendTroops, AppendDataValue1 = q.ClearTroopsNo, AppendDataCnt = 1
				});
			}
			// the win holds the stage's crystal drop
			int[] crystal;
			if (won && q.DropCrystals.TryGetValue(b.StageNo, out crystal))
			{
				p.Crystals.Add(new ProductData { UCrystalIdx = World.NextUCrystalIdx++, CrystalNo = crystal[0], CrystalLvl = crystal[1] });
			}
			List<object> troops = new List<object>();
			foreach (TroopsData t in b.Party)
			{
				int exp = won ? World.WinTroopsExp : 0;
				int rose = World.GainExp(t, exp);
				// TelretiaOnlineProc.EndBattle reads a troop as uIdx, nLevel, nExp (the exp got), nNextExp and bLevelUp.
				troops.Add(new Dictionary<string, object>
				{
					{ "uTroopsIdx", t.UTroopsIdx },
					{ "troopsNo", t.TroopsNo },
					{ "exp", exp },
					{ "expTotal", t.Exp },
					{ "lvl", t.Lvl },
					{ "uIdx", t.UTroopsIdx },
					{ "nLevel", t.Lvl },
					{ "nExp", exp },
					{ "nNextExp", t.Lvl * World.TroopsExpPerLvl - t.Exp },
					{ "bLevelUp", rose > 0 }
				});
			}
			// TelretiaOnlineProc.EndBattle reads the rewards as nExp (the fame got), nGold, nJewel, nRank, nScore, nBonus
			// and nTroopsCount; friendPt is the player's friend points after it (the client sets his total from it).
			return new Dictionary<string, object>
			{
				{ "friendPt", p.FriendPt },
				{ "fameExp", fame },
				{ "fameExpTotal", p.FameExp },
				{ "rank", p.Rank },
				{ "gold", gold },
				{ "goldTotal", p.Gold },
				{ "troopsListCnt", troops.Count },
				{ "troopsList", troops },
				{ "nExp", fame },
				{ "nGold", gold },
				{ "nJewel", 0 },
				{ "nRank", p.Rank },
				{ "nScore", 0 },
				{ "nBonus", 0 },
				{ "nTroopsCount", troops.Count }
			};
		}

		[Api("continueBattle")]
		private Dictionary<string, object> ContinueBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(p.Battle == null, 160702, "no battle under way");
			Refuse(c.Int("continueNum") <= p.Battle.Continued, 160704, "already continued");
			Refuse(p.Jewel < World.ContinueJewel, 160701, "jewel short");
			p.Jewel -= World.ContinueJewel;
			p.Battle.Continued = c.Int("continueNum");
			return new Dictionary<string, object> { { "jewel", p.Jewel } };
		}
	}
}
