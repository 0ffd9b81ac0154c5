/*
 * Lets the player confirm a party for one exploration spot and then starts the exploration. Show
 * stores the spot and helper troops and fills the info panel. Awake routes the accept and edit
 * buttons of both party slots to this class. Accepting checks for a leader and for the spot's
 * requirements, offers to spend friend points, and then sends the async start request. Show must
 * run before accept, because exploreSpot, exploreListData and helperTroopsData are only set there.
 */
using System;
using UnityEngine;

namespace Gui {
	[PrefabPath("GUI/Explore/ExplorePartySelect")]
	public class ExplorePartySelectConfirm : ExplorePartySelect {
		[SerializeField]
		private GameObject m_goDummy;
		[SerializeField]
		GameObject m_friendHelpWindow;

		[SerializeField]
		private ExploreInfo exploreInfo;

		/// <summary>
		/// Created on first access by adding the m_friendHelpWindow prefab as a child of this
		/// object. Later reads reuse the same instance.
		/// </summary>
		ExploreSocialHelpWindow m_exploreSocialHelpWindow;
		ExploreSocialHelpWindow exploreSocialHelpWindow {
			get {
				if (m_exploreSocialHelpWindow == null) {
					var obj = NGUITools.AddChild(gameObject, m_friendHelpWindow);
					m_exploreSocialHelpWindow = obj.GetComponent<ExploreSocialHelpWindow>();
				}
				return m_exploreSocialHelpWindow;
			}
		}

		Share.ExploreListData exploreListData;

		public System.Action onClickNextPartyButton;

		Share.ExploreListData exploreSpot;
		Share.ExploreHelperTroopsData[] helperTroopsData;

		int requireFriendPoint;

		protected override void Awake() {
			// Set before base.Awake runs, so anything base.Awake does with exploreParty sees the
			// dummy object.
			exploreParty = m_goDummy;
			base.Awake();
			partySlotFront.GetComponent<ExplorePartyConfirm>().OnClickAccept = OnClickAcceptButton;
			partySlotSide.GetComponent<ExplorePartyConfirm>().OnClickAccept = OnClickAcceptButton;
			partySlotFront.GetComponent<ExplorePartyConfirm>().OnClickEdit = OnClickEditButton;
			partySlotSide.GetComponent<ExplorePartyConfirm>().OnClickEdit = OnClickEditButton;
		}

		public void Show(Share.ExploreListData data, Share.ExploreHelperTroopsData[] helperData) {
			exploreSpot = data;
			helperTroopsData = helperData;
			Show(-1, data, onClickCancelButton, false);
			SetExploreSpot(data);
		}

		void SetExploreSpot(Share.ExploreListData data) {
			exploreListData = data;
			exploreInfo.Set(data);
		}

		protected override void SetPartyData(int partyNumber) {
			base.SetPartyData(partyNumber);
			ExplorePartyConfirm partyConfirm = partySlotFront.GetComponent<ExplorePartyConfirm>();

			var exploreId = exploreSpot.spotId;
			var serchPoint = exploreSpot.spotId;
			// Only the front slot gets these values. The spot id is passed as both the explore id
			// and the search point.
			partyConfirm.Sustenance = ShareExploreDB.Instance.CalcSuccessRate(exploreId, serchPoint, partyNumber, 0, false, false, 0);
			partyConfirm.Resileince = (int)exploreSpot.helpPoint;
			partyConfirm.ChieftainEnable = exploreSpot.exploreType == Share.EXPLORE_TYPE.SECRET;
		}

		void OnClickAcceptButton() {
			var party = ShareExploreDB.Instance.GetPartyByIndex(currentIndex);
			var troops = party.GetTroopsData(0);
			// An empty troop at index 0 means the party has no leader, so an alert is shown and
			// nothing else happens.
			if (troops == null) {
				var title = "リーダー未設定";
				var text = "リーダーが設定されていません。";
				GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC.show(title, text, null);
				return;
			}

			var isCanExplore = ShareExploreDB.Instance.CheckRequirement(exploreSpot, currentIndex);
			if (!isCanExplore) {
				var title = "条件不足";
				var text = "探索を行うための\n条件が不足しています。";
				GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC.show(title, text, null);
				return;
			}

			// The first callback is used when the player has enough points, and either answer
			// leads to the final confirmation with that choice. User actions are turned off here
			// and turned back on by ShowFinalConfirmExplore after a 10-frame wait. The second
			// callback starts without points on yes and does nothing on no.
			ShowUseFriendPoint(isUse => {
				GUI_UserActionEventSetting.SetUseAction(false);
				GUI_Wait.Instance.WaitForFrame(() =>
				{
					ShowFinalConfirmExplore(isUse);
				}, 10
				);

			}, isUse => {
				if (isUse) {
					ConfirmedExplore(false);
				}
			});
		}

		void OnClickEditButton() {
			gameObject.SetActive(false);

			Explore.instance.ShowExplorePartySelect(currentIndex, exploreSpot, () => {
				gameObject.SetActive(true);
				SetPartyData(currentIndex);
			});
		}

		public override void OnClickCancelButton() {
			gameObject.SetActive(false);

			if (onClickCancelButton != null) {
				onClickCancelButton();
			}
		}

		void ConfirmedExplore(bool isUseFriendPoint) {
			Action startExplore = () => {
				GUI_ServerCommunicate.Instance.show = true;
				ShareExploreDB.Instance.StartExploreAsync(exploreSpot, exploreSpot.spotId, currentIndex, isUseFriendPoint, helperTroopsData, (timestamp, errcode, srvcode) => {
					GUI_ServerCommunicate.Instance.show = false;
					// For this code the window hides and shows an alert, and closing the alert
					// continues with onClickNextPartyButton.
					if (errcode == Share.SERVER_EXPLORE_CODE.START_EVENT_FINISHED) {
						gameObject.SetActive(false);
						GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC.show("イベント期間外です", "この秘境はイベント期間が終了しています。", onClickNextPartyButton);
						return;
					}

					// The window hides and the animation plays only when both codes are zero. Any
					// other result leaves the window open with no message.
					if (errcode == 0 && srvcode == 0) {
						gameObject.SetActive(false);
						Explore.instance.PlayExplroeAnimation(onClickNextPartyButton);
					}
				});
			};
			startExplore.Invoke();
		}

		void ShowUseFriendPoint(Action<bool> onUse, Action<bool> onNotUse) {
			var successRate = ShareExploreDB.Instance.GetBaseRateByFriendPoint(exploreListData.exploreType == Share.EXPLORE_TYPE.SECRET);
			requireFriendPoint = ShareExploreDB.Instance.GetRequireFriendPointByDifficulty(exploreListData.resistDifficulty);

			var have = SharePlayerDB.Instance.GetPlayerData().FriendPoint;
			// For example, holding 30 points with 50 required makes this false. The buttons then
			// read start and quit instead of use and don't use, and the alert window is enlarged
			// further down.
			bool possessFp = have >= requireFriendPoint;
			var title = "フレンドポイント消費確認";
			
			// The message uses NGUI colour tags, and each tag is closed by [-].
			var message = "[50401F]";
			message += "フレンドポイントを使用して\n成功率を[1077C6]"+ successRate + "％[-]上昇させますか？\n\n消費フレンドポイント　[1077C6]" + requireFriendPoint + "[-]\n";
			message += "所持フレンドポイント　";
			message += possessFp ? "[1077C6]" + have + "[-]" : have.ToString();
			if (!possessFp) {
				message += "\n\n[50401F]フレンドポイントが足りません。[-]\n[1077C6]フレンドを作ってポイントをゲット！[-]";
			}
			message += "[-]";

			GUI_TownB_AlertWindowEx.Instance.enableInput = false;
			GUI_TownB_AlertWindowEx.Instance.isActiveBackButton = false;

			var confirm = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;
			confirm.yesButtonColor = Color.white;

			var yesMessage = possessFp ? "使用する" : "探索開始";
			var noMessage = possessFp ? "使用しない" : "やめる";

			Action<bool> onClickAction = possessFp ? onUse : onNotUse;
			confirm.show(title, message, yesMessage, noMessage, () => onClickAction(true), () => onClickAction(false));

			if (!possessFp) {
				// The larger size makes room for the extra shortage lines, and the buttons move
				// down 80 units.
				GUI_TownB_AlertWindowEx.Instance.setSize(720,620);
				confirm.setTranslateButtonPositionY(-80);
			}
		}

		void ShowFinalConfirmExplore(bool isUse) {
			GUI_UserActionEventSetting.SetUseAction(true);
			var title = "最終確認";

			var text = "[50401F]本当に探索を開始してよろしいですか？\n\n";
			// requireFriendPoint holds the value set by the most recent ShowUseFriendPoint call.
			var mes2 = isUse ? "[1077C6]" + requireFriendPoint.ToString() + "[-]" : "なし";
			text += "消費フレンドポイント　" + mes2;
			text += "[-]";

			var simpleConfirm = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;
			simpleConfirm.yesButtonColor = Color.white;

			simpleConfirm.show(title, text, "探索開始", "やめる", () =>
			{
				ConfirmedExplore(isUse);
			}, null);
		}

		/// <summary>
		/// The override is left empty, so tapping a unit in this confirm view has no effect.
		/// </summary>
		protected override void OnClickUnitSimpleView(GUI_TownB_SimpleView unit, int index) {
			// 何もしない
		}
	}
}
