namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Knows the resources of the manifests (it reads their "resources" elements) and loads them
    /// by name through the named loader and type handler.
    /// </summary>
    public interface IResourceManager : IGraphLoader
    {
        /// <summary>
        /// True once every resource marked preload has been handled.
        /// </summary>
        bool IsPreloadDone { get; }

        void AddResourceLoader(string name, IResourceLoader loader);

        void AddResourceTypeHandler(string type, IResourceTypeHandler handler);

        /// <summary>
        /// Starts loading the named resource. False when it cannot start yet: the name, its loader
        /// or its type handler is not known.
        /// </summary>
        bool LoadResource(string name);
    }
}
