/*
 * Shows the breadcrumb title bar as a stack of GUI_TownB_NaviLabel children. Push adds a label,
 * greys the previous top, lays the row out from left to right and sets depths, while Pop and Clear
 * destroy labels. mLapValue sets how far labels overlap, and updateLapValue raises it once six or
 * more are stacked. Update sees the change and calls Reposition, so after a push or pop that
 * changes it the labels close up on the next frame. setupLayout anchors the background and edge
 * widgets to the given panel.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// タイトル表示
/// ・下地サーフェースを持つ
/// </summary>
[Gui.PrefabPath( "GUI/Contents/Common/Navigate" )]
public class GUI_TownB_Navigate : MonoBehaviour
{
	#region unity
	[SerializeField] protected GameObject mGridViewPanel;
	[SerializeField] protected GameObject mItemPrefab;
	[Range( 0.0F, 100.0F )]
	[SerializeField] protected float mLapValue;
	[SerializeField] protected UISprite mBackGround;
	[SerializeField] protected UIWidget mLeftBase;
	[SerializeField] protected UIButton mFirstBacktButton;
	[SerializeField] protected UIWidget mShadowWidget;
	[SerializeField] protected UIButton mTopMenuButton;

	#endregion


	#region stack
	private Stack<GUI_TownB_NaviLabel> mNaviStack = new Stack<GUI_TownB_NaviLabel>();
	public int stackLength{ get{ return( mNaviStack.Count ); } }
	#endregion


	/* --------------------------------------------------
	 * api
	 */
	#region api
	public UIButton backButton{ get{ return( mFirstBacktButton ); } }
	public UIButton topMenuButton { get { return (mTopMenuButton); } }
	public UISprite background{ get{ return( mBackGround ); } }
	/// <summary>Whether the back and top-menu buttons show (ResultTroopsGet hides them over the troops status).</summary>
	public bool visible
	{
		// Reports only the back button's active state.
		get{ return( this.mFirstBacktButton.gameObject.activeSelf ); }
		set{
			this.mFirstBacktButton.gameObject.SetActive( value );
			this.mTopMenuButton.gameObject.SetActive( value );
		}
	}
	public bool enableBackButton
	{
		// A missing back button reads as false and ignores writes.
		get{ return( ( this.mFirstBacktButton != null ) && ( this.mFirstBacktButton.collider.enabled ) ); }
		set{
			if( this.mFirstBacktButton == null ){
				return;
			}
			this.mFirstBacktButton.GetComponent<GUI_SimpleBasicButtonAnimation>().Enabled = value;
		}
	}

	public void Push( string label )
	{
		GameObject go = NGUITools.AddChild( this.mGridViewPanel, mItemPrefab );
		GUI_TownB_NaviLabel comp = go.GetComponent<GUI_TownB_NaviLabel>();
		comp.label = label;

		// The old top label is shrunk before Reposition runs, so its scaled width decides where
		// the new label goes.
		if( this.stackLength > 0 ){
			this.Peek().turnDown();
		}
		mNaviStack.Push( comp );
		this.Reposition();

		// Depth follows the new count, so the top label draws highest; with a base depth of 2 the
		// third label starts at depth 8.
		comp.depth = this.stackLength;
		this.updateLapValue();
	}

	public GUI_TownB_NaviLabel Pop()
	{
		// Pop and Peek throw InvalidOperationException on an empty stack. Pop does not reposition
		// directly, and only a change in lap value makes Update do so.
		GUI_TownB_NaviLabel comp = mNaviStack.Pop();
		if( this.stackLength > 0 ){
			this.Peek().turnUp();
		}
		GameObject.Destroy( comp.gameObject );
		this.updateLapValue();
		return( comp );
	}

	public GUI_TownB_NaviLabel Peek()
	{
		return( mNaviStack.Peek() );
	}

	public void Clear()
	{
		GUI_TownB_NaviLabel[] comps = mNaviStack.ToArray();
		foreach( GUI_TownB_NaviLabel comp in comps ){
			GameObject.Destroy( comp.gameObject );
		}
		mNaviStack.Clear();
		this.updateLapValue();
	}

	public void SetTitle( string title )
	{
		// Renames the top label only, and throws if the stack is empty.
		GUI_TownB_NaviLabel comp = mNaviStack.Peek();
		comp.label = title;
	}

	#endregion




	/* --------------------------------------------------
	 * 内部処理
	 */
	#region space
	private void MoveX( GUI_TownB_NaviLabel comp, float px )
	{
		Transform tf = comp.transform;
		Vector3 posL = tf.localPosition;
		posL.x = px;
		tf.localPosition = posL;
	}

	private void Reposition()
	{
		// Stack.ToArray yields the top label first, so reversing it puts the oldest label at index
		// 0, on the left.
		GUI_TownB_NaviLabel[] label = this.mNaviStack.ToArray().Reverse().ToArray();

		float lastX = 0;
		for( int i = 0; i < label.Length; ++i ){
			GUI_TownB_NaviLabel comp = label[i];

			// Each label is pulled left by mLapValue percent of its unshifted x. With scaled
			// widths of 100 and a lap of 0, the labels sit at 0, 98 and 196; with a lap of 18 the
			// third moves to 196 - 35.28 = 160.72.
			float sub = lastX * ( this.mLapValue / 100.0F );
			this.MoveX( comp, lastX - sub );

			// Subtracting 2 makes neighbours overlap by two units even when the lap is 0.
			lastX += ( comp.lastX - 2 );
		}
	}

	private void updateLapValue()
	{
		if( this.stackLength < 6 ){
			this.mLapValue = 0;
			return;
		}
		// Counts above ten match no case and keep the value already set, which is 55 when the
		// stack has grown one label at a time.
		switch( this.stackLength )
		{
		case 6: this.mLapValue = 18; break;
		case 7: this.mLapValue = 32; break;
		case 8: this.mLapValue = 42; break;
		case 9: this.mLapValue = 49; break;
		case 10: this.mLapValue = 55; break;
		}
	}
	#endregion


	#region unity
	private float mChangeValue;

	// Use this for initialization
	void Start ()
	{
		// Copying the inspector value here stops Update from repositioning on the first frame.
		mChangeValue = this.mLapValue;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( this.mChangeValue != this.mLapValue ){
			this.Reposition();
			this.mChangeValue = this.mLapValue;
		}
	}
	#endregion


	#region api
	public void setupLayout( UIPanel mainPanel )
	{
		var panelTransform = mainPanel.transform;
		
		// root link anchor ------------------------------------------
		mBackGround.leftAnchor.target = panelTransform;
		mBackGround.rightAnchor.target = panelTransform;
		mBackGround.topAnchor.target = panelTransform;
		
		// first label setup anchor ------------------------------------------
		mLeftBase.leftAnchor.target = panelTransform;

		// right button setup anchor ------------------------------------------
		mShadowWidget.rightAnchor.target = panelTransform;
		
	}
	#endregion
}
