/*
 * A popup that holds the ranking filter list. It is shown with show and closed by hide, either
 * from a click on its outer collider or from the back button. set loads the filters and marks one
 * of them; changeRanking moves the mark.
 */
using UnityEngine;
using evrovel.unity.linq;

namespace Gui
{
	public class RaidRankingSelection : MonoBehaviour {
		public RaidRankingSelection () {}

		// 外枠（BoxCollider）
		[SerializeField] private BoxCollider _boxCollider;
		private UIPanel _panel;
		/// <summary>
		/// Looked up on first use and cached after that.
		/// </summary>
		public UIPanel panel {
			get {
				if (this._panel == null) {
					this._panel = GetComponent<UIPanel>();
				}
				return this._panel;
			}
		}

		// 選択したやつ一覧
		[SerializeField] private RaidSearchRanking _selection;
		public RaidSearchRanking selection {
			get { return this._selection; }
		}

		// そのまま下のやつを非表示に
		public void show (bool active = true) {
			if (active) {
				this.gameObject.SetActive (true);
			} else {
				this.hide ();
			}
		}

		public void hide () {
			// Every child except the collider object is deactivated, then the popup itself. The
			// collider stays active, ready for the next time the popup opens.
			for (int i = this.transform.childCount, j = 0; j < i; j++) {
				var child = this.transform.GetChild (j);
				var childGo = child.gameObject;

				if (childGo == this._boxCollider.gameObject) {
					continue;
				}

				childGo.SetActive (false);
			}

			this.gameObject.SetActive (false);
		}

		private Share.RaidRankingData _rankingData;
		/// <summary>
		/// index is matched against each filter's Value, not its position. If no filter matches,
		/// for example with the default -1, the first filter is marked.
		/// </summary>
		public void set (Share.RaidRankingData ranking, int index = -1) {
			var _index = index;

			this._rankingData = ranking;

			// リスト情報は更新する
			this._selection.set (this._rankingData.Filters, 0f);

			// 最新のインデックスを探す
			var findIndex = kgLinq.kgIndexOf (this._rankingData.Filters, x => x.Value == _index);
			if (findIndex == -1) {
				findIndex = 0;
			}

			// 最新のインデックスからきる
			this.changeRanking (findIndex);
		}

		public void changeRanking (int index) {
			this._selection.selectingIndex = index;
		}

		private void Awake () {
			this.observeEvt ();
		}

		private BackNotifier notifier;
		/// <summary>
		/// A new notifier is pushed on every enable and popped on disable, which keeps the back
		/// stack paired with this popup's visibility. Pressing back sends OnClick to the collider,
		/// which runs the same close path as a tap.
		/// </summary>
		private void OnEnable () {
			this.notifier = new BackNotifier (
				() => { this._boxCollider.gameObject.SendMessage ("OnClick"); },
				false,
				0.5f
			);

			BackObserver.config.Push(this.notifier);
		}

		private void OnDisable () {
			BackObserver.config.Pop();
		}

		private void observeEvt () {
			UIEventListener.Get (this._boxCollider.gameObject).onClick += (go) => {
				ShareAction.Instance.GameAction (Share.ACTION.CLOSE);

				this.hide();
			};
		}
	}
}
