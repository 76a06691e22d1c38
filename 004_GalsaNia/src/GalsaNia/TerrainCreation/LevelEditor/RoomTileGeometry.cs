/*
 * Editor-time terrain piece that draws an icon named after its ObjectType just above its cell,
 * unless the type is None.
 */
using UnityEngine;

namespace GalsaNia.TerrainCreation.LevelEditor
{
    [ExecuteInEditMode]
    public class RoomTileGeometry : TerrainGeometry
    {
        public LevelObjectType ObjectType;

        private void OnDrawGizmos()
        {
            if (ObjectType != LevelObjectType.None)
            {
                Gizmos.DrawIcon(this.transform.position + new Vector3(0.5f, 0.25f, 0.5f), this.ObjectType.ToString());
            }
        }
    }
}
