/*
 * Node of a dialogue tree: speaker, animation, flags and child nodes in texts. JSON carries only
 * the authored members. topic, text, depthIndexText and read are JsonIgnore and are filled later
 * by the template converter or at runtime. The ISerializable pair writes and reads those as well,
 * together with the children, by fixed key names.
 */
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace GalsaNia.Quatatia.Modules.Dialogues {

  /// <summary>
  /// JsonObject makes Newtonsoft serialize the public members, not the ISerializable data.
  /// </summary>
  [JsonObject]
  public class VODialogueText : ISerializable, IDialogueText {

    /// <summary>
    /// Used by JSON deserialization and when building nodes in code.
    /// </summary>
    public VODialogueText() {
    }

    /// <summary>
    /// The keys must match GetObjectData exactly; GetString and GetBoolean throw
    /// SerializationException for a missing key. A new field therefore needs an entry in both
    /// methods.
    /// </summary>
    public VODialogueText(SerializationInfo info, StreamingContext context) {
      speaker = info.GetString("speaker");
      animation = info.GetString("animation");
      animation_state = info.GetString("animation_state");
      topic = info.GetString("topic");
      icon = info.GetString("icon");
      text = info.GetString("text");
      depthIndexText = info.GetString("depthIndexText");
      browsable = info.GetBoolean("browsable");
      needed_for_farewell = info.GetBoolean("needed_for_farewell");
      play_speaker_hi = info.GetBoolean("play_speaker_hi");
      read = info.GetBoolean("read");

      // Child nodes travel through ISerializable, as they do through JSON.
      texts = (List<VODialogueText>)info.GetValue("texts", typeof(List<VODialogueText>));
    }

    [TypeConverter(typeof(SpeakerConverter))]
    public String speaker {get;set;}

    [Description("The animation being played by the spseaker when this text is displayed")]
    public string animation {get;set;}

    [Description("The animation state that should be transitioned into when this text is displayed")]
    public string animation_state {get;set;}

    [Description("The topic gets displayed when the user mouse-overs the corresponding context menu button. Can be left empty.")]
    [JsonIgnore]
    public string topic {get; set;}

    [Browsable(false)]
    public string icon {get;set;}

    /// <summary>
    /// Null for a leaf node; SetTemplate and the interface view below both check for null before
    /// iterating. As a public field it is serialized to JSON.
    /// </summary>
    [Browsable(false)]
    public List<VODialogueText> texts = null;

    /// <summary>
    /// Interface view of the children: null stays null, and any other value is a lazy cast over the
    /// same list, so later changes show through.
    /// </summary>
    [JsonIgnore]
    [Browsable(false)]
    [IgnoreDataMember]
    IEnumerable<IDialogueText> IDialogueText.texts { get{ if(texts == null) return null; return texts.Cast<IDialogueText>(); }}

    /// <summary>
    /// Holds the key built by the template converter, for example Id plus "_1_2_text", not authored
    /// text.
    /// </summary>
    [Browsable(false)]
    [JsonIgnore]
    public string text {get;set;}

    /// <summary>
    /// Position in the tree, such as "_1_2" for the second child of the root; the converter assigns
    /// it.
    /// </summary>
    [JsonIgnore]
    [Browsable(false)]
    public string depthIndexText {get;set;}

    [Browsable(false)]
    [JsonIgnore]
    public IDialogueTemplate DialogueTemplate {get;set;}

    [Description("If set to true the user can return to this dialogue if there are multiple 'texts'. Can be used to create browsable dialogue trees for different topics.")]
    public bool browsable {get;set;}

    [Description("If set to true, this text MUST be read, before any farewell dialog is displayed")]
    public bool needed_for_farewell {get;set;}

    [Description("If set to true, this texts triggers the speakers 'hi' sound")]
    public bool play_speaker_hi {get;set;}

    /// <summary>
    /// Null for the root after a cache load; the owning template sets it.
    /// </summary>
    [Browsable(false)]
    [JsonIgnore]
    public IDialogueText parent {get;set;}

    [Browsable(false)]
    [JsonIgnore]
    public bool read {get;set;}

    /// <summary>
    /// The children go in as a single List value, so the formatter writes the whole subtree
    /// recursively.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      info.AddValue("speaker", speaker);
      info.AddValue("animation", animation);
      info.AddValue("animation_state", animation_state);
      info.AddValue("topic", topic);
      info.AddValue("icon", icon);
      info.AddValue("text", text);
      info.AddValue("depthIndexText", depthIndexText);
      info.AddValue("browsable", browsable);
      info.AddValue("needed_for_farewell", needed_for_farewell);
      info.AddValue("play_speaker_hi", play_speaker_hi);
      info.AddValue("read", read);

      info.AddValue("texts", texts);
    }
  }
}
