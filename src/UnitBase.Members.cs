using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// More of UnitBase: wave, spawn and sortie numbers, side checks, sortie area, and the other names
/// the boss files use for its transform, vitality and damage data (each the same value as the
/// member it forwards to).
/// </summary>
public partial class UnitBase : MonoBehaviour {

	/// <summary>出現したウェーブの番号(ウェーブはその防壁の番号: RampartNo).</summary>
	public int WaveNo { get { return RampartNo; } }
	/// <summary>出現タイミング(ウェーブの中の出現の順番).</summary>
	public int spawnTiming;
	/// <summary>出撃した部隊の番号(PvPの敵は部隊ごとに数える).</summary>
	public int PlayerEntryIndex;
	public SwipeBattle.TroopsSlot GroupNo { get { return (SwipeBattle.TroopsSlot)PlayerEntryIndex; } }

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

	/// <summary>降下地点のエフェクト(プレハブで設定). バトル開始で非表示.</summary>
	public GameObject startMarkers;

	/// <summary>必殺技の届く出撃エリアにいるか: 遠距離(FAR)はどこでも、近距離は侵入禁止ラインより手前(出撃側).</summary>
	public bool IsInSortieArea(RANGE_TYPE rangeType) {
		if (rangeType == RANGE_TYPE.FAR || SwipeBattleScript.forbiddenArea == null) {
			return true;
		}
		return TransformComponent.position.z >= SwipeBattleScript.forbiddenArea.GetBorderline();
	}

	/// <summary>必殺技の効果が届く側か: PLAYERはプレイヤー側、ENEMYは敵側、ALLは両方.</summary>
	public bool IsKind(Share.TARGET_TYPE kind) {
		switch (kind) {
		case Share.TARGET_TYPE.PLAYER:
			return IsPlayer();
		case Share.TARGET_TYPE.ENEMY:
			return IsEnemy();
		}
		return true;
	}

	/// <summary>現在の位置.</summary>
	public Vector3 Position { get { return TransformComponent.position; } }
}
