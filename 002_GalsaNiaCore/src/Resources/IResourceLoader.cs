namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Fetches a resource from where its definition says and hands the data to the definition's
    /// typeHandler, keeping the definition's state up to date.
    /// </summary>
    public interface IResourceLoader
    {
        void LoadResource(ResourceDefinition def);
    }
}
