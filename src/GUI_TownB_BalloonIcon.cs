/*
 * A balloon that shows one of four icon sprites chosen by type, plus an optional countdown label.
 * Setting IconType hides the sprite shown before and shows the new one. SetDepth stacks the effect
 * below the icons, and SetTimeSpan shows the label, which OnDisable hides again.
 */
using UnityEngine;

/// <summary>
/// 出品リクルートバルーン
/// </summary>
public	class	GUI_TownB_BalloonIcon	: GUI_TownB_Balloon
{
	[SerializeField] UISprite				m_EffectSprite;			// エフェクト.
	[SerializeField] UISprite				m_BalloonIconExclamation;
	[SerializeField] UISprite				m_BalloonIconCracker;
	[SerializeField] UISprite				m_BalloonIconJewel;
	[SerializeField] UISprite				m_BalloonIconFree;
	[SerializeField] UILabel				m_TimeSpanLabel;
	
	[SerializeField] UISprite				m_CurrentBalloonSprite;
	
	public Share.BALLOON_ICON_TYPE	IconType {
		set{
			// A type outside the four cases keeps the previous sprite, so that sprite is shown
			// again below.
			if(m_CurrentBalloonSprite != null) m_CurrentBalloonSprite.gameObject.SetActive(false);
			switch (value) {
			case Share.BALLOON_ICON_TYPE.EXCLAMATION:
				m_CurrentBalloonSprite = m_BalloonIconExclamation;
				break;
			case Share.BALLOON_ICON_TYPE.CRACKER:
				m_CurrentBalloonSprite = m_BalloonIconCracker;
				break;
			case Share.BALLOON_ICON_TYPE.JEWEL:
				m_CurrentBalloonSprite = m_BalloonIconJewel;
				break;
			case Share.BALLOON_ICON_TYPE.TREASURE_BOX:
				m_CurrentBalloonSprite = m_BalloonIconFree;
				break;
			}
			
			if(m_CurrentBalloonSprite != null) m_CurrentBalloonSprite.gameObject.SetActive(true);
			
		}
	}
	
	protected override void OnDisable(){
		m_TimeSpanLabel.gameObject.SetActive(false); 
	}

	#region TownB_Balloon member
	/// <summary>
	/// The effect takes the given depth and all four icons take the next one; returns the next free
	/// depth, e.g. 5 gives effect 5, icons 6, and returns 7.
	/// </summary>
	public int SetDepth(int _depthCount) {
		m_EffectSprite.depth= _depthCount++;
		m_BalloonIconExclamation.depth = _depthCount;
		m_BalloonIconCracker.depth = _depthCount;
		m_BalloonIconJewel.depth = _depthCount;
		m_BalloonIconFree.depth = _depthCount;
		return _depthCount = _depthCount + 1;
	}
	public void SetTimeSpan(System.TimeSpan _ts) { 
		m_TimeSpanLabel.gameObject.SetActive(true);
		// Only minutes and seconds are shown, so hours are dropped, e.g. 1:02:05 shows 2:05.
		m_TimeSpanLabel.text = string.Format("あと {0}:{1:d2}", _ts.Minutes, _ts.Seconds);
	}
	#endregion
}
