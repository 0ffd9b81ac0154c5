/*
 * Checks troop rules that need no server: weapon equip conditions, moving uids between an
 * exploring party's slots, the explore status turning finished by time, the level cap raised by
 * exceeds, and summing experience rows. Kind and Row build master data with only the fields each
 * rule reads, and the one store-backed test clears ShareTroopsDB before and after.
 */
using System;
using Share;
using Xunit;

namespace Data
{
	public class TroopsRulesTests
	{
		/// <summary>
		/// A kind carrying only the three traits that weapon conditions look at.
		/// </summary>
		static TroopsInformation Kind(ELEMENT_TYPE element, ATTACK_ICON_TYPE attack, TROOPS_TYPE troopsType)
		{
			TroopsInformation info = new TroopsInformation();
			info.PLVMaster.ElementType = element;
			info.PLVMaster.AttackType = attack;
			info.Detail.TroopsType = troopsType;
			return info;
		}

		[Fact]
		public void WeaponIsEquippedOnlyByTroopsMeetingEveryCondition()
		{
			WeaponParameterInformation weapon = new WeaponParameterInformation(1, "w", "d", WEAPON_TYPE.ATTACK, RARITY.N, default(WEAPON_ADVANTAGE_TYPE), default(SUCCESS_GRADE), 0,
				conditions: new[] { new WeaponEquipmentCondition(ELEMENT_TYPE.FIRE), new WeaponEquipmentCondition(ATTACK_ICON_TYPE.SWORD) });

			// Every condition must hold: fire with sword passes, and changing either one fails.
			Assert.True(weapon.IsSatisfy(Kind(ELEMENT_TYPE.FIRE, ATTACK_ICON_TYPE.SWORD, TROOPS_TYPE.JAPAN)));
			Assert.False(weapon.IsSatisfy(Kind(ELEMENT_TYPE.LEAF, ATTACK_ICON_TYPE.SWORD, TROOPS_TYPE.JAPAN)));
			Assert.False(weapon.IsSatisfy(Kind(ELEMENT_TYPE.FIRE, ATTACK_ICON_TYPE.BOW, TROOPS_TYPE.JAPAN)));

			// A condition can name a troop type alone, leaving element and attack free.
			WeaponParameterInformation westOnly = new WeaponParameterInformation(2, "w", "d", WEAPON_TYPE.ATTACK, RARITY.N, default(WEAPON_ADVANTAGE_TYPE), default(SUCCESS_GRADE), 0,
				conditions: new[] { new WeaponEquipmentCondition(TROOPS_TYPE.WEST) });
			Assert.True(westOnly.IsSatisfy(Kind(ELEMENT_TYPE.DARK, ATTACK_ICON_TYPE.GUN, TROOPS_TYPE.WEST)));
			Assert.False(westOnly.IsSatisfy(Kind(ELEMENT_TYPE.DARK, ATTACK_ICON_TYPE.GUN, TROOPS_TYPE.CHINA)));
		}

		[Fact]
		public void PartySlotChangesPlacesWithTheSlotAlreadyHoldingTheTroop()
		{
			ExploreTroopsPartyInformation party = new ExploreTroopsPartyInformation(2);
			party.SetLeaderTroopsUid(10);
			party.SetSubTroopsUid(0, 11);
			party.SetSubTroopsUid(2, 12);

			// Slot 0 is the leader and sub slot i is slot i + 1, so slots 0 to 4 now hold 10, 11,
			// 0, 12, 0; 13 was in no slot, so it is placed with no swap and -1 comes back.
			Assert.Equal(-1, party.SetTroopsUid(4, 13));
			// 12 came from slot 3, so the leader 10 moves there and 3 is returned; the empty slot
			// still reads 0.
			Assert.Equal(3, party.SetTroopsUid(0, 12));
			Assert.Equal(new[] { 12, 11, 0, 10, 13 }, party.GetTroopsUids());
			// 12 already sits in slot 0, so nothing moves.
			Assert.Equal(-1, party.SetTroopsUid(0, 12));
		}

		[Fact]
		public void ExploringPartyReadsFinishedOnceItsCompletionTimePasses()
		{
			ExploreTroopsPartyInformation party = new ExploreTroopsPartyInformation(0);
			party.status = EXPLORE_STATUS.EXPLORING;

			// status is worked out from compTime against ShareTime.Now on each read, so no call is
			// needed for the party to finish.
			party.compTime = ShareTime.Now.AddMinutes(10);
			Assert.Equal(EXPLORE_STATUS.EXPLORING, party.status);

			party.compTime = ShareTime.Now.AddSeconds(-1);
			Assert.Equal(EXPLORE_STATUS.FINISHED, party.status);
		}

		[Fact]
		public void LimitExceedsRaiseTheMaxLevelUpToTheKindsHeadroom()
		{
			TroopsInformation info = new TroopsInformation();
			info.PLVMaster.MaxLevel = 60;
			info.PLVMaster.maxCornerCount = 10;
			TroopsData troop = new TroopsData(info);

			Assert.Equal(60, troop.MaxLevel);
			troop.LimitExceedCount = 4;
			// Each exceed adds 2 levels: 60 + 4 × 2 = 68.
			Assert.Equal(68, troop.MaxLevel);
			troop.LimitExceedCount = 15;
			// Counts past the kind's 10 are held at 10, so the cap is 60 + 10 × 2 = 80.
			Assert.Equal(80, troop.MaxLevel);
			troop.Level = 80;
			Assert.True(troop.IsMaxLevel);
		}

		[Fact]
		public void ExpToALevelSumsTheLevelRowsOfTheKindsLevelTypeOnly()
		{
			ShareTroopsDB.RemoveInstance();
			ShareTroopsDB db = ShareTroopsDB.Instance;
			TroopsInformation info = new TroopsInformation();
			info.PLVMaster.TroopsID = 7;
			info.PLVMaster.LevelType = LEVEL_TYPE.N_KNIGHT;
			info.PLVMaster.LvTypeSubIndex = 1;
			db.TroopsInfos = new[] { info };
			db.LevelInfos = new[]
			{
				Row(LEVEL_TYPE.N_KNIGHT, 1, 2, 100), Row(LEVEL_TYPE.N_KNIGHT, 1, 3, 200), Row(LEVEL_TYPE.N_KNIGHT, 1, 4, 400),
				Row(LEVEL_TYPE.N_KNIGHT, 0, 3, 9999), Row(LEVEL_TYPE.HN_KNIGHT, 1, 3, 9999),
			};

			// What GameDataHolder takes as the exp a level-2 troop needs from level 1 to level 3.
			Assert.Equal(300L, db.SumTotalExpRequireLevelUp(info, 0, 3, 1));
			// Only rows of the kind's level type and sub-index add up: 300 above is 100 + 200 and
			// 400 here is the level-4 row, while both 9999 rows are left out.
			Assert.Equal(400L, db.SumTotalExpRequireLevelUp(7, 0, 4, 3));
			// Kind 8 is not in TroopsInfos, so the sum is 0 rather than an error.
			Assert.Equal(0L, db.SumTotalExpRequireLevelUp(8, 0, 4, 1));
			ShareTroopsDB.RemoveInstance();
		}

		/// <summary>
		/// This Row also sets level type and sub-index, so rows can be made that the sum must skip.
		/// </summary>
		static TroopsLevelParameterInformation Row(LEVEL_TYPE type, int subIndex, int level, int exp)
		{
			TroopsLevelParameterInformation row = new TroopsLevelParameterInformation();
			row.LevelType = type;
			row.LvTypeSubIndex = subIndex;
			row.Level = level;
			row.Exp = exp;
			return row;
		}
	}
}
