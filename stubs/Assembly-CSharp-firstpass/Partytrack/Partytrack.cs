// Stand-in for the Partytrack plug-in (an ad-tracking SDK). It sends and records nothing: start, sendEvent and
// sendPayment do nothing.
public static class Partytrack
{
	public static void start(int appId, string appKey) { }

	public static void sendEvent(int eventId) { }

	public static void sendPayment(string itemName, int itemNum, string currency, double price) { }
}
