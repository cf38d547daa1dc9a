// Stand-in for the engine's animation assets: AnimationClip, AnimationEvent and a RuntimeAnimatorController
// whose states and transitions the host builds in code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        AnimationEvent[] m_Events = new AnimationEvent[0];

        /// <summary>
        /// Unity's AnimationClip has only a parameterless constructor, and its length and isLooping
        /// are read-only, taken from the clip's curves and settings; here all three are set
        /// directly.
        /// </summary>
        public AnimationClip(string name, float length, bool loop = false)
        {
            this.name = name;
            this.length = length;
            isLooping = loop;
        }

        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }

        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])m_Events.Clone(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            List<AnimationEvent> list = new List<AnimationEvent>(m_Events);
            list.Add(evt);
            m_Events = list.ToArray();
        }
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    public struct AnimatorCondition
    {
        internal enum Kind { Bool, Int, Trigger }

        internal Kind kind;
        internal string parameter;
        internal int value;

        public static AnimatorCondition Bool(string p, bool v) { return new AnimatorCondition { kind = Kind.Bool, parameter = p, value = v ? 1 : 0 }; }
        public static AnimatorCondition Int(string p, int v) { return new AnimatorCondition { kind = Kind.Int, parameter = p, value = v }; }
        public static AnimatorCondition Trigger(string p) { return new AnimatorCondition { kind = Kind.Trigger, parameter = p }; }
    }

    /// <summary>
    /// Unity's RuntimeAnimatorController cannot be built in code, so its states and transitions
    /// here exist only in this stub.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal class Transition
        {
            internal string from;
            internal string to;
            internal bool atEnd;
            internal AnimatorCondition[] when;
        }

        readonly List<AnimationClip> m_States = new List<AnimationClip>();
        internal readonly List<Transition> transitions = new List<Transition>();

        public AnimationClip[] animationClips
        {
            get { return m_States.ToArray(); }
        }

        internal AnimationClip defaultState
        {
            get { return m_States.Count > 0 ? m_States[0] : null; }
        }

        // The state is named after its clip; the first state added is the default one.
        public void AddState(AnimationClip clip)
        {
            m_States.Add(clip);
        }

        // from "*" is any state. atEnd: only once from's clip has played to its end. All conditions must hold.
        public void AddTransition(string from, string to, bool atEnd, params AnimatorCondition[] when)
        {
            transitions.Add(new Transition { from = from, to = to, atEnd = atEnd, when = when });
        }

        internal AnimationClip GetState(string name)
        {
            return m_States.Find(clip => clip.name == name);
        }
    }
}
