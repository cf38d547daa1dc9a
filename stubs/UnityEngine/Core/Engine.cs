// Stand-in for the engine's player loop: the host's handle on frames, lifecycle messages and destroys.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        /// Advances animators by (scaled, unscaled) delta once a frame, after coroutines.
        internal static event Action<float, float> animate;
        internal static int suspended;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }

        public static int frameCount { get; private set; }
        public static bool quitRequested { get; internal set; }

        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

        static void Broadcast(string message, object arg)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour && b.onEnabled && !b.destroyed) Messages.Call(b, message, arg);
        }

        public static void Step()
        {
            frameCount++;
            Time.Advance();
            while (pendingStart.Count > 0)
            {
                Behaviour[] starting = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in starting)
                    if (!b.destroyed && b.onEnabled && !b.started)
                    {
                        b.started = true;
                        Messages.Call(b, "Start");
                    }
            }
            Physics.Step();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Run("FixedUpdate");
                Time.inFixedStep = false;
            }
            Run("Update");
            foreach (AsyncOperation op in operations.ToArray()) op.Tick();
            operations.RemoveAll(op => op.isDone);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (Time.time < inv.at || !invokes.Remove(inv)) continue;
                if (inv.owner) Messages.Call(inv.owner, inv.method);
            }
            foreach (Coroutine c in coroutines.ToArray())
                if (!(c.wait is WaitForEndOfFrame) && Ready(c)) Advance(c);
            if (animate != null) animate(Time.deltaTime, Time.unscaledDeltaTime);
            Run("LateUpdate");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.wait is WaitForEndOfFrame && !c.done) Advance(c);
            coroutines.RemoveAll(c => c.done);
            // Pending destroys run here, after end-of-frame coroutines. The engine destroys before
            // rendering, so before those coroutines resume.
            while (pendingDestroy.Count > 0)
            {
                Object[] dead = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in dead) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        static void Run(string message)
        {
            Behaviour[] list = behaviours.ToArray();
            foreach (Behaviour b in list)
                if (b.started && b.onEnabled && !b.destroyed) Messages.Call(b, message);
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || c.yieldFrame >= frameCount) return false;
            if (c.wait is WaitForSeconds) return Time.time >= c.until;
            if (c.wait is Coroutine w) return w.done;
            if (c.wait is AsyncOperation op) return op.isDone;
            return true;
        }

        /// Runs a coroutine to its next yield; nested enumerators run at once, like the engine.
        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    // Whoever waits on this coroutine goes on at once, like the engine.
                    foreach (Coroutine w in coroutines.ToArray())
                        if (w.wait == c && !w.done) Advance(w);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator e2) { c.stack.Push(e2); continue; }
                c.wait = y;
                c.yieldFrame = frameCount;
                if (y is WaitForSeconds s) c.until = Time.time + s.seconds;
                return;
            }
        }

        /// Brings every behaviour under `root` in line with its activation: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject root)
        {
            if (suspended > 0 || root.destroyed) return;
            foreach (Component c in root.comps.ToArray())
                if (c is Behaviour b) RefreshBehaviour(b);
            foreach (Transform child in root.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (suspended > 0 || b.destroyed) return;
            bool active = b.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
                if (b.destroyed) return;
                active = b.go.activeInHierarchy;
            }
            bool want = active && b.enabled;
            if (want && !b.onEnabled)
            {
                b.onEnabled = true;
                if (!b.started) pendingStart.Add(b);
                Messages.Call(b, "OnEnable");
            }
            else if (!want && b.onEnabled)
            {
                b.onEnabled = false;
                Messages.Call(b, "OnDisable");
            }
            if (!active)
                foreach (Coroutine c in coroutines)
                    if ((object)c.owner == b) c.done = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.comps.ToArray())
                    if (!(c is Transform)) DestroyNow(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            if (o is Behaviour b)
            {
                if (b.onEnabled) { b.onEnabled = false; Messages.Call(b, "OnDisable"); }
                if (b.awoken) Messages.Call(b, "OnDestroy");
                foreach (Coroutine c in coroutines)
                    if ((object)c.owner == b) c.done = true;
                invokes.RemoveAll(i => (object)i.owner == b);
            }
            if (o is Component comp && !(o is Transform)) comp.go.comps.Remove(comp);
            o.destroyed = true;
        }
    }
}
