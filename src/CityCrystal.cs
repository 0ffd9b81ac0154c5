/*
 * Chooses one crystal model variant for a city, loads it, and sets up its factory pivots and
 * button data. A crystal number is looked up in ShareDefenseDB to get a guardian type, element and
 * level. These are turned into a name, and that name is found in the list of every buildable
 * variant. The resulting PrefabIndex picks the variant whose two part paths are loaded through the
 * base Init. After spawning, ChildInit prepares a pivot and a button entry for each part, and
 * OnFactiryPress forwards presses to the active entries.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
using Gui;

/// <summary>
/// 街に表示する水晶を表現するコンポーネントです。
/// </summary>
public class CityCrystal : CityCharGroup
{
	public const string FILEROOTPATH = "Maps/TM/Crystal/";

	private const string BaseModelName = "PlantCrystal";

	private List<CityCharButton.ButtonProperties> mFactory = null;
	public List<CityCharButton.ButtonProperties> FactoryPivot
	{
		get
		{
			if (mFactory == null) mFactory = new List<CityCharButton.ButtonProperties>();
			return mFactory;
		}
		protected set
		{
			mFactory = value;
		}
	}

	/// <summary>
	/// 水晶モデルの一覧。
	/// </summary>
	static private ModelSetttingsPropeties[] settingsModel = new ModelSetttingsPropeties[]
	{
		new ModelSetttingsPropeties { Prefab = "0500_Crystal" },
		new ModelSetttingsPropeties { Prefab = "0501_Crystal", Guardian = Share.GUARDIAN_TYPE.WYBURN },
		new ModelSetttingsPropeties { Prefab = "0502_Crystal", Guardian = Share.GUARDIAN_TYPE.MINOTAUR },
		new ModelSetttingsPropeties { Prefab = "0503_Crystal", Guardian = Share.GUARDIAN_TYPE.OCTOPUS },
		new ModelSetttingsPropeties { Prefab = "0504_Crystal", Guardian = Share.GUARDIAN_TYPE.GP },
	};

	/// <summary>
	/// Element suffixes are indexed by the element's numeric value plus one, so the first entry is
	/// reached only for value -1.
	/// </summary>
	static private string[] settingElement = new string[]
	{
		"Mu","Re","Gr","Bl","Ye","Pu"
	};

	/// <summary>
	/// 生成可能なプレハブ名の一覧。
	/// </summary>
	public string[] SelectionPrefabs
	{
		get
		{
			if (mBuildNames == null) mBuildNames = new string[0];
			// Built on first use: every base prefab is combined with every element whose value is
			// not negative, each with suffixes 01 and 02. For example, "0500_Crystal" and an
			// element of value 0 give "0500_Crystal_Re01" and "0500_Crystal_Re02".
			if (mBuildNames.Length == 0)
			{
				var prefabs = settingsModel.Select(t => t.Prefab).ToArray();
				var bosses = ShareUtils.GetEnumValues<Share.ELEMENT_TYPE>().Where(t => t >= 0).ToArray();
				mBuildNames = CreateAllPrefabNames(prefabs, bosses);
			}

			return mBuildNames;
		}
	}
	public string SelectionPrefab
	{
		get
		{
			if (SelectionPrefabs.Length > 0)
			{
				// The clamped index is written back, so an out-of-range PrefabIndex is corrected
				// when read.
				PrefabIndex = ShareUtils.ClampIndex(PrefabIndex, SelectionPrefabs.Length);
				return SelectionPrefabs[PrefabIndex];
			}
			else return string.Empty;
		}
	}

	/// <summary>
	/// 生成するモデルの配列番号。
	/// </summary>
	public int PrefabIndex
	{
		get
		{
			// A negative value means the index is not resolved yet, so it is derived from
			// CrystalNo on demand; if that lookup yields -1, it is tried again on the next read.
			if(mIndex < 0) mIndex = CheckPrefabIndex(CrystalNo);
			return mIndex;
		}
		private set
		{
			mIndex = value;
		}
	}

	/// <summary>
	/// 生成するモデルのNo。
	/// </summary>
	public int CrystalNo
	{
		get
		{
			return mCrystalNo;
		}
		private set
		{
			mCrystalNo = value;
		}
	}

	/// <summary>水晶インスタンスを作ります。</summary>
	static public CityCrystal CreateInstance(GameObject parent)
	{
		var obj = CreateObject(BaseModelName, parent);
		if (obj)
		{
			var crystal = obj.AddComponent<CityCrystal>();
			return crystal;
		}
		return null;
	}

	/// <summary>水晶の初期化処理。</summary>
	public bool CrystalInit(int crystalNo)
	{
		// A negative number means load the next crystal. The variant for the current CrystalNo is
		// kept if it resolves; otherwise PrefabIndex steps forward and wraps to 0 past the last
		// variant.
		if (crystalNo < 0) // 続けてロードの場合
		{
			var index = (CrystalNo > 0 ? CheckPrefabIndex(CrystalNo) : Invalid);
			if (index >= 0)
			{
				PrefabIndex = index;
			}
			else
			{
				++PrefabIndex;
				if (PrefabIndex >= SelectionPrefabs.Length) PrefabIndex = 0;
			}
			TelretiaAssetBundle.Instance.StartCoroutine( Init( GetPrefabPaths() ));
			return true;
		}

		CrystalNo = crystalNo;
		// The new index is compared only when one is already resolved, and an unchanged variant
		// returns false without reloading. An unresolved index is left for the PrefabIndex getter
		// to derive from the new CrystalNo during loading.
		if (mIndex >= 0)
		{
			var index = CheckPrefabIndex(CrystalNo);
			var ignore = (mIndex == index);
			if (ignore)
			{
				return false;
			}

			PrefabIndex = index;
		}
		TelretiaAssetBundle.Instance.StartCoroutine( Init( GetPrefabPaths() ));
		return true;
	}

	/// <summary>水晶モデルのオーバーライド。</summary>
	public override void ChildInit()
	{
		int layerObject = LayerMask.NameToLayer("CityObject");

		base.ChildInit();

		// ボタンリストの初期化
		FactoryPivot = new List<CityCharButton.ButtonProperties>();
		foreach (var obj in ChildModel
			.Where(obj => obj != null))
		{
			// 工房オブジェクトの生成
			var factoryPivot = obj.transform.FindChild("Pivot");
			if (factoryPivot)
			{
				GameObject factoryObj = (factoryPivot as Transform).gameObject;
				if (factoryObj.layer == layerObject)
				{
					// CityObjectBaseアタッチ
					var pivot = factoryObj.GetComponent<CityObjectBase>();
					if (pivot == null) pivot = factoryObj.AddComponent<CityObjectBase>();

					var component = factoryObj.GetComponentInChildren<CityFactoryPivot>();
					if (component == null)
						component = factoryObj.AddComponent<CityFactoryPivot>();
				}
			}

			// ボタン情報を列挙。
			CityCharButton.ButtonProperties parent = new CityCharButton.ButtonProperties(obj);
			parent.CheckComponents();
			FactoryPivot.Add(parent);
		}
	}

	/// <summary>水晶プレハブパスを返す。</summary>
	public override string[] GetPrefabPaths()
	{
		string[] names = GetPrefabNames();
		return names.Select(n => FILEROOTPATH + n).ToArray();
	}

	//--------------------------------------------------------------------
	// プライベート
	//--------------------------------------------------------------------

	/// <summary>
	/// 生成するモデルの名称。
	/// </summary>
	private string[] GetPrefabNames()
	{
		string name = SelectionPrefab;
		// Each variant has two parts, so "0500_Crystal_Re01" yields "0500_Crystal_Re01_01" and
		// "0500_Crystal_Re01_02".
		return Enumerable.Range(0, 2).Select(i => name + string.Format("_{0:D2}", i + 1)).ToArray();
	}

	/// <summary>
	/// 配列のインデックスを取得します。
	/// </summary>
	public int CheckPrefabIndex(int id)
	{
		var guardian = Share.GUARDIAN_TYPE.GREAT_DRAGON;
		var elem = Share.ELEMENT_TYPE.FIRE;
		var level = 0;

		var master = ShareDefenseDB.Instance;
		var info = (id <= 0 ? null : master.GetGuardianInfoByNo(id));
		// An unknown or zero number keeps the current index, or gives 0 if none is resolved yet.
		if (info != null && (info.No != 0))
		{
			guardian = info.GuardianType;
			elem = info.ElementType;
			level = info.LV;
		}
		else
		{
			if (mIndex >= 0) return mIndex;
			return 0;
		}

		// The level becomes a two-digit suffix, so level 0 gives "01". A name missing from
		// SelectionPrefabs, such as level 2 giving "03", makes IndexOf return -1.
		var name = ChangeElementModelName(GetModelName(guardian), elem) + string.Format("{0:D2}", level + 1);
		return Array.IndexOf(SelectionPrefabs, name);
	}

	/// <summary>エレメントごとにモデル名を作ります。</summary>
	private string[] CreateAllPrefabNames(string[] modelNames, Share.ELEMENT_TYPE[] elements, int tips = 1)
	{
		var dests = CreateModelNames(modelNames, elements);
		var ret = new List<string>();
		foreach (var name in dests)
		{
			for (int tip = 0; tip <= tips; tip++)
			{
				ret.Add(name + string.Format("{0:D2}", tip + 1));
			}
		}

		return ret.ToArray();
	}

	/// <summary>ボスごとにモデル名を作ります。</summary>
	static public string[] CreateModelNames(string[] bossModels, Share.ELEMENT_TYPE[] elements)
	{
		if (bossModels == null || elements == null) return new string[0];

		var ret = new List<string>();
		foreach (var child in bossModels)
		{
			string p = child;
			ret.AddRange( elements.Select(e => ChangeElementModelName(p, e)).ToArray() );
		}
		return ret.ToArray();
	}

	/// <summary>モデルパスの切り替えの場所。</summary>
	private string GetModelName(Share.GUARDIAN_TYPE type)
	{
		for (int i = 0; i < settingsModel.Length; i++)
		{
			if (settingsModel[i].Guardian == type)
				return settingsModel[i].Prefab;
		}
		// Guardian types not in the table fall back to the first model.
		return settingsModel[0].Prefab;
	}

	/// <summary>属性ごとのモデル名の切り替え</summary>
	static public string ChangeElementModelName(string prefab, Share.ELEMENT_TYPE element)
	{
		if (string.IsNullOrEmpty(prefab)) return prefab;
		int index = (int)element + 1;
		return prefab + "_" + settingElement[index];
	}

	private int mIndex = -1;
	[SerializeField]
	private int mCrystalNo = 0;
	private string[] mBuildNames = null;

	#region modelSettings
	/// <summary>モデルセッティングの値一覧。</summary>
	private class ModelSetttingsPropeties
	{
		public string Prefab;
		public Share.GUARDIAN_TYPE Guardian;
	}
	#endregion modelSettings

	#region Factory

	/// <summary>
	/// xmlで決めたOnPressイベントの関数に渡す処理
	/// </summary>
	public void OnFactiryPress(bool state)
	{
		if (FactoryPivot.Count > 0)
		{
			// Only entries whose Active flag is set receive the press state.
			foreach (var factory in FactoryPivot.FindAll(f => f.Active))
			{
				factory.OnPress(state);
			}
		}
	}

	#endregion Factory

	/// <summary>
	/// 次の水晶へ切り替える
	/// </summary>
	public void NextCristal()
	{
		CrystalInit(-1);
	}
}
