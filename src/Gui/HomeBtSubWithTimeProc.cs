/*
 * Extends the home button with a timed-process mode. The state setter switches between three
 * views: the type's attribute label, an in-progress panel with process name, progress bar and time
 * left, and a completed label. Each view also picks the button's background sprite. setTimeInfo
 * fills the time left and progress from a completion time and a duration. Clicks on the button and
 * on its shop button are forwarded to the OnClickBtn and OnClickNear delegates.
 */
using System;
using Share;
using UnityEngine;

namespace Gui
{
public class HomeBtSubWithTimeProc : HomeBtSub {

	[SerializeField] private GameObject m_InCompMode;
	/// <summary>
	/// 処理中の名前
	/// </summary>
	[SerializeField] private UILabel m_ProcName;
	/// <summary>
	/// 処理進捗ゲージ
	/// </summary>
	[SerializeField] private UISprite m_ProcProgBar;
	/// <summary>
	/// 残り時間
	/// </summary>
	[SerializeField] private UILabel m_TimeLeftLabel;
	[SerializeField] private UIButton m_ShopBtn;
	/// <summary>
	/// コンプリートモードメインラベル
	/// </summary>
	[SerializeField] private UILabel m_CompMainLabel;
	/// <summary>
	/// コンプリートモード報酬カウント
	/// </summary>
	[SerializeField] private UILabel m_CompAwardCountLabel;

	public enum BalloonPos
	{
		right, above, below
	}

	#region バルーンタイトルのタイプ
	public enum State {
		none,
		processing,
		complete,
	}
	private State _State = State.none;
	public State state {
		get { return _State; }
		set { 
			_State = value;
			// Starts from the default background. Processing and complete swap in their own sprite
			// before it is applied to the UIButton.
			var backBtnBg = backBtnBg_;
			switch ( _State ) {
			case State.none:
				m_InCompMode.SetActive ( false );
				m_MainLabel.gameObject.SetActive ( true );
				// The label shows the type's attribute name, stretched vertically by its YScale;
				// complete resets the scale to one.
				m_MainLabel.text = attribute.Name;
				m_MainLabel.transform.localScale = new Vector3 ( 1.0f, attribute.YScale, 1.0f );
				break;
			case State.processing:
				m_InCompMode.SetActive ( true );
				m_ProcName.text = ProcName;
				backBtnBg = backBtnBg_InComp;
				m_MainLabel.gameObject.SetActive ( false );
				break;
			case State.complete:
				m_InCompMode.SetActive ( false );
				m_MainLabel.gameObject.SetActive ( true );
				m_MainLabel.text = procCompName;
				backBtnBg = backBtnBg_comp;
				m_MainLabel.transform.localScale = Vector3.one;
				break;
			}
			GetComponent<UIButton>().normalSprite = backBtnBg;
		}
	}
	#endregion
	#region 背景の色タイプ

	[SerializeField] string backBtnBg_ = "ButtonBackground_03";
	[SerializeField] string backBtnBg_InComp = "ButtonBackground_21";
	[SerializeField] string backBtnBg_comp = "ButtonBackground_21";

	public string BackBtnBg {
		get { return backBtnBg_; }
		set {
			backBtnBg_ = value;
			// Applies immediately, and the none state reuses this value on later switches.
			GetComponent<UIButton>().normalSprite = backBtnBg_;
		}
	}
	#endregion
	#region private

	public UIButton shopBtn {
		get { return m_ShopBtn; }
	}
	/// <summary>The jewels the speed-up costs now (HomeCheckFactoryTimeProc sets it as the time runs).</summary>
	public int requireJewel { get; set; }

	private HomeButtonAttribute attribute {
		get { return HomeButtonAttribute.GetAttr ( HomeButtonType ); }
	}

	public string PrimaryLabelStr {
		get { return m_ProcName.text; }
		set { m_ProcName.text = value; }
	}
	
	public int ProcCount {
		get { return _ProcCount; }
		set{ 
			_ProcCount = value; 
			// Uses thousands grouping, so 1234 shows ×1,234; with this pattern, 0 shows just ×.
			m_CompAwardCountLabel.text = string.Format ( "×{0:#,###}", _ProcCount );
		}
	}

	public string ProcName {
		get {
			return _ProcName;
		}
		set {
			_ProcName = value;
		}
	}

	public string procCompName {
		get {
			return _ProcCompName;
		}
		set {
			_ProcCompName = value;
		}
	}

	public void setTimeInfo ( DateTime CompTime, TimeSpan ProcTime ) {
		
		var nowTime = ShareTime.Now;
		var wholeTimeLeft = CompTime - nowTime;
		// Clamped so an overdue completion shows zero time left.
		if ( wholeTimeLeft < TimeSpan.Zero ) {
			wholeTimeLeft = TimeSpan.Zero;
		}

		m_TimeLeftLabel.text = ShareUtils.ToTimeString( wholeTimeLeft, timeString );

		// Progress is elapsed time over total time. For example, CompTime 10:30 with a 30 min
		// ProcTime began at 10:00, so at 10:15 fillAmount is 0.5.
		var begintime = CompTime - ProcTime;
		var elapedTime = nowTime - begintime;
		m_ProcProgBar.fillAmount = ( float ) ( elapedTime.TotalSeconds / ProcTime.TotalSeconds );
	}

	#endregion

	/// <summary>
	/// Four formats handed to ShareUtils.ToTimeString, whose unit words run from days down to
	/// seconds.
	/// </summary>
	private static string[] timeString = new string[] { "{0} 日 {1} 時間", "{1} 時間 {2} 分", "{2} 分 {3} 秒", "{3} 秒" };

	/// <summary>
	/// Start as empty delegates, so a click before assignment invokes nothing instead of a null
	/// delegate.
	/// </summary>
	public Action OnClickBtn = () => {};
	public Action OnClickNear = () => {};

	/// <summary>
	/// 処理中の名前
	/// </summary>
	private string _ProcName;
	private string _ProcCompName; // 処理完了時の名前
	private int _ProcCount; // 報酬個数

	void Awake () {
        UIEventListener.Get(gameObject).onClick += (obj) =>
        {
            OnClickBtn();
		};
		
		UIEventListener.Get ( shopBtn.gameObject ).onClick += ( obj ) => {
			OnClickNear();
		};
	}

	void OnEnable () {
		if ( HomeButtonType == HomeButtonType.productGuardian ) {

			Action setTutorial = () => {
				IsButtonLocked = ShareTutorial.getInstance ().GetPvpTutorialData ().isLocked;
			};

			// Only productGuardian locks, following the PVP tutorial's isLocked flag. The call
			// goes through GUI_Wait with a zero delay instead of running at once.
			SingletonBase<GUI_Wait>.Instance.WaitForSeconds ( setTutorial , 0f);
		}
	}
}
}
