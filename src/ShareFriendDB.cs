using System;
using System.Collections;
using UnityEngine;
using Share;

/// <summary>
/// フレンド情報: the friend list, requests and friend points. Each call goes to the server through TelretiaOnlineProc's
/// Friend_* calls when online play is enabled; offline there are no friends and every request
/// answers OK, as ShareQuestDB does for helpers.
/// </summary>
public class ShareFriendDB
{
	private static ShareFriendDB instance = null;

	/// <summary>
	/// フレンド申請の状態 (setStatusFriend's answer)
	/// </summary>
	public int status { get; set; }

	private ShareFriendDB()
	{
	}

	public static ShareFriendDB Instance
	{
		get
		{
			if(instance == null) {
				instance = new ShareFriendDB();
			}
			return instance;
		}
	}

	public static void RemoveInstance()
	{
		instance = null;
	}

	private static bool IsOnline
	{
		get { return TelretiaOnlineProc.IsEnabled(); }
	}

	private static void Run(IEnumerator call)
	{
		SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(call);
	}

	/// <summary>
	/// そのユーザーIDのフレンドが登録済みか
	/// </summary>
	public bool IsFriend(int userId)
	{
		return IsOnline && TelretiaOnlineProc.IsFriend(userId);
	}

	/// <summary>
	/// フレンドポイントを加えると上限(999,999,999)を超えるか
	/// </summary>
	public bool IsOverFriendPoint(int point)
	{
		return (long)SharePlayerDB.Instance.GetPlayerData().FriendPoint + point > 999999999;
	}

	/// <summary>
	/// フレンド一覧と申請一覧の取得
	/// </summary>
	public void GetFriendInfoAsync(Action<FriendData[], FriendData[], SERVER_CODE> callback)
	{
		if (IsOnline) {
			Run(TelretiaOnlineProc.GetFriendList(callback));
		}
		else {
			callback(new FriendData[0], new FriendData[0], SERVER_CODE.OK);
		}
	}

	/// <summary>
	/// フレンド画面を見たことをサーバーに伝える
	/// </summary>
	public void SetStatusFriendAsync(Action<SERVER_CODE> callback)
	{
		if (IsOnline) {
			Run(TelretiaOnlineProc.Instance.Leave_Friend(callback));
		}
		else {
			callback(SERVER_CODE.OK);
		}
	}

	public void SearchFriendAsyc(int userCode, Action<FriendData, SERVER_FRIEND_CODE, SERVER_CODE> callback)
	{
		if (IsOnline) {
			Run(TelretiaOnlineProc.Instance.SearchFriend(userCode, callback));
		}
		else {
			callback(null, SERVER_FRIEND_CODE.SEARCH_NOT_EXIST, SERVER_CODE.OK);
		}
	}

	public void ApplyFriendAsync(int userCode, Action<SERVER_FRIEND_CODE, SERVER_CODE> callback)
	{
		Request(() => TelretiaOnlineProc.Instance.ApplyFriend(userCode, callback), callback);
	}

	public void AcceptFriendAsync(FriendData friend, Action<SERVER_FRIEND_CODE, SERVER_CODE> callback)
	{
		Request(() => TelretiaOnlineProc.AcceptFriend(friend, callback), callback);
	}

	public void RejectFriendAsync(FriendData[] requests, Action<SERVER_FRIEND_CODE, SERVER_CODE> callback)
	{
		Request(() => TelretiaOnlineProc.Instance.RejectFriend(requests, callback), callback);
	}

	public void DeleteFriendAsync(FriendData friend, Action<SERVER_FRIEND_CODE, SERVER_CODE> callback)
	{
		Request(() => TelretiaOnlineProc.DeleteFriend(friend, callback), callback);
	}

	/// <summary>
	/// A friend request: online the server's answer reaches callback; offline it is OK at once.
	/// </summary>
	private static void Request(Func<IEnumerator> call, Action<SERVER_FRIEND_CODE, SERVER_CODE> callback)
	{
		if (IsOnline) {
			Run(call());
		}
		else {
			callback(SERVER_FRIEND_CODE.OK, SERVER_CODE.OK);
		}
	}
}
