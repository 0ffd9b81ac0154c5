//================================================
// メッセージ
//================================================

using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace SELDANOR
{
	/// <summary>
	/// Wraps a message list payload by reference. messageListCnt is read from the data and bounds
	/// messageList(index), which builds a new MessageListItem on each call.
	/// </summary>
	public class MessageList : JSONSupport
	{
		public MessageList (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int messageListCnt {
			get { return getInt ("messageListCnt"); }
		}

		public MessageListItem messageList( int index ) {
			return new MessageListItem( getListItem("messageList", index) );
		}
		
	}
	
	/// <summary>
	/// One message. isNew and isRead stay ints as sent, so callers compare them with zero rather
	/// than reading bools.
	/// </summary>
	public class MessageListItem : JSONSupport
	{
		public MessageListItem (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public long messageNo {
			get { return getLong ("messageNo"); }
		}
		public string title {
			get { return getString ("title"); }
		}
		public string textBody {
			get { return getString ("textBody"); }
		}
		public int isNew {
			get { return getInt("isNew"); }
		}
		public int isRead {
			get { return getInt("isRead"); }
		}
		public long receiveDate {
			get { return getLong("receiveDate"); }
		}
		public int messageType {
			get { return getInt("messageType"); }
		}
		public int appendDataType {
			get { return getInt("appendDataType"); }
		}
		public int appendDataValue1 {
			get { return getInt("appendDataValue1"); }
		}
		public int appendDataValue2 {
			get { return getInt("appendDataValue2"); }
		}
		public int appendDataCnt {
			get { return getInt("appendDataCnt"); }
		}

		/// <summary>
		/// These accessors are methods rather than properties and read snake_case keys, unlike the
		/// camelCase keys above.
		/// </summary>
		public int isReceive_flg() { return getInt("receive_flg"); }
		public int getItem_num() { return getInt("item_num"); }
		public int getItem_sid() { return getInt("item_sid"); }
		public int getItem_add() { return getInt("item_add"); }
		public int kind { get { return getInt("kind"); } }
	}
		
	/// <summary>
	/// An attachment list with its own stored count, read the same way as MessageList, plus a
	/// getStatus value kept beside the list.
	/// </summary>
	public class AppendDataList : JSONSupport
	{
		public AppendDataList (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int appendDataListCnt {
			get { return getInt ("appendDataListCnt"); }
		}

		public AppendDataListItem appendDataList( int index ) {
			return new AppendDataListItem( getListItem("appendDataList", index) );
		}
		
		public int getStatus {
			get { return getInt ("getStatus"); }
		}
		
	}
	
	/// <summary>
	/// Carries the same four append fields as MessageListItem, one set per entry of appendDataList.
	/// </summary>
	public class AppendDataListItem : JSONSupport
	{
		public AppendDataListItem (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int appendDataType {
			get { return getInt ("appendDataType"); }
		}
		public int appendDataValue1 {
			get { return getInt ("appendDataValue1"); }
		}
		public int appendDataValue2 {
			get { return getInt ("appendDataValue2"); }
		}
		public int appendDataCnt {
			get { return getInt ("appendDataCnt"); }
		}
	}
}
