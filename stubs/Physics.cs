// Stand-in for Unity's physics, not the engine: every collider is a sphere at its transform's position; a step
// moves the non-kinematic rigidbodies and sends the trigger messages; overlap and raycast queries by layer mask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        // Unity's built-in layers; each other name takes the next free user layer on its first use.
        private static readonly List<string> s_layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is given the next free layer here, whereas Unity's NameToLayer
            // returns -1 for a layer that is not defined.
            if (!s_layers.Contains(layerName)) s_layers.Add(layerName);
            return s_layers.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));
    }

    public static class Physics
    {
        internal static HashSet<(SphereCollider, SphereCollider)> s_pairs = new HashSet<(SphereCollider, SphereCollider)>();

        private static IEnumerable<SphereCollider> Colliders(int layerMask = -1) =>
            Engine.Active<SphereCollider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);

        internal static void Step(float deltaTime)
        {
            // Each non-kinematic body moves by its velocity alone; unlike Unity, no gravity, drag
            // or contact changes it.
            foreach (Rigidbody body in Engine.Active<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.linearVelocity * deltaTime;
            }
            List<SphereCollider> colliders = Colliders().ToList();
            var pairs = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    // A pair counts when either sphere is a trigger and the two overlap, with no
                    // Rigidbody needed; Unity sends trigger messages only when one of the two
                    // objects has a Rigidbody, and it also sends collision messages, which this
                    // stub never sends.
                    if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        pairs.Add((a, b));
                }
            }
            foreach (var (a, b) in pairs.Except(s_pairs).ToList()) Notify("OnTriggerEnter", a, b);
            foreach (var (a, b) in s_pairs.Except(pairs).Where(p => p.Item1 && p.Item2).ToList()) Notify("OnTriggerExit", a, b);
            s_pairs = pairs;
        }

        private static void Notify(string message, Collider a, Collider b)
        {
            Engine.Send(a.gameObject, message, b);
            Engine.Send(b.gameObject, message, a);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c => Vector3.Distance(position, c.transform.position) <= radius + c.radius).ToArray<Collider>();

        // The nearest sphere that the ray enters within maxDistance; one that holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (SphereCollider c in Colliders(layerMask))
            {
                Vector3 offset = origin - c.transform.position;
                float along = Vector3.Dot(offset, direction);
                float outside = offset.sqrMagnitude - c.radius * c.radius;
                float discriminant = along * along - outside;
                if (outside <= 0f || along > 0f || discriminant < 0f) continue;
                float distance = -along - MathF.Sqrt(discriminant);
                if (distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }
}
