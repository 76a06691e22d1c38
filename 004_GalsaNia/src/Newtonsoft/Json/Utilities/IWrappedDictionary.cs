/*
 * Non-generic dictionary view that also exposes the dictionary it wraps.
 */
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal interface IWrappedDictionary : IEnumerable, ICollection, IDictionary
  {
    object UnderlyingDictionary { get; }
  }
}
