using UnityEngine;

//==============================
// 出撃ゲージ分割表示スクリプト
//==============================
public class GUI_BattleB_SortieSplit : MonoBehaviour
{
	//==============================
	// パラメーター
	//==============================
	#region -- パラメーター --
	[SerializeField]
	private Transform[] m_splitTransforms;
	[SerializeField]
	private GameObject[] m_splitObjects;
	[SerializeField]
	private UISprite m_side;

	#endregion パラメーター

	//==============================
	// 関数
	//==============================
	#region -- 関数 --

	public void SetSplit( float splitValue )
	{
		// Places divider marks every splitValue of the side width. Example: width 200 and
		// splitValue 0.3 put marks at 60, 120 and 180, and the next mark would pass 200, so the
		// rest are hidden (a mark landing exactly on the end, as with 0.25, is still shown).
		int sideWidth = m_side.width;
		float plusValue = sideWidth * splitValue;

		float setPosPlusValue = plusValue;

		// 分割いらない
		bool isNotSplit = splitValue <= 0 || setPosPlusValue > sideWidth;

		for( int i = 0 ; i < m_splitTransforms.Length ; i++ )
		{
			Transform splitTrans = m_splitTransforms[ i ];

			GameObject splitObj = m_splitObjects[i];
			splitObj.SetActive( !isNotSplit );

			if( isNotSplit )
			{
				continue;
			}

			setPosPlusValue = plusValue * ( i + 1 );

			splitTrans.localPosition = Vector3.right * setPosPlusValue;

			// Once the next position would overrun the width, every later divider is hidden on the
			// following iterations. m_splitObjects must be at least as long as m_splitTransforms.
			isNotSplit = setPosPlusValue + plusValue > sideWidth;
		}
	}


	#endregion 関数
}
