using System.Collections;

/// <summary>
/// 街の王城。CityMain.CreateFactory が KING_CASTLE に付けます (CityDefense と同じ形)。
/// </summary>
public class CityKingCastle : CityFactoryBase
{
	/// <summary>施設の初期化。</summary>
	public override IEnumerator FactoryInit(string[] paths = null)
	{
		CityFactoryType = Share.FACTORY_TYPE.KING_CASTLE;

		yield return TelretiaAssetBundle.Instance.StartCoroutine( base.FactoryInit(paths) );
	}
}
