/// <summary>
/// The battle scene's process object that TelretiaOnlineProc.ShareErrorDialog asks whether the
/// battle's end performance has begun (isEndPerf): then the full error dialog shows, otherwise
/// the plain one. While no battle scene holds one, Instance is null and the plain dialog shows.
/// </summary>
public class BattleProcBattle : SingletonMonoBehaviour<BattleProcBattle>
{
	/// <summary>Up once the battle's end performance has begun.</summary>
	public bool isEndPerf = false;
}
