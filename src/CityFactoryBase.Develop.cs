/// <summary>
/// The members of CityFactoryBase that its methods read and the first commit does not declare.
/// The develop-town setup that would set isSetupped and dev_Town_Mode is not in this commit, so a
/// facility stays on the normal path (not set up for the develop town, mode NONE); mIsPressed is
/// the defense facility's pressed state, which nothing records here.
/// </summary>
public partial class CityFactoryBase
{
	/// <summary>施設モデルのパス (アセットバンドル "Maps" の中の名前の前に付く)。</summary>
	public const string PREFAB_BASE_PATH = "Maps/";

	/// <summary>開発版の街のセットアップ済みか。</summary>
	protected bool isSetupped = false;

	/// <summary>開発版の街のモード。</summary>
	protected CityMain.DEVELOP_TOWN_MODE dev_Town_Mode = CityMain.DEVELOP_TOWN_MODE.NONE;

	/// <summary>押されているか。</summary>
	protected bool mIsPressed = false;
}
