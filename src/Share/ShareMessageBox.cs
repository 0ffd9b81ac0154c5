/*
 * Holds a list of messages behind a lazily created single instance and serves it through callback
 * methods. Each *Async method hands its work to a TelretiaOnlineProc coroutine when
 * TelretiaOnlineProc.IsEnabled() is true, and otherwise invokes its callback before returning. The
 * one exception is GetAllMessageAppendDataAsync with no attachments, which answers at once even
 * online. Offline, GetMessageAsync fills Messages from DummyData the first time it runs.
 * GetItemType, GetAllMessages and DeleteMessageAsync then read or shrink that same list, and
 * GetItemType and DeleteMessageAsync throw if it is still null. MessageData carries one message
 * with its attachment, and AllMessageAppendDataInformation wraps the result of collecting all
 * attachments.
 */
using evrovel.unity.linq;
using Share;
using System.Collections.Generic;
using System.Linq;


/// <summary>メッセージボックス</summary>
public class ShareMessageBox
{
	// The callers reach the one instance under these names too.
	public static ShareMessageBox getInstance { get { return Instance; } }

    #region インスタンス化


    private ShareMessageBox()
    {
        this.Awake();
    }

    /// <summary>インスタンス化</summary>
    /// <value>インスタンス化</value>
    public static ShareMessageBox Instance
    {
        get
        {
            // Created on first access. After RemoveInstance the next access builds a fresh object
            // whose DummyData and Messages start out null again.
            if( instance == null ) instance = new ShareMessageBox();

            return instance;
        }
    }


    /// <summary>インスタンス破棄</summary>
    public static void RemoveInstance()
    {
        // Only the static reference is dropped; code that still holds the old object keeps using
        // it and its list.
        instance = null;
    }

    #endregion
    #region プロパティ


    /// <summary>ダミーデータ</summary>
    /// <value>ダミーデータ</value>
    public ShareDummyData DummyData
    {
        get { return dummyData; }
        set { dummyData = value; }
    }


    /// <summary>メッセージ一覧</summary>
    /// <value>メッセージ一覧</value>
    public List<MessageData> Messages
    {
        // The getter is private, so outside code reads the list only through GetAllMessages, which
        // hands back this same list object.
        private get { return messages; }
        set { messages = value; }
    }
    #endregion
    #region 独自メソッド


    private void Awake()
    {
    }


    /// <summary>IDからメッセージを取得</summary>
    /// <param name="id">メッセージID</param>
    /// <returns>メッセージ（見つからない場合はnull）</returns>
    public MessageData GetItemType( int id )
    {
        // Linear search that returns the first message with a matching Id, so when Ids are
        // duplicated the later entries are never returned. Messages must be non-null here or the
        // Count access throws.
        for( int i = 0; i < Messages.Count; i++ )
        {
            if( Messages[i].Id == id ) return Messages[i];
        }

        return null;
    }


    /// <summary>全メッセージを取得</summary>
    /// <returns>メッセージ一覧</returns>
    public List<MessageData> GetAllMessages()
    {
        return Messages;
    }


    /// <summary>メッセージ取得</summary>
    public void GetMessageAsync( System.Action<MessageData[], SERVER_CODE> callback )
    {
        if( TelretiaOnlineProc.IsEnabled() )
        {
            // Online, the list comes from TelretiaOnlineProc and is not stored here by this call.
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.MessageListGet( callback, null ) );
        }
        else
        {
            if( Messages == null )
            {
                // A new list is made so that deletions here do not change DummyData.MessageDataSet. The list
                // is only built once; later calls return the same list.
                if( DummyData != null ) Messages = new List<MessageData>( DummyData.MessageDataSet );
                else Messages = new List<MessageData>();
            }

            // ToArray gives the callback a new array on each call, so changing that array does not
            // change Messages, though the MessageData objects inside are shared.
            callback( Messages.ToArray(), SERVER_CODE.OK );
        }
    }


    /// <summary>メッセージ既読設定</summary>
    public void SetMessageReadAsync( List<int> ids, System.Action<SERVER_CODE> callback )
    {
        if( TelretiaOnlineProc.IsEnabled() )
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.MessageRead( ids, callback ) );
            // The caller's list is emptied as soon as the coroutine has been started, so its
            // contents cannot be relied on after this call returns.
            ids.Clear();
        }
        else
        {
            // Offline, no message is marked read; the callback only reports OK.
            callback( SERVER_CODE.OK );
        }
    }


    /// <summary>全添付物取得</summary>
    public void GetAllMessageAppendDataAsync( MessageData[] messages, System.Action<AllMessageAppendDataInformation, MessageData[], SERVER_CASTLE_CODE, SERVER_CODE> callback )
    {
        // Counts the attachment messages first. With none, the callback gets a NOTHING result with
        // null Items and neither route below runs; for example, three messages none of which is
        // ATTACHMENT give t_count 0.
        int t_count = messages.Count( m => m.Type == MESSAGE_DATA_TYPE.ATTACHMENT );
        if( t_count == 0 )
        {
            AllMessageAppendDataInformation t_nothing = new AllMessageAppendDataInformation( null, GET_ALL_MESSAGE_APPEND_DATA_STATUS.NOTHING );
            callback( t_nothing, messages, SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
            return;
        }

        if( TelretiaOnlineProc.IsEnabled() )
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.MessageBox_GetAllAppendData( messages, callback ) );
        }
        else
        {
            // Offline, Items holds the ItemInfo of each ATTACHMENT message in input order. The
            // status comes from ShareUtils.GetEnumAny instead of being derived from those items.
            ReceivedItemInformation[] t_items = messages
                .Where( m => m.Type == MESSAGE_DATA_TYPE.ATTACHMENT )
                .Select( m => m.ItemInfo )
                .ToArray();
            GET_ALL_MESSAGE_APPEND_DATA_STATUS t_status = ShareUtils.GetEnumAny<GET_ALL_MESSAGE_APPEND_DATA_STATUS>();
            AllMessageAppendDataInformation t_info = new AllMessageAppendDataInformation( t_items, t_status );
            callback( t_info, messages, SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
        }
    }


    /// <summary>メッセージ削除</summary>
    public void DeleteMessageAsync( int[] ids, System.Action<SERVER_CODE> callback )
    {
        // Only ids that match a message in Messages whose IsDeletable is true are kept, and
        // unknown or undeletable ids drop out without error. A repeated id is added twice;
        // offline, the second removal finds no index and is skipped.
        List<int> t_deleteIds = new List<int>();
        foreach( int id in ids )
        {
            MessageData t_message = Messages.FirstOrDefault( m => m.Id == id );
            if( t_message != null && t_message.IsDeletable ) t_deleteIds.Add( id );
        }

        if( TelretiaOnlineProc.IsEnabled() )
        {
            // Online, the list is not changed here. Removal happens later in
            // DeleteMessageListCallback, using the ids the coroutine passes back.
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.MessageBox_Delete( Messages, t_deleteIds, DeleteMessageListCallback, callback ) );
        }
        else
        {
            foreach( int id in t_deleteIds )
            {
                // Each id is searched again because RemoveAt shifts later entries down, so indices
                // found before a removal would point at the wrong message.
                int t_index = kgLinq.kgIndexOf( Messages, m => m.Id == id );
                if( t_index >= 0 ) Messages.RemoveAt( t_index );
            }

            callback( SERVER_CODE.OK );
        }
    }


    /// <summary>メッセージ削除後のコールバック</summary>
    private void DeleteMessageListCallback( List<int> deletedIds, SERVER_CODE code, System.Action<SERVER_CODE> callback )
    {
        // Messages are removed only when the server reports OK. On any other code the list stays
        // as it was, but the caller's callback is still invoked with that code.
        if( SERVER_CODE.OK == code )
        {
            foreach( int id in deletedIds )
            {
                int t_index = kgLinq.kgIndexOf( Messages, m => m.Id == id );
                if( t_index >= 0 ) Messages.RemoveAt( t_index );
            }
        }

        callback( code );
    }


    /// <summary>添付物取得</summary>
    public void GetAppendDataAsync( int messageId, System.Action<int, SERVER_CASTLE_CODE, SERVER_CODE> callback )
    {
        if( TelretiaOnlineProc.IsEnabled() )
        {
            // GetItemType passes the message found in Messages, which is null when no message has
            // this id.
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine( TelretiaOnlineProc.ReceiveItemProc( messageId, GetItemType( messageId ), callback ) );
        }
        else
        {
            // Offline, the attachment is not applied anywhere; only the id and OK codes are
            // reported back.
            callback( messageId, SERVER_CASTLE_CODE.OK, SERVER_CODE.OK );
        }
    }


    /// <summary>未読メッセージ数を取得</summary>
    /// <returns>未読メッセージ数</returns>
    public int GetUnreadMessageCount()
    {
        // Offline, the count does not come from Messages. It is 0, or, when
        // ShareUtils.GetRandomBool(1, 1) is true, a value from the integer form of
        // UnityEngine.Random.Range(0, 20), which gives 0 to 19.
        if( TelretiaOnlineProc.IsEnabled() ) return TelretiaOnlineProc.GetUnReadMessages();

        int t_count = 0;
        if( ShareUtils.GetRandomBool( 1, 1 ) ) t_count = UnityEngine.Random.Range( 0, 20 );

        return t_count;
    }
    #endregion
    #region メンバ変数


    /// <summary>メッセージボックスの実態</summary>
    private static ShareMessageBox instance;

    /// <summary>ダミーデータ</summary>
    private ShareDummyData dummyData;

    /// <summary>メッセージ一覧</summary>
    private List<MessageData> messages;


    #endregion
}
namespace Share
{


/// <summary>メッセージデータ</summary>
[System.Serializable]
public class MessageData
{
    #region 初期化


    /// <summary>
    /// Builds the ReceivedItemInformation from the four item values. The date is wrapped in a
    /// ShareTime, and Date converts it back on each read.
    /// </summary>
    public MessageData( int id, string title, string body, bool isRead, bool isDeletable, System.DateTime date, MESSAGE_DATA_TYPE type, RECEIVED_ITEM_TYPE itemType, int itemId, int itemNum, int itemOption )
    {
        this.id = id;
        this.title = title;
        this.body = body;
        this.isRead = isRead;
        this.isDeletable = isDeletable;
        this.date = new ShareTime( date );
        this.type = type;
        this.itemInfo = new ReceivedItemInformation( itemType, itemId, itemNum, itemOption );
    }

    /// <summary>
    /// Keeps the passed ReceivedItemInformation object itself. If it is null, ItemInfo returns null
    /// and reading ItemType, ItemId, ItemNum or ItemOption throws.
    /// </summary>
    public MessageData( int id, string title, string body, bool isRead, bool isDeletable, System.DateTime date, MESSAGE_DATA_TYPE type, ReceivedItemInformation itemInfo )
    {
        this.id = id;
        this.title = title;
        this.body = body;
        this.isRead = isRead;
        this.isDeletable = isDeletable;
        this.date = new ShareTime( date );
        this.type = type;
        this.itemInfo = itemInfo;
    }
    #endregion
    #region プロパティ


    /// <summary>メッセージID</summary>
    public int Id
    {
        get { return id; }
    }

    /// <summary>タイトル</summary>
    public string Title
    {
        get { return title; }
    }

    /// <summary>本文</summary>
    public string Body
    {
        get { return body; }
    }

    /// <summary>既読かどうか</summary>
    public bool IsRead
    {
        get { return isRead; }
        set { isRead = value; }
    }

    // more names of the values in this class
    public bool IsOpen { get { return isRead; } set { isRead = value; } }
    /// <summary>
    /// The negation of isRead, the field that IsRead and IsOpen both read and write.
    /// </summary>
    public bool showNewIcon_flag { get { return !isRead; } }
    public int messageId { get { return Id; } }
    public RECEIVED_ITEM_TYPE pItem { get { return ItemType; } }
    public int itemData1 { get { return ItemId; } }
    public int itemData2 { get { return ItemNum; } }

    /// <summary>削除できるかどうか</summary>
    public bool IsDeletable
    {
        get { return isDeletable; }
        set { isDeletable = value; }
    }

    /// <summary>日時</summary>
    public System.DateTime Date
    {
        get { return date.ToDateTime(); }
    }

    /// <summary>経過日数の表示文字列</summary>
    public string ElapsedText
    {
        get { return "**日前"; }
    }

    /// <summary>メッセージ種別</summary>
    public MESSAGE_DATA_TYPE Type
    {
        get { return type; }
        set { type = value; }
    }

    /// <summary>添付物情報</summary>
    public ReceivedItemInformation ItemInfo
    {
        get { return itemInfo; }
    }

    /// <summary>添付物種別</summary>
    public RECEIVED_ITEM_TYPE ItemType
    {
        get { return itemInfo.Kind; }
    }

    /// <summary>添付物ID</summary>
    public int ItemId
    {
        get { return itemInfo.ItemNo; }
    }

    /// <summary>添付物数</summary>
    public int ItemNum
    {
        get { return itemInfo.ItemCnt; }
    }

    /// <summary>添付物の付加値</summary>
    public int ItemOption
    {
        // Reads TotalItemCnt of itemInfo; there is no separate option field.
        get { return itemInfo.TotalItemCnt; }
    }
    #endregion
    #region メンバ変数


    [UnityEngine.SerializeField] private int id;
    [UnityEngine.SerializeField] private string title;
    [UnityEngine.SerializeField] private string body;
    [UnityEngine.SerializeField] private bool isRead;
    [UnityEngine.SerializeField] private bool isDeletable;
    [UnityEngine.SerializeField] private ShareTime date;
    [UnityEngine.SerializeField] private MESSAGE_DATA_TYPE type;
    [UnityEngine.SerializeField] private ReceivedItemInformation itemInfo;


    #endregion
}


/// <summary>全添付物取得結果</summary>
public class AllMessageAppendDataInformation
{
    /// <summary>
    /// Items may be null, as in the NOTHING result built by GetAllMessageAppendDataAsync. Both
    /// values are fixed after construction because their setters are private.
    /// </summary>
    public AllMessageAppendDataInformation( ReceivedItemInformation[] items, GET_ALL_MESSAGE_APPEND_DATA_STATUS status )
    {
        Items = items;
        Status = status;
    }

    /// <summary>取得した添付物</summary>
    public ReceivedItemInformation[] Items
    {
        get { return items; }
        private set { items = value; }
    }

    /// <summary>取得結果</summary>
    public GET_ALL_MESSAGE_APPEND_DATA_STATUS Status
    {
        get { return status; }
        private set { status = value; }
    }

    private ReceivedItemInformation[] items;
    private GET_ALL_MESSAGE_APPEND_DATA_STATUS status;
}
}
