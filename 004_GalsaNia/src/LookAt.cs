/*
 * Every frame, in edit mode as well, turns LookAter toward Target and then adds rotations in
 * degrees about its local X, Y and Z axes; it does nothing while either transform is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAt : MonoBehaviour
{
    public Transform LookAter;
    public Transform Target;

    public float XAngle;
    public float YAngle;
    public float ZAngle;

    private void Update()
    {
        if (LookAter == null || Target == null)
        {
            return;
        }
        LookAter.LookAt(Target);
        LookAter.Rotate(Vector3.right, XAngle);
        LookAter.Rotate(Vector3.up, YAngle);
        LookAter.Rotate(Vector3.forward, ZAngle);

    }


}
