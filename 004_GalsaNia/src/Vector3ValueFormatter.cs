/*
 * Binary formatter for Vector3 that writes x, y and z as floats and reads them back in the same
 * order into a new vector.
 */
using System;
using UnityEngine;

public class Vector3ValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<Vector3>
{
    public Vector3ValueFormatter()
    {
    }
    #region IBinarySerializerValueFormatter implementation
    public Type FormattedType { get { return typeof(Vector3); } }

    public void Write(Vector3 source, IBinarySerializer target)
    {
        target.Write(source.x);
        target.Write(source.y);
        target.Write(source.z);
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Vector3 Create()
    {
        return new Vector3();
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Vector3 Read(IBinarySerializer source, Vector3 target)
    {
        // Arguments are evaluated left to right, so the three reads land in x, y and z in the
        // order Write emitted them.
        return new Vector3(source.Read<float>(), source.Read<float>(), source.Read<float>());
    }
    #endregion
}
