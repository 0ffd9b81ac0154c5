/*
 * Draws a numerator row of spinning digit reels and a fixed three-digit denominator. Awake builds
 * both through CreateNumbers, and OnEnable sets only the numerator reels spinning again. Update
 * scrolls every reel that is not stopped. Stop settles the reels one after another through a
 * coroutine, while SetNumeratorForce sets them all at once and cancels that coroutine. The
 * denominator reels never spin. They show a digit only after SetDenominatorForce is called, which
 * divides its value by 10^12 and writes the three digits that result.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Gui
{
    public class RaidCounterB : MonoBehaviour, IRaidCounter
    {
        public int depth
        {
            get
            {
                return m_depth;
            }
            set
            {
                m_depth = value;
                SetDepth();
            }
        }

        [SerializeField] UIWidget base_widget_;

        [SerializeField] GameObject numberPrefab_;
        [SerializeField] GameObject sumolatorPrefab_;
        [SerializeField] Texture numberTexture_;
        [SerializeField] Texture noiseTexture_;
        /// <summary>
        /// Scroll rate in UV units per second for reels that are still spinning.
        /// </summary>
        [SerializeField] float rollSpeed_ = 1f;

        [SerializeField] UIWidget[] depthWidgets;

        public int numberOfLength;

        public int count { get { return numberOfLength; } set { numberOfLength = value; } }

        [SerializeField]
        int m_depth;

        UITexture[] m_numberTextures;
        /// <summary>
        /// Three denominator reels, with index 0 the rightmost. They are never passed to Roll and
        /// get their texture only from StopAnim.
        /// </summary>
        UITexture[] m_maxNumberTextures;
        
        /// <summary>
        /// One flag per numerator reel, matched by index; a true flag freezes that reel in Roll.
        /// </summary>
        bool[] m_isStopRolls;
        /// <summary>
        /// The pending stop sequence, kept so it can be cancelled before the flags are reset or
        /// forced.
        /// </summary>
        private IEnumerator currentFlowingCoroutine_;

        void Awake()
        {
            CreateNumbers();
        }

        private void OnEnable()
        {
            if(currentFlowingCoroutine_ != null)
            {
                // Drops any leftover stop sequence, because the flags and textures below restart
                // every numerator reel.
                StopCoroutine(currentFlowingCoroutine_);
            }

            m_isStopRolls = new bool[numberOfLength];
            foreach (var texture in m_numberTextures)
            {
                texture.mainTexture = noiseTexture_;
            }
        }

        void Update()
        {
            Roll();
        }

        void Roll()
        {
            float height = Time.deltaTime * rollSpeed_;
            for (int i = 0; i < m_numberTextures.Length; i++)
            {
                if (m_isStopRolls[i])
                {
                    continue;
                }

                UITexture uiTexture = m_numberTextures[i];
                Rect uvRect = uiTexture.uvRect;
                uvRect.y += height;
                uiTexture.uvRect = uvRect;
            }
        }

        public void Stop(long number)
        {
            currentFlowingCoroutine_ = StopCoroutine(number);
            // The sequence is only created while the object is inactive; nothing stops the reels
            // until it is enabled again.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(currentFlowingCoroutine_);
            }
        }

        private IEnumerator StopCoroutine(long number)
        {
            // After padding and reversing, charArray[0] is the ones digit. For numberOfLength 5
            // and 1234, "01234" becomes "43210".
            string numberString = number.ToString().PadLeft(numberOfLength, '0');
            char[] charArray = numberString.ToCharArray();
            System.Array.Reverse(charArray);
            int i;
            for(i = 0; i < m_isStopRolls.Length; i++)
            {
                // Counts down from the leftmost reel, stopping one reel every 0.2 seconds until
                // the ones digit settles.
                var index = m_isStopRolls.Length - 1 - i;
                m_isStopRolls[index] = true;

                StopAnim(m_numberTextures[index], int.Parse(charArray[index].ToString()));
               
                yield return new WaitForSeconds( 0.2f );
            }
        }

        public void SetNumeratorForce(long number)
        {
            if(currentFlowingCoroutine_ != null)
            {
                // Cancels the timed sequence so it cannot later overwrite the digits set here.
                StopCoroutine(currentFlowingCoroutine_);
            }
            
            string numberString = number.ToString().PadLeft(numberOfLength, '0');
            char[] charArray = numberString.ToCharArray();
            System.Array.Reverse(charArray);
            for(var i = 0; i < m_isStopRolls.Length; i++)
            {
                var index = m_isStopRolls.Length - 1 - i;
                m_isStopRolls[index] = true;

                StopAnim(m_numberTextures[index], int.Parse(charArray[index].ToString()));
            }
        }
        
        public void SetDenominatorForce(long denominator)
        {
            // Uses long division, so 45,000,000,000,000 becomes 45 and then "045"; any part below
            // 10^12 is dropped.
            string numberString = Mathf.Floor(denominator / (long)Math.Pow(10.0, 12)).ToString().PadLeft(3, '0');
            char[] charArray = numberString.ToCharArray();
            for(var i = 0; i < m_maxNumberTextures.Length; i++)
            {
                var index = m_maxNumberTextures.Length - 1 - i;
                // The string is not reversed, so reel i reads charArray[2 − i]. For "045", reel 0
                // gets 5, reel 1 gets 4 and reel 2 gets 0.
                StopAnim(m_maxNumberTextures[i], int.Parse(charArray[index].ToString()));
            }
        }
        
        public float GetTimeToStop()
        {
            // Estimates how long Stop takes to finish: 0.2 seconds for each reel after the first,
            // plus one frame each for all but two reels.
            var frameTime = 1f / Application.targetFrameRate * (m_isStopRolls.Length - 2);
            
            return 0.2f * (m_isStopRolls.Length - 1) + frameTime;
        }

        void StopAnim(UITexture target, int number)
        {
            // Sets the digit strip and offset without touching the stop flag; callers set the flag
            // first when the reel must stay put.
            float numberUv = GetNumberToUvY(number);

            target.mainTexture = numberTexture_;
            var uvRect = target.uvRect;
            uvRect.y = numberUv;
            target.uvRect = uvRect;
        }

        void CreateNumbers()
        {
            // Returns before building anything, which also skips the denominator row.
            if (numberOfLength < 1) return;

            m_numberTextures = new UITexture[numberOfLength];

            int width = numberPrefab_.GetComponent<UIWidget>().width;
            int splitWidth = sumolatorPrefab_.GetComponent<UIWidget>().width;

            Transform numbers = transform.Find("Numbers");

            float numbersWidth = 0f;
            for (int i = 0; i < numberOfLength; i++)
            {
                // Places a separator before every fourth digit counting from the right; unlike
                // RaidCounter, nothing already under Numbers is removed first.
                if (i != 0 && i % 4 == 0)
                {
                    GameObject spliter = NGUITools.AddChild(numbers.gameObject, sumolatorPrefab_);

                    numbersWidth += splitWidth - 2f;
                    spliter.transform.localPosition = Vector3.left * (numbersWidth - splitWidth * 0.5f);

                    UISprite sprite = spliter.GetComponent<UISprite>();
                    sprite.depth = m_depth + 1;
                    // i is an int, so i / 4 − 1 picks name 0 at i = 4, name 1 at i = 8 and name 2
                    // at i = 12.
                    int index = (int)Mathf.Floor(i / 4) - 1;
                    sprite.spriteName = new[]{ "Reel_02_denA", "Reel_02_denB", "Reel_02_denC" }[index];
                }

                GameObject number = NGUITools.AddChild(numbers.gameObject, numberPrefab_);
                // Digits overlap by 2 pixels here, so each one adds width − 2 to the running
                // width.
                numbersWidth += width - 2f;
                number.transform.localPosition = Vector3.left * (numbersWidth - width * 0.5f);

                UITexture uiTexture = number.GetComponent<UITexture>();
                var uvRect = uiTexture.uvRect;
                // A random start offset keeps the reels from scrolling in step.
                uvRect.y = UnityEngine.Random.Range(0f, 1f);
                uiTexture.uvRect = uvRect;
                m_numberTextures[i] = uiTexture;

                uiTexture.depth = m_depth + 2;
                uiTexture.GetComponentInChildren<UISprite>().depth = m_depth + 1;
            }
            
            m_maxNumberTextures = new UITexture[3];

            // The denominator gets a single separator at a fixed x of −43, using the third
            // separator sprite.
            numbers = transform.Find("Denominator");
            {
                GameObject spliter = NGUITools.AddChild(numbers.gameObject, sumolatorPrefab_);

                spliter.transform.localPosition = Vector3.left * 43f;

                UISprite sprite = spliter.GetComponent<UISprite>();
                sprite.depth = m_depth + 1;
                sprite.spriteName = "Reel_02_denC";
            }
            for (int i = 0; i < 3; i++)
            {
                GameObject number = NGUITools.AddChild(numbers.gameObject, numberPrefab_);
                // Fixed 98-pixel spacing starting 134 to the left, so reel 0 is the rightmost;
                // these reels get no random offset.
                number.transform.localPosition = Vector3.left * (134 + 98 * i);

                UITexture uiTexture = number.GetComponent<UITexture>();
                uiTexture.depth = m_depth + 2;
                m_maxNumberTextures[i] = uiTexture;
                uiTexture.GetComponentInChildren<UISprite>().depth = m_depth + 1;
            }
        }

        float GetNumberToUvY(int number)
        {
            // Digit 7 gives −0.01 + 0.7035 = 0.6935.
            return -0.01f + 0.1005f * number;
        }

        void SetDepth()
        {
            // Widget i is stacked at m_depth + i, and null entries are skipped.
            for (int i = 0; i < depthWidgets.Length; i++)
            {
                UIWidget depthWidget = depthWidgets[i];
                if (depthWidget != null)
                {
                    depthWidget.depth = m_depth + i;
                }
            }
        }
    }
}
