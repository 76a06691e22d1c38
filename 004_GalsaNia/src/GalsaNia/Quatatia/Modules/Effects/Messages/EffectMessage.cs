/*
 * Bus message that hands an effect to EffectManager, which queues it and starts it on its next
 * Update.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;

namespace GalsaNia.Quatatia.Modules.Effects.Messages
{
  public class EffectMessage : MessageBase
  {
    IEffect _effect;

    public EffectMessage(object sender, IEffect effect) : base(sender)
    {
      _effect = effect;
    }

    public IEffect Effect
    {
      get{ return _effect; }
    }
  }
}
