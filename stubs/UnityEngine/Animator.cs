// Stand-in for the Unity engine (not Unity itself): the animator reduced to named states. A
// controller is a list of states, each with a clip (length, looping, events at normalized times)
// and its StateMachineBehaviours. A trigger or Play enters the state of that name on the next
// animator update; the clip's events then fire through SendMessage as game time passes. A state
// may name the state that follows when its clip ends (Unity's exit-time transition), and may be
// entered from named states when a bool parameter has a given value (a conditioned transition).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool isLooping;
        internal readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

        public AnimationClip Event(float normalizedTime, string functionName)
        {
            events.Add(new KeyValuePair<float, string>(normalizedTime, functionName));
            return this;
        }
    }

    public class AnimatorState
    {
        public string name;
        public AnimationClip clip;
        public string next;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public string[] from = new string[0];
        public string parameter;
        public bool value;

        /// <summary>Entered from any of the named states when the bool parameter has the value.</summary>
        public AnimatorState When(string parameter, bool value, params string[] from)
        {
            this.parameter = parameter;
            this.value = value;
            this.from = from;
            return this;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();

        /// <summary>The first state is the default state.</summary>
        public AnimatorState State(string stateName, float length = 1f, bool loop = false, string next = null, params StateMachineBehaviour[] behaviours)
        {
            AnimatorState state = new AnimatorState { name = stateName, next = next, clip = new AnimationClip { name = stateName, length = length, isLooping = loop } };
            state.behaviours.AddRange(behaviours);
            states.Add(state);
            return state;
        }
    }

    public struct AnimatorStateInfo
    {
        public bool loop;
        public float length;
        public float normalizedTime;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        readonly List<string> pending = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorState current;
        float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                current = null;
                pending.Clear();
            }
        }

        public string CurrentState { get { return current == null ? null : current.name; } }

        public void SetTrigger(string name) { pending.Add(name); }
        public void ResetTrigger(string name) { pending.RemoveAll(p => p == name); }
        public void Play(string stateName) { pending.Add(stateName); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return controller == null ? null : controller.states.SelectMany(s => s.behaviours).OfType<T>().FirstOrDefault();
        }

        internal void Tick()
        {
            if (controller == null || controller.states.Count == 0)
            {
                pending.Clear();
                return;
            }
            if (current == null) Enter(controller.states[0]);

            List<string> triggers = pending.ToList();
            pending.Clear();
            foreach (string trigger in triggers)
            {
                AnimatorState state = controller.states.FirstOrDefault(s => s.name == trigger);
                if (state != null) Enter(state);
            }
            AnimatorState conditioned = controller.states.FirstOrDefault(s => s.from.Contains(current.name) && GetBool(s.parameter) == s.value);
            if (conditioned != null) Enter(conditioned);

            AnimationClip clip = current.clip;
            float from = stateTime;
            stateTime += Time.deltaTime;
            if (stateTime < clip.length)
            {
                Fire(from, stateTime);
                return;
            }
            Fire(from, clip.length);
            if (clip.isLooping)
            {
                stateTime -= clip.length;
                Fire(-1f, stateTime);
            }
            else if (current.next != null)
                Enter(controller.states.First(s => s.name == current.next));
            else
                stateTime = clip.length + 1f;
        }

        void Enter(AnimatorState state)
        {
            if (current != null)
                foreach (StateMachineBehaviour b in current.behaviours)
                    Engine.Guard(() => b.OnStateExit(this, Info(current), 0));
            current = state;
            stateTime = 0f;
            foreach (StateMachineBehaviour b in state.behaviours)
                Engine.Guard(() => b.OnStateEnter(this, Info(state), 0));
            Fire(-1f, 0f);
        }

        static AnimatorStateInfo Info(AnimatorState state)
        {
            return new AnimatorStateInfo { loop = state.clip.isLooping, length = state.clip.length };
        }

        /// <summary>Events whose time lies in (from, to], sent to the scripts of this object.</summary>
        void Fire(float from, float to)
        {
            AnimatorState state = current;
            foreach (KeyValuePair<float, string> e in state.clip.events.ToList())
            {
                float at = e.Key * state.clip.length;
                if (at <= from || at > to || current != state) continue;
                bool takesClip = gameObject.components.OfType<MonoBehaviour>()
                    .Any(mb => Engine.FindMethod(mb.GetType(), e.Value, new object[1])?.GetParameters().Length == 1);
                if (takesClip) gameObject.SendMessage(e.Value, state.clip);
                else gameObject.SendMessage(e.Value);
            }
        }
    }
}
