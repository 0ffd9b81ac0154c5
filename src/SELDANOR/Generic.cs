/*
 * Holds the player's generic data returned by the web API as static wrappers, one per top-level
 * key of WebAPI.RootJson, and refreshes them through Generic.check. check starts a coroutine on
 * the caller's MonoBehaviour. The coroutine clears the shared done and error flags, asks
 * WebAPI.chkGeneric for the data and waits frame by frame until WebAPI reports done. Then, if no
 * error was recorded, it replaces each wrapper whose key is present and non-null. An absent or
 * null key leaves the previous wrapper in place, which at start-up is one built on a null
 * dictionary. Callers poll isDone and isError, inherited from ManagerBase, to learn when the
 * refresh has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
	//----------------------------------------

	public class GenericSale : JSONSupport
	{
		
		/// <summary>
		/// Keeps a reference to the sale dictionary and does not copy it, so every property below
		/// reads that dictionary at the moment it is called.
		/// </summary>
		public GenericSale (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		/// <summary>
		/// listCnt is a value stored in the payload, not the measured length of "list"; ToString
		/// and callers use it as the upper bound for list(index).
		/// </summary>
		public int listCnt {
			get { return getInt ("listCnt"); }
		}
		/// <summary>
		/// Builds a new GenericSaleItem on every call around the index-th entry of the "list"
		/// array, so index is expected to lie in 0..listCnt-1.
		/// </summary>
		public GenericSaleItem list( int index ) {
			return new GenericSaleItem( getListItem("list", index) );
		}
		
		/// <summary>
		/// Debug dump: a header, the count, then each item's own block. For listCnt 2 the result is
		/// "sale {", "  listCnt:2", two item blocks and a closing "}", each ending in a newline.
		/// </summary>
		public override string ToString ()
		{
			var str = "sale {\n";			
			str += "  listCnt:"+listCnt+"\n";
			for( int i =0 ; i<listCnt ; i++ ) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One sale entry; besides the fields printed by ToString it also reads eventType,
	/// gachaOpenDate, eOpenDate and message.
	/// </summary>
	public class GenericSaleItem : JSONSupport
	{
		public GenericSaleItem (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int type {
			get { return getInt ("type"); }
		}
		public string comment {
			get { return getString ("comment"); }
		}
		public long startTime {
			get { return getLong ("startTime"); }
		}
		public long endTime {
			get { return getLong ("endTime"); }
		}
		
		public override string ToString ()
		{
			var str = "  {\n";
			str += "      type:"+type+"\n";
			str += "      comment:"+comment+"\n";
			str += "      startTime:"+startTime+"\n";
			str += "      endTime:"+endTime+"\n";
			str += "  }\n";
			return str;
		}

		/// <summary>
		/// These four keys are read on demand like those above but are left out of the ToString
		/// output.
		/// </summary>
		public int eventType { get { return getInt("eventType"); } }
		public long gachaOpenDate { get { return getLong("gachaOpenDate"); } }
		public long eOpenDate { get { return getLong("eOpenDate"); } }
		public string message { get { return getString("message"); } }
	}
	
	//----------------------------------------

	public class GenericBanner : JSONSupport
	{
		
		/// <summary>
		/// Same shape as GenericSale: a stored count plus a "list" array, wrapped by reference.
		/// </summary>
		public GenericBanner (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int listCnt {
			get { return getInt ("listCnt"); }
		}
		/// <summary>
		/// As in GenericSale.list, a new wrapper is built on each call over the index-th "list"
		/// entry.
		/// </summary>
		public GenericBannerItem list( int index ) {
			return new GenericBannerItem( getListItem("list", index) );
		}
		
		public override string ToString ()
		{
			var str = "banner {\n";			
			str += "  listCnt:"+listCnt+"\n";
			for( int i =0 ; i<listCnt ; i++ ) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One banner entry; sortNo and bannerPos are returned as stored, and no ordering or filtering
	/// by time is applied here.
	/// </summary>
	public class GenericBannerItem : JSONSupport
	{
		public GenericBannerItem (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int bannerId {
			get { return getInt ("bannerId"); }
		}
		public int bannerType {
			get { return getInt ("bannerType"); }
		}
		public long startTime {
			get { return getLong ("startTime"); }
		}
		public long endTime {
			get { return getLong ("endTime"); }
		}
		public int sortNo {
			get { return getInt ("sortNo"); }
		}
		public string bannerUrl {
			get { return getString ("bannerUrl"); }
		}
		public int bannerPos {
			get { return getInt ("bannerPos"); }
		}
		
		public override string ToString ()
		{
			var str = " {\n";
			str += "  bannerId:"+bannerId+"\n";
			str += "  bannerType:"+bannerType+"\n";
			str += "  startTime:"+startTime+"\n";
			str += "  endTime:"+endTime+"\n";
			str += "  sortNo:"+sortNo+"\n";
			str += "  bannerUrl:"+bannerUrl+"\n";
			str += "  bannerPos:"+bannerPos+"\n";
			str += "}\n";
			return str;
		}
	}
	
	public class GenericHomeInfo : JSONSupport
	{
		
		/// <summary>
		/// Same count-plus-list shape as GenericSale and GenericBanner, for the "homeInfo" payload.
		/// </summary>
		public GenericHomeInfo (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int listCnt {
			get { return getInt ("listCnt"); }
		}
		public GenericHomeInfoItem list( int index ) {
			return new GenericHomeInfoItem( getListItem("list", index) );
		}
		
		public override string ToString ()
		{
			var str = "homeInfo {\n";			
			str += "  listCnt:"+listCnt+"\n";
			for( int i =0 ; i<listCnt ; i++ ) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One home information entry; infoType, openDate, closeDate and message further down are
	/// readable but not printed by ToString.
	/// </summary>
	public class GenericHomeInfoItem : JSONSupport
	{
		public GenericHomeInfoItem (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int type {
			get { return getInt ("type"); }
		}
		public string comment {
			get { return getString ("comment"); }
		}
		public long startTime {
			get { return getLong ("startTime"); }
		}
		public long endTime {
			get { return getLong ("endTime"); }
		}
		
		public override string ToString ()
		{
			var str = " {\n";
			str += "   type:"+type+"\n";
			str += "   comment:"+comment+"\n";
			str += "   startTime:"+startTime+"\n";
			str += "   endTime:"+endTime+"\n";
			str += " }\n";
			return str;
		}

		public int infoType { get { return getInt("infoType"); } }
		public long openDate { get { return getLong("openDate"); } }
		public long closeDate { get { return getLong("closeDate"); } }
		public string message { get { return getString("message"); } }
	}
	
	//----------------------------------------

	public class GenericExploreHelper : JSONSupport
	{
		/// <summary>
		/// Wraps the "exploreHelper" payload, which holds just two integer values.
		/// </summary>
		public GenericExploreHelper (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public int friendsUsedHelperNum {
			get { return getInt ("friendsUsedHelperNum"); }
		}
		public int friendPt {
			get { return getInt ("friendPt"); }
		}
		
		public override string ToString ()
		{
			var str = "exploreHelper {\n";			
			str += "  friendsUsedHelperNum:"+friendsUsedHelperNum+"\n";
			str += "  friendPt:"+friendPt+"\n";
			str += "}\n";
			return str;
		}
	}
	
	//----------------------------------------

	public class GenericBossInfo : JSONSupport
	{
		
		/// <summary>
		/// The three times are returned as the raw long values of the payload; no conversion or
		/// comparison with the current time happens here.
		/// </summary>
		public GenericBossInfo (Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
		
		public long startTime {
			get { return getLong("startTime"); }
		}
		public long endTime {
			get { return getLong("endTime"); }
		}
		public long viewEndTime {
			get { return getLong("viewEndTime"); }
		}
		
		public override string ToString ()
		{
			var str = "bossInfo {\n";			
			str += "  startTime:"+startTime+"\n";
			str += "  endTime:"+endTime+"\n";
			str += "  viewEndTime:"+viewEndTime+"\n";
			str += "}\n";
			return str;
		}
	}
	
	//----------------------------------------
	
	public class Generic : ManagerBase<Generic>
	{
		
		// インスタンス化
		private static GenericBasic mBasic = new GenericBasic(null);
		/// <summary>
		/// These wrappers, like mBasic above, start on a null dictionary. The public getters
		/// therefore never return null, even before the first successful check.
		/// </summary>
		private static GenericJewel mJewel = new GenericJewel(null);
		private static GenericFriend mFriend = new GenericFriend(null);
		private static GenericPvP mPvP = new GenericPvP(null);
		private static GenericTroops mTroops = new GenericTroops(null);
		private static GenericGuardian mGuardian = new GenericGuardian(null);
		private static GenericCrystal mCrystal = new GenericCrystal(null);
		private static GenericWeapon mWeapon = new GenericWeapon(null);
		private static GenericWeaponMaterial mWeaponMaterial = new GenericWeaponMaterial(null);
		private static GenericEvolutionMaterial mEvolutionMaterial = new GenericEvolutionMaterial(null);
		private static GenericTicket mTicket = new GenericTicket(null);
		private static GenericLoginBonus mLoginBonus = new GenericLoginBonus(null);
		private static GenericMessage mMessage = new GenericMessage(null);
		private static GenericHelper mHelper = new GenericHelper(null);
		private static GenericExploreHelper mExploreHelper = new GenericExploreHelper(null);
		private static GenericProfile mProfile = new GenericProfile(null);
		private static GenericInfo mInfo = new GenericInfo(null);
		private static GenericFeed mFeed = new GenericFeed(null);
		private static GenericOffenseParty mOffenseParty = new GenericOffenseParty(null);
		private static GenericDefenseParty mDefenseParty = new GenericDefenseParty(null);
		private static GenericSlot mSlot = new GenericSlot(null);
		private static GenericSetting mSetting = new GenericSetting(null);
		private static GenericDialog mDialog = new GenericDialog(null);
		private static GenericAchievement mAchievement = new GenericAchievement(null);
		private static GenericExplore mExplore = new GenericExplore(null);
		private static GenericSale mSale = new GenericSale(null);
		private static GenericBanner mBanner = new GenericBanner(null);
		private static GenericHomeInfo mHomeInfo = new GenericHomeInfo(null);
		private static GenericBossInfo mBossInfo = new GenericBossInfo(null);
		
		/// <summary>
		/// The getters hand out whichever wrapper is current. A reference kept by a caller still
		/// points at the old data after a later check replaces the field.
		/// </summary>
		public static GenericBasic basic { get { return mBasic; } }
		public static GenericJewel jewel { get { return mJewel; } }
		public static GenericFriend friend { get { return mFriend; } }
		public static GenericPvP pvp { get { return mPvP; } }
		public static GenericTroops troops { get { return mTroops; } }
		public static GenericGuardian guardian { get { return mGuardian; } }
		public static GenericCrystal crystal { get { return mCrystal; } }
		public static GenericWeapon weapon { get { return mWeapon; } }
		public static GenericWeaponMaterial weaponMaterial { get { return mWeaponMaterial; } }
		public static GenericEvolutionMaterial evolutionMaterial { get { return mEvolutionMaterial; } }
		public static GenericTicket ticket { get { return mTicket; } }
		public static GenericLoginBonus loginBonus { get { return mLoginBonus; } }
		public static GenericMessage message { get { return mMessage; } }
		public static GenericHelper helper { get { return mHelper; } }
		public static GenericExploreHelper exploreHelper { get { return mExploreHelper; } }
		public static GenericProfile profile { get { return mProfile; } }
		public static GenericInfo info { get { return mInfo; } }
		public static GenericFeed feed { get { return mFeed; } }
		public static GenericOffenseParty offenseParty { get { return mOffenseParty; } }
		public static GenericDefenseParty defenseParty { get { return mDefenseParty; } }
		public static GenericSlot slot { get { return mSlot; } }
		public static GenericSetting setting { get { return mSetting; } }
		public static GenericDialog dialog { get { return mDialog; } }
		public static GenericAchievement achievement { get { return mAchievement; } }
		public static GenericExplore explore { get { return mExplore; } }
		public static GenericSale sale { get { return mSale; } }
		public static GenericBanner banner { get { return mBanner; } }
		public static GenericHomeInfo homeInfo { get { return mHomeInfo; } }
		public static GenericBossInfo bossInfo { get { return mBossInfo; } }


		/// <summary>Clears the done, error and error-code state (after an error dialog).</summary>
		public static void resetStatus() {
			// mErrorCode is cleared only here, because PreCoroutine resets done and error but not
			// the code. getErrorCode keeps reporting the last failure until this runs.
			mDone = false;
			mError = false;
			mErrorCode = 0;
		}

		/// <summary>The home information kinds asked for at boot (numbers of Share.HomeInfoType).</summary>
		public enum HOME_INFO_TYPE {
			/// <summary>
			/// Later members count up from 9, so NEWS is 10 and ITEM is 11.
			/// </summary>
			INFORMATION = 9,
			NEWS,
			ITEM
		}

		/// <summary>The sale information kinds asked for at boot (numbers of Share.HomeInfoType).</summary>
		public enum HOME_SALE_INFO_TYPE {
			/// <summary>
			/// The only member, with value 1.
			/// </summary>
			LAYER_7_DAYS_INFO = 1
		}
		
		/// <summary>
		/// WebAPIで取得したジェネリックキーの有無
		/// </summary>
		private static bool chkKey( string key ) {
			// Missing and null keys are treated alike: both are logged and make checkCoroutine
			// keep its current wrapper for that key.
			if( !SELDANOR.SelvaTec.WebAPI.RootJson.ContainsKey(key) ) {
				Debug.Log ("generic["+key+"] not found");
				return false;
			}
			if( SELDANOR.SelvaTec.WebAPI.RootJson[key]==null ) {
				Debug.Log ("generic["+key+"] is null");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// WebAPIで取得したジェネリックを取得
		/// </summary>
		private static Dictionary<string, object> getKey( string key ) {
			// Expects chkKey to have returned true for key and the value to be a JSON object; any
			// other value type makes this cast throw.
			return (Dictionary<string, object>)SELDANOR.SelvaTec.WebAPI.RootJson[key];
		}
		
		public static void check( MonoBehaviour mono, string api, int genericVersion=0 ) {
			// The coroutine runs on mono. If mono is destroyed or its GameObject deactivated
			// before the request ends, PostCoroutine never runs and isDone stays false.
			mono.StartCoroutine( checkCoroutine(mono, api, genericVersion) );
		}
		private static IEnumerator checkCoroutine( MonoBehaviour mono, string api, int genericVersion=0 ) {
			// Clears mDone and mError before the request, so isDone reads false for the whole
			// wait.
			PreCoroutine();
			
			// genericVersion is passed through unchanged and defaults to 0.
			SELDANOR.SelvaTec.WebAPI.chkGeneric( mono, api, genericVersion );
			// Polls once per frame with no timeout, so the loop ends only when WebAPI reports
			// done.
			while (!SELDANOR.SelvaTec.WebAPI.isDone() ) {
				yield return null;
			}
			
			// This delegate is PostCoroutine's success action and runs only if WebAPI.ErrorResult
			// was not positive. mDone is set after it returns, so a caller waiting on isDone sees
			// every wrapper already replaced.
			PostCoroutine( delegate {
				
				// A second guard on WebAPI's own error flag, separate from the ErrorResult code
				// that NextCoroutine checks.
				if( !SELDANOR.SelvaTec.WebAPI.isError() ) {
					
					// キーチェック
					
					if( chkKey("basic") ) {
						// basic is handled first and feeds the level-up and production state of
						// Barracks, Plant and Defense. Integer flags become bools by comparing
						// with zero: isBarracksLvlUp 1 gives true, 0 gives false.
						mBasic = new GenericBasic(getKey("basic"));
						if( basic!=null ){
							Barracks.InitLvlup( basic.barracksLvl, (basic.isBarracksLvlUp!=0), basic.barracksCompTime );
							Plant.InitLvlup( basic.plantLvl, (basic.isPlantLvlUp!=0), basic.plantCompTime );
							Defense.InitLvlup( basic.defenseLvl, (basic.isDefenseLvlUp!=0), basic.defenseCompTime );
							Plant.InitProduct( basic.productGdnStatus, basic.productGdnCrystalCompTime, basic.productGdnUCrystalIdx, basic.productMtrlStatus, basic.productMtrlCrystalCompTime, basic.productMtrlUCrystalIdx );
						}
					}
					if( chkKey("jewel") ) {
						mJewel = new GenericJewel(getKey("jewel"));
					}
					if( chkKey("pvp") ) {
						mPvP = new GenericPvP(getKey("pvp"));
					}
					if( chkKey("friend") ) {
						mFriend = new GenericFriend(getKey("friend"));
					}
					if( chkKey("troops") ) {
						mTroops = new GenericTroops(getKey("troops"));
					}
					if( chkKey("guardian") ) {
						mGuardian = new GenericGuardian(getKey("guardian"));
					}
					if( chkKey("crystal") ) {
						mCrystal = new GenericCrystal(getKey("crystal"));
					}
					if( chkKey("weapon") ) {
						mWeapon = new GenericWeapon(getKey("weapon"));
					}
					if( chkKey("weaponMaterial") ) {
						mWeaponMaterial = new GenericWeaponMaterial(getKey("weaponMaterial"));
					}
					if( chkKey("evolutionMaterial") ) {
						mEvolutionMaterial = new GenericEvolutionMaterial(getKey("evolutionMaterial"));
					}
					if( chkKey("ticket") ) {
						mTicket = new GenericTicket(getKey("ticket"));
					}
					
					// The payload key is "msg", while the field and property are named message.
					if( chkKey("msg") ) {
						mMessage = new GenericMessage(getKey("msg"));
					}
					if( chkKey("helper") ) {
						mHelper = new GenericHelper(getKey("helper"));
					}
					if( chkKey("exploreHelper") ) {
						mExploreHelper = new GenericExploreHelper(getKey("exploreHelper"));
					}
					if( chkKey("profile") ) {
						mProfile = new GenericProfile(getKey("profile"));
					}
					if( chkKey("info") ) {
						mInfo = new GenericInfo(getKey("info"));
					}
					if( chkKey("loginBonus") ) {
						mLoginBonus = new GenericLoginBonus(getKey("loginBonus"));
					}
					if( chkKey("feed") ) {
						mFeed = new GenericFeed(getKey("feed"));
					}
					if( chkKey("offenseParty") ) {
						mOffenseParty = new GenericOffenseParty(getKey("offenseParty"));
						if( mOffenseParty!=null ) {
							// The newly stored offense party data is handed to Barracks straight
							// away.
							Barracks.InitPartyList(mOffenseParty);
						}
					}
					if( chkKey("defenseParty") ) {
						mDefenseParty = new GenericDefenseParty(getKey("defenseParty"));
						if( mOffenseParty!=null ) {
							// Defense builds its wave list from the defense party data just
							// stored.
							Defense.InitWaveList(mDefenseParty);
						}
					}
					if( chkKey("slot") ) {
						mSlot = new GenericSlot(getKey("slot"));
					}
					if( chkKey("setting") ) {
						mSetting = new GenericSetting(getKey("setting"));
					}
					if( chkKey("dialog") ) {
						mDialog = new GenericDialog(getKey("dialog"));
					}
					if( chkKey("achievement") ) {
						mAchievement = new GenericAchievement(getKey("achievement"));
						// Every achievement id in the list is reported again on each refresh, but
						// only while Achievement.isActive; otherwise the data is stored without
						// reporting.
						if( Achievement.isActive ) {
							for( int i=0 ; i<mAchievement.listCnt ; i++ ) {
								Achievement.Report( mAchievement.list(i).id, null );
							}
						}
					}
					if( chkKey("explore") ) {
						mExplore = new GenericExplore(getKey("explore"));
					}
					if( chkKey("sale") ) {
						mSale = new GenericSale(getKey("sale"));
					}
					if( chkKey("banner") ) {
						mBanner = new GenericBanner(getKey("banner"));
					}
					if( chkKey("homeInfo") ) {
						mHomeInfo = new GenericHomeInfo(getKey("homeInfo"));
					}
					if( chkKey("bossInfo") ) {
						mBossInfo = new GenericBossInfo(getKey("bossInfo"));
					}
				}
				
			});
		}
		
		/// <summary>
		/// Joins each wrapper's own ToString output, one per line, in field order. A key that never
		/// arrived prints whatever its null-dictionary wrapper produces.
		/// </summary>
		public static string ToString()  {
			string str = string.Empty;
			str += basic+"\n";
			str += jewel+"\n";
			str += friend+"\n";
			str += pvp+"\n";
			str += troops+"\n";
			str += guardian+"\n";
			str += crystal+"\n";
			str += weapon+"\n";
			str += weaponMaterial+"\n";
			str += evolutionMaterial+"\n";
			str += ticket+"\n";
			str += loginBonus+"\n";
			str += message+"\n";
			str += helper+"\n";
			str += exploreHelper+"\n";
			str += profile+"\n";
			str += info+"\n";
			str += feed+"\n";
			str += offenseParty+"\n";
			str += defenseParty+"\n";
			str += slot+"\n";
			str += setting+"\n";
			str += dialog+"\n";
			str += achievement+"\n";
			str += explore+"\n";
			str += sale+"\n";
			str += banner+"\n";
			str += homeInfo+"\n";
			str += bossInfo+"\n";
			
			return str;
		}
		
	}
}
