/*
 * Lazy singleton that serves the gacha list and gacha draws, either through TelretiaOnlineProc
 * coroutines when online or from locally generated dummy data when offline. Both methods report
 * through a callback; offline it is invoked before the method returns. While
 * TelretiaStayProc.playFromFirst is set, the offline list leaves out EVENT gachas, and an offline
 * draw returns only the tutorial's troop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Share;

//ガチャのデータを管理するクラス
public class ShareGacha
{


    /// <summary>
    /// インスタンス
    /// </summary>
    static private ShareGacha _instance = null;
    static public ShareGacha instance
    {
        get
        {
            // Created on first access; after RemoveInstance the next access builds a new instance
            // with dummyData and gachaDataArray back to null.
            if (_instance == null)
                _instance = new ShareGacha();
            return _instance;
        }
    }
    
    static public void RemoveInstance()
    {
        _instance = null;
    }
    
    private ShareGacha()
    {
        Awake();
    }

    /// <summary>
    /// ダミーのガチャデータ
    /// </summary>
    private ShareDummyData m_DummyData;
    public ShareDummyData dummyData { get { return m_DummyData; } set { m_DummyData = value; } }
    
    /// <summary>
    /// ガチャのデータ
    /// </summary>
    private GachaData[] m_GachaDataArray = null;
    public GachaData[] gachaDataArray { get { return m_GachaDataArray; } set { m_GachaDataArray = value; } }
    
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
    }
    
    /// <summary>
    /// ガチャデータの取得
    /// </summary>
    /// <param name="callback">REST終了後のコールバック</param>
    public void GetGacaDataAsync( Action<GachaData[],SERVER_CODE> callback )
    {
        if (TelretiaOnlineProc.IsEnabled())
        {
            // The coroutine runs on TelretiaOnlineProc's instance, and this method returns right
            // after starting it.
            TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc.Gacha_GetGacaData(callback));
        }
        else
        {
            var dummyDataList = new List<GachaData>();
            dummyDataList = ShareDummyData.GenDummyGachaDataList(ShareItemDB.instance.GetTicketInfos());
            GachaData[] result = null;

            // During play-from-first, EVENT gachas are filtered out; otherwise the whole dummy
            // list is returned.
            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.playFromFirst)
            {
                // チュートリアル中は一部のガチャを出さない
               result = dummyDataList.Where(x => x.gachaType != GACHA_TYPE.EVENT).ToArray();
               
                
            }
            else
            {
                result = dummyDataList.ToArray();
            }

            // Offline always reports SERVER_CODE.OK.
            callback(result, SERVER_CODE.OK);
        }
    }

    /// <summary>
    /// ガチャ実行
    /// </summary>
    /// <param name="gachaData">ガチャデータ</param>
    /// <param name="gachaExecNum">引く回数</param>
    public void ExecGachaAsync( GachaData gachaData, int gachaExecNum, Action<TurnGachaData[], ReceivedItemInformation[], SERVER_CASTLE_CODE, SERVER_CODE> callback )
    {
        if (TelretiaOnlineProc.IsEnabled())
        {
            // サーバー通信
            TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc.Gacha_ExecGacha( gachaData, gachaExecNum, callback));
        }
        else
        {
            // ローカル
            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.playFromFirst)
            {
                // チュートリアル中の最初固定のガチャの場合

                // 主あるじ情報取得
                var tutorialData = ShareTutorial.Instance.GetNewGameTutorialData();

                // 主ガチャのデータを作る
                int troopsNo = 0;
                RARITY rarity = Share.RARITY.R;
                // If the tutorial troop is not found, the draw still returns one entry, with
                // troopsNo 0 and rarity R.
                var troopsData = ShareTroopsDB.Instance.GetTroopsDataByUid(tutorialData.Uid);
                if (troopsData != null)
                {
                    troopsNo = troopsData.TroopsNo;
                    rarity = troopsData.PLVMaster.Rarity;
                }

                var gachaItems = new List<TurnGachaData>();
                // Tutorial draw: exactly one troop, always flagged new, with no received items;
                // gachaExecNum is ignored.
                gachaItems.Add(new TurnGachaData(troopsNo: troopsNo, rarity: rarity, isNew: true, evoLv: 0));
                var turnGachaDataArray = gachaItems.ToArray();

                ReceivedItemInformation[] receivedItemArray = new ReceivedItemInformation[0];


                callback(turnGachaDataArray, receivedItemArray, SERVER_CASTLE_CODE.OK, SERVER_CODE.OK);
                return;
            }
            else
            {
                // それ以外
                RARITY minRarity;
                RARITY maxRarity;
                // NEW_DANMACH draws between N and R; every other type draws between R and UR.
                if (gachaData.gachaType == GACHA_TYPE.NEW_DANMACH)
                {
                    minRarity = RARITY.N;
                    maxRarity = RARITY.R;
                }
                else
                {
                    minRarity = RARITY.R;
                    maxRarity = RARITY.UR;
                }

                // One random troop per draw: gachaExecNum 10 gives 10 entries, 0 gives an empty
                // array, and a negative count makes Enumerable.Range throw
                // ArgumentOutOfRangeException. Offline results are never flagged new.
                TurnGachaData[] turnGachaDataArray = Enumerable.Range(0, gachaExecNum).Select(i =>
                {
                    TroopsInformation troopsInfo = ShareTroopsDB.Instance.GetAnyRareTroopsInfo(minRarity, maxRarity);
                    bool isNew = false;
                    return new TurnGachaData(troopsNo: troopsInfo.TroopsNo, rarity: troopsInfo.rarity, isNew: isNew, evoLv: 0);
    
                }).ToArray();

                // UnityEngine.Random.Range with int arguments excludes the upper bound, so each
                // draw adds 1 to 5 dummy items.
                ReceivedItemInformation[] receivedItemArray = Enumerable.Range(0, UnityEngine.Random.Range(1,6)).Select(i =>
                {
                    return ShareDummyData.GenDummyReceivedItemInfo(ShareTroopsDB.Instance.GetInfos(), ShareDefenseDB.Instance.GetGuardianInfos(), ShareItemDB.Instance.GetWeaponParamInfos(), ShareItemDB.Instance.GetWeaponMaterialParamInfos(), ShareItemDB.Instance.GetEvolutionMaterialParamInfos(), ShareItemDB.Instance.GetTicketInfos());
                }).ToArray();

                // Registration happens before the callback runs, so it is done by the time the
                // callback sees the result.
                ShareTroopsDB.instance.AddGachaTroops(turnGachaDataArray);

                callback(turnGachaDataArray, receivedItemArray, SERVER_CASTLE_CODE.OK, SERVER_CODE.OK);
                return;
            }
        }
    }
}
