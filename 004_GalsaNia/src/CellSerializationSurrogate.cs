using System.Runtime.Serialization;
using GalsaNia.Core.Game;

/// <summary>
/// Lets DBCache's binary formatter store a Cell by its coordinates. Reading hands back the shared
/// instance of Cell.GetCell, so cached cells still compare by reference.
/// </summary>
public class CellSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        Cell cell = (Cell)obj;
        info.AddValue("x", cell.X);
        info.AddValue("y", cell.Y);
        info.AddValue("z", cell.Z);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        return Cell.GetCell(info.GetInt32("x"), info.GetInt32("y"), info.GetInt32("z"));
    }
}
