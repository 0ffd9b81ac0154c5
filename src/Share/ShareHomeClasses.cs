/*
 * Serializable records for the home screen's banners and information texts, each with a start and
 * end time stored as ShareTime and turned back into DateTime on every read. Both types judge
 * visibility against ShareTime.instance over a half-open window: active from the start up to but
 * not including the end, expired from the end on. Before the start, isActive and isExpired are
 * both false.
 */
using System;
using UnityEngine;

namespace Share
{
    /// <summary>
    /// ホームバナーの情報
    /// </summary>
    [Serializable]
    public class HomeBannerInformation
    {

        /// <summary>
        /// Homeのバナーイベント配置の数
        /// </summary>
        public const int HomeBannerEventLocateNum = 14;

        // お知らせID
        [SerializeField]
        int non_serializedSqeId;

        [SerializeField]
        HomeBannerType homeBannerType;

        // 開始日時
        [SerializeField]
        ShareTime dateStart;

        // 終了日時
        [SerializeField]
        ShareTime dateEnd;

        // 表示順番
        [SerializeField]
        int sortOrder;

        // バナー画像
        [SerializeField]
        string bannerImageName;

        // バナーリンク先
        [SerializeField]
        int bannerLinkId;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="non_serializedSqeId">お知らせID</param>
        /// <param name="homeBannerType">ホームバナー種別</param>
        /// <param name="dateStart">開始日時</param>
        /// <param name="dateEnd">終了日時</param>
        /// <param name="sortOrder">表示順番</param>
        /// <param name="bannerImageName">バナー画像</param>
        /// <param name="bannerLinkId">バナーリンク先</param>
        public HomeBannerInformation(int non_serializedSqeId, HomeBannerType homeBannerType, DateTime dateStart, DateTime dateEnd, int sortOrder, string bannerImageName, int bannerLinkId)
        {
            this.non_serializedSqeId = non_serializedSqeId;
            this.homeBannerType = homeBannerType;
            // Dates are wrapped in ShareTime so they serialize with the object; startDate and
            // endDate convert them back each time they are read.
            this.dateStart = new ShareTime(dateStart);
            this.dateEnd = new ShareTime(dateEnd);
            this.sortOrder = sortOrder;
            this.bannerImageName = bannerImageName;
            this.bannerLinkId = bannerLinkId;
        }

        /// <summary>
        /// お知らせID
        /// </summary>
        public int sqeId
        {
            get
            {
                return non_serializedSqeId;
            }
        }

        /// <summary>
        /// ホームバナー種別
        /// </summary>
        public HomeBannerType type
        {
            get
            {
                return homeBannerType;
            }
        }

        /// <summary>
        /// 開始日時
        /// </summary>
        public DateTime startDate
        {
            get
            {
                return dateStart.ToDateTime();
            }
        }

        /// <summary>
        /// 終了日時
        /// </summary>
        public DateTime endDate
        {
            get
            {
                return dateEnd.ToDateTime();
            }
        }

        /// <summary>
        /// 表示順番
        /// </summary>
        public int sortorder
        {
            get
            {
                return sortOrder;
            }
        }

        /// <summary>
        /// バナー画像
        /// </summary>
        public string bannerImage
        {
            get
            {
                return bannerImageName;
            }
        }

        /// <summary>
        /// バナーリンク先
        /// </summary>
        public int bannerLink
        {
            get
            {
                return bannerLinkId;
            }
        }

        /// <summary>
        /// ボタン色: the number of the button sprite BannerMgr shows (the server sends none: 0)
        /// </summary>
        public int buttonColor
        {
            get
            {
                // Always 0; no field feeds this value.
                return 0;
            }
        }

        /// <summary>
        /// 表示期間中かどうかを返す
        /// </summary>
        public Boolean isActive
        {
            get
            {
                var currentDate = ShareTime.instance;
                // Example: start 10:00 and end 12:00 give true at 11:59, false at 12:00 (when
                // isExpired turns true), and false at 9:59 while isExpired is still false as well.
                return startDate <= currentDate && currentDate < endDate;
            }
        }

        /// <summary>
        /// 表示期間期限切れかどうかを返す
        /// </summary>
        public Boolean isExpired
        {
            get
            {
                var currentDate = ShareTime.instance;
                // Only the end date is checked, so an item whose end precedes its start counts as
                // expired and is never active.
                return endDate <= currentDate;
            }
        }
        
    }

    /// <summary>
    /// ホーム情報
    /// </summary>
    [Serializable]
    public class HomeInformation
    {
        [SerializeField]
        HomeInfoType m_type;
        
        [SerializeField]
        string m_informationText;
        
        [SerializeField]
        ShareTime m_startDate;
        
        [SerializeField]
        ShareTime m_endDate;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HomeInformation(HomeInfoType type, string informationText, DateTime startDate, DateTime endDate)
        {
            m_type = type;
            m_informationText = informationText;
            m_startDate = new ShareTime(startDate);
            m_endDate = new ShareTime(endDate);
        }
        
        /// <summary>
        /// ホーム情報種類
        /// </summary>
        public HomeInfoType type
        {
            get { return m_type; }
        }
        
        /// <summary>
        /// お知らせテキスト
        /// </summary>
        public string informationText
        {
            get { return m_informationText; }
        }
        
        /// <summary>
        /// 開始日時
        /// </summary>
        public DateTime startDate
        {
            get { return m_startDate.ToDateTime(); }
        }
        
        /// <summary>
        /// 終了日時
        /// </summary>
        public DateTime endDate
        {
            get { return m_endDate.ToDateTime(); }
        }
        
        /// <summary>
        /// 表示期間かどうかを返す
        /// </summary>
        public bool isActive
        {
            get
            {
                var currentDate = ShareTime.instance;
                // Same half-open window as HomeBannerInformation.isActive: the end instant itself
                // is outside it.
                return startDate <= currentDate && currentDate < endDate;
            }
        }
        
        /// <summary>
        /// 表示期間期限切れかどうかを返す
        /// </summary>
        public bool isExpired
        {
            get
            {
                var currentDate = ShareTime.instance;
                return endDate <= currentDate;
            }
        }

        /// <summary>
        /// 表示期間が始まったかどうかを返す (Gui.home.CheckHomeInfo, CheckSimpleVsMedalSell)
        /// </summary>
        public bool isStarted
        {
            // Compares with ShareTime.Now, where isActive and isExpired use ShareTime.instance,
            // and stays true after the end date.
            get { return startDate <= ShareTime.Now; }
        }
    }
}
