/*
 * Exposes one Unity GameObject, BulletinTarget, and nothing else.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.InfoBulletin
{
    public interface IBulletinProvider
    {
        GameObject BulletinTarget { get; }
    }
}
