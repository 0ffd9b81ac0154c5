/*
 * Fills one troop row of the battle result: icon, element, attack type and rarity sprites, plus
 * level, gained exp, an exp bar and a level-up marker. troopsResult takes its troop from the
 * result and falls back to the unit slot at slotIndex on the properties singleton. When no troop
 * is found it sends -1 to the number setters, which hide their widget on -1. m_helperTroops fills
 * only the sprites and the level. The level setter reads the troops field, so a setter must have
 * stored a troop first.
 */
using UnityEngine;

public class GUI_BattleB_TroopsExpSlot : MonoBehaviour {

	//==============================
	// パラメーター
	//==============================
	#region -- パラメーター --

	// ゲームオブジェクト参照用
	[SerializeField]
	private UISprite m_troopsIconSprite = null;					// 部隊アイコンスプライト
	[SerializeField]
	private UISprite m_troopsStarSprite = null;					// 部隊星スプライト
	[SerializeField]
	private UISprite m_troopsAttackTypeSprite = null;			// 部隊の攻撃タイプスプライト
	[SerializeField]
	private UISprite m_troopsElementTypeSprite = null;			// 部隊の属性タイプスプライト
	[SerializeField]
	private UILabel m_troopsLevelLabel = null;					// 部隊レベルラベル
	[SerializeField]
	private UILabel m_troopsExpLabel = null;					// 部隊獲得経験値ラベル
	[SerializeField]
	private UIProgressBar m_troopsExpProgressBarUI = null;		// 部隊経験値プログレスバー
	[SerializeField]
	private UISprite m_levelUpSprite = null;					// レベルアップスプライト

	// 全体変数
	public int slotIndex;
	private GUI_BattleB_UnitSlot m_ps_UnitSlot;					// バトルUIユニットスロット参照用
	private Share.TroopsData troops = null;

	#endregion パラメーター

	//==============================
	// アクセサ
	//==============================
	#region -- アクセサ --
	/// <summary>
	/// 部隊データゲッター・セッター
	/// </summary>
	public ShareBattleResult.TroopsResult troopsResult
	{
		set
		{
			troops = value.troopsData;
			if( troops == null )
			{
				GUI_BattleB_Properties properties = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance;
				// slotIndex must be a valid index into troopsSlots. If the singleton is absent,
				// troops stays null.
				troops = ( properties == null ) ? null : properties.troopsSlots[ slotIndex ].troopData;
			}
			// True means there is no troop to show, so sprites go to none or icon 0 and every
			// number is hidden.
			bool isRefresh = (troops == null);

			m_troopsIconSprite.setTroopsIcon( isRefresh ? 0 : troops.PLVMaster.TroopsID );
			m_troopsElementTypeSprite.spriteName = isRefresh ? "none" : GUI_SpriteName.Instance.GetElementType( troops.PLVMaster.ElementType );
			m_troopsAttackTypeSprite.spriteName = isRefresh ? "none" : GUI_SpriteName.Instance.GetAttackType( troops.PLVMaster.AttackType );
			m_troopsStarSprite.spriteName = isRefresh ? "none" : GUI_SpriteName.Instance.GetUnitRarityNumber( troops.PLVMaster.Rarity );

			// An empty row never shows the level-up marker, even if the result carries
			// levelUpInfo.
			isLevelUp = (isRefresh == false) && (value.levelUpInfo != null);
			level = isRefresh ? -1 : value.level;
			troopsExp = isRefresh ? -1 : value.expGet;
			troopsExpProgress = isRefresh ? -1 : value.expProgress;
		}
	}

	/// <summary>
	/// 部隊データゲッター・セッター
	/// </summary>
	public Share.HelperTroopsData m_helperTroops
	{
		set
		{
			// Exp, the exp bar and the level-up marker are not touched here, so they keep whatever
			// the row showed before.
			troops = value.HelperTroops;
			Share.TroopsInformation troopsInfo = troops;

			m_troopsIconSprite.setTroopsIcon( troopsInfo.PLVMaster.TroopsID );
			m_troopsElementTypeSprite.spriteName = GUI_SpriteName.Instance.GetElementType( troopsInfo.PLVMaster.ElementType );
			m_troopsAttackTypeSprite.spriteName = GUI_SpriteName.Instance.GetAttackType( troopsInfo.PLVMaster.AttackType );
			m_troopsStarSprite.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber( troopsInfo.PLVMaster.Rarity );

			level = value.Level;
		}
	}

	// レベルスプライトゲッター・セッター
	public int level
	{
		set
		{
			// -1 means "hide". Other values read troops, so troops must be non-null here; after
			// the helper setter it holds the helper's troop.
			if( value == -1 )
			{
				m_troopsLevelLabel.enabled = false;
			}
			else
			{
				m_troopsLevelLabel.enabled = true;
				string setString = value.ToString();
				string colorFrontString = string.Empty;
				string colorBackString = string.Empty;

				// Max level wins over a level-up: a maxed troop shows 最大 in red instead of its
				// number. Otherwise a levelled troop shows, for example, レベル:[66FFFF]12[-], using
				// NGUI colour tags.
				if( troops.IsMaxLevel )
				{
					setString = "最大";
					colorFrontString = "[FF0000]";
					colorBackString = "[-]";
				}
				else if( troops.isLevelUpOccured )
				{
					colorFrontString = "[66FFFF]";
					colorBackString = "[-]";
				}

				m_troopsLevelLabel.text = "レベル:" + colorFrontString + setString + colorBackString;

			}
		}
	}

	// 獲得経験値ゲッター・セッター
	public int troopsExp
	{
		set
		{
			// The exp label, the exp bar and the level-up sprite are optional; a missing reference
			// makes its setter do nothing.
			if( m_troopsExpLabel == null )
			{ return; }
			if( value == -1 )
			{
				m_troopsExpLabel.enabled = false;
			}
			else
			{
				m_troopsExpLabel.enabled = true;
				m_troopsExpLabel.text = "経験値:" + value;
			}
		}
	}

	// レベルアップスプライトの参照が存在すれば、表示状態を変更する
	public bool isLevelUp
	{
		set
		{
			if( m_levelUpSprite != null )
			{
				m_levelUpSprite.enabled = value;
			}
		}
	}

	// 経験値ゲージゲッター・セッター
	public float troopsExpProgress
	{
		set
		{
			if( m_troopsExpProgressBarUI == null )
			{
				return;
			}
			if( value == -1f )
			{
				m_troopsExpProgressBarUI.gameObject.SetActive( false );
			}
			else
			{
				m_troopsExpProgressBarUI.gameObject.SetActive( true );
				m_troopsExpProgressBarUI.value = value;
			}
		}
	}

	#endregion アクセサ
}
