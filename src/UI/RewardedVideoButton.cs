/*
 * Shows a rewarded-video cooldown as formatted time and ticks it down once per second while the
 * object is active.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// Rewarded-video button that can show the cooldown left, counting down each second.
    /// </summary>
    public class RewardedVideoButton : UIButton
    {
        private Coroutine _timer;

        public void ApplyTimer(int seconds)
        {
            StopTimer();
            Text = StringExtension.GetFormattedTime(seconds);

            // Coroutines cannot start on an inactive object, so in that case the text stays at the
            // starting time.
            if (gameObject.activeInHierarchy)
                _timer = StartCoroutine(Countdown(seconds));
        }

        public void StopTimer()
        {
            if (_timer != null)
            {
                StopCoroutine(_timer);
                _timer = null;
            }
        }

        private IEnumerator Countdown(int seconds)
        {
            while (seconds > 0)
            {
                // WaitForSeconds uses scaled time, so Time.timeScale 0 also pauses the countdown;
                // starting from 3 the button shows 2, 1, then 0.
                yield return new WaitForSeconds(1);
                seconds--;
                Text = StringExtension.GetFormattedTime(seconds);
            }

            _timer = null;
        }
    }
}
