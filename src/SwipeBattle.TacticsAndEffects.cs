/*
 * Runs a battle scene's tactics purchases and switches, the preview and pause/escape buttons,
 * swipe and hit effects, team removal, enemy line display, the enemy-defeat cut-in queue, drop
 * rewards and the raid timer. The tactics switches are stored on GameDataHolder, so
 * GetTacticsMulPower and the SP gauges follow whatever the setters last wrote. Several paths
 * depend on queues that keep order: ShowDropItem appends to _dropItemData and DropAnimEnd takes
 * its head, CheckKillAnimation appends to KillAnimList and ShowKillAnimation drains it one cut-in
 * at a time, and ViewHitEffect defers emissions that UpdateHitEffectOrder fires when their delay
 * runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// Reports through the callback instead of a return value. The callback gets false at once when
	/// jewels run short. Otherwise the online path hands the callback to a coroutine that invokes
	/// it later, and the offline path deducts the price locally and calls back true at once.
	/// </summary>
	public void BuyTacticsAsync(int tacticsIndex, int price, Action<bool> a)
	{
		Share.SharePlayerData sharePlayerData = SharePlayerDB.Instance.GetPlayerData();
		if (sharePlayerData.IsLackJewel(price))
		{
			a.Invoke(obj: false);
			return;
		}
		// Goes online only when online processing is enabled and the stay process is not already
		// marked as online.
		if (TelretiaOnlineProc.IsEnabled() && !stayProc.enableOnline)
		{
			if (GUI_ServerCommunicate.Instance != null)
			{
				GUI_ServerCommunicate.Instance.isEnabledConnectAnim = true;
			}
			SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(TelretiaOnlineProc.BuyStrategy(tacticsIndex, a));
		}
		else
		{
			// Offline purchase: the price is taken straight from the local jewel count. For
			// example, 50 jewels and a price of 30 leave 20.
			sharePlayerData.SetJewel(sharePlayerData.Jewel - price);
			a.Invoke(obj: true);
		}
	}

	/// <summary>
	/// Acts only when the flag actually changes. Status-up icons are added only on the switch to
	/// enabled. The loop bounds come from mSpecialAttackGauge while it indexes
	/// PlayerGeneralDataList, so that list must have at least as many entries.
	/// </summary>
	private void SetEnableTacticsPowerUp(bool enableTactics)
	{
		GameDataHolder instance = GameDataHolder.Instance;
		if (instance.enableTacticsPowerUp != enableTactics)
		{
			if (enableTactics)
			{
				for (int i = 0; i < mSpecialAttackGauge.Length; i++)
				{
					if (PlayerGeneralDataList[i].backPortraitObj != null)
					{
						AddSkillStatusIcon(i, Share.SKILL_STATUS_ICON_TYPE.UP, 1000f);
					}
				}
			}
			instance.enableTacticsPowerUp = enableTactics;
		}
	}

	/// <summary>
	/// Returns 1 while the power-up is off, so a caller can always multiply by the result and get
	/// no change in that case.
	/// </summary>
	public float GetTacticsMulPower()
	{
		if (GameDataHolder.Instance.enableTacticsPowerUp)
		{
			return TacticsMulPower;
		}
		return 1f;
	}

	/// <summary>
	/// The flag is always stored. Gauges are touched only when sp is true: each player with an SP
	/// portrait gets a full gauge and its recast count set to the special attack's consume count.
	/// Turning sp off leaves the gauges as they are.
	/// </summary>
	private void SetEnableSPCharge(bool sp)
	{
		GameDataHolder.Instance.enableTacticsSPCharge = sp;
		for (int i = 0; i < PlayerGeneralDataList.Count; i++)
		{
			if (!(PlayerGeneralDataList[i].spPortraitObj != null) || !sp)
			{
				continue;
			}
			int special_attack_recast = PlayerGeneralDataList[i].SpecialAttack.Info.consumeCount;
			mSpecialAttackGauge[i].rate = 1f;
			mSpecialAttackGauge[i].enable = true;
			SetSpecialAttackRecastCount(i, special_attack_recast);
		}
	}

	public void OnClickPreviewWallButton()
	{
		StartScout();
	}

	public void OnClickPreviewPowerUpButton()
	{
		swipeUI.StartTacticsAnimation("自軍強化");
		StartCoroutine("PowerUpTacticsAnimProc", 1.6f);
	}

	public void OnClickPreviewSPChargeButton()
	{
		swipeUI.StartTacticsAnimation("SPチャージ");
		StartCoroutine("SPChargeTacticsAnimProc", 1.6f);
	}

	/// <summary>
	/// Leaves the preview, clearing the run and pause flags before the scene change coroutine
	/// starts after 0.3 seconds.
	/// </summary>
	public void OnClickPreviewEndButton()
	{
		swipeUI.is_preview_run = false;
		swipeUI.is_preview_run_pause = false;
		StartCoroutine("ChangeSceneToCity", 0.3f);
	}

	public void OnClickPreviewScoutCompleteButton()
	{
		EndScout();
	}

	/// <summary>
	/// On the preview result screen, clears both tactics flags and reloads the battle scene in a
	/// loading state. Otherwise it behaves as the pause window's resume button. Either way the
	/// resume prompt is disabled.
	/// </summary>
	public void OnClickPreviewEndCancelButton()
	{
		if (GetGameStat() == GameStat.PreviewResult)
		{
			GameDataHolder instance = GameDataHolder.Instance;
			instance.enableTacticsPowerUp = false;
			instance.enableTacticsSPCharge = false;
			SetEnableTacticsPowerUp(enableTactics: false);
			stayProc.ChangeScene(TelretiaStayProc.SceneType.Battle, 0, null);
			GameSet(GameStat.WaitLoading);
		}
		else
		{
			OnPauseWindowResumeButton();
		}
		swipeUI.is_resume_enable = false;
	}

	public void OnClickPreviewEndAcceptButton()
	{
		swipeUI.is_preview_run = false;
		swipeUI.is_resume_enable = false;
		swipeUI.is_preview_run_pause = false;
		StartCoroutine("ChangeSceneToCity", 0.3f);
	}

	public void OnCompleteBattleStart()
	{
	}

	public void OnCompleteNextBattle()
	{
	}

	public void OnCompleteBossBattle()
	{
	}

	public void OnCompleteFinalBattle()
	{
	}

	/// <summary>
	/// Keeps one visible swipe marker in _swipeEffectPtr. It points at either the cached normal
	/// effect or the cached "impossible" effect, and each is instantiated only once and then
	/// reused. The object name "impossible_Effect" is how the current kind is recognised. When the
	/// requested kind differs from the shown one, the shown one disappears and the other appears.
	/// Calling with both enable and is_imp_sp false hides the marker.
	/// </summary>
	private void UpdateSwipeEffect(bool enable, Vector3 vActivatePos, bool is_imp_sp = false)
	{
		if (enable || is_imp_sp)
		{
			if (_swipeEffectPtr != null)
			{
				if (is_imp_sp && _swipeEffectPtr.name != "impossible_Effect")
				{
					_swipeEffectPtr.GetComponent<SwipeEffect>().Disappear();
					_swipeEffectPtr = null;
				}
				else if (!is_imp_sp && _swipeEffectPtr.name == "impossible_Effect")
				{
					_swipeEffectPtr.GetComponent<SwipeEffect>().Disappear();
					_swipeEffectPtr = null;
				}
			}
			if (_swipeEffectPtr == null)
			{
				if (!is_imp_sp)
				{
					if (_swipeEffect == null)
					{
						_swipeEffect = (UnityEngine.Object.Instantiate(SwipeEffect, vActivatePos, Quaternion.identity) as GameObject);
					}
					_swipeEffectPtr = _swipeEffect;
				}
				else
				{
					if (_swipeImpossibleEffect == null)
					{
						_swipeImpossibleEffect = (UnityEngine.Object.Instantiate(impossibleSpawnSwipeEffect, vActivatePos, Quaternion.identity) as GameObject);
					}
					_swipeEffectPtr = _swipeImpossibleEffect;
					_swipeEffectPtr.name = "impossible_Effect";
				}
				_swipeEffectPtr.transform.position = vActivatePos;
				_swipeEffectPtr.GetComponent<SwipeEffect>().Appear();
			}
			if (_swipeEffectPtr != null)
			{
				_swipeEffectPtr.transform.position = vActivatePos;
			}
		}
		else if (_swipeEffectPtr != null)
		{
			_swipeEffectPtr.GetComponent<SwipeEffect>().Disappear();
			_swipeEffectPtr = null;
		}
	}

	private void UpdateSwipeChargeEffect(bool enable, Vector3 vActivatePos)
	{
		if (enable)
		{
			GameObject[] array = null;
			// A new pair of charge effects is instantiated while _isEnableEffectCharge is true or
			// none exist. Otherwise the last pair in the list is moved. Disabling sets that flag
			// to true, and nothing here sets it back.
			if (_isEnableEffectCharge || _SwipeEffectCharge.Count == 0)
			{
				array = new GameObject[2];
				for (int i = 0; i < array.Length; i++)
				{
					// The SwipeEffect default is never used, because the array holds exactly two
					// slots and both switch cases replace it.
					GameObject original = SwipeEffect;
					switch (i)
					{
					case 0:
						original = SwipeCharge01_01Effect;
						break;
					case 1:
						original = SwipeCharge01_02Effect;
						break;
					}
					array[i] = (UnityEngine.Object.Instantiate(original, vActivatePos, Quaternion.identity) as GameObject);
				}
				_SwipeEffectCharge.Add(array);
			}
			else
			{
				array = _SwipeEffectCharge[_SwipeEffectCharge.Count - 1];
			}
			GameObject[] array2 = array;
			foreach (GameObject gameObject in array2)
			{
				gameObject.transform.position = vActivatePos;
			}
		}
		else
		{
			// Before each charge object destroys itself, the lifetime of every live particle is
			// set to zero, so no particles linger on screen.
			_isEnableEffectCharge = true;
			foreach (GameObject[] item in _SwipeEffectCharge)
			{
				GameObject[] array3 = item;
				foreach (GameObject gameObject2 in array3)
				{
					ParticleSystem particleSystem = gameObject2.GetComponentInChildren<ParticleSystem>();
					ParticleSystem.Particle[] array4 = new ParticleSystem.Particle[particleSystem.particleCount];
					int particles = particleSystem.GetParticles(array4);
					for (int k = 0; k < particles; k++)
					{
						array4[k].lifetime = 0f;
					}
					particleSystem.SetParticles(array4, particles);
					gameObject2.GetComponent<SwipeEffect>().SelfDestroy();
				}
			}
			_SwipeEffectCharge.Clear();
		}
	}

	/// <summary>
	/// Shows only the element at index no - 1 in every charge pair and shrinks the others to zero
	/// scale. For example, a colour value of 2 shows element 1. A value of 0 matches no index and
	/// hides both.
	/// </summary>
	private void SetVisibleSwipeChargeEffect(GameData.CHARGE_COLOR_TYPE no)
	{
		foreach (GameObject[] item in _SwipeEffectCharge)
		{
			for (int i = 0; i < item.Length; i++)
			{
				if (i == (int)(no - 1))
				{
					item[i].transform.localScale = new Vector3(1f, 1f, 1f);
				}
				else
				{
					item[i].transform.localScale = new Vector3(0f, 0f, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Enters Pause only if not already paused, and leaves it only if paused, so repeated calls do
	/// not overwrite m_prevGameStat's restore target.
	/// </summary>
	public void SetPause(bool b)
	{
		if (b && m_GameStat != GameStat.Pause)
		{
			GameSet(GameStat.Pause);
		}
		else if (!b && m_GameStat == GameStat.Pause)
		{
			GameSet(m_prevGameStat);
		}
	}

	public void CheckRemoveAllTarget(UnitBase obj)
	{
		List<UnitBase> unitList = GetUnitList();
		foreach (UnitBase item in unitList)
		{
			item.CheckRemoveTarget(obj);
		}
	}

	/// <summary>
	/// Detaches the unit from every targeter, the unit list, enemy troop tracking and special
	/// attack particles before it is freed. With pre-instanced objects (and is_check_miss false), a
	/// matching pooled entry is returned to the pool instead of destroyed: it is marked unused,
	/// moved to y = 100000, and its renderers, collider and members are switched off.
	/// battleTeamCount drops by one on every call.
	/// </summary>
	public void DestroyTeam(UnitBase obj, bool is_check_miss = false)
	{
		CheckRemoveAllTarget(obj);
		mUnitList.Remove(obj);
		RemoveEnemyTroopsUnit(obj);
		CheckSortieLimit();
		DeleteAllSpecialAttackParticle(obj.gameObject);
		WaveManager enableWaveManager = GetEnableWaveManager();
		if ((bool)enableWaveManager)
		{
			enableWaveManager.DestructionEndCheck();
		}
		bool flag = false;
		if (isUsePreInstancedObject && !is_check_miss)
		{
			SwipeTeam swipeTeam = obj as SwipeTeam;
			swipeTeam.DeleteChargeParticle();
			swipeTeam.DestroyHPGauge();
			if (swipeTeam.isBoss)
			{
				swipeTeam.ResetMiddleBossTransforms();
			}
			if (swipeTeam.PlayerNumber == 0)
			{
				aliveAllyUnitCount--;
			}
			List<PreInstancedObject> preInstanedObjectList = GetPreInstanedObjectList(swipeTeam.originalId, swipeTeam.PlayerNumber);
			if (preInstanedObjectList != null)
			{
				for (int i = 0; i < preInstanedObjectList.Count; i++)
				{
					if (!(preInstanedObjectList[i].obj == obj.gameObject))
					{
						continue;
					}
					// The entry is taken out, changed, and written back so the cleared isUsed flag
					// stays in the list.
					PreInstancedObject value = preInstanedObjectList[i];
					value.isUsed = false;
					preInstanedObjectList[i] = value;
					obj.transform.position = new Vector3(0f, 100000f, 0f);
					SkinnedMeshRenderer[] componentsInChildren = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
					for (int j = 0; j < componentsInChildren.Length; j++)
					{
						componentsInChildren[j].enabled = false;
					}
					MeshRenderer[] componentsInChildren2 = obj.GetComponentsInChildren<MeshRenderer>();
					for (int k = 0; k < componentsInChildren2.Length; k++)
					{
						componentsInChildren2[k].enabled = false;
					}
					obj.GetComponent<SphereCollider>().enabled = false;
					swipeTeam.MemberSetEnabled(is_enable: false);
					flag = true;
					break;
				}
			}
		}
		// The GameObject is destroyed only when it was not found in a pool, or when pooling was
		// skipped.
		if (!flag)
		{
			UnityEngine.Object.Destroy(obj.gameObject);
		}
		battleTeamCount--;
	}

	/// <summary>
	/// Gathers the teams first because DestroyTeam removes from mUnitList, and removing from a list
	/// while a foreach runs over it throws.
	/// </summary>
	public void DestroyTeamAll()
	{
		List<UnitBase> list = new List<UnitBase>();
		foreach (UnitBase unit in mUnitList)
		{
			SwipeTeam component = unit.GetComponent<SwipeTeam>();
			if ((bool)component)
			{
				component.TeamDisactivated();
				list.Add(unit);
			}
		}
		while (list.Count > 0)
		{
			DestroyTeam(list[0]);
			list.RemoveAt(0);
		}
		UpdateSwipeEffect(enable: false, Vector3.zero);
		UpdateSwipeChargeEffect(enable: false, Vector3.zero);
	}

	/// <summary>
	/// Only non-confused enemy units (PlayerNumber 1) count. A cut-in is queued when the unit's
	/// removal leaves its troop list empty. Playback starts here only if this is the only queued
	/// entry and time is running. Otherwise the running chain, or the pause window's resume, picks
	/// it up.
	/// </summary>
	public void CheckKillAnimation(UnitBase team)
	{
		if (team == null || team.PlayerNumber != 1 || team.IsConfused())
		{
			return;
		}
		if (RemoveEnemyTroopsUnit(team) && mEnemyTroops[team.PlayerEntryIndex].Count == 0)
		{
			if (OptionData.GetBattleStaging(OptionData.STAGING_TYPE.DEFEAT))
			{
				KillAnimList.Add(new KillAnimData(CurrentWaveNo, team.PlayerEntryIndex));
				if (KillAnimList.Count == 1 && IsTimeProgress())
				{
					StartKillAnimation();
				}
			}
			if (OptionData.GetBattleStaging(OptionData.STAGING_TYPE.LINE))
			{
				swipeUI.SetLineState(team.PlayerEntryIndex, GUI_BattleB_LineInfoItem.LINE_INFO_STATE.DEATH);
			}
		}
	}

	/// <summary>
	/// Plays the head of KillAnimList. The finish callback removes that entry and plays the next,
	/// so cut-ins run strictly one after another. The wave number is 1-based, hence the - 1 when
	/// indexing PvPEnemyParameters.
	/// </summary>
	private void ShowKillAnimation()
	{
		if (KillAnimList.Count == 0)
		{
			return;
		}
		KillAnimData killAnimData = KillAnimList[0];
		Share.TroopsData param = PvPEnemyParameters[killAnimData._enemyWaveCount - 1].Troops[killAnimData._troopsNo];
		Share.TroopsData troops = ChangeTutorialGUITroops(param);
		swipeUI.ShowKillAnimation(troops, delegate
		{
			KillAnimList.RemoveAt(0);
			if (KillAnimList.Count > 0)
			{
				ShowKillAnimation();
			}
			else if ((UnityEngine.Object)stayProc != (UnityEngine.Object)null && stayProc.isTroopsCutInBGMFade)
			{
				GameSet(GameStat.Battle);
			}
		});
	}

	private void StartKillAnimation()
	{
		if ((UnityEngine.Object)stayProc != (UnityEngine.Object)null && stayProc.isTroopsCutInBGMFade)
		{
			GameSet(GameStat.TroopsCutIn);
		}
		ShowKillAnimation();
	}

	/// <summary>
	/// PvP only. Each of the five lines is shown only if that slot has troops and line staging is
	/// on. A forced-scout tutorial reveals lines as FOUND at once, and otherwise they start as
	/// UNSURE.
	/// </summary>
	public void SetLineTroopsData(int _totalWave)
	{
		if (!IsPvP())
		{
			return;
		}
		for (int i = 0; i < 5; i++)
		{
			Share.TroopsData troopsData = PvPEnemyParameters[_totalWave - 1].Troops[i];
			if (troopsData != null && OptionData.GetBattleStaging(OptionData.STAGING_TYPE.LINE))
			{
				m_battle_properties.SetLineVisible(i, true);
				swipeUI.SetLineTroopsData(i, ChangeTutorialGUITroops(troopsData));
				if (_TutorialIsForceScout)
				{
					swipeUI.SetLineState(i, GUI_BattleB_LineInfoItem.LINE_INFO_STATE.FOUND);
				}
				else
				{
					swipeUI.SetLineState(i, GUI_BattleB_LineInfoItem.LINE_INFO_STATE.UNSURE);
				}
			}
			else
			{
				m_battle_properties.SetLineVisible(i, false);
			}
		}
	}

	/// <summary>
	/// A line still UNSURE switches to FOUND on its first damage animation.
	/// </summary>
	public void AnimLineDamage(UnitBase team)
	{
		if (!team.IsConfused() && IsPvP() && team.PlayerNumber == 1 && OptionData.GetBattleStaging(OptionData.STAGING_TYPE.LINE))
		{
			swipeUI.AnimLineDamage(team.PlayerEntryIndex);
			if (swipeUI.GetLineState(team.PlayerEntryIndex) == GUI_BattleB_LineInfoItem.LINE_INFO_STATE.UNSURE)
			{
				swipeUI.SetLineState(team.PlayerEntryIndex, GUI_BattleB_LineInfoItem.LINE_INFO_STATE.FOUND);
			}
		}
	}

	/// <summary>
	/// Leaves troops unchanged without a tutorial or for numbers not listed. Listed numbers map to
	/// another troops number, and a fresh record is built from it with its base level and with the
	/// original's disc data and weapon. For example, 900003 maps to 4.
	/// </summary>
	private Share.TroopsData ChangeTutorialGUITroops(Share.TroopsData troops)
	{
		if (troops == null || (UnityEngine.Object)tutorial == (UnityEngine.Object)null)
		{
			return troops;
		}
		int num = 0;
		switch (troops.TroopsNo)
		{
		case 900000:
			num = 1;
			break;
		case 900001:
			num = 2;
			break;
		case 900002:
			num = 3;
			break;
		case 900003:
			num = 4;
			break;
		case 900004:
			num = 5;
			break;
		case 900005:
			num = 2;
			break;
		case 900006:
			num = 1;
			break;
		case 900007:
			num = 15;
			break;
		case 900011:
			num = 1;
			break;
		case 900012:
			num = 2;
			break;
		case 900013:
			num = 3;
			break;
		case 900014:
			num = 4;
			break;
		case 900015:
			num = 5;
			break;
		case 900016:
			num = 11;
			break;
		case 900017:
			num = 12;
			break;
		case 900018:
			num = 13;
			break;
		case 900019:
			num = 14;
			break;
		case 900020:
			num = 15;
			break;
		case 900021:
			num = 2;
			break;
		case 900022:
			num = 5;
			break;
		}
		if (num != 0)
		{
			Share.TroopsData troopsData = new Share.TroopsData(ShareTroopsDB.instance.GetTroopsInfoByNo(num));
			troopsData.BasicLv = troopsData.base_lv;
			troopsData.DiscCount = troops.DiscCount;
			troopsData.DiscList = troops.DiscList;
			if (troops.WeaponPara != null)
			{
				troopsData.EquipWeapon(troops.WeaponPara.NoWeapon);
			}
			return troopsData;
		}
		return troops;
	}

	/// <summary>
	/// The icon follows a fixed order of precedence: materials, then weapons, then troops, then
	/// jewels, then tickets, with gold when none of these apply. UR troops get their own icon,
	/// whereas UR weapons and materials share the SR one. A ticket's icon number is passed only
	/// when its info is found, and -1 is passed otherwise.
	/// </summary>
	public void ShowDropItem(Share.DropItemData data, Vector3 screenPos, UnitBase team)
	{
		if (data == null)
		{
			return;
		}
		Share.DROP_ITEM dROP_ITEM = Share.DROP_ITEM.GOLD;
		int grow_image_resource_no = -1;
		if (data.ExistDropWeaponMaterial || data.ExistDropEvolutionMaterial)
		{
			switch (data.DropRarity)
			{
			case Share.RARITY.SR:
			case Share.RARITY.UR:
				dROP_ITEM = Share.DROP_ITEM.MATERIAL_GORL;
				break;
			case Share.RARITY.R:
				dROP_ITEM = Share.DROP_ITEM.MATERIAL_SILVER;
				break;
			case Share.RARITY.N:
			case Share.RARITY.HN:
				dROP_ITEM = Share.DROP_ITEM.MATERIAL_NORMAL;
				break;
			}
		}
		else if (data.ExistDropWeapon)
		{
			switch (data.DropRarity)
			{
			case Share.RARITY.SR:
			case Share.RARITY.UR:
				dROP_ITEM = Share.DROP_ITEM.WEAPON_GOLD;
				break;
			case Share.RARITY.R:
				dROP_ITEM = Share.DROP_ITEM.WEAPON_SILVER;
				break;
			case Share.RARITY.N:
			case Share.RARITY.HN:
				dROP_ITEM = Share.DROP_ITEM.WEAPON_NOAMAL;
				break;
			}
		}
		else if (data.ExistDropTroops)
		{
			switch (data.DropRarity)
			{
			case Share.RARITY.UR:
				dROP_ITEM = Share.DROP_ITEM.TROOPS_RAINBOW;
				break;
			case Share.RARITY.SR:
				dROP_ITEM = Share.DROP_ITEM.TROOPS_GOLD;
				break;
			case Share.RARITY.R:
				dROP_ITEM = Share.DROP_ITEM.TROOPS_SILVER;
				break;
			case Share.RARITY.N:
			case Share.RARITY.HN:
				dROP_ITEM = Share.DROP_ITEM.TROOPS_NORMAL;
				break;
			}
		}
		else if (data.isJewel)
		{
			dROP_ITEM = Share.DROP_ITEM.CRYSTAL;
		}
		else if (data.ExistDropTicket)
		{
			dROP_ITEM = Share.DROP_ITEM.TICKET;
			Share.TicketInformation ticketInfoByNo = ShareItemDB.Instance.GetTicketInfoByNo(data.DropTicketNo);
			if (ticketInfoByNo != null)
			{
				grow_image_resource_no = ticketInfoByNo.IconNo;
			}
		}
		if ((UnityEngine.Object)swipeUI != (UnityEngine.Object)null)
		{
			GUI_BattleB_DropItem gUI_BattleB_DropItem = swipeUI.AddDropItemPopup(dROP_ITEM, screenPos, DropAnimEnd, grow_image_resource_no);
			// Data is appended in the same order that popups are added, because DropAnimEnd always
			// consumes the head of this list.
			_dropItemData.Add(data);
			if ((UnityEngine.Object)tutorial != (UnityEngine.Object)null)
			{
				tutorial.StartCheck_ItemDrop(gUI_BattleB_DropItem, team);
			}
		}
	}

	/// <summary>
	/// Credits the oldest pending drop. Gold is DropGold times goldRate, times the quest bonus when
	/// a gold bonus is active, truncated to an int. For example, 150 × 2 × 1.5 gives 450. Drops
	/// without gold count as one item.
	/// </summary>
	private void DropAnimEnd()
	{
		if (_dropItemData[0].DropGold > 0)
		{
			float num = (float)_dropItemData[0].DropGold * goldRate;
			if (GameDataHolder.Instance.QuestBonusDataCache != null && GameDataHolder.Instance.QuestBonusDataCache.BonusType == Share.QUEST_BONUS_TYPE.GET_GOLD)
			{
				num *= GameDataHolder.Instance.QuestBonusDataCache.Value;
			}
			m_battle_properties.questRewardGold += (int)num;
		}
		else
		{
			m_battle_properties.questRewardItem++;
		}
		GameDataHolder.Instance.AddDropItemDataList(_dropItemData[0]);
		_dropItemData.RemoveAt(0);
	}

	/// <summary>
	/// The emitter's own y is subtracted from the position. With viewTime &gt; 0 the emission is
	/// queued, and the count field holds the emitter index.
	/// </summary>
	public void ViewHitEffect(Vector3 vPos, float viewTime = 0f, int emitNo = 0)
	{
		vPos.y -= HitEffect[emitNo].transform.position.y;
		if (viewTime > 0f)
		{
			HitEffectList item = default(HitEffectList);
			item.position = vPos;
			item.seconds = viewTime;
			item.count = emitNo;
			m_HitEffectLists.Add(item);
		}
		else
		{
			HitEffect[emitNo].Emit(vPos, Vector3.zero, HitEffect[emitNo].startSize, HitEffect[emitNo].startLifetime, HitEffect[emitNo].startColor);
		}
	}

	private void UpdateHitEffectOrder()
	{
		// Walks backwards so RemoveAt does not skip the next entry. Entries still waiting are
		// written back so their reduced timer is kept.
		for (int num = m_HitEffectLists.Count - 1; num >= 0; num--)
		{
			HitEffectList value = m_HitEffectLists[num];
			value.seconds -= Time.deltaTime;
			if (value.seconds <= 0f)
			{
				HitEffect[value.count].Emit(value.position, Vector3.zero, HitEffect[value.count].startSize, HitEffect[value.count].startLifetime, HitEffect[value.count].startColor);
				m_HitEffectLists.RemoveAt(num);
			}
			else
			{
				m_HitEffectLists[num] = value;
			}
		}
	}

	/// <summary>
	/// Ignored while the escape window is waiting. In PvP, unless a menu transition is reserved,
	/// debug is on or a tutorial runs, the escape window opens instead of a pause. Otherwise the
	/// call toggles pause, and BGM is paused or resumed separately only while _slowTime is above
	/// zero.
	/// </summary>
	public void OnPauseButton()
	{
		if (_escapeWindowWait)
		{
			return;
		}
		if (IsPvP() && !_reservedMenuTransition && !m_StayProc.isDebug && (UnityEngine.Object)tutorial == (UnityEngine.Object)null)
		{
			if (!swipeUI.IsEscapePvPWindowVisible())
			{
				swipeUI.ShowEscapePvPWindow();
			}
		}
		else if (m_GameStat != GameStat.Pause)
		{
			GameSet(GameStat.Pause);
			// A pause raised by the application opens the window without its sound. The flag is then
			// cleared, so only one pause is silent.
			m_battle_properties.ShowPauseWindow(true, !_isApplicationPaused);
			_isApplicationPaused = false;
			GUIPause();
			SingletonMonoBehaviour<SoundPlayer>.instance.Pause();
			if (_slowTime > 0)
			{
				SingletonMonoBehaviour<SoundPlayer>.instance.PauseBGM();
			}
			CameraShakePause(pause: true);
			if ((UnityEngine.Object)tutorial != (UnityEngine.Object)null)
			{
				tutorial.SetPause(true);
			}
		}
		else
		{
			SetButtonActive(true);
			swipeUI.is_resume_enable = false;
			GameSet(m_prevGameStat);
			GUIResume();
			SingletonMonoBehaviour<SoundPlayer>.instance.Resume();
			if (_slowTime > 0)
			{
				SingletonMonoBehaviour<SoundPlayer>.instance.ResumeBGM();
			}
			CameraShakePause(pause: false);
			if ((UnityEngine.Object)tutorial != (UnityEngine.Object)null)
			{
				tutorial.SetPause(false);
			}
		}
	}

	/// <summary>
	/// Flags the pause as application-raised and sends OnClick to the GameObject it reaches, which
	/// leads to OnPauseButton opening the window without sound.
	/// </summary>
	public void SetApplicationPaused(bool flg)
	{
		GameObject gameObject = SingletonMonoBehaviour<GUI_BattleB_Properties>.instance.directRef.ࡆ.gameObject;
		if (gameObject != null)
		{
			_isApplicationPaused = true;
			gameObject.SendMessage("OnClick");
		}
	}

	/// <summary>
	/// Setting _escapeWindowWait makes OnPauseButton ignore input until the escape or close button
	/// clears it. The terrain collider is off meanwhile.
	/// </summary>
	public void OnPauseWindowEscapeButton()
	{
		swipeUI.is_resume_enable = false;
		swipeUI.escape_window = true;
		terrainCollider.enabled = false;
		_escapeWindowWait = true;
	}

	/// <summary>
	/// Restores the state saved before the pause, and restarts any kill cut-ins that were queued
	/// while time was stopped.
	/// </summary>
	public void OnPauseWindowResumeButton()
	{
		terrainCollider.enabled = true;
		SetButtonActive(true);
		GameSet(m_prevGameStat);
		swipeUI.is_resume_enable = false;
		GUIResume();
		SingletonMonoBehaviour<SoundPlayer>.instance.Resume();
		if (_slowTime > 0)
		{
			SingletonMonoBehaviour<SoundPlayer>.instance.ResumeBGM();
		}
		if ((UnityEngine.Object)tutorial != (UnityEngine.Object)null)
		{
			tutorial.SetPause(false);
		}
		if (KillAnimList.Count > 0)
		{
			StartKillAnimation();
		}
	}

	/// <summary>
	/// Does nothing once the battle has ended. Otherwise the battle ends as an escape, with end
	/// parameter 3 in PvP and 1 in every other mode.
	/// </summary>
	public void OnEscapeWindowEscapeButton()
	{
		swipeUI.escape_window = false;
		_escapeWindowWait = false;
		if (!IsBattleEnded())
		{
			_isTimeUp = true;
			GameSet(GameStat.Escape);
			if (IsPvP())
			{
				BattleEndSetEndParam(3);
			}
			else if (IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID)
			{
				BattleEndSetEndParam(1);
			}
			else
			{
				BattleEndSetEndParam(1);
			}
		}
	}

	public void OnEscapeWindowCloseButton()
	{
		swipeUI.escape_window = false;
		swipeUI.is_resume_enable = true;
		_escapeWindowWait = false;
		terrainCollider.enabled = true;
	}

	public void OnClickSoldierButton()
	{
		if (isPlayerEditing)
		{
			ChangeSortieSplit();
		}
	}

	/// <summary>
	/// Considers only living soldiers of the given player number. Distances are squared. For
	/// example, (0,0,0) to (3,y,4) is 25. nearestDist is that squared value. A unit 1000 or more
	/// apart on the ground plane (a squared distance of 1000000 or more) is never chosen, which
	/// yields null and 1000000.
	/// </summary>
	public UnitBase GetNearestTeam(Vector3 pos, int enemyNumber, out float nearestDist)
	{
		int findPlayerNo = enemyNumber;
		List<UnitBase> list = GetUnitList((UnitBase l) => l.IsSoldier() && !l.IsDead() && l.PlayerNumber == findPlayerNo);
		nearestDist = 1000000f;
		if (list.Count > 0)
		{
			float num = 1000000f;
			int num2 = -1;
			for (int i = 0; i < list.Count; i++)
			{
				float num3 = CalcDist2D(pos, list[i].transform.position);
				if (num3 < num)
				{
					num2 = i;
					num = num3;
				}
			}
			if (num2 != -1)
			{
				nearestDist = num;
				return list[num2];
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike GetNearestTeam, any soldier on any side qualifies, dead ones included.
	/// </summary>
	public UnitBase GetFarTeam(Vector3 pos)
	{
		List<UnitBase> list = GetUnitList((UnitBase obj) => obj.IsSoldier());
		if (list.Count > 0)
		{
			float num = -1000000f;
			int num2 = -1;
			for (int i = 0; i < list.Count; i++)
			{
				float num3 = CalcDist2D(pos, list[i].transform.position);
				if (num3 > num)
				{
					num2 = i;
					num = num3;
				}
			}
			if (num2 != -1)
			{
				return list[num2];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the squared XZ distance with the height ignored. This is cheap, and it orders
	/// distances the same way the real distance would.
	/// </summary>
	public float CalcDist2D(Vector3 player, Vector3 target)
	{
		float num = target.x - player.x;
		float num2 = target.z - player.z;
		return num * num + num2 * num2;
	}

	public void ViewRopeBreakEffect(Vector3 vPos)
	{
		vPos.y += 0.5f;
		RopeBreakEffect.Emit(vPos, Vector3.zero, RopeBreakEffect.startSize, RopeBreakEffect.startLifetime, RopeBreakEffect.startColor);
	}

	public GameObject ViewRopeShotEffect(Vector3 pos, Quaternion angle)
	{
		return UnityEngine.Object.Instantiate(RopeShotEffect, pos, angle) as GameObject;
	}

	public GameObject SpawnStripTeam(Vector3 pos, int playerNo = 0)
	{
		return CreateTeam(0, false, PlayerGeneralDataList[playerNo], pos);
	}

	public void SetLockTeamControl(bool is_lock)
	{
		_isLockTeamControl = is_lock;
	}

	public bool IsLockTeamControl()
	{
		return _isLockTeamControl;
	}

	public float GetTimeRemain()
	{
		return (float)remainTime;
	}

	/// <summary>
	/// Elapsed time truncated to whole milliseconds. For example, a limit of 180 with 60.12345
	/// remaining gives 119876 ms, which is 119.876.
	/// </summary>
	private double GetRaidTime()
	{
		int num = (int)((TimeLimit - remainTime) * 1000.0);
		return (double)num / 1000.0;
	}

	public void UpdateRaidTime()
	{
		if (IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.NORMAL)
		{
			double num = GetRaidTime();
			if (num > 0.0 && !IsBattleEnded())
			{
				// Adds the frame count modulo 10 as thousandths while the timer runs. For example,
				// frame 1237 adds 0.007, so 119.876 is shown as "119.883".
				num += Time.renderedFrameCount % 10 * 0.001;
			}
			string text = num.ToString("F3");
			swipeUI.UpdateRaidTime(text);
		}
	}
}
