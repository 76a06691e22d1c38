using System.Collections.Generic;
using System.Linq.Expressions;
using GalsaNia.Core.Application;

namespace GalsaNia.Quatatia.Services
{
    /// <summary>
    /// The GetString overloads differ in how tokens arrive: none, a key/value dictionary, or a flat
    /// params array read as key and lookup pairs.
    /// </summary>
    public interface ILocalization : IInitializable
    {
        /// <summary>
        /// Returns a Localized string.
        /// </summary>
        string GetString(string key);        

        /// <summary>
        /// Returns a Localized string while also modifying it by replacement values.
        /// <para>The Key passed as a Dictionary tuple (Key, Value).</para>
        /// </summary>
        string GetString(string key, Dictionary<string, string> tokens);
        
        /// <summary>
        /// Returns a Localized string while also modifying it by replacement values.
        /// <para>The Key passed is a pair of Key and Lookup.</para>
        /// </summary>
        string GetString(string key, params string[] parameterTuples);        

        /// <summary>
        /// Get the localization for a given key as a reference set.
        /// </summary>
        void GetStringLazyInit<T>(T outObj, Expression<System.Func<T, string>> outExpr, string key, Dictionary<string, string> tokens = null);

        /// <summary>
        /// Returns a flag indicating if the passed key can be translated.
        /// </summary>
        bool HasKey(string key);

        /// <summary>
        /// Resets the cached translations; CurrentSize reports how many property references are
        /// held.
        /// </summary>
        void ResetLocaCache();

        /// <summary>
        /// Returns the number of all current PropertyReference
        /// </summary>
        int CurrentSize();
    }
}
