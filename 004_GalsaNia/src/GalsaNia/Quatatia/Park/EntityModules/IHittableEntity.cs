using UnityEngine;

namespace GalsaNia.Quatatia.Park.EntityModules
{
    /// <summary>
    /// Hit target with bool queries for blocking and handling hits and for tool use, plus OnHit
    /// taking a Vector3 position.
    /// </summary>
    public interface IHittableEntity
    {
        bool BlockHits();
        bool HandlesHit();
        void OnHit(Vector3 hitPosition);
        bool NeedsTool { get; }
        bool UseTool { get; }
    }
}
