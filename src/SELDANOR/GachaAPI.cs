/*
 * Wraps the gacha list and draw answers as typed JSON views and runs both requests as coroutines.
 * The Gacha manager has two layers: getGachaList and turnGacha only send the request and wait,
 * leaving callers to read the raw views. getGachaData and execGacha send the same requests and
 * then, inside the delegates passed to PostCoroutine, convert the views into the game's Share
 * types. The converted results are kept in one static GachaInfo. Every coroutine calls
 * PreCoroutine, issues the request, yields once per frame until WebAPI.isDone() is true, and then
 * calls PostCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELDANOR.SelvaTec;

namespace SELDANOR {
/// <summary>
/// Gives a view of the list answer. gachaListCnt is the server's count and serves as the loop bound
/// when the entries are read.
/// </summary>
public class GachaList : JSONSupport {
    public GachaList (Dictionary<string, object> j) : base(j) {
    }
    public int gachaListCnt {
        get {return getInt("gachaListCnt");}
    }
    /// <summary>
    /// Builds a new wrapper around entry i of the gachaList array on every call, so callers that
    /// loop should read it once per index.
    /// </summary>
    public GachaListItem gachaList(int i) {
        return new GachaListItem(getListItem("gachaList", i));
    }
}

/// <summary>
/// Holds one gacha entry. Each turn1 field has a turn11 twin with the same meaning, one for the
/// single draw and one for the 11-draw.
/// </summary>
public class GachaListItem : JSONSupport {
    public GachaListItem (Dictionary<string, object> j) : base(j) {
    }
    public int gachaType {
        get {return getInt("gachaType");}
    }
    public int gachaNo {
        get {return getInt("gachaNo");}
    }
    public int consumePtType {
        get {return getInt("consumePtType");}
    }
	
	// 1 枚引いた時のコスト數
    public int turn1ConsumePtCnt {
        get {return getInt("turn1ConsumePtCnt");}
    }
	// 11 枚引いた時のコスト數
    public int turn11ConsumePtCnt {
        get {return getInt("turn11ConsumePtCnt");}
    }
	
	// gacha URL
    public string newsUrl {
        get {return getString("newsUrl");}
    }
	// 詳細 URL
    public string gachaRatePageUrl {
        get {return getString("gachaRatePageUrl");}
    }
	// 回數
    public int turn1TurnCnt {
        get {return getInt("turn1TurnCnt");}
    }
	
	// 前のか率
    public float turn1BeforeUrRate {
        get {return getFloat("turn1BeforeUrRate");}
    }
	// 後のか率
    public float turn1AfterUrRate {
        get {return getFloat("turn1AfterUrRate");}
    }
    public int turn1DiscountRate {
        get {return getInt("turn1DiscountRate");}
    }
	// 特典
    public string turn1Bonus {
        get {return getString("turn1Bonus");}
    }
	// 回數リセットの時間
    public long turn1ResetTime {
        get {return getLong("turn1ResetTime");}
    }

	// 回數
    public int turn11TurnCnt {
        get {return getInt("turn11TurnCnt");}
    }
	// 前のか率
    public float turn11BeforeUrRate {
        get {return getFloat("turn11BeforeUrRate");}
    }
	// 後のか率
    public float turn11AfterUrRate {
        get {return getFloat("turn11AfterUrRate");}
    }
    public int turn11DiscountRate {
        get {return getInt("turn11DiscountRate");}
    }
	// 特典
    public string turn11Bonus {
        get {return getString("turn11Bonus");}
    }
	// 回數リセットの時間
    public long turn11ResetTime {
        get {return getLong("turn11ResetTime");}
    }

    public string ozq { get { return getString("ozq"); } }
    public string ࡀ { get { return getString("ࡀ"); } }
}


/// <summary>
/// Holds a draw answer. It has two independent count and list pairs, troopsListCnt/troopsList and
/// getRewardCnt/getRewardList, and each count bounds its own list.
/// </summary>
public class GachaResult : JSONSupport {
    public GachaResult (Dictionary<string, object> j) : base(j) {
    }
    public int troopsListCnt {
        get {return getInt("troopsListCnt");}
    }
    public GachaTroopsListItem troopsList(int i) {
        return new GachaTroopsListItem(getListItem("troopsList", i));
    }

    public int troopsCnt {
        get {return getInt("troopsCnt");}
    }
    public int jewel {
        get {return getInt("jewel");}
    }
    public int ticket {
        get {return getInt("ticket");}
    }

    public int getRewardCnt {
        get {return getInt("getRewardCnt");}
    }
    public GachaRewardListItem getRewardList(int i) {
        return new GachaRewardListItem(getListItem("getRewardList", i));
    }

}

public class GachaTroopsListItem : JSONSupport {
    public GachaTroopsListItem (Dictionary<string, object> j) : base(j) {
    }
    public int troopsNo {
        get {return getInt("troopsNo");}
    }
    public int rarity {
        get {return getInt("rarity");}
    }
    /// <summary>
    /// This flag arrives as an int; execGacha treats only the value 1 as new.
    /// </summary>
    public int isNew {
        get {return getInt("isNew");}
    }
    public long uTroopsIdx {
        get {return getLong("uTroopsIdx");}
    }
}

public class GachaRewardListItem : JSONSupport {
    public GachaRewardListItem (Dictionary<string, object> j) : base(j) {
    }
    public int rewardDataType {
        get {return getInt("rewardDataType");}
    }
    public int rewardDataValue1 {
        get {return getInt("rewardDataValue1");}
    }
    public int rewardDataValue2 {
        get {return getInt("rewardDataValue2");}
    }
    public int rewardDataCnt {
        get {return getInt("rewardDataCnt");}
    }
}

/// <summary>
/// Holds the static request helpers and the shared converted data; it has no per-instance state.
/// </summary>
public class Gacha : ManagerBase<Gacha> {
    public static GachaList getGachaListResult() {
        return new GachaList(WebAPI.RootJson);
    }

    public static GachaResult getTurnGachaResult() {
        return new GachaResult(WebAPI.RootJson);
    }

    // **************************************************
    // gacha List
    // **************************************************
    public static void getGachaList(MonoBehaviour mono) {
        mono.StartCoroutine(getGachaListCoroutine(mono));
    }

    static IEnumerator getGachaListCoroutine(MonoBehaviour mono) {
        PreCoroutine();

        WebAPI.getGachaList(mono);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    // **************************************************
    // turn gacha
    // **************************************************
    public static void turnGacha(MonoBehaviour mono, int gachaType, int gachaNo, int turn) {
        mono.StartCoroutine(turnGachaCoroutine(mono, gachaType, gachaNo, turn));
    }

    /// <summary>
    /// Passes its arguments to WebAPI.turnGacha in the order received; execGacha calls the same
    /// request with a different second argument.
    /// </summary>
    static IEnumerator turnGachaCoroutine(MonoBehaviour mono, int gachaType, int gachaNo, int turn) {
        PreCoroutine();

        WebAPI.turnGacha(mono, gachaType, gachaNo, turn);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine();
    }

    // **************************************************
    // the gacha list and a draw as the game reads them (TelretiaOnlineProc.Gacha_GetGacaData,
    // Gacha_ExecGacha)
    // **************************************************
    /// <summary>What the last list and draw answers held, as the game's data.</summary>
    public class GachaInfo {
        /// <summary>
        /// The array starts empty rather than null, so count is 0 and loops are safe before the
        /// first fetch succeeds.
        /// </summary>
        public class GachaListData {
            public Share.GachaData[] gachas = new Share.GachaData[0];
            public int count { get { return gachas.Length; } }
        }
        public class CastleResult {
            public Share.SERVER_CASTLE_CODE code = Share.SERVER_CASTLE_CODE.OK;
        }
        public class ExecResultData {
            public CastleResult castle = new CastleResult();
            public Share.ReceivedItemInformation[] receivedItems = new Share.ReceivedItemInformation[0];
            public Share.TurnGachaData[] turnGachas = new Share.TurnGachaData[0];
        }
        public GachaListData gachaList = new GachaListData();
        public ExecResultData execResult = new ExecResultData();
    }

    /// <summary>
    /// A single instance is shared by every caller. execGacha replaces execResult on each draw, so
    /// a reference taken earlier to data.execResult keeps pointing at the old result.
    /// </summary>
    private static GachaInfo mData = new GachaInfo();
    public static GachaInfo data {
        get { return mData; }
    }

    /// <summary>Fetches the gacha list; on success data.gachaList holds one GachaData a gacha.</summary>
    public static void getGachaData(MonoBehaviour mono) {
        mono.StartCoroutine(getGachaDataCoroutine(mono));
    }

    static IEnumerator getGachaDataCoroutine(MonoBehaviour mono) {
        PreCoroutine();

        WebAPI.getGachaList(mono);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine(delegate {
            GachaList list = getGachaListResult();
            // The array is sized from the server's count. For example, a gachaListCnt of 3 gives
            // entries 0 to 2, each built from the matching list item.
            Share.GachaData[] gachas = new Share.GachaData[list.gachaListCnt];
            for (int i = 0; i < gachas.Length; i++) {
                GachaListItem item = list.gachaList(i);
                // The batch draws 11 (the turn11 prices); the gacha's number is its image id.
                gachas[i] = new Share.GachaData((Share.GACHA_TYPE)item.gachaType, item.gachaNo, (Share.GACHA_CONSUME_PT_TYPE)item.consumePtType,
                    11, item.turn1ConsumePtCnt, item.turn11ConsumePtCnt, string.Empty, string.Empty);
            }
            // The array is swapped in whole only at the end of the delegate, so readers see either
            // the previous list or the complete new one.
            mData.gachaList.gachas = gachas;
        });
    }

    /// <summary>
    /// Draws turnCnt times (1 or 11) from the gacha gachaNo; on success data.execResult holds the
    /// troops drawn and the rewards, on failure its castle code is the error.
    /// </summary>
    public static void execGacha(MonoBehaviour mono, int gachaNo, int turnCnt) {
        mono.StartCoroutine(execGachaCoroutine(mono, gachaNo, turnCnt));
    }

    static IEnumerator execGachaCoroutine(MonoBehaviour mono, int gachaNo, int turnCnt) {
        PreCoroutine();
        // The result is reset before sending, so a failed or pending draw never shows the troops
        // of the previous draw, and castle.code starts at OK.
        mData.execResult = new GachaInfo.ExecResultData();

        // turnType 0: the town tutorial's free draw, 1 a paid one.
        WebAPI.turnGacha(mono, gachaNo, ShareTutorial.Instance.GetNewGameTutorialData()._townTutorialMode ? 0 : 1, turnCnt);

        while (!WebAPI.isDone()) {
            yield return null;
        }

        PostCoroutine(delegate {
            GachaResult result = getTurnGachaResult();
            // One TurnGachaData is built per troops entry. For example, a troopsListCnt of 11
            // gives 11 entries, each with its rarity cast to Share.RARITY.
            Share.TurnGachaData[] turns = new Share.TurnGachaData[result.troopsListCnt];
            for (int i = 0; i < turns.Length; i++) {
                GachaTroopsListItem troops = result.troopsList(i);
                // Any isNew value other than 1, including 0, becomes false.
                turns[i] = new Share.TurnGachaData(troops.troopsNo, (Share.RARITY)troops.rarity, troops.isNew == 1, 0);
            }
            Share.ReceivedItemInformation[] items = new Share.ReceivedItemInformation[result.getRewardCnt];
            for (int i = 0; i < items.Length; i++) {
                GachaRewardListItem reward = result.getRewardList(i);
                // The constructor takes the type, value1, the count and then value2, which is not
                // the order of the JSON fields.
                items[i] = new Share.ReceivedItemInformation((Share.RECEIVED_ITEM_TYPE)reward.rewardDataType, reward.rewardDataValue1, reward.rewardDataCnt, reward.rewardDataValue2);
            }
            mData.execResult.turnGachas = turns;
            mData.execResult.receivedItems = items;
        }, delegate {
            // Copies the manager's mErrorCode into castle.code; the troops and reward arrays stay
            // empty from the earlier reset.
            mData.execResult.castle.code = (Share.SERVER_CASTLE_CODE)mErrorCode;
        });
    }
}

}
