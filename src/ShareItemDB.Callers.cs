using System.Collections.Generic;
using Share;

/// <summary>
/// More of the item data base, as its callers use it: the item store limit and the stores
/// under the names the sample scene sets them by.
/// </summary>
public partial class ShareItemDB
{
	/// <summary>the highest item store limit the player can buy up to</summary>
	public int maxHaveNum { get { return itemBoxFrameNum; } }

	public List<ItemStoreData> itemArrayCache { set { weaponStoreList = value; } }
	public List<ItemStoreData> itemsByTypeCache { set { ticketStoreList = value; } }
	public List<CrystalParameterInformation> itemInfosCache { set { crystalList = value; } }
	public List<ItemStoreData> materialArrayCache { set { weaponMaterialStoreList = value; } }
	public List<ItemStoreData> materialItemInfosCache { set { evolutionMaterialStoreList = value; } }
	public List<ItemStoreData> materialsByTypeCache { set { evolutionMaterialStoreList = value; } }
}
