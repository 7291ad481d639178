// Stand-in for the Zenject dependency injection package: bindings by type (an instance, or one made
// on first request), a parent container, [Inject] fields and methods (private ones too) filled by
// reflection, and MonoInstaller. A container binds itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly DiContainer _parent;
        private readonly Dictionary<Type, Binding> _bindings = new();

        public DiContainer(DiContainer parent = null)
        {
            _parent = parent;
            _bindings[typeof(DiContainer)] = new Binding { Instance = this, Injected = true };
        }

        public Binder<T> Bind<T>()
        {
            var binding = new Binding { Type = typeof(T) };
            // A second Bind of the same type replaces the first here; Zenject keeps both, and a
            // single resolve of that type then fails.
            _bindings[typeof(T)] = binding;
            return new Binder<T>(binding);
        }

        /// <summary>A bound instance is injected on its first request; FromNew makes it then.</summary>
        public object Resolve(Type type)
        {
            for (var container = this; container != null; container = container._parent)
            {
                if (!container._bindings.TryGetValue(type, out var binding)) continue;
                binding.Instance ??= Activator.CreateInstance(binding.Type);
                if (!binding.Injected)
                {
                    binding.Injected = true;
                    container.Inject(binding.Instance);
                }
                return binding.Instance;
            }
            throw new ZenjectException($"Unable to resolve {type.Name}");
        }

        public void Inject(object injectable)
        {
            for (var type = injectable.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute))))
                    field.SetValue(injectable, Resolve(field.FieldType));
                foreach (var method in type.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute))))
                    method.Invoke(injectable, method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
        }

        internal class Binding
        {
            public Type Type;
            public object Instance;
            public bool Injected;
        }

        public class Binder<T>
        {
            private readonly Binding _binding;

            internal Binder(Binding binding) => _binding = binding;

            public Binder<T> FromInstance(T instance)
            {
                _binding.Instance = instance;
                return this;
            }

            public Binder<T> FromNew() => this;

            /// <summary>
            /// Does nothing here, since every binding already keeps one instance; in Zenject,
            /// AsSingle is what makes the binding share one instance.
            /// </summary>
            public void AsSingle()
            {
            }
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] protected DiContainer Container;

        public abstract void InstallBindings();
    }
}
