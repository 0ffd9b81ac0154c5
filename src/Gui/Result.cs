using System.Collections;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// The attribute is placed ahead of the doc comment, so this summary is not attached to the
	/// class.
	/// </summary>
	[PrefabPath("GUI/Result/Result")]
	/// <summary>
	/// 戦利品画面を管理するスクリプト
	/// </summary>
	public class Result : SingletonMonoBehaviour<Result>
	{
		// ■参照モノ
		
		/// <summary>
		/// GUI全てをまとめているWidget
		/// ウィンドウの表示、非表示に使う
		/// </summary>
		[SerializeField]
		private UIWidget _window;
		
		/// <summary>
		/// 情報を格納するオブジェクト
		/// </summary>
		[SerializeField]
		private Transform _infoParent;
		
		/// <summary>
		/// 画面が暗くなるオブジェクト
		/// </summary>
		[SerializeField]
		private UISprite _backColor;
		
		/// <summary>
		/// タイトルラベル
		/// </summary>
		[SerializeField]
		private UILabel _titleLabel;

		/// <summary>
		/// Animator cp.
		/// </summary>
		[SerializeField]
		private Animator _anim;

		/// <summary>
		/// 戦利品画面の、ランク／探索成功画面のプレハブ。
		/// </summary>
		[SerializeField]
		private GameObject _rankOrExploreSuccess;

		/// <summary>
		/// 戦利品画面の、獲得したGoldの表示のプレハブ。
		/// </summary>
		[SerializeField]
		private GameObject _gold;
		
		/// <summary>
		/// 戦利品画面の、だれ子さんの経験値のプレハブ。
		/// </summary>
		[SerializeField]
		private GameObject _troopsExp;
		
		/// <summary>
		/// 戦利品画面の、部隊の獲得画面のプレハブ。
		/// </summary>
		[SerializeField]
		private GameObject _troopsGet;

		/// <summary>
		/// 戦利品画面の、アイテム獲得情報のプレハブ。
		/// </summary>
		[SerializeField]
		private GameObject _itemGet;

		/// <summary>
		/// 対戦ポイント獲得表示。
		/// </summary>
		[SerializeField]
		private GUI_BattleB_VersusPointChange _VersusPointChange;
		
		/// <summary>
		/// アチーブメント報酬を獲得した際に表示。
		/// </summary>
		[SerializeField]
		private GUI_BattleB_AlertWindow _AlertWindow;

		/// <summary>
		/// 戦利品画面の、ランク／探索成功画面。
		/// </summary>
		private ResultRankOrExploreSuccess _RankOrExploreSuccess;
		
		/// <summary>
		/// 戦利品画面の、獲得したGoldの表示。
		/// </summary>
		private ResultGold _Gold;
		
		/// <summary>
		/// 戦利品画面の、だれ子さんの経験値。
		/// </summary>
		private ResultTroopsExp _TroopsExp;
		
		/// <summary>
		/// 戦利品画面の、部隊の獲得画面。
		/// </summary>
		private ResultTroopsGet _TroopsGet;

		/// <summary>
		/// 戦利品画面の、アイテム獲得情報。
		/// </summary>
		private ResultItemGet _ItemGet;

		/// <summary>
		/// 順に画面外へ動かすオブジェクト。
		/// </summary>
		private GameObject[] _eachActionObjects;

		/// <summary>
		/// 戦利品画面の、主君の部隊がレベルアップした時に表示される画面。
		/// </summary>
		[SerializeField]
		private ResultRankUp _RankUp;

		/// <summary>
		/// レベルアップしたらみんなの表示をする
		/// </summary>
		[SerializeField]
		private ResultLevelUp _LevelUp;

		/// <summary>
		/// 戦利品画面の、ランクアップした時の表示。
		/// </summary>
		[SerializeField]
		private UISprite _LevelUpBase;
		
		/// <summary>
		/// 戦利品画面の、次の画面をタップで進めるためのLabel。
		/// </summary>
		[SerializeField]
		private UILabel _NextLabel;

		/// <summary>
		/// 表示するもの。
		/// </summary>
		[SerializeField]
		private GUI_BattleB_ResultMessage _DialogBattleResult;

		/// <summary>
		/// すべてネタ乗っけ先。
		/// </summary>
		[SerializeField]
		private TweenPosition _complete_alpha;

		/// <summary>
		/// 光る奴
		/// </summary>
		[SerializeField]
		private TweenPosition _complete_scale;

		/// <summary>
		/// 表示終えた後の動き。
		/// </summary>
		[SerializeField]
		private TweenScale _backColorJump;
		
		/// <summary>
		/// 結果
		/// </summary>
		private ShareBattleResult _shareBattleResult;
		
		/// <summary>
		/// 結果表示が終了した後に実行したいこと
		/// </summary>
		private System.Action _actionAfterFinish;
		
		/// <summary>
		/// 探索か
		/// </summary>
		private bool _isExplore;

		/// <summary>
		/// 王国ランクアップするかどうか。
		/// </summary>
		private bool _wasKingdomLevelUp;
		
		/// <summary>
		/// 部隊を獲得したかどうか
		/// </summary>
		private bool _wasTroopsLevelUp;

		/// <summary>
		/// 獲得アイテムがあるかどうか
		/// </summary>
		private bool _hasItemGet;

		/// <summary>
		/// どこまで表示が終わったか、そのステップ。
		/// </summary>
		private int _step;

		/// <summary>
		/// 今見てる子
		/// </summary>
		private bool _IsLookAtLady;

		/// <summary>
		/// どの兵のレベルアップをしたところか。
		/// </summary>
		private int _LookAtTroopsLevelUpInfo;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Result"/> is look at item get.
		/// </summary>
		/// <value><c>true</c> if is look at item get; otherwise, <c>false</c>.</value>
		private bool _IsLookAtItemGet;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Result"/> watch versus point.
		/// </summary>
		/// <value><c>true</c> if watch versus point; otherwise, <c>false</c>.</value>
		private bool _IsWatchingVersusPoint;
		
		private bool _IsExploreResult;

		/// <summary>
		/// 探索の成功度
		/// </summary>
		private Share.SUCCESS_GRADE _successGrade;

		/// <summary>
		/// When an achievement appears, it continues at the end.
		/// </summary>
		private bool _IsLookAtAchievementPoint;

		/// <summary>
		/// The is look at achievement kill.
		/// </summary>
		private bool _IsLookAtAchievementKill;

		/// <summary>
		/// The is look at achievement damage.
		/// </summary>
		private bool _IsLookAtAchievementDamage;

		/// <summary>
		/// The five panels are instantiated once under _infoParent and reused by every StartResult
		/// call.
		/// </summary>
		protected override void ChildAwake()
		{
			_RankOrExploreSuccess = NGUITools.AddChild(_infoParent.gameObject, _rankOrExploreSuccess).GetComponent<ResultRankOrExploreSuccess>();
			_Gold = NGUITools.AddChild(_infoParent.gameObject, _gold).GetComponent<ResultGold>();
			_TroopsExp = NGUITools.AddChild(_infoParent.gameObject, _troopsExp).GetComponent<ResultTroopsExp>();
			_TroopsGet = NGUITools.AddChild(_infoParent.gameObject, _troopsGet).GetComponent<ResultTroopsGet>();
			_ItemGet = NGUITools.AddChild(_infoParent.gameObject, _itemGet).GetComponent<ResultItemGet>();
		}
		
		/// <summary>
		/// 結果を表示開始する
		/// </summary>
		/// <param name="shareBattleResult">Share バトルした結果</param>
		/// <param name="cloudIDs">Cloud IDs.</param>
		/// <param name="actionAfterFinish">Action after finish.</param>
		public void StartExploreResult( ShareBattleResult shareBattleResult, Share.SUCCESS_GRADE successGrade, bool isOpenSecretTown, string[] cloudIDs = null, System.Action actionAfterFinish = null)
		{
			_isExplore = true;
			// _IsExploreResult is set only here; StartBattleResult leaves it as is, but step 5
			// checks it only together with _isExplore.
			_IsExploreResult = isOpenSecretTown;
			_successGrade = successGrade;
			_titleLabel.text = "探索報酬";
			StartResult(shareBattleResult, cloudIDs, actionAfterFinish);
		}
		
		/// <summary>
		/// 結果を表示開始する
		/// </summary>
		/// <param name="shareBattleResult">Share バトルした結果</param>
		/// <param name="cloudIDs">Cloud identifiers.</param>
		/// <param name="actionAfterFinish">Action after finish.</param>
		public void StartBattleResult( ShareBattleResult shareBattleResult, string[] cloudIDs = null, System.Action actionAfterFinish = null)
		{
			_isExplore = false;
			_titleLabel.text = "バトル報酬";
			StartResult(shareBattleResult, cloudIDs, actionAfterFinish);
		}
		
		/// <summary>
		/// 結果を表示開始する
		/// </summary>
		/// <param name="shareBattleResult">Share バトルした結果</param>
		/// <param name="cloudIDs">Cloud IDs.</param>
		/// <param name="actionAfterFinish">Action after finish.</param>
		private void StartResult( ShareBattleResult shareBattleResult, string[] cloudIDs = null, System.Action actionAfterFinish = null)
		{
			// Input is turned off until ten frames after the opening tweens start.
			GUI_UserActionEventSetting.SetUseAction(false);
			_window.gameObject.SetActive(true);
			_actionAfterFinish = actionAfterFinish;
			TweenAlpha backTween = TweenAlpha.Begin(_backColor.gameObject, 0.5f, 0.5f);
			backTween.onFinished.Clear();
			_shareBattleResult = shareBattleResult;

			// Vector3.down times a widget width moves the panels down by the width of the panels
			// stacked above them.
			_RankOrExploreSuccess.transform.localPosition = Vector3.down;
			_Gold.transform.localPosition = Vector3.down * _RankOrExploreSuccess.GetComponent<UIWidget>().width;
			_TroopsExp.transform.localPosition = Vector3.down * (_RankOrExploreSuccess.GetComponent<UIWidget>().width + _Gold.GetComponent<UIWidget>().width);
			// _successGrade is set only by StartExploreResult; for a battle the value is ignored
			// because _isExplore is false.
			_RankOrExploreSuccess.Set(shareBattleResult, _isExplore, _successGrade);
			_Gold.Set(shareBattleResult);
			_TroopsExp.Set(shareBattleResult);
			
			// True when units were obtained; the name says level-up, but it is filled from the
			// unit-gain panel.
			_wasTroopsLevelUp = _TroopsGet.Set(shareBattleResult);
			if (_wasTroopsLevelUp) {
				_TroopsGet.transform.localPosition = Vector3.right * 920.0f;
			}
			_TroopsGet.gameObject.SetActive(_wasTroopsLevelUp);
			
			_hasItemGet = _ItemGet.Set(shareBattleResult);
			if (_hasItemGet && _wasTroopsLevelUp) {
				// With both panels shown, the item panel sits below the unit panel, offset by that
				// panel's width; both start 920 to the right and slide to x = 0 later.
				_ItemGet.transform.localPosition = new Vector3(920.0f, -_TroopsGet.GetComponent<UIWidget>().width, 0);
			} else if (!_wasTroopsLevelUp) {
				_ItemGet.transform.localPosition = Vector3.right * 920.0f;
			}
			_ItemGet.gameObject.SetActive(_hasItemGet);
			
			_RankUp.Set(shareBattleResult.levelUpKingdomRank);
			
			_eachActionObjects = new GameObject[] {
				_RankOrExploreSuccess.gameObject,
				_Gold.gameObject,
				_TroopsExp.gameObject
			};

			// Assign the messages before _step is reset so the dialog is ready when step 1 calls
			// its Next.
			_DialogBattleResult.stringArray = cloudIDs;
			
			_backColorJump.delay = 0.3f;

			// The reset runs on every open, including the kill and damage achievement flags.
			_step = 0;
			_IsLookAtAchievementKill = false;
			_IsLookAtAchievementDamage = false;
			_wasKingdomLevelUp = false;
			_LookAtTroopsLevelUpInfo = 0;

			_IsLookAtLady = false;
			_IsLookAtItemGet = false;
			_IsWatchingVersusPoint = false;
			
			// UI描画安定後に表示開始
			SingletonBase<GUI_Wait>.Instance.WaitForFramerateStable (( ) => {
				_complete_scale.PlayForward();
				_backColorJump.PlayForward();
				// The end of the opening tween calls Next for the first time, which begins step 0.
				_complete_alpha.SetOnFinished(new EventDelegate (Next));
				_complete_alpha.PlayForward();

				SingletonBase<GUI_Wait>.Instance.WaitForFrame(() => {
						GUI_UserActionEventSetting.SetUseAction(true);
					}, 10);
			}, true);
		}

		/// <summary>
		/// 戦利品画面の次の行動を行う。
		/// </summary>
		private void Next()
		{
			_NextLabel.enabled = false;
			// Reset the animator so a finished rank-up or level-up clip does not stay on screen.
			_anim.Play("Empty");
			
			// ランクアップ表示
			if (_step == 0) {
				// A kingdom rank-up is shown once and before any unit level-ups; it never appears
				// for exploration.
				if (_shareBattleResult.levelUpKingdomRank != null && !_wasKingdomLevelUp && !_isExplore) {
					_LevelUpBase.gameObject.SetActive(true);
					_wasKingdomLevelUp = true;
					StartCoroutine(PlayAnim("RankUp_01", OnCompleteUpAnim, 1f));
					
					// Action送信
					ShareAction.instance.GameAction(Share.ACTION.OTHER, "KingdomRankUp");
					return;
				}
				
				// Each tap shows the next troop that has levelUpInfo. _LookAtTroopsLevelUpInfo
				// moves past it, so troops 1 and 3 leveling take two taps.
				if (_LookAtTroopsLevelUpInfo < _shareBattleResult.troopsResult.Length) {
					_LevelUpBase.gameObject.SetActive(true);
					for (int m = _LookAtTroopsLevelUpInfo; m < _shareBattleResult.troopsResult.Length; m++) {  //すべて見てしまうともう見ないようにするため
						if (_shareBattleResult.troopsResult[m].levelUpInfo == null) {
							continue;
						}
						_LevelUp.Set(_shareBattleResult.troopsResult[m], m);
						_LookAtTroopsLevelUpInfo = m + 1;
						StartCoroutine(PlayAnim("LevelUp_01", OnCompleteUpAnim, 1f));
						
						// Action送信
						ShareAction.instance.GameAction(Share.ACTION.OTHER, "TroopsLevelUp");
						return;
					}
				}
				// Nothing left to show: hide the level-up base and wait for a tap to start step 1.
				_LevelUpBase.gameObject.SetActive(false);
				_NextLabel.enabled = true;
				_step = 1;
				return;
			}
			
			// 部隊などの獲得物があるなら小さくする、出たらくるくるOK
			if (_step == 1) {
				if (_wasTroopsLevelUp || _hasItemGet) {
					_step = 2;
					// Step 2 starts from the slide-out's finish callback, not from the return
					// below.
					HideBeforeContent();
					_DialogBattleResult.Next();
					return;
				} else {
					// Nothing obtained: skip steps 2 and 3 and fall through to the versus points
					// in this same call.
					_step = 4;
				}
			}
			
			if (_step == 2) {
				if (_wasTroopsLevelUp) {
					// The guard stops a second tween if Next runs again while the unit panel is
					// still opening.
					if (!_IsLookAtLady) {
						_IsLookAtLady = true;
						Vector3 originPos = _TroopsGet.transform.localPosition;
						originPos.x = 0;
						TweenPosition tween = TweenPosition.Begin(_TroopsGet.gameObject, 0.2f, originPos);
						tween.method = UITweener.Method.EaseOutCubic;
						tween.SetOnFinished(new EventDelegate(delegate() {
							_TroopsGet.Open(delegate() {
								_NextLabel.enabled = true;
								_step = 3;
								_IsLookAtLady = false;
							});
						}));
					}
					return;
				} else {
					_step = 3;
				}
			}
			
			if (_step == 3) {
				if (_hasItemGet) {
					if (!_IsLookAtItemGet) {
						_IsLookAtItemGet = true;
						Vector3 originPos = _ItemGet.transform.localPosition;
						originPos.x = 0;
						TweenPosition tween = TweenPosition.Begin(_ItemGet.gameObject, 0.2f, originPos);
						tween.method = UITweener.Method.EaseOutCubic;
						tween.SetOnFinished(new EventDelegate(delegate() {
							_NextLabel.enabled = true;
							_step = 4;
							_IsLookAtItemGet = false;
						}));
					}
					return;
				} else {
					_step = 4;
				}
			}

			if (_step == 4) {
				// Versus points are shown for battles only; the callback moves to step 5 and calls
				// Next itself.
				if (_shareBattleResult.getVersusPoint != null && !_isExplore) {
					if (!_IsWatchingVersusPoint) {
						_IsWatchingVersusPoint = true;
						ShowVersusPoint(() => {
							_step = 5;
							Next();
							_IsWatchingVersusPoint = false;
						},
						() => {
							_NextLabel.enabled = true;
						});	
					}
				} else {
					_step = 5;
				}
			}

			if (_step == 5) {
				// The first pass shows the achievement notice and waits for a tap; the second
				// hides it and goes on to step 6.
				if (_shareBattleResult.getVersusPoint != null && _shareBattleResult.getVersusPoint.getPoint > 0 && !_isExplore) {
					if (!_IsLookAtAchievementPoint) {
						_IsLookAtAchievementPoint = true;
						ShowAchievementPoint();
						_NextLabel.enabled = true;
					} else {
						HideAchievementWindow();
						_step = 6;
						_IsLookAtAchievementPoint = false;
					}
				} else if (_isExplore && _IsExploreResult) {
					// The back observer is on only while the hidden-area alert is open; the
					// alert's callback moves on itself.
					BackObserver.config.enabled = true;
					SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.show("秘境出現！", "秘境が出現しました！", () => {
						BackObserver.config.enabled = false;
						_step = 6;
						Next();
					});
				} else {
					_step = 6;
				}
			}

			if (_step == 6) {
				// Each notice takes two passes: show and wait, then hide and mark it seen. So kill
				// and damage each need their own tap before closing.
				if (_shareBattleResult.isGetAchievementKill && _IsLookAtAchievementKill == false) {
					if (_AlertWindow.gameObject.activeSelf == false) {
						ShowAchievementKill();
						_NextLabel.enabled = true;
						return;	
					}
					_IsLookAtAchievementKill = true;
					HideAchievementWindow();
				}
				
				if (_shareBattleResult.isGetAchievementDamage && _IsLookAtAchievementDamage == false) {
					if (_AlertWindow.gameObject.activeSelf == false) {
						ShowAchievementDamage();
						_NextLabel.enabled = true;
						return;	
					}
					_IsLookAtAchievementDamage = true;
					HideAchievementWindow();
				}
				
				CloseResult();
			}
		}
		
		/// <summary>
		/// We make it smaller.
		/// </summary>
		private void HideBeforeContent()
		{
			for (int i = 0; i < _eachActionObjects.Length; i++) {
				Vector3 originPos = _eachActionObjects [i].transform.localPosition;
				// The panels slide 920 left in turn, 0.2s apart; only the last one calls Next, so
				// the next step starts after every panel has gone.
				originPos.x -=  920.0f;
				TweenPosition tween = TweenPosition.Begin( _eachActionObjects [i], 0.2f, originPos);
				tween.delay = i * 0.2f;
				tween.method = UITweener.Method.EaseOutCubic;
				if (i == _eachActionObjects.Length - 1) {
					tween.SetOnFinished(new EventDelegate(Next));
				} else {
					// Clear any callback left on a reused tween so it does not call Next early.
					tween.onFinished.Clear();
				}
			}
		}
		
		private void ShowVersusPoint(System.Action act, System.Action cancel)
		{
			System.Action _act = act;
			_VersusPointChange.Show(_shareBattleResult.getVersusPoint, delegate(){ 
				ShareAction.instance.GameAction(Share.ACTION.TAP, "NextResult");
				_act(); 
			}, cancel);
		}
		
		/// <summary>
		/// アチーブメントポイントを表示する
		/// </summary>
		private void ShowAchievementPoint()
		{
			_AlertWindow.Show( "対戦ポイント報酬を獲得しました", "対戦ポイント報酬を獲得しました！\n受信ボックスより報酬を受け取ってください。", null);
		}
		
		/// <summary>
		/// アチーブメントキルを表示する
		/// </summary>
		private void ShowAchievementKill()
		{
			_AlertWindow.Show( "討伐数報酬を獲得しました", "討伐数報酬を獲得しました！\n受信ボックスより報酬を受け取ってください。", null);
		}
		
		/// <summary>
		/// アチーブメントダメージを表示する
		/// </summary>
		private void ShowAchievementDamage()
		{
			_AlertWindow.Show("ダメージ報酬を獲得しました", "ダメージ報酬を獲得しました！\n受信ボックスより報酬を受け取ってください。", null);
		}
		
		/// <summary>
		/// アチーブメント表示を非表示する
		/// </summary>
		private void HideAchievementWindow()
		{
			_AlertWindow.Hide();
		}
		
		/// <summary>
		/// 戦利品画面を閉じる。
		/// </summary>
		private void CloseResult()
		{
			StartCoroutine(this.CloseResultCoroutine());
		}
		
		/// <summary>
		/// Close result coroutine.
		/// </summary>
		private IEnumerator CloseResultCoroutine( )
		{
			// Clear the callback so playing in reverse does not call Next again.
			_complete_alpha.onFinished.Clear();
			_complete_alpha.PlayReverse();
			_complete_scale.PlayReverse();
			_backColorJump.delay = 0;
			_backColorJump.PlayReverse();
			
			// One second lets the reverse tweens finish before the background fades out.
			yield return new WaitForSeconds(1);
			
			TweenAlpha tween = TweenAlpha.Begin(_backColor.gameObject, 0.5f, 0);
			tween.SetOnFinished(new EventDelegate(delegate() {
				_window.gameObject.SetActive(false);
				if (_actionAfterFinish != null) {
					// The window is hidden before the callback, so the callback may start a new
					// result.
					_actionAfterFinish();
				}
			}));
		}

		/// <summary>
		/// Raises the complete up animation event.
		/// </summary>
		private void OnCompleteUpAnim()
		{
			_NextLabel.enabled = true;
		}

		/// <summary>
		/// Raises the click tap to next event.
		/// </summary>
		public void OnClickTapToNext()
		{
			// Taps are ignored while the opening tween runs.
			if (_complete_alpha.enabled) {
				return;
			}
			// A tap during the unit presentation skips it and does not advance the step.
			if (_IsLookAtLady) {
				_TroopsGet.Skip();
				return;
			}

			if (_IsWatchingVersusPoint) {
				_VersusPointChange.Skip();
				return;
			}
			// _NextLabel is enabled only when a step is waiting for a tap, so this blocks taps
			// during animations.
			if (!_NextLabel.enabled) {
				return;
			}
			Next();
			ShareAction.instance.GameAction(Share.ACTION.TAP, "NextResult");
		}

		/// <summary>
		/// Determines whether this instance is playing.
		/// </summary>
		/// <returns><c>true</c> if this instance is playing; otherwise, <c>false</c>.</returns>
		/// <param name="anim">Anim.</param>
		private bool IsPlaying(string anim) 
		{
	        return _anim.GetCurrentAnimatorStateInfo(0).IsName(anim);
		}

		/// <summary>
		/// Plaies the animatoon.
		/// </summary>
		/// <returns>The animatoon.</returns>
		/// <param name="name">Name.</param>
		/// <param name="act">Act.</param>
		/// <param name="cou">Cou.</param>
		private IEnumerator PlayAnim(string name, System.Action act, float cou = 3.0f)
		{
			_anim.enabled = true;
			// Wait two frames after enabling the animator before Play so the state can start.
			yield return 0;
			yield return 0;
			_anim.Play(name);

			
			// Check whether its time has exceeded the limit.
			float cycle = 0f;
			float maxCycle = cou;
			// A stopped animator would never leave the state, so set speed to 1.
			if (_anim.speed == 0f) {
				_anim.speed = 1f;
			}
			// Both waits share one time budget: enter the state, then leave it, cou seconds at
			// most in total, so act always runs.
			while(!IsPlaying(name) && cycle < maxCycle)
			{ 
				cycle += Time.deltaTime;
				yield return 0;
			}

			while(IsPlaying(name) && cycle < maxCycle)
			{
				cycle += Time.deltaTime;
				yield return 0;
			}
			
			act();
		}
	}
}
