/// <summary>
/// Whether the mask behind the alert and the alert's own background are drawn.
/// </summary>
public partial class GUI_TownB_AlertWindowEx
{
	/// <summary>アラートの後ろのマスクを表示するか.</summary>
	public bool whiteBGEnable
	{
		get { return alertMask.enabled; }
		set { alertMask.enabled = value; }
	}

	/// <summary>アラートの背景を表示するか.</summary>
	public bool globalColorEnable
	{
		get { return bgSprite.enabled; }
		set { bgSprite.enabled = value; }
	}

	/// <summary>Cleared by CityMain before it shows the login notices; nothing reads it.</summary>
	public bool isAutoClose { get; set; }
}
