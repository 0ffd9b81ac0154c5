/*
 * Checks whether a plant production run has finished and, if so, asks the server to recheck the
 * town level through TelretiaOnlineProc. Each FactoryChildUpdate call runs CheckCompleteResearch.
 * That method uses CheckResearchEndTime as a gate and then starts the request coroutine. The
 * callback reads the research states the server returns and notifies ShareFactoryDB once for each
 * one marked complete. FactoryInit only sets the factory type to PLANT.
 */
using System.Collections;
using System.Diagnostics;

using Share;

//----------------------------------------
//! ---- プラントクラス ----
//----------------------------------------
public class CityPlant : CityFactoryBase
{
    /// <summary>
    /// Value of productGdnStatus or productMtrlStatus that means the research is finished.
    /// </summary>
    private const int RESEARCH_STATE_COMPLETE = 2;

    public CityPlant()
    {

    }

    //----------------------------------------
    //! ---- 工房の子専用の更新処理 ----
    //----------------------------------------
    public override void FactoryChildUpdate()
    {
        CheckCompleteResearch();
    }

    //----------------------------------------
    //! ---- 工場の初期化 ----
    //----------------------------------------
    [DebuggerHidden]
    public override IEnumerator FactoryInit(string[] args = null)
    {
        // Only the type is set here, and the coroutine ends on its first step.
        this.CityFactoryType = FACTORY_TYPE.PLANT;

        yield break;
    }

    //----------------------------------------
    //! ---- 研究完了のチェック ----
    //----------------------------------------
    private void CheckCompleteResearch()
    {
        if (!CheckResearchEndTime()) {
            return;
        }

        // If the online process is disabled, nothing is sent, and a later update will run the same
        // check again.
        if (TelretiaOnlineProc.IsEnabled()) {
            // Runs on the TelretiaOnlineProc singleton so the request keeps running independently of
            // this object's lifetime.
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.CheckTownLevelUp(PlantResearchCompleteCallback));
        }
    }

    //----------------------------------------
    //! ---- 研究完了終了 ----
    //----------------------------------------
    private void PlantResearchCompleteCallback(Share.SERVER_CODE ec)
    {
        // Any code other than SUCCESS is ignored, so a failed request sends no notification.
        if (ec == SERVER_CODE.SUCCESS) {
            ShareFactoryDB factoryDB = ShareFactoryDB.Instance;

            // The two statuses are checked separately, so one response can notify twice: true for
            // the Gdn status and false for the Mtrl status.
            if (SELDANOR.Generic.basic.productGdnStatus == RESEARCH_STATE_COMPLETE)
            {
                factoryDB.NotifyCompletePlantResearch(true);
            }
            if (SELDANOR.Generic.basic.productMtrlStatus == RESEARCH_STATE_COMPLETE)
            {
                factoryDB.NotifyCompletePlantResearch(false);
            }
        }
    }

    //----------------------------------------
    //! ---- 研究の終了日時を確認 ----
    //----------------------------------------
    private bool CheckResearchEndTime()
    {
        ShareFactoryDB factoryDB = ShareFactoryDB.Instance;
        PlantData plantData = factoryDB.GetPlantData();
        System.DateTime nowTime = ShareTime.Now;

        // Returns false until the new-game tutorial is complete, whatever the production dates
        // are.
        if (!ShareTutorial.Instance.GetNewGameTutorialData().isCompleted)
        {
            return false;
        }
        // A run counts as finished only while it is still PRODUCING and its end date is strictly
        // before now. For example, an EndDate of 12:00 with now at 12:00 is not finished. Railway
        // is checked first, and either run alone is enough.
        if (plantData.RailwayProductInfo.State == PlantData.ProductionState.PRODUCING && plantData.RailwayProductInfo.EndDate < nowTime)
        {
            return true;
        }
        if (plantData.NormalProductInfo.State == PlantData.ProductionState.PRODUCING && plantData.NormalProductInfo.EndDate < nowTime)
        {
            return true;
        }
        return false;
	}
}
