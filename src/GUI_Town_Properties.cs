using UnityEngine;

/// <summary>
/// F_Utils - Util_ETownGUIRes.cs 아래 비어있는 Region 대체용
/// </summary>
public class GUI_Town_Properties : MonoBehaviour
{
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public bool naviEnable = false;

    /// <summary>
    /// labelText용 말풍선
    /// </summary>
    /// <param name="labelId">해시테이블(ID, GameObject)에서 사용 </param>
    /// <param name="labelText">표시할 텍스트 </param>
    /// <param name="pointerTargetCastleID">성탑의 ID로 화살표의 회전에 관여 </param>
    /// <param name="pos">표시할 위치값 </param>
    /// <param name="sizePos">동적 사이징에 관여 </param>
    public GameObject ShowTextBaloon(int labelId, string labelText, int pointerTargetCastleID, Vector3 pos, Color sizePos)
    {
        // Always returns null; callers must handle a null GameObject.
        return null;
    }

    /// <summary>
    /// ShowTextBaloon 과 짝을 이룸, 토스트 메세지 및 도시 이펙트에 사용
    /// </summary>
    /// <param name="labelId">해시테이블(ID, GameObject)에서 사용 </param>
    /// <param name="pos">업데이트 할 도시의 좌표, 자동 추정불가 </param>
    public void UpdateTextBaloon(int labelId, Vector3 pos)
    {
    }

    /// <summary>
    /// 이미지 라벨 말풍선 생성자
    /// </summary>
    /// <param name="acceptCount">이미지가 필요한 필요한 숫자</param>
    /// <param name="castleId">도시 id</param>
    /// <param name="pos">표시할 위치값</param>
    public GameObject ShowImageBaloon(int acceptCount, int castleId, Vector3 pos)
    {
        // Always returns null, as ShowTextBaloon does; the paired Update and Remove methods do
        // nothing.
        return null;
    }

    /// <summary>
    /// ShowImageBaloon 과 짝을 이룸, 도시 복귀병사 이미지에 사용
    /// </summary>
    /// <param name="hashKey">해시테이블(ID, GameObject)에서 사용 </param>
    /// <param name="pos">업데이트 할 도시의 좌표, 자동 추정불가 </param>
    public void UpdateImageBaloon(int hashKey, Vector3 pos)
    {
    }

    /// <summary>
    ///  도시 복귀병사 이미지에 사용
    /// </summary>
    /// <param name="castleID"></param>
	public void RemoveImageBaloon(int castleID)
    {
    }
}
