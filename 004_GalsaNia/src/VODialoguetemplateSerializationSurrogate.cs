using System;
using System.Runtime.Serialization;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Mongo;

/// <summary>
/// Lets DBCache's binary formatter store a dialogue template. The id travels as its string; the
/// text tree goes through VODialogueTextSerializationSurrogate, so its nodes lose their template
/// and parent links, which are rebuilt when the template is read from JSON again.
/// </summary>
public class VODialoguetemplateSerializationSurrogate : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        VODialogueTemplate template = (VODialogueTemplate)obj;
        info.AddValue("id", template.Id != null ? template.Id.Value : null);
        info.AddValue("type", template.type.ToString());
        info.AddValue("repeating", template.repeating);
        info.AddValue("topic", template.topic);
        info.AddValue("icon", template.icon);
        info.AddValue("initial_owner", template.initial_owner);
        info.AddValue("auto_progress", template.auto_progress);
        info.AddValue("text", template.text);
        info.AddValue("nonessential", template.NonEssential);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        VODialogueTemplate template = (VODialogueTemplate)obj;
        string id = info.GetString("id");
        template.Id = id != null ? new MongoId(id) : null;
        template.type = (DialogueType)Enum.Parse(typeof(DialogueType), info.GetString("type"));
        template.repeating = info.GetBoolean("repeating");
        template.topic = info.GetString("topic");
        template.icon = info.GetString("icon");
        template.initial_owner = info.GetString("initial_owner");
        template.auto_progress = info.GetBoolean("auto_progress");
        template.text = (VODialogueText)info.GetValue("text", typeof(VODialogueText));
        template.NonEssential = info.GetBoolean("nonessential");
        return template;
    }
}
