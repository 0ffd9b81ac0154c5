/*
 * Runs plant, barracks and friend server requests as coroutines through the SELDANOR managers,
 * using the shared isConnecting flag so only one request is in flight at a time. Each request
 * waits for the flag to clear, sets it, starts the manager call, polls isDone once per frame, then
 * clears the flag. A failure is sorted into a server result error, a web error or a manager error
 * code. The plant and barracks coroutines show ShareErrorDialog and retry on connection or timeout
 * errors. On success every coroutine mirrors the result into the local Share databases or friend
 * counters before invoking the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SELDANOR;
using Share;
using evrovel;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc> {
 /// <summary>
 /// Asks the server to finish the guardian or material product immediately. On success it charges
 /// jewels locally, marks the product complete and cancels its pending local notification. callback
 /// must be non-null, and it is not called when the error is fatal.
 /// </summary>
 public static IEnumerator SkipPlantProduct(bool isGuardian, System.Action<Share.SERVER_PLANT_CODE, Share.SERVER_CODE> callback) {
  // The loop repeats only through the continue taken on connection or timeout errors; every other
  // path ends in yield break after one pass.
  while (true) {
   Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;
   Share.SERVER_PLANT_CODE plantCode = Share.SERVER_PLANT_CODE.OK;
   // Another coroutine holds the connection, so wait frame by frame until it is released.
   while (TelretiaOnlineProc.isConnecting) {
    yield return null;
   }
   TelretiaOnlineProc.isConnecting = true;
   // The request argument is 1 for the guardian product and 2 for the material product.
   SELDANOR.Plant.skipProduct(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, isGuardian ? 1 : 2);
   while (!SELDANOR.ManagerBase<SELDANOR.Plant>.isDone()) {
    yield return null;
   }
   // The flag is released before error handling so that a retry through continue, or any other
   // coroutine, can take it again instead of waiting forever.
   TelretiaOnlineProc.isConnecting = false;
   if ((TelretiaOnlineProc.IsServerError() || SELDANOR.ManagerBase<SELDANOR.Plant>.isError())) {
    // A server result code is reinterpreted as a plant code, and serverCode becomes PROC_ERROR so
    // the caller can tell a rejected request from a failed connection.
    if (TelretiaOnlineProc.IsServerResultError(out serverCode)) {
     plantCode = (Share.SERVER_PLANT_CODE)serverCode;
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    else if (TelretiaOnlineProc.IsWebError()) {
     plantCode = Share.SERVER_PLANT_CODE.CANT_CONNECTION;
     serverCode = Share.SERVER_CODE.CANT_CONNECTION;
    }
    else {
     plantCode = (Share.SERVER_PLANT_CODE)SELDANOR.ManagerBase<SELDANOR.Plant>.getErrorCode();
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)plantCode, serverCode, TelretiaOnlineProc.ConnectType.BLANK, false, false, false, false, 0f, false));
    // Connection and timeout failures restart the whole request after the user closes the dialog.
    if (plantCode == Share.SERVER_PLANT_CODE.CANT_CONNECTION || plantCode == Share.SERVER_PLANT_CODE.TIMEOUT) {
     continue;
    }
    // A fatal code ends the coroutine without calling callback. Non-fatal codes fall through and
    // are passed to callback.
    if (TelretiaOnlineProc.IsFatalError((int)plantCode)) {
     yield break;
    }
   }
   else {
    Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
    Share.PlantData plantData = ShareFactoryDB.Instance.GetPlantData();
    // The jewel cost depends on the product's remaining time, EndDate minus ShareTime.Now,
    // measured when the response arrives. The player's jewel count is reduced by that amount.
    int requireJewel = ShareShop.Instance.GetProductCompleteRequireJewel(plantData.GetProductInfo(isGuardian).EndDate - ShareTime.Now);
    playerData.SetJewel(playerData.jewel - requireJewel);
    plantData.GetProductInfo(isGuardian).Complete();
    ShareFactoryDB.Instance.NotifyCompletePlantResearch(isGuardian);
    string notificationKey;
    if (isGuardian) {
     notificationKey = "PlantGdnProduct";
    }
    else {
     notificationKey = "PlantMtrlProduct";
    }
    // If a notification id was saved under the product's key, it is cancelled and the key cleared,
    // so no alert fires for a product that is already complete.
    if (SELDANOR.Save.chkKV(notificationKey)) {
     string notificationId = SELDANOR.Save.getKV(notificationKey);
     SELDANOR.Notification.cancelLocalNotification(notificationId);
     SELDANOR.Save.clrKV(notificationKey);
    }
   }
   callback(plantCode, serverCode);
   yield break;
  }
 }

 /// <summary>
 /// Requests weapon generation from a recipe. On success it deducts the recipe's materials and gold
 /// locally and reads the produced weapon and success grade. It then refreshes weapons and
 /// materials before calling back. On a non-fatal error, callback receives a null weaponInfo and
 /// the NORMAL grade.
 /// </summary>
 public static IEnumerator GenerateWeapon(int recipeNo, System.Action<Share.WeaponParameterInformation, Share.SUCCESS_GRADE, Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> callback) {
  while (true) {
   Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;
   Share.SERVER_BARRACKS_CODE barracksCode = Share.SERVER_BARRACKS_CODE.OK;
   Share.WeaponParameterInformation weaponInfo = null;
   Share.SUCCESS_GRADE successGrade = Share.SUCCESS_GRADE.NORMAL;
   while (TelretiaOnlineProc.isConnecting) {
    yield return null;
   }
   TelretiaOnlineProc.isConnecting = true;
   // Same acquire, send and poll sequence as the plant requests, but polling the Barracks manager.
   SELDANOR.Barracks.genWeapon(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, recipeNo);
   while (!SELDANOR.ManagerBase<SELDANOR.Barracks>.isDone()) {
    yield return null;
   }
   TelretiaOnlineProc.isConnecting = false;
   if ((TelretiaOnlineProc.IsServerError() || SELDANOR.ManagerBase<SELDANOR.Barracks>.isError())) {
    if (TelretiaOnlineProc.IsServerResultError(out serverCode)) {
     barracksCode = (Share.SERVER_BARRACKS_CODE)serverCode;
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    else if (TelretiaOnlineProc.IsWebError()) {
     barracksCode = Share.SERVER_BARRACKS_CODE.CANT_CONNECTION;
     serverCode = Share.SERVER_CODE.CANT_CONNECTION;
    }
    else {
     barracksCode = (Share.SERVER_BARRACKS_CODE)SELDANOR.ManagerBase<SELDANOR.Barracks>.getErrorCode();
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)barracksCode, serverCode, TelretiaOnlineProc.ConnectType.BLANK, false, false, false, false, 0f, false));
    // Connection and timeout errors retry the generation after the dialog. Fatal codes end without
    // calling callback.
    if (barracksCode == Share.SERVER_BARRACKS_CODE.CANT_CONNECTION || barracksCode == Share.SERVER_BARRACKS_CODE.TIMEOUT) {
     continue;
    }
    if (TelretiaOnlineProc.IsFatalError((int)barracksCode)) {
     yield break;
    }
   }
   else {
    SharePlayerDB playerDB = SharePlayerDB.Instance;
    ShareItemDB itemDB = ShareItemDB.Instance;
    Share.SharePlayerData playerData = playerDB.GetPlayerData();
    Share.WeaponRecipeParameterInformation recipeInfo = itemDB.GetWeaponRecipeInfoByNo(recipeNo);
    // Materials and gold are subtracted locally to match the server's charge. recipeInfo must be
    // non-null for the gold step.
    itemDB.useWeaponMaterialOfRecipe(recipeNo);
    playerData.SetGold(playerData.gold - recipeInfo.Gold);
    // The weapon number from the generation result is resolved to its parameter info through
    // ShareItemDB.
    weaponInfo = ShareItemDB.Instance.GetWeaponParamInfoByNo(SELDANOR.Barracks.getGenWeaponResult().weaponNo);
    successGrade = (Share.SUCCESS_GRADE)SELDANOR.Barracks.getGenWeaponResult().successGrade;
    // Weapons and then materials are reloaded in sequence, and callback runs only after both
    // coroutines finish.
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.UpdateWeapons(null));
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.UpdateWeaponMaterials(null));
   }
   callback(weaponInfo, successGrade, barracksCode, serverCode);
   yield break;
  }
 }

 /// <summary>
 /// Fetches guardian info from the plant and converts it into a GuardianData, then refreshes the
 /// guardian list before calling back. guardianData stays null on error paths.
 /// </summary>
 public static IEnumerator GetGuardianInfo(System.Action<Share.GuardianData, Share.SERVER_PLANT_CODE, Share.SERVER_CODE> callback) {
  while (true) {
   Share.GuardianData guardianData = null;
   Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;
   Share.SERVER_PLANT_CODE plantCode = Share.SERVER_PLANT_CODE.OK;
   while (TelretiaOnlineProc.isConnecting) {
    yield return null;
   }
   TelretiaOnlineProc.isConnecting = true;
   SELDANOR.Plant.getGuardianInfo(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
   while (!SELDANOR.ManagerBase<SELDANOR.Plant>.isDone()) {
    yield return null;
   }
   TelretiaOnlineProc.isConnecting = false;
   if ((TelretiaOnlineProc.IsServerError() || SELDANOR.ManagerBase<SELDANOR.Plant>.isError())) {
    if (TelretiaOnlineProc.IsServerResultError(out serverCode)) {
     plantCode = (Share.SERVER_PLANT_CODE)serverCode;
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    else if (TelretiaOnlineProc.IsWebError()) {
     plantCode = Share.SERVER_PLANT_CODE.CANT_CONNECTION;
     serverCode = Share.SERVER_CODE.CANT_CONNECTION;
    }
    else {
     plantCode = (Share.SERVER_PLANT_CODE)SELDANOR.ManagerBase<SELDANOR.Plant>.getErrorCode();
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)plantCode, serverCode, TelretiaOnlineProc.ConnectType.BLANK, false, false, false, false, 0f, false));
    if (plantCode == Share.SERVER_PLANT_CODE.CANT_CONNECTION || plantCode == Share.SERVER_PLANT_CODE.TIMEOUT) {
     continue;
    }
    if (TelretiaOnlineProc.IsFatalError((int)plantCode)) {
     yield break;
    }
   }
   else {
    SELDANOR.GuardianInfo guardianInfo = SELDANOR.Plant.getGuardianInfoResult();
    // Collects the skill ids in list order. A skillCount of 0 yields an empty array.
    int[] skills = new int[guardianInfo.skillCount];
    for (int i = 0; i < guardianInfo.skillCount; i++) {
     skills[i] = guardianInfo.skillList(i).skillId;
    }
    // The first argument is passed as 0, and growth is converted to float for MakeGuardianData.
    guardianData = GameDataHolder.Instance.MakeGuardianData(0, guardianInfo.guardianNo, guardianInfo.level, guardianInfo.type, (float)guardianInfo.growth, skills);
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.UpdateGuardians(null, 0f));
   }
   callback(guardianData, plantCode, serverCode);
   yield break;
  }
 }

 /// <summary>
 /// Fetches the plant's weapon material stock as pairs of material number and quantity, then
 /// refreshes local weapon materials. materials is null only on error paths.
 /// </summary>
 public static IEnumerator GetWeaponMaterialInfo(System.Action<evrovel.Pair<int, int>[], Share.SERVER_PLANT_CODE, Share.SERVER_CODE> callback) {
  while (true) {
   evrovel.Pair<int, int>[] materials = null;
   Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;
   Share.SERVER_PLANT_CODE plantCode = Share.SERVER_PLANT_CODE.OK;
   while (TelretiaOnlineProc.isConnecting) {
    yield return null;
   }
   TelretiaOnlineProc.isConnecting = true;
   SELDANOR.Plant.getWeaponMaterialInfo(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
   while (!SELDANOR.ManagerBase<SELDANOR.Plant>.isDone()) {
    yield return null;
   }
   TelretiaOnlineProc.isConnecting = false;
   if ((TelretiaOnlineProc.IsServerError() || SELDANOR.ManagerBase<SELDANOR.Plant>.isError())) {
    if (TelretiaOnlineProc.IsServerResultError(out serverCode)) {
     plantCode = (Share.SERVER_PLANT_CODE)serverCode;
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    else if (TelretiaOnlineProc.IsWebError()) {
     plantCode = Share.SERVER_PLANT_CODE.CANT_CONNECTION;
     serverCode = Share.SERVER_CODE.CANT_CONNECTION;
    }
    else {
     plantCode = (Share.SERVER_PLANT_CODE)SELDANOR.ManagerBase<SELDANOR.Plant>.getErrorCode();
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)plantCode, serverCode, TelretiaOnlineProc.ConnectType.BLANK, false, false, false, false, 0f, false));
    if (plantCode == Share.SERVER_PLANT_CODE.CANT_CONNECTION || plantCode == Share.SERVER_PLANT_CODE.TIMEOUT) {
     continue;
    }
    if (TelretiaOnlineProc.IsFatalError((int)plantCode)) {
     yield break;
    }
   }
   else {
    SELDANOR.WeaponMaterialInfo materialInfo = SELDANOR.Plant.getWeaponMaterialInfoResult();
    // One pair per entry in server order. For example, a count of 2 with entries (5, 10) and (7,
    // 3) gives [(5,10), (7,3)]. A count of 0 gives an empty array, not null.
    materials = new evrovel.Pair<int, int>[materialInfo.count];
    for (int i = 0; i < materialInfo.count; i++) {
     materials[i] = evrovel.Pair.New<int, int>(materialInfo.list(i).materialNo, materialInfo.list(i).num);
    }
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.UpdateWeaponMaterials(null));
   }
   callback(materials, plantCode, serverCode);
   yield break;
  }
 }

 /// <summary>
 /// Loads the friend list and pending requests once, with no retry. On success it rebuilds the
 /// new-friend and request counters, the castle badge and friendIdList. A non-fatal error calls
 /// back with empty arrays and the error code. A fatal error shows the dialog and skips the
 /// callback.
 /// </summary>
 public static IEnumerator GetFriendList(System.Action<Share.FriendData[], Share.FriendData[], Share.SERVER_CODE> callback) {
  List<Share.FriendData> friends = new List<Share.FriendData>();
  List<Share.FriendData> requests = new List<Share.FriendData>();
  Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;
  while (TelretiaOnlineProc.isConnecting) {
   yield return null;
  }
  TelretiaOnlineProc.isConnecting = true;
  SELDANOR.Friend.getFriendList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
  while (!SELDANOR.ManagerBase<SELDANOR.Friend>.isDone()) {
   yield return null;
  }
  TelretiaOnlineProc.isConnecting = false;
  // The dirty flag is cleared whether or not the request succeeded.
  TelretiaOnlineProc.isFriendDirty = false;
  if ((TelretiaOnlineProc.IsServerError() || SELDANOR.ManagerBase<SELDANOR.Friend>.isError())) {
   // When the server reported a result error, the out parameter already holds its code. Otherwise
   // a web error or the manager's error code is cast straight into SERVER_CODE.
   if (!TelretiaOnlineProc.IsServerResultError(out serverCode)) {
    if (TelretiaOnlineProc.IsWebError()) {
     serverCode = Share.SERVER_CODE.CANT_CONNECTION;
    }
    else {
     serverCode = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Friend>.getErrorCode();
    }
   }
   // Here the dialog is shown only for fatal codes, using ConnectType.CONNECT.
   if (TelretiaOnlineProc.IsFatalError((int)serverCode)) {
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)serverCode, serverCode, TelretiaOnlineProc.ConnectType.CONNECT, false, false, false, false, 0f, false));
    yield break;
   }
  }
  else {
   // Counters are recounted from zero in the work fields. For example, three friends with two
   // marked new give newFriendCountWork 2.
   TelretiaOnlineProc.newFriendCountWork = 0;
   for (int i = 0; i < SELDANOR.Friend.getFriendListResult().friendCount; i++) {
    SELDANOR.FriendListItem item = SELDANOR.Friend.getFriendListResult().friendList(i);
    // lastLoginTime is converted from Unix time before GetLastTime formats it. isNew is stored as
    // a bool, true when it is non-zero.
    Share.FriendData friend = new Share.FriendData(item.userId, item.userName, item.level, TelretiaOnlineProc.GetLastTime(TelretiaOnlineProc.UnixTimeToSystemDate(item.lastLoginTime)), item.leaderNo, item.leaderLevel, item.comment, item.rank, item.isNew != 0, item.isFavorite);
    friends.Add(friend);
    if (item.isNew != 0) {
     TelretiaOnlineProc.newFriendCountWork++;
    }
   }
   TelretiaOnlineProc.friendRequestCountWork = 0;
   for (int i = 0; i < SELDANOR.Friend.getFriendListResult().reqFriendCount; i++) {
    SELDANOR.FriendListItem item = SELDANOR.Friend.getFriendListResult().reqFriendList(i);
    Share.FriendData request = new Share.FriendData(item.userId, item.userName, item.level, TelretiaOnlineProc.GetLastTime(TelretiaOnlineProc.UnixTimeToSystemDate(item.lastLoginTime)), item.leaderNo, item.leaderLevel, item.comment, item.rank, item.isNew != 0, item.isFavorite);
    requests.Add(request);
    // Every pending request counts toward the request total, whatever its isNew value.
    TelretiaOnlineProc.friendRequestCountWork++;
   }
   if (TelretiaOnlineProc.newFriendCountWork != TelretiaOnlineProc.newFriendCount) {
    TelretiaOnlineProc.newFriendCount = TelretiaOnlineProc.newFriendCountWork;
   }
   if (TelretiaOnlineProc.friendRequestCountWork != TelretiaOnlineProc.friendRequestCount) {
    TelretiaOnlineProc.friendRequestCount = TelretiaOnlineProc.friendRequestCountWork;
   }
   // The badge shows requests plus new friends, so 1 request and 2 new friends display 3. It is
   // updated only when the town GUI singleton exists.
   if (SingletonMonoBehaviour<GUI_TownB_Properties>.Instance != null) {
    GUI_FactoryProperties factoryProperties = SingletonMonoBehaviour<GUI_TownB_Properties>.Instance.factoryProperties;
    factoryProperties.kingCastle.badgeCount = TelretiaOnlineProc.friendRequestCount + TelretiaOnlineProc.newFriendCount;
   }
   // friendIdList is rebuilt to hold exactly the accepted friends' ids in list order. Pending
   // requests are not included.
   TelretiaOnlineProc.friendIdList.Clear();
   for (int i = 0; i < friends.Count; i++) {
    TelretiaOnlineProc.friendIdList.Add(friends[i].userId);
   }
  }
  // This is the only coroutine here that tolerates a null callback.
  if (callback != null) {
   callback(friends.ToArray(), requests.ToArray(), serverCode);
  }
 }

 /// <summary>
 /// Removes a friend on the server and drops the id from friendIdList. callback must be non-null,
 /// and it is skipped when the error is fatal.
 /// </summary>
 public static IEnumerator DeleteFriend(Share.FriendData friend, System.Action<Share.SERVER_FRIEND_CODE, Share.SERVER_CODE> callback) {
  Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;
  Share.SERVER_FRIEND_CODE friendCode = Share.SERVER_FRIEND_CODE.OK;
  while (TelretiaOnlineProc.isConnecting) {
   yield return null;
  }
  TelretiaOnlineProc.isConnecting = true;
  SELDANOR.Friend.deleteFriend(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, friend.userId);
  while (!SELDANOR.ManagerBase<SELDANOR.Friend>.isDone()) {
   yield return null;
  }
  TelretiaOnlineProc.isConnecting = false;
  TelretiaOnlineProc.isFriendDirty = false;
  if ((TelretiaOnlineProc.IsServerError() || SELDANOR.ManagerBase<SELDANOR.Friend>.isError())) {
   if (TelretiaOnlineProc.IsServerResultError(out serverCode)) {
    friendCode = (Share.SERVER_FRIEND_CODE)serverCode;
    serverCode = Share.SERVER_CODE.PROC_ERROR;
   }
   else if (TelretiaOnlineProc.IsWebError()) {
    friendCode = Share.SERVER_FRIEND_CODE.CANT_CONNECTION;
    serverCode = Share.SERVER_CODE.CANT_CONNECTION;
   }
   else {
    friendCode = (Share.SERVER_FRIEND_CODE)SELDANOR.ManagerBase<SELDANOR.Friend>.getErrorCode();
    // A manager error of DELETE_NO_FRIEND is reported to the caller as OK. That path goes through
    // the error branch, so friendIdList is left unchanged.
    if (friendCode == Share.SERVER_FRIEND_CODE.DELETE_NO_FRIEND) {
     friendCode = Share.SERVER_FRIEND_CODE.OK;
    }
    else {
     serverCode = Share.SERVER_CODE.PROC_ERROR;
    }
   }
   // Only fatal codes show the dialog and end without a callback. Other errors reach callback with
   // their codes.
   if (TelretiaOnlineProc.IsFatalError((int)friendCode)) {
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)friendCode, serverCode, TelretiaOnlineProc.ConnectType.CONNECT, false, false, false, false, 0f, false));
    yield break;
   }
  }
  else {
   // Removes the first matching id. Nothing happens if the id is absent.
   TelretiaOnlineProc.friendIdList.Remove(friend.userId);
  }
  callback(friendCode, serverCode);
 }

 /// <summary>
 /// Accepts a pending friend request. On success it adds the id to friendIdList, moves one count
 /// from requests to new friends and refreshes the castle badge. callback must be non-null.
 /// </summary>
 public static IEnumerator AcceptFriend(Share.FriendData friend, System.Action<Share.SERVER_FRIEND_CODE, Share.SERVER_CODE> callback) {
  Share.SERVER_CODE serverCode = Share.SERVER_CODE.OK;
  Share.SERVER_FRIEND_CODE friendCode = Share.SERVER_FRIEND_CODE.OK;
  while (TelretiaOnlineProc.isConnecting) {
   yield return null;
  }
  TelretiaOnlineProc.isConnecting = true;
  SELDANOR.Friend.acceptFriend(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, friend.userId);
  while (!SELDANOR.ManagerBase<SELDANOR.Friend>.isDone()) {
   yield return null;
  }
  TelretiaOnlineProc.isConnecting = false;
  TelretiaOnlineProc.isFriendDirty = false;
  if ((TelretiaOnlineProc.IsServerError() || SELDANOR.ManagerBase<SELDANOR.Friend>.isError())) {
   if (TelretiaOnlineProc.IsServerResultError(out serverCode)) {
    friendCode = (Share.SERVER_FRIEND_CODE)serverCode;
    serverCode = Share.SERVER_CODE.PROC_ERROR;
   }
   else if (TelretiaOnlineProc.IsWebError()) {
    friendCode = Share.SERVER_FRIEND_CODE.CANT_CONNECTION;
    serverCode = Share.SERVER_CODE.CANT_CONNECTION;
   }
   else {
    // As in the other requests, a manager error is reported as PROC_ERROR together with the
    // manager's own friend code.
    serverCode = Share.SERVER_CODE.PROC_ERROR;
    friendCode = (Share.SERVER_FRIEND_CODE)SELDANOR.ManagerBase<SELDANOR.Friend>.getErrorCode();
   }
   if (TelretiaOnlineProc.IsFatalError((int)friendCode)) {
    yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)friendCode, serverCode, TelretiaOnlineProc.ConnectType.CONNECT, false, false, false, false, 0f, false));
    yield break;
   }
  }
  else {
   TelretiaOnlineProc.friendIdList.Add(friend.userId);
   // The request count is decremented but clamped at zero. A count of 0 becomes -1 and is then
   // reset to 0, so the badge never goes negative.
   if ((TelretiaOnlineProc.friendRequestCount = TelretiaOnlineProc.friendRequestCount - 1) < 0) {
    TelretiaOnlineProc.friendRequestCount = 0;
   }
   // The accepted friend counts as new until the next GetFriendList recount replaces both
   // counters.
   TelretiaOnlineProc.newFriendCount++;
   if (SingletonMonoBehaviour<GUI_TownB_Properties>.Instance != null) {
    GUI_FactoryProperties factoryProperties = SingletonMonoBehaviour<GUI_TownB_Properties>.Instance.factoryProperties;
    factoryProperties.kingCastle.badgeCount = TelretiaOnlineProc.friendRequestCount + TelretiaOnlineProc.newFriendCount;
   }
  }
  callback(friendCode, serverCode);
 }
}
