// Stand-in for the Unity engine's 2D physics (colliders, rigidbodies, Physics2D.Raycast): nothing is simulated. Not the engine.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A collider's shape in world space; the host part raises its trigger callbacks (OnTriggerEnter2D).</summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal abstract bool OverlapPoint(Vector2 point);
    }

    /// <summary>A box of the given size around the offset, scaled with its transform (not rotated).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool OverlapPoint(Vector2 point)
        {
            var center = transform.TransformPoint(offset);
            var scale = transform.lossyScale;
            return Mathf.Abs(point.x - center.x) <= Mathf.Abs(size.x * scale.x) / 2 && Mathf.Abs(point.y - center.y) <= Mathf.Abs(size.y * scale.y) / 2;
        }
    }

    /// <summary>A circle of the given radius around the offset, scaled with its transform's x.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool OverlapPoint(Vector2 point)
        {
            Vector2 center = transform.TransformPoint(offset);
            return Vector2.Distance(point, center) <= Mathf.Abs(radius * transform.lossyScale.x);
        }
    }

    /// <summary>Keeps the velocity it is given; nothing moves it.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// A ray with no direction hits the first live, enabled collider under its origin on the
        /// mask's layers (all but Ignore Raycast by default); a ray along a direction is not used by the game.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            if (direction != Vector2.zero) throw new NotImplementedException("Physics2D.Raycast along a direction");
            var hit = Engine.LiveObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>()).FirstOrDefault(c => c.enabled && c.OverlapPoint(origin));
            return new RaycastHit2D { collider = hit };
        }
    }
}
