// Stand-in for the Unity engine's 2D physics: Rigidbody2D integrated at each fixed step (no
// collisions), PolygonCollider2D, Physics2D.Raycast and LayerMask.
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType;
        Vector2 force;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += f;
            else
                force += f;
        }

        // A body that comes back into the world starts at rest.
        internal override void Enabled() => velocity = Vector2.zero;

        internal void Step(float dt)
        {
            // Kinematic bodies keep still here even with a velocity, unlike Unity, where a
            // kinematic body still moves by its velocity but ignores forces and gravity.
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (force + new Vector2(0, -9.81f * gravityScale)) * dt;
                transform.position += (Vector3)(velocity * dt);
            }
            force = Vector2.zero;
        }
    }

    public class Collider2D : Component { }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        // The nearest hit on active colliders of the mask; an origin inside a collider hits there
        // at distance 0 (Unity's queriesStartInColliders).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction * (1 / direction.magnitude);
            var hit = new RaycastHit2D { distance = distance };
            foreach (var c in Host.Live<PolygonCollider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var poly = c.points.Select(p => (Vector2)c.transform.TransformPoint(p)).ToArray();
                bool inside = false;
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    Vector2 a = poly[i], b = poly[j];
                    if ((a.y > origin.y) != (b.y > origin.y) && origin.x < a.x + (origin.y - a.y) / (b.y - a.y) * (b.x - a.x))
                        inside = !inside;
                    var e = b - a;
                    float denom = Cross(dir, e), t = Cross(a - origin, e) / denom, u = Cross(a - origin, dir) / denom;
                    if (denom != 0 && t >= 0 && u >= 0 && u <= 1 && t <= hit.distance)
                        hit = new RaycastHit2D { collider = c, point = origin + dir * t, distance = t };
                }
                if (inside)
                    return new RaycastHit2D { collider = c, point = origin };
            }
            return hit;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
    }

    public struct LayerMask
    {
        public int value;
        // The project's layer settings: user layer 8 is the track's "Ground".
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground" };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(layers, layerName);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
