/*
 * Fills a fixed-size guardian card in a list from either guardian data or crystal data, and lets
 * the list tint, flag and layer the card. setDataFromGuardianData and setCrystal switch between
 * the stat labels and the crystal name label. The bool properties toggle a gray tint, an
 * empty-slot image and the mode letter. The info label can be shown bare, shown inside a
 * background frame, or hidden, and addDepth shifts draw depth so the card stacks above or below
 * other widgets.
 */
using UnityEngine;

public class GUI_TownB_GuardianSimpleView : GUI_TownB_SimpleView
{
	public const int W = 440;
	
	public const int H = 210;
	

	[SerializeField]
	private UISprite m_GuardianImg;
	
	[SerializeField]
	private UISprite m_TypeImg;

	[SerializeField]
	private UISprite m_ModeLetter;
	//MODE文字

	
	[SerializeField]
	private Labels m_Labels;

	[SerializeField]
	private UILabel m_CrystalLabel;


	[SerializeField]
	private InfoText m_InfoText;
	
	[SerializeField]
	private UISprite m_EmptyImg;


	
	private bool m_noNamed;
	/// <summary>
	/// Setting true grays the tree view, both images and every widget under the label root,
	/// including inactive ones. Setting false sets them all back to white.
	/// </summary>
	public bool isNoNamed
	{
		get{ return m_noNamed; }
		set
		{
			m_noNamed = value;
			Color col;
			if(! m_noNamed )
			{
				col = Color.white;
			}
			else
			{
				col = Color.gray;
			}
			base.treeView.color  = col;
			m_GuardianImg.color    = col;
			m_TypeImg.color        = col;
			UIWidget[] widgets = m_Labels._root.GetComponentsInChildren<UIWidget>(true);
			foreach( var widget in widgets )
			{
				widget.color = col;
			}
		}
	}

	public bool m_empty;
	public bool isEmpty //空欄
	{
		get{ return m_empty; }
		set
		{
			m_empty = value;
			m_EmptyImg.gameObject.SetActive(m_empty);
		}
	}

	public bool m_crystal;
	public bool isCrystal //クリスタル
	{
		get{ return m_crystal; }
		set
		{
			m_crystal = value;
			// m_ModeLetter is null-checked, so on a card without it the setter only records the
			// flag.
			if(m_ModeLetter != null)
			{
				m_ModeLetter.gameObject.SetActive(m_crystal);
			}
		}
	}

	/// <summary>
	/// Always switches to the stat layout first. With null data, showInImage(false) hides the
	/// images and the label root again and userdata is cleared. Otherwise the left label gets HP
	/// and attack. The right label gets speed and あり or なし, depending on whether the weak data has
	/// any powerup type other than NONE.
	/// </summary>
	public void setDataFromGuardianData(Share.GuardianData _guardianData)
	{
		m_CrystalLabel.gameObject.SetActive(false);
		m_Labels._root.gameObject.SetActive(true);
		userdata = _guardianData;
		if(_guardianData == null)
		{
			showInImage( false );
		}
		else
		{
			showInImage( true );
			m_GuardianImg.spriteName = GUI_SpriteName.Instance.GetGuardianSlotImage(_guardianData.UID);
			m_TypeImg.spriteName= GUI_SpriteName.Instance.GetElementType(_guardianData.GuardianParameter.ElementType);
			Share.GuardianParameterInformation param = _guardianData.Param;
			setHpAndAttack( param.CurrentHp , param.CurrenAttack );
			setSpeedAndCargeEffect( param.CurrentSkillCoolTime , _guardianData.GuardianDBData.WeakData.powerup!= Share.GuardianWeakData.POWERUP_TYPE.NONE);
		}
	}

	/// <summary>
	/// Shows the crystal name label in place of the stat labels. It draws the image for the
	/// crystal's uid with its defending guardian's element and puts the guardian's name in the
	/// label.
	/// </summary>
	public void setCrystal(Share.CrystalParameterInformation _crystalInfo)
	{
		m_CrystalLabel.gameObject.SetActive(true);
		m_Labels._root.gameObject.SetActive(false);
		m_GuardianImg.spriteName = GUI_SpriteName.Instance.GetGuardianSlotImage(_crystalInfo.crystalUid);
		m_TypeImg.spriteName= GUI_SpriteName.Instance.GetElementType(_crystalInfo.DefenseGuardianInfo.ElementType);
		Share.GuardianInformation info = _crystalInfo.DefenseGuardianInfo;
		m_CrystalLabel.text = string.Format("{0}", info.Name);
	}



	
	private void setHpAndAttack( int _hp, int _attack )
	{
		m_Labels._leftVal.text = string.Format("{0}\n{1}", _hp.ToString(), _attack.ToString());
	}

	private void setSpeedAndCargeEffect( float _speed, bool _isChargeEffect )
	{
		m_Labels._rightVal.text = string.Format("{0}\n{1}", getIntSpeed( _speed ), _isChargeEffect ? "あり" : "なし");
	}

	/// <summary>
	/// Scales a cool time by 100, rounds it and caps it at 9999. For example, 1.234 gives 123,
	/// while 150.0 gives 15000, which is clamped to 9999.
	/// </summary>
	private int getIntSpeed(float _s)
	{
		int ret = Mathf.RoundToInt(_s * 100.0f);
		if(ret > 9999)
		{
			ret = 9999;
		}
		return ret;
	}

	/// <summary>
	/// Toggles the guardian image, the type image and the whole stat label root together.
	/// </summary>
	private void showInImage( bool _showImage = true )
	{
		m_GuardianImg.enabled = _showImage ;
		m_Labels._root.gameObject.SetActive( _showImage );
		m_TypeImg.enabled     = _showImage ;
	}

	private void HideInImage()
	{
		showInImage( false );
	}

	/// <summary>
	/// The base class shifts its own widgets first, then this card's sprites follow. Labels move
	/// only through the two-argument overload.
	/// </summary>
	public override void addDepth(int addDepth)
	{
		base.addDepth( addDepth );
		m_GuardianImg    .depth += addDepth;
		m_TypeImg        .depth += addDepth;
		m_InfoText._bg	 .depth += addDepth;
		m_EmptyImg	 .depth += addDepth;
	}

	public void addDepth( int _depth, bool label )
	{
		addDepth( _depth );
		if( label )
		{
			// Every UILabel under this card, inactive ones included, moves by the same amount.
			UILabel[] children = GetComponentsInChildren<UILabel>(true);
			foreach( var c in children )
			{
				c.depth += _depth;
			}
		}
	}

	public void showInfoLabel( string _text )
	{
		showInfoLabel( _text, Color.white );
	}
	/// <summary>
	/// Shows the label without its background frame. The one-argument form uses white.
	/// </summary>
	public void showInfoLabel( string _text, Color _color )
	{
		m_InfoText._bg.enabled = false;
		m_InfoText._label.text = _text;
		m_InfoText._label.color = _color;
		m_InfoText._label.gameObject.SetActive(true);
	}

	public void showInfoLabelWithFrame( string _text, int w = 46 )
	{
		showInfoLabelWithFrame( _text, Color.white, w );
	}
	/// <summary>
	/// Works like showInfoLabel but enables the frame sprite and sets its width to w, which is 46
	/// by default.
	/// </summary>
	public void showInfoLabelWithFrame( string _text, Color _color, int w = 46 )
	{
		m_InfoText._bg.enabled = true;
		m_InfoText._bg.width = w;
		m_InfoText._label.text = _text;
		m_InfoText._label.color = _color;
		m_InfoText._label.gameObject.SetActive(true);
	}
	
	/// <summary>Chosen in the list (the sell list picks cards with it); the lists clear it on refresh.</summary>
	public bool select { get; set; }
	/// <summary>Marked for the list's current action.</summary>
	public bool marked { get; set; }
	/// <summary>Whether the info label shows; false hides it.</summary>
	public bool showInfo
	{
		get{ return m_InfoText._label.gameObject.activeSelf; }
		// Setting true only reactivates the label and leaves the frame as it was. Setting false
		// hides both the label and the frame through hideInfoLabel.
		set{ if( value ) m_InfoText._label.gameObject.SetActive(true); else hideInfoLabel(); }
	}
	/// <summary>The card's guardian is newly obtained (ShareFlagDB).</summary>
	public bool isNewFlag { get; set; }
	/// <summary>The number shown on the card: the skill level, or the pick order in the sell list.</summary>
	public int selectNum { get; set; }

	public void hideInfoLabel()
	{
		m_InfoText._bg.enabled = false;
		m_InfoText._label.gameObject.SetActive(false);
	}
	
	[System.Serializable]
	private class Labels
	{
		public GameObject _root;
		public UILabel _leftVal;
		public UILabel _rightVal;
	}

	[System.Serializable]
	private class InfoText
	{
		public UISprite _bg;
		public UILabel _label;
	}
}
