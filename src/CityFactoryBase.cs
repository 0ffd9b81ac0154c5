/*
 * Runs one town facility (castle, barracks, plant or defense) as a tappable map object that shows
 * a grade-tier model and plays a level-up flow. FactoryInit gathers the level-up asset paths and
 * runs the inherited Init coroutine with them, and ChildInit then spawns the in-progress model and
 * the effect child. Setup picks the starting grade, clamped to a maximum derived from the castle
 * rank, and starts the flow when saved data says a level-up is underway. Update then drives the
 * state field: Start and LeveUpping poll the end time, completion goes through the server or the
 * local DB, and Complete applies the new grade once TutorialLockFactory lets it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gui;
using ShareTime = Share.ShareTime;

public class CityFactoryBase : CityCharButton
{
	#region 固有メソッド

	#region SerializeField
	/// <summary>
	/// Test level-up length in seconds; DevChangeLevel copies it into LevelUpTime, and
	/// SetDebugLevelUpTime writes it, clamped to zero or more.
	/// </summary>
	[SerializeField]
	private DebugSettingsProperties dbg = new DebugSettingsProperties();
	[System.Serializable]
	public struct DebugSettingsProperties
	{
		public float DEBUG_LEVEL_UP_TEST_TIME;
	}
	#endregion

	#region 定数
	public const string LEVEL_UP_EFFECT_NAME = "LevelUp";
	/// <summary>
	/// Button number 0 is the in-progress model; numbers 1 to UpperUpGrade are the grade-tier
	/// models.
	/// </summary>
	public const int BASE_PREFAB_NO = 0;
	// 施設モデルのパス (アセットバンドル "Maps" の中の名前の前に付く)。
	public const string PREFAB_BASE_PATH = "Maps/";
	#endregion

	#region Serializeフィールド
	#endregion //Serializeフィールド

	#region 変数
	/// <summary>
	/// Absolute end of a test level-up, set only by the LevelUpTime setter and read by
	/// GetLevelUpEndTime only while isSetupped is true.
	/// </summary>
	private DateTime time_LevelUpEnd;
	private float dbg_LevelUpTime;

	private Share.FACTORY_TYPE factoryType = 0;
	protected CityFactoryLevelUpEffect effectLevelUp = null;

	#region Privateメンバ
	/// <summary>
	/// factoryGrade is the game level, kept in 1..MaxGrade; upGrade is the visible tier, kept in
	/// 1..maxUpgrade.
	/// </summary>
	private int factoryGrade = 1;
	private int maxGrade = 1;
	private int upGrade;
	private int maxUpgrade = 3;

	/// <summary>
	/// Standby shows the in-progress model without polling; Start and LeveUpping poll for
	/// completion; Complete waits for the tutorial lock to lift; None is idle.
	/// </summary>
	private FactoryState state = FactoryState.None;
	private int startLevel = 0;
	/// <summary>
	/// Setting this lifts the home-mode part of TutorialLockFactory, so a finished level-up can be
	/// applied while the bare home view is showing.
	/// </summary>
	private bool m_IsNovelProcessing = false;
	// 開発版の街のセットアップとモード、防衛施設の押下状態。The develop-town setup that would set
	// them is not in this commit, so a facility stays on the normal path.
	protected bool isSetupped = false;
	protected CityMain.DEVELOP_TOWN_MODE dev_Town_Mode = CityMain.DEVELOP_TOWN_MODE.NONE;
	protected bool mIsPressed = false;

	#region プロパティ
	#endregion

	#endregion //Privateメンバ
	#endregion //変数
	#endregion //固有メソッド

	public enum FactoryState
	{
		None,
		Standby,

		Start,
		LeveUpping,
		Complete,
	}

	public bool DevelopTutorial
	{
		get { return isSetupped && dev_Town_Mode != CityMain.DEVELOP_TOWN_MODE.DEVELOP_TOWN_STANBY; }
	}

	#region プロパティ
	/// <summary>
	/// Negative values become 0; a positive value sets the end time that many seconds from now, for
	/// example 5 set at 12:00:00 gives 12:00:05; 0 leaves the old end time as it was.
	/// </summary>
	public float LevelUpTime
	{
		get { return dbg_LevelUpTime; }
		set {
			if(value < 0.0f) { value = 0.0f; }
			dbg_LevelUpTime = value;
			if(dbg_LevelUpTime > 0.0f) {
				time_LevelUpEnd = ShareTime.Now.AddSeconds(dbg_LevelUpTime);
			}
		}
	}

	public Share.FACTORY_TYPE CityFactoryType
	{
		get { return factoryType; }
		set { factoryType = value; }
	}

	public int FacGrade
	{
		get { return factoryGrade; }
		set
		{
			// For example, with MaxGrade 4, setting 7 stores 4 and setting 0 stores 1.
			factoryGrade = Mathf.Clamp(value, 1, MaxGrade);
		}
	}

	public int MaxGrade
	{
		get { return maxGrade; }
		private set { maxGrade = value; }
	}

	public int StartLevel
	{
		get { return startLevel; }
		protected set { startLevel = value; }
	}

	/// <summary>
	/// Saved level for this facility type; the castle and any unmatched type both read the castle
	/// rank.
	/// </summary>
	public int CurrentGrade
	{
		get
		{
			GameDataHolder hold = GameDataHolder.Instance;
			switch(CityFactoryType)
			{
				case Share.FACTORY_TYPE.BARRACKS:
					return hold.BarrackLevel;
				case Share.FACTORY_TYPE.PLANT:
					return hold.PlantLevel;
				case Share.FACTORY_TYPE.DEFENSE:
					return hold.DefenseLevel;

				case Share.FACTORY_TYPE.KING_CASTLE :
				default :
					return hold.CastleRank;
			}
		}
	}

	public int UpGrade
	{
		get { return upGrade; }
		// The lower bound of 1 means tier 0, the in-progress model, can never be chosen through
		// UpGrade.
		protected set { upGrade = Mathf.Clamp(value, 1, UpperUpGrade); }
	}

	public int UpperUpGrade
	{
		get { return maxUpgrade; }
		private set { maxUpgrade = value; }
	}

	/// <summary>
	/// Visible tier to show after a level-up, taken from the DB; the castle and unmatched types use
	/// the maximum castle rank.
	/// </summary>
	public int UpAfterGrade
	{
		get
		{
			var db = ShareFactoryDB.Instance;
			switch(CityFactoryType)
			{
				case Share.FACTORY_TYPE.BARRACKS:
					return db.GetBarracksData().rankUpMaxGrade;
				case Share.FACTORY_TYPE.PLANT:
					return db.GetPlantData().rankUpMaxGrade;
				case Share.FACTORY_TYPE.DEFENSE:
					return db.GetDefenseData().rankUpMaxGrade;

				case Share.FACTORY_TYPE.KING_CASTLE :
				default :
					return db.GetMaxCastleRank();
			}
		}
	}

	public bool IsStandbyOrFirstTime
	{
		get
		{
			return state == CityFactoryBase.FactoryState.Standby;
		}
		// Only a real change of state has an effect: true enters Standby and shows the in-progress
		// model, false moves Standby to Start, which Update then begins polling.
		protected set
		{
			if(value)
			{
				if(state != CityFactoryBase.FactoryState.Standby)
				{
					state = CityFactoryBase.FactoryState.Standby;
					ChangeLevelUpingVisible(true);
				}
			}
			else
			{
				if(state == CityFactoryBase.FactoryState.Standby)
				{
					state = CityFactoryBase.FactoryState.Start;
					ChangeLevelUpingVisible(false);
				}
			}
		}
	}

	/// <summary>
	/// Reports whether saved data marks a level-up as running; the castle reads cityLvupFlag, and
	/// an unmatched type gives false.
	/// </summary>
	public bool LevelUpping
	{
		get
		{
			var db = ShareFactoryDB.Instance;

			bool is_lvup = false;

			switch(CityFactoryType)
			{
				case Share.FACTORY_TYPE.KING_CASTLE:
					is_lvup = GameDataHolder.Instance.cityLvupFlag;
					break;

				case Share.FACTORY_TYPE.BARRACKS:
					is_lvup = db.GetBarracksData().IsLevelUp;
					break;

				case Share.FACTORY_TYPE.PLANT:
					is_lvup = db.GetPlantData().IsLevelUp;
					break;

				case Share.FACTORY_TYPE.DEFENSE:
					is_lvup = db.GetDefenseData().IsLevelUp;
					break;
				default:
					break;
			}

			return is_lvup;
		}
	}
	public bool TutorialLockFactory
	{
		get
		{
			// Completion is held back while the first-level-up flag is set, while the bare home
			// view is up with no novel processing, or while the novel GUI object is active.
			if(GameDataHolder.Instance.isFirstLevelUpFlag) { return true; }
			if((isHomeMode && !IsNovelProcessing) || isShortTouchWait) { return true; }
			return false;
		}
	}
	public bool isHomeMode
	{
		get { return !SingletonBase<Home>.Instance.isAnyContentOpen; }
	}

	public bool IsNovelProcessing
	{
		get { return m_IsNovelProcessing; }
		set { m_IsNovelProcessing = value; }
	}

	public bool isShortTouchWait
	{
		get { return GUI_Novel_Properties.Instance != null && GUI_Novel_Properties.Instance.gameObject.activeSelf; }
	}
	#endregion //プロパティ

	#region 関数
	#region MonoBehaviour Function
	//===============================================
	private void Awake()
	{
		// Unity's Awake and Start stay private here, so subclasses extend them through the virtual
		// FactoryChild hooks.
		FactoryChildAwake();
	}


	public virtual void FactoryChildAwake() { }
	//===============================================
	private void Start()
	{
		FactoryChildStart();
	}
	public virtual void FactoryChildStart() { }

	//===============================================
	private void Update()
	{
		// Clearing the flag while home content is open means that returning to the bare home view
		// locks completion again.
		if(IsNovelProcessing && !isHomeMode) {
			IsNovelProcessing = false;
		}

		switch(state)
		{
			case FactoryState.Start:
				// Start lasts a single frame and checks at once; Complete retries ChangeLevel
				// every frame until the lock lifts, and ChangeLevel resets state to None so it is
				// applied once.
				state = CityFactoryBase.FactoryState.LeveUpping;
				CheckCompleteLevelUp();
				break;

			case FactoryState.LeveUpping:
				CheckCompleteLevelUp();
				break;

			case FactoryState.Complete:
				if(!TutorialLockFactory)
				{
					ChangeLevel(StartLevel, true);
				}
				break;
		}


		FactoryChildUpdate();
	}

	public virtual void FactoryChildUpdate() { }

	//===============================================
	public virtual IEnumerator FactoryInit(string[] subsequentList = null)
	{
		var home = Root.home;
		// When Root.home is a live Home object, no level-up assets are gathered or loaded.
		if(home as Home)
		{
			yield break;
		}

		List<string> names = new List<string>();
		names.AddRange(GetLevelUpPrefabNames().ToList());
		if(subsequentList != null)
		{
			names.AddRange(subsequentList.ToList());
		}

		// The coroutine runs on the asset-bundle singleton, and this method yields until it ends.
		yield return TelretiaAssetBundle.Instance.StartCoroutine(Init(names.ToArray()));
	}
	public override void ChildInit()
	{
		// MaxGrade is refreshed before anything else so later FacGrade clamps use the current
		// castle limit.
		MaxGrade = CheckMaxLevel();

		base.ChildInit();

		var home = Root.home;
		if(home as Home)
		{
			return;
		}

		SpawnLevelUppingObject();
		SpawnLevelUpEffectObject();
	}


	public override string[] GetPrefabPaths()
	{
		// For a barracks with UpperUpGrade 3 this gives Maps/BG_TM_Brck_001_01, _02 and _03; tier
		// 0 is spawned apart by SpawnLevelUppingObject.
		return Enumerable.Range(BASE_PREFAB_NO + 1, UpperUpGrade).Select(x => GetPrefabPathByNo(x)).ToArray();
	}

	private void SpawnLevelUppingObject()
	{
		var home = Root.home;
		if(home as Home)
		{
			return;
		}
		// The castle has no in-progress model, which is why its StartLevelUp completes at once.
		if(CityFactoryType == Share.FACTORY_TYPE.KING_CASTLE) { return; }

		int upping_no = 0;

		string pref_path = GetPrefabPathByNo(upping_no);
		var up_obj = CityCharBase.SpawnPrefabInstance(pref_path, transform);

		if(up_obj != null)
		{
			// Registered under number 0 so that ChangeLevelUpingVisible can find and toggle it.
			AddButtonList(up_obj, upping_no);
		}
	}


	private void SpawnLevelUpEffectObject()
	{
		var home = Root.home;
		if(home as Home)
		{
			return;
		}

		var ef_obj = CityCharBase.CreateObject(LEVEL_UP_EFFECT_NAME, transform);
		if(ef_obj != null)
		{
			effectLevelUp = ef_obj.AddComponent<CityFactoryLevelUpEffect>();
			effectLevelUp.SetEffectPath(GetLevelUpEffectPath());
			// One-shot means the effect spawns its instances once and then waits for their
			// particles to die out.
			effectLevelUp.IsPlayOneShot = true;
		}
	}



	/// <summary>
	/// For a plant this gives Maps/BG_TM_Fctr_001_00 and Maps/Effects/E_TM_Fctr_LvUp01; the castle
	/// gets only the effect path, and a Home scene gets an empty list.
	/// </summary>
	public virtual string[] GetLevelUpPrefabNames()
	{
		List<string> names = new List<string>();

		var home = Root.home;
		if(home as Home)
		{
			return names.ToArray();
		}
		if(CityFactoryType != Share.FACTORY_TYPE.KING_CASTLE)
		{
			names.Add(GetPrefabPathByNo(BASE_PREFAB_NO));
		}

		names.Add(GetLevelUpEffectPath());

		return names.ToArray();
	}




	public string GetPrefabPathByNo(int upGrade)
	{
		string pref_name = GetPrefabNameByNo(upGrade);
		if(!string.IsNullOrEmpty(pref_name))
		{
			return PREFAB_BASE_PATH + pref_name;
		}
		return string.Empty;
	}


	public string GetPrefabNameByNo(int upGrade)
	{
		string pref_str = GetFactoryBaseStr();
		if(!string.IsNullOrEmpty(pref_str))
		{
			// D2 pads the number to two digits, so tier 2 becomes 02.
			return string.Format("BG_TM_{0}_001_{1:D2}", pref_str, upGrade);
		}
		return string.Empty;
	}


	public string GetFactoryBaseStr()
	{
		string pref_str = string.Empty;
		switch(CityFactoryType)
		{
			case Share.FACTORY_TYPE.KING_CASTLE:
				pref_str = "Cstl";
				break;

			case Share.FACTORY_TYPE.BARRACKS:
				pref_str = "Brck";
				break;

			case Share.FACTORY_TYPE.PLANT:
				pref_str = "Fctr";
				break;
			case Share.FACTORY_TYPE.DEFENSE:
				pref_str = "Dfns";
				break;
		}
		// An unmatched type gives an empty string, which makes the prefab names empty and the
		// effect path just the Maps/Effects/ prefix.
		return pref_str;
	}

	public string GetLevelUpEffectPath(int effNo = 1)
	{
		return "Maps/Effects/" + GetLevelUpEffectName(effNo);
	}

	public string GetLevelUpEffectName(int effNo)
	{
		string eff_name = GetFactoryBaseStr();
		if(!string.IsNullOrEmpty(eff_name))
		{
			return string.Format("E_TM_{0}_LvUp{1:D2}", eff_name, effNo);
		}
		return eff_name;
	}

	//ファクトリ(マップ4つ)共通の最初の初期化処理
	public void Setup(int grade = 0)
	{
		// A grade of 0 or below means use the saved level; if the facility is not in Standby and
		// data says a level-up is running, polling starts at once.
		SetupFactoryButtons(CheckStartLevel(grade));
		FactoryChildSetup();

		if(!IsStandbyOrFirstTime && LevelUpping)
		{
			StartLevelUp();
		}
	}

	public virtual void FactoryChildSetup() { }

	//レベルボタンセットアップ
	private void SetupFactoryButtons(int grade)
	{
		CheckButtonComponents();
		ChangeLevel(grade, false);
	}


	private int CheckStartLevel(int grade)
	{
		// 値が不正な場合に補正
		MaxGrade = CheckMaxLevel();
		if(grade < 1)
		{
			// FacGrade clamps on assignment, so with saved level 5 and MaxGrade 4 it stores 4
			// while grade keeps 5 until the return clamps it to 4.
			FacGrade = grade = GetStartLevel();
			if(DevelopTutorial) {
				grade = 1;
			}
		}

		// The develop tutorial forces a starting grade of 1 regardless of the saved level.
		return	grade = Mathf.Clamp(grade, 1, MaxGrade);
	}

	protected virtual int GetStartLevel()
	{
		return CurrentGrade;
	}

	/// <summary>
	/// Finds the highest Level among entries whose NextCastleFame is at most the maximum castle
	/// rank, never below 1; entries (2, fame 1), (3, fame 3), (4, fame 6) with maximum rank 5 give
	/// 3.
	/// </summary>
	private int CheckMaxLevel()
	{
		var db				= ShareFactoryDB.Instance;
		int factory_max		= 1;
		int castle_max		= db.GetMaxCastleRank();
		switch(CityFactoryType)
		{
			case Share.FACTORY_TYPE.BARRACKS:
				var pram_list = db.GetBarracksLevelInfos();
				foreach(var follow_pram in pram_list.Where(v => v.NextCastleFame <= castle_max))
				{
					if(factory_max < follow_pram.Level)
					{
						factory_max = follow_pram.Level;
					}
				}
				break;

			case Share.FACTORY_TYPE.PLANT:
				var plant_list = db.GetPlantLevelInfos();
				foreach(var follow_pram in plant_list.Where(v => v.NextCastleFame <= castle_max))
				{
					if(factory_max < follow_pram.Level)
					{
						factory_max = follow_pram.Level;
					}
				}
				break;
			case Share.FACTORY_TYPE.DEFENSE:
				var defense_list = db.GetDefenseLevelInfos();
				foreach(var follow_pram in defense_list.Where(v => v.NextCastleFame <= castle_max))
				{
					if(factory_max < follow_pram.Level)
					{
						factory_max = follow_pram.Level;
					}
				}
				break;

			case Share.FACTORY_TYPE.KING_CASTLE :
			default :
				factory_max = castle_max;
				break;
		}

		return factory_max;
	}

	/// <summary>
	/// In the develop tutorial a tap steps the test flow; otherwise it opens the facility UI and,
	/// during a level-up, sets the novel flag so completion is not blocked by the home-mode lock.
	/// </summary>
	public override void ButtonChildClick()
	{
		if(DevelopTutorial)
		{
			DevChangeLevel();
		}
		else
		{
			GUI_TownB_Properties.Instance.OnClickBackground3D(CityFactoryType);

			switch(state)
			{
				case FactoryState.Start:
				case FactoryState.LeveUpping:
					IsNovelProcessing = true;
					break;
			}
		}
	}

	public override bool ShortTouchedClick()
	{
		// Returns isSetupped as the short-touch result.
		if(isSetupped) { return true; }
		return false;
	}

	/// <summary>
	/// The castle completes immediately; other types show the in-progress model and enter Start,
	/// which Update then polls.
	/// </summary>
	public void StartLevelUp()
	{
		switch(CityFactoryType)
		{
			case Share.FACTORY_TYPE.KING_CASTLE :
				CompleteLevelUp();
				break;

			default:
				ChangeLevelUpingVisible(true);
				state = FactoryState.Start;
				IsNovelProcessing = true;
				break;
		}
	}

	public void CompleteLevelUp()
	{
		// The target grade is the saved level, or one above the current grade in the setup mode; a
		// target of 0 or less leaves everything unchanged.
		int upper = CurrentGrade;
		if(isSetupped)
		{
			upper = FacGrade + 1;
		}

		if(upper > 0)
		{
			state = FactoryState.Complete;
			StartLevel = upper;

			// If locked, state stays Complete and Update retries ChangeLevel each frame.
			if(!TutorialLockFactory)
			{
				ChangeLevel(StartLevel, true);
			}
		}
	}


	// レベルアップ完了待機
	private void CheckCompleteLevelUp()
	{
		// Once the end time passes, the castle and the develop tutorial complete locally; other
		// types ask the server or notify the DB locally with FacGrade plus 1.
		if(!CheckLevelUpEndTime())
		{
			return;
		}

		if(DevelopTutorial)
		{
			CompleteLevelUp();
		}
		else
		{
			// No state change happens here, so while the state stays LeveUpping Update calls this
			// method again on later frames.
			switch(CityFactoryType)
			{
				case Share.FACTORY_TYPE.KING_CASTLE :
					CompleteLevelUp();
					break;

				case Share.FACTORY_TYPE.BARRACKS:
					if(TelretiaOnlineProc.IsEnabled())
					{
						TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.CheckTownLevelUp(BarracksLevelUpCompleteCallback));
					}
					else
					{
						ShareFactoryDB.Instance.NotifyCompleteBarracksLevelUp(FacGrade + 1);
					}
					break;

				case Share.FACTORY_TYPE.PLANT:
					if(TelretiaOnlineProc.IsEnabled())
					{
						TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.CheckTownLevelUp(PlantLevelUpCompleteCallback));
					}
					else
					{
						ShareFactoryDB.Instance.NotifyCompletePlantLevelUp(FacGrade + 1);
					}
					break;

				case Share.FACTORY_TYPE.DEFENSE:
					if(TelretiaOnlineProc.IsEnabled())
					{
						TelretiaOnlineProc.Instance.StartCoroutine(TelretiaOnlineProc.CheckTownLevelUp(DefenseLevelUpCompleteCallback));
					}
					else
					{
						ShareFactoryDB.Instance.NotifyCompleteDefenseLevelUp(FacGrade + 1);
					}
					break;
			}
		}
	}


	private void BarracksLevelUpCompleteCallback(Share.SERVER_CODE errorCode)
	{
		// Applies the server's level only when the call succeeded and the server's level-up flag
		// for this facility reads 0.
		if(errorCode == Share.SERVER_CODE.SUCCESS && SELDANOR.Generic.basic.isBarracksLvlUp == 0)
		{
			ShareFactoryDB.INSTANCE.NotifyCompleteBarracksLevelUp(SELDANOR.Generic.basic.barracksLvl);
		}
	}


	private void PlantLevelUpCompleteCallback(Share.SERVER_CODE errorCode)
	{
		if(errorCode == Share.SERVER_CODE.SUCCESS && SELDANOR.Generic.basic.isPlantLvlUp == 0)
		{
			ShareFactoryDB.INSTANCE.NotifyCompletePlantLevelUp(SELDANOR.Generic.basic.plantLvl);
		}
	}

	private void DefenseLevelUpCompleteCallback(Share.SERVER_CODE errorCode)
	{
		if(errorCode == Share.SERVER_CODE.SUCCESS && SELDANOR.Generic.basic.isDefenseLvlUp == 0)
		{
			ShareFactoryDB.INSTANCE.NotifyCompleteDefenseLevelUp(SELDANOR.Generic.basic.defenseLvl);
		}
	}
	private bool CheckLevelUpEndTime()
	{
		// For example, with the end at 12:00:05 and now at 12:00:03 the gap is 2 seconds, so this
		// returns false; any state other than Start or LeveUpping also returns false.
		if(state == FactoryState.Start || state == FactoryState.LeveUpping) {
			DateTime now_time	= ShareTime.Now;
			DateTime time		= now_time;

			if(GetLevelUpEndTime( out time )) {

				//NewGameチュートリアル判定
				if(!ShareTutorial.Instance.GetNewGameTutorialData().isCompleted) {  return false; }

				TimeSpan dif = time - now_time;
				if(dif > TimeSpan.Zero) {
					return false;
				}
			}
			return true;
		}
		return false;
	}


	private bool GetLevelUpEndTime( out DateTime endTime )
	{
		if(isSetupped)
		{
			if(LevelUpTime > 0) {
				endTime = time_LevelUpEnd;
				return true;
			}
			// In the setup mode without a test time the end is now, so completion is due on the
			// next check.
			endTime = ShareTime.Now;
			return true;
		}

		var db = ShareFactoryDB.Instance;
		switch(CityFactoryType)
		{
			case Share.FACTORY_TYPE.BARRACKS:
				endTime = db.GetBarracksData().LevelUpEndTime;
				return true;

			case Share.FACTORY_TYPE.PLANT:
				endTime = db.GetPlantData().LevelUpEndTime;
				return true;

			case Share.FACTORY_TYPE.DEFENSE:
				endTime = db.GetDefenseData().LevelUpEndTime;
				return true;

			default :
				//城は非処理
				endTime = ShareTime.Now;
				// The castle reports no end time, so CheckLevelUpEndTime treats it as already
				// finished.
				return false;
		}
	}

	private void ChangeLevel(int grade, bool updateIcon)
	{
		FacGrade = grade;

		int set_grade = GetNewFactoryGrade();

		if(updateIcon)
		{
			switch(CityFactoryType)
			{
				case Share.FACTORY_TYPE.KING_CASTLE:
					// The previous castle grade defaults to one below the new one unless a stored
					// previous level exists; both castle flags are cleared here.
					int prev_castle_grade = (FacGrade - 1);
					if(GameDataHolder.Instance.prevCastleLevel > 0)
					{
						prev_castle_grade = GameDataHolder.Instance.prevCastleLevel;
					}
					GameDataHolder.Instance.cityLvupFlag	= false;
					GameDataHolder.Instance.prevCastleLevel	= 0;

					if(!DevelopTutorial)
					{
						var fdb					= ShareFactoryDB.Instance;
						Share.CastleRankInformation castle_info	= fdb.GetCastleRankInfoByRank( prev_castle_grade );
						int old_cff_level		= castle_info != null ? castle_info.castleCondFreeLevel: 0;

						// The castle plays its effect only when the old rank's castleCondFreeLevel
						// is nonzero and differs from the new tier.
						if((old_cff_level == 0) || ( old_cff_level == set_grade )) {
							updateIcon			= false;
						}
					}
					break;

				default:
					break;
			}
		}

		ChangeGrade(set_grade, updateIcon);
		state = FactoryState.None;
		// Setting 0 leaves time_LevelUpEnd untouched, but GetLevelUpEndTime ignores it once
		// LevelUpTime is 0.
		LevelUpTime = 0;
	}


	//見た目上のアイコン設定
	private void ChangeGrade(int grade, bool playEffect)
	{
		UpGrade = grade;
		ChangeLevelUpingVisible(false);

		// Only the tier model whose number matches UpGrade stays active; the in-progress model was
		// hidden just above.
		foreach(var obj in ButtonObjList.FindAll(e => e.No > BASE_PREFAB_NO))
		{
			obj.Active = obj.No == UpGrade;
		}

		if(playEffect && effectLevelUp != null)
		{
			effectLevelUp.StartEffect();
		}
	}

	public void ChangeLevelUpingVisible(bool isOn)
	{
		foreach(var obj in ButtonObjList.FindAll(e => e.No == BASE_PREFAB_NO))
		{
			obj.Active = isOn;
		}
	}


	private int GetNewFactoryGrade()
	{
		if(isSetupped)
		{
			// In the setup mode the tier steps round, so with UpperUpGrade 3 tier 3 goes back to
			// 1; otherwise the DB's after-upgrade tier is used.
			if(DevelopTutorial || UpGrade != 0)
			{
				int new_grade = UpGrade + 1;
				if(new_grade > UpperUpGrade)
				{
					new_grade = 1;
				}
				return new_grade;
			}
		}
		return UpAfterGrade;
	}


	//=================
	//テスト用
	//=================
	public void DevChangeLevel()
	{
		if(!DevelopTutorial) { return; }

		// From idle below MaxGrade a test level-up starts, timed by the debug length; at MaxGrade
		// the grade resets to 1; during Start or LeveUpping completion is forced; Complete is
		// ignored.
		switch(state)
		{
			case FactoryState.None:
			case FactoryState.Standby:
				if(FacGrade < MaxGrade)
				{
					StartLevelUp();
					if(state == FactoryState.Start) {
						LevelUpTime = dbg.DEBUG_LEVEL_UP_TEST_TIME;
					}
				}
				else
				{
					ChangeLevel(1, false);
				}
				break;

			case FactoryState.Complete:
				break;

			default:
				CompleteLevelUp();
				break;
		}
	}

	public void SetDebugLevelUpTime(float _time = 0.0f)
	{
		dbg.DEBUG_LEVEL_UP_TEST_TIME = Math.Max(_time, 0.0f);
	}
	#endregion //MonoBehaviour_Function
	#endregion //関数
}
