// Stand-in for the Unity engine (not Unity's code): the UI components keep their values only.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg)
        {
            foreach (Action<T0> call in listeners.ToArray()) call(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        float fill = 1f;

        public Sprite sprite;
        public Color color = Color.white;

        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public Image targetGraphic;

        public Image image
        {
            get => targetGraphic ? targetGraphic : GetComponent<Image>();
            set => targetGraphic = value;
        }
    }

    public class Slider : Behaviour
    {
        float current;

        public float minValue = 0f;
        public float maxValue = 1f;

        [NonSerialized] public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Clamped to minValue..maxValue; a change calls the listeners.</summary>
        public float value
        {
            get => current;
            set
            {
                // Math.Clamp throws when minValue is above maxValue, which Unity's slider does
                // not.
                float v = Math.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
