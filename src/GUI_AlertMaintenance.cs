/*
 * Shows a maintenance notice as a singleton popup: show(string) stores the text and activates the
 * object, and once _showAnimation reports completion the stored text is rendered into the HTML
 * view. The OK button raises okEvt. Awake records the panel depth and cutin position, and
 * OnDisable puts them back, so overrides made through depth or position last for one showing only.
 */
using UnityEngine;

using Gui;

[Gui.PrefabPath( "GUI/AlertMaintenance" )]
public class GUI_AlertMaintenance : Gui.SingletonBase<GUI_AlertMaintenance>
{
	[SerializeField]UIPanel _bgPanel;
	[SerializeField]GUI_TownB_ShowBounding _showAnimation;
	[SerializeField]UISprite _cutin;
	[SerializeField]UILabel _subject;
	[SerializeField]kgHtmlView _contentView;
	[SerializeField]UIButton _okButton;
	
	/// <summary>
	/// Captured in Awake and restored in OnDisable; together with _defaultPosition these are the
	/// values each showing starts from.
	/// </summary>
	int _defaultDepth;
	Vector2 _defaultPosition;
	
	/// <summary>
	/// Holds the text between show(string) and the animation's completion, since the HTML view is
	/// filled only then.
	/// </summary>
	string _content;

	/// <summary>
	/// Starts as an empty lambda so okEvt() never meets a null delegate; clearEvt resets it to an
	/// empty lambda rather than null.
	/// </summary>
	public event System.Action okEvt = () => {};

	public string subject {
		get { return _subject.text; }
		set { _subject.text = value; }
	}

	public int depth {
		get { return _bgPanel.depth; }
		set { _bgPanel.depth = value; }
	}

	public Vector2 position {
		get { return new Vector2(this.x, this.y); }
		// Goes through x and y, which move _cutin and truncate toward zero, so (10.7, -3.2) is
		// stored as (10, -3); each setter also rebuilds the local position with z set to 0.
		set { this.x = (int)value.x; this.y = (int)value.y; }
	}

	public int x {
		get { return (int)_cutin.cachedTransform.localPosition.x; }
		set { _cutin.cachedTransform.localPosition = new Vector3(value, _cutin.cachedTransform.localPosition.y); }
	}

	public int y {
		get { return (int)_cutin.cachedTransform.localPosition.y; }
		set { _cutin.cachedTransform.localPosition = new Vector3(_cutin.cachedTransform.localPosition.x, value); }
	}

	public void show(string content)
	{
		_content = content;
		gameObject.SetActive( true );
	}

	/// <summary>
	/// Shows the notice through a callback that fills it in (TelretiaOnlineProc hands one that
	/// shows the error text with myApp.talkMessage, which calls show(string)).
	/// </summary>
	public void show(System.Action fill)
	{
		fill();
	}

	/// <summary>
	/// Hides the HTML view before deactivating, so its content is not left showing for the next
	/// show.
	/// </summary>
	public void hide()
	{
		_contentView.hide();
		gameObject.SetActive(false);
	}
	
	public void clearEvt()
	{
		okEvt = () => {};
	}
	
	protected override void Awake()
	{
		base.Awake();

		_defaultDepth = _bgPanel.depth;
		_defaultPosition = position;
		// Runs once from Awake, so the animation and button handlers are subscribed a single time
		// for the singleton's lifetime.
		observeEvt();
	}

	void OnDisable()
	{
		_bgPanel.depth = _defaultDepth;
		position = _defaultPosition;
	}

	void observeEvt()
	{
		_showAnimation.onComplete += () => {
			_contentView.show( _content, null );
		};

		UIEventListener.Get( _okButton.gameObject ).onClick += (GameObject go) => {
			okEvt();
		};
	}
}
