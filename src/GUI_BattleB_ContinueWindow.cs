/*
 * Continue prompt that shows the jewel cost and the player's jewel count. Yes runs the continue
 * handlers and No marks the battle as given up. Both clear the window-open flag in the shared
 * battle properties.
 */
using UnityEngine;

public class GUI_BattleB_ContinueWindow : GUI_BattleB_BaseWindow
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private UILabel m_playerHaveJewelCount;

	[SerializeField]
	private UILabel m_continueCost;

	protected override void Awake()
	{
		base.Awake();
		// The back button behaves like pressing the child named "NoButton".
		backAction = delegate
		{
			base.transform.FindChild("NoButton").SendMessage("OnClick");
		};
	}

	public void OnClickYesButton()
	{
		battleProperties.continueWindowOpen = false;
		// Executes every delegate registered in onClickContinueButton.
		EventDelegate.Execute(battleProperties.onClickContinueButton);
	}

	public void OnClickNoButton()
	{
		battleProperties.continueWindowOpen = false;
		battleProperties.isBattleGiveUp = true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Adds thousands separators, e.g. 1500 becomes "1,500". The bracketed codes are label
		// color tags, and [-] closes each one.
		string text = string.Format("{0:#,0}", battleProperties.coninueJewelCost);
		string text2 = string.Format("{0:#,0}", battleProperties.playerData.Jewel);
		m_label.text = "[504020][0066FF]聖霊石" + string.Format("{0:#,###0}", text) + "個[-]使用して\nコンティニューしますか？[-]";
		m_playerHaveJewelCount.text = "[504020]聖霊石を[0066ff]" + string.Format("{0:#,###0}", text2) + "[-]個所持しています。[-]";
		m_continueCost.text = string.Format("×{0:#,###0}", text);
	}
}
