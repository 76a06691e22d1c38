/*
 * Stair piece that mirrors its visual for a right-side border before the base class redraws it.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SceneNavigationNode))]
public class StoneStairsBorder : StoneStairs
{
    public enum Border
    {
        left,
        right
    }

    public Border BorderType;

    public override void UpdateVisual ()
    {
        if (OffsetableTransform != null)
        {
            // A left border keeps Flipped false, and the flag is left untouched while
            // OffsetableTransform is null.
            Flipped = BorderType == Border.right;
        }
        base.UpdateVisual ();
    }
}
