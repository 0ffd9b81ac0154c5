/*
 * Runs the data-download scene as one coroutine. It waits for loading to end, may play scenario 1
 * and a confirmation window, opens a server download session, sizes and downloads resource packs,
 * may show two area windows and scenario 2, then loads game data and changes scene. The coroutine
 * and the UI callbacks share fields: m_bWait is cleared before each window or scenario is shown,
 * then set by okCB, areaCB or TutorialCallback while the loop polls it every frame. Server results
 * reach m_eServerCode through dlstartCB, and download progress reaches m_nGaugePer through progDB,
 * which GaugeAnimeCo then follows one step at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DataDownload : MonoBehaviour
{
	/// <summary>
	/// Compared with the total download size in whole megabytes; at 5 or more the Wi-Fi
	/// confirmation can appear.
	/// </summary>
	private const int	DLRETRY		= 5;
	float						m_time;
	private Gui.Load				m_uiLoad;
	private GUI_Novel_Properties	m_novelProps;
	private GUI_Tutorial_Properties	m_tutorialProps;
	/// <summary>
	/// Handshake between Start and the UI callbacks; it must be reset to false before each window
	/// is shown, or a true left from the previous wait lets the loop pass at once.
	/// </summary>
	private bool					m_bWait;
	/// <summary>
	/// Maximum gauge value given to the loading screen and pushed as the final progress; Start
	/// fixes it at 100 to match the percent scale from progDB.
	/// </summary>
	private int						m_nDlSize;
	private Share.AREA				m_eArea;
	private bool					m_bGameStart;
	private bool					m_bRestart;
	private bool					m_bNewUpdate;
	/// <summary>
	/// Target percent written by progDB; GaugeAnimeCo moves the shown value toward it.
	/// </summary>
	private int						m_nGaugePer;
	private int						m_nDebugPer;
	/// <summary>
	/// Preset to PROC_ERROR before each server call, so if the callback never fires the step counts
	/// as failed and Start stops.
	/// </summary>
	private Share.SERVER_CODE		m_eServerCode;
	/// <summary>
	/// Gauge value currently shown; reset to 0 before GaugeAnimeCo starts.
	/// </summary>
	private	int						m_nCount;
	private int						m_nUpdateTime;
	private string m_concurrencyCheck = string.Empty;

	private void OnDestroy()
	{
		// Skips the novel teardown when the GUI root no longer exists.
		if(null == Gui.Root.Instance)
		{
			return;
		}
		Gui.Root.Instance.destroyNovel();
	}

	private void SetNovelActive( bool active )
	{
		// Calls SetActive only when the state actually changes.
		if( active != m_novelProps.gameObject.activeSelf ){
			m_novelProps.gameObject.SetActive( active );
		}
	}

	IEnumerator Start()
	{
		bool bHideEnd = false;
		m_uiLoad = Gui.SingletonBase<Gui.Load>.Instance;
		m_nDlSize = 100;
		// Polls each frame until loading ends, then pauses half a second before touching audio and
		// UI.
		while( TelretiaStayProc.Singleton.IsLoading() )
		{
			yield return( null );
		}
		yield return( new WaitForSeconds( 0.5f ) );

		// Starts BGM_001 looping only when nothing is playing, so music carried over from earlier
		// isn't restarted.
		if( null != SingletonMonoBehaviour<SoundPlayer>.Singleton && SingletonMonoBehaviour<SoundPlayer>.Singleton.GetPlayingBGMClip() == string.Empty )
		{
			SingletonMonoBehaviour<SoundPlayer>.Singleton.PlayBGM("BGM_001", true);
		}

		Gui.Root.Instance.setupNovel();
		m_novelProps = SingletonMonoBehaviour<GUI_Novel_Properties>.Singleton;
		SetNovelActive( false );

		//チュートリアル開始前のチケット取得
		if( ( !TelretiaStayProc.Singleton.isNewVersion ) && ( TelretiaStayProc.Singleton.TutorialStep == 8 ) && ( !m_bGameStart ) )
		{
			// Taken only at tutorial step 8, without a new version and without a game-setup start:
			// scenario 1 plays, then a download confirmation must be accepted.
			m_tutorialProps = Gui.Root.Instance.setupTutorial();
			m_tutorialProps.gameObject.SetActive(false);

			//チュートリアル開始
			TelretiaOnlineProc.SendTutorialCheckPoint( 801 );

			SetNovelActive( true );
			m_bWait = false;

			// The scenario runs as a temporary component; TutorialCallback releases the wait only
			// on END, and the component is destroyed after that.
			ScenarioScene scenarioScene = gameObject.AddComponent<ScenarioScene>();
			scenarioScene.SetDownloadSceneNumber( 1, TutorialCallback, true, ScenarioScene.ScenarioFade.E_END_TYPE_1, GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG, Color.black );
			while( !m_bWait ){
				yield return( null );
			}
			SetNovelActive( false );
			GameObject.Destroy(scenarioScene);
			scenarioScene = null;

			m_tutorialProps.gameObject.SetActive(true);

			//値をfalseに
			m_bWait = false;
			
//強制モーダル
			m_tutorialProps.ShowConfirmDownloadWindow( okCB );
			// The loop can only exit through okCB, so the window can't be dismissed any other way.
			while( !m_bWait ){
				yield return( null );
			}
			m_tutorialProps.HideConfirmDownloadWindow();
			m_tutorialProps.gameObject.SetActive(false);
		}
		else if( ( TelretiaStayProc.Singleton.TutorialStep == 0 ) || ( TelretiaStayProc.Singleton.isNewVersion ) )
		{
			yield return( new WaitForSeconds( 0.5f ) );
		}

		// Download runs for a new version, step 0, or step 8 and above; other steps without a new
		// version go straight to the scene change.
		if( ( TelretiaStayProc.Singleton.isNewVersion ) || ( TelretiaStayProc.Singleton.TutorialStep == 0 ) || ( TelretiaStayProc.Singleton.TutorialStep >= 8 ) )
		{
			if(( TelretiaStayProc.Singleton.TutorialStep == 8 ) && (!TelretiaStayProc.Singleton.isNewVersion ) && (!m_bGameStart))
			{
				m_uiLoad.show( Gui.LOAD_TYPE.DOWNLOAD, null, -1, m_nDlSize );
			}
			else{
				m_uiLoad.show( Gui.LOAD_TYPE.DOWNLOAD, null, -1 , m_nDlSize);
			}

			m_eServerCode = Share.SERVER_CODE.PROC_ERROR;

			yield return( StartCoroutine( TelretiaOnlineProc.Download_Start( dlstartCB ) ));

			if( m_eServerCode != Share.SERVER_CODE.SUCCESS )
			{
				yield break;
			}

			// Packs to fetch: A and B for a game-setup start, for step 8, or for steps past 8 on a
			// new version; only A otherwise, e.g. step 0.
			List<string>	passList = new List<string>();
			//ゲームセットアップから始まる場合
			if(m_bGameStart || (TelretiaStayProc.Singleton.isNewVersion && TelretiaStayProc.Singleton.TutorialStep > 8))
			{
				passList.Add("A");
				passList.Add("B");
			//ゲームセットアップ後に始まる場合
			}else
			if(TelretiaStayProc.Singleton.TutorialStep == 8)
			{
				passList.Add("A");
				passList.Add("B");
				// At step 8, a saved resource version older than the current one sets
				// m_bNewUpdate, which later leads to an error dialog instead of continuing.
				if(SELDANOR.Save.chkResVer() == true && SELDANOR.Save.getResVer() < SELDANOR.Resource.GetVersion())
				{
					m_bNewUpdate = true;
				}
			//プロローグから始まる場合
			}else
			{
				passList.Add("A");
			}

			m_eServerCode = Share.SERVER_CODE.PROC_ERROR;
			m_nCount = 0;
			m_nGaugePer = 0;
			// Started by name so StopCoroutine("GaugeAnimeCo") can end it after the download.
			StartCoroutine("GaugeAnimeCo");
			m_uiLoad.updateProgress( m_nGaugePer );

			//総容量を求める
			long totalSize = 0;
			// The lambda copies the reported byte total into totalSize, which stays 0 if the
			// callback never runs.
			yield return( StartCoroutine( SELDANOR.Resource.CheckAndBuildDownloadFiles( passList.ToArray(), (long total_size) => { 
				totalSize = total_size;
		}) ) );
			Debug.Log("TOTAL DOWNLOAD SIZE : " + totalSize);

			// Integer division floors: 5,000,000 bytes gives 4 MB and skips the alert, while
			// 6,000,000 gives 5 and shows it; a new game shows it at any size, but only at step 0
			// or on a new version.
			if( ((totalSize / 1024 / 1024 >= DLRETRY) || TelretiaStayProc.Singleton.isNewGame)
			   && ( TelretiaStayProc.Singleton.TutorialStep == 0 || TelretiaStayProc.Singleton.isNewVersion ) )
			{
				m_bWait = false;

				GUI_TownB_AlertBasic ueader = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				ueader.m_isHideStartCleanup = false;


				// The new-game end-message flag is saved, cleared while the alert is up and
				// restored afterward, so its value after this block is unchanged.
				bool b_IsOldTutrial = false;
				if(TelretiaStayProc.Singleton.isNewGame)
				{
					Share.NewGameTutorialData newGameTutorialData = ShareTutorial.Instance.GetNewGameTutorialData();//取得
					b_IsOldTutrial = newGameTutorialData.m_isNewGameEndMessageRead;
					newGameTutorialData.m_isNewGameEndMessageRead = false;
				}
				GUI_UserActionEventSetting.SetUseAction( true, null );
				ueader.show( "ダウンロードの確認", "ダウンロードするデータ量が大きいため\n" +
				            					"Wi-Fi環境でのダウンロードをおすすめします。\n" +
				            					"「ＯＫ」をタップすると\n" +
				            					"ダウンロードを開始します。", okCB );

				while( !m_bWait ){
					yield return( null );
				}

				//ポップアップが表示されていたら非表示
				GUI_UserActionEventSetting.SetUseAction( false, null );

				if(TelretiaStayProc.Singleton.isNewGame)
				{
					//値を復元
					Share.NewGameTutorialData restoreTutorialData = ShareTutorial.Instance.GetNewGameTutorialData();
					restoreTutorialData.m_isNewGameEndMessageRead = b_IsOldTutrial;
				}
			}

			// Mode 1 is set on a new version outside isEventAvailableMoveScene, or when
			// CheckExpandFiles fails and no mode is chosen yet; mode 2 is set whenever a queued
			// file name contains TroopsImages, overriding 1.
			int nUpdateMode = 0;
			if( TelretiaStayProc.Singleton.isNewVersion && !TelretiaStayProc.Singleton.isEventAvailableMoveScene )
			{
				nUpdateMode = 1;
				Debug.Log( "Update Troops Force DataRepair" );
			}
			if( SELDANOR.Resource.mDownloadList.FirstOrDefault( a => !( a.name.IndexOf( "TroopsImages" ) == -1 ) ) != null )
			{
				nUpdateMode = 2;
				Debug.Log( "Update Troops Image Download" );
			}

			if ( ( nUpdateMode == 0 ) && ( !TelretiaOnlineProc.CheckExpandFiles() ) )
			{
				nUpdateMode = 1;
				Debug.Log( "Update Troops Image Destroyed" );
			}
			// progDB feeds the gauge and dlstartCB reports the result, which is checked just
			// below.
			yield return( StartCoroutine( TelretiaOnlineProc.Download_Data( passList.ToArray(), progDB, dlstartCB, nUpdateMode ) ) );

			if ( m_eServerCode != Share.SERVER_CODE.SUCCESS )
			{
				yield break;
			}

			// Stops the animation and sets the bar to its target and then to full, since at one
			// step per 0.05 s it may not have caught up.
			StopCoroutine("GaugeAnimeCo");
			m_uiLoad.updateProgress( m_nGaugePer );
			m_uiLoad.updateProgress( m_nDlSize );
			yield return( StartCoroutine( TelretiaAssetBundle.Singleton.CopyHTMLFolder() ));

			// For step 8 or 3 without a new version, the loading screen is hidden and its hide
			// callback awaited before two area windows and scenario 2 run.
			if ( (!TelretiaStayProc.Singleton.isNewVersion) && ( (TelretiaStayProc.Singleton.TutorialStep == 8) || (TelretiaStayProc.Singleton.TutorialStep == 3) ) )
			{

				bHideEnd = false;
				Gui.SingletonBase<Gui.Load>.Instance.hide( () => {bHideEnd = true;} );

				while( !bHideEnd ){
					yield return( null );
				}

				m_tutorialProps.gameObject.SetActive(true);

				// Reset before each window so an earlier pick isn't reused; areaCB stores the new
				// pick and releases the wait.
				m_eArea = Share.AREA.NONE;

				m_bWait = false;
				m_tutorialProps.ShowSettingBirthplaceWindow( areaCB );
				while( !m_bWait ){
					yield return( null );
				}

				m_tutorialProps.HideSettingBirthplaceWindow();
				//選んだ出身地をサーバーへ登録
				if( TelretiaOnlineProc.IsEnabled() ){
					m_tutorialProps.RecordHideEnable = false;
					yield return( StartCoroutine( TelretiaOnlineProc.Instance.SetHomeTown( (int)( m_eArea ), null ) ) );
					m_tutorialProps.RecordHideEnable = true;
				}
				yield return( new WaitForSeconds( 0.5f ) );

				m_eArea = Share.AREA.NONE;
				//選んだ居住地を保存
				m_bWait = false;
				m_tutorialProps.ShowSettingCurrentplaceWindow( areaCB );
				while( !m_bWait ){
					yield return( null );
				}
				
				m_tutorialProps.HideSettingCurrentplaceWindow();


				//選んだ居住地をサーバーへ登録
				if( TelretiaOnlineProc.IsEnabled() ){
					m_tutorialProps.RecordHideEnable = false;
					yield return( StartCoroutine( TelretiaOnlineProc.SetLivingArea( null, (int)( m_eArea ) ) ) );
					m_tutorialProps.RecordHideEnable = true;
				}


				//質問モーダルを非表示
				m_tutorialProps.gameObject.SetActive(false);
				SetNovelActive( true );
				m_bWait = false;

				ScenarioScene scenarioScene = gameObject.AddComponent<ScenarioScene>();
				scenarioScene.SetDownloadSceneNumber( 2, TutorialCallback, true, ScenarioScene.ScenarioFade.E_END_TYPE_1, GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG, Color.black );
				while( !m_bWait ){
					yield return( null );
				}
				SetNovelActive( false );
				GameObject.Destroy(scenarioScene);
				scenarioScene = null;
				

				if( TelretiaOnlineProc.IsEnabled() ){
					// If the user still doesn't exist after this call, the coroutine ends with no
					// scene change.
					yield return( StartCoroutine( TelretiaOnlineProc._m_create( null ) ) );
					if( !TelretiaOnlineProc.isUserExist )
					{
						yield break;
					}
					//チュートリアルを始めていたら見た記録を付ける
					TelretiaOnlineProc.SendTutorialCheckPoint( 802 );
				}
			}
			else
			{
				bHideEnd = false;
				Gui.SingletonBase<Gui.Load>.Instance.hide( () => {bHideEnd = true;} );
				while( !bHideEnd ){
					yield return( null );
				}
			}
		}

		if( TelretiaStayProc.Singleton.isNewVersion )
		{
			// A new version always fades BGM over half a second and returns to Title.
			SingletonMonoBehaviour<SoundPlayer>.Singleton.FadeOutBGM(0.5f);
			TelretiaStayProc.Singleton.ChangeScene( TelretiaStayProc.SceneType.Title , 0 );
		}
		else
		{
			// With no existing or transferred user, the step is reset to 0 and the prologue is set
			// up and loaded.
			if( !TelretiaOnlineProc.isUserExist && !TelretiaOnlineProc.isUserTransfer )
			{
				//プロローグへ
				TelretiaStayProc.Singleton.TutorialStep = 0;
				yield return( StartCoroutine( TelretiaStayProc.Singleton.LoadGameDataAsset() ));
				TelretiaStayProc.Singleton.isNewGame = true;
				GameDataHolder.Instance.SetupStandaloneShareData();
				yield return( StartCoroutine( TelretiaStayProc.Singleton.SoundPlayerChangeCo( true, false ) ));
				GameDataHolder.Instance.SetupTutorialStatus();
				TelretiaStayProc.Singleton.ChangeScene( TelretiaStayProc.SceneType.Prologue , 0 );
				yield break;
			}

			// Steps below 8 resume in the City scene with new-game data built for that step.
			if( TelretiaStayProc.Singleton.TutorialStep < 8 )
			{
				yield return( StartCoroutine( TelretiaStayProc.Singleton.LoadGameDataAsset() ));
				TelretiaStayProc.Singleton.isNewGame = true;
				GameDataHolder.Instance.SetupStandaloneShareData();
				yield return( StartCoroutine( TelretiaStayProc.Singleton.SoundPlayerChangeCo( true, false ) ));
				GameDataHolder.Instance.SetupTutorialStatus();
				GameDataHolder.Instance.SetupNewGameData( false, TelretiaStayProc.Singleton.TutorialStep );
				TelretiaStayProc.Singleton.ChangeScene( TelretiaStayProc.SceneType.City , 0 );
				yield break;
			}

			if( TelretiaStayProc.Singleton.TutorialStep < 9 )
			{
				// Here the step is at least 8: 8 becomes 9 and higher steps stay unchanged.
				TelretiaStayProc.Singleton.TutorialStep++;
			}
			TelretiaStayProc.Singleton.isNewGame = false;
			if( m_bNewUpdate )
			{
				StartCoroutine( TelretiaOnlineProc.ShareErrorDialog( 990111 , Share.SERVER_CODE.PROC_ERROR, 0, false ));
			}else {
				StartCoroutine( ContinueGameStart() );
			}
		}
	}

	private void progDB( float per )
	{
		// Truncates a fraction to whole percent: 0.456 becomes 45.
		m_nGaugePer = (int)(per * 100.0f);
	}

	private IEnumerator GaugeAnimeCo()
	{
		// Adds one every 0.05 s while behind the target, so going from 0 to 100 takes about 5 s;
		// the loop ends at 100 or when StopCoroutine stops it.
		while( m_nCount < 100 ){
			if( m_nCount < m_nGaugePer ){
				m_nCount++;
				m_uiLoad.updateProgress( m_nCount );
			}
			yield return( new WaitForSeconds( 0.05f ) );
		}
	}

	private void dlstartCB( Share.SERVER_CODE code )
	{
		// Shared by Download_Start and Download_Data.
		m_eServerCode = code;
	}

	IEnumerator ContinueGameStart()
	{
		// Normal path for a user who continues: loads data, switches sound, reinitializes for a
		// restart and opens City.
		yield return( StartCoroutine( TelretiaStayProc.Singleton.LoadGameDataAsset() ));
		yield return( StartCoroutine( TelretiaStayProc.Singleton.SoundPlayerChangeCo( true, false ) ));
		GameDataHolder.Instance.RestartInit();
		TelretiaStayProc.Singleton.ChangeScene( TelretiaStayProc.SceneType.City , 0 );
	}


	/// <summary>
	/// Releases the wait only on END, but invokes deleg for every status.
	/// </summary>
	private void TutorialCallback(ScenarioScene.ScenarioStat ss, System.Action deleg){
		if(ss == ScenarioScene.ScenarioStat.END){
			m_bWait = true;
		}
		if(null != deleg){
			deleg();
		}
	}
	private void okCB(){
		m_bWait = true;
	}

	private void pushacceptCB(){
		m_bWait = true;
		OptionData.SetPushNotification( true );
	}

	private void pushcancelCB(){
		m_bWait = true;
		OptionData.SetPushNotification( false );
	}

	private void areaCB( Share.AREA area )
	{
		// The area is stored before the wait is released, so Start reads the pick as soon as the
		// loop exits.
		m_eArea = area;
		m_bWait = true;
	}

	private string[] GetTipsList()
	{
		// Collects the text of each tip in table order; an empty table gives an empty array.
		TipsTextData.TipsTextParam[] ipsnum = TipsTextData.GetTipsTextParam();
		List<string> listStr = new List<string>();
		for(int i = 0; i < ipsnum.Length; i++)
		{
			listStr.Add( ipsnum[i].text );
		}
		return( listStr.ToArray() );
	}
}
