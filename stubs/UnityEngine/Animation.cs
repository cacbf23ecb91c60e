// Stand-in for Unity's animation (UnityEngine: AnimationClip, Animation, Animator, RuntimeAnimatorController); holds state only, moves nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;

        /// <summary>
        /// Seconds the clip lasts.
        /// </summary>
        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
    }

    /// <summary>
    /// The legacy Animation component: a default clip and named clips. Playing a clip records which
    /// one is playing and when it ends in game time.
    /// </summary>
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Clip;
        [SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] private List<string> m_ClipNames = new List<string>();

        private AnimationClip m_Playing;
        private float m_Elapsed;

        /// <summary>
        /// The default clip, played by Play().
        /// </summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool isPlaying
        {
            get { return m_Playing != null; }
        }

        /// <summary>
        /// Adds a clip that Play(newName) and GetClip(newName) find.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            int index = m_ClipNames.IndexOf(newName);
            if (index >= 0)
            {
                m_Clips[index] = clip;
            }
            else
            {
                m_ClipNames.Add(newName);
                m_Clips.Add(clip);
            }
        }

        public AnimationClip GetClip(string name)
        {
            int index = m_ClipNames.IndexOf(name);
            if (index >= 0)
            {
                return m_Clips[index];
            }
            if (m_Clip != null && m_Clip.name == name)
            {
                return m_Clip;
            }
            return null;
        }

        public bool Play()
        {
            if (m_Clip == null)
            {
                return false;
            }
            StartClip(m_Clip);
            return true;
        }

        public bool Play(string animation)
        {
            AnimationClip found = GetClip(animation);
            if (found == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            StartClip(found);
            return true;
        }

        public void Stop()
        {
            m_Playing = null;
        }

        void StartClip(AnimationClip clip)
        {
            m_Playing = clip;
            m_Elapsed = 0f;
        }

        internal override void EngineUpdate()
        {
            if (m_Playing == null)
            {
                return;
            }
            m_Elapsed += Time.deltaTime;
            if (m_Elapsed >= m_Playing.length - 0.0001f)
            {
                m_Playing = null;
            }
        }

        internal override void OnEngineDisable()
        {
            m_Playing = null;
        }
    }

    /// <summary>
    /// An animator controller asset: its clips, and the animation events its integer-driven states
    /// fire. Shared by every Animator that uses it (Instantiate does not copy it).
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        [System.Serializable]
        internal class AnimationEventEntry
        {
            public string parameter;
            public int value;
            public AnimationClip clip;
            public string method;
            public float time;
        }

        [SerializeField] private AnimationClip[] m_AnimationClips = new AnimationClip[0];
        [SerializeField] private List<AnimationEventEntry> m_Events = new List<AnimationEventEntry>();

        public AnimationClip[] animationClips
        {
            get { return m_AnimationClips; }
            set { m_AnimationClips = value ?? new AnimationClip[0]; }
        }

        /// <summary>
        /// When the integer parameter becomes value, clip plays and its animation event calls method
        /// on the GameObject time seconds later. The clip joins animationClips if it is not there.
        /// </summary>
        public void AddEvent(string parameter, int value, AnimationClip clip, string method, float time)
        {
            if (clip != null && System.Array.IndexOf(m_AnimationClips, clip) < 0)
            {
                AnimationClip[] clips = new AnimationClip[m_AnimationClips.Length + 1];
                m_AnimationClips.CopyTo(clips, 0);
                clips[clips.Length - 1] = clip;
                m_AnimationClips = clips;
            }
            m_Events.Add(new AnimationEventEntry
            {
                parameter = parameter,
                value = value,
                clip = clip,
                method = method,
                time = time
            });
        }

        internal List<AnimationEventEntry> EventsFor(string parameter, int value)
        {
            List<AnimationEventEntry> found = new List<AnimationEventEntry>();
            foreach (AnimationEventEntry entry in m_Events)
            {
                if (entry.parameter == parameter && entry.value == value)
                {
                    found.Add(entry);
                }
            }
            return found;
        }
    }

    /// <summary>
    /// Keeps parameters and the current state's name. Setting an integer parameter to a value the
    /// controller names an event for calls that event's method by name after its time in game time.
    /// </summary>
    public class Animator : Behaviour
    {
        private class PendingEvent
        {
            public string parameter;
            public string method;
            public float remaining;
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;

        /// <summary>
        /// The last state played by name, or "Parameter=value" after an integer parameter changed.
        /// </summary>
        [System.NonSerialized] public string currentState = "";

        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private readonly List<PendingEvent> m_Pending = new List<PendingEvent>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public void Play(string stateName)
        {
            m_Pending.Clear();
            currentState = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(stateName);
        }

        public int GetInteger(string name)
        {
            int value;
            m_Integers.TryGetValue(name, out value);
            return value;
        }

        public void SetInteger(string name, int value)
        {
            if (GetInteger(name) == value)
            {
                return;
            }
            m_Integers[name] = value;
            currentState = name + "=" + value;
            m_Pending.RemoveAll(p => p.parameter == name);
            if (m_Controller == null || !isActiveAndEnabled)
            {
                return;
            }
            foreach (RuntimeAnimatorController.AnimationEventEntry entry in m_Controller.EventsFor(name, value))
            {
                m_Pending.Add(new PendingEvent
                {
                    parameter = name,
                    method = entry.method,
                    remaining = entry.time
                });
            }
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        internal override void EngineUpdate()
        {
            if (m_Pending.Count == 0)
            {
                return;
            }
            foreach (PendingEvent p in m_Pending)
            {
                p.remaining -= Time.deltaTime;
            }
            // Due events leave the list before their methods run, so a method that sets a
            // parameter again only affects later events.
            List<PendingEvent> due = m_Pending.FindAll(p => p.remaining <= 0.0001f);
            m_Pending.RemoveAll(p => due.Contains(p));
            foreach (PendingEvent p in due)
            {
                gameObject.SendMessage(p.method, null, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal override void OnEngineDisable()
        {
            m_Pending.Clear();
        }
    }
}
