namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Reads its part of a manifest: the node of the element it was added for.
    /// </summary>
    public interface IGraphLoader
    {
        void Load(IGraphSerializer element);
    }
}
