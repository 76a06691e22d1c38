/*
 * Binary formatter for Vector4 that writes x, y, z and w as floats and reads them back in the same
 * order into a new vector.
 */
using System;
using UnityEngine;

public class Vector4ValueFormatter: IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<Vector4>
{
    #region IBinarySerializerValueFormatter implementation
    public Type FormattedType { get { return typeof(Vector4); } }

    public void Write(Vector4 source, IBinarySerializer target)
    {
        target.Write(source.x);
        target.Write(source.y);
        target.Write(source.z);
        target.Write(source.w);
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Vector4 Create()
    {
        return new Vector4();
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Vector4 Read(IBinarySerializer source, Vector4 target)
    {
        // Arguments are evaluated left to right, so the four reads land in x, y, z and w in the
        // order Write emitted them.
        return new Vector4(source.Read<float>(), source.Read<float>(), source.Read<float>(), source.Read<float>());
    }
    #endregion
}
