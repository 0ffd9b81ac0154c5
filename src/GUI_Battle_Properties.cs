using UnityEngine;


/// <summary>
/// 대표 전투 예제 GUI_Common_Property의 backup comment code 대체용, 전장전투씬의 데미지 팝업 대체
/// GUI_Battle_Properties - GUIBattlePropertyObj
/// AnimTextComponent class는 이미 Script Folder내의 폴더에 있으므로(GUI폴더와 연관성이 적다고 판단함)
/// </summary>
public class GUI_Battle_Properties : MonoBehaviour
{
    // 더미 클래스, 데미지 텍스트는 새로운 컴포넌트로 분리됨
    public void UpdateDamagePop()
    {
    }
}
