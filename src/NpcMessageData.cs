/*
 * ScriptableObject with two NPC text tables, main and sub, fetched from the asset bundle on each
 * call. Both lookups fall back to the table's first entry. By number, the first row is returned
 * when no No matches. By mode, the first row's Type is used when no row has the requested mode.
 */
using System;
using UnityEngine;
using System.Linq;

public class NpcMessageData: ScriptableObject {
	[Serializable]
	public class NpcTextParam {
		public int Type;         // 種別
		public int No;           // 番号
		[Multiline(2)]
		public string Text;      // 表示
	}
	
	public NpcTextParam[] NpcTextMainParams;
	public NpcTextParam[] NpcTextSubParams;
	public static string DataBundlePath = "GameData/NpcMessageDataAsset";


	
	// -------------------------------------------------------------------
	// NPCメッセージデータを取得.
	// -------------------------------------------------------------------
	public static NpcMessageData LoadAsset()
	{
		return TelretiaAssetBundle.Load( NpcMessageData.DataBundlePath, "GameData", false ) as NpcMessageData;
	}
	
	
	// -------------------------------------------------------------------
	// NPC会話データのリストを取得.
	// -------------------------------------------------------------------
	public static NpcTextParam[] GetNpcTextParams(int type)
	{
		NpcMessageData data = LoadAsset();
		if (data == null)
		{
			return new NpcTextParam[0];
		}
		NpcMessageData.NpcTextParam[] array;
		// Type 0 selects the main table, and any other value selects the sub table.
		if (type == 0)
		{
			array = data.NpcTextMainParams;
		}
		else
		{
			array = data.NpcTextSubParams;
		}
		return array;
	}

	// -------------------------------------------------------------------
	// 番号で検索.
	// -------------------------------------------------------------------
	public static NpcTextParam SafeGetNpcTextParamByNo(int type, int no)
	{
		// The result is null only when the selected table has no rows.
		NpcTextParam npcTextParam = GetNpcTextParams (type).FirstOrDefault ((NpcTextParam p) => p.No == no);
		if (npcTextParam == null)
		{
			npcTextParam = GetNpcTextParams (type).FirstOrDefault ();
		}
		return npcTextParam;
	}
	

	// -------------------------------------------------------------------
	// 台詞のリストを取得.
	// -------------------------------------------------------------------
	public static int[] GetNpcTextNos(int type, int mode)
	{
		// For example, mode 3 with no Type-3 rows and a first row of Type 1 returns the No of
		// every Type-1 row. An empty table returns an empty array.
		NpcTextParam[] arrays = GetNpcTextParams (type).Where (p => p.Type==mode).ToArray ();
		if (arrays.Length == 0) 
		{
			NpcTextParam npcTextParam = GetNpcTextParams (type).FirstOrDefault();
			if (npcTextParam != null)
			{
				arrays = GetNpcTextParams (type).Where (p => p.Type==npcTextParam.Type).ToArray ();
			}
		}
		return arrays.Select((NpcMessageData.NpcTextParam p) => p.No).ToArray<int>();
	}
}
