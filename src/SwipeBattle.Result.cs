/*
 * Assembles and shows the post-battle result, then routes the player back to the main menu.
 * ShowResult picks the rewards from one of three sources: the online PvP reward, the online
 * non-PvP reward, or zero for an event PvP or the stage clear reward otherwise. From these it
 * derives gold, castle rank progress with any rank-ups, and per-troop experience with level-up
 * details. OnCompleteResult then either opens a friend window and switches to the FriendPoint
 * state, which the friend button handlers require, or loads the city scene directly. The remaining
 * members hold recording callback flags and reposition the camera when the forbidden line moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Gui;
using UnityEngine;
using MiniJSON;

public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// Builds the result screen data from the battle rewards: gold, fame and rank-ups, per-troop
	/// experience and level-ups, and the flavour text pair, then hands it to gui.
	/// </summary>
	private void ShowResult()
	{
		// ガベージコレクション処理（これが入ってないとiPhone4Sで落ちる時がある）
		GC.Collect();
		// Collecting twice around waiting for finalizers also reclaims objects that are freed only
		// by finalizers.
		GC.WaitForPendingFinalizers();
		GC.Collect();

		if (m_battle_properties.interfaceMode != GUI_BattleB_Properties.INTERFACE_MODE.RESULT)
			m_battle_properties.interfaceMode = GUI_BattleB_Properties.INTERFACE_MODE.RESULT;

		// リザルト表示用に情報を収集
		int getFame;
		int getPower;
		int getVersusPoint_AddPoint = 0;
		int getVersusPoint_PrevPoint = 0;
        // -1 marks "no coins"; the online PvP path also maps any value ≤ 0 to -1.
        int getVersusPoint_CoinCount = -1;
		int getVersusPoint_NowPoint = 0;
		int getVersusPoint_PayCount = 0;
		int getVersusPoint_DefensePoint = 0;
        int getVersusPoint_WinCount = 0;
        int getVersusPoint_BonusPoint = 0;

		int getExp;
		if( TelretiaOnlineProc.IsEnabled() && ( !eventBattle.isEventBattle ) )		// EventPvP中は組み込まない
		{
			if( IsPvP() )
			{
				getFame = reward_PvP.battle_rank;
				
				// Only the first expGet entry is used, and ShowResult applies that same amount to
				// every troop.
				getExp = reward_PvP.expGet[ 0 ].add_exp;
				getPower = reward_PvP.add_power;
				getVersusPoint_PrevPoint = reward_PvP.versus_point_before;
                getVersusPoint_CoinCount = reward_PvP.coin_amount;
                if (getVersusPoint_CoinCount <= 0)
                {
                    getVersusPoint_CoinCount = -1;
                }
                // This is the net change. Example: 1420 before and 1500 after gives 80.
                getVersusPoint_AddPoint = reward_PvP.versus_point - getVersusPoint_PrevPoint;
                getVersusPoint_NowPoint = reward_PvP.versus_point;
                getVersusPoint_PayCount = reward_PvP.add_count_lose;
                getVersusPoint_DefensePoint = reward_PvP.defense_points_amount;
                getVersusPoint_WinCount = reward_PvP.add_count_win;
                getVersusPoint_BonusPoint = reward_PvP.attack_points_bonus;
            }
			else
			{
				getFame = reward_Regist.playerExp;
				
				getExp = reward_Regist.expGet[ 0 ].add_exp;
				getPower = reward_Regist.add_power;
			}
		}
		else if( ( eventBattle != null ) && eventBattle.isEventBattle && IsPvP() )
		{
			getFame = 0;

			getExp = 0;
			getPower = 0;
		}
		else
		{
			getFame = m_StageInformation.ClearReward.Medal;
			getExp = m_StageInformation.ClearReward.ExpPearl;
			getPower = m_StageInformation.ClearReward.SkillPearl;
		}

		int playerRank	 = GameDataHolder.Instance.CastleRank;
		long playerFame = GameDataHolder.Instance.Exp + getFame;
		// playerLevel is the rank being worked toward, capped at the maximum; totalNextExp is the
		// cumulative fame needed to reach it.
		int playerLevel = GameDataHolder.Instance.CastleRank + 1;

		if( playerLevel > GameDataHolder.Instance.MaxCastleRank ) playerLevel = GameDataHolder.Instance.MaxCastleRank;

		long totalNextExp = GameDataHolder.Instance.CalcTotalNextExp( playerLevel, 1 );

		//戦闘結果
		ShareBattleResult battleResult = GameDataHolder.Instance.GetBattleResult( getFame );

		//PvPでの戦闘結果
		if( IsPvP() )
		{
			// The versus block is built only when there are coins or either point value is
			// non-zero; otherwise it stays null.
			if( ( getVersusPoint_CoinCount > 0 ) 
				||	( getVersusPoint_PrevPoint != 0 ) 
				||	( getVersusPoint_NowPoint != 0 ) )
			{
				battleResult.getVersusPoint = new ShareBattleResult.GetVersusPoint( ShareFactoryDB.INSTANCE.GetCastleData().PlayerName,
				                                                                   PlayerGeneralDataList[ 0 ].i_troopsData,
                                                                                   getVersusPoint_AddPoint,
                                                                                   getVersusPoint_PrevPoint,
                                                                                   getVersusPoint_WinCount,
				                                                                   getVersusPoint_PayCount,
				                                                                   getVersusPoint_DefensePoint,
                                                                                   ( getVersusPoint_BonusPoint != 0 ),
                                                                                   getVersusPoint_CoinCount );
			}
			else
			{
				battleResult.getVersusPoint = null;
			}
		}

		// 次の城ランクの情報取得
		Share.CastleRankInformation nowRank = ShareFactoryDB.INSTANCE.GetCastleRankInfoByRank( playerRank );
		Share.CastleRankInformation nextRank = null;

		// 次の城ランクまで
		battleResult.fameNext = ( int )( totalNextExp - playerFame );
		
		// 資金獲得
		double _goldGet = 0;
        // The online non-event path takes getPower as gold. Otherwise gold is (base gold + power +
        // basic income) × income rate × any gold quest bonus. Example: 100 + 50 + 50 at rate 1.5
        // gives 300; a bonus of 2 makes it 600. The result is truncated to long.
        if (TelretiaOnlineProc.IsEnabled() && (!eventBattle.isEventBattle))		// EventPvP中は組み込まない
			_goldGet = getPower;
		else
		{
			_goldGet = ( double )( battleResult.goldGet + getPower + castle_income_basic ) * rate_income;

			//クエスト報酬の増加
			if (GameDataHolder.Instance.QuestBonusDataCache != null
			    && GameDataHolder.Instance.QuestBonusDataCache.BonusType == Share.QUEST_BONUS_TYPE.GET_GOLD)
			{
				_goldGet *= GameDataHolder.Instance.QuestBonusDataCache.Value;
			}
		}
		battleResult.goldGet = ( long )_goldGet;
		battleResult.goldNow = GameDataHolder.Instance.Gold + battleResult.goldGet;

		if (battleResult.goldNow > GameDataHolder.Instance.MaxGold)
			battleResult.goldNow = GameDataHolder.Instance.MaxGold;

		// The progress ratio is computed after the cap, so it never exceeds 1.
		battleResult.goldProgress = ( float )battleResult.goldNow / GameDataHolder.Instance.MaxGold;
		
		// Each pass gains one rank until fame falls short of the next threshold or the maximum is
		// reached. Example: rank 5, fame 2500, thresholds 1000, 2200 and 3000: pass one gives rank
		// 6 with -300, pass two gives rank 7 with 500, and the loop stops. nextRank ends as the
		// last rank reached.
		while( battleResult.fameNext <= 0 && playerRank < GameDataHolder.Instance.MaxCastleRank )
		{
			playerRank++;
			playerLevel++;

			if( playerLevel > GameDataHolder.Instance.MaxCastleRank ) playerLevel = GameDataHolder.Instance.MaxCastleRank;

			totalNextExp = GameDataHolder.Instance.CalcTotalNextExp( playerLevel, 1 );

			nextRank = ShareFactoryDB.INSTANCE.GetCastleRankInfoByRank( playerRank );

			if( playerRank >= GameDataHolder.Instance.MaxCastleRank )
			{
				battleResult.fameNext = 0;
				break ;
			}

			battleResult.fameNext = ( int )( totalNextExp - playerFame );
		}

		if( playerRank >= GameDataHolder.Instance.MaxCastleRank )
		{
			battleResult.fameNext = 0;
			battleResult.fameProgress = 1;
		}
		else
		{
			// プログレスの再算出
			long t1 = GameDataHolder.Instance.CalcTotalNextExp( playerRank, 1 );
			// Progress runs from the current rank's threshold to the next one. Continuing the
			// example: (2500 - 2200) / (3000 - 2200) = 0.375.
			battleResult.fameProgress = (float)( ( playerFame - t1 ) / ( (double)( totalNextExp - t1 ) ) );
		}

		// 国家ランク情報の加算
		battleResult.rankNow = playerRank;
		
		// nextRank is set only after at least one rank-up. Each difference is between the final
		// rank and the pre-battle rank, so gains from several rank-ups add up, and only positive
		// gains are listed.
		if( nextRank != null )
		{
			List<string> contentList = new List<string>();

			long addValuePeople = nextRank.castlePeopleMax - nowRank.castlePeopleMax;
			if( addValuePeople > 0 ) contentList.Add( "最大兵力が [0066FF]" + addValuePeople.ToString( "#,0" ) + "[-]" + "人 アップ！" );

			long addValueStamina = nextRank.staminaMax - nowRank.staminaMax;
			if( addValueStamina > 0 ) contentList.Add( "最大スタミナが [0066FF]" + addValueStamina.ToString( "#,0" ) + "[-] " + "アップ！" );

			long addValueRecover = nextRank.staminaRecover - nowRank.staminaRecover;
			if( addValueRecover > 0 ) contentList.Add( "スタミナの回復スピードが [0066FF]" + addValueRecover.ToString( "#,0" ) + "[-]分 " + "アップ！" );

			int addValueFriend = nextRank.friendMax - nowRank.friendMax;
			int addValueCost	= nextRank.costUnitHold - nowRank.costUnitHold;
			int addValueDef		= nextRank.costUnitHoldDef - nowRank.costUnitHoldDef;

			if( addValueFriend > 0 ) contentList.Add( "フレンドの上限が [0066FF]" + addValueFriend + "[-] " + "アップ！" );
			if( addValueCost	> 0 ) contentList.Add( "パーティーコスト上限が [0066FF]" + addValueCost + "[-] " + "アップ！" );
			if( addValueDef		> 0 ) contentList.Add( "防衛コスト上限が [0066FF]" + addValueDef + "[-] " + "アップ！" );

			battleResult.levelUpKingdomRank = new ShareBattleResult.LevelUpKingdomRank( "国家ランクが " + playerRank + " になりました", contentList.ToArray() );
		}

		//--------
		//▼自軍武将の計算
		//--------
		ShareBattleResult.TroopsResult[] troopsResult = new ShareBattleResult.TroopsResult[ playerGeneralDatas.Count ];
		
		for( int i = 0;i < playerGeneralDatas.Count;++i )
		{
			PlayerGeneralData gd = playerGeneralDatas[ i ];
			Share.TroopsData troopsData = gd.i_troopsData;

			if( ( troopsData == null ) || ( gd.i_helperData != null ) )
			{
				troopsResult[ i ] = new ShareBattleResult.TroopsResult( null, 0, 0, 0 );
			}
			else
			{
				float addExp = 0;

				// 獲得経験値の上昇
				if( TelretiaOnlineProc.IsEnabled() && ( !eventBattle.isEventBattle ) )		// EventPvP中は組み込まない
				{
					addExp = getExp;
				}
				else
				{
					// Offline or event experience is (base + battle bonus points) × bonus rate,
					// then × any experience quest bonus. Example: (100 + 20) × 1.5 gives 180.
					addExp = ( getExp + gd.battleBonus.point_battle ) * gd.battleBonus.point_rate;
					if (GameDataHolder.Instance.QuestBonusDataCache != null
					    && GameDataHolder.Instance.QuestBonusDataCache.BonusType == Share.QUEST_BONUS_TYPE.GET_EXP)
					{
						//クエスト報酬の増加
						addExp *= GameDataHolder.Instance.QuestBonusDataCache.Value;
					}
				}


				int preLevel = troopsData.Level;
				int nextLevel = troopsData.Level;
				int addAmount = ( int )addExp;
				// totalExp is cumulative, so each pass compares it with the cumulative threshold
				// of the following level.
				long totalExp = GameDataHolder.Instance.GetTroopTotalExp( troopsData ) + addAmount;
				
				int nextLevelTotalNext = troopsData.Level + 1;
				long totalNextTroopsExp = GameDataHolder.Instance.CalcTroopsTotalNextExp( troopsData.TroopsNo, nextLevelTotalNext, troopsData.LimitExceedCount );
				Share.TroopsData levelUpData = null;
				float troopsProgress = 0;
				
				while( ( totalExp >= totalNextTroopsExp ) && ( nextLevel < troopsData.MaxLevel ) )
				{
					nextLevel++;
					nextLevelTotalNext++;
					levelUpData = GameDataHolder.Instance.GetLevelChangedTroopsData( troopsData, nextLevel );
					
					if( nextLevel >= troopsData.MaxLevel )
					{
						// When the max level is reached, the surplus is removed from the shown
						// gain. Example: threshold 5000 and total 5300 turn a gain of 800 into
						// 500.
						addAmount -= ( int )( totalExp - totalNextTroopsExp );
						totalExp = totalNextTroopsExp;
						break;
					}

					totalNextTroopsExp = GameDataHolder.Instance.CalcTroopsTotalNextExp( troopsData.TroopsNo, nextLevelTotalNext, troopsData.LimitExceedCount );
				}
				
				long troopsTotalExp = GameDataHolder.Instance.CalcTroopsTotalNextExp( troopsData.TroopsNo, nextLevel, troopsData.LimitExceedCount );
				// This reads the flag on the troop data from before the battle; a troop already at
				// max level shows an empty gauge and no gain; one that reaches it in this battle keeps the
				// empty gauge.
				if (troopsData.IsMaxLevel)
				{
					//レベルがマックスなら経験値ゲージは「０」
					troopsProgress = 0;
					addAmount = 0;
				}
				else if( nextLevel < troopsData.MaxLevel )
				{
					// Progress runs from the threshold of the level reached to the next one.
					// Example: 4000 and 4600 with a total of 4300 give 0.5.
					troopsProgress = (float)( totalExp - troopsTotalExp ) / ( totalNextTroopsExp - troopsTotalExp );
				}

				//レベルアップ情報の算出
				ShareBattleResult.LevelUpTroopsInfo levelUpTroopsInfo = null;
				
				if( levelUpData != null )
				{
					// These seven strings are passed to LevelUpTroopsInfo by position, so their
					// order has to match its parameters.
					List<string> detailStringList = new List<string>();
					
					// レベルアップ情報
					string str = string.Empty;
					str = preLevel + "→[0066FF]" + nextLevel + "[-] / " + troopsData.MaxLevel;
					detailStringList.Add( str );
					
					// 再レベルアップに必要な経験値
					if (levelUpData.nextLevelData != null)
						str = troopsData.Detail.Name + " / " + levelUpData.nextLevelData.Exp;
					else
						str = "0 / 0";
					
					detailStringList.Add( str );
					
					// パラメータ1
					str = troopsData.Attack + (troopsData.Attack == levelUpData.Attack ? string.Empty : ( "→[0066FF]" + levelUpData.Attack + "[-]" ));
					detailStringList.Add( str );
					
					// パラメータ2
					str = troopsData.Hp + (troopsData.Hp == levelUpData.Hp ? string.Empty : ( "→[0066FF]" + levelUpData.Hp + "[-]" ));
					detailStringList.Add( str );
					
					// パラメータ3
					str = troopsData.PLVMaster.BasePopulation + (troopsData.PLVMaster.BasePopulation == levelUpData.PLVMaster.BasePopulation ? string.Empty : ( "→[0066FF]" + levelUpData.PLVMaster.BasePopulation + "[-]" ));
					detailStringList.Add( str );
					
					// パラメータ4
					str = troopsData.Attack + (troopsData.Attack == levelUpData.Attack ? string.Empty : ( "→[0066FF]" + levelUpData.Attack + "[-]" ));
					detailStringList.Add( str );

					// 次のレベルまでの経験値
					str = ( totalNextTroopsExp - totalExp ).ToString();
					detailStringList.Add( str );

					levelUpTroopsInfo = new ShareBattleResult.LevelUpTroopsInfo( detailStringList[ 0 ], detailStringList[ 1 ], detailStringList[ 2 ], detailStringList[ 3 ], detailStringList[ 4 ], detailStringList[ 5 ], detailStringList[ 6 ], troopsProgress );
				}
				
				troopsResult[ i ] = new ShareBattleResult.TroopsResult( levelUpTroopsInfo, addAmount, troopsProgress, nextLevel );
			}
		}
		
		battleResult.troopsResult = troopsResult;

		// ゲリラレイドボスならアチーブメントの討伐の有無を取得して格納する
		if( IsRaid() && TelretiaOnlineProc.IsEnabled() )
		{
			// The same reward flag feeds the kill or damage achievement, depending on the raid
			// mode.
			if( ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.NORMAL )
			{
				battleResult.isGetAchievementKill = reward_Regist.is_achievement_kill;
			}
			else if( ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID )
			{
				battleResult.isGetAchievementDamage = reward_Regist.is_achievement_kill;
			}
		}

		int textId1 = 0;
		int textId2 = 0;
		if( IsPvP() )
		{
			if( isVictory )
			{
				// 勝利
				textId1 = 200 + UnityEngine.Random.Range( 1, 8 );
			}
			else
			{
				// 敗北
				textId1 = 300 + UnityEngine.Random.Range( 1, 8 );
			}
		}
		else
		{
			if( IsRaid() )
			{
				// ゲリラレイド
				textId1 = 800 + UnityEngine.Random.Range( 1, 4 );
			}
			else
			{
				textId1 = UnityEngine.Random.Range( 1, 8 );
				textId2 = 100 + UnityEngine.Random.Range( 1, 8 );
			}
		}

		if( tutorial != null )
		{
			int fixedID = tutorial.GetResultTextID();
			// A positive tutorial ID, and after it any non-zero debug ID, overrides the random
			// choice.
			if( fixedID > 0 ) textId1 = fixedID;
		}

		// デバッグ用にIDを強制変更
		if( DebugResultTextID1 != 0 )
		{
			textId1 = DebugResultTextID1;
		}
		if( DebugResultTextID2 != 0 )
		{
			textId2 = DebugResultTextID2;
		}

		ResultTextData.ResultTextParam param1 = ResultTextData.GetResultTextParam( textId1 );
		ResultTextData.ResultTextParam param2 = ResultTextData.GetResultTextParam( textId2 );

		string text1 = string.Empty;
		string text2 = string.Empty;

		// An ID with no text entry shows an empty string.
		if( param1 != null ) text1 = param1.text;
		if( param2 != null ) text2 = param2.text;
		
		// 呼び出し
		string[] text = { text1, text2 };

		m_battle_properties.ShowResult( battleResult, text );

		// 次シーン参照用に格納
		if( eventBattle != null )
		{
			// The result is stored for the next scene only when eventBattle exists.
			GameDataHolder.Instance.SetBattleResult( true, battleResult, playerRank );
		}

	}

	public void OnClickRegisteredFriendOKButton()
	{
		// This acts only in the FriendPoint state set by OnCompleteResult; the coroutine is
		// started by name with a 0.3 s fade.
		if( m_stateGame == GameStat.FriendPoint )
		{
			m_battle_properties.HideRegisteredFriendWindow();
			StartCoroutine( "ChangeSceneToCity", 0.3f );
		}
	}

	public void OnClickRegisterFriendAcceptButton()
	{
		// 戻るボタンになったので必要ないはずだが一応残しておく
		if( m_stateGame == GameStat.FriendPoint )
		{
			m_battle_properties.blockBackButton = false;

			Share.HelperTroopsData helperTroopsData = GameDataHolder.Instance.GetSelectedHelper();

			// G3_24479: フレンド申請時にGUI_ServerCommunicateの灰色背景を表示しない。
			if( Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null )
			{
				// The grey background is hidden only for this request; RegisterFriendCallback
				// turns it back on.
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.isHideBlackBG = true;
			}
			StartCoroutine( TelretiaOnlineProc.Instance.ApplyFriend( helperTroopsData.HelperIndex, RegisterFriendCallback ) );
		}
	}

	// フレンド申請結果
	void RegisterFriendCallback( Share.SERVER_FRIEND_CODE code, Share.SERVER_CODE gameCode )
	{
		if( Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null )
		{
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.isHideBlackBG = false;
		}

		string[] errorMessage;

		// Success requires both codes to be OK. Any failure is worded by the friend code alone,
		// and unknown codes show their numeric value.
		if( gameCode == Share.SERVER_CODE.NONE && code == Share.SERVER_FRIEND_CODE.OK )
		{
			errorMessage = new string[] {
				"フレンド申請が完了しました",
				"フレンド申請が完了しました。",
			};
		}
		else
		{
			switch( code )
			{
				case Share.SERVER_FRIEND_CODE.APPLY_OVER_LIMIT:
				{
					errorMessage = new string[] {
						"フレンドがいっぱいです",
						"フレンド人数が上限に達しているため\nこれ以上フレンド登録することはできません。",
					};
					break;
				}

				case Share.SERVER_FRIEND_CODE.APPLY_BAD_STATUS:
				{
					errorMessage = new string[] {
						"フレンド申請済みです",
						"このユーザーにはフレンド申請済みです。",
					};
					break;
				}

				case Share.SERVER_FRIEND_CODE.APPLY_BAD_STATUS2:
				{
					errorMessage = new string[] {
						"フレンド申請されています",
						"このユーザーからフレンド申請されています。\n承認するとフレンド登録できます。",
					};
					break;
				}

				case Share.SERVER_FRIEND_CODE.APPLY_ALREADY:
				{
					errorMessage = new string[] {
						"フレンド登録済みです",
						"このユーザーはフレンド登録済みです。",
					};
					break;
				}

				default:
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine( "通信エラーが発生したため" );
					sb.AppendLine( "実行できませんでした。" );
					sb.AppendFormat( "エラーコード：{0}", (int)code );
					
					errorMessage = new string[] {
						"通信エラー",
						sb.ToString()
					};
					break;
				}
			}
		}
		
		m_battle_properties.blockBackButton = true;
		m_battle_properties.HideRegisterFriendWindow();
		// Element 0 is the title and element 1 the body; confirming the alert leads to the city
		// scene.
		m_battle_properties.ShowAlertWindow( errorMessage[ 0 ], errorMessage[ 1 ], OnPushRegisterFriendAcceptOKButton );
	}
	
	void OnPushRegisterFriendAcceptOKButton()
	{
		m_battle_properties.HideAlertWindow();
		StartCoroutine( "ChangeSceneToCity", 0.3f );
	}
	
	public void OnClickRegisterFriendCancelButton()
	{
		// 戻るボタンになったので必要ないはずだが一応残しておく
		if( m_stateGame == GameStat.FriendPoint )
		{
			m_battle_properties.HideRegisterFriendWindow();
			StartCoroutine( "ChangeSceneToCity", 0.3f );
		}
	}

	public void OnCompleteResult()
	{
		// 戻るボタンになったので必要ないはずだが一応残しておく
		if( m_stateGame == GameStat.QuestClear )
		{
			TelretiaStayProc.Instance.StopLobiRecording();

			if( ( eventBattle != null ) && eventBattle.isEventBattle )
			{
				tutorial.BattleFinishSendCheck();
				eventBattle.callBattleApiCount++;
			}
			// A tutorial battle won: the tutorial goes on to the lesson after it.
			if( tutorial != null )
			{
				StayProc.TutorialStep = tutorialBS.tutorialID + 1;
			}

			// The helper is read from the last slot of PlayerGeneralDataList.
			Share.HelperTroopsData helperData = PlayerGeneralDataList[ PlayerGeneralDataList.Count - 1 ].i_helperData;

			// A helper with a positive index opens a friend window and enters FriendPoint, which
			// the friend button handlers check for. Without one, the scene changes straight away.
			if( ( helperData != null ) && ( helperData.HelperIndex > 0 ) )
			{
				GameDataHolder.Instance.lastRegistFriendCode = helperData.HelperIndex;

				if( helperData.isFriend )
				{
					m_battle_properties.ShowRegisteredFriendWindow( helperData, GameDataHolder.Instance.FriendPoint );
				}
				else
				{
					m_battle_properties.ShowRegisterFriendWindow( helperData, GameDataHolder.Instance.FriendPoint );
				}
				GameSet( GameStat.FriendPoint );
			}
			else
			{
				StartCoroutine( "ChangeSceneToCity", 0.3f );
			}
		}
	}

	void CalcLostPopulation()
	{
		// プレイヤー同士の対戦では武将数を減らさない
		if( IsPvP() ) return ;
    }

	IEnumerator ChangeSceneToCity( float duration )
	{
		NowLoadingData nowLoadingData = new NowLoadingData();
	    // The fade starts only when the loader calls back. The wait below does not hold up the
	    // load; it only keeps this coroutine alive for the duration.
	    nowLoadingData.callback = () =>
		{
			StartCoroutine( FadeAlpha( duration, true ) );
		};
		NowLoadingManager.Load<GameState_MainMenu>( nowLoadingData );
		
		yield return new WaitForSeconds( duration );
	}

	void LobiRecMovieUpCB( string result )
	{
		//録画データのポスト処理が終わったというフラグを立つようにする
		lobiPostMovieFinish = true;
	}

	void DismissingPostCallback( string result )
	{
		hLobiRecOut = true;
		Dictionary<string, object> postResult = Json.Deserialize( result ) as Dictionary<string, object>;
		int tryPost;
		// "try_post" is read as a string and parsed; text that is not a number counts as 0, so the
		// post flag is set only for a positive count.
		if ( !int.TryParse( (string)postResult[ "try_post" ], out tryPost ) )
		{
			tryPost = 0;
		}
		hLobiRecPostFlg = ( tryPost > 0 ) && true;
	}

	void LobiRecMovieErrCB( string result )
	{
		//ポストする前にキルされているのでフラグも潰す
		hLobiRecOut = true;
		hLobiRecPostFlg = false;
	}

	public void ChangedForbiddenPosition( int type )
	{
		if( forbiddenArea == null || isBigBossMode ) return ;

		// カメラ位置PvP開始演出時の座標を再計算
		if( m_stateGame == GameStat.StartProduction && IsTeamBattle() ) 
		{
			hTeamFrontPos = m_posHome;
			// The front position is home plus the border line plus the camera offset, the same z
			// the auto camera aims for.
			hTeamFrontPos.z += forbiddenArea.GetBorderline() + AutoCameraOffset;

			float  a_Length		= Vector3.Distance( StartProductionCameraPosition, hTeamFrontPos );
			float a_WorksTime	= a_Length / TeamStartProductionSpeed;
			// Example: a distance of 30 at speed 10 takes 3 s, which is then clamped to the min
			// and max times.
			StartProductionTime	= Mathf.Clamp( a_WorksTime, TeamStartProductionMinTime, TeamStartProductionMaxTime );
		}
		else if( m_autoCamera || IsTeamBattle() )
		{
			// 強制力の加算があったらカメラ位置を補正
			if( IsInvasionBattle() && !m_waveStarted )
			{
				hTeamFrontPos = m_posHome;
				hTeamFrontPos.z += forbiddenArea.GetBorderline() + AutoCameraOffset;
				// In an invasion before the wave starts, the camera snaps to the new front instead
				// of scrolling there.
				CameraScript.SetPos( hTeamFrontPos );
			}

			// The change type is passed as addRate, so a positive type also raises the scroll
			// speed multiplier.
			StartAutoCamera( type );
			GetKing().StartMovePosition();
		}
		else if( IsBossBattle() )
		{
			StartAutoCamera( type );
			GetKing().StartMovePosition();
		}
	}

	public Vector3 GetCameraPos()
	{
		return mainCameraObj.transform.position;
	}
}
