/*
 * Wraps the GoogleIAB plugin for in-app purchases. The public static methods forward requests to
 * GoogleIAB, and the private handlers attached by setCallbackEvent receive the plugin's results.
 * Each handler records its result in the inherited mErrorCode, mError and mDone fields, using
 * ErrorState codes. init, queryInventory, purchaseProduct, consumeProduct and consumeProducts call
 * PreCoroutine before forwarding their request. Inventory results, the pending purchase's data and
 * signature, and the isPurchase, billingSupported and purchaseRequest flags are static state
 * shared between the requests and the callbacks; the handlers are attached in init and detached in
 * unbindService.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using RSEnums;

namespace SELDANOR
{
	/// <summary>
	/// 課金に関するクラスです.
	/// （GoogleIABの処理をラップしています.）
	/// </summary>
	public class Billing : ManagerBase<Billing>
	{
	/// <summary>
		/// インベントリのクエリごとにサーバーに返却されるエラーステータス列挙型.
		/// </summary>
		public enum ErrorState {
			/// <summary>
			/// SUCCESS is 0 and every failure code lies in the consecutive range 200001 to 200009,
			/// so a handler here leaves a nonzero mErrorCode only for one of these listed failures.
			/// </summary>
			SUCCESS                    = 0,     //成功
			CANCEL                     = 200001,//キャンセル
			NOT_SUPPORTED_ERROR        = 200002,//サービス未対応エラー
			PURCHASE_ERROR             = 200003,//購入エラー
			CONSUME_ERROR              = 200004,//消費エラー
			INVENTORY_ERROR            = 200005,//インベントリ取得エラー
			PRODUCTLIST_ERROR          = 200006,//商品一覧取得エラー
			RESTORETRANSACTIONS_ERROR  = 200007,//レシート情報取得エラー
			ITEM_ALREADY_OWNED         = 200008,//既に指定した商品が購入済み
			RETRY                      = 200009 //再試行ダイアログの表示
		};
	//------------------------------
        #region //フィールド
		public static bool m_billing_init = false;
		/// <summary>
		/// Set true when a purchase arrives awaiting verification and cleared by consumeProduct;
		/// consumeProducts does not clear it.
		/// </summary>
		public static bool isPurchase;
		/// <summary>
		/// Reset to false by init and unbindService and set true only by billingSupportedEvent, so
		/// it stays false until the plugin reports support.
		/// </summary>
		public static bool billingSupported = false;

		/// <summary>
		/// Null until the first successful inventory query; after that it holds the list instance
		/// the plugin passed in, replaced on each later success and left as it was on failure.
		/// </summary>
		private static      List<GoogleSkuInfo>     _skuInfo = null;
		private static      List<GooglePurchase>    _purchases = null;

		/// <summary>
		/// Raw purchase JSON and its signature from the last purchase awaiting verification; both
		/// stay set until clrPurchaseData empties them.
		/// </summary>
		private static string   purchaseData = string.Empty;
		private static string   signature = string.Empty;

        /// <summary>
        /// True from purchaseProduct until purchaseSucceededEvent or purchaseFailedEvent runs;
        /// purchaseCancel reports a cancel only while it is true.
        /// </summary>
        private static bool purchaseRequest = false;
        #endregion //フィールド
		
        /// <summary>
        /// Each traced call or callback appends lines to this string, and no method in this class
        /// clears it, so it keeps growing while the process runs.
        /// </summary>
        public static string callInfo = string.Empty;

		public static List<GoogleSkuInfo> getSkuInfo()
		{
			return _skuInfo;
		}

		public static List<GooglePurchase> getPurchases()
		{
			return _purchases;
		}

		public static string getPurchaseData()
		{
			return purchaseData;
		}

		public static string getSignature()
		{
			return signature;
		}

		public static void clrPurchaseData()
		{
			purchaseData = string.Empty;
			signature = string.Empty;
		}

        /// <summary>
        /// 初期化
        /// </summary>
        public static void init(string publicKey)
		{
			// PreCoroutine runs before GoogleIAB.init, ahead of the billingSupported or
			// billingNotSupported callback that later sets mDone.
			PreCoroutine();

			billingSupported = false;

			// The guard keeps repeated init calls from attaching the handlers twice; a C# event
			// invokes a handler once per subscription, so a double add would make every callback
			// run twice.
			if (!m_billing_init)
			{
				m_billing_init = true;
			
                setCallbackEvent(m_billing_init);
			}

			// GoogleIAB.init is called on every init, even when already initialized; the result
			// arrives through billingSupportedEvent or billingNotSupportedEvent.
			GoogleIAB.init(publicKey);

            callInfo += "----\n";
            callInfo += "init\n";
        }
        
		/// <summary>
		/// サービス切り離し
		/// </summary>
		public static void unbindService()
		{
			if(m_billing_init)
			{
				billingSupported = false;
				m_billing_init = false;

				GoogleIAB.unbindService();

				// m_billing_init is already false here, so this call detaches the handlers, and a
				// later init attaches them again.
				setCallbackEvent(m_billing_init);
			}

			callInfo += "----\n";
			callInfo += "unbindService\n";
		}
	
		/// <summary>
		/// デバッグログの出力設定
		/// </summary>
		public static void enableLogging(bool logging)
		{
			GoogleIAB.enableLogging(logging);

			callInfo += "----\n";
			callInfo += "enableLogging\n";
		}

		/// <summary>
		/// 定期購入商品のサポートチェック
		/// </summary>
		public static bool areSubscriptionsSupported()
		{
			callInfo += "----\n";
			callInfo += "areSubscriptionsSupported\n";

			return GoogleIAB.areSubscriptionsSupported();
		}

		/// <summary>
		/// サインチェック（規定値はtrue）
		/// </summary>
		public static void setAutoVerifySignatures(bool verify)
		{
			callInfo += "----\n";
			callInfo += "setAutoVerifySignatures\n";

			GoogleIAB.setAutoVerifySignatures(verify);
		}

		/// <summary>
		/// 課金物品のクエリ
		/// </summary>
		public static void queryInventory(string[] skus)
		{
			PreCoroutine();

			GoogleIAB.queryInventory(skus);

			callInfo += "----\n";
			callInfo += "queryInventory\n";
		}

		/// <summary>
		/// 課金物品の購入
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			PreCoroutine();

            purchaseRequest = true;

            // Only the empty string selects the one-argument overload; a null payload still goes
            // to the two-argument call.
            if(developerPayload == string.Empty)
			{
				GoogleIAB.purchaseProduct(sku);
			}
			else
			{
				GoogleIAB.purchaseProduct(sku, developerPayload);
			}

			callInfo += "----\n";
			callInfo += "purchaseProduct\n";
		}
		
		/// <summary>
		/// 課金物品の消費
		/// </summary>
		public static void consumeProduct(string sku)
		{
			PreCoroutine();

			// isPurchase is cleared as soon as the consume request is sent, whether or not the
			// consume later succeeds.
			isPurchase = false;

			GoogleIAB.consumeProduct(sku);

			callInfo += "----\n";
			callInfo += "consumeProduct\n";
		}

		/// <summary>
		/// 課金物品の連続消費
		/// </summary>
		public static void consumeProducts(string[] skus)
		{
			PreCoroutine();

			GoogleIAB.consumeProducts(skus);

			callInfo += "----\n";
			callInfo += "consumeProducts\n";
		}

		/// <summary>
		/// 購入キャンセル指示
		/// </summary>
		public static void purchaseCancel()
		{
            callInfo += "purchaseCancel:" + purchaseRequest + "\n";
            Debug.Log("purchaseCancel:" + purchaseRequest);

            // With no purchase in flight the call is only traced and logged; otherwise it finishes
            // the request as CANCEL, the same code purchaseFailedEvent gives for a response
            // containing -1005.
            if (purchaseRequest)
			{
				mErrorCode = (int)ErrorState.CANCEL;
				mError = true;
				mDone = true;
			}
		}

    #region //その他

		/// <summary>
		/// コールバックイベントの設定
		/// </summary>
		public static void setCallbackEvent(bool set)
		{
			// Adds or removes the same nine handlers, so calls with true and false must pair up to
			// keep each handler subscribed at most once.
			if(set)
			{
				// 成功と失敗のイベントを登録
				GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
				GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
				GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
				GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
				GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
				GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
				GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
				GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
				GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
			}
			else
			{
				// 成功と失敗のイベントを解除
				GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
				GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
				GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
				GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
				GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
				GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
				GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
				GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
				GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
			}
		}

		private static void billingSupportedEvent()
		{
			callInfo += "billingSupportedEvent\n";

			Debug.Log("billingSupportedEvent");

			billingSupported = true;

			mErrorCode = (int)ErrorState.SUCCESS;
			mError = false;
			mDone = true;
		}

		private static void billingNotSupportedEvent(string error)
		{
			callInfo += "billingNotSupportedEvent: " + error + "\n";

			Debug.Log("billingNotSupportedEvent: " + error);

			billingSupported = false;
			
			mErrorCode = (int)ErrorState.NOT_SUPPORTED_ERROR;
			mError = true;
			mDone = true;
		}
		
		private static void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			callInfo += string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) + "\n";
			Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
			
			// The lists are stored by reference, so getSkuInfo and getPurchases hand out the same
			// list objects the plugin passed to this callback.
			_skuInfo = skus;
			_purchases = purchases;

			mErrorCode = (int)ErrorState.SUCCESS;
			mError = false;
			mDone = true;
		}
		
		private static void queryInventoryFailedEvent(string error)
		{
			callInfo += "queryInventoryFailedEvent: " + error + "\n";
			Debug.Log("queryInventoryFailedEvent: " + error);

			mErrorCode = (int)ErrorState.INVENTORY_ERROR;
			mError = true;
			mDone = true;
		}

		/// <summary>
		/// This handler does not set mDone; the request finishes later through
		/// purchaseSucceededEvent or purchaseFailedEvent.
		/// </summary>
		private static void purchaseCompleteAwaitingVerificationEvent(string purchData, string sig)
		{
			callInfo += "purchaseCompleteAwaitingVerificationEvent.\n";
			Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchData + ", signature: " + sig);

			// The purchase data must be a JSON object with a productId string; otherwise the cast
			// or the key lookup throws and none of the fields below are set.
			var json = (Dictionary<string,object>)Json.Deserialize(purchData);
			var responseDataProductId = (string) json["productId"];

			purchaseData = purchData;
			signature = sig;
			isPurchase = true;
            // The product id, raw data and signature go to Shop.SavePurchasesInfo, with two empty
            // strings and 0 for the remaining arguments.
            Shop.SavePurchasesInfo(responseDataProductId, string.Empty, string.Empty, purchaseData, signature, 0);            
		}
		
		private static void purchaseSucceededEvent(GooglePurchase purchase)
		{
			callInfo += "purchaseSucceededEvent: \n";
			Debug.Log("purchaseSucceededEvent: " + purchase);

            // Clearing purchaseRequest stops a later purchaseCancel from overwriting this success
            // with CANCEL; purchaseFailedEvent clears it for the same reason.
            purchaseRequest = false;

			mErrorCode = (int)ErrorState.SUCCESS;
			mError = false;
			mDone = true;
		}
		
		private static void purchaseFailedEvent(string error)
		{
			callInfo += "purchaseFailedEvent: " + error + "\n";
            Debug.Log("purchaseFailedEvent: " + error);
            
			purchaseRequest = false;

			// The error text is tested by substring in this order and the first match wins; for
			// example, text containing "response: -1005" fails the 7 and -1002 tests and becomes
			// CANCEL (200001), while text matching none of the three becomes PURCHASE_ERROR
			// (200003).
			if(error.Contains("response: 7"))
			{
				mErrorCode = (int)ErrorState.ITEM_ALREADY_OWNED;
				mError = true;
			}
			else if(error.Contains("response: -1002"))
			{
				mErrorCode = (int)ErrorState.RETRY;
				mError = true;
			}
			else if(error.Contains("response: -1005"))
			{
				mErrorCode = (int)ErrorState.CANCEL;
				mError = true;
			}
			else
			{
				mErrorCode = (int)ErrorState.PURCHASE_ERROR;
				mError = true;
			}

			// mDone is set once after the branches, so every failure path finishes the request.
			mDone = true;
		}
		
		private static void consumePurchaseSucceededEvent(GooglePurchase purchase)
		{
			callInfo += "consumePurchaseSucceededEvent: \n";
			Debug.Log("consumePurchaseSucceededEvent: " + purchase);

			mErrorCode = (int)ErrorState.SUCCESS;
			mError = false;
			mDone = true;
		}
		
		private static void consumePurchaseFailedEvent(string error)
		{
			callInfo += "consumePurchaseFailedEvent: " + error + "\n";
			Debug.Log("consumePurchaseFailedEvent: " + error);

			mErrorCode = (int)ErrorState.CONSUME_ERROR;
			mError = true;
			mDone = true;
		}
    #endregion //その他
	}//end class
}//end namespace
