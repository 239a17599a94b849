// Stand-in for UnityEngine's 2D physics queries (engine, not rebuilt): box colliders and point queries (the game casts with a zero direction), no simulation.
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

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        // A point query (the game asks with a zero direction only): enabled colliders of active objects that hold
        // origin. The layer mask is not used (every object is on the default layer).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            // Direction and distance are ignored in this stub, unlike Unity, which casts along
            // direction up to distance; only colliders holding origin are hit.
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled || !c.OverlapPoint(origin))
                    continue;
                RaycastHit2D hit = new RaycastHit2D();
                hit.collider = c;
                hits.Add(hit);
            }
            return hits.ToArray();
        }
    }
}
