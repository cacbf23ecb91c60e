// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events); holds state only, draws no pictures.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added from code are runtime state: a clone starts with none.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_Listeners;

        private List<UnityAction> Listeners
        {
            get
            {
                if (m_Listeners == null)
                {
                    m_Listeners = new List<UnityAction>();
                }
                return m_Listeners;
            }
        }

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        /// <summary>
        /// Calls the listeners in the order they were added. A listener added or removed during the
        /// call takes effect from the next Invoke. An exception stops the call and goes to the caller.
        /// </summary>
        public void Invoke()
        {
            UnityAction[] calls = Listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                calls[i]();
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// Kept between 0 and 1.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool IsInteractable()
        {
            return m_Interactable;
        }

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get
            {
                if (m_OnClick == null)
                {
                    m_OnClick = new ButtonClickedEvent();
                }
                return m_OnClick;
            }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// What a tap does: when the button is active and interactable, invokes onClick and returns
        /// true. A listener's exception is logged with its stack and the tap still counts.
        /// </summary>
        public bool Click()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            try
            {
                onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private TextAnchor m_ChildAlignment;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }
}
