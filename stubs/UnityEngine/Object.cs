// Stand-in for Unity's object model (UnityEngine.Object): names, cloning, destroying, finding, and
// the null-equality of destroyed objects. Only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        /// <summary>
        /// Ids here count up from 1 for every object, whatever made it; in Unity, objects created
        /// at runtime get negative ids.
        /// </summary>
        readonly int instanceId = nextId++;
        internal bool destroyed;

        public string name { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) && IsNull(b))
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        // ----- Instantiate -----

        public static GameObject Instantiate(GameObject original)
        {
            return Cloner.Clone(original, null, null, null);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Cloner.Clone(original, parent, null, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, position, rotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, (Transform)null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
            {
                return (T)(Object)Cloner.Clone(go, parent, null, null);
            }
            if (original is Component c)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                Cloner.Clone(c.gameObject, parent, null, null, map);
                return (T)map[c];
            }
            return (T)Cloner.CloneAsset(original);
        }

        // ----- Destroy -----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        // ----- Find -----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t in Engine.Live<T>())
            {
                return t;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.Live<T>()).ToArray();
        }
    }

    /// <summary>
    /// Deep clone of a GameObject subtree, copying fields the way Unity serializes them.
    /// </summary>
    internal static class Cloner
    {
        /// <summary>
        /// A null original ends in a NullReferenceException inside CloneTree; Unity's Instantiate
        /// throws an ArgumentException saying the object to instantiate is null.
        /// </summary>
        public static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion? rotation, Dictionary<Object, Object> map = null)
        {
            if (map == null)
            {
                map = new Dictionary<Object, Object>();
            }
            bool wasBuilding = Engine.building;
            Engine.building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(original, map);
                clone.name = original.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component src)
                    {
                        CopyFields(src, (Component)pair.Value, map);
                    }
                }
                clone.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    clone.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.building = wasBuilding;
            }
            Engine.WakeTree(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            dst.SetActiveSilently(src.activeSelf);
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform st = src.transform;
            dst.transform.CopyLocal(st);
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = dst.AddComponentRaw(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).SetEnabledSilently(b.enabled);
                }
                map[c] = nc;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneTree(st.GetChild(i).gameObject, map);
                child.transform.SetParentRaw(dst.transform);
            }
            return dst;
        }

        public static Object CloneAsset(Object original)
        {
            Object o = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, o, new Dictionary<Object, Object>());
            o.name = original.name + "(Clone)";
            return o;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerializedField(f))
                    {
                        continue;
                    }
                    object v = f.GetValue(src);
                    if (TryCopyValue(f.FieldType, v, map, out object copy))
                    {
                        f.SetValue(dst, copy);
                    }
                }
            }
        }

        /// <summary>
        /// Serialized fields are never null in Unity: empty strings, lists, arrays and
        /// [Serializable] objects are made for them, as the inspector does.
        /// </summary>
        public static void InitSerialized(object obj)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerializedField(f) || f.GetValue(obj) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                    {
                        f.SetValue(obj, "");
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(obj, Activator.CreateInstance(ft));
                    }
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        f.SetValue(obj, Activator.CreateInstance(ft));
                    }
                }
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (f.IsPublic)
            {
                return true;
            }
            return f.IsDefined(typeof(SerializeField), false);
        }

        static bool TryCopyValue(Type type, object v, Dictionary<Object, Object> map, out object copy)
        {
            copy = null;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                copy = v;
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = v as Object;
                if (!ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped))
                {
                    copy = mapped;
                }
                else
                {
                    copy = o;
                }
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.IsArray)
            {
                if (v == null)
                {
                    return true;
                }
                Array a = (Array)v;
                Type et = type.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (TryCopyValue(et, a.GetValue(i), map, out object e))
                    {
                        na.SetValue(e, i);
                    }
                }
                copy = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (v == null)
                {
                    return true;
                }
                Type et = type.GetGenericArguments()[0];
                IList nl = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    TryCopyValue(et, item, map, out object e);
                    nl.Add(e);
                }
                copy = nl;
                return true;
            }
            if (type.IsValueType)
            {
                // Any struct value is copied whole here, so Object references inside it are not
                // remapped to the clone, and lists or class objects inside it stay shared with the
                // original. Unity copies a [Serializable] struct field by field, remapping
                // references as for other fields, and does not serialize other custom structs at
                // all, so their fields in the clone are left at their defaults.
                copy = v;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType)
            {
                if (v == null)
                {
                    return false;
                }
                // The copy is built from the value's runtime type, so a subclass instance stays a
                // subclass in the clone; Unity serializes a plain serializable field by its
                // declared type, so its clone would hold the base class.
                object n = Activator.CreateInstance(v.GetType(), true);
                InitSerialized(n);
                CopyFields(v, n, map);
                copy = n;
                return true;
            }
            return false;
        }
    }
}
