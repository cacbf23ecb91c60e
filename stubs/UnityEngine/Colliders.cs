// Stand-in for Unity's 2D physics components (UnityEngine); Box2D is not rebuilt: axis-aligned boxes only.
using System;

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned box given by its centre and extents.
    /// </summary>
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f);
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return new Vector3(m_Extents.x * 2f, m_Extents.y * 2f, m_Extents.z * 2f); }
            set { m_Extents = new Vector3(value.x * 0.5f, value.y * 0.5f, value.z * 0.5f); }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
        }

        public Vector3 max
        {
            get { return m_Center + m_Extents; }
        }

        public override string ToString()
        {
            return "Center: " + m_Center + ", Extents: " + m_Extents;
        }
    }

    /// <summary>
    /// A world-space axis-aligned rectangle, the shape every query and step works on.
    /// </summary>
    internal struct Box2
    {
        public float minX;
        public float minY;
        public float maxX;
        public float maxY;

        public float centerX
        {
            get { return (minX + maxX) * 0.5f; }
        }

        public float centerY
        {
            get { return (minY + maxY) * 0.5f; }
        }

        /// <summary>
        /// Width of the overlap on x; negative when apart (minus the gap).
        /// </summary>
        public float OverlapX(Box2 other)
        {
            return Math.Min(maxX, other.maxX) - Math.Max(minX, other.minX);
        }

        public float OverlapY(Box2 other)
        {
            return Math.Min(maxY, other.maxY) - Math.Max(minY, other.minY);
        }

        public bool Contains(float x, float y)
        {
            return x >= minX && x <= maxX && y >= minY && y <= maxY;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>
        /// The Rigidbody2D this collider moves with: the nearest one on its GameObject or a parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>
        /// World-space bounds (z size 0, at the transform's z).
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Box2 b = WorldBox();
                return new Bounds(
                    new Vector3(b.centerX, b.centerY, transform.position.z),
                    new Vector3(b.maxX - b.minX, b.maxY - b.minY, 0f));
            }
        }

        internal abstract Box2 WorldBox();
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// Position + offset x lossyScale, size x |lossyScale|; rotation is ignored.
        /// </summary>
        internal override Box2 WorldBox()
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            Vector2 o = offset;
            float cx = p.x + o.x * s.x;
            float cy = p.y + o.y * s.y;
            float hx = Math.Abs(m_Size.x * s.x) * 0.5f;
            float hy = Math.Abs(m_Size.y * s.y) * 0.5f;
            Box2 b;
            b.minX = cx - hx;
            b.maxX = cx + hx;
            b.minY = cy - hy;
            b.maxY = cy + hy;
            return b;
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePositionX | FreezePositionY | FreezeRotation
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints = RigidbodyConstraints2D.None;

        // Runtime state: a clone starts at rest.
        private Vector2 m_Velocity;

        // Where the body stood when the current step began (used to tell from which side it came).
        internal float stepStartX;
        internal float stepStartY;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set { m_BodyType = value; }
        }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        internal bool freezeX
        {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0; }
        }

        internal bool freezeY
        {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0; }
        }

        /// <summary>
        /// A dynamic body that gravity, joints and push-out may move (not frozen on both axes).
        /// </summary>
        internal bool simulated
        {
            get { return m_BodyType == RigidbodyType2D.Dynamic && !(freezeX && freezeY); }
        }

        /// <summary>
        /// Share of a correction this body takes: 0 for kinematic, static or frozen bodies.
        /// </summary>
        internal float inverseMass
        {
            get
            {
                if (!simulated)
                {
                    return 0f;
                }
                return m_Mass > 0f ? 1f / m_Mass : 1f;
            }
        }
    }

    /// <summary>
    /// Keeps its body within distance of connectedBody (a rope link: it holds, it does not push).
    /// </summary>
    public class DistanceJoint2D : Behaviour
    {
        [SerializeField] private Rigidbody2D m_ConnectedBody;
        [SerializeField] private float m_Distance = 1f;
        [SerializeField] private bool m_AutoConfigureDistance = true;

        // Runtime state: whether the automatic distance has been measured yet.
        private bool m_DistanceMeasured;

        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; }
        }

        /// <summary>
        /// Setting a distance turns autoConfigureDistance off, so the value given is the one kept.
        /// </summary>
        public float distance
        {
            get { return m_Distance; }
            set
            {
                m_Distance = value;
                m_AutoConfigureDistance = false;
            }
        }

        /// <summary>
        /// When true, the distance is measured between the two bodies at the first physics step.
        /// </summary>
        public bool autoConfigureDistance
        {
            get { return m_AutoConfigureDistance; }
            set
            {
                m_AutoConfigureDistance = value;
                if (value)
                {
                    m_DistanceMeasured = false;
                }
            }
        }

        internal void MeasureIfNeeded(Rigidbody2D body)
        {
            if (!m_AutoConfigureDistance || m_DistanceMeasured)
            {
                return;
            }
            Vector3 a = body.transform.position;
            Vector3 b = m_ConnectedBody.transform.position;
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            m_Distance = (float)Math.Sqrt(dx * dx + dy * dy);
            m_DistanceMeasured = true;
        }
    }

    /// <summary>
    /// What OnCollisionEnter2D receives: the other side of the contact.
    /// </summary>
    public class Collision2D
    {
        private readonly Collider2D m_Collider;
        private readonly Rigidbody2D m_Rigidbody;

        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody)
        {
            m_Collider = collider;
            m_Rigidbody = rigidbody;
        }

        public Collider2D collider
        {
            get { return m_Collider; }
        }

        public Rigidbody2D rigidbody
        {
            get { return m_Rigidbody; }
        }

        /// <summary>
        /// The other body's Transform, or the other collider's when it has no body.
        /// </summary>
        public Transform transform
        {
            get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; }
        }

        public GameObject gameObject
        {
            get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; }
        }
    }

    /// <summary>
    /// One ray hit; true when it hit something.
    /// </summary>
    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        private Vector2 m_Point;
        private Vector2 m_Normal;
        private float m_Distance;
        private float m_Fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_Fraction = fraction;
        }

        public Collider2D collider
        {
            get { return m_Collider; }
        }

        /// <summary>
        /// The hit body's Transform, or the collider's when it has no body (as Unity does).
        /// </summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null)
                {
                    return null;
                }
                Rigidbody2D body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }

        public Vector2 point
        {
            get { return m_Point; }
        }

        public Vector2 normal
        {
            get { return m_Normal; }
        }

        public float distance
        {
            get { return m_Distance; }
        }

        public float fraction
        {
            get { return m_Fraction; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.m_Collider != null;
        }
    }
}
