/*
 * Non-generic list view that also exposes the collection it wraps.
 */
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal interface IWrappedCollection : IEnumerable, IList, ICollection
  {
    object UnderlyingCollection { get; }
  }
}
