/*
 * Reads the server's bonus NPC data and runs the two bonus NPC API requests. BonusNpcList wraps
 * the response dictionary, and BonusNpcListItem wraps one entry of its bonusNpcList array; both
 * read values through the inherited JSONSupport getters. BonusNpc starts a coroutine on the given
 * MonoBehaviour that calls PreCoroutine, sends the WebAPI request, polls WebAPI.isDone once per
 * frame and then calls PostCoroutine. checkBonusNpResult and getBonusNpcResult_Jewel read WebAPI's
 * current response, so they give the result of a request only after its coroutine has finished.
 */
using System.Collections.Generic;
using RSEnums;
using UnityEngine;

namespace SELDANOR
{
	/// <summary>
	/// BonusCampaignの結果を取得するクラス.
	/// </summary>
	public class BonusNpcList : JSONSupport
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="data">APIのコールバック結果.</param>
		public BonusNpcList(Dictionary<string, object> data)
		{
			// The dictionary is kept as given, so every property reads the response values at the
			// moment it is accessed.
			this.dictionary = data;
		}

//----------------------
		/// <summary>
		/// bonusNpcListCntを取得.
		/// </summary>
		public int bonusNpcListCnt
		{
			// bonusNpcListCnt and bonusNpcListNum read two distinct keys of the response.
			get { return (int)this.getInt ("bonusNpcListCnt"); }
		}

		/// <summary>
		/// bonusNpcListを取得.
		/// </summary>
		public BonusNpcListItem bonusNpcList(int idx)
		{
			// Each call builds a new wrapper around the element at idx in bonusNpcList; valid
			// indexes depend on the list the server sent.
			return new BonusNpcListItem (this.getListItem ("bonusNpcList", idx));
		}

		public int bonusNpcListNum { get { return getInt("bonusNpcListNum"); } }
	}

////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// BonusNpcListItemの結果を取得するクラス.
	/// </summary>
	public class BonusNpcListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="data">APIのコールバック結果.</param>
		public BonusNpcListItem(Dictionary<string, object> data)
		{
			this.dictionary = data;
		}

        /// <summary>
        /// bonusNpcTypeを取得.
        /// </summary>
        public int bonusNpcType
		{
			get { return (int)this.getInt ("bonusNpcType"); }
        }
        
        /// <summary>
        /// isBonusNpcを取得.
        /// </summary>
        public int isBonusNpc
		{
			get { return (int)this.getInt ("isBonusNpc"); }            
        }        

        /// <summary>
        /// bonusStsを取得.
        /// </summary>
        public int bonusSts
        {
			get { return (int)this.getInt ("bonusSts"); }            
        }        

        /// <summary>
        /// bonusTypeを取得.
        /// </summary>
        public int bonusType
        {
			get { return (int)this.getInt ("bonusType"); }
		}
	
		/// <summary>
		/// bonusIntValueを取得.
		/// </summary>
		public int bonusIntValue
		{
			get { return (int)this.getInt ("bonusIntValue"); }
		}
        
        /// <summary>
        /// bonusDoubleValueを取得.
        /// </summary>
        public double bonusDoubleValue
		{
			get { return (double)this.getDouble ("bonusDoubleValue"); }
        }

        /// <summary>
        /// bonusCntを取得.
        /// </summary>
        public int bonusCnt
		{
			get { return (int)this.getInt ("bonusCnt"); }
        }
    
        /// <summary>
        /// consumePtCntを取得.
        /// </summary>
        public int consumePtCnt
		{
			get { return (int)this.getInt ("consumePtCnt"); }
        }

        /// <summary>
        /// bonusEndDateを取得.
        /// </summary>
        public long bonusEndDate
		{
			// Both dates come back as raw long values; they can be turned into DateTime with
			// Common.UnixTimeToDateTime or UnixTimeMSecToDateTime, depending on their unit.
			get { return (long)this.getLong ("bonusEndDate"); }
        }
		
		/// <summary>
		/// nextLotteryDateを取得.
		/// </summary>
		public long nextLotteryDate
		{
			get { return (long)this.getLong ("nextLotteryDate"); }
		}

		public long endTime { get { return getLong("endTime"); } }
		public int npcId { get { return getInt("npcId"); } }
		public int level { get { return getInt("level"); } }
		public int status { get { return getInt("status"); } }
	}

////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// 隠密イベントに関するクラスです.
	/// </summary>
	public class BonusNpc : ManagerBase<BonusNpc>
	{
		/// <summary>
		/// イベントカットインの取得.
		/// </summary>
		public static BonusNpcList checkBonusNpResult()
		{
			// Wraps whatever WebAPI holds as its root JSON at the moment of the call, so reading
			// it before checkBounusNpc's coroutine finishes gives an earlier response.
			return new BonusNpcList(SelvaTec.WebAPI.RootJson);
		}

        /// <summary>
        /// getBonusNpc時に取得したJewelの取得.
        /// </summary>
        public static int getBonusNpcResult_Jewel()
		{
            // Reads the jewel key from WebAPI's current response, so it reflects getBounusNpc only
            // once that request has finished.
            return SelvaTec.WebAPI.getResponseKeyInt("jewel");
		}

		/// <summary>
		/// BounusNpcとのエンカウント判定を行う.
		/// </summary>
		public static void checkBounusNpc(MonoBehaviour mono)
		{
			// The coroutine runs on mono, so if that object is destroyed or deactivated before the
			// response arrives, the coroutine stops and PostCoroutine is never reached.
			mono.StartCoroutine(checkBounusNpcCoroutine(mono));
		}

		/// <summary>
		/// BonusNpcとの戦闘.
		/// </summary>
		public static void getBounusNpc(MonoBehaviour mono, int length)
		{
			mono.StartCoroutine(getBounusNpcCoroutine(mono, length));
		}

		/// <summary>
		/// イベント探索発生確認
		/// </summary>
		private static System.Collections.IEnumerator checkBounusNpcCoroutine(MonoBehaviour mono)
		{
			BonusNpc.PreCoroutine();
			SelvaTec.WebAPI.checkBonusNpc(mono);
			// Yielding null waits one frame per check, so the request is polled every frame until
			// WebAPI reports done, with no timeout.
			while (!SelvaTec.WebAPI.isDone()) { yield return null; }
			BonusNpc.PostCoroutine();
			yield break;
		}

		private static System.Collections.IEnumerator getBounusNpcCoroutine(MonoBehaviour mono, int length)
		{
			BonusNpc.PreCoroutine();
			// length is passed unchanged to WebAPI.getBonusNpc; this coroutine uses the same
			// Pre/poll/Post sequence as the check request.
			SelvaTec.WebAPI.getBonusNpc(mono, length);
			while (!SelvaTec.WebAPI.isDone()) { yield return null; }
			BonusNpc.PostCoroutine();
			yield break;
		}
	}//end class
}//end namespace
