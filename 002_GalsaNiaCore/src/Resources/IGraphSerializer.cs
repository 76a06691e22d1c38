using System.Collections.Generic;

namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// A node of a tree of named nodes with attributes and text (a config or a manifest). Paths
    /// name nested nodes with '/', as in "debug/showlogin".
    /// </summary>
    public interface IGraphSerializer
    {
        string Text { get; set; }

        /// <summary>
        /// The first node at the path, or null.
        /// </summary>
        IGraphSerializer GetChildNode(string path);

        IEnumerable<IGraphSerializer> GetChildNodes(string name);

        /// <summary>
        /// Appends a new node at the path, creating the missing nodes on the way.
        /// </summary>
        IGraphSerializer CreateChildNode(string path);

        bool HasAttribute(string name);

        string GetAttribute(string name, string defaultValue);
    }
}
