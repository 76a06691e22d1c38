/*
 * Abstract base whose subclasses define how they align to a grid.
 */
using UnityEngine;

namespace GalsaNia.TerrainCreation.LevelEditor
{
    public abstract class AbstarctSnappableObject : MonoBehaviour
    {
        public abstract void Snap();
    }
}
