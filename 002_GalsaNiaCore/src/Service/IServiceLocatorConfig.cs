namespace GalsaNia.Core.Service
{
    /// <summary>
    /// Marks the game configuration that fills a ServiceManager.
    /// </summary>
    public interface IServiceLocatorConfig
    {
    }
}
