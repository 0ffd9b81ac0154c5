/*
 * Displays one PvP sortie party: a leader slot and four sub slots built from a prefab, the party
 * label, population and sortie gauge figures, and the player's level and ranking. Awake creates
 * the slot views and wires input. setPartyIndex then loads a party from the shared troops store
 * and fills those views, so it depends on Awake having run. The edit and select buttons raise
 * events carrying the stored index, and a long press on a filled slot opens the troops status
 * window.
 */
using System;
using UnityEngine;

namespace Gui
{
	public class PvpSortieParty : MonoBehaviour
	{
		/// <summary>
		/// Both events receive _Index as set by the last setPartyIndex call.
		/// </summary>
		public event Action<int> onClickEditParty;
		public event Action<int> onClickConfirmSp;

		[SerializeField]
		private GUI_TownB_UnitSimpleView _UnitSimpleView;

		[SerializeField]
		private UIButton _PartyEditButton;

		[SerializeField]
		private UILabel _PartyEditLabel;

		[SerializeField]
		private UIButton _PartySelectButton;

		[SerializeField]
		private Transform _LeaderParent;

		[SerializeField]
		private Transform _SubParent;

		[SerializeField]
		private MyInfo _MyInfo;

		[SerializeField]
		private UILabel _Population;

		[SerializeField]
		private UILabel _SortieGauge;

		[NonSerialized]
		private GUI_TownB_UnitSimpleView[] _Troops;

		private Share.TroopsData[] _TroopsData;

		/// <summary>
		/// Zero-based party index. The label shows it plus one, so index 0 reads "パーティー1".
		/// </summary>
		private int _Index;

		public void setRanking( int ranking )
		{
			_MyInfo.set( ranking );
		}

		public void setPartyIndex( int index )
		{
			_Index = index;
			_PartyEditLabel.text = "パーティー" + ( index + 1 );

			Share.TroopsPartyInformation partyInfo = ShareTroopsDB.Instance.GetPartyByIndex( index );
			_TroopsData = partyInfo.GetTroopsDataSet();

			// Slot 0 is set up as the leader and the rest as subs. Disabling the collider on empty
			// slots stops them from receiving touch input.
			for ( int i = 0; i < _TroopsData.Length; i++ ) {
				var troopsView = _Troops[ i ];
				var troops = _TroopsData[ i ];
				troopsView.setDataFromTroopsInfo( troops, ( i == 0 ) ? Share.UNIT_SLOT_TYPE.LEADER : Share.UNIT_SLOT_TYPE.SUB );
				_Troops[ i ].collider.enabled	= ( _TroopsData[ i ] != null );
			}

			int population;
			bool isOver;
			// isOver switches the text color to green; otherwise the text is white. The same out
			// variables are reused below for the sortie gauge.
			GameDataHolder.Instance.GetBasePopulationInParty( partyInfo,	out population, out isOver );
			Color color = ( isOver ) ? Pallet.greenL55 : Pallet.white;

			_Population.text = population.ToString();
			_Population.color = color;

			GameDataHolder.Instance.GetSortieGaugeInParty( partyInfo, out population, out isOver );
			color = ( isOver ) ? Pallet.greenL55 : Pallet.white;

			_SortieGauge.text = population.ToString();
			_SortieGauge.color = color;
		}

		void Awake()
		{
			setupTroops();
			observeEvt();
		}

		private void setupTroops()
		{
			// Five slots are created. Index 0 goes under the leader parent and indices 1 to 4
			// under the sub parent.
			_Troops = new GUI_TownB_UnitSimpleView[] { null, null, null, null, null };
			for ( int i = 0; i < _Troops.Length; i++ ) {
				var parent = ( i == 0 ) ? _LeaderParent : _SubParent;
				var go = Root.InstantiatePrefab( _UnitSimpleView.gameObject, parent );
				var sview = go.GetComponent<GUI_TownB_UnitSimpleView>();
				sview.setDepth( 4 );
				sview.AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.SUB;
				sview.addButtonComponent();
				// Every slot first gets the SUB officer icon. Only slot 0 is switched to LEADER,
				// after the button component has been added.
				if ( i == 0 ) sview.AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.LEADER;
				_Troops[i] = sview;
			}
			// The grid is repositioned once, after all four sub slots have been added beneath it.
			_SubParent.GetComponent<UIGrid>().Reposition();
		}

		private void observeEvt()
		{
			UIEventListener.Get( _PartyEditButton.gameObject ).onClick += (go) => {
				onClickEditParty( _Index );
			};
			UIEventListener.Get( _PartySelectButton.gameObject ).onClick += (go) => {
				onClickConfirmSp( _Index );
			};
			for ( int i = 0; i < _Troops.Length; i++ ) {
				// The loop index is copied so that each closure keeps its own slot number instead
				// of the loop's final value.
				var iTmp = i;
				_Troops[i].onLongPressed += sview => {
					// A long press on an empty slot does nothing.
					if ( _TroopsData[ iTmp ] == null ) return;
					ShareAction.Instance.GameAction( Share.ACTION.LONG_PRESS, null );

					var window = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_TroopsStatus>();
					// Only the leader slot opens with the offense leader effect; sub slots open
					// with none.
					var effect = ( iTmp == 0 ) ? GUI_TownB_TroopsStatus.LeaderEffect.offense : GUI_TownB_TroopsStatus.LeaderEffect.none;
					window.Show( _TroopsData[ iTmp ], true, effect );
				};
			}
		}

		[Serializable]
		private class MyInfo
		{
			[SerializeField]
			private UILabel _Level;
			[SerializeField]
			private UILabel _Ranking;

			public void set( int ranking )
			{
				_Level.text = ShareFactoryDB.Instance.GetCastleData().level.ToString();
				// Positive rankings get thousands separators, so 1234 becomes "1,234位". Zero or
				// negative values show "--".
				if ( 0 < ranking )
					_Ranking.text = string.Format( "{0:#,###}位", ranking );
				else
					_Ranking.text = "--";
			}
		}
	}
}
