/*
 * Coroutines for one battle scene: the opening sequences that reveal battle UI and then switch the
 * game state, waiting for the troop pool to finish spawning, a full reset of timer, cost, sorties,
 * skills and units when the player continues after defeat, waiting for a return-to-city choice,
 * and timed ends for effects. The timed waits add Time.deltaTime only while IsTimeProgress() is
 * true, so pauses lengthen them. StartContinue hides its reset behind a fade-in, restores state,
 * then fades out and returns to the Battle state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// 戦闘の開始演出.
	/// </summary>
	/// <param name="idle">演出の待ち時間</param>
	IEnumerator GroupBattleStartEffect(float idle)
	{
		// All four UI parts appear at once, but tactics power-up, SP charging and scouting are
		// only enabled after the idle wait.
		battleUI.showScoutGauge = true;

		battleUI.showBaseInfo = true;

		battleUI.showTacticsButton = true;

		battleUI.showSpecialButton = true;

		SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_109", false, true, false);

		yield return new WaitForSeconds(idle);

		SetEnableTacticsPowerUp(true);

		SetEnableSPCharge(true);

		StartScout();

		if (!isBattleStartCounted)
		{
			// The flag means the start count is added only the first time this coroutine
			// completes, even if it runs again.
			isBattleStartCounted = true;
			SetBattleStartCount(BattleStartCount + CommonData.battleStartCountOffset);
		}

		// チュートリアル時のみ、他のテロップとかを挟むのも面倒なのでインゲーム側でキューイングする
		if (m_Tutorial != null)
		{
			// A tutorial goes to the explanation state instead of Battle.
			GameSet(GameStat.TutorialExplain);
		}
		else
		{
			GameSet(GameStat.Battle);	// 戦闘状態へ
		}
	}

	/// <summary>
	/// 戦闘の開始演出(戦術ボタンのみ)
	/// </summary>
	/// <param name="idle">演出の待ち時間</param>
	IEnumerator BattleStartEffect(float idle)
	{
		battleUI.showTacticsButton = true;

		SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_109", false, true, false);

		yield return new WaitForSeconds(idle);

		SetEnableTacticsPowerUp(true);

		GameSet(GameStat.Battle);	// 戦闘状態へ
	}

	/// <summary>
	/// 戦闘の開始演出(スペシャルのみ)
	/// </summary>
	/// <param name="idle">演出の待ち時間</param>
	IEnumerator BattleSPStartEffect(float idle)
	{
		battleUI.showSpecialButton = true;

		SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_109", false, true, false);

		yield return new WaitForSeconds(idle);

		SetEnableSPCharge(true);

		GameSet(GameStat.Battle);	// 戦闘状態へ


	}

	/// <summary>
	/// 戦闘員戦の準備をする.
	/// </summary>
	IEnumerator PrepareCreateTroops()
	{
		/////// 戦闘員を出撃させる
		foreach (var cr in troopsCreateList)
		{
			TroopsPool.Single.createTroops(cr.troopsType, cr.spawnPosition, cr.spawnParam, cr.callback);
		}

		// Polls once per frame and stays here until the pool reports that every queued troop is
		// created.
		while (!TroopsPool.Single.isCreateFinished)
		{
			yield return null;
		}

		if(!isSkipBattleUIShow){
			battleUI.showBattleUI = true;
			battleUI.showLoading = false;
		}

		// Cleared whether or not the UI was shown.
		isCreatingTroops = false;

		yield return 0;
	}


	/// <summary>
	/// 再戦時.
	/// </summary>
	/// <param name="fadeTime">暗幕のフェード時間</param>
	IEnumerator StartContinue(float fadeTime)
	{
		//////// 暗幕を掛ける.
		Fade continueBlack = continueFadeObject.GetComponent<Fade>();
		continueBlack.Standby( );

		// 暗幕の開始時間を待つ.
		continueBlack.FadeIn(fadeTime);
		yield return new WaitForSeconds(fadeTime);

		//////// タイマーを戻す.
		battleTimeMsec = battleTimeMsec - (int)(remainTime * 1000) + (int)(TimeLimit * 1000);
		totalPlayTimeMsec += (int)(TimeLimit * 1000) - (int)(remainTime * 1000);		// ログ用の稼働時間も戻す

		battleLog.timeOverMsec = 0;

		remainTime = TimeLimit;

		battleUI.timeLimit = (float)remainTime;

		battleUI.timeLimitColor = GetTimeLimitColor((float)remainTime);		// レイドのタイムリミットの色更新

		UpdateRaidTime();


		//////// 巨神兵の体力を全快にする.
		SwipeKing almighty = GetKing();
		almighty.SetHPGauge();
		almighty.InitVitality(almighty.GetMaxVitality());


		//////// 復活前に使った出撃回数を戻す処理
		double preCost = cost + nSortie;

		//////// 次回用コストのバックアップを移動する
		cost = backupCost;

		// Runs after cost is taken from backupCost. totalCost then shifts by cost minus preCost:
		// cost 10 with 3 sorties and backupCost 20 gives preCost 13, so totalCost rises by 7.
		SetLimitPopulation();

		// 復活前に使ったコストを戻しておく
		totalCost += cost - preCost;

		// 使用コストを復活時のコストに変更する
		battleLog.usedCost = (long)cost;

		battleUI.usedCost = (long)cost;

		//////// 出撃回数を初期化する.
		isSortieLimit = false;
		// isSortieLimit is cleared first so the new count starts unlimited.
		SetSortie(0);	// 0回戦にセット

		//////// スペシャルスキルの処理
		if (mUseSpecialAttackList.Count > 0)
		{
			// Each active special attack is force-ended and gathered into a new list with the same
			// entries, which replaces the field before the effect display is updated.
			List<UseSpecialAttack> usa_list = new List<UseSpecialAttack>();
			foreach (UseSpecialAttack usa in mUseSpecialAttackList)
			{
				usa.ForceEnd();
				usa_list.Add(usa);
			}

			mUseSpecialAttackList = usa_list;
			UpdateSpecialAttackEffect();

			//////// アイドル状態のアイコンが残ってしまう問題の解決
			int tm_len = m_ShowSkillStatusIcons.Length;
			// Both loop bounds are read before any icon is removed.
			for (int i = 0; i < tm_len; i++)
			{
				ShowSkillStatusIcon data = m_ShowSkillStatusIcons[i];
				int esi_len = data.iconList.Count;
				for (int j = 0; j < esi_len; j++)
				{
					RemoveSkillStatusIcon(i, data.iconList[j].status);
				}
			}
		}

		//////// ユニットの復活処理を行う.
		List<UnitBase> unit_list = GetUnitList((UnitBase a)=>{
			// Effect units are left out of the revival.
			return !a.IsEffectUnit();
		});

		foreach (UnitBase unit in unit_list)
		{
			unit.ResetForContinue();	// ユニット全員復活
		}

		//////// ユニットとして巨神兵周辺には進軍できないようにする.
		forbiddenArea.ChangeForbiddenPosition(forbiddenArea.myTransform.position);

		//////// 暗幕を外す.
		continueBlack.Standby( );
		continueBlack.FadeOut(fadeTime);

		// ここでBGMを設定する
		SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();

		// Battle BGM only for a raid whose boss still has HP; otherwise the environmental sound
		// plays.
		if (IsRaid() && raidBossHP > 0)
		{
			// レイド戦BGMなら
			SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM(GetBattleBGMName());
		}
		else
		{
			SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(GetEnvironmentalSoundName(), true, true, false);
		}

		GameSet(GameStat.Battle);

		// Frame count, game-over, time-up and pause flags are reset so play resumes operable.
		elapsedFrame = 0;

		isGameOver = false;

		isTimeUp = false;
		canOperate = true;
		m_isPaused	= false;

		qeuResetContinueScore();

		chargeGaugeRate = 0f;
		m_chargeLevel = 0;

		m_isCharging = false;

		chargeTime = 0;

		EndCharge(0);

		/////// 再戦回数を加算しておく
		++continueCount;

		// nSortie was just reset to 0 by SetSortie, so this normally clears the limit flag
		// again.
		if (nSortie < MaxSortie)
		{
			// 出撃回数のオーバーチェック
			isSortieLimit = false;
		}

		// Runs after continueCount is incremented.
		SetWinSeqTime();

		yield return 0f;
	}

	/// <summary>
	/// 再戦時のスコア表示をリセットする.
	/// </summary>
	void qeuResetContinueScore()
	{
		// Marks the UI dirty so the zeroed continue score and charge gauge are redrawn.
		battleUI.isContinueScoreDirty = true;
		continueScore = 0;
		battleUI.continueScore = continueScore;

		battleUI.chargeGaugeRate = 0f;
	}

	/// <summary>
	/// 本当に街に戻るか.
	/// </summary>
	IEnumerator WaitReturnToCity( )
	{
		while(!isReturnToCityDecided){
			yield return null;	// 待機
		}

		// Started by name, with 0 as its argument, once the decision flag is set.
		StartCoroutine( "ChangeSceneToCity",0f );
	}

	/// <summary>
	/// 指定されたエフェクトオブジェクトを破棄.
	/// </summary>
	IEnumerator InstanceDestroyEffect( DestroyEffectStruct ds ){

		// エフェクト発生前まで待機
		float pot = 0f;
		// A timeDestroy of zero or less skips the wait and destroys on the first frame.
		while(pot < ds.timeDestroy){
			if(IsTimeProgress( )){
				pot += Time.deltaTime;
			}
			yield return 0;
		}

		// 消す
		Destroy( ds.effect );

		yield return 0;
	}

	/// <summary>
	/// ヒットストップ演出の設定.
	/// </summary>
	IEnumerator  HitStopEffect(float hs){

		float pot = 0f;
		// A duration of zero or less clears the hit stop on the first frame.
		while ( pot<hs ){
			if(IsTimeProgress( )){
				pot += Time.deltaTime;
			}
			yield return 0;
		}

		battleUI.isHitStop = false;	// 戦闘画面で実行されているヒットストップ演出を止める

		yield return 0;
	}

	/// <summary>
	/// クリティカル演出の設定.
	/// </summary>
	IEnumerator  HitWaveEffect(float eh){

		// ヒットウェーブ表示をON
		battleUI.showHitWave = true;

		// Same pause-aware wait; showHitWave stays true until eh seconds of progressing time pass.
		float pot = 0f;
		while ( pot<eh ){

			if(IsTimeProgress( )){
				pot += Time.deltaTime;
			}
			yield return 0;
		}

		// ヒットウェーブ表示をOFF
		battleUI.showHitWave = false;

		yield return 0;
	}
}
