using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// More of the test scenes' dummy data, as its callers read it: the two raid infos, the PvP
/// histories, the item stores under the names the sample scene sets, the item store limit and
/// the bridge registration flag.
/// </summary>
public partial class ShareDummyData
{
    /// <summary>the raid info of a normal raid and of the other (next) one</summary>
    public Share.RaidInfoData normalRaidInfo { get { return RaidInfo; } }
    public Share.RaidInfoData otherRaidInfo { get { return NextRaidInfo; } }

    /// <summary>the PvP histories the PvP data base answers with offline</summary>
    public PvpData DbGetPvpResponseData { get { return PvpInformation; } }

    /// <summary>the item stores (the sample scene reads the event materials from them too)</summary>
    public ItemStoreInfo eventMaterial { get { return itemStore; } }

    /// <summary>how many item store frames have been added</summary>
    public int MaxItemStoreFrameNum;

    /// <summary>the account is registered for the bridge (transfer)</summary>
    [SerializeField]
    private bool isBridgeRegisted;
    public bool ࢍ { get { return this.isBridgeRegisted; } }

    public partial class PvpData
    {
        public Share.PvpHistoryData[] ReceiveHistories { get { return DefenseHistories; } }
    }

    public partial class ItemStoreInfo
    {
        public List<Share.ItemStoreData> itemsByID { get { return WeaponStoreList; } }
        public List<Share.ItemStoreData> itemsByType { get { return TicketStoreList; } }
        public List<Share.CrystalParameterInformation> itemInfos { get { return CrystalStoreList; } }
        public List<Share.ItemStoreData> materialsByID { get { return WeaponMaterialStoreList; } }
        public List<Share.ItemStoreData> materialInfos { get { return EvolutionMaterialStoreList; } }
        public List<Share.ItemStoreData> materialsByType { get { return EvolutionMaterialStoreList; } }
    }
}
