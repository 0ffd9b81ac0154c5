/*
 * Drives a world-map quest picker: a ring-scrolled quest list, a map whose zoom and arrow follow
 * the selected quest's map point, and a stage list that slides in when a quest is tapped. The
 * selected quest type, quest index and stage index are stored on the shared home object. Quests,
 * MapPoints, WordMapPoints and MapImage switch on that stored type, and each display step reads
 * them again. OnEnable parks the views off screen, starts the background loads and builds the
 * quest list one frame later, and StartSelect then animates the map in. A quest tap, then a stage
 * tap, passes the time-over and stamina checks on the way to the helper select, and the back key
 * unwinds these layers one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Text;
using System.Collections.Generic;

[Gui.PrefabPath("GUI/WorldMap/WorldMap")]
public class GUI_TownB_WorldMap : MonoBehaviour {
	[SerializeField] private Transform questScrollView;
	[SerializeField] private GameObject mapRoot;
	/// <summary>
	/// Slides between stageSelectInPos (its scene position, read in Awake) and stageSelectOutPos
	/// off the left edge, so the map and the stage list take turns in the same spot.
	/// </summary>
	[SerializeField] private Transform mapImageRoot;
	[SerializeField] private UIScrollView questScrollViewInter;
	/// <summary>
	/// Ring view that reuses a small set of widgets; the updateWidgetsEvt handler added in Awake
	/// fills them with quest data.
	/// </summary>
	[SerializeField] private kgRingScrollView questScrollViewBase;
	[SerializeField] private Transform stageSelectRoot;
	[SerializeField] private GameObject mapImageObject;
    /// <summary>
    /// Parked at stageSelectOutPos and tweened to stageSelectInPos when a quest is chosen,
    /// mirroring mapImageRoot.
    /// </summary>
    [SerializeField]
    private Transform stageScrollView;
	[SerializeField] private UIScrollView stageScrollViewInter;
	[SerializeField] private kgRingScrollView stageScrollViewBase;
	[SerializeField] private GUI_TownB_QuestTitle allQuestTitle;
	[SerializeField] private UISprite allQuestTitleBg;
	[SerializeField] private UILabel allQuestTitleText;
    [SerializeField]
    private UIButton questTypeChangeButton;
    [SerializeField]
    private UIButton technicalQuestChangeButton;
    [SerializeField]
    private UIButton specialQuestChangeButton;
	[SerializeField] private UISprite normalQuestButton;
	[SerializeField] private UISprite technicalQuestButton;
	[SerializeField] private UISprite specialQuestButton;
	[SerializeField] private UISprite questListFrame;
	[SerializeField] private UISprite stageListFrame;
    [SerializeField]
    private Transform mapZoomRoot;
	/// <summary>
	/// Index-aligned with normalPoints, which Awake fills from these transforms; a quest's
	/// MapPointIndex indexes both. The technical and special arrays pair up the same way.
	/// </summary>
	public Transform[] normalMapPoints;
	public Transform[] specialMapPoints;
	public Transform[] technicalMapPoints;
    private GUI_TownB_WordMapPoint[] normalPoints;
    private GUI_TownB_WordMapPoint[] technicalPoints;
    private GUI_TownB_WordMapPoint[] specialPoints;
	[SerializeField] private UISprite questScrollViewUpArrow;
	[SerializeField] private UISprite questScrollViewDownArrow;
	[SerializeField] private UISprite stageScrollViewUpArrow;
	[SerializeField] private UISprite stageScrollViewDownArrow;
	[SerializeField] private Transform arrow;
	[SerializeField] private GameObject normalMapPoint;
    [SerializeField]
    private GameObject nextPointGuide;
    /// <summary>
    /// Used only for normal quests: entry i - 1 follows the visibility of map point i, and points
    /// beyond pointRoutes.Length have no route.
    /// </summary>
    [SerializeField]
    private GameObject[] pointRoutes;
    /// <summary>
    /// ChangeMap fades this cover in and out to hide the swap of map images.
    /// </summary>
    [SerializeField]
    private UISprite fadeCover;
    [SerializeField]
    private GameObject normalMapImage;
    [SerializeField]
    private GameObject technicalMapImage;
    [SerializeField]
    private GameObject specialMapImage;
	[SerializeField] private GUI_TownB_HelperSelect helperSelectInst;
	[SerializeField] private GUI_TownB_SortieConfirm sortieConfirmInst;
    [SerializeField]
    private Transform blackScreenInst;
    [SerializeField]
    private UIButton closeButton;
    // The header pieces that the helper select swaps while it is open (GUI_TownB_HelperSelect).
    [SerializeField] private Transform _townHeaderBg;
    [SerializeField] private Transform _headerBase;
    [SerializeField] private Transform _exploreTitleBg;
    [SerializeField] private UIButton _heroesLevelButton;
    [SerializeField]
    private UITexture normalQuestBgTexture;
    [SerializeField]
    private UITexture technicalQuestBgTexture;
    [SerializeField]
    private UITexture specialQuestBgTexture;
	private BackNotifier bn;
	private UIRoot uiRoot;
	/// <summary>
	/// Set by the three type-change handlers just before the type changes, so ChangeMap can hide
	/// the previous map image.
	/// </summary>
	private Share.QUEST_TYPE preQuestsType;
	private Share.QuestData[][] preQuests;
	private Transform[][] preMapPoints;
	/// <summary>
	/// Recomputed on each enable from stageSelectInPos, with only x moved off screen.
	/// </summary>
	private Vector3 stageSelectOutPos;
	private Vector3 stageSelectInPos;
	private UIScrollBar questScrollViewBar;
	private UIScrollBar stageScrollViewBar;
	private bool isMapZoomed;
	/// <summary>
	/// Replaced on every quest ring refresh so it holds only the widgets in use;
	/// UpdateBonusTimeLimit ticks each of them.
	/// </summary>
	private GUI_TownB_QuestButton[] questButtons;
	/// <summary>
	/// Kept so CreateQuestList can stop the previous ticker before it starts a new one.
	/// </summary>
	private IEnumerator bonusTimeLimitRoutine;
    [System.NonSerialized]
    private UIPanel cachedPanel;
    /// <summary>
    /// True while the stage list is the current layer; the back key uses it to choose between
    /// returning to the quest list and closing the map.
    /// </summary>
    private bool isStageSelecting;
	private const float mapZoomScale_Large = 1.02f;
	/// <summary>
	/// Unzoomed scale. ZoomMap interpolates its x toward specialMapScale.x, from 0.35 to 1.02;
	/// OnClickCloseBox restores it.
	/// </summary>
	private Vector3 normalMapScale = new Vector3(0.35f, 0.35f, 0f);
	private Vector3 specialMapScale = new Vector3(mapZoomScale_Large, mapZoomScale_Large, 0f);

	//ノーマルクエストの背景テクスチャ
	private Texture2D normalQuestNormalBgTex;      //通常状態
	private Texture2D normalQuestStageBgTex;       //クエストを選択している状態

	//テクニカルクエストの背景テクスチャ
	private Texture2D technicalQuestNormalBgTex;   //通常状態
	private Texture2D technicalQuestStageBgTex;    //クエストを選択している状態

	//スペシャルクエストの背景テクスチャ
	private Texture2D specialQuestBg;

	//すべてのテクスチャのロードが終了しているかどうか
	private bool isLoadTextureEnd;

	/// <summary>
	/// The selected quest type (ChallengeQuestType), quest index (QuestIndex) and stage index are stored on this
	/// home object, not on this component, so they outlive disabling this screen.
	/// </summary>
	private Gui.IHome CurrentHome {
		get { return Gui.Root.home; }
	}
	/// <summary>
	/// Cached after the first lookup. It comes from Gui.Root.Instance when that is set, otherwise from
	/// the UIRoot on the current home.
	/// </summary>
	private UIRoot RootUI {
		get {
			if(uiRoot == null) {
				var parent = Gui.Root.Instance;
				if(parent != null) {
					uiRoot = parent.uiRoot;
				} else {
					uiRoot = (CurrentHome as GUI_TownB_Properties).GetComponent<UIRoot>();
				}
			}
			return uiRoot;
		}
	}
    public Transform Arrow {
        get { return arrow; }
    }
    public UIButton CloseButton {
        get { return closeButton; }
    }
    /// <summary>
    /// Exposed so the helper select can swap these header pieces while it is open.
    /// </summary>
    public Transform townHeaderBg { get { return _townHeaderBg; } }
    public Transform headerBase { get { return _headerBase; } }
    public Transform exploreTitleBg { get { return _exploreTitleBg; } }
    public UIButton heroesLevelButton { get { return _heroesLevelButton; } }
    public Transform StageScrollView {
        get { return stageScrollView; }
    }
    public GUI_TownB_HelperSelect HelperSelect {
		get {
			if(helperSelectInst != null) {
				return helperSelectInst;
			}
			// On first use the prefab is loaded from Resources and instantiated as a sibling of
			// this object under transform.parent. The instance is cached, and
			// Resources.UnloadUnusedAssets runs after the load.
			var helperSelect = Gui.Root.LoadPrefabFromResources<GUI_TownB_HelperSelect>();
			var helperSelectRoot = transform.parent.gameObject;
			var helperSelectObject = NGUITools.AddChild(helperSelectRoot, helperSelect.gameObject);
			helperSelectInst = helperSelectObject.GetComponent<GUI_TownB_HelperSelect>();
			Resources.UnloadUnusedAssets();
			return helperSelectInst;
		}
	}
    /// <summary>
    /// Lazily instantiated in the same way as HelperSelect, under this object's parent.
    /// </summary>
    public GUI_TownB_SortieConfirm SortieConfirm {
		get {
			if(sortieConfirmInst != null) {
				return sortieConfirmInst;
			}
			var sortieConfirm = Gui.Root.LoadPrefabFromResources<GUI_TownB_SortieConfirm>();
			var sortieConfirmRoot = transform.parent.gameObject;
			var sortieConfirmObject = NGUITools.AddChild(sortieConfirmRoot, sortieConfirm.gameObject);
			sortieConfirmInst = sortieConfirmObject.GetComponent<GUI_TownB_SortieConfirm>();
			Resources.UnloadUnusedAssets();
			return sortieConfirmInst;
		}
	}
    public Transform BlackScreen {
		get {
			if(blackScreenInst != null) {
				return blackScreenInst;
			}
			// Looked up by name under the parent and cached; if nothing matches, it stays null and
			// the lookup repeats on the next access.
			blackScreenInst = transform.parent.FindChild("BlackScreen");
			return blackScreenInst;
		}
	}
    public int PanelDepth {
        // Goes through Panel, so the first access may destroy this object's own UIPanel.
        get { return Panel.depth; }
        set { Panel.depth = value; }
    }
    /// <summary>
    /// Backed by the home. Changing it changes what Quests, MapPoints, WordMapPoints, MapImage and
    /// the sprite-name properties return.
    /// </summary>
    public Share.QUEST_TYPE ChallengeQuestType {
		get {
			return CurrentHome.challengeQuestType;
		}
		set {
			CurrentHome.challengeQuestType = value;
		}
	}
    /// <summary>
    /// Index into Quests. It shares the home field categoryIndex, which OnEnable and
    /// OnClickQuestButton write directly.
    /// </summary>
    private int QuestIndex {
        get { return CurrentHome.categoryIndex; }
        set { CurrentHome.categoryIndex = value; }
    }
    public bool IsMapZoomed {
        get {
            return isMapZoomed;
        }
        // Setting true calls ZoomMap with mapZoomScale_Large as the factor; setting false only
        // clears the flag and leaves the map where it is. StartSelect reads the flag to drop its
        // delays.
        set {
            isMapZoomed = value;
            if (value)
            {
                ZoomMap(mapZoomScale_Large);
            }
        }
    }
    /// <summary>
    /// When Gui.Root.Instance is null, this object's own UIPanel is destroyed and the parent panel is
    /// used instead. The choice is made once and then cached.
    /// </summary>
    public UIPanel Panel {
        get {
            if (cachedPanel == null) {
                var panel = base.gameObject.GetComponent<UIPanel>();
                if(Gui.Root.Instance != null) {
                    cachedPanel = panel;
                } else {
                    Destroy(panel);
                    cachedPanel = base.GetComponentInParent<UIPanel>();
                }
            }
            return cachedPanel;
        }
    }
	private bool IsChapterAdvanced {
		get {
			// True once more than one chapter is open. It selects the collapse backgrounds in
			// SetupBg and hides map points in UpdateMapViewing.
			return ShareQuestDB.Instance.GetChapterNumberOpened() > 1;
		}
	}
    public bool IsLoadTextureEnd {
        get {
            return isLoadTextureEnd;
        }
        private set {
            isLoadTextureEnd = value;
        }
    }

	//============================================================
	// MonoBehaviour

	private void Awake() {
		// Pushed onto BackObserver in OnEnable and popped in OnDisable, so OnTapBackKey is tied to
		// this screen's enabled span.
		bn = new BackNotifier(OnTapBackKey, false, 0.5f);
		// Read for its side effect. When Gui.Root.Instance is null, this destroys the own UIPanel
		// and caches the parent's before PanelDepth or anything else asks for it.
		var uiPanel = Panel;
		if (Gui.Root.Instance != null)
		{
			// Fixed depths keep the close button (+6) above the quest list (+1) and the stage list
			// (+2). Changing PanelDepth moves all three together.
			PanelDepth = 4001;
			closeButton.GetComponentInParent<UIPanel>().depth = PanelDepth + 6;
			questScrollViewBase.GetComponent<UIPanel>().depth = PanelDepth + 1;
			stageScrollViewInter.GetComponent<UIPanel>().depth = PanelDepth + 2;
		}
		// The map's scene position is the on-screen spot, and the stage list later slides into
		// this same position.
		stageSelectInPos = mapImageRoot.localPosition;
		// Component arrays stay index-aligned with the Transform arrays; a point without
		// GUI_TownB_WordMapPoint leaves null at its index.
		normalPoints = new GUI_TownB_WordMapPoint[normalMapPoints.Length];
		technicalPoints = new GUI_TownB_WordMapPoint[technicalMapPoints.Length];
		specialPoints = new GUI_TownB_WordMapPoint[specialMapPoints.Length];
		for (int i = 0; i < normalMapPoints.Length; i++)
		{
			normalPoints[i] = normalMapPoints[i].GetComponent<GUI_TownB_WordMapPoint>();
		}
		for (int i = 0; i < technicalMapPoints.Length; i++)
		{
			technicalPoints[i] = technicalMapPoints[i].GetComponent<GUI_TownB_WordMapPoint>();
		}
		for (int i = 0; i < specialMapPoints.Length; i++)
		{
			specialPoints[i] = specialMapPoints[i].GetComponent<GUI_TownB_WordMapPoint>();
		}
		// The cached bars supply the 0 to 1 values that the drag-finished handlers compare when
		// they show or hide the scroll arrows.
		questScrollViewBar = questScrollViewInter.verticalScrollBar as UIScrollBar;
		stageScrollViewBar = stageScrollViewInter.verticalScrollBar as UIScrollBar;
		questScrollViewInter.onDragFinished = OnDragFinishedQuestScrollView;
		stageScrollViewInter.onDragFinished = OnDragFinishedStageScrollView;
		// The handler adds each widget's offset j to the start index i. Quests are shown in
		// reverse, so data index k shows Quests[Length - 1 - k]; with 5 quests, index 0 shows
		// Quests[4].
		questScrollViewBase.updateWidgetsEvt += (i, widgets) =>
		{
			questButtons = new GUI_TownB_QuestButton[widgets.Length];
			for (int j = 0; j < widgets.Length; j++)
			{
				var index = i + j;
				var questButtonWidget = widgets[j];
				var questButton = questButtonWidget.GetComponent<GUI_TownB_QuestButton>();
				var quest = Quests[Quests.Length - 1 - index];
				questButton.questData = quest;
				questButton.typeQuest = ChallengeQuestType;
				var questButtonButton = questButtonWidget.GetComponent<UIButton>();
				// EventDelegate.Set replaces the list instead of adding to it, so a reused widget
				// keeps a single click handler.
				EventDelegate.Set(questButtonButton.onClick, OnClickQuestButton);
				questButtons[j] = questButton;
			}
		};

		// Same reversed mapping for the stages of the quest at QuestIndex: with 3 stages, index 0
		// shows stages[2]. Stage clicks later index stages directly with the button's stageIndex.
		stageScrollViewBase.updateWidgetsEvt += (i, widgets) => {
			for (int j = 0; j < widgets.Length; j++) {
				var index = i + j;
				var stageButtonWidget = widgets[j];
				var stageButton = stageButtonWidget.GetComponent<GUI_TownB_StageButton>();
				var quest = Quests[QuestIndex];
				var stages = quest.stages;
				var stage = stages[stages.Length - 1 - index];
				stageButton.stageData = stage;
				var stageButtonButton = stageButtonWidget.GetComponent<UIButton>();
				EventDelegate.Set(stageButtonButton.onClick, OnClickStageButton);
			}
		};
	}

	private void OnEnable() {
		BackObserver.config.Push(bn);
		// An empty or missing list for the stored type falls back to normal quests.
		if (Quests == null || Quests.Length <= 0)
		{
			ChallengeQuestType = Share.QUEST_TYPE.NORMAL;
			QuestIndex = 0;
		}
		// Selects the last quest, which the reversed ring shows in its first widget; 5 quests give
		// index 4.
		CurrentHome.categoryIndex = Quests.Length - 1;
		questScrollViewInter.ResetPosition();
		stageSelectOutPos = stageSelectInPos;
		// Screen.width / 2 is integer division before scaling. Width 1280 and adjustment 1 give x
		// = -640 - 500 = -1140.
		stageSelectOutPos.x = -Screen.width / 2 * RootUI.pixelSizeAdjustment - 500;
		mapImageRoot.localPosition = stageSelectOutPos;
		Arrow.gameObject.SetActive(true);
		// The arrow starts a screen height below and a quarter width right; StartSelect tweens it
		// onto the selected point.
		arrow.localPosition = new Vector3(Screen.width * 0.25f, -Screen.height, 0f);
		stageScrollView.gameObject.SetActive(true);
		stageScrollView.localPosition = stageSelectOutPos;
		MapImage.SetActive (true);

		//クエスト種類を切り替えられるかどうかを設定する
		var stageData_1_A = MapData.technicalQuests;
		var stageData_4_A = MapData.specialQuests;
		technicalQuestChangeButton.gameObject.SetActive(stageData_1_A != null && stageData_1_A.Length > 0);
		specialQuestChangeButton.gameObject.SetActive(stageData_4_A != null && stageData_4_A.Length > 0);
		// The special button takes the technical button's slot (-84 instead of -168) when no
		// technical quests exist, and the parent toggle shows if either one is available.
		specialQuestChangeButton.transform.localPosition = new Vector3(0f, technicalQuestChangeButton.gameObject.activeSelf ? -168f : -84f, 0f);
		questTypeChangeButton.gameObject.SetActive(technicalQuestChangeButton.gameObject.activeSelf || specialQuestChangeButton.gameObject.activeSelf);
        closeButton.gameObject.SetActive(true);

		//実行タイミング(Update/FixedUpdate/LateUpdate)によって
		//iTween.MoveToの動作がおかしくなることがあるので
		//スクロールビューの構築は1フレーム遅らせて行わせます。
		StartCoroutine(WaitOneFrame(CreateQuestList));

		//背景テクスチャ作成
		SetupBg();
	}

	private void OnDisable() {
		BackObserver.config.Pop();
		Gui.SingletonBase<GUI_TownB_Proxy>.Instance.notifyWorldMapDisable();
	}

	public void StartSelect() {
		isStageSelecting = false;
		// When the map is already zoomed, the slide-in starts at once and the zoom takes zero
		// time; otherwise the slide waits 1 s and the zoom runs 1.5 s.
		float startDelay = IsMapZoomed ? 0f : 1f;
		iTween.MoveTo(mapImageRoot.gameObject, iTween.Hash(
			"position", stageSelectInPos
			, "islocal", true
			, "time", 0.5f
			, "easetype", iTween.EaseType.easeOutCubic
			, "delay", startDelay
			));
		float mapAnimationTime = IsMapZoomed ? 0f : 1.5f;
		// iTween sends each value from 0 to 1 to ZoomMap by method name, so that method's name
		// must stay as it is.
		iTween.ValueTo(base.gameObject, iTween.Hash(
			"from", 0f
			, "to", 1f
			, "time", mapAnimationTime
			, "easetype", iTween.EaseType.easeInOutCubic
			, "onupdate", "ZoomMap"
			));

        // The arrow travels to the selected quest's map point over 2 s while the map zooms toward
        // it.
        arrow.gameObject.SetActive(true);
		iTween.MoveTo(arrow.gameObject, iTween.Hash(
			"position", MapPoints[PointIndex].localPosition
			, "islocal", true
			, "time", 2f
			));
		ToggleQuestTypeChangeButtons();
	}
	
	private void OnDestroy() {
		// Only drops the references held by the three UITextures; the textures come from
		// Gui.SharedTexture.
		normalQuestBgTexture.mainTexture = null;
		technicalQuestBgTexture.mainTexture = null;
		specialQuestBgTexture.mainTexture = null;
	}

	//============================================================
	// Background

	private void SetupBg() {
		// Until a second chapter opens, the normal and technical maps use their normal
		// backgrounds, and afterwards the collapse variants; the special background has no
		// variant.
		bool quest_hit = !IsChapterAdvanced;
		// Three loads are started and each callback adds one. IsLoadTextureEnd turns true only when the third
		// finishes, in whatever order they finish.
		int count = 0;
		isLoadTextureEnd = false;

		//ノーマルクエスト
		Gui.SingletonBase<Gui.SharedTexture>.Instance.
            getBgTextureAsync(quest_hit ? "NormalQuestNormalBG" : "NormalQuestCollapseBG",
			delegate(Texture2D tex) {
				count++;
				isLoadTextureEnd = count == 3;	//すべてのテクスチャのロードを終了
				// Each callback fills only its own texture, so the order of arrival does not
				// matter; MarkAsChanged makes NGUI redraw the widget.
				normalQuestBgTexture.mainTexture = tex;
				normalQuestBgTexture.MarkAsChanged();
		});

		//テクニカルクエスト
		Gui.SingletonBase<Gui.SharedTexture>.Instance.
            getBgTextureAsync(quest_hit ? "TechnicalQuestNormalBG" : "TechnicalQuestCollapseBG",
			delegate (Texture2D tex) {
            count++;
            isLoadTextureEnd = count == 3;	//すべてのテクスチャのロードを終了
            technicalQuestBgTexture.mainTexture = tex;
            technicalQuestBgTexture.MarkAsChanged();
        });

		//スペシャルクエスト
		Gui.SingletonBase<Gui.SharedTexture>.Instance.
            getBgTextureAsync("SpecialBG",
			delegate (Texture2D tex) {
				count++;
				isLoadTextureEnd = count == 3;	//すべてのテクスチャのロードを終了
				specialQuestBgTexture.mainTexture = tex;
				specialQuestBgTexture.MarkAsChanged();
		});
	}
	
	//============================================================
	// Map

	private void ZoomMap(float t) {
		// t runs from 0 to 1. The scale goes from 0.35 to 1.02, so t = 0.5 gives 0.685. The
		// position goes from the origin to the point's negated position plus a quarter screen
		// width on x: for point (100, 50), width 1280 and adjustment 1, that is (220, -50) at t =
		// 1 and (110, -25) at t = 0.5.
		float startScale = normalMapScale.x;
		float endScale = startScale + (specialMapScale.x - startScale) * t;
		mapZoomRoot.localScale = new Vector3(endScale, endScale, 1f);
		Vector3 pos = -MapPoints[PointIndex].localPosition;
		pos.x += Screen.width * 0.25f * RootUI.pixelSizeAdjustment;
		mapZoomRoot.localPosition = Vector3.Lerp(Vector3.zero, pos, t);
	}

	private void ShowStageSelect() {
		// Set before the slide starts, so a back press during the tween already returns to the
		// quest list.
		isStageSelecting = true;
		StartCoroutine(ShowStageSelectCoroutine());
	}

    /// <summary>
    /// isMainScreenInputable on the home is cleared for the 0.6 s that both 0.3 s tweens run, then set again.
    /// </summary>
    private IEnumerator ShowStageSelectCoroutine() {
        CurrentHome.isMainScreenInputable = false;

        // 地図の縮小
        iTween.MoveTo(mapImageRoot.gameObject, iTween.Hash(
            "position", stageSelectOutPos
            , "islocal", true
            , "time", 0.3f
            , "easetype", iTween.EaseType.easeOutCubic
            ));

        // スクロールビューの表示
        iTween.MoveTo(stageScrollView.gameObject, iTween.Hash(
            "position", stageSelectInPos
            , "islocal", true
            , "time", 0.3f
            , "easetype", iTween.EaseType.easeOutCubic
            , "delay", 0.3f
            ));
        yield return new WaitForSeconds(0.6f);
        CurrentHome.isMainScreenInputable = true;
    }

	//クエストのリストを作る
	private void CreateQuestList() {
		// Rebuilds everything tied to the quest type and restarts the time-left ticker. It runs
		// one frame after OnEnable, and again as the onstart message of the second map tween when
		// the type changes, while the map is off screen.
		if (bonusTimeLimitRoutine != null) {
			StopCoroutine(bonusTimeLimitRoutine);
			bonusTimeLimitRoutine = null;
		}
		allQuestTitleBg.spriteName = QuestIconSpriteName;
		allQuestTitleText.text = QuestTypeTitle;
		// Resizes the title background to the new sprite's native size.
		allQuestTitleBg.MakePixelPerfect();
		questListFrame.spriteName = FrameSpriteName;
		allQuestTitleText.text = QuestTypeTitle;
		questScrollViewInter.ResetPosition();
		questScrollViewBase.ItemCount = Quests.Length;
		// Each quest's MapPointIndex is its map point index. Points that no quest uses are hidden below.
		int[] pointIndexes = new int[Quests.Length];
		for (int i = 0; i < Quests.Length; i++)
		{
			int point_index = Quests[i].MapPointIndex;
			pointIndexes[i] = point_index;
			// Every MapPointIndex must be within WordMapPoints here, because only PointIndex
			// clamps.
			WordMapPoints[point_index].SetDefault(Quests[i]);
		}

		for (int i = 0; i < MapPoints.Length; i++)
		{
			// Quests on points 0, 2 and 3 show those points and, for normal quests, routes 1 and
			// 2; they hide point 1 and route 0.
			bool isActive = System.Linq.Enumerable.Contains(pointIndexes, i);
			MapPoints[i].gameObject.SetActive(isActive);
			if(i > 0 && ChallengeQuestType == Share.QUEST_TYPE.NORMAL && i - 1 < pointRoutes.Length) {
				pointRoutes[i - 1].SetActive(isActive);
			}
		}

		// Enabled and reset to 0 first, then left enabled only when shouldMoveVertically holds,
		// and the bar is hidden with it.
		questScrollViewInter.enabled = true;
		questScrollViewBar.value = 0f;
		questScrollViewInter.enabled = questScrollViewInter.shouldMoveVertically;
		questScrollViewBar.gameObject.SetActive(questScrollViewInter.enabled);
		OnDragFinishedQuestScrollView();

		// Clamps an index left from a longer list: 6 normal quests followed by 2 technical ones
		// gives index 1.
		if (QuestIndex >= Quests.Length) {
			QuestIndex = Quests.Length - 1;
		}
		questScrollViewBase.notifyUpdate();
		questScrollViewInter.UpdateScrollbars(true);

		// A new ticker starts for each rebuild after the old one has been stopped above.
		bonusTimeLimitRoutine = UpdateBonusTimeLimit();
		StartCoroutine( bonusTimeLimitRoutine );
		// Points switch without animation right after a rebuild.
		UpdateMapViewing(false);
	}

	/// <summary>
	/// Ticks every 0.3 s until CreateQuestList stops it. Each tick refreshes the time left on the
	/// current quest buttons and, once a quest has been opened, on the stage list title.
	/// </summary>
	IEnumerator UpdateBonusTimeLimit() {
		WaitForSeconds wait = new WaitForSeconds( 0.3f );
		while ( true ) {
			if ( questButtons == null ) {
				yield return wait;
			}
			foreach ( var questButton in questButtons ) {
				questButton.UpdateTimeLeft();
			}
			if ( allQuestTitle.questData != null ) {
				allQuestTitle.UpdateTimeLeft();
			}
			yield return wait;
		}
	}

	/// <summary>
	/// The updateWidgetsEvt handler reads the quest from QuestIndex, not from this parameter, so
	/// callers pass QuestIndex.
	/// </summary>
	private void CreateStageList(int questIndex) {
		stageListFrame.spriteName = FrameSpriteName;
		var stages = Quests[questIndex].stages;
		// The stage list title follows the chosen quest and also gets time-left updates from the
		// ticker.
		allQuestTitle.questData = Quests[questIndex];
		allQuestTitle.typeQuest = ChallengeQuestType;
		stageScrollViewBase.ItemCount = stages.Length;
		stageScrollViewBase.notifyUpdate();
		stageScrollViewInter.enabled = true;
		stageScrollViewInter.ResetPosition();
		stageScrollViewBar.value = 0f;

        // Run after the reset to 0, so a new list starts with its up arrow hidden.
        OnDragFinishedStageScrollView();
    }

	//クエストの種類を切り替える
	private void ChangeQuestType() {
		// Both coroutines run in parallel over the same 0.6 s. One slides the map out and back in
		// and rebuilds the list in between, while the other fades a cover over the map image swap.
		StartCoroutine(ChangeQuestTypeCoroutine());
		StartCoroutine(ChangeMap());
	}

    /// <summary>
    /// Input is blocked for 0.6 s. The map slides out over 0.3 s, and a second tween on the same
    /// object waits 0.3 s, calls CreateQuestList by message as it starts, and slides the map back
    /// in.
    /// </summary>
    private IEnumerator ChangeQuestTypeCoroutine() {
        // クエストのリストを表示してるのがおかしいので一旦隠す
        CurrentHome.isMainScreenInputable = false;

        // 地図の縮小
        iTween.MoveTo(mapImageRoot.gameObject, iTween.Hash(
            "position", stageSelectOutPos
            , "islocal", true
            , "time", 0.3f
            , "easetype", iTween.EaseType.easeOutCubic
            , "oncompletetarget", gameObject
            ));

        // スクロールビューの変更
        iTween.MoveTo(mapImageRoot.gameObject, iTween.Hash(
            "onstart", "CreateQuestList"
            , "onstarttarget", gameObject
            , "position", stageSelectInPos
            , "islocal", true
            , "time", 0.3f
            , "easetype", iTween.EaseType.easeOutCubic
            , "delay", 0.3f
            ));

        yield return new WaitForSeconds(0.6f);

        // 再表示
        CurrentHome.isMainScreenInputable = true;
    }

	/// <summary>
	/// Fades the cover in over 0.3 s, swaps the images while the cover is opaque, starts the arrow
	/// and map moving to the new point, then fades out over 0.3 s and deactivates the cover.
	/// </summary>
	private IEnumerator ChangeMap() {
		var decoration = fadeCover.gameObject;
		decoration.SetActive(true);
		TweenAlpha.Begin(decoration, 0.3f, 1f);
		yield return new WaitForSeconds(0.3f);

		ToggleQuestTypeChangeButtons();

		// The old image is hidden only when the type really changed, so choosing the same type
		// again keeps it shown.
		if(preQuestsType != ChallengeQuestType) {
			PreMapImage.SetActive(false);
		}
		MapImage.SetActive(true);
		MoveMap(MapPoints[PointIndex].localPosition);
		
		TweenAlpha.Begin(decoration, 0.3f, 0f);
		yield return new WaitForSeconds(0.3f);
		
		decoration.SetActive(false);
	}

	/// <summary>
	/// The arrow and the zoom root both tween for 1.5 s; the root's target uses the same formula as
	/// ZoomMap's end position.
	/// </summary>
	private void MoveMap(Vector3 pos) {
		iTween.MoveTo(arrow.gameObject, iTween.Hash(
			"position", pos
			, "islocal", true
			, "time", 1.5f
			, "easetype", iTween.EaseType.easeOutSine
			));

		// Point (100, 50) with width 1280 and adjustment 1 gives (220, -50).
		pos *= -1;
		pos.x += Screen.width * 0.25f * RootUI.pixelSizeAdjustment;
		iTween.MoveTo(mapZoomRoot.gameObject, iTween.Hash(
			"position",  pos
			, "time", 1.5f
			, "islocal", true
			, "easetype", iTween.EaseType.easeInOutCubic
			));
	}

	private void ToggleQuestTypeChangeButtons() {
		// Shows only the sprite matching the current type; any other value hides all three.
		normalQuestButton.gameObject.SetActive(ChallengeQuestType == Share.QUEST_TYPE.NORMAL);
		technicalQuestButton.gameObject.SetActive(ChallengeQuestType == Share.QUEST_TYPE.TECHNICAL);
		specialQuestButton.gameObject.SetActive(ChallengeQuestType == Share.QUEST_TYPE.SPECIAL);
	}

	private void UpdateButtonChildrenColor(UIButton button) {
		// GetComponentsInChildren includes widgets on the button's own object, so those get the
		// default or disabled color too.
		var children = button.GetComponentsInChildren<UIWidget>();
		foreach(var child in children) {
			child.color = button.isEnabled ? button.defaultColor : button.disabledColor;
		}
	}

	//選択中のマップポイントに合わせて、マップの表示を更新する
	private void UpdateMapViewing(bool isAnimation = true) {
		// Special quests only update the active point. For normal quests, the next-point guide
		// shows when the active point is not extra and only one chapter is open. Other points are
		// hidden when they are extra or when more chapters are open; the rest keep the state that
		// SetDefault gave them.
		var activePoint = WordMapPoints[PointIndex];
		var quest =  Quests[QuestIndex];
		if (ChallengeQuestType == Share.QUEST_TYPE.SPECIAL)
		{
			activePoint.Set(quest, isAnimation);
			return;
		}
		if (ChallengeQuestType == Share.QUEST_TYPE.NORMAL)
		{
			nextPointGuide.SetActive(activePoint.isExtra == false && !IsChapterAdvanced);
		}
		foreach(var p in WordMapPoints) {
			if(p == activePoint) {
				activePoint.Set(Quests[QuestIndex], isAnimation);
				continue;
			}
			if (p.isExtra || IsChapterAdvanced)
			{
				p.Hide(isAnimation, null);
			}
		}
	}

	//============================================================
	// UI Event

	public void OnClickNormalQuestChangeButton() {
        // Each type handler records the old type, switches it and selects the last quest.
        // QuestIndex reads Quests after the switch, so the length is that of the new list.
        preQuestsType = ChallengeQuestType;
		ChallengeQuestType = Share.QUEST_TYPE.NORMAL;
		QuestIndex = Quests.Length - 1;
		ChangeQuestType();
	}
	
	public void OnClickTechnicalQuestChangeButton() {
        preQuestsType = ChallengeQuestType;
		ChallengeQuestType = Share.QUEST_TYPE.TECHNICAL;
		QuestIndex = Quests.Length - 1;
		ChangeQuestType();
	}

	public void OnClickSpecialQuestChangeButton() {
        preQuestsType = ChallengeQuestType;
		ChallengeQuestType = Share.QUEST_TYPE.SPECIAL;
		QuestIndex = Quests.Length - 1;
		ChangeQuestType();
	}

	public void OnClickQuestButton() {
		CheckTimeOverQuest(delegate {
			// UIButton.current is read inside the callback; it still holds the clicked button
			// because CheckTimeOverQuest runs the callback synchronously when the quest is in its
			// period.
			UIButton btn = UIButton.current;
			GUI_TownB_QuestButton questBtn = btn.GetComponent<GUI_TownB_QuestButton>();
			// An equal index means the map already shows this quest, so only the stage list is
			// rebuilt and shown.
			if (questBtn.questIndex != CurrentHome.categoryIndex) {
				CurrentHome.categoryIndex = questBtn.questIndex;
				MoveMap(MapPoints[PointIndex].localPosition);
				UpdateMapViewing();
			}
			CreateStageList(QuestIndex);
			ShowStageSelect();
		});
	}

	public void OnClickBackQuestButton() {
		// Cleared at once, before the 0.6 s reverse slide has finished.
		isStageSelecting = false;
		StartCoroutine(OnClickBackQuestButtonCoroutine());
	}

	/// <summary>
	/// Mirror of ShowStageSelectCoroutine: the stage list leaves first, the map returns after 0.3
	/// s, and input is blocked for the whole 0.6 s.
	/// </summary>
	private IEnumerator OnClickBackQuestButtonCoroutine() {
		CurrentHome.isMainScreenInputable = false;

		// スクロールビューの縮小
		iTween.MoveTo(stageScrollView.gameObject, iTween.Hash(
			"position", stageSelectOutPos
			, "islocal", true
			, "time", 0.3f
			, "easetype", iTween.EaseType.easeOutCubic
			));

        // 地図の表示
        iTween.MoveTo(mapImageRoot.gameObject, iTween.Hash(
			"position", stageSelectInPos
			, "islocal", true
			, "time", 0.3f
			, "easetype", iTween.EaseType.easeOutCubic
			, "delay", 0.3f
			));
		yield return new WaitForSeconds(0.6f);

		CurrentHome.isMainScreenInputable = true;
	}

	public void OnClickStageButton() {
		UIButton btn = UIButton.current;
		GUI_TownB_StageButton stageBtn = btn.GetComponent<GUI_TownB_StageButton>();

		// A button whose questState equals 3 only shows the locked alert and never starts the stage.
		if(stageBtn.questState == 3) {
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("ノーマルクエストで");
			sb.AppendLine("テクニカルクエスト解放条件を満たせば");
			sb.AppendLine("プレイすることができるようになります。");
			GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			alert.show("まだ解放されていません", sb.ToString(), null);
			return;
		}
		CheckTimeOverQuest(delegate {
			int stageIndex = stageBtn.stageIndex;
			// stageIndex indexes stages directly, not in the reversed display order used by the
			// ring view.
			CurrentHome.selectedIndex = stageIndex;
			Share.StageData stage = Quests[QuestIndex].stages[stageIndex];
			Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();

			// A cost of 10 with 10 stamina goes straight on. With 9 stamina, the recovery confirm
			// opens, and the helper select follows from its callback.
			if(stage.stamina <= playerData.Stamina) {
				ShowHelperSelect();
			} else {
				var confirm = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
				confirm.showRecoverStamina(() => { ShowHelperSelect(); });
			}
		});
	}

	public void ShowHelperSelect() {
        // The first use instantiates the helper select through the HelperSelect property.
        HelperSelect.StartHelperSelect(null);
	}

	public void OnClickCloseBox() {
		// The true argument also stops tweens on the children. Deactivating the object runs
		// OnDisable, and the zoom root is reset so the next StartSelect zooms from the start.
		iTween.Stop(base.gameObject,true);
		base.gameObject.SetActive(false);
		mapZoomRoot.localScale = normalMapScale;
		mapZoomRoot.localPosition = Vector3.zero;
        // Only overlays that were already created are hidden, so closing never instantiates them.
        if (helperSelectInst != null) {
            helperSelectInst.gameObject.SetActive(false);
        }
        if (sortieConfirmInst != null) {
            sortieConfirmInst.gameObject.SetActive(false);
        }
        if (blackScreenInst != null) {
            blackScreenInst.gameObject.SetActive(false);
        }
        // Home elements hidden while the map was open are shown again.
        Gui.SingletonBase<Gui.Home>.Instance.homeHeaderUI.rankLevel.frameTarget.gameObject.SetActive(true);
        Gui.SingletonBase<Gui.Home>.Instance.homeMainUI.challengeCommand.gameObject.SetActive(true);
    }

	private void OnDragFinishedQuestScrollView() {
        var enabled = questScrollViewInter.shouldMoveVertically;
		// Value 0 at the start shows only the down arrow, a middle value shows both, and 1 shows
		// only the up arrow; a list that does not scroll shows neither.
		var showUpArrow = enabled && questScrollViewBar.value > 0f;
		var showDownArrow = enabled && questScrollViewBar.value < 1f;
		questScrollViewUpArrow.gameObject.SetActive(showUpArrow);
		questScrollViewDownArrow.gameObject.SetActive(showDownArrow);
	}

	private void OnDragFinishedStageScrollView() {
		// Uses the scroll bar object's active state, not shouldMoveVertically, to tell whether the
		// stage list scrolls.
		var enabled = stageScrollViewInter.verticalScrollBar.gameObject.activeSelf;
        var showUpArrow = enabled && stageScrollViewBar.value > 0f;
        var showDownArrow = enabled && stageScrollViewBar.value < 1f;
        stageScrollViewUpArrow.gameObject.SetActive(showUpArrow);
		stageScrollViewDownArrow.gameObject.SetActive(showDownArrow);
	}

	public void CheckTimeOverQuest(System.Action callback) {
		// Checks the quest at QuestIndex. If it is in its period, callback runs at once; otherwise
		// an alert is shown and callback is never run.
		Share.QuestData quest = Quests[QuestIndex];
		if(quest.IsTimeOver())
		{
			GUI_TownB_Fade overFade = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.fade;
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("このクエストは");
			sb.AppendLine("現在プレイすることができません。");
			GUI_TownB_AlertBasic overAlert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			overAlert.show("開催期間外です", sb.ToString(),
				delegate {
					// After the alert is dismissed, the world map data is fetched again with the
					// communication indicator shown.
					Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
					ShareQuestDB.Instance.GetWorldMapDataAsync((data, scode) => {
						Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
						// On a server error, the error alert closes the map when it is dismissed.
						if(scode != Share.SERVER_CODE.SUCCESS) {
							overAlert.showServerCommonError(0, scode, OnClickCloseBox);
							return;
						}
						// On success the map is closed and reopened under a fade, so OnEnable and
						// StartSelect rebuild it from the new data.
						overFade.fadeout(0.2f, delegate {
							OnClickCloseBox();
							gameObject.SetActive(true);
							StartSelect();
							overFade.fadeIn(0.2f, null);
						});
					});
				}
			);
		}
		else
		{
			callback();
		}
	}


	//============================================================
	// Event Push

    private void OnTapBackKey()
    {
        // Unwinds one layer per press in this order: helper select, sortie confirm, stage list,
        // then the whole map.
        ShareAction.Instance.GameAction( Share.ACTION.BACK, null );
        if ( helperSelectInst != null && helperSelectInst.gameObject.activeSelf )
        {
            helperSelectInst.OnClickCancelButton();
        }
        else if ( sortieConfirmInst != null && sortieConfirmInst.gameObject.activeSelf )
        {
            sortieConfirmInst.OnClickCancelButton();
        }
        else if ( isStageSelecting )
        {
           OnClickBackQuestButton();
        }
        else
        {
           OnClickCloseBox();
        }
    }

	//============================================================
	// Util

	private Share.WorldMapData MapData {
		get {
			// Read from ShareQuestDB on every access instead of being cached here.
			return ShareQuestDB.Instance.GetWorldMapData();
		}
	}
	private Share.QuestData[] Quests {
		get {
			Share.QuestData[] quests = null;
			// Null for any type outside the three cases.
			switch(ChallengeQuestType) {
			case Share.QUEST_TYPE.NORMAL:
				quests = MapData.normalQuests;
				break;
			case Share.QUEST_TYPE.TECHNICAL:
				quests = MapData.technicalQuests;
				break;
			case Share.QUEST_TYPE.SPECIAL:
				quests = MapData.specialQuests;
				break;
			}
			return quests;
		}
	}
	private int PointIndex {
		get {
			// ClampIndex keeps the result in range, so MapPointIndex 9 with 8 points gives 7 and a
			// negative index gives 0.
			int point_index = Quests[QuestIndex].MapPointIndex;
			point_index = NGUIMath.ClampIndex(point_index, MapPoints.Length);
			return point_index;
		}
	}
    private Transform[] MapPoints {
		get {
			Transform[] mapPoints = null;
			switch(ChallengeQuestType) {
			case Share.QUEST_TYPE.NORMAL:
				mapPoints = normalMapPoints;
				break;
			case Share.QUEST_TYPE.TECHNICAL:
				mapPoints = technicalMapPoints;
				break;
			case Share.QUEST_TYPE.SPECIAL:
				mapPoints = specialMapPoints;
				break;
			}
			return mapPoints;
		}
	}
	private GUI_TownB_WordMapPoint[] WordMapPoints {
		get {
			switch(ChallengeQuestType) {
			case Share.QUEST_TYPE.NORMAL:
				return normalPoints;
			case Share.QUEST_TYPE.TECHNICAL:
				return technicalPoints;
			case Share.QUEST_TYPE.SPECIAL:
				return specialPoints;
			}
			return null;
		}
	}
    private GameObject MapImage {
		get {
			GameObject mapImage = null;
			switch(ChallengeQuestType) {
			case Share.QUEST_TYPE.NORMAL:
				mapImage = normalMapImage;
				break;
			case Share.QUEST_TYPE.TECHNICAL:
				mapImage = technicalMapImage;
				break;
			case Share.QUEST_TYPE.SPECIAL:
				mapImage = specialMapImage;
				break;
			}
			return mapImage;
		}
	}
    private GameObject PreMapImage {
		get {
			GameObject mapImage = null;
			// Same mapping as MapImage, but keyed on preQuestsType so ChangeMap can reach the
			// image being replaced.
			switch(preQuestsType) {
			case Share.QUEST_TYPE.NORMAL:
				mapImage = normalMapImage;
				break;
			case Share.QUEST_TYPE.TECHNICAL:
				mapImage = technicalMapImage;
				break;
			case Share.QUEST_TYPE.SPECIAL:
				mapImage = specialMapImage;
				break;
			}
			return mapImage;
		}
	}
    private string QuestIconSpriteName {
		get {
            var value = string.Empty;
            value = GUI_SpriteName.Instance.GetQuestIconType(ChallengeQuestType);
            return value;
		}
	}

	private string QuestTypeTitle {
		get {
			switch(ChallengeQuestType) {
			case Share.QUEST_TYPE.NORMAL:
				return "ノーマルクエスト";
			case Share.QUEST_TYPE.TECHNICAL:
				return "テクニカルクエスト";
			case Share.QUEST_TYPE.SPECIAL:
				return "スペシャルクエスト";
			}
			return null;
		}
	}

	private string GetQuestChangeButtonSpriteName(Share.QUEST_TYPE type) {
		string sprite_name = string.Empty;
		switch (type)
		{
		case Share.QUEST_TYPE.NORMAL:
			sprite_name = "QuestButton_01";
			break;
		case Share.QUEST_TYPE.TECHNICAL:
			sprite_name = "QuestButton_07";
			break;
		case Share.QUEST_TYPE.SPECIAL:
			sprite_name = "QuestButton_06";
			break;
		}
		return sprite_name;
	}

	private Share.QUEST_TYPE NextQuestType {
		get {
			// Uses the enum's numeric value as an index into Enum.GetValues, which holds only
			// while the values run 0 to n-1 in order. With three values, value 2 wraps to index 0.
			System.Array quest_types = System.Enum.GetValues(typeof(Share.QUEST_TYPE));
			int current_st = (int)ChallengeQuestType;
			int next_st = (current_st + 1) % quest_types.Length;
			return (Share.QUEST_TYPE)quest_types.GetValue(next_st);
		}
	}

	private Share.QUEST_TYPE PreviousQuestType {
		get {
			System.Array quest_types = System.Enum.GetValues(typeof(Share.QUEST_TYPE));
			int current_st = (int)ChallengeQuestType;
			// From 0 it wraps to the last value; otherwise it steps back one.
			int previous_st = current_st > 0 ? (current_st - 1) % quest_types.Length : quest_types.Length - 1;
			return (Share.QUEST_TYPE)quest_types.GetValue(previous_st);
		}
	}

	private string FrameSpriteName {
		get {
			switch(ChallengeQuestType) {
			case Share.QUEST_TYPE.NORMAL:
				return "SliceWindow_24";
			case Share.QUEST_TYPE.TECHNICAL:
				return "SliceWindow_26";
			case Share.QUEST_TYPE.SPECIAL:
				return "SliceWindow_25";
			}
			return null;
		}
	}

    private IEnumerator WaitOneFrame( System.Action callback )
    {
        // Waits one frame and then runs the callback.
        yield return 0;
        callback();
    }

    /**
     * インデックスで指定したクエスト選択用ボタンのGameObjectをスクリプト的に取得する
     * 
     * @param int inIndex
     * @return GameObject
     */
    public GameObject GetQuestButton( int inIndex )
    {
        // inIndex is a slot among the ring view's widgets, not a quest index; the result is null
        // when the view has no widgets.
        UIWidget[] widgets;
        widgets = questScrollViewBase.getWigets();

        // ボタンのウィジェットが存在していない場合はnullを返却する
        return (widgets.Length > 0) ? widgets[inIndex].gameObject : null;
    }

    /**
     * インデックスで指定したステージ選択用ボタンのGameObjectをスクリプト的に取得する
     * 
     * @param int inIndex
     * @return GameObject
     */
    public GameObject GetStageButton( int inIndex )
    {
        // Same slot lookup as GetQuestButton, on the stage ring.
        UIWidget[] widgets;
        widgets = stageScrollViewBase.getWigets();

        // ボタンのウィジェットが存在していない場合はnullを返却する
        return (widgets.Length > 0) ? widgets[inIndex].gameObject : null;
    }
}
