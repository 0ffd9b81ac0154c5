// Stand-in for the device battery plug-in (UnityBatteryPlugin). There is no battery here: getLevel answers a full
// charge, 100 (percent).
public static class UnityBatteryPlugin
{
	public static int getLevel() { return 100; }
}
