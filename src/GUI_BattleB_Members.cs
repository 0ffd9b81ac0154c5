using UnityEngine;

/// <summary>
/// The other names under which the units read the battle GUI's values; each one is the same value
/// as the member it forwards to.
/// </summary>
public partial class GUI_BattleB_Properties
{
	/// <summary>ボスのライフゲージの値(bossGaugeLerp).</summary>
	public float LifeRate { get { return bossGaugeLerp; } set { bossGaugeLerp = value; } }
	public LifeGaugeType GaugeType { get { return bossGaugeType; } set { bossGaugeType = value; } }
	public string BossName { get { return bossName; } set { bossName = value; } }
	public Share.ELEMENT_TYPE Element { get { return bossElement; } set { bossElement = value; } }
}

public partial class GUI_BattleB_BulletIcon
{
	/// <summary>表示する弾のアイコンの最後の番号(bulletCount).</summary>
	public int type { get { return bulletCount; } set { bulletCount = value; } }
	public int IconIndex { get { return bulletCount; } set { bulletCount = value; } }
}
