// Stand-in for Unity's physics (colliders as axis-aligned boxes, Rigidbody, CharacterController,
// trigger and collision messages, Raycast): a plain re-implementation, not Unity's physics engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Center => transform.position;
        internal virtual Vector3 Extents => Vector3.zero;
        internal Vector3 Min => Center - Extents;
        internal Vector3 Max => Center + Extents;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Center => transform.position + Vector3.Scale(center, transform.lossyScale);
        /// <summary>
        /// Extents ignore the transform's rotation, so a turned box keeps its unrotated size on
        /// each axis. Unity's rotated BoxCollider collides as an oriented box.
        /// </summary>
        internal override Vector3 Extents => Physics.Abs(Vector3.Scale(size, transform.lossyScale)) / 2f;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 Center => transform.position + Vector3.Scale(center, transform.lossyScale);
        /// <summary>
        /// The controller is an axis-aligned box of radius by half height by radius, unlike Unity's
        /// CharacterController, which is a capsule.
        /// </summary>
        internal override Vector3 Extents => Physics.Abs(Vector3.Scale(new Vector3(radius, height / 2f, radius), transform.lossyScale));

        // Moves that way; moving down onto a collider stops on its top and reports the hit.
        public void Move(Vector3 motion)
        {
            // The whole motion is applied at once, and only a downward move is resolved, by
            // landing. Unity's Move also stops at colliders sideways and upward and returns
            // CollisionFlags, while this returns nothing.
            transform.position += motion;
            var hit = motion.y < 0f ? Physics.Land(this, -motion.y) : null;
            if (hit != null)
            {
                Host.SendAll(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = hit });
            }
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public Vector3 velocity;

        public void AddForce(Vector3 force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance <= explosionRadius)
            {
                AddForce((distance > 0f ? away / distance : Vector3.up) * explosionForce * (1f - distance / explosionRadius));
            }
        }

        internal void Integrate()
        {
            float dt = Time.fixedDeltaTime;
            if (useGravity)
            {
                velocity += Physics.gravity * dt;
            }
            // Apart from landing on a top, nothing stops the body. Unity's solver also keeps
            // bodies from moving sideways or upward into colliders.
            transform.position += velocity * dt;
            var own = GetComponent<Collider>();
            if (velocity.y < 0f && own != null && Physics.Land(own, -velocity.y * dt) != null)
            {
                velocity.y = 0f;
            }
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }

        static float Axis(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }

        static List<Collider> Live()
        {
            return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
        }

        // The nearest object up the hierarchy with a Rigidbody or CharacterController.
        static GameObject Body(Collider c)
        {
            for (var t = c.transform; !(t is null); t = t.parent)
            {
                if (t.GetComponent<Rigidbody>() != null || t.GetComponent<CharacterController>() != null)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        static bool Alive(Collider c)
        {
            return c && c.enabled && c.gameObject.activeInHierarchy;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        // After a fall of `fall`, puts the collider on the highest top it passed through.
        internal static Collider Land(Collider self, float fall)
        {
            Vector3 min = self.Min, max = self.Max;
            Collider hit = null;
            float top = float.MinValue;
            foreach (var c in Live().Where(c => !c.isTrigger && Body(c) != Body(self)))
            {
                Vector3 cmin = c.Min, cmax = c.Max;
                if (min.x < cmax.x && max.x > cmin.x && min.z < cmax.z && max.z > cmin.z && min.y < cmax.y && min.y + fall >= cmax.y - 1e-4f && cmax.y > top)
                {
                    hit = c;
                    top = cmax.y;
                }
            }
            if (hit != null)
            {
                self.transform.position += Vector3.up * (top - min.y);
            }
            return hit;
        }

        internal static void Step()
        {
            foreach (var body in Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().Where(r => !r.isKinematic).ToList())
            {
                body.Integrate();
            }
            var cols = Live();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    GameObject ba = Body(a), bb = Body(b);
                    if (a.gameObject != b.gameObject && (ba != null || bb != null) && ba != bb && Overlap(a, b))
                    {
                        now[(a, b)] = a.isTrigger || b.isTrigger;
                    }
                }
            }
            foreach (var pair in now)
            {
                bool entered = !contacts.ContainsKey(pair.Key);
                if (pair.Value || entered)
                {
                    // Solid contacts get OnCollisionEnter once and never OnCollisionStay, unlike
                    // Unity, which sends OnCollisionStay on each physics step while the contact
                    // lasts.
                    Message(pair.Key, pair.Value ? (entered ? "OnTriggerEnter" : "OnTriggerStay") : "OnCollisionEnter", pair.Value);
                }
            }
            foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key) && Alive(p.Key.Item1) && Alive(p.Key.Item2)))
            {
                Message(pair.Key, pair.Value ? "OnTriggerExit" : "OnCollisionExit", pair.Value);
            }
            contacts = now;
        }

        // The message goes to both sides: the collider's object and its body's object.
        static void Message((Collider a, Collider b) pair, string method, bool trigger)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                object arg = trigger ? other : new Collision { collider = other };
                foreach (var g in new[] { self.gameObject, Body(self) }.Where(g => g != null).Distinct())
                {
                    Host.SendAll(g, method, arg);
                }
            }
        }

        /// <summary>
        /// The default mask of -1 also hits the Ignore Raycast layer, unlike Unity, whose default
        /// Physics.DefaultRaycastLayers leaves that layer out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Hits the nearest collider on a masked layer; colliders that contain the origin are skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            Vector3 dir = direction.normalized;
            hitInfo = default;
            foreach (var c in Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(c.Min, i), hi = Axis(c.Max, i);
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        if (o < lo || o > hi)
                        {
                            exit = float.NegativeInfinity;
                        }
                        continue;
                    }
                    float t0 = (lo - o) / d, t1 = (hi - o) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t0, t1));
                    exit = Mathf.Min(exit, Mathf.Max(t0, t1));
                }
                if (enter >= -1e-4f && enter <= exit && enter <= maxDistance && (hitInfo.collider is null || enter < hitInfo.distance))
                {
                    float distance = Mathf.Max(enter, 0f);
                    hitInfo = new RaycastHit { point = origin + dir * distance, distance = distance, collider = c };
                }
            }
            return !(hitInfo.collider is null);
        }
    }
}
