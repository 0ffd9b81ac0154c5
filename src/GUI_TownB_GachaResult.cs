/*
 * Shows the results of a gacha draw of up to eleven troops, reveals them one by one, then offers a
 * bonus-item window before closing. Awake pre-creates eleven result cells under gridTroops; Init
 * fills the first N, lays them out and resets openIndex, and Play starts the reveal. Next walks
 * openIndex: a troop not flagged isNew opens its cell in place and schedules Next 0.5 s later,
 * while a new troop hands off to GachaOpen and then the troop status screen. Continue opens the
 * current cell without effects and resumes the same loop. FinishOpen shows the accept button,
 * whose handler leads to Close and a fade.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUI_TownB_GachaResult : MonoBehaviour
{
    [SerializeField]
    private GameObject gachaResultTroopPrefab;

    [SerializeField]
    private Transform gridTroops;

    [SerializeField]
    private UIButton acceptButton;
    
    [SerializeField]
    private UILabel gachaTitle;

    Share.TurnGachaData[] gachaTurnDatas;
    
    Share.ReceivedItemInformation[] gachaReceivedItems;
    
    Transform m_transform;
    
    public Transform _transform {
        get {
            if(this.m_transform != null)
            {
                return this.m_transform;
            }
            return this.m_transform = this.transform;
        }
    }

    [SerializeField]
    private GUI_TownB_GachaResultTroops[] gachaResultTroops;

    private bool isMultiGacha;

    public GUI_TownB_CreateAnimation createAnimation
    {
        get
        {
            return this.transform.parent.GetComponent<GUI_TownB_CreateAnimation>();
        }
    }
    
    public UIPanel panel
    {
        get
        {
            return this.createAnimation.GetComponent <UIPanel>();
        }
    }

    public GUI_TownB_MainContentController contents
    {
        get{ return Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;}
    }

    private int openIndex;
    private GUI_TownB_Fade _fade; 

    void Awake()
    {
        _fade = contents.fade;

        // Exactly eleven cells exist, so Init and AlignTroops need gTDatas to hold at most eleven
        // entries; indexing past this array would throw.
        gachaResultTroops  = new GUI_TownB_GachaResultTroops[11]; 
        for(int i = 0 ; i < 11 ; i++){
            GameObject resultObj = NGUITools.AddChild(gridTroops.gameObject,gachaResultTroopPrefab);
            resultObj.name = "Gacha" + i;
            gachaResultTroops[i] = resultObj.GetComponent<GUI_TownB_GachaResultTroops>(); 
        }
    }

    public bool isOpening; 
    
    public void Init(Share.GACHA_TYPE gakchaType , Share.TurnGachaData[] gTDatas , Share.ReceivedItemInformation[] gachaReceived)
    {
        _transform.gameObject.SetActive(true);

        acceptButton.gameObject.SetActive(false);

        this.gachaTurnDatas = gTDatas;

        this .gachaReceivedItems = gachaReceived;

        isMultiGacha = this.gachaTurnDatas.Length > 1;

        int troopNum = gTDatas.Length; 
        
        AlignTroops(troopNum);
        
        // A multi-draw title is prefixed with the troop count, e.g. ten results put "10" before
        // the rest; a null name from GetGachaName concatenates as empty.
        gachaTitle.text =  (isMultiGacha ? troopNum + "連" + GetGachaName(gakchaType) + "結果" : GetGachaName(gakchaType) + "結果"); 
       
        for (int t = 0; t < troopNum; t++) {
            gachaResultTroops[t].Init(gTDatas[t]);
        }

        // Resetting to 0 makes Play reveal from the first cell.
        this.openIndex = 0;
    }
    
    /// <summary>
    /// Cells are 140 wide. Under six troops they form one centered row: for 3, x = -210 + 70 + 140g
    /// gives -140, 0, 140. From six on they form two rows at y = +70 and -70, the top row holding
    /// ceil(N/2); for 7, half is 4, the top row sits at -210, -70, 70, 210, and the shorter bottom
    /// row shifts right by 70 to -140, 0, 140 so it stays centered.
    /// </summary>
    private void AlignTroops(int troopNum)
    {
        float BASE_WIDTH = 140; 

        bool odd = troopNum % 2 ==1;

        int halfTroopNum = (int)Mathf.Ceil( troopNum/ 2.0f); 

        float offsetX = - halfTroopNum * BASE_WIDTH * 0.5f + BASE_WIDTH * 0.5f;

        // All eleven cells are visited so cells left over from a larger earlier draw are hidden.
        for (int g = 0; g < 11 ; g++){
   
            gachaResultTroops[g].gameObject.SetActive(g < troopNum);

            if(troopNum <= g)
            {
                continue; 
            }

            bool up = g < halfTroopNum;
            float x = 0; 
            float y = 0;
            if (troopNum < 6) {
                x = -troopNum * BASE_WIDTH * 0.5f + BASE_WIDTH * 0.5f + BASE_WIDTH * g;
                y = 0; 
            } else {
                x = offsetX + (up ? 0 : (odd ? BASE_WIDTH*0.5f : 0)) + BASE_WIDTH * Mathf.Floor(g % halfTroopNum);
                y = BASE_WIDTH * 0.5f * (up ? 1 : -1);
            }
            gachaResultTroops[g].transform.localPosition = new Vector3(x,y,0);
        }
    }

    /// <summary>
    /// isOpening stays true until FinishOpen runs after the last cell.
    /// </summary>
    public void Play()
    {
        isOpening = true;

        this.Next();
    }

    /// <summary>
    /// Resumes after a new-troop reveal: the current cell opens without particle or sound, the
    /// panel hidden in OnCompleteGachaOpen is reactivated, and Next runs 0.5 s later for the
    /// following cell.
    /// </summary>
    public void Continue()
    {
        gachaResultTroops [openIndex].Open (false);
        
        this.panel.gameObject.SetActive(true);
        
        _transform.gameObject.SetActive(true);
        
        openIndex+=1;
        
        StartCoroutine (Wait (Next, 0.5f));
    }
    
    void Next()
    {
        // Once every drawn troop has been revealed, the accept button appears.
        if(openIndex >= gachaTurnDatas.Length){
            this.FinishOpen();
            return;
        }

        var gachaResult = gachaResultTroops[openIndex];

        var gachaTearoom = gachaTurnDatas[openIndex];
        // For a new troop openIndex is not advanced here; OnCompleteGachaOpen reads the same
        // gachaTurnDatas[openIndex], and Continue advances it.
        if (gachaTearoom.isNew) {

            int unitId = gachaTurnDatas [openIndex].troopsData.PLVMaster.TroopsID;

            Share.RARITY rarity = gachaTurnDatas [openIndex].troopsData.PLVMaster.Rarity;

            string gachaCardType = gachaTurnDatas [openIndex].troopsData.Detail.NickName;

            SingletonMonoBehaviour<GachaOpen>.instance.Play (
                unitId,
                rarity,
                gachaCardType,
                ()=>{Gui.Root.Instance.isUpdated = false;},
                OnCompleteGachaOpen
            );
        }else{
            gachaResult.Open(true);
            openIndex+=1;
            StartCoroutine (Wait (Next, 0.5f));
        }
    }
    
    private void OnCompleteGachaOpen()
    {
        // Hides this result view and its panel, disables navigation and re-enables back handling,
        // then shows the status screen for the troop just revealed.
        this.panel.gameObject.SetActive (false);
        
        _transform.gameObject.SetActive(false);
        
        this.contents.naviInteractable = false;
        
        BackObserver.config.enabled = true; 
        
        this.contents.getContents<GUI_TownB_TroopsStatus>().ShowActing(gachaTurnDatas[openIndex].troopsData);
    }
    
    /// <summary>
    /// ガチャ演出終了
    /// </summary>
    private void FinishOpen()
    {
        isOpening = false;
        
        acceptButton.gameObject.SetActive( true );  
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void OnClickAcceptButton()
    {
        // With no bonus items the window closes directly; otherwise the items are sorted and shown
        // in the get-item window, whose callback closes this view.
        if(this.gachaReceivedItems.Length == 0)
        {
            Close();
            return;
        }
        
        gachaReceivedItems = Share.ReceivedItemInformation.Sort(gachaReceivedItems);
        
        BackObserver.config.enabled = true; 

        GUI_TownB_GetItem getItemWindowContents = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertGatItem;

        getItemWindowContents.show(Share.RECEIVED_ITEM_VIEW_TYPE.GACHA, "おまけ獲得", this.gachaReceivedItems, ()=>{           
            Close();
        });
    }

    private void Close()
    {
        BackObserver.config.enabled = true; 
        this.contents.naviInteractable = true; 

        // Fades out over 0.2 s, notifies the proxy and deactivates the view while the screen is
        // covered, then fades back in.
        this._fade.fadeout (0.2f, () => {
            Gui.SingletonBase<GUI_TownB_Proxy>.Instance.notifyGachaResultClose();
            this.panel.gameObject.SetActive(false);
            _transform.gameObject.SetActive (false);
            this._fade.fadeIn (0.2f, null);
        });
    }

    /// <summary>
    /// Runs callback once after the given seconds; Unity stops coroutines on a deactivated object,
    /// so a pending Next is dropped if the view is hidden first.
    /// </summary>
    IEnumerator Wait(Action callback , float time)
    {   
        yield return new WaitForSeconds(time);
        callback();
    }



    /// <summary>
    /// Types not listed in the switch return null.
    /// </summary>
    private string GetGachaName(Share.GACHA_TYPE gachaType)
    {
        switch (gachaType) {
        case Share.GACHA_TYPE.FRIEND:
            return "フレンドガチャ";
        case Share.GACHA_TYPE.RARE:
            return "レアガチャ";
        case Share.GACHA_TYPE.EVENT:
            return "イベントガチャ";
        case Share.GACHA_TYPE.TICKET:
            return "チケットガチャ";
        default:
            return null;
        }
    }


}
