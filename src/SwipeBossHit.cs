/*
 * A trigger hit volume for boss attacks. While it is enabled and the battle is running, it damages
 * each enemy unit it touches once per enable window, taking its power from the SwipeBossBase on
 * the root object. SetAttackEnabled opens or closes the window and clears the list of objects
 * already hit.
 */
using UnityEngine;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////
/// <summary>
/// 斬り払い攻撃当たり判定
/// </summary>
public class SwipeBossHit : MonoBehaviour
{
	public bool ForceFitToFloor;

	SwipeBossBase SwipeBase;
	Collider HitCollider;
	BossData.BossParam.AttackBaseParamStruct AttackParam;

	List<GameObject> HitList = new List<GameObject>();

	bool IsEnabled;

	bool PauseFlag;

	void Awake()
	{
		SwipeBase = transform.root.gameObject.GetComponent<SwipeBossBase>();
		HitCollider = gameObject.GetComponent<Collider>();
		PauseFlag = false;
		AwakeInhert();
	}


	//派生先用途
	protected virtual void AwakeInhert()
	{
	}

	void Update()
	{
		//指定角度への回転
		if (IsEnabled)
		{
			//親が持っている軸方向に倣って移動
			transform.Translate(new Vector3(0, 0, 0), Space.Self);


		}
	}

	void LateUpdate()
	{
		//地上に張り付けておく
		if (IsEnabled && ForceFitToFloor)
		{
			// The volume is reset to its parent's origin, then its world y is set to 0 so it stays
			// on the floor.
			transform.localPosition = Vector3.zero;
			Vector3 posCache = transform.position;
			posCache.y = 0;
			transform.position = posCache;
		}
	}


	void OnTriggerStay(Collider collider)
	{

		if (SwipeBase.SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.Battle)
		{
			return;
		}

		if (!IsEnabled) return;
		if (PauseFlag) return;

		if (HitList.Contains(collider.gameObject) == false)
		{
			// Every touching object is recorded, including allies and non-units, so each is
			// checked only once per window.
			HitList.Add(collider.gameObject);
			UnitBase target = collider.gameObject.GetComponent<UnitBase>();
			if (target != null)
			{

				//マジにふきとばす、ユニットに攻撃
				if (SwipeBase.PlayerNumber != target.PlayerNumber && target.IsEffectUnit() == false)
				{
					//攻撃力計算
					float fDamagePower = SwipeBase.AttackPower;
					// Damage is ((AttackPower + BonusPower) * BonusRate + QuestBonusPower) *
					// AttackRateFromBuff * element rate. For example, 100, 20, 1.5, 10, 1.2 and a
					// rate of 1.5 give 342. Knockback points from the boss to the target.
					fDamagePower += SwipeBase.BonusPower;
					fDamagePower *= SwipeBase.BonusRate;
					fDamagePower += SwipeBase.QuestBonusPower;
					fDamagePower *= SwipeBase.AttackRateFromBuff;

					//属性でかける値
					float ElementRate = SwipeBase.GetElementRevision(SwipeBase.GetAttackElement(null), target.GetDefenseElement(), true);

					//クリティカルだとSPのエレメントブーストを加味させる。
					ElementRate = SwipeBase.CalcSPElementRevision(ElementRate, SwipeBase.CriticalSPElement, SwipeBase.CriticalSPFactor);

					fDamagePower = (fDamagePower * ElementRate);
					target.AddDamage(new UnitBase.DamageData(fDamagePower, AttackParam.AttackTime + 0.2f, (target.transform.position - SwipeBase.transform.position).normalized * AttackParam.Knockback, SwipeBase, SwipeBase.GetAttackElement(null),
						true,	//ノックバックさせる
						true,	//攻撃モーション同期を取る(予備動作の間は無効)
						false,
						false,
						null, null,
						false
						));
				}
			}
		}
	}

	public void SetAttackParam(BossData.BossParam.AttackBaseParamStruct param)
	{
		AttackParam = param;
	}

	public BossData.BossParam.AttackBaseParamStruct GetAttackParam()
	{
		return AttackParam;
	}

	public void SetAttackEnabled(bool bIsEnabled)
	{

		HitList.Clear();
		// The collider is switched only when IsFirstAction is false, while IsEnabled always
		// follows the argument.
		if (SwipeBase.IsFirstAction() == false)
		{
			HitCollider.enabled = bIsEnabled;
		}
		IsEnabled = bIsEnabled;

	}

	public void SetPauseParticle(bool isPause)
	{
		PauseFlag = isPause;
	}

	public bool IsPaused()
	{
		return PauseFlag;
	}


}
