/*
 * Drives the town header. It scales the header to the screen width once on Start and shows the
 * rank and population tap views while their buttons are held. Pressing refreshes a view's text
 * before showing it, and releasing hides it. UpdateTapViewInfo refreshes only the views currently
 * shown.
 */
using UnityEngine;


using Share;

// 領主ランク
public class GUI_TownB_Header : MonoBehaviour
{
	// サイズ調整用インスタンス
	[SerializeField]
	private UIRoot m_Root;
	[SerializeField]
	private GUI_UIRootScale m_RootScale;
	[SerializeField]
	private Transform m_SizeTarget;

	[SerializeField]
	private UISprite m_RankBackground;
	[SerializeField]
	private UISprite m_PopulationBalloon;
	[SerializeField]
	private UISprite m_HistoryIcon;
	[SerializeField]
	private UISprite m_NewHistory;
	
	// 領主ランクのタップビュー
	[SerializeField]
	private GameObject m_RankTapView;
	[SerializeField]
	private GameObject m_PopulationTapView;
	
	[SerializeField]
	private UILabel m_RankInfo;
	[SerializeField]
	private UILabel m_PopulationInfo;
	[SerializeField]
	private UILabel m_HistoryLabel;

	public UISprite RankBackground
	{
		get { return m_RankBackground; }
	}
	
	public UISprite PopulationBalloon
	{
		get { return m_PopulationBalloon; }
	}
	public UISprite HistoryIcon
	{
		get { return m_HistoryIcon; }
	}
	
	public UISprite NewHistory
	{
		get { return m_NewHistory; }
	}
	
	
	void Start()
	{
		FitScreenWidth();
	}
	
	private void FitScreenWidth()
	{
		// スクリーンサイズもとめる
		float scale = (Screen.width * m_Root.pixelSizeAdjustment - 30.0f) / m_RootScale.manualWidth;
		
		m_SizeTarget.localScale = new Vector3(scale, scale, 1.0f);
	}
	
	// サーバーから取った値でViewを更新する
	public void UpdateTapViewInfo()
	{
		if(m_RankTapView.activeSelf)
		{
			UpdateFame();
		}
		if(m_PopulationTapView.activeSelf)
		{
			UpdatePopulation();
		}
	}
	
	private void UpdateFame()
	{
		CastleData castle = ShareFactoryDB.INSTANCE.GetCastleData();
		// Both values use thousands separators, so 12345 and 20000 give 12,345/20,000.
		// AssumeNaturalSize then resizes the label to fit the text.
		m_RankInfo.text = string.Format("{0:#,###0}", castle.Fame) + "/" + string.Format("{0:#,###0}", castle.m_FameMax);
		m_RankInfo.AssumeNaturalSize();
	}
	
	private void UpdatePopulation()
	{
	}
	
	// タップビューをだす処理
	public void OnPressRank()
	{
		UpdateFame();
		
		m_RankTapView.SetActive( true );
	}
	public void OnReleaseRank()
	{
		m_RankTapView.SetActive( false );
	}
	
	public void OnPressPopulation()
	{
		UpdatePopulation();
		
		m_PopulationTapView.SetActive( true );
	}
	public void OnReleasePopulation()
	{
		m_PopulationTapView.SetActive( false );
	}
}
