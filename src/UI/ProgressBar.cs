/*
 * A fill Image's fillAmount is the bar's value; SetProgressAnimated runs one coroutine at a time
 * toward a target, and Reset or a new call cancels it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// A fill image showing a value from 0 to 1, set at once or animated.
    /// </summary>
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Image _fill;

        private Coroutine _animation;

        public float Value
        {
            get { return _fill.fillAmount; }
            // Clamped, so 1.4 shows as full and -0.2 as empty.
            set { _fill.fillAmount = Mathf.Clamp01(value); }
        }

        public void SetProgressAnimated(float value, float time)
        {
            StopAnimation();
            // Starts from the current value: going from 0.2 to 0.8 over 2 seconds, the bar reads
            // about 0.5 after 1 second; with a time of 0 or less it jumps straight to the target.
            _animation = StartCoroutine(Animate(Value, value, time));
        }

        public void Reset()
        {
            StopAnimation();
            Value = 0;
        }

        private void StopAnimation()
        {
            if (_animation != null)
            {
                StopCoroutine(_animation);
                _animation = null;
            }
        }

        private IEnumerator Animate(float from, float to, float time)
        {
            for (float timer = 0; timer < time; timer += Time.deltaTime)
            {
                Value = Mathf.Lerp(from, to, timer / time);
                yield return null;
            }

            Value = to;
            _animation = null;
        }
    }
}
