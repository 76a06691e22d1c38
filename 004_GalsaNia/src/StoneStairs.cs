using UnityEngine;

/// <summary>
/// Stairs piece that turns with the slope of its navigation node: the stairs climb in the
/// direction the node slopes up (+Z, +X, -Z, -X give quarter turns 0 to 3). A flat node keeps the
/// rotation set in the scene.
/// </summary>
[RequireComponent(typeof(SceneNavigationNode))]
public class StoneStairs : RotateableObject
{
    public override void UpdateVisual()
    {
        var node = GetComponent<SceneNavigationNode>();
        if (node != null)
        {
            if (node.SlopeZ > 0)
                CurrentRotation = 0;
            else if (node.SlopeX > 0)
                CurrentRotation = 1;
            else if (node.SlopeZ < 0)
                CurrentRotation = 2;
            else if (node.SlopeX < 0)
                CurrentRotation = 3;
        }

        base.UpdateVisual();
    }
}
