/*
 * Record of one active dialogue: the template Id, serialized as dialogue_id, plus whether it was
 * read.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
  public class VODialogue : IDialogue
  {
    [JsonProperty("dialogue_id")]
    public MongoId Id {get; set;}
    public bool read {get; set;}
  }
}
