/*
 * Wraps the exploration server calls so a caller can start one from any MonoBehaviour and read the
 * reply later. Each public request method starts a coroutine on the given parent. The coroutine
 * calls PreCoroutine, issues the matching WebAPI request, yields one frame at a time until
 * WebAPI.isDone() is true, then calls PostCoroutine. Replies are not returned: the get*Result
 * methods build wrappers over the shared WebAPI.RootJson, and getPartyListResult over
 * Generic.offenseParty, so a caller reads them after the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
	public class Explore : ManagerBase<Explore>
	{
		/// <summary>
		/// Builds a new wrapper over whatever WebAPI.RootJson holds at the moment of the call, so
		/// call it once getExploreList's coroutine has finished.
		/// </summary>
		public static ExploreList getExploreListResult() {
			return new ExploreList(WebAPI.RootJson);
		}
		
		/// <summary>
		/// Like the other result getters, this wraps the shared root rather than a reply kept per
		/// request, so pair it with a finished startExplore.
		/// </summary>
		public static StartExploreResult getStartResult() {
			return new StartExploreResult(WebAPI.RootJson);
		}
		
		public static EndExploreResult getEndResult() {
			return new EndExploreResult(WebAPI.RootJson);
		}
		
		public static SkipExploreResult getSkipResult() {
			return new SkipExploreResult(WebAPI.RootJson);
		}
		
		public static ExploreHelperListResult getHelperListResult() {
			return new ExploreHelperListResult(WebAPI.RootJson);
		}
		
		/// <summary>
		/// 探索一覧取得CGI
		/// </summary>
		public static void getExploreList(MonoBehaviour parent) {
			// Returns at once. The request runs in a coroutine owned by parent, so Unity stops it
			// if parent is destroyed or its GameObject deactivated, and PostCoroutine is then not
			// reached.
			parent.StartCoroutine(getExploreListCoroutine(parent));
		}
		
		/// <summary>
		/// 探索開始CGI
		/// </summary>
		public static void startExplore(MonoBehaviour parent, int exploreCellId, int bossDamage, int totalTroopsLv, long totalPower, int explority, int autoSell, ExploreHelperListParam helperList, int friendUserId) {
			// helperList.getHelperList() is evaluated here, before the coroutine starts, so a null
			// helperList throws in the caller rather than inside the coroutine.
			parent.StartCoroutine(startExploreCoroutine(parent, exploreCellId, bossDamage, totalTroopsLv, totalPower, explority, autoSell, helperList.getHelperList(), friendUserId));
		}

		/// <summary>
		/// 探索終了CGI
		/// </summary>
		public static void endExplore(MonoBehaviour parent, int joinCnt, int bonusSkillLvl, int bonusBrakeCnt, long bonusSkillPow) {
			parent.StartCoroutine(endExploreCoroutine(parent, joinCnt, bonusSkillLvl, bonusBrakeCnt, bonusSkillPow));
		}
		
		/// <summary>
		/// 探索編成CGI
		/// </summary>
		public static void setExploreSupport(MonoBehaviour parent, int totalTroopsLv, int totalSpSkillLv, long totalPower, int totalBrakeCnt, int friendUserId) {
			parent.StartCoroutine(setExploreSupportCoroutine(parent, totalTroopsLv, totalSpSkillLv, totalPower, totalBrakeCnt, friendUserId));
		}
		
		public static void skipExplore(MonoBehaviour parent, int isSkip, int joinCnt, int autoSell, long totalPower) {
			parent.StartCoroutine(skipExploreCoroutine(parent, isSkip, joinCnt, autoSell, totalPower));
		}
		
		public static void setExploreParty(MonoBehaviour parent, PartyList party, int exploreCellId) {
			// party.getList() is evaluated synchronously here, so a null party throws before any
			// coroutine is started.
			parent.StartCoroutine(setExplorePartyCoroutine(parent, party.getList(), exploreCellId));
		}

		public static void getExploreHelperList(MonoBehaviour parent) {
			parent.StartCoroutine(getExploreHelperListCoroutine(parent));
		}

		public static void setExploreTutorialDone(MonoBehaviour parent, PartyList party, int circuitId, int menuId) {
			parent.StartCoroutine(setExploreTutorialDoneCoroutine(parent, party.getList(), circuitId, menuId));
		}
		
		public static void cancelExplore(MonoBehaviour parent, int troopsTotalLvl, int bonusLvl, int joinCnt, long troopsTotalPower) {
			parent.StartCoroutine(cancelExploreCoroutine(parent, troopsTotalLvl, bonusLvl, joinCnt, troopsTotalPower));
		}

		/// <summary>
		/// The explore parties and their dispatch settings: fetched as the generic offense party
		/// section (the settings ride in it), read back with getPartyListResult.
		/// </summary>
		public static void getPartyList(MonoBehaviour parent) {
			parent.StartCoroutine(getPartyListCoroutine(parent));
		}

		public static PartyList getPartyListResult() {
			// Reads Generic.offenseParty, not WebAPI.RootJson, because getPartyList goes through
			// Generic.check rather than WebAPI.
			return new PartyList(Generic.offenseParty);
		}

		static IEnumerator getPartyListCoroutine(MonoBehaviour parent) {
			PreCoroutine(null);

			// Asks Generic for the "offenseParty" section; Generic's own isDone is polled below
			// instead of WebAPI's.
			Generic.check(parent, "offenseParty");

			// No frame limit applies: the coroutine ends only once Generic.isDone() returns true.
			while (!Generic.isDone()) {
				yield return null;
			}

			PostCoroutine(null, null);
		}

		//-----------------------------------
		// Coroutine
		//-----------------------------------
		static IEnumerator getExploreListCoroutine(MonoBehaviour parent) {
			PreCoroutine(null);
			
			WebAPI.getExploreList(parent);

			// yield return null resumes on the next frame, so PostCoroutine runs only after
			// WebAPI.isDone() turns true; every coroutine below uses the same poll.
			while (!WebAPI.isDone()) {
				yield return null;
			}

			PostCoroutine(null, null);
		}

		static IEnumerator startExploreCoroutine(MonoBehaviour parent, int exploreCellId, int bossDamage, int totalTroopsLv, long totalPower, int explority, int autoSell, List<object> helperList, int friendUserId) {
			PreCoroutine(null);

			WebAPI.startExplore(parent, exploreCellId, bossDamage, totalTroopsLv, totalPower, explority, autoSell, helperList, friendUserId);

			while (!WebAPI.isDone()) {
				yield return null;
			}

			PostCoroutine(null, null);
		}
		
		static IEnumerator endExploreCoroutine(MonoBehaviour parent, int joinCnt, int bonusSkillLvl, int bonusBrakeCnt, long bonusSkillPow) {
			PreCoroutine(null);
			
			WebAPI.endExplore(parent, joinCnt, bonusSkillLvl, bonusBrakeCnt, bonusSkillPow);
			
			while (!WebAPI.isDone()) {
				yield return null;
			}

			PostCoroutine(null, null);
		}
		
		static IEnumerator setExploreSupportCoroutine(MonoBehaviour parent, int totalTroopsLv, int totalSpSkillLv, long totalPower, int totalBrakeCnt, int friendUserId) {
			PreCoroutine(null);
			
			WebAPI.setExploreSupport(parent, totalTroopsLv, totalSpSkillLv, totalPower, totalBrakeCnt, friendUserId);
			
			while (!WebAPI.isDone()) {
				yield return null;
			}

			PostCoroutine(null, null);
		}
		
		static IEnumerator skipExploreCoroutine(MonoBehaviour parent, int isSkip, int joinCnt, int autoSell, long totalPower) {
			PreCoroutine(null);
			
			WebAPI.skipExplore(parent, isSkip, joinCnt, autoSell, totalPower);
			
			while (!WebAPI.isDone()) {
				yield return null;
			}
		
			PostCoroutine(null, null);
		}

		static IEnumerator setExplorePartyCoroutine(MonoBehaviour parent, List<object> party, int exploreCellId) {
			PreCoroutine(null);
			
			WebAPI.setExploreParty(parent, party, exploreCellId);
			
			while (!WebAPI.isDone()) {
				yield return null;
			}

			PostCoroutine(null, null);
		}

		static IEnumerator getExploreHelperListCoroutine(MonoBehaviour parent) {
			PreCoroutine(null);
			
			WebAPI.getExploreHelperList(parent);
			
			while (!WebAPI.isDone()) {
				yield return null;
			}
			
			PostCoroutine(null, null);
		}

		/// <summary>
		/// party has already been turned into a List&lt;object&gt; by setExploreTutorialDone, so
		/// this layer only forwards it.
		/// </summary>
		static IEnumerator setExploreTutorialDoneCoroutine(MonoBehaviour parent, List<object> party, int circuitId, int menuId) {
			PreCoroutine(null);
			
			WebAPI.setExploreTutorialDone(parent, party, circuitId, menuId);
			
			while (!WebAPI.isDone()) {
				yield return null;
			}
			
			PostCoroutine(null, null);
		}

		static IEnumerator cancelExploreCoroutine(MonoBehaviour parent, int troopsTotalLvl, int bonusLvl, int joinCnt, long troopsTotalPower) {
			PreCoroutine(null);
			
			// Arguments reach WebAPI.cancelExplore in the same order they arrived from
			// cancelExplore.
			WebAPI.cancelExplore(parent, troopsTotalLvl, bonusLvl, joinCnt, troopsTotalPower);
			
			while (!WebAPI.isDone()) {
				yield return null;
			}
			
			PostCoroutine(null, null);
		}
	}
}
