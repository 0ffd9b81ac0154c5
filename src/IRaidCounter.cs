/// <summary>
/// Counter that can be stopped or forced to a number, and reports the time until it stops.
/// </summary>
public interface IRaidCounter
{
	void Stop(long num);
	void SetNumeratorForce(long num);
	float GetTimeToStop();

	int count {  get; set; }

}
