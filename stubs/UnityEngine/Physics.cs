// Stand-in for the Unity engine: physics with sphere colliders only.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// A sphere centred on its object.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest collider on a layer in the mask that the segment enters, passing over
        /// colliders that hold the start point.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            Vector3 d = end - start;
            foreach (SphereCollider collider in Engine.Active<SphereCollider>().Where(c => InMask(c, layerMask)))
            {
                Vector3 m = start - collider.transform.position;
                float a = Vector3.Dot(d, d), b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - collider.radius * collider.radius;
                if (c <= 0 || b * b - a * c < 0) continue;
                float t = (-b - (float)Math.Sqrt(b * b - a * c)) / a;
                if (t >= 0 && t <= 1 && t < nearest)
                {
                    nearest = t;
                    hitInfo.transform = collider.transform;
                }
            }
            return hitInfo.transform != null;
        }

        /// <summary>
        /// The colliders on a layer in the mask that touch the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Engine.Active<SphereCollider>().Where(c => InMask(c, layerMask)
                && Vector3.Distance(position, c.transform.position) <= radius + c.radius).ToArray<Collider>();

        static bool InMask(Collider collider, int layerMask) => (layerMask & (1 << collider.gameObject.layer)) != 0;
    }
}
