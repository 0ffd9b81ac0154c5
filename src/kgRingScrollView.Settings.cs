using UnityEngine;

/// <summary>
/// Layout values that the list screens set on their ring scroll view in Awake (the visible line
/// count plus one, the paging threshold). The ring scroll view works its tile pool out from the
/// panel and widget sizes, so it only keeps these values for the screens that set them.
/// </summary>
public partial class kgRingScrollView
{
  [System.Serializable]
  public class RingInfo
  {
    // Points where the ring joins (GUI_TownB_Friend: shown rows plus one).
    public int _joinPointNumber;
  }

  [System.Serializable]
  public class LineSetting
  {
    // Lines laid out (GUI_TownB_Versus_History: shown lines plus one).
    public int LineDispCount;
  }

  [System.Serializable]
  public class WrapPool
  {
    // Index where the pool wraps (Gui.RaidReward: width plus one).
    public int wrapIndex;
  }

  [System.Serializable]
  public class CenterOnChild
  {
    // Offset of the centred child (GUI_TownB_ProductWeaponMaterial: last item index plus one).
    public float offsetY;
    // Drag distance that turns the page (GUI_TownB_PvpSelectionFilter).
    public float nextPageThreshold;
  }

  public RingInfo _ringInfo = new RingInfo();
  public LineSetting Setting = new LineSetting();
  public WrapPool wrapPool = new WrapPool();
  public CenterOnChild centerOnChild = new CenterOnChild();
}
