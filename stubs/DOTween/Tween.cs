// Stand-in for the DOTween tween engine (DG.Tweening): tweens, sequences and their settings, only the members the game
// calls. A hidden runner object advances every playing tween once a frame, in scaled or (SetUpdate(true)) unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of DOTween's many eases exist in this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenRunner.Play(new Sequence());
        }
    }

    public abstract class Tween
    {
        internal bool independentUpdate, speedBased, relative, started;
        internal float delay, duration, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        /// <summary>
        /// Advances by dt: the time left over once it has completed, -1 while it is still playing, or NaN when its
        /// target is gone (it then stops without calling back).
        /// </summary>
        internal float Advance(float dt)
        {
            if (!started)
            {
                delay -= dt;
                if (delay > 0)
                {
                    return -1;
                }
                dt = -delay;
                started = true;
                if (!Startup())
                {
                    return float.NaN;
                }
            }
            float left = Play(dt);
            if (left >= 0 && onComplete != null)
            {
                onComplete();
            }
            return left;
        }

        /// <summary>Reads the start values once the delay is over; false when the target is gone.</summary>
        internal virtual bool Startup()
        {
            return true;
        }

        internal virtual float Play(float dt)
        {
            elapsed += dt;
            return elapsed >= duration ? elapsed - duration : -1;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly UnityEngine.Object _target;
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private Vector3 _start, _end;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _end = end;
            this.duration = duration;
        }

        internal override bool Startup()
        {
            if (_target == null)
            {
                return false;
            }
            _start = _getter();
            if (relative)
            {
                _end = new Vector3(_start.x + _end.x, _start.y + _end.y, _start.z + _end.z);
            }
            if (speedBased)
            {
                float dx = _end.x - _start.x, dy = _end.y - _start.y, dz = _end.z - _start.z;
                duration = duration > 0 ? (float)Math.Sqrt(dx * dx + dy * dy + dz * dz) / duration : 0;
            }
            return true;
        }

        internal override float Play(float dt)
        {
            if (_target == null)
            {
                return float.NaN;
            }
            elapsed += dt;
            while (loops < 0 || loopsDone < loops)
            {
                if (elapsed < duration)
                {
                    Apply(elapsed / duration);
                    return -1;
                }
                Apply(1);
                loopsDone++;
                elapsed -= duration;
                if (duration <= 0 && loops < 0)
                {
                    return -1;
                }
            }
            return elapsed;
        }

        private void Apply(float p)
        {
            // A yoyo plays every other loop backwards.
            if (loopType == LoopType.Yoyo && loopsDone % 2 == 1)
            {
                p = 1 - p;
            }
            switch (ease)
            {
                case Ease.Linear:
                    break;
                case Ease.OutExpo:
                    p = p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
                    break;
                default:
                    p = -p * (p - 2);
                    break;
            }
            _setter(new Vector3(_start.x + (_end.x - _start.x) * p, _start.y + (_end.y - _start.y) * p,
                                _start.z + (_end.z - _start.z) * p));
        }
    }

    /// <summary>Plays its children one after another in its own time; their own update settings are not used.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _children = new List<Tween>();
        private int _index;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            TweenRunner.Remove(t);
            _children.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Append(new Interval { onComplete = callback });
        }

        public Sequence AppendInterval(float interval)
        {
            return Append(new Interval { duration = interval });
        }

        /// <summary>
        /// Loops set on a Sequence are ignored in this stub, unlike DOTween, which repeats a whole
        /// sequence as SetLoops asks.
        /// </summary>
        internal override float Play(float dt)
        {
            while (_index < _children.Count)
            {
                dt = _children[_index].Advance(dt);
                if (!(dt >= 0))
                {
                    return dt;
                }
                _index++;
            }
            return dt;
        }

        private sealed class Interval : Tween
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>The hidden object that advances the playing tweens each frame.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _runner;
        private static readonly List<Tween> _playing = new List<Tween>();

        internal static T Play<T>(T t) where T : Tween
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                _runner = go.AddComponent<TweenRunner>();
                DontDestroyOnLoad(go);
            }
            _playing.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            _playing.Remove(t);
        }

        private void Update()
        {
            foreach (Tween t in _playing.ToArray())
            {
                if (_playing.Contains(t))
                {
                    float left = t.Advance(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                    if (!(left < 0))
                    {
                        _playing.Remove(t);
                    }
                }
            }
        }
    }
}
