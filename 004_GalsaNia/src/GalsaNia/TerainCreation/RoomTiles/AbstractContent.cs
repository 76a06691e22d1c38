/*
 * Draws a translucent, grid-snappable content footprint in the scene view, coloured by each
 * subclass's GizmoColor.
 */
using GalsaNia.TerrainCreation.LevelEditor;
using UnityEngine;

namespace GalsaNia.TerainCreation.RoomTiles
{
    public abstract class AbstractContent : SnappableObject
    {
        public int Width;
        public int Height;

        public abstract Color GizmoColor { get; }

        private void OnDrawGizmos()
        {
            var color = this.GizmoColor;
            color.a = 0.7f;
            Gizmos.color = color;
            // The centre is offset by half the size, so the box starts at the object's position
            // and spans Width along +x and Height along -z.
            Gizmos.DrawCube(
                this.transform.position + 0.5f * new Vector3(this.Width, 0.2f, -this.Height),
                new Vector3(this.Width, 0.2f, this.Height));
        }
    }
}
