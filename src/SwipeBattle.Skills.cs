/*
 * Runs the timed side of battle skills: special attacks, charge skills and passive offense skills.
 * UpdateSpecialAttackEffect goes through the running special attacks each frame. When an attack's
 * time runs out, it finds that attack's targets again with GetSpecialAttackTargetList and undoes
 * each effect. It then refills that general's gauge from the recast count. Status icons are kept
 * per general and rotated once a second into the gauge's qle field. A charge skill follows
 * StartCharge, then UpdateCharge every frame, then EndCharge. CheckPassiveSkill merges the passive
 * effects of every general into ࢳ and then adds them onto the shared battle totals.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// Coroutine that lowers heg to zero in proportion to the distance left, at 10 units per second
	/// of game time. Example: distance 50 and heg 200 take 5 seconds; after 2 seconds distance is
	/// 30, so heg = 200 * 30 / 50 = 120.
	/// </summary>
	private IEnumerator StartPopulationRecoveryEffect(float distance)
	{
		print("●StartPopulationRecoveryEffect:distance" + distance);
		print("●StartPopulationRecoveryEffect:this.populationRecoverySortieBoostMeter" + heg);
		// The starting meter and distance are saved so that each frame's value is worked out from
		// the start. Repeated multiplication would add up rounding errors.
		float savePopulationRecoverySortieBoostMeter2 = heg;
		float saveDistance = distance;
		while (distance > 0f)
		{
			if (IsTimeProgress())
			{
				distance -= 10f * Time.deltaTime;
			}
			// Clamping stops the last frame from pushing heg below zero, and it makes the loop
			// stop after that frame.
			if (distance < 0f)
			{
				distance = 0f;
			}
			heg = savePopulationRecoverySortieBoostMeter2 * (distance / saveDistance);
			print("●timesave = " + savePopulationRecoverySortieBoostMeter2 + ",saveDistance" + saveDistance + "distance" + distance + "TollerPopulation" + (int)heg);
			yield return null;
		}
	}

	/// <summary>
	/// Works out the units that one general's special-attack effect applies to, by the effect's
	/// Target. Kings are always excluded. The NEAR_KING targets keep at most one unit, and an
	/// unknown Target gives an empty list.
	/// </summary>
	private List<UnitBase> GetSpecialAttackTargetList(int pIndex, GameData.SpecialAttackEffectParameter effectParam)
	{
		List<UnitBase> list = new List<UnitBase>();
		if (effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.ALL || effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.PLAYER_ALL || effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.ENEMY_ALL)
		{
			// The side filter becomes PLAYER, ENEMY or ALL. Units must be inside the general's
			// sortie area, except that a FAR-range general reaches every active unit on that side.
			list = GetUnitList((UnitBase p) => p.IsActive() && p.IsKind((effectParam.Target != GameData.SPECIAL_ATTACK_TARGET.ALL) ? ((effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.PLAYER_ALL) ? Share.TARGET_TYPE.PLAYER : Share.TARGET_TYPE.ENEMY) : Share.TARGET_TYPE.ALL) && !p.IsKing() && (p.IsInSortieArea(PlayerGeneralDataList[pIndex].Soldier.RangeType) || PlayerGeneralDataList[pIndex].Soldier.RangeType == UnitBase.RANGE_TYPE.FAR));
		}
		else if (effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.PLAYER_NEAR_KING)
		{
			list = GetUnitList((UnitBase p) => p.IsActive() && p.IsPlayer() && !p.IsKing() && p.IsInSortieArea(PlayerGeneralDataList[pIndex].Soldier.RangeType));
			SwipeKing king = GetKing();
			UnitBase unitBase = null;
			// Starting value for the nearest search: a unit whose CalcDist2D value is not below
			// 1000000 is never chosen. The list is then cut down to the single closest unit, or
			// left empty.
			float num = 1000000f;
			foreach (UnitBase item in list)
			{
				float num2 = CalcDist2D(king.TransformComponent.position, item.TransformComponent.position);
				if (num > num2)
				{
					num = num2;
					unitBase = item;
				}
			}
			list.Clear();
			if ((bool)unitBase)
			{
				list.Add(unitBase);
			}
		}
		else if (effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.ENEMY_NEAR_KING)
		{
			list = GetUnitList((UnitBase p) => p.IsActive() && p.IsEnemy() && !p.IsKing() && p.IsInSortieArea(PlayerGeneralDataList[pIndex].Soldier.RangeType));
			SwipeKing king2 = GetKing();
			UnitBase unitBase2 = null;
			float num3 = 1000000f;
			foreach (UnitBase item2 in list)
			{
				float num4 = CalcDist2D(king2.TransformComponent.position, item2.TransformComponent.position);
				if (num3 > num4)
				{
					num3 = num4;
					unitBase2 = item2;
				}
			}
			list.Clear();
			if ((bool)unitBase2)
			{
				list.Add(unitBase2);
			}
		}
		return list;
	}

	/// <summary>
	/// Called each frame. Attacks still running are copied into a new list, which then replaces
	/// mUseSpecialAttackList. Ended attacks are dropped this way without changing the collection
	/// while it is being looped over.
	/// </summary>
	private void UpdateSpecialAttackEffect()
	{
		if (mUseSpecialAttackList.Count <= 0)
		{
			return;
		}
		List<UseSpecialAttack> list = new List<UseSpecialAttack>();
		foreach (UseSpecialAttack useSpecialAttack in mUseSpecialAttackList)
		{
			if (IsTimeProgress())
			{
				useSpecialAttack.Update();
			}
			// While an attack runs, its gauge empties over time. Example: elapsedTime 3 of
			// spEffectTime 10 gives a rate of 0.7.
			mSpecialAttackGauge[useSpecialAttack.general].rate = 1f - useSpecialAttack.elapsedTime / useSpecialAttack.spEffectTime;
			if (useSpecialAttack.IsEnd())
			{
				foreach (GameData.SpecialAttackEffectParameter effectParam2 in useSpecialAttack.parameter.EffectParameter)
				{
					// Targets are found again when the effect ends, so units that have joined or
					// left since the start are the ones whose effect gets undone.
					List<UnitBase> specialAttackTargetList = GetSpecialAttackTargetList(useSpecialAttack.general, effectParam2);
					switch (effectParam2.Type)
					{
					case GameData.SPECIAL_ATTACK_TYPE.POWER:
					case GameData.SPECIAL_ATTACK_TYPE.SPEED:
					case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:
					case GameData.SPECIAL_ATTACK_TYPE.COMBO_COUNT:
					case GameData.SPECIAL_ATTACK_TYPE.DAMAGE_REDUCTION:
					case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_CHANGE:
					case GameData.SPECIAL_ATTACK_TYPE.MOVEVELOCITY:
					case GameData.SPECIAL_ATTACK_TYPE.ATTACK_INTERVAL:
					case GameData.SPECIAL_ATTACK_TYPE.MOVEATTACK_DISTANCE:
					case GameData.SPECIAL_ATTACK_TYPE.ACTION_COUNT:
					case GameData.SPECIAL_ATTACK_TYPE.RANGEATTACK_SIZE:
					case GameData.SPECIAL_ATTACK_TYPE.ATTACK_RADIUS_DOWN:
						foreach (UnitBase item in specialAttackTargetList)
						{
							item.EndSpecialAttackEffect(useSpecialAttack, effectParam2);
						}
						break;
					case GameData.SPECIAL_ATTACK_TYPE.SORTIE_REPAIRSPEED:
						// Undoes what the start of the effect added. The add part is taken away
						// directly, and the multiplier is taken away as (MulValue - 1), because
						// multipliers stack additively around 1.
						nSortieRepairAdd -= effectParam2.AddValue;
						if (effectParam2.MulValue != 0f)
						{
							nSortieRepairMul -= effectParam2.MulValue - 1f;
						}
						// The recovery effect flag is cleared only when both totals are back to
						// neutral, so another repair-speed boost that is still running keeps it
						// on.
						if (nSortieRepairAdd == 0f && nSortieRepairMul == 1f)
						{
							m_battle_properties.bSortieRecoveryEffect = false;
						}
						CalcSortieRepair();
						break;
					case GameData.SPECIAL_ATTACK_TYPE.CHARGE_MAX:
					{
						// ࡉ is set again to whether some other general's special attack that has
						// not ended also carries CHARGE_MAX, so one attack ending does not cancel
						// another that is still active.
						ࡉ = false;
						List<UseSpecialAttack> useSpecialAttackList = GetUseSpecialAttackList();
						foreach (UseSpecialAttack item2 in useSpecialAttackList)
						{
							if (!item2.IsEnd() && item2.general != useSpecialAttack.general)
							{
								foreach (GameData.SpecialAttackEffectParameter item3 in item2.parameter.EffectParameter)
								{
									if (item3.Type == GameData.SPECIAL_ATTACK_TYPE.CHARGE_MAX)
									{
										ࡉ = true;
									}
								}
							}
						}
						break;
					}
					}
				}
				// After the effect, the gauge shows recast progress, for example 40 of a
				// consumeCount of 100 gives 0.4. The gauge can be used again only once it reaches
				// 1.
				int recastGaugeMax = PlayerGeneralDataList[useSpecialAttack.general].SpecialAttack.Info.consumeCount;
				mSpecialAttackGauge[useSpecialAttack.general].rate = (float)GetSpecialAttackRecastCount(useSpecialAttack.general) / (float)recastGaugeMax;
				if (mSpecialAttackGauge[useSpecialAttack.general].rate >= 1f)
				{
					mSpecialAttackGauge[useSpecialAttack.general].rate = 1f;
					mSpecialAttackGauge[useSpecialAttack.general].enable = true;
				}
				else
				{
					mSpecialAttackGauge[useSpecialAttack.general].enable = false;
				}
				// When the debug switch noRecast is set, UpdateSpecialAttackRecast is called with
				// large values each time an attack ends.
				if (debugSwitch != null && debugSwitch.flags != null && debugSwitch.flags.noRecast)
				{
					UpdateSpecialAttackRecast(100000, 100000);
				}
				continue;
			}
			list.Add(useSpecialAttack);
		}
		mUseSpecialAttackList = list;
	}

	private void SpecialAttackSequenceFinished()
	{
	}

	/// <summary>
	/// Shows the visual for one effect on one unit. The general's own prefab takes priority, then
	/// stat up or down, then heal, shield or element change.
	/// </summary>
	public void AddSpecialAttackParticle(UnitBase targetUnit, UseSpecialAttack pUseSpecialAttack, GameData.SpecialAttackEffectParameter pEffectParameter, float pDuration, int pIndex)
	{
		// Bosses get a new effect object attached to them. Other units get one particle emitted
		// from a shared system at their position.
		PlayerGeneralData playerGeneralData = PlayerGeneralDataList[pUseSpecialAttack.general];
		if (targetUnit.IsBoss())
		{
			GameObject gameObject = null;
			GameObject gameObject2 = playerGeneralData.strikeEffectList[pIndex];
			if (gameObject2 != null)
			{
				gameObject = (UnityEngine.Object.Instantiate(gameObject2) as GameObject);
			}
			else if (IsUseSPStateParticle(targetUnit, pEffectParameter))
			{
				if (pEffectParameter.AddValue == 0f && pEffectParameter.MulValue == 1f)
				{
					gameObject = (UnityEngine.Object.Instantiate(SPStateUpBossEffect) as GameObject);
				}
				else if (pEffectParameter.AddValue > 0f || pEffectParameter.MulValue > 1f)
				{
					gameObject = (UnityEngine.Object.Instantiate(SPStateUpBossEffect) as GameObject);
				}
				else if (pEffectParameter.AddValue < 0f || pEffectParameter.MulValue < 1f)
				{
					gameObject = (UnityEngine.Object.Instantiate(SPStateDownBossEffect) as GameObject);
				}
			}
			else if (pEffectParameter.Type == GameData.SPECIAL_ATTACK_TYPE.REPAIR)
			{
				gameObject = (UnityEngine.Object.Instantiate(HealBossEffect) as GameObject);
			}
			else if (pEffectParameter.Type == GameData.SPECIAL_ATTACK_TYPE.ELEMENT_CHANGE)
			{
				gameObject = (UnityEngine.Object.Instantiate(SPStateUpBossEffect) as GameObject);
			}
			if ((bool)gameObject)
			{
				if (pEffectParameter.Type == GameData.SPECIAL_ATTACK_TYPE.REPAIR)
				{
					// Heal effects on a boss always last 3 seconds. Every boss effect is destroyed
					// one second after its duration, for example 4 seconds for a heal.
					pDuration = 3f;
				}
				// Parenting to the unit at local zero makes the effect follow the boss and lets
				// DeleteAllSpecialAttackParticle find it among the unit's children.
				gameObject.transform.parent = targetUnit.TransformComponent;
				gameObject.transform.localPosition = Vector3.zero;
				DestroyEffectObject(gameObject, pDuration + 1f);
			}
			return;
		}
		ParticleSystem particleSystem = null;
		GameObject gameObject3 = playerGeneralData.chargeSkillList[pIndex];
		if (gameObject3 != null)
		{
			ParticleSystem component = gameObject3.GetComponent<ParticleSystem>();
			if (component != null)
			{
				particleSystem = (UnityEngine.Object.Instantiate(component) as ParticleSystem);
			}
		}
		else if (IsUseSPStateParticle(targetUnit, pEffectParameter))
		{
			if (pEffectParameter.AddValue == 0f && pEffectParameter.MulValue == 0f)
			{
				particleSystem = SPStateUpEffect;
			}
			else if (pEffectParameter.AddValue > 0f || pEffectParameter.MulValue > 1f)
			{
				particleSystem = SPStateUpEffect;
			}
			else if (pEffectParameter.AddValue < 0f || pEffectParameter.MulValue < 1f)
			{
				particleSystem = SPStateDownEffect;
			}
		}
		else if (pEffectParameter.Type == GameData.SPECIAL_ATTACK_TYPE.REPAIR)
		{
			particleSystem = HealEffect;
		}
		else if (pEffectParameter.Type == GameData.SPECIAL_ATTACK_TYPE.DAMAGE_REDUCTION)
		{
			particleSystem = ShieldEffect;
		}
		else if (pEffectParameter.Type == GameData.SPECIAL_ATTACK_TYPE.ELEMENT_CHANGE)
		{
			particleSystem = SPStateUpEffect;
		}
		if ((bool)particleSystem)
		{
			// The "SPEffect_" prefix is the marker DeleteAllSpecialAttackParticle searches for.
			particleSystem.gameObject.name = "SPEffect_" + particleSystem.gameObject.name;
			particleSystem.Emit(targetUnit.TransformComponent.position, targetUnit.TransformComponent.forward, particleSystem.startSize, particleSystem.startLifetime, particleSystem.startColor);
		}
	}

	/// <summary>
	/// Destroys only the direct children of pGameObject that have a ParticleSystem and "SPEffect_"
	/// in their name. Deeper descendants are not checked.
	/// </summary>
	public void DeleteAllSpecialAttackParticle(GameObject pGameObject)
	{
		Transform transform = pGameObject.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject gameObject = transform.GetChild(i).gameObject;
			ParticleSystem component = gameObject.GetComponent<ParticleSystem>();
			if ((bool)component && gameObject.name.IndexOf("SPEffect_") != -1)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Tells whether an effect type uses the generic stat up/down particle. RANGEATTACK_SIZE counts
	/// only for wizard, bomber and heavy-tank units, whose attacks have an area.
	/// </summary>
	private bool IsUseSPStateParticle(UnitBase unit, GameData.SpecialAttackEffectParameter effectParam)
	{
		switch (effectParam.Type)
		{
		case GameData.SPECIAL_ATTACK_TYPE.POWER:
		case GameData.SPECIAL_ATTACK_TYPE.SPEED:
		case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:
		case GameData.SPECIAL_ATTACK_TYPE.COMBO_COUNT:
		case GameData.SPECIAL_ATTACK_TYPE.MOVEVELOCITY:
		case GameData.SPECIAL_ATTACK_TYPE.ATTACK_RADIUS_DOWN:
			return true;
		case GameData.SPECIAL_ATTACK_TYPE.RANGEATTACK_SIZE:
			if (unit.UnitType == Share.UNIT_TYPE.WIZARD || unit.UnitType == Share.UNIT_TYPE.BOMBER || unit.UnitType == Share.UNIT_TYPE.HEAVY_TANK)
			{
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Adds a timed status icon for general pIndex. Only one entry is kept per icon type.
	/// </summary>
	private void AddSkillStatusIcon(int pIndex, Share.SKILL_STATUS_ICON_TYPE type, float viewTime)
	{
		for (int i = 0; i < m_ShowSkillStatusIcons[pIndex].iconList.Count; i++)
		{
			SkillStatusIconData skillStatusIconData = m_ShowSkillStatusIcons[pIndex].iconList[i];
			if (skillStatusIconData.status == type)
			{
				// For a repeated type, the longer remaining time wins and the entry is never
				// shortened. The changed copy is written back into the list slot.
				if (skillStatusIconData.time < viewTime)
				{
					skillStatusIconData.time = viewTime;
					m_ShowSkillStatusIcons[pIndex].iconList[i] = skillStatusIconData;
				}
				return;
			}
		}
		SkillStatusIconData skillStatusIconData2 = new SkillStatusIconData();
		skillStatusIconData2.status = type;
		skillStatusIconData2.time = viewTime;
		m_ShowSkillStatusIcons[pIndex].iconList.Add(skillStatusIconData2);
		// The first icon added to an empty gauge is shown at once instead of waiting for the
		// one-second rotation.
		if (mSpecialAttackGauge[pIndex].qle == Share.SKILL_STATUS_ICON_TYPE.NONE)
		{
			mSpecialAttackGauge[pIndex].qle = type;
		}
	}

	/// <summary>
	/// Each frame, counts down every icon's time and removes icons that have expired. Once a
	/// second, it moves the shown icon to the next entry, wrapping around.
	/// </summary>
	private void UpdateSkillStatusIcon()
	{
		for (int i = 0; i < m_ShowSkillStatusIcons.Length; i++)
		{
			ShowSkillStatusIcon showSkillStatusIcon = m_ShowSkillStatusIcons[i];
			if (IsTimeProgress())
			{
				showSkillStatusIcon.timer += Time.deltaTime;
				for (int j = 0; j < showSkillStatusIcon.iconList.Count; j++)
				{
					SkillStatusIconData skillStatusIconData = showSkillStatusIcon.iconList[j];
					skillStatusIconData.time -= Time.deltaTime;
					if (skillStatusIconData.time <= 0f)
					{
						RemoveSkillStatusIcon(i, skillStatusIconData.status);
					}
					else
					{
						showSkillStatusIcon.iconList[j] = skillStatusIconData;
					}
				}
			}
			// Carrying the remainder (timer -= 1) keeps the rotation at an average of one step per
			// second even when frame times vary.
			if (!(showSkillStatusIcon.timer >= 1f))
			{
				continue;
			}
			// With fewer than two icons there is nothing to rotate, but the timer is still
			// reduced.
			if (showSkillStatusIcon.iconList.Count >= 2)
			{
				showSkillStatusIcon.index++;
				if (showSkillStatusIcon.index >= showSkillStatusIcon.iconList.Count)
				{
					showSkillStatusIcon.index = 0;
				}
				mSpecialAttackGauge[i].qle = showSkillStatusIcon.iconList[showSkillStatusIcon.index].status;
			}
			showSkillStatusIcon.timer -= 1f;
		}
	}

	/// <summary>
	/// Removes the entry of the given type and moves the rotation index back to 0 if it now points
	/// past the end. The gauge shows NONE once no icons are left.
	/// </summary>
	private void RemoveSkillStatusIcon(int pIndex, Share.SKILL_STATUS_ICON_TYPE type)
	{
		ShowSkillStatusIcon showSkillStatusIcon = m_ShowSkillStatusIcons[pIndex];
		int index = 0;
		for (int i = 0; i < showSkillStatusIcon.iconList.Count; i++)
		{
			if (showSkillStatusIcon.iconList[i].status == type)
			{
				index = i;
				break;
			}
		}
		showSkillStatusIcon.iconList.RemoveAt(index);
		if (showSkillStatusIcon.iconList.Count > 0)
		{
			if (showSkillStatusIcon.index >= showSkillStatusIcon.iconList.Count)
			{
				showSkillStatusIcon.index = 0;
			}
			mSpecialAttackGauge[pIndex].qle = showSkillStatusIcon.iconList[showSkillStatusIcon.index].status;
		}
		else
		{
			mSpecialAttackGauge[pIndex].qle = Share.SKILL_STATUS_ICON_TYPE.NONE;
		}
	}

	public List<UseSpecialAttack> GetUseSpecialAttackList()
	{
		return mUseSpecialAttackList;
	}

	/// <summary>
	/// Lengthens a special attack's base duration by two tables in order: first D, then A. Each
	/// adds seconds, then multiplies by timeRange unless timeRange is 0. Example: base 10, D
	/// seconds 2 and timeRange 1.5 give 18; an A with 0 and 0 leaves 18. A non-positive base is
	/// returned as it is.
	/// </summary>
	private float CalcSPSkillEffectTime(int index, float baseEffectTime)
	{
		if (baseEffectTime > 0f)
		{
			SPSkillEffectTimeData sPSkillEffectTimeData = m_SPSkillEffectTimesD[index];
			baseEffectTime += sPSkillEffectTimeData.seconds;
			if (sPSkillEffectTimeData.timeRange != 0f)
			{
				baseEffectTime *= sPSkillEffectTimeData.timeRange;
			}
			sPSkillEffectTimeData = m_SPSkillEffectTimesA[index];
			baseEffectTime += sPSkillEffectTimeData.seconds;
			if (sPSkillEffectTimeData.timeRange != 0f)
			{
				baseEffectTime *= sPSkillEffectTimeData.timeRange;
			}
		}
		return baseEffectTime;
	}

	/// <summary>
	/// Starts a charge for the swiping general unless the tutorial blocks charge skills.
	/// </summary>
	private void StartCharge(PlayerGeneralData pGeneralParameter)
	{
		if ((bool)tutorial && tutorial.IsInvalidChargeSkill())
		{
			return;
		}
		bool flag = false;
		// The flag records that the charge skill changed. EndCharge sets m_ChargeSkillParameter to
		// null, so the next StartCharge with any charge skill sees a change.
		if (m_ChargeSkillParameter != pGeneralParameter.chargeSkill)
		{
			m_ChargeSkillParameter = pGeneralParameter.chargeSkill;
			flag = true;
		}
		if (m_ChargeSkillParameter != null)
		{
			// Charge speed is the inverse of (1 + chargeTime), clamped between 0.0001 and
			// chargeTimeRateMax. Example: chargeTime 0.5 gives about 0.667 charge time per second.
			hfh = 1f / Mathf.Clamp(1f + pGeneralParameter.calbedWeaponPram.chargeTime, 0.0001f, chargeTimeRateMax);
			hfg = m_battle_properties.BattleStartSlotIndex;
			int index = m_ChargeSkillParameter.TimeToIndex(ࡽ);
			m_ChargeColorType = m_ChargeSkillParameter.GetEffectColor(index);
			ࡅ = index;
			// When charge is already at maximum, the popup for the current stage appears at once
			// and replaces any earlier one, because UpdateCharge only shows a popup when the stage
			// changes.
			if (flag && IsChargeMax(hfg))
			{
				if ((bool)m_ChargePopup)
				{
					m_ChargePopup.Remove();
				}
				GameObject gameObject3 = ShowChargePopup(index);
				m_ChargePopup = gameObject3.GetComponent<GUI_BattleB_ChargePopup>();
				SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_107", false, true, false);
			}
		}
		else
		{
			m_ChargeColorType = GameData.CHARGE_COLOR_TYPE.NONE;
		}
	}

	/// <summary>
	/// Advances ࡽ by the rate from StartCharge unless charge is at maximum, then turns it into a
	/// stage index. Each stage change shows a popup, changes the swipe effect colour and plays a
	/// sound.
	/// </summary>
	private void UpdateCharge()
	{
		if (m_ChargeSkillParameter != null)
		{
			if (!IsChargeMax(hfg))
			{
				ࡽ += Time.deltaTime * hfh;
			}
			int index = m_ChargeSkillParameter.TimeToIndex(ࡽ);
			if (ࡅ != index)
			{
				GameObject gameObject = ShowChargePopup(index);
				m_ChargePopup = gameObject.GetComponent<GUI_BattleB_ChargePopup>();
				ࡅ = index;
				m_ChargeColorType = m_ChargeSkillParameter.GetEffectColor(index);
				SetVisibleSwipeChargeEffect(m_ChargeColorType);
				// Reaching the last stage of the first effect parameter plays SE_107, and the
				// middle stages play SE_106.
				if (index + 1 == m_ChargeSkillParameter.EffectParameter[0].EffectStageParameter.Length)
				{
					SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_107", false, true, false);
				}
				else
				{
					SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_106", false, true, false);
				}
			}
		}
	}

	/// <summary>
	/// The shout sound plays only if a stage above 0 was reached and castFlag is positive. The
	/// charge loop sound always stops, and the charge time and skill are reset.
	/// </summary>
	public void EndCharge(int castFlag = 0)
	{
		if (m_ChargeSkillParameter != null)
		{
			int num = m_ChargeSkillParameter.TimeToIndex(ࡽ);
			if (num > 0 && castFlag > 0)
			{
				string chargeShoutSEName = GetChargeShoutSEName(num);
				if (chargeShoutSEName != string.Empty)
				{
					SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(chargeShoutSEName, false, true, false);
				}
			}
			SingletonMonoBehaviour<SoundPlayer>.Instance.StopSE("unit_charge", true);
			ࡽ = 0f;
			m_ChargeSkillParameter = null;
		}
	}

	/// <summary>
	/// Charge counts as full when ࡉ is set or when a passive CHARGE_MAX flag was set by
	/// CheckPassiveSkill for this slot.
	/// </summary>
	private bool IsChargeMax(int unitType)
	{
		if (ࡉ || m_PassiveUseFlag[unitType])
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Casts a ray from the camera through the touch start point. calcSpawnPos fills in hitInfo,
	/// and the popup for the stage is placed at hitInfo.point.
	/// </summary>
	private GameObject ShowChargePopup(int index)
	{
		Ray ray = BattleCamera.ScreenPointToRay(m_touchStartPos);
		RaycastHit hitInfo;
		Vector3 spawnPos = Vector3.zero;
		calcSpawnPos(ray, out hitInfo, out spawnPos);
		return m_battle_properties.AddChargePopup(m_ChargeSkillParameter.GetPopupIconType(index), hitInfo.point);
	}

	private string GetChargeShoutSEName(int index)
	{
		GameData.SoldierParameter soldierParameter = PlayerGeneralDataList[hfg].Soldier;
		return soldierParameter.ShoutSEName;
	}

	/// <summary>
	/// Checks whether a passive effect applies to a general. EffectTargetValue is one-based for
	/// TYPE, ELEMENT and UNIT_TYPE, so a value of 3 matches the enum value 2. Targets that are not
	/// listed give false.
	/// </summary>
	public bool IsPassiveSkillTarget(GameData.GeneralParameter pGeneral, GameData.SoldierParameter pSoldier, PassiveSkillEffect effect, int generalIndex)
	{
		bool result = false;
		switch (effect.Target)
		{
		case GameData.OFFENSE_SKILL_TARGET.NEAR_UNIT:
			if (pSoldier.RangeType == UnitBase.RANGE_TYPE.NEAR)
			{
				result = true;
			}
			break;
		case GameData.OFFENSE_SKILL_TARGET.FAR_UNIT:
			if (pSoldier.RangeType == UnitBase.RANGE_TYPE.FAR)
			{
				result = true;
			}
			break;
		case GameData.OFFENSE_SKILL_TARGET.TYPE:
			if ((int)pGeneral.Type == effect.EffectTargetValue - 1f)
			{
				result = true;
			}
			break;
		case GameData.OFFENSE_SKILL_TARGET.ALL_GENERAL:
			result = true;
			break;
		case GameData.OFFENSE_SKILL_TARGET.ELEMENT:
			if ((int)pGeneral.ElementType == effect.EffectTargetValue - 1f)
			{
				result = true;
			}
			break;
		case GameData.OFFENSE_SKILL_TARGET.UNIT_TYPE:
			if ((int)pGeneral.UnitType == effect.EffectTargetValue - 1f)
			{
				result = true;
			}
			break;
		case GameData.OFFENSE_SKILL_TARGET.MYSELF:
			if (effect.SkillParamIndex == generalIndex)
			{
				result = true;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds ࢳ again from the passive (SkillType 0) offense skills of all generals, then applies
	/// each merged entry. The totals are added onto existing fields and never reset here.
	/// </summary>
	private void CheckPassiveSkill()
	{
		ࢳ.Clear();
		foreach (PlayerGeneralData generalData in PlayerGeneralDataList)
		{
			if (generalData.OffenseSkill == null || generalData.OffenseSkill.SkillType != 0)
			{
				continue;
			}
			foreach (GameData.OffenseSkillEffectParameter effectParameter in generalData.OffenseSkill.EffectParameter)
			{
				bool flag = false;
				// Effects are merged only when target, target value, effect type and Value all
				// match. MYSELF effects must also come from the same general order.
				for (int i = 0; i < ࢳ.Count; i++)
				{
					PassiveSkillEffect passiveSkillEffect = ࢳ[i];
					if (passiveSkillEffect.Target != effectParameter.Target || passiveSkillEffect.EffectTargetValue != effectParameter.TargetValue)
					{
						continue;
					}
					if (passiveSkillEffect.EffectType != effectParameter.EffectType)
					{
						continue;
					}
					if (passiveSkillEffect.EffectType == effectParameter.EffectType && passiveSkillEffect.Value != effectParameter.Value)
					{
						continue;
					}
					if (passiveSkillEffect.Target == GameData.OFFENSE_SKILL_TARGET.MYSELF && passiveSkillEffect.SkillParamIndex != generalData.order)
					{
						continue;
					}
					// Add values are summed, and multipliers stack as offsets from 1. Example: 1.2
					// merged with 1.3 gives 1 + 0.2 + 0.3 = 1.5. A stored 0 means no multiplier
					// and is first set to 1.
					passiveSkillEffect.SkillAddValue += effectParameter.AddValue;
					if (effectParameter.MulValue != 0f)
					{
						if (passiveSkillEffect.SkillMultipleValue == 0f)
						{
							passiveSkillEffect.SkillMultipleValue = 1f;
						}
						passiveSkillEffect.SkillMultipleValue += effectParameter.MulValue - 1f;
					}
					// The changed entry is written back into its slot in ࢳ.
					ࢳ[i] = passiveSkillEffect;
					flag = true;
					break;
				}
				if (!flag)
				{
					PassiveSkillEffect passiveSkillEffect2 = new PassiveSkillEffect();
					passiveSkillEffect2.SkillParamIndex = generalData.order;
					passiveSkillEffect2.Target = effectParameter.Target;
					passiveSkillEffect2.EffectTargetValue = effectParameter.TargetValue;
					passiveSkillEffect2.EffectType = effectParameter.EffectType;
					passiveSkillEffect2.SkillAddValue = effectParameter.AddValue;
					passiveSkillEffect2.SkillMultipleValue = effectParameter.MulValue;
					passiveSkillEffect2.Value = effectParameter.Value;
					ࢳ.Add(passiveSkillEffect2);
				}
			}
		}
		foreach (PassiveSkillEffect item in ࢳ)
		{
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.SORTIE_GAUGE_MAX)
			{
				hdz += item.SkillAddValue;
				if (item.SkillMultipleValue != 0f)
				{
					hea += item.SkillMultipleValue - 1f;
				}
				CalcMaxSortie();
				CalcSortieRepair();
				continue;
			}
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.SORTIE_GAUGE_REPAIRSPEED)
			{
				hee += item.SkillAddValue;
				if (item.SkillMultipleValue != 0f)
				{
					hef += item.SkillMultipleValue - 1f;
				}
				CalcSortieRepair();
				continue;
			}
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.BASE_POPULATION)
			{
				heg += item.SkillAddValue;
				if (item.SkillMultipleValue != 0f)
				{
					ࢡ += item.SkillMultipleValue - 1f;
				}
				continue;
			}
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.CHARGE_SKILL_CHANGE)
			{
				PlayerGeneralData value = PlayerGeneralDataList[item.SkillParamIndex];
				value.chargeSkill = GameDataTable.GetChargeSkillParameter((int)item.Value);
				PlayerGeneralDataList[item.SkillParamIndex] = value;
				continue;
			}
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.SPGAUGE)
			{
				// The gauge bonus is the add value plus a share of the general's consumeCount.
				// Example: add 10, multiplier 1.2 and consumeCount 100 give 10 + 20 = 30.
				int num = (int)item.SkillAddValue;
				if (item.SkillMultipleValue != 0f)
				{
					num += (int)((float)PlayerGeneralDataList[item.SkillParamIndex].SpecialAttack.Info.consumeCount * (item.SkillMultipleValue - 1f));
				}
				UpdateSpecialAttackRecast(num, num);
				continue;
			}
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.KING_REPAIR)
			{
				// A multiplier below 1 is clamped to a bonus of 0.
				AddKingRepairList(ref KingRepairDataA, new KingRepairData(item.Value, item.SkillAddValue, Mathf.Max(0f, item.SkillMultipleValue - 1f)));
				continue;
			}
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.SPSKILL_EFFECT_TIME)
			{
				// Every general that is a target of the effect gets it on its A entry, which
				// CalcSPSkillEffectTime applies after the D entry.
				for (int j = 0; j < PlayerGeneralDataList.Count; j++)
				{
					GameData.GeneralParameter generalParameter = PlayerGeneralDataList[j].General;
					if (generalParameter != null)
					{
						GameData.SoldierParameter pSoldier = GameDataTable.GetSoldierParameter(generalParameter.UnitType, 0, false, generalParameter.ModelType, generalParameter.SoldierParamSubIndex);
						if (IsPassiveSkillTarget(generalParameter, pSoldier, item, j))
						{
							m_SPSkillEffectTimesA[j].seconds += item.SkillAddValue;
							if (item.SkillMultipleValue != 0f)
							{
								m_SPSkillEffectTimesA[j].timeRange += item.SkillMultipleValue - 1f;
							}
						}
					}
				}
			}
			else
			{
				if (item.EffectType != GameData.OFFENSE_SKILL_EFFECT_TYPE.CHARGE_MAX)
				{
					continue;
				}
				// Sets the passive CHARGE_MAX flag for every target general, and IsChargeMax reads
				// that flag.
				for (int k = 0; k < PlayerGeneralDataList.Count; k++)
				{
					GameData.GeneralParameter generalParameter2 = PlayerGeneralDataList[k].General;
					if (generalParameter2 != null)
					{
						GameData.SoldierParameter pSoldier2 = GameDataTable.GetSoldierParameter(generalParameter2.UnitType, 0, false, generalParameter2.ModelType, generalParameter2.SoldierParamSubIndex);
						if (IsPassiveSkillTarget(generalParameter2, pSoldier2, item, k))
						{
							m_PassiveUseFlag[k] = true;
						}
					}
				}
			}
		}
	}

	public List<PassiveSkillEffect> GetPassiveSkillEffectList()
	{
		return ࢳ;
	}
}
