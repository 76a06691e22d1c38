using System.Collections;

namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Takes the loaded data of a resource type into the game. The loader runs the returned
    /// enumerator to its end, over one or more frames.
    /// </summary>
    public interface IResourceTypeHandler
    {
        IEnumerator Handle(ResourceDefinition def, object data);
    }
}
