/*
 * Cycles through textArray in a ticker made of two labels that take turns, with an "n/total："
 * indicator in front. When a text is shown, a long one scrolls left; then the next text slides in
 * on the other label while the old one slides out. Setting texts resets the cycle and marks it
 * changed. Update then wraps textChangeCoroutnie in a new kgCoroutineDelay and advances it each
 * frame, and a tap on touchCollider does the same unless a slide is running. indexLabel selects
 * the label in use, indexIndicator the text shown, and isAnimating blocks overlapping slides.
 */
using System.Collections;
using evrovel.unity;
using UnityEngine;
using Linq = System.Linq.Enumerable;

[Gui.PrefabPath("GUI/Contents/Common/Info")]
public class GUI_TownB_Info : MonoBehaviour {
    [SerializeField] UISprite theBox;
    [SerializeField] UILabel indicator;   // インデックス表示
    [SerializeField] UILabel[] labels;    // テキスト表示
    [SerializeField] string[] textArray;  // 表示するテキスト配列
    [SerializeField] UITexture arrow;
    [SerializeField] float seqTime = 4;
    [SerializeField] BoxCollider checkCollider;  // クリックを検知するコライダー
    [SerializeField] BoxCollider touchCollider;  // 実際に判定を受けるコライダー
    [SerializeField] float scrollSpeed = 5;
    [SerializeField] bool tapOnOff = false;  // 画面をタップしたときの始点切り替え、終点バウンド化のフラグ
    [SerializeField] bool swichCursor = true;

    bool textChanged;
    kgCoroutineDelay seqCor;
    int indexIndicator;
    int indexLabel;
    bool isAnimating;

    public string[] texts {
        // Returns a copy, so changing the returned array leaves textArray unchanged.
        get { return Linq.ToArray(textArray); }
        set {
            // Null becomes an empty array; an empty array hides the ticker and drops any running
            // sequence.
            if (value == null) {
                value = new string[0];
            }
            textArray = Linq.ToArray(value);
            indexIndicator = 0;
            if(textArray.Length == 0) {
                gameObject.SetActive(false);
                seqCor = null;
            } else {
                // インジケーターの最大幅を設定（文字数に応じて変形させる処理がバグるので固定にする）
                if(textArray.Length == 1) {
                    // The indicator width is fixed: 0 for a single text, 135 when it has to show a
                    // count.
                    indicator.rightAnchor.absolute = 0;
                } else {
                    indicator.rightAnchor.absolute = 135;
                }

                // The indicator first reads 1/N, then indexIndicator is set to the last text so
                // the first nextText wraps to 0; with three texts it becomes 2, and (2+1)%3 = 0.
                indexIndicator = 0;
                updateIndicator();
                labels[indexCurrent].gameObject.SetActive(false);  // 配列外のインデックスを指定したくないので後ろにずらす
                indexIndicator = textArray.Length - 1;
                textChanged = true;
                gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Despite the name, this only reads and writes seqTime, which textChangeCoroutnie yields as
    /// its pause value.
    /// </summary>
    public float seqTimeMilliSec { get { return seqTime; } set { seqTime = value; } }
    /// <summary>
    /// Only touchCollider, the one that receives taps, is switched; checkCollider is left alone.
    /// </summary>
    public bool colliderActive { get { return touchCollider.enabled; } set { touchCollider.enabled = value; } }

    // 現在テキストを表示しているlabelのインデックスを更新する。0と1を交互に出力していく。
    int indexCurrent {
        get { return indexLabel; }
        // Wraps to 0 or 1, so `indexCurrent += 1` flips labels: 1 + 1 becomes 2 % 2 = 0.
        set { indexLabel = value % 2; }
    }
    // alpha値を更新しているんじゃない、次に表示する方のインデックス取得用
    int indexNext {
        get { return (indexCurrent + 1) % 2; }
    }
    // インジケーターが描画される一番右の座標
    float boxRight {
        // The indicator's x plus its width scaled by this object's x scale; every label position
        // is measured from here.
        get { return (indicator.transform.localPosition.x + indicator.width * transform.localScale.x); }
    }

    void Awake() {
        observeEvt();
        // Nothing is drawn until Start turns the labels and indicator back on.
        labels[indexNext].gameObject.SetActive(false);
        labels[indexCurrent].enabled = false;
        indicator.enabled = false;
    }

    IEnumerator Start () {
        // Waits five frames before drawing, then runs the serialized texts through the setter to
        // start the cycle.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        indicator.enabled = true;
        labels[indexCurrent].enabled = true;
        labels[indexNext].enabled = true;
        texts = this.textArray;
    }

    // 内部での制御。テキストが変更されていれば始点、終点を変更した新しいコルーチンを作成して開始する
    void Update() {
        // A new coroutine replaces any running one, so the sequence restarts from its first step.
        if(textChanged) {
            seqCor = new kgCoroutineDelay(textChangeCoroutnie, false);
            textChanged = false;
        }
        if (seqCor != null) {
            seqCor.next();
        }
    }

    void observeEvt() {
        UIEventListener.Get(touchCollider.gameObject).onClick += delegate(GameObject obj) {
            if(isAnimating) {
                return;
            }
            seqCor = new kgCoroutineDelay(textChangeCoroutnie, false);
        };
    }

    IEnumerator textChangeCoroutnie() {
        // Shows the next text first, waits until its slide-in callback clears isAnimating, then
        // pauses for seqTime.
        yield return 0.0f;
        nextText();
        while (isAnimating) {
            yield return 0.0f;
        }
        yield return seqTime;
        var cur = labels[indexCurrent];
        var width = cur.width;
        // テキスト始点座標 = ファンクションボックスの右側×スケール値
        // テキスト終点座標 = // 最後のテキストのスタートから（テキスト長（テキストの右側）+40）/ 最後じゃなければ現在のテキスト長だけ左に移動
        var scrollDistance = 0.0f;
        // With tapOnOff the label scrolls its own width plus 40; otherwise it scrolls until its
        // right end passes the arrow, and a negative distance means no scroll is needed.
        if (tapOnOff) {
            scrollDistance = cur.width + 40;
        } else {
            scrollDistance = boxRight + width - arrow.transform.localPosition.x;
        }
        if (scrollDistance < 0) {
            nextText();
        } else {
            var textTransform = cur.transform;
            var position = textTransform.localPosition;
            // The step is fixed once from this frame's deltaTime and scaled by dpi/160, so 320 dpi
            // doubles it; Unity reports 0 dpi when unknown, and then no scaling is applied.
            var d = Time.deltaTime * scrollSpeed * 10;  // 移動する距離
            if(Screen.dpi != 0) {
                d = d * (Screen.dpi / 160.0f);  // デバイスごとのDPI情報を使って、DPIが高いほど距離が伸びるように調整
            }

            // One step per frame until the distance is used up, so the last step can overshoot by
            // less than one step.
            while (scrollDistance > 0) {
                position.x -= d;
                textTransform.localPosition = position;
                scrollDistance -= d;
                yield return null;
            }
            // Without tapOnOff the text also pauses after scrolling.
            if (!tapOnOff) {
                yield return seqTime;
            }
        }
        yield return 0.0f;
    }

    void updateIndicator() {
        // データベースが０から始まるので１足して表示する
        indicator.text = string.Format("{0}/{1}：", indexIndicator+1, texts.Length);
    }

    void nextText() {
        isAnimating = true;
        var cur = labels[indexCurrent];
        var nxt = labels[indexNext];
        indexIndicator += 1;
        indexIndicator %= texts.Length;
        nxt.text = texts[indexIndicator];
        nxt.gameObject.SetActive(true);

        // テキストの終点を動的に変更する
        var arrowPos = arrow.transform.localPosition.x;
        // The incoming label jumps right of boxRight by at least the gap to the arrow plus 10. It
        // slides in after 0.25 s, while the outgoing label slides left past its own width plus 40;
        // Stop cancels earlier tweens first.
        var nextPos = Mathf.Max(nxt.width, arrowPos - boxRight) + 10;
        var currentPos = Mathf.Max(cur.width, arrowPos - boxRight);
        iTween.Stop(nxt.gameObject);
        iTween.Stop(cur.gameObject);

        moveX(nxt, boxRight + nextPos, 0f);
        // NOTE: -40を加算しているのは文字が[＞で始まるタグがXを超えて表示しているように見えるから。パッと見て読みやすくするための調整値
        moveX(cur, boxRight - currentPos - 40, speed: 0.5f, delay: 0, onComplete: () => { 
            cur.gameObject.SetActive(false);
        });
        moveX(nxt, boxRight, speed: 0.5f, delay: 0.25f, onComplete: () => {
            // isAnimating clears only when the incoming slide ends, which is what
            // textChangeCoroutnie and tap handling wait on.
            updateIndicator();
            isAnimating = false;
        });
        // The incoming label becomes the current one for the next call.
        indexCurrent += 1;

    }

    IEnumerator delayAction(float i, System.Action callback) {
        // Waits i seconds of scaled time, then runs the callback.
        yield return new WaitForSeconds(i);
        callback();
    }

    void moveX(Component targetObj, float x, float speed, float delay = 0f, System.Action onComplete = null) {
        // Replaced with an empty action so iTween always gets a callback.
        if (onComplete == null) onComplete = (() => { });  // そのままnull入れるとエラーになるので

        // A zero speed sets x at once, so delay is ignored and onComplete is not called.
        if(speed == 0) {  // 特定の設定下でneqrustコルーチンが動いてしまう環境があり、iTweenを0で実行するとエラーがでてしまう
            var trans = targetObj.transform;  // なので0で実行するときはiTweenを短絡させて直接座標を指定するようにしておく
            var pos = trans.localPosition;
            pos.x = x;
            trans.localPosition = pos;
            return;
        }
        // speed is the iTween duration in seconds, moving only local x with ease-out.
        iTween.MoveTo(targetObj.gameObject, iTween.Hash("x", x, "isLocal", true, "time", speed, "delay", delay, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", onComplete));
    }

    public void setupLayout(GUI_TownB_ContentsLayout layout) {
        // All four sides of the box follow the layout's main frame.
        theBox.leftAnchor.target = layout.MainFrame;
        theBox.rightAnchor.target = layout.MainFrame;
        theBox.bottomAnchor.target = layout.MainFrame;
        theBox.topAnchor.target = layout.MainFrame;
    }
}
