/*
 * Plays the character sound assigned in the Inspector whenever the animator enters the attached
 * state, and passes along whether that state loops.
 */
using UnityEngine;

namespace QuavaRa
{
    public class TeleportSound : StateMachineBehaviour
    {
        [SerializeField]
        string _soundName;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AudioManager.Instance.PlayCharacterSound(_soundName, stateInfo.loop);
        }
    }
}
