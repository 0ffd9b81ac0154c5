/*
 * Drives one party slot in the battle UI. The troopData setter fills the icon, type sprites, rank
 * colour and skill gauge visibility, or shows an empty look when null, and sp feeds the gauge
 * fill. Checking the slot's toggle moves it left, shows its effect and writes slotIndex to the
 * properties singleton. Setting isUsableSkill swaps the gauge and the gauge background with iTween
 * moves built once in Awake. A skill fires either through OnClickSkillButton or through a leftward
 * swipe, tracked from OnPress through Update until OnRelease.
 */
using UnityEngine;
using System.Collections;

public partial class GUI_BattleB_UnitSlot : MonoBehaviour
{
	//==============================
	// パラメーター
	//==============================
	#region -- パラメーター --
	
	public int slotIndex;															// 対象の配列インデックス
	[SerializeField]
	private Transform m_scale;

	[SerializeField]
	private UISprite m_troopsSlotBackground;										// ユニットスロットの背景

	public UISprite unitImage;

	public Gui.TroopsImageTextures troopsImageTexture;

	[SerializeField]
	private UISprite m_spGaugeSprite;												// 必殺技ゲージ

	public UIToggle currentToggle;														// トグルボタン

	[SerializeField]
	private Transform m_skillGaugeTransform;

	[SerializeField]
	private Transform m_skillGaugeBGTransform;

	[SerializeField]
	private Transform m_skillSwipeTransform;

	[SerializeField]
	private Transform m_skillRankTransform;

	[SerializeField]
	private UITexture m_spRankSprite;

	[SerializeField]
	private Material m_spRankNormalMaterial;												// エフェクト

	[SerializeField]
	private Material m_spRankOddMaterial;

	private GUI_BattleB_Properties m_ps_BattleB_Properties;


	public UISprite elementTypeSprite;												// 相性


	public UISprite attackTypeSprite;


	[SerializeField]
	private UISprite m_skillStatusIconSprite;


	[SerializeField]
	private BoxCollider knockDestroyCol;

	public UISprite activeEffect;													// アクティブエフェクト
	

	// 非公開パラメーター
	private Share.TroopsData troops;
	/// <summary>
	/// Stays false until SetBattleStart, so toggle selections made before that do not send the
	/// SELECT action.
	/// </summary>
	bool m_isBattleStart = false;
	float m_sp;
	bool m_isUsableSkill;												
	Share.SKILL_STATUS_ICON_TYPE m_skillStatusIconType;
	/// <summary>
	/// iTween argument tables, built once in Awake and reused by every tween call.
	/// </summary>
	Hashtable ht;
	Hashtable ht_skillNotEnable;
	Hashtable ht_skillEnable;
	Hashtable ht_skillGaugeSwipe;
	Vector3 firstTouchPosition;
	/// <summary>
	/// True from OnPress (in layout mode with a usable skill) until OnRelease; Update tracks the
	/// swipe only while it is set.
	/// </summary>
	bool isEnableHold;
	Vector3 INACTIVE_POSITION = Vector3.zero;									// 非アクティブ判定の座標
	/// <summary>
	/// A checked slot's m_scale sits 30 units left of an unchecked one.
	/// </summary>
	Vector3 ACTIVE_POSITION = Vector3.left * 30;								// アクティブ判定の座標
	bool m_isEnabled = true;
	
	// 非公開パラメーター（ＳＰゲージ）
	private Vector3 VECTOR3_GAUGE = new Vector3( -58, 0, 0 );							
	/// <summary>
	/// Local x targets for the skill tweens. The gauge shows at -58 and hides at 0, and the
	/// background shows at -24 and hides at 10.
	/// </summary>
	private Vector3 VECTOR3_GAUGE_BACKGROUND_ENABLE = new Vector3( -24, 0, 0 );				// ゲージバックグラウンドの座標
	private Vector3 VECTOR3_GAUGE_BACKGROUND_NOT_ENABLE = new Vector3( 0, 0, 0 );
	private Vector3 VECTOR3_GAUGE_SWIPE = new Vector3( 10, 0, 0 );							// スワイプの座標

	#endregion パラメーター

	//==============================
	// アクセサ
	//==============================
	#region -- アクセサ --
	
	// タイプゲッター・セッター（背景・ラベル）
	public Share.UNIT_SLOT_TYPE typeSprite
	{
		set
		{
			// FRIEND shares the leader background, and any other value leaves the background as it
			// was. Only SUB gets the odd rank material.
			switch( value )
			{
				case Share.UNIT_SLOT_TYPE.LEADER:
					m_troopsSlotBackground.spriteName = "LeaderBackground_02";			// 隊長
					break;
				case Share.UNIT_SLOT_TYPE.SUB:
					m_troopsSlotBackground.spriteName = "SubBackground_01";				// 副隊長
					break;
				case Share.UNIT_SLOT_TYPE.FRIEND:
					m_troopsSlotBackground.spriteName = "LeaderBackground_02";							// フレンド
					break;
			}

			m_spRankSprite.material = ( value == Share.UNIT_SLOT_TYPE.SUB )? 
				m_spRankOddMaterial : m_spRankNormalMaterial;
		}
	}

	// バトルUIプロパティ参照
	private GUI_BattleB_Properties properties
	{
		get
		{
			// Fetched from the singleton on first use and cached.
			if( m_ps_BattleB_Properties == null )
			{
				m_ps_BattleB_Properties = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance;
			}
			return m_ps_BattleB_Properties;
		}
	}

	// 部隊データゲッター・セッター
	public Share.TroopsData troopData
	{
		get { return troops; }
		set
		{
			// Stored before the branch, so troopData reads back null for an empty slot, which
			// makes the toggle and collider setters ignore that slot.
			troops = value;
			
			if( value == null )
			{
				// 空のスロットを設定
				SetEmptySlot();
			}
			else
			{
				Share.TroopsInformation troopsInfo = value;
				// 部隊スプライト設定
				unitImage.setTroopsIcon( value.TroopsNo );
				elementTypeSprite.spriteName = GUI_SpriteName.Instance.GetElementType( troopsInfo.PLVMaster.ElementType );
				attackTypeSprite.spriteName = GUI_SpriteName.Instance.GetAttackType( troopsInfo.PLVMaster.AttackType );

				// Elements not listed keep the previous rank colour.
				switch( troopsInfo.PLVMaster.ElementType )
				{
					case Share.ELEMENT_TYPE.FIRE:	m_spRankSprite.color = Color.red;		break;
					case Share.ELEMENT_TYPE.LEAF:	m_spRankSprite.color = Color.green;		break;
					case Share.ELEMENT_TYPE.WATER:	m_spRankSprite.color = Color.cyan;		break;
					case Share.ELEMENT_TYPE.BRIGHT:	m_spRankSprite.color = Color.yellow;		break;
					case Share.ELEMENT_TYPE.DARK:	m_spRankSprite.color = Color.magenta;	break;
				}
				// バグ対策仮
				if(Gui.Root.Instance != null)
				{
					// The gauge and its background are shown only for troops with
					// SpecialAttackParam, and are not touched at all when Gui.Root.Instance is
					// null.
					m_skillGaugeTransform.gameObject.SetActive( troopsInfo.SpecialAttackParam == null? false: true );
					m_skillGaugeBGTransform.gameObject.SetActive( troopsInfo.SpecialAttackParam == null? false: true );
				}
			}
		}
	}
	
	/// <summary>
	/// 空のスロットを設定する機能
	/// </summary>
	private void SetEmptySlot()
	{
		unitImage.spriteName = "EmptyBackground_01";
		elementTypeSprite.spriteName = "none";
		attackTypeSprite.spriteName = "none";
		m_skillGaugeTransform.gameObject.SetActive( false );
		m_skillGaugeBGTransform.gameObject.SetActive( false );
	}
	
	// 初期化
	private void Awake()
	{
		// The tween tables must exist before isUsableSkill is first set, since
		// SwitchSkillEnableAnim passes them to iTween.
		m_isBattleStart = false;

		// Hashtableを作る
		CreateTweenHashTable();
	}
	
	public void SetBattleStart(){
		m_isBattleStart = true;
	}

	// 必殺技ゲージゲッター・セッター
	public float sp
	{
		get { return m_sp; }
		set
		{
			m_sp = value;
			// Used directly as the sprite's fill amount, so 0 is empty and 1 is full.
			m_spGaugeSprite.fillAmount = value;
		}
	}

	// アクティブフラグゲッター・セッター
	public bool isEnabled
	{
		get { return m_isEnabled; }
		set
		{
			m_isEnabled = value;
			unitImage.color = value ? Color.white : Color.gray;
		}
	}

	// 必殺技発動フラグゲッター・セッター
	public bool isUsableSkill
	{
		get { return m_isUsableSkill; }
		set
		{
			m_isUsableSkill = value;
			// ※バグ対策仮
			if(Gui.Root.Instance != null)
			{ 
				// The gauge animation runs only when Gui.Root.Instance is present, but the rank
				// sprite is toggled in every case.
				SwitchSkillEnableAnim();
			}
			// ユニットランクの表示切替
			m_spRankSprite.gameObject.SetActive( value );
		}
	}

	// 必殺技ステータスアイコン タイプゲッター・セッター
	public Share.SKILL_STATUS_ICON_TYPE skillStatusIconType
	{
		get { return m_skillStatusIconType; }
		set
		{
			m_skillStatusIconType = value;
			m_skillStatusIconSprite.spriteName = GUI_SpriteName.Instance.GetSkillStatusIconType( value );
		}
	}

	/// <summary>
	/// 編成スロットのトグル判定時のアクティブ判定ゲッター・セッター
	/// </summary>
	public bool isToggleBoxColliderEnable
	{
		get { return knockDestroyCol.enabled; }
		// An empty slot keeps the collider off, whatever value is given.
		set { knockDestroyCol.enabled = troopData == null? false: value; }
	}


	/// <summary>
	/// 編成スロットのトグルフラグゲッター・セッター
	/// </summary>
	public bool isToggleOn
	{
		get { return currentToggle.isChecked; }
		set
		{
			// Ignored for an empty slot or a disabled toggle; the toggle is written only when its
			// state differs.
			if( troopData == null || isToggleUsed == false )
			{ return; }
			if( currentToggle.isChecked != value )
			{
				currentToggle.isChecked = value;
			}
		}
	}

	/// <summary>
	/// トグル使用を操作する機能
	/// </summary>
	public bool isToggleUsed
	{
		get { return currentToggle.enabled; }
		set
		{
			// 部隊が空ならば、操作しない
			if( troopData == null )
			{ return; }
			currentToggle.enabled = value;
		}
	}
	#endregion アクセサ

	//==============================
	// 関数
	//==============================
	#region -- 関数 --
	
	/// <summary>
	/// ToggleのValueが変更されたとき
	/// </summary>
	public void OnValueChange()
	{
		// Runs on both checking and unchecking. Checked shows the effect, moves left and records
		// slotIndex; unchecked hides the effect and moves back.
		if( currentToggle.isChecked )
		{
			// チェック時にアクティブエフェクトを表示する
			activeEffect.gameObject.SetActive( true );
			m_scale.localPosition = ACTIVE_POSITION;
			

			// スロット番号を保持する
			if( properties.slotIndex != slotIndex )
			{
				properties.slotIndex = slotIndex;
			}

			if( m_isBattleStart )
			{
				ShareAction.Instance.GameAction( Share.ACTION.SELECT );
			}
		}
		else
		{
			activeEffect.gameObject.SetActive( false );
			m_scale.localPosition = INACTIVE_POSITION;
		}
	}
	
	/// <summary>
	/// 必殺技ボタン押下時
	/// </summary>
	public void OnClickSkillButton()
	{
		// Same path as a completed swipe in OnSwipe: nothing happens unless the skill is usable.
		if( isUsableSkill )
		{
			ShareAction.Instance.GameAction( Share.ACTION.TAP );
			// インデックス番号を保持する
			properties.selectedSkillIndex = slotIndex;
			// 必殺技ボタンを押したときのイベントを実行する
			EventDelegate.Execute( properties.onClickSkillButton );
		}
	}

	//Hashtableを作る
	private void CreateTweenHashTable()
	{
		const float MOVE_TIME = 0.1f;

		ht = iTween.Hash( "position", VECTOR3_GAUGE,
								"time", MOVE_TIME,
								"islocal", true );

		ht_skillNotEnable = iTween.Hash( "position", VECTOR3_GAUGE_BACKGROUND_NOT_ENABLE,
								"time", MOVE_TIME,
								"islocal", true,
								"oncomplete", "OnHideSPGauge" );

		ht_skillEnable = iTween.Hash( "position", VECTOR3_GAUGE_BACKGROUND_ENABLE,
								"time", MOVE_TIME,
								"islocal", true );

		ht_skillGaugeSwipe = iTween.Hash( "position", VECTOR3_GAUGE_SWIPE,
								"time", MOVE_TIME,
								"islocal", true,
								"oncomplete", "OnHideSPSwipe" );
	}

	// スキルゲージ切り替えアニメ
	private void SwitchSkillEnableAnim()
	{
		// 必殺可能ならば
		if( isUsableSkill )
		{
			// 必殺ゲージをしまう
			iTween.MoveTo( m_skillGaugeTransform.gameObject, ht_skillNotEnable );
			// Becoming usable: the gauge slides to x 0 while the background is activated and
			// slides to -24, and the swipe object appears.
			m_skillGaugeBGTransform.gameObject.SetActive( true );

			// 必殺ゲージを出す
			iTween.MoveTo( m_skillGaugeBGTransform.gameObject, ht_skillEnable );
			m_skillSwipeTransform.gameObject.SetActive( true );
		}
		// 不可能であれば
		else
		{
			// 必殺ゲージをしまう
			iTween.MoveTo( m_skillGaugeBGTransform.gameObject, ht_skillGaugeSwipe );
			// Becoming unusable: the background slides to x 10 while the gauge is activated and
			// slides back to -58. The swipe object is hidden and re-centred.
			m_skillGaugeTransform.gameObject.SetActive( true );

			// 必殺ゲージを出す
			iTween.MoveTo( m_skillGaugeTransform.gameObject, ht );
			m_skillSwipeTransform.gameObject.SetActive( false );
			m_skillSwipeTransform.localPosition = Vector3.zero;
		}
		m_skillRankTransform.gameObject.SetActive( isUsableSkill );
	}

	//　ゲージを非アクティブにする
	void	OnHideSPGauge()
	{
		m_skillGaugeTransform.gameObject.SetActive( false );
	}

	//　ゲージ背景を非アクティブにする
	void OnHideSPSwipe()
	{
		// Checks the flag again, because it may have turned true during the 0.1 s slide.
		if(!m_isUsableSkill){
			m_skillGaugeBGTransform.gameObject.SetActive( false );
		}
	}

	#region -- スキルスワイプ --
	void Update()
	{
		// スライド中ならば、スキルスワイプ処理を行う
		if( isEnableHold )
		{
			// Only leftward drags count; moving right of the start point gives 0.
			float swipe = Mathf.Max( 0, firstTouchPosition.x - UnityEngine.Input.mousePosition.x );
			// The drag as a fraction of 30% of the screen width. Example on a 1000 px wide screen:
			// a 150 px drag gives 0.5, scale x 3 and y 0.6, and puts the swipe object at -150. A
			// 300 px drag gives 1 and fires OnSwipe.
			float swipeRet = Mathf.Max( 0, swipe / NGUITools.screenSize.x / 0.3f );
			Vector3 temp = Vector3.one;
			temp.x = 1 + 4 * swipeRet;
			temp.y = 1 - swipeRet  * 0.8f;
			m_skillGaugeBGTransform.localScale = temp;
			m_skillSwipeTransform.localPosition = Vector3.left * 300  * swipeRet;

			// 必殺技発動プロセスを開始する
			if( swipeRet >= 1 )
			{ OnSwipe(); }
		}
	}

	//　押し始め
	public void OnPress()
	{
		// The hold starts only in battle layout mode with a usable skill, but the start position
		// is recorded either way.
		isEnableHold = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.isBattleLayoutMode && isUsableSkill && true;
		firstTouchPosition = UnityEngine.Input.mousePosition;
	}

	// プレス解除
	// スワイプをキャンセルする
	public void OnRelease()
	{
		isEnableHold = false;
		m_skillSwipeTransform.localPosition = Vector3.zero;
		// The background's scale springs back to one over 0.3 s with an elastic ease.
		iTween.ScaleTo( m_skillGaugeBGTransform.gameObject, iTween.Hash( "islocal", true, "scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutElastic ) );
	}

	//スワイプ成功
	void OnSwipe()
	{
		// Releases first, so Update stops tracking and the background scales back before the skill
		// event fires.
		OnRelease();
		// 必殺が使えるか
		if( isUsableSkill )
		{
			ShareAction.Instance.GameAction( Share.ACTION.TAP );
			// インデックス番号を保持する
			properties.selectedSkillIndex = slotIndex;
			// 必殺技ボタンを押したときのイベントを実行する
			EventDelegate.Execute( properties.onClickSkillButton );
		}
	}
	#endregion
	#endregion 関数
}
