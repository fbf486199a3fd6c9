// Plain stand-in for Unity UI (Text, Image, Button, Slider) and UnityEvent: nothing is drawn; the host
// reads the values and clicks the buttons.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent { }
    }

    public class Slider : Behaviour
    {
        float current;
        public SliderEvent onValueChanged = new SliderEvent();

        // as in Unity, a change of value tells the listeners
        public float value
        {
            get => current;
            set
            {
                // The value is stored without clamping, while Unity's Slider clamps it to minValue
                // and maxValue.
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public class SliderEvent : UnityEvent<float> { }
    }
}
