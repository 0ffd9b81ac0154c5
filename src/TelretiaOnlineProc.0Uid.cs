// The uId tables of TelretiaOnlineProc.cs (with the uIdxType enum), as that file writes them; see
// TelretiaOnlineProc.Base.cs for why that file stays out of the build. They stand on their own here, as
// they need nothing but the class. (The name sorts this file before TelretiaOnlineProc.22.cs, which holds the
// same enum, so a build of both flags the repeat, not this file.)
using System.Collections.Generic;
using System.Linq;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    ///------------------------------------------------------------------------------
    /// 　ユニークID（uId)からローカルIDを取得する関連の処理
    ///------------------------------------------------------------------------------
    /// <summary>
    /// uIdxType・・・参照データ名
    /// </summary>
    public enum uIdxType
    {
        TROOPS,
        GUARDIAN,
        ITEM,
        MESSAGE
    }
    //--------- UID_TABLE
    /// <summary>
    /// ローカルIDと、ユニークIDのテーブル（key(ローカル) = uId、Value(ユニーク) =  localId)
    /// </summary>
    private static Dictionary<long, int> troopsTable = new Dictionary<long, int>();
    private static Dictionary<long, int> guardianTable = new Dictionary<long, int>();
    private static Dictionary<long, int> itemTable = new Dictionary<long, int>();
    private static Dictionary<long, int> messageTable = new Dictionary<long, int>();

    /// <summary>
    /// Table情報保持の為に使用するローカルIndex番号
    /// </summary>
    private static int tableRefIndex = 0;

    /// <summary>
    /// ローカルIDが使用済みか
    /// </summary>
    private static bool FindLocalIndex(int localIndex, uIdxType type)
    {
        switch (type)
        {
            case uIdxType.TROOPS:
                if (troopsTable.ContainsValue(localIndex))
                    return true;
                break;
            case uIdxType.GUARDIAN:
                if (guardianTable.ContainsValue(localIndex))
                    return true;
                break;
            case uIdxType.ITEM:
                if (itemTable.ContainsValue(localIndex))
                    return true;
                break;
            case uIdxType.MESSAGE:
                if (messageTable.ContainsValue(localIndex))
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// ユニークIDからローカルIDを取得する
    /// </summary>
    public static bool GetLocalIndex(long uId, out int localIndex, uIdxType type)
    {
        localIndex = 0;
        switch (type)
        {
            case uIdxType.TROOPS:
                return troopsTable.TryGetValue(uId, out localIndex);
            case uIdxType.GUARDIAN:
                return guardianTable.TryGetValue(uId, out localIndex);
            case uIdxType.ITEM:
                return itemTable.TryGetValue(uId, out localIndex);
            case uIdxType.MESSAGE:
                return messageTable.TryGetValue(uId, out localIndex);
            default:
                return false;
        }
    }

    /// <summary>
    /// ローカルIDからユニークIDを取得する
    /// </summary>
    public static long GetuIdx(int localIndex, uIdxType type)
    {
        switch (type)
        {
            case uIdxType.TROOPS:
                return troopsTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            case uIdxType.GUARDIAN:
                return guardianTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            case uIdxType.ITEM:
                return itemTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            case uIdxType.MESSAGE:
                return messageTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 未使用のローカルIDまで進める
    /// </summary>
    private static void NextLocalIndex(uIdxType type)
    {
        while (tableRefIndex == 0 || FindLocalIndex(tableRefIndex, type))
        {
            tableRefIndex++;
        }
    }

    /// <summary>
    /// ユニークIDに対応するローカルIDを取得する（無ければ登録する）
    /// </summary>
    public static int GetRefIndex(long uId, uIdxType type)
    {
        int localIndex = 0;
        if (GetLocalIndex(uId, out localIndex, type))
            return localIndex;

        NextLocalIndex(type);
        switch (type)
        {
            case uIdxType.TROOPS:
                troopsTable.Add(uId, tableRefIndex);
                break;
            case uIdxType.GUARDIAN:
                guardianTable.Add(uId, tableRefIndex);
                break;
            case uIdxType.ITEM:
                itemTable.Add(uId, tableRefIndex);
                break;
            case uIdxType.MESSAGE:
                messageTable.Add(uId, tableRefIndex);
                break;
        }
        return tableRefIndex;
    }
}
