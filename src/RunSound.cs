/*
 * Starts the character sound named through SoundName when the attached animator state is entered,
 * and stops the character sound when the state is left. The stop call takes no sound name.
 */
using UnityEngine;

namespace QuavaRa
{
    public class RunSound : StateMachineBehaviour
    {
        string _soundName;

        public string SoundName { set { _soundName = value; } get { return _soundName; } }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AudioManager.Instance.PlayCharacterSound(_soundName, stateInfo.loop);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AudioManager.Instance.StopCharacterSound();
        }
    }
}
