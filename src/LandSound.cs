/*
 * Plays the character sound named through SoundName each time the animator enters the attached
 * state, with the looping flag taken from that state.
 */
using UnityEngine;

namespace QuavaRa
{
    public class LandSound : StateMachineBehaviour
    {
        string _soundName;

        public string SoundName { set { _soundName = value; } get { return _soundName; } }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AudioManager.Instance.PlayCharacterSound(_soundName, stateInfo.loop);
        }
    }
}
