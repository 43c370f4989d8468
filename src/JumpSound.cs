/*
 * On state entry, plays a jump sound whose name is the prefix followed by the postfix. On exit,
 * the postfix is refreshed from Player._jumpTrigger.
 */
using UnityEngine;

namespace QuavaRa
{
    public class JumpSound : StateMachineBehaviour
    {
        string _soundNamePrefix;

        string _soundNamePostfix;

        public string SoundNamePrefix { set { _soundNamePrefix = value; } get { return _soundNamePrefix; } }

        public string SoundNamePostfix { set { _soundNamePostfix = value; } get { return _soundNamePostfix; } }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            AudioManager.Instance.PlayCharacterSound(_soundNamePrefix + _soundNamePostfix, stateInfo.loop);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The first entry uses whatever postfix was set from outside. Each later entry uses
            // the trigger value read when the state was last exited.
            _soundNamePostfix = Player._jumpTrigger;
        }
    }
}
