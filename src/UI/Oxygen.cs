/*
 * Plays the bubbles sound effect only while the music source isn't paused.
 */
using UnityEngine;

namespace QuavaRa.UI
{
    public class Oxygen : MonoBehaviour
    {
        private void OnOxygenAnimationStarted()
        {
            if (!AudioManager.Instance.MusicSourcePaused)
                AudioManager.Instance.PlaySfx("BubblesInTank");
        }
    }
}
