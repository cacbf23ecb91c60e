// Stand-in for the Unity player loop: the scene's roots, the life cycle (Awake, OnEnable, Start,
// Update, FixedUpdate, OnDisable, OnDestroy, messages by name), coroutines, Invoke, Destroy and game
// time advanced by frames. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Stored only: Frame never reads it, so game time and deltaTime run at full speed at any
        /// value, unlike Unity, where it scales both.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Dictionary<Type, Array> liveCache = new Dictionary<Type, Array>();
        internal static readonly HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
        static int version;
        static int cacheVersion = -1;
        static float fixedTime;
        internal static bool building;

        /// <summary>
        /// Where log lines go; the console host points it at its output.
        /// </summary>
        public static TextWriter Out { get; set; } = Console.Out;

        /// <summary>
        /// Also receives every log line (tests read what the program wrote).
        /// </summary>
        public static event Action<string> Logged;

        public static void Log(string line)
        {
            Out?.WriteLine(line);
            Logged?.Invoke(line);
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ----- Scene -----

        /// <summary>
        /// The scene's shape changed (objects added, moved, activated or destroyed).
        /// </summary>
        internal static void Changed()
        {
            version++;
        }

        internal static void AddRoot(GameObject go)
        {
            Changed();
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            Changed();
            roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return roots.IndexOf(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (roots.Remove(go))
            {
                roots.Insert(Mathf.Clamp(index, 0, roots.Count), go);
            }
        }

        public static IEnumerable<GameObject> SceneRoots()
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.destroyed && !go.isAsset)
                {
                    yield return go;
                }
            }
        }

        /// <summary>
        /// A GameObject that is an asset: neither it nor anything under it wakes or is found.
        /// </summary>
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            RemoveRoot(go);
            return go;
        }

        public static void BeginBuild()
        {
            building = true;
        }

        public static void EndBuild()
        {
            building = false;
            foreach (GameObject go in SceneRoots())
            {
                WakeTree(go);
            }
        }

        /// <summary>
        /// Drops the whole scene at once, without callbacks, and starts game time again.
        /// </summary>
        public static void ResetScene()
        {
            foreach (GameObject go in roots.ToArray())
            {
                MarkDestroyed(go);
            }
            roots.Clear();
            pendingDestroys.Clear();
            invokers.Clear();
            Changed();
            Time.time = 0;
            Time.frameCount = 0;
            fixedTime = 0;
            building = false;
            Input.Reset();
            Physics2D.Clear();
            DG.Tweening.TweenRunner.Clear();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    mb.coroutines.Clear();
                    mb.invokes.Clear();
                }
            }
            foreach (Transform ch in go.transform.children)
            {
                MarkDestroyed(ch.gameObject);
            }
        }

        /// <summary>
        /// Components on active scene objects, in hierarchy order.
        /// </summary>
        internal static T[] Live<T>()
        {
            if (cacheVersion != version)
            {
                liveCache.Clear();
                cacheVersion = version;
            }
            if (liveCache.TryGetValue(typeof(T), out Array cached))
            {
                return (T[])cached;
            }
            List<T> list = new List<T>();
            foreach (GameObject go in roots)
            {
                if (!go.isAsset)
                {
                    CollectLive(go, list);
                }
            }
            T[] result = list.ToArray();
            liveCache[typeof(T)] = result;
            return result;
        }

        static void CollectLive<T>(GameObject go, List<T> list)
        {
            if (!go.activeSelf || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            foreach (Transform ch in go.transform.children)
            {
                CollectLive(ch.gameObject, list);
            }
        }

        // ----- Life cycle -----

        internal static void WakeTree(GameObject go)
        {
            if (building || !go.InScene || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (Transform ch in go.transform.children.ToArray())
            {
                if (go.activeInHierarchy && ch.gameObject.activeSelf)
                {
                    WakeTree(ch.gameObject);
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour mb)
                {
                    CallMessage(mb, "Awake", null);
                }
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                if (b is MonoBehaviour mb)
                {
                    CallMessage(mb, "OnEnable", null);
                }
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.live)
            {
                return;
            }
            b.live = false;
            b.OnEngineDisable();
            if (b is MonoBehaviour mb)
            {
                CallMessage(mb, "OnDisable", null);
            }
        }

        internal static void ActivityChanged(GameObject go, bool nowActive)
        {
            if (building || !go.InScene)
            {
                return;
            }
            if (nowActive)
            {
                WakeTree(go);
            }
            else
            {
                SleepTree(go);
            }
        }

        static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Sleep(b);
                    if (b is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform ch in go.transform.children.ToArray())
            {
                SleepTree(ch.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || !b.gameObject.InScene || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b);
            }
        }

        // ----- Destroy -----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            Changed();
            if (obj is GameObject go)
            {
                DestroyTree(go);
                if (go.transform.parentT != null)
                {
                    go.transform.parentT.children.Remove(go.transform);
                }
                else
                {
                    RemoveRoot(go);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    Sleep(b);
                    if (b.awoken && b is MonoBehaviour mb)
                    {
                        CallMessage(mb, "OnDestroy", null);
                        mb.StopAllCoroutines();
                        mb.invokes.Clear();
                    }
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            bool scene = go.InScene;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && scene)
                {
                    Sleep(b);
                }
            }
            foreach (Transform ch in go.transform.children.ToArray())
            {
                DestroyTree(ch.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && scene && mb.awoken)
                {
                    CallMessage(mb, "OnDestroy", null);
                }
                if (c is MonoBehaviour m)
                {
                    m.coroutines.Clear();
                    m.invokes.Clear();
                }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // ----- Messages -----

        static MethodInfo FindMessage(Type type, string method)
        {
            if (!methodCache.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                methodCache[type] = byName;
            }
            if (byName.TryGetValue(method, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == method && m.GetParameters().Length <= 1 && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            byName[method] = found;
            return found;
        }

        /// <summary>
        /// Calls a message by name; an exception is logged and the frame goes on, as in Unity.
        /// </summary>
        internal static object CallMessage(MonoBehaviour mb, string method, object arg)
        {
            MethodInfo m = FindMessage(mb.GetType(), method);
            if (m == null)
            {
                return null;
            }
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator routine && mb.gameObject.activeInHierarchy)
                {
                    mb.StartCoroutine(routine);
                }
                return r;
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        // ----- Coroutines -----

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                co.waitUntil = -1;
                co.waitOp = null;
                co.waitFor = null;
                co.lastFrame = Time.frameCount;
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object cur = top.Current;
                if (cur is WaitForSeconds w)
                {
                    co.waitUntil = Time.time + w.seconds;
                }
                else if (cur is AsyncOperation op)
                {
                    co.waitOp = op;
                }
                else if (cur is Coroutine other)
                {
                    co.waitFor = other;
                }
                else if (cur is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // Any other yielded value, null included, waits for the coroutine pass of a later
                // frame; no yield type here resumes after the fixed step or at end of frame as
                // Unity's WaitForFixedUpdate and WaitForEndOfFrame do.
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            if (co.lastFrame == Time.frameCount)
            {
                return false;
            }
            if (co.waitOp != null)
            {
                return co.waitOp.isDone;
            }
            if (co.waitFor != null)
            {
                return co.waitFor.done;
            }
            return Time.time >= co.waitUntil - 0.00001f;
        }

        // ----- Frames -----

        /// <summary>
        /// Runs one frame of game time.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Game time moves a fixed 1/60 s per call with no real clock behind it, unlike Unity's
            // measured frame time.
            Time.time += FrameTime;
            Time.deltaTime = FrameTime;

            // As in Unity, a new behaviour's Start comes before its first physics step.
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 0.00001f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                {
                    if (mb.live && mb.started && mb.isActiveAndEnabled)
                    {
                        CallMessage(mb, "FixedUpdate", null);
                    }
                }
                Guard(() => Physics2D.Step(Time.fixedDeltaTime));
            }
            Time.deltaTime = FrameTime;

            RunStarts();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.started && mb.live && mb.isActiveAndEnabled)
                {
                    CallMessage(mb, "Update", null);
                }
            }
            foreach (Behaviour b in Live<Behaviour>())
            {
                if (b.live && b.isActiveAndEnabled)
                {
                    Behaviour cur = b;
                    Guard(() => cur.EngineUpdate());
                }
            }
            Guard(() => DG.Tweening.TweenRunner.Update(FrameTime));

            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (!co.done && Ready(co))
                    {
                        Step(co);
                    }
                }
            }
            RunInvokes();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.started && mb.live && mb.isActiveAndEnabled)
                {
                    CallMessage(mb, "LateUpdate", null);
                }
            }

            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
            {
                if (Time.time >= d.Value - 0.00001f)
                {
                    pendingDestroys.Remove(d);
                    if (!d.Key.destroyed)
                    {
                        DestroyNow(d.Key);
                    }
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (!mb.started && mb.live && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in new List<MonoBehaviour>(invokers))
            {
                if (mb.destroyed || mb.invokes.Count == 0)
                {
                    invokers.Remove(mb);
                    continue;
                }
                foreach (KeyValuePair<string, float> inv in mb.invokes.ToArray())
                {
                    if (Time.time >= inv.Value - 0.00001f && mb.invokes.Remove(inv) && !mb.destroyed)
                    {
                        CallMessage(mb, inv.Key, null);
                    }
                }
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>
        /// Runs frames until the given seconds of game time have passed.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }
    }
}
