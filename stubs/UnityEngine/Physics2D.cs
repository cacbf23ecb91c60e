// Stand-in for Unity's 2D physics (UnityEngine.Physics2D); Box2D is not rebuilt: axis-aligned boxes only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Ray and circle queries over the scene's colliders, and the fixed step: gravity, distance
    /// joints, push-out from solid colliders, collision and trigger messages.
    /// </summary>
    public static class Physics2D
    {
        // Everything except layer 2, Unity's "Ignore Raycast".
        private const int k_DefaultRaycastLayers = ~(1 << 2);
        // Boxes closer than this count as touching (contacts and triggers).
        private const float k_TouchSlop = 0.001f;
        // Overlap below this at the start of a step means the boxes were still apart.
        private const float k_ApartSlop = 0.001f;
        private const int k_JointIterations = 20;
        // Joints stretched less than this are settled: the iterations stop early.
        private const float k_JointTolerance = 0.0001f;
        private const int k_PushOutPasses = 2;
        /// <summary>
        /// One fixed friction serves every contact and is taken off in proportion to the speed into
        /// the surface; Unity reads friction from the PhysicsMaterial2D of the colliders or bodies,
        /// whose default is 0.4.
        /// </summary>
        private const float k_Friction = 0.4f;

        private static readonly Vector2 s_DefaultGravity = new Vector2(0f, -9.81f);

        private static Vector2 s_Gravity = s_DefaultGravity;

        // Collider pairs in contact (collisions) and overlapping (triggers) after the last step.
        private static HashSet<long> s_Contacts = new HashSet<long>();
        private static List<ColliderPair> s_Triggers = new List<ColliderPair>();
        private static HashSet<long> s_TriggerKeys = new HashSet<long>();

        public static Vector2 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        private struct ColliderPair
        {
            public Collider2D a;
            public Collider2D b;
        }

        private struct Link
        {
            public Rigidbody2D body;
            public Rigidbody2D connected;
            public float distance;
        }

        private enum MessageKind
        {
            Enter,
            Stay,
            Exit
        }

        private struct Message
        {
            public Collider2D receiver;
            public Collider2D other;
            public MessageKind kind;
        }

        // ----- Queries -----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = k_DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = CastRay(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = k_DefaultRaycastLayers)
        {
            return CastRay(origin, direction, distance, layerMask).ToArray();
        }

        /// <summary>
        /// Fills results with the nearest hits first (as many as fit) and returns how many.
        /// </summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = k_DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = CastRay(origin, direction, distance, layerMask);
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }
            return count;
        }

        /// <summary>
        /// Fills results with the colliders touching the circle, in scene order, and returns how many.
        /// </summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = k_DefaultRaycastLayers)
        {
            int count = 0;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (count >= results.Length)
                {
                    break;
                }
                if (!IsLive(c) || !InMask(c, layerMask))
                {
                    continue;
                }
                Box2 b = c.WorldBox();
                float nx = Math.Max(b.minX, Math.Min(point.x, b.maxX));
                float ny = Math.Max(b.minY, Math.Min(point.y, b.maxY));
                float dx = point.x - nx;
                float dy = point.y - ny;
                if (dx * dx + dy * dy <= radius * radius)
                {
                    results[count++] = c;
                }
            }
            return count;
        }

        /// <summary>
        /// All hits along the ray within distance, nearest first (scene order breaks ties).
        /// </summary>
        private static List<RaycastHit2D> CastRay(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (length < 1e-9f || float.IsNaN(distance))
            {
                return hits;
            }
            float dx = direction.x / length;
            float dy = direction.y / length;
            float maxDistance = Math.Max(0f, distance);

            List<KeyValuePair<int, RaycastHit2D>> found = new List<KeyValuePair<int, RaycastHit2D>>();
            int index = 0;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!IsLive(c) || !InMask(c, layerMask))
                {
                    continue;
                }
                if (RayBox(c.WorldBox(), origin.x, origin.y, dx, dy, maxDistance, out float t, out float nx, out float ny))
                {
                    float fraction = float.IsInfinity(maxDistance) || maxDistance <= 0f ? 0f : t / maxDistance;
                    Vector2 point = new Vector2(origin.x + dx * t, origin.y + dy * t);
                    found.Add(new KeyValuePair<int, RaycastHit2D>(index++, new RaycastHit2D(c, point, new Vector2(nx, ny), t, fraction)));
                }
            }
            found.Sort((p, q) =>
            {
                int byDistance = p.Value.distance.CompareTo(q.Value.distance);
                return byDistance != 0 ? byDistance : p.Key.CompareTo(q.Key);
            });
            foreach (KeyValuePair<int, RaycastHit2D> p in found)
            {
                hits.Add(p.Value);
            }
            return hits;
        }

        /// <summary>
        /// Slab test of a unit-direction ray against a box. A ray starting inside hits at 0, with
        /// the normal facing back along the ray.
        /// </summary>
        private static bool RayBox(Box2 b, float ox, float oy, float dx, float dy, float maxDistance, out float t, out float nx, out float ny)
        {
            t = 0f;
            nx = 0f;
            ny = 0f;
            if (b.Contains(ox, oy))
            {
                nx = -dx;
                ny = -dy;
                return true;
            }
            float tMin = 0f;
            float tMax = maxDistance;
            if (!Slab(ox, dx, b.minX, b.maxX, ref tMin, ref tMax, out bool enteredX))
            {
                return false;
            }
            if (enteredX)
            {
                nx = dx > 0f ? -1f : 1f;
            }
            if (!Slab(oy, dy, b.minY, b.maxY, ref tMin, ref tMax, out bool enteredY))
            {
                return false;
            }
            if (enteredY)
            {
                nx = 0f;
                ny = dy > 0f ? -1f : 1f;
            }
            t = tMin;
            return true;
        }

        private static bool Slab(float o, float d, float lo, float hi, ref float tMin, ref float tMax, out bool entered)
        {
            entered = false;
            if (Math.Abs(d) < 1e-12f)
            {
                return o >= lo && o <= hi;
            }
            float t1 = (lo - o) / d;
            float t2 = (hi - o) / d;
            if (t1 > t2)
            {
                float swap = t1;
                t1 = t2;
                t2 = swap;
            }
            if (t1 > tMin)
            {
                tMin = t1;
                entered = true;
            }
            if (t2 < tMax)
            {
                tMax = t2;
            }
            return tMin <= tMax;
        }

        private static bool IsLive(Collider2D c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static bool InMask(Collider2D c, int layerMask)
        {
            int layer = c.gameObject.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        // ----- Simulation -----

        /// <summary>
        /// Forgets every contact and overlap, and puts gravity back (scene reset).
        /// </summary>
        internal static void Clear()
        {
            s_Contacts = new HashSet<long>();
            s_Triggers = new List<ColliderPair>();
            s_TriggerKeys = new HashSet<long>();
            s_Gravity = s_DefaultGravity;
        }

        /// <summary>
        /// One fixed step: gravity and motion, joints, push-out with OnCollisionEnter2D, then
        /// OnTriggerEnter2D / Stay2D / Exit2D.
        /// </summary>
        internal static void Step(float dt)
        {
            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            List<Link> links = CollectLinks();

            Integrate(bodies, dt);
            SolveLinks(links);

            HashSet<long> linked = new HashSet<long>();
            foreach (Link link in links)
            {
                linked.Add(Key(link.body, link.connected));
            }
            Snapshot scene = new Snapshot();
            PushOut(bodies, scene, linked);
            SendCollisionEnters(bodies, scene, linked);

            // Collision handlers may have changed the scene: look again.
            UpdateTriggers(new Snapshot());
        }

        /// <summary>
        /// The live colliders of the scene with their owning bodies, the solid ones with their
        /// boxes, and each body's own solid colliders.
        /// </summary>
        private sealed class Snapshot
        {
            public readonly List<Collider2D> colliders = new List<Collider2D>();
            public readonly List<Rigidbody2D> owners = new List<Rigidbody2D>();
            public readonly List<int> solids = new List<int>();
            public readonly List<Box2> solidBoxes = new List<Box2>();
            public readonly Dictionary<int, List<int>> bodyColliders = new Dictionary<int, List<int>>();

            public Snapshot()
            {
                foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                {
                    if (!IsLive(c))
                    {
                        continue;
                    }
                    // A destroyed body counts as none.
                    Rigidbody2D found = c.attachedRigidbody;
                    Rigidbody2D body = found != null ? found : null;
                    int index = colliders.Count;
                    colliders.Add(c);
                    owners.Add(body);
                    if (c.isTrigger)
                    {
                        continue;
                    }
                    // A body with simulated off is not checked here, so a kinematic one still
                    // counts as a solid, and any such collider still takes part in triggers; Unity
                    // takes the colliders of a non-simulated body out of the simulation.
                    if (body == null || body.bodyType != RigidbodyType2D.Dynamic)
                    {
                        solids.Add(index);
                        solidBoxes.Add(c.WorldBox());
                    }
                    else
                    {
                        // Colliders of dynamic bodies are kept apart from the solids and are only
                        // pushed out of solids, so two dynamic bodies never collide or push each
                        // other here; in Unity they do.
                        if (!bodyColliders.TryGetValue(body.GetInstanceID(), out List<int> own))
                        {
                            own = new List<int>();
                            bodyColliders.Add(body.GetInstanceID(), own);
                        }
                        own.Add(index);
                    }
                }
            }

            public List<int> Own(Rigidbody2D body)
            {
                bodyColliders.TryGetValue(body.GetInstanceID(), out List<int> own);
                return own;
            }

            /// <summary>
            /// False when the body is joined to the solid's body (joined bodies do not collide).
            /// </summary>
            public bool Collides(Rigidbody2D body, int solid, HashSet<long> linked)
            {
                Rigidbody2D other = owners[solid];
                return other == null || !linked.Contains(Key(body, other));
            }
        }

        private static void Integrate(Rigidbody2D[] bodies, float dt)
        {
            foreach (Rigidbody2D b in bodies)
            {
                Vector3 p = b.transform.position;
                b.stepStartX = p.x;
                b.stepStartY = p.y;
                if (b.bodyType == RigidbodyType2D.Static)
                {
                    continue;
                }
                Vector2 v = b.velocity;
                if (b.bodyType == RigidbodyType2D.Dynamic)
                {
                    // Only dynamic bodies honour simulated here, so a kinematic body with
                    // simulated off still moves by its velocity below, while Unity leaves it in
                    // place.
                    if (!b.simulated)
                    {
                        continue;
                    }
                    v = new Vector2(v.x + s_Gravity.x * b.gravityScale * dt, v.y + s_Gravity.y * b.gravityScale * dt);
                    if (b.freezeX)
                    {
                        v.x = 0f;
                    }
                    if (b.freezeY)
                    {
                        v.y = 0f;
                    }
                    b.velocity = v;
                }
                if (v.x != 0f || v.y != 0f)
                {
                    b.transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
                }
            }
        }

        /// <summary>
        /// Enabled joints whose body and connected body both exist and are active; measures the
        /// automatic distances on first sight, before anything moves.
        /// </summary>
        private static List<Link> CollectLinks()
        {
            List<Link> links = new List<Link>();
            foreach (DistanceJoint2D j in Object.FindObjectsOfType<DistanceJoint2D>())
            {
                if (!j.enabled)
                {
                    continue;
                }
                Rigidbody2D body = j.GetComponent<Rigidbody2D>();
                Rigidbody2D connected = j.connectedBody;
                // A joint with no connectedBody is left out; Unity then ties the body to a fixed
                // point in the world.
                if (body == null || connected == null || ReferenceEquals(body, connected) || !connected.gameObject.activeInHierarchy)
                {
                    continue;
                }
                j.MeasureIfNeeded(body);
                links.Add(new Link { body = body, connected = connected, distance = Math.Max(0f, j.distance) });
            }
            return links;
        }

        /// <summary>
        /// Pulls each pair of linked bodies back to the joint's distance, shared by inverse mass
        /// (a kinematic anchor does not move), and removes the velocity that parts them.
        /// </summary>
        private static void SolveLinks(List<Link> links)
        {
            if (links.Count == 0)
            {
                return;
            }
            for (int iteration = 0; iteration < k_JointIterations; iteration++)
            {
                float worst = 0f;
                foreach (Link link in links)
                {
                    Rigidbody2D a = link.body;
                    Rigidbody2D b = link.connected;
                    float wa = a.inverseMass;
                    float wb = b.inverseMass;
                    float w = wa + wb;
                    if (w <= 0f)
                    {
                        continue;
                    }
                    Vector3 pa = a.transform.position;
                    Vector3 pb = b.transform.position;
                    float dx = pa.x - pb.x;
                    float dy = pa.y - pb.y;
                    float length = (float)Math.Sqrt(dx * dx + dy * dy);
                    // The joint only pulls. A pair closer than its distance is left alone, which
                    // Unity does only with maxDistanceOnly set; by default Unity also pushes the
                    // bodies apart to the exact distance. The length here is taken between the two
                    // transforms' positions, whereas Unity measures it between the joint's anchor
                    // points.
                    if (length <= link.distance || length < 1e-9f)
                    {
                        continue;
                    }
                    float nx = dx / length;
                    float ny = dy / length;
                    float error = length - link.distance;
                    worst = Math.Max(worst, error);
                    Move(a, -nx * error * wa / w, -ny * error * wa / w);
                    Move(b, nx * error * wb / w, ny * error * wb / w);

                    Vector2 va = a.velocity;
                    Vector2 vb = b.velocity;
                    float apart = (va.x - vb.x) * nx + (va.y - vb.y) * ny;
                    if (apart > 0f)
                    {
                        if (wa > 0f)
                        {
                            a.velocity = Masked(a, new Vector2(va.x - nx * apart * wa / w, va.y - ny * apart * wa / w));
                        }
                        if (wb > 0f)
                        {
                            b.velocity = Masked(b, new Vector2(vb.x + nx * apart * wb / w, vb.y + ny * apart * wb / w));
                        }
                    }
                }
                if (worst < k_JointTolerance)
                {
                    break;
                }
            }
        }

        private static void Move(Rigidbody2D body, float dx, float dy)
        {
            if (body.freezeX)
            {
                dx = 0f;
            }
            if (body.freezeY)
            {
                dy = 0f;
            }
            if (dx == 0f && dy == 0f)
            {
                return;
            }
            Vector3 p = body.transform.position;
            body.transform.position = new Vector3(p.x + dx, p.y + dy, p.z);
        }

        private static Vector2 Masked(Rigidbody2D body, Vector2 v)
        {
            if (body.freezeX)
            {
                v.x = 0f;
            }
            if (body.freezeY)
            {
                v.y = 0f;
            }
            return v;
        }

        /// <summary>
        /// Moves each dynamic body's solid colliders out of the solid colliders that no dynamic body
        /// carries. A box that was above or beside the solid when the step began goes back that
        /// way; otherwise along the axis of least penetration. Velocity into the surface is lost,
        /// and friction takes some of the sliding speed.
        /// </summary>
        private static void PushOut(Rigidbody2D[] bodies, Snapshot scene, HashSet<long> linked)
        {
            foreach (Rigidbody2D body in bodies)
            {
                if (body == null || !body.simulated)
                {
                    continue;
                }
                List<int> own = scene.Own(body);
                if (own == null)
                {
                    continue;
                }
                for (int pass = 0; pass < k_PushOutPasses; pass++)
                {
                    bool moved = false;
                    foreach (int i in own)
                    {
                        Box2 box = scene.colliders[i].WorldBox();
                        for (int k = 0; k < scene.solids.Count; k++)
                        {
                            if (scene.Collides(body, scene.solids[k], linked) && Separate(body, box, scene.solidBoxes[k]))
                            {
                                moved = true;
                                box = scene.colliders[i].WorldBox();
                            }
                        }
                    }
                    if (!moved)
                    {
                        break;
                    }
                }
            }
        }

        private static bool Separate(Rigidbody2D body, Box2 a, Box2 s)
        {
            float overlapX = a.OverlapX(s);
            float overlapY = a.OverlapY(s);
            if (overlapX <= 0f)
            {
                return false;
            }

            // The same box where the body stood when the step began.
            Vector3 p = body.transform.position;
            float shiftX = p.x - body.stepStartX;
            float shiftY = p.y - body.stepStartY;
            Box2 before = a;
            before.minX -= shiftX;
            before.maxX -= shiftX;
            before.minY -= shiftY;
            before.maxY -= shiftY;
            bool apartX = before.OverlapX(s) <= k_ApartSlop;
            bool apartY = before.OverlapY(s) <= k_ApartSlop;

            bool alongY;
            float side;
            if (overlapY <= 0f)
            {
                // A fast fall (or rise) may carry a box right through a thin solid in one step.
                bool fellThrough = before.minY >= s.maxY - k_ApartSlop && a.maxY <= s.minY;
                bool roseThrough = before.maxY <= s.minY + k_ApartSlop && a.minY >= s.maxY;
                if (!fellThrough && !roseThrough)
                {
                    return false;
                }
                alongY = true;
                side = fellThrough ? 1f : -1f;
            }
            else if (apartY && !apartX)
            {
                alongY = true;
                side = before.centerY >= s.centerY ? 1f : -1f;
            }
            else if (apartX && !apartY)
            {
                alongY = false;
                side = before.centerX >= s.centerX ? 1f : -1f;
            }
            else
            {
                alongY = overlapY <= overlapX;
                side = alongY ? (a.centerY >= s.centerY ? 1f : -1f) : (a.centerX >= s.centerX ? 1f : -1f);
            }
            if (alongY && body.freezeY)
            {
                alongY = false;
                side = a.centerX >= s.centerX ? 1f : -1f;
            }
            else if (!alongY && body.freezeX)
            {
                alongY = true;
                side = a.centerY >= s.centerY ? 1f : -1f;
            }
            if ((alongY && body.freezeY) || (!alongY && body.freezeX))
            {
                return false;
            }

            Vector2 v = body.velocity;
            if (alongY)
            {
                float push = side > 0f ? s.maxY - a.minY : s.minY - a.maxY;
                body.transform.position = new Vector3(p.x, p.y + push, p.z);
                float into = -v.y * side;
                if (into > 0f)
                {
                    v.y = 0f;
                    v.x = Slow(v.x, k_Friction * into);
                }
            }
            else
            {
                float push = side > 0f ? s.maxX - a.minX : s.minX - a.maxX;
                body.transform.position = new Vector3(p.x + push, p.y, p.z);
                float into = -v.x * side;
                if (into > 0f)
                {
                    v.x = 0f;
                    v.y = Slow(v.y, k_Friction * into);
                }
            }
            body.velocity = v;
            return true;
        }

        private static float Slow(float speed, float by)
        {
            if (Math.Abs(speed) <= by)
            {
                return 0f;
            }
            return speed > 0f ? speed - by : speed + by;
        }

        /// <summary>
        /// Sends OnCollisionEnter2D to both sides of each contact that was not there the step before.
        /// </summary>
        private static void SendCollisionEnters(Rigidbody2D[] bodies, Snapshot scene, HashSet<long> linked)
        {
            HashSet<long> contacts = new HashSet<long>();
            List<KeyValuePair<int, int>> fresh = new List<KeyValuePair<int, int>>();
            foreach (Rigidbody2D body in bodies)
            {
                List<int> own = body.simulated ? scene.Own(body) : null;
                if (own == null)
                {
                    continue;
                }
                foreach (int i in own)
                {
                    Box2 a = scene.colliders[i].WorldBox();
                    for (int k = 0; k < scene.solids.Count; k++)
                    {
                        int j = scene.solids[k];
                        Box2 s = scene.solidBoxes[k];
                        if (!scene.Collides(body, j, linked) || a.OverlapX(s) <= -k_TouchSlop || a.OverlapY(s) <= -k_TouchSlop)
                        {
                            continue;
                        }
                        long key = Key(scene.colliders[i], scene.colliders[j]);
                        if (contacts.Add(key) && !s_Contacts.Contains(key))
                        {
                            fresh.Add(new KeyValuePair<int, int>(i, j));
                        }
                    }
                }
            }
            s_Contacts = contacts;

            // Only OnCollisionEnter2D is sent. Unity also sends OnCollisionStay2D while a contact
            // lasts and OnCollisionExit2D when it ends, and nothing here raises either.
            foreach (KeyValuePair<int, int> pair in fresh)
            {
                Collider2D mine = scene.colliders[pair.Key];
                Collider2D other = scene.colliders[pair.Value];
                if (mine != null && other != null)
                {
                    mine.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other, scene.owners[pair.Value]), SendMessageOptions.DontRequireReceiver);
                }
                // Checked again: the first handler may have destroyed either side.
                if (mine != null && other != null)
                {
                    other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(mine, scene.owners[pair.Key]), SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Finds the trigger pairs overlapping now and sends Exit for pairs that ended, Enter for new
        /// ones and Stay for those that go on. A pair with a destroyed side is just forgotten.
        /// </summary>
        private static void UpdateTriggers(Snapshot scene)
        {
            List<Collider2D> colliders = scene.colliders;
            List<Rigidbody2D> owners = scene.owners;
            List<ColliderPair> current = new List<ColliderPair>();
            HashSet<long> currentKeys = new HashSet<long>();
            List<Box2> boxes = new List<Box2>(colliders.Count);
            foreach (Collider2D c in colliders)
            {
                boxes.Add(c.WorldBox());
            }
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!colliders[i].isTrigger && !colliders[j].isTrigger)
                    {
                        continue;
                    }
                    if (owners[i] == null && owners[j] == null)
                    {
                        continue;
                    }
                    if (ReferenceEquals(owners[i], owners[j]))
                    {
                        continue;
                    }
                    if (boxes[i].OverlapX(boxes[j]) > -k_TouchSlop && boxes[i].OverlapY(boxes[j]) > -k_TouchSlop)
                    {
                        current.Add(new ColliderPair { a = colliders[i], b = colliders[j] });
                        currentKeys.Add(Key(colliders[i], colliders[j]));
                    }
                }
            }

            List<Message> messages = new List<Message>();
            foreach (ColliderPair pair in s_Triggers)
            {
                if (currentKeys.Contains(Key(pair.a, pair.b)))
                {
                    continue;
                }
                if (pair.a != null && pair.b != null && pair.a.gameObject != null && pair.b.gameObject != null)
                {
                    messages.Add(new Message { receiver = pair.a, other = pair.b, kind = MessageKind.Exit });
                    messages.Add(new Message { receiver = pair.b, other = pair.a, kind = MessageKind.Exit });
                }
            }
            foreach (ColliderPair pair in current)
            {
                MessageKind kind = s_TriggerKeys.Contains(Key(pair.a, pair.b)) ? MessageKind.Stay : MessageKind.Enter;
                messages.Add(new Message { receiver = pair.a, other = pair.b, kind = kind });
                messages.Add(new Message { receiver = pair.b, other = pair.a, kind = kind });
            }
            s_Triggers = current;
            s_TriggerKeys = currentKeys;

            foreach (Message m in messages)
            {
                if (m.receiver == null || m.receiver.gameObject == null)
                {
                    continue;
                }
                string method = m.kind == MessageKind.Enter ? "OnTriggerEnter2D" : m.kind == MessageKind.Stay ? "OnTriggerStay2D" : "OnTriggerExit2D";
                m.receiver.gameObject.SendMessage(method, m.other, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Order-free key of two objects, from their instance ids.
        /// </summary>
        private static long Key(Object a, Object b)
        {
            long x = (uint)a.GetInstanceID();
            long y = (uint)b.GetInstanceID();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }
    }

    /// <summary>
    /// 3D physics settings; the game only reads gravity.
    /// </summary>
    public static class Physics
    {
        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }
    }
}
