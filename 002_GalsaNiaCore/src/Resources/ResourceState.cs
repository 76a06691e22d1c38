namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Load state of a ResourceDefinition. NotLoaded, the default, means nothing loaded and
    /// nothing in progress, so any loader may start on it.
    /// </summary>
    public enum ResourceState
    {
        NotLoaded = 0,
        Loading,
        Loaded
    }
}
