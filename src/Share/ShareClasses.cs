/*
 * Holds the serializable gacha records that the gacha screens read: per-draw cost and bonus
 * values, the registered gacha entries, the result of each draw, and the banner sets. GachaData
 * owns two GachaExecInformation objects, one for the single draw and one for the bulk draw, and
 * exposes their counts and costs through its own getters. GachaExecInformation turns its discount,
 * UR-rate, extra text and stone-discount values into the banner balloon text. TurnGachaData
 * describes one drawn troop and fetches its TroopsInformation from ShareTroopsDB on first read,
 * caching it for later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Share
{
    //ガチャの情報：登録ガチャ
    [Serializable]
    public class GachaExecInformation
    {
        /// <summary>
        /// Number of draws this record covers; isExecNum1 compares it with 1.
        /// </summary>
        [SerializeField]
        int m_execNum;

        [SerializeField]
        int m_needTha90Troopshipheartstone;

        /// <summary>
        /// -1 means no bonus draw; 0 or more is printed in the balloon as the (value + 1)th-draw
        /// bonus.
        /// </summary>
        [SerializeField]
        int m_discount;

        /// <summary>
        /// Rates before and after the change, printed as percent values; BalloonText shows the
        /// before-and-after form only when the after value is the larger one.
        /// </summary>
        [SerializeField]
        float m_originUrProb;
        [SerializeField]
        float m_urProb;

        /// <summary>
        /// Percent off shown in the balloon; only values above 0 are printed.
        /// </summary>
        [SerializeField]
        int m_stoneDiscount;

        /// <summary>
        /// Passed to string.Format with no arguments, so any literal brace in the text must be
        /// doubled or formatting throws FormatException.
        /// </summary>
        [SerializeField]
        string m_appendText;

        /// <summary>
        /// Private and without [SerializeField], so Unity does not serialize it; an instance
        /// restored by Unity carries 0 here.
        /// </summary>
        long m_timeSec;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execNum">回数</param>
        /// <param name="needTha90Troopshipheartstone">消費数</param>
        /// <param name="discount">割引上限(低レア)</param>
        /// <param name="originUrProb">割引前のUR確率</param>
        /// <param name="urProb">割引後のUR確率</param>
        /// <param name="stoneDiscount">聖霊石割引</param>
        /// <param name="appendText">追記テキスト</param>
        /// <param name="timeSec">時間（秒）</param>
        public GachaExecInformation(int execNum, int needTha90Troopshipheartstone, int discount = -1, float originUrProb = 0, float urProb = 0,int stoneDiscount = 0, string appendText = null, long timeSec = 0)
        {
            m_execNum = execNum;
            m_needTha90Troopshipheartstone = needTha90Troopshipheartstone;
            m_discount = discount;
            m_originUrProb = originUrProb;
            m_urProb = urProb;
            m_stoneDiscount = stoneDiscount;
            m_appendText = appendText;
            m_timeSec = timeSec;
        }

        /// <summary>回数</summary>
        public int shareExecnum { get { return m_execNum; } }

        /// <summary>消費数</summary>
        public int shareNeedTha90TroopsHeartStone { get { return m_needTha90Troopshipheartstone; } }

        /// <summary>割引上限(低レア)</summary>
        public int shareDiscount { get { return m_discount; } }

        /// <summary>割引前のUR確率</summary>
        public float shareOriginUrProb { get { return m_originUrProb; } }
        /// <summary>割引後のUR確率</summary>
        public float shareUrProb { get { return m_urProb; } }

        /// <summary>聖霊石割引</summary>
        public int shareStoneDiscount { get { return m_stoneDiscount; } }

        /// <summary>追記テキスト</summary>
        public string shareAppendText { get { return m_appendText; } }

        /// <summary>時間（秒）</summary>
        public long shareTimeSec { get { return m_timeSec; } }


        //1回ガチャかどうか
        public bool isExecNum1
        {
            get { return m_execNum == 1; }
        }

        /// <summary>
        /// 主あるじガチャバナー用のテキスト
        /// </summary>
        public string BalloonText()
        {
            // 情報が何もなければバルーンにテキストを入れない
            if ( m_discount == -1 && (m_urProb <= 0.0f) && string.IsNullOrEmpty(m_appendText) && (m_stoneDiscount == 0))
            {
                // Returned only when all four parts are empty: discount -1, no positive UR rate,
                // no extra text and a stone discount of exactly 0. A negative stone discount with
                // nothing else misses this return and yields an empty string instead of null.
                return null;
            }

            // Parts are added in a fixed order (bonus draw, UR rate, extra text, stone discount)
            // and joined with newlines, one part per line.
            var balloonTexts = new List<string>();


            if (0 <= m_discount)
            {
                // m_discount counts from zero: a value of 4 prints the bonus for draw 5.
                balloonTexts.Add(string.Format("[F1FC02]【{0}回目特典】[-]", m_discount +1));
            }

            // UR確率
            if (0.0f < m_urProb)
            {
                // Example: origin 3 and rate 6.5 print 3% followed by 6.5%; an origin equal to or
                // above the rate prints only 6.5%. The 0.# format drops a zero decimal, so 6.0
                // prints as 6.
                if (m_originUrProb < m_urProb)
                {
                    balloonTexts.Add(string.Format("UR確率 [00F7FF]{0:0.#}%[-]→[FF7A04]{1:0.#}[-]%", m_originUrProb, m_urProb));
                }
                else
                {
                    balloonTexts.Add(string.Format("UR確率 [FF7A04]{0:0.#}%[-]", m_urProb));
                }
            }
            
            if (!string.IsNullOrEmpty(m_appendText))
            {
                balloonTexts.Add(string.Format(m_appendText));
            }

            if (0 < m_stoneDiscount)
            {
                balloonTexts.Add(string.Format("[12CAFF]聖霊石{0}%Off![-]", m_stoneDiscount));
            }

            return string.Join("\n", balloonTexts.ToArray());
        }
    }

    //ガチャの情報：登録ガチャ
    [Serializable]
    public class GachaData
    {
        /// <summary>
        /// 10回ガチャ
        /// </summary>
        public const int EXEC_10 = 11;

        [SerializeField]
        GACHA_TYPE m_gachaType;

        [SerializeField]
        int m_gachaImageId;


        [SerializeField]
        GACHA_CONSUME_PT_TYPE m_consumeType;

        [SerializeField]
        string m_expireDate;

        [SerializeField]
        string m_gachaTitleSpriteName;

        //ガチャ回数情報
        [SerializeField]
        GachaExecInformation m_oneExecInfo;
        /// <summary>
        /// Bulk-draw counterpart of m_oneExecInfo; ticketNum and tenExecConsumeNum read their
        /// values from this record.
        /// </summary>
        [SerializeField]
        GachaExecInformation m_tenExecInfo;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GachaData(GACHA_TYPE type, int gachaImageId, GACHA_CONSUME_PT_TYPE consumeType, int ticketNum, int oneExecConsumeNum, int tenExecNum, string expireDate, string gachaTitleSpriteName)
        {
            // This constructor gives both exec records only a count and a cost, so their discount
            // stays -1 and the other extras keep their defaults, and BalloonText on either returns
            // null.
            m_gachaType = type;
            m_gachaImageId = gachaImageId;
            m_consumeType = consumeType;
            m_expireDate = expireDate;
            m_gachaTitleSpriteName = gachaTitleSpriteName;

            // ガチャ実行情報
            m_oneExecInfo = new GachaExecInformation(1, oneExecConsumeNum);
            // The bulk record takes its draw count from ticketNum and its cost from tenExecNum:
            // arguments ticketNum 10 and tenExecNum 3000 make ticketNum read 10 and
            // tenExecConsumeNum read 3000.
            m_tenExecInfo = new GachaExecInformation(ticketNum, tenExecNum);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GachaData(GACHA_TYPE inType, int inGachaImageId, GACHA_CONSUME_PT_TYPE inConsumeType, string inExpireDate, string inGachaTitleSpriteName, GachaExecInformation oneExecInfo, GachaExecInformation tenExecInfo)
        {
            m_gachaType = inType;
            m_gachaImageId = inGachaImageId;
            m_consumeType = inConsumeType;
            m_expireDate = inExpireDate;
            m_gachaTitleSpriteName = inGachaTitleSpriteName;

            // Stored by reference; a null record here makes ticketNum, oneExecConsumeNum or
            // tenExecConsumeNum throw NullReferenceException when read.
            m_oneExecInfo = oneExecInfo;
            m_tenExecInfo = tenExecInfo;
        }

        /// <summary>ガチャのタイプ</summary>
        public GACHA_TYPE gachaType { get { return m_gachaType; } }

        /// <summary>ガチャのイメージリソースID</summary>
        public int gachaImageId { get { return m_gachaImageId; } }


        /// <summary>ガチャで消費するポイントの種類</summary>
        public GACHA_CONSUME_PT_TYPE consumePointType { get { return m_consumeType; } }


        /// <summary>まとめて引く回数</summary>
        public int ticketNum { get { return m_tenExecInfo.shareExecnum; } }

        /// <summary>消費する聖霊石</summary>
        public int oneExecConsumeNum { get { return m_oneExecInfo.shareNeedTha90TroopsHeartStone; } }

        /// <summary>消費する聖霊石</summary>
        public int tenExecConsumeNum { get { return m_tenExecInfo.shareNeedTha90TroopsHeartStone; } }

        /// <summary>有効期限</summary>
        public string expireDate { get { return m_expireDate; } }

        /// <summary>サムネイルタイトル用のスプライト名</summary>
        public string gachaTitleSpriteName { get { return m_gachaTitleSpriteName; } }

        // ガチャ実行情報
        public GachaExecInformation oneExecInfo { get { return m_oneExecInfo; } }
        public GachaExecInformation tenExecInfo { get { return m_tenExecInfo; } }

        /// <summary>The gacha's detail page (null: none), and the kinds and cards it holds; the list answer sets them.</summary>
        public string atSceneName { get; set; }
        public int itemCount { get; set; }
        public int cardCount { get; set; }
        /// <summary>Shown as new in the list (cleared once the list has recorded it).</summary>
        public bool bNew;
        /// <summary>One kind the gacha holds (type 1: a unique troop, else a card).</summary>
        public class Item
        {
            public int type;
        }
        /// <summary>The kinds the gacha holds (itemCount of them; none until the answer sets them).</summary>
        public Item[] items = new Item[0];

        /// <summary>
        /// ガチャのアイコン番号
        /// </summary>
        public int GetTicketIconId()
        {
            // Non-ticket gachas get 0; ticket gachas look their icon up in ShareItemDB, keyed by
            // the image id rather than the gacha type.
            if (m_consumeType != GACHA_CONSUME_PT_TYPE.TICKET)
            {
                return 0;
            }
            else
            {
                return ShareItemDB.Instance.GetTicketInfoByGachaNo(m_gachaImageId).IconNo;
            }
        }
    }

    //ガチャの情報：実行後（主確定も含む）
    public class TurnGachaData
    {

        /// <summary>
        /// Filled on the first read of troopsInfo and reused on later reads.
        /// </summary>
        TroopsInformation m_troopsInfo = null;
        TroopsData m_troops;
        int m_troopsNo;
        RARITY m_rarity;
        bool m_isNew;
        int m_evoLv = 0;

        public TurnGachaData(int troopsNo, RARITY rarity, bool isNew, int evoLv)
        {
            m_troopsNo = troopsNo;
            m_rarity = rarity;
            m_isNew = isNew;
            m_evoLv = evoLv;
        }


        /// <summary>あるじのNo</summary>
        public int troopsNo
        {
            get { return m_troopsNo; }
            private set { m_troopsNo = value; }
        }


        /// <summary>レアリティ</summary>
        public RARITY rarity
        {
            get { return m_rarity; }
            private set { m_rarity = value; }
        }

        public bool isNew
        {
            get { return m_isNew; }
            private set { m_isNew = value; }
        }

        public int evoLv
        {
            get { return m_evoLv; }
            private set { m_evoLv = value; }
        }

        /// <summary>
        /// あるじ情報（初回アクセス時に取得）
        /// </summary>
        public TroopsInformation troopsInfo
        {
            get
            {
                // The lookup runs only while the cache is null, so a lookup that returned null is
                // tried again on the next read.
                if (m_troopsInfo == null)
                {
                    m_troopsInfo = ShareTroopsDB.instance.GetTroopsInfoByNo(troopsNo);
                }
                return m_troopsInfo;
            }
        }

        /// <summary>
        /// あるじごとのUI表示用データを取得
        /// </summary>
        public TroopsData troopsData
        {
            get
            {
                TroopsInformation info = troopsInfo;
                // Built from the level-1 data on every read with the drawn evoLv written over it,
                // so only the evolution level comes from the draw.
                TroopsData data = info.GetTroopsLevel1Data();
                data.evoLv = evoLv;
                return data;
            }
        }
    }

    //ガチャのお知らせ情報
    [Serializable]
    public class GachaBannerInformation
    {
        //ガチャサムネ情報
        [SerializeField]
        BannerData m_bannerPickup;
        [SerializeField]
        BannerData m_bannerTorihiki;

        // UR UR虹
        [SerializeField]
        BannerData[] m_bannerRain;
        // SSR
        [SerializeField]
        BannerData[] m_bannerThresholds;
        // SR（小）
        [SerializeField]
        BannerData[] m_bannerMinis;

        /// <summary>
        /// Arrays are kept by reference, so later changes the caller makes to them show through the
        /// getters.
        /// </summary>
        public GachaBannerInformation(BannerData pickup, BannerData torihiki, BannerData[] rain, BannerData[] thresholds, BannerData[] minis)
        {
            m_bannerPickup = pickup;
            m_bannerTorihiki = torihiki;
            m_bannerRain = rain;
            m_bannerThresholds = thresholds;
            m_bannerMinis = minis;
        }

        /// <summary>ピックアップバナー</summary>
        public BannerData shareBannerPickup { get { return m_bannerPickup; } }

        /// <summary>取引バナー</summary>
        public BannerData shareBannerTorihiki { get { return m_bannerTorihiki; } }

        /// <summary>虹バナー</summary>
        public BannerData[] shareBannerRain { get { return m_bannerRain; } }
        /// <summary>SSRバナー</summary>
        public BannerData[] shareBannerThresholds { get { return m_bannerThresholds; } }
        /// <summary>SRバナー（小）</summary>
        public BannerData[] shareBannerMinis { get { return m_bannerMinis; } }
    }   //class
}
