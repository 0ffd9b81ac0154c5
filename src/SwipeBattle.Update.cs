/*
 * Runs the battle scene frame by frame. Update switches on gameStat: each case does one step of
 * work and usually calls GameSet to change state. The states run from the opening camera
 * production, through the battle and its end states, to the result dialog, the chain of post-win
 * bonus checks and finally a scene change. FixedUpdate runs TeamControl only during Battle,
 * turning swipes into spawned teams paid from the sortie gauge. calcSpawnPos and
 * CheckBossForbidden decide where teams may appear. SetGameOverDialog sets goodWin, which the
 * later states read to choose the win or lose path.
 */
using UnityEngine;
using System;
using Gui;

public partial class 
SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// Reads the base population of the selected party and uses it as the starting human count, the
	/// population cap and nPopulation. It then stores the same value as basePopulation in the PvP
	/// or raid record, whichever this battle uses.
	/// </summary>
	void 
	SetupPartyPopulation()
	{
		Share.TroopsPartyInformation party = ShareTroopsDB.Instance.GetPartyByIndex( GameDataHolder.Instance.PartyNo );
		int population = 0;
		bool isLimit = false;
		GameDataHolder.Instance.GetBasePopulationInParty( party, out population, out isLimit );
		human = population;
		LimitPopulationMax = human;
		nPopulation = human;

		// Called after LimitPopulationMax is assigned, so it runs with the new cap already in
		// place.
		SetLimitPopulation();

		if( IsPvP() == true ){
			pvpData.basePopulation = (long)human;
		}
		else{
			raidData.basePopulation = (long)human;
		}
	}

	/// <summary>
	/// A state that calls GameSet only takes effect in the next frame's switch, so most transitions
	/// cost one frame. After the switch, a pending combo hit is applied, unless a case returned
	/// early.
	/// </summary>
	void 
	Update ()
	{
		switch( gameStat ){
		case GameStat.Start:
		{
			// With no StayProc this state does nothing, so only the PvP path from StartProduction,
			// which requires a StayProc, leads here.
			if( StayProc != null ){
				if( !StayProc.IsLoading() ){
					GameSet( GameStat.Battle );
					if( battleGui.layoutMode == GUI_BattleB_Properties.LAYOUT_MODE.PvP_READY ){
						battleGui.isVisibleReady = true;
						battleGui.isVisibleVersus = true;
						battleGui.isVisibleStartCount = true;
					}
					if( tutorial != null ){
						tutorial.StartCheck_BattleStart();
					}
				}
			}
		}
		break;
		case GameStat.StartProduction:
		{
			// With no StayProc this still runs; there is then no loading progress to wait for.
			if( StayProc == null || !StayProc.IsLoading() ){
				// The text shown below is guarded by isOpenDamageEffect, so it appears once.
				// StartLobiRecording has no such guard and is called on every frame that meets
				// these conditions.
				if( StayProc != null && !StayProc.isReplayMode && !StayProc.isContinue && !StayProc.IsShowLoadingProgress() ){
					SingletonMonoBehaviour<TelretiaStayProc>.instance.StartLobiRecording();
					if( isOpenDamageEffect == false && IsRaid() == true && isBigBossMode == true && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID ){
						battleGui.ShowBlancNoirText();
						isOpenDamageEffect = true;
					}
				}

				// elapsedTime is clamped to StartProductionTime so the lerp factor never passes 1.
				// For example, with StartProductionTime 2 and elapsedTime 1, the camera sits
				// halfway between the start position and DefaultCameraTargetPos.
				elapsedTime += Time.deltaTime;

				if( elapsedTime > StartProductionTime ){
					elapsedTime = StartProductionTime;
				}
				CameraScript.SetPos( Vector3.Lerp( StartProductionCameraPosition, DefaultCameraTargetPos, elapsedTime / StartProductionTime ) );
				// The production ends only once the camera has arrived and no loading progress is
				// shown. At that point, boss battles that are not invasions enable boss 1 and play
				// its appearance.
				if( elapsedTime >= StartProductionTime &&
				    ( StayProc == null || StayProc.IsShowLoadingProgress() == false ) ){
					if( IsBossBattle() == true && IsInvasionBattle() == false )
					{
						SwipeBossBase boss = (SwipeBossBase)GetBoss( 1, true );
						boss.SetEnable( true );
						boss.BossAppear();
					}
				
					HideScoutParamView();
					
					// PvP goes back to Start, which waits for loading and then enters Battle with
					// the ready and versus overlays. Other modes enter Battle directly.
					if( StayProc != null && IsPvP() == true ){
						GameSet( GameStat.Start );
					}
					else{
						// Big-boss raids that have a party target time enter Battle with the
						// battle UI hidden.
						if( IsRaid() == true && isBigBossMode == true && PartyTargetTime > 0 ){
							battleGui.isVisibleBattleUI = false;
						}
						else{
							battleGui.isVisibleBattleUI = true;
						}
						GameSet( GameStat.Battle );
						if( tutorial != null ){
							tutorial.StartCheck_BattleStart();
						}
					}
				}
				UpdateScout();
			}
			// Written every frame of this state, even while loading, so the timer display stays
			// current.
			m_battle_properties.remainTime = (float)remainTime;
			m_battle_properties.timeColor = GetTimeLimitColor( (float)remainTime );
			UpdateRaidTime();
		}
		break;
		case GameStat.Battle:
		{
			/// 残り時間
			if( IsTimeProgress() == true ){
				// Whole seconds before and after the decrement are compared, so the sound block
				// runs once per second boundary. For example, going from 30.02 to 29.99 gives 30
				// against 29, and SE_111 plays.
				int prevRemain = (int)GetTimeRemain();
				// The clock freezes while the tutorial marks time counting as invalid, or while
				// the debug stopCount flag is set.
				if( tutorial == null || !tutorial.IsInvalidTimeCount() ){
					if( IsDebugTimeCount() == false ){
						remainTime = remainTime - Time.deltaTime;
					}
				}
				
				if( prevRemain > (int)GetTimeRemain() ){
					if( prevRemain == 30 ){
						SingletonMonoBehaviour<SoundPlayer>.instance.PlaySE( "SE_111", false, true, false );
					}
					else if( GetTimeRemain() <= PartyTargetTime_Decimal_SE_Timing ){
						// Below PartyTargetTime_Decimal_SE_Timing, each second boundary plays
						// SE_071 and shows the countdown rounded up; 4.98 shows 5. The countdown
						// is not shown while the game-over count is visible.
						SingletonMonoBehaviour<SoundPlayer>.instance.PlaySE( "SE_071", false, true, false );
						if( battleGui.isGameOverCount == false ){
							battleGui.isVisibleCountdown = true;
							battleGui.countdown = (int)(Math.Ceiling( (double)GetTimeRemain() ));
						}
					}
					m_battle_properties.timeColor = GetTimeLimitColor( (float)remainTime );
				}
				
				/// 現在のコンボの時間
				if( comboRemainTime > 0 && isComboTimeMax == false ){
					// The combo timer runs down only while it is positive and not at its maximum.
					// When it expires, the combo count resets and the timer is clamped to 0. The
					// gauge is the remaining fraction: 1.5 left of a ComboTime of 3 gives 0.5.
					if( tutorial == null || !tutorial.IsComboPause() ){
						comboRemainTime = comboRemainTime - Time.deltaTime;
						if( comboRemainTime <= 0f ){
							m_comboCount = 0;
							comboRemainTime = 0f;
						}
						battleGui.comboGauge = comboRemainTime / ComboTime;
					}
				}
				
				// The game-over countdown is cancelled as soon as population is no longer lost.
				// Otherwise it ticks with one SE per whole second. At zero the battle is lost and
				// the end parameter is 0 for RAID-mode raids and 2 for PvP and other raids. The
				// return skips the rest of the frame, including the combo block.
				if( battleGui.isGameOverCount == true && IsBattleEnded() == false ){
					if( IsLostPopulation() == false ){
						battleGui.isGameOverCount = false;
					}
					else{
						int prevGameOverTime = (int)UpdateGameOverTime;
						UpdateGameOverTime -= Time.deltaTime;
						battleGui.gameOverCount = (int)(Math.Ceiling( (double)UpdateGameOverTime ));
						if( prevGameOverTime > (int)UpdateGameOverTime ){
							SingletonMonoBehaviour<SoundPlayer>.instance.PlaySE( "SE_071", false, true, false );
						}
						if( UpdateGameOverTime <= 0f ){
							GameSet( GameStat.Lose );
							if( IsPvP() ){
								BattleEndSetEndParam( 2 );
							}
							else if( IsRaid() ){
								if( ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID ){
									BattleEndSetEndParam( 0 );
								}
								else{
									BattleEndSetEndParam( 2 );
								}
							}
							return;
						}
					}
				}
				
				UpdateTrap();
				UpdateSpecialAttackEffect();
				UpdateKingRepair();
				UpdateCantSelectTroops();
			}
			else if( IsPvP() || (IsRaid() == true && isBigBossMode == true && PartyTargetTime > 0) ){
				// Before the clock starts, PvP and big-boss raids with a party target time run the
				// battle start count instead.
				UpdateBattleStartCount();
			}
			
			/// 部隊ゲージ増加
			UpdateCharge();
			// These updates run on every Battle frame, whether or not the clock is running.
			UpdateAutoCamera();
			
			UpdateSkillStatusIcon();
			UpdateScout();
	
	        /// カメラ振動
			CameraShakeUpdate();

			// On time-up, remainTime is held at 0 and the TimeOver end is triggered only if no
			// other end came first. The return happens on every such frame, so the display updates
			// below and the combo block are skipped.
			if( remainTime <= 0 ){
				remainTime =  0;
				if( IsBattleEnded() == false ){
					GameSet( GameStat.TimeOver );
					m_battle_properties.remainTime = (float)remainTime;
					UpdateRaidTime();
					if( IsPvP() ){
						BattleEndSetEndParam( 2 );
					}
					else if( IsRaid() ){
						if( ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID ){
							BattleEndSetEndParam( 0 );
						}
						else{
							BattleEndSetEndParam( 2 );
						}
					}
				}
				return;
			}
			m_battle_properties.remainTime = (float)remainTime;
			UpdateRaidTime();
			
			UpdateHitEffectOrder();
			UpdateGeneralButton();
		}
		break;
		case GameStat.SpecialAttack:
		{
			// Acts once per raised specialAttack flag. If kill animations are queued, they start
			// and the state stays SpecialAttack; otherwise the battle resumes. The flag is cleared
			// in both cases.
			if( specialAttack ){
				if( KillAnimList.Count > 0 ){
					StartKillAnimation();
				}
				else{
					GameSet( GameStat.Battle );
				}
				specialAttack = false;
			}
		}
		break;
		case GameStat.TroopsCutIn:
		{
		}
		// Has no per-frame work; leaving this state needs a GameSet from elsewhere.
		break;
		case GameStat.LoseSeq:
		{
			GameSet( GameStat.Lose );
		}
		break;
		case GameStat.Lose:
		{
			// Stops the boss, pauses the GUI and builds the lose dialog, then moves to GameOver in
			// the same frame.
			if( m_CurrentBoss != null ){
				m_CurrentBoss.StopBattle();
			}
			GUIPause();
			SetGameOverDialog( 1 );
			GameSet( GameStat.GameOver );
			battleGui.comboGauge = 0f;

			// SetGameOverDialog( 1 ) has just cleared goodWin, so every PvP loss gets a one-second
			// waitTime.
			if( IsPvP() && !goodWin ){
				waitTime = 1f;
			}
		}
		break;
		case GameStat.WinSeq:
		{
			if( !isSequenceReady )
			{
				break;
			}
		
			// A tap clears waitTime. Until waitTime runs out, the method returns rather than
			// breaks, so the combo block waits too.
			if( Input.GetButtonDown( "Fire1" ) == true )
			{
				waitTime =  0;
			}
			if( (waitTime -= Time.deltaTime) > 0 )
			{
				return;
			}
			
			// Spawns BattleWinSeq at the king's position once, then hands the dialog work to the
			// Win state.
			GameObject.Instantiate(
				BattleWinSeq,
				GetKing().transform.position,
				Quaternion.identity
			);

			GameSet( GameStat.Win );
		}
		break;
		case GameStat.Win:
		{
			// Type 0 makes SetGameOverDialog set goodWin to true.
			GUIPause();
			SetGameOverDialog( 0 );
			GameSet( GameStat.GameOver );
			battleGui.comboGauge = 0f;
		}
		break;
			
		case GameStat.Escape:
		{
			if( m_CurrentBoss != null ){
				m_CurrentBoss.StopBattle();
			}
			// Like Lose, but the king plays its lose animation and isEscaped is set. Later,
			// isEscaped rules out the continue window and the raid result screen.
			GetKing().StartLoseAnim();
			GUIPause();
			SetGameOverDialog( 1 );
			isEscaped = true;
			battleGui.comboGauge = 0f;
			GameSet( GameStat.GameOver );
		}
		break;
			
		case GameStat.WaitForEscape:
		{
		    /// シーケンス待機
		    if( !isSequenceReady )
			{
				break;
			}
			
			// Once the sequence is ready, records lost population, turns off the tactics power-up
			// and starts the return to the city. The state then parks in WaitLoading.
			if( Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null ){
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.startCommunicating = false;
			}
			
			CalcLostPopulation();
			SetEnableTacticsPowerUp( false );
			
			GameDataHolder.Instance.initNetwork = false;
			StartCoroutine( "ChangeSceneToCity", 0f );
			GameSet( GameStat.WaitLoading );
		}
		break;
			
		case GameStat.TimeOver:
		{
			if( m_CurrentBoss != null ){
				m_CurrentBoss.StopBattle();
			}
			
			GUIPause();
			// Type 2 counts as a loss: goodWin becomes false.
			SetGameOverDialog( 2 );
			GameSet( GameStat.GameOver );
			battleGui.comboGauge = 0f;
		}
		break;
		case GameStat.End:
		{
			if( StayProc != null ){
				int selecting = 0;
				// PvP and Quest_Boss battles reload with stage 0; other modes reload
				// StayProc.stageIndex. Without a StayProc, the current Unity level is reloaded.
				// WaitLoading stops this from running twice.
				if( IsPvP() )
				{
					selecting = 0;
				}
				else
				{
					if( StayProc.GetBattleMode() == TelretiaStayProc.TelretiaBattleMode.Quest_Boss )
					{
						selecting = 0;
					}
					else
					{
						selecting = StayProc.stageIndex;
					}
				}
				StayProc.ChangeScene( TelretiaStayProc.SceneType.Battle, selecting, null );
			}
			else{
				Application.LoadLevel( Application.loadedLevelName );
			}
			
			GameSet( GameStat.WaitLoading );
		}
		break;
		case GameStat.WaitLoading:
		{
		}
		break;
		case GameStat.Pause:
		{
			// While paused, only the scout view is updated.
			UpdateScout();
		}
		break;
			
		case GameStat.GameOver:
		{
		    /// シーケンス待機
		    if( !isSequenceReady )
			{
				break;
			}
			
			// The communicating flag is cleared on every ready frame. A tap skips the running
			// result animation (the battle-end animation for RAID-mode raids) and moves to
			// GameOverShowed.
			if( Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null ){
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.startCommunicating = false;
			}
			
			if( Input.GetButtonDown( "Fire1" ) == true )
			{
				if( IsRaid() == true && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID ){
					battleGui.SkipBattleEndAnim();
				}
				else{
					if( goodWin == true ){
						battleGui.SkipWinAnim();
					}
					else{
						battleGui.SkipLoseAnim();
					}
				}
				GameSet( GameStat.GameOverShowed );
			}
			if( waitTime > 0 ){
				waitTime -= Time.deltaTime;
			}
		}
		break;
			
		case GameStat.GameOverShowed:
		{
		    /// シーケンス待機
		    if( !isSequenceReady )
			{
				break;
			}
			if( Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null ){
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.startCommunicating = false;
			}
			
			// Waits until every queued hit effect has finished before accepting the tap.
			if( m_HitEffectLists.Count > 0 ){ 
				break;
			}

			if( Input.GetButtonDown( "Fire1" ) == true )
			{
				if( goodWin == true ){
					battleGui.HideWinAnim();
				}
				else{
					battleGui.HideLoseAnim();
				}

				// A tutorial loss hides all result panels and restarts the same stage directly.
				if( goodWin == false && tutorial != null ){
					battleGui.isVisibleWinAnim = false;
					battleGui.isVisibleLoseAnim = false;
					battleGui.isVisibleResult = false;
					battleGui.isVisibleContinue = false;
					GameDataHolder.Instance.IsQuestRetry = false;
					GameDataHolder.Instance.initNetwork = false;

					StayProc.ChangeScene(
						TelretiaStayProc.SceneType.Battle,
						StayProc.stageIndex,
						null
					);
					
					GameSet( GameStat.WaitLoading );
				}
				else{
					CalcLostPopulation();
					// Replays end in PreviewResult. Wins enter the bonus chain. Quest losses
					// without escape show the continue window. PvP results, and RAID-mode raid
					// results without escape, show the result screen. Every other case returns to
					// the city after a 0.3-second coroutine delay.
					if( StayProc != null && StayProc.isReplayMode ){
						battleGui.isPlaybackEnd = true;
						GameSet( GameStat.PreviewResult );
					}
					else if( goodWin == true ){
						/// クエスト勝利
						CheckOpenNormalQuest();
						GameSet( GameStat.ClearTimeBonusCheck );
					}
					else if( IsPvP() == false && isEscaped == false && IsRaid() == false ){
						ShowContinueWindow();
						GameSet( GameStat.QuestClear );
					}
					else{
						if( IsPvP() == true ){
							ShowResult();
						}
						else if( IsRaid() == true && ( ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID && isEscaped == false ) ){
							ShowResult();
						}
						else{
							StartCoroutine( "ChangeSceneToCity", 0.3f );
						}
						GameSet( GameStat.QuestClear );
					}
				}
			}
			if( waitTime > 0 ){
				waitTime -= Time.deltaTime;
			}
		}
		break;
			
		case GameStat.ClearTimeBonusCheck:
		{
			// The bonus chain runs in order: clear-time bonus, lost-population bonus,
			// all-stage-clear bonus, technical-quest unlock, and finally the result screen. The
			// bonus display states themselves have no per-frame work here.
			if( CheckClearTimeBonus() == true ){
				ShowClearTimeBonus();
				GameSet( GameStat.ClearTimeBonus );
			}
			else{
				GameSet( GameStat.LostPopulationBonusCheck );
			}
		}
		break;
		case GameStat.ClearTimeBonus:{
		}
		break;
			
		case GameStat.LostPopulationBonusCheck:{
			if( CheckLostPopulationBonus() == true ){
				ShowLostPopulationBonus();
				GameSet( GameStat.LostPopulationBonus );
			}
			else{
				GameSet( GameStat.AllStageClearBonusCheck );
			}
		}
		break;
			
		case GameStat.LostPopulationBonus:{
		}
		break;
		
		case GameStat.AllStageClearBonusCheck:{
			// Applies only to quests, not raids or PvP, and only while isAllStageClearShown is
			// false. When the bonus is shown, this case itself does not change the state.
			if( IsRaid() == false && IsPvP() == false && GameDataHolder.Instance.isAllStageClearShown == false && GameDataHolder.Instance.IsAllStageClearQuest( 0 ) == true ){
				ShowAllStageClearBonus();
			}
			else{
				GameSet( GameStat.OpenTechnicalQuestCheck );
			}
		}
		break;
			
		case GameStat.AllStageClearBonus:{
		}
		break;
			
		case GameStat.OpenTechnicalQuestCheck:{
			if( CheckOpenTechnicalQuest() == true ){
				// Shows only the first entry of m_OpenList.
				ShowOpenTechnicalQuest( m_OpenList[ 0 ] );
				GameSet( GameStat.OpenTechnicalQuest );
			}
			else{
				ShowResult();
				GameSet( GameStat.QuestClear );
			}
		}
		break;
			
		case GameStat.OpenTechnicalQuest:{
		}
		break;
			
		case GameStat.QuestClear:{
			/// シーケンス完了
		}
		break;
			
		case GameStat.PreviewResult:{
			/// シーケンス完了
		}
		break;
			
		case GameStat.TutorialExplain:{
			/// シーケンス完了
		}
		break;
		}
	
		// A hit is applied only while the combo is unlocked. While locked, comboHit stays nonzero
		// and is applied in a later frame. The colour follows boss 1's stun percent: at least 1 or
		// chance time gives RED, then 0.75 ORANGE, 0.5 YELLOW, 0.25 GREEN, and anything lower
		// BLUE. For example, 0.6 gives YELLOW.
		if( comboHit != 0 && isComboLocked == false ){
			m_battle_properties.comboCount = m_comboCount;
			battleGui.comboGauge = 1f;
			comboRemainTime = ComboTime;
			comboHit = 0;
			
			SwipeBossBase boss = (SwipeBossBase)GetBoss( 1, false );
			if( boss != null ){
				float stunPercent = boss.GetStunComboPercent();
				if( stunPercent >= 1f || boss.IsChanceTime() == true ){
					battleGui.comboColor = Share.COMBO_COLOR.RED;
				}
				else if( stunPercent >= 0.75f ){
					battleGui.comboColor = Share.COMBO_COLOR.ORANGE;
				}
				else if( stunPercent >= 0.5f ){
					battleGui.comboColor = Share.COMBO_COLOR.YELLOW;
				}
				else if( stunPercent >= 0.25f ){
					battleGui.comboColor = Share.COMBO_COLOR.GREEN;
				}
				else{
					battleGui.comboColor = Share.COMBO_COLOR.BLUE;
				}
			}
		}
	}

	/// <summary>
	/// True for every end, result, bonus and loading state. False for Start, StartProduction,
	/// Battle, SpecialAttack, TroopsCutIn, Pause, End, TutorialExplain and any state not listed.
	/// </summary>
	public bool IsBattleEnded()
	{
		switch( gameStat ){
		case GameStat.Win:
		case GameStat.Lose:
		case GameStat.WinSeq:
		case GameStat.LoseSeq:
		case GameStat.Escape:
		case GameStat.WaitForEscape:
		case GameStat.TimeOver:
		case GameStat.GameOver:
		case GameStat.GameOverShowed:
		case GameStat.ClearTimeBonusCheck:
		case GameStat.ClearTimeBonus:
		case GameStat.LostPopulationBonusCheck:
		case GameStat.LostPopulationBonus:
		case GameStat.AllStageClearBonusCheck:
		case GameStat.AllStageClearBonus:
		case GameStat.OpenTechnicalQuestCheck:
		case GameStat.OpenTechnicalQuest:
		case GameStat.QuestClear:
		case GameStat.FriendPoint:
		case GameStat.PreviewResult:
		case GameStat.WaitLoading:
			return true;
		}

		return false;
	}

	/// <summary>
	/// True only when a StayProc with debug data asks for the clock to stop. Update then leaves
	/// remainTime unchanged.
	/// </summary>
	bool IsDebugTimeCount()
	{
		if( ( StayProc != null ) && ( StayProc.debugData != null ) && ( StayProc.debugData.stopCount == true ) )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Type 0 is a win and types 1 and 2 are losses. Type 3 leaves goodWin false and skips all
	/// result texts and BGM. Every type stops the clock, disables the after-result tap, deactivates
	/// the buttons, stops the BGM and hides the battle UI.
	/// </summary>
	void SetGameOverDialog( int type )
	{
		goodWin = false;
		switch( type ){
		case 0:
			goodWin = true;
			break;
		case 1:
		case 2:
			goodWin = false;
			break;
		case 3:
			
			break;
		}

		isTimeCountStarted = false;
		afterResult_enableTap.enabled = false;

		SetButtonActive( false );

		SingletonMonoBehaviour<SoundPlayer>.instance.StopBGM();

		battleGui.isVisibleBattleUI = false;
		
		if( type != 3 )
		{
			string targetTimeText = string.Empty;
			string targetPopulationText = string.Empty;
			// "#,0" inserts group separators, so 12345 becomes "12,345 人".
			string satisfactionText = ((long)SumSatisfaction).ToString( "#,0" ) + " 人";
			if( IsPvP() )
			{
				targetTimeText = "――.―― 秒";
				targetPopulationText = "―――,――― 人";
			}
			else
			{
				targetTimeText = ((float)m_StageInformation.TargetTime).ToString( "F2" ) + " 秒";
				targetPopulationText = m_StageInformation.Population.ToString( "#,0" ) + " 人";
			}

			string clearTimeText =string.Empty;
			
			if( IsRaid() == true ){
				if( goodWin == true ){
					clearTimeText = GetRaidTime().ToString( "F3" ) + " 秒";
				}
				else{
					clearTimeText = "――.――― 秒";
				}
			}
			else if( goodWin == true && tutorial == null ){
				// mPauseTime is divided by 1000 before it is added. For example, TimeLimit 60,
				// remainTime 15.5 and mPauseTime 2000 give "46.50 秒".
				clearTimeText = (TimeLimit - remainTime + mPauseTime / 1000d).ToString( "F2" ) + " 秒";
			}
			else{
				clearTimeText = "――.―― 秒";
			}

			if( IsRaid() == true ){
				bool isNewRecord = false;
				if( ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.NORMAL ){
					// bestRecord is divided by 1000 before the comparison with GetRaidTime. The
					// count shown already includes this win.
					if( goodWin == true && GetRaidTime() < ShareRaid.Instance.GetRaidInfo().bestRecord / 1000.0d ){
						isNewRecord = true;
					}
					long count = ShareRaid.Instance.GetRaidInfo().totalCount;
					if( goodWin == true ){
						count = count + 1;
					}
					string countText = count.ToString();
					if( goodWin == true ){
						battleGui.StartWinAnim( clearTimeText, countText, satisfactionText, isNewRecord );
					}
					else{
						battleGui.StartLoseAnim( clearTimeText, countText, satisfactionText, isNewRecord );
					}
					battleGui.HideRaidTime();
				}
				else if( ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID ){
					string scoreText = string.Empty;
					string totalText = string.Empty;
					// When status is 1, the score shows "--" and the total is unchanged. Otherwise
					// the score is added to the total, and it is a new record if it beats
					// bestRecord.
					if( raidData.status == 1 ){
						scoreText = "--";
						totalText = ShareRaid.Instance.GetRaidInfo().totalCount.ToString( "#,0" );
					}
					else{
						if( raidData.score > ShareRaid.Instance.GetRaidInfo().bestRecord ){
							isNewRecord = true;
						}
						scoreText = raidData.score.ToString( "#,0" );
						totalText = ( ShareRaid.Instance.GetRaidInfo().totalCount + raidData.score ).ToString( "#,0" );
					}
					battleGui.StartBattleEndAnim( scoreText + "pt", totalText + "pt", satisfactionText, isNewRecord );
				}
			}
			else if( goodWin == true )
			{
				battleGui.StartWinAnim( clearTimeText, satisfactionText, targetTimeText, targetPopulationText );
			}
			else
			{
				battleGui.StartLoseAnim( clearTimeText, satisfactionText, targetTimeText, targetPopulationText );
			}
			
			AudioSource result = null;
			if( IsPlayWinBGM() )
			{
				result = SingletonMonoBehaviour<SoundPlayer>.instance.PlayBGM( "BGM_501", false );
			}
			else
			{
				result = SingletonMonoBehaviour<SoundPlayer>.instance.PlayBGM( "BGM_503", false );
			}
			
			// The length of the clip that just started is passed to PlayResultBGM.
			StartCoroutine( "PlayResultBGM", 
				result.clip.length
			);
		}
	}
	
	/// <summary>
	/// RAID-mode raids play the win BGM when time ran out, when population was lost without
	/// escaping, or when the boss is dead. This can happen even when goodWin is false. Other modes
	/// follow goodWin.
	/// </summary>
	bool IsPlayWinBGM()
	{
		if( IsRaid() == true && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID ){
			if( GetTimeRemain() <= 0 || ( IsLostPopulation() == true && isEscaped == false ) || m_CurrentBoss.IsDead() == true ){
				return true;
			}
			return false;
		}
		
		return goodWin;
	}
	
	/// <summary>
	/// Swipe input and sortie refill run on the physics step, and only during Battle.
	/// </summary>
	void
	FixedUpdate()
	{
		if( gameStat == GameStat.Battle )
		{
			TeamControl();
		}
	}
	
	/// <summary>
	/// Touch states 1 to 3 mean swiping and 4 means camera control; any other state is treated as a
	/// release. A swipe leaves a team wherever it travels far enough on allowed ground, and
	/// releasing activates the teams. Big-boss raids with a party target time ignore input until
	/// the clock has started.
	/// </summary>
	void TeamControl()
	{
		if( !isTimeCountStarted && isBigBossMode == true && IsRaid() == true && PartyTargetTime > 0 ){
			return;
		}

		int touchState = CheckTouching();
		// The camera is disabled on every step unless the map is being dragged. Touch state 4 may
		// enable it again.
		if( isMapDrag == false ){
			CameraScript.SetEnabled( false );
		}

		if( touchState == 4 ){
			if( IsEnableCameraControl() == true ){
				CameraScript.SetEnabled( true );
			}
			charge = false;
		}
		else{
			if( ( touchState == 1 || touchState == 2 || touchState == 3 ) &&
			    !isInputLocked && bStart && PlayerGeneralDataList.Count > m_battle_properties.BattleStartSlotIndex && !isMapDrag && !isTouchCanceled ){
				bool isHideEffect = false;
				bool isSpawn = false;
				PlayerGeneralData pgd = PlayerGeneralDataList[ m_battle_properties.BattleStartSlotIndex ];
				// The cost comes from the troop in the slot chosen as BattleStartSlotIndex.
				spawnCost = pgd.i_troopsData.PLVMaster.Cost;
				Vector3 mousePos = Input.mousePosition;	// マウス場所
				Ray ray = BattleCamera.ScreenPointToRay( mousePos );
				RaycastHit hit;
				Vector3 spawnPos = Vector3.zero;
				Vector3 targetPos = Vector3.zero;
				// calcSpawnPos returns true for a forbidden point and may move hit.point out of a
				// forbidden zone. spawnPos therefore takes the adjusted point, while targetPos
				// keeps the raw ground hit.
				bool isForbidden = calcSpawnPos( ray, out hit, out targetPos );
				if( !isForbidden && !IsSortieLimit() && !IsCantSelectTroops( m_battle_properties.BattleStartSlotIndex ) ){
					if( !RampartPassedCheck( hit.point ) ){
						spawnPos = hit.point;
						// The sortie is rounded up before the check. For example, 4.2 sortie
						// covers a cost of 5, but 3.9 does not.
						if( Mathf.Ceil( nSortie ) - spawnCost >= 0f && CheckFreeTeamInstance( pgd.General, 0 ) && !IsMapOut( spawnPos ) ){
							/// チャージ開始
							StartCharge( pgd );

							UpdateSwipeEffect( true, targetPos, false );
							UpdateSwipeChargeEffect( true, spawnPos );
							SetVisibleSwipeChargeEffect( m_ChargeColorType );

							// The first point of a swipe always spawns a team and sets rhythmCount
							// to 1. After that, a team spawns only when the finger has moved at
							// least ViewSperectionRang from the last spawn point.
							if( charge ){
								float distance = (oldPoint - spawnPos ).magnitude;
								if( distance >= ViewSperectionRang ){
									addistance += distance;
									rhythmCount += 1;
									oldPoint = spawnPos;
									isSpawn = true;
								}
							}
							else{
								oldPoint = spawnPos;
								charge = true;
								isSpawn = true;
								rhythmCount = 1;
							}
							
							swipeEffectSwichOn = false;
						}
						else{
							UpdateSwipeEffect( false, targetPos, true );
							if( rhythmCount == 0 ){
								isHideEffect = true;
							}
						}
					}
					isSortieLimit = false;
				}
				else{
					isSortieLimit = true;

					isHideEffect = true;
					UpdateSwipeEffect( false, targetPos, true );
				}
				// SE_105 plays once, then stays silent until swipeEffectSwichOn is cleared by a
				// successful point or by the release.
				if( isHideEffect == true && swipeEffectSwichOn == false ){
					SingletonMonoBehaviour<SoundPlayer>.instance.PlaySE( "SE_105", false, true, false );
					swipeEffectSwichOn = true;
				}

				if( isSpawn == true ){
					// If CreateTeam returns null, nothing is charged. The touch effect is emitted
					// only for the first team of a swipe.
					GameObject teamObject = CreateTeam( 0, false, pgd, spawnPos, false, 0, 0 );
					if( teamObject != null ){
						SingletonMonoBehaviour<SoundPlayer>.instance.PlaySE( "SE_102", false, true, false );
						if( rhythmCount == 1 ){
							TouchEffect.Emit( spawnPos, Vector3.zero, TouchEffect.startSize, TouchEffect.startLifetime, TouchEffect.startColor );
						}
						// The debug noCost flag zeroes the cost after the team exists but before
						// it is charged.
						if( StayProc != null && StayProc.debugData != null && StayProc.debugData.noCost == true ){
						    spawnCost = 0;
						}

						AddSortie( -spawnCost );
						// Spent cost adds to satisfaction. For quests, the rate is that total
						// divided by the stage population.
						SumSatisfaction += spawnCost;
						battleGui.satisfaction = (long)SumSatisfaction;
						
						if( IsPvP() || IsRaid()){
							battleGui.satisfactionRate = 0;
						}
						else{
							m_battle_properties.satisfactionRate = (float)(SumSatisfaction / (float)m_StageInformation.Population);
						}

						if( IsPvP() ){	
							pvpData.usedPopulation += (long)spawnCost;
							// Per-turn, per-slot usage is stored at index PvP_battleIndex - 1 in
							// both the PvP and raid records.
							pvpData.turns[ PvP_battleIndex - 1 ].troops[ m_battle_properties.BattleStartSlotIndex ].usedPopulation += (long)spawnCost;
						}
						else{
						    raidData.usedPopulation += (long)spawnCost;
							if( stageNum > 0){
								raidData.stageUsedPopulation += (long)spawnCost;
							}
							raidData.turns[ PvP_battleIndex - 1 ].troops[ m_battle_properties.BattleStartSlotIndex ].usedPopulation += (long)spawnCost;
						}
					}
					
					if( isSpawnBattleStart && !isTimeCountStarted ){
						StartTimeCount();
					}
				}
				
				// Own soldier teams still in Spawned or Wait are activated mid-swipe once the
				// clock runs, if they stand on the forbidden layer, past the rampart or inside the
				// boss zone. The check is a downward ray from height 5.
				foreach( UnitBase unit in GetUnitList( delegate ( UnitBase value ) {
						return ((value.PlayerNumber == 0) && value.IsSoldier());
					} 
				) )
				{
					SwipeTeam team = ( unit as SwipeTeam );
					if( team.Stat == SwipeTeam.TeamStat.Spawned || team.Stat == SwipeTeam.TeamStat.Wait ){
						if( team.PlayerNumber == 0 ){
							Vector3 rayOrigin = unit.TransformComponent.position;
							rayOrigin.y = 5f;
							Ray downRay = new Ray( rayOrigin, Vector3.down );
							if( Physics.Raycast( downRay, Mathf.Infinity, CheckForbiddenLayer ) || RampartPassedCheck( unit.TransformComponent.position ) || CheckBossForbidden( unit.TransformComponent.position ) ){
								if( isTimeCountStarted ){
									team.TeamActivated();
								}
							}
						}
					}
				}
			}
			else if( !isInputLocked || isTouchCanceled ){
				// On release after a swipe that spawned teams, the clock starts if needed. All own
				// soldiers, plus confused player-1 soldiers, are activated and their miners are
				// counted for EndCharge. The swipe state is then reset.
				if( rhythmCount > 0 ){

					if( !isTimeCountStarted ){
						StartTimeCount();
					}
					
					int minerCount = 0;
					foreach( UnitBase unit in GetUnitList( delegate ( UnitBase value ) {
							return ( ( ( value.PlayerNumber == 0 ) || ( ( value.PlayerNumber == 1 ) && value.IsConfused() ) )
							&& ( value.IsSoldier() ) );
						} 
					)
					 )
					{
						SwipeTeam team = (SwipeTeam)unit;
						
						if( team.hasMiner ){
							minerCount += 1;
						}

						team.TeamActivated();
					}
					EndCharge( minerCount );
					
					if( tutorial != null )
					{
						tutorial.StartCheck_FirstSoldier();
					}
				}
				
				rhythmCount = 0;
				
				charge = false;
				swipeEffectSwichOn = false;

				UpdateSwipeEffect( false, Vector3.zero, false );
				UpdateSwipeChargeEffect( false, Vector3.zero );
				
				isTouchCanceled = false;
			}
		}

		// The sortie refills only while not charging: SortieRepair per second after bStart, or 1.5
		// times MaxSortie per second before it. For example, MaxSortie 100 and a deltaTime of 0.02
		// add 3.
		if( !charge && nSortie < MaxSortie ) {
			float repair;

			if( bStart ){
				repair = SortieRepair;
			}
			else{
				repair = MaxSortie * 1.5f;
			}

			float amount = repair * Time.deltaTime;
			AddSortie( amount );
		}
	}

	/// <summary>
	/// Returns true when the ground hit cannot host a spawn, and may shift hit.point to a nearby
	/// allowed point. Points beyond the side limits are always forbidden.
	/// </summary>
	bool calcSpawnPos( Ray ray, out RaycastHit hit, out Vector3 target ){
		Physics.Raycast( ray, out hit, Mathf.Infinity, CheckGroundLayer );
		target = hit.point;

		if( target.x > SideForbiddenMax || target.x < SideForbiddenMin )
		{
			return true;
		}

		// In boss battles outside big-boss mode with a live boss, a point at or behind the wave
		// manager's z is forbidden. A point inside half the boss's forbidden range is pushed
		// horizontally out to that circle's edge, away from the boss.
		if( IsBossBattle() && !isBigBossMode && m_CurrentBoss != null && !m_CurrentBoss.IsDead() ){
			if( m_CurrentBoss.IsDisableForbidden() ){
				return false;
			}
			
			WaveManager wave = GetEnableWaveManager();
			if( target.z <= wave.transform.position.z ){
				return true;
			}
			
			Vector3 worldPos = m_CurrentBoss.TransformComponent.position;
			float boss_bounding_radius = m_CurrentBoss.GetForbiddenRange() * 0.5f;
			
			Vector3 hitlazy = hit.point;
			Vector3 bossLazy = worldPos - hitlazy;
			if( bossLazy.magnitude > boss_bounding_radius ){
				return false;
			}
			
			bossLazy.x *= -1;
			bossLazy.z *= -1;
			bossLazy.y = 0;
			
			// The push length is the radius minus the distance. For example, radius 5 and distance
			// 2 give a push of 3 (square 9). The point is refused only when that square exceeds
			// ForbiddenRange.
			float plus = boss_bounding_radius - bossLazy.magnitude;
			bossLazy = bossLazy.normalized * plus;
			
			if( bossLazy.sqrMagnitude > ForbiddenRange ){
				return true;
			}
			
			hitlazy += bossLazy;
			hit.point = hitlazy;
		}
		else{
			bool isHitForbidden = Physics.Raycast( ray, Mathf.Infinity, CheckForbiddenLayer );
			// With no forbiddenArea, every point that passes the side check is forbidden.
			if( forbiddenArea == null ){
				return true;
			}
			
			if( isHitForbidden ){
				Vector3 areaPos = forbiddenArea.myTransform.position;
				BoxCollider box = forbiddenArea.myBoxCollider;
				if( box == null ){
					return true;
				}
				// overlap is the z distance from the point to the far edge of the area. For
				// example, depth 10, area z 0 and point z 3 give overlap 2. If ForbiddenRange is
				// at least 2, the point moves to z 6, one unit past the edge.
				float areaDepth = box.size.y * forbiddenArea.myTransform.lossyScale.y;
				Vector3 point = hit.point;
				float pointZ = point.z;
				float overlap = areaDepth / 2f - ( pointZ - areaPos.z );
				if( overlap > ForbiddenRange ){
					return true;
				}
				
				pointZ += overlap + 1;
				point.z = pointZ;
				hit.point = point;
			}
		}
		return false;
	}


	/// <summary>
	/// Auto camera always blocks manual control. Otherwise control needs cameraControlLock off, and
	/// in the new angle mode also isNewCameraControlDisable off.
	/// </summary>
	bool IsEnableCameraControl()
	{

		if( IsAutoCamera() ) return false;

		if( ( !isNewCameraControlDisable && NewCameraAngleMode )
		 || ( !NewCameraAngleMode ) ){
			if( !cameraControlLock ){
				return true;
			}
		}
		return false;
	}
	
	public void SetCameraControlLock( bool isLock )
	{
		cameraControlLock = isLock;
	}
	
	/// <summary>
	/// In boss battles outside big-boss mode, true when the position is within half the boss's
	/// forbidden range, unless the boss has its forbidden zone disabled. TeamControl uses it to
	/// activate teams early.
	/// </summary>
	bool CheckBossForbidden( Vector3 position )
	{
		if( IsBossBattle() && !isBigBossMode )
		{
			if( m_CurrentBoss.IsDisableForbidden() ){
				return false;
			}
		
			float boss_bounding_radius = m_CurrentBoss.GetForbiddenRange() * 0.5f;
			if( ( m_CurrentBoss.transform.position - position ).magnitude <= boss_bounding_radius ){
				return true;
			}
		}
		return false;
	}
}
