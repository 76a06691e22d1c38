using System;

namespace Newtonsoft.Json
{
  /// <summary>Specifies reference handling options for the <see cref="T:Newtonsoft.Json.JsonSerializer" />.</summary>
  /// <remarks>
  /// Note that references cannot be preserved when a value is set via a non-default constructor such as those annotated with <see cref="T:Newtonsoft.Json.JsonConstructorAttribute" /> or a <see cref="T:System.Runtime.Serialization.DataContractAttribute" />.
  /// </remarks>
  [Flags]
  public enum PreserveReferencesHandling
  {
    /// <summary>Do not preserve references when serializing types.</summary>
    None = 0,
    /// <summary>
    /// Preserve references when serializing into a JSON object structure.
    /// </summary>
    Objects = 1,
    /// <summary>
    /// Preserve references when serializing into a JSON array structure.
    /// </summary>
    Arrays = 2,
    /// <summary>
    /// Preserve references when serializing.
    /// </summary>
    All = Arrays | Objects, // 0x00000003
  }
}
