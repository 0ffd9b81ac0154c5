/// <summary>
/// One timed repair of the king, as SwipeBattle keeps them in its repair lists: every interval
/// seconds the king gets repairValue plus repairRate times its maximum vitality. A struct, so the
/// callers copy an entry out, change it and write it back.
/// </summary>
public struct KingRepairData
{
	public float interval;
	public float repairValue;
	public float repairRate;
	public float timer;

	public KingRepairData(float interval, float repairValue, float repairRate)
	{
		this.interval = interval;
		this.repairValue = repairValue;
		this.repairRate = repairRate;
		this.timer = 0f;
	}
}
