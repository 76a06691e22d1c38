namespace GalsaNia.Core.Service
{
    /// <summary>
    /// Game configuration that fills a ServiceManager: LoadConfig reads the config text, then
    /// ConfigureServiceLocator registers the services.
    /// </summary>
    public interface IServiceLocatorConfig
    {
        void LoadConfig(string data);

        void ConfigureServiceLocator(ServiceManager locator);
    }
}
