namespace GalsaNia.Animations
{
    /// <summary>
    /// One keyed value of an entity or a config, kept as the raw string with its declared type;
    /// the key is where the property is stored.
    /// </summary>
    public class Property
    {
        public string Value;
        public string Type;
    }
}
