// Stand-in for Unity's Camera and Input: an orthographic main camera turning screen points into
// world points, and the mouse / touch state that the console host feeds.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Live<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Maps as an unrotated orthographic camera whatever orthographic says; Unity also uses
            // rotation and perspective.
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }
    }

    public static class Input
    {
        static bool held;
        static int downFrame = -1;

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// The host presses, drags and lets go of the one finger (mouse button 0).
        /// </summary>
        public static void SetMouse(bool pressed, Vector3 position)
        {
            mousePosition = position;
            if (pressed && !held)
            {
                downFrame = Time.frameCount + 1;
            }
            held = pressed;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && downFrame == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // Always false here; Unity reports the frame the key went down.
            return false;
        }

        internal static void Reset()
        {
            held = false;
            downFrame = -1;
            mousePosition = Vector3.zero;
        }
    }
}
