/*
 * Drives one raid panel. show takes the first RaidInfoData, starts asset loading and a
 * once-per-second remaining-time coroutine, then calls refresh to lay out the wave title,
 * mission-state badge, user total, fastest time, rank and ranking-area text. The counter and
 * mission-state objects are created from prefabs on first need, so Awake, show and the lazy
 * properties do not make duplicates in whatever order they run. The data field is replaced on
 * every refresh, and the coroutine and delayed callbacks read it, so they always see the newest
 * data. Derived classes supply the asset loading, the clear display and the value handler for the
 * mission-complete tween.
 */
using evrovel.unity;
using Share;
using System;
using System.Collections;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// レイドメニューのタイトル、現在の状態、
	/// ユーザー情報、カウンター、討伐完了・撃退のセットアップを担当する。
	/// </summary>
	public abstract partial class RaidInfo : MonoBehaviour
	{
		#region Inspector

		/// <summary>
		/// レイド情報
		/// </summary>
		[SerializeField]
		private Raid m_raid;

		[SerializeField]
		private UIAtlas m_atlasWave;

		[HeaderAttribute("タイトル")]

		/// <summary>
		/// タイトルのルート transform
		/// </summary>
		[SerializeField]
		private Transform m_title;

		/// <summary>
		/// 「襲来中」を現すスプライト
		/// </summary>
		[SerializeField]
		private UISprite m_titleAttackingSprite;

		/// <summary>
		/// ウェーブ番号を現すスプライト
		/// </summary>
		[SerializeField]
		private UISprite m_titleBackSprite;

		[HeaderAttribute("現在の状態")]

		[SerializeField]
		private UILabel m_timeLabel;

		/// <summary>
		/// 残り時間を表示するラベル
		/// </summary>
		[SerializeField]
		protected UILabel m_timeLeftLabel;

		[HeaderAttribute("ユーザー情報")]

		/// <summary>
		/// ユーザーの総合撃破数
		/// </summary>
		[SerializeField]
		private UILabel m_userTotalValueLabel;

		[SerializeField]
		private UILabel m_userFirstValueLabel;

		[SerializeField]
		private UILabel m_missionLabel;

		[SerializeField]
		private Transform m_userInfo_FirstValue_Root;

		[SerializeField]
		private UILabel m_userInfo_RankValue;

		[SerializeField]
		private UILabel m_userRankValue;

		[SerializeField]
		private UILabel m_firstValue_Label;

		[SerializeField]
		private UILabel m_isRankInArea;

		[HeaderAttribute("カウンターセットアップ")]

		[SerializeField]
		private GameObject m_counterPrefab;

		/// <summary>
		/// Instantiate したカウンターオブジェクトの親 transform
		/// </summary>
		[SerializeField]
		private Transform m_counterRoot;

		[HeaderAttribute("討伐完了・撃退セットアップ")]

		[SerializeField]
		private RaidMissionState m_missionStatePrefab;

		/// <summary>
		/// 討伐完了・撃退を表示する親 Transform
		/// </summary>
		[SerializeField]
		protected Transform m_missionStateRoot;

		/// <summary>
		/// Last data passed to show or refresh. It is null until show runs, so methods that read it
		/// need show to have run first.
		/// </summary>
		protected Share.RaidInfoData data;
		private IRaidCounter counter;
		private RaidMissionState missionState;
		private UIProgressBar progressBar;
		/// <summary>
		/// Backing field for isLoaded. show starts loadAssetBundle only while it is false, and only
		/// derived classes can set it through the protected setter.
		/// </summary>
		private bool isLoadedAssetBundle;

		[SerializeField()]
		[HeaderAttribute("fastTime,rankの位置情報")]
		private InfoPosition fastTimePos;          //1位
		[SerializeField()]
		private InfoPosition firstPos;          //2位
		[SerializeField()]
		private InfoPosition highRankPos;       //3位
		[SerializeField()]
		private InfoPosition middleRankPos;     //4-10位
		[SerializeField()]
		private InfoPosition lowRankPos;        //11-100位・データなし
		[SerializeField()]
		private InfoPosition noneRankPos;       //101位以下
		/// <summary>
		/// setRank uses marginRank for ranks below 101, including no rank, and marginRaidRank for
		/// higher ranks.
		/// </summary>
		[SerializeField()]
		private RankMargin marginRank;
		[SerializeField()]
		private RankMargin marginRaidRank;
		#endregion // Inspector

		/// <summary>
		/// アセットバンドルを読み込み済か
		/// </summary>
		public bool isLoaded
		{
			get { return this.isLoadedAssetBundle; }
			protected set { this.isLoadedAssetBundle = value; }
		}

		/// <summary>
		/// Format strings handed to ShareUtils.ToTimeString by timeLeftCoroutine. Their
		/// placeholders 0 to 2 are filled by that method.
		/// </summary>
		private string[] TIME_FORMATS = {
			"{0}日と{1:d2}:{2:d2}",	//24時間以上
			"{1:d2}:{2:d2}",		//切り捨て
			"00:{2:d2}",			//切り捨て
			"00:01"					//切り捨て以下
		};

		public Raid raid
		{
			get { return this.m_raid; }
		}

		protected UIAtlas rankingIconAtlas
		{
			get { return this.m_atlasWave; }
		}

		/// <summary>
		/// counter が非 null であることを保証する
		/// </summary>
		public IRaidCounter raidCounter
		{
			get {
				// The counter prefab is instantiated under m_counterRoot on first access, so
				// callers after the first get the same instance.
				if (this.counter == null)
				{
					this.setupCounter();
				}
				return this.counter;
			}
		}

		/// <summary>
		/// missionState が非 null であることを保証する
		/// </summary>
		public RaidMissionState raidMissionState
		{
			get {
				if (this.missionState == null)
				{
					this.setupMissionState();
				}
				return this.missionState;
			}
		}

		public UIProgressBar raidProgressBar
		{
			get {
				if (this.progressBar == null)
				{
					// Looked up once among the children with Root.FindComponentInChildren and then
					// cached.
					this.progressBar = Root.FindComponentInChildren<UIProgressBar>(this.transform);
				}
				return this.progressBar;
			}
		}

		protected Transform title
		{
			get { return this.m_title; }
		}

		protected UISprite titleAttackingSprite
		{
			get { return this.m_titleAttackingSprite; }
		}

		protected UISprite titleBackSprite
		{
			get { return this.m_titleBackSprite; }
		}

		protected UILabel userTotalLabel
		{
			get { return this.m_userTotalValueLabel; }
		}

		protected UILabel firstValueLabel
		{
			// Returns m_userInfo_RankValue, the same label that setUserFirstValue writes.
			get { return this.m_userInfo_RankValue; }
		}

		/// <summary>
		/// 初回に受け取ったレイド情報で表示を初期化する。
		/// 内部で setupCounter を呼び出す。
		/// </summary>
		public void show(Share.RaidInfoData data)
		{
			// Runs before data is set so the counter exists for refresh and stopCounter below.
			// Repeated calls reuse the existing counter.
			this.setupCounter();
			this.data = data;

			// アセットバンドルを読み込む
			if (!this.isLoaded)
			{
				// Loading runs as a separate coroutine, and the display below does not wait for
				// it.
				base.StartCoroutine(this.loadAssetBundle());
			}

			// Starting the bar full makes the stopCounter tween run from 1 down to the current
			// HpRatio.
			this.raidProgressBar.value = 1f;
			// Passing fromZero false leaves the counter and bar alone here so stopCounter can
			// animate them.
			this.refresh(data, false);

			// カウンターを止める
			this.stopCounter();

			// 残り時間の更新
			base.StartCoroutine(this.timeLeftCoroutine());
		}

		/// <summary>
		/// レイドの進捗状況を表示する
		/// </summary>
		public virtual void refresh(Share.RaidInfoData nextData, bool fromZero = true)
		{
			this.data = nextData;

			// タイトル (Wave)
			if (1 < nextData.Gauge && nextData.Gauge <= 9)
			{
				this.m_titleBackSprite.gameObject.SetActive(true);
				this.m_titleBackSprite.spriteName = "Wave" + nextData.Gauge;
			}
			else
			{
				// 範囲外ではウェーブ番号を表示しない
				this.m_titleBackSprite.gameObject.SetActive(false);
			}

			// 討伐完了・撃退アニメーション
			iTween.StopByName(this.gameObject, "missionComplete");
			// The missionComplete tween is stopped just before this so it cannot overwrite the
			// value set below. 0.5 is the end value of missionCompleteAnim's tween and 1 is its
			// start.
			if (nextData.Status == RAID_STATUS.DEFEATED && !nextData.isRecovered)
			{
				this.raidMissionState.CurrentState = RaidMissionState.missionState.COMPLETE;
				this.missionCompleteTweenUpdate(0.5f); // 初期化
			}
			else if (nextData.Status == RAID_STATUS.FAILED)
			{
				this.raidMissionState.CurrentState = RaidMissionState.missionState.CONFRONT;
				this.missionCompleteTweenUpdate(0.5f); // 初期化
			}
			else
			{
				this.raidMissionState.CurrentState = RaidMissionState.missionState.DEFAULT;
				this.missionCompleteTweenUpdate(1f); // 初期化
			}
			// Runs after the mission state is set, so derived classes see the new state and the
			// new data.
			this.updateClearValue();

			#region 現在の状態

			this.m_timeLabel.text = nextData.raidTimeText;

			// 残り時間の表示条件
			this.refreshTimeLeftVisible();

			#endregion // 現在の状態

			this.setUserTotalValue(nextData.userTotal);

			// 1位撃破タイムは値がある時だけ表示
			m_userFirstValueLabel.gameObject.SetActive(0L < nextData.fastTime);

			// Formatted with #,###0, so 1234567 shows 1,234,567 and 0 shows 0.
			this.m_missionLabel.text = nextData.fastTime.ToString("#,###0");

			this.setUserFirstValue(nextData.firstTotal);

			// Colors and positions change now. In play mode the rank text follows 0.1 seconds
			// later.
			setRank(nextData.userRank);

			m_isRankInArea.text = nextData.ranking_reward_flg ? "圏内！" : "圏外";

			// show passes false, so there stopCounter sets or animates the counter and bar instead
			// of this block.
			if (fromZero)
			{
				this.raidCounter.SetNumeratorForce(nextData.Attack);
				this.raidProgressBar.value = nextData.HpRatio;
			}
		}

		/// <summary>
		/// 討伐完了ダイアログを表示する。
		/// </summary>
		public virtual void showDefeatedDialog(Action callback = null)
		{
			GUI_TownB_AlertWindowEx window = SingletonBase<GUI_TownB_AlertWindowEx>.Instance;
			GUI_TownB_AlertBasic content = window.realContents.alertBasicC;
			content.show("討伐完了", this.data.Name, () =>
			{
				if (callback != null) callback();
			});

			window.localZ = 500;
		}

		/// <summary>
		/// 撃退ダイアログを表示する。
		/// </summary>
		public virtual void showComebackDialog(Action callback = null)
		{
			GUI_TownB_AlertBasic content = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			// Uses a fixed boss text when no Guardian is set. The body text is data.Exp.
			string title = this.data.Guardian != null ? this.data.Guardian.guardianName : "ボス";
			content.show(title + "再来", this.data.Exp, () =>
			{
				if (callback != null) callback();
			});
		}

		/// <summary>
		/// 討伐完了・撃退アニメーション
		/// </summary>
		public virtual void missionCompleteAnim() 
		{
			// The state switches first so the badge appears while the tween drives
			// missionCompleteTweenUpdate from 1 to 0.5 over 0.3 seconds. iTween calls that method
			// by name, so renaming it stops the animation.
			this.raidMissionState.CurrentState = RaidMissionState.missionState.COMPLETE_APPEAR;
			iTween.StopByName(this.gameObject, "missionComplete");
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"name", "missionComplete",
				"from", 1f,
				"to", 0.5f,
				"time", 0.3f,
				"onupdate", "missionCompleteTweenUpdate"
			));
		}

		#region UnityMethod

		/// <summary>
		/// raidCounter, missionState が非 null であることを保証する
		/// </summary>
		private void Awake()
		{
			// Both setup methods check for null, so the lazy properties and show never create a
			// second instance.
			this.setupCounter();
			this.setupMissionState();
		}

		/// <summary>
		/// アトラスのテクスチャ参照を外す
		/// </summary>
		protected virtual void OnDestroy()
		{
			// Clears both textures on the material of m_atlasWave, so any sprite still drawing
			// from that atlas loses its texture.
			this.m_atlasWave.spriteMaterial.SetTexture("_MainTex", null);
			this.m_atlasWave.spriteMaterial.SetTexture("_AlphaTex", null);
		}

		#endregion // UnityMethod

		protected virtual void setUserTotalValue(long raidValue)
		{
			// A zero or negative total shows --. Any other value uses grouped digits, so 12345
			// gives 12,345.
			this.userTotalLabel.text = raidValue <= 0L ? "--" : raidValue.ToString("#,###0");
		}

		protected virtual void setUserFirstValue(long firstValue)
		{
			// Uses the same rule as setUserTotalValue but writes to m_userInfo_RankValue.
			this.m_userInfo_RankValue.text = firstValue <= 0L ? "--" : firstValue.ToString("#,###0");
		}

		[SerializableAttribute]
		protected class InfoPosition
		{
			[SerializeField()]
			private float firstValueRootPosition;
			public float firstValueRootLocalPositionY
			{
				get { return firstValueRootPosition; }
			}
			[SerializeField()]
			private float userRankValuePosition;
			public float userRankValueLocalPositionY
			{
				get { return userRankValuePosition; }
			}
		}

		[SerializableAttribute]
		protected class RankMargin
		{
			[SerializeField()]
			private int userRankValueMargin;
			public int userRankValueLocalPositionX
			{
				get { return userRankValueMargin; }
			}
			[SerializeField()]
			private int isRankInAreaMargin;
			public int isRankInAreaLocalPositionX
			{
				get { return isRankInAreaMargin; }
			}
		}

		protected void setRank(int rank)
		{
			Raid.RankFontInfo raidFont = null;
			InfoPosition pos = null;

			// The bands are checked in order. Rank 7, for example, reaches the rank <= 10 branch
			// and gets RankFont_High and middleRankPos. A rank of zero or less shares the font and
			// position of ranks 11 to 100.
			if (rank <= 0) { //データなし
				raidFont = raid.RankFont_Middle;
				pos = lowRankPos;
			}
			else if (rank == 1) {//1位
				raidFont = raid.RankFont_First;
				pos = fastTimePos;
			}
			else if (rank == 2) {
				raidFont = raid.RankFont_Second;
				pos = firstPos;
			}
			else if (rank == 3) {
				raidFont = raid.RankFont_Third;
				pos = highRankPos;
			}
			//上位10位
			else if (rank <= 10) {
				raidFont = raid.RankFont_High;
				pos = middleRankPos;
			} 
			//100位以内
			else if (rank <= 100) {
				raidFont = raid.RankFont_Middle;
				pos = lowRankPos;
			} 
			//圏外
			else {
				raidFont = raid.RankFont_Low;
				pos = noneRankPos;
			}
			//色変更
			this.m_userRankValue.color = raidFont.RankColor;
			this.m_userRankValue.effectColor = raidFont.RankEffectColor;
			this.m_userRankValue.effectStyle = raidFont.RankEffectStyle;
			//位置調整
			Vector3 localPos = this.m_userRankValue.transform.localPosition;
			localPos.y = pos.userRankValueLocalPositionY;
			this.m_userRankValue.transform.localPosition = localPos;
			Vector3 rootLocalPos = m_userInfo_FirstValue_Root.localPosition;
			rootLocalPos.y = pos.firstValueRootLocalPositionY;
			m_userInfo_FirstValue_Root.localPosition = rootLocalPos;
			RankMargin margin = (rank < 101 ? marginRank : marginRaidRank);
			Vector3 labelLocalPos = this.m_userRankValue.transform.localPosition;
			labelLocalPos.x = margin.userRankValueLocalPositionX;
			this.m_userRankValue.transform.localPosition = labelLocalPos;
			m_firstValue_Label.leftAnchor.absolute = margin.isRankInAreaLocalPositionX;
			// The right anchor sits a fixed 34 units right of the left one, so the width stays
			// constant: a left of 20 gives a right of 54.
			m_firstValue_Label.rightAnchor.absolute = margin.isRankInAreaLocalPositionX + (34);
			
			// In play mode the text waits 0.1 seconds through GUI_Wait. Outside play mode it is
			// written at once.
			if (Application.isPlaying)
			{
				//少し待ってから順位を反映する
				SingletonBase<GUI_Wait>.Instance.WaitForSeconds(() =>
				{
					modifyRankLabel(rank);
				}, 0.1f);
			}
			else {
				modifyRankLabel(rank);
			}
		}

		private void modifyRankLabel(long rank)
		{
			//上限以上の順位は縮小表示
			this.m_userRankValue.overflowMethod = UILabel.Overflow.ResizeFreely;
			// The cap is 100000 normally and 1000 when the Raid singleton's isARaidBossMission is
			// true. Ranks at or above the cap switch the label to ShrinkContent, and lower ranks
			// keep ResizeFreely.
			var raidMaxRank = !SingletonBase<Raid>.Instance.isARaidBossMission ?  100000 : 1000;
			if (raidMaxRank <= rank) {
				this.m_userRankValue.text = raidMaxRank.ToString("#,###0");
				this.m_userRankValue.overflowMethod = UILabel.Overflow.ShrinkContent;
			}
			// A rank of zero or less shows --. Others use grouped digits, so 2500 gives 2,500.
			this.m_userRankValue.text = rank <= 0L ? "--" : rank.ToString("#,###0");
		}

		/// <summary>
		/// counter が非 null であることを保証する
		/// </summary>
		protected virtual void setupCounter()
		{
			if (this.counter == null)
			{
				// The component is looked up by the IRaidCounter interface type, so any
				// implementing component on the prefab works.
				this.counter = (Root.InstantiatePrefab(this.m_counterPrefab, this.m_counterRoot)
					.GetComponent(typeof(IRaidCounter))) as IRaidCounter;
			}
		}

		/// <summary>
		/// アセットバンドルを読み込むコルーチン
		/// </summary>
		/// <returns></returns>
		protected abstract IEnumerator loadAssetBundle();

		/// <summary>
		/// 討伐完了・撃退アニメーションの値を反映する
		/// </summary>
		protected abstract void missionCompleteTweenUpdate(float value);

		/// <summary>
		/// 討伐済み / クリア状況に応じて表示を切り替える
		/// </summary>
		protected abstract void updateClearValue();

		/// <summary>
		/// missionState が非 null であることを保証する
		/// </summary>
		public virtual void setupMissionState()
		{
			if (this.missionState == null)
			{
				// Instantiated under m_missionStateRoot only on first need.
				this.missionState = Root.InstantiatePrefab(this.m_missionStatePrefab.gameObject, this.m_missionStateRoot)
					.GetComponent<RaidMissionState>();
			}
		}

		/// <summary>
		/// 残り時間の表示条件。出現中・再来中で開催中の時だけ残り時間を表示する。
		/// </summary>
		private void refreshTimeLeftVisible()
		{
			// && binds APPEARING or COMBACK to isHolding, so APPEARING with isHolding false hides
			// the label.
			bool shouldShowLabel =
				(this.data.Status == RAID_STATUS.APPEARING || this.data.Status == RAID_STATUS.COMBACK)
				&& this.data.isHolding();
			// The parent is toggled, so the label's siblings hide and show along with it.
			this.m_timeLeftLabel.transform.parent.gameObject
				.SetActive(shouldShowLabel);
		}

		/// <summary>
		/// 残り時間の更新コルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator timeLeftCoroutine()
		{
			WaitForSeconds wait = new WaitForSeconds(1f);

			while (true)
			{
				// Recomputed from HoldTime every second, so a refresh with new data changes the
				// countdown on the next tick.
				TimeSpan timeLeft = this.data.HoldTime.ToDateTime() - ShareTime.Now;
				TimeSpan timeClear = TimeSpan.Zero; 
				if (TimeSpan.Zero < timeLeft)
				{
					// One minute is added before formatting, so 59 seconds left is passed as 1
					// minute 59 seconds.
					timeClear = timeLeft.Add(new TimeSpan(0, 1, 0));
					this.m_timeLeftLabel.text = ShareUtils.ToTimeString(timeClear, TIME_FORMATS);
				}
				else
				{
					// At or past the hold time the label shows 00:00.
					this.m_timeLeftLabel.text = "00:00";
				}

				// The loop never exits. Unity ends it only when the GameObject is deactivated or
				// destroyed.
				yield return wait;
			}
		}

		/// <summary>
		/// カウンターを止める。
		/// 1 秒後に強制的に値を設定する。
		/// </summary>
		private void stopCounter()
		{
			// Any running counter tween is stopped first so two tweens never drive the bar at
			// once.
			iTween.StopByName(this.gameObject, "counter");

			// && binds before ||, so this is true when recovered, or when holding and not
			// DEFEATED.
			bool shouldStop = this.data.isRecovered
				|| this.data.isHolding() && this.data.Status != RAID_STATUS.DEFEATED;

			if (shouldStop)
			{
				// Attack is copied now so a later refresh that replaces data cannot change the
				// value Stop receives one second later.
				long damages = this.data.Attack;
				SingletonBase<GUI_Wait>.Instance.WaitForSeconds(() =>
				{
					this.raidCounter.Stop(damages);
				}, 1f);

				// The bar tween lasts the one-second delay plus the counter's stop time, so both
				// finish together. iTween calls updateProgressValueTween by name.
				iTween.ValueTo(this.gameObject, iTween.Hash(
					"name", "counter",
					"from", this.raidProgressBar.value,
					"to", this.data.HpRatio,
					"time", 1f + this.raidCounter.GetTimeToStop(),
					"onupdate", "updateProgressValueTween"
				));
			}
			else {
				// Otherwise the values are set without animation, after the counter's GameObject
				// is active in the hierarchy and two more frames have passed.
				SingletonBase<GUI_Wait>.Instance.WaitForCondition(() =>
				{
					SingletonBase<GUI_Wait>.Instance.WaitForFrame(() =>
					{
						this.raidCounter.SetNumeratorForce(this.data.Attack);
						this.raidProgressBar.value = this.data.HpRatio;
						this.raidProgressBar.ForceUpdate();
					}, 2);
				}, () => ((Component)this.raidCounter).gameObject.activeInHierarchy);
			}
		}

		/// <summary>
		/// Target of the counter tween's onupdate, reached only through iTween's call by name.
		/// </summary>
		private void updateProgressValueTween(float value)
		{
			this.raidProgressBar.value = value;
		}

	}
}
