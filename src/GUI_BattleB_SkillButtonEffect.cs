/*
 * Spins the assigned transform around the z axis each frame, with the angle driven by the time
 * since the level loaded.
 */
using UnityEngine;

//==============================
// スキルボタンエフェクト回転スクリプト
//==============================
public class GUI_BattleB_SkillButtonEffect : MonoBehaviour {

	//==============================
	// パラメーター
	//==============================
	#region -- パラメーター --
	[SerializeField]
	private Transform m_transform;
	#endregion パラメーター

	//==============================
	// 関数
	//==============================
	#region -- 関数 --

	//　毎f更新
	private void Update()
	{
		// The angle is -(t mod 360) * 800 degrees, which is 800 degrees per second. When t wraps
		// at 360 s the jump is 288000 degrees, exactly 800 turns, so there is no visible skip.
		m_transform.localEulerAngles = Vector3.back * (Time.timeSinceLevelLoad % 360 ) * 800;
	}

	//　エディタ上でのパラメーター変更時
	private void OnValidate()
	{
		if( m_transform == null )
		{
			m_transform = transform;
		}
	}
	#endregion 関数
}
