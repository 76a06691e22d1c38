/*
 * Applies one of four quarter-turn poses to a target transform every frame, also in edit mode, and
 * swaps a mesh for the flipped state. Update calls UpdateVisual, which passes CurrentRotation to
 * ApplyValues when OffsetableTransform is assigned.
 */
#pragma warning disable 618

using UnityEngine;


[ExecuteInEditMode]
public class RotateableObject : MonoBehaviour
{
    // Public Members

    public Transform OffsetableTransform;

    public MeshFilter SetableMeshFiler;

    public Mesh FlippedMesh;

    public Mesh NormalMesh;

    /// <summary>
    /// An index from 0 to 3 into the offset and rotation arrays; 1 gives a 90 degree yaw, and any
    /// value outside 0 to 3 throws IndexOutOfRangeException in ApplyValues.
    /// </summary>
    public int CurrentRotation;

    public bool Flipped;

    public bool UpdateActive = true;

    public Vector3[] RotationOffsets = new Vector3[4];

    private Vector3[] RotationRotations = new Vector3[]
    {
        new Vector3(0, 0, 0),
        new Vector3(0, 90, 0),
        new Vector3(0, 180, 0),
        new Vector3(0, 270, 0),
    };

    public Vector3[] RotationFlipOffsets = new Vector3[4];

    public void Awake()
    {
    }

    // Unity API

    [ExecuteInEditMode]
    public void Update()
    {
        if (UpdateActive)
            UpdateVisual();
    }

    public void ApplyValues(int index)
    {
        OffsetableTransform.localPosition = Flipped ? RotationFlipOffsets[index] : RotationOffsets[index];

        OffsetableTransform.localEulerAngles = RotationRotations[index];

        // The mesh is swapped only when a MeshFilter is assigned; position and rotation are
        // applied either way.
        if (SetableMeshFiler != null)
        {
            if (Flipped)
            {
                SetableMeshFiler.sharedMesh = FlippedMesh;
            }
            else
            {
                SetableMeshFiler.sharedMesh = NormalMesh;
            }
        }
    }

    public virtual void UpdateVisual()
    {
        if (OffsetableTransform != null)
        {
            this.ApplyValues(this.CurrentRotation);
        }
    }
}
