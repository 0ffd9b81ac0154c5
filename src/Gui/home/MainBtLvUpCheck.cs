/*
 * Base for home buttons showing a level-up icon: subclasses supply the factory data, the icon and
 * event hookup, which is registered in Awake and removed in OnDestroy.
 */
using Share;
using UnityEngine;

namespace Gui.home
{
  public abstract class MainBtLvUpCheck : MonoBehaviour
  {
    public abstract FactoryBaseData FactoryData { get; }

    public abstract IHasLvUpIcon LvUpIcon { get; }

    protected abstract void registEvt();

    protected abstract void unregistEvt();

    private void Awake()
    {
      this.registEvt();
    }

    protected void OnEnable()
    {
      // Each enable refreshes the icon from CanLevelUp.
      this.LvUpIcon.showLvUpIcon(this.FactoryData.CanLevelUp);
    }

    private void OnDestroy()
    {
      this.unregistEvt();
    }
  }
}
