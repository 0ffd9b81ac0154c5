/*
 * Builds a vertical list of line info items and passes each call to the item at a zero-based line
 * index. Awake creates DisplayCount items from the prefab, each 122 units below the previous one,
 * and labels them 1 to DisplayCount. SetState counts FOUND events in a shared phase counter. It
 * sends phase × 10 as a depth offset, so each line found later draws above the ones found before
 * it.
 */
using UnityEngine;

public class GUI_BattleB_LineInfo : MonoBehaviour {

    [SerializeField]
    private int DisplayCount = 5;
    [SerializeField]
    private GameObject prefab_LineInfoItem;

    private GUI_BattleB_LineInfoItem[] lineInfoItemArray;

    private int phase;

    private void Awake() {
        lineInfoItemArray = new GUI_BattleB_LineInfoItem[DisplayCount];
        for (int i = 0; i < DisplayCount; ++i) {
            GameObject go = NGUITools.AddChild(this.gameObject, prefab_LineInfoItem);
            go.transform.localPosition = Vector3.down * 122f * i;
            lineInfoItemArray[i] = go.GetComponent<GUI_BattleB_LineInfoItem>();
            // The label is one-based, while every lineNo parameter in this class is a zero-based
            // index into the array.
            lineInfoItemArray[i].LineNumber = i + 1;
        }
    }

    public void SetTroopsData(Share.TroopsData[] troops) {
        // The troops array must have at least as many entries as there are items; entry i goes to
        // label i + 1.
        for (int i = 0; i < lineInfoItemArray.Length; ++i) {
            lineInfoItemArray[i].SetTroopsData(troops[i]);
        }
    }

    public void SetTroopsData(int lineNo,Share.TroopsData troopsData) {
        lineInfoItemArray[lineNo].SetTroopsData(troopsData);
    }

    public void SetState(int lineNo, GUI_BattleB_LineInfoItem.LINE_INFO_STATE state) {
        if (state == GUI_BattleB_LineInfoItem.LINE_INFO_STATE.FOUND)
        {
            // The counter is never reset. Example: the third FOUND call gives phase 3, and that
            // item's sprites start at depth 30.
            phase += 1;
        }
        lineInfoItemArray[lineNo].SetState(state, phase * 10);
    }

    public GUI_BattleB_LineInfoItem.LINE_INFO_STATE GetState(int lineNo) {
        return lineInfoItemArray[lineNo].GetState();
    }

    public void AnimLineDamage(int lineNo) {
        lineInfoItemArray[lineNo].DamageShake();
    }

    public void SetLineVisible(int lineNo, bool state)
    {
        lineInfoItemArray[lineNo].gameObject.SetActive(state);
    }
	
}
