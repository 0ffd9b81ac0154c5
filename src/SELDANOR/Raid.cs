/*
 * Wraps the raid web requests. Each public request method starts a coroutine on the caller's
 * MonoBehaviour, and that coroutine calls PreCoroutine, hands its arguments to the matching
 * SelvaTec.WebAPI call, polls WebAPI.isDone once per frame, then calls PostCoroutine. No response
 * is returned to the caller. The get...Result methods instead build a typed wrapper from the
 * shared WebAPI.RootJson as it stands at the moment they are called, so they belong after the
 * matching request coroutine has finished.
 */
using UnityEngine;
using System.Collections;
using SELDANOR;

namespace SELDANOR {

	///レイド
	public class Raid :  ManagerBase<Raid> {

		///レイド情報レスポンスを取得します
		public static RaidInfo getRaindInfoResult() {
			// Wraps whatever RootJson holds right now; nothing here checks that it came from a
			// raid info request.
			return new RaidInfo( SelvaTec.WebAPI.RootJson );
		}

		///バトル開始レスポンスを取得します
		public static RaidStartResult getStartRaidResult() { 
			return new RaidStartResult( SelvaTec.WebAPI.RootJson );
		}

		///バトル終了レスポンスを取得します
		public static RaidResult getEndRaidResult() {
			return new RaidResult( SelvaTec.WebAPI.RootJson );
		}
		///報酬リスト情報レスポンスを取得します
		public static RaidReward getRaidRewardResult() {
			return new RaidReward( SelvaTec.WebAPI.RootJson );
		}
		///ランキングリクエストレスポンスを取得します
		public static RaidRankingResult getRaidRankingResult() {
			return new RaidRankingResult( SelvaTec.WebAPI.RootJson );
		}

		///レイド情報を取得します
		public static void getRaidInfo( MonoBehaviour mb ) {
			// Returns at once. The coroutine runs on mb, so Unity stops it if mb's GameObject is
			// deactivated or destroyed, and PostCoroutine is then never reached.
			mb.StartCoroutine( getRaidInfoCoroutine( mb ) );
		}


		///レイドバトル開始の情報を取得します
		public static void startRaidBattle(MonoBehaviour mb, int raidId, int questId1, int raidMonsterScenarioId )
		{
			mb.StartCoroutine( startRaidBattleCoroutine( mb, raidId, questId1, raidMonsterScenarioId ) );
		}

		///レイドバトル終了の情報を取得します
		public static void endRaidBattle(MonoBehaviour mb, EndRaidParam p)
		{
			mb.StartCoroutine( endRaidBattleCoroutine( mb, p ) );
		}

		///報酬リスト情報を取得します
		public static void getRaidReward(MonoBehaviour mb , int raidId, int roundNumber)
		{
			mb.StartCoroutine( getRaidRewardCoroutine( mb, raidId, roundNumber ) );
		}

		///ランキングのリクエストをコール
		public static void getRaidRanking(MonoBehaviour mb , int raidId, int page, int lastUserFirstValue, int lastPublicUserId, int max, int lastNationRank)
		{
			mb.StartCoroutine( getRaidRankingCoroutine( mb, raidId, page, lastUserFirstValue, lastPublicUserId, max, lastNationRank ) );			
		}
		
		// レイドAPI 関連コルーチンファンクション
		// Raid API related coroutine function

		///レイド情報を取得するコルーチンファンクション
		///Coroutine function to get the raid information
		static IEnumerator getRaidInfoCoroutine( MonoBehaviour mb )
		{
			PreCoroutine( null );

			SelvaTec.WebAPI.getRaidInfo( mb );

			// Waits one frame per pass with yield return null. There is no timeout, so if isDone
			// never turns true the coroutine waits forever and PostCoroutine is not called.
			while( !SelvaTec.WebAPI.isDone() ) {
				yield return null;
			}
            
			// Runs only once isDone reports true; the response itself is read separately through
			// the get...Result methods.
			PostCoroutine( null, null );
		}

		///レイドバトル開始の情報を取得するコルーチンファンクション
		///Coroutine function to get the raid battle start information
		static IEnumerator startRaidBattleCoroutine(MonoBehaviour mb, int raidId, int questId1, int raidMonsterScenarioId ) {

			PreCoroutine( null );

			SelvaTec.WebAPI.startRaidBattle( mb, raidId, questId1, raidMonsterScenarioId );

			while (!SelvaTec.WebAPI.isDone())
				yield return null;
			
			PostCoroutine( null, null );
		}

		///レイドバトル終了の情報を取得するコルーチンファンクション
		/// Coroutine function to get the raid battle end information
		static IEnumerator endRaidBattleCoroutine(MonoBehaviour mb, EndRaidParam p) {

			PreCoroutine( null );

			// The parameter object is turned into a dictionary before it is handed to the web API.
			SelvaTec.WebAPI.endRaidBattle( mb, p.getDictionary () );

			while (!SelvaTec.WebAPI.isDone())
				yield return null;
			
			PostCoroutine( null, null );
		}

		///報酬リスト情報を取得するコルーチンファンクション
		/// Coroutine function to get the reward list information
		static IEnumerator getRaidRewardCoroutine(MonoBehaviour mb , int raidId, int roundNumber)
		{
			PreCoroutine( null );

			SelvaTec.WebAPI.getRaidRewardList( mb, raidId, roundNumber );
			
			while (!SelvaTec.WebAPI.isDone())
				yield return null;
			
			PostCoroutine( null, null );
		}

		///ランキング情報を取得するコルーチンファンクション
		static IEnumerator getRaidRankingCoroutine(MonoBehaviour mb, int raidId, int page, int lastUserFirstValue, int lastPublicUserId, int max, int lastNationRank) {

			PreCoroutine(null);
			
			SelvaTec.WebAPI.getRaidRanking(mb, raidId, page, lastUserFirstValue, lastPublicUserId, max, lastNationRank);
			
			while (!SelvaTec.WebAPI.isDone())
				yield return null;
			
			PostCoroutine(null, null);
		}
	};
}
