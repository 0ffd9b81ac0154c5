/*
 * Combo counter display: the number, a counter line sprite and four star sprites. The color tier
 * chooses the font, the line sprite and how many stars light up.
 */
using UnityEngine;

public class GUI_BattleB_ComboCounter : MonoBehaviour
{
	/// <summary>コンボパーセント(GUI_BattleB_Properties.comboPercent).</summary>
	public float comboPercent;

	[SerializeField]
	private UILabel m_count;

	[SerializeField]
	private UIFont[] m_comboCountFont;

	[SerializeField]
	private UISprite[] m_stars;

	[SerializeField]
	private UISprite m_counterLine;

	private int m_comboCount;

	[SerializeField]
	private Share.COMBO_COLOR m_comboColor;

	[SerializeField]
	[Range(0f, 1f)]
	private float m_alpha;

	public int comboCount
	{
		get
		{
			return m_comboCount;
		}
		set
		{
			m_comboCount = value;
			m_count.text = value.ToString();
			// Resizes the label to fit the new digit count.
			m_count.AssumeNaturalSize();
		}
	}

	public Share.COMBO_COLOR comboColor
	{
		get
		{
			return m_comboColor;
		}
		set
		{
			m_comboColor = value;
			UIFont font = null;
			// Each tier maps to the font index in order BLUE 0 through RED 4, so m_comboCountFont
			// needs five entries. Any other value assigns a null font.
			switch (value)
			{
			case Share.COMBO_COLOR.BLUE:
				font = m_comboCountFont[0];
				m_counterLine.spriteName = "Combo_01";
				ChangeComboStar(Share.COMBO_COLOR.BLUE);
				break;
			case Share.COMBO_COLOR.GREEN:
				font = m_comboCountFont[1];
				m_counterLine.spriteName = "Combo_02";
				ChangeComboStar(Share.COMBO_COLOR.GREEN);
				break;
			case Share.COMBO_COLOR.YELLOW:
				font = m_comboCountFont[2];
				m_counterLine.spriteName = "Combo_03";
				ChangeComboStar(Share.COMBO_COLOR.YELLOW);
				break;
			case Share.COMBO_COLOR.ORANGE:
				font = m_comboCountFont[3];
				m_counterLine.spriteName = "Combo_04";
				ChangeComboStar(Share.COMBO_COLOR.ORANGE);
				break;
			case Share.COMBO_COLOR.RED:
				font = m_comboCountFont[4];
				m_counterLine.spriteName = "Combo_05";
				ChangeComboStar(Share.COMBO_COLOR.RED);
				break;
			}
			m_count.bitmapFont = font;
		}
	}

	public float alpha
	{
		get
		{
			return m_alpha;
		}
		set
		{
			m_alpha = value;
			// Only the number and the line fade; the stars keep their own alpha.
			m_count.alpha = value;
			m_counterLine.alpha = value;
		}
	}

	/// <summary>
	/// The stars fill up by tier: BLUE none, GREEN one, YELLOW two, ORANGE three, and RED all of
	/// them, each tier with its own sprite. The middle tiers index exactly four stars.
	/// </summary>
	private void ChangeComboStar(Share.COMBO_COLOR comboColor)
	{
		UISprite[] stars = m_stars;
		switch (comboColor)
		{
		case Share.COMBO_COLOR.BLUE:
		{
			foreach (UISprite uISprite2 in stars)
			{
				uISprite2.spriteName = "Combo_06";
			}
			break;
		}
		case Share.COMBO_COLOR.GREEN:
			stars[0].spriteName = "Combo_07";
			stars[1].spriteName = "Combo_06";
			stars[2].spriteName = "Combo_06";
			stars[3].spriteName = "Combo_06";
			break;
		case Share.COMBO_COLOR.YELLOW:
			stars[0].spriteName = "Combo_08";
			stars[1].spriteName = "Combo_08";
			stars[2].spriteName = "Combo_06";
			stars[3].spriteName = "Combo_06";
			break;
		case Share.COMBO_COLOR.ORANGE:
			stars[0].spriteName = "Combo_09";
			stars[1].spriteName = "Combo_09";
			stars[2].spriteName = "Combo_09";
			stars[3].spriteName = "Combo_06";
			break;
		case Share.COMBO_COLOR.RED:
		{
			foreach (UISprite uISprite in stars)
			{
				uISprite.spriteName = "Combo_10";
			}
			break;
		}
		}
	}
}
