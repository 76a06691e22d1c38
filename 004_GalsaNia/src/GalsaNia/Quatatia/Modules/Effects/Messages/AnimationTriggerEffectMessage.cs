/*
 * Bus message carrying a tool name and a world position together with its sender.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects.Messages
{
  public class AnimationTriggerEffectMessage : MessageBase
  {
    public string Tool;
    public Vector3 Position;

    public AnimationTriggerEffectMessage(object sender, string tool, Vector3 position) : base(sender)
    {
      Tool = tool;
      Position = position;
    }
  }
}
