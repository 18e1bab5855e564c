// Stand-in for the Unity engine's 2D physics (colliders, rigidbodies, Physics2D queries, collisions): nothing is simulated. Not the engine.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    /// <summary>A collider's shape in world space (scaled with its transform, not rotated); the host part raises its trigger and collision callbacks.</summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal abstract bool OverlapCircle(Vector2 center, float radius);
        internal abstract bool OverlapArea(Vector2 min, Vector2 max);
    }

    /// <summary>A box of the given size around the offset, scaled with its transform (not rotated).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        private Vector2 HalfSize { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2; } }

        internal override bool OverlapCircle(Vector2 center, float radius)
        {
            Vector2 c = Center, h = HalfSize;
            var closest = new Vector2(Mathf.Clamp(center.x, c.x - h.x, c.x + h.x), Mathf.Clamp(center.y, c.y - h.y, c.y + h.y));
            return Vector2.Distance(closest, center) <= radius;
        }

        internal override bool OverlapArea(Vector2 min, Vector2 max)
        {
            Vector2 c = Center, h = HalfSize;
            return c.x - h.x <= max.x && c.x + h.x >= min.x && c.y - h.y <= max.y && c.y + h.y >= min.y;
        }
    }

    /// <summary>A circle of the given radius around the offset, scaled with its transform's x.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        private float WorldRadius { get { return Mathf.Abs(radius * transform.lossyScale.x); } }

        internal override bool OverlapCircle(Vector2 center, float r) { return Vector2.Distance(Center, center) <= WorldRadius + r; }

        internal override bool OverlapArea(Vector2 min, Vector2 max)
        {
            var c = Center;
            var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            return Vector2.Distance(closest, c) <= WorldRadius;
        }
    }

    /// <summary>Keeps the velocity it is given; nothing moves it (the host part moves bodies where a test needs it).</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public Vector2 position { get { return transform.position; } }

        /// <summary>Moves its transform there at once, keeping z.</summary>
        public void MovePosition(Vector2 position) { transform.position = new Vector3(position.x, position.y, transform.position.z); }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += (mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime);
        }
    }

    /// <summary>What OnCollisionEnter2D receives: the other object of the contact.</summary>
    public class Collision2D
    {
        private readonly Collider2D _other;
        public Collision2D(Collider2D other) { _other = other; }
        public GameObject gameObject { get { return _other.gameObject; } }
    }

    /// <summary>A set of layers, as the scene sets it: the bits of the layers it holds.</summary>
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }

        private static readonly System.Collections.Generic.List<string> _names = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>The project's layers: Unity's built-in ones, then each other name asked for takes the next user layer (8 on).</summary>
        public static int NameToLayer(string layerName)
        {
            if (!_names.Contains(layerName)) _names.Add(layerName);
            return _names.IndexOf(layerName);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        private static Collider2D[] Live(int layerMask = ~0)
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();
        }

        /// <summary>
        /// The first live, enabled collider on the mask's layers (all but Ignore Raycast by default)
        /// that the ray meets from its origin on, within the distance; a ray with no direction only
        /// tests its origin. The ray is followed in steps of a hundredth of a unit.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            var colliders = Live(layerMask);
            float length = direction == Vector2.zero ? 0f : Mathf.Min(distance, 1000f);
            for (float step = 0f; step <= length; step += 0.01f)
            {
                var hit = colliders.FirstOrDefault(c => c.OverlapCircle(origin + direction.normalized * step, 0f));
                if (hit != null) return new RaycastHit2D { collider = hit };
            }
            return new RaycastHit2D();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return Live().Where(c => c.OverlapCircle(point, radius)).ToArray(); }

        /// <summary>The colliders touching the box with the given opposite corners.</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            var min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            var max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            return Live().Where(c => c.OverlapArea(min, max)).ToArray();
        }
    }
}
