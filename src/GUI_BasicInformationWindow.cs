/*
 * Popup that sets its title and body text, then activates itself; each activation replays a quick
 * scale-up from 0.9 to full size, and both close handlers just deactivate it.
 */
using UnityEngine;

public class GUI_BasicInformationWindow : MonoBehaviour 
{
	[SerializeField] private Transform		thisTransform;
	[SerializeField] private UISprite		balloonSprite;
	[SerializeField] private UILabel		titleLabel;
	[SerializeField] private UILabel		text;
	
	// Use this for initialization
	void Start () {
		
	}
	
    public Vector2 balloonSize
    {
        get { return new Vector2(balloonSprite.width, balloonSprite.height); }
        // Fractional sizes are truncated, so 120.7 becomes 120.
        set { balloonSprite.width = (int)value.x; balloonSprite.height = (int)value.y; }
    }

	// Update is called once per frame
	void Update () {
		
	}
	
    void OnEnable()
    {
        // Resetting to 0.9 first makes each reopen replay the 0.2 second pop.
        thisTransform.localScale = Vector3.one * 0.9f;

        iTween.ScaleTo(this.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "islocal", true,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutCubic));
    }
	
	public void Show( string title, string txt )
	{
		titleLabel.text = title;
		text.text		= txt;
		
		this.gameObject.SetActive( true );
	}
	
	public void OnClickCloseBox()
	{
		CloseWindow();
	}
	
	public void OnClickOkButton()
	{
		CloseWindow();
	}
	
	void CloseWindow()
	{
		this.gameObject.SetActive( false );
	}
}
