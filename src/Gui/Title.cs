/*
 * Holds the prefabs of the title flow's screens and creates each one on first access as a child of
 * _root, keeping the created component for later reads.
 */
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// When no Title exists yet, Root.setupTitle loads this Resources path and places the instance
	/// under titleRoot, the field Reference2D tags with Title.
	/// </summary>
	[PrefabPathAttribute ("GUI/Title/Title")]
	public class Title : SingletonMonoBehaviour<Title>
	{
		#region INSTANCE VARIABLES
		/// <summary> 各画面の親ルート </summary>
		[SerializeField]
		GameObject _root;

		/// <summary> 新規登録確認画面プレファブ </summary>
		[SerializeField]
		GameObject _confirmAgreePrefab;

		/// <summary> タイトル画面プレファブ </summary>
		[SerializeField]
		GameObject _titlePrefab;

		/// <summary> 警告表示画面プレファブ </summary>
		[SerializeField]
		GameObject _cautionPrefab;

		/// <summary> 署名画面プレファブ </summary>
		[SerializeField]
		GameObject _signaturePrefab;

		/// <summary> 規約同意画面プレファブ </summary>
		[SerializeField]
		GameObject _agreementPrefab;

		/// <summary> 新バージョン案内画面プレファブ </summary>
		[SerializeField]
		GameObject _newVersionPrefab;

		/// <summary> LoginBridgeConfirm画面プレファブ </summary>
		[SerializeField]
		GameObject _widgetPrefab;

		/// <summary> プレイ選択画面プレファブ </summary>
		[SerializeField]
		GameObject _selectPlayPrefab;

		/// <summary> loginBridgeAuth 時の アニメーション演出 プレファブ </summary>
		[SerializeField]
		GameObject _bridgeAnimePrefab;

		#endregion



		#region CLASS METHODS

		/// <summary>
		/// Each field stays null until its property is first read.
		/// </summary>
		GUI_TitleB_ConfirmAgree _confirmAgree = null;
		GUI_TitleB_Title _title = null;
		GUI_TitleB_Caution _caution = null;
		GUI_TitleB_Signature _signature = null;
		GUI_TitleB_Agreement _agreement = null;
		GUI_TitleB_NewVersion _newVersion = null;
		GUI_TitleB_ConfirmLoginBridge _widget = null;
		GUI_TitleB_SelectPlay _selectPlay = null;
		GUI_TitleB_CompleteLoginBridge _bridgeAnime = null;

		/// <summary>
		/// The first read creates the screen, and later reads return the same component unless it
		/// was destroyed.
		/// </summary>
		public GUI_TitleB_ConfirmAgree confirmAgree {
			get { return TryGetInstance (_root, _confirmAgreePrefab, ref _confirmAgree); }
		}

		public GUI_TitleB_Title title {
			get { return TryGetInstance (_root, _titlePrefab, ref _title); }
		}

		public GUI_TitleB_Caution caution {
			get { return TryGetInstance (_root, _cautionPrefab, ref _caution); }
		}

		public GUI_TitleB_Signature signature {
			get { return TryGetInstance (_root, _signaturePrefab, ref _signature); }
		}

		public GUI_TitleB_Agreement agreement {
			get { return TryGetInstance (_root, _agreementPrefab, ref _agreement); }
		}

		public GUI_TitleB_NewVersion newVersion {
			get { return TryGetInstance (_root, _newVersionPrefab, ref _newVersion); }
		}

		public GUI_TitleB_ConfirmLoginBridge widget {
			get { return TryGetInstance (_root, _widgetPrefab, ref _widget); }
		}

		public GUI_TitleB_SelectPlay selectPlay {
			get { return TryGetInstance (_root, _selectPlayPrefab, ref _selectPlay); }
		}

		public GUI_TitleB_CompleteLoginBridge bridgeAnime {
			get { return TryGetInstance (_root, _bridgeAnimePrefab, ref _bridgeAnime); }
		}


		/// <summary>
		/// Adds a new child of rootPrefab from prefab when the cached reference is null, including
		/// a destroyed Unity object, and stores its T component through the ref parameter;
		/// otherwise it returns the cache. If the prefab has no T, null is stored and every read
		/// adds another child.
		/// </summary>
		T TryGetInstance<T> (GameObject rootPrefab, GameObject prefab, ref T variable) where T:Component
		{
			if (variable == null) {

				GameObject instance = NGUITools.AddChild (rootPrefab, prefab);
				variable = instance.GetComponent<T> ();
			}
			return variable;
		}
		#endregion
	}
}
