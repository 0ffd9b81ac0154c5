/*
 * Shows one stage row of a quest list. Assigning stageData copies its name, wave count, stamina
 * cost, element, condition and boss flags and quest status into the NGUI widgets. The status is
 * applied last, because status 3 calls Lock, which switches the row to a locked layout and hides
 * the detail widgets. When the button is present and enabled, CheckPlay then compares the cost
 * with the player's stamina and greys the row if the stage cannot be played.
 */
using UnityEngine;

public class GUI_TownB_StageButton : MonoBehaviour
{
	// UIボタン.
	public UIButton uiButton;
	public int stageIndex;
	[SerializeField] private GUI_BasicButtonAnimation buttonButtonAnimation;	// 座標アニメーションスクリプト
	//クエスト状態
	public int questState
	{
		get{return _questState;}
		set
		{
			_questState = value;
			// The status sprite is set before Lock, so a locked row's Lock_01 sprite replaces it.
			// Status 3 is the only value that locks the row, and any other value unlocks it.
			questStatus.spriteName = GUI_SpriteName.Instance.GetQuestStatus(value);
			Lock(value==3);
		}
	}
	private int _questState;

	public string stageName{set{stageNameLabel.text = value;}}
	/// <summary>
	/// The number is wrapped in an NGUI colour tag, which the closing [-] ends.
	/// </summary>
	public int waveNumber{set{waveCountLabel.text = "[3c2b07]"+value.ToString()+"[-]";}}
	public int stamina{
		get{return _stamina;}
		set
		{
			_stamina = value;
			// The format groups thousands and keeps at least one digit, so 1234 shows as 1,234 and
			// 0 shows as 0.
			takePowerLabel.text = "[3c2b07]" + string.Format("{0:#,###0}", value) + "[-]";
		}
	}
	private int _stamina;

	public Share.ELEMENT_TYPE elementType
	{
		set
		{
			elementTypeSprite.spriteName = GUI_SpriteName.Instance.GetElementType(value);
		}
	}
	public bool isStaminaClear
	{
		set{staminaClear.gameObject.SetActive(value);}
	}
	public bool isPopulationClear
	{
		set{ populationClear.gameObject.SetActive(value); }
	}
	public bool isBoss
	{
		set{bossSprite.gameObject.SetActive(value);}
	}
	
	
	[SerializeField] private UISprite questStatus;
	[SerializeField] private UISprite elementTypeSprite;
	[SerializeField] private UILabel stageNameLabel;
	[SerializeField] private UILabel waveCountLabel;
	[SerializeField] private UILabel takePowerLabel;
	[SerializeField] private UISprite staminaClear;
	[SerializeField] private UISprite populationClear;
	[SerializeField] private UISprite bossSprite;
	[SerializeField] private UISprite backGround;
	[SerializeField] private GameObject lockIcon;

	private bool isLock = false;

	private UIWidget[] widgets;

	public Share.StageData stageData
	{
		get{ return _stageData; }
		set 
		{
			_stageData = value;
			
			stageName = value.name; //ステージ名(LABEL)
			stageIndex = value.stageIndex;
			waveNumber = value.battle; //ウェーブ数(LABEL)
			stamina = value.stamina; //消費スタミナ(LABEL)
			elementType = value.elementType; //属性(SPRITE)
			
			//行動不能状態確認
			isStaminaClear = value.isConditionPopulationClear;
			isPopulationClear = value.isConditionTimeClear;
			
			stageIndex = value.stageIndex;
			isBoss = value.isBoss;
			// This is set last because, when the status locks the row, Lock hides the boss and
			// condition sprites that were just turned on above.
			questState = value.status; //クエスト状態SPRITE

			// Playability is checked only for a row with an enabled button. A row without one
			// keeps its current colours.
			if(uiButton != null && uiButton.enabled)
			{
				CheckPlay();
			}
		}
	}
	Transform cachedTransformForPosition;			// 位置をキャッシュしておく用の変数.
	Transform cachedTransformForStageName;			// 位置をキャッシュしておく用の変数.
	Share.StageData _stageData; //ステージ内容

	Transform transformForPosition
	{
		get
		{
			// The transform is looked up once on first use and reused by every later Lock call.
			if (cachedTransformForPosition == null)
			{
				cachedTransformForPosition = questStatus.transform;
			}
			
			return cachedTransformForPosition;
		}
	}
	Transform transformForStageName
	{
		get
		{
			if (cachedTransformForStageName == null)
			{
				cachedTransformForStageName = stageNameLabel.transform;
			}
			
			return cachedTransformForStageName;
		}
	}

	void Start()
	{
		widgets = GetComponentsInChildren<UIWidget>();
	}

	//挑戦可能かどうかを行動力で判断する
	void CheckPlay()
	{
		Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
		Share.CastleData castleData = ShareFactoryDB.Instance.GetCastleData();

		bool playable = true;
		// A stage counts as unplayable only when its cost is above both the current stamina and
		// the castle's maximum stamina.
		if(playerData.Stamina < stamina
		   && castleData.MaxStamina < stamina
		   )
		{
			playable = false;
		}
		if(buttonButtonAnimation != null)
		{
			buttonButtonAnimation.isEnabled = playable;
		}
		// CheckPlay can run from the stageData setter before Start has collected the widgets, so
		// it collects them itself when the list is still null.
		if(null == widgets)
		{
			widgets = GetComponentsInChildren<UIWidget>();
		}
		foreach(UIWidget widget in widgets)
		{
			// Every child widget is dimmed to 30% grey except the stamina label. That label stays
			// white and turns its number red instead.
			if(widget.gameObject != takePowerLabel.gameObject)
			{
				widget.color = playable ? Color.white : new Color(0.3f,0.3f,0.3f,1.0f);
			}
			else
			{
				widget.color = Color.white;
				if(playable)
				{
					takePowerLabel.text = "[3c2b07]"+string.Format("{0:#,###0}", stamina)+"[-]";
				}
				else
				{
					takePowerLabel.text = "[FF0000]"+string.Format("{0:#,###0}", stamina)+"[-]";
				}
			}
		}
	}

	void Lock(bool isLock)
	{
		
		elementTypeSprite.gameObject.SetActive(!isLock);
		waveCountLabel.gameObject.SetActive(!isLock);
		takePowerLabel.gameObject.SetActive(!isLock);
		// The stamina, population and boss sprites follow the stage data; a locked row hides them.
		if(isLock)
		{
			staminaClear.gameObject.SetActive(false);
			populationClear.gameObject.SetActive(false);
			bossSprite.gameObject.SetActive(false);
		}
		lockIcon.SetActive(isLock);

		if(uiButton != null)
		{
			uiButton.normalSprite = isLock ? "SliceWindow_40" : "SliceWindow_19";
		}

		backGround.spriteName = isLock ? "SliceWindow_40" : "SliceWindow_19";
		if(isLock)
		{
			// The locked layout moves the status icon and centres a narrower name label. The else
			// branch restores the unlocked positions and sizes, so both branches must stay in
			// step.
			transformForPosition.localPosition = new Vector3(-241,2,0);
			questStatus.SetDimensions(64, 56);
			questStatus.spriteName = "Lock_01";


			stageNameLabel.pivot = UIWidget.Pivot.Center;
			stageNameLabel.width = 305;

			transformForStageName.localPosition = new Vector3(20,4,0);
		}
		else
		{
			transformForPosition.localPosition = new Vector3(-269,33,0);
			questStatus.SetDimensions(82, 56);

			stageNameLabel.pivot = UIWidget.Pivot.Left;
			stageNameLabel.width = 425;

			transformForStageName.localPosition = new Vector3(-173,19,0);
		}
	}
}
