// Plain stand-in for Unity's physics, with no physics engine: rigidbodies move by their velocity and
// drag, and a solid collider pushes a moving body back out; colliders are spheres and boxes whose
// overlaps give the trigger, collision and particle collision messages; the layer matrix is set with
// Physics.IgnoreLayerCollision.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag;
        public bool isKinematic, detectCollisions = true;
        [NonSerialized] internal Vector3 force;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector3 force) => this.force += force;
    }

    public class SpringJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Collision
    {
        public Collider collider;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // a collider beside a ParticleSystem stands for the volume its particles fill
        internal bool ForParticles => owner.GetComponent<ParticleSystem>() != null;
        internal bool Live => enabled && !destroyed && owner.activeInHierarchy && !Engine.IsAsset(owner);

        internal abstract bool Overlaps(Collider other);
        internal abstract bool Overlaps(Vector3 point, float radius);
        internal abstract Bounds WorldBounds();
        // the shortest move that takes a sphere out of this collider; zero when they do not overlap
        internal abstract Vector3 PushOut(Vector3 point, float radius);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override bool Overlaps(Vector3 point, float r) => (WorldCenter - point).sqrMagnitude <= (WorldRadius + r) * (WorldRadius + r);
        internal override bool Overlaps(Collider other) => other.Overlaps(WorldCenter, WorldRadius);
        internal override Bounds WorldBounds() => new Bounds(WorldCenter, Vector3.one * WorldRadius * 2);

        internal override Vector3 PushOut(Vector3 point, float r)
        {
            Vector3 d = point - WorldCenter;
            float depth = WorldRadius + r - d.magnitude;
            return depth <= 0 ? Vector3.zero : (d == Vector3.zero ? Vector3.forward : d.normalized) * depth;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        Vector3 Half => Vector3.Scale(size, transform.lossyScale) / 2;

        internal override bool Overlaps(Vector3 point, float radius)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center)), h = Half;
            Vector3 d = new Vector3(Math.Max(Math.Abs(p.x) - Math.Abs(h.x), 0), Math.Max(Math.Abs(p.y) - Math.Abs(h.y), 0), Math.Max(Math.Abs(p.z) - Math.Abs(h.z), 0));
            return d.sqrMagnitude <= radius * radius;
        }

        internal override Vector3 PushOut(Vector3 point, float radius)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center)), h = Half;
            h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
            Vector3 d = p - new Vector3(Math.Clamp(p.x, -h.x, h.x), Math.Clamp(p.y, -h.y, h.y), Math.Clamp(p.z, -h.z, h.z));
            if (d.sqrMagnitude >= radius * radius) return Vector3.zero;
            if (d != Vector3.zero) return transform.rotation * (d.normalized * (radius - d.magnitude));
            // the centre is inside: out through the nearest face
            Vector3 depth = new Vector3(h.x - Math.Abs(p.x), h.y - Math.Abs(p.y), h.z - Math.Abs(p.z)) + Vector3.one * radius;
            Vector3 push = depth.x <= depth.y && depth.x <= depth.z ? new Vector3(p.x < 0 ? -depth.x : depth.x, 0, 0)
                : depth.z <= depth.y ? new Vector3(0, 0, p.z < 0 ? -depth.z : depth.z) : new Vector3(0, p.y < 0 ? -depth.y : depth.y, 0);
            return transform.rotation * push;
        }

        internal override bool Overlaps(Collider other)
        {
            if (other is SphereCollider s) return Overlaps(s.WorldCenter, s.WorldRadius);
            // Two boxes meet here when their axis-aligned world bounds do, so turned boxes can
            // touch where Unity's exact shapes would not.
            return Physics.Touch(WorldBounds(), other.WorldBounds());
        }

        // the axis-aligned box around the turned box
        internal override Bounds WorldBounds()
        {
            Quaternion r = transform.rotation;
            Vector3 h = Half, x = r * new Vector3(h.x, 0, 0), y = r * new Vector3(0, h.y, 0), z = r * new Vector3(0, 0, h.z);
            Vector3 e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
            return new Bounds(transform.TransformPoint(center), e * 2);
        }
    }

    public static class Physics
    {
        static readonly int[] ignored = new int[32];
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
            else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
        }

        static bool Meet(Collider a, Collider b) => (ignored[a.owner.layer] & 1 << b.owner.layer) == 0;

        internal static bool Touch(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x
            && Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y
            && Math.Abs(a.center.z - b.center.z) <= a.extents.z + b.extents.z;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Engine.colliders.Where(c => c.Live && !c.ForParticles && (layerMask & 1 << c.owner.layer) != 0 && c.Overlaps(position, radius)).ToArray();

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.bodies.ToArray())
            {
                if (rb.destroyed || !rb.owner.activeInHierarchy || Engine.IsAsset(rb.owner)) continue;
                SpringJoint joint = rb.GetComponent<SpringJoint>();
                if (joint != null && joint.connectedBody) rb.position = joint.connectedBody.position;
                else if (!rb.isKinematic)
                {
                    // No gravity is added in this stub, unlike Unity, where useGravity is on by
                    // default.
                    rb.velocity = (rb.velocity + rb.force / rb.mass * dt) / (1 + rb.drag * dt);
                    rb.position += rb.velocity * dt;
                }
                rb.force = Vector3.zero;
            }

            // colliders sorted by layer, each with its rigidbody and the box around it
            List<(Collider c, Rigidbody rb, Bounds box)> live = new List<(Collider, Rigidbody, Bounds)>();
            List<(Collider c, Rigidbody rb, Bounds box)>[] byLayer = new List<(Collider, Rigidbody, Bounds)>[32];
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Live || c.ForParticles) continue;
                Rigidbody rb = c.attachedRigidbody;
                if (rb is not null && !rb.detectCollisions) continue;
                live.Add((c, rb, c.WorldBounds()));
                (byLayer[c.owner.layer] ??= new List<(Collider, Rigidbody, Bounds)>()).Add(live[^1]);
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, string)> events = new List<(Collider, Collider, string)>();
            for (int la = 0; la < 32; la++)
                for (int lb = la; lb < 32; lb++)
                {
                    if (byLayer[la] == null || byLayer[lb] == null || (ignored[la] & 1 << lb) != 0) continue;
                    for (int i = 0; i < byLayer[la].Count; i++)
                        for (int j = la == lb ? i + 1 : 0; j < byLayer[lb].Count; j++)
                        {
                            var (a, ra, boxA) = byLayer[la][i];
                            var (b, rb, boxB) = byLayer[lb][j];
                            if (ReferenceEquals(ra, rb) || !Touch(boxA, boxB) || !a.Overlaps(b)) continue;
                            var key = a.id < b.id ? (a, b) : (b, a);
                            now.Add(key);
                            // Two kinematic bodies still get OnCollisionEnter here; Unity sends no
                            // collision messages for a kinematic pair.
                            bool trigger = a.isTrigger || b.isTrigger;
                            if (!trigger) { Solid(a, ra, b); Solid(b, rb, a); }
                            // Only OnCollisionEnter is sent for solid contacts; Unity also sends
                            // OnCollisionStay and OnCollisionExit, which never arrive here.
                            if (!touching.Contains(key)) events.Add((a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter"));
                            else if (trigger) events.Add((a, b, "OnTriggerStay"));
                        }
                }
            HashSet<Collider> stillLive = live.Select(l => l.c).ToHashSet();
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && stillLive.Contains(a) && stillLive.Contains(b) && (a.isTrigger || b.isTrigger))
                    events.Add((a, b, "OnTriggerExit"));
            touching = now;

            foreach (ParticleSystem ps in Engine.particleSystems.ToArray())
            {
                Collider shape = ps.isPlaying ? ps.GetComponent<Collider>() : null;
                if (shape is null || !shape.Live) continue;
                Rigidbody own = shape.attachedRigidbody;
                foreach (var (c, rb, _) in live)
                    if ((own == null || rb != own) && Meet(shape, c) && shape.Overlaps(c))
                        events.Add((shape, c, "OnParticleCollision"));
            }

            foreach (var (a, b, message) in events)
            {
                if (!a.Live || !b.Live) continue;
                // The message goes only to the particle system's GameObject, with the hit
                // GameObject as argument; Unity also sends it to the scripts on the collider that
                // was hit.
                if (message == "OnParticleCollision") { Engine.SendToObject(a.owner, message, b.owner); continue; }
                Notify(a, b, message);
                Notify(b, a, message);
            }
        }

        // a moving body is pushed out of a solid collider and loses the part of its velocity that goes into it
        static void Solid(Collider self, Rigidbody body, Collider other)
        {
            // Only a sphere on a non-kinematic body is pushed out, so a box on a moving body
            // passes through solids here, which Unity's solver would stop.
            if (body is null || body.isKinematic || self is not SphereCollider sphere) return;
            Vector3 push = other.PushOut(sphere.WorldCenter, sphere.WorldRadius);
            if (push == Vector3.zero) return;
            body.position += push;
            Vector3 n = push.normalized;
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0) body.velocity -= n * into;
        }

        // as in Unity, the message goes to the collider's GameObject and to its rigidbody's
        static void Notify(Collider self, Collider other, string message)
        {
            object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : other;
            Engine.SendToObject(self.owner, message, arg);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.owner != self.owner) Engine.SendToObject(rb.owner, message, arg);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    // The arenas are flat: the navigation mesh is every point but those inside the boxes of the obstacles.
    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // The areaMask is ignored in this stub, while Unity samples only the areas its mask
            // allows.
            Vector3 source = sourcePosition;
            Bounds[] boxes = Obstacles().Where(b => Math.Abs(b.center.y - source.y) <= b.extents.y).ToArray();
            // the nearest point off the boxes is the source itself or lies on their sides, where they cross
            float[] xs = boxes.SelectMany(b => new[] { b.center.x - b.extents.x, b.center.x + b.extents.x }).Append(source.x).ToArray();
            float[] zs = boxes.SelectMany(b => new[] { b.center.z - b.extents.z, b.center.z + b.extents.z }).Append(source.z).ToArray();
            Vector3[] nearest = xs.SelectMany(x => zs.Select(z => new Vector3(x, source.y, z)))
                .Where(p => (p - source).sqrMagnitude <= maxDistance * maxDistance && On(p, boxes))
                .OrderBy(p => (p - source).sqrMagnitude).Take(1).ToArray();
            hit = new NavMeshHit { position = nearest.Length > 0 ? nearest[0] : source };
            return nearest.Length > 0;
        }

        internal static Bounds[] Obstacles() =>
            Engine.colliders.Where(c => c.Live && (c.CompareTag("NavMeshObstacle") || c.CompareTag("Obstacle"))).Select(c => c.WorldBounds()).ToArray();

        internal static bool On(Vector3 p, Bounds[] boxes) =>
            !boxes.Any(b => Math.Abs(p.x - b.center.x) < b.extents.x && Math.Abs(p.z - b.center.z) < b.extents.z && Math.Abs(p.y - b.center.y) <= b.extents.y);
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        [NonSerialized] internal Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            // The request always succeeds here; Unity's SetDestination returns false when the
            // destination could not be requested.
            destination = target;
            return true;
        }

        // moves in x and z toward the destination, facing where it goes and keeping its height; it does not
        // step off the navigation mesh into an obstacle's box, but slides along it
        internal static void Step(float dt)
        {
            Bounds[] boxes = NavMesh.Obstacles();
            foreach (NavMeshAgent agent in Engine.agents.ToArray())
            {
                if (agent.destroyed || !agent.isActiveAndEnabled || agent.destination == null) continue;
                Transform t = agent.transform;
                Vector3 to = agent.destination.Value - t.position;
                to.y = 0;
                if (to.sqrMagnitude < 1e-8f) continue;
                // The agent goes at full speed at once and stops exactly on the destination, with
                // none of the acceleration or stopping distance of Unity's agent, and no path is
                // planned around obstacles.
                Vector3 p = t.position, next = Vector3.MoveTowards(p, p + to, agent.speed * dt);
                Vector3 alongX = new Vector3(next.x, p.y, p.z), alongZ = new Vector3(p.x, p.y, next.z);
                if (NavMesh.On(p, boxes) && !NavMesh.On(next, boxes))
                    next = NavMesh.On(alongX, boxes) ? alongX : NavMesh.On(alongZ, boxes) ? alongZ : p;
                t.position = next;
                t.rotation = Quaternion.LookRotation(to);
            }
        }
    }
}
