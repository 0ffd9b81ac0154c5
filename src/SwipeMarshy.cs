/*
 * Runs a swamp trap that slows opposing teams while they are inside its trigger area. On entry, a
 * team of another player that does not ignore swamps gets a speed multiplier of RateAddValue and
 * is tracked in TeamList. Exiting resets the multiplier to 1.0, as does invalidation for every
 * tracked team before the list is cleared. CheckRemoveTarget drops units removed elsewhere from
 * the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 沼の表示要
/// </summary>
public partial class SwipeMarshy : SwipeCharBase
{
	// 検索名
	public const string SEARCH_NAME = "GamePrefab/E_Numa01_Obj";

	//--------------------------------
	//  プロパティ
	//--------------------------------
	public GameObject ChildBustResource;
	
	/// <summary>
	/// Speed multiplier for teams inside the swamp; the default 0.5 halves their speed.
	/// </summary>
	public float RateAddValue = 0.5f;

	// 範囲内のチーム
	private List<UnitBase> TeamList = new List<UnitBase>();

	//--------------------------------
	//  初期化処理
	//--------------------------------
    /// <summary>
    /// 起動処理
    /// </summary>
	protected override void ChildAwake()
	{
		base.ChildAwake();

		// ユニットタイプ
		this.UnitType = Share.UNIT_TYPE.MARSHY;
	}

    /// <summary>
    /// 開始直後処理
    /// </summary>
	protected override void StartAfter()
	{
		// 起動時処理
		this.CharStart();
	}

	//--------------------------------
	//  更新処理
	//--------------------------------
    /// <summary>
    /// 更新処理
    /// </summary>
	void Update ()
	{
		// 基本
		this.CharUpdate();
	}


    /// <summary>
    /// ターゲット消滅できるならば削除
    /// PlayerTeam限定
    /// </summary>
    public override void CheckRemoveTarget( UnitBase _target )
	{
		// Dropping units removed elsewhere keeps StartObstacleInvalid from touching them later.
		if(this.TeamList.Contains(_target)){
			this.TeamList.Remove(_target);
		}
	}

    /// <summary>
    /// 残存時間を0にしてはいかん
    /// </summary>
    /// <returns>EndTimer領域書き換えしてはいかんぞフラグ</returns>
    public override bool IsFixPosition()
    {
		// Always true, so the swamp keeps its placed position.
		return true;
    }

    /// <summary>
    /// ラインを乗り越える処理
    /// </summary>
    public override void StartObstacleInvalid()
    {
		// ターゲット削除
		this.GameScript.MoveOutsideUnit(this,0.001f);

		// チーム効果削除
		foreach(UnitBase _team in this.TeamList)
		{
			// TeamList is filled only from HitTeamTriggerEnter, so every entry is a SwipeTeam.
			SwipeTeam team = _team as SwipeTeam;
			team.SetTrapMulSpeed(1.0f);
		}
		// After invalidation no team keeps the slowdown, and the list is emptied.
		this.TeamList.Clear();
    }


	//--------------------------------
	//  範囲内進入/退出通知
	//--------------------------------

    /// <summary>
    /// 範囲内へ進入通知
    /// </summary>
	/// <param name="teamblock">進入キャラ情報</param>
	public override void HitTeamTriggerEnter(SwipeTeam teamblock) {
		if(this.PlayerNumber != teamblock.PlayerNumber){
			// Teams that ignore swamps are neither slowed nor tracked.
			if(!teamblock.IsIgnoreMarshy() ) {
				teamblock.SetTrapMulSpeed(this.RateAddValue);
				this.TeamList.Add(teamblock);
			}
		}
	}

    /// <summary>
    /// 範囲内から退出通知
    /// </summary>
	/// <param name="teamblock">退出キャラ情報</param>
	public override void HitTeamTriggerExit(SwipeTeam teamblock) {
		if(this.PlayerNumber != teamblock.PlayerNumber){
			// Exit resets the speed and removes the team without checking the ignore flag;
			// removing a team that is not in the list is harmless.
			teamblock.SetTrapMulSpeed(1.0f);
			this.TeamList.Remove(teamblock);
		}
	}

}
