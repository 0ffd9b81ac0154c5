/*
 * Switches scenes through a phase machine run in Update. SetLoadSceneName queues the first scene
 * and starts a 0.1-second wait, after which DummyScene is loaded and the loader idles until
 * DummyNext is called. The queued scenes then load: the first replaces the current scene and any
 * added with AddLoadSceneName load additively after it. After another 0.1-second wait the queue is
 * cleared and IsLoading returns false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Gui;

/// <summary>
/// シーン切り替え時のローダー
/// </summary>
public class TelretiaSceneLoader : MonoBehaviour
{
	private enum LoaderPhase	// ローダーのフェイズ
	{
		None,				// フェイズなし
		WaitBeforeFade,		// フェードイン待機
		LoadDummy,			// ダミーシーンの読み込み
		LoadDummyWait,		// ダミーシーンの読み込みを待つ
		WaitLoading,		// ローディング待機
		WaitAfterFade,		// フェードアウト待機
	}
	private LoaderPhase m_Phase;			// ローダーのフェイズ
	private List<string> m_LoadSceneNames;		// 読み込むシーン名
	private bool m_Loading;				// 読み込み中
	private AsyncOperation m_Async;		// シーン非同期の取得
	private float m_LWait;				// 待機時間
	/// <summary>
	/// Index of the next queued scene to load; once it reaches the list count, loading is complete.
	/// </summary>
	private int mLASyncLevel = 0;

	/// <summary>
	/// 起動時
	/// </summary>
	private void Awake()
	{
		m_LoadSceneNames = new List<string>();
		mLASyncLevel = 0;
	}

	/// <summary>
	/// Proが存在するかチェックする
	/// </summary>
	/// <returns></returns>
	private bool HasPro()
	{
		return false;
	}

	/// <summary>
	/// 開始
	/// </summary>
	/// <returns></returns>
	private IEnumerator Start()
	{
		// HasPro returns false, so this asynchronous loop is skipped and scenes load synchronously
		// in Update.
		if (HasPro())
		{
			mLASyncLevel = 0;
			// 非同期読み込み
			while (mLASyncLevel < m_LoadSceneNames.Count)
			{
				if (mLASyncLevel == 0)
				{
					m_Async = Application.LoadLevelAsync(m_LoadSceneNames[mLASyncLevel]);
				}
				else
				{
					m_Async = Application.LoadLevelAdditiveAsync(m_LoadSceneNames[mLASyncLevel]);;
				}
				m_Async.allowSceneActivation = false;
				yield return m_Async;
				mLASyncLevel++;
			}
		}
	}

	/// <summary>
	/// 動作
	/// </summary>
	private void Update()
	{
		switch (m_Phase)
		{
			case LoaderPhase.None:

				break;
			case LoaderPhase.WaitBeforeFade:					// フェード待機
				// Time.deltaTime is taken from the 0.1 seconds each frame until it reaches zero or
				// below.
				if ((m_LWait -= Time.deltaTime) <= 0.0f)
				{
					m_Phase = LoaderPhase.LoadDummy;
				}
				break;
			case LoaderPhase.LoadDummy:
				Application.LoadLevel("DummyScene");
				m_Phase = LoaderPhase.LoadDummyWait;
				break;
			case LoaderPhase.LoadDummyWait:
				//ダミーシーンがDummyNextを呼び出す
				break;
			case LoaderPhase.WaitLoading:
				if (!HasPro())
				{
					// All queued scenes load within one frame here, so the index equals the count
					// and the check below moves straight to WaitAfterFade.
					mLASyncLevel = 0;
					while (mLASyncLevel < m_LoadSceneNames.Count)
					{
						if (mLASyncLevel == 0)
						{
							Application.LoadLevel(m_LoadSceneNames[mLASyncLevel]);
						}
						else
						{
							Application.LoadLevelAdditive(m_LoadSceneNames[mLASyncLevel]);
						}
						mLASyncLevel++;
					}
				}

				// 読み込み完了
				if (mLASyncLevel >= m_LoadSceneNames.Count)
				{
					m_Phase = LoaderPhase.WaitAfterFade;
					m_LWait = 0.1f;
				}
				else
				{
					// 90％以上読み込んでいれば変更可能とする
					if (GetLoadingProgress() >= 0.9f)
					{
						SetFinishChange();
					}
				}
				break;
			case LoaderPhase.WaitAfterFade:						// フェード終了待機
				if ((m_LWait -= Time.deltaTime) <= 0.0f)
				{
					m_Phase = LoaderPhase.None;
					m_Loading = false;
					// Clearing the list lets the next SetLoadSceneName start from an empty queue.
					m_LoadSceneNames.Clear();
				}
				break;
		}
	}

	public void SetLoadSceneName(string LoadScene)
	{
		m_LoadSceneNames.Add(LoadScene);
		m_Loading = true;

		m_Phase = LoaderPhase.WaitBeforeFade;

		m_LWait = 0.1f;
	}
	public void AddLoadSceneName(string LoadScene)
	{
		m_LoadSceneNames.Add(LoadScene);
	}
	public bool IsLoading()
	{
		return m_Loading;
	}

	public void SetFinishChange()
	{
		Resources.UnloadUnusedAssets();
		if (HasPro())
		{
			m_Async.allowSceneActivation = true;
		}
	}
	public float GetLoadingProgress()
	{
		if (HasPro())
		{
			return m_Async.progress;
		}
		else
		{
			return 1.0f;
		}
	}

	public void DummyNext()
	{
		m_Phase = LoaderPhase.WaitLoading;
	}
}
