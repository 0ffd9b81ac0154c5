using UnityEngine;

namespace Gui
{
	/// <summary>
	/// シングルトンを実現するクラス
	/// </summary>
	public abstract class SingletonBase<T> : MonoBehaviour
		where T : MonoBehaviour
	{
		#region Properties

		/// <summary>
		/// The instance.
		/// </summary>
		private static T _Instance = null;

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static T Instance {
			get {
				if (_Instance == null) {
					Root root = Root.Instance;

					if (root == null) {
						return null;
					}

					// The lookup is lazy, done on first access, and stays null until Root exists
					// and holds a T beneath it.
					_Instance = Root.FindComponentInChildren<T> (root.transform);
				}
				return _Instance;
			}
		}

		/// <summary>
		/// The instance as held: one destroyed with its scene is still answered (its fields stay readable).
		/// </summary>
		public static T _Sgl {
			get { return (object)_Instance != null ? _Instance : Instance; }
		}


		#endregion



		#region MonoBehaviour methods

		protected virtual void Awake ()
		{
			CheckInstance ();
		}

		#endregion



		#region Methods

		protected bool CheckInstance ()
		{
			if (_Instance == null) {
				_Instance = this as T;
				
				return true;
			}

			// A duplicate removes only this component, not its GameObject.
			if (this == Instance) {
				return true;
			}

			Destroy (this);

			return false;
		}
		#endregion
	}
}
