namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Read access to the game's configuration, by slash-separated key such as "cdn/baseurl".
    /// </summary>
    public interface IConfig
    {
        bool HasValue(string key);

        /// <summary>
        /// The value of the key, or null when it is unknown.
        /// </summary>
        string GetValue(string key);
    }
}
