/*
 * A text balloon whose label resizes to fit its text, with the effect, balloon and label drawn at
 * increasing depths.
 */
using UnityEngine;

/// <summary>
/// 出品リクルートバルーン
/// </summary>
public	class	GUI_TownB_BalloonText	: GUI_TownB_Balloon
{
	[SerializeField]
	UISprite				m_EffectSprite;			// エフェクト.
	[SerializeField]
	UISprite				m_BalloonSprite;		// バルーン.
	[SerializeField]
	UILabel					m_TextLabel;			// テキストラベル.
	
	#region accessor
	public string			Text
	{
		set {
			m_TextLabel.text = value;
			m_TextLabel.AssumeNaturalSize();
		}
	}
	#endregion
	
	#region TownB_Balloon member
	public int SetDepth(int _depthCount) {
		// Assigns three consecutive depths and returns the next free one, e.g. 3 gives 3, 4, 5 and
		// returns 6.
		m_EffectSprite.depth	= _depthCount++;
		m_BalloonSprite.depth	= _depthCount++;
		m_TextLabel.depth		= _depthCount++;
		return _depthCount;
	}
	#endregion
}
