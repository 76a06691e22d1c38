namespace Newtonsoft.Json
{
  /// <summary>
  /// Indicating whether a property is required during deserialization.
  /// </summary>
  /// <remarks>The default value is <see cref="F:Newtonsoft.Json.Required.Default" />.</remarks>
  /// <seealso cref="T:Newtonsoft.Json.JsonPropertyAttribute" />
  public enum Required
  {
    /// <summary>
    /// The property is not required. The default state.
    /// </summary>
    Default,
    /// <summary>
    /// The property must be defined in JSON during deserialization, but its value can be null.
    /// </summary>
    /// <remarks>If the property is missing when deserializing JSON then an exception is thrown.</remarks>
    AllowNull,
    /// <summary>
    /// The property must be defined in JSON during deserialization.
    /// </summary>
    /// <remarks>If the property is missing or null when deserializing JSON then an exception is thrown.</remarks>
    Always,
  }
}
