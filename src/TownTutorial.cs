using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TownTutorial : MonoBehaviour 
{

	/// <summary>
	/// Identifies every element the tutorial can point at or wait for a tap on; CityMain resolves
	/// these to scene objects through GetTownGUIContentObject and GetTutorialIconPositionObject.
	/// The same value can serve as a look target (listTarget) or a tap target (tapTarget), and the
	/// switches below give each use its own icon offset and arrow direction.
	/// </summary>
	public enum TARGET_LIST
	{
		/// <summary>
		/// NONE marks the absence of a target: GetTapTarget returns it past the end of the tap
		/// list, which TapProcMain treats as the end of a sequence, and an entry whose tapTarget is
		/// NONE has no tap step.
		/// </summary>
		NONE = -1,
		KING_CATLE,			//キングキャッスル
		BARRACKS,			//兵舎
		PLANT,				//潤滑油プラント
		DEFENSE,			//防衛施設
		HEADER_RANK,		//ランク
		HEADER_POPULATION,	//人口
		HEADER_GOLD,		//コイン
		HEADER_JEWEL,		//パール
		
		GACHA_MENU,			//「ガチャ」ボタン
		SHOP_MENU,			//「ショップ」ボタン
		OTER_MENU,			//「オプション」ボタン
		BATTLE_MENU,		//「出兵」ボタン
		QUEST_MENU,			//「クエスト受注」ボタン
		QUEST_LIST_TOP,		//「クエストリスト」一番上
		STAGE_LIST_TOP,		//「ステージリスト」一番上
		HELPER_LIST_TOP,	//「助っ人リスト」一番上
		SORTIE_MENU,		//「出撃」ボタン
		BACK_BUTTON,		//「戻る」ボタン
		TOWN_BUTTON,		//「町」ボタン
		SELECT_GAHA_MENU,	//ガチャ選択ウィンドウの操作ボタン
		ALEART_BASIC_OK_BUTTON,//確認ウィンドウの「OK」
		SINGLE_GAHA_BUTTON,	//「指揮官を探す」ボタン
		GACHA_OK_BUTTON,	//「これでオッケ」ボタン
		EDIT_PARTY_BUTTON,	//「部隊編成」ボタン
		PARTY_COST,			//部隊コスト
		SORTIE_GAUGE,		//出撃ゲージ
		BASE_POPULATION,	//基地人口
		SP_SKILL,			//SPスキル
		SUB4_SLOT,			//第四小隊のスロット
		DEFAULT_TROOPS4,	//初期配置の
		TROOPS_COMBLINE_MENU,//「コンバイン」ボタン
		TROOPS_COMBLINE_POWERUP_BUTTON,//「強化」ボタン
		GACHA_GET_TROOPS,	//引いたユニット
		COMBLINE_TROOPS_UNIT_SINPLE_VIEW1,//コンバイン用ユニットを選択しているウィンドウ中のユニット
		COMBLINE_TROOPS_SELECT_BUTTON,//兵士変更ボタン
		QUEST_GET_TROOPS_1,	//討伐1クリアで貰ったユニット
		QUEST_GET_TROOPS_2,	//討伐3クリアで貰ったユニット
		QUEST_GET_TROOPS_3,	//討伐5クリアで貰ったユニット
		QUEST_GET_TROOPS_4,	//討伐10クリアで貰ったユニット
		QUEST_GET_TROOPS_5,	//討伐15クリアで貰ったユニット
		COMBLINE_INFO_OK_BUTTON,//合成情報ウィンドウのOKボタン
		COMBLINE_CONFIRM_OK_BUTTON,//合成確認ウィンドウのOKボタン
		START_COMBLINE_BUTTON,//合成開始ボタン
		PLANT_LEVEL_UP_MENU,//潤滑油プラント強化ボタン
		PLANT_LEVEL_UP_REQUIRE_RANK,//潤滑油プラント強化必要ランク
		PLANT_LEVEL_UP_REQUIRE_GOLD,//潤滑油プラント強化必要コイン
		PLANT_NEXT_LEVEL_EFFECT,	//潤滑油プラント次のレベルの効果
		PLANT_LEVEL_UP_REQUIRE_TIME,//潤滑油プラント強化必要時間
		LEVEL_UP_WINDOW_LEVEL_UP_BUTTON,//潤滑油プラント強化詳細ウィンドウ強化ボタン
		PLANT_LEVEL_UPPING_BUY_BUTTON,//潤滑油プラント強化時間短縮ボタン
		BUY_WINDOW_BUY_BUTTON,//時間短縮ウィンドウの時間短縮ボタン
		DISMANTLE_MENU,//分解ボタン
		CRYSTAL_LIST_TOP,	//分解できる結晶リスト一番上
		DISMANTLE_PRODUCT_MATERIALS_BUTTON,//結晶の分解ボタン
		PRODUCT_TIME,		//生産機時間
		GET_MATERIALS,		//獲得素材
		PRODUCT_MATERIALS_PRODUCT_BUTTON,//素材製造ボタン
		DISMANTLING_BUY_BUTTON,//分解時間短縮ボタン
		DISMANTLE_COMPLETION_MENU,//分解完了の製造施設ボタン
		GET_ITEM_WINDOW_OK_BUTTON,//獲得アイテムウィンドウのOKボタン
		FACTORY_SUB_MENU_CLOSE_BUTTON,//製造施設サブメニューの閉じる
		WEAPON_COMBLINE_MENU,//兵器工場ハブメニューの合成工場のボタン
		WEAPON_COMBLINE_PRODUCTION_BUTTON,//兵器工場の合成工場メニューの製造ボタン
		WEAPON_RECIPE_TOP,	//レシピ一番上
		PRODUCT_WEAPON_PRODUCTION_BUTTON,	//『少尉ハンドガン』製造ボタン
		ANIMAITON_BACKGROUND,				//アニメーション背景
		WEAPON_COMBLINE_EQUIPMENT_BUTTON,	//兵器工場ハブメニューの装備製造のボタン
		EQUIPMENT_WEAPON_PANEL,	//兵器アイテム一番上
		WEAPON_LIST_TOP,	//兵器リスト一番上
		EQUIPMENT_WEAPON_EQUIPMENT_BUTTON,//兵器アイテム装備ボタン
		VERSUS_MENU,		//対戦ボタン
		VS_MEDAL,			//VSメダル
		HISTORY_BUTTON,		//戦歴ボタン
		RANKING_BUTTON,		//対戦ランキングボタン
		GUERDON_BUTTON,		//戦歴報酬ボタン
		SEARCH_BUTTON,		//相手を探すボタン
		MEMBER_LIST_TOP,	//対戦候補リスト一番上
		PVP_RENTAL_PARTY,	//対戦レンタル兵士一覧
		VS_START_BUTTON,	//対戦開始ボタン
		EDIT_DEFENSE,		//防衛施設編成ボタン
		CATLE_WALLS,		//壁
		CATLE_WALL1,		//壁1
		CATLE_WALL2,		//壁2
		CATLE_WALL3,		//壁3
		GAURDIAN_SLOT,		//守護獣スロット
		NEXT_WALL_NAVI,		//２枚目へボタン
		TROOPS1_SLOT_IN_WALL,	//壁内兵士スロット
		TROOPS_LIST_TOP,	//兵士選択リスト一番上
		CASTLE_WALL_COST,	//キャッスルウォールスナフコスト
		EDIT_DEFENSE_AUTOSETTING_BUTTON,//自動配置ボタン
		DEFENSE_SKILL,			//防衛施設スキル
		DEFENSE_LEADER,			//防衛施設管理官
		EXCHANGE_CATLE_WALL_BUTTON1,//壁入れ替えボタン
		PREVIEW_BUTTON,			//絵見る
	}

	/// <summary>
	/// Stage numbers compared with iAdvecnceStep, which comes from CityMain.TutorialProcess. Only
	/// these five stages get a hand-written entry table in GetTownTutorialParamsByStep, and
	/// isSkillTutorial relies on their order, treating ADVANCE_PVP and everything above it as the
	/// skill tutorial.
	/// </summary>
	public const int ADVANCE_COMBINE = 3;
	public const int ADVANCE_BATTLE = 5;
	public const int ADVANCE_PRODUCT = 7;
	public const int ADVANCE_PVP = 9;
	public const int ADVANCE_DEFENSE = 11;

	/// <summary>
	/// High-water mark of started entries, stored as entry index plus one so that 0 means none.
	/// After SetExplainFlag(4) it holds 5, and IsExplain reports entries 0 to 4 as started but not
	/// 5. SetExplainFlag overwrites rather than taking a maximum, so assigning a lower index lowers
	/// the mark.
	/// </summary>
	private int m_iExplainFlag = 0;

	/// <summary>
	/// Index into m_arrTownTutorialParams of the entry being explained or tapped. Both the text
	/// flow and the tap flow read it, and ShowNextExplain always moves to this value plus one.
	/// </summary>
	private int m_iExplainStartNo = 0;

	/// <summary>
	/// Zero-based line within the current entry; ShowNextText ends the entry when it reaches the
	/// entry's iNum.
	/// </summary>
	private int m_iTextIndex = 0;

	/// <summary>
	/// Sum of iNum over all entries before m_iExplainStartNo, so GetText can turn the per-entry
	/// line index into a stage-wide text number.
	/// </summary>
	private int m_iTextBaseIndex = 0;

	/// <summary>
	/// Entry table for this stage, built once in Awake; every entry index used in this class points
	/// into it.
	/// </summary>
	private TownTutorialParam[] m_arrTownTutorialParams;

	/// <summary>
	/// Index into listTapParams of the tap currently awaited; StartTapProc resets it to 0 and
	/// NextTapProc advances it by one.
	/// </summary>
	private int m_iTapPointer = 0;
	/// <summary>
	/// Taps of the current entry in order, replaced by StartTap each time a new entry's sequence
	/// begins.
	/// </summary>
	private List<TapParam> m_listTapParam = new List<TapParam>();

	private CityMain m_cityMain;

	private GUI_Tutorial_Properties m_tutorial_properties;

	private Camera m_camera;

	/// <summary>
	/// Type of the window opened by ShowWindow, kept so HideWindow closes that same window;
	/// m_bWindowOpen says whether it is still open.
	/// </summary>
	private GUI_Tutorial_Properties.WINDOW_TYPE m_ShowWindow;

	private bool m_bWindowOpen = false;
	/// <summary>
	/// Backs IsShowTextWindow. It is set while the explanation text window or the name input and
	/// confirm windows are up, and cleared when the text window has finished hiding or the PVP
	/// tutorial is cancelled.
	/// </summary>
	private bool m_bTappngTutorial = false;
	/// <summary>
	/// Backs isAutoTapNext: true once TapProcMain has prepared the current tap.
	/// StartCheck_ClickContents acts only while it is true and clears it, and the polling loop for
	/// automatic taps runs only while it stays true.
	/// </summary>
	private bool m_bAutoTapNext = false;

	private int m_iAdvecnceStep = 0;

	/// <summary>
	/// Set in Awake only at ADVANCE_COMBINE when the new-game data holds a nonzero reward unit
	/// index; StartCheck_TownStart then begins at the BARRACKS entry instead of entry 0.
	/// </summary>
	private bool m_bNewbieGift = false;
	/// <summary>
	/// Set in Awake only at ADVANCE_COMBINE when there is no reward unit index and the online
	/// process reports online; StartCheck_TownStart then begins at entry 1.
	/// </summary>
	private bool m_bOnlineTutorial = false;

	/// <summary>
	/// Icons currently on screen, so ClearIconList can hide them all at once.
	/// </summary>
	private List<GUI_Tutorial_Object> m_listTutorialObject = new List<GUI_Tutorial_Object>();

	public bool IsShowTextWindow
	{
		get{ return m_bTappngTutorial; }
		private set{ m_bTappngTutorial = value; }
	}

	public bool isAutoTapNext
	{
		get{ return m_bAutoTapNext; }
		private set{ m_bAutoTapNext = value; }
	}

	/// <summary>
	/// Never yields null: a null backing list is replaced with an empty one on read, so GetTapParam
	/// can read Count without a check.
	/// </summary>
	private List<TapParam> listTapParams
	{
		get
		{
			if(m_listTapParam == null)
			{
				m_listTapParam = new List<TapParam>();
			}
			return m_listTapParam;
		}
		set{ m_listTapParam = value; }
	}

	/// <summary>
	/// The tap at m_iTapPointer, or null when the list is empty or the pointer has run past its
	/// end.
	/// </summary>
	public TapParam currentTap
	{
		get
		{
			if(listTapParams.Count == 0)
			{
				return null;
			}

			TapParam param = GetTapParam( m_iTapPointer );
			
			return param;
		}
	}

	public int iAdvecnceStep
	{
		get{ return m_iAdvecnceStep; }
		private set{ m_iAdvecnceStep = value; }
	}

	public bool isNewbieGift
	{
		get{ return m_bNewbieGift; }
		private set{ m_bNewbieGift = value; }
	}

	public bool isOnlineTutorial
	{
		get{ return m_bOnlineTutorial; }
		private set{ m_bOnlineTutorial = value; }
	}

	/// <summary>
	/// True at ADVANCE_PVP and ADVANCE_DEFENSE (9 and 11) and at any higher stage. Passed as
	/// isSkill to SetTownTutorialMode, so these stages raise the PVP tutorial flag instead of the
	/// new-game one.
	/// </summary>
	public bool isSkillTutorial
	{
		get{ return iAdvecnceStep >= ADVANCE_PVP; }
	}

	/// <summary>Whether the town runs in a tutorial mode (what SetTownTutorialMode turns on).</summary>
	public bool IsTutorial
	{
		get{ return ShareTutorial.Instance.GetNewGameTutorialData()._townTutorialMode || ShareTutorial.Instance.GetPvpTutorialData()._townTutorialMode; }
	}

	/// <summary>
	/// Reads first_enemy_is_npc from the PVP tutorial data. At ADVANCE_PVP it decides whether
	/// StartCheck_PvpTutorial opens the confirm window and which way that window's accept and
	/// cancel buttons go.
	/// </summary>
	private bool isNewTelretiaVersion
	{
		get{ return ShareTutorial.Instance.GetPvpTutorialData().first_enemy_is_npc; }
	}

	private void Awake()
	{
		// When no CityMain object is found, m_cityMain stays null and iAdvecnceStep stays 0, so
		// the entry table built below is empty and StartCheck_TownStart does nothing.
		GameObject cityMain = GameObject.Find("CityMain");
		if( cityMain != null)
		{
			m_cityMain = cityMain.GetComponent<CityMain>();
			
			if( m_cityMain != null)
			{
				//チュートリアル進行度。
				iAdvecnceStep = m_cityMain.TutorialProcess;

				//移動前に進行度があったら・・・
				if( iAdvecnceStep == 3)
				{
					// At the combine stage a nonzero reward unit index takes precedence over the
					// online check, so at most one of the two start flags is set.
					Share.NewGameTutorialData newGamTutorialData = ShareTutorial.Instance.GetNewGameTutorialData();

					if( newGamTutorialData._adward_unit_index != 0)
					{
						m_bNewbieGift = true;
					}
					else if( TelretiaOnlineProc.isOnline == true)
					{
						m_bOnlineTutorial = true;
					}
				}
			}
		}
		
		// setupTutorial supplies the tutorial GUI; the exit delegate tears it down through
		// destroyTutorial when CityMain exits, provided the GUI root still exists.
		m_tutorial_properties = Gui.Root.Instance.setupTutorial();

		CityMain.setExitEvent( 
			delegate()
			{
				if( Gui.Root.Instance != null)
				{
					Gui.Root.Instance.destroyTutorial();
				}
			}
		);

		// The GUI starts hidden with its text off; StartExplainProc, ShowTapIcon and
		// ShowConfirmStartTutorialWindow make it active when needed.
		m_tutorial_properties.SetTextActive = false;
		m_tutorial_properties.gameObject.SetActive( false );

		// UI elements are projected to the screen with this camera, while ShowLookIcon projects
		// the three factory buildings with Camera.main.
		m_camera = Gui.Root.Instance.cameraForUi.GetComponent<Camera>();

		IsShowTextWindow = false;
		isAutoTapNext = false;

		//チェックポイント制でセットアップされるのは、次とさらにその次の分のみなので、ここで一度分全てセットアップしておきます。
		m_arrTownTutorialParams = GetTownTutorialParamsByStep( iAdvecnceStep );
	}

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// With flag true exactly one of the two shared flags is raised, the PVP one when isSkill is
	/// set and the new-game one otherwise; with flag false both are cleared. IsTutorial reads the
	/// two with OR, so either one puts the town in tutorial mode.
	/// </summary>
	public void SetTownTutorialMode( bool flag, bool isSkill = false)
	{
		Share.NewGameTutorialData newGamTutorialData = ShareTutorial.Instance.GetNewGameTutorialData();
		Share.PvpTutorialData pvpTutorialData = ShareTutorial.Instance.GetPvpTutorialData();

		if( flag == true)
		{
			newGamTutorialData._townTutorialMode = isSkill ? false : true;
			pvpTutorialData._townTutorialMode = isSkill ? true : false;
		}
		else
		{
			newGamTutorialData._townTutorialMode = false;
			pvpTutorialData._townTutorialMode = false;
		}
	}

	/// <summary>
	/// Starts the text of an entry unless IsExplain says it or a later entry already started, so
	/// repeated triggers do nothing. The flag and m_iExplainStartNo are set before the coroutine
	/// starts because GetTextWindowPos and the text numbering read m_iExplainStartNo.
	/// </summary>
	void StartExplain( int serialNo, float wait = 0f)
	{
		if( IsExplain( serialNo ) == false)
		{
			m_tutorial_properties.SetTextActive = false;

			IsShowTextWindow = true;

			SetExplainFlag( serialNo );
			
			m_iExplainStartNo = serialNo;
			
			// Started by name with one argument, the delay in seconds before the window appears.
			StartCoroutine( "StartExplainProc", wait);
		}
	}
	
	IEnumerator StartExplainProc( float wait)
	{
		if( wait > 0f)
		{
			yield return new WaitForSeconds(wait);
		}

		// The full-screen collider is on while text is shown; CompleteHideTextWindow turns it off
		// again when a tap sequence begins.
		m_tutorial_properties.isEnableScreenCollider = true;
		// The current mode is saved, cleared while the GUI and text are switched on, and then
		// restored. The restore passes isSkill false, so a saved true comes back as the new-game
		// flag whichever flag was set before.
		bool townTutorial =  ShareTutorial.Instance.IsTownTutorialMode();

		SetTownTutorialMode( false, false);

		m_tutorial_properties.gameObject.SetActive( true );
		
		m_tutorial_properties.SetTextActive = true;
		
		SetTownTutorialMode( townTutorial, false);
		
		m_tutorial_properties.PlayText( null, null);

		// CompleteShowTextWindow runs once the window is shown, and it calls ShowExplain to put up
		// the first line.
		m_tutorial_properties.ShowTextWindow( GetTextWindowPos( m_iExplainStartNo ), true, CompleteShowTextWindow );
		
		// Adds up the line counts of all earlier entries. At ADVANCE_COMBINE, whose first entries
		// have 1, 4 and 3 lines, starting entry 2 gives a base of 1 + 4 = 5, so its first line is
		// text number 6.
		m_iTextBaseIndex = 0;
		int index = 0;
		while( index < m_iExplainStartNo )
		{
			m_iTextBaseIndex += GetTextMax( index );
			
			index++;
		}
		
		m_iTextIndex = 0;
	}

	/// <summary>
	/// Chooses where the text window goes from the current entry's look target: header targets
	/// return fixed points, and other listed targets pick one of three preset points through
	/// pos_no. With iAdvecnceStep 0 or no entry the target is NONE and the first preset is used.
	/// </summary>
	Vector2 GetTextWindowPos( int step )
	{
		//基本はステップ上書き
		int pos_no = 0;

		TownTutorialParam param = iAdvecnceStep > 0 ? GetTownTutorialParam( m_iExplainStartNo ) : null;

		TARGET_LIST target = param != null ? param.listTarget : TARGET_LIST.NONE;
		switch ( target ) 
		{
		// Rank and population share x 0.33, gold uses 0.5 and jewel 0.67, all at y 0.5.
		case TARGET_LIST.HEADER_RANK:
		case TARGET_LIST.HEADER_POPULATION:
			//左下
			return new Vector2( 0.33f, 0.5f );
		case TARGET_LIST.HEADER_GOLD:
			//中央
			return new Vector2( 0.5f, 0.5f );
		case TARGET_LIST.HEADER_JEWEL:
			//右下
			return new Vector2( 0.67f, 0.5f );
		case TARGET_LIST.PLANT:
			//موقع الخطوة: الزاوية العلوية اليسرى
			pos_no = 2;
			break;
		case TARGET_LIST.BATTLE_MENU:
			//موقع الخطوة: الزاوية العلوية اليسرى
			pos_no = 2;
			break;
		case TARGET_LIST.PARTY_COST:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.SORTIE_GAUGE:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.BASE_POPULATION:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.SP_SKILL:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.COMBLINE_TROOPS_UNIT_SINPLE_VIEW1:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.PLANT_NEXT_LEVEL_EFFECT:
			//موقع الخطوة: الزاوية العلوية اليسرى
			pos_no = 2;
			break;
		case TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_GOLD:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_TIME:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.PRODUCT_TIME:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.GET_MATERIALS:
			//موقع الخطوة: الزاوية العلوية اليسرى
			pos_no = 2;
			break;
		case TARGET_LIST.VS_MEDAL:
			//موقع الخطوة: الزاوية اليمنى العلوية
			pos_no = 0;
			break;
		case TARGET_LIST.HISTORY_BUTTON:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.RANKING_BUTTON:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.GUERDON_BUTTON:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.PVP_RENTAL_PARTY:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.SEARCH_BUTTON:
			//موقع الخطوة: الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.DEFENSE_LEADER:
			//موقع الخطوة، الزاوية اليمنى السفلى
			pos_no = 1;
			break;
		case TARGET_LIST.PREVIEW_BUTTON:
			//موقع الخطوة: الزاوية العلوية اليسرى
			pos_no = 2;
			break;
		}

		//上書きされてない場合は・・・
		switch ( pos_no) 
		{
		// pos_no 0 and any target not listed above fall here. For example PARTY_COST sets pos_no 1
		// and gets (0.67, 0.8), while PLANT sets 2 and gets (0.33, 0.25).
		case 0:
		default:
            //موقع الخطوة: الزاوية اليمنى العلوية
			return new Vector2( 0.67f, 0.25f );
		case 1:
            //موقع الخطوة: الزاوية اليمنى السفلى
			return new Vector2( 0.67f, 0.8f);
		case 2:
            //موقع الخطوة: الزاوية العلوية اليسرى
			return new Vector2( 0.33f, 0.25f);
		}
	}

	/// <summary>
	/// Completion callback for ShowTextWindow, so the first line is shown only after the window has
	/// appeared.
	/// </summary>
	void CompleteShowTextWindow()
	{
		ShowExplain();
	}

	/// <summary>
	/// Given to PlayText as its click handler, so each click on the text advances one line.
	/// </summary>
	void ClickToNext()
	{
		ShowNextText();
	}

	/// <summary>
	/// Starts hiding the text window, whose completion callback decides what follows, and closes
	/// any window opened by ShowWindow.
	/// </summary>
	void EndExplain()
	{
		m_tutorial_properties.HideTextWindow(CompleteHideTextWindow);

		HideWindow();
	}

	/// <summary>
	/// Decides the step after an entry's text. An entry with a tap target starts its tap sequence;
	/// otherwise entry 0 of the combine, PVP and defense stages opens that stage's special screen,
	/// and any other entry moves to the next entry at once.
	/// </summary>
	void CompleteHideTextWindow()
	{
		IsShowTextWindow = false;
		m_tutorial_properties.SetTextActive = false;

		if( HasTapTrigger( m_iExplainStartNo ) == true)
		{
			// Default delay before the first tap icon; at ADVANCE_PRODUCT an entry marked
			// automatic waits 1.5 seconds instead.
			float wait = 0.3f;

			if( iAdvecnceStep == ADVANCE_PRODUCT)
			{
				TownTutorialParam param = GetTownTutorialParam( m_iExplainStartNo );

				if( param != null && param._bIsAuto == true)
				{
					wait = 1.5f;
				}
			}

			StartTap( m_iExplainStartNo, wait);

			// Turned off while taps are awaited, reversing what StartExplainProc turned on.
			m_tutorial_properties.isEnableScreenCollider = false;
		}
		else
		if( iAdvecnceStep == ADVANCE_COMBINE && m_iExplainStartNo == 0)
		{
			//名前入力のウィンドウを表示。
			ShowUserNameInputWindow();
		}
		else
		if( iAdvecnceStep == ADVANCE_PVP && m_iExplainStartNo == 0)
		{
			//「対戦することは素晴らしい」画面を表示。
			ShowConfirmStartTutorialWindow();
		}
		else
		if( iAdvecnceStep == ADVANCE_DEFENSE && m_iExplainStartNo == 0)
		{
			// At the defense stage the stand-by mode is switched off after the opening lines, and
			// the next entry waits 0.3 seconds.
			m_cityMain.ChangeDefensStanbyMode( false );

			ShowNextExplain( 0.3f );
		}
		else
		{
			ShowNextExplain( 0f);
		}

	}
	
	/// <summary>
	/// Moves to entry m_iExplainStartNo + 1, preferring to explain it if it has text, else to start
	/// its taps if it has a tap target, else to finish. Past the end of the table GetTextMax
	/// returns 0 and HasTapTrigger false, so running off the end ends the tutorial.
	/// </summary>
	void ShowNextExplain( float wait = 0f)
	{
		int next = m_iExplainStartNo+1;
		
		// Icons from the finished entry are removed before anything new is shown.
		ClearIconList();

		//説明が続くか！？
		if( GetTextMax( next) > 0)
		{
			StartExplain( next, wait );
		}
		else
		//タップチェックポイントか！？
		if( HasTapTrigger( next ) == true)
		{
			StartTap( next, wait);
		}

		else
		//TelretiaOnlineならこの部分の処理は特別に違います
		if( iAdvecnceStep == ADVANCE_DEFENSE && TelretiaOnlineProc.IsEnabled() == true)
		{

 			// At the defense stage with the online process enabled, the result goes to the server
 			// before ending: input and tutorial mode are switched off and the server-communication
 			// indicator shown. EndTutorial runs only for SUCCESS; on any other code the indicator
 			// is hidden and nothing else happens here.
 			m_tutorial_properties.isEnableScreenCollider = false;

			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;

			SetTownTutorialMode(false, false);

			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( 

				TelretiaOnlineProc.Proc_SetPvpTutorialResult( 

				    delegate( Share.SERVER_CODE code)
				    {

						Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

					   if( code == Share.SERVER_CODE.SUCCESS)
					   {
						   EndTutorial();
					   }
					}
				)
			);
		}


		else
		{
			EndTutorial();
		}

	}
	
	/// <summary>
	/// Hides the tutorial GUI, clears both mode flags, sets the Home sleep lock back to true, and
	/// tells CityMain which stage ended.
	/// </summary>
	void EndTutorial()
	{
		m_tutorial_properties.gameObject.SetActive(false);
		
		SetTownTutorialMode(false, false);
		
		//Sleepを有効にする
		Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = true;
		
		m_cityMain.EndTutorial( iAdvecnceStep );
	}

	/// <summary>
	/// True when the entry at step, or a later one, has been marked by SetExplainFlag.
	/// </summary>
	bool IsExplain( int step)
	{
		return ( m_iExplainFlag >= step+1);
	}
	
	void SetExplainFlag( int step )
	{
		m_iExplainFlag = step+1;
	}

	/// <summary>
	/// Exposes the stored mark, which is the highest started entry index plus one, or 0 if none has
	/// started.
	/// </summary>
	public int GetExplainFlag()
	{
		return m_iExplainFlag;
	}

	/// <summary>
	/// False for an index outside the table and for entries whose tapTarget is NONE.
	/// </summary>
	bool HasTapTrigger( int step)
	{
		TownTutorialParam tutorialParam = GetTownTutorialParam( step );
		
		return tutorialParam != null ? tutorialParam.isTapNext : false;
	}
	
	/// <summary>
	/// Returns only the tap target; the automatic flag from CheckTapTrigger is discarded.
	/// </summary>
	TownTutorial.TARGET_LIST GetTapTrigger( int step)
	{
		TownTutorial.TARGET_LIST trigger;
		bool auto;

		CheckTapTrigger( step, out trigger, out auto);

		return trigger;
	}
	
	/// <summary>
	/// For an index outside the table both outputs get neutral values, NONE and false, so callers
	/// need no range check.
	/// </summary>
	void CheckTapTrigger( int step, out TARGET_LIST target, out bool auto)
	{
		TownTutorialParam tutorialParam = GetTownTutorialParam( step );

		if( tutorialParam != null)
		{
			target = tutorialParam.tapTarget;
			auto = tutorialParam._bIsAuto;
		}
		else
		{
			target = TARGET_LIST.NONE;
			auto = false;
		}
	}

	/// <summary>
	/// Begins the tap sequence of entry step: turns tutorial mode on for the stage, clears the
	/// sleep lock, removes old icons, builds the TapParam list and runs it after wait seconds. The
	/// entry is marked as started only when it was not already, which covers zero-line entries that
	/// StartExplain never saw.
	/// </summary>
	void StartTap( int step, float wait = 0f)
	{
		SetTownTutorialMode( true, isSkillTutorial );

		//Sleepを止める
		Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = false;

		ClearIconList();

		listTapParams = GetTapParamList(step);

		if( IsExplain( step ) == false)
		{
			SetExplainFlag( step );
			
			m_iExplainStartNo = step;
		}

		StartCoroutine("StartTapProc", wait);
	}

	/// <summary>
	/// Not an iterator itself: the reset runs at once when StartCoroutine calls this method, and
	/// the coroutine then runs the enumerator returned by TapProcMain.
	/// </summary>
	IEnumerator StartTapProc( float wait)
	{
		m_iTapPointer = 0;

		return TapProcMain( wait);
	}

	/// <summary>
	/// Runs one tap of the current sequence. A NONE target ends the sequence and hands the same
	/// delay to ShowNextExplain. An ordinary tap shows its icon after the delay and waits for
	/// outside code to call StartCheck_ClickContents; an automatic tap shows its icon first and
	/// then polls CityMain every 0.3 seconds, calling StartCheck_ClickContents itself when the
	/// check passes.
	/// </summary>
	IEnumerator TapProcMain( float wait)
	{
		if( GetTapTarget( m_iTapPointer) == TARGET_LIST.NONE)
		{
			//終わり。
			ShowNextExplain( wait );
			yield break;
		}

		//次のチュートリアルを始める前に少し待つ
		if( currentTap.IsAuto == true)
		{
			yield return new WaitForSeconds( 0.3f );

			ShowTapIcon( m_iTapPointer, true);
		}

		if( wait > 0f)
		{
			// For the top of the quest list the delay starts only after the world map has finished
			// loading its textures, and is then replaced by 2.2 seconds whatever was passed in.
			TapParam tap = GetTapParam( m_iTapPointer);
			if( tap != null && tap.TapTarget == TARGET_LIST.QUEST_LIST_TOP && Gui.SingletonBase<Gui.Home>.Instance.worldMap.IsLoadTextureEnd == false)
			{
				while( Gui.SingletonBase<Gui.Home>.Instance.worldMap.IsLoadTextureEnd == false)
				{
					yield return null;
				}
				wait = 2.2f;
			}

			yield return new WaitForSeconds( wait );
		}

		// Ordinary taps show their icon only now, after the delay; ShowTapIcon with auto false
		// skips automatic taps, which already got theirs above.
		if( currentTap.IsAuto == false)
		{
			ShowTapIcon( m_iTapPointer, false);
		}

		//タップ処理を受け付るように
		isAutoTapNext = true;

		// An ordinary tap ends the coroutine here; the next step is driven from outside through
		// StartCheck_ClickContents.
		if( currentTap.IsAuto == false)
		{
			yield break;
		}

		//条件を満たしたら、自動で次へ進める
		while( isAutoTapNext == true)
		{
			// StartCheck_ClickContents clears isAutoTapNext on its main path and starts the next
			// tap, which ends this loop; while the check fails the loop yields 0.3 seconds between
			// tries.
			if( m_cityMain.CheckTouchToutorialContents( true) == true)
			{
				StartCheck_ClickContents();
			}
			else
			{
				yield return new WaitForSeconds( 0.3f );
			}
		}
	}

	/// <summary>
	/// Advances to the next tap after wait seconds; started by name so StartCheck_OpenGacha and
	/// StartCheck_GachaStart can stop it with StopCoroutine.
	/// </summary>
	void StartNextTap( float wait )
	{
		StartCoroutine("NextTapProc", wait);
	}
	
	/// <summary>
	/// As with StartTapProc, the increment happens at once when StartCoroutine calls this method,
	/// not after a frame.
	/// </summary>
	IEnumerator NextTapProc( float wait )
	{
		m_iTapPointer++;
		return TapProcMain( wait );
	}
	
	/// <summary>
	/// NONE for an index outside the tap list, so the end of a sequence reads as an empty target.
	/// </summary>
	TARGET_LIST GetTapTarget( int step )
	{
		TapParam param = GetTapParam( step );
		
		return param != null ? param.TapTarget : TARGET_LIST.NONE;
	}

	TapParam GetTapParam( int step )
	{
		if( 0 <= step && step < listTapParams.Count )
		{
			return listTapParams[ step ];
		}
		
		return null;
	}

	/// <summary>
	/// Builds the ordered taps for entry step. When CityMain supplies a GUI object for the target,
	/// or the entry is automatic, the first tap clicks that object through OnClick and gacha
	/// targets get follow-up taps appended. Otherwise the target is resolved as a building, a unit
	/// id, or a tap with no object.
	/// </summary>
	List<TapParam> GetTapParamList( int step )
	{
		List<TapParam> list = new List<TapParam>();
		TARGET_LIST target;
		bool auto;

		CheckTapTrigger( step, out target, out auto );

		int targetValue = 0;

		GameObject go = m_cityMain.GetTownGUIContentObject( target );
		if(go != null || auto)
		{
			//팩토리이외의 대상
			list.Add( new TapParam(target, go, "OnClick", auto ));
			
			switch( target )
			{
			//ガチャ説明
			case TARGET_LIST.GACHA_MENU:
				// The gacha menu is followed by the alert OK button, giving [GACHA_MENU,
				// ALEART_BASIC_OK_BUTTON].
				list.Add( new TapParam( TARGET_LIST.ALEART_BASIC_OK_BUTTON, 
				                       m_cityMain.GetTownGUIContentObject( TARGET_LIST.ALEART_BASIC_OK_BUTTON ) ) );
				break;
			case TARGET_LIST.SINGLE_GAHA_BUTTON:
			case TARGET_LIST.GACHA_OK_BUTTON:
				// Starting from SINGLE_GAHA_BUTTON the list becomes [SINGLE_GAHA_BUTTON,
				// GACHA_OK_BUTTON, ALEART_BASIC_OK_BUTTON]; starting from GACHA_OK_BUTTON the OK
				// button is not added twice, giving [GACHA_OK_BUTTON, ALEART_BASIC_OK_BUTTON].
				if( target != TARGET_LIST.GACHA_OK_BUTTON )
				{
					list.Add( new TapParam( TARGET_LIST.GACHA_OK_BUTTON, 
					                       m_cityMain.GetTownGUIContentObject( TARGET_LIST.GACHA_OK_BUTTON ) ) );
				}
				list.Add( new TapParam( TARGET_LIST.ALEART_BASIC_OK_BUTTON, 
				                       m_cityMain.GetTownGUIContentObject( TARGET_LIST.ALEART_BASIC_OK_BUTTON ) ) );
				break;
			}
		}
		else
		{
			//팩토리 대상
			switch( target )
			{
			case TARGET_LIST.NONE:
				//없음
				break;
			// The four buildings are identified by factory type rather than by a GUI object.
			case TARGET_LIST.KING_CATLE:
				//キングキャッスル
				list.Add( new TapParam( target, Share.FACTORY_TYPE.KING_CASTLE ) );
				break;
			case TARGET_LIST.BARRACKS:
				//兵舎
				list.Add( new TapParam( target, Share.FACTORY_TYPE.BARRACKS ) );
				break;
			case TARGET_LIST.PLANT:
				//潤滑油プラント
				list.Add( new TapParam( target, Share.FACTORY_TYPE.PLANT ) );
				break;
			case TARGET_LIST.DEFENSE:
				//防衛施設
				list.Add( new TapParam( target, Share.FACTORY_TYPE.DEFENSE ) );
				break;
			
			default:
				//ユニットID番号チェック
				targetValue = GetTroopsUid( target);
				if( targetValue != 0)
				{
					list.Add( new TapParam( target, targetValue));
				}
				else
				{
					//違う
					list.Add( new TapParam( target, (GameObject)null ));
				}
				break;
			}
		}

		return list;
	}
	
	/// <summary>
	/// Maps unit targets to ids stored in the new-game tutorial data, with 0 meaning no unit; every
	/// other target returns 0. DEFAULT_TROOPS4 reads slot index 3, and QUEST_GET_TROOPS_1 to _5
	/// read indices 0 to 4.
	/// </summary>
	public int GetTroopsUid( TARGET_LIST target)
	{
		Share.NewGameTutorialData newGamTutorialData = ShareTutorial.Instance.GetNewGameTutorialData();

		switch ( target )
		{
		case TARGET_LIST.DEFAULT_TROOPS4:
			//初期配置のユーザーid。
			return newGamTutorialData.DefaultTroopsUid(3);
		case TARGET_LIST.GACHA_GET_TROOPS:
			//初回ガチャで入手したユーザーid。
			return newGamTutorialData.Uid;
		case TARGET_LIST.QUEST_GET_TROOPS_1:
			//初回討伐1クリアで入手したユーザーid
			return newGamTutorialData.QuestGetTroopsUid(0);
		case TARGET_LIST.QUEST_GET_TROOPS_2:
			//初回討伐3クリアで入手したユーザーid
			return newGamTutorialData.QuestGetTroopsUid(1);
		case TARGET_LIST.QUEST_GET_TROOPS_3:
			//初回討伐5クリアで入手したユーザーid
			return newGamTutorialData.QuestGetTroopsUid(2);
		case TARGET_LIST.QUEST_GET_TROOPS_4:
			//初回討伐10クリアで入手したユーザーid
			return newGamTutorialData.QuestGetTroopsUid(3);
		case TARGET_LIST.QUEST_GET_TROOPS_5:
			//初回討伐15クリアで入手したユーザーid
			return newGamTutorialData.QuestGetTroopsUid(4);
		}

		return 0;
	}

	//----------- 指揮官の名前を決める ---------------

	void ShowUserNameInputWindow()
	{
		IsShowTextWindow = true;

		SetTownTutorialMode( false, false);

		m_tutorial_properties.SetTextActive = true;
		m_tutorial_properties.ShowUserNameInputWindow( UserNameInputWindowAcceptCallback );
	}

	void HideUserNameInputWindow()
	{
		m_tutorial_properties.HideUserNameInputWindow();
	}

	void UserNameInputWindowAcceptCallback( string text)
	{
		// The window is closed first in every case; the branches below reopen it when needed.
		HideUserNameInputWindow();

		// An empty name opens the window again, so the player stays on this step until a name is
		// given.
		if (TelretiaOnlineProc.IsEnabled() == true)
		{
			if( string.IsNullOrEmpty( text ) )
			{
				ShowUserNameInputWindow();
				return;
			}

			// Online, the name goes to the server and the result comes back through
			// UserNameInputSurverCallback; offline it is used directly.
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( 
				TelretiaOnlineProc.Instance.SetTutorialName( 
					text,
					UserNameInputSurverCallback
				)
			);
		}
		else
		{
			if( string.IsNullOrEmpty( text ) )
			{
				ShowUserNameInputWindow();
				return;
			}

			EndUserNameInput( text);
		}
	}

	/// <summary>
	/// A failure in either code reopens the name window; on success the name returned by the
	/// server, not the typed text, is stored.
	/// </summary>
	void UserNameInputSurverCallback( string baseName, Share.SERVER_TITLE_CODE titleCode, Share.SERVER_CODE serverCode )
	{
		if( titleCode != Share.SERVER_TITLE_CODE.SUCCESS || serverCode != Share.SERVER_CODE.SUCCESS )
		{
			ShowUserNameInputWindow();
			return;
		}

		EndUserNameInput( baseName );
	}

	/// <summary>
	/// Writes the name into the castle data and the Home screen, then continues with the next
	/// entry.
	/// </summary>
	void EndUserNameInput( string baseName)
	{
		Share.CastleData castleData = ShareFactoryDB.Instance.GetCastleData();

		Gui.SingletonBase<Gui.Home>.Instance.userName = castleData.PlayerName = baseName;

		ShowNextExplain( 0f );
	}

	//----------- 判定で必要なチュートリアルを始める前に開く確認 ---------------

	void ShowConfirmStartTutorialWindow()
	{
		// Opens the window that asks whether to start the PVP tutorial, with tutorial mode off and
		// the tutorial GUI active.
		IsShowTextWindow = true;

		m_tutorial_properties.gameObject.SetActive( true );

		SetTownTutorialMode( false, false);

		m_tutorial_properties.SetTextActive = true;

		m_tutorial_properties.ShowConfirmStartTutorialWindow( ConfirmStartTutorialWindowAcceptCallback, ConfirmStartTutorialWindowCancelCallback );
	}

	void HideConfirmStartTutorialWindow()
	{
		m_tutorial_properties.HideConfirmStartTutorialWindow();
	}

	/// <summary>
	/// Accepting continues the tutorial. With isNewTelretiaVersion it also restarts the tutorial in
	/// CityMain, jumps to the entry whose tap target is VERSUS_MENU, marks it as started, starts
	/// the Home PVP tutorial and continues after 0.7 seconds; otherwise it continues from the
	/// current entry with no delay.
	/// </summary>
	void ConfirmStartTutorialWindowAcceptCallback()
	{
		float wait = 0f;

		HideConfirmStartTutorialWindow();

		if( isNewTelretiaVersion == true)
		{
			//続行。
			m_cityMain.RestartTutorial();

			m_iExplainStartNo = 0;
			// In the ADVANCE_PVP table VERSUS_MENU is at index 1, so m_iExplainStartNo becomes 1
			// and ShowNextExplain goes on to entry 2, the VS_MEDAL lines; the VERSUS_MENU tap
			// itself is passed over. If no entry matches, the index stays 0.
			for( int index = 0; index < m_arrTownTutorialParams.Length; index++)
			{
				if( GetTapTrigger( index ) == TARGET_LIST.VERSUS_MENU )
				{
					m_iExplainStartNo = index;
					break;
				}
			}

			SetExplainFlag( m_iExplainStartNo );

			SetTownTutorialMode( true,  isSkillTutorial );


			Gui.SingletonBase<Gui.Home>.Instance.startPvpTutorial( true );

			wait = 0.7f;
		}

		ShowNextExplain( wait );
	}

	/// <summary>
	/// Cancelling without isNewTelretiaVersion asks once more; with it the PVP tutorial ends at
	/// once.
	/// </summary>
	void ConfirmStartTutorialWindowCancelCallback()
	{
		HideConfirmStartTutorialWindow();

		//もし新しい対人戦じゃなかったら・・・・
		if( isNewTelretiaVersion == false)
		{
			ShowReConfirmStartTutorialWindow();
		}
		else
		{
			//対人戦チュートリアルを終了。
			CancelPvpTutorial();
		}

	}

	//他に通常ストーリとかで始めるという選択を促す表示

	void ShowReConfirmStartTutorialWindow()
	{
		m_tutorial_properties.ShowReConfirmStartTutorialWindow( ReConfirmStartTutorialWindowAcceptCallback, ReConfirmStartTutorialWindowCancelCallback );
	}
	
	void HideReConfirmStartTutorialWindow()
	{
		m_tutorial_properties.HideReConfirmStartTutorialWindow();
	}
	
	/// <summary>
	/// Accepting the second question continues the tutorial from the current entry without a delay.
	/// </summary>
	void ReConfirmStartTutorialWindowAcceptCallback()
	{
		HideReConfirmStartTutorialWindow();

		ShowNextExplain( 0f );
	}
	
	/// <summary>
	/// Declining again shows a last window whose only button cancels the PVP tutorial.
	/// </summary>
	void ReConfirmStartTutorialWindowCancelCallback()
	{
		HideReConfirmStartTutorialWindow();

		ShowHowStartTutorialWindow();
	}
	
	void ShowHowStartTutorialWindow()
	{
		m_tutorial_properties.ShowHowStartTutorialWindow( HowStartTutorialWindowAcceptCallback );
	}
	
	void HideHowStartTutorialWindow()
	{
		m_tutorial_properties.HideHowStartTutorialWindow();
	}
	
	void HowStartTutorialWindowAcceptCallback()
	{
		HideHowStartTutorialWindow();

		CancelPvpTutorial();
	}

	/// <summary>
	/// Shuts the tutorial down before its end: hides the text and GUI, clears both mode flags, sets
	/// the sleep lock back to true and lets CityMain cancel the stage.
	/// </summary>
	void CancelPvpTutorial()
	{
		IsShowTextWindow = false;

		m_tutorial_properties.SetTextActive = false;
		
		m_tutorial_properties.gameObject.SetActive( false );
		
		SetTownTutorialMode( false, false);
		
		//Sleepを有効にする
		Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = true;
		
		m_cityMain.CancelTutorial( );
	}

	//---------------- 入り口チェック関係 ----------------

	public void StartCheck_TownStart()
	{
		if( iAdvecnceStep > 0 && m_iExplainStartNo == 0 && IsExplain( 0 ) == false )
		{
			if( iAdvecnceStep == ADVANCE_COMBINE)
			{
				TARGET_LIST target = TARGET_LIST.NONE;

				if( m_bNewbieGift == true)
				{
					target = TARGET_LIST.BARRACKS;
				}

				if( m_bNewbieGift == true)
				{
					for( int index = 0; index < m_arrTownTutorialParams.Length; index++)
					{
						if( GetTapTrigger( index ) == target )
						{
							// The start is set one before the match because ShowNextExplain adds
							// 1. In the combine table the first BARRACKS tap is entry 5, so the
							// start becomes 4 and entry 5, one line followed by the barracks tap,
							// is explained next.
							m_iExplainStartNo = index-1;

							SetTownTutorialMode( true, false );
							ShowNextExplain( 0.7f );
							return;
						}
					}
				}
				else
				if( m_bOnlineTutorial == true)
				{
					// A player whose name the server already holds skips entry 0, the opening line
					// before the logo and the name input, and starts the explanation at entry 1.
					m_iExplainStartNo = 1;
				}
			}


			// The chosen entry is explained after 0.7 seconds.
			SetTownTutorialMode( true, false );
			StartExplain( m_iExplainStartNo, 0.7f);
		}
	}

	/// <summary>
	/// Called by outside code when the player uses tutorial content, and by TapProcMain for
	/// automatic taps. It acts only while a tap is ready, runs stage-specific side effects for the
	/// current tap, then either pauses the tutorial until a later StartCheck_ call or schedules the
	/// next tap with a delay chosen below.
	/// </summary>
	public void StartCheck_ClickContents()
	{
		//入り口以外のチェックポイント。
		//タップ可能で次のチュートリアルを始めれる状態で、コンテンツをクリックした
		if( iAdvecnceStep > 0 && isAutoTapNext == true)
		{
			// The tap icon is removed as soon as the tap is accepted.
			ClearIconList();

			//タップ可能で次のチュートリアルを始めれる状態で、アラートウィンドウのOKボタンをクリックした
			if( iAdvecnceStep == ADVANCE_COMBINE &&
			    GetTapTarget( m_iTapPointer ) == TARGET_LIST.ALEART_BASIC_OK_BUTTON)
			{
				//指揮官を探すボタンの説明に戻る。
				StartTap( m_iExplainStartNo, 0f);
				// StartTap rebuilds the same entry's list and resets the pointer to 0, so after
				// the alert the sequence runs again from its first tap.
				return;
			}

			// Clearing readiness makes further calls do nothing until TapProcMain prepares the
			// next tap, and ends its polling loop for automatic taps.
			m_bAutoTapNext = false;


			bool bContinue = true;

			if( iAdvecnceStep == ADVANCE_COMBINE)
			{
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.BARRACKS)
				{
					// Tapping the barracks at the combine stage restores the party info through
					// GameDataHolder in its tutorial-limited form.
					GameDataHolder.Instance.RestoreTroopsPartyInfosTutorialLimited();
				}
				else
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.BACK_BUTTON)
				{
					// Reports a checkpoint number to the online process for this tap; the other
					// branches below do the same for their targets.
					TelretiaOnlineProc.SendTutorialCheckPoint( 302 );
				}
				else
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.GACHA_GET_TROOPS)
				{
					TelretiaOnlineProc.SendTutorialCheckPoint( 303 );
				}
				else
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.SORTIE_MENU)
				{
					TelretiaOnlineProc.SendTutorialCheckPoint( 304 );
				}
			}
			else
			if( iAdvecnceStep == ADVANCE_BATTLE)
			{
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.TOWN_BUTTON)
				{
					TelretiaOnlineProc.SendTutorialCheckPoint( 501 );
				}
				else
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.COMBLINE_CONFIRM_OK_BUTTON )
				{
					//ユニット合成演出が終わるまで。
					bContinue = false;
				}
				else
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.SORTIE_MENU )
				{
					TelretiaOnlineProc.SendTutorialCheckPoint( 502 );
				}
			}
			else
			if( iAdvecnceStep == ADVANCE_PRODUCT)
			{
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.GET_ITEM_WINDOW_OK_BUTTON )
				{
					TelretiaOnlineProc.SendTutorialCheckPoint( 701 );
				}
				else
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.PRODUCT_WEAPON_PRODUCTION_BUTTON )
				{
					//兵器製造演出が終わるまで
					bContinue = false;
				}
			}
			else
			if( iAdvecnceStep == ADVANCE_PVP)
			{
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.SEARCH_BUTTON)
				{
					// At the PVP stage the search button pauses the tutorial;
					// StartCheck_SelectPvpPlayer resumes it once a player is chosen.
					bContinue = false;
				}

				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.MEMBER_LIST_TOP)
				{
					//対戦相手が決定しました。
					GameDataHolder.Instance.SetRentalTroopsData( true);
				}
			}
			else
			if( iAdvecnceStep == ADVANCE_DEFENSE)
			{
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.TROOPS1_SLOT_IN_WALL )
				{
					GUI_TownB_EditDefense defense = Gui.SingletonBase<Gui.Home>.Instance.mainContentController.getContents<GUI_TownB_EditDefense>();

					// The unit placed in the first wall slot becomes leader in the defense data,
					// using the id held by the defense edit screen and a second argument of 0.
					ShareDefenseDB.Instance.GetDefenseInfo().SetLeader( defense.iDefenseTroopsUid, 0 );
				}
			}

			// Pausing leaves m_iTapPointer where it is and turns text and tutorial mode off. Each
			// pausing tap has a matching resume that calls ShowNextExplain:
			// COMBLINE_CONFIRM_OK_BUTTON through StartCheck_TroopsCombineComplete,
			// PRODUCT_WEAPON_PRODUCTION_BUTTON through StartCheck_WeaponProductCombineComplete,
			// and SEARCH_BUTTON through StartCheck_SelectPvpPlayer.
			if( bContinue == false)
			{
				//タップ可能で次のチュートリアルを始めれる状態で、待たないとダメなので終了。
				m_tutorial_properties.SetTextActive = false;

				SetTownTutorialMode( false, false);
				
				Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = false;
			}
			else
			{
				//タップ可能で次のチュートリアルを始めれる状態なので次の状態へ。

				int next = m_iTapPointer + 1;
				// The delay before the next tap starts at 0.3 seconds and becomes 0.5 when this
				// was the last tap and the next entry has no text. The chain below then overrides
				// it, and only the first matching branch applies.
				float wait = 0.3f;
				
				if( GetTapTarget( next ) == TARGET_LIST.NONE)
				{
					//次が無いので、このウィンドウが終わるまで待っとくん
					int nextStep = m_iExplainStartNo+1;
					
					if( GetTextMax( nextStep ) == 0)
					{
						wait = 0.5f;
					}
				}

				// Example at ADVANCE_PRODUCT: tapping the back button of the two-line BACK_BUTTON
				// entry, which is followed by a zero-line BACK_BUTTON entry, first gives 0.5
				// because no tap follows in the list and the next entry has no text, then 1.2
				// because that entry's tap target is BACK_BUTTON.
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.QUEST_MENU)
				{
					//クエストの朝日と昼間のエフェクトが被るのでちょっと遅め。
					wait = 2.5f;
				}
				else
				if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.QUEST_LIST_TOP)
				{
					//クエスト詳細が開くのでちょっと遅め。
					wait = 1.0f;
				}
				else
				if( GetTapTarget( next ) == TARGET_LIST.ALEART_BASIC_OK_BUTTON )
				{
					// The alert OK button follows with no delay.
					wait = 0f;
				}
				else
				if (iAdvecnceStep == ADVANCE_COMBINE)
				{
					if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.SUB4_SLOT )
					{
						wait = 0.5f;
					}
				}
				else
				if (iAdvecnceStep == ADVANCE_BATTLE)
				{
					if( GetTapTarget( m_iTapPointer ) == TARGET_LIST.COMBLINE_TROOPS_SELECT_BUTTON )
					{
						wait = 0.5f;
					}
				}
				else
				if( iAdvecnceStep == ADVANCE_PRODUCT)
				{
					//兵器工場説明の待機
					if( GetTapTarget( next ) != TARGET_LIST.NONE)
					{
						// At ADVANCE_PRODUCT a wait of 1.2 seconds is used when the following tap,
						// or, when none follows, the next text-less entry's tap, is automatic or
						// the back button.
						TapParam nextTap = GetTapParam( next );
						
						if( nextTap.IsAuto == true || nextTap.TapTarget == TARGET_LIST.BACK_BUTTON )
						{
							//ちょっと待つ
							wait = 1.2f;
						}
					}
					else
					{
						//次が無くても、次のチュートリアルは遷移してしまう場合は、ちょっと待つ。
						int nextStep = m_iExplainStartNo+1;
						
						if( GetTextMax( nextStep ) == 0)
						{
							TownTutorialParam nextParam = GetTownTutorialParam( nextStep );

							if( nextParam != null)
							{
								if( nextParam._bIsAuto == true || nextParam.tapTarget == TARGET_LIST.BACK_BUTTON )
								{
									//ちょっと待つ
									wait = 1.2f;
								}
							}
						}
					}
				}

				// When next is past the list, TapProcMain finds NONE and passes this delay on to
				// ShowNextExplain.
				StartNextTap( wait );
			}
		}
	}
	/// <summary>
	/// Called when the gacha menu opens. At the combine stage, while the current entry's trigger is
	/// GACHA_MENU, it stops any running NextTapProc, so the alert OK tap is not waited on, and
	/// moves to the next entry after 0.3 seconds.
	/// </summary>
	public void StartCheck_OpenGacha()
	{
		//入り口以外のチェックポイント。
		//ガチャメニューを押した。
		if( iAdvecnceStep == ADVANCE_COMBINE &&
		   GetTapTrigger( m_iExplainStartNo) == TARGET_LIST.GACHA_MENU)
		{
			ClearIconList();
			StopCoroutine("NextTapProc");

			//タップチェックポイントの状態を止める
			isAutoTapNext = false;

			ShowNextExplain( 0.3f );
		}
	}

	/// <summary>
	/// Called when a gacha draw starts during the SINGLE_GAHA_BUTTON entry at the combine stage:
	/// stops the tap sequence and switches text and tutorial mode off until
	/// StartCheck_GachaResultClose resumes.
	/// </summary>
	public void StartCheck_GachaStart()
	{
		//入り口以外のチェックポイント。
		//ガチャが始まった。
		if( iAdvecnceStep == ADVANCE_COMBINE &&
		   GetTapTrigger( m_iExplainStartNo) == TARGET_LIST.SINGLE_GAHA_BUTTON)
		{
			ClearIconList();
			StopCoroutine("NextTapProc");
			
			//タップチェックポイントの状態を止める
			isAutoTapNext = false;

			m_tutorial_properties.SetTextActive = false;

			SetTownTutorialMode( false, false);
			
			Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = false;
			
		}
	}

	

	/// <summary>
	/// Resumes the combine stage after a gacha result closes; unlike the calls above it does not
	/// check which entry is current.
	/// </summary>
	public void StartCheck_GachaResultClose()
	{
		//入り口以外のチェックポイント。
		//ガチャが終わった。
		if( iAdvecnceStep == ADVANCE_COMBINE )
		{
			SetTownTutorialMode( true, isSkillTutorial );
			
			//Sleepを止める
			Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = false;

			ShowNextExplain( 0.3f );
		}
	}

	/// <summary>
	/// Resume point for the pause set on COMBLINE_CONFIRM_OK_BUTTON at the battle stage.
	/// </summary>
	public void StartCheck_TroopsCombineComplete()
	{
		//入り口以外のチェックポイント。
		//ユニット合成が終わった。
		if( iAdvecnceStep == ADVANCE_BATTLE )
		{
			SetTownTutorialMode( true, isSkillTutorial );

			//Sleepを止める
			Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = false;
			
			ShowNextExplain( 0.3f );
		}
	}
	/// <summary>
	/// Resume point for the pause set on PRODUCT_WEAPON_PRODUCTION_BUTTON at the product stage.
	/// </summary>
	public void StartCheck_WeaponProductCombineComplete()
	{
		//入り口以外のチェックポイント。
		//アイテム製造ができた
		if( iAdvecnceStep == ADVANCE_PRODUCT )
		{
			SetTownTutorialMode( true, isSkillTutorial );
			
			//Sleepを止める
			Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = false;
			
			ShowNextExplain( 0.3f );
		}
	}
	/// <summary>
	/// With isNewTelretiaVersion the PVP stage opens the confirm window from here; otherwise it
	/// opens from CompleteHideTextWindow after entry 0.
	/// </summary>
	public void StartCheck_PvpTutorial()
	{
		//入り戸けのチェックポイント。
		//たいせん
		if( iAdvecnceStep == ADVANCE_PVP && isNewTelretiaVersion == true)
		{
			ShowConfirmStartTutorialWindow();
		}
	}

	/// <summary>
	/// Resume point for the pause set on SEARCH_BUTTON at the PVP stage.
	/// </summary>
	public void StartCheck_SelectPvpPlayer()
	{
		//入り口以外のチェックポイント。
		//対人戦のプレイヤーを決定した
		if( iAdvecnceStep == ADVANCE_PVP )
		{
			SetTownTutorialMode( true, isSkillTutorial );

			//Sleepを止める
			Gui.SingletonBase<Gui.Home>.Instance.bScreenSleepLock = false;
			
			ShowNextExplain( 0.3f );
		}
	}



	//アイコンとか入った後のテキストの表示
	void ShowExplain()
	{
		// Shows the current line, first adding the entry's look icon when the line index equals
		// iTextNo; an iTextNo of -1 never matches. Example: the combine stage's entry 2 has three
		// lines and iTextNo 1, so the HEADER_JEWEL icon appears with its second line and stays
		// until ClearIconList.
		bool next = true;
		TownTutorialParam tutorialParam = GetTownTutorialParam( m_iExplainStartNo );
		if( tutorialParam != null && tutorialParam.iTextNo == m_iTextIndex)
		{
			// CATLE_WALLS stands for the three walls and puts one icon on each.
			if( tutorialParam.listTarget == TARGET_LIST.CATLE_WALLS)
			{
				ShowLookIcon( TARGET_LIST.CATLE_WALL1 );
				ShowLookIcon( TARGET_LIST.CATLE_WALL2 );
				ShowLookIcon( TARGET_LIST.CATLE_WALL3 );
			}
			else
			{
				ShowLookIcon( tutorialParam.listTarget );
			}
		}
		
		if( next == true)
		{
			ShowText( GetText() );
		}
	}
	
	/// <summary>
	/// Only one window is tracked, so opening another closes the previous one first.
	/// </summary>
	void ShowWindow( GUI_Tutorial_Properties.WINDOW_TYPE type, Vector2 pos)
	{
		HideWindow();

		m_bWindowOpen = true;
		m_ShowWindow = type;
		
		m_tutorial_properties.ShowWindow( type, pos, true );
	}
	
	void HideWindow()
	{
		if( m_bWindowOpen == true)
		{
			m_tutorial_properties.HideWindow( m_ShowWindow);
			
			m_bWindowOpen = false;
		}
	}
	
	/// <summary>
	/// Hides every icon added by ShowLookIcon and ShowTapIcon and forgets them.
	/// </summary>
	public void ClearIconList()
	{
		foreach( GUI_Tutorial_Object obj in m_listTutorialObject)
		{
			obj.Hide();
		}
		m_listTutorialObject.Clear();
	}
	
	void ShowNextText()
	{
		m_iTextIndex++;
		
		if( m_iTextIndex >= GetTextMax( m_iExplainStartNo) )
		{
			EndExplain();
		}
		else
		{
			ShowExplain();
		}
	}
	
	IEnumerator ShowDelayText( float delay)
	{
		yield return new WaitForSeconds( delay );
		
		ShowText( GetText() );
	}
	
	void ShowText( string text)
	{
		m_tutorial_properties.PlayText( text, ClickToNext );
	}
	
	string GetText()
	{
		string text = string.Empty;

		int no = m_iTextBaseIndex + m_iTextIndex + 1;

		text = TutorialTextData.GetTutorialText( iAdvecnceStep, no );

		if( string.IsNullOrEmpty( text ) )
		{
			text = "Step:" + iAdvecnceStep + ",textNo:" + no;
		}

		//ユーザーの名前を反映。
		if( text.IndexOf( "[NAME]" ) != -1 )
		{
			string userName = GameDataHolder.Instance.userName;
			text = text.Replace( "[NAME]", userName );
		}

		return text;
	}
	
	/// <summary>
	/// 0 both for an entry without text and for an index past the table, which ShowNextExplain and
	/// StartCheck_ClickContents rely on.
	/// </summary>
	int GetTextMax( int step )
	{
		TownTutorialParam tutorialParam = GetTownTutorialParam( step );
		if( tutorialParam != null)
		{
			return tutorialParam.iNum;
		}
		return 0;
	}

	/// <summary>
	/// null for an index outside the table or before the table is built.
	/// </summary>
	TownTutorialParam GetTownTutorialParam( int step )
	{
		if(m_arrTownTutorialParams != null && 0 <= step && step < m_arrTownTutorialParams.Length )
		{
			return m_arrTownTutorialParams[ step ];
		}

		//ないぜ
		return null;
	}

	/// <summary>
	/// Builds the entry table of a stage. The one-argument constructor gives text only, the
	/// three-argument one adds a look target shown at line iTextNo, and the four-argument one adds
	/// a tap target; zero-line entries are pure tap steps that ShowNextExplain starts directly.
	/// StartCheck_TownStart searches for the first BARRACKS tap and the PVP accept callback for the
	/// VERSUS_MENU tap, so moving those entries moves their starting points.
	/// </summary>
	TownTutorialParam[] GetTownTutorialParamsByStep( int step )
	{
		List<TownTutorialParam> m_listTutorialParam = new List<TownTutorialParam>();

		switch( step )
		{
		case ADVANCE_COMBINE:
			//初めてのガチャ。雑魚ゲット。
			
			//ロゴ前
			//セリフ「キングキャッスルです」
			m_listTutorialParam.Add(new TownTutorialParam( 1 ) );
			//セリフ「久しぶりのお客様じゃ。急ぎでなければゆっくりしてくだされ」
			m_listTutorialParam.Add(new TownTutorialParam( 4, -1, TARGET_LIST.NONE ) );
			//セリフ「次はガチャを引くなら、ガチャをタップしてみなさい」ガチャ窓登場。ガチャタップ
			m_listTutorialParam.Add(new TownTutorialParam( 3, 1, TARGET_LIST.HEADER_JEWEL, TARGET_LIST.GACHA_MENU ) );
			//セリフ「指揮官を雇うなら１回・・」指揮官雇うタップ
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.SINGLE_GAHA_BUTTON ) );
			//セリフ「早速指揮官が来たようじゃの。部隊編成で中央に編成してくだされ」ガチャ窓消去、部隊編成タップ
			m_listTutorialParam.Add(new TownTutorialParam( 2, -1, TARGET_LIST.NONE, TARGET_LIST.BACK_BUTTON ) );
			// The first BARRACKS tap of the combine stage, where a newbie-gift start jumps in.
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.BARRACKS ) );
			// A zero-line entry whose tap starts right after the barracks tap.
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.EDIT_PARTY_BUTTON ) );
			//ガチャ窓消去、キャッスルボタンが登場
			m_listTutorialParam.Add(new TownTutorialParam( 1 ) );
			//セリフ「あの指揮官は雇われた金の分は十分働いてくれるじゃろう。次は出撃についてじゃ。
			//「出撃」ボタンをタップして、出兵の欄に指揮官がいる時にタップしてみなさい。
			m_listTutorialParam.Add(new TownTutorialParam( 2, 0, TARGET_LIST.SORTIE_GAUGE ) );
			//「下に表示されておるゲージが出撃ボタンをタップできるかの目安じゃ」
			m_listTutorialParam.Add(new TownTutorialParam( 2, 0, TARGET_LIST.BASE_POPULATION ) );
			//「次に指揮官のスキルじゃ」「相手や自分の戦力計算の元になるから覚えておきなされ」
			m_listTutorialParam.Add(new TownTutorialParam( 1, 0, TARGET_LIST.SP_SKILL ) );
			//「部隊編成を立て直すかの。４小隊に空きがあるから」
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.SUB4_SLOT ) );
			//「そこに１０００点があるユニットをセットしなされ」そこに１０００点があるユニットにアイコン表示
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.DEFAULT_TROOPS4 ) );
			//「次は出兵じゃ」とセットできれば言っておくか。
			m_listTutorialParam.Add(new TownTutorialParam( 4, -1, TARGET_LIST.NONE, TARGET_LIST.TOWN_BUTTON ) );
			//危険ボタンタップで、朝日のひかないエフェクト
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_MENU ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_LIST_TOP ) );
			//「では、出撃しましょう」
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.STAGE_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.HELPER_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.SORTIE_MENU ) );
			
			break;
			
		case ADVANCE_BATTLE:
			//「次は戦力強化じゃな」スタート時点で、inTown2がインタラクティブになり、兵舎ボタンが有効になる。
			m_listTutorialParam.Add(new TownTutorialParam( 2, -1, TARGET_LIST.NONE, TARGET_LIST.BARRACKS ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.TROOPS_COMBLINE_MENU ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.TROOPS_COMBLINE_POWERUP_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.GACHA_GET_TROOPS ) );
			m_listTutorialParam.Add(new TownTutorialParam( 2, 1, TARGET_LIST.COMBLINE_TROOPS_UNIT_SINPLE_VIEW1, TARGET_LIST.COMBLINE_TROOPS_SELECT_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_GET_TROOPS_1 ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_GET_TROOPS_2 ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_GET_TROOPS_3 ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_GET_TROOPS_4 ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_GET_TROOPS_5 ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.COMBLINE_INFO_OK_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.START_COMBLINE_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.COMBLINE_CONFIRM_OK_BUTTON ) );
			
			m_listTutorialParam.Add(new TownTutorialParam( 2, -1, TARGET_LIST.NONE, TARGET_LIST.TOWN_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_MENU ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.QUEST_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.STAGE_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.HELPER_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.SORTIE_MENU ) );
			
			break;

		case ADVANCE_PRODUCT:
			m_listTutorialParam.Add(new TownTutorialParam( 6, -1, TARGET_LIST.NONE, TARGET_LIST.PLANT ) );
			
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.PLANT_LEVEL_UP_MENU ) );
			
			m_listTutorialParam.Add(new TownTutorialParam( 1, 0, TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_GOLD ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.LEVEL_UP_WINDOW_LEVEL_UP_BUTTON ) );

			m_listTutorialParam.Add(new TownTutorialParam( 2, -1, TARGET_LIST.NONE, TARGET_LIST.PLANT_LEVEL_UPPING_BUY_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.BUY_WINDOW_BUY_BUTTON ) );
			
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.DISMANTLE_PRODUCT_MATERIALS_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.CRYSTAL_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.PRODUCT_MATERIALS_PRODUCT_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.DISMANTLING_BUY_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.BUY_WINDOW_BUY_BUTTON ) );

			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.DISMANTLE_COMPLETION_MENU ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.GET_ITEM_WINDOW_OK_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.FACTORY_SUB_MENU_CLOSE_BUTTON ) );

			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.BARRACKS ) );

			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.WEAPON_COMBLINE_MENU ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.WEAPON_COMBLINE_PRODUCTION_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.WEAPON_RECIPE_TOP ) );

			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.PRODUCT_WEAPON_PRODUCTION_BUTTON ) );

			m_listTutorialParam.Add(new TownTutorialParam( 2, -1, TARGET_LIST.NONE, TARGET_LIST.BACK_BUTTON ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.BACK_BUTTON ) );

			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.WEAPON_COMBLINE_EQUIPMENT_BUTTON ) );

			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.GACHA_GET_TROOPS ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.EQUIPMENT_WEAPON_PANEL ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.WEAPON_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.EQUIPMENT_WEAPON_EQUIPMENT_BUTTON ) );
			
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.TOWN_BUTTON ) );

			//チュートリアル終了。
			m_listTutorialParam.Add(new TownTutorialParam( 3 ) );

			break;
			
		case ADVANCE_PVP:
			m_listTutorialParam.Add(new TownTutorialParam( 8 ) );

			// The VERSUS_MENU entry searched for by ConfirmStartTutorialWindowAcceptCallback.
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.VERSUS_MENU ) );
			m_listTutorialParam.Add(new TownTutorialParam( 4, 1, TARGET_LIST.VS_MEDAL ) );
			m_listTutorialParam.Add(new TownTutorialParam( 2, 0, TARGET_LIST.HISTORY_BUTTON ));
			m_listTutorialParam.Add(new TownTutorialParam( 2, 0, TARGET_LIST.RANKING_BUTTON ));
			m_listTutorialParam.Add(new TownTutorialParam( 2, 0, TARGET_LIST.GUERDON_BUTTON ));
			m_listTutorialParam.Add(new TownTutorialParam( 3, 0, TARGET_LIST.SEARCH_BUTTON ));
			// This SEARCH_BUTTON tap pauses the tutorial until StartCheck_SelectPvpPlayer.
			m_listTutorialParam.Add(new TownTutorialParam( 3, -1, TARGET_LIST.NONE, TARGET_LIST.SEARCH_BUTTON ));
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.MEMBER_LIST_TOP ) );
			// iTextNo -1 means no look icon is shown, but the look target still places the text
			// window at the (0.67, 0.8) preset through GetTextWindowPos.
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.PVP_RENTAL_PARTY ));
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.VS_START_BUTTON ));



			break;
			
		case ADVANCE_DEFENSE:
			// Entry 0 of the defense stage; when its 18 lines end, CompleteHideTextWindow switches
			// the defense stand-by mode off before entry 1.
			m_listTutorialParam.Add(new TownTutorialParam( 18 ) );
			m_listTutorialParam.Add(new TownTutorialParam( 0, -1, TARGET_LIST.NONE, TARGET_LIST.EDIT_DEFENSE ) );
			
			// CATLE_WALLS makes ShowExplain place three icons, one per wall, on the second line.
			m_listTutorialParam.Add(new TownTutorialParam( 3, 1, TARGET_LIST.CATLE_WALLS ) );
			m_listTutorialParam.Add(new TownTutorialParam( 2, 0, TARGET_LIST.GAURDIAN_SLOT ) );
			m_listTutorialParam.Add(new TownTutorialParam( 2, -1, TARGET_LIST.NONE, TARGET_LIST.NEXT_WALL_NAVI ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.TROOPS1_SLOT_IN_WALL ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.TROOPS_LIST_TOP ) );
			m_listTutorialParam.Add(new TownTutorialParam( 3, 1, TARGET_LIST.CASTLE_WALL_COST ) );
			m_listTutorialParam.Add(new TownTutorialParam( 3, -1, TARGET_LIST.NONE, TARGET_LIST.EDIT_DEFENSE_AUTOSETTING_BUTTON ) );
			
			//土塁自動配置・・・防衛施設スキルが来る順番が逆になった。
			m_listTutorialParam.Add(new TownTutorialParam( 5, -1, TARGET_LIST.NONE ) );
			m_listTutorialParam.Add(new TownTutorialParam( 1, 0, TARGET_LIST.DEFENSE_LEADER ) );
			m_listTutorialParam.Add(new TownTutorialParam( 3, 1, TARGET_LIST.EXCHANGE_CATLE_WALL_BUTTON1 ) );

			m_listTutorialParam.Add(new TownTutorialParam( 2, 0, TARGET_LIST.PREVIEW_BUTTON ) );


			
			m_listTutorialParam.Add(new TownTutorialParam( 1, -1, TARGET_LIST.NONE, TARGET_LIST.TOWN_BUTTON ) );

			m_listTutorialParam.Add(new TownTutorialParam( 3 ) );
			
			break;

		default:

			//パラメーターとテキストデータを洗い替えするだけなので、ここから31以降はセットアップしない

			//キー： index
			//値： TutorialTextData.TutorialTextParam
			TutorialTextData.TutorialTextParam[] textParams = step > 0 ? TutorialTextData.GetTutorialTextParamsByStepNo( step ) : null;
			int count = textParams != null ? textParams.Length : 0;

			if( count > 0)
			{
				// Any other stage gets a single text-only entry covering all its texts, so it runs
				// as one explanation and then ends; step 0 or a stage without texts yields an
				// empty table.
				m_listTutorialParam.Add(new TownTutorialParam( count ) );
			}

			break;
		}
		
		return m_listTutorialParam.ToArray();
	}

	/// <summary>
	/// Places a look icon for a target. The three buildings are projected from their pivots with
	/// Camera.main; any other target is projected with the UI camera from the object CityMain
	/// returns. The second switch adds per-target offsets, as fractions of the screen size, and
	/// arrow directions. complement stays true only when no screen point was found, leaving vec at
	/// (0.5, 0.5) plus any offset.
	/// </summary>
	void ShowLookIcon( TARGET_LIST target)
	{
		Vector2 vec = new Vector2( 0.5f, 0.5f );
		bool complement = true;
		GUI_Tutorial_Properties.DIRECTION dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;

		Vector3 scale = Vector3.one;
		
		switch( target)
		{
		case TARGET_LIST.KING_CATLE:
			//キングキャッスル
			vec = Camera.main.WorldToScreenPoint( m_cityMain.GetFactoryPivotPosition( Share.FACTORY_TYPE.KING_CASTLE ) );
			// GetRelativePosition scales by the screen, so (-0.05, 0.03) on a 1280 by 720 screen
			// moves the point 64 pixels left and 21.6 pixels up.
			vec += GetRelativePosition( new Vector2( -0.05f, 0.03f ));
			complement = false;
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			break;
		case TARGET_LIST.DEFENSE:
			//防衛施設
			vec = Camera.main.WorldToScreenPoint( m_cityMain.GetFactoryPivotPosition( Share.FACTORY_TYPE.DEFENSE ) );
			vec += GetRelativePosition( new Vector2( 0.01f, 0.2f ));
			complement = false;
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.PLANT:
			//潤滑油プラント
			vec = Camera.main.WorldToScreenPoint( m_cityMain.GetFactoryPivotPosition( Share.FACTORY_TYPE.PLANT ) );
			vec += GetRelativePosition( new Vector2( -0.2f+-0.02f, 0f ));
			complement = false;
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			break;
			
		default:

			GameObject targetGameObject = m_cityMain.GetTutorialIconPositionObject( target, false);

			if( targetGameObject != null)
			{
				vec = m_camera.WorldToScreenPoint( targetGameObject.transform.position );
				complement = false;
			}
			break;
		}
		
		switch( target)
		{
		case TARGET_LIST.HEADER_RANK:
			//ランク
			vec += GetRelativePosition( new Vector2( 0f, -0.06f ));
			break;
		case TARGET_LIST.HEADER_POPULATION:
		case TARGET_LIST.HEADER_GOLD:
		case TARGET_LIST.HEADER_JEWEL:
			//人口・コイン・パール
			vec += GetRelativePosition( new Vector2( 0f, -0.01f ));
			break;
		case TARGET_LIST.GACHA_MENU:
		case TARGET_LIST.SHOP_MENU:
		case TARGET_LIST.OTER_MENU:
			//「ガチャ」「ショップ」「オプション」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			vec += GetRelativePosition( new Vector2( 0.07f, 0f ));
			break;
		case TARGET_LIST.BATTLE_MENU:
			//「出兵」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.06f, 0f ));
			break;
		case TARGET_LIST.SELECT_GAHA_MENU:
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			vec += GetRelativePosition( new Vector2( 0.09f, -0.14f ));
			break;
		case TARGET_LIST.PARTY_COST:
			//部隊コスト
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			vec += GetRelativePosition( new Vector2( 0.05f, 0f ));
			break;
		case TARGET_LIST.SORTIE_GAUGE:
		case TARGET_LIST.BASE_POPULATION:
			//出撃ゲージ	//基地人口
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			vec += GetRelativePosition( new Vector2( 0.1f, 0f ));
			break;
		case TARGET_LIST.SP_SKILL:
			//SPスキル
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.3f, -0.14f ));
			break;
		case TARGET_LIST.COMBLINE_TROOPS_UNIT_SINPLE_VIEW1:
			//ユニット選択時の大写し
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			break;
		case TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_RANK:
			//潤滑油プラント強化ランク
			vec += GetRelativePosition( new Vector2( -0.09f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			// The rank icon is drawn at half size; every other look icon keeps scale one.
			scale = new Vector3( 0.5f, 0.5f );
			break;
		case TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_GOLD:
			//潤滑油プラント強化コイン
			GameObject targetGameObject = m_cityMain.GetTutorialIconPositionObject( TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_RANK, false);

			if( targetGameObject != null)
			{
				// The gold icon sits 60% of the way from the gold item's point to the rank item's
				// point; with the gold at x 100 and the rank at x 200 it lands at x 160. The z
				// from Vector3.Lerp is dropped when stored back in vec.
				vec = Vector3.Lerp( vec, m_camera.WorldToScreenPoint( targetGameObject.transform.position), 0.6f);
			}

			vec += GetRelativePosition( new Vector2( 0f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.PLANT_NEXT_LEVEL_EFFECT:
			//潤滑油プラント次の効果
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			vec += GetRelativePosition( new Vector2( 0f, -0.1f ));
			break;
		case TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_TIME:
			//潤滑油プラント強化時間
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.09f, 0f ));
			break;
		case TARGET_LIST.PRODUCT_TIME:
			//生産機時間
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.15f, 0f ));
			break;
		case TARGET_LIST.GET_MATERIALS:
			//獲得素材
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			vec += GetRelativePosition( new Vector2( 0f, 0.15f ));
			break;
		case TARGET_LIST.WEAPON_RECIPE_TOP:
			//レシピ一番上
			vec += GetRelativePosition( new Vector2( 0.12f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			break;
		case TARGET_LIST.WEAPON_LIST_TOP:
			//兵器リスト一番上
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.VS_MEDAL:
			//VSメダル
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			break;
		case TARGET_LIST.HISTORY_BUTTON:
		case TARGET_LIST.RANKING_BUTTON:
		case TARGET_LIST.GUERDON_BUTTON:
			//対戦系表示
			vec += GetRelativePosition( new Vector2(0f, 0.03f));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.SEARCH_BUTTON:
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			//小さいので、デフォルト方向とは逆から出す
			vec += GetRelativePosition( new Vector2(-0.1f, 0f));
			break;
		case TARGET_LIST.CATLE_WALLS:
		case TARGET_LIST.CATLE_WALL1:
		case TARGET_LIST.CATLE_WALL2:
		case TARGET_LIST.CATLE_WALL3:
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.GAURDIAN_SLOT:
			//守護獣スロットの表示方向を変える
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.15f, 0f ));
			break;
		case TARGET_LIST.CASTLE_WALL_COST:
			//防衛施設スナフを下な
			vec += GetRelativePosition( new Vector2( 0f, -0.1f ));
			break;
		case TARGET_LIST.DEFENSE_LEADER:
			vec += GetRelativePosition( new Vector2( -0.06f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			break;
		case TARGET_LIST.EXCHANGE_CATLE_WALL_BUTTON1:
			vec += GetRelativePosition( new Vector2( 0f, 0.04f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.PREVIEW_BUTTON:
			vec += GetRelativePosition( new Vector2( 0f, 0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		}

		// Each icon is recorded so ClearIconList can hide it later.
		GUI_Tutorial_Object obj = m_tutorial_properties.AddLook( vec, complement, dirction );
		obj.gameObject.transform.localScale = scale;
		m_listTutorialObject.Add( obj );
	}

	/// <summary>
	/// Shows an icon for the tap at iTapPointer only when its IsAuto equals auto, so the two calls
	/// in TapProcMain never show the same tap twice; taps past the end or with target NONE show
	/// nothing.
	/// </summary>
	void ShowTapIcon( int iTapPointer, bool auto)
	{
		TapParam tap = GetTapParam( iTapPointer);
		
		if(tap == null)
		{
			return;
		}

		if( tap.TapTarget == TARGET_LIST.NONE || tap.IsAuto != auto)
		{
			return;
		}

		ShowTapIcon( tap.TapTarget);
	}

	/// <summary>
	/// Places a tap icon on the target's object as seen by the UI camera, with per-target offsets
	/// and arrow directions, activates the tutorial GUI and records the icon for ClearIconList. It
	/// also reports checkpoints when particular icons appear.
	/// </summary>
	void ShowTapIcon( TARGET_LIST target)
	{
		Vector2 vec = new Vector2( 0.5f, 0.5f );
		bool complement = true;
		GUI_Tutorial_Properties.DIRECTION dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
		
		switch( target)
		{
		// The alert OK button never gets an icon, though it still counts as a tap in the sequence.
		case TARGET_LIST.ALEART_BASIC_OK_BUTTON:
			//Alartはデフォルトで消えないーので、チュートリアルでも消さない
			return;
		}
		
		GameObject targetGameObject = m_cityMain.GetTutorialIconPositionObject( target, true);
		
		if( targetGameObject != null)
		{
			vec = m_camera.WorldToScreenPoint( targetGameObject.transform.position );
			complement = false;
		}
		
		switch( target)
		{
		case TARGET_LIST.BARRACKS:
		case TARGET_LIST.PLANT:
		case TARGET_LIST.GACHA_MENU:
			//「兵舎」「潤滑油プラント」「ガチャ」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.1f, 0f ));
			break;
		case TARGET_LIST.SINGLE_GAHA_BUTTON:
			//指揮官を探すボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.06f, 0f ));
			break;
		case TARGET_LIST.GACHA_OK_BUTTON:
			//ガチャ結果の「続行」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.BACK_BUTTON:
			//戻るボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.EDIT_PARTY_BUTTON:
			//「部隊編成」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			vec += GetRelativePosition( new Vector2( 0f, 0.02f ));
			break;
		case TARGET_LIST.SUB4_SLOT:
			//第４小隊
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.DEFAULT_TROOPS4:
			//初めて手に入れたユニット位置の下めに出す
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			break;
		case TARGET_LIST.TOWN_BUTTON:
			//街ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			vec += GetRelativePosition( new Vector2( -0.035f, 0f ));
			break;
		case TARGET_LIST.BATTLE_MENU:
			//「出兵」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			vec += GetRelativePosition( new Vector2( -0.05f, 0f ));
			break;
		case TARGET_LIST.QUEST_MENU:
			//「クエスト受注」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			vec += GetRelativePosition( new Vector2( 0f, 0.03f ));
			break;
		case TARGET_LIST.QUEST_LIST_TOP:
			//「クエストリスト一番上」
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			vec += GetRelativePosition( new Vector2( 0.12f, 0f ));
			break;
		case TARGET_LIST.STAGE_LIST_TOP:
			//「ステージリスト一番上」
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			vec += GetRelativePosition( new Vector2( 0.14f, 0f ));
			break;
		case TARGET_LIST.HELPER_LIST_TOP:
			//「助っ人リスト一番上」
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			break;
		case TARGET_LIST.SORTIE_MENU:
			//「出撃」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			vec += GetRelativePosition( new Vector2( 0.03f, 0f ));
			break;
		case TARGET_LIST.TROOPS_COMBLINE_MENU:
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.TROOPS_COMBLINE_POWERUP_BUTTON:
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.GACHA_GET_TROOPS:
			//引いたユニット
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.COMBLINE_TROOPS_SELECT_BUTTON:
			//兵士変更ボタン
			vec += GetRelativePosition( new Vector2( 0f, 0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.QUEST_GET_TROOPS_1:
		case TARGET_LIST.QUEST_GET_TROOPS_2:
		case TARGET_LIST.QUEST_GET_TROOPS_3:
		case TARGET_LIST.QUEST_GET_TROOPS_4:
		case TARGET_LIST.QUEST_GET_TROOPS_5:
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.COMBLINE_INFO_OK_BUTTON:
			//合成情報ウィンドウのOKボタン
			vec += GetRelativePosition( new Vector2( 0f, 0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.COMBLINE_CONFIRM_OK_BUTTON:
			//合成確認ウィンドウのOKボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.START_COMBLINE_BUTTON:
			//合成開始ボタン
			vec += GetRelativePosition( new Vector2( 0f, 0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.PLANT_LEVEL_UP_MENU:
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.LEVEL_UP_WINDOW_LEVEL_UP_BUTTON:
			//潤滑油プラント強化ウィンドウのランクアップボタン
			vec += GetRelativePosition( new Vector2( 0f, 0.01f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.PLANT_LEVEL_UPPING_BUY_BUTTON:
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.BUY_WINDOW_BUY_BUTTON:
			//すぐにランクアップチケットのウィンドウの「使用する」ボタン
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.DISMANTLE_MENU:
			//分解ボタン
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.CRYSTAL_LIST_TOP:
			//分解できる結晶リストの一番上
			vec += GetRelativePosition( new Vector2( 0f, -0.04f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.DISMANTLE_PRODUCT_MATERIALS_BUTTON:
			//分解ボタン
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.PRODUCT_MATERIALS_PRODUCT_BUTTON:
			//素材製造ボタン
			vec += GetRelativePosition( new Vector2( 0.04f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			break;
		case TARGET_LIST.DISMANTLING_BUY_BUTTON:
			//分解時間短縮ボタン
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.DISMANTLE_COMPLETION_MENU:
			//分解完了製造施設ボタン
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.GET_ITEM_WINDOW_OK_BUTTON:
		case TARGET_LIST.FACTORY_SUB_MENU_CLOSE_BUTTON:
			//獲得アイテムウィンドウのOKボタン
			//施設サブメニューの閉じるボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.WEAPON_COMBLINE_MENU:
			//兵器工場の合成工場ボタン
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.WEAPON_COMBLINE_PRODUCTION_BUTTON:
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.WEAPON_RECIPE_TOP:
			vec += GetRelativePosition( new Vector2( 0f, -0.03f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.PRODUCT_WEAPON_PRODUCTION_BUTTON:
			//兵器製造ボタン
			vec += GetRelativePosition( new Vector2( -0.07f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			break;
		case TARGET_LIST.WEAPON_COMBLINE_EQUIPMENT_BUTTON:
			vec += GetRelativePosition( new Vector2( 0f, -0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.EQUIPMENT_WEAPON_PANEL:
			//兵器アイテム一覧の一番上
			vec += GetRelativePosition( new Vector2( 0f, 0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.WEAPON_LIST_TOP:
			//兵器リスト一番上
			vec += GetRelativePosition( new Vector2( 0f, -0.03f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.EQUIPMENT_WEAPON_EQUIPMENT_BUTTON:
			//兵器の装備ボタン
			vec += GetRelativePosition( new Vector2( 0.06f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.RIGHT;
			break;
		case TARGET_LIST.VERSUS_MENU:
			//「対戦」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			vec += GetRelativePosition( new Vector2( 0f, 0.03f ));
			break;
		case TARGET_LIST.SEARCH_BUTTON:
			//「相手を探す」ボタン
			vec += GetRelativePosition( new Vector2( -0.09f, 0f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.LEFT;
			break;
		case TARGET_LIST.VS_START_BUTTON:
			//「出陣」ボタン
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.EDIT_DEFENSE:
			vec += GetRelativePosition( new Vector2(0f, -0.03f));
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.NEXT_WALL_NAVI:
			vec += GetRelativePosition( new Vector2(0f, 0.05f));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		case TARGET_LIST.TROOPS1_SLOT_IN_WALL:
		case TARGET_LIST.TROOPS_LIST_TOP:
			dirction = GUI_Tutorial_Properties.DIRECTION.BOTTOM;
			break;
		case TARGET_LIST.EDIT_DEFENSE_AUTOSETTING_BUTTON:
			vec += GetRelativePosition( new Vector2( 0f, 0.02f ));
			dirction = GUI_Tutorial_Properties.DIRECTION.TOP;
			break;
		}
		
		m_tutorial_properties.gameObject.SetActive(true);

		m_listTutorialObject.Add( m_tutorial_properties.AddTap( vec, complement, dirction));

		// Showing the gacha menu icon at the combine stage reports a checkpoint.
		if( iAdvecnceStep == ADVANCE_COMBINE)
		{
			//ガチャタップしたところ
			if( target == TARGET_LIST.GACHA_MENU)
			{
				TelretiaOnlineProc.SendTutorialCheckPoint( 301 );
			}
		}
		else
		if( iAdvecnceStep == ADVANCE_PRODUCT )
		{
			// At the product stage the BACK_BUTTON entries come as a two-line entry followed by a
			// zero-line one; the text check limits this checkpoint to the first of the two.
			if( 
				target == TARGET_LIST.BACK_BUTTON && 
				GetTextMax( m_iExplainStartNo) > 0)
			{
				TelretiaOnlineProc.SendTutorialCheckPoint( 702 );
			}
		}
	}
	
	/// <summary>
	/// Turns screen fractions into pixels: (0.07, 0) on a 1920 by 1080 screen gives (134.4, 0).
	/// </summary>
	Vector2 GetRelativePosition( Vector2 vec)
	{
		return new Vector2( Screen.width * vec.x, Screen.height * vec.y);
	}

	
	//---------------------

	public class TownTutorialParam
	{
		public int iNum = 1;									//喋るテキストの数
		public int iTextNo = -1;								//アイコンなどが表示されて、喋り始める数
		public TARGET_LIST listTarget = TARGET_LIST.NONE;		//テキスト終了時、参照するアイコン

		//参照するタップ対象
		public TARGET_LIST tapTarget = TARGET_LIST.NONE;
		/// <summary>
		/// An entry is a tap step exactly when tapTarget is not NONE; HasTapTrigger, and through it
		/// the choice in ShowNextExplain between starting taps and ending, reads this.
		/// </summary>
		public bool isTapNext
		{
			get{ 
				return tapTarget != TARGET_LIST.NONE;
			}
		}
		/// <summary>
		/// Only the five-argument constructor sets it; CheckTapTrigger and the wait choices at
		/// ADVANCE_PRODUCT read it.
		/// </summary>
		public bool _bIsAuto = false;					//自動で進むタップイベントか

		/// <summary>
		/// A text-only entry: num lines, no look icon since iTextNo stays -1, and no tap.
		/// </summary>
		public TownTutorialParam( int num)
		{
			iNum = num;
		}

		/// <summary>
		/// Text with a look target and no tap.
		/// </summary>
		public TownTutorialParam( int num, int index, TARGET_LIST list)
			: this( num, index, list, TARGET_LIST.NONE)
		{
		}

		public TownTutorialParam( int num, int index, TARGET_LIST list, TARGET_LIST tap, bool auto = false)
		{
			iNum = num;
			iTextNo = index;
			listTarget = list;
			tapTarget = tap;
			_bIsAuto = auto;
		}
	}

	/// <summary>
	/// One tap in a sequence. Depending on the constructor it holds a GUI object and a method name,
	/// a building as a factory type in TargetValue with IsFactory set, or a unit id in TargetValue.
	/// </summary>
	[System.Serializable]
	public class TapParam
	{
		public TARGET_LIST TapTarget;
		public GameObject Obj;
		public string MethodName;
		public int TargetValue;
		public bool IsFactory;
		public bool IsAuto;
		
		public TapParam( TARGET_LIST _tapTarget, GameObject _obj, string _methodName, int _targetValue, bool _isFactory, bool _isAuto)
		{
			TapTarget = _tapTarget;
			Obj = _obj;
			MethodName = _methodName;
			TargetValue = _targetValue;
			IsFactory = _isFactory;
			IsAuto = _isAuto;
		}
		
		/// <summary>
		/// GUI form: MethodName defaults to OnClick, TargetValue is 0 and IsFactory false.
		/// </summary>
		public TapParam( TARGET_LIST _tapTarget, GameObject _obj, string _methodName = "OnClick", bool _isAuto = false)
			: this( _tapTarget, _obj, _methodName, 0, false, _isAuto)
		{
		}
		
		/// <summary>
		/// Building form: no object, empty method name, the factory type cast to int in
		/// TargetValue, IsFactory true.
		/// </summary>
		public TapParam( TARGET_LIST _tapTarget, Share.FACTORY_TYPE _factoryType)
			: this( _tapTarget, null, string.Empty, (int)_factoryType, true, false)
		{
		}
		
		/// <summary>
		/// Unit form: no object, empty method name, the unit id in TargetValue, IsFactory false.
		/// </summary>
		public TapParam( TARGET_LIST _tapTarget, int _targetValue)
			: this( _tapTarget, null, string.Empty, _targetValue, false, false)
		{
		}
	}
}
