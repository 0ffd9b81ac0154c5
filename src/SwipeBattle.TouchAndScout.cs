/*
 * Runs the pre-battle countdown, the switch into live battle, per-frame touch classification,
 * game-state changes, scouting of the enemy's defensive lines with preview markers, and tactic
 * purchases. UpdateBattleStartCount ticks the countdown; at zero it closes any scouting and calls
 * StartTimeCount, which sets layout and sound and, in PvP with staging on, plays a cut-in whose
 * end calls BattleStartFinished to enter Battle. Scouting runs StartScout, then SetScoutRampart
 * per selected line, then EndScout, which restores the saved camera and clears the standby units.
 * Every state change goes through GameSet. Tactic buttons wait in WaitCallBack until their
 * purchase callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gui;
using Share;
using static GameData;
using Ionic.Zlib;

////////////////////////////////////////////////////////////////////////////////
/// ゲーム管理クラス
////////////////////////////////////////////////////////////////////////////////
public partial class SwipeBattle : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////
	/// 指定配置番号に出撃できない兵士を出現させる
	////////////////////////////////////////////////////////////////////////////
	private void SpawnStandbyUnit(int a)
	{
		// 第1攻防ならリターン
		if (a == 1) return;
		int b = 1 << (a - 1);
		// 表示済みならリターン
		if ((standbySpawnedFlag & b) != 0) return;
		standbySpawnedFlag |= b;
		// Every manager whose WaveNo matches is handled, not just the first.
		foreach (WaveManager wv in m_WaveManagers)
		{
			if (wv.WaveNo != a) continue;
			// The manager is enabled and activated only for the spawn call. Afterwards it is left
			// disabled and inactive, whatever its earlier state.
			wv.enabled = true;
			wv.gameObject.SetActive(true);
			wv.SpawnStandbyUnit();
			wv.enabled = false;
			wv.gameObject.SetActive(false);
		}
	}

	////////////////////////////////////////////////////////////////////////////
	/// 指定配置番号に出撃できない兵士を削除する
	////////////////////////////////////////////////////////////////////////////
	private void DestroyStandbyUnit()
	{
		List<UnitBase> destroy_list = GetUnitList(
			(UnitBase u) => { return u.RampartNo > 1 && !u.IsRampart(); }
		);
		foreach (UnitBase u in destroy_list)
		{
            // ボス
            if ( u.IsBoss() )
            {
                // Bosses are only disabled, not destroyed.
                u.SetEnable( false );
            }
			// 兵士
			else if (u.IsSoldier())
			{
				// Soldiers are removed as a whole team through DestroyTeam.
				DestroyTeam(u, false);
			}
			// その他
			else
			{
				DestroyUnit(u);
			}
		}
		// 駐留兵士の表示を削除する
		foreach (SwipeRampart rampart in this.GetRampartList())
		{
			// Hides the station-unit display on every line except the first, undoing what
			// SetScoutRampart turned on.
			if (rampart.RampartNo > 1) rampart.SetStationUnitEnable(false);
		}
		// プレビュー用トラップを消す
		if (this.forbiddenArea)
			this.forbiddenArea.ChangeForbiddenPosition(this.forbiddenArea.myTransform.position, null, true);
		
	}

	////////////////////////////////////////////////////////////////////////////
	/// バトル開始までのカウント進行
	////////////////////////////////////////////////////////////////////////////
	private void SetBattleStartCount(float sec)
	{
		// Negative values are clamped to zero. The GUI count rounds up, so 2.3 seconds shows 3 and
		// 0.2 shows 1; it reads 0 only when the count is exactly zero.
		BattleStartCount = sec;
		if(BattleStartCount < 0.0f)BattleStartCount = 0.0f;
		this.guiBattle.StartCount = (int)Math.Ceiling(BattleStartCount);
	}
	private void UpdateBattleStartCount()
	{
		// Once the count reaches zero this guard fails on later frames, so StartTimeCount runs
		// once per countdown unless the count is raised again.
		if(BattleStartCount > 0.0f){
			// Time stands still while the tutorial forbids counting or the battle menu is open.
			// The zero check below still runs.
			if ((this.tutorial == null || ! this.tutorial.IsInvalidTimeCount())
			    && ! this.guiBattle.isMenuShown) {
				BattleStartCount -= Time.deltaTime;
			}
			if(BattleStartCount <= 0.0f)
            {
				// Scouting is closed first, so the camera is restored and the standby units are
				// removed before the battle starts.
				if(this.scouting)EndScout();
				StartTimeCount();
            }
			// Re-clamps the possibly negative result and refreshes the GUI count.
			SetBattleStartCount(BattleStartCount);
		}
	}

	////////////////////////////////////////////////////////////////////////////
	/// バトル開始
	////////////////////////////////////////////////////////////////////////////
	public void StartTimeCount()
	{
		// Layout priority is preview first, then PvP, then raid in big-boss mode, and quest for
		// anything else.
		if (this.pvpController != null && this.pvpController.preview) this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_BATTLE;
		else if (IsPvP()) this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_BATTLE;
		else if (IsRaid() && isBigBossMode) this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.RAID_B_BATTLE;
		else this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.QUEST_BATTLE;

		// The shield is set up only when useMode is off and IsEnableShield allows it.
		if (! this.useMode && IsEnableShield()) {
			RefShieldEffect();
			this.guiBattle.UseShield = true;
		}
		// 降下地点のエフェクトを非表示
		List<UnitBase> player = GetUnitList(
			(UnitBase u) => { return u.PlayerNumber == 1; }
		);
		// For units of player number 1, hides each drop-point marker and activates each unit that
		// is a SwipeTeam.
		foreach(UnitBase u in player)
		{
			if(u.startMarkers != null)u.startMarkers.SetActive(false);
			SwipeTeam team = u as SwipeTeam;
			if (team) team.TeamActivated();
		}

		// The environmental SE is stopped and battle BGM started, except in a raid whose
		// RaidBossCnt is above zero.
		if(!IsRaid() || !(this.RaidBossCnt > 0f))
		{
			SingletonMonoBehaviour<SoundPlayer>.Instance.StopSE(GetEnvironmentalSoundName(), true);
			SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM( BattleBGMName, true );
		}

		//バトル開始
		this.gameStartFlg = true;	//バトル開始state.
		// winTime is fixed at battle start from the boss and invasion flags.
		SetWinSeqTime();
		if (this.pvpController != null && this.pvpController.preview/*プレビューモードなら削除*/)
		{ 
			// In preview mode the first five protection and station indicators are destroyed.
			// SetScoutRampart and EndScout only move them during scouting.
			for (int i = 0; i < 5; i++)
			{
				GameObject.Destroy(this.protectionIndicator[i]);
				GameObject.Destroy(this.stationUnitIndicator[i]);
			}
		}

		if (IsPvP()) { //PvP
			SetLineTroopsData( this.PvP_battleIndex );
			if (OptionData.GetBattleStaging (OptionData.STAGING_TYPE.START)) {
				// The right side starts as the first troops of the first enemy entry. It is then
				// replaced by the leader troops of the first entry whose DefenseLeaderIdx is not
				// -1.
				Share.TroopsData left = this.PlayerGeneralDataList[0].i_troopsData,
				 	right = this.PvPEnemyParameters[0].Troops[0];	//leader武将を探すが、いない場合はtroops[0]

				for (int j = 0; j < this.PvPEnemyParameters.Length; j++)
				{
					if (this.PvPEnemyParameters[j].DefenseLeaderIdx == -1)
						continue;
					right = this.PvPEnemyParameters[j].Troops[this.PvPEnemyParameters [j].DefenseLeaderIdx];
					break;
				}
				// Falls back to PvPLeaderTroops and then to the player's own troops, so the cut-in
				// always has both sides.
				if (right == null)
					right = this.PvPLeaderTroops;
				if (right == null)
					right = left;
				
				Share.TroopsData t2 = this.ChangeTutorialGUITroops(right);

				// The state stays TroopsCutIn while the animation plays. Battle is set only when
				// it finishes, through BattleStartFinished.
				this.guiBattle.ShowTroopsCutInAnimation(left, t2, () => {
					this.BattleStartFinished();
				});
				GameSet(GameStat.TroopsCutIn);
			} else {
				// Without the cut-in, the battle GUI starts right away and the game state is not
				// changed here.
				this.guiBattle.StartBattleStart();
				if (this.tutorial != null)
				{
					this.tutorial.StartCheck_FinishedPvPBattleStart();
				}
			}
		} else {
			this.guiBattle.StartBattleStart();
		}
	}

	/// <summary>
	/// Completion handler for the PvP cut-in. It starts the battle GUI, enters Battle and lets the
	/// tutorial run its PvP start check.
	/// </summary>
	private void BattleStartFinished()
	{
		this.guiBattle.StartBattleStart();
		GameSet(GameStat.Battle);
		if (this.tutorial != null)
		{
			this.tutorial.StartCheck_FinishedPvPBattleStart();
		}
	}

	private void SetWinSeqTime()
	{
		// A boss battle that is not an invasion gets 4.0; every other battle gets 2.5.
		if(IsBossBattle() && !IsInvasionBattle())this.winTime = 4.0f;
		else this.winTime = 2.5f;
	}

	/// <summary>
	/// Picks the BGM name in order: a non-empty raid event BGM, then the invasion track unless
	/// ignore_invasion is set, then the boss or normal table by quest type. ignore_invasion also
	/// forces the boss table. Quest types not listed fall through to an empty string.
	/// </summary>
	private string GetBattleBGMName(bool ignore_invasion = false)
	{
		// The raid event is looked up by boss guardian number and by whether the raid level is
		// above 1.
		if(IsRaid() && QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level>1).BGM != string.Empty)
		{
			return QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level>1).BGM;
		}
		if(IsInvasionBattle() && !ignore_invasion)return "BGM_401";
		if(IsBossBattle() || ignore_invasion)
		{
			switch(GameDataHolder.Instance.QuestType)
			{ 
				case QUEST_TYPE.NORMAL:	 			return "BGM_301";
				case QUEST_TYPE.TECHNICAL: 			return "BGM_302";
				case QUEST_TYPE.SPECIAL: 			return "BGM_303";
			}
		}
		else
		{
			switch(GameDataHolder.Instance.QuestType)
			{ 
				case QUEST_TYPE.NORMAL:	 			return "BGM_201";
				case QUEST_TYPE.TECHNICAL: 			return "BGM_202";
				case QUEST_TYPE.SPECIAL: 			return "BGM_203";
			}
		}
		return string.Empty;
	}

	private void SetLimitPopulation()
	{
		// The cap applies only outside raid and PvP, and only when the stage limit is positive, so
		// a limit of 0 means no cap.
		if (!IsRaid() && !IsPvP() && this.m_StageInformation.LimitPopulation > 0 && nPopulation > this.m_StageInformation.LimitPopulation)
		{
			nPopulation = this.m_StageInformation.LimitPopulation;
		}
	}

	////////////////////////////////////////////////////////////////////////////
	/// 即値加算
	////////////////////////////////////////////////////////////////////////////
	private void AddPopulation(double d)
	{
		// Only the whole part of the change reaches the totals because the difference is cast to
		// long. Going from 10.4 to 11.1 adds (long)0.7 = 0, while the display rounds 11.1 to 11.
		double before = nPopulation;
		nPopulation += d;
		m_battle_properties.Population = (long)Math.Round(nPopulation);

		// The change goes to exactly one total: PvP allowance, sub-stage total when subStageNo is
		// positive, otherwise the main population total.
		if (IsPvP()) {
			this.pvpData.PvPAllowedPopulation += (long)(nPopulation - before);
		} else if (subStageNo > 0) {
			this.raidData.subStagePopulationTotal += (long)(nPopulation - before);
		} else {
			this.raidData.populationTotal += (long)(nPopulation - before);
		}
	}

	////////////////////////////////////////////////////////////////////////////
	/// タッチ入力状態の取得
	////////////////////////////////////////////////////////////////////////////
	private int CheckTouching()
	{
		// Called each frame to return one T_INPUT_STATE value. It compares the pressed state with
		// the previous frame's and tracks hold time in m_touchTime.
		bool drag = false;
		bool stateOld = stateTouch;
		int stateTouchRet = 0;

		if(Input.GetButton("Fire1"))
		{
			// While a part is being touched, each held frame returns IN_PUTTING and clears the
			// trigger flag. When touch is blocked for another reason, the frame returns NONE.
			if(flagNoTouch || bPartsTouching || (tutorial != null && tutorial.isPause))
			{
				if(bPartsTouching)
				{
					// 押している間は連続撃ち可能
					bPartsTouchTrg = false;
					return (int)T_INPUT_STATE.IN_PUTTING;
				}
				return (int)T_INPUT_STATE.NONE;
			}

			// On the first pressed frame the start position is recorded. If it lies on GUI,
			// flagNoTouch blocks the rest of that press until release.
			if(!stateTouch && !bPartsTouching)
			{
				this.v3T = Input.mousePosition;
				if(CheckTouchGUI(v3T))
				{
					flagNoTouch = true;
					return (int)T_INPUT_STATE.NONE;
				}
			}
			else
			{
				// On later pressed frames, a move from the start point of more than
				// DragThresholdPixel counts as a drag.
				this.v3TEnd = Input.mousePosition;
				if( (v3T-v3TEnd).magnitude > DragThresholdPixel) drag = true;
			}
			
			stateTouch = true;
		}
		else
		{
			// Release clears every per-press flag, including the GUI block and part touch.
			stateTouch = false;
			flagNoTouch = false;
			bPartsTouching = false;
			bPartsTouchTrg = false;
			this.shieldDrag = false;
		}
		// Hold time grows only while pressed and not disabled by touchTimeDisabled.
		if (stateTouch && ! this.touchTimeDisabled) {
			this.m_touchTime += Time.deltaTime;
		}

		// A click is reported on the release frame when the hold was shorter than LongTouchTime
		// and camera control is on. It is not reported if the previous frame's result was 4.
		if(this.nStatTouch != 4 && stateOld && !stateTouch && m_touchTime < LongTouchTime && IsEnableCameraControl() ) stateTouchRet = (int)T_INPUT_STATE.CLICK;

		if(stateOld && stateTouch)
		{
			// A short hold with camera control, or a shield drag, reports DRAG_BACKWARD only when
			// dragging, and also resets the timer. A steady drag therefore never becomes a long
			// hold. Otherwise the frame reports DRAG_FOWARD or TOUCH.
			if ((m_touchTime < LongTouchTime && IsEnableCameraControl()) || this.shieldDrag) {
				if (drag) {
					stateTouchRet = (int)T_INPUT_STATE.DRAG_BACKWARD;
					this.m_touchTime = 0;
				}
			}
			else if(drag)stateTouchRet = (int)T_INPUT_STATE.DRAG_FOWARD;
			else stateTouchRet = (int)T_INPUT_STATE.TOUCH;
		}
		// Released frames zero the timer, so each press times from zero.
		if(!stateTouch)this.m_touchTime = 0;
		// Stored so the next frame's click check can see this frame's result.
		this.nStatTouch = stateTouchRet;

		return stateTouchRet;
	}

	// タッチ位置がGUI上ならタッチ判定を返さない
	private bool CheckTouchGUI(Vector3 v3T)
	{
		// With GUI touch disabled every press counts as a GUI hit, so the whole press is ignored.
		if(!guiBattle.TouchEnabled)return true;

		Ray ray = m_UICamera.ScreenPointToRay(v3T);
		// The ray reaches only the UI camera's far clip plane and tests CheckGUILayer only.
		if( Physics.Raycast(ray, m_UICamera.farClipPlane, CheckGUILayer)){
			return true;
		}
		return false;
	}
	private bool CheckTouchParts(Vector3 v3T)
	{
		Ray ray = BattleCamera.ScreenPointToRay(v3T);
		// Unlike the GUI check, this ray has no distance limit.
		if( Physics.Raycast(ray, float.PositiveInfinity, CheckPartsTouchLayer)){
			return true;
		}
		return false;
	}
	public Vector3 GetTouchParsPos()
	{
		Vector3 v3TP = Input.mousePosition;
		Ray ray = BattleCamera.ScreenPointToRay(v3TP);
		// The hit is kept in the hitParts field. The point is lifted by 2 units, and Vector3.zero
		// is returned when nothing on CheckPartsTouchLayer is hit.
		if( Physics.Raycast(ray, out hitParts, float.PositiveInfinity, CheckPartsTouchLayer))
		{
			v3TP = hitParts.point;
			v3TP.y += 2.0f;
			return v3TP;
		}
			
		
		return Vector3.zero;
	}

	////////////////////////////////////////////////////////////////////////////
	// ボタンの有効無効
	public void SetButtonActive(bool enable)
	{
	}

	//ゲーム状態設定(開始演出中のバトル状態は演出の終わりに設定される)
	public void SetGameStat(GameStat state)
	{
		// A Battle request during Start or StartProduction is dropped; every other request reaches
		// GameSet.
		if( state == GameStat.Battle && ( this.m_GameStat == GameStat.Start || this.m_GameStat == GameStat.StartProduction ) )
		{
			return;
		}
		GameSet( state );
	}

	//ゲーム状態設定値(変化時のみ)
	public void GameSet(GameStat state)
	{
		// Repeated requests for the current state do nothing, so m_prevGameStat always holds a
		// different, earlier state.
		if( this.m_GameStat != state)
		{
			this.m_prevGameStat = this.m_GameStat;
			this.m_GameStat = state;


			// The terrain collider is on only in Battle and StartProduction.
			if(this.m_GameStat == GameStat.Battle || this.m_GameStat == GameStat.StartProduction)
			{
				if(!this.terrainCollider.enabled) this.terrainCollider.enabled = true;
			}
			else
			{
				if(this.terrainCollider.enabled) this.terrainCollider.enabled = false;
			}

			// Entering GameOver resets the GUI sound-end flags and stops all SE.
			if (this.m_GameStat == GameStat.GameOver)
			{
				guiBattle.DownSEEnd = false;
				guiBattle.diedSEEnd = false;
				guiBattle.battleBGMEnd = false;
				SingletonMonoBehaviour<SoundPlayer>.Instance.StopAllSE(false);
			}

			// On the result states the server update is held, except in the tactics tutorial. The
			// tactic callbacks lift this hold by setting InhibitUpdate back to false.
			if(TelretiaOnlineProc.IsEnabled())
			{
				//リザルト表示時にサーバ側とタイミングを合わせる
				if( this.m_GameStat == GameStat.GameOver || this.m_GameStat == GameStat.GameOverShowed || this.m_GameStat == GameStat.WaitForEscape )
				{
					if(this.isTacticsTutorial == false)
					{
				    	if(GUI_ServerCommunicate.Instance != null)
						{
							GUI_ServerCommunicate.Instance.InhibitUpdate = true;
						}
					}
				}
			}
		}
	}

	public GameStat GetGameStat()
	{
		return this.m_GameStat;
	}

	/// <summary>
	/// The search window is offered only outside the tutorial.
	/// </summary>
	public void OnClickNextSearchButton()
	{
		if(this.tutorial == null) {
			guiBattle.ShowNextSearchWidnow();
		}
	}

	public void OnClickScoutButton()
	{
	}

	public void OnClickBattleCancelButton()
	{
		if(this.tutorial == null) {
			guiBattle.ShowEscapePvPWindow();
		}
	}

	public void OnClickAcceptEscapePvP() {
		// Escape works only with a pvpController outside development mode. If the battle has
		// already ended, only the window is hidden and touch is disabled.
		if (this.pvpController && ! this.pvpController.IsDevelopmentMode()) {
			guiBattle.HideEscapePvPWindow();
			guiBattle.TouchEnabled = false;
			if (! this.IsBattleEnded()) {
				// Lost population is computed before the state moves to WaitLoading and the end
				// parameter 4 is set. The escape coroutine then starts.
				this.CalcLostPopulation();
				SetEnableTacticsPowerUp( false );
				GameDataHolder.Instance.IsForcibleToWin = false;
				GameSet(GameStat.WaitLoading);
				BattleEndSetEndParam(4);
				StartCoroutine(PvPEscapeCo());				
			}
		}
	}

	//編成画面遷移
	public void OnClickPartyChangeButton()
	{
		// A player-0 soldier that is not an effect unit counts as landed. Parties can be changed
		// only with none landed, before the battle starts and outside the tutorial.
		Predicate<UnitBase> acceptablePlayerUnit = (UnitBase u) =>
		{
			if(u.PlayerNumber != 0) return false;
			if(!u.IsSoldier()) return false;
			if(u.IsEffectUnit()) return false;
			return true;
		};
		List<UnitBase> landedTroops = GetUnitList(acceptablePlayerUnit);
		if(landedTroops.Count <= 0 && !this.gameStartFlg && this.tutorial == null)
		{
			// The party number wraps to 0 after the last party. With three parties, 2 goes to 0,
			// shown as party 1 because the displayed number is one-based.
			GameDataHolder.Instance.PartyNo++;
			if(GameDataHolder.Instance.PartyNo >= ShareTroopsDB.Instance.GetParties().Length ) GameDataHolder.Instance.PartyNo = 0;

			m_battle_properties.partyNo = GameDataHolder.Instance.PartyNo+1;

			InitParty();
			//隊登録分人口を再設定
			SetupPartyPopulation();
			// Population is rebuilt from the new party's setup, replacing any earlier additions.
			nPopulation = human;
			m_battle_properties.Population = (long)nPopulation;
			//派遣不可エフェクトリセット
			this.cantDepart = false;
			SetSortie(0);
			ChangeSortieSplit();
			// Setting isMenuShown also pauses the start countdown in UpdateBattleStartCount while
			// PartyChangeLoad runs.
			this.guiBattle.TouchEnabled = false;
			this.guiBattle.isMenuShown = true;
			this.partyChanging = true;
			StartCoroutine(PartyChangeLoad());
		}
	}

	// 索敵・配置開始
	public void OnClickScoutFirstLine()
	{
		// Line numbers 1 to 3 index both the ramparts and PvPEnemyParameters (number minus one).
		SetScoutRampart(1);
	}
	public void OnClickScoutSecondLine()
	{
		SetScoutRampart(2);
	}
	public void OnClickScoutLastLine()
	{
		SetScoutRampart(3);
	}

	// 索敵・配置終了
	public void OnClickScoutCompleteButton()
	{
		EndScout();
	}

	// 索敵開始
	private void StartScout()
	{
		// Preview mode has its own scout layout; everything else uses the PvP scout layout.
		if (this.pvpController != null && this.pvpController.preview)
			this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_SCOUT;
		else
			this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_SCOUT;

		this.guiBattle.touchPartsEnable = true;

		// カメラのMOVE範囲を広げる
		if (this.GetGameStat() != GameStat.TutorialExplain) CameraScript.SetEnabled(true);
		this.cameraPos = CameraScript.GetBasePos();
		this.cameraZMax = CameraScript.MoveMaxZ;
		this.cameraZMin = CameraScript.MoveMinZ;

		SetScoutRampart(1);

		this.scouting = true;
		this.repop = true;
	}
	
	// 索敵更新
	private void UpdateScout()
	{
		// Floating views follow the camera during scouting and the opening production.
		if (this.scouting || this.m_GameStat == GameStat.StartProduction)
		{
			for (int i = 0; i < this.scoutParamViews.Length; i++)
			{
				if (this.scoutParamViews[i] != null) this.scoutParamViews[i].UpdatePosition();
			}

			if (this.pvpController != null && this.pvpController.preview)
			{
				for (int i = 0; i < this.previewProtectionInfos.Length; i++)
				{
					if (this.previewProtectionInfos[i] != null) this.previewProtectionInfos[i].UpdatePosition();
				}
				if (this.previewWallInfo != null) this.previewWallInfo.UpdatePosition();
			}
		}
		if (this.scouting)
		{
			// The camera is locked while battleBGMEnd is set or the PvP escape window is open.
			if (this.guiBattle.battleBGMEnd || this.guiBattle.IsEscapePvPWindowVisible())
				CameraScript.SetEnabled(false);
			else
				CameraScript.SetEnabled(true);
		}
	}
	
	// 索敵終了
	private void EndScout()
	{
		// Preview mode has its own ready layout; everything else uses the PvP ready layout.
		if (this.pvpController != null && this.pvpController.preview)
			this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_READY;
		else
			this.m_battle_properties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_READY;
		this.guiBattle.touchPartsEnable = true;

		// Restores the Z limits and base position saved by StartScout and ends any camera touch in
		// progress.
		CameraScript.SetEnabled( false );
		CameraScript.MoveMaxZ = this.cameraZMax;
		CameraScript.MoveMinZ = this.cameraZMin;
		CameraScript.SetPos( this.cameraPos );
		CameraScript.ForceTouchEnd();
		HideScoutParamView();

		if (this.pvpController != null && this.pvpController.preview)
		{ 
			// Indicators are parked at y -1000 rather than destroyed, so a later scouting can
			// reuse them.
			for (int i = 0; i < 5; i++)
			{
				this.protectionIndicator[i].transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
				this.stationUnitIndicator[i].transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
			}

			HidePreviewProtectionInfo();
			HidePreviewWallInfo();
		}

		// Standby units are removed and the spawn bits cleared, so the next scouting spawns the
		// lines again.
		this.DestroyStandbyUnit();
		this.standbySpawnedFlag = 0;

		this.m_SelectedRampart = null;
		this.scouting = false;
		if (this.tutorial != null)
		{
			this.tutorial.StartCheck_ScoutEnd();
			// Re-enables the terrain collider that OnClickTacticsScoutButton disabled for the
			// tutorial.
			this.terrainCollider.enabled = true;
		}
	}
	
	// 視点の変更
	private void SetScoutRampart(int rampart_no)
    {
        // Choosing the line that is already selected does nothing.
        if(this.m_SelectedRampart != null && this.m_SelectedRampart.RampartNo == rampart_no)
        {
            return;
        }

        List<SwipeRampart> ramparts = this.GetRampartList();

        // If no rampart matches, m_SelectedRampart keeps its earlier value.
        foreach (SwipeRampart rampart in ramparts)
        {
            if (rampart.RampartNo == rampart_no)
            {
                this.m_SelectedRampart = rampart;
                break;
            }
        }

        this.SpawnStandbyUnit( rampart_no );
        
        this.m_SelectedRampart.SetStationUnitEnable(true);
        
        HideScoutParamView();
        InitScoutParamView(rampart_no);

		// The camera's Z range runs from slot 0's offset to slot 4's offset from the rampart, and
		// the camera starts at the far end. With the rampart at z 100 and offsets of -10 and 30,
		// the range is 90 to 130 and the camera is placed at 130.
		CameraScript.MoveMaxZ = this.m_SelectedRampart.TransformComponent.position.z + GetRampartOffset(4);
		CameraScript.MoveMinZ = this.m_SelectedRampart.TransformComponent.position.z + GetRampartOffset(0);
		Vector3 pos = CameraScript.GetBasePos();
        pos.z = CameraScript.MoveMaxZ;
		CameraScript.SetPos(pos);

        if (this.pvpController != null && this.pvpController.preview)
        {
            // Each of the five slots is parked first. Only slots that have a general on this line
            // are placed again.
            for (int i = 0; i < 5; i++)
            {
                this.protectionIndicator[i].transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
                this.stationUnitIndicator[i].transform.position = new Vector3(0.0f, -1000.0f, 0.0f);

                if (i < PvPEnemyParameters[this.m_SelectedRampart.RampartNo - 1].RampartGenerals.Length)
                {
                    // A general gets a marker when any effect of its defense skill is one of these
                    // seven types. The skill looked up depends on whether the general is the
                    // line's leader.
                    bool is_marker = false;
                    ButtonParameter data = this.PvPEnemyParameters[rampart_no - 1].RampartGenerals[i];
                    GeneralParameter generalParameter = this.GameDataTable.GetGeneralParameter(data.GeneralNo);
                    bool is_leader = (PvPEnemyParameters[this.m_SelectedRampart.RampartNo - 1].DefenseLeaderIdx == i);
                    if (generalParameter != null)
                    {
                        DefenseSkillParameter dsp = this.GameDataTable.GetDefenseSkillParameter(generalParameter.DefenseSkillNo, is_leader);
                        if (dsp != null)
                        {
                            for (int e = 0; e < dsp.EffectParameter.Length; e++)
                            {
                                switch (dsp.EffectParameter[e].EffectType)
                                {
                                    case DEFENSE_SKILL_EFFECT_TYPE.MINE:
                                    case DEFENSE_SKILL_EFFECT_TYPE.CAPTURE:
                                    case DEFENSE_SKILL_EFFECT_TYPE.AMBUSH:
                                    case DEFENSE_SKILL_EFFECT_TYPE.CONFUSION:
                                    case DEFENSE_SKILL_EFFECT_TYPE.MUD_TRAP:
                                    case DEFENSE_SKILL_EFFECT_TYPE.SP_DOWN:
                                    case DEFENSE_SKILL_EFFECT_TYPE.SELECT_TROOPS_TRAP:
                                        is_marker = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }

                    Vector3 target_pos = this.m_SelectedRampart.TransformComponent.position;
                    target_pos.z += GetRampartOffset(i);

                    // Each occupied slot shows exactly one indicator: protection for markers,
                    // station unit otherwise.
                    if (is_marker)
                    {
                        this.protectionIndicator[i].transform.position = target_pos;
                    }
                    else
                    {
                        this.stationUnitIndicator[i].transform.position = target_pos;
                    }
                }
            }
            // Info views are hidden and then rebuilt for the newly selected line.
            HidePreviewProtectionInfo();
            InitPreviewProtectionInfo(rampart_no);
            HidePreviewWallInfo();
            InitPreviewWallInfo(rampart_no);
        }
    }

    // 策指定兵士情報UIの初期化
    private void InitScoutParamView( int rampartNo )
    {
        // 配置ライン取得
        SwipeRampart rampart = null;
        List<SwipeRampart> ramparts = this.GetRampartList();
        foreach ( SwipeRampart temp in ramparts )
        {
            if ( temp.RampartNo == rampartNo ) {
                rampart = temp; 
                break;
            }
        }

        // 表示
        for ( int i = 0; i < this.scoutParamViews.Length; i++ )
        {
            // Shows no more views than exist or than the line has generals. A general with no
            // parameter leaves its slot hidden.
            if ( i >= PvPEnemyParameters[ rampartNo - 1 ].RampartGenerals.Length ) break;
            ButtonParameter data = this.PvPEnemyParameters[ rampartNo - 1 ].RampartGenerals[ i ];
            GeneralParameter generalParameter = this.GameDataTable.GetGeneralParameter( data.GeneralNo );
            if ( generalParameter == null ) continue;

            // The view sits 12 units left of the rampart, 2 units up, at the slot's Z offset.
            Vector3 pos = rampart.TransformComponent.position + new Vector3( -12f, 2f, GetRampartOffset( i ) );
            // Views are created on first use and reused afterwards.
            if ( this.scoutParamViews[ i ] == null ) {
                this.scoutParamViews[ i ] = this.guiBattle.AddScoutParamView( generalParameter.Rarity , data.Level , pos );
            } else {
                this.scoutParamViews[ i ].gameObject.SetActive( true );
                this.scoutParamViews[ i ].Rarity = generalParameter.Rarity;
                this.scoutParamViews[ i ].Level = data.Level;
                this.scoutParamViews[ i ].worldPosition = pos;
            }
            this.scoutParamViews[ i ].UpdatePosition();
        }
    }
    // 策指定兵士情報UIの終了
    private void HideScoutParamView()
    {
        for ( int i = 0; i < this.scoutParamViews.Length; i++ )
        {
            if ( this.scoutParamViews[ i ] != null ) this.scoutParamViews[ i ].Hide();
        }
    }

    // プレビューマーカー情報UIの初期化
    private void InitPreviewProtectionInfo(int rampartNo)
    {
        // 配置ライン取得
        SwipeRampart rampart = null;
        List<SwipeRampart> ramparts = this.GetRampartList();
        foreach (SwipeRampart temp in ramparts)
        {
            if (temp.RampartNo == rampartNo)
            {
                rampart = temp;
                break;
            }
        }

        // 表示
        for (int i = 0; i < this.previewProtectionInfos.Length; i++)
        {
            if (i >= PvPEnemyParameters[rampartNo - 1].RampartGenerals.Length) break;
            ButtonParameter data = this.PvPEnemyParameters[rampartNo - 1].RampartGenerals[i];
            GeneralParameter generalParameter = this.GameDataTable.GetGeneralParameter(data.GeneralNo);
            if (generalParameter == null) continue;

            // Placed 15 units left of the rampart, with a one-based slot number passed as CT.
            Vector3 pos = rampart.TransformComponent.position + new Vector3(-15f, 2f, GetRampartOffset(i));
            TroopsData troopsData = data.ConvertTroopsData();
            if (this.previewProtectionInfos[i] == null)
            {
                this.previewProtectionInfos[i] = this.guiBattle.AddPreviewProtectionInfo(troopsData, i+1, pos);
            }
            else
            {
                this.previewProtectionInfos[i].gameObject.SetActive(true);
                this.previewProtectionInfos[i].SetData = troopsData;
                this.previewProtectionInfos[i].SetCT = i+1;
                this.previewProtectionInfos[i].worldPosition = pos;
            }
            this.previewProtectionInfos[i].UpdatePosition();
        }
    }
    // プレビューマーカー情報UIの終了
    private void HidePreviewProtectionInfo()
    {
        // Unlike the scout views, these are released after hiding, so InitPreviewProtectionInfo
        // always creates new ones.
        for (int i = 0; i < this.previewProtectionInfos.Length; i++)
        {
            if (this.previewProtectionInfos[i] != null)
            {
                this.previewProtectionInfos[i].Hide();
                this.previewProtectionInfos[i] = null;
            }
        }
    }


    // プレビュー壁情報UIの初期化
    private void InitPreviewWallInfo(int rampartNo)
    {
        // 配置ライン取得
        SwipeRampart rampart = null;
        List<SwipeRampart> ramparts = this.GetRampartList();
        foreach (SwipeRampart temp in ramparts)
        {
            if (temp.RampartNo == rampartNo)
            {
                rampart = temp;
                break;
            }
        }

        // 表示
        List<TroopsData> marker = new List<TroopsData>();
        List<TroopsData> wall = new List<TroopsData>();
        // Only effects aimed at the rampart count. STATION_UNIT marks a wall and any other type a
        // marker, so one general can appear in both lists.
        for (int i = 0; i < this.PvPEnemyParameters[rampartNo - 1].RampartGenerals.Length; i++)
        {
            bool is_marker = false;
            bool is_wall = false;
            ButtonParameter data = this.PvPEnemyParameters[rampartNo - 1].RampartGenerals[i];
            GeneralParameter generalParameter = this.GameDataTable.GetGeneralParameter(data.GeneralNo);
            if (generalParameter == null) continue;
            bool is_leader = (PvPEnemyParameters[rampartNo - 1].DefenseLeaderIdx == i);
            DefenseSkillParameter dsp = this.GameDataTable.GetDefenseSkillParameter(generalParameter.DefenseSkillNo, is_leader);
            if (dsp == null) continue;

            foreach (DefenseSkillEffectParameter e in dsp.EffectParameter)
            {
                if (e.Target == DEFENSE_SKILL_TARGET.RAMPART)
                {
                    if (e.EffectType == DEFENSE_SKILL_EFFECT_TYPE.STATION_UNIT)
                    {
                        is_wall = true;
                    }
                    else
                    {
                        is_marker = true;
                    }
                }
            }
            if (is_marker || is_wall)
            {
                TroopsData troopsData = data.ConvertTroopsData();
                if (is_marker) marker.Add(troopsData);
                if (is_wall) wall.Add(troopsData);
            }
        }
        // When no general qualifies, nothing is shown and the hidden earlier view stays hidden.
        if (marker.Count > 0 || wall.Count > 0)
        {
            Vector3 pos = rampart.TransformComponent.position + new Vector3(0f, 2f, 0f);
            if(this.previewWallInfo == null)
            {
                this.previewWallInfo = this.guiBattle.AddPreviewWallInfo(marker.ToArray(), wall.ToArray(), pos);
            }
            else
            {
                this.previewWallInfo.gameObject.SetActive(true);
                // The marker list goes to SetDefenceData and the wall list to SetAttackData.
                this.previewWallInfo.SetDefenceData = marker.ToArray();
                this.previewWallInfo.SetAttackData = wall.ToArray();
                this.previewWallInfo.worldPosition = pos;
            }
            this.previewWallInfo.UpdatePosition();
        }
    }
    // プレビュー壁情報UIの終了
    private void HidePreviewWallInfo()
    {
        // The wall view is only hidden and kept for reuse.
        if(this.previewWallInfo != null)
        {
            this.previewWallInfo.Hide();
        }
    }

    //兵種属性の戦術（全員の攻防を上げる）
    public void OnClickTacticsAllButton()
    {
        // The state stays WaitCallBack until BuyTacticsAllCallBack runs; tactic id 1 is used with
        // allTacticsCost.
        GameSet(GameStat.WaitCallBack);
    	// 戦術権使用宣言
    	BuyTacticsAsync(1, this.m_battle_properties.allTacticsCost, BuyTacticsAllCallBack);
    }

    public void BuyTacticsAllCallBack(bool is_success)
    {
        // Lifts the server-update hold set in GameSet, except in random matches.
        if (TelretiaOnlineProc.IsEnabled() && ! this.pvpController.isRandomMatch) {
            if (GUI_ServerCommunicate.Instance != null) {
                GUI_ServerCommunicate.Instance.InhibitUpdate = false;
            }
    	}

        if (is_success)
        {
        	// On success this method leaves the state as it is and starts the animation coroutine
        	// by name with 1.6. On failure it returns to Battle.
        	this.guiBattle.StartTacticsAnimation("自軍強化 / SPチャージ");

            StartCoroutine("AllTacticsAnimProc", 1.6f);
        }
        else {
    	    GameSet(GameStat.Battle);
        }
    }

    // 索敵の戦術
	public void OnClickTacticsScoutButton()
	{
		// After the first purchase scoutEnabled stays set, so later scouting starts without
		// paying.
		if(this.scoutEnabled)
		{
			if (this.tutorial != null)
			{
				this.terrainCollider.enabled = false;
			}
			StartScout();
		}
		else
		{
            GameSet(GameStat.WaitCallBack);
			// 戦術権使用宣言
			BuyTacticsAsync(2, this.m_battle_properties.scoutCost, BuyTacticsScoutCallBack);
		}
	}

	/// <summary>
	/// Battle is restored before the result is checked, so both outcomes leave WaitCallBack.
	/// </summary>
	public void BuyTacticsScoutCallBack(bool is_success)
    {
        if (TelretiaOnlineProc.IsEnabled() && ! this.pvpController.isRandomMatch) {
            if (GUI_ServerCommunicate.Instance != null) {
                GUI_ServerCommunicate.Instance.InhibitUpdate = false;
            }
    	}

        GameSet(GameStat.Battle);

    	if (is_success)
        {
			StartScout();

			// A successful purchase allows repeat scouting and extends the countdown by
			// scout_ticket_add_time through the clamping setter.
			this.scoutEnabled = true;
			this.guiBattle.TacticMultiple = true;
            // 戦術を使用時に戦略権を時間加算で追加
            SetBattleStartCount(BattleStartCount + CommonData.scout_ticket_add_time);
        }
    }

    //兵種属性の戦術（全員のパワー強化）
    public void OnClickTacticsPowerUpButton()
    {
        // Tactic id 3 with powerUpCost; BuyTacticsPowerUpCallBack ends the wait.
        GameSet(GameStat.WaitCallBack);
    	// 戦術権使用宣言
    	BuyTacticsAsync(3, this.m_battle_properties.powerUpCost, BuyTacticsPowerUpCallBack);
    }
    public void BuyTacticsPowerUpCallBack(bool is_success)
    {
        if (TelretiaOnlineProc.IsEnabled() && ! this.pvpController.isRandomMatch) {
            if (GUI_ServerCommunicate.Instance != null) {
                GUI_ServerCommunicate.Instance.InhibitUpdate = false;
            }
    	}

    	if (is_success)
        {
        	this.guiBattle.StartTacticsAnimation("自軍強化");
            StartCoroutine("PowerUpTacticsAnimProc", 1.6f);
        }
        else {
    	    GameSet(GameStat.Battle);
        }
    }

    // SPチャージの戦術
    public void OnClickTacticsSPChargeButton()
    {
        // Tactic id 4 with spChargeCost; BuyTacticsSPChargeCallBack ends the wait, returning to
        // Battle on failure.
        GameSet(GameStat.WaitCallBack);
    	// 戦術権使用宣言
    	BuyTacticsAsync(4, this.m_battle_properties.spChargeCost, BuyTacticsSPChargeCallBack);
    }
    public void BuyTacticsSPChargeCallBack(bool is_success)
    {
        if (TelretiaOnlineProc.IsEnabled() && ! this.pvpController.isRandomMatch) {
            if (GUI_ServerCommunicate.Instance != null) {
                GUI_ServerCommunicate.Instance.InhibitUpdate = false;
            }
    	}

        if (is_success)
        {
        	this.guiBattle.StartTacticsAnimation("SPチャージ");
            StartCoroutine("SPChargeTacticsAnimProc", 1.6f);
        }
        else {
    	    GameSet(GameStat.Battle);
        }
    }

	////////////////////////////////////////////////////////////////////////////
	// GUI・入力にまつわる関数・プロセス群（ここまで）
	////////////////////////////////////////////////////////////////////////////
}
