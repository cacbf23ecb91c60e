// Stand-in for Unity's Transform and RectTransform: hierarchy, sibling order, position, scale and a
// z rotation. World position = parent's world position + parent's scale x local position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localScl = Vector3.one;
        float localZ;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in cur.children)
                {
                    if (c.gameObject.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                cur = found;
            }
            return cur;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position;
            float wz = WorldZ;
            Vector3 ws = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            bool wasScene = gameObject.InScene;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                localZ = wz - (parentT != null ? parentT.WorldZ : 0);
                Vector3 ps = parentT != null ? parentT.lossyScale : Vector3.one;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (wasScene && gameObject.InScene && wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActivityChanged(gameObject, gameObject.activeInHierarchy);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            Engine.Changed();
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                Engine.RemoveRoot(gameObject);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                Engine.AddRoot(gameObject);
            }
        }

        internal void CopyLocal(Transform src)
        {
            localPos = src.localPos;
            localScl = src.localScl;
            localZ = src.localZ;
        }

        /// <summary>
        /// Used when AddComponent&lt;RectTransform&gt; replaces a plain Transform.
        /// </summary>
        internal void TakeOver(Transform old)
        {
            Attach(old.gameObject);
            CopyLocal(old);
            parentT = old.parentT;
            if (parentT != null)
            {
                parentT.children[parentT.children.IndexOf(old)] = this;
            }
            foreach (Transform c in old.children)
            {
                c.parentT = this;
                children.Add(c);
            }
        }

        public int GetSiblingIndex()
        {
            return parentT != null ? parentT.children.IndexOf(this) : Engine.RootIndex(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentT == null)
            {
                Engine.SetRootIndex(gameObject, index);
                return;
            }
            parentT.children.Remove(this);
            index = Mathf.Clamp(index, 0, parentT.children.Count);
            parentT.children.Insert(index, this);
        }

        static float Wrap(float z)
        {
            z %= 360f;
            return z < 0 ? z + 360f : z;
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get
            {
                if (parentT == null)
                {
                    return localPos;
                }
                Vector3 pp = parentT.position;
                Vector3 ps = parentT.lossyScale;
                // The parent's rotation is not applied to the offset here, unlike Unity, which
                // rotates the local position by the parent's rotation before adding it.
                return new Vector3(pp.x + ps.x * localPos.x, pp.y + ps.y * localPos.y, pp.z + ps.z * localPos.z);
            }
            set
            {
                if (parentT == null)
                {
                    localPos = value;
                    return;
                }
                Vector3 pp = parentT.position;
                Vector3 ps = parentT.lossyScale;
                localPos = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
            }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentT == null)
                {
                    return localScl;
                }
                Vector3 ps = parentT.lossyScale;
                return new Vector3(ps.x * localScl.x, ps.y * localScl.y, ps.z * localScl.z);
            }
        }

        internal float WorldZ
        {
            get { return localZ + (parentT != null ? parentT.WorldZ : 0); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, WorldZ); }
            // Only the z angle is kept; x and y rotation are dropped, unlike Unity, which stores
            // the full rotation.
            set { localZ = value.eulerAngles.z - (parentT != null ? parentT.WorldZ : 0); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(0, 0, localZ); }
            set { localZ = value.eulerAngles.z; }
        }

        public Vector3 eulerAngles
        {
            // x and y always read as 0 in this stub; Unity returns all three angles of the world
            // rotation.
            get { return new Vector3(0, 0, Wrap(WorldZ)); }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 right
        {
            get
            {
                // Built from the world z angle alone; in Unity, right and up follow the full 3D
                // rotation.
                float a = WorldZ * Mathf.Deg2Rad;
                return new Vector3((float)System.Math.Cos(a), (float)System.Math.Sin(a), 0);
            }
        }

        public Vector3 up
        {
            get
            {
                float a = WorldZ * Mathf.Deg2Rad;
                return new Vector3(-(float)System.Math.Sin(a), (float)System.Math.Cos(a), 0);
            }
        }

        public new T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return default(T);
            }
            T c = gameObject.GetComponent<T>();
            if (c != null)
            {
                return c;
            }
            foreach (Transform ch in children)
            {
                T r = ch.GetComponentInChildren<T>(includeInactive);
                if (r != null)
                {
                    return r;
                }
            }
            return default(T);
        }

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return;
            }
            list.AddRange(gameObject.GetComponents<T>());
            foreach (Transform ch in children)
            {
                ch.Collect(list, includeInactive);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = Vector2.zero;
        public Vector2 anchorMax = Vector2.one;
        public Vector2 sizeDelta = Vector2.zero;
        /// <summary>
        /// Plain fields: setting anchoredPosition or sizeDelta moves or resizes nothing in this
        /// stub, unlike Unity, where they drive the rect's position and size.
        /// </summary>
        public Vector2 anchoredPosition = Vector2.zero;
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
