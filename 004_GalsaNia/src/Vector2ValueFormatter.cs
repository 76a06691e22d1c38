/*
 * Binary formatter for Vector2 that writes x and then y as floats and reads them back in that
 * order.
 */
using System;
using UnityEngine;

public class Vector2ValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<Vector2>
{
    #region IBinarySerializerValueFormatter implementation
    public Type FormattedType { get { return typeof(Vector2); } }

    public void Write(Vector2 source, IBinarySerializer target)
    {
        target.Write(source.x);
        target.Write(source.y);
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Vector2 Create()
    {
        return new Vector2();
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Vector2 Read(IBinarySerializer source, Vector2 target)
    {
        // C# evaluates constructor arguments left to right, so the first float read becomes x, as
        // Write emitted it.
        return new Vector2(source.Read<float>(), source.Read<float>());
    }
    #endregion
}
