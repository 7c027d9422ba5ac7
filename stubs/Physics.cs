// Stand-in for Unity's physics: colliders (box, sphere, capsule), Rigidbody, ray queries
// (Raycast, RaycastAll, Linecast), and a simple world step. Each fixed step a non-kinematic body
// falls by gravity and moves by its velocity, axis by axis, stopping where its colliders' world
// boxes would newly overlap a solid collider (so it rests on floors and is held by walls);
// overlapping colliders then get trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each collider gives a world box, a point test and a ray entry distance, and both the static
    /// ray queries and PhysicsWorld.Step use these. Step keeps the touching pairs from the previous
    /// step to choose Enter, Stay or Exit messages. It sends those messages before it zeroes body
    /// velocity on the axes where a body was blocked.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World axis-aligned box around the collider.
        public Bounds bounds
        {
            get
            {
                GetBox(out Vector3 min, out Vector3 max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // The first Rigidbody on this object or its parents.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal abstract void GetBox(out Vector3 min, out Vector3 max);

        // True when the point lies inside the shape or on its surface (within 1e-4).
        internal abstract bool ContainsPoint(Vector3 point);

        // Nearest entry of the ray (unit direction) into the shape, at a distance of 0 or more.
        internal abstract bool RayTest(Vector3 origin, Vector3 direction, out float distance);

        internal bool Live
        {
            get { return this != null && enabled && gameObject.activeInHierarchy; }
        }

        // Local (collider-space) point to world, with the transform's rotation and lossy scale.
        internal Vector3 ToWorld(Vector3 local)
        {
            return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, local);
        }

        internal Vector3 ToLocal(Vector3 world)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            Vector3 s = transform.lossyScale;
            return new Vector3(p.x / NonZero(s.x), p.y / NonZero(s.y), p.z / NonZero(s.z));
        }

        internal static float NonZero(float f)
        {
            if (Math.Abs(f) < 1e-9f)
            {
                return f < 0f ? -1e-9f : 1e-9f;
            }
            return f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 half = Half();
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 p = ToWorld(center + corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }

        internal override bool ContainsPoint(Vector3 point)
        {
            Vector3 local = ToLocal(point) - center;
            Vector3 half = Half();
            Vector3 s = transform.lossyScale;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(local[k]) > half[k] + 1e-4f / Math.Abs(NonZero(s[k])))
                {
                    return false;
                }
            }
            return true;
        }

        internal override bool RayTest(Vector3 origin, Vector3 direction, out float distance)
        {
            // In local space the distance along the ray stays the same, as the map is affine.
            Vector3 o = ToLocal(origin) - center;
            Vector3 d = ToLocal(origin + direction) - center - o;
            Vector3 half = Half();
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int axis = -1;
            distance = 0f;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(d[k]) < 1e-12f)
                {
                    if (o[k] < -half[k] || o[k] > half[k])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half[k] - o[k]) / d[k];
                float t2 = (half[k] - o[k]) / d[k];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = k;
                }
                far = Math.Min(far, t2);
            }
            if (axis < 0 || near > far || near < 0f)
            {
                return false;
            }
            distance = near;
            return true;
        }

        private Vector3 Half()
        {
            return new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return ToWorld(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 r = Vector3.one * WorldRadius;
            min = WorldCenter - r;
            max = WorldCenter + r;
        }

        internal override bool ContainsPoint(Vector3 point)
        {
            return (point - WorldCenter).magnitude <= WorldRadius + 1e-4f;
        }

        internal override bool RayTest(Vector3 origin, Vector3 direction, out float distance)
        {
            return Physics.RaySphere(origin, direction, WorldCenter, WorldRadius, out distance);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        // Upright: along the object's Y axis.
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float a = Math.Abs(s.z);
                float b = Math.Abs(s.x);
                return radius * Math.Max(a, b);
            }
        }

        // The segment between the centers of the two end spheres, in world space.
        internal void Segment(out Vector3 a, out Vector3 b)
        {
            Vector3 axis = transform.rotation * Vector3.up;
            float half = Math.Max(0f, height * Math.Abs(transform.lossyScale.y) * 0.5f - WorldRadius);
            Vector3 c = ToWorld(center);
            a = c - axis * half;
            b = c + axis * half;
        }

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Segment(out Vector3 a, out Vector3 b);
            Vector3 r = Vector3.one * WorldRadius;
            min = Vector3.Min(a, b) - r;
            max = Vector3.Max(a, b) + r;
        }

        internal override bool ContainsPoint(Vector3 point)
        {
            Segment(out Vector3 a, out Vector3 b);
            return (point - ClosestOnSegment(point, a, b)).magnitude <= WorldRadius + 1e-4f;
        }

        internal override bool RayTest(Vector3 origin, Vector3 direction, out float distance)
        {
            Segment(out Vector3 a, out Vector3 b);
            float r = WorldRadius;
            distance = float.PositiveInfinity;
            float t;
            // The capsule is the union of its body cylinder and two end spheres: the first entry
            // into any of them is the entry into the capsule.
            if (Physics.RaySphere(origin, direction, a, r, out t) && t < distance)
            {
                distance = t;
            }
            if (Physics.RaySphere(origin, direction, b, r, out t) && t < distance)
            {
                distance = t;
            }
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 axis = ab / len;
                Vector3 ao = origin - a;
                Vector3 dPerp = direction - axis * Vector3.Dot(direction, axis);
                Vector3 oPerp = ao - axis * Vector3.Dot(ao, axis);
                float qa = Vector3.Dot(dPerp, dPerp);
                float qb = Vector3.Dot(oPerp, dPerp);
                float qc = Vector3.Dot(oPerp, oPerp) - r * r;
                float disc = qb * qb - qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    t = (-qb - (float)Math.Sqrt(disc)) / qa;
                    float along = Vector3.Dot(ao + direction * t, axis);
                    if (t >= 0f && along >= 0f && along <= len && t < distance)
                    {
                        distance = t;
                    }
                }
            }
            return !float.IsPositiveInfinity(distance);
        }

        private static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float sq = ab.sqrMagnitude;
            if (sq < 1e-12f)
            {
                return a;
            }
            float t = Math.Clamp(Vector3.Dot(p - a, ab) / sq, 0f, 1f);
            return a + ab * t;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }

        // Forces (already divided by mass at step time), applied at the next physics step.
        internal Vector3 pendingForce;

        public void AddForce(Vector3 force)
        {
            if (isKinematic)
            {
                return;
            }
            pendingForce += force;
        }

        // Only the linear part: no torque is simulated.
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    // What one side of a collision is told about the other side.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 impulse { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }

        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Read-only and fixed here; Unity's Physics.gravity can be set.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Cast(origin, direction, maxDistance))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        // Every collider on the ray, nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance);
            // Sorted here; Unity returns RaycastAll hits in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude);
        }

        // Hits of every usable collider. Skipped: triggers, disabled colliders,
        // inactive objects, and colliders the ray starts inside of or on the surface of.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-9f || maxDistance <= 0f)
            {
                return hits;
            }
            Vector3 dir = direction / len;
            foreach (Collider c in EngineHost.All<Collider>())
            {
                // Triggers are always skipped here; Unity's ray queries hit triggers by default
                // unless Physics.queriesHitTriggers is turned off.
                if (!c.Live || c.isTrigger || c.ContainsPoint(origin))
                {
                    continue;
                }
                if (c.RayTest(origin, dir, out float distance) && distance <= maxDistance)
                {
                    RaycastHit hit = new RaycastHit();
                    hit.point = origin + dir * distance;
                    hit.distance = distance;
                    hit.collider = c;
                    hits.Add(hit);
                }
            }
            return hits;
        }

        // Nearest non-negative distance where a ray (unit direction) enters a sphere.
        internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
        {
            Vector3 oc = origin - center;
            float b = Vector3.Dot(oc, direction);
            float c = Vector3.Dot(oc, oc) - radius * radius;
            float disc = b * b - c;
            distance = 0f;
            if (disc < 0f)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0f;
        }
    }

    // The world step the core runs once per fixed step, after FixedUpdate.
    public static class PhysicsWorld
    {
        private const float Overlap = 1e-5f;
        private const float ContactGap = 0.01f;

        private class Pair
        {
            public Collider a;
            public Collider b;
            public bool trigger;

            public bool Same(Pair other)
            {
                return trigger == other.trigger
                    && ((ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                        || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a)));
            }
        }

        private class Moved
        {
            public Rigidbody body;
            public Vector3 velocity;
            public bool[] blocked = new bool[3];
        }

        private static List<Pair> pairs = new List<Pair>();

        public static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = new List<Collider>();
            foreach (Collider c in EngineHost.All<Collider>())
            {
                if (c.Live)
                {
                    colliders.Add(c);
                }
            }

            // 1. Move the bodies.
            List<Moved> moved = new List<Moved>();
            List<KeyValuePair<GameObject, ControllerColliderHit>> controllerHits = new List<KeyValuePair<GameObject, ControllerColliderHit>>();
            Dictionary<Rigidbody, Vector3> velocities = new Dictionary<Rigidbody, Vector3>();
            foreach (Rigidbody body in new List<Rigidbody>(EngineHost.All<Rigidbody>()))
            {
                if (body == null || body.isKinematic)
                {
                    continue;
                }
                Moved m = Move(body, colliders, dt, controllerHits);
                moved.Add(m);
                velocities[body] = m.velocity;
            }
            foreach (KeyValuePair<GameObject, ControllerColliderHit> hit in controllerHits)
            {
                Send(hit.Key, "OnControllerColliderHit", hit.Value);
            }

            // 2. Contacts.
            List<Pair> current = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Pair p = Classify(colliders[i], colliders[j]);
                    if (p != null && Touching(p.a, p.b))
                    {
                        current.Add(p);
                    }
                }
            }
            List<Pair> previous = pairs;
            pairs = current;
            foreach (Pair p in current)
            {
                bool ongoing = previous.Exists(q => q.Same(p));
                SendPair(p, ongoing ? "Stay" : "Enter", velocities);
            }
            foreach (Pair p in previous)
            {
                if (!current.Exists(q => q.Same(p)) && p.a.Live && p.b.Live)
                {
                    SendPair(p, "Exit", velocities);
                }
            }

            // 3. Stop the bodies on the axes they were blocked on.
            foreach (Moved m in moved)
            {
                if (m.body == null)
                {
                    continue;
                }
                Vector3 v = m.body.velocity;
                for (int k = 0; k < 3; k++)
                {
                    if (m.blocked[k])
                    {
                        v[k] = 0f;
                    }
                }
                m.body.velocity = v;
            }
        }

        private static Moved Move(Rigidbody body, List<Collider> colliders, float dt,
            List<KeyValuePair<GameObject, ControllerColliderHit>> controllerHits)
        {
            Moved m = new Moved();
            m.body = body;
            float mass = Math.Max(body.mass, 1e-6f);
            Vector3 v = body.velocity;
            if (body.useGravity)
            {
                v += Physics.gravity * dt;
            }
            v *= Math.Max(0f, 1f - body.drag * dt);
            v += body.pendingForce / mass * dt;
            body.pendingForce = Vector3.zero;
            body.velocity = v;
            m.velocity = v;

            Vector3 move = v * dt;
            if (move.sqrMagnitude == 0f)
            {
                return m;
            }

            // The body's own solid colliders, and the solid colliders of everything else.
            Transform root = body.transform;
            List<Vector3[]> own = new List<Vector3[]>();
            List<Collider> others = new List<Collider>();
            List<Vector3[]> otherBoxes = new List<Vector3[]>();
            foreach (Collider c in colliders)
            {
                if (c == null || c.isTrigger || !c.Live)
                {
                    continue;
                }
                c.GetBox(out Vector3 min, out Vector3 max);
                if (IsInside(c.transform, root))
                {
                    if (c.attachedRigidbody == body)
                    {
                        own.Add(new[] { min, max });
                    }
                }
                else
                {
                    others.Add(c);
                    otherBoxes.Add(new[] { min, max });
                }
            }

            Vector3 done = Vector3.zero;
            Collider[] blockers = new Collider[3];
            foreach (int k in new[] { 1, 0, 2 })
            {
                float d = move[k];
                if (d == 0f)
                {
                    continue;
                }
                float allowed = d;
                foreach (Vector3[] box in own)
                {
                    Vector3 min = box[0] + done;
                    Vector3 max = box[1] + done;
                    for (int i = 0; i < others.Count; i++)
                    {
                        Vector3 omin = otherBoxes[i][0];
                        Vector3 omax = otherBoxes[i][1];
                        Vector3 shift = Vector3.zero;
                        shift[k] = allowed;
                        if (Overlaps(min, max, omin, omax))
                        {
                            // Already sunk in (placed so): only moving deeper along the
                            // shallowest axis is stopped, so it cannot fall through.
                            if (Shallowest(min, max, omin, omax) == k
                                && Depth(min + shift, max + shift, omin, omax, k) > Depth(min, max, omin, omax, k))
                            {
                                allowed = 0f;
                                blockers[k] = others[i];
                            }
                            continue;
                        }
                        if (!Overlaps(min + shift, max + shift, omin, omax))
                        {
                            continue;
                        }
                        allowed = d > 0f ? Math.Max(0f, omin[k] - max[k]) : Math.Min(0f, omax[k] - min[k]);
                        blockers[k] = others[i];
                    }
                }
                if (blockers[k] != null)
                {
                    m.blocked[k] = true;
                }
                done[k] = allowed;
            }
            body.transform.position = body.transform.position + done;

            // Unity sends OnControllerColliderHit only when a CharacterController's Move runs into
            // something; here any non-kinematic Rigidbody blocked on X or Z gets it, at most once
            // per blocking collider.
            for (int k = 0; k < 3; k += 2)
            {
                Collider blocker = blockers[k];
                if (blocker == null || (k == 2 && blocker == blockers[0]))
                {
                    continue;
                }
                ControllerColliderHit hit = new ControllerColliderHit();
                hit.collider = blocker;
                hit.moveDirection = move.normalized;
                controllerHits.Add(new KeyValuePair<GameObject, ControllerColliderHit>(body.gameObject, hit));
            }
            return m;
        }

        // Trigger pair, collision pair, or null when the two do not interact.
        private static Pair Classify(Collider a, Collider b)
        {
            if (a.gameObject == b.gameObject)
            {
                return null;
            }
            Rigidbody ra = a.attachedRigidbody;
            Rigidbody rb = b.attachedRigidbody;
            if (ra != null && ra == rb)
            {
                return null;
            }
            if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null))
            {
                return new Pair { a = a, b = b, trigger = true };
            }
            if (!a.isTrigger && !b.isTrigger && ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)))
            {
                return new Pair { a = a, b = b, trigger = false };
            }
            return null;
        }

        private static bool Touching(Collider a, Collider b)
        {
            a.GetBox(out Vector3 amin, out Vector3 amax);
            b.GetBox(out Vector3 bmin, out Vector3 bmax);
            for (int k = 0; k < 3; k++)
            {
                // Two world boxes within 0.01 of each other count as touching, whatever their
                // shapes; Unity reports contacts from the actual collider shapes.
                if (amin[k] > bmax[k] + ContactGap || bmin[k] > amax[k] + ContactGap)
                {
                    return false;
                }
            }
            return true;
        }

        private static void SendPair(Pair p, string phase, Dictionary<Rigidbody, Vector3> velocities)
        {
            if (p.trigger)
            {
                SendSide(p.a, "OnTrigger" + phase, p.b);
                SendSide(p.b, "OnTrigger" + phase, p.a);
                return;
            }
            Rigidbody ra = p.a.attachedRigidbody;
            Rigidbody rb = p.b.attachedRigidbody;
            float mass = 0f;
            if (ra != null && !ra.isKinematic) mass = Math.Max(mass, ra.mass);
            if (rb != null && !rb.isKinematic) mass = Math.Max(mass, rb.mass);
            Vector3 va = VelocityOf(ra, velocities);
            Vector3 vb = VelocityOf(rb, velocities);
            SendSide(p.a, "OnCollision" + phase, MakeCollision(p.b, va - vb, mass));
            SendSide(p.b, "OnCollision" + phase, MakeCollision(p.a, vb - va, mass));
        }

        private static Collision MakeCollision(Collider other, Vector3 relative, float mass)
        {
            Collision collision = new Collision();
            collision.collider = other;
            collision.rigidbody = other.attachedRigidbody;
            collision.relativeVelocity = relative;
            // Relative velocity times the larger moving mass; Unity's impulse is the total impulse
            // its solver applied to resolve the contact.
            collision.impulse = relative * mass;
            return collision;
        }

        private static Vector3 VelocityOf(Rigidbody body, Dictionary<Rigidbody, Vector3> velocities)
        {
            if (body == null || body.isKinematic)
            {
                return Vector3.zero;
            }
            return velocities.TryGetValue(body, out Vector3 v) ? v : body.velocity;
        }

        // To the collider's object, and to its body's object when that is another one.
        private static void SendSide(Collider self, string message, object arg)
        {
            if (self == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            Send(go, message, arg);
            if (body != null && body.gameObject != go)
            {
                Send(body.gameObject, message, arg);
            }
        }

        private static void Send(GameObject go, string message, object arg)
        {
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage(message, arg);
            }
        }

        private static bool Overlaps(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            for (int k = 0; k < 3; k++)
            {
                if (amin[k] >= bmax[k] - Overlap || bmin[k] >= amax[k] - Overlap)
                {
                    return false;
                }
            }
            return true;
        }

        private static float Depth(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, int k)
        {
            return Math.Min(amax[k] - bmin[k], bmax[k] - amin[k]);
        }

        private static int Shallowest(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            int axis = 0;
            for (int k = 1; k < 3; k++)
            {
                if (Depth(amin, amax, bmin, bmax, k) < Depth(amin, amax, bmin, bmax, axis))
                {
                    axis = k;
                }
            }
            return axis;
        }

        private static bool IsInside(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
