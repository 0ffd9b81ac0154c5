/*
 * Singleton that stores text for the town window along with a callback. PlayText saves both, and
 * HasText reports whether any non-empty text is stored.
 */
using System;

//----------------------------------------
//! ---- 町中で使用するテキスト用ウィンドウ ----
//----------------------------------------
public class CityTextWindow : SingletonMonoBehaviour<CityTextWindow>
{
	string mText;							//!< 表示するテキスト
    Action mCallback;      //!< コールバック

    //----------------------------------------
    //! ---- テキスト確認 ----
    //----------------------------------------
    public bool HasText
    {
        get { return !string.IsNullOrEmpty(mText); }
    }

    //----------------------------------------
    //! ---- テキスト再生 ----
    //----------------------------------------
    public void PlayText(string text = "", Action callback = null)
	{
		// Null or empty input clears the text so HasText returns false. mCallback is left
		// unchanged on this path.
		if ( string.IsNullOrEmpty(text) )
        {
			mText = string.Empty;
            return;
        }
		mText = text;
		mCallback = callback;
	}
}
