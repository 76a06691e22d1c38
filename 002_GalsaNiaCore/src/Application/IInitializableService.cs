using System.Collections.Generic;

namespace GalsaNia.Core.Application
{
    /// <summary>
    /// An IInitializable that names the services which must be initialized before it starts.
    /// </summary>
    public interface IInitializableService : IInitializable
    {
        IEnumerable<IInitializable> Dependencies { get; }
    }
}
