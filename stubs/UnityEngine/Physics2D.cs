// Stand-in for the Unity engine (not Unity itself): 2D physics reduced to what the game rests on,
// box colliders, raycasts against solid boxes and trigger-enter messages for rigidbodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(offset, scale);
                // An axis-aligned box of size times scale; rotation is ignored, unlike Unity,
                // whose bounds enclose the rotated box.
                return new Bounds(center, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> Overlaps = new HashSet<Tuple<Collider2D, Collider2D>>();

        static IEnumerable<Collider2D> Live() { return Engine.LiveComponents().OfType<Collider2D>().Where(c => c.isActiveAndEnabled); }

        /// <summary>The nearest enabled, solid box on the mask's layers; a ray that starts inside one hits it at 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Live())
            {
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float enter = 0f, exit = distance;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref enter, ref exit)) continue;
                if (enter < best.distance) best = new RaycastHit2D { collider = c, distance = enter, point = origin + dir * enter };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(dir) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>Sends OnTriggerEnter2D to a rigidbody's object when its collider starts to overlap a trigger.</summary>
        internal static void Simulate()
        {
            List<Collider2D> live = Live().ToList();
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            foreach (Collider2D body in live.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (Collider2D trigger in live.Where(c => c.isTrigger && c.gameObject != body.gameObject))
                {
                    Bounds a = body.bounds, b = trigger.bounds;
                    if (a.min.x >= b.max.x || b.min.x >= a.max.x || a.min.y >= b.max.y || b.min.y >= a.max.y) continue;
                    Tuple<Collider2D, Collider2D> pair = Tuple.Create(body, trigger);
                    now.Add(pair);
                    // Only the body's object gets OnTriggerEnter2D, unlike Unity, which also sends
                    // it to the trigger's object, and sends Stay and Exit messages as well.
                    if (!Overlaps.Contains(pair) && body.isActiveAndEnabled && trigger.isActiveAndEnabled)
                        body.gameObject.SendMessage("OnTriggerEnter2D", trigger, SendMessageOptions.DontRequireReceiver);
                }
            }
            Overlaps.Clear();
            Overlaps.UnionWith(now);
        }
    }
}
