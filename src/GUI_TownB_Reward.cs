/*
 * Shows the PvP reward screen. showReward fetches ranking data from the server, stores it and
 * opens this content. showing then fills the period, point and next-tier labels and picks one of
 * two tabs. The vsPoint tab shows a ring scroll list of reward tiers, and the updateWidgetsEvt
 * handler fills its rows from RewardInfo.Rewards. The ranking tab shows an HTML notice instead,
 * through a coroutine that waits until prepare has scaled the layout and set m_scaled. The tab
 * state lives in the two ButtonInfo selection sprites, which OnDisable resets so each opening
 * redraws its tab.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gui;

[GUI_TownB_ContentsAttribute("GUI/Contents/Reward")]
public class GUI_TownB_Reward : GUI_TownB_Contents, Gui.IRequirePrepared
{
	#region シリアライズ項目

	[SerializeField] private UISprite _scoreBar		= null;
	[SerializeField] private UIWidget _background		= null;
	[SerializeField] private UISprite _titleBar		= null;
	
	[SerializeField] private ButtonInfo _vsPointButton	= null;
	[SerializeField] private ButtonInfo _rankingButton	= null;

	[SerializeField] private UILabel _periodLabel		= null;
	[SerializeField] private UILabel _perioInfoLabel	= null;

	[SerializeField] private UIWidget _rankingHeader	= null;
	[SerializeField] private UILabel _myPointLabel		= null;
	[SerializeField] private UILabel _toNextPointLabel	= null;

	[SerializeField] private UISprite _rankingLabel			= null;
	[SerializeField] private UILabel _scoreLabel			= null;
	
	[SerializeField] private kgRingScrollView _rewardScrollView	= null;
	[SerializeField] private UIScrollBar _listVScrollBar		= null;

	[SerializeField] private kgHtmlView	 _rankingRewardHtmlView	= null;
	#endregion

	#region メンバ変数

	/// <summary>
	/// Set only by showReward's callback, while showing and the list row handler read it without
	/// null checks, so the content must be opened through showReward.
	/// </summary>
	private Share.PvpRankingInformation	 _pvpRankingInfo = null;

	private RewardType _rewardType;
	
	/// <summary>
	/// The HTML notice is copied here in showing and shown by the ranking tab once the layout is
	/// scaled.
	/// </summary>
	private string m_html = "";

	/// <summary>
	/// Set by prepare after the score bar is scaled; showRankingRewardCoroutine polls it each
	/// frame.
	/// </summary>
	private bool m_scaled = false;

	/// <summary>
	/// showing sets this so the vsPoint tab repositions the list once per showing; the reposition
	/// clears it again.
	/// </summary>
	private bool m_dirty = true;

	private bool m_prepared  = false;

	/// <summary>
	/// 表示開始時のスクロール位置(0で先頭)
	/// </summary>
	private int  m_initOffset;

	private float m_scoreBarOffset;
	#endregion

	#region UI接続用のメンバ変数
	[Serializable]
	private class ButtonInfo
	{
		[SerializeField] private GUI_BasicButtonAnimation _button	= null;
		[SerializeField] private UISprite _selected			= null;

		public GUI_BasicButtonAnimation button
		{
			get{ return _button; }
		}

		/// <summary>
		/// Tab selection is read from the selected sprite's own active flag rather than from a
		/// separate field, so the early returns in showVsPointReward and showRankingReward depend
		/// on OnDisable clearing it.
		/// </summary>
		public bool active
		{
			get{ return _selected.gameObject.activeSelf; }
			set{ _selected.gameObject.SetActive(value); }
		}
	}
	#endregion

	#region Public メソッド (API)
	/// <summary>
	/// GUI報酬の表示
	/// </summary>
	public void showReward(RewardType rankingType)
	{
		// GUIブロックwhileロード中
		SingletonBase<GUI_ServerCommunicate>.Instance.show = true;

		// PVPランキング情報取得
		SharePvp.Instance.GetPvpRankingInfoAsync((pvpRankingInfo, rankingDataList, mypos, pvpErrorCode, ServerErrorCode) => 
		{
			// GUIブロックを解除
			SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			
			// サーバーエラーがだったら処理中断
			if((pvpErrorCode != Share.SERVER_PVP_CODE.PVP_NOT_USER && pvpErrorCode != Share.SERVER_PVP_CODE.OK) || ServerErrorCode != Share.SERVER_CODE.OK)
			{
				// The callback accepts only OK or PVP_NOT_USER as the PvP code and only OK as the
				// server code; anything else aborts with the common error alert. The blocking
				// indicator was already cleared above, so this path does not leave it shown.
				SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.showServerCommonError((int)pvpErrorCode, ServerErrorCode);
				return;
			}

			this._pvpRankingInfo = pvpRankingInfo;

			// In the NORMAL execution state a notice alert is shown and the content is not opened.
			if(this._pvpRankingInfo.TelretiaPvpExecState == Share.PVP_EXEC_STATE.NORMAL)
			{
				// PVP実行状態がNoneの場合
				SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.show("イベント休止期間中です", "イベントが休止期間中のため\n報酬画面は表示出来ません。");
				return;
			}

			// 表示中のコンテンツを変更して表示
			this._rewardType = rankingType;
			// The reward type must be stored before Open, since showing reads it to choose the
			// tab.
			this.controller.Open<GUI_TownB_Reward>();
		});
	} 
	#endregion

	#region GUI_TownB_Contents オーバーライド メソッド
	/// <summary>
	/// コンテンツの配置を調整
	/// </summary>
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel parent_panel)
	{
		// Anchors the score bar to the main frame and the background to the side frame, with both
		// stretching down to the parent panel.
		_scoreBar.leftAnchor.target		= layout.MainFrame;

		_scoreBar.bottomAnchor.target	= parent_panel.transform;
		_scoreBar.topAnchor.target		= layout.MainFrame;
		
		_background.leftAnchor.target	= layout.SideFrame;
		_background.rightAnchor.target	= layout.SideFrame;
		
		_background.bottomAnchor.target	= parent_panel.transform;
		_background.topAnchor.target	= layout.SideFrame;
	}
	#endregion

	#region Gui.IRequirePrepared メンバ
	public bool isCompleted
	{
		get{ return m_prepared; }
		protected set{ m_prepared = value; }
	}

	/// <summary>
	/// Sizes the score bar and list cells to the current layout once; later calls return at once
	/// because isCompleted stays true.
	/// </summary>
	public IEnumerator prepare()
	{
		// 準備済みなら何もしない
		if(this.isCompleted)
		{
			yield break;
		}

		yield return null;	// なぜかここで1Frame待ってやらないとscaleが効かない。
		yield return null;	// maxWidthにscaleを通したサイズが戻るのに一瞬待つ必要があり。

		// Stretch factor for the score bar's x scale: a background width of 1200 over a bar width
		// of 800 gives 1.5.
		int backgroundWidth = this.controller.layout.background.width;
		this.m_scoreBarOffset = (float)backgroundWidth / (float)this._scoreBar.width;
		this._scoreBar.transform.localScale = new Vector3(this.m_scoreBarOffset, 1.0f, 1.0f);
		
		this.m_scaled = true;

		yield return null;	// 一つのソースの中ではこれ以上のスクロールビューの更新は認めていただけない為、処理待ちを入れます。
		
		// The list gets a uniform scale, taken from the panel height divided by the scroll view's
		// WidgetSize.x.
		var panel = this._rewardScrollView.GetComponent<UIPanel>();
		// 縮小率を算出
		var scaleFactorY = panel.height / this._rewardScrollView.WidgetSize.x;
		// サイズを変更
		this._rewardScrollView.TargetScale = new Vector3( scaleFactorY, scaleFactorY, 1.0f );

		// フレーム揃え
		yield return null;
		yield return null;

		// とりあえずパネルのアンカーを削除
		// 自動追従を解除する
		panel.leftAnchor.target		= null;
		panel.rightAnchor.target	= null;
		panel.bottomAnchor.target	= null;
		panel.topAnchor.target		= null;

		// Completion is marked only at the end, so a prepare that stops early runs again in full
		// on the next call.
		this.isCompleted = true;
	}
	#endregion

	#region モノビヘイビアメソッド

	/// <summary>
	/// ウィンドウ初期化
	/// </summary>
	void Awake()
	{
		// Draws the scroll view's panel one above this content's sorting order. Click and row
		// handlers are attached once here, not on each showing.
		this._rewardScrollView.Panel.depth = this.sortingOrder + 1;
		this.observeEvt();
	}
	
	void OnDisable()
	{
		// Clearing both selections lets the next showing's tab call pass its already-active check
		// and redraw.
		this._vsPointButton.active = false;
		this._rankingButton.active = false;
	}
	#endregion

	#region privateメソッド
	private void showRankingRewardButton(bool show = true)
	{
		// Only the ranking tab button is hidden; the title bar's bottom offset moves from -220 to
		// -122 to close the gap it leaves.
		this._rankingButton.button.gameObject.SetActive(show);
		
		_titleBar.bottomAnchor.absolute = show ? -220 : -122;
		_titleBar.UpdateAnchors();
	}

	private void hideRankingRewardButton()
	{
		showRankingRewardButton(false);
	}

	// メンバー変数を参照して画面情報を設定する
	// 表示前にメンバー変数をセットしておくこと
	protected override void showing()
	{
		// The ranking tab button appears only in the RANKING execution state.
		showRankingRewardButton(this._pvpRankingInfo.TelretiaPvpExecState == Share.PVP_EXEC_STATE.RANKING);	// 本戦
		
		this._periodLabel.text = (this._pvpRankingInfo.TelretiaPvpExecState == Share.PVP_EXEC_STATE.RANKING) ?
			"ランキング期間：" : "イベント期間：";
		
		var rankingStart = this._pvpRankingInfo.start;
		var rankingFinalize = this._pvpRankingInfo.EndDate;
		this._perioInfoLabel.text = 
			string.Format( "\u3000{0}\n～{1}", periodString(rankingStart), periodString(rankingFinalize) );
		
		this._myPointLabel.text = this._pvpRankingInfo.TelretiaPvpPoint.ToString( "#,###0" );
		
		Func<Share.PvpRewardData, object> keySelector = a=>a.Rank;
		
		var list = this._pvpRankingInfo.RewardInfo.Rewards;
		// Counts the leading tiers whose Rank is above the player's point and stops at the first
		// tier reached. With ranks 3000, 2000 and 1000 and 1500 points, the offset is 2.
		m_initOffset = 0;
		for( int i = 0; i < list.Length; ++i )
		{
			if( list[i].Rank <= this._pvpRankingInfo.TelretiaPvpPoint )
			{
				break;
			}
			
			++m_initOffset;
		}
		
		// 現在ポイントより大きい中で最小の候補
		var candidate = list
			.OrderBy(keySelector)
			.FirstOrDefault( vsData => (this._pvpRankingInfo.TelretiaPvpPoint < vsData.Rank));
		
		// candidate is the lowest tier above the point after sorting by Rank. In the example above
		// that is 2000, so the label shows 500; when every tier is reached it shows "--".
		if( candidate == null )
		{
			this._toNextPointLabel.text = "--";
		}
		else
		{
			this._toNextPointLabel.text = (candidate.Rank - this._pvpRankingInfo.TelretiaPvpPoint).ToString( "#,###0" );
		}
		
		this.m_html = this._pvpRankingInfo.RewardInfo.rankingRewardAttentionHTML;
		this.m_dirty = true;
		
		
		// ItemCount is set before the tab call, so the vsPoint tab positions a list already sized
		// to the tiers.
		this._rewardScrollView.ItemCount = this._pvpRankingInfo.RewardInfo.Rewards.Length;
		
		switch(this._rewardType)
		{
			case RewardType.vsPoint:
				showVsPointReward();
				break;
			case RewardType.ranking:
				showRankingReward();
				break;
		}
		
		// Zero or negative points show "--" on the score label, while _myPointLabel above always
		// shows the number.
		if(0 < this._pvpRankingInfo.TelretiaPvpPoint)
		{
			this._scoreLabel.text = this._pvpRankingInfo.TelretiaPvpPoint.ToString( "#,###0" );
		}
		else
		{
			this._scoreLabel.text = "--";
		}
	}

	#endregion

	#region 内部メソッド
	void showVsPointReward()
	{
		// If this tab is already selected nothing is redrawn, so clicking the active tab does
		// nothing.
		if(this._vsPointButton.active == true)
		{
			return;
		}
		
		this._vsPointButton.active = true;
		this._rankingButton.active = false;
		
		// 表示/非表示
		
		this._rankingHeader.gameObject.SetActive(true);

		this._rankingLabel.gameObject.SetActive(false);

		this._rewardScrollView.gameObject.SetActive(true);
		this._listVScrollBar.gameObject.SetActive(true);

		this._rankingRewardHtmlView.hide();

		// Scrolls to two rows before the first reached tier, so an offset of 5 passes 3; with
		// fewer than two tiers above, the value passed is zero or negative.
		if( this.m_dirty )
		{
			// 開始位置設定
			this._rewardScrollView.updatePosition(this.m_initOffset - 2);

			this.m_dirty = false;
		}
	}

	void showRankingReward()
	{
		if(this._rankingButton.active == true)
		{
			return;
		}
		
		this._vsPointButton.active = false;
		this._rankingButton.active = true;

		// 先に表示/非表示
		this._rankingHeader.gameObject.SetActive(false);

		this._rankingLabel.gameObject.SetActive(true);
		this._rewardScrollView.gameObject.SetActive(false);
		this._listVScrollBar.gameObject.SetActive(false);

		IEnumerator _iter = null;
		// The lambda captures _iter as a variable, so it sees the iterator assigned here and lets
		// the coroutine stop itself after showing the HTML.
		_iter = showRankingRewardCoroutine( ()=>{this.StopCoroutine( _iter );} );
		
		StartCoroutine( _iter );
	}
	#endregion

	void observeEvt()
	{
		UIEventListener.Get(this._vsPointButton.button.gameObject).onClick += 
		(g) => 
		{
			this.showVsPointReward();
		};

		UIEventListener.Get(this._rankingButton.button.gameObject).onClick += 
		(g) => 
		{
			this.showRankingReward();
		};

		this._rewardScrollView.updateWidgetsEvt += (offset, widgets)=>
		{
			// offset is the first data index the ring view asks for, so row i shows Rewards[offset
			// + i].
			for( int i = 0; i < widgets.Length; ++i )
			{
				var data = this._pvpRankingInfo.RewardInfo.Rewards[ offset + i ];

				var item = widgets[i].GetComponent<GUI_TownB_RewardListView>();
				item.point = data.Rank;

				item.set(data.Rewards);

				// Marks the row as reached when its Rank is at or below the player's point.
				item.active = (data.Rank <= this._pvpRankingInfo.TelretiaPvpPoint);
			}
		};
	}

	IEnumerator showRankingRewardCoroutine(System.Action stopaction)
	{
		// Waits one frame at a time until prepare has set m_scaled, and only then shows the HTML
		// view.
		while( this.m_scaled == false )
		{
			yield return null;
			continue;
		}

		this._rankingRewardHtmlView.show( m_html );
		if( stopaction != null )
		{
			stopaction();
		}
	}

	private string periodString(DateTime date)
	{
		// Formats the month and day unpadded, then the weekday string from ShareUtils in
		// full-width brackets, then the hour unpadded and the minute as two digits, e.g.
		// 3/5（…）9:07.
		return string.Format("{0}/{1}（{2}）{3}:{4:D2}", date.Month, date.Day, ShareUtils.DayObWeekString(date.DayOfWeek), date.Hour, date.Minute);
	}

	/// <summary>
	/// 報酬タイプ
	/// </summary>
	public enum RewardType
	{
		vsPoint,
		ranking
	}
}
