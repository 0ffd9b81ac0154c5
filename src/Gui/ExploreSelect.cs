/*
 * Drives the explore selection screen. Server explore data is grouped into up to seven category
 * tabs: up to five difficulty groups, then a support list and an event list. The selected tab's
 * entries feed a ring scroll view, and the list slides on and off screen with iTween. Category
 * clicks, explore buttons and finished-explore rewards all run through a hide, refresh, show
 * sequence. Open, close and result steps are handed to external callbacks and singletons.
 */
using UnityEngine;
using Share;
using System.Linq;
using System.Collections.Generic;

namespace Gui
{
	[PrefabPath("GUI/Explore/ExploreSelect")]public class ExploreSelect : MonoBehaviour {


		[SerializeField] UIPanel exploreButtonScrollPanel;
		[SerializeField] UIScrollView exploreButtonScrollView;
		[SerializeField] kgRingScrollView scrollView;
		[SerializeField] UISprite topScrollHintSprite;
		[SerializeField] UISprite bottomScrollHintSprite;
		[SerializeField] Transform listPivotTransform;
		[SerializeField] Transform categoryPivotTransform;
		[SerializeField] GameObject exploreCategoryButtonPrefab;

		[SerializeField] UISprite searchDiffSprite;
		[SerializeField] UILabel searchTypeLabel;

		[SerializeField] GameObject openTreasureBoxPrefab;

		[SerializeField] UITexture bgTexture;

		[SerializeField] UIButton supportSearch;
		[SerializeField] UIButton backHome;
		[SerializeField] Transform background;

		bool isScrolling = false;

		bool isFirstSecretTutorial = false;

		/// <summary>
		/// The setter clears the old tab's highlight before setting the new one, so the value must
		/// lie in 0..6 and the buttons must already exist from Awake.
		/// </summary>
		int selectedCategoryIndex
		{
			get { return _selectedCategoryIndex; }
			set
			{
				exploreCategoryButtonList[_selectedCategoryIndex].Selected = false;
				exploreCategoryButtonList[value].Selected = true;
				_selectedCategoryIndex = value;
			}
		}

		int _selectedCategoryIndex;
		ExploreButton currentExploreButton;

		Share.ExploreInfoData exploreInfo;
		ExploreData exploreData;

		Share.EXPLORE_TYPE selectExploreType = Share.EXPLORE_TYPE.NORMAL;

		int supportCategoryIndex;
		
		int eventCategoryIndex;

		List<Share.ExploreListData[]> exploreList;
		ExploreCategoryButton[] exploreCategoryButtonList;

		public System.Action<Share.ExploreListData> onClickAcceptButton;
		public System.Action onClickPartyButton;
		public System.Action onClickBackHomeButton;

		OpenTreasureBox openTreasureBox;

		/// <summary>
		/// Awake overwrites the hidden x with -1.1 times the screen width; a 1280-wide screen gives
		/// -1408, just past the left edge.
		/// </summary>
		Vector3 shownPosition = new Vector3( -310, -64, 0 );
		Vector3 hiddenPosition = new Vector3( -1400, -64, 0 );

		System.Action onMoveComplete;

		void Awake()
		{
			InitBg();

			hiddenPosition.x = -Screen.width * 1.1f;
			EventDelegate.Set( exploreButtonScrollView.verticalScrollBar.onChange, new EventDelegate.Callback(UpdateScroll) );

			scrollView.updateWidgetsEvt += UpdateRingScrollViewEvent;
			scrollView.onClickEvt += OnClickRingScrollWidget;

			// Seven buttons are enough: at most five difficulty groups plus one support and one
			// event list. Each is stacked 84 units below the previous one, so button 2 sits at y
			// -168.
			exploreCategoryButtonList = new ExploreCategoryButton[7];
			for( int i=0; i<exploreCategoryButtonList.Length; ++i ){
				GameObject go = NGUITools.AddChild( categoryPivotTransform.gameObject, exploreCategoryButtonPrefab );
				go.transform.localPosition = Vector3.down * 84 * i;
				ExploreCategoryButton button = go.GetComponent<ExploreCategoryButton>();
				button.onClickExploreCategoryButton = OnClickExploreCategoryButton;
				exploreCategoryButtonList[i] = button;
			}

			GameObject openTreasureBoxObj = NGUITools.AddChild( this.gameObject, openTreasureBoxPrefab );
			openTreasureBox = openTreasureBoxObj.GetComponent<OpenTreasureBox>();
		}

		void Start()
		{
			MoveBackground();
		}

		void OnEnable()
		{
			// Starting off screen lets the next ShowList slide the list in.
			listPivotTransform.localPosition = hiddenPosition;
		}

		void OnDisable()
		{
			iTween.Stop( listPivotTransform.gameObject );
		}

		void OnDestroy()
		{
			bgTexture.mainTexture = null;
		}

		public void StartSelect( Share.ExploreInfoData exploreInfo, ExploreData exploreData )
		{
			this.exploreInfo = exploreInfo;
			this.exploreData = exploreData;
			gameObject.SetActive( true );
			this.exploreButtonScrollView.verticalScrollBar.value = 0;

			// Without selection info the tutorial runs instead, and closing it continues through
			// OnClickPartyButton.
			if( exploreInfo.IsSelectInfo )
			{
				selectedCategoryIndex = 0;
				UpdateExploreCategoryList();
				UpdateExploreList( Share.EXPLORE_TYPE.NORMAL );
				ShowList();
			}else
			{
				Explore.Instance.ShowTutorial( EXPLORE_TUTORIAL.EXPLORE, OnClickPartyButton );
			}
		}

		public void UpdateExploreCategoryList()
		{
			// The info is fetched again here because skip confirmation and finished explores also
			// call this method to rebuild after server changes.
			exploreInfo = ShareExploreDB.Instance.GetExploreInfo();

			exploreList = new List<Share.ExploreListData[]>();
			
			Share.ExploreListData[] origialList = exploreInfo.exploreList;
			Share.ExploreListData[] supportList = exploreInfo.exploreListHelp;
			Share.ExploreListData[] eventList = exploreInfo.eventExploreInfoList;

			// Empty difficulties are dropped, so indices close up. With groups 1, 2 and 4 plus
			// support and event lists, the indices are 0–2 normal, 3 support and 4 event, and
			// supportDivideIndex is 3.
			for( int diff=1; diff<=5; ++diff ){
				Share.ExploreListData[] wList = origialList.Where( a => a.resistDifficulty == diff ).ToArray();
				if( 0 < wList.Length ){
					exploreList.Add( wList );
				}
			}
			int supportDivideIndex = exploreList.Count;

			if( 0 < supportList.Length ){
				exploreList.Add( supportList );
			}
			// Taken before the event list is added, so it points at the last entry so far: the
			// support list when present (else a difficulty, which stays normal).
			supportCategoryIndex = exploreList.Count - 1;

			if( 0 < eventList.Length ){
				exploreList.Add( eventList );
			}
			// The entry after the support list: the event list when present; with none, no button
			// takes it.
			eventCategoryIndex = supportCategoryIndex + 1;

			for( int i=0; i<exploreList.Count; ++i ){
				bool isNormal = i < supportDivideIndex;

				ExploreCategoryButton button = exploreCategoryButtonList[i];
				if( isNormal ){
					button.cateType = Share.EXPLORE_TYPE.NORMAL;
				}
				else if( i == eventCategoryIndex ){
					button.cateType = Share.EXPLORE_TYPE.SECRET;
				}
				else if( i == supportCategoryIndex ){
					button.cateType = Share.EXPLORE_TYPE.HELP;
				}
				// exploreListIndex maps each tab back to its list. The unread icon marks a list
				// with a finished explore, and the update icon marks one with a secret event.
				button.priority = i+1;
				button.exploreListIndex = i;
				button.isUnreadIconActive = IsIncludeFinishedCategoryList( exploreList[i] );
				button.isUpdateIconActive = IsIncludeEventCategoryList( exploreList[i] );
				button.gameObject.SetActive( true );
			}

			// リストが不正だとダメ
			if(
			   selectedCategoryIndex >= exploreList.Count ||
			   exploreList[selectedCategoryIndex].Length == 0
			){
				selectExploreType = Share.EXPLORE_TYPE.NORMAL;
				selectedCategoryIndex = 0;
			}

			// 余ってるボタンを非表示にする
			for( int i=exploreList.Count; i<this.exploreCategoryButtonList.Length; ++i ){
				exploreCategoryButtonList[i].gameObject.SetActive( false );
			}

			// The item count is written only when it changes; notifyUpdate runs every time so
			// visible widgets refill through UpdateRingScrollViewEvent.
			int exploreCount = exploreList[selectedCategoryIndex].Length;
			if( exploreCount != scrollView.ItemCount ){
				scrollView.ItemCount = exploreCount;
			}
			scrollView.notifyUpdate();
		}

		void InitBg()
		{
			// Loads asynchronously; ready becomes true only when the texture arrives.
			SharedTexture.Instance.getBgTextureAsync( "SpecialBG", (Texture2D tex)=>{
				bgTexture.mainTexture = tex;
				bgTexture.MarkAsChanged();
				ready = true;
			});
		}

		bool IsIncludeFinishedCategoryList( Share.ExploreListData[] list )
		{
			foreach( Share.ExploreListData data in list ){
				if( data.status == Share.EXPLORE_STATUS.FINISHED ){
					return true;
				}
			}
			return false;
		}

		bool IsIncludeEventCategoryList( Share.ExploreListData[] list )
		{
			foreach( Share.ExploreListData data in list ){
				if( data.IsSecretEvent ){
					return true;
				}
			}
			return false;
		}

		void ShowList()
		{
			ShowList( null );
		}

		void ShowList( System.Action onComplete )
		{
			MoveList( shownPosition, onComplete );
		}

		void HideList()
		{
			HideList( null );
		}

		void HideList( System.Action onComplete )
		{
			MoveList( hiddenPosition, onComplete );
		}

		/// <summary>
		/// There is one pending-callback slot, so a new move replaces the callback of a move still
		/// running. Stopping the old tween first keeps only the latest target.
		/// </summary>
		void MoveList( Vector3 to, System.Action onComplete = null )
		{
			onMoveComplete = onComplete;
			iTween.Stop( listPivotTransform.gameObject );
			// oncomplete finds MoveListCallBack by name on this object, so renaming that method
			// silently drops the callback.
			iTween.MoveTo(
				listPivotTransform.gameObject,
				iTween.Hash(
					"position", to,
					"islocal", true,
					"time", 0.3f,
					"easetype", iTween.EaseType.easeOutSine,
					"oncomplete", "MoveListCallBack",
					"oncompletetarget", gameObject
				)
			);
		}

		void MoveListCallBack()
		{
			if( onMoveComplete != null ){
				onMoveComplete();
			}
		}

		void UpdateScroll()
		{
			bool visible = exploreButtonScrollView.verticalScrollBar.gameObject.activeSelf;
			UIProgressBar progressBar = exploreButtonScrollView.verticalScrollBar;
			// The hints show only while the scrollbar is active. A value of 0 shows just the
			// bottom hint, and 1 shows just the top hint.
			bool showTopHint = visible && 0f < progressBar.value;
			bool showBottomHint = visible && progressBar.value < 1f;
			topScrollHintSprite.gameObject.SetActive( showTopHint );
			bottomScrollHintSprite.gameObject.SetActive( showBottomHint );
		}

		/// <summary>
		/// wListIndex is the data index of the first widget. Widgets past the end of the list are
		/// left as they were.
		/// </summary>
		void UpdateRingScrollViewEvent(int wListIndex, UIWidget[] widgetList)
		{
			for (int i=0; i < widgetList.Length; ++i) {
				int exploreIndex = wListIndex + i;
				ExploreButton button = widgetList[i].GetComponent<ExploreButton>();
				Share.ExploreListData[] wList = exploreList[selectedCategoryIndex];
				if( exploreIndex < wList.Length ){
					Share.ExploreListData exploreData = exploreList[selectedCategoryIndex][exploreIndex];
					button.Set( exploreData );
					button.onConfirmSkip = UpdateExploreCategoryList;
				}
			}
		}

		void OnClickRingScrollWidget(int i, UIWidget widget)
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>( widget.transform );
			// Scrolls the panel up by the clicked slot's offset; slot 2 with a widget height of
			// 100 moves it 200.
			Vector3 moveDistance = Vector3.up * scrollView.WidgetSize.y * i;

			ExploreButton button = widget.GetComponent<ExploreButton>();
			Share.ExploreListData currentExploreData = button.exploreData;
			Share.EXPLORE_STATUS status = currentExploreData.status;
			// A finished explore is claimed on the server instead of opening. The indicator shows
			// until the reply. On a fully OK reply, the list hides and refreshes while input is
			// locked for the treasure animation; the result screen then brings the list back with
			// ShowList. Any other reply only hides the indicator.
			if( status == Share.EXPLORE_STATUS.FINISHED ){
				GUI_ServerCommunicate.Instance.show = true;
				ShareExploreDB.Instance.EndExploreAsync(
					currentExploreData.idx,
					(Share.ExploreEndResult result, Share.SERVER_EXPLORE_CODE exploreCode, Share.SERVER_CODE code)=>{
						GUI_ServerCommunicate.Instance.show = false;
						if( exploreCode == Share.SERVER_EXPLORE_CODE.OK && code == Share.SERVER_CODE.OK ){
							HideList( ()=>{
								exploreButtonScrollView.ResetPosition();
								UpdateExploreCategoryList();
								UpdateExploreList();
							});
							GUI_UserActionEventSetting.SetUseAction(false);
							openTreasureBox.Play( result.resultGrade, ()=>{
								GUI_UserActionEventSetting.SetUseAction(true);
								Explore.Instance.ShowExploreResult( currentExploreData.resistDifficulty, result, ShowList );
							});
						}
					}
				);
				return;
			}

			// A secret entry jumps to the event tab instead of opening in place.
			if( currentExploreData.IsSecretExplore ){
				OnClickExploreCategoryButton( eventCategoryIndex, Share.EXPLORE_TYPE.SECRET );
				return;
			}

			// Touch stays off until the button's closed callback turns it back on.
			scrollView.TouchEnabled = false;
			SpringPanel.Begin( panel.gameObject, moveDistance, 16f );
			FrameRate.Set(FPS.BEST);
			OpenExploreButton( button );
		}

		void OpenExploreButton( ExploreButton button )
		{
			ExploreButton _button = button;
			// Depth 30 draws the opened button above its neighbours until it closes and returns to
			// 0.
			_button.SetDepth(30);
			_button.Open(
				()=>{
					// 展開途中
					FrameRate.Set(FPS.BASIC);
				},
				()=>{
					// 展開完了
					currentExploreButton = null;
					// isScrolling makes FixedUpdate keep the scroll view updated while the
					// expanded button is showing.
					FrameRate.Set(FPS.BEST);
					isScrolling = true;
				},
				()=>{
					// 閉じた
					FrameRate.Set(FPS.BASIC);
					isScrolling = false;
					scrollView.TouchEnabled = true;
					_button.SetDepth(0);
				}
			);
			_button.onClickRewardButton = ()=>{
				Share.ExploreListData data = _button.exploreData;
				string message;
				if( data.exploreType == Share.EXPLORE_TYPE.SECRET ){
					message = data.SecretBonusExplanation;
				}else{
					message = data.BonusExplanation;
				}
				// The secret or normal bonus text opens in an 1100 by 680 web alert without an OK
				// button.
				Share.DialogInformation dialog_information = new Share.DialogInformation(0, "探索報酬", message);
				GUI_TownB_AlertWindowEx.Instance.realContents.alertWebView.hideBtOk();
				GUI_TownB_AlertWindowEx.Instance.realContents.alertWebView.show(dialog_information, 1100, 680, null);
			};
			_button.onClickAcceptButton = (Share.ExploreListData data)=>{
				if( onClickAcceptButton != null ){
					onClickAcceptButton( data );
				}
			};
			// This runs when Open is called, before its callbacks fire; the expansion-complete
			// callback clears it again.
			currentExploreButton = _button;
		}

		void FixedUpdate()
		{
			if( isScrolling ){
				exploreButtonScrollView.UpdatePosition();

				// When the content no longer needs vertical scrolling, the bar is pinned to 0 so
				// the hints match the real position.
				if( exploreButtonScrollView.shouldMoveVertically == false ){
					exploreButtonScrollView.verticalScrollBar.value = 0;
					exploreButtonScrollView.verticalScrollBar.ForceUpdate();
					UpdateScroll();
				}
			}
		}

		void OnClickExploreCategoryButton( int index, Share.EXPLORE_TYPE exploreType )
		{
			// An open explore button is closed before the list swaps its contents.
			if( currentExploreButton != null ){
				currentExploreButton.Close(false);
			}
			selectedCategoryIndex = index;
			selectExploreType = exploreType;
			HideList(()=>{
				exploreButtonScrollView.verticalScrollBar.value = 0f;
				UpdateExploreList( exploreType );
				// The list is shown one frame later, after the scroll view has refilled.
				GUI_Wait.Instance.WaitForFrame( ShowList, 1 );

				// The secret tutorial shows at most once per component lifetime, and only if the
				// server has not marked it read. It is then marked done on the server.
				if( exploreType == Share.EXPLORE_TYPE.SECRET && exploreInfo.isReadSecretTutorial == false && isFirstSecretTutorial == false ){
					isFirstSecretTutorial = true;
					Explore.Instance.ShowTutorial(
						EXPLORE_TUTORIAL.SECRET,
						()=>{
							GUI_ServerCommunicate.Instance.show = true;
							GUI_UserActionEventSetting.SetUseAction(false);
							ShareExploreDB db = ShareExploreDB.Instance;
							int CategoryIndex = (int)Share.EXPLORE_TYPE.SECRET;
							System.Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> secretTutorialCallback = ( Share.SERVER_EXPLORE_CODE exploreCode, Share.SERVER_CODE code )=>{
								GUI_ServerCommunicate.Instance.show = false;
								// Input is unlocked when the request answers, whatever its code.
								GUI_UserActionEventSetting.SetUseAction(true);
							};
							db.SetExploreTutorialDoneAsync(  (Share.EXPLORE_TYPE)CategoryIndex, secretTutorialCallback );
						}
					);
				}
			});
		}

		public void UpdateExploreList()
		{
			UpdateExploreList( selectExploreType );
		}

		void UpdateExploreList( Share.EXPLORE_TYPE exploreType )
		{
			// Returns without changes until selection info exists, matching the tutorial branch in
			// StartSelect.
			if( exploreInfo.IsSelectInfo == false ){
				return;
			}

			int exploreCount = exploreList[selectedCategoryIndex].Length;
			if( exploreCount != scrollView.ItemCount ){
				scrollView.ItemCount = exploreCount;
			}
			scrollView.notifyUpdate();

			UpdateScroll();

			if( exploreType == Share.EXPLORE_TYPE.NORMAL ){
				// Each difficulty step adds 49 to the width, so difficulty 3 gives 147. The
				// category index is also used as an index into exploreData.ExploreLists.
				searchDiffSprite.width = 49 * exploreData.ExploreLists[selectedCategoryIndex].Difficulty;
			}

			bool isDifficulty = exploreType == Share.EXPLORE_TYPE.NORMAL;
			searchDiffSprite.gameObject.SetActive( isDifficulty );
			searchTypeLabel.gameObject.SetActive( !isDifficulty );
			// Non-normal types show a text label instead of the difficulty sprite; SECRET gets one
			// text and every other type gets the other.
			searchTypeLabel.text = ( exploreType == Share.EXPLORE_TYPE.SECRET ) ? "秘境" : "応援";
		}

		public void OnClickPartyButton()
		{
			if( onClickPartyButton != null ){
				onClickPartyButton();
			}
		}

		public bool ready{ get; private set; }

		public bool OnTapCloseExploreButton()
		{
			// Returns true, after closing it, only while a button is tracked as current, so the
			// caller can consume the tap.
			bool isOpen = currentExploreButton != null;
			if( isOpen ){
				currentExploreButton.Close(false);
			}

			return isOpen;
		}

		public void OnClickBackHomeButton()
		{
			if( onClickBackHomeButton != null ){
				onClickBackHomeButton();
			}
		}

		public void OnTapBackKeyToBackHome()
		{
			// Sends the message the back button gets on a tap, so its own handlers run just as for
			// a real tap.
			backHome.SendMessage("OnClick");
		}

		void MoveBackground()
		{
			// Loops the background along the named path every 200 seconds and ping-pongs its scale
			// to 1.2 every 60 seconds.
			iTween.MoveTo( bgTexture.gameObject, iTween.Hash(
				"path", iTweenPath.GetPath("ExploreMapMove"),
				"time", 200.0f,
				"easetype", "linear",
				"looptype", "loop"
				) );
			iTween.ScaleTo( bgTexture.gameObject, iTween.Hash(
				"scale",new Vector3(1.2f,1.2f,1.2f),
				"time", 60.0f,
				"islocal", true,
				"easetype", "linear",
				"looptype", "pingpong"
				) );
		}

		public bool isBackHome{
			set{
				// False moves the background 4000 units down, out of view.
				background.localPosition = (value) ? Vector3.zero : Vector3.down * 4000;
			}
		}
	}
}
