using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace GalsaNia.Core.Service
{
    /// <summary>
    /// Registry and factory of the game's services. A contract type maps to a singleton (created
    /// on first request or by LoadServices, unless an instance is given), a per-request service
    /// (a new object on every request), an alias of another contract, or a fixed instance. Created
    /// services get their constructor parameters from the registered services, choosing the public
    /// constructor with the most parameters that can all be served. Activated is raised once for
    /// every service object the manager hands out for the first time, right after it is stored, so
    /// a handler that asks for it again gets the same object.
    /// </summary>
    public class ServiceManager : IServiceLocator
    {
        private enum Lifetime
        {
            Singleton,
            PerRequest,
            Alias
        }

        private class Registration
        {
            public Type Contract;
            public Lifetime Lifetime;
            // The class to create, or for an alias the contract it points at.
            public Type Target;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly List<Type> _registrationOrder = new List<Type>();
        private readonly HashSet<object> _activated = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public event Action<object> Activated;

        /// <summary>
        /// Registers TImpl as the single service for TContract. A given instance is used as it is;
        /// otherwise one is created on the first request or by LoadServices. Registering a
        /// contract again replaces its registration. Services are found by contract only; the
        /// name is the caller's label and takes no part in lookups.
        /// </summary>
        public void RegisterSingleton<TContract, TImpl>(string name = null, TImpl instance = null) where TImpl : class, TContract
        {
            Register(new Registration
            {
                Contract = typeof(TContract),
                Lifetime = Lifetime.Singleton,
                Target = typeof(TImpl),
                Instance = instance
            });
        }

        /// <summary>
        /// Registers TImpl so that every request for TContract creates a new object.
        /// </summary>
        public void RegisterPerRequest<TContract, TImpl>() where TImpl : class, TContract
        {
            Register(new Registration
            {
                Contract = typeof(TContract),
                Lifetime = Lifetime.PerRequest,
                Target = typeof(TImpl)
            });
        }

        /// <summary>
        /// Requests for TAlias are served by whatever is registered for TContract, so both share
        /// one singleton.
        /// </summary>
        public void RegisterAlias<TAlias, TContract>()
        {
            Register(new Registration
            {
                Contract = typeof(TAlias),
                Lifetime = Lifetime.Alias,
                Target = typeof(TContract)
            });
        }

        public void RegisterInstance<TContract>(TContract instance)
        {
            RegisterInstance<TContract>(null, instance);
        }

        /// <summary>
        /// Registers an object built elsewhere as the service for TContract.
        /// </summary>
        public void RegisterInstance<TContract>(string name, TContract instance)
        {
            Register(new Registration
            {
                Contract = typeof(TContract),
                Lifetime = Lifetime.Singleton,
                Instance = instance
            });
        }

        /// <summary>
        /// Creates every registered singleton not created yet, in registration order, and raises
        /// Activated for every singleton not activated yet. Per-request services and aliases are
        /// left to their requests.
        /// </summary>
        public void LoadServices()
        {
            // Activated handlers may register further services; those are loaded as well.
            for (int i = 0; i < _registrationOrder.Count; i++)
            {
                Registration registration = _registrations[_registrationOrder[i]];
                if (registration.Lifetime == Lifetime.Singleton)
                {
                    ResolveSingleton(registration);
                }
            }
        }

        public T GetService<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public bool HasService<T>()
        {
            return CanResolve(typeof(T));
        }

        /// <summary>
        /// Builds a T that is not registered and not activated, with its constructor parameters
        /// taken from the registered services.
        /// </summary>
        public T BuildInstance<T>()
        {
            return (T)Create(typeof(T));
        }

        private void Register(Registration registration)
        {
            if (!_registrations.ContainsKey(registration.Contract))
            {
                _registrationOrder.Add(registration.Contract);
            }
            _registrations[registration.Contract] = registration;
        }

        private object Resolve(Type contract)
        {
            Registration registration;
            if (!_registrations.TryGetValue(contract, out registration))
                return null;

            switch (registration.Lifetime)
            {
                case Lifetime.Alias:
                    return Resolve(registration.Target);

                case Lifetime.PerRequest:
                    object service = Create(registration.Target);
                    Activate(service);
                    return service;

                default:
                    return ResolveSingleton(registration);
            }
        }

        private object ResolveSingleton(Registration registration)
        {
            if (registration.Instance == null && registration.Target != null)
            {
                registration.Instance = Create(registration.Target);
            }

            Activate(registration.Instance);
            return registration.Instance;
        }

        private void Activate(object service)
        {
            if (service == null || !_activated.Add(service))
                return;

            Action<object> handler = Activated;
            if (handler != null)
            {
                handler(service);
            }
        }

        private bool CanResolve(Type contract)
        {
            Registration registration;
            while (_registrations.TryGetValue(contract, out registration))
            {
                if (registration.Lifetime != Lifetime.Alias)
                    return true;
                contract = registration.Target;
            }
            return false;
        }

        private object Create(Type implementation)
        {
            ConstructorInfo constructor = implementation
                .GetConstructors()
                .OrderByDescending(each => each.GetParameters().Length)
                .FirstOrDefault(each => each.GetParameters().All(p => CanResolve(p.ParameterType) || p.HasDefaultValue));

            if (constructor == null)
            {
                throw new InvalidOperationException("No public constructor of " + implementation.FullName +
                    " takes only registered services");
            }

            try
            {
                object[] arguments = constructor.GetParameters()
                    .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                    .ToArray();
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                // The constructor's own exception, not the reflection wrapper.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
