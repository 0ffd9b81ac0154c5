using System.Linq;
using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The quest battle from the town by taps: the home's quest button, the world map's quest and stage, a helper's
	/// select, the sortie confirm's arrows and start and the stage story's skip take a player with a party to the battle (the stamina
	/// the stage's row shows taken by the server and shown by the home), won by a
	/// swipe that breaks the gate (the server's rewards shown and held by the client), or lost when the clock runs out and
	/// taps on the field bring the continue window.
	/// </summary>
	public sealed class QuestJobTests : Town.TownTest
	{
		// A player as the new-game tutorial leaves him (its quest cleared, the drawn commander leading the first troops), 8
		// stamina, the fame and a friend as helper, tapped from the town into the stage stageNo of the quest's battle (the
		// second quest's stages before it cleared).
		private GameServer.PlayerData ToTheBattle(int jewel, int fame = 0, int questNo = 2, int stageNo = 1)
		{
			GameServer.PlayerData me = NewPlayer(jewel: jewel);
			me.Stamina = 8;
			me.FameExp = fame;
			me.ClearedStages.UnionWith(new[] { 1001, 1002, 1003 }.Concat(Enumerable.Range(2001, stageNo - 1)));
			me.Parties[me.MainPartyNo] = new[] { 2010, 2001, 2002, 2003, 2004 }.Select(no => AddTroops(me, no).UTroopsIdx).ToArray();
			AddHelper(me, "Helper");
			Home home = EnterTown();
			Assert.Contains("]8[-]/", home.homeHeaderUI.labelCastleState.text);
			// The world map shows the tutorial's quest cleared and the next new, its one open stage listed (new).
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.quest]);
			StepUntilAPersonIsAwaited();
			GUI_TownB_QuestButton[] quests = Object.FindObjectsOfType<GUI_TownB_QuestButton>().Where(q => q.questData != null).OrderBy(q => q.questData.QuestNo).ToArray();
			Assert.Equal(new[] { "QuestClear_01", "QuestNew_01" }, quests.Select(q => Field<UISprite>(q, "statusSprite").spriteName));
			Tap(quests[questNo - 1]);
			StepUntilAPersonIsAwaited();
			GUI_TownB_StageButton[] stages = Object.FindObjectsOfType<GUI_TownB_StageButton>().Where(b => b.gameObject.activeInHierarchy).OrderBy(b => b.stageIndex).ToArray();
			Assert.Equal(questNo == 2 ? Enumerable.Repeat(2, stageNo - 1).Concat(new[] { 1 }) : new[] { 2, 2, 2 }, stages.Select(b => b.questState));
			GUI_TownB_StageButton stage = System.Array.Find(stages, b => b.stageIndex == stageNo - 1);
			Assert.Equal("[3c2b07]" + m_Server.World.StageStamina + "[-]", Field<UILabel>(stage, "takePowerLabel").text);
			Tap(stage);
			StepUntilAPersonIsAwaited();
			Tap((UISprite)typeof(GUI_TownB_HelperInfo).GetField("m_SelectButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Shown<GUI_TownB_HelperInfo>(i => i.HumanNumber == 0)));
			StepUntilAPersonIsAwaited();
			// The confirm's arrows page the parties: the next shows the second, the previous the first again.
			GUI_TownB_SortieConfirm confirm = Shown<GUI_TownB_SortieConfirm>(c => true);
			Tap(Field<UIButton>(confirm, "_nextButton"));
			Assert.Equal("パーティー2", Field<UILabel>(Field<GUI_TownB_SortieParty>(confirm, "_viewParty"), "_heartTitle").text);
			Tap(Field<UIButton>(confirm, "_prevButton"));
			Assert.Equal(0, confirm.showPartyIndex);
			StepUntilAPersonIsAwaited();
			Tap(confirm.buttonSortie);
			StepUntilAPersonIsAwaited();
			// The story of a stage not cleared yet is skipped.
			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Assert.Equal(questNo == 2, novel != null);
			if (novel != null)
			{
				Tap((UIButton)typeof(GUI_Novel_Properties).GetField("skipButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(novel));
			}
			// The server takes the stage's stamina, and the home shows what it holds.
			m_Boot.Step(Player.Boot.DefaultFrames, () => me.Battle != null);
			Assert.Equal(8 - m_Server.World.StageStamina, me.Stamina);
			Assert.Contains("]" + me.Stamina + "[-]/", home.homeHeaderUI.labelCastleState.text);
			return me;
		}

		[Fact]
		public void ALostQuestBattleIsNotContinuedWithTooFewJewelsAndIsGivenUpBackToTheTown()
		{
			// Three jewels, the continue costs five.
			GameServer.PlayerData me = ToTheBattle(3);
			StepUntilAPersonIsAwaited();
			Assert.Equal("BattleBase", Application.loadedLevelName);
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			Lose(battle);

			// The continue window asks the server's price; Yes is stopped by the client's own count of the jewels.
			GUI_BattleB_ContinueWindow window = Shown<GUI_BattleB_ContinueWindow>(w => true);
			Assert.NotNull(window);
			Assert.Equal(m_Server.World.ContinueJewel, SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.coninueJewelCost);
			Tap(window.transform.FindChild("YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(0, me.Battle.Continued);
			Assert.Equal(3, me.Jewel);
			GUI_BattleB_AlertWindow alert = Shown<GUI_BattleB_AlertWindow>(w => true);
			Assert.NotNull(alert);

			// Its OK shows the continue window again; No gives the battle up: its end goes to the server (no reward, the
			// stage not cleared) and the game to the town.
			Tap(alert.transform.FindChild("OKButton"));
			StepUntilAPersonIsAwaited();
			Assert.True(window.gameObject.activeInHierarchy);
			Tap(window.transform.FindChild("NoButton"));
			StepUntilAPersonIsAwaited();
			Assert.Null(me.Battle);
			Assert.Equal(4321, me.Gold);
			Assert.DoesNotContain(2001, me.ClearedStages);
			Assert.Equal("City_RS", Application.loadedLevelName);
		}

		[Fact]
		public void AQuestBattleIsWonByASwipeTheWinIsSentAndItsTapsGoBackToTheTown()
		{
			// The win's fame reaches the next castle rank.
			GameServer.PlayerData me = ToTheBattle(3, 500 - m_Server.World.WinFame);
			StepUntilAPersonIsAwaited();
			Assert.Equal("BattleBase", Application.loadedLevelName);
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();

			// The win is sent: the server's battle is over and the stage cleared, his castle rank up and stamina full. Of
			// the bonuses the clear-time one alone shows (the quest's other stages are to clear); the result screen is
			// passed by its taps, the helper's window by its OK back to the town.
			Assert.Equal(1, WinByASwipe(battle));
			Assert.Null(me.Battle);
			Assert.Contains(2001, me.ClearedStages);
			Assert.Equal(new[] { 3, m_Server.World.StaminaMax }, new[] { me.Rank, me.Stamina });

			// The result shows the rewards the server gave: its gold, fame and rank, and the exp of the troops sent.
			Gui.Result result = Gui.Result.instance;
			Assert.Equal(m_Server.World.WinGold.ToString(), Field<UILabel>(Field<ResultGold>(result, "_Gold"), "_There").text);
			Assert.Equal(m_Server.World.WinFame.ToString(), Field<UILabel>(Field<ResultRankOrExploreSuccess>(result, "_RankOrExploreSuccess"), "_get").text);
			Assert.Equal("3", Field<UILabel>(Field<ResultRankOrExploreSuccess>(result, "_RankOrExploreSuccess"), "_rank").text);
			Assert.All(me.Troops, t => Assert.Equal(m_Server.World.WinTroopsExp, t.Exp));
			string[] exp = result.GetComponentsInChildren<GUI_BattleB_TroopsExpSlot>().Select(s => Field<UILabel>(s, "m_troopsExpLabel").text).ToArray();
			Assert.Equal(Enumerable.Repeat("経験値:" + m_Server.World.WinTroopsExp, 5), exp.Take(5));
			UIButton next = System.Array.Find(result.GetComponentsInChildren<UIButton>(), x => x.name == "TapToNext");
			Tap(next);
			StepUntilAPersonIsAwaited();
			Tap(next);
			StepUntilAPersonIsAwaited();
			GUI_BattleB_RegisterFriendWindow friend = Shown<GUI_BattleB_RegisterFriendWindow>(w => true);
			Assert.Equal(GUI_BattleB_RegisterFriendWindow.FRIEDN_POINT_WINDOW_TYPE.REGISTERED, friend.eFriendPointWindowType);
			// It shows the friend points the server gave for the helper.
			Assert.StartsWith("[504020]フレンドポイント [0066FF]" + m_Server.World.WinFriendPt + "[-]", Field<UILabel>(friend, "m_selectedFriendPointLabel").text);
			// And the player's friend points the server holds after it.
			Assert.EndsWith("現在のフレンドポイント [0066FF]" + me.FriendPt + "[-][-]", Field<UILabel>(friend, "m_selectedFriendPointLabel").text);
			Tap((UIButton)typeof(GUI_BattleB_RegisterFriendWindow).GetField("m_selectedFriendOKButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(friend));
			StepUntilAPersonIsAwaited();
			Assert.Equal("City_RS", Application.loadedLevelName);

			// The client holds the gold, the castle rank and the troops' exp (what each lacks to its next level) as the server does.
			Assert.Equal(4321 + m_Server.World.WinGold, me.Gold);
			Assert.Equal(me.Rank, GameDataHolder.Instance.CastleRank);
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
			Assert.Equal(me.Troops.Select(t => t.Lvl * m_Server.World.TroopsExpPerLvl - t.Exp), ShareTroopsDB.Instance.GetDataSet().Select(t => t.Exp));

			// The stage's crystal drop is held by the server and listed by the plant's material button.
			Assert.Equal(Player.MasterData.Guardian, Assert.Single(me.Crystals).CrystalNo);
			Home home = Gui.SingletonBase<Home>.Instance;
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			m_Boot.Step(1);
			TapAndWait(home.homeSubMenu.getButtons(HomeButtonType.productWeaponMaterial)[0]);
			Assert.Equal(Player.MasterData.Guardian, ((Share.CrystalParameterInformation)Shown<GUI_TownB_ItemSimpleView>(v => v.userdata is Share.CrystalParameterInformation).userdata).DefenseGuardianNo);
		}

		[Fact]
		public void APaidContinueResumesTheLostQuestBattleWithTheKingsVitalityBack()
		{
			// Ten jewels pay the continue of five: the server counts it and takes them, and the battle goes on.
			GameServer.PlayerData me = ToTheBattle(10);
			StepUntilAPersonIsAwaited();
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			Lose(battle);
			GUI_BattleB_ContinueWindow window = Shown<GUI_BattleB_ContinueWindow>(w => true);
			Tap(window.transform.FindChild("YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.False(window.gameObject.activeInHierarchy);
			Assert.Equal(1, me.Battle.Continued);
			Assert.Equal(5, me.Jewel);
			Assert.Equal(SwipeBattle.GameStat.Battle, battle.GetGameStat());
			Assert.Equal(battle.GetKing().GetMaxVitality(), battle.GetKing().GetVitality());
		}

		[Fact]
		public void ATurretBrokenInTheBattleDropsItsGoldWhereItStood()
		{
			// A turret of the enemy's (as a stage's spawn point makes it) before the gate, holding gold.
			ToTheBattle(3);
			StepUntilAPersonIsAwaited();
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			battle.ArchCrashEffect = new GameObject("ArchCrash").AddComponent<ParticleSystem>();
			GameObject turretObject = new GameObject("Turret");
			turretObject.SetActive(false);
			SwipeBattery turret = turretObject.AddComponent<SwipeBattery>();
			turret.CrashedPref = new GameObject("Crashed");
			turret.BallisticType = SwipeBattery.BALLISTIC_TYPE.ARCH;
			turret.PlayerNumber = 1;
			turret.InitVitality(100f);
			turret.RampartNo = battle.CurrentRampartNo;
			Vector3 place = Assert.Single(battle.GetRampartList()).transform.position + new Vector3(0f, 0f, -5f);
			turretObject.transform.position = place;
			turretObject.SetActive(true);
			battle.AddUnit(turret);
			turret.DropItemData = new Share.DropItemData();
			turret.DropItemData.SetGold(10);

			// Broken, it drops its gold where it stood, not where it is put away.
			turret.AddDamage(new UnitBase.DamageData(100f, 0f, place, null, Share.ELEMENT_TYPE.NONE));
			GUI_BattleB_DropItem drop = battle.swipeUI.GetComponentsInChildren<GUI_BattleB_DropItem>(true).Last();
			Assert.Equal(Camera.main.WorldToScreenPoint(place).y * Root.Instance.uiRoot.pixelSizeAdjustment, drop.transform.localPosition.y, 1);
		}

		[Fact]
		public void ATurretWhoseShellsCheckNeitherAHitNorTheGroundHarmsNoTroop()
		{
			ToTheBattle(3);
			StepUntilAPersonIsAwaited();
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			ParticleSystem effect = new GameObject("Effect").AddComponent<ParticleSystem>();
			battle.ArchBulletEffect = battle.TankFireEffect = battle.Explosion01Effect = effect;
			battle.HitEffect = new[] { effect };
			// Turrets act only while the battle's IsBattle is on, which the stand-in's scene leaves off.
			battle.IsBattle = true;
			// An arching turret of the enemy's, set up as a stage's spawn point does, aiming at the nearest troop: a knight
			// of the player's standing 10 ahead of it, within the reach of its blast.
			GameObject turretObject = new GameObject("Turret");
			turretObject.SetActive(false);
			SwipeBattery turret = turretObject.AddComponent<SwipeBattery>();
			turret.CrashedPref = new GameObject("Crashed");
			var param = new GameData.BatteryParameter();
			param.MaxVitality = 100f;
			param.AttackRadius = 20f;
			param.AttackDuration = 5f;
			param.Attack = 30f;
			param.RangeAttack = 20f;
			param.ExplosionRadius = 15f;
			param.TargetType = SwipeBattery.TARGET_TYPE.NEAR;
			param.TargetAreaList = new Vector3[0];
			param.isBulletHitCheck = false;
			param.isGroundHitCheck = false;
			param.BallisticType = SwipeBattery.BALLISTIC_TYPE.ARCH;
			param.ArchArrivalTime = 0.5f;
			param.EffectParameter = new GameData.BatteryEffectParameter[0];
			turret.SetBatteryParameter(param);
			turret.PlayerNumber = 1;
			turretObject.SetActive(true);
			battle.AddUnit(turret);
			SwipeTeam knight = new GameObject("Knight").AddComponent<SwipeTeam_Knight>();
			knight.UnitRadius = 1f;
			knight.InitVitality(100f);
			knight.SpawnStat = SwipeTeam.TeamStat.Wait;
			knight.transform_.position = new Vector3(0f, 0f, 10f);
			battle.AddUnit(knight);

			// Its one shell of the five seconds lands within the second.
			m_Boot.Step(60);
			Assert.Same(knight, turret.GetTarget());
			Assert.Equal(100f, knight.GetVitality());
		}

		// Troops that reach the top level with the win's exp show an empty gauge on the result.
		[Fact]
		public void TroopsThatReachTheTopLevelInTheBattleShowAnEmptyGauge()
		{
			ToTheBattle(3);
			m_Server.World.WinTroopsExp = m_Server.World.TroopsMaxLvl * m_Server.World.TroopsExpPerLvl;
			StepUntilAPersonIsAwaited();
			WinByASwipe(GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>());
			Assert.All(Gui.Result.instance.GetComponentsInChildren<GUI_BattleB_TroopsExpSlot>().Take(5), s => Assert.Equal(0f, Field<UIProgressBar>(s, "m_troopsExpProgressBarUI").value));
		}

		[Fact]
		public void AStageOfTheClearedQuestIsPlayedAgainOnTheServerAndItsWinGivesNoQuestClearBonus()
		{
			// The server's battle is on the stage tapped, the quest's first.
			GameServer.PlayerData me = ToTheBattle(3, questNo: 1);
			Assert.Equal(new[] { 1, 1 }, new[] { me.Battle.QuestNo, me.Battle.StageNo });
			StepUntilAPersonIsAwaited();
			Assert.Equal(1, WinByASwipe(GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>()));
		}

		[Fact]
		public void ASpecialQuestsButtonShowsTheQuestsTimeLeftOnceItsBonusTimeIsUp()
		{
			NewPlayer();
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.quest]);
			StepUntilAPersonIsAwaited();
			// A world map's button given a special quest open three more days, its bonus's hour counted down, then up.
			GUI_TownB_QuestButton button = Shown<GUI_TownB_QuestButton>(q => q.questData != null);
			var quest = new Share.QuestData(0, "Special");
			quest.SetEndData(Share.ShareTime.Now.AddDays(3));
			quest.bonusInfo = new Share.QuestBonusData(Share.QUEST_TYPE.SPECIAL, 0, Share.QUEST_BONUS_TYPE.NONE, 1f, Share.ShareTime.Now.AddHours(1));
			button.typeQuest = Share.QUEST_TYPE.SPECIAL;
			button.questData = quest;
			button.UpdateTimeLeft();
			Assert.Equal(quest.bonusInfo.TimeLimitStr, button.timeLimitString);
			quest.bonusInfo = new Share.QuestBonusData(Share.QUEST_TYPE.SPECIAL, 0, Share.QUEST_BONUS_TYPE.NONE, 1f, Share.ShareTime.Now.AddMinutes(-1));
			button.UpdateTimeLeft();
			Assert.True(Field<UILabel>(button, "timeLimitLabel").gameObject.activeSelf);
			Assert.Equal(quest.TimeRemainingString, button.timeLimitString);
		}

		[Fact]
		public void TheQuestsLastStageWonPutsItsClearBonusTroopInTheInboxTakenByTapsAndOpensTheNextQuest()
		{
			// The quest clear bonus shows with the clear-time one; the server puts the troop it names in the inbox.
			GameServer.PlayerData me = ToTheBattle(3, stageNo: 3);
			StepUntilAPersonIsAwaited();
			Assert.Equal(2, WinByASwipe(GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>()));
			int bonus = ShareQuestDB.Instance.GetQuestInfo(Share.QUEST_TYPE.NORMAL, 2).ClearBonusValue;
			GameServer.MessageData gift = Assert.Single(me.Messages);
			Assert.Equal(new[] { GameServer.World.AppendTroops, bonus, 1 }, new[] { gift.AppendDataType, gift.AppendDataValue1, gift.AppendDataCnt });
			UIButton next = Shown<UIButton>(x => x.name == "TapToNext");
			TapAndWait(next);
			TapAndWait(next);
			Tap((UIButton)typeof(GUI_BattleB_RegisterFriendWindow).GetField("m_selectedFriendOKButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Shown<GUI_BattleB_RegisterFriendWindow>(w => true)));
			StepUntilAPersonIsAwaited();

			// The inbox's present taken by taps: the server holds the troop, and the client's troops list shows it.
			Home home = Gui.SingletonBase<Home>.Instance;
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.inbox]);
			StepUntilAPersonIsAwaited();
			GUI_TownB_Inbox inbox = Contents.getContents<GUI_TownB_Inbox>();
			Tap(Field<kgRingScrollView>(inbox, "ringScroll").getWidgetByItemIndex(0));
			StepUntilAPersonIsAwaited();
			Tap(Field<UIButton>(Field<GUI_TownB_MsgBody>(inbox, "messageBody"), "actionBtn"));
			StepUntilAPersonIsAwaited();
			Tap(GUI_TownB_AlertWindowEx.Instance.realContents.alertGatItem.okBtn);
			StepUntilAPersonIsAwaited();
			Assert.True(gift.Received);
			Assert.Equal(new[] { 6, bonus }, new[] { me.Troops.Count, me.Troops[5].TroopsNo });
			Assert.Equal(me.Troops.Select(t => t.UTroopsIdx).OrderBy(i => i), ShareTroopsDB.Instance.GetDataSet().Select(t => TelretiaOnlineProc.GetuIdx(t.UID, TelretiaOnlineProc.uIdxType.TROOPS)).OrderBy(i => i));

			// The world map shows the next quest new.
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.quest]);
			StepUntilAPersonIsAwaited();
			Assert.Equal(new[] { "QuestClear_01", "QuestClear_01", "QuestNew_01" }, Object.FindObjectsOfType<GUI_TownB_QuestButton>().Where(q => q.questData != null).OrderBy(q => q.questData.QuestNo).Select(q => Field<UISprite>(q, "statusSprite").spriteName));
		}

		// A finger held on the field, then a swipe toward the gate: the teams sent beat the soldier and break the gate. Taps
		// pass the win's scene and the bonus windows by their OK, on to the result: the bonuses shown.
		private int WinByASwipe(SwipeBattle battle)
		{
			SwipeRampart gate = Assert.Single(battle.GetRampartList());
			HoldAndSwipeUpTheField(15);
			for (int i = 0; i < 10 && battle.GetGameStat() == SwipeBattle.GameStat.Battle; i++)
			{
				m_Boot.Step(Player.Boot.DefaultFrames, () => battle.GetGameStat() != SwipeBattle.GameStat.Battle);
			}
			Assert.True(gate.IsDead());
			StepUntilAPersonIsAwaited();
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			int bonuses = 0;
			for (GUI_BattleB_AlertWindow alert; (alert = Shown<GUI_BattleB_AlertWindow>(w => true)) != null; StepUntilAPersonIsAwaited(), bonuses++)
			{
				Tap(alert.transform.FindChild("OKButton"));
			}
			Assert.Equal(SwipeBattle.GameStat.QuestClear, battle.GetGameStat());
			return bonuses;
		}

		// The clock runs out with no troop sent; a tap on the field passes the lose animation and one more shows what follows.
		private void Lose(SwipeBattle battle)
		{
			Assert.True(StandIn.RunUntil(() => battle.GetGameStat() == SwipeBattle.GameStat.GameOver, 12000), battle.GetGameStat().ToString());
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
		}
	}
}
