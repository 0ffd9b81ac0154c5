using Share;
using UnityEngine;

namespace Gui.home
{
  /// <summary>
  /// Subclasses supply the data, icon and event wiring; the icon refreshes on each enable.
  /// </summary>
  public abstract class MainBtLvUpCheck : MonoBehaviour
  {
    public abstract FactoryBaseData factoryData { get; }

    public abstract IHasLvUpIcon lvUpIcon { get; }

    protected abstract void registEvt();

    protected abstract void unregistEvt();

    private void Awake()
    {
      // Registered once for the object's lifetime, undone in OnDestroy.
      this.registEvt();
    }

    protected void OnEnable()
    {
      this.lvUpIcon.showLvUpIcon(this.factoryData.canLvUp);
    }

    private void OnDestroy()
    {
      this.unregistEvt();
    }
  }
}
