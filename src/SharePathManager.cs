/*
 * Builds file-system and URL strings for asset bundles and other files from a lazily created
 * single SharePathManager. Each bundle path starts from AssetBundlePath, which picks the
 * StreamingAssets folder or the persistent data folder according to UseStreamingAssets. Changing
 * that flag therefore changes every path built afterwards, while paths built earlier keep their
 * old prefix.
 */
using Share;
using UnityEngine;


/// <summary>パス管理クラス（シングルトン）</summary>
public partial class SharePathManager
{
    #region インスタンス化

    /// <summary>インスタンス化</summary>
    /// <value>インスタンス化</value>
    public static SharePathManager Instance
    {
        get
        {
            if( instance == null ) instance = new SharePathManager();

            return instance;
        }
    }


    private SharePathManager()
    {
        this.Awake();
    }

    #endregion
    #region プロパティ


    /// <summary>StreamingAssetsからアセットバンドルを読み込むかどうか</summary>
    /// <value>StreamingAssetsからアセットバンドルを読み込むかどうか</value>
    public bool UseStreamingAssets
    {
        get { return useStreamingAssets; }
        // Read on every AssetBundlePath access, so it has to be set before paths are built.
        set { useStreamingAssets = value; }
    }


    /// <summary>データパス</summary>
    /// <value>データパス</value>
    public string DataPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>アセットバンドルパス</summary>
    /// <value>アセットバンドルパス</value>
    public string AssetBundlePath
    {
        get
        {
            string androidPath;


            // StreamingAssets の場合は file:// を付けない
            if( UseStreamingAssets ) androidPath = string.Empty;
            else androidPath = "file://";


            // StreamingAssets か データパス の AssetBundle フォルダ
            if( UseStreamingAssets ) androidPath += Application.streamingAssetsPath + "/AssetBundle/";
            else androidPath += DataPath + "/AssetBundle/";

            androidPath += "android/";

            return androidPath;
        }
    }
    #endregion
    #region 独自メソッド


    /// <summary>ムシャズアイコンパスを取得</summary>
    /// <returns></returns>
    public string GetTroopsIconPath()
    {
        return AssetBundlePath + "TroopsIcon/";
    }


    /// <summary>ムシャズ立ち絵パスを取得</summary>
    /// <returns></returns>
    public string GetTroopsImgPath()
    {
        return AssetBundlePath + "TroopsImages/";
    }


    /// <summary>ガチャバナーパスを取得</summary>
    /// <returns></returns>
    public string GetGachaBannerPath()
    {
        return AssetBundlePath + "GachaBannerImages/";
    }


    /// <summary>VSバナーパスを取得</summary>
    /// <returns></returns>
    public string GetPvpBannerPath()
    {
        return AssetBundlePath + "VsBannerImages/";
    }


    /// <summary>GameDataパスを取得</summary>
    /// <returns></returns>
    public string GetGameDataPath()
    {
        return AssetBundlePath + "GameData/";
    }


    /// <summary>HTMLアセットパスを取得</summary>
    /// <returns></returns>
    public string GetHTMLAssetPath()
    {
        return AssetBundlePath + "HTML/";
    }


    /// <summary>HTMLファイルパスを取得</summary>
    /// <returns></returns>
    public string GetHTMLFilePath()
    {
        return DataPath + "/HTML/";
    }


    /// <summary>メッセージボックス用パスを取得</summary>
    /// <returns></returns>
    public string GetMBoxPath()
    {
        return UnityEngine.Application.temporaryCachePath + "/";
    }


    /// <summary>ホームバナーのアセットバンドルパスを取得</summary>
    /// <returns></returns>
    public string GetHomeBannerAssetBundlePath()
    {
        string s = AssetBundlePath;
        return s + "HomeBanners/HomeBanners.unity3d";
    }

    /// <summary>背景パスを取得</summary>
    public string GetBgPath( string name )
    {
        // The name is inserted as given, and the .unity3d extension is added here.
        return string.Format( "{0}BG/{1}.unity3d", AssetBundlePath, name );
    }


    /// <summary>レイドのアセットバンドルパスを取得</summary>
    /// <returns></returns>
    public string GetRaidFodderPath( string name )
    {
        return string.Format( "{0}Raid/{1}.unity3d", AssetBundlePath, name );
    }


    /// <summary>レイドボス背景パスを取得</summary>
    /// <returns></returns>
    public string GetRaidFodderPathByBossID( int bossId, RAID_MODE mode )
    {
        // Integer division drops the last three digits, so bossId 2345 gives 2000. NORMAL selects
        // A and any other mode selects B, so that boss in NORMAL mode yields a path ending in
        // Raid/RaidA_BG_2000.unity3d.
        int t_no = ( bossId / 1000 ) * 1000;

        string file_name = "Raid{0}_BG_{1}";

        string flag;
        if( RAID_MODE.NORMAL == mode ) flag = "A";
        else flag = "B";

        string t_name = string.Format( file_name, flag, t_no
                );

        return GetRaidFodderPath( t_name );
    }

    #endregion
    #region メンバ変数


    /// <summary>パスマネージャの実態</summary>
    private static SharePathManager instance;


    /// <summary>StreamingAssetsからアセットバンドルを読み込むかどうか</summary>
    private bool useStreamingAssets = false;


    #endregion
    #region 独自メソッド


    /// <summary>Awake</summary>
    private void Awake()
    {
    }


    #endregion
}
