/*
 * Drives a Unity on-screen harness that sends SELDANOR server calls from buttons and shows each
 * result as text. OnGUI draws a row of tabs, and the chosen tab decides which request buttons
 * Entries draws. Each button starts a coroutine that issues one call and yields one frame at a
 * time until that module reports done. The coroutine then writes a summary into txt, which OnGUI
 * prints under the buttons. Login on the title tab must run first, because it sets btn, and btn
 * gates every other button. Several buttons read lists or ids saved by earlier requests (products,
 * gacha list, quests, helpers, PvP peg), so those fetches have to succeed before the buttons that
 * use them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Every coroutine runs on this component, and this component is passed as the first argument of
/// each SELDANOR request. Results are read back through module-level calls such as isDone, isError
/// and the result getters, not through a handle for each request.
/// </summary>
public class libtest : MonoBehaviour
{
    /// <summary>
    /// Tab identifiers. Values run from 0 to 14 in declaration order, the same order as menuStr,
    /// because OnGUI casts a caption's array index straight to MENU.
    /// </summary>
    enum MENU : int{
        TITLE = 0,
        HOME,
        BARRACKS,
        PLANT,
        DEFENSE,
        MESSAGE,
        SHOP,
        GACHA,
        BONUS,
        SELL,
        PROTECT,
        FRIEND,
        BATTLE,
        RESOURCE,
        BRIDGE,
    }
    /// <summary>
    /// Selected tab. It starts as TITLE (0), so the login button shows on the first draw.
    /// </summary>
    MENU menu;
	/// <summary>
	/// Button captions. This array must keep the same length and order as MENU. Otherwise a click
	/// selects the wrong tab, or an index with no named member.
	/// </summary>
	string[] menuStr = {
		"TITLE",
        "HOME",
        "BARRACKS",
        "PLANT",
        "DEFENSE",
        "MESSAGE",
        "SHOP",
        "GACHA",
        "BONUS",
        "SELL",
        "PROTECT",
        "FRIEND",
        "BATTLE",
        "RESOURCE",
		"BRIDGE",
	};
    
    string uuid = "UUID=";
    /// <summary>
    /// Text shown by OnGUI's label under the buttons. Coroutines clear it, overwrite it or append
    /// to it, so when two run at the same time the label shows whichever wrote last.
    /// </summary>
    string txt = "test";
    string pwd = "test6";
    string name = "test7";
    string userAgent = "test8";
    /// <summary>
    /// Set to true by MakeUser only at the end of its setup chain. UserLogin waits on it after
    /// registering a new user.
    /// </summary>
    bool logged_in = false;
    
    SELDANOR.ProductList prod;
    /// <summary>
    /// Vs-medal product list saved by GetProductList. It is null until that step succeeds, and the
    /// BuyVsMedal button indexes into it when clicked.
    /// </summary>
    SELDANOR.ProductList vs;
    /// <summary>
    /// Box product list saved by GetProductList. The BuyBox button reads its first entry when
    /// clicked.
    /// </summary>
    SELDANOR.ProductList box;
    /// <summary>
    /// Saved by GetGachaList. The TurnGacha button reads the gachaNo of its first entry.
    /// </summary>
    SELDANOR.GachaList gacha;
    /// <summary>
    /// Saved by GetHelperList. It supplies nHelperIndex of the first helper to the StartBattle
    /// button.
    /// </summary>
    SELDANOR.HelperList helperList;
    /// <summary>
    /// Saved by GetQuestList. It supplies questNo of the first normal quest to the StartBattle
    /// button.
    /// </summary>
    SELDANOR.QuestList questList;
    /// <summary>
    /// PvP value taken from the latest match result and sent back by MatchPvPPlayerNext. It stays 0
    /// until a match call succeeds.
    /// </summary>
    long peg;
    /// <summary>
    /// pvpCost from the latest successful MatchPvPPlayerNext.
    /// </summary>
    private int cost;
    /// <summary>
    /// Start runs before the first OnGUI, so the web layer and the resource module are initialized
    /// before any button can start a request. The screen is set to a 480 by 800 window.
    /// </summary>
    void Start () {
        Screen.SetResolution(480, 800, false);
        SELDANOR.SelvaTec.WebAPI.Initialize();
        SELDANOR.Resource.Initialize();
    }

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// Unity may call OnGUI several times per frame. GUILayout.Button returns true only for the
    /// click event, so one click starts one coroutine.
    /// </summary>
    void OnGUI () {
        GUILayout.BeginHorizontal();
        // The loop index serves both as the caption position and as the MENU value stored when
        // that caption is clicked.
        for(int i = 0; i < menuStr.Length; i++)
        {
            if(GUILayout.Button(menuStr[i]))
            {
                menu = (MENU)i;
            }
        }
        GUILayout.EndHorizontal();
        // The login button is drawn on the title tab even before btn is set, because UserLogin is
        // the call that sets btn.
        if(menu == MENU.TITLE)
        {
            Entry("UserLogin", () => UserLogin());
        }
        // btn is false until UserLogin reaches its end. UserLogin also clears btn when it starts,
        // so the request buttons disappear while a login is running.
        if(btn)
        {
            Entries();
        }
        GUILayout.Label(txt);
    }

    /// <summary>
    /// Entry takes a factory rather than a ready IEnumerator. The coroutine and its argument
    /// expressions, such as vs.productList(0), are built only when the button is clicked, not on
    /// every redraw.
    /// </summary>
    void Entry(string label, System.Func<IEnumerator> entry)
    {
        if(GUILayout.Button(label))
        {
            // The coroutine is started on this component. It runs up to its first yield before
            // StartCoroutine returns.
            StartCoroutine(entry());
        }
    }

    /// <summary>
    /// Draws the buttons for the current tab. The argument expressions inside the lambdas read
    /// fields filled by earlier requests, and they are evaluated only on click.
    /// </summary>
    void Entries()
    {
        switch(menu)
        {
        case MENU.TITLE:
            // Same Generic check, with the same arguments, that UserLogin runs after a successful
            // login.
            Entry("ChkGeneric", () => ChkGeneric("all", 1));
            break;
        case MENU.HOME:
            Entry("GetGuardianInfo", () => GetGuardianInfo());
            Entry("GetWeaponMaterialInfo", () => GetWeaponMaterialInfo());
            break;
        case MENU.BARRACKS:
            Entry("StartBarracksLvLUp", () => StartBarracksLvLUp());
            Entry("SkipBarracksLvLUp", () => SkipBarracksLvLUp());
            Entry("SetOffenseParty", () => SetOffenseParty());
            Entry("SynthTroops", () => SynthTroops(1, new List<long>(){2}));
            Entry("EvoTroops", () => EvoTroops(1));
            Entry("GenWeapon", () => GenWeapon(1));
            Entry("SetWeapon", () => SetWeapon(1, 1));
            Entry("UnsetWeapon", () => UnsetWeapon(1));
            break;
        case MENU.PLANT:
            Entry("StartPlantLvLUp", () => StartPlantLvLUp());
            Entry("SkipPlantLvLUp", () => SkipPlantLvLUp());
            Entry("SkipItemProduct", () => SkipItemProduct());
            break;
        case MENU.DEFENSE:
            Entry("StartDefenseLvLUp", () => StartDefenseLvLUp());
            Entry("SkipDefenseLvLUp", () => SkipDefenseLvLUp());
            Entry("SetDefenseParty", () => SetDefenseParty());
            break;
        case MENU.MESSAGE:
            Entry("ChkMessage", () => ChkMessage());
            // On click, reads the first entry of SELDANOR.Message.messageList, so that list must
            // hold at least one item by then.
            Entry("ReadMessage", () => ReadMessage(SELDANOR.Message.messageList.messageList(0)));
            Entry("DeleteMessage", () => DeleteMessage());
            break;
        case MENU.SHOP:
            Entry("GetProductList", () => GetProductList());
            // vs stays null until GetProductList's vs-medal step succeeds. productId is a string,
            // so it is parsed with long.Parse, which throws on a value that is not numeric.
            Entry("BuyVsMedal", () => BuyItem(2, long.Parse(vs.productList(0).productId)));
            Entry("BuyBox", () => BuyItem(3, long.Parse(box.productList(0).productId)));
            // The id 0 has no effect, because BuyItem ignores id for kind 4.
            Entry("BuyStrategy", () => BuyItem(4, 0));
            break;
        case MENU.GACHA:
            Entry("GetGachaList", () => GetGachaList());
            // Needs GetGachaList to have stored gacha first. The last two arguments are passed as
            // count 1 and item 0.
            Entry("TurnGacha", () => TurnGacha(gacha.gachaList(0).gachaNo, 1, 0));
            break;
        case MENU.BONUS:
            Entry("CheckBonus", () => CheckBonus());
            Entry("GetBonus", () => GetBonus(1));
            break;
        case MENU.SELL:
            Entry("SellExec", () => SellExec());
            break;
        case MENU.PROTECT:
            Entry("ProtectToggle", () => ProtectToggle(1, 1));
            break;
        case MENU.FRIEND:
            Entry("GetFriendList", () => GetFriendList());
            Entry("SearchFriend", () => SearchFriend(1));
            Entry("ApplyFriend", () => ApplyFriend(1));
            Entry("AcceptFriend", () => AcceptFriend(1));
            Entry("RejectFriend", () => RejectFriend(new List<int>(){1}));
            Entry("DeleteFriend", () => DeleteFriend(1));
            Entry("SetStatusFriend", () => SetStatusFriend(1));
            break;
        case MENU.BATTLE:
            Entry("GetQuestList", () => GetQuestList());
            Entry("GetHelperList", () => GetHelperList());
            // Needs GetQuestList and GetHelperList to have run first. Only the quest number and
            // the helper index come from fetched data; every other argument is a fixed 0 or 1.
            Entry("StartBattle", () => StartBattle(0, questList.normalQuestList(0).questNo, 1, 1, helperList.helperList(0).nHelperIndex, 0, 0, 0, 0, 0, 0));
            // Sends an end-of-battle parameter built from an empty dictionary.
            Entry("EndBattle", () => EndBattle(new SELDANOR.EndBattleParam(new Dictionary<string, object>())));
            Entry("ContinueBattle", () => ContinueBattle());
            Entry("MatchPvPPlayer", () => MatchPvPPlayer());
            Entry("MatchPvPPlayerNext", () => MatchPvPPlayerNext());
            Entry("endPvpBattle", () => endPvpBattle(new SELDANOR.EndPvPBattleParam(new Dictionary<string, object>())));
            Entry("ntcStrategy", () => ntcStrategy(0, 1, 1));
            Entry("PvPHistory", () => PvPHistory());
            Entry("PvPRanking", () => PvPRanking());
            Entry("PvPRankingDetail", () => PvPRankingDetail(0, 0, 0, 10, 0, 0, 0, 0));
            Entry("PvPStatus", () => PvPStatus(1));
            break;
        case MENU.RESOURCE:
            Entry("GetResList", () => GetResList());
            // Passes a null list straight through to getResourceDownload.
            Entry("DownloadResource", () => DownloadResource(null));
            break;
        case MENU.BRIDGE:
            Entry("BridgeReg", () => BridgeReg());
            Entry("UserTransfer", () => UserTransfer());
            break;
        }
    }
	
    /// <summary>
    /// Uses the pattern shared by most coroutines here: clear txt, start the request, poll isDone
    /// once per frame, then branch on isError.
    /// </summary>
    IEnumerator GetResList()
    {
        txt = string.Empty;
        SELDANOR.Resource.getResList(this);
        
        
        // yield return 0 resumes on the next frame. The loop ends only when the module reports
        // done, so a request that never completes leaves the coroutine waiting.
        while(!SELDANOR.Resource.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Resource.isError())
		{
			txt = "getResList error\n";
		}
		else
		{
			txt = "getResList ok\n";
			// ResList is joined to the status line by string concatenation.
			txt += SELDANOR.Resource.ResList;
		}
		Debug.Log(txt);
	}
	
    IEnumerator DownloadResource(string[] list)
    {
        txt = string.Empty;
        SELDANOR.Resource.getResourceDownload(this, list);
        
        while(!SELDANOR.Resource.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Resource.isError())
		{
			txt = "DwonloadResource error\n";
		}
		else
		{
			txt = "DwonloadResource ok\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Passes strVal and numVal to Generic.check unchanged; numVal defaults to 0. The barracks
    /// coroutines call this with keys such as "offenseParty", "weapon" and "troops" after a
    /// successful change. On error, txt is left as it was.
    /// </summary>
    IEnumerator ChkGeneric(string strVal,int numVal = 0)
    {
        SELDANOR.Generic.check(this, strVal,numVal);
        
        while(!SELDANOR.Generic.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Generic.isError())
		{
		}
		else
		{
		    txt += "OK \n";
			txt = SELDANOR.Generic.ToString();
		    Debug.Log(txt);
	    }
	}
	
    bool btn;
    
    /// <summary>
    /// Runs login, then first-time setup for new users, then the full Generic check, and only then
    /// shows the other buttons.
    /// </summary>
    IEnumerator UserLogin(){
        bool newUser = false;
        // Cleared first so Entries hides the request buttons until this sequence finishes.
        btn = false;
        // When chkUUID returns false, the run is labelled as a registration and MakeUser runs once
        // the login call completes.
        if(!SELDANOR.Save.chkUUID())
        {
            txt = "[REGIST USER] ";
            newUser = true;
        }
        else
        {
            txt = "[LOGIN USER] ";
        }

        SELDANOR.User.Login(this);
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.User.isError())
		{
		}
		else
		{
			// The access token and the shared key are printed as *** and never read. Only the UUID
			// and the bridge registration flag are shown.
			txt += "OK \n" 
            + "UUID=" + SELDANOR.SelvaTec.WebAPI.getUUID() + "\nAccessToken=" 
            + "***" + "\nSharedSecurityKey=" 
            + "***" + "\nisBridgeReg=" + SELDANOR.User.isBRIDGEReg() + "\n";
		}
        // MakeUser runs as a separate coroutine. This loop holds the login sequence until MakeUser
        // sets logged_in at its end, so setup finishes before the Generic check. Existing users
        // skip the wait.
        if(newUser)
        {
            StartCoroutine(MakeUser());
            while(!logged_in)
            {
                yield return 0;
            }
        }
            // Same "all", 1 check as the title tab button. Its text is appended after the login
            // summary rather than replacing it.
            SELDANOR.Generic.check(this, "all", 1);
            
            while(!SELDANOR.Generic.isDone())
            {
                yield return 0;
            }
		    if(SELDANOR.Generic.isError())
		    {
		    }
		    else
		    {
			    txt += SELDANOR.Generic.ToString();
		    }
		    Debug.Log(txt);
        // Set even if login or the check failed, because no branch leaves this method early.
        btn = true;
	}

    
    /// <summary>
    /// Sends six requests in a fixed order, each with fixed values. It waits for each one to report
    /// done before starting the next, since consecutive calls read the same module status. A failed
    /// step adds an error line, or nothing, and the chain continues.
    /// </summary>
    IEnumerator MakeUser(){
        // StartCoroutine runs this coroutine up to its first yield immediately. So logged_in is
        // false again before UserLogin's wait loop first checks it, even if an earlier run left it
        // true.
        logged_in = false;

        SELDANOR.User.setName(this, "rock");
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.User.isError())
        {
        }
        else
        {
            txt += "setName:OK" ;
        }
        txt +=  "\n";
        
        SELDANOR.User.setHomeTown(this, 1);
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.User.isError())
        {
        }
        else
        {
            txt += "setHomeTown:OK" ;
        }
        txt +=  "\n";

        SELDANOR.User.setlivingArea(this, 2);
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.User.isError())
        {
        }
        else
        {
            txt += "setLivingArea:OK" ;
        }
        txt +=  "\n";

        SELDANOR.User.setTutorialStep(this, 1);
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.User.isError())
        {
            txt += "setTutorialStep:error" ;
        }
        else
        {
            txt += "setTutorialStep:OK" ;
        }
        txt +=  "\n";

        // This step is tracked through Gacha's own isDone and isError, not through User's.
        SELDANOR.Gacha.turnGacha(this, 1003, 0, 1);
        while(!SELDANOR.Gacha.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.Gacha.isError())
        {
            txt += "turnGacha:error" ;
        }
        else
        {
            txt += "turnGacha:OK" ;
        }
        txt +=  "\n";

        SELDANOR.User.makeUserInit(this);
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.User.isError())
        {
            txt += "makeUserInit:error" ;
        }
        else
        {
            txt += "makeUserInit:OK" ;
        }
        txt +=  "\n";
        
        // Reached whatever the step results were, so UserLogin's wait always ends once the chain
        // has run.
        logged_in = true;
    }
    
    /// <summary>
    /// On success, getResponse holds the registration URL. The URL is shown and then opened with
    /// Application.OpenURL. On error, txt is left untouched.
    /// </summary>
    IEnumerator BridgeReg(){
        SELDANOR.User.getBridgeRegsterUrl(this);
        
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.User.isError())
		{
		}
		else
		{
			txt = "BridgeReg:OK " + "\nURL=" + SELDANOR.User.getResponse() + "\n";
            Application.OpenURL(SELDANOR.User.getResponse());
		}
    }

    /// <summary>
    /// Same flow as BridgeReg, using the transfer URL, and it also shows the current UUID.
    /// </summary>
    IEnumerator UserTransfer(){
        SELDANOR.User.getUserTransferUrl(this);
        
        while(!SELDANOR.User.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.User.isError())
        {
        }
        else
        {
            txt = "UserTransfer:OK " + "\nUUID=" + SELDANOR.SelvaTec.WebAPI.getUUID() + "\nURL=" + SELDANOR.User.getResponse() + "\n";
            Application.OpenURL(SELDANOR.User.getResponse());
        }
    }

    /// <summary>
    /// On success, appends the gold value returned by the sell call.
    /// </summary>
    IEnumerator SellExec(){
        txt = string.Empty;
        SELDANOR.Sell.sell(this);
        
        while(!SELDANOR.Sell.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Sell.isError())
		{
			txt += "SellExec error\n";
		}
		else
		{
			txt += "SellExec gold:" + SELDANOR.Sell.getGoldResult() + "\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Passes the character id and the unique id through unchanged; Entries sends 1 and 1.
    /// </summary>
    IEnumerator ProtectToggle(int characterId, long uniqueId)
    {
        txt = string.Empty;
        SELDANOR.Protect.toggle(this, characterId, uniqueId);
        while(!SELDANOR.Protect.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Protect.isError())
		{
			txt += "ProtectToggle error\n";
		}
		else
		{
			txt += "ProtectToggle ok:\n";
		}
		Debug.Log(txt);
	}

    IEnumerator ChkMessage()
    {
        txt = string.Empty;
        SELDANOR.Message.check(this);
        
        while(!SELDANOR.Message.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Message.isError())
		{
		}
		else
		{
			txt = SELDANOR.Message.ToString();
		}
		Debug.Log(txt);
	}

    /// <summary>
    /// A kind 0 item that is unread is sent to read. A kind 0 item that is already read requests
    /// its append data. Any other kind skips straight to the refresh.
    /// </summary>
    IEnumerator ReadMessage(SELDANOR.MessageListItem item)
    {
        txt = string.Empty;
        if(item.kind == 0 && item.isRead == 0){
            List<long> list = new List<long>(){item.messageNo};
            // The same single message number is passed as both list arguments.
            SELDANOR.Message.read(this,  list, new List<long>(){item.messageNo});
            while(!SELDANOR.Message.isDone())
            {
                yield return 0;
            }
            if(SELDANOR.Message.isError())
            {
            }
        }else if(item.kind == 0 && item.isRead == 1){
            SELDANOR.Message.getAppendData(this, item.messageNo);
            while(!SELDANOR.Message.isDone())
            {
                yield return 0;
            }
            if(SELDANOR.Message.isError())
            {
            }
        }
        // The list is refreshed in every branch, so txt always shows the state after the action.
        SELDANOR.Message.check(this);
        
        while(!SELDANOR.Message.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Message.isError())
		{
		}
		else
		{
			txt = SELDANOR.Message.ToString();
		}
		Debug.Log(txt);
    }
    
    /// <summary>
    /// Collects the number of every cached message up to messageListCnt and deletes them in one
    /// request. When the count is 0, delete receives an empty list. txt is not cleared first, so if
    /// the refresh fails the previous text is logged.
    /// </summary>
    IEnumerator DeleteMessage()
    {
        List<long> list = new List<long>();
		int i = 0;
		while (i < SELDANOR.Message.messageList.messageListCnt) {
			list.Add(SELDANOR.Message.messageList.messageList(i).messageNo);
			i++;
		}
        SELDANOR.Message.delete(this, list);
        
        while(!SELDANOR.Message.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.Message.isError())
        {
        }
        SELDANOR.Message.check(this);
        
        while(!SELDANOR.Message.isDone())
        {
            yield return 0;
        }
        if(SELDANOR.Message.isError())
        {
        }
        else
        {
            txt = SELDANOR.Message.ToString();
        }
        Debug.Log(txt);
    }
    
    /// <summary>
    /// Sends five Shop requests in sequence and waits for each one. Every outcome is appended to
    /// txt, and a failed step does not stop the ones after it.
    /// </summary>
    IEnumerator GetProductList()
    {
        txt = string.Empty;
        SELDANOR.Shop.getRatingInfo(this);
        
        while(!SELDANOR.Shop.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Shop.isError())
		{
			txt += "getRatingInfo error\n";
		}
		else
		{
			txt += SELDANOR.Shop.getRatingInfoResult().ToString();
		}

        SELDANOR.Shop.getChargeInfo(this);
        
        while(!SELDANOR.Shop.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Shop.isError())
		{
			txt += "getChargeInf error\n";
		}
		else
		{
			txt += SELDANOR.Shop.getChargeInfoResult().ToString();
		}
		
		SELDANOR.Shop.getJewelList(this);
        
        while(!SELDANOR.Shop.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Shop.isError())
		{
			txt += "jewel error" + SELDANOR.Shop.getErrorCode() + "\n";
			// Only error code 200101 from the jewel list triggers setRatingInfo, with the fixed
			// values 1978 and 9. Any other error code just logs the code.
			if(SELDANOR.Shop.getErrorCode() == 200101){
		        SELDANOR.Shop.setRatingInfo(this, 1978 , 9);
        
                while(!SELDANOR.Shop.isDone())
                {
                    yield return 0;
                }
                if(SELDANOR.Shop.isError())
                {
                    txt += "setRatingInfo error" + "\n";
                }
                else
                {
                    txt += SELDANOR.Shop.getProductListResult().ToString();
                }
            }
		}
		else
		{
			// The jewel list result is read through getProductListResult, the same getter used for
			// the vs-medal and box lists.
			txt += SELDANOR.Shop.getProductListResult().ToString();
		}

        SELDANOR.Shop.getVsMedalList(this);
        
        while (!SELDANOR.Shop.isDone())
        {
            yield return 0;
        }
        if (SELDANOR.Shop.isError())
        {
            txt += "vsMedal error\n";
        }
        else
        {
            txt += SELDANOR.Shop.getProductListResult().ToString();
            // Read right after its own request, before getBoxList reuses the same result getter.
            vs = SELDANOR.Shop.getProductListResult();
            
        }

        SELDANOR.Shop.getBoxList(this);
        
        while (!SELDANOR.Shop.isDone())
        {
            yield return 0;
        }
        if (SELDANOR.Shop.isError())
        {
            txt += "box error\n";
        }
        else
        {
            txt += SELDANOR.Shop.getProductListResult().ToString();
            // Box list is stored for the BuyBox button, which reads productList(0).
            box = SELDANOR.Shop.getProductListResult();
            
        }
        Debug.Log(txt);
	}
	
    /// <summary>
    /// Only kinds 2, 3 and 4 send a Shop request. Kinds 0, 5 and 7 only set a label, and any other
    /// kind leaves txt empty. In those cases the wait loop and the result read the Shop status left
    /// by whatever ran before.
    /// </summary>
    IEnumerator BuyItem(int kind, long id)
    {
        txt = string.Empty;
        if(kind == 0){
	        txt = "buyGold:";
        }else if(kind == 2){
	        // Sends the parsed product id with a fixed 0 as the third argument.
	        SELDANOR.Shop.buyVsMedal(this, id, 0);
	        txt = "buyVsMedal:";
        }else if(kind == 3){
	        SELDANOR.Shop.buyBox(this, id);
	        txt = "buyBox:";
        }else if(kind == 4){
	        // Sends fixed 1 and 1; the id parameter is not used on this path.
	        SELDANOR.Shop.buyStrategy(this, 1, 1);
	        txt = "buyStrategy:";
        }else if(kind == 5){
	        txt = "buyGoldShortage:";
        }else if(kind == 7){
	        txt = "buyJewel:";
        }
        while (!SELDANOR.Shop.isDone())
        {
            yield return 0;
        }
        if (SELDANOR.Shop.isError())
        {
            txt += "error\n";
        }
        else
        {
            txt += "ok\n";
            
        }
    }
    
    /// <summary>
    /// On success, stores the list in gacha for the TurnGacha button and appends its text.
    /// </summary>
    IEnumerator GetGachaList()
    {
        txt = string.Empty;
        SELDANOR.Gacha.getGachaList(this);
        
        while(!SELDANOR.Gacha.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Gacha.isError())
		{
			txt += "getGachaList error\n";
		}
		else
		{
			txt += SELDANOR.Gacha.getGachaListResult().ToString();
			gacha = SELDANOR.Gacha.getGachaListResult();
			
		}
		Debug.Log(txt);
	}

    /// <summary>
    /// Passes the gacha id, count and item in that order. Entries uses the first listed gachaNo,
    /// count 1 and item 0.
    /// </summary>
    IEnumerator TurnGacha(int gachaId, int count, int item)
    {
        txt = string.Empty;
        SELDANOR.Gacha.turnGacha(this, gachaId, count, item);
        
        while(!SELDANOR.Gacha.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Gacha.isError())
		{
			txt += "TurnGacha error\n";
		}
		else
		{
			txt += SELDANOR.Gacha.getTurnGachaResult().ToString();
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// On success, replaces txt with the text of the bonus check result.
    /// </summary>
    IEnumerator CheckBonus()
    {
        txt = string.Empty;
        SELDANOR.BonusNpc.checkBounusNpc(this);
        
        while(!SELDANOR.BonusNpc.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.BonusNpc.isError())
		{
			txt = "CheckBonus error\n";
		}
		else
		{
			txt = SELDANOR.BonusNpc.checkBonusNpResult().ToString();
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Requests cnt bonuses; Entries passes 1. On success, appends the jewel figure from the
    /// result.
    /// </summary>
    IEnumerator GetBonus(int cnt)
    {
        txt = string.Empty;
        SELDANOR.BonusNpc.getBounusNpc(this, cnt); 
        
        while(!SELDANOR.BonusNpc.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.BonusNpc.isError())
		{
			txt += "GetBonus error\n";
		}
		else
		{
		    txt += "jewel:" + SELDANOR.BonusNpc.getBonusNpcResult_Jewel();
		}
		Debug.Log(txt);
	}
    
    /// <summary>
    /// On success, txt stays empty and only errors produce text. The skip and plant level-up
    /// coroutines below behave the same way.
    /// </summary>
    IEnumerator StartBarracksLvLUp()
    {
        txt = string.Empty;
        SELDANOR.Barracks.startLvlUp(this);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "StartBarracksLvLUp error\n";
		}
		else
		{
		}
		Debug.Log(txt);
	}
	
    IEnumerator SkipBarracksLvLUp()
    {
        txt = string.Empty;
        SELDANOR.Barracks.skipLvlUp(this);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "SkipBarracksLvLUp error\n";
		}
		else
		{
		}
		Debug.Log(txt);
    }
	
    /// <summary>
    /// On success, starts ChkGeneric("offenseParty") as its own coroutine. The Debug.Log below runs
    /// right after that start, so it logs txt before the check returns, and ChkGeneric later
    /// replaces txt.
    /// </summary>
    IEnumerator SetOffenseParty()
    {
        txt = string.Empty;
        SELDANOR.Barracks.setOffenseParty(this);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "SetOffenseParty error\n";
		}
		else
		{
            StartCoroutine(ChkGeneric("offenseParty",0));
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Entries sends destination 1 with material list [2]. On success, txt is replaced by the
    /// synthesis result text.
    /// </summary>
    IEnumerator SynthTroops(long destinationId, List<long> materialIds)
    {
        txt = string.Empty;
        SELDANOR.Barracks.synthTroops(this, destinationId, materialIds);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "SynthTroops error\n";
		}
		else
		{
			txt = SELDANOR.Barracks.getSynthTroopsResult().ToString();
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// On success, txt is replaced by the evolution result text; Entries passes destination 1.
    /// </summary>
    IEnumerator EvoTroops(long destinationId)
    {
        txt = string.Empty;
        SELDANOR.Barracks.evoTroops(this, destinationId);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "EvoTroops error\n";
		}
		else
		{
			txt = SELDANOR.Barracks.getEvoTroopsResult().ToString();
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// After a successful generation, refreshes with the "weapon" check.
    /// </summary>
    IEnumerator GenWeapon(int type)
    {
        txt = string.Empty;
        SELDANOR.Barracks.genWeapon(this, type);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "GenWeapons error\n";
		}
		else
		{
            StartCoroutine(ChkGeneric("weapon",0));
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// After a successful equip, refreshes with the "troops" check. UnsetWeapon below follows the
    /// same pattern.
    /// </summary>
    IEnumerator SetWeapon(long troopsId, int kind)
    {
        txt = string.Empty;
        SELDANOR.Barracks.setWeapon(this, troopsId, kind);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "SetWeapons error\n";
		}
		else
		{
            StartCoroutine(ChkGeneric("troops",0));
		}
		Debug.Log(txt);
	}
	
    IEnumerator UnsetWeapon(long eqpId)
    {
        txt = string.Empty;
        SELDANOR.Barracks.unsetWeapon(this, eqpId);
        
        while(!SELDANOR.Barracks.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Barracks.isError())
		{
			txt += "UnsetWeapons error\n";
		}
		else
		{
            StartCoroutine(ChkGeneric("troops",0));
		}
		Debug.Log(txt);
	}
	
    IEnumerator StartPlantLvLUp()
    {
        txt = string.Empty;
        SELDANOR.Plant.startLvlUp(this);
        
        while(!SELDANOR.Plant.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Plant.isError())
		{
			txt += "StartPlantLvLUp error\n";
		}
		else
		{
		}
		Debug.Log(txt);
	}
	
    IEnumerator SkipPlantLvLUp()
    {
        txt = string.Empty;
        SELDANOR.Plant.skipLvlUp(this);
        
        while(!SELDANOR.Plant.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Plant.isError())
		{
			txt += "SkipPlantLvLUp error\n";
		}
		else
		{
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Sends a fixed 0 as the product argument. On success, shows the crystal value returned by
    /// getProductCrystal(true).
    /// </summary>
    IEnumerator SkipItemProduct()
    {
        txt = string.Empty;
        SELDANOR.Plant.skipProduct(this, 0);
        
        while(!SELDANOR.Plant.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Plant.isError())
		{
			txt += "SkipItemProduct error\n";
		}
		else
		{
            txt += "SkipItemProduc ok\n";
            txt += "Crystal:" + SELDANOR.Plant.getProductCrystal(true) + "\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// The crystal value is printed on both the error path and the success path. Only the success
    /// path adds the guardian info text.
    /// </summary>
    IEnumerator GetGuardianInfo()
    {
        txt = string.Empty;
        SELDANOR.Plant.getGuardianInfo(this);
        
        while(!SELDANOR.Plant.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Plant.isError())
		{
			txt += "GetGuardianInfoResult error\n";
            txt += "Crystal:" + SELDANOR.Plant.getProductCrystal(true) + "\n";
            
		}
		else
		{
            txt += "GetGuardianInfoResult ok\n";
            txt += "Crystal:" + SELDANOR.Plant.getProductCrystal(true) + "\n";
			txt += SELDANOR.Plant.getGuardianInfoResult().ToString() + "\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// On success, appends the weapon material info text.
    /// </summary>
    IEnumerator GetWeaponMaterialInfo()
    {
        txt = string.Empty;
        SELDANOR.Plant.getWeaponMaterialInfo(this);
        
        while(!SELDANOR.Plant.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Plant.isError())
		{
			txt += "GetWeaponMaterialInfoResult error\n";
		}
		else
		{
            txt += "GetWeaponMaterialInfoResult ok\n";
			txt += SELDANOR.Plant.getWeaponMaterialInfoResult().ToString() + "\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Here the success path replaces txt with an ok line, unlike the barracks and plant level-up
    /// coroutines.
    /// </summary>
    IEnumerator StartDefenseLvLUp()
    {
        txt = string.Empty;
        SELDANOR.Defense.startLvlUp(this);
        
        while(!SELDANOR.Defense.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Defense.isError())
		{
			txt += "StartDefenseLvLUp error\n";
		}
		else
		{
            txt = "StartDefenseLvLUp ok\n";
		}
		Debug.Log(txt);
	}
	
    IEnumerator SkipDefenseLvLUp()
    {
        txt = string.Empty;
        SELDANOR.Defense.skipLvlUp(this);
        
        while(!SELDANOR.Defense.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Defense.isError())
		{
			txt += "SkipDefenseLvLUp error\n";
		}
		else
		{
            txt = "SkipDefenseLvLUp ok\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// On error, the current wave list text is appended after the error line. The success path
    /// prints only ok.
    /// </summary>
    IEnumerator SetDefenseParty()
    {
        txt = string.Empty;
        SELDANOR.Defense.setDefenseParty(this);
        
        while(!SELDANOR.Defense.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Defense.isError())
		{
			txt += "SetDefenseParty error\n";
            txt += SELDANOR.Defense.getWaveList().ToString();
		}
		else
		{
            txt = "SetDefenseParty ok\n";
		}
		Debug.Log(txt);
	}

    /// <summary>
    /// On success, replaces txt with the friend list text.
    /// </summary>
    IEnumerator GetFriendList()
    {
        txt = string.Empty;
        SELDANOR.Friend.getFriendList(this);
        
        while(!SELDANOR.Friend.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Friend.isError())
		{
			txt = "GetFriendList error\n";
		}
		else
		{
			txt = SELDANOR.Friend.getFriendListResult().ToString();
		}
		Debug.Log(txt);
	}

    /// <summary>
    /// Friend coroutines pass the member id through unchanged; Entries uses 1 for each of them.
    /// </summary>
    IEnumerator DeleteFriend(int memberId)
    {
        txt = string.Empty;
        SELDANOR.Friend.deleteFriend(this, memberId);
        
        while(!SELDANOR.Friend.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Friend.isError())
		{
			txt = "DeleteFriend error\n";
		}
		else
		{
			txt = "DeleteFriend ok\n";
		}
		Debug.Log(txt);
	}
	
    IEnumerator AcceptFriend(int memberId)
    {
        txt = string.Empty;
        SELDANOR.Friend.acceptFriend(this, memberId);
        
        while(!SELDANOR.Friend.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Friend.isError())
		{
			// txt was just cleared, so appending here gives the same text as assigning.
			txt += "AcceptFriend error\n";
		}
		else
		{
			txt = "AcceptFriend ok\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Sends the whole id list in one request; Entries passes [1].
    /// </summary>
    IEnumerator RejectFriend(List<int> memberId)
    {
        txt = string.Empty;
        SELDANOR.Friend.rejectFriend(this, memberId);
        
        while(!SELDANOR.Friend.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Friend.isError())
		{
			txt += "RejectFriend error\n";
		}
		else
		{
			txt = "RejectFriend ok\n";
		}
		Debug.Log(txt);
	}

    /// <summary>
    /// On success, shows the single friend item returned by the search.
    /// </summary>
    IEnumerator SearchFriend(int memberId)
    {
        txt = string.Empty;
        SELDANOR.Friend.searchFriend(this, memberId);
        
        while(!SELDANOR.Friend.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Friend.isError())
		{
			txt = "SearchFriend error\n";
		}
		else
		{
			txt = SELDANOR.Friend.getFriendItemResult().ToString();
		}
		Debug.Log(txt);
	}
	
    IEnumerator ApplyFriend(int memberId)
    {
        txt = string.Empty;
        SELDANOR.Friend.applyFriend(this, memberId);
        
        while(!SELDANOR.Friend.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Friend.isError())
		{
			txt += "ApplyFriend error\n";
		}
		else
		{
			txt = "ApplyFriend ok\n";
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Passes friendPeg through to setStatusFriend unchanged; Entries passes 1.
    /// </summary>
    IEnumerator SetStatusFriend(int friendPeg)
    {
        txt = string.Empty;
        SELDANOR.Friend.setStatusFriend(this, friendPeg);
        
        while(!SELDANOR.Friend.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Friend.isError())
		{
			txt += "SetStatusFriend error\n";
		}
		else
		{
			txt = "SetStatusFriend ok\n";
		}
		Debug.Log(txt);
	}

    /// <summary>
    /// On success, stores the helper list for the StartBattle button.
    /// </summary>
    IEnumerator GetHelperList()
    {
        txt = string.Empty;
        SELDANOR.Battle.getHelperList(this);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "GetHelperList error\n";
		}
		else
		{
			txt = "GetHelperList ok\n";
			txt += SELDANOR.Battle.getHelperListResult().ToString();
			helperList = SELDANOR.Battle.getHelperListResult();
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// On success, stores the quest list for the StartBattle button.
    /// </summary>
    IEnumerator GetQuestList()
    {
        txt = string.Empty;
        SELDANOR.Battle.getQuestList(this);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "GetQuestList error\n";
		}
		else
		{
			txt = "GetQuestList ok\n";
			txt += SELDANOR.Battle.getQuestListResult().ToString();
			questList = SELDANOR.Battle.getQuestListResult();
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// Forwards all eleven values, in the same order, to startBattle.
    /// </summary>
    IEnumerator StartBattle(int questId, int memberId, int helperKind, int helperId, 
                            int troopId, long weaponId, int guardianId, int supportType, int continuationType, int isCharge, int location)
    {
        txt = string.Empty;
        SELDANOR.Battle.startBattle(this, questId, memberId, helperKind, helperId, troopId, weaponId, guardianId, supportType, continuationType, isCharge, location);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "StartBattle error\n";
		}
		else
		{
			txt = "StartBattle ok\n";
			txt += SELDANOR.Battle.getStartBattleResult().ToString();
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// The parameter text is printed on both paths, so the values sent appear even when the call
    /// fails.
    /// </summary>
    IEnumerator EndBattle(SELDANOR.EndBattleParam param)
    {
        txt = string.Empty;
        SELDANOR.Battle.endBattle(this, param);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "EndBattle error\n";
            txt += param.ToString() + "\n";
		}
		else
		{
			txt = "EndBattle ok\n";
            txt += param.ToString() + "\n";
			txt += SELDANOR.Battle.getEndBattleResult().ToString();
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// Sends a fixed 1. On success, shows the jewel field of the continue result.
    /// </summary>
    IEnumerator ContinueBattle()
    {
        txt = string.Empty;
        SELDANOR.Battle.continueBattle(this, 1);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "ContinueBattle error\n";
		}
		else
		{
			txt = "ContinueBattle ok\n";
			txt += "jewel:" + SELDANOR.Battle.getContinueBattleResult().jewel;
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// On success, keeps peg from the match result for MatchPvPPlayerNext.
    /// </summary>
    IEnumerator MatchPvPPlayer()
    {
        txt = string.Empty;
        SELDANOR.Battle.matchPvpPlayer(this);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "MatchPvPPlayer error\n";
		}
		else
		{
			txt = "MatchPvPPlayer ok\n";
			txt += SELDANOR.Battle.getMatchPvpPlayerResult().ToString();
			peg = SELDANOR.Battle.getMatchPvpPlayerResult().peg;
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// Sends the stored peg, which is 0 if no match has succeeded yet. On success, replaces peg and
    /// cost with the values from the new result.
    /// </summary>
    IEnumerator MatchPvPPlayerNext()
    {
        txt = string.Empty;
        SELDANOR.Battle.matchPvpPlayerNext(this, peg);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "MatchPvPPlayerNext error\n";
		}
		else
		{
			txt = "MatchPvPPlayerNext ok\n";
			txt += SELDANOR.Battle.getMatchPvpPlayerResult().ToString();
			peg = SELDANOR.Battle.getMatchPvpPlayerResult().peg;
			cost = SELDANOR.Battle.getMatchPvpPlayerResult().pvpCost;
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// On success, appends the PvP battle result text.
    /// </summary>
    IEnumerator endPvpBattle(SELDANOR.EndPvPBattleParam param)
    {
        txt = string.Empty;
        SELDANOR.Battle.endPvpBattle(this, param);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "endPvpBattle error\n";
		}
		else
		{
			txt = "endPvpBattle ok\n";
			txt += SELDANOR.Battle.getPvPBattleResult().ToString();
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// Forwards the message id, strategy id and count; Entries passes 0, 1 and 1.
    /// </summary>
    IEnumerator ntcStrategy(long messageId, int strategyId, int count)
    {
        txt = string.Empty;
        SELDANOR.Battle.ntcStrategy(this, messageId, strategyId, count);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "ntcStrategye error\n";
		}
		else
		{
			txt = "ntcStrategy ok\n";
		    txt += "jewel:" + SELDANOR.Battle.getNtcStrategyResult();
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// On success, appends the PvP history text.
    /// </summary>
    IEnumerator PvPHistory()
    {
        txt = string.Empty;
        SELDANOR.Battle.getPvpHist(this);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "PvPHistory error\n";
		}
		else
		{
			txt = "PvPHistory ok\n";
			txt += SELDANOR.Battle.getPvpHistResult().ToString();
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// On success, appends the PvP ranking text.
    /// </summary>
    IEnumerator PvPRanking()
    {
        txt = string.Empty;
        SELDANOR.Battle.getPvpRanking(this);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "PvPRanking error\n";
		}
		else
		{
			txt = "PvPRanking ok\n";
			txt += SELDANOR.Battle.getPvpRankingResult().ToString();
		}
		Debug.Log(txt);
	}
    /// <summary>
    /// Forwards all eight filters unchanged. Entries sets num to 10 and every other filter to 0.
    /// </summary>
    IEnumerator PvPRankingDetail(int battleId, int memberId, int result, int num, int order, int top, int defence, int troopCount)
    {
        txt = string.Empty;
        SELDANOR.Battle.getPvpRankingDetail(this, battleId, memberId, result, num, order, top, defence, troopCount);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "PvPRankingDetail error\n";
		}
		else
		{
			txt = "PvPRankingDetail ok\n";
			txt += SELDANOR.Battle.getPvpRankingDetailResult().ToString();
		}
		Debug.Log(txt);
	}
	
    /// <summary>
    /// Forwards the status value; Entries passes 1. Only ok or error is shown.
    /// </summary>
    IEnumerator PvPStatus(int pvpStatus)
    {
        txt = string.Empty;
        SELDANOR.Battle.setPvpStatus(this, pvpStatus);
        
        while(!SELDANOR.Battle.isDone())
        {
            yield return 0;
        }
		if(SELDANOR.Battle.isError())
		{
			txt += "PvPStatus error\n";
		}
		else
		{
			txt = "PvPStatus ok\n";
		}
		Debug.Log(txt);
	}
}
