/*
 * Plays a character sound when the animator enters the attached state. The name is not set in the
 * Inspector, so other code must set it through SoundName.
 */
using UnityEngine;

namespace QuavaRa
{
    public class BlinkSound : StateMachineBehaviour
    {
        string _soundName;

        public string SoundName { set { _soundName = value; } get { return _soundName; } }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AudioManager.Instance.PlayCharacterSound(_soundName, stateInfo.loop);
        }
    }
}
