/*
 * Shows one inbox message in a popup window, with a button that receives its attachment or deletes
 * it. It works through the parent inbox: readMsg marks the message as opened and deleteMsgAsync
 * removes it. Before any other dialog opens over it, showOtherWindowBefore hides the package
 * sprite and HTML view, and closeOtherWindowAfter shows them again when the dialog ends. show
 * pushes a back-key notifier and hide pops it, so the two must stay paired. messageData, set by
 * show, is read by every handler.
 */
using System;
using System.Text;
using Share;
using UnityEngine;
using Gui;
using evrovel.unity;

///<summary>インボックスのメッセージ本文を表示するクラス</summary>
public class GUI_TownB_MsgBody : MonoBehaviour
{
	#region private
	/// <summary>ウィンドウの枠パーツ</summary>
	[SerializeField]
	private UISprite windowBase;
	/// <summary>包まれている画像</summary>
	[SerializeField]
	private UISprite package_sprite;
	/// <summary>リボン画像</summary>
	[SerializeField]
	private UISprite ribon_sprite;
	/// <summary>[閉じる]ボタン</summary>
	[SerializeField]
	private UIButton closeBtn;
	/// <summary>[開封]ボタン</summary>
	[SerializeField]
	private UIButton actionBtn;
	/// <summary>親コントローラー</summary>
	[SerializeField]
	private GUI_TownB_Inbox parentController;
	/// <summary>メール本文テキスト</summary>
	[SerializeField]
	private kgHtmlView htmlText;
	/// <summary>表示中のメッセージ</summary>
	private MessageData messageData;
	//# back対策		//# back対策		//# back対策
	private BackNotifier backNotifier;
	#endregion

	private static Action<string> scrollViewRequest;
	private static Action<string> scrollPositionRecover;
	
	#region MonoBehaviour
	void Start()
	{
		// Handlers are wired once here, and they read messageData when they run.
		this.observeEvt();
	}
	/// <summary>
	/// The HTML view is hidden whenever this object is disabled.
	/// </summary>
	void OnDisable()
	{
		this.htmlText.hide ();
	}
	#endregion
	#region GUI_TownB_Inbox
	/// <summary>表示開始</summary>
	public void show(MessageData target)
	{
		//テキスト入力受付を中止 //
		Root.ScreenTouchController.isTextInputMode = false;

		// The message is stored before refresh, which reads it.
		this.messageData = target;
		this.windowBase.gameObject.SetActive(true);
		this.package_sprite.gameObject.SetActive(true);
		this.refresh();

		// Text-only messages count as read as soon as they are shown; attachment messages are
		// marked read only after the attachment is received.
		if (target.IsOpen == false && target.Type == MESSAGE_DATA_TYPE.TEXT_ONLY) {
			// まだ開けてもいないメールを開けようとしたら、開けた扱いとする//
			this.parentController.readMsg (target.messageId);
		}

		//# back対策		//# back対策		//# back対策
		BackObserver.config.Push (this.backNotifier);
	}
	/// <summary>ウィンドウとスプライトを非表示にする</summary>
	public void hide()
	{
		//# back対策		//# back対策		//# back対策
		BackObserver.config.Pop (); 

		// Hides the window and package sprite after popping the back notifier pushed in show.
		this.windowBase.gameObject.SetActive(false);
		this.package_sprite.gameObject.SetActive(false);

		// テキスト入力受付を再開 //
		Root.ScreenTouchController.isTextInputMode = true;
	}
	#endregion
	#region 
	/// <summary>イベント情報の登録</summary>
	private void observeEvt()
	{
		//# back対策		//# back対策		//# back対策
		this.backNotifier = new BackNotifier(()=>{
			// The back key plays the close sound and hides the window, the same as the close
			// button.
			ShareAction.getInstance.GameAction(ACTION.CLOSE);
			this.hide();
		}, false, 0.5f);

		GUI_TownB_ShowBounding bound = this.windowBase.GetComponent<GUI_TownB_ShowBounding>();
		// The body text appears only after the window's show animation finishes; the HTML view's
		// callback turns text input back on.
		bound.onComplete += () =>
		{
			htmlText.show(messageData.Body,(string reqUrl)=>{
				
				//テキスト入力受付を再開 //
				Root.ScreenTouchController.isTextInputMode = true;
			});
		};

		// [閉じる]ボタン //
		UIEventListener.Get(this.closeBtn.gameObject).onClick += (GameObject sender) =>
		{
			this.hide();
		};

		// [開封]ボタン //
		UIEventListener.Get(this.actionBtn.gameObject).onClick += (GameObject sender) =>
		{
			// 添付アイテムがないメッセージだったら削除  // 
			if (messageData.Type != MESSAGE_DATA_TYPE.ATTACHMENT)
			{
				// A message without a pending attachment can only be deleted, after a
				// confirmation.
				GUI_TownB_AlertConfirmBasic deleteconfirm = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;
				deleteconfirm.TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.deepRed;
				deleteconfirm.cancelButtonFlag = false;
				
				string title = "削除の確認";
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("このメッセージを削除します。");
				sb.AppendLine("削除したメッセージは元に戻せませんが");
				sb.Append("本当によろしいですか？");
				// The body is hidden while the confirmation is up; it is restored on cancel or
				// after a successful delete, which also closes the window.
				showOtherWindowBefore();
				deleteconfirm.show(title, sb.ToString(), "削除する", "やめる", 
				                   () => {
				                         	// サーバー側に読まれたメッセージを削除するよう通信 //
				                       	this.parentController.deleteMsgAsync(new int[]{ this.messageData.messageId }, ()=>
				                        {
				                         	closeOtherWindowAfter();
				                         	this.hide();
				                        });
				                   },
				                   ()=>{
										closeOtherWindowAfter();
				                   });
				
				return;
			}
			
			// ストア空き容量にオーバーしたらアイテムを取ることが出来ない//
			if (checkStoreOver (this.messageData) == false)
				return;

			// 添付アイテムがあるメッセージだったら獲得 // 
			GUI_ServerCommunicate.Instance.show = true;
			// During the request the HTML view follows the indicator through onShowServerComUI;
			// the handler is detached as soon as the reply arrives.
			GUI_ServerCommunicate.Instance.onShowEvt += this.onShowServerComUI;

			ShareMessageBox.getInstance.GetAppendDataAsync(this.messageData.messageId, (int backGroundResourceId, SERVER_CASTLE_CODE serverCode, SERVER_CODE code) =>
			{
				GUI_ServerCommunicate.Instance.onShowEvt -= this.onShowServerComUI;
				GUI_ServerCommunicate.Instance.show = false;
				
				// After an error the body comes back when the error dialog is dismissed.
				if (serverCode != SERVER_CASTLE_CODE.SUCCESS || code != SERVER_CODE.SUCCESS)
				{
					GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
					showOtherWindowBefore();
					alert.showServerCommonError((int)serverCode, code,closeOtherWindowAfter);
					return;
				}

				// Marks the message read in the inbox before the result is shown.
				parentController.readMsg(messageData.messageId);
				
				showOtherWindowBefore();
				
				string header = "プレゼント獲得";
				
				// An item kind of NONE shows an alert and stops before the acquisition window.
				if (this.messageData.ItemInfo.Kind == RECEIVED_ITEM_TYPE.NONE)
				{
					GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
					alert.show("受信アイテムの種類が不正", "アイテムの種類が\n武将・武具・結晶・チケット\n武具素材・進化資材\n聖霊石・ゴールド・フレンドポイント\nのいずれにも該当しません。");
					return;
				}
				var itemGetWindow = GUI_TownB_AlertWindowEx.Instance.realContents.alertGatItem;

				// After the acquisition window closes, the message becomes a received, deletable
				// attachment. refresh shows the ribbon and turns the button into delete, and
				// readMsg redraws the inbox row; the ID is not recorded twice because IsOpen is
				// already true.
				itemGetWindow.show(RECEIVED_ITEM_VIEW_TYPE.INBOX, header, new ReceivedItemInformation[] { this.messageData.ItemInfo }, () =>
				{
					closeOtherWindowAfter();
					messageData.IsOpen = true;
					messageData.Type = MESSAGE_DATA_TYPE.GOT_ATTACHMENT;
					messageData.IsDeletable = true;
					// 見た目情報更新//
					this.refresh();

					parentController.readMsg(messageData.messageId);
				});
			});
			
		};
	}

	/// <summary>
	/// Must be paired with closeOtherWindowAfter, which shows the package sprite again.
	/// </summary>
	public void showOtherWindowBefore()
	{
		this.package_sprite.gameObject.SetActive(false);
		this.htmlText.hide ();
	}

	public void closeOtherWindowAfter()
	{
		this.package_sprite.gameObject.SetActive(true);

		// Text input is turned off until the replayed body's callback turns it back on.
		Root.ScreenTouchController.isTextInputMode = false;

		// 本文を再生 //
		this.htmlText.show(messageData.Body,(string reqUrl)=>{
		               
			// テキスト入力受付を再開 //
			Root.ScreenTouchController.isTextInputMode = true;
		});
	}

	/// <summary>
	/// removeEvt and restoreEvt let outside code detach and re-attach the indicator handler.
	/// </summary>
	public void removeEvt()
	{
		GUI_ServerCommunicate.Instance.onShowEvt -= this.onShowServerComUI;
	}

	public void restoreEvt()
	{
		GUI_ServerCommunicate.Instance.onShowEvt += this.onShowServerComUI;
	}

	/// <summary>
	/// While the indicator is shown the HTML view is hidden; when it disappears the body is shown
	/// again without a callback.
	/// </summary>
	private void onShowServerComUI(bool enable)
	{
		if (enable)
		{
			this.htmlText.hide ();
		}
		else
		{
			htmlText.show(messageData.Body,null);
		}
	}

	/// <summary>見た目情報更新</summary>
	private void refresh()
	{
		// 添付を受け取り済みならリボン画像を表示する //
		ribon_sprite.gameObject.SetActive(this.messageData.Type == MESSAGE_DATA_TYPE.GOT_ATTACHMENT);
		// The ATTACHMENT type alone gives a yellow "受け取る" button; every other type gives a deep
		// red "削除する".
		bool hasAttachment = (this.messageData.Type == MESSAGE_DATA_TYPE.ATTACHMENT);
		
		// アイテムの有無が取得ボタンの各プロパティーにも関わる //
		{
			var sp = GUI_SpriteName.Instance;
			this.actionBtn.normalSprite = (hasAttachment) ? sp.GetButtonIcon(GUIEnum.ButtonSize.M, GUIEnum.ButtonColor.yellow) : sp.GetButtonIcon(GUIEnum.ButtonSize.M, GUIEnum.ButtonColor.deepRed);
			
			var label = this.actionBtn.findComponentInChildren<UILabel>(false);
			label.text = (hasAttachment) ? "受け取る" : "削除する";
			// A two-character label gets font size 15; any other length keeps its current size.
			label.fontSize = (label.text.Length == 2) ? 15 : label.fontSize;
		}
	}

	/// <summary>
	/// Returns true when one more of the item's type fits in storage. Otherwise it shows a limit
	/// alert naming the type and returns false. An item type outside the switch reaches the alert
	/// with an empty name.
	/// </summary>
	private bool checkStoreOver(MessageData item)
	{
		string strTypeName = string.Empty;

		switch (item.ItemType)
		{
		case RECEIVED_ITEM_TYPE.TROOPS:
			// Troops are checked for room for a single entry.
			if (ShareTroopsDB.Instance.IsStoreOverTroopsData (1) == false)
				return true;
			
			strTypeName = "武将";
			
			break;

		case RECEIVED_ITEM_TYPE.TICKET:
			if (ShareItemDB.getInstance.IsStoreOverTicket(item.itemData1, item.itemData2) == false)
				return true;
			
			strTypeName = "チケット";
			
			break;
		
		case RECEIVED_ITEM_TYPE.WEAPON:
			if (ShareItemDB.getInstance.IsStoreOverItemData (Share.ITEM_TYPE.WEAPON, item.itemData1, item.itemData2) == false)
				return true;
			
			strTypeName = "アイテム";
			
			break;
		
		case RECEIVED_ITEM_TYPE.CRYSTAL:
			// Crystals are checked with 0 as the first data value.
			if (ShareItemDB.getInstance.IsStoreOverItemData (Share.ITEM_TYPE.CRYSTAL, 0, item.itemData2) == false)
				return true;
			
			strTypeName = "アイテム";
			
			break;
		
		case RECEIVED_ITEM_TYPE.WEAPON_MATERIAL:
			if (ShareItemDB.getInstance.IsStoreOverItemData (Share.ITEM_TYPE.WEAPON_MATERIAL, item.itemData1, item.itemData2) == false)
				return true;
			
			strTypeName = "アイテム";
			
			break;
		
		case RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL:
			if (ShareItemDB.getInstance.IsStoreOverItemData (Share.ITEM_TYPE.EVOLUTION_MATERIAL, item.itemData1, item.itemData2) == false)
				return true;
			
			strTypeName = "アイテム";
			
			break;
		
		case RECEIVED_ITEM_TYPE.JEWEL:
			// Jewel, gold and friend point checks use the item count, not the data values.
			if (ShareShop.Instance.IsOverJewel (item.ItemNum) == false)
				return true;
			
			strTypeName = "聖霊石";
			
			break;
		
		case RECEIVED_ITEM_TYPE.GOLD:
			if (ShareShop.Instance.IsOverGold (item.ItemNum) == false)
				return true;
			
			strTypeName = "ゴールド";
			
			break;
		
		case RECEIVED_ITEM_TYPE.FRIEND_POINT:
			if (ShareFriendDB.Instance.IsOverFriendPoint (item.ItemNum) == false)
				return true;
			
			strTypeName = "フレンドポイント";
			
			break;
		}
		
		GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;

		var sb = new StringBuilder();
		sb.AppendLine("このプレゼントを受け取ると");
		// The type name fills the placeholder, for example "ゴールド".
		sb.AppendFormat("{0}の最大所持数を超えてしまうため\n", strTypeName);
		sb.Append("受け取ることはできません。");
		// The body is hidden behind the alert and restored when it is dismissed; the caller then
		// stops without contacting the server.
		showOtherWindowBefore();
		alert.show ("所持数が限界です", sb.ToString(), ()=>{
			closeOtherWindowAfter();
		});

		return false;
	}
	#endregion
}
