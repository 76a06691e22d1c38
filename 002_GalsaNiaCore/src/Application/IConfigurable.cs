namespace GalsaNia.Core.Application
{
    /// <summary>
    /// A service that reads its settings from the configuration once it is activated.
    /// </summary>
    public interface IConfigurable
    {
        void Configure(IConfig config);
    }
}
