// The stand-in for Unity's engine: the UI components the scripts use, kept as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        float current, max = 1;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        // Held between 0 and maxValue; onValueChanged fires when it changes.
        public float value
        {
            get => current;
            set
            {
                // The lower bound is fixed at 0 in this stub, unlike Unity's Slider, which clamps
                // value between its minValue and maxValue.
                float v = Math.Clamp(value, 0, Math.Max(0, max));
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public class SliderEvent
        {
            List<Action<float>> calls = new List<Action<float>>();

            public void AddListener(Action<float> call) => calls.Add(call);

            public void Invoke(float v)
            {
                foreach (Action<float> call in calls)
                {
                    call(v);
                }
            }
        }
    }
}
