// Stand-in for the Unity engine's 2D physics queries: axis-aligned box colliders, raycasts and
// trigger-enter messages. A plain replacement, no physics engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract Rect Bounds();
    }

    /// <summary>An axis-aligned box: centre = position, size x lossyScale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Rect Bounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 pos = transform.position;
            // Only size and the absolute lossyScale set the box, which is always centred on the
            // transform position; Unity's BoxCollider2D also shifts it by its offset, which this
            // stub has no field for.
            float w = size.x * Mathf.Abs(scale.x);
            float h = size.y * Mathf.Abs(scale.y);
            return new Rect(pos.x - w / 2f, pos.y - h / 2f, w, h);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 normal;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return !ReferenceEquals(hit.collider, null);
        }
    }

    public static class Physics2D
    {
        private const int IgnoreRaycastLayer = 2;
        private const int DefaultMask = ~(1 << IgnoreRaycastLayer);
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The project's setting: whether a ray that starts inside a box hits it.</summary>
        public static bool queriesStartInColliders = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultMask);
        }

        /// <summary>The nearest hit within distance, or a hit with no collider.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return Cast(origin, direction, float.PositiveInfinity, DefaultMask).ToArray();
        }

        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Engine.colliders)
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                RaycastHit2D hit;
                if (Intersect(c, origin, dir, distance, out hit))
                {
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool Intersect(Collider2D c, Vector2 o, Vector2 d, float maxDistance, out RaycastHit2D hit)
        {
            Rect r = c.Bounds();
            hit = new RaycastHit2D { collider = c };
            if (o.x > r.xMin && o.x < r.xMax && o.y > r.yMin && o.y < r.yMax)
            {
                if (!queriesStartInColliders)
                {
                    return false;
                }
                // A ray that starts inside a box hits it at once, facing back along the ray.
                hit.normal = d * -1f;
                return true;
            }
            float tMin = 0f;
            float tMax = maxDistance;
            Vector2 normal = Vector2.zero;
            if (!Slab(o.x, d.x, r.xMin, r.xMax, ref tMin, ref tMax, out bool xEnters))
            {
                return false;
            }
            if (xEnters)
            {
                normal = new Vector2(-Mathf.Sign(d.x), 0f);
            }
            if (!Slab(o.y, d.y, r.yMin, r.yMax, ref tMin, ref tMax, out bool yEnters))
            {
                return false;
            }
            if (yEnters)
            {
                normal = new Vector2(0f, -Mathf.Sign(d.y));
            }
            if (normal == Vector2.zero)
            {
                return false;
            }
            hit.distance = tMin;
            hit.normal = normal;
            return true;
        }

        /// <summary>Narrows [tMin, tMax] to one axis' slab; enters tells whether that axis set tMin.</summary>
        private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax, out bool enters)
        {
            enters = false;
            if (d == 0f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            if (t1 > t2)
            {
                float t = t1;
                t1 = t2;
                t2 = t;
            }
            if (t1 >= tMin)
            {
                tMin = t1;
                enters = true;
            }
            tMax = System.Math.Min(tMax, t2);
            return tMin <= tMax;
        }

        /// <summary>Sends OnTriggerEnter2D for every trigger that newly overlaps another collider.</summary>
        internal static void SendTriggers()
        {
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            Collider2D[] all = Engine.colliders.ToArray();
            foreach (Collider2D trigger in all)
            {
                // Any two overlapping live colliders count here, with no Rigidbody2D and no layer
                // check; Unity sends trigger messages only when at least one of the pair has a
                // Rigidbody2D, and skips layer pairs its collision matrix turns off.
                if (!trigger.isTrigger || !trigger.isActiveAndEnabled)
                {
                    continue;
                }
                Rect a = trigger.Bounds();
                foreach (Collider2D other in all)
                {
                    if (ReferenceEquals(other, trigger) || !other.isActiveAndEnabled || now.Contains((other, trigger)))
                    {
                        continue;
                    }
                    Rect b = other.Bounds();
                    if (a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax)
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            // Only entering pairs get a message; Unity also sends OnTriggerStay2D while a pair
            // overlaps and OnTriggerExit2D when it parts, which this stub never sends.
            foreach ((Collider2D trigger, Collider2D other) in now)
            {
                if (!touching.Contains((trigger, other)) && !touching.Contains((other, trigger)))
                {
                    Engine.SendToObject(trigger.gameObject, "OnTriggerEnter2D", other);
                    Engine.SendToObject(other.gameObject, "OnTriggerEnter2D", trigger);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static void Reset()
        {
            touching.Clear();
            queriesStartInColliders = true;
        }
    }
}
