using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

/// <summary>
/// Lets DBCache's binary formatter store a JObject: the object travels as its JSON text.
/// </summary>
public class JObjectSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        info.AddValue("json", ((JObject)obj).ToString(Newtonsoft.Json.Formatting.None));
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        return JObject.Parse(info.GetString("json"));
    }
}
