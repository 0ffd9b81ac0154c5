/*
 * Pops up a one-button window for jewels gained on clearing a spot. Show stores the completion
 * callback, fills in the icon and text, and activates the window. OnEnable then pushes its
 * back-key handler and scales the window in, and OnDisable pops the handler, so showing and hiding
 * keep the back stack paired.
 */
using UnityEngine;

namespace Gui {
	/// <summary>
	/// 探索スポットをクリアした時の聖霊石獲得ウィンドウ
	/// </summary>
	public class ExploreClearBonusWindow : MonoBehaviour {
		
		[SerializeField]
		private UISprite unitRarityIcon;
		
		[SerializeField]
		private UILabel getPointLabel;
		
		[SerializeField]
		private UIButton acceptButton;
		
		private BackNotifier backNotifier;
		
		private System.Action onCompleteCallback;
		
		private void Awake() {
			this.backNotifier = new BackNotifier(OnTapBackKey, false);
			EventDelegate.Set(acceptButton.onClick, new EventDelegate.Callback(this.OnClickAcceptButton));
		}
		
		void OnEnable() {
			BackObserver.config.Push(this.backNotifier);
			this.transform.localScale = Vector3.one * 0.9f;
			iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic));
		}

		void OnDisable() {
			BackObserver.config.Pop();
		}
		
		void OnTapBackKey() {
			// Sends the same OnClick message a tap would, so the back key takes the accept path.
			acceptButton.gameObject.SendMessage("OnClick");
		}
		
		public void Show(int rarity, int addPoint, int totalPoint, System.Action onCompleteCallback) {
			this.onCompleteCallback = onCompleteCallback;
			Share.RARITY rare = Share.RARITY.NONE;
			// Values 1 to 5 map to N through UR; any other value leaves RARITY.NONE.
			switch (rarity) {
			case 1: rare = Share.RARITY.N; break;
			case 2: rare = Share.RARITY.HN; break;
			case 3: rare = Share.RARITY.R; break;
			case 4: rare = Share.RARITY.SR; break;
			case 5: rare = Share.RARITY.UR; break;
			default: break;
			}
			this.unitRarityIcon.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber(rare);
			this.getPointLabel.text = "[50401F]聖霊石[1077C6]" + addPoint.ToString() + "[-]個を獲得しました。\n\n現在の聖霊石[1077C6]" + totalPoint.ToString() + "[-]個[-]";
			this.gameObject.SetActive(true);
		}
		
		private void OnClickAcceptButton() {
			// The callback runs before the window hides, so the window's back handler is popped
			// after it.
			if(this.onCompleteCallback != null) {
				this.onCompleteCallback();
			}
			this.gameObject.SetActive(false);
		}
	}
}
