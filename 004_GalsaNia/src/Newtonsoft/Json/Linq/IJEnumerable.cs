using System;
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Linq
{
  /// <summary>Represents a collection of <see cref="T:Newtonsoft.Json.Linq.JToken" /> objects.</summary>
  /// <typeparam name="T">The type of token</typeparam>
  public interface IJEnumerable<T> : IEnumerable, IEnumerable<T> where T : JToken
  {
    /// <summary>
    /// Returns an <see cref="T:Newtonsoft.Json.Linq.IJEnumerable`1" /> of <see cref="T:Newtonsoft.Json.Linq.JToken" /> matching the specified selector.
    /// </summary>
    /// <param name="key">
    /// The selector. If the key is an integer as a string and the token
    /// is an Array, it will match the array by index.
    /// </param>
    /// <returns>
    /// An <see cref="T:Newtonsoft.Json.Linq.IJEnumerable`1" /> of <see cref="T:Newtonsoft.Json.Linq.JToken" /> matching the specified selector.
    /// </returns>
    IJEnumerable<JToken> this[object key] { get; }
  }
}
