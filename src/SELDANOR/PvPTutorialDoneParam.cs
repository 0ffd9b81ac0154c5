/*
 * Builds the dictionary for finishing the tutorial PvP: one constructor adopts an existing
 * dictionary, and the other converts each wave entry to its dictionary and stores the list with
 * its count.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// チュートリアルPvP終了処理用パラメータクラス
	//  Node名：なし
	///////////////////////////////////////////////////////////////////////
	public class PvPTutorialDoneParam : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPTutorialDoneParam(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// waveList must be non-null; three waves give waveListCnt 3, and an empty list gives 0
		/// with an empty waveList.
		/// </summary>
		public PvPTutorialDoneParam(	List<PvPTutorialDoneWaveListParam>	waveList					// waveList情報
												)
		{
			// waveList情報
			List<object> waveListList = new List<object>();
			for( int i = 0; i < waveList.Count; i++ ) {
				waveListList.Add( waveList[i].getDictionary() );
			}

			node = new Dictionary<string, object> () {
				// waveList情報数
				{ "waveListCnt",				(long)waveListList.Count								},
				
				// waveList情報
				{ "waveList",					waveListList								}			};
		}
	}
}
