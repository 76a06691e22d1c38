using System.Collections.Generic;

namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// IGraphLoaders by element name. Load hands each child element of a node to the loaders of
    /// its name, in the order the loaders were added.
    /// </summary>
    public class LoaderCollection
    {
        private readonly List<KeyValuePair<string, IGraphLoader>> _loaders = new List<KeyValuePair<string, IGraphLoader>>();

        public void AddLoader(string elementName, IGraphLoader loader)
        {
            _loaders.Add(new KeyValuePair<string, IGraphLoader>(elementName, loader));
        }

        public void Load(IGraphSerializer element)
        {
            foreach (var entry in _loaders)
            {
                foreach (var child in element.GetChildNodes(entry.Key))
                {
                    entry.Value.Load(child);
                }
            }
        }
    }
}
