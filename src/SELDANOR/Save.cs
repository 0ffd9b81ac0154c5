/*
 * Wraps Unity PlayerPrefs for values kept across launches: arbitrary string pairs, the user UUID,
 * a pending purchase record and the resource version. Setters and clears call PlayerPrefs.Save so
 * values are written at once, except setPurchasesTransactionId.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELDANOR
{
    //save data Class
    public partial class Save
    {
        public Save()
        {

        }
		//kv
		public static bool chkKV(string key){
			return PlayerPrefs.HasKey(key);
		}

		/// <summary>
		/// A missing key returns an empty string, so chkKV is needed to tell an absent value from
		/// an empty one.
		/// </summary>
		public static string getKV(string key){
			return PlayerPrefs.GetString(key);
		}

		public static void setKV(string key, string value){
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		public static void clrKV(string key){
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.Save();
		}

        // CheckAndSave userID
        public static bool chkUUID()
        {
            return PlayerPrefs.HasKey("UUID");
        }

        public static string getUUID()
        {
            return PlayerPrefs.GetString("UUID");
        }

        public static void setUUID(string id)
        {
            PlayerPrefs.SetString("UUID", id);
            PlayerPrefs.Save();
        }

        public static void clrUUID()
        {
            PlayerPrefs.DeleteKey("UUID");
			PlayerPrefs.Save();
        }

		/// <summary>
		/// Stored under tranId without a PlayerPrefs.Save call, so it is written with the next
		/// save, such as the one in setPurchasesInfo.
		/// </summary>
		public static void setPurchasesTransactionId(int id)
		{
			PlayerPrefs.SetInt("tranId", id);
		}
		public static bool chkPurchasesInfo()
		{
			// tranId, productId and orderNo are not checked, so a record holding only those keys
			// reports false.
			if (PlayerPrefs.HasKey("transactionId") 
			   || PlayerPrefs.HasKey("receiptData")
			   || PlayerPrefs.HasKey("purchaseData")
			   || PlayerPrefs.HasKey("dataSignature")
			   ){
				return true;
			}
			return false;
		}
		
		public static Dictionary<string,object> getPurchasesInfo()
		{
			// Missing keys come back as empty strings or 0 rather than being left out.
			return new Dictionary<string, object>() {
				{ "tranId", PlayerPrefs.GetInt("tranId") },
				{ "productId", PlayerPrefs.GetString("productId") },
				{ "transactionId", PlayerPrefs.GetString("transactionId") },
				{ "receiptData", PlayerPrefs.GetString("receiptData") },
				{ "purchaseData", PlayerPrefs.GetString("purchaseData") },
				{ "dataSignature", PlayerPrefs.GetString("dataSignature") },
				{ "orderNo", PlayerPrefs.GetInt("orderNo") }
			};
		}

		public static void setPurchasesInfo(string productId, string transactionId, string receiptData, string purchaseData, string dataSignature, int orderNo)
		{
			PlayerPrefs.SetString("productId", productId);
			PlayerPrefs.SetString("transactionId", transactionId);
			PlayerPrefs.SetString("receiptData", receiptData);
			PlayerPrefs.SetString("purchaseData",purchaseData);
			PlayerPrefs.SetString("dataSignature",dataSignature);
			PlayerPrefs.SetInt("orderNo", orderNo);
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Removes all seven purchase keys, tranId included, so chkPurchasesInfo returns false
		/// afterward.
		/// </summary>
		public static void clrPurchasesInfo()
		{
			PlayerPrefs.DeleteKey("tranId");
			PlayerPrefs.DeleteKey("productId");
			PlayerPrefs.DeleteKey("transactionId");
			PlayerPrefs.DeleteKey("receiptData");
			PlayerPrefs.DeleteKey("purchaseData");
			PlayerPrefs.DeleteKey("dataSignature");
			PlayerPrefs.DeleteKey("orderNo");
			PlayerPrefs.Save();
		}
        
        public static bool chkResVer()
        {
            return PlayerPrefs.HasKey("ResVer");
        }

        public static int getResVer()
        {
            // The first read stores 1 and returns it, so the key is always present after this
            // call.
            if (!chkResVer())
            {
                setResVer(1);
            }
            return PlayerPrefs.GetInt("ResVer");
        }

        public static void setResVer(int ver)
        {
            PlayerPrefs.SetInt("ResVer", ver);
            PlayerPrefs.Save();
        }
        
    }
}
