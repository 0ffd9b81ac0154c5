/*
 * Shows one battle line's troop card, which is hidden while UNSURE, revealed with a pop effect
 * when FOUND and tinted red with a skull when DEATH. SetTroopsData stores the troop and fills the
 * type, element and rarity sprites. SetState writes through the stateChange property, and its
 * setter redraws everything in UpdateLineInfoState. DamageShake and the death effect share
 * ShakeCoroutine, which jitters the graphics around the position captured in Awake. The depth
 * offset passed with the state layers this card's sprites above cards revealed earlier.
 */
using UnityEngine;
using System.Collections;

public class GUI_BattleB_LineInfoItem : MonoBehaviour {

    public enum LINE_INFO_STATE
    {
        UNSURE,
        FOUND,
        DEATH,
    }

    #region field declare

    [SerializeField]
    private Transform graphics;

    [SerializeField]
    private UISprite sprTroopsArt;

    [SerializeField]
    private UISprite sprTroopsBaseSmall;

    [SerializeField]
    private UISprite sprAtkType;
    [SerializeField]
    private UISprite sprRarity;
    [SerializeField]
    private UISprite sprElement;

    [SerializeField]
    private UILabel labelLineNo;
    [SerializeField]
    private UISprite sprCursor;

    [SerializeField]
    private UISprite sprSkull;
    [SerializeField]
    private ParticleSystem particleFound;

    /// <summary>
    /// Pale red tint applied for the length of a shake.
    /// </summary>
    private UnityEngine.Color damageColor = new UnityEngine.Color(1, 0.6f, 0.6f);

    private Share.TroopsData troopsData;

    // 初期表示座標
    private Vector3 defaultPosition;

    // StopCoroutine用
    private IEnumerator coroutine;

    /// <summary>
    /// Depth offset given with the last SetState; FindEffect adds it to every sprite.
    /// </summary>
    private int phase;

    private int lineNumber;
    public int LineNumber
    {
        get { return this.lineNumber; }
        set
        {
            this.lineNumber = value;
            labelLineNo.text = this.lineNumber.ToString();
        }
    }

    [SerializeField]
    private LINE_INFO_STATE state;
    #endregion

    #region public method

    #region public 波アニメーション系

    /// <summary>
    /// lineInfoに表示している情報を変更する。
    /// </summary>
    /// <param name="_state">変更する</param>
    public void SetState(LINE_INFO_STATE _state, int _phase = 0)
    {
        phase = _phase;
        // Assigning through the property redraws the card even when the state did not change, so
        // setting FOUND twice plays the reveal effect twice.
        stateChange = _state;
    }

    public LINE_INFO_STATE GetState()
    {
        return stateChange;
    }

    LINE_INFO_STATE stateChange
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            UpdateLineInfoState();
        }
    }

    /// <summary>
    /// 更新後の情報を表示する。
    /// </summary>
    void UpdateLineInfoState()
    {
        // The effects run before the sprites are updated below. For DEATH, the shake applies
        // damageColor at once, and the red tint below then overrides it.
        switch (state)
        {
            case LINE_INFO_STATE.UNSURE:
                break;
            case LINE_INFO_STATE.FOUND:

                FindEffect();
                break;
            case LINE_INFO_STATE.DEATH:

                DeathEffect();

                break;
            default:
                break;
        }

        // Any state other than UNSURE reads troopsData, so SetTroopsData must come first. UNSURE
        // passes -1 to setTroopsIcon in place of a troop number.
        sprTroopsArt.setTroopsIcon((state != LINE_INFO_STATE.UNSURE ? troopsData.TroopsNo : -1));
        sprTroopsArt.color = (state == LINE_INFO_STATE.DEATH ? Color.red : Color.white);

        bool ret = (state != LINE_INFO_STATE.UNSURE);

        sprRarity.gameObject.SetActive(ret);
        sprAtkType.gameObject.SetActive(ret);
        sprElement.gameObject.SetActive(ret);

        sprSkull.gameObject.SetActive(state == LINE_INFO_STATE.DEATH);
    }

    /// <summary>
    /// 初期化用の表示を行う。
    /// </summary>
    public void SetTroopsData(Share.TroopsData _troopsData)
    {
        troopsData = _troopsData;
        // Only the small sprites are set here; the main art changes on the next state change.
        sprAtkType.spriteName = GUI_SpriteName.Instance.GetAttackType(troopsData.PLVMaster.AttackType);
        
        // Elements
        sprElement.spriteName = GUI_SpriteName.Instance.GetElementType(troopsData.PLVMaster.ElementType);

        // Rares
        sprRarity.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber(troopsData.PLVMaster.Rarity);
    }

    /// <summary>
    /// ダメージ時の振動を行う。
    /// </summary>
    public void DamageShake()
    {
        // Stops the shake stored in the field before starting a new one, so two jitters never move
        // the graphics at once.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        // Shake
        coroutine = ShakeCoroutine();
        // StartCoroutine cannot run on an inactive object, so no shake happens while the item is
        // hidden.
        if (gameObject.activeSelf)
        {
            StartCoroutine(coroutine);
        }
    }

    /// <summary>
    /// シェイクコルーチン。
    /// </summary>
    IEnumerator ShakeCoroutine(float amplitude = 10f)
    {
        sprTroopsArt.color = damageColor;

        Vector3 pos = Vector3.zero;
        float startTime = Time.realtimeSinceStartup;

        // Uses real time, so the 0.2 second shake is not affected by Time.timeScale.
        while (Time.realtimeSinceStartup - startTime < 0.2f)
        {
            // Each frame moves the graphics to a random point up to amplitude (10) units from the
            // rest position.
            pos = Random.insideUnitCircle * amplitude;
            graphics.localPosition = defaultPosition + pos;

            yield return 0;
        }

        graphics.localPosition = defaultPosition;

        // A dead card keeps its red tint; any other card goes back to white.
        if (state != LINE_INFO_STATE.DEATH)
        {
            sprTroopsArt.color = Color.white;
        }
    }

    #endregion

    #region public 調整でだけ使うメソッド

    #endregion
    #endregion

    #region private method
    private void Awake()
    {
        // 初期位置保持
        defaultPosition = graphics.localPosition;
    }

    /// <summary>
    /// 発見時に鳴らすエフェクト。
    /// </summary>
    private void FindEffect()
    {
        AddDepthForAllSprite(phase);

        // The first reveal activates the particle object; later reveals restart it with Play.
        if (particleFound.gameObject.activeSelf == false)
        {
            particleFound.gameObject.SetActive(true);
        }
        else
        {
            particleFound.Play();
        }

        // Pops the card to 1.6× size, then bounces it back to normal size over 0.4 seconds.
        graphics.localScale = Vector3.one * 1.6f;

        iTween.ScaleTo(graphics.gameObject, iTween.Hash(
                                              "time", 0.4f,
                                              "scale", Vector3.one,
                                              "easetype", iTween.EaseType.easeOutBounce));
    }
    /// <summary>
    /// 死亡時に鳴らすエフェクト。
    /// </summary>
    private void DeathEffect()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        if (gameObject.activeSelf)
        {
            // This shake is not stored in the coroutine field, so a later DamageShake cannot stop
            // it.
            StartCoroutine(ShakeCoroutine());
        }
    }

    private void AddDepthForAllSprite(int addValue)
    {
        // Fixed layering from back to front: base, art, the three badges, cursor, line number and
        // skull, all shifted by addValue.
        sprTroopsBaseSmall.depth = addValue;
        sprTroopsArt.depth = 1 + addValue;
        sprRarity.depth = 2 + addValue;
        sprAtkType.depth = 2 + addValue;
        sprElement.depth = 2 + addValue;
        sprCursor.depth = 3 + addValue;
        labelLineNo.depth = 4 + addValue;
        sprSkull.depth = 5 + addValue;
    }
    private void ReturnDepthForAllSprite()
    {
        AddDepthForAllSprite(0);
    }
    #endregion

}
