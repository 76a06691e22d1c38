namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Reads manifests and hands each element to the IGraphLoader added for its name. It is also
    /// the type handler of resources of type "manifest".
    /// </summary>
    public interface IManifestLoader : IResourceTypeHandler
    {
        void LoadManifest(string data);

        void AddLoader(string elementName, IGraphLoader loader);
    }
}
