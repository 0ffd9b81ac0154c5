// Stand-in for the notification plug-in (UnityNotificationPlugin: push registration and local notifications).
// There is no push service here: Register answers at once through the error callback, so the device is never
// registered. Local notifications are kept in a list by key (nothing is ever shown); cancelling removes them.
using System;
using System.Collections.Generic;

public static class UnityNotificationPlugin
{
	public sealed class LocalNotification
	{
		public string key;
		public long delay;
		public string title;
		public string message;
		public string soundKey;
	}

	private static Action<string> s_Error;
	private static Action<string> s_Registered;
	private static Action<Dictionary<string, object>> s_Message;
	private static Action<string> s_Unregistered;
	private static Action<int> s_DeleteMessages;
	private static bool s_RegisteredOnServer;
	private static long s_Lifespan;

	/// <summary>The local notifications set and not cancelled, in the order they were set.</summary>
	public static readonly List<LocalNotification> Scheduled = new List<LocalNotification>();

	public static void Initialize() { }

	public static void SetErrorCallback(Action<string> callback) { s_Error = callback; }
	public static void SetRegisteredCallback(Action<string> callback) { s_Registered = callback; }
	public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { s_Message = callback; }
	public static void SetUnregisteredCallback(Action<string> callback) { s_Unregistered = callback; }
	public static void SetDeleteMessagesCallback(Action<int> callback) { s_DeleteMessages = callback; }

	public static bool IsRegistered() { return false; }

	public static string GetRegistrationId() { return string.Empty; }

	public static void Register(string[] senderIds)
	{
		if (s_Error != null) s_Error("SERVICE_NOT_AVAILABLE (no push service in the stand-in)");
	}

	public static bool IsRegisteredOnServer() { return s_RegisteredOnServer; }

	public static void SetRegisteredOnServer(bool registered) { s_RegisteredOnServer = registered; }

	public static void SetRegisterOnServerLifespan(long lifespan) { s_Lifespan = lifespan; }

	public static void SetLocalNotifications(string key, long delay, string title, string message, string soundKey)
	{
		CancelLocalNotifications(key);
		LocalNotification n = new LocalNotification();
		n.key = key;
		n.delay = delay;
		n.title = title;
		n.message = message;
		n.soundKey = soundKey;
		Scheduled.Add(n);
	}

	public static void CancelLocalNotifications(string key) { Scheduled.RemoveAll(n => n.key == key); }

	public static void CancelLocalNotificationsAll() { Scheduled.Clear(); }
}
