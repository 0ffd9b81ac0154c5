/*
 * Keeps a pool of inactive GUI_TownB_ItemSimpleView instances under a root object and hands them
 * out in batches. Start fills the pool by coroutine, a few per frame. getItemViews books a
 * request, raises the target size when bookings exceed it, and starts a coroutine that waits each
 * frame until enough views exist, then reparents them and passes them to the callback.
 * restoreItemView deactivates returned views, moves them under the root and releases their
 * booking.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class GUI_TownB_ObjectPool : MonoBehaviour
{
	/* --------------------------------------------------
	 * static
	 */
	#region static
	private static GUI_TownB_ObjectPool mInstance;
	public static GUI_TownB_ObjectPool instance{ get { return( GUI_TownB_ObjectPool.mInstance ); } }
	#endregion


	/* --------------------------------------------------
	 * unity
	 */
	#region unity

	[SerializeField]
	protected ItemSimleView mItemSimpleView;

	[Serializable]
	protected class ItemSimleView
	{
		public GUI_TownB_ItemSimpleView prefab;
		public GameObject root;
		public int pooledNum;
		/// <summary>
		/// The target pool size, raised to the booked total whenever that is larger.
		/// </summary>
		public int poolNum = 100;
		/// <summary>
		/// Generation yields after each index divisible by this value, so with 3 it pauses after
		/// indices 0, 3, 6 and so on.
		/// </summary>
		public int genNumPerFrame = 3;

		[NonSerialized]
		public List<GUI_TownB_ItemSimpleView> pool;
		[NonSerialized]
		public List<GUI_TownB_ItemSimpleView> usedView;
		[NonSerialized]
		public bool isPooling;
		[NonSerialized]
		public int bokkingTotalNum;
	}
	
	#endregion


	/* --------------------------------------------------
	 * complex
	 * 
	 */
	#region complex
	public void getItemViews( int num, Transform trans, System.Action<GUI_TownB_ItemSimpleView[]> completeMethod )
	{
		this.mItemSimpleView.bokkingTotalNum += num;
		// For example, with poolNum at 100 and bookings reaching 120, the target becomes 120. If a
		// fill is already running, the new coroutine exits at once, and the running loop picks up
		// the higher target because it rereads poolNum on each pass.
		if( this.mItemSimpleView.poolNum < this.mItemSimpleView.bokkingTotalNum ){
			this.mItemSimpleView.poolNum = this.mItemSimpleView.bokkingTotalNum;
			StartCoroutine( genItemSimpleViewCoroutine() );
		}

		this.StartCoroutine( checkItemSimpleViewCoroutine( num, trans, completeMethod ) );
	}

	public void restoreItemView( GUI_TownB_ItemSimpleView[] itemArray )
	{
		mItemSimpleView.bokkingTotalNum -= itemArray.Length;

		Transform keepTransform = this.mItemSimpleView.root.transform;
	
		foreach( GUI_TownB_ItemSimpleView view in itemArray ){
			view.gameObject.SetActive( false );
			view.transform.parent = keepTransform;
		}

		this.mItemSimpleView.pool.AddRange( itemArray );
	}
	#endregion



	/* --------------------------------------------------
	 * unity
	 * 
	 */
	#region unity
	private void Awake()
	{
		// The most recent Awake sets the static instance.
		mInstance = this;
	}

	// Use this for initialization
	void Start ()
	{
		StartCoroutine( this.genItemSimpleViewCoroutine() );
	}
	#endregion

	IEnumerator genItemSimpleViewCoroutine()
	{
		// Nothing is created without a prefab, and isPooling keeps two fills from running at once.
		if( ( this.mItemSimpleView.prefab == null ) || mItemSimpleView.isPooling ){
			yield break;
		}
		this.mItemSimpleView.isPooling = true;

		if( this.mItemSimpleView.pool == null ){
			this.mItemSimpleView.pool = new List<GUI_TownB_ItemSimpleView>();
		}

		// Starts from the current count, so only the shortfall is created; returned views count
		// toward it. pooledNum keeps names unique across runs.
		int from = this.mItemSimpleView.pool.Count;
		for( int i = from; i < this.mItemSimpleView.poolNum; ++i ){
			var child = NGUITools.AddChild( this.mItemSimpleView.root, this.mItemSimpleView.prefab.gameObject );
			child.SetActive( false );
			child.name = "item" + this.mItemSimpleView.pooledNum;
			++this.mItemSimpleView.pooledNum;

			this.mItemSimpleView.pool.Add( child.GetComponent<GUI_TownB_ItemSimpleView>() );

			if( ( i % this.mItemSimpleView.genNumPerFrame ) == 0 ){
				yield return( null );
			}
		}
		
		this.mItemSimpleView.isPooling = false;
	}

	IEnumerator checkItemSimpleViewCoroutine( int num, Transform parentTransform, System.Action<GUI_TownB_ItemSimpleView[]> completeMethod  )
	{
		for( ;; ){
			// Checks every frame until the pool holds num views, then takes the first num and
			// keeps the rest. The views are handed over still inactive.
			if( num <= this.mItemSimpleView.pool.Count ){
				GUI_TownB_ItemSimpleView[] ret = this.mItemSimpleView.pool.Take( num ).ToArray();
				this.mItemSimpleView.pool = this.mItemSimpleView.pool.Skip( num ).ToList();

				foreach( GUI_TownB_ItemSimpleView view in ret ){
					view.transform.parent = parentTransform;
				}

                completeMethod.Invoke( ret );
				break;
			}
			yield return( null );
		}
	}
}
