/*
 * Snaps the object to the level grid, with whole units on x and z and half units on y; for
 * example, y 1.3 doubles to 2.6, rounds to 3 and becomes 1.5.
 */
using UnityEngine;

namespace GalsaNia.TerrainCreation.LevelEditor
{
    public class SnappableObject : AbstarctSnappableObject
    {
        public override void Snap()
        {
            Vector3 position = base.transform.position;
            float x = Mathf.RoundToInt(position.x);
            float y = Mathf.RoundToInt(position.y * 2f) / 2f;
            position.Set(x, y, (float)Mathf.RoundToInt(position.z));
            base.transform.position = position;
        }
    }
}
