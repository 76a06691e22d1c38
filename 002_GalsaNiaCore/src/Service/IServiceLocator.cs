namespace GalsaNia.Core.Service
{
    /// <summary>
    /// Read side of the service registry: resolves registered services and builds objects whose
    /// constructors take registered services.
    /// </summary>
    public interface IServiceLocator
    {
        /// <summary>
        /// The service registered for T, or null when nothing is registered for it.
        /// </summary>
        T GetService<T>() where T : class;

        bool HasService<T>();

        /// <summary>
        /// A new T, unregistered, built with the registered services its constructor asks for.
        /// </summary>
        T BuildInstance<T>();
    }
}
