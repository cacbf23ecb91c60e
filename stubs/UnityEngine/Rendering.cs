// Stand-in for Unity's renderers, materials and particle systems (UnityEngine); holds state only, draws no pictures.
namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        // A new line has two points, as in Unity.
        [SerializeField] private Vector3[] m_Positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                int count = value < 0 ? 0 : value;
                Vector3[] positions = new Vector3[count];
                System.Array.Copy(m_Positions, positions, System.Math.Min(count, m_Positions.Length));
                m_Positions = positions;
            }
        }

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        public float endWidth
        {
            get { return m_EndWidth; }
            set { m_EndWidth = value; }
        }

        /// <summary>
        /// Sets the first positionCount points from the array; the count itself does not change.
        /// </summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null)
            {
                return;
            }
            System.Array.Copy(positions, m_Positions, System.Math.Min(positions.Length, m_Positions.Length));
        }

    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>
        /// Removes the trail's points. The stand-in keeps none, so there is nothing to remove.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;

        private bool m_Playing;
        private float m_StartTime;

        /// <summary>
        /// A handle on the system's main settings; setting a value changes the system itself.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>
        /// True from Play until Stop, or until duration seconds of game time have passed.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Playing && Time.time < m_StartTime + m_Duration; }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
