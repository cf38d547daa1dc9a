// Stand-in for the engine's audio and particles: state only, with plays printed as [music]/[sound].
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        /// A new clip stops what was playing, like the engine.
        public AudioClip clip { get { return m_Clip; } set { if (value != m_Clip) Stop(); m_Clip = value; } }
        public bool loop;
        public bool ignoreListenerPause;
        [NonSerialized] bool m_Playing, m_Paused;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        bool Heard { get { return !AudioListener.pause || ignoreListenerPause; } }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            if (Heard && clip != null) Console.WriteLine("[music] " + clip.name);
        }
        public void Stop() { m_Playing = m_Paused = false; }
        public void Pause() { m_Paused = m_Playing; }
        public void UnPause() { m_Paused = false; }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (Heard && oneShot != null) Console.WriteLine("[sound] " + oneShot.name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public bool playOnAwake = true;
        public bool enableEmission = true;
        [NonSerialized] bool m_Playing, m_Awake;

        bool Playing
        {
            get
            {
                // The engine starts a playOnAwake system when it first becomes active.
                if (!m_Awake && gameObject.activeInHierarchy) { m_Awake = true; m_Playing |= playOnAwake; }
                return m_Playing;
            }
        }
        public bool isPlaying { get { return Playing; } }
        public bool isStopped { get { return !Playing; } }
        public void Play() { m_Awake = true; m_Playing = true; }
        public void Stop() { m_Awake = true; m_Playing = false; }
        /// <summary>
        /// Clear and Simulate do nothing, unlike Unity, which removes particles and advances the
        /// system t seconds.
        /// </summary>
        public void Clear() { }
        public void Simulate(float t) { }
        /// <summary>
        /// Ignores withChildren; Unity also counts a stopped system alive while its particles
        /// remain.
        /// </summary>
        public bool IsAlive(bool withChildren) { return Playing; }
    }
}
