/*
 * Downloads the two troop icon asset bundles through WWW and loads each one's main texture, alpha
 * texture and UV text into NGUI atlases. The file names come from the shared troop icon path plus
 * a two-digit index, so index 0 gives "TroopsIcon_00.unity3d". Each coroutine starts its requests,
 * yields until they finish, then handles every file. A failed file is logged and skipped, and the
 * completion callback still runs. The class is a lazily created singleton reached through
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_AssetBundle {
	private static GUI_AssetBundle _instance;
	private GUI_AssetBundle() { }
	public static GUI_AssetBundle instance {
		get {
			if( _instance == null ){
				_instance = new GUI_AssetBundle();
			}
			return _instance;
		}
	}
	
	[System.Obsolete("Don't Use")]
	public IEnumerator UpdateTroopsIconAtlas(UIAtlas atlas, System.Action onUpdateComplete, System.Action<string> onError, bool clickable = false) {
		string path = SharePathManager.Instance.GetTroopsIconPath();
		// Two files, indices 0 and 1, named through the D2 format as _00 and _01.
		int TroopsIconFileCount = 2;
		WWW[] wwws = new WWW[ TroopsIconFileCount ];
		// All requests are created before the first yield, so both downloads run at once, and the
		// loop below waits on each in turn.
		for( int i=0; i<TroopsIconFileCount; i++ ){
			string fileName = string.Format("{0}TroopsIcon_{1:D2}.unity3d", path, i);
			wwws[i] = new WWW(fileName);
		}
		
		for (int i=0; i<TroopsIconFileCount; i ++) {
			yield return wwws[i];
		}
		
		for (int i=0; i<TroopsIconFileCount; i ++) {
			WWW www = wwws[i];
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.LogError(www.error);
				www.Dispose();
			} else {
				// Every successful file writes into the same atlas, so when both load, the second
				// one's textures and sprite data are what the atlas ends up with.
				AssetBundle bundle = wwws[i].assetBundle;
				Texture2D main = (Texture2D)bundle.Load("TroopsIconMain", typeof(Texture2D));
				Texture2D alpha = (Texture2D)bundle.Load("TroopsIconAlpha", typeof(Texture2D));
				TextAsset textAsset = (TextAsset)bundle.Load("TroopsIconUV", typeof(TextAsset));
				
				UIAtlas selectedAtlas = atlas;
				Material material = selectedAtlas.spriteMaterial;
				material.SetTexture("_MainTex", main);
				material.SetTexture("_AlphaTex", alpha);
				
				// The sprite list is replaced from the UV text first, so the padding loop that
				// follows applies to the sprites just loaded.
				NGUIJson.LoadSpriteData(selectedAtlas, textAsset);
				// 加入点击范围
				foreach (UISpriteData sprite in selectedAtlas.spriteList) {
					sprite.paddingLeft = 10;
					sprite.paddingRight = 10;
					sprite.paddingBottom = 10;
					sprite.paddingTop = 10;
				}
				selectedAtlas.MarkAsChanged();
				// Unload(false) frees the bundle but keeps the textures and text asset already
				// loaded, which the atlas material still uses.
				bundle.Unload(false);
				www.Dispose();
			}
		}
		
		// Runs once after all files are handled, to drop assets nothing references any more,
		// before the callback is raised.
		Resources.UnloadUnusedAssets();
		onUpdateComplete();
	}

	/// <summary>
	/// File i is written into atlas[i], so atlas must hold at least two entries. A file that fails
	/// is skipped by the continue below, and its atlas is left unchanged.
	/// </summary>
	public IEnumerator LoadTroopsIconSet(UIAtlas[] atlas, System.Action onUpdateComplete)
	{
		string path = SharePathManager.Instance.GetTroopsIconPath();
		int TroopsIconFileCount = 2;
		WWW[] wwws = new WWW[ TroopsIconFileCount ];
		for (int i=0; i<TroopsIconFileCount; i++) {
			string fileName = string.Format("{0}TroopsIcon_{1:D2}.unity3d", path, i);
			wwws[i] = new WWW (fileName);
		}
		
		for (int i=0; i<TroopsIconFileCount; i ++) {
			yield return wwws[i];
		}
		
		for (int i=0; i<TroopsIconFileCount; i ++) {
			WWW www = wwws[i];
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.LogError(www.error);
				www.Dispose();
				continue ;
			}
			
			AssetBundle bundle = wwws[i].assetBundle;
			Texture2D main = (Texture2D)bundle.Load("TroopsIconMain", typeof(Texture2D));
			Texture2D alpha = (Texture2D)bundle.Load("TroopsIconAlpha", typeof(Texture2D));
			TextAsset textAsset = (TextAsset)bundle.Load("TroopsIconUV", typeof(TextAsset));

			UIAtlas selectedAtlas = atlas[i];
			Material material = selectedAtlas.spriteMaterial;
			material.SetTexture("_MainTex", main);
			material.SetTexture("_AlphaTex", alpha);
			
			NGUIJson.LoadSpriteData(selectedAtlas, textAsset);
			// 加入点击范围
			foreach (UISpriteData sprite in selectedAtlas.spriteList) {
				sprite.paddingLeft = 10;
				sprite.paddingRight = 10;
				sprite.paddingBottom = 10;
				sprite.paddingTop = 10;
			}
			selectedAtlas.MarkAsChanged();
			bundle.Unload(false);
			www.Dispose();
		}
		
		Resources.UnloadUnusedAssets();
		onUpdateComplete();
	}

	[System.Obsolete("Use TroopsImageLoader.loadImage instead.")]
	public IEnumerator GetTroopsImg(int indexOfAtlas, System.Action<Texture2D, Texture2D> onUpdateComplete, System.Action<string> onError){
		string path = SharePathManager.Instance.GetTroopsIconPath();
		
		int fileIndex = indexOfAtlas;
		string fn = string.Format("{0}TroopsIcon_{1:D2}.unity3d", path, fileIndex);
		WWW www = new WWW(fn);

		yield return www;
		if( !string.IsNullOrEmpty(www.error) ){
			if( onError != null ) {
				onError( www.error );
			}
		}else if(onUpdateComplete != null ){
			AssetBundle bundle = www.assetBundle;
			Texture2D main = (Texture2D)bundle.Load("TroopsIconMain", typeof(Texture2D));
			Texture2D alpha = (Texture2D)bundle.Load("TroopsIconAlpha", typeof(Texture2D));
			
			onUpdateComplete( main, alpha );
			bundle.Unload(false);
		}
		www.Dispose();
	}
}
