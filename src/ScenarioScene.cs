/*
 * Plays one scripted story sequence on a GUI_Novel_Properties panel. The caller picks the text set
 * with one of the Set...Number methods (and optionally SetReady) before Start runs, since Start
 * reads m_stParam at once. Start fades in, loads the background and the first left portrait, then
 * hands over to StoryExec. StoryExec walks the TextParam lines, strips bracketed commands from
 * each with CheckCommand into m_CmdQue, runs them through ExecCommand, and then updates portraits,
 * names and text. Asynchronous panel calls are paired with a flag (m_bEnd, m_bCmdExec or
 * m_bLoadBG) that the completion callback clears while a coroutine polls it. Reaching the end or
 * pressing skip leads to ScenarioFinalizeCo, which reports to the caller's callback and disposes
 * the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// ストーリー再生用のシーン
/// </summary>
public class ScenarioScene : MonoBehaviour
{
	/// <summary>
	/// Bit flags: bits 0x1 and 0x2 choose the opening fade, and bits 0x4 and 0x8 choose the closing
	/// fade. Start and ScenarioFinalizeCo test them with masks.
	/// </summary>
	public enum ScenarioFade
	{
		E_NONE         = 0x0000,
		E_START_TYPE_0 = 0x0001,	//ストーリー冒頭の真っ黒から徐々に本当の画面に切り替わる演出
		E_START_TYPE_1 = 0x0002,
		E_END_TYPE_0   = 0x0004,	//ストーリー終了後の、ストーリーとは関係ないぱっと明るくなる演出
		E_END_TYPE_1   = 0x0008,
		// The fades CityMain asks for by screen (its SF_* constants and callers say what each does):
		WorldMap    = E_START_TYPE_0 | E_END_TYPE_0,	// from the world map and back to it
		PartyEdit   = E_START_TYPE_0 | E_END_TYPE_1,	// from the world map, stays black (on to battle)
		Battle_Boss = E_START_TYPE_0 | E_END_TYPE_1,	// stage text that a clear scenario follows: stays black
		CostGauge   = E_START_TYPE_1 | E_END_TYPE_0,	// the clear scenario after that text: starts black, back to the map
		Title       = E_START_TYPE_0 | E_END_TYPE_0,	// SF_CLEAR_STAGE (read nowhere); as the clear-stage text's WorldMap

	}

	/// <summary>
	/// Values passed to the caller's callback. E_Next comes from StoryNext, E_Skipped from the skip
	/// button, and E_Finished and E_End from ScenarioFinalizeCo, in that order.
	/// </summary>
	public enum ScenarioStat
	{
		E_End,      //最後のセリフまで進んだか
		E_Skipped,  //ユーザーが設定したスキップボタンでストーリーを飛ばした
		E_Next,     //セリフの区切りが来て、次のセリフに切り替える時に一旦止まるので、それに使える
		E_Finished,
		END = E_End,	// the name DataDownload's callback waits for
	}
    /// <summary>
    /// Each value's position must match the index of its tag in m_szCheckCommand, because
    /// CheckCommand casts the matched index straight to this enum.
    /// </summary>
    public enum ScenarioCmdNum
    {
        E_FADEIN,
        E_FADEOUT,
        E_NAME,
        E_BGM,
        E_BGCOLOR,
        E_BG,
        E_WAIT,
		E_SE,
    }
    
    /// <summary>
    /// One parsed tag. Only the field that fits the command is filled: fparm for fades and waits,
    /// iparm for BG, SE and BGM, colparm for BGCOLOR.
    /// </summary>
    public class ScenarioCommand
    {
        public ScenarioCmdNum command;
        public float fparm;
        public int iparm;
        public Color colparm;
    }

    /// <summary>
    /// Replaces any earlier ready callback rather than adding to it. Start invokes it once, after
    /// the first background has loaded and before the window colour is set.
    /// </summary>
    public void SetReady(System.Action a)
    {
        m_ReadyCallback = null;
        m_ReadyCallback += a;
    }

	/// <summary>
	/// 特定のシナリオ再生
	/// </summary>
	public void SetScenarioNumber(int i,
                                System.Action<ScenarioStat, System.Action> call = null,
                                bool bSkip = true,
                                ScenarioFade fad = ScenarioFade.E_NONE,
                                GUI_Novel_Properties.NOVEL_BACKGROUND bgtype = GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG,
                                Color col = new Color())
	{
		m_stParam = StoryTextData.GetScenarioTextParamsByTextNo (i);
		m_nCnt = 0;
		m_pFunc = call;
		m_bEnableSkip = bSkip;
		m_eFadeType = fad;
		m_bMusicStop = false;
		m_BGtype = bgtype;
		// A default Color() is transparent black (0,0,0,0). It is replaced by opaque black,
		// because the three-argument constructor sets alpha to 1, so transparent black can never
		// be requested.
		if (col == new Color ()) {
			m_BGColor = new Color (0.0f, 0.0f, 0.0f);
		} else {
			m_BGColor = col;
		}
	}

	/// <summary>
	/// ステージのシナリオ再生
	/// </summary>
    public void SetStageTextNumber(int i,
                                System.Action<ScenarioStat, System.Action> call = null,
                                bool bSkip = true,
                                ScenarioFade fad = ScenarioFade.E_NONE,
                                GUI_Novel_Properties.NOVEL_BACKGROUND bgtype = GUI_Novel_Properties.NOVEL_BACKGROUND.WORLD_MAP,
                                Color col = new Color(),
	                            bool bMusicStop = false
                                )
	{
		// Same as SetScenarioNumber, except it reads stage text, defaults to the WORLD_MAP
		// background and lets the caller set m_bMusicStop to keep ScenarioFinalizeCo from touching
		// the BGM.
		m_stParam = StoryTextData.GetStageTextParamsByTextNo (i);
		m_nCnt = 0;
		m_pFunc = call;
		m_bEnableSkip = bSkip;
		m_eFadeType = fad;
		m_bMusicStop = bMusicStop;
		m_BGtype = bgtype;
		if (col == new Color ()) {
			m_BGColor = new Color (0.0f, 0.0f, 0.0f);
		} else {
			m_BGColor = col;
		}
	}

	/// <summary>
	/// ダウンロード画面のシナリオ再生
	/// </summary>
	public void SetDownloadSceneNumber(int num,
		System.Action<ScenarioStat, System.Action> call = null,
		bool bSkip = true,
		ScenarioFade fad = ScenarioFade.E_NONE,
		GUI_Novel_Properties.NOVEL_BACKGROUND bgtype = GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG,
		Color col = new Color())
	{
		// Unlike the other two setters, this one leaves m_bMusicStop at whatever value it already
		// had.
		m_stParam = StoryTextData.GetDownLoadTextParamByTextNo (num);
		m_nCnt = 0;
		m_pFunc = call;
		m_bEnableSkip = bSkip;
		m_eFadeType = fad;
		m_BGtype = bgtype;
		if (col == new Color ()) {
			m_BGColor = new Color (0.0f, 0.0f, 0.0f);
		} else {
			m_BGColor = col;
		}
	}

	/// <summary>
	/// データ読み込み前の一回だけ発行される初期化
	/// </summary>
	IEnumerator Start()
	{
		m_bEnd = true;
		m_uty = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
		m_CmdQue.Clear ();
        // Masking with both start bits picks exactly one type. Only TYPE_0 gives a half-second
        // fade to black, only TYPE_1 gives a near-instant one, and with both bits set neither
        // branch runs.
        if ((m_eFadeType & (ScenarioFade.E_START_TYPE_0 | ScenarioFade.E_START_TYPE_1)) == ScenarioFade.E_START_TYPE_0)
        {
            m_bEnd = true;
			m_uty.FadeOut(0.5f, StoryNext);
			yield return new WaitWhile (() => m_bEnd);
        }
        
        if ((m_eFadeType & (ScenarioFade.E_START_TYPE_0 | ScenarioFade.E_START_TYPE_1)) == ScenarioFade.E_START_TYPE_1)
		{
			m_uty.FadeOut (0.01f, StoryNext);
			yield return new WaitWhile (() => m_bEnd);
			m_bEnd = true;
		}
		// A first line with CharecterNo -1 carries setup tags only. Its BG, BGCOLOR and BGM tags
		// are applied here, and m_nCnt is set to 1 so StoryExec starts after it and does not run
		// them a second time.
		if (m_stParam [0].CharecterNo == -1) {
			CheckCommand (m_stParam [0].Text);
			m_nCnt = 1;
			//ここにコマンド実行
            for (int i = 0; i < m_CmdQue.Count; i++)
            {
                if (m_CmdQue[i].command == ScenarioCmdNum.E_BG)
                {
                    // Only BG, BGCOLOR and BGM are acted on here. Any other tag in the first line
                    // is dropped by the Clear below without running.
                    m_BGtype = getbgtype(m_CmdQue[i].iparm);
                }
                else if (m_CmdQue[i].command == ScenarioCmdNum.E_BGCOLOR)
                {
					m_BGtype = GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG;
                    m_BGColor = m_CmdQue[i].colparm;
                }
                else if (m_CmdQue[i].command == ScenarioCmdNum.E_BGM)
                {
					SoundPlayer.Instance.StopBGM ();
					SoundPlayer.Instance.PlayBGM ("BGM_" + m_CmdQue [i].iparm.ToString("D3"), true);
					m_bBGMChanged = true;
					m_nBGMNum = m_CmdQue [i].iparm;

				}
            }
			//実行が終わったら消去
            m_CmdQue.Clear();
		}

		m_bLoadBG = true;
        // Loads whichever background the first line chose, or the caller's default. LoadBGCallback
        // clears m_bLoadBG when loading finishes.
        m_uty.setBackgroundTypeAsync(m_BGtype,LoadBGCallback);
        yield return new WaitWhile(() => m_bLoadBG);
        if (m_ReadyCallback != null)
        {
            m_ReadyCallback();
        }
        if (m_BGtype == GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG)
        {
            m_uty.windowColor = m_BGColor;
        }
        // Any start bit, of either type, fades back in once the background is ready.
        if ((m_eFadeType & (ScenarioFade.E_START_TYPE_0 | ScenarioFade.E_START_TYPE_1)) != 0)
        {
            m_bEnd = true;
			m_uty.FadeIn(0.5f, StoryNext);
            yield return new WaitWhile(() => m_bEnd);
        }
		// Chooses the first left portrait. CharecterNo 3 or 0 is used directly; otherwise a
		// FairyVisible above 1 is used, and anything else falls back to 1.
		int given = 1;
        if (m_stParam[0].CharecterNo == 3)
        {
            given = 3;
        }
        else if (m_stParam[0].CharecterNo == 0)
        {
            given = 0;
        }
        else if (m_stParam[0].FairyVisible > 1)
        {
			given = m_stParam[0].FairyVisible;
        }
		var chara =  StoryTextData.GetCharecterBasicInfoByNo(given);
		// A missing character record gives image 0. m_nLeftCharaNum records the shown image so
		// StoryExec reloads only when the picture changes.
		var imageNo = (chara != null) ? chara.ImageNo : 0;
		//画像の取得が非同期なので、一旦表示したものがバラバラにならないように情報を保持
		m_bEnd = true;
		m_uty.SetLeftCharacterImage(imageNo, StoryNext, null);
		m_nLeftCharaNum = imageNo;
    	//フレームインが始まる前に画像ロードが終了しているかもしれないので、wait
		yield return new WaitWhile(() => m_bEnd);
        m_bEnd = true;
		// This fade-in runs on every path, including when the opening fade was skipped.
		m_uty.FadeIn(0.5f, StoryNext);
        yield return new WaitWhile(() => m_bEnd);

		m_uty.isActiveSkipButton = m_bEnableSkip;
		// The skip handler is hooked up only when skipping is allowed; otherwise only the button's
		// visibility is set.
		if (m_bEnableSkip)
		{
			m_uty.onClickSkipButton = onClickSkipButton;
		}
		m_uty.PlayText(null, null);
		m_uty.ShowMessageWindow(true);
		// Clears any queue left over, so StoryExec begins with an empty m_CmdQue.
		m_CmdQue.Clear();
		yield return StartCoroutine(StoryExec());
		// After a skip, onClickSkipButton has already started ScenarioFinalizeCo, so it must not
		// run a second time here.
		if (!m_bCanceled)
		{
			//終了待ち強制
			yield return StartCoroutine(ScenarioFinalizeCo());
		}
	}
	/// <summary>
	/// Shared ending for normal completion and skip. It frames out both portraits, waits
	/// frameOutTime, optionally fades to black, then waits for the caller before swapping the
	/// background to NONE.
	/// </summary>
	IEnumerator ScenarioFinalizeCo() {
		//全部の画像をフレームアウトさせる
		m_uty.FrameOutLeftCharacter();
		m_uty.FrameOutRightCharacter ();
		m_uty.isActiveSkipButton = false;
		m_uty.ShowMessageWindow (false);
		//フレームアウトが終わるまでまつ
		yield return new WaitForSeconds (m_uty.frameOutTime);
		m_uty.ActiveLeftCharacter(false);
		m_uty.ActiveRightCharacter(false);

		// BGM is touched only when a tag changed it, the caller did not set bMusicStop, and the
		// last BGM number is not 2. ExecCommand sets 0 for FADEOUT and STOP, so those still pass
		// this test.
		if (m_bBGMChanged && !m_bMusicStop && m_nBGMNum != 2) {
			SoundPlayer.Instance.FadeOutBGM (0.3f);
		}
		// Either end bit fades to black. Only E_END_TYPE_0 fades back in below, so E_END_TYPE_1
		// leaves the screen black.
		if ((m_eFadeType & (ScenarioFade.E_END_TYPE_0 | ScenarioFade.E_END_TYPE_1)) != 0)
		{
			//終了時のフェードスタート
			m_bEnd = true;
			m_uty.FadeOut(0.5f, StoryNext);
			yield return new WaitWhile(() => m_bEnd);
		}

		if (m_pFunc != null)
		{
			m_bEnd = true;
			// The caller receives a continuation with E_Finished and must invoke it. Until it
			// does, m_bEnd stays true and this coroutine waits forever, with the screen still
			// black if an end fade ran.
			m_pFunc.Invoke(ScenarioStat.E_Finished, () => m_bEnd = false);
			yield return new WaitWhile(() => m_bEnd);
		}

		m_bLoadBG = true;
        m_uty.setBackgroundTypeAsync(GUI_Novel_Properties.NOVEL_BACKGROUND.NONE, LoadBGCallback);
        yield return new WaitWhile(() => m_bLoadBG);

		// Under the same guard as the fade-out above, the scene restarts BGM_002 once the
		// background has been cleared.
		if (m_bBGMChanged && !m_bMusicStop && m_nBGMNum != 2) {
			SoundPlayer.Instance.StopBGM ();
			SoundPlayer.Instance.PlayBGM ("BGM_002", true);
		}
		if ((m_eFadeType & ScenarioFade.E_END_TYPE_0) != 0)
		{
			m_bEnd = true;
			m_uty.FadeIn(0.5f, StoryNext);
        
			yield return new WaitWhile(() => m_bEnd);
		}

		if (m_pFunc != null)
		{
			// E_End is sent with a null continuation, after the final fade, just before the panel
			// is disposed.
			m_pFunc.Invoke(ScenarioStat.E_End, null);
		}
		m_uty.Dispose();

		yield break;
	}

	/// <summary>
	/// Runs each line from m_nCnt onward. Every wait loop checks m_bCanceled so a skip stops
	/// playback within a frame.
	/// </summary>
	IEnumerator StoryExec()
	{
		m_uty.SetRightCharacterName(string.Empty);
		m_uty.SetLeftCharacterName(string.Empty);
		for (; m_nCnt < m_stParam.Length; ++m_nCnt)
		{
			string str = m_stParam[m_nCnt].Text;
            str = CheckCommand(str);
            if (m_CmdQue.Count > 0 )
            {
				// A command-only line (CharecterNo -1) hides the text and window while its tags
				// run. Lines that have a speaker keep the window shown.
				if (m_stParam[m_nCnt].CharecterNo == -1) {
					//コマンドが実行されたときは、セリフ非表示ウィンドウ非表示
					m_uty.PlayText (null, null);
					m_uty.ShowMessageWindow (false);
				}
                yield return StartCoroutine(ExecCommand());
                if (m_bCanceled) { yield break; }
            }

			// Lines with CharecterNo -1 end here after their commands, with no portrait, name or
			// text changes.
			if (m_stParam[m_nCnt].CharecterNo != -1)
			{
				// The left portrait is framed in or out only when FairyVisible switches between
				// zero and non-zero.
				if (m_bFrameInLeft != (m_stParam [m_nCnt].FairyVisible != 0)) {
					m_bFrameInLeft = m_stParam [m_nCnt].FairyVisible != 0;
					if (m_bFrameInLeft) {
						//左側表示セリフ
						var ch = StoryTextData.GetCharecterBasicInfoByNo (m_stParam [m_nCnt].FairyVisible);
						var imageNo = (ch != null) ? ch.ImageNo : 0;

						//画像の切り替えは背後でロードしておく
						if (imageNo != 0 && m_nLeftCharaNum != imageNo) {
							m_nLeftCharaNum = imageNo;
							m_bEnd = true;
							m_uty.SetLeftCharacterImage (m_nLeftCharaNum, StoryNext, null);
							while (m_bEnd) {
								if (m_bCanceled) { yield break; }
								yield return null;
							}
						}
						m_uty.FrameInLeftCharacter (StoryNext);
					} else {
						m_uty.FrameOutLeftCharacter (StoryNext);
					}
					m_bEnd = true;
					while (m_bEnd) {
						if (m_bCanceled) { yield break; }
						yield return null;
					}
				}

                // m_nLeftCharavisible holds the last CharecterVisible value. When it changes, the
                // right portrait is framed out first if it is shown, then the new image is loaded.
                if ( m_nLeftCharavisible != m_stParam[m_nCnt].CharecterVisible)
                {
                    if (m_bFrameInRight)
                    {
                        m_uty.FrameOutRightCharacter(StoryNext);
                        m_bEnd = true;
                        while (m_bEnd)
                        {
                            if (m_bCanceled) { yield break; }
                            yield return null;
                        }
                        m_bFrameInRight = false;
                    }

                    int given = m_stParam[m_nCnt].CharecterVisible;
                    var ch = StoryTextData.GetCharecterBasicInfoByNo(given);
                    var imageNo = (ch != null) ? ch.ImageNo : 0;

                    m_nLeftCharavisible = m_stParam[m_nCnt].CharecterVisible;
                    if (imageNo != 0)
                    {
                        m_bEnd = true;
                        m_uty.SetRightCharacterImage(imageNo, StoryNext, null);
                        while (m_bEnd)
                        {
                            if (m_bCanceled) { yield break; }
                            yield return null;
                        }
                    }

                }
                // Shows or hides the right portrait when CharecterVisible switches between zero
                // and non-zero. For example, a value going from 0 to 5 frames it in, and 5 to 0
                // frames it out.
                if (m_bFrameInRight != (m_stParam[m_nCnt].CharecterVisible != 0))
                {
                    //右側、顔出す出さない
                    m_bFrameInRight = m_stParam[m_nCnt].CharecterVisible != 0;
                    if (m_bFrameInRight)
                    {
                        if (m_bCanceled) { yield break; }
                        m_uty.FrameInRightCharacter(StoryNext);
                    }
                    else
                    {
                        m_uty.FrameOutRightCharacter(StoryNext);
                    }
                    m_bEnd = true;
                    while (m_bEnd)
                    {
                        if (m_bCanceled) { yield break; }
                        yield return null;
                    }
                }
                // The name plate changes only when the speaker changes. CharecterNumber starts at
                // -1, so the first spoken line always sets it.
                if (CharecterNumber != m_stParam[m_nCnt].CharecterNo)
                {
                    CharecterNumber = m_stParam[m_nCnt].CharecterNo;
					// Speakers 0, 1 and 3, or the one matching FairyVisible, are shown as the left
					// character with the line's own name. Any other speaker takes its name from
					// the character table and is shown on the right.
					if (m_stParam[m_nCnt].FairyVisible == CharecterNumber ||
					    CharecterNumber == 1 || CharecterNumber == 3 || CharecterNumber == 0) {
						m_uty.SetLeftCharacterName (m_stParam[m_nCnt].CharecterName);
						m_uty.ActiveRightCharacter (false);
						m_uty.ActiveLeftCharacter (true);
					} else {
						var ch = StoryTextData.GetCharecterBasicInfoByNo (CharecterNumber);
						// This lookup is not checked for null, unlike the other
						// GetCharecterBasicInfoByNo calls.
						m_uty.SetRightCharacterName (ch.CharecterName);
						m_uty.ActiveRightCharacter (true);
						m_uty.ActiveLeftCharacter (false);
					}

					m_uty.SwitchCharacterDepth ();
                }
				// Text made up only of newlines counts as empty. The window is then hidden and
				// playback moves on without waiting for input.
				if(str.Replace("\n",string.Empty).Length > 0)
				{
					m_uty.PlayText(str, StoryNext);
					m_uty.ShowMessageWindow(true);
					m_bEnd = true;
					while (m_bEnd)
					{
						if (m_bCanceled) { yield break; }
						yield return null;
					}
				}
				else{
					m_uty.PlayText(null, null);
					m_uty.ShowMessageWindow(false);
				}
            }
        }
	}
	// ストーリー再生
	private void StoryNext()
	{
		// Completion callback for text, fades, portrait loads and frame moves. It releases the
		// m_bEnd wait and sends E_Next to the caller each time, not only after dialogue lines.
		m_bEnd = false;
		if (m_pFunc != null)
		{
			m_pFunc.Invoke(ScenarioStat.E_Next, null);
		}
	}
    private void CmdNext()
    {
        // Completion callback for fade commands, kept separate from m_bEnd so a command fade
        // cannot release a text or portrait wait.
        m_bCmdExec = false;
    }

	/// <summary>
	/// Sets m_bCanceled so the StoryExec and ExecCommand loops stop, then runs the ending directly.
	/// The caller sees E_Skipped before E_Finished and E_End.
	/// </summary>
	private void onClickSkipButton()
	{
		//ストーリー途中で強制終了
		m_bCanceled = true;
		if (m_pFunc != null)
		{
			m_pFunc.Invoke(ScenarioStat.E_Skipped, null);
		}
		m_uty.isActiveSkipButton = false;
		StartCoroutine (ScenarioFinalizeCo());

	}

    /// <summary>
    /// Removes every recognised tag from the string, queues the resulting commands, and returns
    /// what remains. For example, "[WAIT=1.5]Hello" queues WAIT with 1.5 and returns "Hello".
    /// </summary>
    string CheckCommand(string str)
    {
        //なんかコマンドがまだがあれば繰り返し調査
        while (true)
        {
            //コマンドの得ている可能性のある文字のそれぞれ起点となる文字index
            int nCommandIndex = -1;
            int bb = -1;
            int aa = -1;
            // Only the first '[' is checked. If no tag name matches at that position, the loop
            // ends and any later tags remain in the text.
            int nStartIndex = str.IndexOf("[");
            if (nStartIndex != -1)
            {
                for (int i = 0; i < m_szCheckCommand.Length; ++i)
                {
                    //コマンドの起点開始インデックスとコマンドの文字開始インデックスが一緒。
                    bb = str.IndexOf(m_szCheckCommand[i]);
                    // aa is the first ']' in the whole string. A tag is accepted only if some ']'
                    // exists.
                    aa = str.IndexOf("]");
                    if (bb == nStartIndex && aa != -1)
                    {
                        nCommandIndex = i;
                        break;
                    }
                }
            }
            if (nCommandIndex != -1)
            {
                ScenarioCommand sc = new ScenarioCommand();
                sc.command = (ScenarioCmdNum)nCommandIndex;
                switch (sc.command)
                {
                case ScenarioCmdNum.E_FADEIN:
                        sc.fparm = getfparam(bb, aa, str);
                        str = str.Remove(bb, aa - bb + 1);
                        m_CmdQue.Add(sc);
                        break;
				case ScenarioCmdNum.E_FADEOUT:
						sc.fparm = getfparam(bb, aa, str);
						str = str.Remove (bb, aa - bb + 1);
						m_CmdQue.Add (sc);
						break;
                    case ScenarioCmdNum.E_NAME:
                        //プレイヤー名を出す
						var name = GameDataHolder.Instance.GameName;
                        str = str.Remove(bb, aa - bb + 1);
                        str = str.Insert(bb,name);
                        break;
                    case ScenarioCmdNum.E_BG:
                        sc.iparm = getiparam(bb, aa, str);
                        str = str.Remove(bb, aa - bb + 1);
                        m_CmdQue.Add(sc);
                        break;
                    case ScenarioCmdNum.E_BGCOLOR:
                        sc.colparm = getcolparam(bb, aa, str);
                        str = str.Remove(bb, aa - bb + 1);
                        m_CmdQue.Add(sc);
                        break;
                    case ScenarioCmdNum.E_WAIT:
                        sc.fparm = getfparam(bb, aa, str);
                        str = str.Remove(bb, aa - bb + 1);
                        m_CmdQue.Add(sc);
                        break;
                    case ScenarioCmdNum.E_SE:
				        sc.iparm = getiparam(bb, aa, str);
				        str = str.Remove(bb, aa - bb + 1);
                        m_CmdQue.Add(sc);
                        break;
                    case ScenarioCmdNum.E_BGM:
					    string type = getsparam(bb, aa, str);
					    // FADEOUT and STOP are stored as -1 and -2. Any other value must parse as
					    // an integer, or int.Parse throws.
					    if (type == "FADEOUT") {
						sc.iparm = -1;
					} else if (type == "STOP") {
						sc.iparm = -2;
					} else {
						sc.iparm = int.Parse (type);
					}
					str = str.Remove(bb, aa - bb + 1);
                        m_CmdQue.Add(sc);
                        break;
                }
            }
            else
            {
                //コマンドのケツがない、またはコマンドがない
                break;
            }
        }
        return str;
    }

    private float getfparam(int bb, int aa, string str)
    {
        // The value is the text between the first '=' in the whole string and aa. In "[WAIT=1.5]",
        // eq is 5 and aa is 9, so Substring(6, 3) gives "1.5".
        int eq = str.IndexOf("=");
        if(eq != -1 && aa != -1)
        {
            string fstr = str.Substring(eq + 1, aa - eq - 1);
            return float.Parse(fstr);
        }
        else
        {
            return 0.0f;
        }
    }

    private int getiparam(int bb, int aa, string str)
    {
        // Uses the same slicing as getfparam. A tag without '=' yields 0.
        int eq = str.IndexOf("=");
        if (eq != -1 && aa != -1)
        {
            string istr = str.Substring(eq + 1, aa - eq - 1);
            return int.Parse(istr);
        }
        else
        {
            return 0;
        }
    }

    private string getsparam(int bb, int aa, string str)
    {
        // Returns the raw text between '=' and ']' without parsing it. CheckCommand compares it
        // with FADEOUT and STOP.
        int eq = str.IndexOf("=");
        if (eq != -1 && aa != -1)
        {
            return str.Substring(eq + 1, aa - eq - 1);
        }
        else
        {
            return string.Empty;
        }
    }
	 
    private Color getcolparam(int bb, int aa, string str)
    {
        Color col;
        col = new Color();
        int eq = str.IndexOf("=");
        if (eq != -1 && aa != -1)
        {
            string[] strarray;
            // Drops one character after '=' and one before ']'. In "[BGCOLOR=(1+0.5+0)]" this
            // leaves "1+0.5+0", which splits on '+' into r=1, g=0.5, b=0 with alpha 1.
            string rgbstr = str.Substring(eq + 2, aa - eq - 3);
            strarray = rgbstr.Split('+');
            col = new Color(float.Parse(strarray[0]), float.Parse(strarray[1]), float.Parse(strarray[2]));

        }
        return col;
    }

    /// <summary>
    /// Runs queued commands in order, always reading the front item and removing it afterwards. BG
    /// and WAIT waits do not check for a skip, but fades do.
    /// </summary>
    IEnumerator ExecCommand()
    {
        while (m_CmdQue.Count > 0)
        {
            switch (m_CmdQue[0].command)
            {
                case ScenarioCmdNum.E_BG:
				m_bLoadBG = true;
				m_uty.setBackgroundTypeAsync(getbgtype(m_CmdQue[0].iparm), LoadBGCallback);
                yield return new WaitWhile(() => m_bLoadBG);
                break;
                case ScenarioCmdNum.E_BGCOLOR:
				m_bLoadBG = true;
				m_uty.setBackgroundTypeAsync (GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG, LoadBGCallback);
                    // The colour is assigned right after the COLOR_BG load starts, before that
                    // load reports completion.
                    m_uty.windowColor = m_CmdQue[0].colparm;
                    yield return new WaitWhile(() => m_bLoadBG);
                break;
                case ScenarioCmdNum.E_FADEIN:
				m_bCmdExec = true;
				m_uty.FadeIn (m_CmdQue [0].fparm, CmdNext);
				while (m_bCmdExec) {
					if (m_bCanceled) { yield break; }
					yield return null;
				}
				break;
                case ScenarioCmdNum.E_FADEOUT:
				m_bCmdExec = true;
				m_uty.FadeOut (m_CmdQue [0].fparm, CmdNext);
				while (m_bCmdExec) {
					if (m_bCanceled) { yield break; }
					yield return null;
				}
				break;
                case ScenarioCmdNum.E_NAME:
                //ここは何も処理が要らない
                break;
                case ScenarioCmdNum.E_SE:
                //なるはやで次に行くのでまたなくてもいいかな
                SoundPlayer.Instance.PlaySE_UI(m_CmdQue[0].iparm);
                break;
				case ScenarioCmdNum.E_WAIT:
				yield return new WaitForSeconds (m_CmdQue [0].fparm);
				break;
				case ScenarioCmdNum.E_BGM:
				m_bBGMChanged = true;
				if (m_CmdQue [0].iparm == -1) {
					SoundPlayer.Instance.FadeOutBGM (0.5f);
					// Recording 0 after a fade or stop lets ScenarioFinalizeCo restart BGM_002 at
					// the end.
					m_nBGMNum = 0;
				} else if (m_CmdQue [0].iparm == -2) {
					SoundPlayer.Instance.StopBGM ();
					m_nBGMNum = 0;
				} else {
					SoundPlayer.Instance.StopBGM ();
					// Numbers are zero-padded to three digits, for example 7 becomes "BGM_007".
					SoundPlayer.Instance.PlayBGM ("BGM_" + m_CmdQue [0].iparm.ToString ("D3"), true);
					m_nBGMNum = m_CmdQue [0].iparm;
				}
                break;
            }
            m_CmdQue.RemoveAt(0);
        }
    }
	GUI_Novel_Properties.NOVEL_BACKGROUND getbgtype(int getcommand)
    {
        // Numbers 1 to 6 are picture backgrounds. Any other number, including 0, gives the plain
        // colour background.
        switch (getcommand)
        {
            case 1://マップ背景
				{
				return GUI_Novel_Properties.NOVEL_BACKGROUND.WORLD_MAP;
				}
            case 2://穴背景
			{
				return GUI_Novel_Properties.NOVEL_BACKGROUND.GACHA_HOLE;
			}
            case 3://海背景(共通)
			{
				return GUI_Novel_Properties.NOVEL_BACKGROUND.GACHA_FISH_FRIEND;
			}
            case 4://海背景(イベント)
			{
				return GUI_Novel_Properties.NOVEL_BACKGROUND.GACHA_FISH_EVENT;
			}
            case 5://崩壊マップ背景
			{
				return GUI_Novel_Properties.NOVEL_BACKGROUND.COLLAPS_WORLD_MAP;
			}
            case 6://崩壊穴背景
			{
				return GUI_Novel_Properties.NOVEL_BACKGROUND.COLLAPS_GACHA_HOLE;
			}
            default:
			{
				return GUI_Novel_Properties.NOVEL_BACKGROUND.COLOR_BG;
			}
        }
    }

    /// <summary>
    /// Shared completion callback for every setBackgroundTypeAsync call. It clears m_bLoadBG so the
    /// waiting coroutine can continue.
    /// </summary>
    void LoadBGCallback()
    {
        m_bLoadBG = false;
    }

    //-----------非公開メンバ----------------
	bool m_bEnd;
	/// <summary>
	/// Starts at -1 so the first left image never counts as already shown.
	/// </summary>
	int m_nLeftCharaNum = -1;

	System.Action m_ReadyCallback;

    /// <summary>
    /// Commands parsed from the current line. CheckCommand appends to it, and ExecCommand or Start
    /// empty it.
    /// </summary>
    List<ScenarioCommand> m_CmdQue = new List<ScenarioCommand>();
    /// <summary>
    /// Order must match ScenarioCmdNum. Longer tags that share a prefix with "[BG" must stay in
    /// front of it.
    /// </summary>
    static string[] m_szCheckCommand = { "[FADEIN"      ,
                                  "[FADEOUT"     ,
                                  "[NAME"        ,                                  
                                  "[BGM"         ,
                                  "[BGCOLOR"     ,
                                  "[BG"          ,
                                  "[WAIT"        ,
									"[SE",
    };
    //スタートフェードをするか
    ScenarioFade m_eFadeType;
    //背景タイプ
    GUI_Novel_Properties.NOVEL_BACKGROUND m_BGtype;
    //背景の色
    Color m_BGColor;
    bool m_bEnableSkip = true;
    /// <summary>
    /// True while an ExecCommand fade is running. CmdNext clears it.
    /// </summary>
    bool m_bCmdExec;
    bool m_bLoadBG;
    /// <summary>
    /// Set by the skip button and never reset, so every later wait loop exits.
    /// </summary>
    bool m_bCanceled;
    bool m_bMusicStop;
    bool m_bBGMChanged;
	/// <summary>
	/// Starts at 2 so the end-of-scene BGM handling is skipped unless a tag picks a different
	/// number.
	/// </summary>
	int m_nBGMNum = 2;

    /// <summary>
    /// Despite its name, this tracks the last CharecterVisible value, which drives the right
    /// portrait.
    /// </summary>
    int m_nLeftCharavisible;
    bool m_bFrameInRight;
    bool m_bFrameInLeft;

	int CharecterNumber = -1;

	/// <summary>
	/// Index of the line being played. Start may advance it to 1, and StoryExec increments it.
	/// </summary>
	int m_nCnt;
	StoryTextData.TextParam[] m_stParam;
	GUI_Novel_Properties m_uty;
	System.Action<ScenarioStat, System.Action> m_pFunc;
}
