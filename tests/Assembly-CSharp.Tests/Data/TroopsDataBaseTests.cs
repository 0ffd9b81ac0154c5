/*
 * Exercises the troop store's level arithmetic, random line-up picking, combine warnings, offline
 * locking and gacha intake against hand-built master rows. Troop builds a held troop whose kind
 * has its own rarity, cost, level cap and exceed headroom. Row builds one experience row of the
 * same level type, so the lookups match only these rows. Tests that fill ShareTroopsDB remove the
 * shared instance first so earlier tests' data cannot leak in, and the level and lock tests remove
 * it again at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Share;
using Xunit;

namespace Data
{
	public class TroopsDataBaseTests
	{
		/// <summary>A held troop of a kind of its own (N_KNIGHT levels).</summary>
		internal static TroopsData Troop(int uid, int troopsNo, RARITY rarity, int cost, int maxLevel = 10, int maxExceeds = 0)
		{
			TroopsInformation info = new TroopsInformation();
			info.PLVMaster.TroopsID = troopsNo;
			info.PLVMaster.Rarity = rarity;
			info.PLVMaster.Cost = cost;
			info.PLVMaster.LevelType = LEVEL_TYPE.N_KNIGHT;
			info.PLVMaster.MaxLevel = maxLevel;
			// maxCornerCount is the kind's exceed headroom, which the combine test weighs against
			// same-kind materials.
			info.PLVMaster.maxCornerCount = maxExceeds;
			TroopsData troop = new TroopsData(info);
			troop.UID = uid;
			return troop;
		}

		/// <summary>
		/// An N_KNIGHT experience row whose Exp is what reaching its Level costs, so the first
		/// test's levels 2 to 5 cost 100, 200, 400 and 800.
		/// </summary>
		static TroopsLevelParameterInformation Row(int level, int exp)
		{
			TroopsLevelParameterInformation row = new TroopsLevelParameterInformation();
			row.LevelType = LEVEL_TYPE.N_KNIGHT;
			row.Level = level;
			row.Exp = exp;
			return row;
		}

		[Fact]
		public void TotalExpGivesTheLevelAndTheExpStillNeededHeldUnderTheMaxLevel()
		{
			ShareTroopsDB.RemoveInstance();
			ShareTroopsDB db = ShareTroopsDB.Instance;
			TroopsData troop = Troop(1, 7, RARITY.N, 1, maxLevel: 4);
			db.TroopsInfos = new TroopsInformation[] { troop };
			db.LevelInfos = new[] { Row(2, 100), Row(3, 200), Row(4, 400), Row(5, 800) };
			int keepExp;

			// What a battle result does to a troop's level (GameDataHolder.ChangeTroopsLevelByTotalExp).
			Assert.Equal(1, db.GetTroopsLevelByTotalExp(troop, 99, out keepExp));
			Assert.Equal(1, keepExp);
			// 350 covers levels 2 and 3 (100 + 200 = 300) but not level 4's 400, so the level is 3
			// and keepExp is 700 - 350 = 350, the exp still owed for level 4.
			Assert.Equal(3, db.GetTroopsLevelByTotalExp(troop, 350, out keepExp));
			Assert.Equal(350, 100 + 200 + 400 - keepExp);
			// A surplus is held at MaxLevel 4, the level-5 row is never reached, and nothing more
			// is owed.
			Assert.Equal(4, db.GetTroopsLevelByTotalExp(troop, 99999, out keepExp));
			Assert.Equal(0, keepExp);
			// From level 2 of kind 7 the next step costs the level-3 row's 200.
			Assert.Equal(200, db.GetTotalExpRequireNextLevelUp(2, 7, 0));
			ShareTroopsDB.RemoveInstance();
		}

		[Fact]
		public void RandomLineUpKeepsWithinTheCostAndLeavesOutTheTroopsAlreadyPicked()
		{
			ShareTroopsDB.RemoveInstance();
			// Six kinds of cost 10, one troop each, with uids and kind numbers 1 to 6.
			TroopsData[] troops = Enumerable.Range(1, 6).Select(uid => Troop(uid, uid, RARITY.N, 10)).ToArray();
			// Uid 6 counts as already picked and must be left out; the call also appends each new
			// pick to this list in order.
			List<int> unSelect = new List<int> { 6 };
			int cost = 5;

			TroopsData[] picked = ShareTroopsDB.Instance.SelectRandomEditTroopsDataSet(troops, 5, 40, ref cost, unSelect);

			// 5 already spent leaves room for three troops of cost 10 within 40.
			Assert.Equal(3, picked.Length);
			// The running cost starts at 5 and gains 10 per pick: 5 + 3 × 10 = 35.
			Assert.Equal(35, cost);
			Assert.DoesNotContain(picked, t => t.UID == 6);
			Assert.Equal(new[] { 6 }.Concat(picked.Select(t => t.UID)), unSelect);
			// With 35 spent only 5 is left under 40, less than any troop's cost, so a second call
			// picks nothing.
			Assert.Empty(ShareTroopsDB.Instance.SelectRandomEditTroopsDataSet(troops, 5, 40, ref cost, unSelect));
		}

		[Fact]
		public void CombineWarnsFirstOfTooManyLimitMaterialsThenOfRareTroopsAndWeapons()
		{
			ShareCombine combine = ShareCombine.Instance;
			// The main troop can take one more exceed; same1 and same2 share its kind 100, while
			// plain and armed are other kinds.
			TroopsData main = Troop(1, 100, RARITY.SR, 10, maxExceeds: 1);
			TroopsData same1 = Troop(2, 100, RARITY.SR, 10);
			TroopsData same2 = Troop(3, 100, RARITY.SR, 10);
			TroopsData plain = Troop(4, 200, RARITY.N, 10);
			TroopsData armed = Troop(5, 201, RARITY.N, 10);
			armed.WeaponPara = new WeaponParameterInformation(9, "w", "d", WEAPON_TYPE.ATTACK, RARITY.N, default(WEAPON_ADVANTAGE_TYPE), default(SUCCESS_GRADE), 0);
			COMBLINE_TROOPS_ALERT alert;
			TroopsData[] about;

			// Two same-kind materials overrun the single exceed left, and that warning comes first
			// even with plain present; about names the two.
			Assert.False(combine.CheckCombine(main, new[] { same1, same2, plain }, out alert, out about));
			Assert.Equal(COMBLINE_TROOPS_ALERT.EXCEED_LIMIT_OVER, alert);
			Assert.Equal(new[] { same1, same2 }, about);

			// An SR material beside a weaponed one gives the rare-and-weapon warning.
			Assert.False(combine.CheckCombine(main, new[] { same1, armed }, out alert, out about));
			Assert.Equal(COMBLINE_TROOPS_ALERT.RARE_TROOPS_AND_WEAPON, alert);

			plain.LimitExceedCount = 1;
			// A material already exceeded gets its own warning, and a null entry among the
			// materials is passed over without failing.
			Assert.False(combine.CheckCombine(main, new[] { plain, null }, out alert, out about));
			Assert.Equal(COMBLINE_TROOPS_ALERT.EXCEED_LIMIT_TROOPS, alert);

			plain.LimitExceedCount = 0;
			// An ordinary material passes with no warning and an empty list.
			Assert.True(combine.CheckCombine(main, new[] { plain }, out alert, out about));
			Assert.Equal(COMBLINE_TROOPS_ALERT.NONE, alert);
			Assert.Empty(about);
		}

		[Fact]
		public void OfflineLockMarksTheTroopAndGachaResultsJoinAsNewLevelOneTroops()
		{
			// offline, as at the start of a run (other tests may have enabled the online proc)
			typeof(TelretiaOnlineProc).GetField("m_isOnline", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			ShareTroopsDB.RemoveInstance();
			ShareTroopsDB db = ShareTroopsDB.Instance;
			TroopsData owned = Troop(4, 7, RARITY.N, 1);
			// Kind 8 is known only as a kind; the held set is just uid 4, the highest uid that new
			// gacha troops count on from.
			db.TroopsInfos = new TroopsInformation[] { owned, Troop(0, 8, RARITY.R, 2) };
			db.TroopsDataSet = new[] { owned };
			bool? lockState = null;

			// The troop status screen's lock button, with no server (TelretiaOnlineProc not enabled).
			db.LockTroopsAsync(4, true, (isLock, code) => lockState = isLock);
			// Offline the callback has already run when LockTroopsAsync returns, so lockState can
			// be read at once.
			Assert.True(lockState);
			Assert.True(owned.IsLock);
			// Uid 99 is not held, so the callback reports false.
			db.LockTroopsAsync(99, true, (isLock, code) => lockState = isLock);
			Assert.False(lockState);

			// A gacha turn: known kinds join after the highest uid, unknown kinds are skipped.
			db.AddGachaTroops(new[] { new TurnGachaData(8, RARITY.R, true, 0), new TurnGachaData(123, RARITY.N, false, 0) });
			// Only kind 8 joins, since 123 has no entry in TroopsInfos; the new troop gets uid 4 +
			// 1 = 5 and sits after the owned one.
			Assert.Equal(2, db.GetDataSetNum());
			Assert.Equal(5, db.GetDataSet()[1].UID);
			Assert.Equal(8, db.GetDataSet()[1].TroopsNo);
			ShareTroopsDB.RemoveInstance();
		}
	}
}
