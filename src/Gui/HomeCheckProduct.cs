/*
 * Runs a button for one of the plant's two production lines, guardian or weapon material, chosen
 * by the serialized productType. It reuses the countdown and jewel flow of
 * HomeCheckFactoryTimeProc but takes its times from the line's production info. It also adds a
 * third, complete state to the button. A press while complete fetches the produced items from the
 * server and shows them. Closing that result window notifies the database and returns the button
 * to idle.
 */
namespace Gui
{
    using evrovel;
    using Share;
    using System;
    using System.Linq;
    using UnityEngine;

    public class HomeCheckProduct : HomeCheckFactoryTimeProc
    {
        /// <summary>
        /// Set this before Awake. observeEvt and endObserve choose their events from its current
        /// value, so both calls need the same value.
        /// </summary>
        [SerializeField]
        private Share.ProductType productType;
        private PlantData _plantData;

        public HomeCheckProduct()
        {
        }

        /// <summary>
        /// base.Awake sets a generic label first. This replaces it with a label for the chosen line
        /// and sets the text for the finished state.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            HomeBtSubWithTimeProc button = this.Button;
            string text = (this.ProductType == Share.ProductType.GURDIAN) ? "ガーディアン錬成中" : "武具素材錬成中";
            button.ProcName = text;
            this.Button.procCompName = "錬成完了";
        }

        /// <summary>
        /// Hides the communication indicator in every case. It returns true only when both the
        /// plant code and the server code are SUCCESS, and otherwise shows the common server error.
        /// </summary>
        private bool checkResponse(SERVER_PLANT_CODE errorcode, SERVER_CODE result)
        {
            SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
            if ((errorcode == SERVER_PLANT_CODE.SUCCESS) && (result == SERVER_CODE.SUCCESS))
            {
                return true;
            }
            SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.showServerCommonError((int) errorcode, result, null);
            return false;
        }

        protected override void completeWithJewel(GUI_TownB_AlertConfirmBuy alert)
        {
            GUI_TownB_AlertConfirmBuy alertWindos = alert;
            SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            // True selects the guardian line; false selects the weapon-material line.
            ShareProduction.Instance.PlantEndUsingJewelAsync(this.ProductType == Share.ProductType.GURDIAN, (code, result) => {
                SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
                alertWindos.hide();
                this.checkServerCode((int) code, result);
            });
        }

        /// <summary>
        /// Fetches what the finished line produced. The indicator shown here is hidden by
        /// checkResponse whatever the outcome.
        /// </summary>
        private void getProductedItem()
        {
            GUI_TownB_GetItem alertWindow = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertGatItem;
            SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            string title = "錬成結果";
            if (this.ProductType == Share.ProductType.GURDIAN)
            {
                ShareProduction.Instance.GetProductedGuardianAsync((result, errorcode, packetError) => {
                    if (this.checkResponse(errorcode, packetError))
                    {
                        // A guardian result is shown as a single entry with a count of 1.
                        alertWindow.show(title, result.GuardianDBData, 1, new System.Action(this.onGetItem));
                    }
                });
            }
            else
            {
                ShareProduction.Instance.GetProductedWeaponMaterialsAsync((result, errorcode, packetError) => {
                    if (this.checkResponse(errorcode, packetError))
                    {
                        // Each pair from the server holds a material number and an amount. The
                        // number is looked up in ShareItemDB and the amount is kept, so a pair of
                        // some number and 3 becomes that material's info paired with 3.
                        Pair<ItemMaterialParameterInformation, int>[] data = result.Select(mat => {
                            ItemMaterialParameterInformation material = ShareItemDB.Instance.GetWeaponMaterialInfoByNo(mat.first);
                            return Pair.New<ItemMaterialParameterInformation, int>(material, mat.second);
                        }).ToArray();
                        alertWindow.show(title, data, new System.Action(this.onGetItem));
                    }
                });
            }
        }

        /// <summary>
        /// Runs when the result window closes. After notifying the database it returns the button
        /// to idle, so the next press opens crystal selection.
        /// </summary>
        private void onGetItem()
        {
            ShareFactoryDB.Instance.NotifyClosePlantResearchFindings(this.ProductType == Share.ProductType.GURDIAN);
            this.Button.state = HomeBtSubWithTimeProc.State.none;
        }

        protected override void onBtClick()
        {
            // Idle opens crystal selection for this line, processing offers to finish early, and
            // complete collects the result.
            switch (this.Button.state)
            {
                case HomeBtSubWithTimeProc.State.none:
                    SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_ItemList>().showSelectCrystal(this.ProductType == Share.ProductType.GURDIAN);
                    break;

                case HomeBtSubWithTimeProc.State.processing:
                    this.confirmComplete();
                    break;

                case HomeBtSubWithTimeProc.State.complete:
                    this.getProductedItem();
                    break;
            }
        }

        protected override void confirmComplete()
        {
            GUI_TownB_AlertConfirmBuy confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
            // Same as the base confirmation, with ProductType added so the window knows which line
            // is being finished.
            confirm.show(this.FactoryType, this.ButtonProgressType, this.ProductType, this.RequireJewel, () => {
                if (this.checkJewel())
                {
                    this.completeWithJewel(confirm);
                }
            }, null);
        }

        protected override void endObserve()
        {
            if (this.ProductType == Share.ProductType.GURDIAN)
            {
                ShareFactoryDB.Instance.StartResearchGuardianEvt -= new System.Action(this.Start);
                ShareFactoryDB.Instance.CompleteResearchGuadianEvt -= new System.Action(this.onComplete);
            }
            else
            {
                ShareFactoryDB.Instance.StartResearchWeaponMaterialEvt -= new System.Action(this.Start);
                ShareFactoryDB.Instance.CompleteResearchWeaponMaterialEvt -= new System.Action(this.onComplete);
            }
        }

        protected override void observeEvt()
        {
            if (this.ProductType == Share.ProductType.GURDIAN)
            {
                ShareFactoryDB.Instance.StartResearchGuardianEvt += new System.Action(this.Start);
                ShareFactoryDB.Instance.CompleteResearchGuadianEvt += new System.Action(this.onComplete);
            }
            else
            {
                ShareFactoryDB.Instance.StartResearchWeaponMaterialEvt += new System.Action(this.Start);
                ShareFactoryDB.Instance.CompleteResearchWeaponMaterialEvt += new System.Action(this.onComplete);
            }
        }

        /// <summary>
        /// The base sets the button to none and stops the countdown. This then marks it complete,
        /// so the next press collects the item.
        /// </summary>
        protected override void onComplete()
        {
            base.onComplete();
            this.Button.state = HomeBtSubWithTimeProc.State.complete;
        }

        /// <summary>
        /// Also re-run by the line's start event. A PRODUCING line shows processing and gets one
        /// countdown, and NONE shows idle. Any other state is treated as finished and waiting to be
        /// collected.
        /// </summary>
        protected override void Start()
        {
            if (this.ProductInfo.State == Share.PlantData.ProductionState.PRODUCING)
            {
                this.Button.state = HomeBtSubWithTimeProc.State.processing;
                if (this.timeCoroutine == null)
                {
                    this.timeCoroutine = this.checkTimeLeftCoroutine();
                    if (base.gameObject.activeInHierarchy)
                    {
                        base.StartCoroutine(this.timeCoroutine);
                    }
                }
            }
            else if (this.ProductInfo.State == Share.PlantData.ProductionState.NONE)
            {
                this.Button.state = HomeBtSubWithTimeProc.State.none;
            }
            else
            {
                this.Button.state = HomeBtSubWithTimeProc.State.complete;
            }
        }

        /// <summary>
        /// Looked up from the plant record on every access rather than cached.
        /// </summary>
        public Share.PlantData.ProductionInformation ProductInfo
        {
            get
            {
                return this.Plant.GetProductInfo(this.ProductType == Share.ProductType.GURDIAN);
            }
        }

        public Share.ProductType ProductType
        {
            get
            {
                return this.productType;
            }
            set
            {
                this.productType = value;
            }
        }

        public Share.PlantData Plant
        {
            get
            {
                if (this._plantData == null)
                {
                    this._plantData = ShareFactoryDB.Instance.GetPlantData();
                }
                return this._plantData;
            }
        }

        /// <summary>
        /// Returns the plant record, so FactoryType for this button is worked out from the plant
        /// data's type.
        /// </summary>
        public override FactoryBaseData FactoryData
        {
            get
            {
                return this.Plant;
            }
        }

        public override DateTime BaseDate
        {
            get
            {
                return this.ProductInfo.EndDate;
            }
        }

        public override TimeSpan TotalTime
        {
            get
            {
                return this.ProductInfo.RequireTime;
            }
        }

        public override TimeSpan TimeLeft
        {
            get
            {
                return this.ProductInfo.RemainTime;
            }
        }

        /// <summary>
        /// Passed to the confirm window and used by onComplete in place of levelUp.
        /// </summary>
        public override GUI_TownB_ProgressButton.ProgressType ButtonProgressType
        {
            get
            {
                return GUI_TownB_ProgressButton.ProgressType.research;
            }
        }
    }
}
