// Stand-in for Unity's UI package (UnityEngine.UI), its events (UnityEngine.Events) and event
// triggers (UnityEngine.EventSystems): controls keep their state, and their events let the host wire
// them to the scripts' handlers as a scene does.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }

        /// <summary>A control's value set: the event fires when it changes, as in Unity.</summary>
        internal void Change(ref T0 field, T0 value)
        {
            if (EqualityComparer<T0>.Default.Equals(field, value))
                return;
            field = value;
            Invoke(value);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The pointer's enter and exit over an object, wired by the scene.</summary>
    public class EventTrigger : Behaviour
    {
        public UnityEvent pointerEnter = new UnityEvent();
        public UnityEvent pointerExit = new UnityEvent();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        private string value = "";
        public Color color = Color.white;

        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (!Engine.Quiet && gameObject.activeSelf)
                    Engine.Report("text", name + ": " + value);
            }
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        private float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set => onValueChanged.Change(ref current, value);
        }
    }

    public class Toggle : Behaviour
    {
        private bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set => onValueChanged.Change(ref on, value);
        }
    }

    public class InputField : Behaviour
    {
        private string current = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get => current;
            set => onValueChanged.Change(ref current, value);
        }
    }
}
