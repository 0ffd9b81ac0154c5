/*
 * Loads, reads, marks and deletes the player's messages through WebAPI, each public call starting
 * a coroutine on the given MonoBehaviour. Every coroutine runs PreCoroutine, issues one request,
 * waits frame by frame until WebAPI.isDone(), then runs PostCoroutine, in two cases with a
 * delegate that replaces a static result built from WebAPI.RootJson. Only the initial message load
 * and the all-append-data fetch store results; both static lists start as wrappers built over
 * null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SELDANOR.SelvaTec;



namespace SELDANOR {
	public class Message : ManagerBase<Message>
	{
		/// <summary>
		/// list, messageList and getResult() all return this field; because check replaces the
		/// object instead of changing it, a caller that kept the old reference still sees the old
		/// data.
		/// </summary>
		private static MessageList mDataList = new MessageList(null);
		public static MessageList list { 
			get { return Message.mDataList; }
		}
		public static MessageList messageList { get { return Message.mDataList; } }
		public static MessageList getResult() { return Message.mDataList; }
		
		private static AppendDataList mAppendDataList = new AppendDataList(null);
		public static AppendDataList appendList { 
			get { return Message.mAppendDataList; }
		}
		
		
		// ゲーム開始時にメッセージを読み込む
		public static void check(MonoBehaviour mono)
		{
			mono.StartCoroutine( checkCoroutine(mono) );
		}
		
		private static IEnumerator checkCoroutine(MonoBehaviour mono)
		{
			PreCoroutine();
			SelvaTec.WebAPI.getMessage(mono);
			yield return new WaitUntil( () => WebAPI.isDone() );
			
			PostCoroutine( delegate ()
				{
					Message.mDataList = new MessageList(WebAPI.RootJson);
				}
			);
		}
		
		
		// 追加メッセージデータを取得
		public static void getAppendData(MonoBehaviour mono, long _id)
		{
			mono.StartCoroutine( readCoroutine(mono, _id) );
		}
		
		/// <summary>
		/// Overload of readCoroutine chosen by parameter list; this one fetches append data for a
		/// single id and gives PostCoroutine no delegate, so nothing here keeps the response.
		/// </summary>
		private static IEnumerator readCoroutine(MonoBehaviour mono, long _id)
		{
			// 指定のメッセージデータを取得する
			PreCoroutine();
			SelvaTec.WebAPI.getMessageAppendData(mono, _id);
			yield return new WaitUntil( () => WebAPI.isDone() );
			PostCoroutine();
		}
		
		
		// 全追加メッセージデータを取得
		public static void getAllAppendData(MonoBehaviour mono, List<long> _idList)
		{
			mono.StartCoroutine( readAllCoroutine(mono, _idList) );
		}
		
		private static IEnumerator readAllCoroutine(MonoBehaviour mono, List<long> _idList)
		{
			// 指定のメッセージデータを取得する
			PreCoroutine();
			SelvaTec.WebAPI.getAllMessageAppendData(mono, _idList);
			yield return new WaitUntil( () => WebAPI.isDone() );
			
			PostCoroutine( delegate ()
				{
					Message.mAppendDataList = new AppendDataList(WebAPI.RootJson);
				}
			);
		}
		
		
		// メッセージに既読をつける(複数)
		public static void read(MonoBehaviour mono, List<long> _nonBattleIdList, List<long> _battleIdList)
		{
			mono.StartCoroutine( readCoroutine(mono, _nonBattleIdList, _battleIdList) );
		}
		
		private static IEnumerator readCoroutine(MonoBehaviour mono, List<long> _nonBattleIdList, List<long> _battleIdList)
		{
			PreCoroutine();
			SelvaTec.WebAPI.setMessageRead(mono, _nonBattleIdList, _battleIdList);
			yield return new WaitUntil( () => WebAPI.isDone() );
			PostCoroutine();
		}
		
		// メッセージを削除する
		public static void delete(MonoBehaviour mono, List<long> _idList)
		{
			mono.StartCoroutine( deleteCoroutine(mono, _idList) );
		}
		
		private static IEnumerator deleteCoroutine(MonoBehaviour mono, List<long> _idList)
		{
			PreCoroutine();
			SelvaTec.WebAPI.deleteMessage(mono, _idList);
			yield return new WaitUntil( () => WebAPI.isDone() );
			PostCoroutine();
		}
		
		
		// メッセージデータをログに出力する
		public static new string  ToString()
		{
			string buf = string.Empty;
			buf += mDataList.ToString()+"\n";
			return buf;
		}
	}
	
}
