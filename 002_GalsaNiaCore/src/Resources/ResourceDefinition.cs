namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// One resource of a manifest: its name, the type handler (type) and loader (loader) it goes
    /// through, where the loader finds it, and whether it is an asset bundle or preloaded.
    /// </summary>
    public class ResourceDefinition
    {
        public string name;
        public string type;
        public string loader;
        public string location;
        public string @base;
        public bool isAssetBundle;
        public bool preload;
        public ResourceState state;
        public IResourceTypeHandler typeHandler;
    }
}
