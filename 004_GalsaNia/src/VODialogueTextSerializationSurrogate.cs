using System.Runtime.Serialization;
using GalsaNia.Quatatia.Modules.Dialogues;

/// <summary>
/// Lets DBCache's binary formatter store a dialogue text through the text's own ISerializable
/// members; parent and DialogueTemplate are not stored, as there.
/// </summary>
public class VODialogueTextSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        ((VODialogueText)obj).GetObjectData(info, context);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        return new VODialogueText(info, context);
    }
}
