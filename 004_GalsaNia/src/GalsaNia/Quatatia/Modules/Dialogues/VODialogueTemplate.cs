/*
 * Dialogue template: a Mongo Id, editor-visible flags and a root VODialogueText tree.
 * InitialOwnerSet is true only when initial_owner is non-null, non-empty and not "none". When
 * loaded from JSON, IDialogueTemplateConverter sets topic to the Id's string form plus "_topic".
 * It then walks the tree, giving each node its template, parent, depth index and text and topic
 * keys built from the Id. When loaded through ISerializable, OnDeserialized only relinks template
 * and parent, because the keys were stored with the nodes.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
  [Serializable]
  [JsonConverter(typeof(IDialogueTemplateConverter))]
  public class VODialogueTemplate : IDialogueTemplate
  {
    [JsonProperty("_id")]
    [ReadOnly(true)]
    public MongoId Id { get; set; }


    public DialogueType type { get; set; }

    [Description("If set to true the dialogue does NOT get deleted automatically after completion.")]
    public bool repeating { get; set; }

    [JsonIgnore]
    [Description("The topic gets displayed when the user mouse-overs the corresponding context menu button. Can be left empty.")]
    public string topic { get; set; }

    [Browsable(false)]
    public string icon { get; set; }

    [DisplayName("initial owner")]
    [Description("Can be set to add this dialogue at game start to this speaker.")]
    [TypeConverter(typeof(OwnerConverter))]
    public String initial_owner {get;set;}

    [DisplayName("auto progress")]
    [Description("Should the dialogue progress automatically (without clicking)?")]
    public bool auto_progress {get;set;}

    //Serializeignore read only property
    [JsonIgnore]
    [Browsable(false)]
    public bool InitialOwnerSet { get{return this.initial_owner != null && this.initial_owner != String.Empty && this.initial_owner != "none";}}

    [Browsable(false)]
    public VODialogueText text {get;set;}

    [Description("Set this on true to mark this dialogue as non essential, meaning it may be interrupted and may not interrupt other dialogues")]
    [DisplayName("nonessential")]
    public bool NonEssential {get;set;}

    /// <summary>
    /// The texts read from the cache carry neither their template nor their parent
    /// (VODialogueText.GetObjectData): both are rebuilt here.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
      // The root gets a null parent, and the recursion below reaches every descendant.
      SetTemplate(text, null);
    }

    /// <summary>
    /// Works depth-first; a null node or a null texts list ends that branch.
    /// </summary>
    private void SetTemplate(VODialogueText node, VODialogueText parent)
    {
      if (node == null)
        return;
      node.DialogueTemplate = this;
      node.parent = parent;
      if (node.texts != null)
        foreach (VODialogueText child in node.texts)
          SetTemplate(child, node);
    }
  }

  class IDialogueTemplateConverter : JsonCreationConverter<VODialogueTemplate>
  {
    protected override VODialogueTemplate Create(Type objectType, JObject jObject)
    {
      // Returns an empty instance of objectType and does not read jObject.
      VODialogueTemplate target = (VODialogueTemplate)Activator.CreateInstance(objectType);
      return target as VODialogueTemplate;
    }

    /// <summary>
    /// Numbers the siblings 1, 2, 3… and appends that number to the parent's depth index to build
    /// each node's keys.
    /// </summary>
    private void SetDialogueTemplate(VODialogueTemplate template, List<VODialogueText> texts,  VODialogueText parent)
    {
      int counter = 1;
      foreach(VODialogueText text in texts)
      {
        text.DialogueTemplate = template;
        text.parent = parent;
        // Root walk: parent is the root itself, whose depthIndexText is still null, so it becomes
        // "_1". Its children become "_1_1", "_1_2", and a grandchild "_1_2_1".
        text.depthIndexText = parent.depthIndexText + "_" + counter;
        // For a node at "_1_2", the text key is the Id's string form followed by "_1_2_text".
        text.text = template.Id + text.depthIndexText + "_text";
        // ReadJson assigns template.topic before this walk, so every node gets a topic key built
        // the same way.
        if(!string.IsNullOrEmpty(template.topic))
          text.topic = template.Id + text.depthIndexText + "_topic";
        counter ++;

          // The current node is passed as the parent, so the child indexes extend this node's
          // index.
          if(text.texts != null)
            SetDialogueTemplate(template, text.texts, text);
      }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      object value = base.ReadJson(reader, objectType, existingValue, serializer);
      VODialogueTemplate vodialogueTemplate = (VODialogueTemplate)value;
      // topic is JsonIgnore, so it is never read from the JSON and is always derived from Id here.
      vodialogueTemplate.topic = vodialogueTemplate.Id + "_topic";

        // The root is wrapped in a one-element list so it is numbered by the same loop as its
        // children.
        List<VODialogueText> basetexts = new List<VODialogueText>();
        basetexts.Add(vodialogueTemplate.text);

        SetDialogueTemplate(vodialogueTemplate, basetexts, vodialogueTemplate.text);
      return value;
    }
  }
}
