/*
 * Fetches the player's messages from the server, shows them in a recycling scroll list, and
 * handles reading, deleting and bulk receiving of their attachments. showInbox fills messageList
 * before it asks the controller to open this screen, because Start, OnEnable and refresh all read
 * that list. The list callbacks, refresh, readMsg and deleteMsgAsync share messageList, and the
 * bulk-receive handler replaces it. readMsg, which the message body also calls, collects
 * first-opened message IDs in checkReadMessageIds. checkCloseAsync reports those IDs to the server
 * before the screen may close.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Share;

/// <summary>インボックス画面</summary>
[GUI_TownB_ContentsAttribute("GUI/Contents/InBox")]
public class GUI_TownB_Inbox : GUI_TownB_Contents
{
	#region public
	/// <summary>リスト表示メッセージ数</summary>
	private const int LIST_MESSAGE_NUM = 99;

	/// <summary>メッセージが無い時の画像</summary>
	[SerializeField]
	private UISprite noneSprite;
	/// <summary>メッセージリスト</summary>
	[SerializeField]
	private kgRingScrollView ringScroll;
	/// <summary>メッセージ本文</summary>
	[SerializeField]
	private GUI_TownB_MsgBody messageBody;
	/// <summary>[全て受け取る]ボタン</summary>
	[SerializeField]
	private UIButton getAllItemBtn;
	/// <summary>[確認済メッセージを削除]ボタン</summary>
	[SerializeField]
	private UIButton deleteMessageBtn;
	/// <summary>メッセージが無い時のテキスト</summary>
	[SerializeField]
	private UILabel noneLabel;
	/// <summary>表示中のメッセージ</summary>
	private List<MessageData> messageList;
	/// <summary>開封したメッセージのID</summary>
	private List<int> checkReadMessageIds;
	/// <summary>最初のOnEnableを飛ばすか</summary>
	private bool firstLoadSkip = true;

	/// <summary>インボックスの表示</summary>
	public void showInbox()
	{
		// The communication indicator stays up until the server replies, and the callback hides it
		// whatever the result.
		GUI_ServerCommunicate.Instance.show = true;

		// サーバーからメッセージデータの取得
		ShareMessageBox.getInstance.GetMessageAsync((MessageData[] result, SERVER_CODE code) => {

			GUI_ServerCommunicate.Instance.show = false;
			
			// On failure only the error is shown; the screen is not opened and messageList keeps
			// its previous contents.
			if (code != SERVER_CODE.SUCCESS)
			{
				GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
				alert.showServerCommonError(0, code, null);
				return;
			}
			
			// The server array is copied into a new list, so later removals change only this list.
			this.messageList = new List<MessageData>(result);
			// 画面表示
			this.controller.Open<GUI_TownB_Inbox>();

		});
	}
	#endregion
	#region MonoBehaviour
	/// <summary>
	/// Creates the read-ID list and sets the list panel one above this content's sortingOrder and
	/// the body panel two above, so an opened message draws over the list.
	/// </summary>
	private void Awake()
	{
		// 変数の生成//
		this.checkReadMessageIds = new List<int>();
		
		// bodyのパネルDepth//
		this.ringScroll.GetComponent<UIPanel>().depth = this.sortingOrder + 1;
		// msgBodyのパネルDepth//
		this.messageBody.GetComponent<UIPanel>().depth = this.sortingOrder + 2;
		
		// イベント登録//
		this.observeEvt();
	}
	private void Start()
	{
		_side.storeInfo.show(true);
		this.refresh(true);
	}
	private void OnEnable()
	{
		//両方OnEnableで呼んでいるとダブるので最初のOnEnableは飛ばす//
		if(this.firstLoadSkip) {
			this.firstLoadSkip = false;
			return;
		}
		
		// Later re-enables show the store info again and redraw the list with the scroll reset to
		// the top.
		_side.storeInfo.show(true);
		this.refresh(true);
	}
	/// <summary>
	/// Hides the store info that Start and OnEnable showed.
	/// </summary>
	private void OnDisable() {
		_side.storeInfo.hide();
	}
	#endregion
	#region GUI.CommonWindow.Contents
	/// <summary>閉じられようとした時に呼ばれる</summary>
	public override bool checkCloseAsync(Action<bool> callback)
	{
		var callback_buff = callback;

		// Returning false lets the window close at once. Returning true tells the caller to wait
		// for the callback, which gets true when the server accepted the IDs and false after an
		// error.
		if(this.checkReadMessageIds.Count == 0) {
			// 開いてはなかったのでそのまま終了//
			return(false);
		}

		GUI_ServerCommunicate.Instance.show = true;

		// サーバに開封済みのメッセージを通知//
		ShareMessageBox.getInstance.SetMessageReadAsync (this.checkReadMessageIds,(SERVER_CODE code) => {
				
			GUI_ServerCommunicate.Instance.show = false;

			if (code != SERVER_CODE.SUCCESS) {
				GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
				alert.showServerCommonError(0,code,null);
				callback_buff(false);
				return;
			}
			
			callback_buff(true);
			return;
		});
		
		// 終了せず非同期処理を待つ//
		return(true);
	}
	#endregion

	#region changeWindow
	/// <summary>メッセージを開く</summary>
	public void readMsg(int id)
	{
		// Looks the message up by ID; an ID not in messageList does nothing.
		int _id = id;

		var newdata = this.messageList.FirstOrDefault((g) => {
			return g.messageId == _id;
		});
		
		if(newdata == null)
			return;
		
		var is_first_read = false;

		// Only a message that still has the new icon and is not yet open counts as a first read,
		// so repeated calls add the ID once. For example, a fresh message is recorded on the first
		// call; on the second call IsOpen is already true and nothing is added.
		if (newdata.showNewIcon_flag && !newdata.IsOpen) {
			// まだ開けてもいないメールを　未開封メールとする//
			is_first_read = true;
		}
		
		// メールを開ける//
		newdata.IsOpen = true;
		// サムネイルのなかに表示されているNewアイコンを消す//
		newdata.IsRead = true;

		if (is_first_read) {
			// 開封リストに記録する//
			this.checkReadMessageIds.Add(_id);
		}

		// 見た目情報更新//
		this.refresh (false);
	}
	/// <summary>メッセージを削除する</summary>
	public void deleteMsgAsync(int[] id, Action callback = null)
	{
		// Sends the IDs to the server. On success each ID found in messageList is removed from it
		// and from checkReadMessageIds, so closing will not report a deleted message; IDs not in
		// the list are skipped.
		var ids = id;
		var callback_buff = callback;

		GUI_ServerCommunicate.Instance.show = true;

		ShareMessageBox.getInstance.DeleteMessageAsync(ids, (SERVER_CODE code) =>
		{   
			GUI_ServerCommunicate.Instance.show = false;

			if (code != SERVER_CODE.SUCCESS)
			{
				// On failure the lists stay unchanged and the callback is not invoked, so the
				// caller's follow-up step does not run.
				ShareAction.getInstance.GameAction(ACTION.TAP);
				GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
				alert.showServerCommonError(0, code);
			}
			else{
				foreach(var emid in ids) {
					int _id = emid;
					
					var delmsg = this.messageList.FirstOrDefault((g) => {
						return g.messageId == _id;
					});
					
					if(delmsg == null)
						continue;

					this.checkReadMessageIds.Remove(delmsg.messageId);
					this.messageList.Remove(delmsg);
				}

				// The callback runs after the removal and before the list is redrawn with the
				// scroll reset to the top.
				if(callback_buff != null) {
					callback_buff();
				}

				ShareAction.getInstance.GameAction(ACTION.REMOVE);
				this.refresh(true);
			}
		});
	}
	#endregion

	#region privateメソット
	/// <summary>イベント情報の登録</summary>
	private void observeEvt()
	{
		// リストの表示状況が変わったとき//
		this.ringScroll.updateWidgetsEvt += (int top, UIWidget[] widgets) =>
		{
			// The scroll view reports the index of its first visible row and its widgets; widget i
			// shows messageList[top + i]. With top 5 and three widgets, messages 5, 6 and 7 are
			// drawn.
			for(int i = 0;i < widgets.Length;i++)
			{
				UIWidget widget = widgets[i];
				int index = i + top;
				
				GUI_TownB_MsgItem item = widget.GetComponentInChildren<GUI_TownB_MsgItem>();
				item.set(messageList[index]);
			}
		};
		
		// リストをクリックした//
		this.ringScroll.onClickEvt += (int index, UIWidget widget) =>
		{
			// Clicking a row opens that message in the body panel drawn above the list.
			ShareAction.getInstance.GameAction(ACTION.SELECT);
			this.messageBody.show(messageList[index]);
		};
		
		// [全て受け取る]ボタンを押したら//
		UIEventListener.Get(this.getAllItemBtn.gameObject).onClick += this.onGetAllItemData;
		
		// [確認済メッセージを削除]ボタンを押したら//
		UIEventListener.Get(this.deleteMessageBtn.gameObject).onClick += this.onDeleteAlreadyReadMsg;
	}
	/// <summary>見た目の更新</summary>
	private void refresh(bool updateScrollbarPos = true)
	{
		// An empty list shows the placeholder sprite and label instead of rows.
		var isNothing = (messageList.Count <= 0);
		
		// 0件だったら、リストの無いNoText画像を貼る //
		this.noneSprite.gameObject.SetActive ((isNothing == true));
		this.noneLabel.gameObject.SetActive ((isNothing == true));
		
		// The store info shows the count against LIST_MESSAGE_NUM, for example 12 of 99.
		var messageCnt = messageList.Count;
		// 受信数の更新//
		_side.storeInfo.set("受信数", messageCnt ,GUI_TownB_Inbox.LIST_MESSAGE_NUM);
		
		// メッセージリストの件数を設定//
		this.ringScroll.ItemCount = this.messageList.Count;

		// ItemCount is set first, so the position reset works on the new row count.
		if(true == updateScrollbarPos) {
			this.ringScroll.updatePosition(0);
		}

		// With no messages there are no rows to fill.
		if(isNothing == true) {
			return;
		}

		// 表示リストを取得//
		int head = 0;
		UISprite[] widget  = null;
		// Gets the index of the first visible row and the live widgets; rows are mapped the same
		// way as in the update event.
		ringScroll.getAvailableWidget(out head,out widget);
		for(int i = 0;i < widget.Length;i++)
		{
			UISprite obje = widget[i];
			int index = i + head;
			
			GUI_TownB_MsgItem item = obje.GetComponentInChildren<GUI_TownB_MsgItem>();
			item.set(messageList[index]);
		}
	}
	/// <summary>[全て受け取る]ボタンを押したら、条件に合うアイテムを全て受け取る</summary>
	private void onGetAllItemData(GameObject sender)
	{
		GUI_ServerCommunicate.Instance.show = true;
		
		// Sends the whole list. The reply gives a status, the received items and a message array
		// that becomes the new list once the item window is closed.
		ShareMessageBox.getInstance.GetAllMessageAppendDataAsync(this.messageList.ToArray(), (AllMessageAppendDataInformation dataInfo, MessageData[] OKMsgs, SERVER_CASTLE_CODE serverCode, SERVER_CODE code) =>
		{
			GUI_ServerCommunicate.Instance.show = false;
			
			GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;       
			
			// Either failed code shows the common error and leaves the list unchanged.
			if (serverCode != SERVER_CASTLE_CODE.SUCCESS || code != SERVER_CODE.SUCCESS)
			{
				alert.showServerCommonError((int)serverCode, code);
				return;
			}
			
			if (dataInfo.Status == GET_ALL_MESSAGE_APPEND_DATA_STATUS.NOTHING)
			{
				alert.show("プレゼントはありません", "プレゼントを受け取ることができる\nメッセージはありません。");
				return;
			}
			if (dataInfo.Status == GET_ALL_MESSAGE_APPEND_DATA_STATUS.UNRECEIVAL)
			{
				alert.show("所持数が限界です", "最大所持数に達しているため\nプレゼントを受け取ることができません。");
				return;
			}
			
			// The items are sorted before the acquisition window lists them.
			var sortedReceivedItemInfos = ReceivedItemInformation.Sort(dataInfo.Items);
			var itemGetWindow = GUI_TownB_AlertWindowEx.Instance.realContents.alertGatItem;

			itemGetWindow.show(RECEIVED_ITEM_VIEW_TYPE.INBOX_ALL_ITEMS, "アイテム獲得", sortedReceivedItemInfos, () =>
			{
				this.messageList = OKMsgs.ToList();
				this.refresh(false);

				// PART still replaces the list, then adds a notice that some presents could not be
				// received.
				if (dataInfo.Status == GET_ALL_MESSAGE_APPEND_DATA_STATUS.PART)
				{
					alert.show("所持数が限界です", "最大所持数に達しているため\n受け取れないプレゼントがありました。");
				}
			});
		});
	}
	/// <summary>[確認済メッセージを削除]ボタンを押したら、確認済のメッセージを一括取得削除する</summary>
	private void onDeleteAlreadyReadMsg(GameObject sender)
	{
		// 確認済のメッセージリストの作成 //
		List<int> readMsgs = new List<int>();
		// Only messages marked IsOpen are collected for deletion.
		foreach (var msg in this.messageList)
		{
			if (msg.IsOpen == false)
				continue;

			readMsgs.Add(msg.messageId);
		}
		
		GUI_TownB_AlertConfirmBasic alertConfirm = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;
		// The confirm dialog uses a deep red right button and has cancelButtonFlag turned off.
		alertConfirm.TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.deepRed;
		alertConfirm.cancelButtonFlag = false;
		
		// 確認テキストの作成+表示 //
		string title = "削除の確認";
		if (readMsgs.Count > 0)
		{
			// The count is put into the text, for example 3 gives "3件の確認済みメッセージ…".
			string message = readMsgs.Count + "件の確認済みメッセージをまとめて削除します。\n\t削除したメッセージは元に戻せませんが\n\t本当によろしいですか？";
			alertConfirm.show(title, message, "削除する", "やめる", () =>
			              {
				// サーバー側に読まれたメッセージを削除するよう通信 //
				this.deleteMsgAsync(readMsgs.ToArray());
				// This runs right after the request is started, before the server answers, so it
				// redraws the unchanged list; deleteMsgAsync redraws again after a successful
				// reply.
				this.refresh(true);
			}, null);
		}
		else
		{
			// 削除するメッセージがなかった場合はそう伝えてあげるぞ♪ 優しいだろ //
			string message = "削除出来る確認済みのメッセージはありません。";
			GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC.show(title, message);
		}
	}
	#endregion

	/// <summary>
	/// Anchors the placeholder sprite on all four sides and the placeholder label on three sides to
	/// the main frame, and anchors both buttons on all four sides to the navigation frame.
	/// </summary>
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
	{
		// 位置修正  //
		// ミドル・メインパネル//
		noneSprite.topAnchor.target = layout.MainFrame;
		noneSprite.rightAnchor.target = layout.MainFrame;
		noneSprite.bottomAnchor.target = layout.MainFrame;
		noneSprite.leftAnchor.target = layout.MainFrame;
		
		noneLabel.rightAnchor.target = layout.MainFrame;
		noneLabel.bottomAnchor.target = layout.MainFrame;
		noneLabel.leftAnchor.target = layout.MainFrame;
		
		// ミドル・ダウンパネル内ボタン//
		// 確認済メッセージを削除ボタン//
		var messageDelWidget = this.deleteMessageBtn.GetComponent<UIWidget>();
		messageDelWidget.leftAnchor.target = layout.NavigateFrame;
		messageDelWidget.rightAnchor.target = layout.NavigateFrame;
		messageDelWidget.bottomAnchor.target = layout.NavigateFrame;
		messageDelWidget.topAnchor.target = layout.NavigateFrame;
		
		// 全て受け取るボタン//
		var allOpenWidget = this.getAllItemBtn.GetComponent<UIWidget>();
		allOpenWidget.leftAnchor.target = layout.NavigateFrame;
		allOpenWidget.rightAnchor.target = layout.NavigateFrame;
		allOpenWidget.bottomAnchor.target = layout.NavigateFrame;
		allOpenWidget.topAnchor.target = layout.NavigateFrame;
	}

	/// <summary>
	/// These four methods only forward to the message body.
	/// </summary>
	public void showOtherWindowBefore()
	{
		this.messageBody.showOtherWindowBefore();
	}

	public void closeOtherWindowAfter()
	{
		this.messageBody.closeOtherWindowAfter();
	}

	public void removeEvt()
	{
		this.messageBody.removeEvt();
	}

	public void restoreEvt()
	{
		this.messageBody.restoreEvt();
	}
}
