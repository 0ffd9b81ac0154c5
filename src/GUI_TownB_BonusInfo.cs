/*
 * A bar that shows a timed bonus with a title and the remaining time. It scales its contents to
 * the screen width once at Start, and show and hide toggle the base sprite's object.
 */
using UnityEngine;

/// <summary>
/// 酒場出品仕事場とかの何らかの効果でボーナスがかかっている場合表示さるやつ
/// </summary>

public class GUI_TownB_BonusInfo : MonoBehaviour {
	[SerializeField] UIRoot	m_UIRoot;
	[SerializeField] GUI_UIRootScale m_UIRootScale;
	[SerializeField] Transform m_ContentsRoot;
	// 無理やりデザイン的にこうしちゃった	
	[SerializeField] UISprite m_BaseSprite;
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_DescriptionLabel;
	GameObject	m_Base;

	void Awake()
	{
		m_Base = m_BaseSprite.gameObject; 
	}

	void Start()
	{
		FitScreenWidth();
	}
	
	void FitScreenWidth()

	{
		// Without a scale reference the contents keep their scale.
		if(m_UIRootScale == null) return;
		// Screen width times the root's scale factor, minus a 30-unit margin, divided by the
		// reference width, e.g. (1080 × 1 - 30) / 640 ≈ 1.64.
		var   ratio	= ((float)Screen.width * m_UIRoot.ScaleFactor - 30.0f) / (float)m_UIRootScale.manualWidth ;
		m_ContentsRoot.localScale		= new Vector3(ratio, ratio, 1.0f);
	}
	#region public method
	public void show(string title, System.TimeSpan remainTime){
		m_Base.SetActive(true);
		m_TitleLabel.text = title;
		// Shows minutes and seconds as two digits each; hours are dropped.
		m_DescriptionLabel.text = string.Format("残り時間 {0:D2}:{1:D2}", remainTime.Minutes, remainTime.Seconds);
	}
	public void showProductionGradeRate(float rate, System.TimeSpan remainTime){
		show(string.Format("生産成功率 {0}倍", rate), remainTime);
	}
	public void showCutPlantTime(int rate, System.TimeSpan remainTime){
		show(string.Format("錬成時間 - {0}%", rate), remainTime);
	}

	public void hide(){
		m_Base.SetActive(false);
	}
	#endregion
}
