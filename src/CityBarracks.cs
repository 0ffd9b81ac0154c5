using System.Collections;

/// <summary>
/// 街の兵舎。CityMain.CreateFactory が BARRACKS に付けます (CityDefense と同じ形)。
/// </summary>
public class CityBarracks : CityFactoryBase
{
	/// <summary>施設の初期化。</summary>
	public override IEnumerator FactoryInit(string[] paths = null)
	{
		CityFactoryType = Share.FACTORY_TYPE.BARRACKS;

		yield return TelretiaAssetBundle.Instance.StartCoroutine( base.FactoryInit(paths) );
	}
}
