// Stand-in for Unity's physics (Collider, BoxCollider, CapsuleCollider, Rigidbody, Collision, ContactPoint,
// Physics.Raycast): plain holders. Physics does not simulate: the host delivers collisions and triggers as
// messages (OnCollisionEnter(Collision), OnTriggerEnter(Collider), ...) and says what a ray hits (Host.rayHit).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on the collider's object or its nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider { }

    public class CapsuleCollider : Collider { }

    /// <summary>Keeps its velocities; AddForce adds the force to velocity at once, MoveRotation sets the rotation.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force) { velocity = velocity + force; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    /// <summary>
    /// A collision as the host delivers it: the host sets the other collider, the contacts and the relative
    /// velocity; gameObject and transform are the other collider's.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        internal static Collider rayHit;

        static Physics() { Host.onReset += () => rayHit = null; }

        /// <summary>
        /// True when the host has set Host.rayHit to a collider that is enabled on an active object: the hit is
        /// that collider, at the point where the ray reaches the collider's position along its direction (its
        /// distance from the origin), with the normal facing back along the ray. Distance and layers are not
        /// checked: the host says what the ray hits.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Collider c = rayHit;
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
            float d = Vector3.Dot(c.transform.position - ray.origin, ray.direction);
            hitInfo.collider = c;
            hitInfo.point = ray.origin + ray.direction * d;
            hitInfo.normal = -ray.direction;
            hitInfo.distance = d;
            return true;
        }
    }

    public static partial class Host
    {
        /// <summary>The collider every ray hits until changed (null: rays hit nothing). Cleared by Reset.</summary>
        public static Collider rayHit { get { return Physics.rayHit; } set { Physics.rayHit = value; } }
    }
}
