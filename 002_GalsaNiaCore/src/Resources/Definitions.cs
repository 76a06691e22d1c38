using System.Collections.Generic;

namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Base of the repositories of loaded things: entries by key. Adding a key again replaces its
    /// entry; GetEntry of an unknown key gives the default value.
    /// </summary>
    public abstract class Definitions<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _entries = new Dictionary<TKey, TValue>();

        public bool Contains(TKey key)
        {
            return _entries.ContainsKey(key);
        }

        public TValue GetEntry(TKey key)
        {
            TValue entry;
            _entries.TryGetValue(key, out entry);
            return entry;
        }

        public IEnumerable<TKey> GetKeys()
        {
            return _entries.Keys;
        }

        public IEnumerable<TValue> GetEntries()
        {
            return _entries.Values;
        }

        protected void AddDefinition(TKey key, TValue value)
        {
            _entries[key] = value;
        }
    }
}
