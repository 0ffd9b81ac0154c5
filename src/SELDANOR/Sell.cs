using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
/// <summary>
/// Sale of troops, guardians, weapons, crystals and materials. The list is filled with the
/// AddSellList* calls after ClearSellList and sent by sell in one request; one request sells one
/// kind (the kind of the last item added). The gold after the sale is read with getGoldResult.
/// </summary>
public class Sell : ManagerBase<Sell>
{
    private static List<object> mSellList = new List<object>();
    private static Share.SELL_TYPE mSellType = Share.SELL_TYPE.TROOPS;

    public static void ClearSellList()
    {
        mSellList.Clear();
    }

    public static void AddSellListTroops(long uIdx)
    {
        mSellType = Share.SELL_TYPE.TROOPS;
        mSellList.Add(WebAPI.makeSellItem(uIdx, 0, 0, 1));
    }

    public static void AddSellListGuardian(long uIdx)
    {
        mSellType = Share.SELL_TYPE.GUARDIAN;
        mSellList.Add(WebAPI.makeSellItem(uIdx, 0, 0, 1));
    }

    public static void AddSellListWeapon(long weaponNo, int num)
    {
        mSellType = Share.SELL_TYPE.ITEM;
        mSellList.Add(WebAPI.makeSellItem(weaponNo, 0, 0, num));
    }

    public static void AddSellListCrystal(long uIdx, int crystalLvl)
    {
        mSellType = Share.SELL_TYPE.ITEM;
        mSellList.Add(WebAPI.makeSellItem(uIdx, 0, crystalLvl, 1));
    }

    public static void AddSellListWeaponMaterial(long materialNo, int num)
    {
        mSellType = Share.SELL_TYPE.ITEM;
        mSellList.Add(WebAPI.makeSellItem(materialNo, 0, 0, num));
    }

    public static void AddSellListEvolutionMaterial(long materialNo, int num)
    {
        mSellType = Share.SELL_TYPE.ITEM;
        mSellList.Add(WebAPI.makeSellItem(materialNo, 0, 0, num));
    }

    public static void sell(MonoBehaviour obj)
    {
        obj.StartCoroutine(sellCoroutine(obj));
    }

    /// <summary>
    /// The player's gold after the sale, from the last reply.
    /// </summary>
    public static int getGoldResult()
    {
        return JSONSupport.getInt(WebAPI.RootJson, "gold");
    }

    private static IEnumerator sellCoroutine(MonoBehaviour obj)
    {
        PreCoroutine(null);
        WebAPI.sell(obj, (int)mSellType, new List<object>(mSellList));

        while (!ManagerBase<WebAPI>.isDone())
        {
            yield return null;
        }

        PostCoroutine();
    }
}
}
