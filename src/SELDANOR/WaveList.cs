/*
 * Wraps a defense wave list as a JSON-style dictionary and its entries as WaveListItem objects.
 * The data comes either straight from an API response or from a GenericDefenseParty, whose list is
 * copied into the same waveListCnt/waveList shape. WaveListItem reads through the inherited
 * JSONSupport getters and writes back into its dictionary, so changes are visible to anything
 * holding that dictionary.
 */
using System.Collections.Generic;
using RSEnums;
namespace SELDANOR
{
	/// <summary>
	/// ディフェンス-WaveListのデータ.
	/// ディフェンスナビを利用せず、DBから渡されたデータの場合は初期化を行います.
	/// </summary>
	public class WaveList : JSONSupport
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="data">APIのコールバック結果.</param>
		public WaveList(Dictionary<string, object> data)
		{
			this.dictionary = data;
		}

		/// <summary>
		/// DBから取得で遷移のため、初期化を行います.
		/// </summary>
		/// <param name="data">APIデータ.</param>
		public WaveList(GenericDefenseParty data)
		{
			// getList here is the inherited JSONSupport helper, taking the entries stored under
			// "list" in the party's dictionary; the count is boxed as long, like the type value
			// the WaveListItem setter writes.
			this.dictionary = new Dictionary<string, object>
			{
				{"waveListCnt", (long)data.listCnt},
				{"waveList", getList(data.getDictionary (),"list")}
			};
			//DBから取得のデータでwaveListCntが3以外の時は3を設定し、リスト型の値がnullのモデルデータを代入する
			if(waveListCnt != (int)WaveListCnt.THREE)
			{
				// The party's own list is discarded rather than padded. Each of the three entries
				// is a separate dictionary, so editing one wave leaves the others untouched.
				List<object> objList	= new List<object>
				{
					new Dictionary<string, object>{
						{"type", (long)0},
						{"uIdx1", null},
						{"uIdx2", null},
						{"uIdx3", null},
						{"uIdx4", null},
						{"uIdx5", null},
						{"leaderPos", null}
					},
					new Dictionary<string, object>{
						{"type", (long)0},
						{"uIdx1", null},
						{"uIdx2", null},
						{"uIdx3", null},
						{"uIdx4", null},
						{"uIdx5", null},
						{"leaderPos", null}
					},
					new Dictionary<string, object>{
						{"type", (long)0},
						{"uIdx1", null},
						{"uIdx2", null},
						{"uIdx3", null},
						{"uIdx4", null},
						{"uIdx5", null},
						{"leaderPos", null}
					}
				};
				// The whole dictionary is replaced, so waveListCnt now reads the THREE value and
				// waveList indexes 0 to 2 return the default entries.
				this.dictionary = new Dictionary<string, object>
				{
					{"waveListCnt", (long)WaveListCnt.THREE},
					{"waveList", objList}
				};
			}
		}

		/// <summary>
		/// WaveListを取得.
		/// </summary>
		public int waveListCnt
		{
			get { return (int)this.getInt("waveListCnt"); }
		}

		/// <summary>
		/// waveListを取得.
		/// </summary>
		public WaveListItem waveList(int idx)
		{
			// Builds a new WaveListItem around the entry at idx on every call.
			return new WaveListItem (this.getListItem ("waveList", idx));
		}

		/// <summary>
		/// WaveListのListを取得.
		/// APIデータではなくDBから取得で返却されたデータはリスト型のデフォルト値を構成しているため、そこから取得を行います.
		/// </summary>
		public List<object> getList(){
			// Parameterless overload that forwards to the inherited getList with the waveList key.
			return getList ("waveList");
		}
	}

	/// <summary>
	/// ディフェンス-WaveListのアイテムデータ.
	/// </summary>
	public class WaveListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="data">APIのコールバック結果.</param>
		public WaveListItem(Dictionary<string, object> data)
		{
			this.dictionary = data;
		}

		/// <summary>
		/// type Getter/Setter
		/// </summary>
		public int type
		{
			get { return (int)this.getInt ("type"); }
			// type is boxed as long on write, the same type used by the default entries built in
			// WaveList.
			set { dictionary["type"] = (long)value; }
		}

		/// <summary>
		/// uIdx1 Getter/Setter
		/// </summary>
		public long uIdx1
		{
			get { return (long)this.getLong ("uIdx1"); }
			// The uIdx and leaderPos setters go through setZeroToNull, while status, the slots and
			// cost write their values directly.
			set { this.setZeroToNull("uIdx1",value);}
		}

		/// <summary>
		/// uIdx2 Getter/Setter
		/// </summary>
		public long uIdx2
		{
			get { return (long)this.getLong ("uIdx2"); }
			set { this.setZeroToNull("uIdx2",value);}
		}

		/// <summary>
		/// uIdx3 Getter/Setter
		/// </summary>
		public long uIdx3
		{
			get { return (long)this.getLong ("uIdx3"); }
			set { this.setZeroToNull("uIdx3",value);}
		}


		/// <summary>
		/// uIdx4 Getter/Setter
		/// </summary>
		public long uIdx4
		{
			get { return (long)this.getLong ("uIdx4"); }
			set { this.setZeroToNull("uIdx4",value);}
		}

		/// <summary>
		/// uIdx5 Getter/Setter
		/// </summary>
		public long uIdx5
		{
			get { return (long)this.getLong ("uIdx5"); }
			set { this.setZeroToNull("uIdx5",value);}
		}

		/// <summary>
		/// leaderPos Getter/Setter
		/// </summary>
		public int leaderPos
		{
			get { return (int)this.getInt ("leaderPos"); }
			set { this.setZeroToNull("leaderPos",value);}
		}

		/// <summary>
		/// status and cost are stored as boxed int and the slots as boxed long, written through
		/// getDictionary() rather than the dictionary field.
		/// </summary>
		public int status { get { return getInt("status"); } set { getDictionary()["status"] = value; } }
		public long slot0 { get { return getLong("slot0"); } set { getDictionary()["slot0"] = value; } }
		public long slot1 { get { return getLong("slot1"); } set { getDictionary()["slot1"] = value; } }
		public long slot2 { get { return getLong("slot2"); } set { getDictionary()["slot2"] = value; } }
		public long slot3 { get { return getLong("slot3"); } set { getDictionary()["slot3"] = value; } }
		public long slot4 { get { return getLong("slot4"); } set { getDictionary()["slot4"] = value; } }
		public int cost { get { return getInt("cost"); } set { getDictionary()["cost"] = value; } }
	}
}
