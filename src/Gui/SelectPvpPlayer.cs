/*
 * Lists PvP opponents in a ring scroll view and lets the player sort them and choose one for a
 * battle confirmation. showPvpPlayer fetches opponents from the server. On failure it shows an
 * alert; otherwise it stores the castle level, execution state and players, then opens this
 * content. showing creates the sort control the first time, picks sort options from the execution
 * state and applies the first sort. Closing asks for confirmation and cancels the battle on the
 * server before the close is allowed.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using evrovel.unity;

namespace Gui
{
	[GUI_TownB_Contents( "GUI/Contents/SelectPvpPlayer" ) ]
	public class SelectPvpPlayer : GUI_TownB_Contents
	{
		[SerializeField]
		private GUI_TownB_SortInfo _Sort;
		[SerializeField]
		private UISprite _Anchor;
		[SerializeField]
		private MyInfo _MyInfo;
		[SerializeField]
		private kgRingScrollView _Ring;

		private int _CastleLevel;
		private Share.PvpPlayer[] _PvpPlayers;
		private GUI_TownB_SortInfo _SortInfo;
		private Share.PVP_EXEC_STATE _ExecType;

		/// <summary>
		/// A new array is built on every read. Positions matter because onSortSelected and the sort
		/// control work by index: under REWARD, index 0 is RANK; otherwise index 0 is PVP_RANKING
		/// and index 1 is RANK.
		/// </summary>
		private Share.SORT_TYPE[] sortTypes
		{
			get {
				switch ( _ExecType ) {
				case Share.PVP_EXEC_STATE.REWARD:
					return new Share.SORT_TYPE[] {
						Share.SORT_TYPE.RANK,	// 攻略ポイント
						Share.SORT_TYPE.EARN_POINTS,	// 獲得Point
					};
				default:
					return new Share.SORT_TYPE[] {
						Share.SORT_TYPE.PVP_RANKING,	// 日間
						Share.SORT_TYPE.RANK,	// 攻略ポイント
						Share.SORT_TYPE.EARN_POINTS,	// 獲得Point
					};
				}
			}
		}

		public void showPvpPlayer()
		{
			// 読み込み開始
			SingletonBase<GUI_TownB_SearchWaitWindow>.Instance.Show( true );
			SharePvp.Instance.GetPvpPlayersAsync(
				( castleLevel, players, exec, battleCode, serverCode ) => {
					// The castle level and execution state are stored before the result is
					// checked, so they are overwritten even when the request fails.
					_CastleLevel = castleLevel;
					_ExecType = exec;

					if ( battleCode != Share.SERVER_BATTLE_CODE.OK || serverCode != Share.SERVER_CODE.OK ) {
						SingletonBase<GUI_TownB_SearchWaitWindow>.Instance.Hide();
						var alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
						if ( battleCode == Share.SERVER_BATTLE_CODE.MATCH_PVP_NONE ) {
							// 対戦相手がいません！
							alert.show( "対戦相手が見つかりませんでした", "対戦相手が見つかりませんでした。\nしばらく時間をあけてから再度お試しください。", null );
						}
						else {
							alert.showServerCommonError( ( int )battleCode, serverCode );
						}
						return;
					}

					_MyInfo.set( castleLevel );
					_PvpPlayers = players;

					// コンテンツ起動
					controller.Open<SelectPvpPlayer>();
					// On success the wait window is hidden from the fade's fadeoutEvtAtOnce event,
					// not right after Open is called.
					SingletonBase<GUI_TownB_Fade>.Instance.fadeoutEvtAtOnce += () => {
						SingletonBase<GUI_TownB_SearchWaitWindow>.Instance.Hide() ;
					};
				}
			);
		}

		/// <summary>
		/// Always returns true at once and reports the decision later through doClose. It passes
		/// true only after the server cancel succeeds, and false when the cancel fails or the
		/// player chooses to continue.
		/// </summary>
		public override bool checkCloseAsync( Action<bool> doClose )
		{
			Action<bool> act = doClose;
			var alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic;
			alert.COLOR_MESSAGE = Color.white;
			var builder = new StringBuilder();
			// The brown color tag wraps the two question lines and is closed by "[-]"; the medal
			// warning line that follows is red.
			builder.Append( Utils.UILabelColorText( new Color32( 80, 64, 31, 255 ) ) );
			builder.AppendLine( "対戦をやめて戻ります。" );
			builder.AppendLine( "本当によろしいですか？" );
			builder.AppendLine( "[-]" );
			builder.Append( "[FF0000]消費したVSメダルは戻ってきません。[-]" );
			alert.TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.red;
			alert.TYPE_LEFTBUTTON = GUIEnum.ButtonColor.yellow;
			// With automatic closing off, the dialog stays visible during the cancel request, so
			// every path below hides it explicitly.
			alert.IsCloseWhenButtonDown = false;
			alert.show( "対戦終了の確認", builder.ToString(), "対戦をやめる", "対戦を続ける",
				() => {
					SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
					SharePvp.Instance.CancelPvpBattleAsync(
						( battleCode, serverCode ) => {
							SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
							if ( battleCode != Share.SERVER_BATTLE_CODE.OK ||	serverCode != Share.SERVER_CODE.OK ) {
								act.Invoke( false );
								alert.hide();
								var info = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
								info.showServerCommonError( ( int )battleCode, serverCode );
								return;
							}

							act.Invoke( true );
							// After a successful cancel the dialog is hidden at the next fade-out
							// rather than at once.
							SingletonBase<GUI_TownB_Fade>.Instance.fadeoutEvtAtOnce += () => {
								alert.hide();
							};
						}
					);
				},
				() => {
					act.Invoke( false );
					alert.hide();
				}
			);
			return true;
		}

		public override void setupLayout( GUI_TownB_ContentsLayout layout, UIPanel parent )
		{
			// All four sides are anchored to the parent panel so the content stretches with it.
			_Anchor.leftAnchor.target	= parent.transform;
			_Anchor.rightAnchor.target	= parent.transform;
			_Anchor.bottomAnchor.target	= parent.transform;
			_Anchor.topAnchor.target		= parent.transform;
		}

		void Awake()
		{
			// The ring's panel is drawn one depth above this content's sorting order.
			_Ring.Panel.depth = sortingOrder + 1;
			observeEvt();
		}

		protected override void showing()
		{
			// setupSortInfo returns true only when it has just created the sort control, so
			// onSortSelected is subscribed once rather than on every showing.
			if ( setupSortInfo() ) {
				_SortInfo.onSelected += onSortSelected;
			}
			_SortInfo.setSortTypes( sortTypes );
			// RANKING and REWARD show the sort control with label 0. Any other state hides it,
			// though a sort is still applied below.
			if ( _ExecType == Share.PVP_EXEC_STATE.RANKING ) {
				_SortInfo.gameObject.SetActive( true );
				_SortInfo.setOpenLabel( 0 );
			}
			else if ( _ExecType == Share.PVP_EXEC_STATE.REWARD ) {
				_SortInfo.gameObject.SetActive( true );
				_SortInfo.setOpenLabel( 0 );
			}
			else {
				_SortInfo.gameObject.SetActive( false );
			}
			// _PvpPlayers must already hold the list stored by showPvpPlayer's success path.
			_Ring.ItemCount = _PvpPlayers.Length;
			_Ring.updatePosition( 0.0f );

			// RANKING starts on index 0 (PVP_RANKING). Every other state starts on index 1, which
			// is EARN_POINTS under REWARD and RANK otherwise.
			int sortTarget = ( _ExecType == Share.PVP_EXEC_STATE.RANKING ) ? 0 : 1;
			onSortSelected( sortTarget );

			// チュートリアル
			SingletonBase<GUI_TownB_Proxy>.Instance.notifyShowSelectPvpPlayerEvt();
		}

		/// <summary>
		/// Pairs a key selector with the isOrder flag that ShareUtils.OrderInfo receives.
		/// PVP_RANKING and PVP_USER_ID pass false, EARN_POINTS and RANK pass true, and any other
		/// type yields a null selector.
		/// </summary>
		private ShareUtils.OrderInfo<Share.PvpPlayer> orderInfo( Share.SORT_TYPE type )
		{
			Func<Share.PvpPlayer, object> func = null;
			bool isOrder = true;

			switch ( type ) {
			case Share.SORT_TYPE.PVP_RANKING:
				// Non-positive rankings map to int.MaxValue, so all unranked players share a key
				// larger than any real rank.
				func = (p) => { return ( 0 < p.rankingInPeriod ) ? p.rankingInPeriod : int.MaxValue; };
				isOrder = false;
				break;
			case Share.SORT_TYPE.EARN_POINTS:
				func = (p) => { return p.reward ; };
				break;
			case Share.SORT_TYPE.RANK:
				func = (p) => { return p.power; };
				break;
			case Share.SORT_TYPE.PVP_USER_ID:
				func = (p) => { return p.userId; };
				isOrder = false;
				break;
			}

			return new ShareUtils.OrderInfo<Share.PvpPlayer>( func, isOrder );
		}

		private void onSortSelected( int index )
		{
			// 処理簡易化のためUserIDで確定ソート
			var list = sortTypes.ToList();
			// The chosen key moves to the front, and the other keys keep their original order. In
			// the default list, index 2 gives EARN_POINTS, PVP_RANKING, RANK, then PVP_USER_ID.
			var top	= list[ index ];
			list.RemoveAt( index );
			list.Insert( 0, top );
			list.Add( Share.SORT_TYPE.PVP_USER_ID );

			var selector	= list.Select( (s) => orderInfo( s ) ).ToArray();
			_PvpPlayers		= ShareUtils.OrdersBy( _PvpPlayers, selector ).ToArray();
			// Asks the ring view to redraw its visible widgets from the reordered array.
			_Ring.notifyUpdate();
		}

		private void observeEvt()
		{
			// index is the data position of the first widget, so widget i shows _PvpPlayers[index
			// + i].
			_Ring.updateWidgetsEvt += (index, widgets) => {
				for ( int i = 0; i < widgets.Length; i++ ) {
					var pvpView = widgets[ i ].GetComponent<PvpPlayerView>();
					updateView( pvpView, _PvpPlayers[ index + i ] );
				}
			};
		}

		private void updateView( PvpPlayerView view, Share.PvpPlayer pvpInfo )
		{
			view.set( pvpInfo,
				() => {
					// Selecting a player opens the battle confirmation with the castle level
					// stored by showPvpPlayer.
					var window = controller.getContents<ConfirmPvp>();
					window.show( _CastleLevel, pvpInfo );
				}
			);
		}

		private bool setupSortInfo()
		{
			// If a sort control already exists among the children, the method returns false and
			// leaves _SortInfo as it was.
			var exists = Root.FindComponentInChildren<GUI_TownB_SortInfo>( transform );
			if ( exists != null ) {
				return false;
			}

			var go	= NGUITools.AddChild( _Anchor.gameObject, _Sort.gameObject );
			go.gameObject.SetActive( true );
			_SortInfo = go.GetComponent<GUI_TownB_SortInfo>();
			_SortInfo.sortButton.transform.localPosition = new Vector3( 165.0f, -105.0f, 0.0f );

			UIWidget widget	= go.GetComponent<UIWidget>();
			Transform parent = _Anchor.transform;
			// The left and right edges sit 134 and 418 units from the anchor's left edge, a width
			// of 284. The bottom and top sit -35 and 18 from its top edge, a height of 53.
			widget.leftAnchor.Set( parent, 0.0f, 134.0f );
			widget.rightAnchor.Set( parent, 0.0f, 418.0f );
			widget.bottomAnchor.Set( parent, 1.0f, -35.0f );
			widget.topAnchor.Set( parent, 1.0f, 18.0f );

			return true;
		}

		[Serializable]
		private class MyInfo
		{
			[SerializeField]
			private UILabel _Level;
			[SerializeField]
			private UILabel _Ranking;

			public void set( int ranking )
			{
				_Level.text = ShareFactoryDB.Instance.GetCastleData().level.ToString();
				// Uses the same formatting as PvpSortieParty's MyInfo: 1234 shows as "1,234位", and
				// zero or below shows "--".
				if ( 0 < ranking )
					_Ranking.text = string.Format( "{0:#,###}位", ranking );
				else
					_Ranking.text = "--";
			}
		}
	}
}
