/*
 * Draws the minimap for the castle wall chosen by _wallIndex. It shows either the troop units,
 * with the leader slot tinted red, or a guardian icon when the wall has a guardian. refresh reads
 * the wall from ShareDefenseDB and switches between the two displays, while refreshTroops,
 * refreshGuardian and refreshLeader each update one part. The enable setter tints each piece white
 * or gray and passes the state on to every unit.
 */
using UnityEngine;

// 防衛情報のミニマップビュー
// 軽ミニマップビュー
public class GUI_TownB_WallMiniMapView : MonoBehaviour
{
	[SerializeField]
	private int				_wallIndex;					// 壁番号
	[SerializeField]
	private UISprite		_backImageTroops;
	[SerializeField]
	private Transform		_rootTroops;
	[SerializeField]
	private Unit[]			_unit;
	[SerializeField]
	private UISprite		_backImageGuardian;
	[SerializeField]
	private	UISprite		_guardianIcon;
	[SerializeField]
	private	UILabel			_noSetLabel;
	[SerializeField]
	private	bool			_enable;

	public bool enable
	{
		get
		{
			return (_enable);
		}

		set
		{
			_enable = value;

			Color color;

			if (_enable)
			{
				color	=	Color.white;
			}
			else
			{
				color	=	Color.gray;
			}

			_backImageTroops.color	=	color;
			_guardianIcon.color		=	color;
			_noSetLabel.color		=	color;
			_backImageGuardian.color=	color;

			foreach ( var i in _unit)
			{
				i.enable	=	value;
			}

		}
	}

	public	void	refresh()
	{
        var info = ShareDefenseDB.GetInstance().GetDefenseInfo();

		Share.CastleWallInformation	csi	=	info.GetCastelWallInfo( _wallIndex);

		// Only one of the troops root and the guardian background is active at a time.
		_rootTroops.gameObject.SetActive( false == csi.IsGuardian);
		_backImageGuardian.gameObject.SetActive( true == csi.IsGuardian);

		if ( false == csi.IsGuardian)
		{
			Share.TroopsData[] td	=	csi.GetTroops();

			// Units are filled one per troop entry, so _unit needs at least as many entries as
			// GetTroops returns.
			for ( int i = 0; i < td.Length; i++)
			{
				_unit[i].set( td[i]);
				_unit[i].isLeader	=	(i == csi.GetLeaderPos());
			}
		}
		else
		{
			Share.GuardianData	gd	=	csi.getGuardianData();

			// A missing guardian uses type 0 for the slot image.
			int	guardianTypeID	=	(gd == null) ? 0 : gd.GuardianNo;

			_guardianIcon.spriteName	=	GUI_SpriteName.Instance.GetGuardianSlotImage( guardianTypeID);
		}
	}

	public	void	refreshTroops( int slotNo)
	{
		Share.DefenseInformation	defenseInfo	=	ShareDefenseDB.GetInstance().GetDefenseInfo();

		Share.CastleWallInformation	csi	=	defenseInfo.GetCastelWallInfo( _wallIndex);

		_unit[slotNo].set( csi.GetTroops( slotNo));
	}

	public	void	refreshGuardian()
	{
		Share.DefenseInformation	defenseInfo	=	ShareDefenseDB.GetInstance().GetDefenseInfo();

		Share.CastleWallInformation	csi	=	defenseInfo.GetCastelWallInfo( _wallIndex);

		_guardianIcon.spriteName	=	GUI_SpriteName.Instance.GetGuardianSlotImage (csi.getGuardianData().GuardianNo);
	}


	private	void	setLeader( int slotNo)
	{
		for ( int i = 0; i < _unit.Length; i++)
		{
			_unit[i].isLeader	=	(i == slotNo);
		}
	}

	public	void	refreshLeader()
	{
		Share.DefenseInformation	defenseInfo	=	ShareDefenseDB.GetInstance().GetDefenseInfo();

		Share.CastleWallInformation	csi	=	defenseInfo.GetCastelWallInfo( _wallIndex);

		setLeader( csi.GetLeaderPos());
	}


	// ユニットビュー
	[System.Serializable]
	private class	Unit
	{
		[SerializeField]
		private UISprite		_back;
		[SerializeField]
		private	UISprite		_indexSprite;
		[SerializeField]
		private	UILabel			_indexLabel;

		/// <summary>
		/// Null until first set. getIndexSpriteColor reads the enable getter, so enable must be
		/// assigned before isLeader changes.
		/// </summary>
		[System.NonSerialized]
		private	bool?			_enable		=	null;
		private	bool			_isLeader;

		public	Unit( UISprite back)
		{
			_back	=	back;

			_indexSprite	=	_back.transform.GetChild( 0).GetComponent< UISprite>();
			_indexLabel		=	_indexSprite.GetComponentInChildren< UILabel>();
		}

		public	Color	enableColor
		{
			get
			{
				return	Color.white;
			}
		}

		public	Color	disableColor
		{
			get
			{
				return	Color.gray;
			}
		}

		public	bool	enable
		{
			get
			{
				return	_enable.Value;
			}

			set
			{
				// Same-value assignments are skipped. The first assignment always applies, because
				// null differs from both values.
				if ( _enable == value)
				{
					return;
				}

				_enable	=	value;

				Color	col	=	(value == true) ? enableColor : disableColor;

				_back.color			=	col;
				_indexSprite.color	=	getIndexSpriteColor();
				_indexLabel.color	=	col;
			}
		}

		public	bool	isLeader
		{
			get
			{
				return	_isLeader;
			}

			set
			{
				if ( _isLeader == value)
				{
					return;
				}

				_isLeader	=	value;

				_indexSprite.color	=	getIndexSpriteColor();
			}
		}

		public	void	setIndex( int index)
		{
			// Index labels are shown one-based, so index 0 displays 1.
			_indexLabel.text	=	(index + 1).ToString();
		}

		public	void	show( bool b = true)
		{
			_back.enabled	=	b;
		}

		public	void	hide()
		{
			show( false);
		}

		public	void	set( Share.TroopsData td)
		{
			// A null troop hides the background; otherwise the background is shown and gets the
			// troop's icon.
			show (( null == td) == false);

			if ( null == td)
			{
				return;
			}

			_back.setTroopsIcon( td.TroopsNo	);
		}

		private	Color	getIndexSpriteColor()
		{
			// Leader slots drop green and blue and keep only red. For example, white becomes pure
			// red, and gray (0.5, 0.5, 0.5) becomes (0.5, 0, 0).
			Color	col		=	(enable == true) ? enableColor : disableColor;

			if ( true == isLeader)
			{
				col.g	=
				col.b	=	0f;
			}

			return	col;
		}
	}




}
