/*
 * Placeholder for an ambient object that holds the data AtmoManager copies onto spawned instances.
 * For path-blocking objects it also snaps to the grid and reports which positions it covers.
 */
namespace GalsaNia.Quatatia.Modules.Atmo
{
    using GalsaNia.TerrainCreation.LevelEditor;
    using System;
    using UnityEngine;

    public class AtmoObject : AbstarctSnappableObject
    {
        public string Id;
        public string SpecialId;
        public AtmoObjectType Type;
        public bool BlocksPath;
        public int Width;
        public int Height;
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public Vector3 Scale { get; set; }

        public override void Snap()
        {
            if (BlocksPath)
            {
                // Odd sizes centre on half cells and even sizes on whole cells: Width 3 with x 4.2
                // gives 4.5, and Width 2 with x 4.6 gives 5. y is rounded to half units, so 1.3
                // gives 1.5.
                float newX = this.Width % 2 == 0 ? (float)Math.Round(this.transform.position.x) : (float)Math.Floor(this.transform.position.x) + 0.5f;
                float newY = (float)Math.Round(this.transform.position.y * 2) / 2;
                float newZ = this.Height % 2 == 0 ? (float)Math.Round(this.transform.position.z) : (float)Math.Ceiling(this.transform.position.z) - 0.5f;
                this.transform.position = new Vector3(newX, newY, newZ);
            }
        }

        public bool BlocksPosition(Vector3 position)
        {
            if (BlocksPath)
            {
                // Width / 2 and Height / 2 are integer divisions. For example, Width 3 at x 4.5
                // covers x from 3 up to 6, and Height 3 at z 4.5 covers z from 2.5 up to 5.5; y
                // must match exactly.
                float xStart = Mathf.Floor(this.transform.position.x - (this.Width / 2));
                float yStart = this.transform.position.y;
                float zStart = this.transform.position.z + (this.Height / 2);

                return position.x >= xStart && position.x < (xStart + Width)
                    && position.y == yStart
                    && position.z < zStart && position.z >= (zStart - Height);
            }
            return false;
        }

        void OnDrawGizmos()
        {
            if (Type == AtmoObjectType.WorldTrigger)
            {
                Gizmos.DrawIcon(transform.position + new Vector3(0, 0.5f, 0), "icon_world_trigger");
            }
            else if (Type == AtmoObjectType.Waypoint)
            {
                Gizmos.DrawIcon(transform.position + new Vector3(0, 0.5f, 0), "icon_waypoint");
            }
        }
    }
}
