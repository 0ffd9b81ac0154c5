/*
 * Builds the dictionary for ending a raid battle. The typed constructor converts its wave and
 * reserve-troop items to dictionaries in list order and stores them, each beside a matching count
 * key, in the inherited node; the other constructor adopts a dictionary as is. Int arguments are
 * cast to long before boxing and the long ones (population, damage) go in unchanged, so each
 * integer value written here is a boxed long.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// 戦闘終了処理用パラメータクラス
	//  Node名：なし
	///////////////////////////////////////////////////////////////////////
	public class EndRaidParam : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public EndRaidParam(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// Both lists must be non-null, since their Count is read before node is assigned; empty
		/// lists give counts of 0.
		/// </summary>
		public EndRaidParam(								int					bossEventId,				// レイドイベントID
													int					uBossId,					// ユーザーボスID
													long				consumePopulation,			// 総消費人口
													long				damageValue,				// 与ダメージ
													long				totalPopulation,			// 使用可能人口
													int				clearTime,					// クリアタイム
													int				endType,					// 終了条件
													List<WavePlayDataListItem>				wavePlayDataList,					// ウェーブ戦闘結果一覧
													List<TroopsListItem>				troopsList					// 控え兵情報一覧
													)
		{
			// ウェーブ戦闘結果一覧
			List<object> wavePlayDataListList = new List<object>();
			for( int i = 0; i < wavePlayDataList.Count; i++ ) {
				wavePlayDataListList.Add( wavePlayDataList[i].getDictionary() );
			}

			// 控え兵情報一覧
			List<object> troopsListList = new List<object>();
			for( int i = 0; i < troopsList.Count; i++ ) {
				troopsListList.Add( troopsList[i].getDictionary() );
			}

			// wavePlayDataListCnt and troopsListCnt are the sizes of the converted lists, so each
			// count always matches its entries; two waves give wavePlayDataListCnt 2.
			node = new Dictionary<string, object> () {
				// レイドイベントID
				{ "bossEventId",				(long)bossEventId								},
				
				// ユーザーボスID
				{ "uBossId",				(long)uBossId										},
				
				// 総消費人口
				{ "consumePopulation",				consumePopulation										},
				
				// 与ダメージ
				{ "damageValue",				damageValue										},
				
				// 使用可能人口
				{ "totalPopulation",				totalPopulation										},
				
				// クリアタイム
				{ "clearTime",				(long)clearTime										},
				
				// 終了条件
				{ "endType",				(long)endType										},
				
				// ウェーブ戦闘結果一覧数
				{ "wavePlayDataListCnt",			(long)wavePlayDataListList.Count					},
				
				// ウェーブ戦闘結果一覧
				{ "wavePlayDataList",				wavePlayDataListList							},
				
				// 控え兵情報一覧数
				{ "troopsListCnt",			(long)troopsListList.Count						},
				
				// 控え兵情報一覧
				{ "troopsList",				troopsListList							},
			};
		}
	}
}
