using UnityEngine;

/// <summary>
/// evrovel nguiイグノアアンカーアップデート
/// setAnchorUpdateでの対象から外せるようにする。
/// setAncorUpdateが指定されないようになるので、
/// アンカー切れた時リサイズしたい場合は使わないこと。
/// kgNguiUtils.SetAnchorUpdateを参照
/// </summary>
public class kgNguiIgnoreSetAnchorUpdate : MonoBehaviour 
{

}
