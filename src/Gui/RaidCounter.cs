/*
 * Draws a row of digit reels that scroll a noise texture while spinning and then settle one by one
 * onto the digits of a number. Awake builds the reels through CreateNumbers, and OnEnable puts
 * every reel back into the spinning state. Update scrolls each reel whose stop flag is still
 * false. Stop starts a coroutine that sets the flags from the highest digit down to the ones
 * digit, with a delay between reels. SetNumeratorForce sets all reels at once and cancels any stop
 * still in progress.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Gui
{
    public class RaidCounter : MonoBehaviour, IRaidCounter
    {
        public int depth
        {
            get
            {
                return m_depth;
            }
            set
            {
                // Only the widgets in depthWidgets are restacked here; the digit textures keep the
                // depths they were given when CreateNumbers ran.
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
        /// Amount added to uvRect.y per second for each reel that is still spinning.
        /// </summary>
        [SerializeField] float rollSpeed_ = 1f;

        [SerializeField] UIWidget[] depthWidgets;

        public int numberOfLength;

        public int count { get { return numberOfLength; } set { numberOfLength = value; } }

        [SerializeField]
        int m_depth;

        UITexture[] m_numberTextures;
        /// <summary>
        /// Indexed the same way as m_numberTextures, where index 0 is the rightmost reel (the ones
        /// digit); it is rebuilt with numberOfLength entries on every enable.
        /// </summary>
        bool[] m_isStopRolls;
        /// <summary>
        /// Holds the stop sequence started by Stop, so that OnEnable and SetNumeratorForce can
        /// cancel it.
        /// </summary>
        private IEnumerator currentFlowingCoroutine_;

        void Awake()
        {
            CreateNumbers();
        }

        private void OnEnable()
        {
            // Coroutines do not survive while the object is inactive, so any leftover sequence is
            // dropped before all the flags are cleared and the reels spin again.
            if(currentFlowingCoroutine_ != null)
            {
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
            // The step is scaled by frame time, so the scroll speed does not depend on frame rate.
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
            // When the object is inactive the sequence is stored but never started, so the reels
            // keep spinning once it is enabled again.
            currentFlowingCoroutine_ = StopCoroutine(number);
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(currentFlowingCoroutine_);
            }
        }

        private IEnumerator StopCoroutine(long number)
        {
            // With numberOfLength 4 and number 57, the string is "0057" and reversed is "7500", so
            // charArray[0] is the ones digit. A longer number is not cut, and only its lowest
            // numberOfLength digits are read.
            string numberString = number.ToString().PadLeft(numberOfLength, '0');
            char[] charArray = numberString.ToCharArray();
            System.Array.Reverse(charArray);
            int i;
            for(i = 0; i < m_isStopRolls.Length; i++)
            {
                // Walks from the leftmost reel down to index 0, so for 57 the reels stop in the
                // order 0, 0, 5, 7.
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
                // This overload takes an IEnumerator, so it is MonoBehaviour's StopCoroutine and
                // not the private iterator of the same name.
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
        
        public float GetTimeToStop()
        {
            // For 4 reels at a target frame rate of 60, this gives 0.2 × 3 + 2/60 ≈ 0.633 seconds,
            // which matches the three waits that come after the first reel stops.
            var frameTime = 1f / Application.targetFrameRate * (m_isStopRolls.Length - 2);
            
            return 0.2f * (m_isStopRolls.Length - 1) + frameTime;
        }

        void StopAnim(UITexture target, int number)
        {
            // Switches the reel from noise to the digit strip and sets the strip's offset; the
            // reel stays still after this because its stop flag is set before the call.
            float numberUv = GetNumberToUvY(number);

            target.mainTexture = numberTexture_;
            var uvRect = target.uvRect;
            uvRect.y = numberUv;
            target.uvRect = uvRect;
        }

        public void CreateNumbers()
        {
            // With zero or fewer digits nothing is built and m_numberTextures stays unassigned.
            if (numberOfLength < 1) return;

            m_numberTextures = new UITexture[numberOfLength];

            int width = numberPrefab_.GetComponent<UIWidget>().width;
            int splitWidth = sumolatorPrefab_.GetComponent<UIWidget>().width;

            Transform numbers = transform.Find("Numbers");
            // Old reels are removed first so the method can be called again, for example after
            // count changes.
            foreach (Transform item in numbers)
            {
                Destroy(item.gameObject);
            }

            float numbersWidth = 0f;
            for (int i = 0; i < numberOfLength; i++)
            {
                // Adds a separator before every third digit counting from the right, so 7 digits
                // get separators before reels 3 and 6.
                if (i != 0 && i % 3 == 0)
                {
                    GameObject spliter = NGUITools.AddChild(numbers.gameObject, sumolatorPrefab_);

                    numbersWidth += splitWidth - 2f;
                    // Each piece is centered on the running width and placed to the left. Pieces
                    // overlap by 1 pixel for digits and 2 for separators; with a digit width of
                    // 40, reel centers fall at −19, −58, −97.
                    spliter.transform.localPosition = Vector3.left * (numbersWidth - splitWidth * 0.5f);

                    spliter.GetComponent<UISprite>().depth = m_depth + 1;
                }

                GameObject number = NGUITools.AddChild(numbers.gameObject, numberPrefab_);
                numbersWidth += width - 1f;
                number.transform.localPosition = Vector3.left * (numbersWidth - width * 0.5f);

                UITexture uiTexture = number.GetComponent<UITexture>();
                var uvRect = uiTexture.uvRect;
                // Starts each reel at a random offset so the reels do not scroll in step.
                uvRect.y = Random.Range(0f, 1f);
                uiTexture.uvRect = uvRect;
                m_numberTextures[i] = uiTexture;

                uiTexture.depth = m_depth + 2;
                uiTexture.GetComponentInChildren<UISprite>().depth = m_depth + 1;
            }

            // Shifts the container right by half the total width to center the row, then sizes the
            // base widget to match.
            numbers.localPosition = (Vector3.right * numbersWidth) * 0.5f;

            base_widget_.width = (int)numbersWidth;
        }

        float GetNumberToUvY(int number)
        {
            // Digit 3 gives −0.01 + 0.3015 = 0.2915.
            return -0.01f + 0.1005f * number;
        }

        void SetDepth()
        {
            // Widget i gets depth m_depth + i, so the array order sets the stacking order; null
            // entries are skipped.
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
