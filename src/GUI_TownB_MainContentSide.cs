/*
 * Manages the side-panel contents of the town main screen, each held in a serialized field that
 * carries a SideAttribute with a prefab name, an id string and a local offset. The public
 * properties hand out each piece through getContents<T>. That method returns the assigned field,
 * or else asks getContents(Type) to load the prefab named by the type's
 * GUI_TownB_SideContensAttribute, parent it here, lay it out and cache it. The dictionary,
 * restoreY and setupLayout all find the fields by reflection through getSideContentFields, so any
 * field whose type derives from GUI_TownB_SideContents joins the set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public class GUI_TownB_MainContentSide : MonoBehaviour
{
	/* --------------------------------------------------
	 * define
	 * 
	 */
	#region define

	public class SideAttribute:System.Attribute
	{

		/// <summary>
		/// The offset becomes a Vector3 with z fixed at 0, and px and py default to 0; the fields
		/// below give y as a negative, downward value.
		/// </summary>
		public SideAttribute( string path, string id, float px = 0, float py = 0 )
		{
			prefabPath = path;
			iD = id;
			position = new Vector3( px, py, 0 );
		}

		public string prefabPath{ get; private set; }
		public string iD{ get; private set; }
		public Vector3 position{ get; private set; }
	}

	#endregion


	/* --------------------------------------------------
	 * UnityField
	 * 
	 */
	#region UnityField

	[SerializeField] protected GUI_TownB_MainContentController mController;

	[GUI_TownB_MainContentSide.Side("StoreInfo.prefab", "1_StoreInfo")]
	[SerializeField] protected GUI_TownB_StoreInfo mStoreInfo;

	[GUI_TownB_MainContentSide.Side("SortInfo.prefab", "2_SortInfo", 0, -50.0f)]
	[SerializeField] protected GUI_TownB_SortInfo mSortInfo;

	[GUI_TownB_MainContentSide.Side("WallCostInfo.prefab", "3_WallCostInfo", 75, -145.0f)]
	[SerializeField] protected GUI_TownB_WallCostInfo mWallCostInfo;

	[GUI_TownB_MainContentSide.Side("PartyCostInfo.prefab", "4_PartyCostInfo", 75, -145.0f)]
	[SerializeField] protected GUI_TownB_PartyCostInfo mPartyCostInfo;

	[GUI_TownB_MainContentSide.Side("TabInfo.prefab", "5_TabInfo", 77.0f, -30.0f)]
	[SerializeField] protected GUI_TownB_TabInfo mTabInfo;

	[GUI_TownB_MainContentSide.Side("TabInfoSingleLabel.prefab", "6_TabInfoSingleLabel", 80.0f, 0.0f)]
	[SerializeField] protected GUI_TownB_TabInfoSingleLabel mTabInfoSingleLabel;

	[GUI_TownB_MainContentSide.Side("PlayerDataInfo.prefab", "7_PlayerDataInfo", 78.0f, 0.0f)]
	[SerializeField] protected GUI_TownB_SidePlayerDataInfo mPlayerDataInfo;

	[GUI_TownB_MainContentSide.Side("ShopIcon.prefab", "9_ShopIcon", 74.0f,-70.0f)]
	[SerializeField] protected GUI_TownB_SideShopIcon mShopIcon;

	[GUI_TownB_MainContentSide.Side("CombineInfo.prefab", "10_CombineInfo", 105, -400)]
	[SerializeField] protected GUI_TownB_SideCombineInfo mCombineInfo;

	[GUI_TownB_MainContentSide.Side("SellInfo.prefab", "11_SellInfo", 80.0f, -460f)]
	[SerializeField] protected GUI_TownB_SideSellInfo mSellInfo;

	[GUI_TownB_MainContentSide.Side("KingdomInfo.prefab", "13_KingdomInfo", 0, -72f)]
	[SerializeField] protected GUI_TownB_SideKingdomInfo mKingdomInfo;


	#endregion


	/* --------------------------------------------------
	 * UnityProperties
	 * 
	 */
	#region UnityProperties

	public GUI_TownB_StoreInfo storeInfo{ get{ return( getContents( ref mStoreInfo ) ); } }
	/// <summary>
	/// Each getter passes its backing field by ref, so content loaded on first access is written
	/// back into the field and later reads return it directly.
	/// </summary>
	public GUI_TownB_SortInfo sortInfo{ get{ return( getContents( ref mSortInfo ) ); } }
	public GUI_TownB_WallCostInfo wallCostInfo{ get{ return( getContents( ref mWallCostInfo ) ); } }
	public GUI_TownB_PartyCostInfo partyCostInfo{ get{ return( getContents( ref mPartyCostInfo ) ); } }
	public GUI_TownB_TabInfo tabInfo{ get{ return( getContents( ref mTabInfo ) ); } }
	public GUI_TownB_TabInfoSingleLabel tabInfoSingleLabel{ get{ return( getContents( ref mTabInfoSingleLabel ) ); } }
	public GUI_TownB_SidePlayerDataInfo playerDataInfo { get { return( getContents( ref mPlayerDataInfo ) ); } }
	public GUI_TownB_SideShopIcon shopIcon { get { return( getContents( ref mShopIcon ) ); } }
	public GUI_TownB_SideCombineInfo combineInfo { get { return( getContents( ref mCombineInfo ) ); } }
	public GUI_TownB_SideSellInfo sellInfo { get { return( getContents( ref mSellInfo ) ); } }
	public GUI_TownB_SideKingdomInfo kingdomInfo { get { return( getContents( ref mKingdomInfo ) ); } }

	#endregion

	/* --------------------------------------------------
	 * api
	 */
	
	#region API

	public void hide()
	{
		// Deactivates only the direct children, not deeper descendants, and then this object, so
		// the children stay inactive after the panel is shown again until something turns them on.
		Transform t;
		int cnt = transform.childCount;
		for( int i = 0; i < cnt; ++i ){
			t = transform.GetChild(i);
			t.gameObject.SetActive( false );
		}
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Stores the negated value, so a caller passes a downward distance as a positive number: y =
	/// 145 puts the content at local y -145 while x and z keep their values.
	/// </summary>
	public void setY( GUI_TownB_SideContents s, float y )
	{
		Transform tf = s.transform;
		Vector3 pos = tf.localPosition;
		pos.y = -y;
		tf.localPosition = pos;
	}

	public void restoreY( GUI_TownB_SideContents s )
	{
		// The class-level attribute is checked first, and a type that has one is placed by the
		// dynamic load path at attr.Offset.
		Type type = s.GetType();
		GUI_TownB_SideContensAttribute attr = System.Attribute.GetCustomAttribute( type, typeof( GUI_TownB_SideContensAttribute ) ) as GUI_TownB_SideContensAttribute;
			// 動的で生成したコンテンツ
		if( attr != null ){
			// setY negates again, so the local y ends at exactly attr.Offset.y.
			this.setY( s, -attr.Offset.y );
			return;
		}
		
			// プレファブ
		FieldInfo field = this.getSideContentFields().FirstOrDefault( f => f.GetValue( this ) == s );
		if( field == null ){
			return;
		}
		GUI_TownB_MainContentSide.SideAttribute sideAttr = System.Attribute.GetCustomAttribute( field, typeof( GUI_TownB_MainContentSide.SideAttribute ) ) as GUI_TownB_MainContentSide.SideAttribute;
		if( sideAttr == null ){
			return;
		}
		// For mSortInfo position.y is -50, so this calls setY(s, 50) and the content returns to
		// local y -50.
		this.setY( s, -sideAttr.position.y );
	}

	#endregion



	/* --------------------------------------------------
	 * methods
	 * 
	 */
	private IEnumerable<FieldInfo> getSideContentFields()
	{
		// GetField and SetField have no effect on GetFields; only instance fields of the runtime
		// type, public and non-public, are returned.
		BindingFlags flags =
			BindingFlags.Instance |
			BindingFlags.Public |
			BindingFlags.NonPublic |
			BindingFlags.GetField |
			BindingFlags.SetField;
		// IsSubclassOf is strict, so a field typed exactly GUI_TownB_SideContents is not included.
		return( 
			this.GetType().GetFields( flags )
				.Where( f => f.FieldType.IsSubclassOf( typeof( GUI_TownB_SideContents) ) )
			);
	}

	#region 動的でload、コンテンツ
	/// <summary>
	/// Maps each side field's type to its current value and is built on the first lookup.
	/// ToDictionary throws if two fields share a type, so every side field needs a type of its own.
	/// </summary>
	private Dictionary<Type,GUI_TownB_SideContents>mContentsDic;
	private GUI_TownB_SideContents getContents( Type type )
	{
		if( mContentsDic == null ){
			this.mContentsDic =
				this.getSideContentFields()
					.ToDictionary(
						f => f.FieldType,
						f => f.GetValue( this ) as GUI_TownB_SideContents
					);
		}

		// The indexer throws KeyNotFoundException for a type with no matching field, so only field
		// types can be requested.
		GUI_TownB_SideContents ret = this.mContentsDic[ type ];
		// A null entry means the field was not assigned in the inspector. It is loaded from
		// Resources at the attribute's MenuType path, added as a child, given the controller
		// singleton's layout and moved to attr.Offset. A type without the attribute returns null.
		if( ret == null ){
			GUI_TownB_SideContensAttribute attr = System.Attribute.GetCustomAttribute( type, typeof( GUI_TownB_SideContensAttribute ) ) as GUI_TownB_SideContensAttribute;
			if( attr != null ){
				MonoBehaviour prefab = Resources.Load( attr.MenuType, type ) as MonoBehaviour;
				GameObject childView = NGUITools.AddChild( this.gameObject, prefab.gameObject );
				ret = childView.GetComponent( type ) as GUI_TownB_SideContents;
				ret.setupLayout( Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.layout );
				ret.transform.localPosition = attr.Offset;
				// Caching the instance stops later lookups from creating a second copy.
				this.mContentsDic[ type ] = ret;
			}
		}

		return( ret );
	}
	#endregion


	#region プレファブ用
	/// <summary>
	/// An assigned field is returned as it is. Otherwise the lookup result is stored in the field
	/// through ref, and that result may be null.
	/// </summary>
	private T getContents<T>( ref T v ) where T : GUI_TownB_SideContents
	{
		if( v != null ){
			return( v as T );
		}
		v = this.getContents( typeof(T) ) as T;
		return( v as T );
	}
	#endregion

	public void setupLayout()
	{
		// Uses the serialized controller's layout, whereas content loaded later takes its layout
		// from the controller singleton.
		GUI_TownB_ContentsLayout layout = this.mController.layout;
		UIWidget myWidget = this.gameObject.GetComponent<UIWidget>();

		// 親子関係を明確に
		myWidget.leftAnchor.target = layout.MainFrame;
		myWidget.rightAnchor.target = layout.MainFrame;
		myWidget.bottomAnchor.target = layout.MainFrame;
		myWidget.topAnchor.target = layout.MainFrame;

		// プレファブ
		foreach( FieldInfo field in this.getSideContentFields() ){
			// Only fields that have a SideAttribute and a value get the layout now; content that
			// is not yet loaded gets it when getContents creates it.
			GUI_TownB_MainContentSide.SideAttribute sideAttr = System.Attribute.GetCustomAttribute( field, typeof( GUI_TownB_MainContentSide.SideAttribute ) ) as GUI_TownB_MainContentSide.SideAttribute;
			if( sideAttr == null ){
				continue;
			}
			GUI_TownB_SideContents routine = field.GetValue( this ) as GUI_TownB_SideContents;
			if( routine == null ){
				continue;
			}
			routine.setupLayout( layout );
		}
	}
}
