/*
 * Drives a home-screen button from the two production slots of the shared factory data: a notify
 * icon when either slot is complete, balloon text while either is producing, and a countdown to
 * the earliest finish. Awake subscribes OnEnable to six research start, complete and close events,
 * so every such event re-runs the same refresh, and OnDestroy removes those handlers. One polling
 * coroutine, kept in mEnumerator, updates the countdown every 0.3 seconds until neither slot is
 * producing.
 */
using System;
using System.Collections;
using Share;
using UnityEngine;

namespace Gui.home
{
  public class MainBtCheckProduction : MonoBehaviour
  {
    private HomeMainRightButton mBt;
    private IEnumerator mEnumerator;
    private PlantData mPlantData;

    /// <summary>
    /// Fetched from the factory database on first access, then cached for the component's lifetime.
    /// </summary>
    public PlantData plantData
    {
      get
      {
        if (this.mPlantData == null)
          this.mPlantData = ShareFactoryDB.INSTANCE.GetPlantData();
        return this.mPlantData;
      }
    }

    private void Awake()
    {
      this.mBt = this.GetComponent<HomeMainRightButton>();
      var instance = ShareFactoryDB.INSTANCE;
      instance.StartResearchGuardianEvt += new Action(this.OnEnable);
      instance.StartResearchWeaponMaterialEvt += new Action(this.OnEnable);
      instance.CompleteResearchGuadianEvt += new Action(this.OnEnable);
      instance.CompleteResearchWeaponMaterialEvt += new Action(this.OnEnable);
      instance.CloseResearchGuardianEvt += new Action(this.OnEnable);
      instance.CloseResearchWeaponMaterialFindingsEvt += new Action(this.OnEnable);
    }

    private void OnEnable()
    {
      this.mBt.showIcon(HomeMainRightButton.IconType.notify,
        this.plantData.Guardian.State == PlantData.ProductionState.COMPLETE ||
        this.plantData.WeaponMaterial.State == PlantData.ProductionState.COMPLETE);

      var flag = this.plantData.Guardian.State == PlantData.ProductionState.PRODUCING ||
                 this.plantData.WeaponMaterial.State == PlantData.ProductionState.PRODUCING;
      this.mBt.baloon.text = !flag ? string.Empty : "[FFFF00]錬成中[-]";
      // A new coroutine is created only when none is pending, so the producing check is what
      // starts polling.
      if (flag && this.mEnumerator == null)
        this.mEnumerator = this.check();
      if (this.mEnumerator == null)
        return;
      this.StartCoroutine(this.mEnumerator);
    }

    private void OnDestroy()
    {
      var instance = ShareFactoryDB.INSTANCE;
      // Each new delegate built from this.OnEnable compares equal to the subscribed one, so these
      // removals match the subscriptions in Awake.
      instance.StartResearchGuardianEvt -= new Action(this.OnEnable);
      instance.StartResearchWeaponMaterialEvt -= new Action(this.OnEnable);
      instance.CompleteResearchGuadianEvt -= new Action(this.OnEnable);
      instance.CompleteResearchWeaponMaterialEvt -= new Action(this.OnEnable);
      instance.CloseResearchGuardianEvt -= new Action(this.OnEnable);
      instance.CloseResearchWeaponMaterialFindingsEvt -= new Action(this.OnEnable);
    }

    private IEnumerator check()
    {
      var wait = new WaitForSeconds(0.3f);
      // Keeps looping while at least one slot is still producing.
      while (!(this.plantData.Guardian.State != PlantData.ProductionState.PRODUCING && this.plantData.WeaponMaterial.State != PlantData.ProductionState.PRODUCING))
      {
        this.mBt.setTimeLeft(this.minLeftTimeInfo().RemainTime);
        yield return wait;
      }
      // Resetting to zero and clearing mEnumerator lets a later refresh build a fresh coroutine.
      this.mBt.setTimeLeft(TimeSpan.Zero);
      this.mEnumerator = null;
    }

    /// <summary>
    /// If only one slot is producing, that slot is returned; if both are, the earlier endTime wins,
    /// e.g. Guardian ending at 10:05 and WeaponMaterial at 10:02 returns WeaponMaterial.
    /// </summary>
    private PlantData.ProductionInformation minLeftTimeInfo()
    {
      if (this.plantData.Guardian.State != PlantData.ProductionState.PRODUCING)
        return this.plantData.WeaponMaterial;
      if (this.plantData.WeaponMaterial.State != PlantData.ProductionState.PRODUCING)
        return this.plantData.Guardian;
      if (this.plantData.Guardian.endTime < this.plantData.WeaponMaterial.endTime)
        return this.plantData.Guardian;
      return this.plantData.WeaponMaterial;
    }
  }
}
