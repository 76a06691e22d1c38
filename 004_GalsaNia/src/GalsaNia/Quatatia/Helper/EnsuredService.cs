/*
 * Lazily looks up a service of type T in the global ServiceLocator and reports whether it is ready
 * for use.
 */
namespace GalsaNia.Quatatia.Helper
{
    #region using

    using GalsaNia.Core.Application;
    using GalsaNia.Core.Service;

    #endregion

    public class EnsuredService<T> : IEnsuredService where T : class
    {
        private T _service;

        public T Service
        {
            get
            {
                // A null result is not cached, so later reads retry the lookup.
                if (_service == null && ServiceLocator.Instance != null)
                    _service = ServiceLocator.Instance.GetService<T>();
                return _service;
            }
        }

        public bool Ensured
        {
            get
            {
                // An InitializableService counts as ensured only once initialized; any other
                // service counts once found.
                if (Service != null && Service is InitializableService) return (Service as InitializableService).IsInitialized;
                return Service != null;
            }
        }
    }
}
