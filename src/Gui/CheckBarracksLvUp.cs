/*
 * Drives the barracks level-up button inside a FactoryLvInfo window. A click either starts a
 * server level-up request or confirms one already running. Each completion event refreshes the
 * window's level, info and next-level effect texts. Awake must look up the parent FactoryLvInfo
 * before it calls updateUi, because updateUi writes through it. The server callback passes its
 * result to FactoryLvInfo.startLvUp, which picks between the success path and an error alert.
 */
using Share;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Gui
{
	public partial class CheckBarracksLvUp : HomeCheckBarrackLvUp
	{
		public FactoryLvInfo FactoryLvInfo { get; private set; }

		protected override void Awake ()
		{
			base.Awake ();
			// This lookup has to find a FactoryLvInfo here, because updateUi on the next line uses
			// it immediately.
			this.FactoryLvInfo = this.GetComponentInParent<FactoryLvInfo> ();
            this.updateUi();
		}

		protected override void observeEvt ()
		{
			ShareFactoryDB.Instance.LevelUpBarracksEvt += this.onComplete;
		}

		protected override void endObserve ()
		{
			ShareFactoryDB.Instance.LevelUpBarracksEvt -= this.onComplete;
		}

		protected override void onBtClick ()
		{
            // A state of none means no level-up is in progress. Any other state sends the click to
            // confirmComplete instead of starting a new request.
            if (this.Button.state == HomeBtSubWithTimeProc.State.none)
            {
                if (this.FactoryLvInfo.CanLvUp)
                {
                    this.execLvUp();
                }
                else
                {
                    this.FactoryLvInfo.showCantLvUpMsg();
                }
            }
            else
            {
                this.confirmComplete();
            }
		}

        protected override void onComplete()
        {
            base.onComplete();

            this.updateUi();
        }

		protected void execLvUp ()
		{
			// Shows the communication indicator while the request is in flight. The callback hides
			// it again before it reports the result.
			GUI_ServerCommunicate.Instance.show = true;

            // The window is held in a local so the callback reports to the same FactoryLvInfo that
            // started the request.
            FactoryLvInfo lvupInfo = this.FactoryLvInfo;
			ShareFactoryDB.Instance.StartLevelUpBarracksAsync (
				(Share.SERVER_BARRACKS_CODE result, Share.SERVER_CODE serverCode) => {
					GUI_ServerCommunicate.Instance.show = false;

					lvupInfo.startLvUp( (int)result, serverCode );
				}
			);
		}

        protected void updateUi()
        {
            FactoryBaseData data = this.FactoryData;
            this.FactoryLvInfo.setFactory( data );


            List<string> factoryInfos = new List<string>();

            int availableWeaponRecipe = ShareItemDB.Instance.GetAvailableWeaponRecipe().Length;
            factoryInfos.Add( string.Format( "{0}種類の武具が生産可能", availableWeaponRecipe ) );

            this.FactoryLvInfo.setFactoryInfos( factoryInfos.ToArray() );


            // FactoryLvInfo hides the effect grid at maximum level, so no next-level effect texts
            // are built in that case.
            if (!data.IsMaximumLevel)
            {
                List<string> lvEffectInfos = new List<string>();

                #region 生産可能な武具の種類

                {
                    // The next level's count is the current recipe count plus the recipes the next
                    // barracks level adds. For example, 5 now plus 3 added gives "5→8".
                    int nextAvailableWeapons = availableWeaponRecipe + this.NextBarracksLevelInfo.availableWeaponRecipe.Length;

                    lvEffectInfos.Add (string.Format("生産可能な武具の種類 {0}→{1}", availableWeaponRecipe, nextAvailableWeapons));
                }
                
                #endregion
                
                #region 終わり

                this.FactoryLvInfo.setLvEffectInfos(lvEffectInfos.ToArray());
                
                #endregion
            }
        }
	}
}
