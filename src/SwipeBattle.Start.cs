/*
 * Builds the battle scene and then serves a few timed helpers. The Start coroutine runs in order:
 * it frees the previous scene's assets and memory, reads quest, party and stage data from
 * GameDataHolder, and loads stage and wave assets. It then registers the scene's units, resets the
 * battle state, sets the UI layout for preview, PvP, raid or quest, places the start camera and
 * starts sound. Later steps read fields filled by earlier ones: waveManagers, m_King, TimeLimit
 * and the camera fields. The other coroutines preload spawn assets, wait for server communication
 * before leaving the scene, resume the battle after tactics animations, start the result BGM and
 * rebuild pre-instanced objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class SwipeBattle : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return null;
		// Bundle objects and assets are released first so that UnloadUnusedAssets can also free
		// what they held.
		SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.RemoveObjAll(false);
		TelretiaAssetBundle.RemoveAllAssets(false);
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
		// Waiting for finalizers and collecting again a frame later reclaims objects whose
		// finalizers ran after the first pass.
		GC.WaitForPendingFinalizers();
		yield return null;
		GC.Collect();
		// Init runs before the game data, boss data, quest type, party number and stage number are
		// copied from the holder.
		GameDataHolder.Instance.Init();
		this.CurrentGameData = GameDataHolder.Instance.GameData;
		this.CurrentBossData = GameDataHolder.Instance.BossData;
		this.m_UICamera = UICamera.mainCamera;
		GameDataHolder.Instance.ClearBattleResult();
		this.questType = GameDataHolder.Instance.QuestType;
		this.questPartyNo = GameDataHolder.Instance.PartyNo;
		this.m_StageInformation = ShareQuestDB.Instance.GetStageInfoByNo(GameDataHolder.Instance.StageNo);
		// The asset must finish loading before TelretiaAssetBundle.Load is called for the same path
		// below.
		yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset("Models/2D/0102_King_Mu", "2D", null, null, false, false, false, true));
		// This load runs on this component's coroutine, while the other loads run on the bundle
		// singleton's.
		yield return base.StartCoroutine(SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset("StageData" + '/' + "Stage_0001", "StageData", null, null, false, false, false, true));
		UnityEngine.Object.Instantiate(TelretiaAssetBundle.Load("Models/2D/0102_King_Mu"));
		this.ReviveTimeCounter = 0;
		this.FrameTime = 0;
		this.BattleScore = 0;
		this.DefeatCharacterID = 0;
		this.FallDownObjectList = new List<SwipeBossBase>();
		// A "StayProc" object marks a normal launch. Without it the else branch sets up standalone
		// data, StayProc stays null, and the later null checks on it skip the preview and tutorial
		// paths.
		GameObject sceneStayProc = GameObject.Find("StayProc");
		if (sceneStayProc)
		{
			this.StayProc = sceneStayProc.GetComponent<TelretiaStayProc>();
			if (this.StayProc)
			{
				// Mic recording starts only outside preview mode and the tutorial.
				if (!this.StayProc.isPreviewMode && !this.StayProc.IsPlayingTutorial)
				{
					SingletonMonoBehaviour<TelretiaStayProc>.Instance.StartLobiMicBeforeRecording();
				}
				if (this.IsPvP())
				{
					this.m_EndTimeWork = new SwipeBattle.PvPEndParam();
				}
				if (this.StayProc.IsPlayingTutorial)
				{
					GameObject gameObject = new GameObject();
					this.tutorialBS.tutorialID = this.StayProc.TutorialStep;
					this.tutorial = gameObject.AddComponent<BattleTutorial>();
					this.digitJumpup.enableGarbageCollect = false;
					if (this.IsPvP())
					{
						BackObserver.config.enabled = false;
					}
				}
				else
				{
					this.tutorial = null;
				}
				// An empty path skips stage building. The map and rampart assets finish loading
				// before SetupStage uses them.
				string stageFilePath = this.GetStageFilePath();
				if (stageFilePath.Length > 0)
				{
					StageManager stageManager = new StageManager();
					StageManager.StageData stageData = stageManager.Load(stageFilePath);
					stageManager.ChangeBattleType(stageData.BattleTypeIndex, false);
					yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset(stageManager.GetPreloadMapAssetName(stageData), "Maps", null, null, false, false));
					yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset(stageManager.GetPreloadRampartAssetName(stageData), "GamePrefab", null, null, false, false));
					stageManager.SetupStage(stageData);
				}
				this.NewCameraAngleMode = this.StayProc.IsNewViewMode();
				// The new view mode also switches the AI to straight mode.
				this.isStraightAI = this.NewCameraAngleMode;
				this.waveManagers = (UnityEngine.Object.FindObjectsOfType(typeof(WaveManager)) as WaveManager[]);
				WaveManager[] array = this.waveManagers;
				for (int i = 0; i < array.Length; i++)
				{
					WaveManager waveManager = array[i];
					// Each wave manager's Init finishes before the next one starts.
					yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(waveManager.Init());
				}
				this.PvpDefenseSetting();
			}
		}
		else
		{
			base.gameObject.AddComponent<GUI_TroopsIconAtlasMgr>();
			GameDataHolder.Instance.Init();
			GameDataHolder.Instance.SetupStandaloneShareData();
		}
		// Time limit by mode: a raid uses its event info (Level > 1 selects the higher-level
		// entry), a quest uses the stage's LimitTime, PvP divides the deck's battleTimeLimit by
		// 1000 (180000 gives 180), and PvP without a deck falls back to 180.
		if (this.IsRaid())
		{
			this.TimeLimit = QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).TimeLimit;
		}
		else if (!this.IsPvP())
		{
			this.TimeLimit = this.m_StageInformation.LimitTime;
		}
		else if (this.PartyDeck != null)
		{
			this.TimeLimit = (float)(this.PartyDeck.battleTimeLimit / 1000);
		}
		else
		{
			this.TimeLimit = 180.0;
		}
		if (!this.IsPvP())
		{
			// Only non-PvP battles get a BattleEndParam; PvP uses m_EndTimeWork.
			this.battleEndParam = new SwipeBattle.BattleEndParam();
		}
		this.forbiddenObject = GameObject.Find("Forbidden");
		this.forbiddenObjectPrev = this.forbiddenObject;
		if (this.forbiddenObject)
		{
			this.m_ForbiddenArea = this.forbiddenObject.GetComponent<Forbidden>();
			// The forbidden area is hidden for a plain boss battle but kept for invasion and
			// big-boss mode.
			if (this.IsBossBattle() && !this.IsInvasionBattle() && !this.isBigBossMode)
			{
				this.forbiddenObject.SetActive(false);
			}
		}
		if (this.NewCameraAngleMode)
		{
			this.mainCameraObj.transform.position = this.NewCameraPos;
			Quaternion identity = Quaternion.identity;
			identity.eulerAngles = this.NewCameraRot;
			this.mainCameraObj.transform.rotation = identity;
			this.cameraComponent.fieldOfView = this.NewCameraFOV;
			if (this.CameraScript.ForegroundRenderCamera)
			{
				this.CameraScript.ForegroundRenderCamera.fieldOfView = this.NewCameraFOV;
			}
		}
		this.cursorObject = Gui.Root.Instance.cacheData.cursorOBJ;
		// These are layer bit masks for raycasts: layer index n becomes 1 << n, so layer 8 gives
		// 256.
		this.CheckGroundLayer = 1 << LayerMask.NameToLayer("Ground");
		this.CheckGUILayer = 1 << LayerMask.NameToLayer("GUI");
		this.CheckForbiddenLayer = 1 << LayerMask.NameToLayer("Forbidden");
		this.CheckPartsTouchLayer = 1 << LayerMask.NameToLayer("PartsTouch");
		this.m_HitEffectLists = new List<SwipeBattle.HitEffectList>();
		// This runs only when the StayProc path did not already find and initialize the waves.
		if (this.waveManagers == null)
		{
			this.waveManagers = (UnityEngine.Object.FindObjectsOfType(typeof(WaveManager)) as WaveManager[]);
			WaveManager[] array = this.waveManagers;
			for (int i = 0; i < array.Length; i++)
			{
				WaveManager waveManager = array[i];
				yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(waveManager.Init());
			}
		}
		this.ChangeWave(BattleStage.Wave.Normal, false);
		this.AddGroundCollision();
		// The map extends one part width per wave manager, plus 50. With three managers the size
		// is -3 * BATTLE_PART_WIDTH + 50.
		this.SetMapSize((float)(-this.waveManagers.Length) * SwipeBattle.BATTLE_PART_WIDTH + 50f);
		// Units: editor-only units are destroyed, a king is registered and kept as m_King (the
		// last one found wins), ramparts are registered, and any other unit is ignored.
		UnitBase[] array3 = UnityEngine.Object.FindObjectsOfType(typeof(UnitBase)) as UnitBase[];
		UnitBase[] array4 = array3;
		for (int i = 0; i < array4.Length; i++)
		{
			UnitBase unitBase = array4[i];
			if (unitBase.isEditorOnly)
			{
				// Destroy is deferred to the end of the frame, so the same unit is skipped here
				// and not added.
				UnityEngine.Object.Destroy(unitBase.gameObject);
				continue;
			}
			SwipeKing component = unitBase.GetComponent<SwipeKing>();
			if (component)
			{
				this.AddUnit(unitBase);
				this.m_King = component;
			}
			else
			{
				SwipeRampart component2 = unitBase.GetComponent<SwipeRampart>();
				if (component2)
				{
					this.AddUnit(unitBase);
				}
			}
		}
		this.InitBoss(null, 0);
		if (this.IsInvasionBattle())
		{
			this.InitRampartList();
		}
		else
		{
			// The rampart list is built only for invasion battles. Other modes just zero the
			// barrier count.
			this.RampartBarrierCount = 0;
		}
		// Damage and charge multipliers reset to 1 and their timers to 0, so no effect carries
		// over from a previous battle.
		this.PlayerDamage = 1f;
		this.PlayerDamageTime = 0f;
		this.EnemyDamageTime = 0f;
		this.EnemyDamage = 1f;
		this.SkillBoost = 0f;
		this.SupportSPChargeRate = 1f;
		this.SupportSPChargeTime = 0f;
		this.EnemyAddGageRate = 1f;
		this.EnemyAddGageEnable = false;
		this.EnemyHitEffectList.Clear();
		this.EnemySlow.Clear();
		// Six slots are reset, so each of the three arrays must hold at least six entries. A
		// timeRange of 1 is the neutral default.
		for (int i = 0; i < 6; i++)
		{
			this.DefenseSPChargeRateData[i] = default(SwipeBattle.SPSkillEffectTimeData);
			this.DefenseSPChargeRateData[i].timeRange = 1f;
			this.DefenseWeaponEffectRateData[i] = default(SwipeBattle.SPSkillEffectTimeData);
			this.DefenseWeaponEffectRateData[i].timeRange = 1f;
			this.DefenseWeaponEffectRateUpdated[i] = false;
		}
		this.IsFronted = false;
		this.IsSkipStart = false;
		this.IsSkipEnd = false;
		this.InitParty();
		this.CheckDefenseSkill();
		this.CheckDefenseWeaponEffect();
		// Pre-instanced objects are created only after their assets have finished loading.
		yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(this.InitUsePreInstancedObjectAsset());
		this.InitUsePreInstancedObject(false);
		this.IsTouchDown = false;
		this.IsDragging = false;
		this.IsSkillTouch = false;
		this.IsGameEnd = false;
		this.IsInitialized = true;
		if (this.StayProc != null && this.StayProc.isPreviewMode)
		{
			// In preview mode, five of each defense-range effect are created and parked out of
			// sight at y = -1000.
			for (int i = 0; i < 5; i++)
			{
				this.DefRange01Objects[i] = UnityEngine.Object.Instantiate(this.DefRange01Effect) as GameObject;
				this.DefRange01Objects[i].transform.position = new Vector3(0f, -1000f, 0f);
				this.DefRange02Objects[i] = UnityEngine.Object.Instantiate(this.DefRange02Effect) as GameObject;
				this.DefRange02Objects[i].transform.position = new Vector3(0f, -1000f, 0f);
			}
		}
		if (!this.IsInvasionBattle())
		{
			this.ShowBossLifeGauge(false, () => { });
		}
		this.battleBase.displayScore = 0;
		this.battleBase.comboCount = 0;
		this.battleBase.isComboVisible = false;
		// PartyNo is shifted by one for the display.
		this.m_battle_properties.partyNo = GameDataHolder.Instance.PartyNo + 1;
		if (this.StayProc != null && this.StayProc.isPreviewMode)
		{
			this.battleBase.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_READY;
		}
		else if (this.IsPvP())
		{
			this.battleBase.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_READY;
			this.battleBase.isPlayerRankUp = false;
			this.battleBase.isEnemyRankUp = false;
			this.battleBase.isRankMatch = false;
			this.m_battle_properties.playerRank = GameDataHolder.Instance.CastleRank;
			this.battleBase.playerRanking = this.PvpRanking;
			// In the tutorial, the PvP opponent copies the player's castle rank and is placed ten
			// ranking places below the player.
			if (this.tutorial != null)
			{
				this.battleBase.enemyUserName = "ムゲンナイツ";
				this.m_battle_properties.enemyRank = GameDataHolder.Instance.CastleRank;
				this.battleBase.enemyRanking = this.PvpRanking + 10;
			}
			else
			{
				this.battleBase.enemyUserName = this.PvPEnemyUserName;
				this.battleBase.enemyRank = this.PvPEnemyRank;
				this.battleBase.enemyRanking = this.PvPEnemyRanking;
			}
			this.battleBase.isPlayerWin = false;
			this.battleBase.isEnemyWin = false;
			this.battleBase.playerUserName = GameDataHolder.Instance.userName;
			this.battleBase.playerIconID = GameDataHolder.Instance.iconID;
			this.SetBattleStartCount(CommonData.PVP_BATTLE_START_COUNT);
		}
		else if (this.IsRaid() && this.isBigBossMode)
		{
			this.battleBase.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.RAID_B_READY;
			// A raid big-boss battle shows a start countdown only when its configured wait is
			// positive.
			this.raidBattleStartWait = QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).BattleStartWait;
			if (this.raidBattleStartWait > 0f)
			{
				this.SetBattleStartCount(this.raidBattleStartWait);
			}
		}
		else
		{
			this.battleBase.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.QUEST_READY;
		}
		this.battleBase.isReady = true;
		if (this.IsRaid())
		{
			// NORMAL raids show the time and RAID mode shows damage, starting from 0. Other raid
			// modes show neither.
			if (ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.NORMAL)
			{
				this.battleBase.ShowRaidTime();
			}
			else if (ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID)
			{
				this.battleBase.ShowRaidDamage();
				this.battleBase.UpdateRaidDamage(0L);
			}
		}
		if (this.IsInvasionBattle())
		{
			this.InitInvasion();
		}
		// The main camera is looked up again by name. The foreground camera is the first child
		// named "Foreground Render Camera"; if there is none, foregroundCamera stays unchanged.
		this.mainCameraObj = GameObject.Find("Main Camera");
		this.cameraTransform = this.mainCameraObj.transform.FindChild("Camera Component");
		this.cameraComponent = this.cameraTransform.GetComponent<Camera>();
		for (int i = 0; i < this.cameraTransform.childCount; i++)
		{
			if (this.cameraTransform.GetChild(i).name == "Foreground Render Camera")
			{
				this.foregroundCamera = this.cameraTransform.GetChild(i).GetComponent<Camera>();
				break;
			}
		}
		// The default positions are stored so the camera can be returned to them.
		this.defaultCameraPosition = this.mainCameraObj.transform.position;
		this.defaultCameraLocalPosition = this.cameraTransform.localPosition;
		yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(this.PreloadAllSpawnUnitAsset());
		if (this.IsBossBattle())
		{
			// The boss's element material is set only after every bundle load has finished, polled
			// once per frame.
			SwipeBossBase boss = (SwipeBossBase)this.GetBoss(1, true);
			if (boss)
			{
				while (SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.IsLoading())
				{
					yield return 0;
				}
				boss.SetElmentMaterial();
			}
		}
		this.BattleStartReady = true;
		this.remainTime = this.TimeLimit;
		// The sporadic-event timer counts in thousandths, so a TimeLimit of 180 gives 180000.
		this.mBattleTimeForSporadicEvent = (int)(this.TimeLimit * 1000.0);
		this.lockTimeUp = false;
		// The king's vitality is truncated to an integer.
		this.RemainingVitality = (int)this.m_King.GetVitality();
		if (this.IsPvP() && this.m_EndTimeWork != null)
		{
			this.m_EndTimeWork.remainingKingHP = 0;
		}
		this.StartProductionTimeCount = 0f;
		this.GameSet(SwipeBattle.GameStat.StartProduction);
		// For a boss battle outside invasion mode, the start camera keeps its current x and y and
		// takes the boss's z. A raid big boss adds the raid's CameraOffsetZ and takes its
		// production time from the raid info.
		if (this.IsBossBattle() && !this.IsInvasionBattle())
		{
			SwipeCharBase boss2 = this.GetBoss(1, true);
			Vector3 position = this.mainCameraObj.transform.position;
			position.z = boss2.TransformComponent.position.z;
			if (this.IsRaid() && this.isBigBossMode)
			{
				position.z += QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).CameraOffsetZ;
				this.DefaultCameraTargetPos = this.GetKing().TransformComponent.position;
				this.StartProductionTime = QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).StartCameraTime;
			}
			else
			{
				this.DefaultCameraTargetPos = this.GetKing().TransformComponent.position;
			}
			this.StartProductionCameraPosition = position;
			if (!this.isBigBossMode)
			{
				this.battleBase.StartBossBattle();
			}
		}
		else
		{
			// Otherwise the camera starts from its base position. An invasion boss battle instead
			// moves it to the boss's z and starts the production counter at StartProductionTime
			// instead of 0.
			this.DefaultCameraTargetPos = this.CameraScript.GetBasePos();
			if (this.IsBossBattle())
			{
				SwipeCharBase boss3 = this.GetBoss(1, true);
				Vector3 position2 = this.mainCameraObj.transform.position;
				position2.z = boss3.TransformComponent.position.z;
				if (this.IsRaid() && this.isBigBossMode)
				{
					position2.z += QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).CameraOffsetZ;
				}
				this.DefaultCameraTargetPos = position2;
				this.StartProductionCameraPosition = position2;
				this.StartProductionTimeCount = this.StartProductionTime;
			}
			else
			{
				this.StartProductionCameraPosition = this.CameraScript.GetBasePos();
			}
		}
		if (this.IsInvasionBattle())
		{
			this.battleBase.isInvasionStart = true;
		}
		this.SetupPartyPopulation();
		this.curDistance = 0.0;
		this.StayTotalTime = 0.0;
		this.battleBase.bundleDamage = 0L;
		this.battleBase.continueDamage = 0f;
		this.StayDamageTimeCount = 0f;
		// The squared distance lets distance checks skip the square root, so 12 becomes 144.
		this.SqrSortieDistance = this.SortieDistance * this.SortieDistance;
		this.SortieChangeCount = 0;
		this.unloadProcessed = false;
		this.battleBase.remainingKingHPBefore = (long)this.KingVitality;
		this.SetSortie(0f);
		this.ChangeSortieSplit();
		if (this.m_ForbiddenArea)
		{
			this.m_ForbiddenArea.InitForbidden();
			// The forbidden area is placed first, then the king's position is reset against it.
			this.m_ForbiddenArea.ChangeForbiddenPosition(this.m_ForbiddenArea.myTransform.position, null, true);
			this.GetKing().InitPosition();
		}
		this.pauseWaitWave = 0;
		this.pauseWaitType = 0;
		this.pausePassed = false;
		this.CameraModeTimeCount = 0f;
		this.cameraModeEndCallback = null;
		this.CameraUpdateMode = 0f;
		this.m_autoCameraPhase = SwipeBattle.AUTO_CAMERA_PHASE.NONE;
		this.IsBossCameraModeSkip = false;
		this.PartSyncRate = 1f;
		SingletonMonoBehaviour<SoundPlayer>.Instance.Init(SoundPlayer.VOLUME_TYPE.BATTLE, false);
		SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();
		this.BattleBGMName = this.GetBattleBGMName(false);
		// The raid wait is read again. When it is positive, BGM starts at once and the battle top
		// UI is hidden; otherwise only the environmental sound starts.
		if (this.IsRaid())
		{
			this.raidBattleStartWait = QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).BattleStartWait;
		}
		else
		{
			this.raidBattleStartWait = 0f;
		}
		if (this.IsRaid() && this.raidBattleStartWait > 0f)
		{
			SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM(this.BattleBGMName, true);
			GameObject gameObject3 = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.directRef.m_BattleTopObject.gameObject;
			if (gameObject3 != null)
			{
				gameObject3.SetActive(false);
			}
		}
		else
		{
			SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(this.GetEnvironmentalSoundName(), true, true, false);
		}
		yield break;
	}

	/// <summary>
	/// Collects the spawn-unit preload names from every wave manager and loads them from the
	/// GamePrefab bundle in one call. Names that begin with "Effects" (IndexOf == 0) are removed
	/// before the load, and duplicates are not removed.
	/// </summary>
	private IEnumerator PreloadAllSpawnUnitAsset()
	{
		List<string> list = new List<string>();
		List<string> list2 = new List<string>();
		WaveManager[] array = this.waveManagers;
		for (int i = 0; i < array.Length; i++)
		{
			WaveManager waveManager = array[i];
			string[] allSpawnUnitPreloadAssetName = waveManager.GetAllSpawnUnitPreloadAssetName();
			// Managers that return no names add nothing.
			if (allSpawnUnitPreloadAssetName.Length > 0)
			{
				list.AddRange(allSpawnUnitPreloadAssetName);
			}
		}
		foreach (string current in list)
		{
			if (current.IndexOf("Effects") == 0)
			{
				list2.Add(current);
			}
		}
		list.RemoveAll((string a) => a.IndexOf("Effects") == 0);
		yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset(list.ToArray(), "GamePrefab", null, null, false, false));
		yield break;
	}

	/// <summary>
	/// Marks the server-communication GUI as in battle while waiting. It polls isCommunicateEnd
	/// once per frame, clears the flag, then starts ChangeSceneToCity by name with a delay of 0.
	/// </summary>
	private IEnumerator WaitCommunicateEnd()
	{
		if (Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null)
		{
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.isBattle = true;
		}
		while (!this.isCommunicateEnd)
		{
			yield return null;
		}
		if (Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null)
		{
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.isBattle = false;
		}
		base.StartCoroutine("ChangeSceneToCity", 0f);
		yield break;
	}

	/// <summary>The result's jingle played out (its length in seconds), the result's loop follows.</summary>
	private IEnumerator PlayResultBGM(float waitSecond)
	{
		// Delegates to PauseSkipTimer, so the BGM starts only after the wait, and only if the
		// battle has left its running states.
		return this.PauseSkipTimer(waitSecond);
	}

	/// <summary>The tactics' animation played out (its seconds), every troop's power up and SP charge take effect; a battle
	/// held for the purchase goes on.</summary>
	private IEnumerator AllTacticsAnimProc(float waitSecond)
	{
		yield return new WaitForSeconds(waitSecond);
		this.SetEnableTacticsPowerUp(true);
		this.SetEnableSPCharge(true);
		this.EndTacticsWait();
	}

	/// <summary>The power up's animation played out, every troop's power up takes effect.</summary>
	private IEnumerator PowerUpTacticsAnimProc(float waitSecond)
	{
		yield return new WaitForSeconds(waitSecond);
		this.SetEnableTacticsPowerUp(true);
		this.EndTacticsWait();
	}

	/// <summary>The SP charge's animation played out, every troop's SP gauge is charged.</summary>
	private IEnumerator SPChargeTacticsAnimProc(float waitSecond)
	{
		yield return new WaitForSeconds(waitSecond);
		this.SetEnableSPCharge(true);
		this.EndTacticsWait();
	}

	/// <summary>
	/// Resumes the battle only from WaitCallBack. In any other state the tactics end changes
	/// nothing.
	/// </summary>
	private void EndTacticsWait()
	{
		if (this.GetGameStat() == SwipeBattle.GameStat.WaitCallBack)
		{
			this.GameSet(SwipeBattle.GameStat.Battle);
		}
	}

	/// <summary>
	/// After the wait, a result BGM plays only if the state is none of Start, StartProduction,
	/// Battle or Pause. IsPlayWinBGM chooses between the two tracks, and a battle still running
	/// gets no music.
	/// </summary>
	private IEnumerator PauseSkipTimer(float waitSecond)
	{
		yield return new WaitForSeconds(waitSecond);
		if (this.GetGameStat() != SwipeBattle.GameStat.Start && this.GetGameStat() != SwipeBattle.GameStat.StartProduction && this.GetGameStat() != SwipeBattle.GameStat.Battle && this.GetGameStat() != SwipeBattle.GameStat.Pause)
		{
			if (this.IsPlayWinBGM())
			{
				SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM("BGM_502", true);
			}
			else
			{
				SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM("BGM_504", true);
			}
		}
		yield break;
	}

	/// <summary>
	/// Reloads the pre-instanced assets, then waits frame by frame until any asset unload has
	/// finished. Only then is the reload flag cleared and the objects rebuilt, here with true where
	/// Start passes false.
	/// </summary>
	private IEnumerator ReloadPreInstancedObject()
	{
		yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(this.InitUsePreInstancedObjectAsset());
		while (this.isUnloadingAsset)
		{
			yield return null;
		}
		this.needReloadPreInstanced = false;
		this.InitUsePreInstancedObject(true);
		yield break;
	}
}
