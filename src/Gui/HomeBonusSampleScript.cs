/*
 * Holds inspector flags for testing the home bonus feature; home_bonus re-reads the bonus UI from
 * the Home singleton's main UI on every access.
 */
using UnityEngine;
using Gui.home;

namespace Gui
{
	/// <summary>
	/// ボーナス関係機能の動作確認に使用するスクリプト
	/// </summary>
	public class HomeBonusSampleScript : MonoBehaviour
	{
		[SerializeField] private bool			changeNpcType;
		[SerializeField] private bool			hideNpc;

		[SerializeField, Header("5秒後にボーナスを終了させます")]
		private bool							isEndAfter5Seconds;

		[SerializeField, Header("ボーナスを即終了させます")]
		private bool							isEndNow;

		private HomeBonus home_bonus { get { return SingletonBase<Home>.Instance.homeMainUI.baBonus; } }
	}
}
