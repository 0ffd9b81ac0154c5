/*
 * Drives the battle screen in isolation with dummy data, so its layout, animations and windows can
 * be tried without a real battle. Start waits for the troop icon atlas, wires every button and
 * animation callback of the shared GUI_BattleB_Properties instance to local handlers, and fills
 * the troop slots with random dummy troops. Update then fades each filled slot in before it is
 * shown. Inspector checkboxes act as one-shot buttons: OnValidate clears each ticked flag and runs
 * the matching test, such as a cut-in, a friend window or a result screen built from sample data.
 * Most handlers only log and change a flag or layout mode on the properties object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gui;
using UnityEngine;

public class BATTLE_WORK : SingletonMonoBehaviour<BATTLE_WORK>
{
	/// <summary>
	/// Shared battle GUI properties; every handler and test reads or writes this object, and Start
	/// sets it before anything else uses it.
	/// </summary>
	private GUI_BattleB_Properties bp;
	/// <summary>
	/// Dummy data source, taken from GUI_WORK in Start; the random troop picks and the explore end
	/// result read from it.
	/// </summary>
	private ShareDummyData dummyData;

	[SerializeField] private bool _debug_boolSetFrameRate;
	[SerializeField] private bool _debug_boolTroopsCutIn;
	[SerializeField] private bool _debug_boolGekihaCutIn;
	[SerializeField] private bool _debug_boolRegisterFriend;
	[SerializeField] private bool _debug_boolRegisteredFriend;
	[SerializeField] private bool _debug_boolTestResult;
	[SerializeField] private bool _debug_boolTestExploreResult;
	[SerializeField] private bool _debug_boolTestExploreEndResult;
	[SerializeField] private int _debug_frameRate = 30;

	/// <summary>
	/// Runs as a coroutine so it can wait across frames for the icon atlas before setting troop
	/// data. The second slot is given null, leaving it empty while the other five take the drawn
	/// troops.
	/// </summary>
	private IEnumerator Start()
	{
		dummyData = GUI_WORK.Instance.dummyData;

		// 参照
		bp = GUI_BattleB_Properties.Instance;
		if (bp == null)
		{
			// Disabling the component stops Update, which would otherwise read troopsSlots from a
			// missing properties object every frame.
			enabled = false;
			yield break;
		}

		// GUI_TroopsIconAtlasMgrの初期化に時間がかかるのでロードを待つ
		while (!GUI_TroopsIconAtlasMgr.Instance.isTextureReady)
		{
			// Yields one frame per loop until the atlas reports ready; events and troop data are
			// only set after this.
			yield return 0;
		}

		SetEvent();
		var numTroops = dummyData.dataArray.Length;
		var troopsDataArray =
			new[] { GetRandomDummyTroopsData(true), GetRandomDummyTroopsData(true), GetRandomDummyTroopsData(true), GetRandomDummyTroopsData(true), GetRandomDummyTroopsData(true), GetRandomDummyTroopsData(true) };
		var troopsSetData = new[]
		{
			new GUI_BattleB_Properties.TroopsSetData(troopsDataArray[0], Share.SKILL_STATUS_ICON_TYPE.NONE),
			new GUI_BattleB_Properties.TroopsSetData(null, Share.SKILL_STATUS_ICON_TYPE.NONE),
			new GUI_BattleB_Properties.TroopsSetData(troopsDataArray[2], Share.SKILL_STATUS_ICON_TYPE.NONE),
			new GUI_BattleB_Properties.TroopsSetData(troopsDataArray[3], Share.SKILL_STATUS_ICON_TYPE.NONE),
			new GUI_BattleB_Properties.TroopsSetData(troopsDataArray[4], Share.SKILL_STATUS_ICON_TYPE.NONE),
			new GUI_BattleB_Properties.TroopsSetData(troopsDataArray[5], Share.SKILL_STATUS_ICON_TYPE.NONE)
		};
		bp.SetTroopsData(troopsSetData);
	}

	/// <summary>
	/// Delays showing each slot that has a texture. While effectAlpha is under 1 the slot stays
	/// hidden and effectAlpha grows by half the frame time, so a slot reset to 0 becomes visible
	/// after about two seconds. OnCompleteSkillCutIn sets it back to 0, which restarts this delay
	/// for that slot.
	/// </summary>
	void Update()
	{
		// Does nothing until the atlas is ready, matching the wait in Start.
		if (!GUI_TroopsIconAtlasMgr.Instance.isTextureReady)
		{
			return;
		}

		// ハメてすぐ表示すると位置狂うので遅らせて表示
		foreach (var t in bp.troopsSlots)
		{
			// Empty slots have no texture and are left as they are.
			if (t.troopsImageTexture == null)
			{
				continue;
			}

			if (t.effectAlpha < 1.0f)
			{
				if (t.visibled)
				{
					t.visibled = false;
				}
				t.effectAlpha += Time.deltaTime * 0.5f;
				continue;
			}

			if (!t.visibled)
			{
				t.visibled = true;
			}
		}
	}


	/// <summary>
	/// ダミー部隊をランダムで一つ返す
	/// </summary>
	/// <returns>TroopsData部隊情報（一時的だよ、覚えとくならコピーしてね）</returns>
	private Share.TroopsData GetRandomDummyTroopsData(bool isIgnoreGeneral = true)
	{
		Share.TroopsData data = null;
		while (data == null || (isIgnoreGeneral && IsGeneralTroops(data.TroopsNo)))
		{
			// The integer overload of Random.Range excludes its maximum, so every valid index from
			// 0 to Length - 1 can be drawn.
			var troopsNo = UnityEngine.Random.Range(0, dummyData.dataArray.Length);
			data = dummyData.dataArray[troopsNo];
		}
		return data;
	}


	/// <summary>
	/// 汎用部隊IDかどうかを調べて返すだけ。ここじゃないほうがいいかも。
	/// </summary>
	/// <param name="troopsNo"></param>
	/// <returns></returns>
	private bool IsGeneralTroops(int troopsNo)
	{
		// 雑魚
		if (troopsNo >= 1 && troopsNo <= 60)
		{
			return true;
		}

		// 雑魚レイド
		if (troopsNo >= 1001 && troopsNo <= 1060)
		{
			return true;
		}

		// 訓練
		if (troopsNo >= 2001 && troopsNo <= 2060)
		{
			return true;
		}

		// 侵攻ボス以外
		if (troopsNo >= 9001 && troopsNo <= 9202)
		{
			return true;
		}

		return false;
	}



	//================================================================
	// エディットモード用
	//================================================================


	/// <summary>
	/// Inspector 値確定時に呼ばれる
	/// 再生中の値修正は反映されないと思います
	/// </summary>
	private void OnValidate()
	{
		// フレームレート固定
		if (_debug_boolSetFrameRate)
		{
			_debug_boolSetFrameRate = false;
			// Sets the global frame rate from _debug_frameRate, which defaults to 30.
			UnityEngine.Application.targetFrameRate = _debug_frameRate;
		}



		// 部隊カットイン再生
		if (_debug_boolTroopsCutIn)
		{
			_debug_boolTroopsCutIn = false;
			TestTroopsCutIn();
		}

		// 撃破カットイン再生
		if (_debug_boolGekihaCutIn)
		{
			_debug_boolGekihaCutIn = false;
			TestGekihaCutIn();
		}

		// フレンド申請成功時表示
		if (_debug_boolRegisterFriend)
		{
			_debug_boolRegisterFriend = false;
			TestRegisterFriend();
		}

		// フレンド申請済み時表示
		if (_debug_boolRegisteredFriend)
		{
			_debug_boolRegisteredFriend = false;
			TestRegisteredFriend();
		}

		// リザルト表示
		if (_debug_boolTestResult)
		{
			_debug_boolTestResult = false;
			TestResult();
		}

		// 探索リザルト表示
		if (_debug_boolTestExploreResult)
		{
			_debug_boolTestExploreResult = false;
			TestExploreResult();
		}

		// 探索終了リザルト表示
		if (_debug_boolTestExploreEndResult)
		{
			_debug_boolTestExploreEndResult = false;
			CreateDummyExploreEndResult();
		}
	}

	private void TestTroopsCutIn()
	{
		// The player and the opponent are drawn with the general-troop filter off, so any troop,
		// including the same one twice, can appear.
		var player = GetRandomDummyTroopsData(false);
		var aite = GetRandomDummyTroopsData(false);
		bp.ShowTroopsCutInAnimation(player, aite);
	}

	private void TestGekihaCutIn()
	{
		// Uses the default filter, so only troops outside the general ranges are shown as
		// defeated.
		var player = GetRandomDummyTroopsData();
		bp.ShowKillAnimation(player);
	}

	private void TestRegisterFriend()
	{
		// Requests one helper and takes the first element; the registered-friend test below does
		// the same.
		var helper = ShareTroopsDB.Instance.GetAnyHelpers(1)[0];
		bp.ShowRegisterFriendWindow(helper, 10);
	}

	private void TestRegisteredFriend()
	{
		var helper = ShareTroopsDB.Instance.GetAnyHelpers(1)[0];
		bp.ShowRegisteredFriendWindow(helper, 10);
	}

	/// <summary>
	/// When no properties object exists yet, the battle is set up first and the new instance is
	/// stored, so ShowResult has a target.
	/// </summary>
	private void TestResult()
	{
		// まずresultをセットアップしてもらう (テストのため)
		if (bp == null)
		{
			Root.Instance.setupBattle();
			bp = GUI_BattleB_Properties.Instance;
		}
		bp.ShowResult(CreateSampleResultSetData(), new[] { "MESSAGE1", "MESSAGE2", "MESSAGE3" });
	}

	public void TestExploreResult(Action onFinishedOpenAnimation = null)
	{
		// The result screen is set up only if no Result instance exists, so repeated calls reuse
		// the same screen.
		if (Gui.Result.Instance == null)
		{
			// まずexploreをセットアップしてもらう (テストのため)
			Root.Instance.setupResult();
		}

		// The optional callback is passed on unchanged, so callers can react when the open
		// animation ends.
		Gui.Result.Instance.StartExploreResult(CreateSampleResultSetData(), Share.SUCCESS_GRADE.SUPER, true, new[] { "EXPLORE_MESSAGE1", "EXPLORE_MESSAGE2", "EXPLORE_MESSAGE3" },
			onFinishedOpenAnimation);
	}

	private void CreateDummyExploreEndResult()
	{
		var data = dummyData.exploreEndResult;
	}

	/// <summary>
	/// Builds a filled battle result for the result screens. Two coin flips change it on each call:
	/// one drops the gained troops, the other empties every reward list, so all four combinations
	/// can be tested.
	/// </summary>
	private ShareBattleResult CreateSampleResultSetData()
	{
		var result = new ShareBattleResult();

		//================================================================
		// 名声 ギルドバトルランキングポイント 名声
		result.fameGet = 1000;
		result.fameNext = 2000;
		// The progress values are fractions of a bar, from 0.0 to 1.0.
		result.fameProgress = 0.6f; // 0.0f ~ 1.0f

		//================================================================
		// ランク
		result.rankNow = 23;

		//================================================================
		// 通貨
		result.goldGet = 123456;
		result.goldNow = 123456789;
		result.goldProgress = 0.4f; // 0.0f ~ 1.0f

		//================================================================
		// 部隊ステータス
		var troopsStatus = new List<ShareBattleResult.TroopsResult>();
		troopsStatus.Add(new ShareBattleResult.TroopsResult(null, 110, 0.1f, 991));
		troopsStatus.Add(new ShareBattleResult.TroopsResult(null, 120, 0.2f, 992));
		// Only the third troop result carries level-up info; the other four pass null and show no
		// level-up.
		troopsStatus.Add(new ShareBattleResult.TroopsResult(GetRandomLevelUpTroopsInfo(), 130, 0.3f, 993));
		troopsStatus.Add(new ShareBattleResult.TroopsResult(null, 140, 0.4f, 994));
		troopsStatus.Add(new ShareBattleResult.TroopsResult(null, 150, 0.5f, 995));
		result.troopsResult = troopsStatus.ToArray();

		//================================================================
		// レベルアップした国ランク
		result.levelUpKingdomRank = new ShareBattleResult.LevelUpKingdomRank("国家ランクが 1 → 2 になりました");
		result.levelUpKingdomRank.infoTexts = new[]
		{
			"最大人口が 123,456,789人 アップ！",
			"人口の増加スピードが 毎秒123,456,789人　アップ！",
			"フレンドの上限が 12人 アップ！",
			"フレンドの上限が 12人 アップ！"
		};

		//================================================================
		// 進化素材/武器 ItemMaterialParameterInformation / WeaponParameterInformation
		var materialList = new List<ShareBattleResult.GetEvolutionMaterials>();
		materialList.Add(new ShareBattleResult.GetEvolutionMaterials(
			new Share.ItemMaterialParameterInformation(1, "ItemNo1", "hoge", Share.RARITY.N, Share.EVOLUTION_MATERIAL_TYPE.BODY), 11));
		materialList.Add(new ShareBattleResult.GetEvolutionMaterials(
			new Share.ItemMaterialParameterInformation(2, "ItemNo2", "hoge", Share.RARITY.HN, Share.EVOLUTION_MATERIAL_TYPE.SPIRIT), 12));
		materialList.Add(new ShareBattleResult.GetEvolutionMaterials(new Share.ItemMaterialParameterInformation(101, "ItemNo3", "hoge", Share.RARITY.R, string.Empty), 13));
		result.getEvolutionMaterials = materialList.ToArray();

		var weaponList = new List<ShareBattleResult.GetWeapons>();
		weaponList.Add(new ShareBattleResult.GetWeapons(
			new Share.WeaponParameterInformation(1, "WeaponNo1", "foo", Share.WEAPON_TYPE.ATTACK, Share.RARITY.N, Share.WEAPON_ADVANTAGE_TYPE.ATTACK,
				Share.SUCCESS_GRADE.GREAT, 100), Share.SUCCESS_GRADE.GREAT, 11));
		weaponList.Add(new ShareBattleResult.GetWeapons(
			new Share.WeaponParameterInformation(2, "WeaponNo2", "foo", Share.WEAPON_TYPE.DEFENSE, Share.RARITY.HN, Share.WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE,
				Share.SUCCESS_GRADE.SUPER, 200), Share.SUCCESS_GRADE.SUPER, 12));
		result.getWeapons = weaponList.ToArray();

		//================================================================
		// 獲得した部隊
		var troopsList = new List<ShareBattleResult.GetTroops>();
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), true));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		troopsList.Add(new ShareBattleResult.GetTroops(GetRandomDummyTroopsData(true), false));
		result.getTroops = troopsList.ToArray();
		// Random.Range(0, 2) returns 0 or 1, so getTroops is null about half the time; the result
		// screen must cope with a null array as well as a full one.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			result.getTroops = null;
		}

		//================================================================
		// 獲得した加護　結晶
		var crystalList = new List<ShareBattleResult.GetCrystal>();
		crystalList.Add(new ShareBattleResult.GetCrystal(new Share.GuardianInformation(1, "CrystalNo1", Share.GUARDIAN_TYPE.GREAT_DRAGON, Share.ELEMENT_TYPE.FIRE, 0, Share.RARITY.UR),
			10, 11));
		crystalList.Add(new ShareBattleResult.GetCrystal(new Share.GuardianInformation(2, "CrystalNo2", Share.GUARDIAN_TYPE.GREAT_DRAGON, Share.ELEMENT_TYPE.LEAF, 0, Share.RARITY.UR),
			20, 12));

		//================================================================
		// 獲得したチケット
		var ticketList = new List<ShareBattleResult.GetTicket>();
		ticketList.Add(new ShareBattleResult.GetTicket(new Share.TicketInformation(1, "チケット1", 1, "説明1", Share.RARITY.N, Share.TICKET_TYPE.RECOVER_POPULATION, 0), 1));
		ticketList.Add(new ShareBattleResult.GetTicket(new Share.TicketInformation(2, "チケット2", 2, "説明2", Share.RARITY.HN, Share.TICKET_TYPE.RECOVER_POPULATION, 0), 2));

		// On the other coin flip every reward list is emptied. The crystal and ticket lists are
		// cleared rather than only the arrays, because the arrays are built again from those lists
		// just below; skipping the clear would bring the entries back.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			result.getEvolutionMaterials = new ShareBattleResult.GetEvolutionMaterials[0];
			result.getWeapons = new ShareBattleResult.GetWeapons[0];
			crystalList.Clear();
			result.getCrystal = new ShareBattleResult.GetCrystal[0];
			ticketList.Clear();
			result.getTickets = new ShareBattleResult.GetTicket[0];
		}

		// Built after the coin flip, so these arrays are either full or empty according to it.
		result.getCrystal = crystalList.ToArray();
		result.getTickets = ticketList.ToArray();

		//================================================================
		// 獲得した自軍
		result.getVersusPoint = new ShareBattleResult.GetVersusPoint("PLAYER_NAME", GetRandomDummyTroopsData(true), 99999999, 99999999, 1000, 2000, 3000, false, 1000);

		result.isGetAchievementKill = true;
		result.isGetAchievementDamage = true;

		return result;
	}

	/// <summary>
	/// Builds random display strings for a level-up entry. Integer ranges exclude their maximum, so
	/// the level text runs from "1/11+1" to "9/98+9", for example "3/45+7"; nextExpProgress uses
	/// the float overload, whose range includes both ends.
	/// </summary>
	private ShareBattleResult.LevelUpTroopsInfo GetRandomLevelUpTroopsInfo()
	{
		return new ShareBattleResult.LevelUpTroopsInfo
		{
			levelText = UnityEngine.Random.Range(1, 10) + "/" + UnityEngine.Random.Range(11, 99) + "+" + UnityEngine.Random.Range(1, 10),
			skillLevelText = UnityEngine.Random.Range(1, 10) + "/" + UnityEngine.Random.Range(11, 99),
			attackText = UnityEngine.Random.Range(100, 1000) + "/" + UnityEngine.Random.Range(100, 1000),
			sortieText = UnityEngine.Random.Range(1000, 10000) + "+" + UnityEngine.Random.Range(500, 1000),
			nextExpText = UnityEngine.Random.Range(10000, 100000).ToString(),
			nextExpProgress = UnityEngine.Random.Range(0.0f, 1.0f)
		};
	}


	//================================================================
	// Test

	private void SetEvent()
	{
		// 通常戦闘中のイベント
		EventDelegate.Set(bp.onClickNextSearchButton, OnClickNextSearchButton);
		EventDelegate.Set(bp.onClickScoutButton, OnClickScoutButton);
		EventDelegate.Set(bp.onClickBattleCancelButton, OnClickBattleCancelButton);
		EventDelegate.Set(bp.onClickPause, OnClickPauseButton);
		EventDelegate.Set(bp.onClickResumeButton, OnClickResumeButton);
		EventDelegate.Set(bp.onClickEscapeButton, OnClickEscapeButton);
		EventDelegate.Set(bp.onClickContinueButton, OnClickContinueButton);
		EventDelegate.Set(bp.onClickGiveupButton, OnClickGiveupButton);
		EventDelegate.Set(bp.onSelectUnitSlot, OnValueChangeSelectedUnitIndex);
		EventDelegate.Set(bp.onClickSkillButton, OnClickSkillButton);
		EventDelegate.Set(bp.onCompleteAnimBattleStart, OnCompleteBattleStart);
		EventDelegate.Set(bp.onCompleteAnimNextBattle, OnCompleteNextBattle);
		EventDelegate.Set(bp.onCompleteAnimBossBattle, OnCompleteBossBattle);
		EventDelegate.Set(bp.onCompleteAnimFinalBattle, OnCompleteFinalBattle);
		EventDelegate.Set(bp.onCompleteAnimSkillCutIn, OnCompleteSkillCutIn);
		EventDelegate.Set(bp.onCompleteAnimWinLose, OnCompleteWinLoseAnimation);
		EventDelegate.Set(bp.onClickRegisteredFriendOKButton, OnClickRegisteredFriendOKButton);
		EventDelegate.Set(bp.onClickRegisterFriend, OnClickRegisterFriendAcceptButton);
		EventDelegate.Set(bp.onClickCancelRegisterFriend, OnClickRegisterFriendCancelButton);
		EventDelegate.Set(bp.resultEndCallback, OnCompleteResult);

		// PvP戦闘準備のイベント
		EventDelegate.Set(bp.onClickPartyChange, OnClickPartyChangeButton);
		EventDelegate.Set(bp.onClickAllTacticsButton, OnClickTacticsAllButton);
		EventDelegate.Set(bp.onClickSearchScoutButton, OnClickTacticsScoutButton);
		EventDelegate.Set(bp.onClickSearchPowerUpButton, OnClickTacticsPowerUpButton);
		EventDelegate.Set(bp.onClickSearchSpChargeButton, OnClickTacticsSPChargeButton);
		EventDelegate.Set(bp.onClickScoutFirstLine, OnClickScoutFirstLine);
		EventDelegate.Set(bp.onClickScoutSecondLine, OnClickScoutSecondLine);
		EventDelegate.Set(bp.onClickScoutLastLine, OnClickScoutLastLine);
		EventDelegate.Set(bp.onClickScoutCompleteButton, OnClickScoutCompleteButton);
		EventDelegate.Set(bp.onClickPreviewWallButton, OnClickPreviewWallButton);
		EventDelegate.Set(bp.onClickPreviewPowerUpButton, OnClickPreviewPowerUpButton);
		EventDelegate.Set(bp.onClickPreviewSPChargeButton, OnClickPreviewSPChargeButton);
		EventDelegate.Set(bp.onClickPreviewEndButton, OnClickPreviewEndButton);
		EventDelegate.Set(bp.onClickPreviewScoutCompleteButton, OnClickPreviewScoutCompleteButton);
		EventDelegate.Set(bp.onClickPreviewResumeButton, OnClickPreviewEndCancelButton);
		EventDelegate.Set(bp.onClickPreviewRetireButton, OnClickPreviewEndAcceptButton);
		EventDelegate.Set(bp.onClickAcceptNextSearch, OnClickAcceptNextSearch);
		EventDelegate.Set(bp.onClickPvpEscapeButton, onClickAcceptEscapePvP);
	}

	public void OnClickNextSearchButton()
	{
		Debug.Log("OnClickNextSearchButton");
		bp.ShowNextSearchWidnow();
	}

	public void OnClickScoutButton()
	{
		Debug.Log("OnClickScoutButton");
	}

	public void OnClickBattleCancelButton()
	{
		// 退却確認画面表示
		Debug.Log("OnClickBattleCancelButton");
		bp.ShowEscapePvPWindow();
	}

	public void OnClickPauseButton()
	{
		// The log shows the state after the toggle, since the value is negated before being
		// printed and then assigned.
		Debug.Log("OnClickPauseButton : " + !bp.isActiveMenu);
		bp.isActiveMenu = !bp.isActiveMenu;
	}

	public void OnClickResumeButton()
	{
		Debug.Log("OnClickResumeButton");
		bp.isActiveMenu = false;
	}

	public void OnClickEscapeButton()
	{
		Debug.Log("OnClickEscapeButton");
	}

	public void OnClickContinueButton()
	{
		Debug.Log("OnClickContinueButton");
	}

	public void OnClickGiveupButton()
	{
		Debug.Log("OnClickGiveupButton");
	}

	/// <summary>
	/// Skill index 0 is treated as the player's skill and every other index as a friend's, which
	/// picks the cut-in message.
	/// </summary>
	public void OnClickSkillButton()
	{
		Debug.Log("OnClickSkillButton | index to " + bp.selectedSkillIndex);
		var index = bp.selectedSkillIndex;
		var message = ((index == 0) ? "プレイヤーの必殺技！" : "フレンドの必殺技！");
		bp.StartSkillAnimation(index, message);
	}

	public void OnCompleteBattleStart()
	{
		Debug.Log("OnCompleteBattleStart");
	}

	public void OnCompleteNextBattle()
	{
		Debug.Log("OnCompleteNextBattle");
	}

	public void OnCompleteBossBattle()
	{
		Debug.Log("OnCompleteBossBattle");
	}

	public void OnCompleteFinalBattle()
	{
		Debug.Log("OnCompleteFinalBattle");
	}

	public void OnCompleteSkillCutIn()
	{
		// Resetting the fade of the slot that used the skill makes Update hide it and show it
		// again after the two-second delay.
		Debug.Log("OnCompleteSkillCutIn");

		bp.troopsSlots[bp.selectedSkillIndex].effectAlpha = 0.0f;
		bp.troopsSlots[bp.selectedSkillIndex].visibled = false;
	}

	public void OnCompleteWinLoseAnimation()
	{
		Debug.Log("OnCompleteWinLoseAnimation");
	}

	/// <summary>
	/// Maps the battle start slot to a scale-up amount, for example slot 2 gives 0.6. Indexes
	/// outside 0 to 5 leave scaleUpDegree as it was.
	/// </summary>
	public void OnValueChangeSelectedUnitIndex()
	{
		switch (bp.BattleStartSlotIndex)
		{
			case 0:
				bp.scaleUpDegree = 0.05f;
				break;
			case 1:
				bp.scaleUpDegree = 0.3f;
				break;
			case 2:
				bp.scaleUpDegree = 0.6f;
				break;
			case 3:
				bp.scaleUpDegree = 0.4f;
				break;
			case 4:
				bp.scaleUpDegree = 0.1f;
				break;
			case 5:
				bp.scaleUpDegree = 0.8f;
				break;
			default:
				break;
		}
	}

	public void OnClickRegisteredFriendOKButton()
	{
		Debug.Log("OnClickRegisteredFriendOKButton");
		bp.HideRegisteredFriendWindow();
	}

	public void OnClickRegisterFriendAcceptButton()
	{
		Debug.Log("OnClickRegisterFriendAcceptButton");
		// Accept and cancel both close the same window; neither changes any other state.
		bp.HideRegisterFriendWindow();
	}

	public void OnClickRegisterFriendCancelButton()
	{
		Debug.Log("OnClickRegisterFriendCancelButton");
		bp.HideRegisterFriendWindow();
	}

	public void OnCompleteResult()
	{
		Debug.Log("OnCompleteResult");
	}

	// Mock

	public void OnClickPartyChangeButton()
	{
		Debug.Log("パーティ変更押下");
	}

	/// <summary>
	/// Turns on scouting, plays the tactics animation and moves the footer to the PvP scout layout.
	/// OnClickScoutCompleteButton later moves it to PvP ready.
	/// </summary>
	public void OnClickTacticsAllButton()
	{
		Debug.Log("まとめて発動-確認押下");
		// まとめて発動
		bp.isActiveScouting = true;
		// 軍略アニメーション
		bp.StartTacticsAnimation("自軍強化＋SPチャージ");

		// フッターを変更
		bp.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_SCOUT;
	}

	/// <summary>
	/// Goes to the same scout layout as the combined button, but only turns on map scouting and
	/// plays no animation.
	/// </summary>
	public void OnClickTacticsScoutButton()
	{
		Debug.Log("偵察-確認押下");
		// 偵察
		bp.isActiveMapScouting = true;
		// フッターを変更
		bp.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_SCOUT;
	}

	public void OnClickTacticsPowerUpButton()
	{
		Debug.Log("自軍強化-確認押下");
		// 自軍強化
		bp.isActiveAdvantage = true;
		// 軍略アニメーション
		bp.StartTacticsAnimation("自軍強化");
	}

	public void OnClickTacticsSPChargeButton()
	{
		Debug.Log("SPチャージ-確認押下");
		// SPチャージ
		bp.isActiveCharge = true;
		// 軍略アニメーション
		bp.StartTacticsAnimation("SPチャージ");
	}

	public void OnClickScoutFirstLine()
	{
		Debug.Log("ライン１押下");
	}

	public void OnClickScoutSecondLine()
	{
		Debug.Log("ライン２押下");
	}

	public void OnClickScoutLastLine()
	{
		Debug.Log("最終ライン押下");
	}

	public void OnClickScoutCompleteButton()
	{
		Debug.Log("偵察、確認完了ボタン押下");
		// フッターを変更
		bp.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_READY;
	}

	/// <summary>
	/// Starts the preview flow, whose layout OnClickPreviewScoutCompleteButton later changes to
	/// preview ready.
	/// </summary>
	public void OnClickPreviewWallButton()
	{
		Debug.Log("城壁確認押下");
		// フッターを変更
		bp.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_SCOUT;
	}

	public void OnClickPreviewPowerUpButton()
	{
		Debug.Log("軍略テスト自軍強化押下");
		bp.StartTacticsAnimation("自軍強化");
	}

	public void OnClickPreviewSPChargeButton()
	{
		Debug.Log("軍略テストSPチャージ押下");
		bp.StartTacticsAnimation("SPチャージ");
	}

	public void OnClickPreviewEndButton()
	{
		Debug.Log("プレビューをやめる押下");
	}

	public void OnClickPreviewScoutCompleteButton()
	{
		Debug.Log("プレビュー城壁確認完了押下");
		// フッターを変更
		bp.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_READY;
	}

	/// <summary>
	/// Answering no to ending the preview only closes the menu; the preview layout stays as it is.
	/// </summary>
	public void OnClickPreviewEndCancelButton()
	{
		Debug.Log("プレビュー終了-いいえ");
		bp.isActiveMenu = false;
	}

	public void OnClickPreviewEndAcceptButton()
	{
		Debug.Log("プレビュー終了-はい");
	}

	public void OnClickAcceptNextSearch()
	{
		Debug.Log("PvP次の対戦相手へ - 次を探すボタン");
	}

	public void onClickAcceptEscapePvP()
	{
		Debug.Log("退却の確認 - 対戦をやめるボタン");
	}

}
