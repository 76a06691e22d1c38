namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// Turns objects into JSON text and back. The game registers its Json.NET converter for it.
    /// </summary>
    public interface IJsonConverter
    {
        T DeserializeObject<T>(string text);

        string SerializeObject(object value);

        /// <summary>
        /// Fills an existing object from JSON; replaceValues replaces nested objects and lists
        /// instead of reusing them.
        /// </summary>
        void PopulateObject(object data, string value, bool replaceValues = false);
    }
}
