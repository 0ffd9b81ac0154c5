/*
 * Displays one quest entry as a button. Assigning questData fills the name label, world icon,
 * status icon and bonus labels in one step, through property setters that each update their own
 * widget. typeQuest separately picks the background sprite name for the button and the experience
 * sprite. UpdateTimeLeft can be called repeatedly to refresh the bonus countdown; for special
 * quests with an expired bonus, it switches the time label to the quest's own period text. Sprite
 * names come from GUI_SpriteName, which is fetched lazily and then cached.
 */
using UnityEngine;

/// <summary>
/// 街画面クエストボタン
/// </summary>
public class GUI_TownB_QuestButton : MonoBehaviour {

	/// <summary>クエスト番号</summary>
	public int questIndex;
	
	public UIButton uiButton;
	[SerializeField] UILabel nameLabel;
	[SerializeField] UISprite worldSprite;
	[SerializeField] protected UISprite statusSprite;
	[SerializeField] UILabel bonusLabel;
	[SerializeField] UILabel timeLimitLabel;
	[SerializeField] UISprite expSprite;
	
	GUI_SpriteName spriteName;
	/// <summary>
	/// GUI_SpriteName.Instance is looked up only while the cached field is null; later reads reuse
	/// the stored reference.
	/// </summary>
	GUI_SpriteName spriteNameInstance { get { if(null == spriteName) spriteName = GUI_SpriteName.Instance; return spriteName; } }
	
	string questName { get { return nameLabel.text; } set { nameLabel.text = value; } }
	Share.WORLD_TYPE worldType;
	Share.WORLD_TYPE typeWorld {
		get { return worldType; }
		set {
			worldType = value;
			worldSprite.spriteName = spriteNameInstance.GetWorldIconType(value);
			// Resizes the widget to match the newly assigned icon.
			worldSprite.MakePixelPerfect();
		}
	}
	
	int questStatus;
	int status {
		get { return questStatus; }
		set {
			questStatus = value;
			statusSprite.spriteName = spriteNameInstance.GetQuestStatus(value);
		}
	}
	
	string bonusText {
		get { return bonusLabel.text; }
		set { bonusLabel.text = value; }
	}
	
	public string timeLimitString {
		get { return timeLimitLabel.text; }
		set { timeLimitLabel.text = value; }
	}
	
	Share.QuestData data;
	/// <summary>クエスト用データ</summary>
	public Share.QuestData questData {
		get { return data; }
		set {
			data = value;
			// With a null value, data is already replaced before value.name throws.
			questName = value.name;
			questIndex = value.questIndex;
			typeWorld = value.worldType;
			status = value.status;
			// SetBonusData reads typeQuest to decide whether to hide the time label, so assigning
			// typeQuest before questData makes that choice match the quest.
			SetBonusData(value.bonusInfo);
		}
	}
	
	Share.QUEST_TYPE type;
	/// <summary>クエストタイプ</summary>
	public virtual Share.QUEST_TYPE typeQuest {
		get { return type; }
		set {
			type = value;
			string questBackSpriteName = string.Empty;
			// A type not listed below leaves the name empty, which clears both the button and the
			// experience sprite names.
			switch(value) {
			case Share.QUEST_TYPE.NORMAL:	questBackSpriteName = "SliceWindow_27"; break;
			case Share.QUEST_TYPE.TECHNICAL:questBackSpriteName = "SliceWindow_28"; break;
			case Share.QUEST_TYPE.SPECIAL:	questBackSpriteName = "SliceWindow_29"; break;
			}
			// uiButton is null-checked and may be left unassigned; expSprite has no such check.
			if(null != uiButton) {
				uiButton.buttonName = questBackSpriteName;
			}
			expSprite.spriteName = questBackSpriteName;
		}
	}
	
	public void UpdateTimeLeft()
	{
		//スペシャル以外
		if(typeQuest != Share.QUEST_TYPE.SPECIAL) {
			// For non-special quests only the bonus matters, and an expired bonus just hides the
			// labels.
			SetBonusData(questData.bonusInfo);
			return;
		}
		
		//スペシャルの場合
		//ボーナス時間が切れていたら期間を表示
		if(!SetBonusData(questData.bonusInfo)) {
			// With no running bonus, a special quest shows its event period in the time label
			// instead; the returned in-period flag is not used here.
			SetSpecialTimeLimit();
		}
	}

	//=============================================================
	// ボーナスデータセット
	//=============================================================
	bool SetBonusData(Share.QuestBonusData bonus)
	{
		//ボーナス時間が期限切れなら
		if(null == bonus || bonus.CurrentLeftTime <= System.TimeSpan.Zero) {
			// Special quests keep the time label active so SetSpecialTimeLimit can reuse it for
			// the period text.
			if(typeQuest != Share.QUEST_TYPE.SPECIAL) {
				timeLimitLabel.gameObject.SetActive(false);
			}
			bonusLabel.gameObject.SetActive(false);
			return false;
		}
		
		bonusLabel.gameObject.SetActive(true);
		timeLimitLabel.gameObject.SetActive(true);
		// Reached only when the bonus exists and has time left above zero; a left time of exactly
		// zero counts as expired.
		bonusText = bonus.TypeStrWithValue;
		timeLimitString = bonus.TimeLimitStr;
		return true;
	}

	//=============================================================
	// スペシャル用期間セット
	//=============================================================
	bool SetSpecialTimeLimit()
	{
		//常設イベントなら期間無しと放る
		if(questData.isAlwaysOpen) {
			// Always-open quests show freeText rather than a remaining-time string.
			timeLimitLabel.gameObject.SetActive(true);
			timeLimitString = questData.freeText;
		}
		else {
			timeLimitLabel.gameObject.SetActive(true);
			timeLimitString = questData.TimeRemainingString;
		}

		//期日内かどうか
		return (questData.timeLeft > System.TimeSpan.Zero);
	}
}
