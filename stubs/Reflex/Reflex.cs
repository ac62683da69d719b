// Replacement for the Reflex DI container: singletons by constructor and [Inject] injection, child containers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Reflex.Attributes;
using Reflex.Core;
using Reflex.Enums;
using UnityEngine;

namespace Reflex.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }
}

namespace Reflex.Enums
{
    public enum Lifetime
    {
        /// <summary>
        /// Singleton is the only lifetime in this stub, and RegisterType ignores the argument,
        /// building each binding once and caching it; Reflex also offers Transient and Scoped
        /// lifetimes.
        /// </summary>
        Singleton
    }

    public enum Resolution
    {
        Lazy,
        Eager
    }
}

namespace Reflex.Core
{
    public interface IInstaller
    {
        void InstallBindings(ContainerBuilder containerBuilder);
    }

    internal class Binding
    {
        public Type Concrete;
        public object Instance;
        public bool Eager;
    }

    public class ContainerBuilder
    {
        private readonly Dictionary<Type, Binding> _bindings = new();
        private Container _parent;

        public event Action<Container> OnContainerBuilt;

        public ContainerBuilder SetParent(Container parent)
        {
            _parent = parent;
            return this;
        }

        public ContainerBuilder RegisterType(Type type, Lifetime lifetime, Resolution resolution)
            => RegisterType(type, new[] { type }, lifetime, resolution);

        public ContainerBuilder RegisterType(Type type, Type[] contracts, Lifetime lifetime, Resolution resolution)
            => Add(new Binding { Concrete = type, Eager = resolution == Resolution.Eager }, contracts);

        public ContainerBuilder RegisterValue(object value) => RegisterValue(value, new[] { value.GetType() });

        public ContainerBuilder RegisterValue(object value, Type[] contracts) => Add(new Binding { Instance = value }, contracts);

        private ContainerBuilder Add(Binding binding, Type[] contracts)
        {
            foreach (var contract in contracts)
                _bindings[contract] = binding;
            return this;
        }

        public Container Build()
        {
            var container = new Container(_parent, _bindings);
            foreach (var binding in _bindings.Values.Distinct().Where(x => x.Eager))
                container.Get(binding);
            OnContainerBuilt?.Invoke(container);
            return container;
        }
    }

    public class Container : IDisposable
    {
        private readonly Container _parent;
        private readonly Dictionary<Type, Binding> _bindings;
        private readonly List<IDisposable> _disposables = new();

        internal Container(Container parent, Dictionary<Type, Binding> bindings)
        {
            _parent = parent;
            _bindings = bindings;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (type == typeof(Container))
                return this;
            if (_bindings.TryGetValue(type, out var binding))
                return Get(binding);
            return _parent != null ? _parent.Resolve(type) : throw new InvalidOperationException($"{type} is not registered");
        }

        internal object Get(Binding binding)
        {
            if (binding.Instance != null)
                return binding.Instance;

            var constructor = binding.Concrete.GetConstructors().OrderByDescending(x => x.GetParameters().Length).First();
            binding.Instance = constructor.Invoke(constructor.GetParameters().Select(x => Resolve(x.ParameterType)).ToArray());
            Injectors.AttributeInjector.Inject(binding.Instance, this);
            if (binding.Instance is IDisposable disposable)
                _disposables.Add(disposable);
            return binding.Instance;
        }

        public void Dispose()
        {
            foreach (var disposable in Enumerable.Reverse(_disposables))
                disposable.Dispose();
        }
    }
}

namespace Reflex.Injectors
{
    public static class AttributeInjector
    {
        public static void Inject(object obj, Container container)
        {
            for (var type = obj.GetType(); type != null; type = type.BaseType)
            {
                foreach (var member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .Where(x => x.IsDefined(typeof(InjectAttribute))))
                {
                    if (member is PropertyInfo property)
                        property.SetValue(obj, container.Resolve(property.PropertyType));
                    else if (member is MethodInfo method)
                        method.Invoke(obj, method.GetParameters().Select(x => container.Resolve(x.ParameterType)).ToArray());
                }
            }
        }
    }

    public static class GameObjectInjector
    {
        public static void InjectRecursive(GameObject gameObject, Container container)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
                AttributeInjector.Inject(behaviour, container);
        }
    }
}
