// Stand-in for TextMeshPro (TMPro) and Cinemachine (Unity.Cinemachine): a text prints what it
// would show; the camera parts only hold the settings that the game's scripts set.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Component
    {
        private string _text;
        private Color _color = Color.white;

        public string text
        {
            get => _text;
            set
            {
                _text = value;
                Screen.Print(this, $"text \"{value?.Replace('\n', ' ')}\"");
            }
        }

        public Color color
        {
            get => _color;
            set => _color = Screen.Print(this, "colour", value);
        }
    }
}

namespace Unity.Cinemachine
{
    public class CinemachineCamera : MonoBehaviour
    {
    }

    public class CinemachinePositionComposer : MonoBehaviour
    {
        public LookaheadSettings Lookahead;

        public struct LookaheadSettings
        {
            public bool Enabled;
        }
    }
}
