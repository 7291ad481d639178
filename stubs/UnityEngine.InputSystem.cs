// Stand-in for Unity's Input System package (UnityEngine.InputSystem) and the render pipeline's
// post-processing Volume (UnityEngine.Rendering). An action raises started, performed and canceled
// only while enabled; the host presses and releases it in place of a device.
using System;
using System.Collections.Generic;
using System.Linq;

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
        private readonly List<Action<CallbackContext>> _started = new(), _performed = new(), _canceled = new();
        private object _value;
        private bool _inProgress;

        public InputAction(string name) => this.name = name;

        public string name { get; }
        public bool enabled { get; private set; }

        /// <summary>A callback is held once: adding it again changes nothing.</summary>
        public event Action<CallbackContext> started
        {
            add => Add(_started, value);
            remove => _started.Remove(value);
        }

        public event Action<CallbackContext> performed
        {
            add => Add(_performed, value);
            remove => _performed.Remove(value);
        }

        public event Action<CallbackContext> canceled
        {
            add => Add(_canceled, value);
            remove => _canceled.Remove(value);
        }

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
            if (!_inProgress) Raise(_started, InputActionPhase.Started);
            _inProgress = true;
            Raise(_performed, InputActionPhase.Performed);
        }

        public void Release()
        {
            if (!enabled || !_inProgress) return;
            _value = null;
            _inProgress = false;
            Raise(_canceled, InputActionPhase.Canceled);
        }

        private static void Add(List<Action<CallbackContext>> callbacks, Action<CallbackContext> callback)
        {
            if (!callbacks.Contains(callback)) callbacks.Add(callback);
        }

        private static void Raise(List<Action<CallbackContext>> callbacks, InputActionPhase phase)
        {
            foreach (var callback in callbacks.ToList()) callback(new CallbackContext(phase));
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
