/*
 * Shows one reward tier row. Awake replaces the grid's children with six copies of the item
 * template, and set fills those copies from a reward array. The point setter writes the tier's
 * threshold label. The active setter toggles the _emp sprite, which the reward screen turns on for
 * tiers the player has reached.
 */
using System;
using UnityEngine;

public class GUI_TownB_RewardListView : MonoBehaviour 
{
	#region シリアライズ項目
	[SerializeField] UISprite _emp = null;

	[SerializeField] UILabel _title = null;
	
	[SerializeField] UILabel _point = null;

	[SerializeField] UIGrid _grid  = null;

	[SerializeField] GUI_TownB_RewardItem _itemView = null;
	#endregion

	#region メンバ変数
	private bool _active;

	private long _point_num;

	[NonSerialized] private GUI_TownB_RewardItem[] _items;
	#endregion

	#region プロパティ（アクセサ）
	public string title
	{
		get{ return _title.text; }
		set{ _title.text = value; }
	}

	public bool active
	{
		set{ 
			_active = value; 
			this._emp.gameObject.SetActive( _active );
		}

		get{ return _active; }
	}

	public long point
	{
		get{ return _point_num; }
		set{ 
			_point_num = value;
			// A point of 1000, for example, shows "1,000～".
			this._point.text = _point_num.ToString("#,###0") + "～";
		}
	}

	#endregion

	#region 公開メソッド
	public void set( Share.PvpRewardItem[] rewardItems, string name = null )
	{
		// This count must match the six slots built in setupItemView. Rewards past the sixth are
		// not shown, and missing or null entries clear their slot.
		int num = 6;

		for( int i = 0; i < num; ++i )
		{
			if( i < rewardItems.Length && rewardItems[i] != null )
			{
				this._items[i].setRewardItem( rewardItems[i] );
			}
			else
			{
				this._items[i].setEmpty();
			}
		}

		if( name != null )
		{
			this.title = name;	//獲得ポイント 1,000
		}
	}
	#endregion

	#region Unity

	void Awake()
	{
		setupItemView();
	}

	private void setupItemView()
	{
		// Clears the grid's existing children so it holds only the six slots created here, which
		// Reposition then lays out.
		evrovel.unity.Utils.DestroyAllChildren( this._grid );

		int num = 6;
		
		this._items = new GUI_TownB_RewardItem[num];
		for( int i = 0; i < num; ++i )
		{
			var go = this._itemView.gameObject;

			var item = NGUITools.AddChild(_grid.gameObject, go);
			
			var comp = item.GetComponent<GUI_TownB_RewardItem>();
			// Each copy is named with an index prefix, e.g. "0_" followed by the template name.
			comp.name = i.ToString() + "_" + _itemView.name;

			this._items[i] = comp;
		}

		this._grid.Reposition();
	}
	#endregion
}
