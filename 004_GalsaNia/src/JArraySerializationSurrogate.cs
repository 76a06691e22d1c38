using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

/// <summary>
/// Lets DBCache's binary formatter store a JArray: the array travels as its JSON text.
/// </summary>
public class JArraySerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        info.AddValue("json", ((JArray)obj).ToString(Newtonsoft.Json.Formatting.None));
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        return JArray.Parse(info.GetString("json"));
    }
}
