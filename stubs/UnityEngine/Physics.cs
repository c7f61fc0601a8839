// Stand-in for Unity's physics (Unity 4 API), kept plain: collider bounds are axis-aligned boxes, raycasts hit the
// nearest enabled collider (a box collider turned with its transform), rigidbodies move by their velocity (and
// gravity), and overlapping boxes send the trigger and collision messages. The only collision response keeps a
// moving body out of static and kinematic solids.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The rigidbody on this object or the nearest parent, as Unity attaches colliders.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        public virtual Bounds bounds
        {
            // The base collider gives an empty box at the object's position, whereas Unity gives
            // the world bounds of the collider's actual shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal bool Live
        {
            get { return !destroyed && m_Enabled && gameObject.wasActive; }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float hitDistance;
            Vector3 normal;
            if (!Live || !Hit(ray, out hitDistance, out normal) || hitDistance > distance) return false;
            hitInfo = new RaycastHit { collider = this, distance = hitDistance, point = ray.GetPoint(hitDistance), normal = normal };
            return true;
        }

        internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            normal = Vector3.zero;
            if (!b.IntersectRay(ray, out distance)) return false;
            normal = Physics.FaceNormal(b, ray.GetPoint(distance));
            return true;
        }

        internal virtual bool Holds(Vector3 point)
        {
            return bounds.Contains(point);
        }

        internal virtual Vector3[] Corners()
        {
            return Physics.Corners(bounds, null);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal Bounds LocalBox
        {
            get { return new Bounds(m_Center, m_Size); }
        }

        // The ray in the box's own frame, where the box is plain; the distance and face normal back in the world.
        internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Ray local = new Ray(origin, transform.InverseTransformPoint(ray.origin + ray.direction) - origin);
            if (!LocalBox.IntersectRay(local, out distance)) return false;
            Vector3 point = local.GetPoint(distance);
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(point));
            normal = transform.TransformDirection(Physics.FaceNormal(LocalBox, point)).normalized;
            return true;
        }

        internal override bool Holds(Vector3 point)
        {
            return LocalBox.Contains(transform.InverseTransformPoint(point));
        }

        internal override Vector3[] Corners()
        {
            return Physics.Corners(LocalBox, transform);
        }

        // The world box that holds the rotated and scaled box.
        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
                foreach (Vector3 corner in Corners()) b.Encapsulate(corner);
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] Vector3 m_Velocity = Vector3.zero;
        [SerializeField] Vector3 m_AngularVelocity = Vector3.zero;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] float m_Mass = 1f;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            // Every mode changes the velocity at once here, whereas Unity gathers forces and
            // applies them during the next physics step, so a velocity read right after the call
            // does not yet show them there.
            switch (mode)
            {
                case ForceMode.Force: m_Velocity += force * (Time.fixedDeltaTime / m_Mass); break;
                case ForceMode.Acceleration: m_Velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        public void AddTorque(Vector3 torque)
        {
            // Torque is scaled by mass here, whereas Unity scales it by the body's inertia tensor.
            if (!m_IsKinematic) m_AngularVelocity += torque * (Time.fixedDeltaTime / m_Mass);
        }

        internal void Integrate(float dt)
        {
            if (m_IsKinematic) return;
            if (m_UseGravity) m_Velocity += Physics.gravity * dt;
            transform.position += m_Velocity * dt;
            // Angular velocity never fades here, whereas Unity's default angular drag of 0.05
            // slows it every step.
            if (m_AngularVelocity != Vector3.zero)
            {
                Vector3 turn = m_AngularVelocity * (dt * Mathf.Rad2Deg);
                transform.rotation = Quaternion.Euler(turn.x, turn.y, turn.z) * transform.rotation;
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }

        public GameObject gameObject
        {
            get { return collider == null ? null : collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// This is the layer number itself, whereas Unity's Physics.IgnoreRaycastLayer is that
        /// layer's bit mask, which is 4.
        /// </summary>
        public const int IgnoreRaycastLayer = 2;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<long> triggerPairs = new HashSet<long>();
        static readonly HashSet<long> collisionPairs = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairColliders = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, Mathf.Infinity);
        }

        // Triggers and the "Ignore Raycast" layer are not hit, nor is a box that holds the ray's origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            if (direction == Vector3.zero) return false;
            Ray ray = new Ray(origin, direction);
            float bestDistance = distance;
            foreach (Collider c in Colliders())
            {
                // With its default physics settings, Unity's raycasts hit trigger colliders too,
                // whereas this loop always skips them.
                if (c.isTrigger || c.gameObject.layer == IgnoreRaycastLayer || c.Holds(origin)) continue;
                RaycastHit hit;
                if (c.Raycast(ray, out hit, bestDistance))
                {
                    hitInfo = hit;
                    bestDistance = hit.distance;
                }
            }
            return hitInfo.collider != null;
        }

        internal static Vector3 FaceNormal(Bounds b, Vector3 point)
        {
            Vector3 local = point - b.center;
            Vector3 ext = b.extents;
            float[] depth =
            {
                ext.x - Mathf.Abs(local.x),
                ext.y - Mathf.Abs(local.y),
                ext.z - Mathf.Abs(local.z)
            };
            int axis = 0;
            for (int i = 1; i < 3; i++)
                if (depth[i] < depth[axis]) axis = i;
            Vector3 normal = Vector3.zero;
            normal[axis] = local[axis] >= 0f ? 1f : -1f;
            return normal;
        }

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Component c in Engine.components.ToArray())
            {
                Collider col = c as Collider;
                if (col != null && col.Live) list.Add(col);
            }
            return list;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int s = x; x = y; y = s; }
            return ((long)x << 32) | (uint)y;
        }

        // One fixed step: move the rigidbodies, then send the trigger and collision messages of the new overlaps.
        internal static void Step(float dt)
        {
            foreach (Component c in Engine.components.ToArray())
            {
                Rigidbody body = c as Rigidbody;
                if (body != null && !body.destroyed && body.gameObject.wasActive) body.Integrate(dt);
            }

            List<Collider> colliders = Colliders();
            HashSet<long> triggersNow = new HashSet<long>();
            HashSet<long> collisionsNow = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> stayed = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> collided = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    // World axis-aligned boxes are compared here, so turned boxes can count as
                    // touching before their faces meet, whereas Unity tests the true shapes.
                    if (!Overlap(a.bounds, b.bounds)) continue;
                    long key = Key(a, b);
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    pairColliders[key] = pair;
                    if (a.isTrigger || b.isTrigger)
                    {
                        triggersNow.Add(key);
                        if (triggerPairs.Contains(key)) stayed.Add(pair);
                        else entered.Add(pair);
                    }
                    else if ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
                    {
                        collisionsNow.Add(key);
                        touching.Add(pair);
                        if (!collisionPairs.Contains(key)) collided.Add(pair);
                    }
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (long key in triggerPairs)
                if (!triggersNow.Contains(key)) exited.Add(pairColliders[key]);
            triggerPairs.Clear();
            triggerPairs.UnionWith(triggersNow);
            collisionPairs.Clear();
            collisionPairs.UnionWith(collisionsNow);
            foreach (KeyValuePair<Collider, Collider> p in touching) Separate(p.Key, p.Value);

            foreach (KeyValuePair<Collider, Collider> p in entered) SendTrigger("OnTriggerEnter", p.Key, p.Value);
            foreach (KeyValuePair<Collider, Collider> p in stayed) SendTrigger("OnTriggerStay", p.Key, p.Value);
            foreach (KeyValuePair<Collider, Collider> p in exited) SendTrigger("OnTriggerExit", p.Key, p.Value);
            // Only OnCollisionEnter is sent, whereas Unity also sends OnCollisionStay while bodies
            // touch and OnCollisionExit when they part.
            foreach (KeyValuePair<Collider, Collider> p in collided) SendCollision(p.Key, p.Value);
        }

        // The eight corners of a box, in the world when it is given in the frame's space.
        internal static Vector3[] Corners(Bounds box, Transform frame)
        {
            Vector3[] corners = new Vector3[8];
            Vector3 min = box.min, max = box.max;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                corners[i] = frame == null ? corner : frame.TransformPoint(corner);
            }
            return corners;
        }

        // As Unity's contacts do, a moving body goes back out of a static or kinematic solid along the axis (of
        // either box) where they overlap least, and loses its speed into it: it stands on ground, slides down
        // slopes and stops at walls.
        static void Separate(Collider a, Collider b)
        {
            Rigidbody body = a.attachedRigidbody;
            if (body == null || body.isKinematic)
            {
                Collider swap = a;
                a = b;
                b = swap;
                body = a.attachedRigidbody;
            }
            Rigidbody other = b.attachedRigidbody;
            // Two non-kinematic bodies are left overlapping here, whereas Unity pushes both of
            // them apart.
            if (body == null || body.isKinematic || (other != null && !other.isKinematic)) return;
            Vector3[] ca = a.Corners(), cb = b.Corners();
            Vector3[] axes = { a.transform.right, a.transform.up, a.transform.forward, b.transform.right, b.transform.up, b.transform.forward };
            Vector3 push = Vector3.zero;
            float depth = float.MaxValue;
            foreach (Vector3 axis in axes)
            {
                float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                foreach (Vector3 p in ca)
                {
                    minA = Mathf.Min(minA, Vector3.Dot(p, axis));
                    maxA = Mathf.Max(maxA, Vector3.Dot(p, axis));
                }
                foreach (Vector3 p in cb)
                {
                    minB = Mathf.Min(minB, Vector3.Dot(p, axis));
                    maxB = Mathf.Max(maxB, Vector3.Dot(p, axis));
                }
                float up = maxB - minA, down = maxA - minB;
                if (up <= 0f || down <= 0f) return;
                if (Mathf.Min(up, down) < depth)
                {
                    depth = Mathf.Min(up, down);
                    push = up < down ? axis : -axis;
                }
            }
            body.transform.position += push * depth;
            float into = Vector3.Dot(body.velocity, push);
            // Only the speed into the surface is removed, with no friction or bounce, whereas
            // Unity's default physic material has friction that slows sliding.
            if (into < 0f) body.velocity -= push * into;
        }

        static void SendTrigger(string message, Collider a, Collider b)
        {
            Deliver(a, message, b);
            Deliver(b, message, a);
        }

        static void SendCollision(Collider a, Collider b)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 normal = FaceNormal(bb, ba.center);
            Vector3 va = a.attachedRigidbody == null ? Vector3.zero : a.attachedRigidbody.velocity;
            Vector3 vb = b.attachedRigidbody == null ? Vector3.zero : b.attachedRigidbody.velocity;
            Deliver(a, "OnCollisionEnter", MakeCollision(a, b, normal, va - vb));
            Deliver(b, "OnCollisionEnter", MakeCollision(b, a, -normal, vb - va));
        }

        static Collision MakeCollision(Collider self, Collider other, Vector3 normal, Vector3 relative)
        {
            // A single contact is placed from the centre against the normal by half the box's
            // height, whatever axis the normal lies on, whereas Unity reports the points where the
            // shapes actually touch.
            Vector3 point = self.bounds.center - normal * self.bounds.extents.y;
            ContactPoint contact = new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other };
            return new Collision { collider = other, contacts = new[] { contact }, relativeVelocity = relative };
        }

        // To the collider's object, and to its rigidbody's object when that is a parent.
        static void Deliver(Collider receiver, string message, object argument)
        {
            if (receiver.destroyed || !receiver.gameObject.wasActive) return;
            Engine.SendMessage(receiver.gameObject, message, argument, true, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject)
                Engine.SendMessage(body.gameObject, message, argument, true, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Reset()
        {
            triggerPairs.Clear();
            collisionPairs.Clear();
            pairColliders.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
