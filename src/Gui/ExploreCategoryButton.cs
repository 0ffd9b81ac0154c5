using UnityEngine;

namespace Gui {
	/// <summary>
	/// 探索スポット選択画面のカテゴリボタン
	/// </summary>
	public class ExploreCategoryButton : MonoBehaviour {
		[SerializeField]
		private UIButton baseButton;
		
		[SerializeField]
		private UILabel areaNameLabel;
		
		[SerializeField]
		private UISprite priorityIcon;
		
		[SerializeField]
		private UISprite updateIcon;
		
		[SerializeField]
		private UISprite unreadIcon;
		
		[SerializeField]
		private UISprite isUnreadIcon;
		
		/// <summary>
		/// 探索スポットリストの参照index
		/// </summary>
		public int exploreListIndex;
		
		/// <summary>
		/// エリア（リスト）を変えるボタンを押したとき
		/// </summary>
		public System.Action<int, Share.EXPLORE_TYPE> onClickExploreCategoryButton;

		private Share.EXPLORE_TYPE exploreType;
		
		/// <summary>
		/// 表示情報の更新
		/// </summary>
		/// <value>探索情報</value>
		public Share.EXPLORE_TYPE cateType {
			set {
				this.exploreType = value;
				// Each category sets the label text, size, position and button sprite in full, so
				// switching category on a reused button leaves no leftover style.
				if(value == Share.EXPLORE_TYPE.NORMAL) {
					this.areaNameLabel.text = "ランク";
					this.areaNameLabel.height = 32;
					this.areaNameLabel.fontSize = 27;
					this.areaNameLabel.spacingX = 4;
					this.areaNameLabel.transform.localPosition = new Vector3(-2, 15f, 0f);
					this.priorityIcon.gameObject.SetActive(true);
					this.baseButton.normalSprite = "ButtonBackground_10";

				}
				if(value == Share.EXPLORE_TYPE.SECRET) {
					this.areaNameLabel.text = "秘境";
					this.areaNameLabel.height = 54;
					this.areaNameLabel.fontSize = 42;
					this.areaNameLabel.spacingX = 11;
					this.areaNameLabel.transform.localPosition = new Vector3(-2, 4f, 0f);
					this.priorityIcon.gameObject.SetActive(false);
					this.baseButton.normalSprite = "ButtonBackground_05";
				}
				if(value == Share.EXPLORE_TYPE.HELP) {
					this.areaNameLabel.text = "応援";
					this.areaNameLabel.height = 54;
					this.areaNameLabel.fontSize = 42;
					this.areaNameLabel.spacingX = 11;
					this.areaNameLabel.transform.localPosition = new Vector3(-2, 4f, 0f);
					this.priorityIcon.gameObject.SetActive(false);
					this.baseButton.normalSprite = "ButtonBackground_05";
				}
			}
		}
		
		/// <summary>
		/// 優先度アイコンの表示数を更新
		/// </summary>
		/// <value>表示するアイコンの数</value>
		public int priority {
			set {
				// The icon is 49 units wide per priority step, so priority 3 gives width 147; the
				// sprite is expected to tile.
				this.priorityIcon.width = 49 * value;
			}
		}
		
		/// <summary>
		/// The category now shown: its button cannot be pressed again until another is chosen.
		/// </summary>
		public bool Selected {
			set {
				this.baseButton.isEnabled = !value;
			}
		}
		
		/// <summary>
		/// ボタンを押したとき
		/// </summary>
		public void OnClickExploreCategoryButton() {
			if(this.onClickExploreCategoryButton != null) {
				// The click passes both the list index and the category so the handler can tell
				// which list to show.
				this.onClickExploreCategoryButton(this.exploreListIndex, this.exploreType);
			}
		}
		
		/// <summary>
		/// 新規を表示するか
		/// </summary>
		/// <value><c>true</c> if this instance is not unexplored; otherwise, <c>false</c>.</value>
		public bool isUpdateIconActive {
			set {
				this.updateIcon.gameObject.SetActive(value);
			}
		}
		
		/// <summary>
		/// 未読件数エフェクトを表示するか
		/// </summary>
		/// <value><c>true</c> if this instance is not explored; otherwise, <c>false</c>.</value>
		public bool isUnreadIconActive {
			set {
				this.unreadIcon.gameObject.SetActive(value);
			}
		}
		
		/// <summary>
		/// 未読件数エフェクトを表示するか
		/// </summary>
		/// <value><c>true</c> if this instance is not explored; otherwise, <c>false</c>.</value>
		public bool isUnread {
			get {
				// The getter reads the icon's own activeSelf, which reports the value last set
				// even when a parent is hidden.
				return this.isUnreadIcon.gameObject.activeSelf;
			}
			
			set {
				this.isUnreadIcon.gameObject.SetActive(value);
			}
		}
	}
}
