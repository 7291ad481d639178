// Stand-in for Unity's UnityEngine.UI (uGUI widgets) and UnityEngine.Audio (the audio mixer).
// What a widget or the mixer would show or play is printed as one line naming the object.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        private Sprite _sprite;
        private float _fillAmount = 1;
        private Material _material;

        public Material material => _material ??= new Material { name = name };

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = Screen.Print(this, "sprite", value);
        }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Screen.Print(this, "fill", value);
        }
    }

    public class Slider : Component
    {
        private float _value;

        public UnityEvent<float> onValueChanged { get; } = new();

        /// <summary>A new value, kept between 0 and 1, raises onValueChanged.</summary>
        public float value
        {
            get => _value;
            set
            {
                value = System.Math.Clamp(value, 0, 1);
                if (_value == value) return;
                _value = Screen.Print(this, "value", value);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Button : Component
    {
        private bool _interactable = true;

        public bool interactable
        {
            get => _interactable;
            set => _interactable = Screen.Print(this, "interactable", value);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value)
        {
            Screen.Print(this, $"{name} = {value:0.##} dB");
            return true;
        }
    }
}
