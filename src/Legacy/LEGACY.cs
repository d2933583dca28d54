/*
 * Holds three obsolete UI helper components. FadeEasy waits a delay after Start, then eases its
 * Image's alpha toward a target each frame until NearlyEqual reports a match. InputFieldChecker,
 * while editing, appends only typed digit characters to its InputField. SliderSnap pulls its
 * Slider back to the value it had at Start whenever a new value comes within five percent of it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.Serialization;

namespace Legacy
{
    [Obsolete("This class should be removed. Use FadeUtil instead.")]
    public class FadeEasy : MonoBehaviour
    {
        [FormerlySerializedAs("thisImg")]
        public Image ThisImg;

        [FormerlySerializedAs("endValueAlpha")]
        public float EndValueAlpha;

        [FormerlySerializedAs("waitTimeToStart")]
        public float WaitTimeToStart;

        [FormerlySerializedAs("fadeSpeed")]
        public float FadeSpeed;

        /// <summary>
        /// Returns true at once when a and b differ by less than 0.001, whatever epsilon is.
        /// Otherwise it compares the gap with epsilon directly when either side is below 0.001, and
        /// else uses the relative error. Example: a = 100 and b = 100.1 give diff 0.1 and 0.1 /
        /// 200.1 ≈ 0.0005, which is under an epsilon of 0.001, so it returns true.
        /// </summary>
        public static bool NearlyEqual(float a, float b, double epsilon)
        {
            double absA = Mathf.Abs(a);
            double absB = Mathf.Abs(b);
            double diff = Mathf.Abs(a - b);

            if (Math.Abs(a - b) < 0.001f)
            {
                return true;
            }
            if (Math.Abs(a) < 0.001f || Math.Abs(b) < 0.001f || diff < double.Epsilon)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return diff < epsilon;
            }

            // use relative error
            return diff / (absA + absB) < epsilon;
        }

        void Start()
        {
            // Replaces any Image set in the inspector with the one on this GameObject.
            ThisImg = GetComponent<Image>();
            StartCoroutine(Fade());
        }

        IEnumerator Fade()
        {
            yield return new WaitForSeconds(WaitTimeToStart);
            Color tempCol = new Color(ThisImg.color.r, ThisImg.color.g, ThisImg.color.b, ThisImg.color.a);
            // Each frame moves alpha by the fraction FadeSpeed * deltaTime of the remaining gap,
            // so the fade slows as it nears the target. Going from 1 toward 0 with FadeSpeed 2 at
            // 0.016 s a frame, alpha first drops to 0.968. A fraction of 1 or more reaches the
            // target in one frame because Lerp clamps. With FadeSpeed 0 alpha never moves and the
            // loop does not end.
            while (!NearlyEqual(ThisImg.color.a, EndValueAlpha, 0.001f))
            {
                tempCol = new Color(tempCol.r, tempCol.g, tempCol.b, Mathf.Lerp(tempCol.a, EndValueAlpha, FadeSpeed * Time.deltaTime));
                ThisImg.color = tempCol;
                yield return null;
            }
            // The loop stops once alpha is only near the target, so this line sets it exactly.
            ThisImg.color = new Color(ThisImg.color.r, ThisImg.color.g, ThisImg.color.b, EndValueAlpha);
        }
    }

    [Obsolete("This class should be removed. Use UniRx subscriptions instead.")]
    public class InputFieldChecker : MonoBehaviour
    {
        private InputField field;
        private bool isEditing;

        void Start()
        {
            field = GetComponent<InputField>();
            isEditing = false;
        }

        /// <summary>
        /// The coroutine keeps collecting digits until FinishedEdit sets isEditing to false.
        /// </summary>
        public void CheckInput()
        {
            isEditing = true;
            StartCoroutine(WaitForUser());
            field.text = "";
        }

        public void FinishedEdit()
        {
            isEditing = false;
        }

        IEnumerator WaitForUser()
        {
            while (isEditing)
            {
                // Input.inputString holds the characters typed this frame; anything that is not a
                // digit is dropped.
                foreach (char c in Input.inputString)
                {
                    if (c >= '0' && c <= '9')
                    {
                        field.text += c.ToString();
                    }
                }
                yield return null;
            }
            yield return null;
        }
    }

    [Obsolete("This class should be replaced." +
        "Implement the same functionality the same was as IntegerInputField, which gives control about when a value is parsed, because ValueChange can lead to a race condition")]
    public class SliderSnap : MonoBehaviour
    {
        private Slider slider;
        private float startValue;

        void Start()
        {
            slider = GetComponent<Slider>();
            if (slider == null) return;
            startValue = slider.value;
        }

        public void ValueChanged(float value)
        {
            // Snaps when value lies within 5% of startValue: with startValue 10, anything from 9.5
            // to 10.5 becomes 10. With startValue 0, only 0 itself matches.
            if (value <= startValue * 1.05f && value >= startValue * 0.95f)
            {
                slider.value = startValue;
            }
        }
    }
}
