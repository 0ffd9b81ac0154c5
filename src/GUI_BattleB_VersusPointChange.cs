/*
 * Result window that counts a player's versus points up from the current total to the new total.
 * Show fills the opponent view and the point breakdown, records the target total and starts the
 * CountPoint coroutine. After a 0.2 second delay, that coroutine adds one hundredth of the gain on
 * each of 100 frames, then Result snaps to the exact target. Skip works in two stages: during
 * counting it ends the count early, and after the count it closes the window and calls onComplete.
 */
using UnityEngine;
using System.Collections;

public class GUI_BattleB_VersusPointChange : GUI_BattleB_BaseWindow
{
    [SerializeField]
    UILabel labelVersusPointTitle;
    [SerializeField]
    UILabel labelVersusPoint;
    [SerializeField]
    UILabel labelGetPoint;
    [SerializeField]
    UILabel labelTotalVersusPoint;

    [SerializeField]
    GameObject unitSimpleView;
    [SerializeField]
    Transform unitSimpleViewPos;
    [SerializeField]
    UILabel versusPlayerName;

    GUI_TownB_UnitSimpleView unitSimpleViewScript;

    bool isCompleteCountPoint;

    int countUpPoint;

    bool isStartCoroutine;

    System.Action onComplete;

    System.Action finishPlayAction;

    int getPointValue;

    int versusPointValue;

    int totalVerusPointValue
    {
        set
        {
            versusPointValue = value;

            // The format adds thousands separators, for example 12345 becomes "12,345".
            labelTotalVersusPoint.text = "対戦ポイント " + string.Format("{0:#,###0}", value);
        }
        get
        {
            return versusPointValue;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Creates the opponent's unit view once, at 75% scale and 3 depth steps higher, showing
        // level only and with no button.
        GameObject go = NGUITools.AddChild(unitSimpleViewPos.gameObject, unitSimpleView);
        go.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

        unitSimpleViewScript = go.GetComponent<GUI_TownB_UnitSimpleView>();
        unitSimpleViewScript.addDepth(3);
        unitSimpleViewScript.Type = GUIEnum.UnitSimpleViewType.lvOnly;
        unitSimpleViewScript.removeButtionComponent();
    }

    public void Show(ShareBattleResult.GetVersusPoint result, System.Action onComplete, System.Action finishPlayAction = null)
    {
        gameObject.SetActive(true);

        // Resets both flags so that Skip ignores input until the new count has started.
        isCompleteCountPoint = false;
        isStartCoroutine = false;

        unitSimpleViewScript.setTroopsData(result.troopsData, false);
        versusPlayerName.text = result.playerName;
        totalVerusPointValue = result.currentPoint;

        //対戦ポイント情報
        int versusPointValue = result.baseVersusPoint;
        int troopBonusPoint = result.troopsBonusPoint;
        int boostBonusPoint = result.boostBonusPoint;

        //(-)「－」と重なって見えないように調整しています。
        string retStrVersusPointValue = (versusPointValue < 0 ? string.Empty : "+") + string.Format("{0:#,###0}\n", versusPointValue);
        string retStrTroopBonusPoint = string.Format("+{0:#,###0}", troopBonusPoint);

        labelVersusPoint.text = retStrVersusPointValue + retStrTroopBonusPoint;

        labelVersusPointTitle.text = "対戦ポイント\n武将ボーナス";

        // The boost line appears only for a positive bonus, marked "×" when the bonus is a
        // multiplier and "+" otherwise.
        if (boostBonusPoint > 0)
        {
            labelVersusPointTitle.text += "\nブーストボーナス";
            labelVersusPoint.text += "\n" + (result.isBoostBonusMultipy ? "×" : "+") + string.Format("{0:#,###0}", boostBonusPoint);
        }


        getPoint = result.getPoint;

        //最終対戦ポイント
        countUpPoint = totalVerusPointValue + getPoint;

        this.onComplete = onComplete;
        this.finishPlayAction = finishPlayAction;

        // Started by name so that Skip can stop it with StopCoroutine by the same name.
        StartCoroutine("CountPoint");
    }

    int getPoint
    {
        get
        {
            return getPointValue;
        }
        set
        {
            getPointValue = value;

            labelGetPoint.text = (getPointValue < 0 ? string.Empty : "+") + string.Format("{0:#,###0}", value);
        }
    }

    IEnumerator CountPoint()
    {
        yield return new WaitForSeconds(0.2f);

        isStartCoroutine = true;

        // Each step is truncated to an int. Example: a gain of 250 adds 2 per frame, only 200 in
        // total, and Result then sets the last 50. A gain under 100 adds nothing until Result.
        float addValuePerFrame = getPoint * 0.01f;

        for (int i = 0; i < 100; i++)
        {
            totalVerusPointValue += (int)addValuePerFrame;

            yield return null;
        }

        Result();
    }

    void Result()
    {
        totalVerusPointValue = countUpPoint;
        isCompleteCountPoint = true;

        // Runs when the count finishes, whether it ran to the end or was skipped.
        if(finishPlayAction != null)
        {
            finishPlayAction();
        }

    }

    public void Skip()
    {
        if (isCompleteCountPoint == false)
        {
            // Pressing during the 0.2 second delay before counting starts does nothing.
            if (isStartCoroutine == false)
            {
                return;
            }

            StopCoroutine("CountPoint");

            Result();
        }
        else
        {
            gameObject.SetActive(false);

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
