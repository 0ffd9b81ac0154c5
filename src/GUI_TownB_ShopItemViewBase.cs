/*
 * Base component for shop item views: it holds an item number and a top level, and `setItemData`
 * is a no-op for subclasses to override.
 */
using System.Runtime;
using UnityEngine;

//! ショップの商品表示部
public class GUI_TownB_ShopItemViewBase : MonoBehaviour {
	[SerializeField]
	UILabel	mLabelBonusRateValue;	//!< ボーナス率 数値
	
	[SerializeField]
	UILabel	mLabelMaxValue;	//!< 最大べき 数値
	
	[SerializeField]
	UILabel	mLabelText;	//!< ボーナス率 テキスト
	//===============================
	// メンバ変数:
	//===============================
	protected	int				mItemNo				= 0;	//!< ショップの商品No.
	protected	int				mTopLevel			= 0;	//!< 入手武将最大レベル.
	
	
	public int itemNo{ get { return mItemNo; } } 	//!< ショップの商品No.
	
	public int topLevel{ get { return mTopLevel; } } //!< 入手武将最大レベル.

	//==============================
	// 関数:
	//==============================
	public virtual void setItemData (Share.ShopItemData sid, string value, string _text, string _long){}
}
