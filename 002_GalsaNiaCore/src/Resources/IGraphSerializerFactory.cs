namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Reads a text into a tree of IGraphSerializer nodes.
    /// </summary>
    public interface IGraphSerializerFactory
    {
        /// <summary>
        /// The root node, named rootName, of the text; an empty text gives an empty root.
        /// </summary>
        IGraphSerializer CreateSerializer(string rootName, string data);
    }
}
