/*
 * Holds a terrain block's face visibility, blocking and variant settings, and its placement on the
 * same grid as SnappableObject. CorrectedPosition adds Offset to the current position.
 * ShouldCloneWhenMovedFrom compares that corrected position with an earlier one to decide whether
 * the block has moved a full footprint away.
 */
using System;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class TerrainGeometry : MonoBehaviour
{
    public bool IsComposite;
    public bool IsAdditional;
    public bool VisibleFront;
    public bool VisibleLeft;
    public bool VisibleRight;
    public bool VisibleTop;
    public bool BlocksFront;
    public bool BlocksLeft;
    public bool BlocksRight;
    public bool BlocksTop;
    public Vector3 Offset;
    public string VariantGroup = string.Empty;
    public float VariantProbability = 1f;

    public Vector3 DesiredPosition
    {
        get
        {
            // Math.Round uses banker's rounding by default, so 2.5 rounds to 2 and 3.5 rounds to
            // 4.
            return new Vector3(
                (float)Math.Round(base.transform.position.x),
                (float)Math.Round((double)(base.transform.position.y * 2)) / 2f,
                (float)Math.Round(base.transform.position.z));
        }
    }

    public void Snap()
    {
        base.transform.position = this.DesiredPosition;
    }

    public Vector3 CorrectedPosition
    {
        get { return this.transform.position + this.Offset; }
    }

    public bool ShouldCloneWhenMovedFrom(Vector3 position)
    {
        // GetComponentsInChildren includes this object, so a non-composite block counts itself;
        // composite containers are skipped.
        var components = from each in this.GetComponentsInChildren<TerrainGeometry>()
                         where !each.IsComposite
                         select each;

        // For a composite block, each axis uses the span of its leaf pieces plus one cell (1 on x
        // and z, 0.5 on y); leaves at local x 0 and 2 give 3. If there are no leaves, Max throws
        // InvalidOperationException.
        var subShapeOffset = this.IsComposite
                                 ? new Vector3(
                                     components.Max(each => each.transform.localPosition.x + 1) - components.Min(each => each.transform.localPosition.x),
                                     components.Max(each => each.transform.localPosition.y + 0.5f) - components.Min(each => each.transform.localPosition.y),
                                     components.Max(each => each.transform.localPosition.z + 1) - components.Min(each => each.transform.localPosition.z))
                                 : new Vector3(1, 1, 1);
        var correctedPosition = this.CorrectedPosition;
        var difference = correctedPosition - position;
        // Moving a full footprint along any single axis is enough.
        return Math.Abs(difference.x) >= subShapeOffset.x
               || Math.Abs(difference.y) >= subShapeOffset.y
               || Math.Abs(difference.z) >= subShapeOffset.z;
    }
}
