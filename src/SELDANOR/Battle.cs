/*
 * Static facade for the battle, quest and PvP server calls. Each call has two parts: a launcher
 * that starts a coroutine on the caller's MonoBehaviour, and a getter that builds a typed result
 * from WebAPI.RootJson. Every coroutine runs the same steps: Battle.PreCoroutine(null), one WebAPI
 * request, a wait that checks WebAPI.isDone() once per frame, then Battle.PostCoroutine(null,
 * null). All getters read the same static RootJson. So a caller should issue a request, wait until
 * that coroutine has passed its wait loop, and read the matching getter before it issues another
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
    /// <summary>
    /// Every member is static, so no Battle instance is ever created here. The PreCoroutine and
    /// PostCoroutine hooks are reached through the ManagerBase&lt;Battle&gt; base class. This class
    /// keeps no state of its own; any state between a request and its result lives in WebAPI.
    /// </summary>
    public class Battle : ManagerBase<Battle>
    {
        // ヘルパー リスト取得
        public static HelperList getHelperListResult()
        {
            // Builds a new wrapper from whatever WebAPI.RootJson holds at the moment of the call,
            // so it is only meaningful right after getHelperList's coroutine has finished. Each
            // call constructs a fresh object rather than returning a cached one.
            return new HelperList(WebAPI.RootJson);
        }
        // クエストリスト取得
        public static QuestList getQuestListResult()
        {
            return new QuestList(WebAPI.RootJson);
        }

        // バトル開始
        public static DropItemList getStartBattleResult()
        {
            // The result of startBattle is read as a DropItemList, so the start response is parsed
            // as the quest's drop list.
            return new DropItemList(WebAPI.RootJson);
        }

        // バトル終了
        public static BattleResult getEndBattleResult()
        {
            return new BattleResult(WebAPI.RootJson);
        }

        // コンティニュー
        public static continueBattleResult getContinueBattleResult()
        {
            // continueBattleResult keeps its lower-case type name as declared; it wraps the
            // response to continueBattle.
            return new continueBattleResult(WebAPI.RootJson);
        }

        public static void getHelperList(MonoBehaviour mono)
        {
            // StartCoroutine runs the coroutine synchronously up to its first yield. PreCoroutine
            // and the WebAPI request have therefore already been issued when this method returns.
            // The rest of the coroutine then runs frame by frame on the given MonoBehaviour, so
            // passing a null mono throws here.
            mono.StartCoroutine(getHelperListCoroutine(mono));
        }
        public static void getQuestList(MonoBehaviour mono)
        {
            mono.StartCoroutine(getQuestListCoroutine(mono));
        }
        public static void startBattle(MonoBehaviour mono, int questId, int sid, int findex, int lv, int op, long helperFUserId, int sgnCode, int snum, int cnt, int skipMode, int canCry)
        {
            // All eleven values go to WebAPI.startBattle unchanged and in the same order, so the
            // parameter order here must match WebAPI.startBattle exactly.
            mono.StartCoroutine(startBattleCoroutine(mono, questId, sid, findex, lv, op, helperFUserId, sgnCode, snum, cnt, skipMode, canCry));
        }
        public static void endBattle(MonoBehaviour mono, EndBattleParam o)
        {
            // Because the coroutine runs up to its first yield inside StartCoroutine,
            // o.getDictionary() is evaluated before endBattle returns. If o is null, the exception
            // is raised during this call, after PreCoroutine has already run.
            mono.StartCoroutine(endBattleCoroutine(mono, o));
        }
        public static void continueBattle(MonoBehaviour mono, int contK)
        {
            mono.StartCoroutine(continueBattleCoroutine(mono, contK));
        }
        static IEnumerator getHelperListCoroutine(MonoBehaviour mono)
        {
            // Runs first, before any request is sent; the request comes next and PostCoroutine
            // comes last, after the wait.
            Battle.PreCoroutine(null);
            WebAPI.getHelperList(mono);
            // Yielding null resumes on the next frame, so isDone is polled once per frame. The
            // loop ends only when WebAPI.isDone() returns true.
            while (!WebAPI.isDone()) {yield return null;}
            // Reached only after the request reports done, which is why the result getters are
            // read after this point.
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator getQuestListCoroutine(MonoBehaviour mono)
        {
            Battle.PreCoroutine(null);
            WebAPI.getQuestList(mono);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator startBattleCoroutine(MonoBehaviour mono, int questId, int sid, int findex, int lv, int op, long helperFUserId, int sgnCode, int snum, int cnt, int skipMode, int canCry)
        {
            Battle.PreCoroutine(null);
            WebAPI.startBattle(mono, questId, sid, findex, lv, op, helperFUserId, sgnCode, snum, cnt, skipMode, canCry);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator endBattleCoroutine(MonoBehaviour mono, EndBattleParam o)
        {
            Battle.PreCoroutine(null);
            // The parameter object is turned into a dictionary here rather than sent as is. Any
            // change to EndBattleParam's fields affects the request only through getDictionary.
            WebAPI.endBattle(mono, o.getDictionary());
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator continueBattleCoroutine(MonoBehaviour mono, int contK)
        {
            Battle.PreCoroutine(null);
            WebAPI.continueBattle(mono, contK);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }

        // マッチングプレイヤー取得
        public static MachtPvPPlayer getMatchPvpPlayerResult()
        {
            // MachtPvPPlayer is used with its spelling as declared; it wraps the response to
            // matchPvpPlayer and matchPvpPlayerNext.
            return new MachtPvPPlayer(WebAPI.RootJson);
        }

        // PvPバトル終了
        public static PvPBattleResult getPvPBattleResult()
        {
            return new PvPBattleResult(WebAPI.RootJson);
        }
        public static int getNtcStrategyResult()
        {
            // Unlike the other getters, this one does not wrap the whole root. It returns the
            // single integer under the response key "jewel", as parsed by
            // WebAPI.getResponseKeyInt.
            return WebAPI.getResponseKeyInt("jewel");
        }
        public static PvPHistory getPvpHistResult()
        {
            return new PvPHistory(WebAPI.RootJson);
        }

        public static PvPRanking getPvpRankingResult()
        {
            return new PvPRanking(WebAPI.RootJson);
        }

        public static PvPRankingDetail getPvpRankingDetailResult()
        {
            return new PvPRankingDetail(WebAPI.RootJson);
        }

        public static makeInitGuardianResult getMakeInitGuardianResult()
        {
            return new makeInitGuardianResult(WebAPI.RootJson);
        }

        public static PvPPlayerList getPvpPlayerListResult()
        {
            return new PvPPlayerList(WebAPI.RootJson);
        }

        public static StartPvpBattleResult getStartPvpBattleResult()
        {
            // Wraps the response to startPvpBattle, which sends a jewel count along with the
            // opponent's user id.
            return new StartPvpBattleResult(WebAPI.RootJson);
        }

        public static ManageResourceList getManageResourceListResult()
        {
            return new ManageResourceList(WebAPI.RootJson);
        }

        public static void matchPvpPlayer(MonoBehaviour mono)
        {
            mono.StartCoroutine(matchPvpPlayerCoroutine(mono));
        }
        public static void matchPvpPlayerNext(MonoBehaviour mono, long heroId)
        {
            // Same launch pattern as matchPvpPlayer, with the hero id forwarded to
            // WebAPI.matchPvpPlayerNext.
            mono.StartCoroutine(matchPvpPlayerNextCoroutine(mono, heroId));
        }
        public static void endPvpBattle(MonoBehaviour mono, EndPvPBattleParam o)
        {
            mono.StartCoroutine(endPvpBattleCoroutine(mono, o));
        }
        public static void ntcStrategy(MonoBehaviour mono, long targetUserId, int ownMPoint, int targetMPoint)
        {
            // The target user id and both point values are passed through in this order to
            // WebAPI.ntcStrategy; the result is read with getNtcStrategyResult.
            mono.StartCoroutine(ntcStrategyCoroutine(mono, targetUserId, ownMPoint, targetMPoint));
        }
        public static void getPvpHist(MonoBehaviour mono)
        {
            mono.StartCoroutine(getPvpHistCoroutine(mono));
        }
        public static void getPvpReplayData(MonoBehaviour mono, long pvpId)
        {
            mono.StartCoroutine(getPvpReplayDataCoroutine(mono, pvpId));
        }
        public static void getPvpRanking(MonoBehaviour mono)
        {
            mono.StartCoroutine(getPvpRankingCoroutine(mono));
        }
        public static void getPvpRankingDetail(MonoBehaviour mono, int pageNo, int startTime, int endTime, int limitRank, int underCapRank, int myRankDisp, int pvpDataDisp, int coinDisp)
        {
            // The page number, the time range and the six display or rank flags are passed
            // unchanged, in this order, to WebAPI.getPvpRankingDetail. Their order must match that
            // method.
            mono.StartCoroutine(getPvpRankingDetailCoroutine(mono, pageNo, startTime, endTime, limitRank, underCapRank, myRankDisp, pvpDataDisp, coinDisp));
        }
        public static void setPvpStatus(MonoBehaviour mono, int useRank)
        {
            mono.StartCoroutine(setPvpStatusCoroutine(mono, useRank));
        }
        public static void makeInitGuardian(MonoBehaviour mono)
        {
            mono.StartCoroutine(makeInitGuardianCoroutine(mono));
        }
        public static void setPvpTutorialDone(MonoBehaviour mono, PvPTutorialDoneParam o)
        {
            // As with endBattle, o.getDictionary() runs inside this call, before StartCoroutine
            // returns.
            mono.StartCoroutine(setPvpTutorialDoneCoroutine(mono, o));
        }
        public static void getPvpPlayerList(MonoBehaviour mono)
        {
            mono.StartCoroutine(getPvpPlayerListCoroutine(mono));
        }
        public static void cancelPvpBattle(MonoBehaviour mono)
        {
            // Takes no arguments besides mono; the request carries no data from this class.
            mono.StartCoroutine(cancelPvpBattleCoroutine(mono));
        }
        public static void startPvpBattle(MonoBehaviour mono, long mUserId, int jewel)
        {
            mono.StartCoroutine(startPvpBattleCoroutine(mono, mUserId, jewel));
        }
        public static void getManageResourceList(MonoBehaviour mono, int kind)
        {
            mono.StartCoroutine(getManageResourceListCoroutine(mono, kind));
        }

        /// <summary>
        /// The PvP coroutines below repeat the same four steps as the quest coroutines above, each
        /// sending one WebAPI request.
        /// </summary>
        static IEnumerator matchPvpPlayerCoroutine(MonoBehaviour mono)
        {
            Battle.PreCoroutine(null);
            WebAPI.matchPvpPlayer(mono);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator matchPvpPlayerNextCoroutine(MonoBehaviour mono, long heroId)
        {
            Battle.PreCoroutine(null);
            WebAPI.matchPvpPlayerNext(mono, heroId);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator endPvpBattleCoroutine(MonoBehaviour mono, EndPvPBattleParam o)
        {
            Battle.PreCoroutine(null);
            // EndPvPBattleParam is converted through getDictionary in the same way as
            // EndBattleParam in endBattleCoroutine.
            WebAPI.endPvpBattle(mono, o.getDictionary());
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator ntcStrategyCoroutine(MonoBehaviour mono, long targetUserId, int ownMPoint, int targetMPoint)
        {
            Battle.PreCoroutine(null);
            WebAPI.ntcStrategy(mono, targetUserId, ownMPoint, targetMPoint);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator getPvpHistCoroutine(MonoBehaviour mono)
        {
            Battle.PreCoroutine(null);
            WebAPI.getPvpHist(mono);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator getPvpReplayDataCoroutine(MonoBehaviour mono, long pvpId)
        {
            Battle.PreCoroutine(null);
            WebAPI.getPvpReplayData(mono, pvpId);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator getPvpRankingCoroutine(MonoBehaviour mono)
        {
            Battle.PreCoroutine(null);
            WebAPI.getPvpRanking(mono);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator getPvpRankingDetailCoroutine(MonoBehaviour mono, int pageNo, int startTime, int endTime, int limitRank, int underCapRank, int myRankDisp, int pvpDataDisp, int coinDisp)
        {
            Battle.PreCoroutine(null);
            // This is the widest forwarded call; each of the eight integers keeps its position
            // from getPvpRankingDetail.
            WebAPI.getPvpRankingDetail(mono, pageNo, startTime, endTime, limitRank, underCapRank, myRankDisp, pvpDataDisp, coinDisp);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator setPvpStatusCoroutine(MonoBehaviour mono, int useRank)
        {
            Battle.PreCoroutine(null);
            WebAPI.setPvpStatus(mono, useRank);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator makeInitGuardianCoroutine(MonoBehaviour mono)
        {
            Battle.PreCoroutine(null);
            WebAPI.makeInitGuardian(mono);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator setPvpTutorialDoneCoroutine(MonoBehaviour mono, PvPTutorialDoneParam o)
        {
            Battle.PreCoroutine(null);
            // The tutorial-done parameters are sent as a dictionary built from o at this point.
            WebAPI.setPvpTutorialDone(mono, o.getDictionary());
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator getPvpPlayerListCoroutine(MonoBehaviour mono)
        {
            Battle.PreCoroutine(null);
            WebAPI.getPvpPlayerList(mono);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator cancelPvpBattleCoroutine(MonoBehaviour mono)
        {
            Battle.PreCoroutine(null);
            WebAPI.cancelPvpBattle(mono);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator startPvpBattleCoroutine(MonoBehaviour mono, long mUserId, int jewel)
        {
            Battle.PreCoroutine(null);
            // mUserId and jewel are forwarded unchanged; getStartPvpBattleResult reads the
            // response once the loop below ends.
            WebAPI.startPvpBattle(mono, mUserId, jewel);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
        static IEnumerator getManageResourceListCoroutine(MonoBehaviour mono, int kind)
        {
            Battle.PreCoroutine(null);
            // kind is passed straight to WebAPI.getManageResourceList. The result is read with
            // getManageResourceListResult after PostCoroutine has run.
            WebAPI.getManageResourceList(mono, kind);
            while (!WebAPI.isDone()) {yield return null;}
            Battle.PostCoroutine(null, null);
        }
    }
}
