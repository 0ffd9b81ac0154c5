/*
 * Loads the home screen's background map texture and feeds troops entries into the rotating troops
 * display. Awake starts the texture load. Start waits for the troops icon atlas, then pulls troops
 * from ShareTroopsDB through the TroopsDataSet setter and restores the active position saved by
 * ShareHome. OnDestroy clears the texture from the map material.
 */
using UnityEngine;
using System.Collections;
using Share;
using System.Linq;

namespace Gui
{
	[PrefabPath ("GUI/Home/HomeBackContents")]
	public class HomeBackContents : SingletonBase<HomeBackContents> {

		[SerializeField]
		private MeshRenderer	mapMat;

		[SerializeField]
		private HomeRotTroops	rotTroops;

		private TroopsData[] troopsDataSet_;
		public TroopsData[] TroopsDataSet {
			get { return troopsDataSet_; }
			set {
				 // Pads the array to five entries: null becomes five nulls, and a shorter array
				 // gets null slots appended, so 2 entries become 2 plus 3 nulls; a longer array is
				 // kept whole.
				 if ( value == null ) {
					value = new TroopsData[]{
						null,null,null,null,null
					};
				} else if ( value.Length < 5 ) {
					value = value.Concat ( new TroopsData[5-value.Length] ).ToArray ();
				}
				troopsDataSet_ = value;
				// Each image gets the entry at its own index, then the center troop is refreshed.
				foreach ( var i in Enumerable.Range ( 0, rotTroops.images.Length ) ) {
					rotTroops.images[i].updateImg ( TroopsDataSet[i] );
				}
				rotTroops.updateCenterTroops ( true );
			}
		}

		/// <summary>True while the background map scrolls (read by Home.isMoveWallpaper); nothing here moves it.</summary>
		public bool isMoveWallpaper { get; set; }

		public bool bMapLoaded {
			get { return bMapLoaded_; }
			private set { bMapLoaded_ = value; }
		}

		public void updateTroopsDataSet () {
			TroopsDataSet = ShareTroopsDB.Instance.GetHomeBackTroops();
		}

		protected override void Awake () {
			base.Awake ();
			StartCoroutine ( initBg() );
		}

		IEnumerator Start(){

			// Waits one frame at a time until the atlas texture reports ready.
			while ( SingletonBase<GUI_TroopsIconAtlasMgr>.Instance.isTextureReady == false ) {
				yield return null;
			}

			updateTroopsDataSet ();
			
			rotTroops.activeTroopsIndex = ShareHome.LoadTroopsPosition ();
		}

		void OnDestroy () {
			mapMat.material.mainTexture = null;
		}

		private bool bMapLoaded_;

		IEnumerator initBg () {

			string bg = "map_data_orig/map_dep_s";

			using ( WWW www = ResourceLoader.Load ( "Textures/MapBgh/map_data_orig/map_dep_s" ) ) {

				yield return www;

				if ( www != null && www.isDone ) {
					mapMat.material.mainTexture = www.texture;
				}
			}
		}
	}
}
