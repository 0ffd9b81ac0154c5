/*
 * Highlights one of three scout lines on a map: setting index tints every widget under each map
 * sprite, white for the chosen one and gray for the rest, then pops the chosen sprite from 1.1
 * scale back to 1 over 0.15 s with an overshooting ease. Click handlers pick a line, report a
 * select action and run the matching callback list on the shared battle properties object; press
 * handlers shrink the pressed object to 0.9.
 */
using UnityEngine;

public class GUI_BattleB_ScoutMap : MonoBehaviour
{
    [SerializeField] UISprite[] mapObjectArray;
    [SerializeField] UISprite[][] unitTypeObjectArray;

    UIButton btnSelectMap;

    int _index;
    int index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
            checkMap();
        }
    }

    /// <summary>
    /// Setting index through the property reapplies the tint and pop each time the map is shown.
    /// </summary>
    void OnEnable()
    {
        index = 0;
    }

    void checkMap()
    {
        for (int i = 0; i < mapObjectArray.Length; i++)
        {
            UIWidget[] widgets = mapObjectArray[i].GetComponentsInChildren<UIWidget>();
            foreach (var widget in widgets)
            {
                widget.color = i == index ? Color.white : Color.gray;
            }
        }
        Transform mapTransform = mapObjectArray[index].transform;
        mapTransform.localScale = Vector3.one * 1.1f;
        iTween.ScaleTo(mapTransform.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.15f,
            "easetype", iTween.EaseType.easeOutBack));
    }

    public void OnClickFirstLine()
    {
        index = 0;
        ShareAction.instance.GameAction(Share.ACTION.SELECT);
        EventDelegate.Execute(GUI_BattleB_Properties.instance.onClickScoutFirstLine);
    }

    public void OnClickSecondLine()
    {
        index = 1;
        ShareAction.instance.GameAction(Share.ACTION.SELECT);
        EventDelegate.Execute(GUI_BattleB_Properties.instance.onClickScoutSecondLine);
    }

    public void OnClickLastLine()
    {
        index = 2;
        ShareAction.instance.GameAction(Share.ACTION.SELECT);
        EventDelegate.Execute(GUI_BattleB_Properties.instance.onClickScoutLastLine);
    }

    public void OnPressFirstLine()
    {
        UIEventTrigger.current.transform.localScale = Vector3.one * 0.9f;
    }

    public void OnPressSecondLine()
    {
        UIEventTrigger.current.transform.localScale = Vector3.one * 0.9f;
    }

    public void OnPressLastLine()
    {
        UIEventTrigger.current.transform.localScale = Vector3.one * 0.9f;
    }
}
