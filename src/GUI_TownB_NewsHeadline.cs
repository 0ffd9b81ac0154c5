/*
 * Scrolls the joined headline texts leftwards across a strip. Start disables the component when
 * there are no properties or no headlines; otherwise it builds the text and places it half of
 * mStandardScreenVect.z to the right. Update moves it only on odd frames and sends it back to the
 * start once it has passed the left edge by its own width.
 */
using UnityEngine;

public class GUI_TownB_NewsHeadline : MonoBehaviour
{
	[SerializeField] protected GUI_TownB_Properties mProp;
	[SerializeField] protected UIRoot mRoot;
	[SerializeField] protected UIPanel mMovePanel;
	[SerializeField] protected UISprite mFrame;
	[SerializeField] protected UILabel mLabel;
	[SerializeField] protected Transform mLabelParent;
	[SerializeField] protected Transform mFrameParent;

	private Vector4 mStandardScreenVect;

	// Use this for initialization
	void Start ()
	{
		if( this.mProp == null ){
			this.enabled = false;
			return;
		}

		if( this.mProp.headline.Length <= 0 ){
			this.enabled = false;
			return;
		}
		// Headlines are joined with a run of full-width spaces between them.
		mLabel.text = string.Join( "　　　　　　　　", this.mProp.headline );
		mLabel.MakePixelPerfect();

		mLabelParent.localPosition = Vector3.right * this.mStandardScreenVect.z * 0.5F;

	}
	
	// Update is called once per frame
	void Update ()
	{
		if(
			( Time.frameCount % 2 )  == 0
		){
			return;		// animation fast for...
		}
		// Translate moves in world space at 0.3 units per second, scaled by frame time.
		mLabelParent.Translate( Vector3.left * Time.deltaTime * 0.3F );
		if( this.mLabelParent.localPosition.x < -this.mStandardScreenVect.z * 0.5F - mLabel.width ){
			mLabelParent.localPosition = Vector3.right * this.mStandardScreenVect.z * 0.5F;
		}
	}
}
