/*
 * Sets each camera on this object or its children to orthographic size 23.11111 x height/width; a
 * 1080 x 1920 portrait screen gives about 41.1.
 */
using UnityEngine;

/// <summary>
/// 端末の解像度に応じた表示サイズ設定
/// </summary>
public class CameraAutoSize : MonoBehaviour {
	
	void Awake () {

		// 画面の縦横比に合わせて正射影サイズを決める

		float calcSize = 23.11111f * ((float)Screen.height / (float)Screen.width);

		Camera[] camList = transform.GetComponentsInChildren<Camera>();

		foreach(Camera cam in camList){
			cam.orthographicSize = calcSize;
		}

		return;
	}

}
