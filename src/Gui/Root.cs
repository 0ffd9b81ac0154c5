/*
 * Keeps one persistent UI root whose serialized transforms are the parents for each display layer,
 * and creates or removes screen prefabs on demand. setupPrefab first searches the whole hierarchy
 * under Root for a component of the requested type. Failing that, it reads the type's
 * PrefabPathAttribute and asks the 2D and then the 3D reference for the field tagged with that
 * type through PrefabTypeAttribute. It then loads the prefab from Resources, instantiates it
 * there, and calls init when the component implements IInitialize. The per-screen setup and
 * destroy methods wrap this, and the allDestroy variants clear whole layers at once.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;

namespace Gui
{
	/// <summary>
	/// 必要な奴
	/// </summary>
	public partial class Root : MonoBehaviour
	{
		#region LOCAL ATTRIBUTES

		/// <summary>
		/// AllowMultiple lets one parent field list several screen types, as _homeRoot and
		/// _commonRoot do.
		/// </summary>
		[AttributeUsage (AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
		private class PrefabTypeAttribute : Attribute
		{
			private Type _type;

			public PrefabTypeAttribute (Type type)
			{
				this.type = type;
			}

			public Type type {
				get { return _type; }
				private set { _type = value; }
			}
		}

		[Serializable]
		public class ReferenceBase
		{
			/// <summary>
			/// Reflects over the non-public instance fields of the runtime subclass (Reference2D or
			/// Reference3D) and returns the first field whose PrefabTypeAttribute list contains
			/// exactly this type; derived types do not match. Returns null when no field is tagged
			/// with the type or the tagged field does not hold a Transform.
			/// </summary>
			public Transform getParentOf (Type type)
			{
				Type targetType = type;
				BindingFlags flags = 
					BindingFlags.NonPublic |
					BindingFlags.Instance |
					BindingFlags.FlattenHierarchy |
					BindingFlags.GetField |
					BindingFlags.SetField;

				FieldInfo[] fields = GetType ().GetFields (flags);

				foreach (FieldInfo field in fields) {
					object[] attributes = field.GetCustomAttributes (typeof(PrefabTypeAttribute), true);

					bool isMatch = attributes.Any (a => {
						PrefabTypeAttribute attr = (PrefabTypeAttribute)a;
						return attr.type == targetType;
					}
					);

					if (isMatch)
						return (field.GetValue (this) as Transform);
				}

				return null;
			}
		}

		#endregion



		#region INSTANCE VARIABLES

		[Serializable]
		public class Reference3D : ReferenceBase
		{
			[SerializeField]
			[PrefabTypeAttribute (typeof(GachaAnimation))]
			private Transform _gachaAnimationRoot;

			[SerializeField]
			[PrefabTypeAttribute (typeof(HomeBackContents))]
			private Transform _backRoot;

			public Transform gachaAnimationRoot { get { return _gachaAnimationRoot; } }

			public Transform backRoot { get { return _backRoot; } }

			public void allDestroy ()
			{
				evrovel.unity.Utils.DestroyAllChildren (gachaAnimationRoot);
				evrovel.unity.Utils.DestroyAllChildren (backRoot);
			}
		}

		[Serializable]
		public class Reference2D : ReferenceBase
		{
			/// <summary>
			/// The depth ranges in these headers line up with the DepthBase constants, e.g.
			/// DEPTH_BATTLE 2000 opens the 2000 to 2999 range.
			/// </summary>
			[SerializeField]
			[Header ("Depth 2000 ~ 2999")]
			[PrefabTypeAttribute (typeof(Battle))]
			private Transform _battleRoot;

			/// <summary>
			/// Home and the screens reached from it share this parent, so showHome toggles them
			/// together.
			/// </summary>
			[SerializeField]
			[Header ("Depth 4000 ~ 4999")]
			[PrefabTypeAttribute (typeof(Raid))]
			[PrefabTypeAttribute (typeof(ConfirmSortieRaid))]

			[PrefabTypeAttribute (typeof(Home))]
			[PrefabTypeAttribute (typeof(PvP))]
			[PrefabTypeAttribute (typeof(GUI_TownB_WorldMap))]
			[PrefabTypeAttribute (typeof(Explore))]
			[PrefabTypeAttribute (typeof(GUI_TownB_SortieConfirm))]
			[PrefabTypeAttribute (typeof(GUI_TownB_HelperSelect))]

			private Transform _homeRoot;

			[SerializeField]
			[Header ("Depth 6000 ~ 6999")]
			[PrefabTypeAttribute (typeof(Title))]
			private Transform _titleRoot;

			/// <summary>
			/// GUI_TownB_MainContentController is parented here rather than under _homeRoot, so
			/// hideHome has to deactivate it separately.
			/// </summary>
			[SerializeField]
			[Header ("Depth 8000 ~ 8999")]
			[PrefabTypeAttribute (typeof(GachaOpen))]
			[PrefabTypeAttribute (typeof(Novel))]
			[PrefabTypeAttribute (typeof(GUI_TownB_CreateAnimation))]
			[PrefabTypeAttribute (typeof(GUI_Tutorial_Properties))]
			[PrefabTypeAttribute (typeof(GUI_TownB_MainContentController))]
			[PrefabTypeAttribute (typeof(Result))]
			private Transform _novelRoot;

			/// <summary>
			/// Every overlay that Awake creates is tagged onto this field, so
			/// destroyExcludingCommon leaves those overlays in place.
			/// </summary>
			[SerializeField]
			[Header ("Depth 10000 ~ 10999")]
			[PrefabTypeAttribute (typeof(GUI_AlertMaintenance))]
			[PrefabTypeAttribute (typeof(RecordingMark))]
			[PrefabTypeAttribute (typeof(GUI_TownB_Fade))]
			[PrefabTypeAttribute (typeof(TapEffect))]
			[PrefabTypeAttribute (typeof(GUI_ServerCommunicate))]
			[PrefabTypeAttribute (typeof(Load))]
			[PrefabTypeAttribute (typeof(GUI_TownB_AlertWindowEx))]
			[PrefabTypeAttribute (typeof(GUI_TownB_FullHtmlWindow))]
			[PrefabTypeAttribute (typeof(GUI_TownB_SearchWaitWindow))]
			private Transform _commonRoot;

			public Transform battleRoot { get { return _battleRoot; } }

			public Transform homeRoot { get { return _homeRoot; } }

			public Transform titleRoot { get { return _titleRoot; } }

			public Transform novelRoot { get { return _novelRoot; } }

			public Transform commonRoot { get { return _commonRoot; } }

			/// <summary>
			/// Clears the four screen layers first, then the common layer.
			/// </summary>
			public void allDestroy ()
			{
				destroyExcludingCommon ();
				evrovel.unity.Utils.DestroyAllChildren (commonRoot);
			}

			public void destroyExcludingCommon ()
			{
				evrovel.unity.Utils.DestroyAllChildren (battleRoot);
				evrovel.unity.Utils.DestroyAllChildren (homeRoot);
				evrovel.unity.Utils.DestroyAllChildren (titleRoot);
				evrovel.unity.Utils.DestroyAllChildren (novelRoot);
			}
		}

		[SerializeField]
		private Reference3D _3DReference;

		[SerializeField]
		private Reference2D _2DReference;

		[SerializeField]
		[Header ("-------------------------------------------------------------------------------")]
		private UIRoot _uiRoot = null;

		[SerializeField]
		private UICamera _cameraForUi = null;

		[SerializeField]
		private GUI_UserActionEventSetting _userActionEventSetting = null;

		#endregion



		#region CLASS METHODS

		private static Root _instance = null;

		/// <summary>
		/// Falls back to a scene search while no Root has run Awake. Stays null when the scene has
		/// none, which SingletonBase.Instance checks for.
		/// </summary>
		public static Root Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<Root> ();
				}

				return _instance;
			}
		}

		public UIRoot uiRoot { get { return _uiRoot; } }

		public UICamera cameraForUi { get { return _cameraForUi; } }

		/// <summary>The input gate (as Home.isMainScreenInputable) that the town screens switch.</summary>
		public bool isInputEnabled {
			get { return GUI_UserActionEventSetting.IsUseAction(null); }
			set { GUI_UserActionEventSetting.SetUseAction(value); }
		}
		// Flags the town screens set around their fades and updates; nothing here reads them yet.
		public bool isFadeable { get; set; }
		public bool isSkipUpdate { get; set; }
		public bool isUpdated { get; set; }

		public GUI_UserActionEventSetting userActionEventSetting { get { return _userActionEventSetting; } }

		/// <summary>
		/// Prefers Home.Instance when it implements IHome. The as cast gives null both when Home
		/// has no instance and when it does not implement IHome, and in that case the town
		/// properties singleton is returned instead.
		/// </summary>
		public static IHome home {
			get {
				IHome result = Home.Instance as IHome;

				if (result == null) {
					result = GUI_TownB_Properties.Instance;
				}

				return result;
			}
		}

		#endregion



		#region PREFAB MANAGEMENT

		public T setupPrefab<T> () where T:UnityEngine.Component
		{
			GameObject obj = setupPrefab (typeof(T));

			if (obj == null) {
				return default(T);
			}

			return obj.GetComponent<T> ();
		}

		/// <summary>
		/// An instance found anywhere under Root is reused and init runs again on it, so calling
		/// setupPrefab twice for the same type creates one object but initializes it twice. Returns
		/// null when no instance exists and the type has no PrefabPathAttribute, no tagged parent,
		/// or no loadable prefab.
		/// </summary>
		public GameObject setupPrefab (System.Type type)
		{
			Component component = FindComponentInChildren (transform, type);

			GameObject instance;

			if (component != null) {
				instance = component.gameObject;
			} else {
				instance = defaultSetupPrefab (type);
			}

			if (instance == null) {
				return null;
			}

			IInitialize initializer = instance.GetComponent (type) as IInitialize;

			if (initializer != null) {
				initializer.init ();
			}

			return instance;
		}

		public void destroyPrefab<T> ()
		{
			destroyPrefab (typeof(T));
		}

		/// <summary>
		/// Only the first instance found depth-first under Root is destroyed, so a second copy of
		/// the same type would survive.
		/// </summary>
		public void destroyPrefab (Type type)
		{
			defaultDestroyPrefab (type);
		}

		/// <summary>
		/// Unlike allDestroy this keeps commonRoot, but it still clears both 3D roots.
		/// </summary>
		public void destroyExcludingCommon ()
		{
			_2DReference.destroyExcludingCommon ();
			_3DReference.allDestroy ();
		}

		#endregion

        #region BATTLE MANAGEMENT

        public Battle setupBattle()
        {
            return setupPrefab<Battle>();
        }
        public void destroyBattle()
        {
            destroyPrefab<Battle>();
        }
        #endregion

		#region TITLE MANAGEMENT

		/// <summary>
		/// Load is created alongside the title and is parented under commonRoot.
		/// </summary>
		public Title setupTitle ()
		{
			Title title = setupPrefab<Title> ();
			setupPrefab<Load> ();
			return title;
		}

		#endregion



		#region HOME MANAGEMENT

		/// <summary>
		/// HomeBackContents is tagged only in the 3D reference, so it goes under backRoot after the
		/// 2D lookup finds nothing.
		/// </summary>
		public Home setupHome ()
		{
			setupPrefab<GUI_TownB_MainContentController> ();
			setupPrefab<GUI_TownB_CreateAnimation> ();
			Home home = setupPrefab<Home> ();
			setupPrefab<HomeBackContents> ();
			return home;

		}

		/// <summary>
		/// Also removes the screens opened from home that share homeRoot. It removes the main
		/// content controller and create animation under novelRoot as well.
		/// </summary>
		public void destroyHome ()
		{
			destroyPrefab<Home> ();
			destroyPrefab<HomeBackContents> ();
			destroyPrefab<GUI_TownB_WorldMap> ();
			destroyPrefab<GUI_TownB_HelperSelect> ();
			destroyPrefab<GUI_TownB_SortieConfirm> ();
			destroyPrefab<GUI_TownB_MainContentController> ();
			destroyPrefab<GUI_TownB_CreateAnimation> ();
		}

		/// <summary>
		/// Toggles only the active state of the 3D back root and the 2D home root; unlike
		/// destroyHome, their children are kept.
		/// </summary>
		public void showHome (bool enable = true)
		{
			_3DReference.backRoot.gameObject.SetActive (enable);
			_2DReference.homeRoot.gameObject.SetActive (enable);
		}

		public void hideHome ()
		{
			showHome (false);

			GUI_TownB_MainContentController mainContentsController = 
				GUI_TownB_MainContentController.Instance;

			if (mainContentsController != null) {
				mainContentsController.gameObject.SetActive (false);
			}
		}

		#endregion



		#region NOVEL MANAGEMENT

		public Novel setupNovel ()
		{
			return setupPrefab<Novel> ();
		}

		public void destroyNovel ()
		{
			destroyPrefab<Novel> ();
		}

		#endregion

		#region TUTORIAL MANDGEMENT

		public GUI_Tutorial_Properties setupTutorial()
		{
			return  setupPrefab<GUI_Tutorial_Properties> ();
		}

		public void destroyTutorial()
		{
			destroyPrefab<GUI_Tutorial_Properties> ();
		}

		#endregion

		#region RESULT MANAGEMENT

		public Result setupResult ()
		{
			return setupPrefab<Result> ();
		}

		public void destroyResult ()
		{
			destroyPrefab<Result> ();
		}

		#endregion

		#region RECORDING MARK

		/// <summary>
		/// The mark is shown by creating it and hidden by destroying it; showing it twice reuses
		/// the existing mark.
		/// </summary>
		public void showRecordingMark ()
		{
			setupPrefab<RecordingMark> ();
		}

		public void hideRecordingMark ()
		{
			destroyPrefab<RecordingMark> ();
		}
		#endregion

		#region COMMON METHODS

		public void allDestroy ()
		{
			_3DReference.allDestroy ();
			_2DReference.allDestroy ();
		}

		/// <summary>
		/// Returns null when the type has no PrefabPathAttribute or neither reference tags a parent
		/// for it; 2D layers are searched before 3D. A path that Resources cannot load also ends in
		/// null, because InstantiatePrefab returns null for a null prefab.
		/// </summary>
		GameObject defaultSetupPrefab (System.Type type)
		{
			PrefabPathAttribute attr = Attribute.GetCustomAttribute (type, typeof(PrefabPathAttribute)) as PrefabPathAttribute;

			if (attr == null) {
				return null;
			}

			Transform parent = _2DReference.getParentOf (type);

			if (parent == null) {
				parent = _3DReference.getParentOf (type);
			}

			if (parent == null) {
				return null;
			}

			GameObject origin = LoadPrefabFromResources (attr.Path, type);
			GameObject instance = InstantiatePrefab (origin, parent);

			return instance;
		}

		void defaultDestroyPrefab (System.Type type)
		{
			Component component = FindComponentInChildren (transform, type);

			if (component != null) {
				evrovel.unity.Utils.Destroy (component.gameObject, false);
			}
		}

		public static T FindComponentInChildren<T> (Transform parent)
			where T : UnityEngine.Component
		{
			return FindComponentInChildren (parent, typeof(T)) as T;
		}

		/// <summary>
		/// Depth-first search that checks the parent itself before its children, in child order,
		/// and also visits inactive children.
		/// </summary>
		public static Component FindComponentInChildren (Transform parent, System.Type type)
		{
			Component result = parent.GetComponent (type);

			if (result != null) {
				return result;
			}

			int count = parent.childCount;
			for (int i = 0; i < count; i++) {
				result = FindComponentInChildren (parent.GetChild (i), type);
				if (result != null)
					return result;
			}

			return null;
		}

		public static GameObject LoadPrefabFromResources<T> () where T:UnityEngine.Component
		{
			return LoadPrefabFromResources (typeof(T));
		}

		public static GameObject LoadPrefabFromResources (System.Type type)
		{
			PrefabPathAttribute attr = Attribute.GetCustomAttribute (type, typeof(PrefabPathAttribute)) as PrefabPathAttribute;

			if (attr == null) {
				return null;
			}

			return LoadPrefabFromResources (attr.Path, type);
		}

		public static GameObject LoadPrefabFromResources<T> (string path) where T:UnityEngine.Component
		{
			return LoadPrefabFromResources (path, typeof(T));
		}

		/// <summary>
		/// Returns null when nothing is found at the path or the asset there is not a GameObject.
		/// </summary>
		public static GameObject LoadPrefabFromResources (string path, System.Type type)
		{
			GameObject result = Resources.Load (path) as GameObject;
            
			return result;
		}

		/// <summary>
		/// Assigning Transform.parent keeps the world transform, so local scale and position are
		/// restored afterwards. For example, under a parent scaled 0.5, a prefab with scale 1 would
		/// get local scale 2 without the reset.
		/// </summary>
		public static GameObject InstantiatePrefab (GameObject prefab, Transform parent = null)
		{
			if (prefab == null) {
				return null;
			}

			GameObject result = GameObject.Instantiate (prefab) as GameObject;

			Transform resultTransform = result.transform;

			Vector3 originalLocalPosition = resultTransform.localPosition;

			if (parent != null) {
				resultTransform.parent = parent;
			}

			resultTransform.localScale = prefab.transform.localScale;
			resultTransform.localPosition = originalLocalPosition;

			return result;
		}

		#endregion

		public static void CopyAtlas (UISprite moveSprite)
		{
		}

		public static void CopyAtlas (UISprite[] moveSprites)
		{
		}

		/// <summary>
		/// A second Root destroys its own GameObject and stops. The first claims _instance,
		/// survives scene loads, and creates the common overlays before isInitFinish is set.
		/// </summary>
		void Awake ()
		{
			if (Instance != null && Instance != this) {
				Destroy (gameObject);
				return;
			}

			_instance = this;
			DontDestroyOnLoad (gameObject);

			setupPrefab<GUI_TownB_Fade> ();
			setupPrefab<GUI_TownB_AlertWindowEx>();
			setupPrefab<GUI_ServerCommunicate> ();
			setupPrefab<GUI_TownB_FullHtmlWindow> ();
			setupPrefab<GUI_TownB_SearchWaitWindow> ();

			setupPrefab<TapEffect> ();

			isInitFinish = true;
		}

		/// <summary>
		/// True once Awake has set up the common overlays.
		/// </summary>
		public bool isInitFinish { get; private set; }



		#region INNER CLASS

		/// <summary>
		/// Base depth of each layer, matching the Header ranges on Reference2D's fields.
		/// </summary>
		public class DepthBase
		{
			// Battle
			public const int DEPTH_BATTLE = 2000;

			// Home
			public const int DEPTH_HOME = 4000;

			// Title
			public const int DEPTH_TITLE = 6000;

			// Novel・Result
			public const int DEPTH_NOVEL = 8000;

			// Common
			public const int DEPTH_COMMON = 10000;
		}

		#endregion
	}
}
