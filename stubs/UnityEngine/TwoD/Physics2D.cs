// Stand-in for UnityEngine's 2D physics queries (engine, not rebuilt): box colliders, point and ray queries, no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        // The collider's world box (x, y); a plain collider is a point.
        internal virtual Rect WorldBox() { return Box(Vector2.zero); }

        // Box of a local size centred on offset, sized by lossyScale (rotation ignored).
        protected Rect Box(Vector2 size)
        {
            Vector3 s = transform.lossyScale;
            Vector2 world = new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y));
            return new Rect((Vector2)transform.TransformPoint(offset) - world / 2, world);
        }

        // Whether the world point lies in the box (disabled or inactive colliders hold none).
        public bool OverlapPoint(Vector2 point)
        {
            Rect b = WorldBox();
            return isActiveAndEnabled && point.x >= b.xMin && point.x <= b.xMax && point.y >= b.yMin && point.y <= b.yMax;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Rect WorldBox() { return Box(size); }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        // Enabled colliders of active objects the ray meets within distance, nearest first; a zero direction asks
        // which of them hold origin. The layer mask is not used (every object is on the default layer).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                float t = 0;
                if (!c.isActiveAndEnabled || (direction == Vector2.zero ? !c.OverlapPoint(origin) : !Enter(c.WorldBox(), origin, d, distance, out t)))
                    continue;
                RaycastHit2D hit = new RaycastHit2D();
                hit.collider = c;
                hit.distance = t;
                hit.point = origin + d * t;
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Where the ray from o along unit d enters box b within [0, max] (slab test on x and y).
        static bool Enter(Rect b, Vector2 o, Vector2 d, float max, out float t)
        {
            t = 0;
            for (int i = 0; i < 2; i++)
            {
                float lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(d[i]) < 1e-6f)
                {
                    if (o[i] < lo || o[i] > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                t = Mathf.Max(t, Mathf.Min(t1, t2));
                max = Mathf.Min(max, Mathf.Max(t1, t2));
                if (t > max)
                    return false;
            }
            return true;
        }
    }
}
