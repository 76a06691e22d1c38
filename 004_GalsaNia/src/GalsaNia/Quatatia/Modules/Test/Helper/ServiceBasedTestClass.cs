/*
 * Base for test components that need services ready first. Awake attaches or reuses a
 * ServiceInitializer, subscribes to its completion and lets the subclass start loading.
 * _initialized turns true once the initializer reports this class's tag.
 */
using UnityEngine;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Test.Helper
{
    public abstract class ServiceBasedTestClass : TestClass
    {
        protected ServiceInitializer _myInitializer;
        protected bool _initialized = false;

        protected abstract string _loadingTag { get; }

        protected abstract void LoadServices();
        
        public void Awake()
        {
            InitServices();
        }

        public virtual void InitServices()
        {
            // Reuses an initializer already on the GameObject, so several tests can share one.
            _myInitializer = GetComponent<ServiceInitializer>();
            if (_myInitializer == null)
            {
                _myInitializer = gameObject.AddComponent<ServiceInitializer>();
            }

            // Subscribes before LoadServices so a completion is not missed.
            _myInitializer.OnAllInitialized += OnInitialized;
            LoadServices();
        }

        protected void BeginLoading(params IEnsuredService[] parameters)
        {
            _myInitializer.LoadServices (_loadingTag, parameters);
        }

        private void OnInitialized(string obj)
        {
            // Filtered by tag because a shared initializer reports completions for other tests
            // too.
            if (obj == _loadingTag)
            {
                _initialized = true;
            }
        }
    }
}
