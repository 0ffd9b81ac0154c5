/*
 * Loads Unity assets from bundle files under the game data path and caches both the opened bundles
 * and the loaded objects in static dictionaries, keyed by bundle path or by asset name. Each cache
 * has a normal table and a "stay" table, and the remove methods clear the stay tables only when
 * asked. The coroutine loaders share the static s_bLoading flag, so only one bundle load runs at a
 * time and later callers wait frame by frame until it clears. Bundles whose path matches
 * EXCEPT_RAW_LIST are read through DecryptLoad and built in memory from s_kDecryptedData. Init
 * must run first because it builds the object tables and the request list.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using RS.Encryption;
using System.Text;

public partial class TelretiaAssetBundle : SingletonMonoBehaviour<TelretiaAssetBundle>
{
	/// <summary>
	/// Appended to every bundle name to form its file name; Init sets it to ".dat".
	/// </summary>
	private static string	m_cExtension;
	private static string	m_cLocalPath;

	/// <summary>
	/// Queued by AddReq and replayed by LoadAssetRequests; a null path means the bundle file is
	/// named after the asset's last path segment.
	/// </summary>
	public class LoadReq
	{
		public string	name;
		public string	path;

		public LoadReq( string a_name, string a_path )
		{
			name = a_name;
			path = a_path;
		}
	}

	/// <summary>
	/// Clears Unity's download cache before Init builds the tables, so loads start with no cached
	/// downloads.
	/// </summary>
	protected override void ChildAwake()
	{
		Caching.CleanCache();

		Init();
	}


	/// <summary>
	/// Stays true until Init runs; while true, both LoadAsset overloads wait 0.2 s and exit without
	/// loading anything.
	/// </summary>
	private static bool		bFirst						= true;
	/// <summary>
	/// Global lock shared by both LoadAsset overloads: set after the wait loop, cleared at the end
	/// of each load branch.
	/// </summary>
	private static bool		s_bLoading					= false;
	/// <summary>
	/// Chooses the file or memory loading branch in LoadAsset; when false, loads go through WWW
	/// with a Resources fallback.
	/// </summary>
	private static bool		m_bOnAndroidRT				= true;
	/// <summary>
	/// Keyed by the full bundle path built in LoadAsset, not by asset name.
	/// </summary>
	private static Dictionary< string, AssetBundle >	m_kBundleAssetTable		= new Dictionary< string, AssetBundle >();
	private static Dictionary< string, AssetBundle >	m_kBundleAssetStayTable	= new Dictionary< string, AssetBundle >();
	/// <summary>
	/// Keyed by the asset name exactly as the caller passed it, folders included.
	/// </summary>
	private static Dictionary< string, Object >	m_kObjectTable;
	private static Dictionary< string, Object >	m_kObjectStayTable;
	private static List< LoadReq >	m_cReqTable;

	/// <summary>
	/// Describes the load in progress, only for the log line in RemoveObjAll.
	/// </summary>
	private static string s_cName = string.Empty;
	/// <summary>
	/// Filled by LoadAll when a load runs with a_cAllLoad; CopyHTMLFolder reads it after its load
	/// finishes.
	/// </summary>
	private static Object[] objs = null; 
	private static bool	isInit				= false;
	/// <summary>
	/// Matched as substrings of the bundle path; a match sends that bundle through DecryptLoad
	/// instead of CreateFromFile.
	/// </summary>
	private static string[] EXCEPT_RAW_LIST = new string[] { "StageData.dat", "GameData.dat", "Information.dat" };
	private static SELDANOR.Encryption.HossoResult?	s_kDecryptKEY		= null;
	/// <summary>
	/// Output slot read right after DecryptLoad finishes; being static, it relies on s_bLoading to
	/// keep two loads from overlapping.
	/// </summary>
	private static byte[]	s_kDecryptedData	= null;
	private static bool		bRaw				= true;

	private static void Init()
	{
		if( !isInit )
		{
			isInit				= true;

			m_cExtension		= ".dat";
			m_cLocalPath		= SharePathManager.Instance.GetGameDataPath();

			if( m_bOnAndroidRT )	//androidはfileを付けたままだとはじくので、ここでカットする
			{
				m_cLocalPath	= m_cLocalPath.Replace( "jar:", string.Empty ).Replace( "file://", string.Empty );
			}
			m_kObjectTable			= new Dictionary< string, Object >();
			m_kObjectStayTable		= new Dictionary< string, Object >();
			m_cReqTable				= new List< LoadReq >();
			bFirst = false;
		}
	}

	private void Start()
	{
	}

	/*!	@breif		ロード中かどうか
	*	@return		true : ロード中　／　false : ロード終了
	*/
	public bool IsLoading()
	{
		return s_bLoading;
	}

	/// <summary>
	/// Looks in only the table chosen by a_bStay, so a bundle cached as stay is not found by a
	/// normal lookup, and the reverse.
	/// </summary>
	private static AssetBundle GetAsset( string a_string, bool a_bStay = false )
	{
		AssetBundle cTemp;
		if( a_bStay )
		{
			if( m_kBundleAssetStayTable.TryGetValue( a_string, out cTemp ) )
			{
				return cTemp;
			}
		}
		else
		{
			if( m_kBundleAssetTable.TryGetValue( a_string, out cTemp ) )
			{
				return cTemp;
			}
		}
		return null;
	}

	/// <summary>
	/// The first entry for a key wins, and nulls are not stored, so a bundle that failed to open is
	/// tried again on the next load.
	/// </summary>
	private static void AddAsset( string a_string, AssetBundle a_unityStruct, bool a_bStay = false )
	{
		if( a_bStay )
		{
			if( m_kBundleAssetStayTable.ContainsKey( a_string ) )
			{	//重複して保存しに来ているので、今は何もしない
			}
			else if( a_unityStruct != null )
			{
				m_kBundleAssetStayTable.Add( a_string, a_unityStruct );
			}
		}
		else
		{
			if( m_kBundleAssetTable.ContainsKey( a_string ) )
			{
			}
			else if( a_unityStruct != null )
			{
				m_kBundleAssetTable.Add( a_string, a_unityStruct );
			}
		}
	}

	//中には、「Shader」と「GameObject」とかが入っている
	private static Object GetObj( string a_string, bool a_bStay = false )
	{
		if( a_bStay )
		{
			return GetStayObj( a_string );
		}
		Object cTemp;
		if( m_kObjectTable.TryGetValue( a_string, out cTemp ) )
		{
			return cTemp;
		}
		return null;
	}

	private static Object GetStayObj( string a_string )
	{
		Object cTemp;
		if( m_kObjectStayTable.TryGetValue( a_string, out cTemp ) )
		{
			return cTemp;
		}
		return null;
	}

	/// <summary>
	/// Like AddAsset: duplicates and nulls are ignored.
	/// </summary>
	private static void AddObj( string a_string, Object a_unityStruct, bool a_bStay = false )
	{
		if( a_bStay )
		{
			AddStayObj( a_string, a_unityStruct );
		}
		else
		{
			if( m_kObjectTable.ContainsKey( a_string ) )
			{
			}
			else if( a_unityStruct != null )
			{
				m_kObjectTable.Add( a_string, a_unityStruct );
			}
		}
	}

	private static void AddStayObj( string a_string, Object a_unityStruct )
	{
		if( m_kObjectStayTable.ContainsKey( a_string ) )
		{
		}
		else if( a_unityStruct != null )
		{
			m_kObjectStayTable.Add( a_string, a_unityStruct );
		}
	}

	/// <summary>
	/// Drops only the cached object reference; the bundle it came from stays open in its table.
	/// </summary>
	public void RemoveObj( string a_name )
	{
		m_kObjectTable.Remove( a_name );
	}

	/// <summary>
	/// Clears object references but leaves the open bundles cached; logs when a load is still
	/// running because it will add its object after this clear.
	/// </summary>
	public void RemoveObjAll( bool a_bStay = false )
	{
		m_kObjectTable.Clear();
		if( a_bStay )
		{
			m_kObjectStayTable.Clear();
		}

		if( s_bLoading )
		{
			Debug.Log( "FOUND NOT END LOADER " +  s_cName );
		}
	}


	/// <summary>
	/// Skips names already in the normal object table; the request is only queued until
	/// LoadAssetRequests runs.
	/// </summary>
	public void AddReq( string a_name, string a_path = null )
	{
		if( GetObj( a_name, false ) == null )
		{
			m_cReqTable.Add( new LoadReq( a_name, a_path ) );
		}
	}

	/*!
	  *	@brief		全ロードされたBundleを削除する.
	  */
	public static void RemoveAllAssets( bool a_bStay = false )
	{
		List < AssetBundle > l;
		
		if( a_bStay )
		{
			l = new List< AssetBundle >( m_kBundleAssetStayTable.Values );
		}
		else
		{
			l = new List< AssetBundle >( m_kBundleAssetTable.Values );
		}
		
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i] != null)
            {
				l[i].Unload( true );
				l[i] = null;
			}
        }
		if( a_bStay )
		{
			m_kBundleAssetStayTable.Clear(); 
		}
		else
		{
			m_kBundleAssetTable.Clear(); 
		}
	}

	/// <summary>
	/// Loads the queued requests one after another with default flags, each waiting for the
	/// previous one to finish.
	/// </summary>
	public IEnumerator LoadAssetRequests( System.Action<Object> a_successCallback, System.Action<string> a_failedCallback )
	{
        for (int i = 0; i < m_cReqTable.Count; i++)
        { //読み込み
        	string name = m_cReqTable[i].name;
            string path = m_cReqTable[i].path;

            yield return StartCoroutine( LoadAsset( name, path ) );
        }
	}

	/// <summary>
	/// Reads the file through WWW and only logs on failure, sorting the error text by substring
	/// into a network message or a general one.
	/// </summary>
	private IEnumerator WriteBundleStreamingAssetsToData( string a_cPath )
	{
		string	cInPath		= m_cLocalPath + a_cPath + m_cExtension;
		string	cOutPath	= a_cPath;
		using( WWW	kWWw = new WWW( cInPath ) )
		{
			yield return kWWw;

	        if (kWWw.error == null)
	        {
	        }
	        else
	        {
	            if(kWWw.error.IndexOf( "No host name" ) != -1 || kWWw.error.IndexOf( "SocketException" ) != -1 || kWWw.error.IndexOf( "unknown host" ) != -1 || kWWw.error.IndexOf( "Stream was not readable and is NULL" ) != -1)
	            {//ネットワークエラー
					Debug.Log( cOutPath + "\nインターネット接続に問題があります。\nネットワークに接続されていることをご確認ください。" );
				}
				else
				{
					Debug.Log( cOutPath + "\n不明なエラーです。お手数ですがアプリ再起動をお願いいたします。\n" + kWWw.error );
				}
	        }
		}
	}

    /*!
	 * @brief	Load Asset ( with Resource Path ), ( Bundle名も、Resources以下のパス )
	 * @return	Load終了したことを知らせてくれるIEnumerator Class
	 */
	public IEnumerator LoadAsset( string a_cName, string a_cBundleFileName = null, System.Action<Object> a_kSuccessCallback = null, System.Action<string> a_failedCallback = null, bool a_bStay = false, bool a_cAllLoad = false, bool a_bJar = false, bool a_bStayCache = false  )
	{
		// The early exit checks the table chosen by a_bStayCache, while objects loaded below are
		// always added to the normal table.
		if( GetObj( a_cName, a_bStayCache ) != null )
		{
			yield break;
		}
		// Waits for any other load to release the global flag before claiming it.
		while( s_bLoading )
		{
			yield return null;
		}
		s_bLoading = true;
		if( bFirst )
		{
			yield return new WaitForSeconds( 0.2f );
			s_bLoading = false;
			yield break;
		}
		
		s_cName = a_cName + " " + a_cBundleFileName;

		int  fileheaderidx = a_cName.LastIndexOf( "/" );
		string  name_only;
		if( fileheaderidx != -1 )
		{
			name_only = a_cName.Substring( fileheaderidx + 1 );
		}
		else
		{
			name_only = a_cName;
		}
		string  file_path;
		if( a_cBundleFileName != null )
		{
			file_path = a_cBundleFileName;
		}
		else
		{
			file_path = name_only;
		}
		AssetBundle cAssetBundle = null;

		string	string_name;
		
		{
			string_name		= m_cLocalPath + file_path + m_cExtension;
			if( a_bJar )
			{
				string_name	= file_path + m_cExtension;
				if( m_bOnAndroidRT )
				{
					string_name	= string_name.Replace( "jar:", string.Empty );
					string_name	= string_name.Replace( "file://", string.Empty );
				}
			}
		}
		if( m_bOnAndroidRT )
		{
			// Reuses a bundle already opened under the same path; otherwise opens it, directly or
			// from the DecryptLoad bytes.
			if( ( cAssetBundle = GetAsset( string_name, a_bStayCache ) ) == null )
			{	
				bRaw	= CheckRaw( string_name );
				if( bRaw )
				{
					cAssetBundle = AssetBundle.CreateFromFile( string_name );
				}
				else
				{
					// Runs DecryptLoad on the singleton and waits for it, then builds the bundle
					// from the bytes it left in s_kDecryptedData.
					yield return SingletonMonoBehaviour< TelretiaAssetBundle >.instance.StartCoroutine( DecryptLoad( string_name ) );
					byte[] kDecryptedData = s_kDecryptedData;
					AssetBundleCreateRequest	cBundleCreateRequest = AssetBundle.CreateFromMemory( kDecryptedData );
					yield return cBundleCreateRequest;
					cAssetBundle	= cBundleCreateRequest.assetBundle;
				}
				// A null bundle is not cached, so the error branch below runs and the next call
				// retries the open.
				AddAsset( string_name, cAssetBundle, a_bStayCache );
			}
		
			if( cAssetBundle == null )
			{
				Debug.Log( "uncompressed asset ERR " + string_name );
				cAssetBundle = null;
				if( a_failedCallback != null )
				{
					a_failedCallback( "uncompressed asset ERR " + string_name );
				}
			}
			else
			{
				// With a_cAllLoad the objects go to objs, not to the cache, and the success
				// callback receives null.
				if( a_cAllLoad )
				{
					objs		= cAssetBundle.LoadAll();
					if( a_kSuccessCallback != null )
					{
						a_kSuccessCallback( null );
					}
				}
				else
				{
					// Loads the asset by its last path segment but caches it under the full name;
					// a null asset is not cached, yet the callback still gets it.
					AssetBundleRequest	request	= cAssetBundle.LoadAsync( name_only, typeof( Object ) );
					yield return request;

					AddObj( a_cName, request.asset, false );
					if( a_kSuccessCallback != null )
					{
						a_kSuccessCallback( request.asset );
					}
				}
				// Only the local reference is dropped; the bundle stays open in its table for
				// reuse.
				cAssetBundle = null;
			}
	        s_bLoading = false;
			s_cName	= string.Empty;
		}
		else
		{
			// Non-Android branch: reads the bundle over WWW; on error falls back to Resources.Load
			// with the full asset name.
			WWW	nc = new WWW( string_name );

	        yield return nc;
	
	        if (nc.error == null)
	        {
	            cAssetBundle = nc.assetBundle;

	           	if( a_cAllLoad )
				{
					objs		= cAssetBundle.LoadAll();
					if( a_kSuccessCallback != null )
					{
						a_kSuccessCallback( null );
					}
				}
				else
				{
		            AssetBundleRequest	request	= cAssetBundle.LoadAsync( name_only, typeof( Object ) );
		            yield return request;
		            AddObj( a_cName, request.asset, false );
		            if( a_kSuccessCallback != null )
					{
						a_kSuccessCallback( request.asset );
					}
		           }
				cAssetBundle = null;
	        }
	        else
	        {	//システム的には正常であるはずなので、とりあえずはリソースフォルダから読み込む
				Object	kResource	= Resources.Load( a_cName );
				if( kResource != null )
				{
					AddObj( a_cName, kResource, false );
					if( a_kSuccessCallback != null )
					{
						a_kSuccessCallback( kResource );
					}
				}
				else if( a_failedCallback != null )
				{
					a_failedCallback( nc.error );
				}
	        }
	        // Frees the WWW on both success and error paths before the lock is released.
	        nc.Dispose();
	        nc = null;

	        s_bLoading = false;
			s_cName	= string.Empty;
		}
	}

	//@brief		一つのアセットバンドルに複数データをまとめている時の読み込み方。
	//@attention	多くの場合、資源管理が楽になるので、すべてファイル別に切らず、まとめて作ること
	public IEnumerator LoadAsset( string[] a_cName, string a_cBundleFileName = null, System.Action<Object> a_kSuccessCallback = null, System.Action<string> a_failedCallback = null, bool a_bJar = false, bool a_bStayCache = false )
	{
		bool	bLoadFinish	= true;
		for( int i = 0; i < a_cName.Length; i++ )
		{
			if( GetObj( a_cName[ i ], a_bStayCache ) == null )
			{
				bLoadFinish = false;
				break;
			}
		}

		//１つでもロード漏れがあったら、ロード開始して良い
		if( bLoadFinish )
		{
			yield break;
		}

		//まだ、他のLoadStreaming中ならば、終了まで待つ
		while( s_bLoading )
		{
			yield return null;
		}
		s_bLoading = true;
		if( bFirst )
		{
			yield return new WaitForSeconds( 0.2f );
			s_bLoading = false;
			yield break;
		}

		string	file_path;
		if( a_cBundleFileName != null )
		{
			file_path = a_cBundleFileName;
		}
		else
		{
			int fileheaderidx = a_cName[ 0 ].LastIndexOf( "/" );
			if( fileheaderidx != -1 )
			{
				file_path = a_cName[ 0 ].Substring( fileheaderidx + 1 );
			}
			else
			{
				file_path = a_cName[ 0 ];
			}
		}

		AssetBundle cAssetBundle	= null;
		s_cName	= a_cBundleFileName + " multifile";
		//AndroidとiOSの共通部分
		string	string_name		= m_cLocalPath + file_path + m_cExtension;
		if( a_bJar )
		{
			string_name	= file_path + m_cExtension;
			if( m_bOnAndroidRT )
			{	//androidはfileを付けたままだとはじくので、ここでカットする
				string_name	= string_name.Replace( "jar:", string.Empty );
				string_name	= string_name.Replace( "file://", string.Empty );
			}
		}
		if( m_bOnAndroidRT )
		{
			if( ( cAssetBundle = GetAsset( string_name, a_bStayCache ) ) == null )
			{
				bRaw = CheckRaw( string_name );
				if( bRaw )
				{
					cAssetBundle = AssetBundle.CreateFromFile( string_name );
				}
				else
				{
					yield return SingletonMonoBehaviour< TelretiaAssetBundle >.instance.StartCoroutine( DecryptLoad( string_name ) );
					byte[] kDecryptedData = s_kDecryptedData;
					AssetBundleCreateRequest	cBundleCreateRequest = AssetBundle.CreateFromMemory( kDecryptedData );
					yield return cBundleCreateRequest;
					cAssetBundle	= cBundleCreateRequest.assetBundle;
				}
				
				AddAsset( string_name, cAssetBundle, a_bStayCache );
			}

			if( cAssetBundle == null )
			{
				Debug.Log( "uncompressed asset ERR " + string_name );
				// Sends one failure callback for each name still missing from the cache.
				for( int i = 0; i < a_cName.Length; i++ )
				{
					if( a_failedCallback != null && GetObj( a_cName[ i ], a_bStayCache ) == null )
					{
						a_failedCallback( "uncompressed asset ERR " + string_name );
					}
				}
			}
			else
			{
				for( int i = 0; i < a_cName.Length; i++ )
				{
					// Names already cached are skipped, so a partly loaded set loads only its
					// missing names.
					if( GetObj( a_cName[ i ], a_bStayCache ) != null )
					{
						continue;
					}

					string	file_detail_path = MakePath( a_cName[ i ] );
					AssetBundleRequest	request	 = cAssetBundle.LoadAsync( file_detail_path, typeof( Object ) );
					yield return request;

					AddObj( a_cName[ i ], request.asset, false );
					if( a_kSuccessCallback != null )
					{
						a_kSuccessCallback( request.asset );
					}
				}
				cAssetBundle = null;
			}
			s_bLoading = false;
			s_cName	= string.Empty;

			yield break;
		}

		//IOS用の読み込みコールは	
		WWW	nc	= new WWW( string_name );
        yield return nc;

        if (nc.error == null)
        {
            cAssetBundle = nc.assetBundle;

			// This branch checks only the normal table, whatever a_bStayCache says.
			for( int i = 0; i < a_cName.Length; i++ )
			{
				if( GetObj( a_cName[ i ], false ) != null )
				{
					continue;
				}

				string	file_detail_path	= MakePath( a_cName[ i ] );
				AssetBundleRequest	request		= cAssetBundle.LoadAsync( file_detail_path, typeof( Object ) );
				yield return request;
				AddObj( a_cName[ i ], request.asset, false );
				if( a_kSuccessCallback != null )
				{
					a_kSuccessCallback( request.asset );
				}

			}

			cAssetBundle = null;
        }
        else
        {
			Object	kResource;

			// The fallback runs per name, and each name that Resources cannot find gets its own
			// failure callback with the WWW error.
			for( int i = 0; i < a_cName.Length; i++ )
			{
				kResource = Resources.Load( a_cName[ i ] );
				if( kResource != null )
				{
					AddObj( a_cName[ i ], kResource, false );
					if( a_kSuccessCallback != null )
					{
						a_kSuccessCallback( kResource );
					}
				}
				else if( a_failedCallback != null )
				{
					a_failedCallback( nc.error );
				}
			}
        }
        nc.Dispose();
        nc	= null;

        s_bLoading = false;
		s_cName		= string.Empty;
	}
	
	/// <summary>
	/// Substring test: "/x/GameData.dat" returns false and is sent to DecryptLoad, and so would any
	/// longer name that contains "GameData.dat".
	/// </summary>
	private bool	CheckRaw( string a_cPath )
	{
		for( int i = 0; i < EXCEPT_RAW_LIST.Length; ++i )
		{
			if( a_cPath.IndexOf( EXCEPT_RAW_LIST[ i ] ) != -1 )
			{
				return	false;
			}
		}
		return	true;
	}

	/// <summary>
	/// Keeps the part after the last "/": "a/b/c" gives "c", and a name with no "/" is returned
	/// unchanged.
	/// </summary>
	private string	MakePath( string a_cPath )
	{
		int file_idx = a_cPath.LastIndexOf( "/" );
		string file_detail_path;
		if( file_idx != -1 )
		{
			file_detail_path = a_cPath.Substring( file_idx + 1 );
		}
		else
		{
			file_detail_path = a_cPath;
		}

		return file_detail_path;
	}

	//	同期呼び出しポータル
	/*!
	 * @brief	Loocal Path からLoad く圧縮無し（テスト用）　ファイル名からパスまで指定（retina用は_3x付加すること）
	 * @return	Load必ず成功、マクロ的に使えるように簡易
	 */
	public static Object	Load( string a_cPath )
	{
		if( !isInit )
		{
			Init();
		}

		Object cObject;
		if( ( cObject = GetObj( a_cPath ) ) != null )
		{
			return cObject;
		}

		cObject = Resources.Load( a_cPath );
		AddObj( a_cPath, cObject );
		return cObject;
	}

	/*!
	 * @brief	AssetBundle から Load （ストリーミング非対応）. 遅くなるので、再生時は使うべきではない
	 * @return	Load失敗していたら、null戻す
	 */
	public static Object	Load( string a_cPath, string BundleFileName, bool a_bVersion = false )
	{
		if( !isInit )
		{
			Init();
		}

		Object cObject = null;
		if( ( cObject = GetStayObj( a_cPath ) ) != null )
		{
			return cObject;
		}

		string  bundle_path = m_cLocalPath + BundleFileName + m_cExtension;
		int  fileheaderidx = a_cPath.LastIndexOf( "/" );
		string  string_name;
		if( fileheaderidx != -1 )
		{
			string_name = a_cPath.Substring( fileheaderidx + 1 );
		}
		else
		{
			string_name = a_cPath;
		}

		if( m_bOnAndroidRT )
		{
			AssetBundle aAssetBundle = GetAsset( bundle_path, true );

			if( aAssetBundle == null )
			{
				Debug.Log( "uncompressed(nc) asset ERR " + bundle_path + " " + a_cPath );
				cObject = Resources.Load( a_cPath );
			}
			else
			{
				cObject = aAssetBundle.Load( string_name, typeof( Object ) );
				if( cObject != null )
				{
					aAssetBundle = null;
				}
			}
		}
		else
		{
			cObject = Resources.Load( a_cPath );
		}


		if( !a_bVersion )
		{
			if( cObject != null )
			{
				AddStayObj( a_cPath, cObject );
			}
		}
		return cObject;
	}

	/*!
	 * @brief	AssetBundleからのロード ( データ一時的なもの)
	 */
	public static Object	BlokingLoad( string a_path, string BundleFileName )
	{
		string file_path = BundleFileName;
		string  BundlePath = m_cLocalPath + file_path + m_cExtension;
		int  Headeridx = a_path.LastIndexOf( "/" );
		string  name_only;
		if( Headeridx != -1 )
		{
			name_only = a_path.Substring( Headeridx + 1 );
		}
		else
		{
			name_only = a_path;
		}

		AssetBundle cAssetBundle = AssetBundle.CreateFromFile( BundlePath ); 
		Object AssetObject = null;
		if( cAssetBundle == null )
		{
			// The Resources fallback returns an instantiated copy, while the bundle branch returns
			// the loaded asset itself.
			AssetObject = Instantiate( Resources.Load( a_path ) ); 
		}
		else
		{
			Object cObj = cAssetBundle.Load( name_only );	//バンドルの中にあるアセットファイルのロード
			if( cObj != null )
			{
				AssetObject = cObj;
			}
			// Unload(false) frees the bundle but keeps the loaded asset alive for the caller.
			cAssetBundle.Unload( false );

			if( cObj != null && AssetObject != null )
			{
			}
			else
			{
				if( cObj == null ) Debug.Log( "abloadobj null" );
				if( AssetObject == null ) Debug.Log( "aob null" );
			}
		}
		return AssetObject;
	}

	/*!	@brief	動的にファイルを作るメソッドが入っている（開発中）っぽい  */
	public IEnumerator CopyHTMLFolder()
	{
		string	kOutFilePath	= SharePathManager.Instance.GetHTMLFilePath();

		if( Directory.Exists( kOutFilePath ) )	//既に保存されているようならば、事前削除
		{
			Directory.Delete( kOutFilePath, true );
		}

		//そして、作りなおし
		Directory.CreateDirectory( kOutFilePath );

		string	kInFilePath	= SharePathManager.Instance.GetHTMLAssetPath();
		kInFilePath	+= "HTML" + m_cExtension;

		if( m_bOnAndroidRT )
		{	//androidはfileを付けたままだとはじくので、ここでカットする
			kInFilePath	= kInFilePath.Replace( "jar:", string.Empty );
			kInFilePath	= kInFilePath.Replace( "file://", string.Empty );
		}

		// Missing bundle means the folder is left empty.
		if( !File.Exists( kInFilePath ) )	//HTML圧縮ファイルが存在しなければ終了
		{
			yield break;
		}
		// Positional flags: a_bStay false, a_cAllLoad true, a_bJar true, so the bundle path is
		// used as given and its contents arrive in objs.
		yield return SingletonMonoBehaviour< TelretiaAssetBundle >.instance.StartCoroutine( LoadAsset( string.Empty, SharePathManager.Instance.GetHTMLAssetPath() + "HTML", null, null, false, true, true ) );

		if( objs != null )
		{
			for( int i = 0; i < objs.Length; ++i )
			{
				// The first five characters of each asset name are dropped, so an asset named
				// "abcdeindex.html" is written as "index.html"; names shorter than five characters
				// throw.
				string	kFullPath	= kOutFilePath + "/" + objs[ i ].name.Substring( 5 );

				//psb.png等の一括ダウンロードを(バイナリモードでシリアライズしないと、解読できない
				if( objs[ i ].name.IndexOf( ".png" ) != -1 ||objs[ i ].name.IndexOf( ".jpg" ) != -1 || objs[ i ].name.IndexOf( ".css" ) != -1 || objs[ i ].name.IndexOf( ".map" ) != -1 || objs[ i ].name.IndexOf( ".js" ) != -1 )
				{
					// Removes the ".bytes" suffix so the file keeps its real extension, e.g.
					// "x.png.bytes" becomes "x.png".
					if( kFullPath.IndexOf( ".bytes" ) != -1 )
					{
						kFullPath	= kFullPath.Replace( ".bytes", string.Empty );
					}
					//バイナリモード
					TextAsset	kText	= ( TextAsset )objs[ i ];

					File.WriteAllBytes( kFullPath, kText.bytes );

				}
				else
				{
					//テキストモード
					TextAsset	kText		= ( TextAsset )objs[ i ];
					// Decodes the bytes as UTF-8 and writes them back through a UTF-8
					// StreamWriter, which also writes a byte-order mark at the start of the file.
					string		kSentences	= Encoding.UTF8.GetString( kText.bytes );
					StreamWriter	sw		= new StreamWriter( kFullPath, false, Encoding.UTF8 );
					sw.Write( kSentences );
					sw.Close();
				}
			}
		}
	}
}
