/*
 * Maps between grid Cells and Unity world vectors: cell X is world x, cell Y is negated into world
 * z, and cell Z becomes world height. Also draws cells as gizmos and collects square
 * neighbourhoods.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

public static class CellExtensions {

    /// <summary>
    /// Outlines the cell's unit square from its corner toward +x and −z (that is, toward cell Y+1)
    /// at ToWorldPos height; xed adds both diagonals.
    /// </summary>
    public static void DrawGizmo(this Cell @this, Color color, bool xed = false) {
        Gizmos.color = color;
        var c1 = @this.ToWorldPos();
        var c2 = c1 + Vector3.right;
        var c3 = c1 - Vector3.forward;
        var c4 = c3 + Vector3.right;

        Gizmos.DrawLine(c1, c2);
        Gizmos.DrawLine(c2, c4);
        Gizmos.DrawLine(c4, c3);
        Gizmos.DrawLine(c3, c1);

        if (!xed) return;
        Gizmos.DrawLine(c4, c1);
        Gizmos.DrawLine(c3, c2);
    }

    public static Vector3 ToVector3(this Cell @this) {
        return new Vector3(@this.X, @this.Z, -@this.Y);
    }

    /// <summary>
    /// Height is Z / 2, so cell (3, 4, 5) lands at (3, 2.5, −4). FromWorldCell doubles and rounds y
    /// to undo this, while ToCell pairs with ToVector3 and truncates its casts toward zero.
    /// </summary>
    public static Vector3 ToWorldPos(this Cell @this) {
        return new Vector3(@this.X, @this.Z / 2f, -@this.Y);
    }

    public static Cell ToCell(this Vector3 @this) {
        return Cell.GetCell((int)@this.x, (int)-@this.z, (int)@this.y);
    }

    public static Cell FromWorldCell(this Vector3 @this) {
        return Cell.GetCell((int)@this.x, (int)-@this.z, Mathf.RoundToInt(@this.y * 2));
    }

    public static Cell FromNavigationNode(this NavigationNode @this) {
        // The node's Z becomes cell Y as −(Z + 1), e.g. Z 3 gives Y −4, and the node's Y becomes
        // the cell's Z.
        return Cell.GetCell((int)@this.X, ((@this.Z + 1) * -1), (int)@this.Y);
    }

    /// <summary>
    /// Scans the (2·radius+1)² square on the same Z layer, e.g. radius 1 gives 8 cells, or 9 with
    /// includeMe; a negative radius gives an empty list.
    /// </summary>
    public static List<Cell> GetAdjacentCells(this Cell @this, int radius = 1, bool includeMe = false) {
        var result = new List<Cell>();
        for (var i = -radius; i <= radius; i++) {
            for (var j = -radius; j <= radius; j++) {
                if (i == 0 && j == 0 && !includeMe) {
                    continue;
                }

                result.Add(Cell.GetCell(@this.X + i, @this.Y + j, @this.Z));
            }
        }

        return result;
    }
}
