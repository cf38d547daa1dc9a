// Stand-in for the engine's Animator: plays the states of a host-built RuntimeAnimatorController, fires clip
// events through SendMessage and follows transitions on bool/int/trigger parameters or at a clip's end.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : MonoBehaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        HashSet<string> m_Triggers = new HashSet<string>();
        AnimationClip m_State;
        float m_Time;
        bool m_Ended;
        int m_Entries;

        public bool isInitialized { get; private set; }

        // Stand-in only: the name of the state playing now (null before the first update).
        public string currentStateName
        {
            get { return m_State != null ? m_State.name : null; }
        }

        public bool GetBool(string name) { bool value; return m_Bools.TryGetValue(name, out value) && value; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public int GetInteger(string name) { int value; m_Ints.TryGetValue(name, out value); return value; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }

        // Enabling (again) resets the parameters and starts over from the default state.
        void OnEnable()
        {
            Engine.animate += Animate;
            m_Bools = new Dictionary<string, bool>();
            m_Ints = new Dictionary<string, int>();
            m_Triggers = new HashSet<string>();
            m_State = null;
        }

        void OnDisable()
        {
            Engine.animate -= Animate;
            m_Entries++;
        }

        // Driven by the frame loop after Update and the coroutines.
        void Animate(float deltaTime, float unscaledDeltaTime)
        {
            if (!isActiveAndEnabled || runtimeAnimatorController == null || runtimeAnimatorController.defaultState == null)
            {
                return;
            }
            isInitialized = true;
            if (m_State == null && !Enter(runtimeAnimatorController.defaultState))
            {
                return;
            }
            if (!Advance(updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDeltaTime : deltaTime))
            {
                return;
            }
            foreach (RuntimeAnimatorController.Transition transition in runtimeAnimatorController.transitions)
            {
                if ((transition.from == "*" ? transition.to != m_State.name : transition.from == m_State.name)
                    && (!transition.atEnd || m_Ended) && Holds(transition.when))
                {
                    foreach (AnimatorCondition condition in transition.when)
                    {
                        if (condition.kind == AnimatorCondition.Kind.Trigger)
                        {
                            m_Triggers.Remove(condition.parameter);
                        }
                    }
                    Enter(runtimeAnimatorController.GetState(transition.to));
                    return;
                }
            }
        }

        bool Holds(AnimatorCondition[] conditions)
        {
            foreach (AnimatorCondition condition in conditions)
            {
                switch (condition.kind)
                {
                    case AnimatorCondition.Kind.Bool:
                        if (GetBool(condition.parameter) != (condition.value != 0)) return false;
                        break;
                    case AnimatorCondition.Kind.Int:
                        if (GetInteger(condition.parameter) != condition.value) return false;
                        break;
                    default:
                        if (!m_Triggers.Contains(condition.parameter)) return false;
                        break;
                }
            }
            return true;
        }

        // Starts a state from its beginning and fires its events at time 0. False when an event
        // changed the state or disabled the animator.
        bool Enter(AnimationClip state)
        {
            m_State = state;
            m_Time = 0f;
            m_Ended = state.length <= 0f;
            m_Entries++;
            return Fire(float.NegativeInfinity, 0f);
        }

        // Moves the state's time on: a looping clip wraps and fires its events again, another one stops at its end.
        bool Advance(float delta)
        {
            float length = m_State.length;
            float time = m_Time + delta;
            while (m_State.isLooping && length > 0f && time > length)
            {
                if (!Fire(m_Time, length))
                {
                    return false;
                }
                m_Ended = true;
                time -= length;
                m_Time = 0f;
                if (!Fire(float.NegativeInfinity, 0f))
                {
                    return false;
                }
            }
            if (time >= length)
            {
                time = length;
                m_Ended = true;
            }
            float from = m_Time;
            m_Time = time;
            return Fire(from, time);
        }

        // Fires the events in (from, to]; stops when one of them changed the state or disabled the animator.
        bool Fire(float from, float to)
        {
            int entries = m_Entries;
            foreach (AnimationEvent evt in m_State.events)
            {
                if (evt.time > from && evt.time <= to)
                {
                    Send(evt);
                    if (entries != m_Entries)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // Passes the int or string parameter when the receiving method takes one, nothing when it takes none.
        void Send(AnimationEvent evt)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = Messages.Find(behaviour.GetType(), evt.functionName);
                if (method != null)
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0)
                    {
                        gameObject.SendMessage(evt.functionName);
                    }
                    else if (parameters[0].ParameterType == typeof(string))
                    {
                        gameObject.SendMessage(evt.functionName, evt.stringParameter);
                    }
                    else
                    {
                        gameObject.SendMessage(evt.functionName, evt.intParameter);
                    }
                    return;
                }
            }
            Debug.LogError("AnimationEvent '" + evt.functionName + "' on '" + name + "' has no receiver");
        }
    }
}
