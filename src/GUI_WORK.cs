/*
 * Sets up a test scene from inspector data. ChildAwake optionally builds the home screen, starts
 * sound at battle volume, fixes the frame rate at 30 and hands the same dummy data to each data
 * singleton, so any of them returns the same data. Ticking the explore checkbox builds a random
 * explore list from the configured places through OnValidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gui;
using UnityEngine;

public class GUI_WORK : SingletonMonoBehaviour<GUI_WORK>
{
	public bool isBattle;
	public ShareDummyData dummyData;
	public ExploreData explore;

	[SerializeField] private bool _debug_boolCreateExplore;

	private static readonly System.Random randomInstance = new System.Random();

	/// <summary>
	/// BATTLE_WORK.Start reads dummyData from this instance, so this setup runs first when both are
	/// in the scene.
	/// </summary>
	protected override void ChildAwake()
	{
		if (isBattle)
		{
			// 仮でホーム画面用Prefab
			Root.Instance.setupHome();
		}

		GameObject soundPlayerObj = SingletonMonoBehaviour<SoundPlayer>.Instance.gameObject;
		soundPlayerObj.hideFlags = HideFlags.HideInInspector;
		SingletonMonoBehaviour<SoundPlayer>.Instance.Init(SoundPlayer.VOLUME_TYPE.BATTLE);
		UnityEngine.Application.targetFrameRate = 30;

		// どこから参照しても、dummyDataをセットさせた本Componentで参照できるように
		ShareDefenseDB.Instance.DummyData = dummyData;
		ShareItemDB.Instance.dummyData = dummyData;
		ShareSkillDB.Instance.dummyData = dummyData;
		ShareTroopsDB.Instance.dummyData = dummyData;
		ShareFactoryDB.INSTANCE.shareDummyData = dummyData;
		SharePlayerDB.Instance.DummyData = dummyData;
		ShareGacha.instance.dummyData = dummyData;
		ShareFlagDB.Instance.dummyData = dummyData;
		ShareMessageBox.Instance.DummyData = dummyData;
		ShareTutorial.Instance.dummyData = dummyData;
		SharePvp.Instance.DummyData = dummyData;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
		}
	}


	private void OnValidate()
	{
		if (_debug_boolCreateExplore)
		{
			_debug_boolCreateExplore = false;
			CreateDummyExplore();
		}
	}

	/// <summary>
	/// Adds one entry for each place found in the spot database; unknown places are skipped and use
	/// no id. With two lists of three known places, ids run from 0 to 5.
	/// </summary>
	private void CreateDummyExplore()
	{
		var exploreInfoList = new List<Share.ExploreListData>();
		var exploreList = explore.ExploreLists;

		dummyData.exploreInfoData = new Share.ExploreInfoData(true, true, true, exploreInfoList);

		var exploreId = 0;
		for (int i = 0; i < exploreList.Length; i++)
		{
			var difficulty = exploreList[i].Difficulty;
			foreach (var placeNo in exploreList[i].Places)
			{
				var spot = ShareExploreDB.Instance.GetSpotInfo(placeNo);
				if (spot == null)
				{
					continue;
				}
				var spotId = spot.ExploreSpotId;
				exploreInfoList.Add(new Share.ExploreListData(
					exploreId,
					spotId,
					exploreId,
					difficulty,
					RandomEnumValue<Share.EXPLORE_STATUS>(),
					GetRandomDate(),
					"http://reward.com",
					"http://rewardSp.com",
					UnityEngine.Random.Range(0.5f, 1.0f),
					UnityEngine.Random.Range(0.1f, 0.5f),
					(RandomBool()),
					UnityEngine.Random.Range(0, 2),
					RandomBool(),
					GetRandomDate(),
					GetRandomDate(),
					false,
					-1
				));
				exploreId++;
			}
		}
	}

	static T RandomEnumValue<T>()
	{
		// Shuffles the enum values with random sort keys and takes the first; an enum with no
		// values gives default(T).
		var v = Enum.GetValues(typeof(T)).Cast<T>().OrderBy(_ => randomInstance.Next()).FirstOrDefault();
		return v;
	}

	static DateTime GetRandomDate()
	{
		DateTime start = DateTime.Now;
		DateTime end = start.Add(new TimeSpan(10, 0, 0));

		TimeSpan ts = (end - start);

		// Scales the ten-hour span by a fraction from 0 up to but not including 1, so results fall
		// in the next ten hours.
		TimeSpan newTS = new TimeSpan((long)(randomInstance.NextDouble() * ts.Ticks));

		return start + newTS;
	}

	static bool RandomBool()
	{
		return UnityEngine.Random.Range(0, 2) == 0;
	}
}
