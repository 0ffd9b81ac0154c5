/*
 * Builds one wave's dictionary for the tutorial PvP end from the wave type, five unit ids and the
 * leader position, or adopts a dictionary already in hand.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// チュートリアルPvP_Wave終了処理用パラメータクラス
	//  Node名：waveList
	///////////////////////////////////////////////////////////////////////
	public class PvPTutorialDoneWaveListParam : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPTutorialDoneWaveListParam(Dictionary<string, object> dic) { node = dic; }

		public PvPTutorialDoneWaveListParam(	int						type,						// ウェーブカテゴリ種別
												long					uIdx1,						// 使用したユーザー部隊ID
												long					uIdx2,						// 使用したユーザー部隊ID
												long					uIdx3,						// 使用したユーザー部隊ID
												long					uIdx4,						// 使用したユーザー部隊ID
												long					uIdx5,						// 使用したユーザー部隊ID
												int					leaderPos					// リーダーポジション
												)
		{
			// The five unit ids are longs stored as given, while type and leaderPos are cast to
			// long, so all seven values are boxed longs; nothing checks that leaderPos names one
			// of the five slots or that the ids differ.
			node = new Dictionary<string, object> () {
				// ウェーブカテゴリ種別
				{ "type",						(long)type					},
				
				// 使用したユーザー部隊ID
				{ "uIdx1",						uIdx1						},
				
				// 使用したユーザー部隊ID
				{ "uIdx2",						uIdx2						},
				
				// 使用したユーザー部隊ID
				{ "uIdx3",						uIdx3						},
				
				// 使用したユーザー部隊ID
				{ "uIdx4",						uIdx4						},
				
				// 使用したユーザー部隊ID
				{ "uIdx5",						uIdx5						},
				
				// リーダーポジション
				{ "leaderPos",					(long)leaderPos				}			};
		}
	}
}
