/*
 * Defense facility that sets the DEFENSE factory type before running the base initialization.
 * While in standby or first-time state, it stops press and click handling from reaching the base
 * until mIsPressed is set.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 街の防衛施設。
/// </summary>
public class CityDefense : CityFactoryBase
{
	/// <summary>施設の初期化。</summary>
	public override IEnumerator FactoryInit(string[] paths = null)
	{
		CityFactoryType = Share.FACTORY_TYPE.DEFENSE;

		yield return TelretiaAssetBundle.Instance.StartCoroutine( base.FactoryInit() );
	}

	/// <summary>施設を待機状態にセットができる。</summary>
	public void ChangeStandbyMode(bool standby)
	{
		if (standby)
			IsStandbyOrFirstTime = true;

		// 待機モードの解除をする場合は、フラグだけではダメ！
		else
			CompleteLevelUp();
	}

	public override void OnPress(bool state)
	{
		// 待機モード中は、指をはなさないと設置モードに入らない
		if (IsStandbyOrFirstTime && !mIsPressed) return;

		base.OnPress(state);
	}

	public override bool LongTouchedClick()
	{
		// 待機モード中は、指をはなさないと設置モードに入らない
		if (IsStandbyOrFirstTime && !mIsPressed) return true;

		return base.LongTouchedClick();
	}

	public override bool ShortTouchedClick()
	{
		// As with a long touch, a short touch in this state returns true without reaching the base
		// handler.
		if (IsStandbyOrFirstTime && !mIsPressed) return true;

		return base.ShortTouchedClick();
	}
}
