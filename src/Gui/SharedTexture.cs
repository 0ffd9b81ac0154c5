/*
 * Caches background textures by key. It answers from the cache or downloads through WWW from the
 * path SharePathManager gives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Gui
{
	/// <summary>
	/// 画像とかをわやわやする奴@
	/// </summary>
	public class SharedTexture : SingletonBase<SharedTexture>
	{
		#region INSTANCE VARIABLES

		Dictionary<string, Texture2D> _bgCache = new Dictionary<string, Texture2D> ();

		#endregion

		#region INSTANCE METHODS

		public void getBgTextureAsync (string imageChkCode, System.Action<Texture2D> callback)
		{
			Texture2D tex = null;

			//もしすでにキャッシュされているなら、コールバック経由で返す
			if (_bgCache.TryGetValue (imageChkCode, out tex) && tex != null) {
				// A cache hit calls back synchronously, before getBgTextureAsync returns.
				callback (tex);
				return;
			}

			string path = SharePathManager.Instance.GetBgPath (imageChkCode);
			StartCoroutine (loadTexture (imageChkCode, path, callback));
		}

		//解放処理
		public void release ()
		{
			_bgCache.Clear ();
			Resources.UnloadUnusedAssets ();
		}

		#endregion

		#region COROUTINES

		IEnumerator loadTexture (string key, string path, System.Action<Texture2D> callback)
		{
			using (WWW w = new WWW (path)) {
			
				yield return w;
				//読み込みが完了したら呼び出し
				Texture2D tcs = w.texture;
				//通信エラーなど起きたらアウト
				if (w.error != null) {
					// On error the callback is never called.
					Debug.LogError (w.error +  path);
				} else {

					//本当に戻すべき相手が居るのか
					if (!gameObject.activeSelf || !enabled) {
						// If the component or its object is disabled when the download ends, the
						// texture is neither cached nor passed on.
						yield break;
					}

					//キャッシュへいれておく
					if (_bgCache.ContainsKey (key) == false) {
						// A request that finishes second for the same key keeps the first texture
						// in the cache but still receives its own.
						_bgCache [key] = tcs;
					}

					callback (tcs);
				}
			}
		}
		#endregion
	}
}
