// Stand-in for the TinyIoC container: registrations, constructor injection (the longest constructor
// whose parameters can all be resolved), singletons for interface/abstract registrations and
// multi-instance for concrete ones, as TinyIoC does by default. The option enums stay in the app's
// own TinyIoC/TinyIoC.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>
    /// Constructor parameter values by parameter name, used in place of what the container would inject.
    /// </summary>
    public sealed class NamedParameterOverloads : Dictionary<string, object>
    {
        public NamedParameterOverloads()
        {
        }

        public NamedParameterOverloads(IDictionary<string, object> data) : base(data)
        {
        }

        public static NamedParameterOverloads Default => new NamedParameterOverloads();
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type)
            : base("Unable to resolve type: " + type.FullName)
        {
        }

        public TinyIoCResolutionException(Type type, Exception innerException)
            : base("Unable to resolve type: " + type.FullName, innerException)
        {
        }
    }

    public class TinyIoCRegistrationException : Exception
    {
        public TinyIoCRegistrationException(Type registerType, Type implementationType)
            : base($"Cannot register type {registerType.FullName} - {implementationType.FullName} is not assignable or cannot be constructed")
        {
        }

        public TinyIoCRegistrationException(string message) : base(message)
        {
        }
    }

    public sealed class TinyIoCContainer : IDisposable
    {
        public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

        private readonly object _lock = new object();
        private readonly Dictionary<(Type, string), ObjectFactory> _registrations = new Dictionary<(Type, string), ObjectFactory>();

        public TinyIoCContainer()
        {
        }

        #region Registration

        public RegisterOptions Register(Type registerType, Type registerImplementation)
        {
            return Register(registerType, registerImplementation, string.Empty);
        }

        public RegisterOptions Register(Type registerType, Type registerImplementation, string name)
        {
            if (!registerType.IsAssignableFrom(registerImplementation)
                || registerImplementation.IsInterface || registerImplementation.IsAbstract)
            {
                throw new TinyIoCRegistrationException(registerType, registerImplementation);
            }

            // TinyIoC's default: an interface or abstract registration is a singleton, a concrete
            // one hands out a new instance each time.
            var factory = registerType.IsInterface || registerType.IsAbstract
                ? (ObjectFactory)new SingletonFactory(this, registerImplementation)
                : new MultiInstanceFactory(this, registerImplementation);

            return AddRegistration(registerType, name, factory);
        }

        public RegisterOptions Register(Type registerType, object instance)
        {
            return Register(registerType, instance, string.Empty);
        }

        public RegisterOptions Register(Type registerType, object instance, string name)
        {
            if (instance == null || !registerType.IsInstanceOfType(instance))
            {
                throw new TinyIoCRegistrationException(registerType, instance?.GetType() ?? typeof(object));
            }

            return AddRegistration(registerType, name, new InstanceFactory(instance));
        }

        public RegisterOptions Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            return Register(typeof(RegisterType), typeof(RegisterImplementation));
        }

        public RegisterOptions Register<RegisterType>(RegisterType instance) where RegisterType : class
        {
            return Register(typeof(RegisterType), instance);
        }

        public bool Unregister(Type registerType, string name = "")
        {
            lock (_lock)
            {
                return _registrations.Remove((registerType, name ?? string.Empty));
            }
        }

        public bool Unregister<RegisterType>(string name = "")
        {
            return Unregister(typeof(RegisterType), name);
        }

        private RegisterOptions AddRegistration(Type registerType, string name, ObjectFactory factory)
        {
            var key = (registerType, name ?? string.Empty);
            lock (_lock)
            {
                _registrations[key] = factory;
            }

            return new RegisterOptions(this, key);
        }

        internal void Replace((Type, string) key, ObjectFactory factory)
        {
            lock (_lock)
            {
                _registrations[key] = factory;
            }
        }

        internal ObjectFactory GetFactory((Type, string) key)
        {
            lock (_lock)
            {
                _registrations.TryGetValue(key, out var factory);
                return factory;
            }
        }

        #endregion

        #region Resolution

        public object Resolve(Type resolveType)
        {
            return Resolve(resolveType, string.Empty, NamedParameterOverloads.Default);
        }

        public object Resolve(Type resolveType, NamedParameterOverloads parameters)
        {
            return Resolve(resolveType, string.Empty, parameters);
        }

        public object Resolve(Type resolveType, string name, NamedParameterOverloads parameters)
        {
            return ResolveInternal(resolveType, name ?? string.Empty, parameters ?? NamedParameterOverloads.Default, new HashSet<Type>());
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType));
        }

        public ResolveType Resolve<ResolveType>(NamedParameterOverloads parameters) where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType), parameters);
        }

        public bool CanResolve(Type resolveType)
        {
            return CanResolve(resolveType, string.Empty, NamedParameterOverloads.Default);
        }

        public bool CanResolve(Type resolveType, NamedParameterOverloads parameters)
        {
            return CanResolve(resolveType, string.Empty, parameters);
        }

        public bool CanResolve(Type resolveType, string name, NamedParameterOverloads parameters)
        {
            return CanResolveInternal(resolveType, name ?? string.Empty, parameters ?? NamedParameterOverloads.Default, new HashSet<Type>());
        }

        public bool CanResolve<ResolveType>() where ResolveType : class
        {
            return CanResolve(typeof(ResolveType));
        }

        private object ResolveInternal(Type type, string name, NamedParameterOverloads parameters, HashSet<Type> resolving)
        {
            if (type == typeof(TinyIoCContainer))
            {
                return this;
            }

            var factory = GetFactory((type, name));
            if (factory == null && name.Length > 0)
            {
                factory = GetFactory((type, string.Empty));
            }

            if (factory != null)
            {
                try
                {
                    return factory.GetObject(parameters, resolving);
                }
                catch (TinyIoCResolutionException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new TinyIoCResolutionException(type, e);
                }
            }

            // Unregistered: a concrete class is built on the spot (TinyIoC's AttemptResolve).
            if (IsConstructable(type))
            {
                return ConstructType(type, parameters, resolving);
            }

            throw new TinyIoCResolutionException(type);
        }

        private bool CanResolveInternal(Type type, string name, NamedParameterOverloads parameters, HashSet<Type> resolving)
        {
            if (type == typeof(TinyIoCContainer))
            {
                return true;
            }

            var factory = GetFactory((type, name));
            if (factory == null && name.Length > 0)
            {
                factory = GetFactory((type, string.Empty));
            }

            if (factory != null)
            {
                return factory.CanGetObject(parameters, resolving);
            }

            return IsConstructable(type) && GetBestConstructor(type, parameters, resolving) != null;
        }

        private static bool IsConstructable(Type type)
        {
            // Unregistered interfaces such as IEnumerable<T> and delegates such as Func<T> fail
            // here; TinyIoC resolves these as all registrations and as factories.
            if (type.IsInterface || type.IsAbstract || type.IsValueType || type.IsGenericTypeDefinition
                || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }

            // Framework types are never built by the container.
            var ns = type.Namespace ?? string.Empty;
            return !(ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft."));
        }

        internal ConstructorInfo GetBestConstructor(Type type, NamedParameterOverloads parameters, HashSet<Type> resolving)
        {
            if (!resolving.Add(type))
            {
                // A constructor cycle can never be satisfied.
                return null;
            }

            try
            {
                return type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => CanConstruct(c, parameters, resolving));
            }
            finally
            {
                resolving.Remove(type);
            }
        }

        private bool CanConstruct(ConstructorInfo ctor, NamedParameterOverloads parameters, HashSet<Type> resolving)
        {
            foreach (var parameter in ctor.GetParameters())
            {
                if (parameters.TryGetValue(parameter.Name ?? string.Empty, out var value))
                {
                    if (value != null && !parameter.ParameterType.IsInstanceOfType(value))
                    {
                        return false;
                    }

                    continue;
                }

                if (parameter.ParameterType.IsPrimitive
                    || !CanResolveInternal(parameter.ParameterType, string.Empty, NamedParameterOverloads.Default, resolving))
                {
                    return false;
                }
            }

            return true;
        }

        internal object ConstructType(Type type, NamedParameterOverloads parameters, HashSet<Type> resolving)
        {
            var ctor = GetBestConstructor(type, parameters, resolving);
            if (ctor == null)
            {
                throw new TinyIoCResolutionException(type);
            }

            resolving.Add(type);
            try
            {
                var args = ctor.GetParameters()
                    .Select(p => parameters.TryGetValue(p.Name ?? string.Empty, out var value)
                        ? value
                        : ResolveInternal(p.ParameterType, string.Empty, NamedParameterOverloads.Default, resolving))
                    .ToArray();

                return ctor.Invoke(args);
            }
            catch (TargetInvocationException e)
            {
                throw new TinyIoCResolutionException(type, e.InnerException ?? e);
            }
            finally
            {
                resolving.Remove(type);
            }
        }

        #endregion

        public void Dispose()
        {
            List<ObjectFactory> factories;
            lock (_lock)
            {
                factories = _registrations.Values.ToList();
                _registrations.Clear();
            }

            foreach (var factory in factories)
            {
                factory.Dispose();
            }
        }

        /// <summary>
        /// Changes how a registration hands out its objects.
        /// </summary>
        public sealed class RegisterOptions
        {
            private readonly TinyIoCContainer _container;
            private readonly (Type, string) _key;

            internal RegisterOptions(TinyIoCContainer container, (Type, string) key)
            {
                _container = container;
                _key = key;
            }

            public RegisterOptions AsSingleton()
            {
                var factory = _container.GetFactory(_key);
                if (factory?.ImplementationType == null)
                {
                    throw new TinyIoCRegistrationException("Only a type registration can be made a singleton.");
                }

                _container.Replace(_key, new SingletonFactory(_container, factory.ImplementationType));
                return this;
            }

            public RegisterOptions AsMultiInstance()
            {
                var factory = _container.GetFactory(_key);
                if (factory?.ImplementationType == null)
                {
                    throw new TinyIoCRegistrationException("Only a type registration can be made multi-instance.");
                }

                _container.Replace(_key, new MultiInstanceFactory(_container, factory.ImplementationType));
                return this;
            }
        }

        internal abstract class ObjectFactory : IDisposable
        {
            public virtual Type ImplementationType => null;

            public abstract object GetObject(NamedParameterOverloads parameters, HashSet<Type> resolving);

            public abstract bool CanGetObject(NamedParameterOverloads parameters, HashSet<Type> resolving);

            public virtual void Dispose()
            {
            }
        }

        private sealed class MultiInstanceFactory : ObjectFactory
        {
            private readonly TinyIoCContainer _container;
            private readonly Type _type;

            public MultiInstanceFactory(TinyIoCContainer container, Type type)
            {
                _container = container;
                _type = type;
            }

            public override Type ImplementationType => _type;

            public override object GetObject(NamedParameterOverloads parameters, HashSet<Type> resolving)
            {
                return _container.ConstructType(_type, parameters, resolving);
            }

            public override bool CanGetObject(NamedParameterOverloads parameters, HashSet<Type> resolving)
            {
                return _container.GetBestConstructor(_type, parameters, resolving) != null;
            }
        }

        private sealed class SingletonFactory : ObjectFactory
        {
            private readonly TinyIoCContainer _container;
            private readonly Type _type;
            private readonly object _lock = new object();
            private object _instance;

            public SingletonFactory(TinyIoCContainer container, Type type)
            {
                _container = container;
                _type = type;
            }

            public override Type ImplementationType => _type;

            public override object GetObject(NamedParameterOverloads parameters, HashSet<Type> resolving)
            {
                if (parameters.Count != 0)
                {
                    throw new ArgumentException("Cannot specify parameters for singleton types");
                }

                lock (_lock)
                {
                    return _instance ??= _container.ConstructType(_type, parameters, resolving);
                }
            }

            public override bool CanGetObject(NamedParameterOverloads parameters, HashSet<Type> resolving)
            {
                lock (_lock)
                {
                    if (_instance != null)
                    {
                        return true;
                    }
                }

                return _container.GetBestConstructor(_type, parameters, resolving) != null;
            }

            public override void Dispose()
            {
                (_instance as IDisposable)?.Dispose();
            }
        }

        private sealed class InstanceFactory : ObjectFactory
        {
            private readonly object _instance;

            /// <summary>
            /// Dispose is not overridden, so the container's Dispose leaves a registered instance
            /// undisposed; TinyIoC's instance factory disposes it.
            /// </summary>
            public InstanceFactory(object instance)
            {
                _instance = instance;
            }

            public override object GetObject(NamedParameterOverloads parameters, HashSet<Type> resolving)
            {
                return _instance;
            }

            public override bool CanGetObject(NamedParameterOverloads parameters, HashSet<Type> resolving)
            {
                return true;
            }
        }
    }
}
