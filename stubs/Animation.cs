// Stand-in for Unity's animation: Animator (parameters, and a state graph the host declares with
// AddState/AddEvent/AddTransition instead of an animator controller asset), AnimatorStateInfo,
// StateMachineBehaviour and AnimationClip (just a length). Nothing is animated: states only have a
// length, their behaviours' callbacks and their animation events, sent as messages to the object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Carries nothing: no script reads it.
    public struct AnimatorStateInfo
    {
    }

    public class AnimatorState
    {
        internal readonly string name;
        internal readonly float length;
        internal readonly bool loop;
        internal readonly StateMachineBehaviour[] behaviours;
        internal readonly List<(float time, string function, object argument)> events =
            new List<(float time, string function, object argument)>();

        internal AnimatorState(string name, float length, bool loop, StateMachineBehaviour[] behaviours)
        {
            this.name = name;
            this.length = length;
            this.loop = loop;
            this.behaviours = behaviours;
        }

        // The event is sent as gameObject.SendMessage(function, argument) when the state's time
        // passes time (on every loop of a looping state).
        public void AddEvent(float time, string function, object argument = null)
        {
            events.Add((time, function, argument));
        }
    }

    public class Animator : MonoBehaviour
    {
        class Transition
        {
            public string from, to, parameter;
            public object value;
        }

        List<AnimatorState> m_States = new List<AnimatorState>();
        List<Transition> m_Transitions = new List<Transition>();
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        HashSet<string> m_Triggers = new HashSet<string>();
        AnimatorState m_Current;
        float m_Time;

        // The first state added is the default state.
        public AnimatorState AddState(string name, float length = 1f, bool loop = false, params StateMachineBehaviour[] behaviours)
        {
            var state = new AnimatorState(name, length, loop, behaviours ?? new StateMachineBehaviour[0]);
            m_States.Add(state);
            return state;
        }

        // from null: from any state (never to itself). parameter null: once from has run its length.
        // value null: the trigger parameter (consumed); bool: the bool parameter equals it;
        // a number: the float parameter is greater than it.
        public void AddTransition(string from, string to, string parameter = null, object value = null)
        {
            if (m_States.Find(s => s.name == to) == null)
                throw new ArgumentException("Animator has no state " + to);
            m_Transitions.Add(new Transition { from = from, to = to, parameter = parameter, value = value });
        }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool value) && value; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float value) ? value : 0f; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }

        // A clone made by Instantiate shares the original's collections: give it its own, and let it
        // start from the default state.
        void Awake()
        {
            m_States = new List<AnimatorState>(m_States);
            m_Transitions = new List<Transition>(m_Transitions);
            m_Bools = new Dictionary<string, bool>(m_Bools);
            m_Floats = new Dictionary<string, float>(m_Floats);
            m_Triggers = new HashSet<string>(m_Triggers);
            m_Current = null;
            m_Time = 0f;
        }

        void Start()
        {
            if (m_Current == null && m_States.Count > 0)
                Enter(m_States[0]);
        }

        // Frozen (no transitions, no callbacks) while time is stopped.
        void Update()
        {
            if (m_Current == null)
            {
                if (m_States.Count == 0)
                    return;
                Enter(m_States[0]);
            }
            float dt = Time.deltaTime;
            if (dt <= 0f)
                return;

            foreach (var transition in m_Transitions)
            {
                if (!Ready(transition))
                    continue;
                if (transition.parameter != null && transition.value == null)
                    m_Triggers.Remove(transition.parameter);
                Enter(m_States.Find(s => s.name == transition.to));
                break;
            }

            Advance(dt);

            foreach (var behaviour in m_Current.behaviours)
                behaviour.OnStateUpdate(this, new AnimatorStateInfo(), 0);
        }

        bool Ready(Transition transition)
        {
            if (transition.from == null ? transition.to == m_Current.name : transition.from != m_Current.name)
                return false;
            if (transition.parameter == null)
                return m_Time >= m_Current.length;
            if (transition.value == null)
                return m_Triggers.Contains(transition.parameter);
            if (transition.value is bool wanted)
                return GetBool(transition.parameter) == wanted;
            return GetFloat(transition.parameter) > Convert.ToSingle(transition.value);
        }

        void Enter(AnimatorState state)
        {
            if (m_Current != null)
            {
                foreach (var behaviour in m_Current.behaviours)
                    behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
            }
            m_Current = state;
            m_Time = 0f;
            foreach (var behaviour in state.behaviours)
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        // Moves the state's time on by dt and sends the events whose time lies in [old time, new time).
        void Advance(float dt)
        {
            var state = m_Current;
            float from = m_Time;
            m_Time += dt;
            foreach (var e in state.events)
            {
                if (state.loop && state.length > 0f)
                {
                    for (float at = e.time + Mathf.FloorToInt(from / state.length) * state.length; at < m_Time; at += state.length)
                    {
                        if (at >= from)
                            gameObject.SendMessage(e.function, e.argument);
                    }
                }
                else if (e.time >= from && e.time < m_Time)
                {
                    gameObject.SendMessage(e.function, e.argument);
                }
            }
        }
    }
}
