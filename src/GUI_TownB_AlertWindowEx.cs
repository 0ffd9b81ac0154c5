using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using UnityEngine;
using System;
using Gui.alert;


/// <summary>
/// A single window that hosts one content panel at a time. The panels are loaded lazily through
/// Contents, and the window registers with the back-button stack while it is active.
/// </summary>
[Gui.PrefabPath("GUI/Alert/AlertWindowEx")]
public partial class GUI_TownB_AlertWindowEx : Gui.SingletonBase<GUI_TownB_AlertWindowEx>
	, Gui.IInitialize
{
	/// <summary>
	/// 原点
	/// </summary>
	public const int ORIGNAL_DEPTH = 10001;
	/// <summary>
	/// バックグラウンドのデフォルト値
	/// </summary>
	public const float BG_DEFAULT_X = 0f;
	/// <summary>
	/// バックグラウンドのデフォルト値
	/// </summary>
	public const float BG_DEFAULT_Y = 0f;
	/// <summary>
	/// バックグラウンドのデフォルト値
	/// </summary>
	public const int BG_DEFAULT_WIDTH = 720;
	/// <summary>
	/// バックグラウンドのデフォルト値
	/// </summary>
	public const int BG_DEFAULT_HEIGHT = 450;

	/// <summary>
	/// マスクスプライト
	/// </summary>
	[SerializeField]
	private UISprite alertMask;
	/// <summary>
	/// マスクのコライダー
	/// </summary>
	[SerializeField]
	private BoxCollider alertMaskCollider;
	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField]
	private UILabel titleLabel;
	/// <summary>
	/// 「戻る」ボタン
	/// </summary>
	[SerializeField]
	private UIButton btnBack;
	/// <summary>
	/// バックグラウンドスプライト
	/// </summary>
	[SerializeField]
	private UISprite bgSprite;
	/// <summary>
	/// コンテンツ
	/// </summary>
	[SerializeField]
	private Contents contents;
	/// <summary>
	/// マスクの矩形データ
	/// </summary>
	private Rect alertMaskRect;
	/// <summary>
	/// 閉じる操作の代わりに一度だけ呼ばれる処理
	/// </summary>
	public System.Action willShowAlert;
	/// <summary>
	/// 最前面描画用のPanel
	/// </summary>
	private UIPanel _alertWindowPanel;
	/// <summary>
	/// カレントコンテンツ
	/// </summary>
	private GUI_TownB_AlertContentBase currentContent;
	/// <summary>
	/// 戻る通知
	/// </summary>
	private BackNotifier backNotifier;
	/// <summary>
	/// 表示時のコールバック
	/// </summary>
	private System.Action onShowAction = () => { };
	/// <summary>
	/// 展開後のコールバック
	/// </summary>
	private System.Action onCloseAction;
    /// <summary>
    /// Show時のイベント
    /// </summary>
    public event Action onShow
    {
        add
        {
            // The onShow backing delegate starts as an empty lambda, so callOnShow can invoke it
            // without a null check.
            onShowAction += value;
        }
        remove
        {
            onShowAction -= value;
        }
    }

    /// <summary>
    /// Hide時のイベント
    /// </summary>
    public event Action onClose
    {
        add
        {
            // reset() replaces onCloseAction with an empty lambda on every disable, so any
            // subscriptions added here last only for a single showing.
            onCloseAction += value;
        }
        remove
        {
            onCloseAction -= value;
        }
    }
    /// <summary>
    /// real contents.
    /// </summary>
    public Contents realContents
    {
	    get
	    {
		    return contents;
	    }
    }

	/// <summary>
	/// リストのDepth
	/// </summary>
	/// <value>The depth of the list.</value>
	public int listDepth
	{
		get
		{
			// The alert panel's depth, which is restored to ORIGNAL_DEPTH on reset so that other
			// callers can stack lists above it.
			return alertWindowPanel.depth;
		}
	}

	/// <summary>
	/// 戻るボタンのアクティブを管理
	/// </summary>
	/// <value><c>true</c> if is active back button; otherwise, <c>false</c>.</value>
	public bool isActiveBackButton
	{
		get
		{
			return btnBack.gameObject.activeSelf;
		}
		set
		{
			btnBack.gameObject.SetActive(value);
		}
	}

    /// <summary>
    /// 重ねて表示されてるアラートを通すか
    /// </summary>
    private bool _enableInput;
    public bool enableInput
	{
		get
		{
			return _enableInput;
		}
		set
		{
			// Checked only by the mask-tap handler; the back button closes the window regardless
			// of this flag.
			_enableInput = value;
		}
	}

	/// <summary>
    /// Gets the background position size.
    /// </summary>
    /// <value>The background position size.</value>
    public Rect backgorundPosSize
    {
        get{
            return new Rect(
                bgSprite.transform.localPosition.x,
                bgSprite.transform.localPosition.y,
                bgSprite.width,
                bgSprite.height
            );
        }
    }

    /// <summary>
    /// 背景の横幅
    /// </summary>
    public int backgroundWidth
    {
	    get
	    {
		    return bgSprite.width;
	    }
	    set
	    {
		    bgSprite.width = value;
	    }
    }

    /// <summary>
    /// 背景の高さ
    /// </summary>
    public int backgroundHeight
    {
	    get
	    {
		    return bgSprite.height;
	    }
	    set
	    {
		    bgSprite.height = value;
	    }
    }
	/// <summary>
	/// 初期位置
	/// </summary>
	public Rect areaDefault
	{
		get
		{
			return new Rect(BG_DEFAULT_X, BG_DEFAULT_Y, BG_DEFAULT_WIDTH, BG_DEFAULT_HEIGHT);
		}
	}

	/// <summary>
	/// 深度を制御します
	/// </summary>
	/// <value>The local z.</value>
	public float localZ
	{
		get
		{
			return transform.localPosition.z;
		}
		set
		{
			Vector3 position = transform.localPosition;
			position.z = value;
			transform.localPosition = position;
		}
	}

	/// <summary>
	/// バックグラウンドのコンポーネント
	/// </summary>
	/// <value>The background sprite.</value>
	public UISprite backgroundSprite
	{
		get
		{
			return bgSprite;
		}
	}

	/// <summary>
	/// 親である最前面に描画されるパネルのコンポーネント
	/// </summary>
	/// <value>The alert window panel.</value>
	private UIPanel alertWindowPanel
	{
		get
		{
			// The panel is cached on first use: first the one on this object, otherwise the
			// parent's. If neither has a UIPanel, the later depth access fails.
			if (this._alertWindowPanel == null)
			{
				this._alertWindowPanel = transform.GetComponent<UIPanel>();
				if (this._alertWindowPanel == null)
				{
					this._alertWindowPanel = transform.parent.GetComponent<UIPanel>();
				}
			}
			return this._alertWindowPanel;
		}
	}

	/// <summary>
	/// アラートタイトルを変更
	/// </summary>
	/// <param name="title">Title.</param>
	public void setTitle(string title)
	{
		titleLabel.text = title;
	}

	/// <summary>
	/// Show the specified content and areaDefault.
	/// </summary>
	/// <param name="content">Content.</param>
	/// <param name="areaDefault">Area.</param>
	public void show(GUI_TownB_AlertContentBase content, Rect areaDefault = default(Rect))
	{
		// Only one content is shown at a time, so the previous content is deactivated before the
		// new one is made current.
		if (this.currentContent != null)
		{
			this.currentContent.gameObject.SetActive(false);
		}
		this.currentContent = content;

		if (this.currentContent != null)
		{
			this.currentContent.gameObject.SetActive(true);
		}

		gameObject.SetActive(true);
		// A zero Rect is the sentinel for "use the default", so a caller can never request a
		// genuine 0x0 rect at the origin.
		if (areaDefault == default(Rect))
			setDefaultRect();
		else
			setBackgorundPosSize(areaDefault);
		
		// The collider is resized after the size change, so hits match the new background bounds.
		bgSprite.ResizeCollider();
	}

	/// <summary>
	/// Sets the background position size.
	/// </summary>
	/// <param name="backgorundPosSize">Background position size.</param>
	public void setBackgorundPosSize(Rect backgorundPosSize)
	{
		//BG位置を設定
		Vector3 localPosition = bgSprite.transform.localPosition;
		localPosition.x = backgorundPosSize.x;
		localPosition.y = backgorundPosSize.y;
		bgSprite.transform.localPosition = localPosition;
		//BGサイズを設定
		bgSprite.width = (int)backgorundPosSize.width;
		bgSprite.height = (int)backgorundPosSize.height;
	}

	/// <summary>
	/// Sets the background position size.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void setBackgorundPosSize(float x, float y, int width, int height)
	{
		setBackgorundPosSize(new Rect(x, y, width, height));
	}

	/// <summary>
	/// Sets the size.
	/// </summary>
	/// <param name="width">Width.</param>
	public void setSize(int width, int height)
	{
		// setSize always re-centres the background at (0,0) and discards any earlier position.
		setBackgorundPosSize(new Rect(0, 0, width, height));
	}

	/// <summary>
	/// 隠す
	/// </summary>
	public void hide()
	{
		// The window is deactivated first. Its OnDisable then runs reset() and pops the back
		// notifier before the content's closing() runs, so a content that reopens the window from
		// closing() starts from a reset state.
		gameObject.SetActive(false);
		if (currentContent != null)
		{
			currentContent.gameObject.SetActive(false);
			currentContent.closing();
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void init()
	{
		// Listeners are wired here rather than in Awake, so init must be called exactly once or
		// the click handlers will stack.
		reset();
		observeEvt();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		backNotifier = new BackNotifier(
			() =>
			{
				// The back key only acts when the on-screen back button is visible and enabled, so
				// hiding the button also disables the hardware back key.
				if (btnBack.gameObject.activeInHierarchy && btnBack.enabled)
				{
					// Sending OnClick through the listener reuses the button's own handler,
					// including the willShowAlert interception.
					UIEventListener.Get(btnBack.gameObject).SendMessage("OnClick");
				}
			},
			false,
			0.5f
		);
	}

	/// <summary>
	/// On the enable.
	/// </summary>
	void OnEnable()
	{
		// The push in OnEnable pairs with the pop in OnDisable, which keeps the back-observer
		// stack balanced across show and hide.
		BackObserver.config.Push(backNotifier);
	}

	/// <summary>
	/// On the disable.
	/// </summary>
	void OnDisable()
	{
		reset();
		BackObserver.config.Pop();
	}

	/// <summary>
	/// ボタンのイベントを設定する
	/// </summary>
	private void observeEvt()
	{
		UIEventListener.Get(alertMask.gameObject).onClick += (GameObject target) =>
		{
			// A mask tap is ignored while input is disabled, which makes the alert modal to
			// outside taps.
			if (!enableInput)
				return ;
			
			// When willShowAlert is set, the first close attempt runs it instead of closing and
			// then clears it, so a second attempt closes the window.
			if (willShowAlert != null)
			{
				willShowAlert();
				willShowAlert = null;
				return ;
			}

            //閉じる
            ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
			// onCloseAction runs before hide(), and therefore before reset() replaces it.
			onCloseAction();
			hide();
		};
		UIEventListener.Get(btnBack.gameObject).onClick += (go) =>
		{
			if (willShowAlert != null)
			{
				willShowAlert();
				willShowAlert = null;
				return ;
			}
			//閉じる
            ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
			onCloseAction();
			hide();
		};

		// This requires a GUI_TownB_ShowBounding on the same object, otherwise init throws here.
		GUI_TownB_ShowBounding bounding = GetComponent<GUI_TownB_ShowBounding>();
		bounding.onComplete += () =>
		{
			callOnShow();
		};
	}

	private void callOnShow()
	{
		onShowAction();
		
		//描画を更新する
		float alpha = bgSprite.alpha;
		// The alpha is nudged and then restored to force NGUI to rebuild the widget, so content
		// that appeared during the animation gets redrawn.
		bgSprite.alpha = alpha - 0.01f;
		bgSprite.alpha = alpha;
	}

	/// <summary>
	/// Resets this instance.
	/// </summary>
	private void reset()
	{
		//Depthを元に戻す
		alertWindowPanel.depth = ORIGNAL_DEPTH;
		//OK等を押せる状態に
		enableInput = true;
		// Back button visibility is restored, since contents such as the roster-full alert may
		// have hidden it.
		isActiveBackButton = true;
		localZ = 0f;
		willShowAlert = null;
		// The close action is reset to an empty lambda, so onCloseAction() can be invoked without
		// a null check and stale subscribers are dropped.
		onCloseAction = () => { };
		setDefaultRect();
	}

	/// <summary>
	/// Sets the default rect.
	/// </summary>
	private void setDefaultRect()
	{
		Rect rect = new Rect(
			GUI_TownB_AlertWindowEx.BG_DEFAULT_X,
			GUI_TownB_AlertWindowEx.BG_DEFAULT_Y,
			GUI_TownB_AlertWindowEx.BG_DEFAULT_WIDTH,
			GUI_TownB_AlertWindowEx.BG_DEFAULT_HEIGHT
		);
		setBackgorundPosSize(rect);
	}

	/// <summary>
	/// コンテンツ一覧
	/// </summary>
	[Serializable]
	public class Contents
	{
		/// <summary>
		/// The alert basic.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertBasic alertBasic;
		/// <summary>
		/// The alert shortage.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertLackJewel alertLackJewel;
		/// <summary>
		/// The alert confirm buy.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertConfirmBuy _alertConfirmBuy;
		/// <summary>
		/// The alert confirm gacha.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertConfirmGacha _alertConfirmGacha;
		/// <summary>
		/// The alert troops data over.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertTroopsDataOver _alertTroopsDataOver;
		/// <summary>
		/// The alert confirm basic.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertConfirmBasic _alertConfirmBasic;
		/// <summary>
		/// The alert confirm mini.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertConfirmBasicV _alertConfirmMini;
		/// <summary>
		/// The alert friend edit.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertFriendEdit _alertFriendEdit;
		/// <summary>
		/// The alert login bonus.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertLoginBonus _alertLoginBonus;
		/// <summary>
		/// The alert gat item.
		/// </summary>
		[SerializeField]
		private GUI_TownB_GetItem _alertGatItem;
		/// <summary>
		/// The alert bonus.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertBonus _alertBonus;
		/// <summary>
		/// The alert item data over.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertItemDataOver _alertItemDataOver;
		/// <summary>
		/// The alert guardian data over.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertGuardianDataOver _alertGuardianDataOver;
		/// <summary>
		/// The alert web view.
		/// </summary>
		[SerializeField]
		private GUI_TownB_AlertWebView _alertWebView;
		/// <summary>
		/// The alert confirm backup.
		/// </summary>
		[SerializeField]
		private Gui.AlertConfirmBackup _alertConfirmBackup;
		/// <summary>
		/// The sp alert.
		/// </summary>
		[SerializeField]
		private SpConfirm _spAlert;
		/// <summary>
		/// The alert offense.
		/// </summary>
		[SerializeField]
		private OffenseConfirm _alertOffense;
		/// <summary>
		/// The alert defense.
		/// </summary>
		[SerializeField]
		private DefenseConfirm _alertDefense;
		/// <summary>
		/// The alert confirm permission for lobi rec.
		/// </summary>
		[SerializeField]
		private Gui.AlertConfirmLobiRecPermission _alertConfirmPermissionForLobiRec;
		/// <summary>
		/// The alert lobirec setting before battle.
		/// </summary>
		[SerializeField]
		private Gui.AlertSettingLobiRecBeforeBattle _alertLobirecSettingBeforeBattle;

		/// <summary>
		/// alert hash key:type
		/// </summary>
		public Dictionary<Type, GUI_TownB_AlertContentBase> alertHash;

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert basic.</value>
		public GUI_TownB_AlertBasic alertBasicC
		{
			get
			{
				return getAlert(ref alertBasic);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert shortage</value>
		public GUI_TownB_AlertLackJewel alertShortage
		{
			get
			{
				return getAlert(ref alertLackJewel);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert confirm buy.</value>
		public GUI_TownB_AlertConfirmBuy alertConfirmBuy
		{
			get
			{
				return getAlert(ref this._alertConfirmBuy);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert confirm gacha.</value>
		public GUI_TownB_AlertConfirmGacha alertConfirmGacha
		{
			get
			{
				return getAlert(ref _alertConfirmGacha);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert troops data over.</value>
		public GUI_TownB_AlertTroopsDataOver alertTroopsDataOver
		{
			get
			{
				return getAlert(ref this._alertTroopsDataOver);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert confirm basic.</value>
		public GUI_TownB_AlertConfirmBasic alertConfirmBasic
		{
			get
			{
				return getAlert(ref _alertConfirmBasic);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert confirm mini.</value>
		public GUI_TownB_AlertConfirmBasicV alertConfirmMini
		{
			get
			{
				return getAlert(ref this._alertConfirmMini);
			}
		}

		/// <summary>
		/// Contentシーン取得(リソース読み込み)
		/// </summary>
		/// <value>The alert friend edit.</value>
		public GUI_TownB_AlertFriendEdit alertFriendEdit
		{
			get
			{
				return getAlert(ref _alertFriendEdit);
			}
		}
		
		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert login bonus.</value>
		public GUI_TownB_AlertLoginBonus alertLoginBonus
		{
			get
			{
				return getAlert(ref this._alertLoginBonus);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert gat item.</value>
		public GUI_TownB_GetItem alertGatItem
		{
			get
			{
				return getAlert(ref this._alertGatItem);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert bonus.</value>
		public GUI_TownB_AlertBonus alertBonus
		{
			get
			{
				return getAlert(ref _alertBonus);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert item data over.</value>
		public GUI_TownB_AlertItemDataOver alertItemDataOver
		{
			get
			{
				return getAlert(ref this._alertItemDataOver);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert guardian data over.</value>
		public GUI_TownB_AlertGuardianDataOver alertGuardianDataOver
		{
			get
			{
				return getAlert(ref this._alertGuardianDataOver);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert web view.</value>
		public GUI_TownB_AlertWebView alertWebView
		{
			get
			{
				return getAlert(ref _alertWebView);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert confirm backup.</value>
		public Gui.AlertConfirmBackup alertConfirmBackup
		{
			get
			{
				return getAlert(ref _alertConfirmBackup);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The sp alert.</value>
		public SpConfirm spAlert
		{
			get
			{
				return getAlert(ref _spAlert);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert offense.</value>
		public OffenseConfirm alertOffense
		{
			get
			{
				return getAlert(ref _alertOffense);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert defense.</value>
		public DefenseConfirm alertDefense
		{
			get
			{
				return getAlert(ref _alertDefense);
			}
		}

		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert confirm permission for lobi rec.</value>
		public Gui.AlertConfirmLobiRecPermission alertConfirmPermissionForLobiRec
		{
			get
			{
				return getAlert(ref _alertConfirmPermissionForLobiRec);
			}
		}
		/// <summary>
		/// Contentシーンの取得(リソース読み込み)
		/// </summary>
		/// <value>The alert lobirec setting before battle.</value>
		public Gui.AlertSettingLobiRecBeforeBattle alertLobirecSettingBeforeBattle
		{
			get
			{
				return getAlert(ref _alertLobirecSettingBeforeBattle);
			}
		}

		/// <summary>
		/// load prefab and create instance.
		/// </summary>
		public GUI_TownB_AlertContentBase getAlert(Type alertName)
		{
            if (alertHash == null)
            {
				// The map is built once, from every field whose type derives from the content
				// base. Two fields of the same type would make ToDictionary throw.
				alertHash = getContentFields().ToDictionary(f => f.FieldType, f => f.GetValue(this) as GUI_TownB_AlertContentBase);
			}
			// A type with no matching field throws KeyNotFoundException.
			GUI_TownB_AlertContentBase alert = alertHash[alertName];
			if (alert == null)
			{
				//IsAttribute取得
				GUI_TownB_AlertAttribute att = Attribute.GetCustomAttribute(alertName, typeof(GUI_TownB_AlertAttribute)) as GUI_TownB_AlertAttribute;
				// Without the attribute, null is returned and nothing is loaded.
				if (att != null)
				{
					MonoBehaviour obj = Resources.Load(att.ResourcePath, alertName) as MonoBehaviour;
					GUI_TownB_AlertWindowEx parent = GUI_TownB_AlertWindowEx.Instance;
					
					//インスタンスを生成
					GameObject prefabInstance = NGUITools.AddChild(parent.gameObject, obj.gameObject);
					alert = prefabInstance.GetComponent(alertName) as GUI_TownB_AlertContentBase;
					// setup runs before caching, so contents can bind anchors to the parent, as
					// the web view does.
					alert.setup(parent);

					// Only the map is updated here. The typed field itself is filled by the
					// generic getAlert through its ref argument.
					alertHash[alertName] = alert;
				}
			}

			return alert;
		}

		/// <summary>
		/// get Alert
		/// </summary>
		/// <returns>The alert.</returns>
		/// <param name="alert">Alert.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T getAlert<T>(ref T alert)
		where T : GUI_TownB_AlertContentBase
		{
			if (alert != null)
				return alert;

			alert = getAlert(typeof(T)) as T;
			return alert;
		}

		/// <summary>
		/// import query
		/// </summary>
		/// <returns>The content fields.</returns>
		public IEnumerable<FieldInfo> getContentFields()
		{
			const BindingFlags BINDING_ATTR = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField;
			FieldInfo[] fields = GetType().GetFields(BINDING_ATTR);
			// IsSubclassOf excludes the base type itself, so a field declared as
			// GUI_TownB_AlertContentBase would not be registered.
			return fields.Where(f => f.FieldType.IsSubclassOf(typeof(GUI_TownB_AlertContentBase)));
		}
	}
}
