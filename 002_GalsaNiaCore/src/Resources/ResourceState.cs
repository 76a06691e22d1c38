namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Load state of a ResourceDefinition. None and NotLoaded name the same state: nothing loaded
    /// and nothing in progress, so any loader may start on it.
    /// </summary>
    public enum ResourceState
    {
        None = 0,
        NotLoaded = None,
        Loading,
        Loaded
    }
}
