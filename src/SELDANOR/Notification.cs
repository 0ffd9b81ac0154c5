/*
 * Registers the device for remote push through UnityNotificationPlugin and schedules or cancels
 * local notifications. Init wires the plugin callbacks first, then initializes the plugin and
 * starts a coroutine that waits for registration, and finally cancels all local notifications when
 * the push option is off. The callbacks and the coroutine share the static registration flags and
 * id.
 */
using System.Collections;
using System.Collections.Generic;

using SELDANOR.SelvaTec;

using UnityEngine;


namespace SELDANOR {
	#pragma warning disable 0618
	public class Notification : ManagerBase<Notification>
	{
		/// <summary>
		/// Set by the plugin callbacks and polled by initServiceCoroutine; the error flag is only
		/// checked after the finished flag turns true.
		/// </summary>
		private static bool mRegisterFinished = false;
		private static bool mRegisterError = false;
		private static string mRegistrationId = string.Empty;
		public static string registrationId {
			get {
				return mRegistrationId;
			}
		}
		private static System.Action<string> OnRegisterCallback;
		private static System.Action<Dictionary<string, object>> OnMessageCallback;
		private static System.Action<string> OnUnregisterCallback;
		private static System.Action<int> OnDeleteMessagesCallback;

		public static void Init(MonoBehaviour mono)
		{
			Debug.Log("Notification init");
			initCallback();
			UnityNotificationPlugin.Initialize();
			mono.StartCoroutine(initServiceCoroutine());
			if (getEnabled() == false){
				setEnabled(false);
			}
		}
		
		//プッシュ通知を設定(端末の設定ではなければプッシュ削除する為のもの)
		public static void setEnabled(bool mode)
		{
			// Only turning off has an effect, by cancelling every scheduled local notification;
			// passing true does nothing.
			if(mode == false){
				cancelLocalNotificationAll();
			}
		}
		
		//プッシュ通知が設定されているか
		public static bool getEnabled()
		{
			return OptionData.GetPushNotification () ;
		}
		
		
		// ローカルプッシュ通知をセット
		public static string setLocalNotification( long _delay, string _title, string _msg, string _soundKey)
		{
			// The comma-joined values are passed as the notification key and returned; e.g. 60,
			// "A", "B", "s" gives "60,A,B,s", which cancelLocalNotification(string) takes directly
			// or the four-value overload rebuilds from the same inputs.
			string ret = _delay+","+_title+","+_msg+","+_soundKey;
			UnityNotificationPlugin.SetLocalNotifications(ret, _delay, _title, _msg, _soundKey);
			Debug.Log("setLocalNotification:"+ret);
			return ret;
		}
		
		// ローカルプッシュ通知を削除(設定と同じ文言で)
		public static void cancelLocalNotification( long _delay, string _title, string _msg, string _soundKey)
		{
			string arg = _delay+","+_title+","+_msg+","+_soundKey;
			cancelLocalNotification(arg);
		}
		// ローカルプッシュ通知を削除
		public static void cancelLocalNotification(string arg)
		{
			UnityNotificationPlugin.CancelLocalNotifications(arg);
			Debug.Log("cancelLocalNotification"+arg);
		}
		//ローカルプッシュ通知を全て削除
		public static void cancelLocalNotificationAll()
		{
			UnityNotificationPlugin.CancelLocalNotificationsAll();
		}


		public static void onUpdate()
		{
		}

		public static void onApplicationPause(bool pauseStatus)
		{
		}

		/// <summary>
		/// Error sets both finished and error; registered stores the id and clears error;
		/// unregistered and delete-messages mark finished without error, so any of them ends the
		/// wait in initServiceCoroutine.
		/// </summary>
		private static void initCallback()
		{
			UnityNotificationPlugin.SetErrorCallback((string fp_Arg)=>{
					Debug.Log("Error!!! "+fp_Arg);
					mRegisterFinished = true;
					mRegisterError = true;
			});

			OnRegisterCallback = (string fp_Arg)=>{
					Debug.Log("Registered!!! "+fp_Arg);
					mRegistrationId = fp_Arg;
					mRegisterFinished = true;
					mRegisterError = false;
			};
			UnityNotificationPlugin.SetRegisteredCallback(OnRegisterCallback);

			OnMessageCallback = (fp_Arg)=>{
					Debug.Log("Message!!!");
			};
			UnityNotificationPlugin.SetMessageCallback(OnMessageCallback);

			UnityNotificationPlugin.SetUnregisteredCallback((string fp_Arg)=>{
					Debug.Log("Unregistered!!! "+fp_Arg);
					mRegisterFinished = true;
					mRegisterError = false;
			});

			OnDeleteMessagesCallback = (fp_Arg)=>{
					Debug.Log("DeleteMessages!!! "+fp_Arg);
					mRegisterFinished = true;
					mRegisterError = false;
			};
			UnityNotificationPlugin.SetDeleteMessagesCallback(OnDeleteMessagesCallback);
		}

		private static IEnumerator initServiceCoroutine()
		{
			PreCoroutine();

			// Flags and id are cleared before checking registration so a result left from an
			// earlier run cannot end the wait below.
			mRegisterFinished = false;
			mRegisterError = false;
			mRegistrationId = string.Empty;
			if (UnityNotificationPlugin.IsRegistered() == false) {
				Debug.Log("UnityNotificationPlugin.IsRegistered:false");
				mRegisterFinished = false;
				UnityNotificationPlugin.Register(new string[]{"YOUR_PUSH_SENDER_ID"});
				// Polls once per frame against Time.time; after 5 seconds without a callback it
				// marks done and stops, skipping the server flag and lifespan steps below, as the
				// error branch also does.
				float _startTime = Time.time;
				while(mRegisterFinished == false) {
					if (Time.time - _startTime >= 5.0f) {
						mError = false;
						mDone = true;
						Debug.Log("UnityNotificationPlugin.Register:TimeOut");
						yield break;
					}
					yield return null;
				}
				if (mRegisterError) {
					mError = false;
					mDone = true;
					Debug.Log("UnityNotificationPlugin.Register:error["+mErrorCode+"]");
					yield break;
				}
			}else{
				// Already registered: reuse the stored id instead of waiting for a callback.
				mRegistrationId = UnityNotificationPlugin.GetRegistrationId();
			}
			Debug.Log("UnityNotificationPlugin.Register:ok["+mRegistrationId+"]");

			if (UnityNotificationPlugin.IsRegisteredOnServer() == false) {
				Debug.Log("UnityNotificationPlugin.IsRegisteredOnServer:false");
				UnityNotificationPlugin.SetRegisteredOnServer(true);
			}

			// サーバーが期限切れになる時間を設定
			UnityNotificationPlugin.SetRegisterOnServerLifespan(345600000L);
			
			mError = false;
			mDone = true;
		}
	}
	#pragma warning restore 0618
}
