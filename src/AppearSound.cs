/*
 * Plays the character sound named in the Inspector each time the animator enters the attached
 * state.
 */
using UnityEngine;

namespace QuavaRa
{
    public class AppearSound : StateMachineBehaviour
    {
        [SerializeField] string _soundName;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AudioManager.Instance.PlayCharacterSound(_soundName, stateInfo.loop);
        }
    }
}
