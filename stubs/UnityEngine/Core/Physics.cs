// Stand-in for the engine's trigger physics: box colliders without rotation, enter/exit messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // Rotation is ignored: the box is sized from scale alone, whereas Unity's bounds
                // enclose the rotated box.
                Vector3 s = transform.lossyScale;
                Vector3 world = Vector3.Scale(s, size);
                return new Bounds(transform.position + Vector3.Scale(s, center), new Vector3(Math.Abs(world.x), Math.Abs(world.y), Math.Abs(world.z)));
            }
        }
    }

    static class Physics
    {
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        /// Each frame: OnTriggerEnter for pairs that began to overlap, OnTriggerExit for pairs that stopped.
        internal static void Step()
        {
            var live = new List<Collider>();
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.comps)
                        if (c is Collider col && col.enabled) live.Add(col);
            var now = new HashSet<(Collider, Collider)>();
            var bounds = live.ConvertAll(c => c.bounds);
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && bounds[i].Overlaps(bounds[j]))
                        now.Add((live[i], live[j]));
            foreach (var pair in new List<(Collider, Collider)>(s_Touching))
                if (!now.Contains(pair))
                {
                    s_Touching.Remove(pair);
                    Send(pair.Item1, pair.Item2, "OnTriggerExit");
                    Send(pair.Item2, pair.Item1, "OnTriggerExit");
                }
            foreach (var pair in now)
                if (s_Touching.Add(pair))
                {
                    Send(pair.Item1, pair.Item2, "OnTriggerEnter");
                    Send(pair.Item2, pair.Item1, "OnTriggerEnter");
                }
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (!self || !other && message == "OnTriggerEnter") return;
            foreach (Component c in self.gameObject.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Messages.Call(mb, message, other);
        }
    }
}
