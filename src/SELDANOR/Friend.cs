/*
 * Runs the friend-list server calls as Unity coroutines and exposes their answers as typed
 * wrappers. Each public verb starts a coroutine on the caller's MonoBehaviour, so the request
 * stops if that object is destroyed or its GameObject is deactivated. Every coroutine follows the
 * same order: PreCoroutine, then the matching WebAPI request, then one yield per frame until
 * WebAPI.isDone() is true, then PostCoroutine. Both result getters build a fresh wrapper over
 * WebAPI.RootJson, which all of these requests share, so read them only after the coroutine that
 * filled it has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELDANOR.SelvaTec;

namespace SELDANOR {
public class Friend : ManagerBase<Friend> {
    /// <summary>
    /// Wraps whatever WebAPI.RootJson holds at the moment of the call, so read it after
    /// getFriendList's coroutine has ended.
    /// </summary>
    public static FriendList getFriendListResult() {
        return new FriendList(WebAPI.RootJson);
    }

    /// <summary>
    /// Reads the same shared root JSON, but as a single friend entry rather than a list.
    /// </summary>
    public static FriendListItem getFriendItemResult() {
        return new FriendListItem(WebAPI.RootJson);
    }

    public static void getFriendList(MonoBehaviour mono) {
        mono.StartCoroutine(getFriendListCoroutine(mono));
    }

    public static void deleteFriend(MonoBehaviour mono, int playerNo) {
        mono.StartCoroutine(deleteFriendCoroutine(mono, playerNo));
    }

    public static void acceptFriend(MonoBehaviour mono, int playerNo) {
        mono.StartCoroutine(acceptFriendCoroutine(mono, playerNo));
    }

    /// <summary>
    /// Unlike the other verbs this one takes a list, which is passed whole to a single
    /// WebAPI.rejectFriend call.
    /// </summary>
    public static void rejectFriend(MonoBehaviour mono, List<int> playerNos) {
        mono.StartCoroutine(rejectFriendCoroutine(mono, playerNos));
    }

    public static void searchFriend(MonoBehaviour mono, int playerNo) {
        mono.StartCoroutine(searchFriendCoroutine(mono, playerNo));
    }

    public static void applyFriend(MonoBehaviour mono, int playerNo) {
        mono.StartCoroutine(applyFriendCoroutine(mono, playerNo));
    }

    public static void setStatusFriend(MonoBehaviour mono, int mode) {
        mono.StartCoroutine(setStatusFriendCoroutine(mono, mode));
    }

    static IEnumerator getFriendListCoroutine(MonoBehaviour mono) {
        PreCoroutine();

        WebAPI.getFriendList(mono);

        // Checks once per frame with no timeout, so the coroutine only finishes when
        // WebAPI.isDone() turns true.
        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    static IEnumerator deleteFriendCoroutine(MonoBehaviour mono, int playerNo) {
        PreCoroutine();

        WebAPI.deleteFriend(mono, playerNo);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    static IEnumerator acceptFriendCoroutine(MonoBehaviour mono, int playerNo) {
        PreCoroutine();

        WebAPI.acceptFriend(mono, playerNo);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    static IEnumerator rejectFriendCoroutine(MonoBehaviour mono, List<int> playerNos) {
        PreCoroutine();

        WebAPI.rejectFriend(mono, playerNos);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    static IEnumerator searchFriendCoroutine(MonoBehaviour mono, int playerNo) {
        PreCoroutine();

        WebAPI.searchFriend(mono, playerNo);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    static IEnumerator applyFriendCoroutine(MonoBehaviour mono, int playerNo) {
        PreCoroutine();

        WebAPI.applyFriend(mono, playerNo);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    static IEnumerator setStatusFriendCoroutine(MonoBehaviour mono, int mode) {
        PreCoroutine();

        WebAPI.setStatusFriend(mono, mode);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

}
}
