/*
 * Holds one handler that plays the sandwatch sound effect.
 */
using UnityEngine;

namespace QuavaRa.UI
{
    public class Sandwatch : MonoBehaviour
    {
        private void OnSandwatchAnimationStarted()
        {
            AudioManager.Instance.PlaySfx("Sandwatch");
        }
    }
}
