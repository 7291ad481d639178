// Stand-in for the Unity engine's core API (UnityEngine), which no registry serves: objects and
// components, transforms, 2D maths, a small 2D physics step, audio, sprites, animators and the
// application calls that the game's scripts make. Nothing is drawn or heard: what the screen or
// speakers would show is printed as one line naming the object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Screen
    {
        /// <summary>Only the loaded scene is drawn: a destroyed or unloaded object shows nothing.</summary>
        internal static void Print(Object target, string what)
        {
            var owner = target as GameObject ?? (target as Component)?.gameObject;
            if (owner == null || SceneManager.Objects.Contains(owner))
                Console.WriteLine($"{target.name}: {what}");
        }

        /// <summary>Prints a property's new value and hands it back to be stored.</summary>
        internal static T Print<T>(Object target, string property, T value)
        {
            Print(target, $"{property} {value}");
            return value;
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Clones the original's GameObject with its components into the loaded scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only the components are copied, each by a shallow MemberwiseClone, and the clone
            // gets a new Transform; child objects are not copied, whereas Unity's Instantiate
            // duplicates the whole hierarchy beneath the original.
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            foreach (var component in source.components.Skip(1))
                clone.Attach(component.CloneInto(clone));
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return original is GameObject ? (T)(Object)clone : (T)(Object)clone.components.ElementAt(source.components.ToList().IndexOf((Component)(Object)original));
        }

        /// <summary>Takes a GameObject out of the loaded scene; its behaviours hear OnDestroy.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is removed, and at once; Unity's Destroy also removes a component
            // or an asset and waits until the end of the frame.
            if (obj is GameObject gameObject && SceneManager.Objects.Remove(gameObject))
            {
                gameObject.destroyed = true;
                gameObject.SendMessage("OnDestroy");
            }
        }

        public override string ToString() => name;
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new();
        private bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            SceneManager.Objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)_components[0];
        public IEnumerable<Component> components => _components;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A destroyed object throws when it is used again, as the engine's do.</summary>
        internal bool destroyed { get; set; }

        private void ThrowIfDestroyed()
        {
            if (destroyed) throw new MissingReferenceException($"{name} has been destroyed");
        }

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (_active == value) return;
            _active = value;
            Screen.Print(this, value ? "shown" : "hidden");
        }

        /// <summary>A Transform type (RectTransform) replaces the object's transform.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            if (component is Transform)
                _components.RemoveAt(0);
            Attach(component, component is Transform ? 0 : _components.Count);
            return component;
        }

        internal void Attach(Component component, int index = -1)
        {
            component.gameObject = this;
            _components.Insert(index < 0 ? _components.Count : index, component);
        }

        public T GetComponent<T>()
        {
            ThrowIfDestroyed();
            return _components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method, private or public, on each of the object's behaviours that has
        /// it; value is its one argument, converted to the parameter's type. Tells whether any had it.
        /// </summary>
        public bool SendMessage(string methodName, object value = null)
        {
            // Unlike Unity's SendMessage, which returns nothing and by default logs an error when
            // no behaviour has the method, this one stays silent and reports it in its result.
            var found = false;
            foreach (var behaviour in _components.OfType<MonoBehaviour>().ToList())
            {
                var method = behaviour.GetType()
                    .GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1));
                if (method == null) continue;
                found = true;
                var type = value == null ? null : method.GetParameters()[0].ParameterType;
                method.Invoke(behaviour, value == null ? null : new[] { type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture) });
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal Component CloneInto(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too here; Unity's GetComponentInChildren without
            // arguments skips components on inactive objects.
            var own = GetComponent<T>();
            if (own != null) return own;
            for (var i = 0; i < transform.childCount; i++)
            {
                var found = transform.GetChild(i).GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        private Transform _parent;
        private readonly List<Transform> _children = new();

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; }

        public Vector3 position
        {
            // Only the parents' offsets add up here; Unity's world position also applies each
            // parent's rotation and scale.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Vector3 right => rotation * new Vector3(1, 0);

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new(0, 0);
        public static Vector2 up => new(0, 1);
        public static Vector2 down => new(0, -1);
        public static Vector2 left => new(-1, 0);
        public static Vector2 right => new(1, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public void Normalize() => this = magnitude > 1e-5f ? this * (1 / magnitude) : default;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>A rotation about the z axis, the only one a 2D game turns.</summary>
    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new(new Vector3(x, y, z));

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var angle = q.eulerAngles.z * Mathf.Deg2Rad;
            return new Vector3(v.x * MathF.Cos(angle) - v.y * MathF.Sin(angle), v.x * MathF.Sin(angle) + v.y * MathF.Cos(angle), v.z);
        }
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color white => new(1, 1, 1);
        public static Color chartreuse => new(0.4980392f, 1, 0);
        public static Color crimson => new(0.8627451f, 0.07843138f, 0.2352941f);

        public override string ToString() => $"#{(int)MathF.Round(r * 255):X2}{(int)MathF.Round(g * 255):X2}{(int)MathF.Round(b * 255):X2}";
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public const float Deg2Rad = MathF.PI / 180;
        public static float Abs(float f) => Math.Abs(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Log10(float f) => MathF.Log10(f);
    }

    public static class Random
    {
        private static System.Random _random = new();

        public static void InitState(int seed) => _random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine($"Log: {message}");
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here; Unity's default is also 0.02 s, but there the setting can be changed.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>Where saves go; the host and the tests may point it elsewhere.</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "game");

        public static void Quit()
        {
            Console.WriteLine("quit");
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Console.WriteLine($"URL opened {url}");
    }

    public class ScriptableObject : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Material : Object
    {
        public void SetFloat(string name, float value) => Screen.Print(this, $"material {name} = {value}");
    }

    public class SpriteRenderer : Component
    {
        private Sprite _sprite;
        private Material _material;

        public Color color { get; set; } = Color.white;
        public Material material => _material ??= new Material { name = name };

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = Screen.Print(this, "sprite", value);
        }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, object> _values = new();

        public void SetTrigger(string name) => Screen.Print(this, $"animator trigger {name}");
        public void SetBool(string name, bool value) => Set(name, value);
        public void SetFloat(string name, float value) => Set(name, value);

        private void Set(string name, object value)
        {
            if (Equals(_values.GetValueOrDefault(name), value)) return;
            _values[name] = value;
            Screen.Print(this, $"animator {name} = {value}");
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;

        public void PlayOneShot(AudioClip clip) => Screen.Print(this, $"sound {clip}");
        public void Play() => Screen.Print(this, $"playing {clip}");
        public void Stop() => Screen.Print(this, "stopped");
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        private Vector2 _force;

        public Vector2 linearVelocity { get; set; }
        public float linearDamping { get; set; }
        public float mass { get; set; } = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) linearVelocity += force * (1 / mass);
            else _force += force;
        }

        internal void Simulate(float step)
        {
            linearVelocity = (linearVelocity + _force * (step / mass)) * (1 / (1 + step * linearDamping));
            _force = Vector2.zero;
            transform.position += (Vector3)(linearVelocity * step);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger { get; set; }
    }

    public static class Physics2D
    {
        /// <summary>One physics step: every active body's forces and velocity move it.</summary>
        public static void Simulate(float step)
        {
            // Bodies only move under their own forces and damping: there is no gravity and there
            // are no collisions or trigger messages, which Unity's 2D step would add.
            foreach (var body in SceneManager.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
                body.Simulate(step);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeReference : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The listed types are ignored: unlike Unity, AddComponent here does not add the required
        /// components.
        /// </summary>
        public RequireComponent(params Type[] types)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
