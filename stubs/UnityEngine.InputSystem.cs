// Stand-in for Unity's Input System package (UnityEngine.InputSystem) and the render pipeline's
// post-processing Volume (UnityEngine.Rendering). An action raises started, performed and canceled
// only while enabled; the host presses and releases it in place of a device.
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        private object _value;
        private bool _inProgress;

        public InputAction(string name) => this.name = name;

        public string name { get; }
        public bool enabled { get; private set; }

        public event Action<CallbackContext> started, performed, canceled;

        public void Enable() => enabled = true;

        /// <summary>An action in progress is canceled when it is disabled.</summary>
        public void Disable()
        {
            Release();
            enabled = false;
        }

        public TValue ReadValue<TValue>() where TValue : struct => _value is TValue value ? value : default;

        /// <summary>The control is actuated with this value (the host's device input).</summary>
        public void Press(object value)
        {
            if (!enabled) return;
            _value = value;
            if (!_inProgress) started?.Invoke(new CallbackContext(InputActionPhase.Started));
            _inProgress = true;
            performed?.Invoke(new CallbackContext(InputActionPhase.Performed));
        }

        public void Release()
        {
            if (!enabled || !_inProgress) return;
            _value = null;
            _inProgress = false;
            canceled?.Invoke(new CallbackContext(InputActionPhase.Canceled));
        }

        public readonly struct CallbackContext
        {
            public CallbackContext(InputActionPhase phase) => this.phase = phase;

            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action) => new() { action = action, name = action.name };
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Component
    {
        public float weight { get; set; }
    }
}
