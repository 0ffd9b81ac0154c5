/*
 * Drives one breadcrumb label of the navigation bar, made of a back sprite, a darker under-sprite
 * and text. Awake records their starting colours and the base depth, so turnUp can undo the grey
 * tint and 0.6 scale that turnDown applies.
 */
using UnityEngine;

public class GUI_TownB_NaviLabel : MonoBehaviour
{
	#region unity
	[SerializeField] protected UISprite mBackSprite;
	[SerializeField] protected UISprite mDownBackSprite;
	[SerializeField] protected UILabel mLabel;
	#endregion

	#region property

	public string label{
		get{ return( mLabel.text ); }
		set{
			mLabel.text = value;
			// Text exactly two characters long gets horizontal spacing of 15, and every other
			// length gets 0; a null value throws on Length.
			mLabel.spacingX = ( value.Length == 2 )? 15 : 0;
		}
	}
	#endregion


	#region api
	protected int mSpriteFirstDepth = 2;
	public int depth
	{
		get{
			return( mBackSprite.depth );
		}
		set{
			// Each stack level uses three depths. With a base of 2, level 1 gives 2/3/4 and level
			// 3 gives 8/9/10, so later labels draw above earlier ones.
			int d = mSpriteFirstDepth + ( value -1 ) * 3;	// navi: 2 / 5 / 8 / 11 ...
			mBackSprite.depth = d;
			mDownBackSprite.depth = d+1;
			mLabel.depth = d+2;
		}
	}

	/// <summary>
	/// The back sprite's width after scaling, which the navigation bar uses to place the next
	/// label.
	/// </summary>
	public float lastX{ get{ return( mBackSprite.width * localScale.x ); } }

	public Vector3 localScale
	{
		get{ return( mBackSprite.transform.localScale ); }
		set{ mBackSprite.transform.localScale = value; }
	}
	public void turnDown()
	{
		mBackSprite.color = new Color32( 0x6d,0x6d,0x6d,0xff );
		mDownBackSprite.color = new Color32( 0x4d,0x2d,0x0b,0xff );
		mLabel.color = new Color32( 0x8e,0x8e,0x8e,0xff );
		this.localScale = new Vector3( 0.6F, 0.6F, 0.6F );
	}
	public void turnUp()
	{
		mBackSprite.color = this.mColorUp;
		mDownBackSprite.color = this.mDownColorUp;
		mLabel.color = this.mLabelColorUp;
		this.localScale = Vector3.one;
	}

	#endregion



	#region unity
	private Color mDownColorUp;
	private Color mColorUp;
	private Color mLabelColorUp;

	private void Awake()
	{
		mDownColorUp = mDownBackSprite.color;
		mColorUp = mBackSprite.color;
		mLabelColorUp = mLabel.color;
		// Replaces the default of 2 with the prefab's own back-sprite depth.
		mSpriteFirstDepth = mBackSprite.depth;
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	#endregion
}
