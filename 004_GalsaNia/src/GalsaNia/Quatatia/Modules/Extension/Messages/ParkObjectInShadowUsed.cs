/*
 * Bus message carrying a single ParkObjectDataProvider as Entity; the constructor sets it and it
 * is read-only afterwards.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Extension.Messages
{
  public class ParkObjectInShadowUsed : MessageBase
  {
    public ParkObjectInShadowUsed(object sender, ParkObjectDataProvider entity) : base(sender)
    {
      Entity = entity;
    }

    public ParkObjectDataProvider Entity { get; private set; }
  }
}
