/*
 * Keeps game-wide settings in PlayerPrefs, one key per setting, with each key taken from KeyList
 * by position. Every setter writes its value and calls PlayerPrefs.Save at once. The volume
 * setters also pass the value to SoundPlayer, and the push setter passes it to
 * SELDANOR.Notification. Most getters create a missing key with its default through the matching
 * setter, so a first read also saves. The exceptions are IsLobiTermsShow, IsLobiRecEnabled and
 * IsLobiPlayerNameShow, which return false without writing.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体で使える設定データ
/// PlayerPrefsを使用して保存する
/// </summary>
public static class OptionData
{
	//デフォルトの値
	private const float		DEFAULT_BGM_VOL = 0.5f;
	private const float		DEFAULT_SE_VOL = 0.5f;
	/// <summary>
	/// MIN_VOL and MAX_VOL bound the accepted volume range; the getters replace a stored value
	/// outside 0.0 to 1.0 with the default and save it.
	/// </summary>
	private const float		MIN_VOL = 0.0f;
	private const float		MAX_VOL = 1.0f;
	private const bool		DEFAULT_PUSH_NOTIFICATION = true;	//定常プッシュ通知

	//プッシュ戦闘演出保存先
	public enum STAGING_TYPE
	{
		/// <summary>
		/// The enum value is added to 3 to index KeyList, so START maps to index 3, DEFEAT to 4 and
		/// LINE to 5; the order here must match the order of the staging keys in KeyList.
		/// </summary>
		START,
		DEFEAT,
		LINE,
	}

	//プレイヤープリファレンスkey
	static private string[] KeyList =
	{
		"BGMVol",				// BGM音量
		"SEVol",				// SE音量
		"PushNotification",		// プッシュサービス common

		"BattleStagingStart",	// プッシュ戦闘演出START
		"BattleStagingDefeat",	// プッシュ戦闘演出DEFEAT
		"BattleStagingLine",	// プッシュ戦闘演出LINE

		"LobiTerms",			// Lobi利用規約
		"LobiRecEnabled",		// Lobi有効設定
		"LobiPlayerName",		// Lobiプレイヤー名
		"LobiRecording",		// Lobi戦闘ログの保存
		"LobiCommentary",		// Lobiコメンタリー
		"LobiGuidance",			// Lobiガイダンス
	};

	//起動確認	CommonInit()でCallする　ゲーム起動時に1回だけ
	public static void Init()
	{
	}

	//保存
	public static void Save()
	{
		PlayerPrefs.Save();
	}

	//情報削除　データ保存前にCallすることで上書きされるはず
	public static void Clean()
	{
		// DeleteAll removes every PlayerPrefs key, including keys outside KeyList, and the getters
		// afterwards recreate their defaults on first read.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();             //即時保存
	}

	//----------------------------------- サウンド -------------------------
	//bgm音量
	public static void SetBGMVol(float setvol)
	{
		// KeyList is read by fixed index throughout this class, so inserting or reordering keys
		// there changes which setting every method touches.
		PlayerPrefs.SetFloat(KeyList[0], setvol);
		PlayerPrefs.Save();
		SoundPlayer.Instance.SetBGMMasterVolume(setvol);
	}

	public static float GetBGMVol()
	{
		// For example, with no key the getter saves and returns 0.5, a stored 1.3 is out of range
		// and is reset and saved as 0.5, and a stored 0.8 is returned unchanged.
		float gvol = DEFAULT_BGM_VOL;
		if (!PlayerPrefs.HasKey(KeyList[0]))
		{	//初期化
			SetBGMVol(gvol);
			return gvol;
		}
		else
		{
			gvol = PlayerPrefs.GetFloat(KeyList[0]);
			if (gvol > MAX_VOL || gvol < MIN_VOL)
			{
				gvol = DEFAULT_BGM_VOL;
				SetBGMVol(gvol);
			}
			return (gvol);
		}
	}

	public static void SetBGMVolDefault()
	{
		SetBGMVol(DEFAULT_BGM_VOL);
		SoundPlayer.Instance.SetBGMMasterVolume(DEFAULT_BGM_VOL);
	}

	//se音量
	public static void SetSEVol(float setvol)
	{
		PlayerPrefs.SetFloat(KeyList[1], setvol);
		PlayerPrefs.Save();
		SoundPlayer.Instance.SetSEMasterVolume(setvol);
	}

	public static float GetSEVol()
	{
		float gvol = DEFAULT_SE_VOL;
		if (!PlayerPrefs.HasKey(KeyList[1]))
		{
			SetSEVol(gvol);
			return gvol;
		}
		else
		{
			// Follows the same path as GetBGMVol, using key index 1 and the SE default.
			gvol = PlayerPrefs.GetFloat(KeyList[1]);
			if (gvol > MAX_VOL || gvol < MIN_VOL)
			{
				gvol = DEFAULT_SE_VOL;
				SetSEVol(gvol);
			}
			return (gvol);
		}
	}

	public static void SetSEVolDefault()
	{
		SetSEVol(DEFAULT_SE_VOL);
		SoundPlayer.Instance.SetSEMasterVolume(DEFAULT_SE_VOL);
	}

	//------------------------------ プッシュ通知 -----------------------------------
	//定常プッシュ通知
	public static void SetPushNotification(bool isEnable)
	{
		PlayerPrefs.SetInt(KeyList[2], (isEnable) ? 1 : 0);
		PlayerPrefs.Save();
		SELDANOR.Notification.setEnabled(isEnable);
	}

	public static bool GetPushNotification()
	{
		// The default is encoded as an int. When the key is missing, it is written through
		// SetPushNotification, so the first read also enables notifications on the service. After
		// that, any nonzero stored int reads as true.
		int ret = (DEFAULT_PUSH_NOTIFICATION) ? 1 : 0;
		if (!PlayerPrefs.HasKey(KeyList[2]))
		{
			SetPushNotification(DEFAULT_PUSH_NOTIFICATION);
		}
		else
		{
			ret = PlayerPrefs.GetInt(KeyList[2]);
		}
		return (ret != 0) ? true : false;
	}
	public static void SetPushNotificationDefault()
	{
		SetPushNotification(DEFAULT_PUSH_NOTIFICATION);
	}//------------------------------ プッシュ通知 -----------------------------------

	//------------------------------ プッシュ戦闘演出 -----------------------------------
	//START、DEFEAT、LINE
	public static void SetBattleStaging(bool isEnable, STAGING_TYPE eType = STAGING_TYPE.START)
	{
		// Only stores the flag; unlike the volume and push setters it forwards the value nowhere.
		PlayerPrefs.SetInt(KeyList[3+(int)eType], (isEnable) ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool GetBattleStaging(STAGING_TYPE eType = STAGING_TYPE.START)
	{
		if (!PlayerPrefs.HasKey(KeyList[3 + (int)eType]))
		{	//Default :有効
			// A missing key is saved as enabled, and the value is then read back from PlayerPrefs
			// rather than returned directly.
			SetBattleStaging(true, eType);
		}
		return (PlayerPrefs.GetInt(KeyList[3 + (int)eType]) != 0) ? true : false;
	}
	//------------------------------------ Lobi ----------------------------------------
	/// <summary>
	/// Lobi利用規約が表示されたかどうか
	/// 以前の設定値を上書く場合は、ここを書き換える
	/// </summary>
	public static void SetLobiTermsShow(bool showed)
	{
		PlayerPrefs.SetInt(KeyList[6], (showed) ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Lobi利用規約が表示されたかどうか
	/// 規約表示確認はデータ無し　もしくは　値が保存済み　のときのみ
	/// </summary>
	public static bool IsLobiTermsShow()
	{
		if (PlayerPrefs.HasKey(KeyList[6]))
		{
			// Only a stored 1 counts as true here, whereas GetPushNotification treats any nonzero
			// value as true. A missing key returns false and is not written.
			return ((PlayerPrefs.GetInt(KeyList[6]) == 1) ? true : false);
		}
		return false;
	}

	/// <summary>
	/// Lobi録画有効/無効設定
	/// </summary>
	public static void SetLobiRecEnabled(bool isEnable)
	{
		PlayerPrefs.SetInt(KeyList[7], (isEnable) ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Lobi録画の有効もしくは無効の判定
	/// </summary>
	public static bool IsLobiRecEnabled()
	{
		// Returns false whenever the recording bridge reports no support, whatever value is
		// stored; a missing key also returns false without writing a default.
		if (Kayac.Lobi.SDK.LobiRecBridge.IsSupported()
			&& PlayerPrefs.HasKey(KeyList[7]))
		{
			return ((PlayerPrefs.GetInt(KeyList[7]) == 1) ? true : false);
		}
		return false;
	}

	/// <summary>
	/// プレイヤー名表示/非表示切替
	/// </summary>
	public static void SetLobiPlayerNameShow(bool showed)
	{
		PlayerPrefs.SetInt(KeyList[8], (showed) ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// プレイヤー名表示/非表示確認
	/// </summary>
	public static bool IsLobiPlayerNameShow()
	{
		if (PlayerPrefs.HasKey(KeyList[8]))
		{
			return ((PlayerPrefs.GetInt(KeyList[8]) == 1) ? true : false);
		}
		return false;
	}

	/// <summary>
	/// 戦闘ログ保存有効/無効設定
	/// </summary>
	public static void SetLobiRecordingEnabled(bool isEnable)
	{
		PlayerPrefs.SetInt(KeyList[9], (isEnable) ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 戦闘ログ保存の有効もしくは無効の判定
	/// </summary>
	public static bool IsLobiRecordingEnabled()
	{
		if (PlayerPrefs.HasKey(KeyList[9]))
		{
			return ((PlayerPrefs.GetInt(KeyList[9]) == 1) ? true : false);
		}
		//ライブ配信は、戦闘ログを配信しているため、戦闘ログがONでないと配信時にエラーがでる
		SetLobiRecordingEnabled(true);
		return true;
	}

	/// <summary>
	/// 実況コメント保存有効/無効設定
	/// </summary>
	public static void SetLobiCommentaryEnabled(bool isEnable)
	{
		PlayerPrefs.SetInt(KeyList[10], (isEnable) ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 実況コメント保存の有効もしくは無効の判定
	/// </summary>
	public static bool IsLobiCommentaryEnabled()
	{
		if (PlayerPrefs.HasKey(KeyList[10]))
		{
			return ((PlayerPrefs.GetInt(KeyList[10]) == 1) ? true : false);
		}
		// As with IsLobiRecordingEnabled, a missing key is saved as true before returning true.
		SetLobiCommentaryEnabled(true);
		return true;
	}

	/// <summary>
	/// ガイダンス保存有効/無効設定
	/// </summary>
	public static void SetLobiGuidanceEnabled(bool isEnable)
	{
		PlayerPrefs.SetInt(KeyList[11], (isEnable) ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// ガイダンスの有効もしくは無効の判定
	/// </summary>
	public static bool IsLobiGuidanceEnabled()
	{
		if (PlayerPrefs.HasKey(KeyList[11]))
		{
			return ((PlayerPrefs.GetInt(KeyList[11]) == 1) ? true : false);
		}
		SetLobiGuidanceEnabled(true);
		return true;
	}
	//------------------------------------ Lobi ここまで ----------------------------------------

}
