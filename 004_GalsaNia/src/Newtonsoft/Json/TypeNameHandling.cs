using System;

namespace Newtonsoft.Json
{
  /// <summary>
  /// Specifies type name handling options for the <see cref="T:Newtonsoft.Json.JsonSerializer" />.
  /// </summary>
  [Flags]
  public enum TypeNameHandling
  {
    /// <summary>Do not include the .NET type name when serializing types.</summary>
    None = 0,
    /// <summary>
    /// Include the .NET type name when serializing into a JSON object structure.
    /// </summary>
    Objects = 1,
    /// <summary>
    /// Include the .NET type name when serializing into a JSON array structure.
    /// </summary>
    Arrays = 2,
    /// <summary>
    /// All is Objects | Arrays (3) and does not include Auto (4); combine Auto explicitly if it is
    /// needed.
    /// </summary>
    Auto = 4,
    /// <summary>Always include the .NET type name when serializing.</summary>
    All = Arrays | Objects,
  }
}
