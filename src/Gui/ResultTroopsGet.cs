/*
 * Shows the troops gained from a battle. Fourteen slots are built once under a grid, Set fills
 * them from a battle result, and Open reveals them in order. OpenNext starts the OpenTroops
 * coroutine for the current index. A slot that is not new advances straight on. A new one opens
 * the town troops-status screen, and the chain waits until the main content controller's
 * onDisableAtOnce event calls CloseTroopsStatusToNext. When the index reaches the end of the
 * result list or of the slots, the callback passed to Open runs; Set must run first because
 * OpenNext reads the stored result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gui
{
	public class ResultTroopsGet : MonoBehaviour
	{
		#region PRIVATE INSTANCE VARIABLES

		[SerializeField]
		private Transform _grid = null;

		[SerializeField]
		private GameObject _troopsSlotPrefab = null;

		private GUI_BattleB_TroopsGetSlot[] _troopsSlots = null;

		private ShareBattleResult _battleResult = null;

		private bool _changedPostion = false;

		private UIEventTrigger _trigger = null;

		private int _openTroopsIndex = 0;

		private bool _isSkip = false;

		private Action _callback = null;

		private GUI_TownB_Navigate _navigate = null;

		private GUI_TownB_TroopsStatus _troopsStatus = null;

		private UIEventListener _stockClickListener = null;

		#endregion



		#region PRIVATE INSTANCE PROPERTIES

		private GUI_TownB_Fade _fade { get { return GUI_TownB_Fade.Instance; } }

		#endregion



		#region MONOBEHAVIOUR METHODS

		private void Awake ()
		{
			// The slot count is fixed at fourteen, so result entries past index 13 are never
			// shown.
			_troopsSlots = new GUI_BattleB_TroopsGetSlot[14];

			for (int i = 0; i < 14; i++) {
				GameObject instance = NGUITools.AddChild (_grid.gameObject, _troopsSlotPrefab);
				instance.name = "TroopsGetSlot_" + i;
				GUI_BattleB_TroopsGetSlot script = instance.GetComponent<GUI_BattleB_TroopsGetSlot> ();
				_troopsSlots [i] = script;
			}
		}

		#endregion



		#region PUBLIC INSTANCE METHODS

		/// <summary>
		/// Returns false and leaves the slots as they were when the result has no troops. With
		/// three entries, slots 0 to 2 get their data and are activated, and slots 3 to 13 are
		/// deactivated.
		/// </summary>
		public bool Set (ShareBattleResult battleResult)
		{
			_battleResult = battleResult;

			ShareBattleResult.GetTroops [] get = battleResult.getTroops;

			bool result = get != null && 
				get.Length > 0;

			if (!result)
				return result;

			for (int i = 0; i < _troopsSlots.Length; i++) {
				bool hasTroops = i < get.Length;

				if (hasTroops) {
					_troopsSlots [i].isNew = get [i].isNew;
					_troopsSlots [i].troopsData = get [i].troopsData;
					_troopsSlots [i].Clear ();
				}

				_troopsSlots [i].gameObject.SetActive (hasTroops);
			}

			return result;
		}

		#endregion



		#region PRIVATE INSTANCE VARIABLES

		private GUI_TownB_Navigate navigate {
			get {
				if (_navigate == null) {
					GUI_TownB_MainContentController mainContentsController = Root.Instance.setupPrefab<GUI_TownB_MainContentController> ();
					_navigate = mainContentsController.navigatContents;
				}
				return _navigate;
			}
		}

		private GUI_TownB_TroopsStatus troopsStatus {
			get {
				if (_troopsStatus == null) {
					_troopsStatus = GUI_TownB_MainContentController.Instance.getContents<GUI_TownB_TroopsStatus> ();
				}
				return _troopsStatus;
			}
		}

		#endregion



		#region TROOPS GET

		public void Open (Action callback)
		{
			_openTroopsIndex = 0;
			_isSkip = false;
			_callback = callback;

			OpenNext ();
		}

		public void Skip ()
		{
			_isSkip = true;
		}

		private void OpenNext ()
		{
			// Checking both lengths stops the chain at the last slot when the result holds more
			// than fourteen entries.
			if (_openTroopsIndex < _battleResult.getTroops.Length && _openTroopsIndex < _troopsSlots.Length) {
				StartCoroutine (OpenTroops ());
			} else {
				if (_callback != null)
					_callback.Invoke ();
			}
		}

		/// <summary>
		/// Skip removes only the first half-second wait. A new troop still waits 0.5 s after
		/// opening before its status screen appears.
		/// </summary>
		private IEnumerator OpenTroops ()
		{
			if (!_isSkip) {
				yield return new WaitForSeconds (0.5f);
			}

			if (_troopsSlots [_openTroopsIndex].isNew) {
				_troopsSlots [_openTroopsIndex].Open ();

				yield return new WaitForSeconds (0.5f);

				OpenTroopsStatus (_troopsSlots [_openTroopsIndex].troopsData);
			} else {
				_troopsSlots [_openTroopsIndex].Open ();

				_openTroopsIndex++;

				OpenNext ();
			}
		}

		/// <summary>
		/// Any click on the navigation object is forwarded as an OnClick message to its back button
		/// while the navigation buttons are hidden. CloseTroopsStatusToNext is registered so the
		/// chain resumes when the main content controller raises onDisableAtOnce.
		/// </summary>
		public void OpenTroopsStatus (Share.TroopsData troopsStatusData)
		{
			// ログ計測
			ShareAction.Instance.GameAction (Share.ACTION.OTHER, "ResultGetTroopsOpenStatus");

			// ナビボタン非表示
			navigate.visible = false;

			// クリック受付
			_trigger = navigate.gameObject.AddComponent<UIEventTrigger> ();

			// OnDisableハンドラ
			GUI_TownB_MainContentController.Instance.onDisableAtOnce += CloseTroopsStatusToNext;

			// クリックイベント
			EventDelegate.Set (
				_trigger.onClick,
				() => {
					navigate.backButton.SendMessage ("OnClick");
				});

			troopsStatus.ShowTroopsDataOutsideTown (troopsStatusData);
		}

		/// <summary>
		/// Reverses the changes made by OpenTroopsStatus, then advances to the next slot.
		/// </summary>
		private void CloseTroopsStatusToNext ()
		{
			// TownのNavigateボタン表示
			navigate.visible = true;

			// クリック受付を外す
			GameObject.Destroy (_trigger);

			// 次に進む
			_openTroopsIndex++;
			OpenNext ();
		}

		#endregion
	}
}
