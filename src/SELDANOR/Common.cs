/*
 * Holds app-wide constants (identifiers, API hosts, category names, time units and notification
 * texts) and small static helpers built on them. The time helpers convert between DateTime and
 * Unix time, counted in seconds or milliseconds from a UTC epoch field. _GetNetworkType asks
 * Android's ConnectivityManager, through JNI, for the active network and reduces the answer to 0,
 * 1 or 2. PassCode loads a passcode from Save; on first use it creates one from a one-shot
 * URL-scheme query held in PlayerPrefs, or from a new GUID. UserAgent joins the agent constants
 * with OS, device and language data.
 */
using System;
using UnityEngine;

namespace SELDANOR
{
	/// <summary>
	/// 共通の定数
	/// </summary>
	public class Common
	{
		public const string	TITLE					= "無限∞ナイツ";
		
		public const int	OS_ANDROID				= 2;

		public const string	APP_KEY					= "YOUR_APP_KEY";

		public const string	GOOGLE_PUBLIC_KEY		= "YOUR_GOOGLE_PUBLIC_KEY";
		public const string	GOOGLE_PROJECT_NUM		= "YOUR_GOOGLE_PROJECT_NUMBER";

		public const string	GCM_SENDER_ID			= "YOUR_GCM_SENDER_ID";
		/// <summary>
		/// Four days in milliseconds: 4 × 86,400,000 = 345,600,000, which fits in int arithmetic
		/// before it is widened to long.
		/// </summary>
		public const long	MAX_PUSH_SAVE_PERIOD	= 4 * (24 * 60 * 60 * 1000);

		public const int	GAME_PORT				= 4162;
		public const string	GAME_PASSWORD			= "YOUR_GAME_PASSWORD";

		public const int	APP_ID					= 29113;
		public const string	APP_VER					= "1.4.0";
		public const string	COMMON_KEY				= "X-MUGENAI";
		private const string	USER_AGENT_PROGENV		= "DALTALOR-MUGENAI";
		private const string	USER_AGENT_PTCRANGE		= "100";
		public const string	API_ASSET_BUNDLE_FILE	= "bundle.lst";

		public const string	GAME_API_HOST_TEST			= @"http://mugen-knights.example/game-api/";
		public const string	GAME_API_HOST_RELEASE_TITLE	= @"https://mugen-knights.example/game-api/";
		public const string	API_HOST_NATIVE_SESSION_URL	= @"https://psg.daltalor-bridge.example/native/session/";

		public const float	BACKGROUND_TIME			= 60f;					//大体の仕様として1分間以上経過していればログインを行う

		//apiCategoryctgr
		public const string	API_CATEGORY_NONE		= ""; 					//未定義値（未入力）
		public const string	API_CATEGORY_ALL		= "all";				//全情報
		public const string API_CATEGORY_BASIC		= "basic";				//basic情報
		public const string	API_CATEGORY_JEWEL		= "jewel";				//計金
		public const string	API_CATEGORY_PVP		= "pvp";				//pvp
		public const string	API_CATEGORY_FRIEND		= "friend";				//friend情報
		public const string	API_CATEGORY_TROOPS		= "troops";				//軍団戦
		public const string	API_CATEGORY_GUARDIAN	= "guardian";			//ガーディアン
		public const string	API_CATEGORY_CRYSTAL	= "crystal";			//機械神
		public const string	API_CATEGORY_WEAPON		= "weapon";				//武具
		public const string	API_CATEGORY_WEAPON_MATERIAL			= "weaponMaterial";			//武具素材
		public const string	API_CATEGORY_EVOLUTION_MATERIAL			= "evolutionMaterial";		//武将素材
		public const string	API_CATEGORY_TICKET		= "ticket";				//版権キャラチケット
		public const string	API_CATEGORY_MESSAGE	= "message";			//〜メッセージ関連〜
		public const string	API_CATEGORY_SUP		= "sup";				//サポート
		public const string	API_CATEGORY_PROFILE	= "profile";			//プロフィール
		public const string	API_CATEGORY_INFO		= "info";				//各種情報（API/アセットバンドル）
		public const string	API_CATEGORY_LOGIN_BONUS = "loginBonus";			//ログインボーナス

		/// <summary>
		/// All four units are in milliseconds: UNIX_TIME_MILLISEC equals 1,000, a minute is 60,000
		/// and a day is 86,400,000. They pair with GetUnixTimeMSecNow, not with GetUnixTimeNow.
		/// </summary>
		public const long	UNIX_TIME_MILLISEC		= 1 *1000;
		public const long	UNIX_TIME_MINUTE		= 60 *1000;
		public const long	UNIX_TIME_HOUR			= 60 *1000*60;
		public const long	UNIX_TIME_DAY			= 60 *1000*60*24;

		public const string NOTIFY_MSG_STAMINA		= @"スタミナが回復してバトルの準備が整いました！";
		public const string NOTIFY_MSG_VSMEDAL		= @"VSメダルが回復して対戦の準備が整いました！";
		public const string NOTIFY_MSG_GUARDIAN		= @"ガーディアンの錬成が完了しました！";
		public const string NOTIFY_MSG_ARM_MAT		= @"武具素材の錬成が完了しました！";
		public const string	NOTIFY_MSG_PRODUCE_LVUP	= @"生産のレベルアップが完了しました！";
		public const string NOTIFY_MSG_RESERCH_LVUP	= @"研究のレベルアップが完了しました！";
		public const string NOTIFY_MSG_DEFENSE_LVUP	= @"防衛のレベルアップが完了しました！";
		public const string NOTIFY_MSG_TOWN			= @"国民が王の帰還を心待ちにしています！";
		
		/// <summary>
		/// Stamina waits 10 minutes (600,000 ms) and VS medals wait 5 minutes (300,000 ms).
		/// </summary>
		public const long NOTIFY_TIME_STAMINA		= UNIX_TIME_MINUTE * 10;
		public const long NOTIFY_TIME_VSMEDAL		= UNIX_TIME_MINUTE *  5;
		public const string NOTIFY_MSG_EXTEND_END	= @"探索から武将たちが帰還しました！";

		/// <summary>
		/// UNIX時間の取得
		/// </summary>
		private static readonly DateTime BaseTime  = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		
		/// <summary>
		/// DateTime.Now is converted to UTC before the UTC epoch is subtracted, so the local time
		/// zone does not shift the result; the cast to long drops the fractional part.
		/// </summary>
		public static long GetUnixTimeNow()
		{
			return (long)DateTime.Now.ToUniversalTime().Subtract(BaseTime).TotalSeconds;
		}
		public static long GetUnixTimeMSecNow()
		{
			return (long)DateTime.Now.ToUniversalTime().Subtract(BaseTime).TotalMilliseconds;
		}
		/// <summary>
		/// The result has DateTimeKind.Utc from BaseTime; for example, 86,400 gives exactly one day
		/// after BaseTime, while UnixTimeMSecToDateTime needs 86,400,000 for the same instant.
		/// </summary>
		public static DateTime UnixTimeToDateTime(long nUnixTime)
		{
			return BaseTime.AddSeconds(nUnixTime);
		}
		public static DateTime UnixTimeMSecToDateTime(long nUnixTime)
		{
			return BaseTime.AddMilliseconds(nUnixTime);
		}
		
		/// <summary>
		/// バッテリー情報
		/// </summary>
		public static int GetBatteryLevel()
		{
			return(UnityBatteryPlugin.getLevel());
		}

		/// <summary>
		/// ネットワーク情報
		/// </summary>
		public static int GetNetworkType()
		{
			return(_GetNetworkType() );
		}

		public static int _GetNetworkType()
		{
			// Only the ConnectivityManager queries sit inside the try; a failure while getting
			// UnityPlayer, the activity or the service propagates to the caller.
			AndroidJavaClass		UnityPlayer		= new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
			AndroidJavaObject		currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );

			AndroidJavaObject		objConMgr		= currentActivity.Call<AndroidJavaObject>( "getSystemService", "connectivity" );
			// The value stays -1 when there is no active network, when that network is not
			// connected, or when a query throws; all three cases return 0 below.
			int						networkType		= -1;

			try
			{
				AndroidJavaObject	activeNetwork   = objConMgr.Call<AndroidJavaObject>( "getActiveNetworkInfo");

				bool				isConnected		= false;
				
				if(System.Object.ReferenceEquals(null, activeNetwork) == false)
				{
					isConnected = activeNetwork.Call<bool>( "isConnected" );
					if(isConnected == true)
					{
						networkType = (int)activeNetwork.Call<int>( "getType" );
					}
				}
			}
			catch (Exception)
			{
			}

			//0はオフライン
			//1は３G/LTE等
			//２は無線LAN
			int		ret = 0;
			// Android reports TYPE_WIFI as 1, which maps to 2; any other connected type, such as
			// TYPE_MOBILE with value 0, maps to 1.
			if(networkType > -1)
			{
				ret = 1;

				if(networkType == 1)
				{
					ret = 2;
				}
			}

			return(ret);
		}

		/// <summary>
		/// 'mugenknights' customURLSchemeで設定された値を取得
		/// </summary>
		/// <returns>クエリ値</returns>
		private static string GetCustomURLSchemeQuery(){
		
			// The key is deleted right after it is read, so a query is returned once and later
			// calls get an empty string.
			string value = string.Empty;
			if (PlayerPrefs.HasKey("mugenknights")) {
				value = PlayerPrefs.GetString("mugenknights");
				PlayerPrefs.DeleteKey("mugenknights");
				Debug.Log ("CustomURLSchemeQuery received");
			}
			return value;
		}
		
		/// <summary>
		/// パスコードの初期化
		/// </summary>
		private static void InitPassCode(){
		
			// The query is read, and therefore consumed, on every call, even when a PassCode
			// already exists and the query is then ignored.
			string query = GetCustomURLSchemeQuery();
			if (!Save.chkKV("PassCode")) {
				//パスコードの設定がまだない時
				if(query == string.Empty) {
					//クエリがない時はGUIDを設定
					query = Guid.NewGuid().ToString();
				} 
				else if (query.Contains("psession=")) {
					//「psession」パラメータを消す
					query = query.Remove(0,query.IndexOf("=") + 1);
				}
				// An empty query gets a new GUID. A query containing psession= is cut after its
				// first '=', so "psession=abc" is stored as "abc". Any other query is stored
				// unchanged.
				Debug.Log ("Save PassCode");
				Save.setKV("PassCode", query);
			}
			// The value is read back from Save every time, so an existing passcode always wins
			// over a newly received query.
			passCode = Save.getKV("PassCode");
			Debug.Log ("Load PassCode");
		}
		
		/// <summary>
		/// OS情報
		/// </summary>
		private static string OSInfo {
		
			get{ return SystemInfo.operatingSystem.ToString(); }
		}
		
		/// <summary>
		/// デバイス情報
		/// </summary>
		private static string Device {
		
			get{ return SystemInfo.deviceModel.ToString(); }
		}
		
		/// <summary>
		/// 言語
		/// </summary>
		public static string LangInfo{
			get{ return Application.systemLanguage.ToString(); }
		}

		/// <summary>the folder downloaded resource files are saved in</summary>
		public static string DocumentsPath { get { return SharePathManager.Instance.DataPath; } }
		
		/// <summary>
		/// ユーザーエージェント
		/// </summary>
		public static string UserAgent {
			// Example shape: "DALTALOR-MUGENAI 100 (2; <os>; <model>; <language>)"; the 2 is
			// OS_ANDROID.
			get { return USER_AGENT_PROGENV + " " + USER_AGENT_PTCRANGE + " (" + OS_ANDROID + "; " + OSInfo + "; " + Device + "; " + LangInfo + ")"; }
		}

		/// <summary>
		/// パスコード
		/// </summary>
		private static string passCode = string.Empty;
		/// <summary>
		/// Every read runs InitPassCode, which touches PlayerPrefs and Save each time.
		/// </summary>
		public static string PassCode {
			get 
			{
				InitPassCode();
				return passCode;
			}
		}

		/// <summary>
		/// AssetBundleのパス
		/// </summary>
		public static string AssetBundlePath {
			get
			{
				// The path always ends in the android subfolder, matching the OS_ANDROID value
				// reported in UserAgent.
				return SharePathManager.Instance.DataPath +"/AssetBundle/android";
			}
		}
	}
}
