/*
 * Builds the dictionary for ending a PvP battle and stores it in the inherited node. One
 * constructor adopts a dictionary already in hand. The two typed constructors turn each child item
 * into the dictionary its getDictionary returns, in list order, and write each list next to a
 * count key taken from that converted list. Int arguments are cast to long before boxing and long
 * arguments go in as given, so every integer value this class writes is a boxed long.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// PvPバトル終了処理用パラメータクラス
	//  Node名：なし
	///////////////////////////////////////////////////////////////////////
	public class EndPvPBattleParam : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public EndPvPBattleParam(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// Both lists must be non-null, because their Count is read before node is assigned; a null
		/// list throws NullReferenceException. An empty list is allowed and yields a count of 0.
		/// </summary>
		public EndPvPBattleParam(	long							pvpId,						// PvP情報ID
									int								publicUserId,				// PvP対象ユーザーID
									int								uPartyIdx,					// ユーザーパーティー構築情報ID
									int								pvpResult,					// PvP結果
									int								clearTime,					// 戦闘時間
									int								kingHpTotal,					// 国王総HP
									long							consumePopulation,			// 総消費人口
									int								destructWallCnt,			// 城壁破壊数
									long							totalPopulation,			// 使用可能人口(城壁残り人口)
									List<PvPWavePlayDataListItem>	wavePlayDataList,			// ウェーブ戦闘結果一覧
									List<PvPTroopsListItem>			troopsList					// 控え兵情報一覧
									)
		{
			// ウェーブ戦闘結果一覧
			List<object> wavePlayDataListList = new List<object>();
			// Item i of the argument becomes entry i here, so the waves keep the order the caller
			// built them in.
			for( int i = 0; i < wavePlayDataList.Count; i++ ) {
				wavePlayDataListList.Add( wavePlayDataList[i].getDictionary() );
			}

			// 控え兵情報一覧
			List<object> troopsListList = new List<object>();
			// Reserve troops are converted the same way, independently of the waves.
			for( int i = 0; i < troopsList.Count; i++ ) {
				troopsListList.Add( troopsList[i].getDictionary() );
			}

			// Each count key is the size of the list built just above, so it always equals the
			// number of entries stored: three waves and no reserve troops give wavePlayDataListCnt
			// 3 and troopsListCnt 0. Every key may appear only once, since a repeated key makes
			// this initializer throw ArgumentException.
			node = new Dictionary<string, object> () {
				// PvP情報ID
				{ "pvpId",						pvpId								},
				
				// PvP対象ユーザーID
				{ "publicUserId",				(long)publicUserId					},
				
				// ユーザーパーティー構築情報ID
				{ "uPartyIdx",					(long)uPartyIdx						},
				
				// PvP結果
				{ "pvpResult",					(long)pvpResult						},
				
				// 戦闘時間
				{ "clearTime",					(long)clearTime						},
				
				// 国王総HP
				{ "kingHpTotal",					(long)kingHpTotal					},
				
				// 総消費人口
				{ "consumePopulation",			consumePopulation					},
				
				// 城壁破壊数
				{ "destructWallCnt",			(long)destructWallCnt				},
				
				// 使用可能人口(城壁残り人口)
				{ "totalPopulation",			totalPopulation						},
				
				// ウェーブ戦闘結果一覧数
				{ "wavePlayDataListCnt",		(long)wavePlayDataListList.Count	},
				
				// ウェーブ戦闘結果一覧
				{ "wavePlayDataList",			wavePlayDataListList				},
				
				// 控え兵情報一覧数
				{ "troopsListCnt",				(long)troopsListList.Count			},
				
				// 控え兵情報一覧
				{ "troopsList",					troopsListList						},
			};
		}

		/// <summary>
		/// The PvP end as Proc_SetPvpResult sends it: the result, the shine count, the ranking's
		/// state, the units' population use and the waves.
		/// </summary>
		public EndPvPBattleParam(	int										pvpResult,
									int										shineCount,
									Share.PVP_EXEC_STATE					pvpExecState,
									List<PvPTroopsConsumePopulationListItem>	troopsConsumePopulationList,
									List<PvPWavePlayDataListItem>			wavePlayDataList
									)
		{
			// Same conversion as the first typed constructor: troop population records, then
			// waves, each in list order; either list being null throws at its Count.
			List<object> consumeList = new List<object>();
			for( int i = 0; i < troopsConsumePopulationList.Count; i++ ) {
				consumeList.Add( troopsConsumePopulationList[i].getDictionary() );
			}
			List<object> waveList = new List<object>();
			for( int i = 0; i < wavePlayDataList.Count; i++ ) {
				waveList.Add( wavePlayDataList[i].getDictionary() );
			}
			// pvpExecState is cast to int and then to long, so the enum goes in as its number; a
			// member whose value is 2 is stored as 2L. An empty list is written as an empty list
			// with a count of 0.
			node = new Dictionary<string, object> () {
				{ "pvpResult",						(long)pvpResult						},
				{ "shineCount",						(long)shineCount					},
				{ "pvpExecState",					(long)(int)pvpExecState				},
				{ "troopsConsumePopulationListCnt",	(long)consumeList.Count				},
				{ "troopsConsumePopulationList",	consumeList							},
				{ "wavePlayDataListCnt",			(long)waveList.Count				},
				{ "wavePlayDataList",				waveList							},
			};
		}
	}
}
