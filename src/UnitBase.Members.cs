using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The other names under which the unit files read UnitBase's transform, vitality and damage data.
/// Each one is the same value as the member it forwards to.
/// </summary>
public partial class UnitBase : MonoBehaviour {

	/// <summary>キャッシュしたTransform(TransformComponent).</summary>
	public Transform CachedTransform { get { return TransformComponent; } }
	public Transform myTrans { get { return TransformComponent; } }
	public Transform _Transform { get { return TransformComponent; } }
	public Transform HomePart { get { return TransformComponent; } }
	public Transform charRoot { get { return TransformComponent; } }
	public Transform m_transform { get { return TransformComponent; } }
	public Transform mTransform { get { return TransformComponent; } }
	public Transform myTransform { get { return TransformComponent; } }
	public Transform thisTransform { get { return TransformComponent; } }
	public Transform _transform { get { return TransformComponent; } }

	public Transform qgr { get { return TransformComponent; } }
	public Transform gamePoint { get { return TransformComponent; } }
	public Transform effectPoint { get { return TransformComponent; } }
	/// <summary>バトルシーンのスクリプト(SwipeBattleScript).</summary>
	public SwipeBattle qgn { get { return SwipeBattleScript; } }
	/// <summary>ユニットタイプ(UnitType).</summary>
	public Share.UNIT_TYPE qgp { get { return UnitType; } set { UnitType = value; } }
	/// <summary>ユニットタイプ(UnitType).</summary>
	public Share.UNIT_TYPE UnitClassType { get { return UnitType; } set { UnitType = value; } }
	/// <summary>衝突半径の二乗(UnitRadiusSqr).</summary>
	public float qgq { get { return UnitRadiusSqr; } set { UnitRadiusSqr = value; } }
	/// <summary>体力(vitality).</summary>
	public float ike { get { return vitality; } set { vitality = value; } }

	/// <summary>出現したウェーブの番号.</summary>
	public int WaveNo;
	public int nWave { get { return WaveNo; } set { WaveNo = value; } }
	/// <summary>出現タイミング(ウェーブの中の出現の順番).</summary>
	public int spawnTiming;
	public int SpawnTiming { get { return spawnTiming; } set { spawnTiming = value; } }
	/// <summary>倒された時に落とすアイテム.</summary>
	public Share.DropItemData dropItemData { get { return DropItemData; } set { DropItemData = value; } }
	/// <summary>出撃した部隊の番号(PvPの敵は部隊ごとに数える).</summary>
	public int PlayerEntryIndex;
	public int nTroopIndex { get { return PlayerEntryIndex; } set { PlayerEntryIndex = value; } }

	/// <summary>プレイヤー側(PlayerNumber 0)か.</summary>
	public bool IsPlayer() {
		return PlayerNumber == 0;
	}
	/// <summary>敵側(PlayerNumber 1)か.</summary>
	public bool IsEnemy() {
		return PlayerNumber == 1;
	}
	/// <summary>戦場で動いているか(有効で生きている).</summary>
	public bool IsActive() {
		return enabled && gameObject.activeInHierarchy && IsDead() == false;
	}

	/// <summary>現在の位置.</summary>
	public Vector3 Position { get { return TransformComponent.position; } }

	/// <summary>現在の体力(vitality).</summary>
	public float Vitality { get { return vitality; } set { vitality = value; } }

	public partial struct DamageData {
		/// <summary>ダメージ量(EDamage).</summary>
		public float power { get { return EDamage; } set { EDamage = value; } }
		public float BattlePower { get { return EDamage; } set { EDamage = value; } }
		public float AttackPower { get { return EDamage; } set { EDamage = value; } }
		public float IsCrash { get { return EDamage; } set { EDamage = value; } }
		public float ikt { get { return EDamage; } set { EDamage = value; } }
		/// <summary>攻撃したユニット(EAttacker).</summary>
		public UnitBase TeamScript { get { return EAttacker; } set { EAttacker = value; } }
		public UnitBase UnitBase { get { return EAttacker; } set { EAttacker = value; } }
		public UnitBase Owner { get { return EAttacker; } set { EAttacker = value; } }
		public UnitBase ࣃ { get { return EAttacker; } set { EAttacker = value; } }
		/// <summary>攻撃属性(EAttackElement).</summary>
		public Share.ELEMENT_TYPE ElementType { get { return EAttackElement; } set { EAttackElement = value; } }
		public Share.ELEMENT_TYPE Element { get { return EAttackElement; } set { EAttackElement = value; } }
		/// <summary>ひるむか(EStartImpact).</summary>
		public bool bStunChk { get { return EStartImpact; } set { EStartImpact = value; } }
		public bool ikw { get { return EStartImpact; } set { EStartImpact = value; } }
		/// <summary>ダメージポップを表示するか(EShowDamagePop).</summary>
		public bool isShowDamagePop { get { return EShowDamagePop; } set { EShowDamagePop = value; } }
		public bool ikx { get { return EShowDamagePop; } set { EShowDamagePop = value; } }
		/// <summary>攻撃エフェクトデータリスト(EAttackEffectList).</summary>
		public List<AttackEffect> AttackEffectList { get { return EAttackEffectList; } set { EAttackEffectList = value; } }
		public List<AttackEffect> ࡼ { get { return EAttackEffectList; } set { EAttackEffectList = value; } }
		/// <summary>ダメージポップの位置(ETransform).</summary>
		public Transform ࢼ { get { return ETransform; } set { ETransform = value; } }
	}

	public partial struct PoisonData {
		// The names the bosses read it under, by the constructor's slots: (power, effectiveTime,
		// span); lastSpan is the time since the last tick.
		public float power { get { return EEffectRate; } set { EEffectRate = value; } }
		public float effectiveTime { get { return EPoisonTime; } set { EPoisonTime = value; } }
		public float span { get { return ETime; } set { ETime = value; } }
		public float lastSpan { get { return ETimer; } set { ETimer = value; } }
	}
}
