/*
 * Returns true when any character of the input does not appear in the allowed-letters text asset,
 * which is loaded and unloaded on every call; an empty input returns false.
 */
using UnityEngine;

public static class LetterCheck {
	public static bool IsNG(string str) {
		string availableLetters = null;
		TextAsset at = TelretiaAssetBundle.Load( "Information/AvailableLetters", "Information", false ) as TextAsset;
		availableLetters = at.text;
		Resources.UnloadAsset( at );
		
		for( int i = 0 ; i < str.Length ; i++ ) {
			if( availableLetters.IndexOf( str.Substring( i, 1 ) ) == -1 ) {
				availableLetters = null;
				return true;
			}
		}
		availableLetters = null;
		return false;
	}
}
