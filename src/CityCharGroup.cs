/*
 * Keeps a set of child model instances under this object and shows at most one at a time. Init
 * loads the assets named by GetPrefabPaths plus any extra paths, then GroupInit destroys the
 * previous children, spawns one instance per path and calls the ChildInit hook that subclasses
 * override. Setting ModelIndex goes through ChangeActiveIndex, so the stored index is the value
 * after range checking.
 */
using LitJson;

using UnityEngine;


using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gui;

/// <summary>
/// 街のオブジェクトの管理クラス。
/// </summary>
public class CityCharGroup : CityCharBase
{
	//--------------------------------------------------------------------
	// public
	//--------------------------------------------------------------------

	/// <summary>
	/// 該当無し。
	/// </summary>
	public const int Invalid = -1;

    //--------------------------------------------------------------------
	// publicプロパティ
	//--------------------------------------------------------------------

	#region publicプロパティ

	public GameObject[] ChildModel
	{
		get
		{
			// A null array is replaced by an empty one, so Length and the loops never see null.
			if (mChild == null) mChild = new GameObject[0];
			return mChild;
		}
		private set
		{
			mChild = value;
		}
	}

	public int Length
	{
		get
		{
			return ChildModel.Length;
		}
	}

	public virtual int ModelIndex
	{
		get
		{
			return mModelIndex;
		}
		set
		{
			mModelIndex = ChangeActiveIndex(value);
		}
	}

	//--------------------------------------------------------------------

	#endregion publicプロパティ

	//--------------------------------------------------------------------
	// public
	//--------------------------------------------------------------------

	public virtual IEnumerator Init(string[] paths = null)
	{
		// When the home screen object is present the coroutine ends here, and neither loading nor
		// GroupInit runs.
		if (Gui.Root.home as Gui.Home == null)
		{
			List<string> int2LoadAssets = new List<string>();
			int2LoadAssets.AddRange(GetPrefabPaths().ToList());
			if (paths != null) int2LoadAssets.AddRange(paths.ToList());
			yield return TelretiaAssetBundle.Instance.StartCoroutine(TelretiaAssetBundle.Instance.LoadAsset(int2LoadAssets.ToArray(), "Maps"));
		}
		else
		{
			yield break;
		}

		GroupInit(GetPrefabPaths());
	}

	public void GroupInit(string[] names)
	{
		if (names == null) names = new string[0];

		// オブジェクトを生成します。
		var city = gameObject.transform;
		if (Length > 0)
		{
			foreach (var obj in ChildModel)
			{
				// Unity's overloaded bool check skips entries that are null or already destroyed.
				if (obj) UnityEngine.Object.Destroy(obj);
			}
		}
		ChildModel = names.Select(n => SpawnPrefabInstance(n, city)).ToArray();
		ChildInit();
	}

	public virtual void ChildInit()
	{ }

	public virtual string[] GetPrefabPaths()
	{
		return new string[0];
	}

	public virtual int ChangeActiveIndex(int index)
	{
		return ChangeActiveObject(ChildModel, index);
	}

	/// <summary>
	/// 表示するオブジェクトを切り替えます。
	/// </summary>
	public static int ChangeActiveObject(GameObject[] models, int index)
	{
		if (models == null)
			return Invalid;

		var len = models.Length;
		// Any index below -1 or past the end becomes Invalid, which hides every model; with 3
		// models, both 3 and -4 give -1.
		if (index < Invalid || len <= index)
			index = Invalid;

		// インデックス以外の要素は表示しない
		for (int i = 0; i < len; i++)
		{
			if (models[i])
				models[i].SetActive(i == index && true);
		}
		return index;
	}

	#region Memberfield

	/// <summary>
	/// 街の要素
	/// </summary>
	[SerializeField]
	private GameObject[] mChild = null;

	/// <summary>
	/// 街要素のActive
	/// </summary>
	private int mModelIndex = Invalid;

	#endregion Memberfield

	public void Next(bool isLoop, int start = 0)
	{
		// With 3 models and ModelIndex 2 this test fails, so isLoop jumps to start and otherwise
		// the index stays at 2. With no models, start is passed on and the range check turns it
		// back into -1.
		if (ModelIndex + 1 < Length)
			++ModelIndex;
		else if (isLoop)
			ModelIndex = start;
	}
}
