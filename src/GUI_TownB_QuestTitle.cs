/*
 * Quest-button variant used as a title header. On Awake it hides the inherited status icon, and
 * setting typeQuest also sets a type icon and a type-name label.
 */
using UnityEngine;

/// <summary>
/// 街画面クエストタイトル
/// </summary>
public class GUI_TownB_QuestTitle : GUI_TownB_QuestButton {

	[SerializeField] UISprite typeIcon;
	[SerializeField] UILabel questTypeLabel;
	
	void Awake()
	{
		//ステータス非表示
		statusSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only the setter is overridden, so reads use the inherited getter; base.typeQuest runs first
	/// so the background sprites are still applied.
	/// </summary>
	public override Share.QUEST_TYPE typeQuest {
		set {
			base.typeQuest = value;
			//クエストタイプによって追加情報設定
			typeIcon.spriteName = GUI_SpriteName.Instance.GetQuestIconType(value);
			switch(value) {
			case Share.QUEST_TYPE.NORMAL:		questTypeLabel.text = "ノーマルクエスト"; break;
			case Share.QUEST_TYPE.TECHNICAL:	questTypeLabel.text = "テクニカルクエスト"; break;
			case Share.QUEST_TYPE.SPECIAL:		questTypeLabel.text = "スペシャルクエスト"; break;
			default:							break;
			}
		}
	}
}
