/*
 * A navigation node that can be aligned to the editing grid and drawn as its sloped square when
 * selected. Snap rounds x and z to whole units and y to half units. GetYOffset raises each gizmo
 * corner by half the slope along its axis.
 */
#pragma warning disable 618

using System;
using UnityEngine;

[ExecuteInEditMode]
public class PlacableSceneNavigationNode : SceneNavigationNode
{
    // Public Members

    public bool EnableAutoFlip;


    // Public methods

    public void Snap()
    {
        // Math.Round rounds midpoints to even, so x = 2.5 gives 2 and x = 3.5 gives 4.
        float x = (float)Math.Round(transform.position.x);
        // Doubling before rounding keeps half steps: y = 1.3 gives Round(2.6) = 3, then 1.5.
        float y = (float)Math.Round(transform.position.y * 2f) / 2f;
        float z = (float)Math.Round(transform.position.z);
        transform.position = new Vector3(x, y, z);
    }



    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;

        // The square spans one unit along +x and +z from the position, and the last two lines draw
        // its diagonals.
        var origin = transform.position;
        var topLeft = origin + GetYOffset(CornerType.TopLeft);
        var topRight = origin + Vector3.right + GetYOffset(CornerType.TopRight);
        var bottomLeft = origin + Vector3.forward + GetYOffset(CornerType.BottomLeft);
        var bottomRight = origin + Vector3.right + Vector3.forward + GetYOffset(CornerType.BottomRight);

        Gizmos.DrawLine(topLeft, topRight);
        Gizmos.DrawLine(topRight, bottomRight);
        Gizmos.DrawLine(bottomRight, bottomLeft);
        Gizmos.DrawLine(bottomLeft, topLeft);
        Gizmos.DrawLine(bottomRight, topLeft);
        Gizmos.DrawLine(bottomLeft, topRight);
    }

    private Vector3 GetYOffset(CornerType corner)
    {
        float offset = 0f;
        switch (corner)
        {
            case CornerType.TopLeft:
                break;
            case CornerType.TopRight:
                if (SlopeX != 0)
                    offset = 0.5f * SlopeX;
                break;
            case CornerType.BottomLeft:
                if (SlopeZ != 0)
                    offset = 0.5f * SlopeZ;
                break;
            // The far corner takes SlopeX when it is non-zero and SlopeZ only otherwise, so with
            // both set it rises by 0.5 * SlopeX.
            case CornerType.BottomRight:
                if (SlopeX != 0)
                    offset = 0.5f * SlopeX;
                else if (SlopeZ != 0)
                    offset = 0.5f * SlopeZ;
                break;
        }
        return new Vector3(0f, offset, 0f);
    }

    #region Nested

    internal enum CornerType
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3
    }

    #endregion
}
