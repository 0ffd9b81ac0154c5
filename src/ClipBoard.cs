/*
 * Copies a string to the Android system clipboard as plain text labelled "simple text", running
 * the clipboard calls on the current Unity activity's UI thread.
 */
using UnityEngine;

public class ClipBoard {
	public static void Copy(string str)
	{
		string s = str;
		AndroidJavaClass jclass=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity=jclass.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Copy returns before the clipboard is set, because the work only runs when the UI thread
		// picks it up.
		activity.Call ("runOnUiThread",new AndroidJavaRunnable(()=>{
			AndroidJavaObject clipboard = activity.Call<AndroidJavaObject>("getSystemService","clipboard");
			AndroidJavaClass clipdata = new AndroidJavaClass("android.content.ClipData");
			AndroidJavaObject newclip =clipdata.CallStatic<AndroidJavaObject>("newPlainText","simple text",s);
			clipboard.Call("setPrimaryClip",newclip);
		}));
	}
}
