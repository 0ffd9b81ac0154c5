using UnityEngine;

/// <summary>
/// More of the test scenes' dummy data: the item store frames added
/// and the bridge registration flag.
/// </summary>
public partial class ShareDummyData
{
    /// <summary>how many item store frames have been added</summary>
    public int MaxItemStoreFrameNum;

    /// <summary>the account is registered for the bridge (transfer)</summary>
    [SerializeField]
    private bool isBridgeRegisted;
    public bool IsBridgeRegisted { get { return this.isBridgeRegisted; } }
}
